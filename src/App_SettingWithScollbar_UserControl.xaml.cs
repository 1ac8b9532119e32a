using TalveVio.Constant;
using TalveVio.Models;
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for App_SettingWithScollbar_UserControl.xaml
    /// </summary>
    public partial class App_SettingWithScollbar_UserControl : UserControl
    {
        /// <summary>
        /// Builds the elements declared in the XAML; named elements stay null until this runs.
        /// </summary>
        public App_SettingWithScollbar_UserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A press anywhere in the row selects it before the control inside gets the press.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (DataContext is App_Setting_ViewModel vm && vm.MouseDownCommand != null)
                vm.MouseDownCommand.Execute(null);
        }
    }
}
