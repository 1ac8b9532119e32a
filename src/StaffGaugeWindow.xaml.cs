/*
 * Lets the user enter a staff gauge reading in chosen units, converts it to the device's units and
 * sends it through DeviceSettingsPage as a new value of the given DeviceProperty. The constructor
 * blurs the main window and picks a gauge picture by device name. Both buttons end by closing this
 * window and clearing that blur.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Effects;
using Application = System.Windows.Application;

namespace TalveVio
{   
    public partial class StaffGaugeWindow : System.Windows.Window
    {
        private DeviceSettingsPage SettingsPage;
        private DeviceProperty StaffGauge;
        private MainWindow mw = (MainWindow)System.Windows.Application.Current.MainWindow;
        
        public StaffGaugeWindow(DeviceProperty staffgauge, DeviceSettingsPage page)
        {
            InitializeComponent();

            Owner = System.Windows.Application.Current.MainWindow;
            mw.Effect = new BlurEffect();

            SettingsPage = page;
            StaffGauge = staffgauge;
            textblock_description.Text = staffgauge.GetDescription();

            // Only "LX-80" and "RSS-2-300 WL" get a picture; any other device name leaves the
            // content unset.
            if(page.DeviceName == "LX-80")
            {
                contentControl_staffGauge.Content = Resources["staffGauge"];
            }
            else if(page.DeviceName == "RSS-2-300 WL")
            {
                contentControl_staffGauge.Content = Resources["staffGaugeWL"];
            }

            // Selects the first unit so that SelectedItem is already set when button_set_clicked
            // casts it.
            combobox_units.SelectedIndex = 0;
        }
        private void button_set_clicked(object sender, RoutedEventArgs e)
        {
            textbox_value.FontWeight = FontWeights.Bold;

            if (textbox_value.Text == "")
            {
                // Blurs this window only while the message box is shown, then removes the blur.
                this.Effect = new BlurEffect();
                this.Dispatcher.Invoke(() =>
                {
                    MessageBoxWindow.Show("", "No staff gauge reading entered!", MessageBoxWindow.MessageBoxButton.OK);
                });
                this.Effect = null;

                return;
            }
            else
            {
                double readingValue = 0;

                // Text that is not a float is rejected and nothing is sent to the device.
                if (!RegexFloatMatch.IsFloat(textbox_value.Text, out readingValue))
                {
                    this.Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() =>
                    {
                        MessageBoxWindow.Show("", "Staff gauge reading is not a number!", MessageBoxWindow.MessageBoxButton.OK);
                    });
                    this.Effect = null;

                    return;
                }

                string selectedUnits = (string)((System.Windows.Controls.ComboBoxItem)combobox_units.SelectedItem).Content;

                var parent = (MainWindow)Application.Current.MainWindow;
                // The units of the currently selected device come from parent.LXunits at
                // SelectedDeviceIndex.
                string deviceUnits = parent.LXunits[parent.SelectedDeviceIndex];

                // The reading is scaled by the ratio from the selected units to the device units.
                // For example, a reading of 1.5 with a ratio of 100 sends 150, formatted by
                // double.ToString.
                double valueToSend = parent.GetUnitRatio(selectedUnits, deviceUnits, MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary) * readingValue;

                SettingsPage.SendNewParameter(valueToSend.ToString(), StaffGauge);

                // DoEvents processes pending window messages before and after the 2-second sleep,
                // which blocks the UI thread. ResetAllValues runs only after that wait.
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(2000);
                SettingsPage.ResetAllValues();
                System.Windows.Forms.Application.DoEvents();

                this.Close();
                parent.Activate();
                parent.Effect = null;
                parent.Activate();
            }
        }
        private void button_close_clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Activate();
            mw.Effect = null;
            mw.Activate();
        }
    }
}
