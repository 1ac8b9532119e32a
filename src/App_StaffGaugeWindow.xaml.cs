/*
 * A modal dialog reads a staff-gauge value, converts it from the chosen units into the selected
 * device's default units, and sends it through the settings page that opened it. Each constructor
 * stores one kind of page and shows a gauge picture taken from the window's resources. The main
 * window is blurred while the dialog is open and unblurred when it closes. The Set handler sends
 * through whichever page field is not null, then closes the dialog and refreshes that page's view
 * model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace TalveVio
{
    public partial class App_StaffGaugeWindow : Window
    {
        /// <summary>
        /// This field initializer runs before either constructor body, so the application's main
        /// window must already exist and be an App_MainWindow, or the cast throws.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Each constructor sets only one of these two page fields, and button_set_clicked uses the
        /// non-null one to choose the send path.
        /// </summary>
        LX_NewSettingsPage LX_NewSettingsPage;
        WL_NewSettingsPage WL_NewSettingsPage;
        DeviceProperty StaffGauge;
        App_SettingsPage.DeviceTypeEnum DeviceType;

        public App_StaffGaugeWindow(DeviceProperty staffGauge, LX_NewSettingsPage settingsPage, bool isSnow)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            mw.Effect = new BlurEffect();
            StaffGauge = staffGauge;
            this.LX_NewSettingsPage = settingsPage;
            // When isSnow is true, the snowflake variant of the gauge picture is shown instead of
            // the plain one.
            if (!isSnow)
            {
                contentControl_staffGauge.Content = this.Resources["staffGauge"];
            }
            else
            {
                contentControl_staffGauge.Content = this.Resources["staffGaugeSnowflakes"];
            }
            // Selecting the first unit up front keeps SelectedItem non-null when the Set handler
            // reads it.
            combobox_units.SelectedIndex = 0;
        }
        public App_StaffGaugeWindow(DeviceProperty staffGauge, WL_NewSettingsPage settingsPage)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            mw.Effect = new BlurEffect();
            StaffGauge = staffGauge;
            this.WL_NewSettingsPage = settingsPage;
            contentControl_staffGauge.Content = this.Resources["staffGaugeWL"];
            combobox_units.SelectedIndex = 0;
        }

        private void button_set_clicked(object sender, RoutedEventArgs e)
        {
            textbox_value.FontWeight = FontWeights.Bold;
            
            double value;
            // Text that IsFloat does not accept is reported like an empty box, and nothing is sent.
            if (textbox_value.Text == "" || !App_RegexFloatMatch.IsFloat(textbox_value.Text, out value))
            {
                this.Effect = new BlurEffect();
                this.Dispatcher.Invoke(() => 
                {
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_staff_gaguge_entered"), App_MessageBoxWindow.MessageBoxButton.OK);
                });
                this.Effect = null;
                return;
            }
            string unitsSelected = (string)((ComboBoxItem)combobox_units.SelectedItem).Content;
            // The default units always come from LXunits at the main window's selected device
            // index, even on the WL path.
            string defaultUnits = mw.LXunits[mw.SelectedDeviceIndex];
            // The parsed value is multiplied by the ratio GetUnitRatio returns, so entering 2 with
            // a ratio of 10 sends 20.
            double newValue = value * mw.GetUnitRatio(unitsSelected, defaultUnits, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
            
            if (LX_NewSettingsPage != null)
            {
                // ToString uses the current culture, so the decimal separator in the sent text
                // follows the system locale.
                LX_NewSettingsPage.SendNewParameter(newValue.ToString(), StaffGauge);
                Close();
                mw.Activate();
                mw.Effect = null;
                mw.Activate();
                // The sleep blocks the UI thread for one second before the refresh reads values
                // back.
                System.Threading.Thread.Sleep(1000); //задержка для выполнения реальной перезагрузки данных в устройстве
                LX_NewSettingsPage._viewModel.Refresh();
            }
            else if (WL_NewSettingsPage != null)
            {
                WL_NewSettingsPage.SendNewParameter(newValue.ToString(), StaffGauge);
                Close();
                mw.Activate();
                mw.Effect = null;
                mw.Activate();
                System.Threading.Thread.Sleep(1000); //задержка для выполнения реальной перезагрузки данных в устройстве
                WL_NewSettingsPage._viewModel.Refresh();
            }
        }

        private void button_close_clicked(object sender, RoutedEventArgs e)
        {
            // This closes the dialog and restores the main window exactly as a successful Set
            // does, but nothing is sent.
            Close();
            mw.Activate();
            mw.Effect = null;
            mw.Activate();
        }

    }
}
