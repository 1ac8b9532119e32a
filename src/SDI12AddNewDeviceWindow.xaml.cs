/*
 * A dialog that collects a new SDI-12 device's name, Modbus ID, SDI-12 address, Modbus baud rate,
 * priority and readout time, checks them and sends them through the serial interface with
 * SDI12Communication.AddDevice. On Add, the empty check runs first, then the field checks in
 * order; each check shows its own blurred message box, and the && chain stops at the first check
 * that fails. Success is judged by reading the device count back after a half-second pause and
 * comparing it with the page's NumDevices taken before sending. On success the dialog closes, the
 * page reloads its devices, shows its device controls if they were hidden, selects the last entry
 * and stores the new count.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.IO.Ports;
using System.Windows.Documents;
using Path = System.IO.Path;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.CodeDom;
using System.IO;

namespace TalveVio
{
    public partial class SDI12AddNewDeviceWindow : Window
    {
        private App_SerialInterface SerialInterface;
        private SDI12SettingsPage Page;
        private List<DeviceProperty> Properties;
        /// <summary>
        /// The application's main window, cast once; it is reactivated and has its blur cleared
        /// when this dialog closes.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        public SDI12AddNewDeviceWindow(App_SerialInterface serialInterface, SDI12SettingsPage page, List<DeviceProperty> properties)
        {
            InitializeComponent();
            this.Owner = (App_MainWindow)System.Windows.Application.Current.MainWindow;

            this.SerialInterface = serialInterface;
            this.Page = page;
            this.Properties = properties;

            // Default values: the first priority item, a baud rate of 19200 and a readout time of
            // 5.
            combobox_priority.SelectedIndex = 0;
            textbox_modbusBaudRate.Text = "19200";
            textbox_readoutTime.Text = "5";

            SetTooltipText();
        }
        private void SetTooltipText()
        {
            // Each tooltip text is looked up on the settings page by a fixed key, so changing a
            // key here changes which help text is shown.
            this.textblock_tooltip_name.Text = Page.GetHelpDescription("deviceName");
            this.textblock_tooltip_modbusID.Text = Page.GetHelpDescription("modbusAddress");
            this.textblock_tooltip_sdi12ID.Text = Page.GetHelpDescription("sdi12Address");
            this.textblock_tooltip_modbusBaudRate.Text = Page.GetHelpDescription("modbusBaudRate");
            this.textblock_tooltip_priority.Text = Page.GetHelpDescription("priority");
            this.textblock_tooltip_readoutTime.Text = Page.GetHelpDescription("readoutTime");
        }

        private void button_add_Clicked(object sender, RoutedEventArgs e)
        {
            // The empty check must come first: CheckDeviceName reads name[0], which would throw on
            // an empty name.
            if (CheckIfEmpty() == true)
            {
                // The window is blurred while the message box is shown and the blur is removed
                // once Show returns.
                this.Dispatcher.Invoke(() =>
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Please fill all fields before clicking the \'Add\' button!", App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                });
                return;
            }
            else if (CheckDeviceName() == true && CheckModbusId() == true && CheckSDI12Id() == true && CheckBaudRate() == true && CheckReadoutTime() == true)
            {

                // The count is recorded before sending, so the read-back can confirm exactly one
                // device was added: with NumDevices 3, a reply of 4 is success, and a reply of 3
                // or 5 is failure.
                int prevDevices = Page.NumDevices;
                string name = this.textbox_name.Text;
                // These conversions cannot throw here, because the checks above already parsed the
                // same text.
                int modbusId = Convert.ToInt32(this.textbox_modbusId.Text);
                int sdi12Id = SDI12Communication.AddressToNumber(this.textbox_sdi12Id.Text);
                int baudRate = Convert.ToInt32(this.textbox_modbusBaudRate.Text);
                // The priority comes from the combobox item text, which is 1 (high) or 0 (low).
                int priority = Convert.ToInt32(((ComboBoxItem)combobox_priority.SelectedItem).Content.ToString());
                int readoutTime = Convert.ToInt32(this.textbox_readoutTime.Text);

                SDI12Communication.AddDevice(name, modbusId, sdi12Id, baudRate, priority, readoutTime, SerialInterface);

                // Blocks the UI thread for 500 ms between sending the new device and asking for
                // the device count.
                Thread.Sleep(500);
                int devNum = SDI12Communication.GetNewDeviceNum(SerialInterface);

                if (devNum == prevDevices + 1)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // The dialog is closed first; the rest of this block then refreshes the
                        // settings page and the main window.
                        this.Close();
                        mw.Activate();
                        SDI12Communication.GetDevices(Page, SerialInterface);
                        App_MessageBoxWindow.Show("", "New device added!", App_MessageBoxWindow.MessageBoxButton.OK);
                        //! Fill SettingsPage comboboxes with new devices
                        if (Page.textblock_noDevices.Visibility == Visibility.Visible)
                        {
                            // Runs only when the page still shows its "no devices" text: that text
                            // is hidden and the device selector and the remove and clear buttons
                            // are shown.
                            Page.textblock_noDevices.Visibility = Visibility.Collapsed;
                            Page.stackpanel_selectDevice.Visibility = Visibility.Visible;
                            Page.button_removeDevice.Visibility = Visibility.Visible;
                            Page.button_clearDevices.Visibility = Visibility.Visible;
                        }
                        Page.FillCombobox(false);
                        // Selects the last combobox entry after refilling.
                        Page.combobox_devices.SelectedIndex = Page.combobox_devices.Items.Count - 1;

                        mw.Effect = null;
                        mw.Activate();
                        // NumDevices is updated last, so the next Add compares against the new
                        // count.
                        Page.NumDevices = devNum;
                    });
                    return;
                }
                else
                {
                    // On failure the dialog stays open with its entries intact so the user can
                    // retry.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", "Failed to add device!\n\nPlease try again.", App_MessageBoxWindow.MessageBoxButton.OK);
                        this.Effect = null;
                    });
                }
            }
        }

        /// <summary>
        /// Both rules are checked even if the first fails, so two messages can appear in a row.
        /// Example: "Pump" passes, "pump" fails the capital rule, and an 18-character name fails
        /// the length rule. A leading space fails the capital rule, since a space is not uppercase.
        /// </summary>
        private bool CheckDeviceName()
        {
            bool uppercase = false;
            bool length = false;

            char[] name = textbox_name.Text.ToCharArray();
            if (char.IsUpper(name[0]))
                uppercase = true;
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Device name must start with a capital character!", App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                });
            }
            if (name.Length <= 17)
                length = true;
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Device name must have less than 18 characters!", App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                });
            }

            return (uppercase && length);
        }
        /// <summary>
        /// Only text that is exactly empty counts; a field holding only spaces passes here and is
        /// left to the later checks. The priority combobox is not checked because the constructor
        /// always selects an item.
        /// </summary>
        private bool CheckIfEmpty()
        {
            bool isAnyEmpty = false;
            if (this.textbox_name.Text == "" || this.textbox_sdi12Id.Text == "" || this.textbox_modbusId.Text == "" || this.textbox_modbusBaudRate.Text == "" || this.textbox_readoutTime.Text == "")
            {
                isAnyEmpty = true;
            }
            return isAnyEmpty;
        }
        /// <summary>
        /// A parse failure returns the false from TryParse; an out-of-range value returns false
        /// explicitly. Example: "0", "256" and "-1" fail the range, "247" passes, and "12a" fails
        /// parsing.
        /// </summary>
        private bool CheckModbusId()
        {
            bool valid = Int32.TryParse(this.textbox_modbusId.Text, out int id);
            if (valid == false)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Modbus Id value must be an integer!", App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                });
            }
            else if (!(id >= 1 && id <= 255))
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Valid Modbus Id values are 1-255!", App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                });
                return false;
            }

            return valid;
        }
        private bool CheckSDI12Id()
        {
            bool isOk = true;
            string input = this.textbox_sdi12Id.Text;

            // The letters A-Z and a-z from their character codes (Enumerable.Range takes a start
            // and a count).
            string[] captialLetters = Enumerable.Range(65, 26).Select(x => ((char)x).ToString()).ToArray();
            string[] letters = Enumerable.Range(97, 26).Select(x => ((char)x).ToString()).ToArray();
            // The SDI-12 address must equal one of these one-character strings exactly, so "10",
            // "A " and "" fail while "7", "G" and "g" pass.
            string[] numbers = Enumerable.Range(0, 10).Select(x => x.ToString()).ToArray();

            if ((!captialLetters.Contains(input)) && (!letters.Contains(input)) && (!numbers.Contains(input)))
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Valid SDI-12 Id values are 0-9, A-Z and a-z!", App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                });
                isOk = false;
            }
            return isOk;
        }
        /// <summary>
        /// Only checks that the text parses as an integer; no range is applied, so "0" and negative
        /// values pass.
        /// </summary>
        private bool CheckBaudRate()
        {
            bool valid = Int32.TryParse(this.textbox_modbusBaudRate.Text, out int baudRate);
            if (valid == false)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Modbus baud rate value must be an integer!", App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                });
            }

            return valid;
        }
        /// <summary>
        /// Like the baud rate check, this only checks that the text parses as an integer.
        /// </summary>
        private bool CheckReadoutTime()
        {
            bool valid = Int32.TryParse(this.textbox_readoutTime.Text, out int readoutTime);
            if (valid == false)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Readout time value must be an integer!", App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                });
            }

            return valid;
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            // The main window's blur is cleared on this exit as well as after a successful Add.
            this.Close();
            mw.Activate();
            mw.Effect = null;
        }
        private void EnterPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Raises the Click event on the Add button, so pressing Enter runs the same
                // handler as clicking it.
                button_Add.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
        }
    }
}
