/*
 * Picks the data template for each setting row by its view-model type, checking combobox,
 * scrollbar and system-time view models in turn; anything else, null included, gets the textbox
 * template.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    public class App_SettingTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ComboboxTemplate { get; set; }
        public DataTemplate ScrollbarTemplate { get; set; }
        public DataTemplate TextboxTemplate { get; set; }
        public DataTemplate SystemTimeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item is App_SettingWithCombobox_ViewModel ? ComboboxTemplate :
                item is App_SettingWithScollbar_ViewModel ? ScrollbarTemplate :
                item is App_SettingWithSystemTime_ViewModel ? SystemTimeTemplate :
                TextboxTemplate;
        }
    }
}
