using TalveVio.Constant;
using TalveVio.Models;
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for App_SettingWithSystemTime_UserControl.xaml
    /// </summary>
    public partial class App_SettingWithSystemTime_UserControl : UserControl
    {
        /// <summary>
        /// Builds the elements declared in the XAML; named elements stay null until this runs.
        /// </summary>
        public App_SettingWithSystemTime_UserControl()
        {
            InitializeComponent();
        }
    }
}
