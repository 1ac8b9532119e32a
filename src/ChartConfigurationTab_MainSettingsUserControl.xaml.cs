/*
 * Loads this user control's XAML-defined content in its constructor through InitializeComponent
 * and declares no other members.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for ChartConfigurationTab_MainSettingsUserControl.xaml
    /// </summary>
    public partial class ChartConfigurationTab_MainSettingsUserControl : UserControl
    {
        public ChartConfigurationTab_MainSettingsUserControl()
        {
            InitializeComponent();
        }
    }
}
