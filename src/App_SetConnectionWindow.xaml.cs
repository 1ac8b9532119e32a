using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Second step of adding a device: the user picks the COM port, RS-232 or RS-485 Modbus, the
    /// baud rate and, for Modbus, the device's ID, parity and stop bits; the main window then opens
    /// a slot that looks for the device.
    /// </summary>
    public partial class App_SetConnectionWindow : Window
    {
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        private App_SerialInterface SerialInterface;
        private RalsatraDevice Device;

        public App_SetConnectionWindow(string deviceName, App_SerialInterface serialInterface, string[] comPorts)
        {
            InitializeComponent();

            Owner = Application.Current.MainWindow;
            mw.OpenSetConnection = this;
            mw.SetConnectionWindowOpened = true;
            Closed += (sender, e) => { mw.SetConnectionWindowOpened = false; };
            SerialInterface = serialInterface;

            // The one logger button stands for both loggers: the slot asks the logger on the port
            // which of the two it is.
            RalsatraType deviceType = (deviceName == "SmartObserver") ? RalsatraType.SmartObserverPlus : App_MainWindow.GetRalsatraType(deviceName);
            Device = new RalsatraFactory().GetDevice(deviceType);

            textblock_deviceName.Text = deviceName;
            combobox_comPort.ItemsSource = comPorts;
            combobox_comPort.SelectedIndex = 0;
            combobox_parity.ItemsSource = new Parity[] { Parity.None, Parity.Even, Parity.Odd };
            combobox_parity.SelectedIndex = 0;
            combobox_stopBits.ItemsSource = new StopBits[] { StopBits.One, StopBits.Two };
            combobox_stopBits.SelectedIndex = 0;
            FillBaudrates();
        }

        /// <summary>
        /// RS-232 offers the device's RS-232 rates (the one chosen is tried first), RS-485 its
        /// Modbus rates; the Modbus fields are shown only for RS-485.
        /// </summary>
        private void FillBaudrates()
        {
            bool modbus = radiobutton_RS485.IsChecked == true;
            combobox_baudrate.ItemsSource = modbus ? Device.GetRS485Baudrate() : Device.GetRS232Baudrate();
            combobox_baudrate.SelectedIndex = 0;

            Visibility modbusVisibility = modbus ? Visibility.Visible : Visibility.Collapsed;
            textblock_modbusId.Visibility = modbusVisibility;
            textbox_modbusId.Visibility = modbusVisibility;
            textblock_parity.Visibility = modbusVisibility;
            combobox_parity.Visibility = modbusVisibility;
            textblock_stopBits.Visibility = modbusVisibility;
            combobox_stopBits.Visibility = modbusVisibility;
        }

        private void radiobutton_connection_Checked(object sender, RoutedEventArgs e)
        {
            // Checked is first raised while the XAML is still loading, before the other controls
            // exist.
            if (combobox_baudrate != null && combobox_stopBits != null)
            {
                FillBaudrates();
            }
        }

        private void button_connect_Clicked(object sender, RoutedEventArgs e)
        {
            if (combobox_comPort.SelectedItem == null || combobox_baudrate.SelectedItem == null)
            {
                return;
            }
            string comPort = combobox_comPort.SelectedItem.ToString();
            int baudrate = (int)combobox_baudrate.SelectedItem;
            int modbusId = 1;
            Parity parity = Parity.None;
            StopBits stopBits = StopBits.One;
            App_SerialInterface.ConnectionType connectionType = App_SerialInterface.ConnectionType.RS232Connection;

            if (radiobutton_RS485.IsChecked == true)
            {
                if (!int.TryParse(textbox_modbusId.Text, out modbusId))
                {
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_modbus_id_must_be_int"), App_MessageBoxWindow.MessageBoxButton.OK);
                    return;
                }
                if (modbusId < 1 || modbusId > 247)
                {
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_modbus_id_range"), App_MessageBoxWindow.MessageBoxButton.OK);
                    return;
                }
                connectionType = App_SerialInterface.ConnectionType.RS485ModbusConnection;
                parity = (Parity)combobox_parity.SelectedItem;
                stopBits = (StopBits)combobox_stopBits.SelectedItem;
            }
            else
            {
                // The slot tries this RS-232 rate before the device's other rates.
                mw.nmeaBaudrate = baudrate.ToString();
            }

            Close();
            mw.Activate();
            mw.ConnectDevice(Device, comPort, connectionType, SerialInterface, parity, stopBits, modbusId, baudrate);
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            mw.Effect = null;
            mw.Activate();
        }

        private void EnterPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                button_connect.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
        }
    }
}
