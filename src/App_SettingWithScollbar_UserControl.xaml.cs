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
    }
}
