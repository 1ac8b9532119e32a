using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for EmptyPage.xaml
    /// </summary>
    public partial class EmptyPage : Page
    {
        /// <summary>
        /// The XAML holds only an empty Grid, so this page shows nothing.
        /// </summary>
        public EmptyPage()
        {
            InitializeComponent();
        }
    }
}
