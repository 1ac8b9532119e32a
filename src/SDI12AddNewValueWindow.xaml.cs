/*
 * A dialog that builds one "#new_value=" command from the settings page's Modbus address and its
 * own register, multiplier, offset and format fields, then sends it over the serial interface. The
 * register type, signedness, number format and float byte order are turned into digit codes. The
 * float byte-order row is shown and counted only when number format index 4 is chosen, and the
 * window grows or shrinks by 20 to fit it. Add sends the command, waits one second, tells the page
 * to update its measurement table, then closes. Close and Add both clear the page's
 * AddValueWindowOpen flag and the main window's blur.
 */
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Automation.Peers;

namespace TalveVio
{
    public partial class SDI12AddNewValueWindow : Window
    {
        private App_SerialInterface SerialInterface;
        private SDI12SettingsPage SettingsPage;
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        public SDI12AddNewValueWindow(SDI12SettingsPage settingsPage, App_SerialInterface serialInterface)
        {
            InitializeComponent();

            this.SettingsPage = settingsPage;
            this.SerialInterface = serialInterface;

            this.Owner = mw;

            // The multiplier defaults to 1 and the offset to 0.
            this.textbox_multiplier.Text = "1";
            this.textbox_offset.Text = "0";
            this.combobox_registerType.SelectedIndex = 0;
            this.combobox_registerType.SelectedIndex = 0;
            this.combobox_signed.SelectedIndex = 0;
            this.combobox_numberFormat.SelectedIndex = 0;
            // The handler is attached after index 0 is set above, so that initial assignment does
            // not run it.
            this.combobox_numberFormat.SelectionChanged += combobox_numberFormat_SelectionChanged;
            this.combobox_floatFormat.SelectedIndex = 0;

            this.textblock_floatFormat.Visibility = Visibility.Collapsed;
            this.combobox_floatFormat.Visibility = Visibility.Collapsed;
            // The window starts 20 shorter because the float row is hidden; the selection handler
            // adds the 20 back when the row appears.
            this.Height -= 20;

            SetTooltipText();
        }

        private void SetTooltipText()
        {
            this.textblock_tooltip_registerAddres.Text = SettingsPage.GetHelpDescription("modbusRegister");
            this.textblock_tooltip_multiplier.Text = SettingsPage.GetHelpDescription("multiplier");
            this.textblock_tooltip_offset.Text = SettingsPage.GetHelpDescription("offset");
        }

        /// <summary>
        /// The visibility is read before it changes, so the height adjusts only when the row
        /// actually appears or disappears. Index 4 is "32-bit float".
        /// </summary>
        private void combobox_numberFormat_SelectionChanged(object sender, RoutedEventArgs e)
        {
            bool floatShown = this.combobox_floatFormat.Visibility == Visibility.Visible;
            if (this.combobox_numberFormat.SelectedIndex == 4)
            {
                this.textblock_floatFormat.Visibility = Visibility.Visible;
                this.combobox_floatFormat.Visibility = Visibility.Visible;
                if (!floatShown)
                    this.Height += 20;
                return;
            }
            this.textblock_floatFormat.Visibility = Visibility.Collapsed;
            this.combobox_floatFormat.Visibility = Visibility.Collapsed;
            if (floatShown)
                this.Height -= 20;
        }

        /// <summary>
        /// Text fields are sent as typed, without checks. Example: address "1", Holding, register
        /// "100", multiplier "1", offset "0", Unsigned, number format index 0 and the float row
        /// hidden gives "#new_value=1,3,100,1,0,0,5,0\r\n".
        /// </summary>
        private string GetDataString()
        {
            string modbusAdress = "";
            string registerType = "";
            string register = "";
            string multiplier = "";
            string offset = "";
            string signed = "";
            string numberFormat = "";
            string floatFormat = "";

            modbusAdress = this.SettingsPage.textbox_modbusAddress.Text;
            registerType = ((ComboBoxItem)this.combobox_registerType.SelectedItem).Content.ToString();
            if (registerType == "Holding")
            {
                registerType = "3";
            }
            else
            {
                // Any register type other than "Holding" is sent as 4.
                registerType = "4";
            }
            register = this.textbox_registerAddres.Text;
            multiplier = this.textbox_multiplier.Text;
            offset = this.textbox_offset.Text;
            signed = ((ComboBoxItem)this.combobox_signed.SelectedItem).Content.ToString();
            if (signed == "Unsigned")
            {
                signed = "0";
            }
            else
            {
                signed = "1";
            }
            numberFormat = GetNumberFormat();
            floatFormat = GetFloatFormat();

            string ret = "#new_value=" + modbusAdress + "," + registerType + "," + register + ","
                                  + multiplier + "," + offset + "," + signed + ","
                                  + numberFormat + "," + floatFormat + "\r\n";

            return ret;
        }

        /// <summary>
        /// Holding registers shift the index by 5, so the other register type sends codes 0-4 and
        /// Holding sends 5-9. Example: index 4 with Holding gives "9".
        /// </summary>
        private string GetNumberFormat()
        {
            int num = this.combobox_numberFormat.SelectedIndex;
            if ((((ComboBoxItem)this.combobox_registerType.SelectedItem).Content.ToString()) == "Holding")
            {
                num += 5;
            }
            return num.ToString();
        }

        /// <summary>
        /// "0" when the float row is hidden. Otherwise ABCD gives 1, BADC 2, DCBA 3 and CDAB 4.
        /// </summary>
        private string GetFloatFormat()
        {
            string ret = "0";
            if (this.combobox_floatFormat.Visibility == Visibility.Visible)
            {
                ret = (this.combobox_floatFormat.SelectedIndex + 1).ToString();
            }
            return ret;
        }

        private void button_add_Clicked(object sender, RoutedEventArgs e)
        {
            string dataString = GetDataString();

            // Blocks the UI thread for one second after sending and before the measurement table
            // is updated with the Add status.
            this.SerialInterface.SDI12SendData(dataString);
            Thread.Sleep(1000);
            SettingsPage.UpdateMeasurementTable(SDI12SettingsPage.UpdateMeasurementTableStatus.Add);

            this.Close();
            // The flag is cleared on both exits, Add and Close.
            SettingsPage.AddValueWindowOpen = false;
            mw.Effect = null;
            mw.Activate();
        }
        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            SettingsPage.AddValueWindowOpen = false;
            mw.Effect = null;
            mw.Activate();
        }
        private void EnterPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter raises the Add button's Click event, which sends the command just as a
                // click does.
                button_Add.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
        }
    }
}
