/*
 * Registers an attached string property Title, empty by default, that any DependencyObject can
 * carry. SetTitle and GetTitle follow the naming pattern WPF needs to resolve the property from
 * XAML.
 */
using System.Windows;

namespace TalveVio
{
    /// <summary>  
    /// Contains logic for title hover in Heat map.  
    /// </summary>  
    public static class HeatMapAttachedTitle
    {
        #region attached properties

        /// <summary>
        /// The owner type is this class, so XAML writes the property as HeatMapAttachedTitle.Title.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached(
            "Title", typeof(string), typeof(HeatMapAttachedTitle), new PropertyMetadata(string.Empty));

        public static void SetTitle(DependencyObject obj, string value)
        {
            obj.SetValue(TitleProperty, value);
        }

        public static string GetTitle(DependencyObject obj)
        {
            return (string)obj.GetValue(TitleProperty);
        }

        #endregion
    }
}
