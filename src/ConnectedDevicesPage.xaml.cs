/*
 * Builds one card in the main window's connected-devices panel for a serial device, fills its
 * labels from the device's property list, and keeps the main window's per-device lists in step
 * with the panel. Each device-specific constructor appends one slot to those parallel lists and
 * writes into slot DeviceCnt - 1, and RemoveDevice removes the same index from all of them.
 * Clicking a card selects it, recolours every card through UpdateStackPanel and puts the matching
 * settings page into the main window's settings frame. A confirmed disconnect removes the card and
 * its entries, raises OnDisconnection with the slot key and Modbus ID, then selects the first
 * remaining card.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for ConnectedDevicesPage.xaml
    /// </summary>
    public partial class ConnectedDevicesPage : Page
    {
        /// <summary>
        /// Raised after a confirmed disconnect has removed this card; the args carry SlotKey and
        /// the Modbus ID that IDList held for ComPort.
        /// </summary>
        public delegate void DisconnectionHandler(object sender, DisconnecingArgs e);
        public event DisconnectionHandler OnDisconnection;
        public delegate void NewModbusConnectionHandler(object myObject, AddNewModbusConnectionArgs e);
        public event NewModbusConnectionHandler OnNewModbus;
        /// <summary>
        /// The COM port name, which is also this device's key in mw.IDList and mw.ModbusDevices, so
        /// RemoveDevice relies on it matching the port given to the constructor.
        /// </summary>
        private string ComPort = "";
        private int Baudrate;
        private int ModbusID;
        private List<DeviceProperty> Properties;
        private DeviceSettingsPage SettingsPage;
        /// <summary>
        /// Starts as a fresh page, and only the constructors that take a DeviceDataPage replace it;
        /// the disconnect handler stops its reading by clearing ReadData.
        /// </summary>
        private DeviceDataPage DataPage = new DeviceDataPage();
        private EchoCurvePage EchoPage;
        private RawViewPage RawViewPage;
        private SelectOrDefineShapePage SelectOrDefinePage;
        private SerialInterface.ConnectionType Connection;
        public string DeviceName;
        private SerialInterface SerialInterface;
        /// <summary>
        /// Identifies the device slot to OnDisconnection subscribers and is copied unchanged into
        /// DisconnecingArgs.SlotKey.
        /// </summary>
        private string SlotKey = "";
        /// <summary>
        /// Stays 1 unless an RS-232 device reports a "Measurement frequency" property, whose
        /// rounded value then replaces it.
        /// </summary>
        public int Frequency = 1;
        private ChannelProfilePage ChannelProfilePage;
        private SDI12SettingsPage SDI12SettingsPage;
        private SDI12ConsolePage SDI12ConsolePage;
        private HydroCamImagePage HydroCamImagePage;
        private SmartObserverStatusPage StatusPage;
        /// <summary>
        /// Cached when the page is created, so the application's main window must already exist and
        /// be a MainWindow; the cast throws for any other window type.
        /// </summary>
        MainWindow mw = (MainWindow)System.Windows.Application.Current.MainWindow;
        /// <summary>
        /// When this or ComportError is true, or the main window is closing, disconnecting skips
        /// the confirmation box and goes ahead as if Yes had been chosen.
        /// </summary>
        public bool deviceFWUpgraded = false;
        public bool ComportError = false;
        public ConnectedDevicesPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Sets only the name, data page and settings page and makes this the main window's current
        /// page; it appends nothing to the main window's per-device lists.
        /// </summary>
        public ConnectedDevicesPage(string deviceName, DeviceDataPage dataPage, DeviceSettingsPage settingsPage)
        {
            InitializeComponent();
            this.SettingsPage = settingsPage;
            this.DataPage = dataPage;
            this.DeviceName = deviceName;
            this.mw.MWpage = this;
        }
        /// <summary>
        /// Constructor for the general device kinds: registers the port's Modbus ID, appends a zero
        /// or empty slot to each per-device list, then derives the serial number, range and
        /// frequency from the Administrator properties for the labels.
        /// </summary>
        public ConnectedDevicesPage(SerialInterface serialInterface, string slotkey, string deviceName, string comport, SerialInterface.ConnectionType connection, int baudrate, int modbus_id, List<DeviceProperty> properties,
             DeviceSettingsPage settingsPage, DeviceDataPage dataPage, EchoCurvePage echoPage, RawViewPage rawViewPage, SelectOrDefineShapePage selectOrDefinePage, ChannelProfilePage channelProfilePage)
        {
            this.InitializeComponent();
            this.mw.MWpage = this;
            this.Connection = connection;
            // Stores the Modbus ID under the port name; RemoveDevice later reads and removes it by
            // the same key.
            this.mw.IDList.Add(comport, modbus_id);
            // These five appends give the new device its own slot, which the rest of the
            // constructor addresses as DeviceCnt - 1 and RemoveDevice removes by panel index, so
            // the lists must stay the same length and order as the panel.
            this.mw.DeviceRange.Add(0);
            this.mw.DeviceRangeInMetres.Add(0);
            this.mw.MeasurementFrequency.Add(0);
            this.mw.TiltAngle.Add(0);
            this.mw.SerialNumber.Add("");
            this.ComPort = comport;
            this.Baudrate = baudrate;
            this.SlotKey = slotkey;
            this.ModbusID = modbus_id;
            this.SettingsPage = settingsPage;
            this.DataPage = dataPage;
            this.EchoPage = echoPage;
            this.RawViewPage = rawViewPage;
            this.SelectOrDefinePage = selectOrDefinePage;
            this.Properties = properties;
            this.DeviceName = deviceName;
            this.SerialInterface = serialInterface;

            this.ChannelProfilePage = channelProfilePage;

            string snString = "";
            string rangeString = "";
            string frequencyString = "";
            textblock_device.Text = deviceName;
            // The baud rate text comes from the settings page's bdRate, not from the baudrate
            // argument.
            textblock_comportAndBaudrate.Text = ComPort + " - " + SettingsPage.bdRate;
            textblock_firmware.Text = "Ver.: " + settingsPage.FW;
            // A Modbus LX-80 takes range and frequency straight from the serial interface strings;
            // Convert.ToInt32 throws if the range text is not a whole number.
            if (this.DeviceName == "LX-80" && connection == SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                rangeString = serialInterface.DeviceRange;
                mw.DeviceRangeInMetres[mw.DeviceCnt - 1] = Convert.ToInt32(rangeString);
                frequencyString = serialInterface.MeasurementFrequency;
            }
            foreach (DeviceProperty p in this.Properties)
            {
                // Only Administrator properties are read; all others are skipped.
                if (p.GetType() == PropertyType.Administrator)
                {
                    //property is serial number
                    if (p.GetName().Contains("Serial number"))
                    {
                        //RS-232
                        if (connection == SerialInterface.ConnectionType.RS232Connection)
                        {
                            // Over RS-232 the serial number is a string, and a later matching
                            // property replaces an earlier one.
                            p.GetValue(out String value);
                            snString = value;
                        }
                        //RS-485
                        else if (connection == SerialInterface.ConnectionType.RS485ModbusConnection)
                        {
                            // Over Modbus the serial number is an int and each matching property
                            // is appended, so values 12 and 345 give "12345".
                            p.GetValue(out int value);
                            snString += value.ToString();
                        }
                    }
                    //property is device range
                    else if (p.GetName() == "Device range")
                    {
                        if (connection == SerialInterface.ConnectionType.RS232Connection)
                        {
                            // The range is in the device's own unit, taken from mw.LXunits for
                            // this slot, and its value may not have arrived yet, so it is polled.
                            rangeString = p.GetValueString();
                            // Retries up to five more times, 500 ms apart, blocking the calling
                            // thread for at most about 2.5 seconds before giving up with an empty
                            // string.
                            for (int i = 5; rangeString == "" && i > 0; i--)
                            {
                                Task.Delay(500).Wait();
                                rangeString = p.GetValueString();
                            }
                            if (rangeString != "")
                            {
                                RegexFloatMatch.IsFloat(rangeString, out double value);
                                mw.DeviceRange[mw.DeviceCnt - 1] = Convert.ToInt32(value);
                                // Converts the integer range to metres with the ratio from this
                                // slot's LX unit to "m"; a range of 25 and a ratio of 0.5 give
                                // 12.5, which Convert.ToInt32 rounds to even, giving 12.
                                int inMetres = Convert.ToInt32(mw.GetUnitRatio(mw.LXunits[mw.DeviceCnt - 1], "m", MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary) * Convert.ToDouble(mw.DeviceRange[mw.DeviceCnt - 1]));
                                // The card label shows the metre value, not the raw one.
                                rangeString = inMetres.ToString();
                                mw.DeviceRangeInMetres[mw.DeviceCnt - 1] = inMetres;
                            }
                        }
                    }
                    //property is measurement frequency
                    else if (p.GetName() == "Measurement frequency")
                    {
                        if (connection == SerialInterface.ConnectionType.RS232Connection)
                        {
                            // Polled the same way as the range, up to five retries 500 ms apart.
                            frequencyString = p.GetValueString();
                            for (int i = 5; frequencyString == "" && i > 0; i--)
                            {
                                Task.Delay(500).Wait();
                                frequencyString = p.GetValueString();
                            }
                            if (frequencyString != "")
                            {
                                RegexFloatMatch.IsFloat(frequencyString, out double value);
                                // The frequency is stored as an int, so 12.6 becomes 13 in both
                                // MeasurementFrequency and Frequency, while the label keeps the
                                // full "12.6".
                                mw.MeasurementFrequency[mw.DeviceCnt - 1] = Convert.ToInt32(value);
                                Frequency = Convert.ToInt32(value);
                                frequencyString = value.ToString();
                            }
                        }
                    }
                }
            }
            if (this.DeviceName == "LX-80")
            {
                // The LX-80 card title becomes name, range and rate, such as "LX-80-30 10 sps",
                // which is why UpdateStackPanel maps any title containing "LX" back to the "LX-80"
                // template key.
                textblock_device.Text = textblock_device.Text + "-" + rangeString + " " + frequencyString + " sps";
            }
            // Pads to six digits: "123" has length 3, so three zeros are prefixed to give
            // "000123"; six or more characters stay unchanged, and an empty value becomes "N/A".
            int t = snString.Length;
            if (t == 0)
            {
                snString = "N/A";
            }
            else if (t != 0 && t < 6)
            {
                for (int i = 0; i < 6 - t; i++)
                {
                    snString = "0" + snString;
                }
            }
            // Fills the SerialNumber slot appended above, assuming DeviceCnt - 1 points at it.
            this.mw.SerialNumber[mw.DeviceCnt - 1] = snString;
            textblock_serialNumber.Text = "Serial №: " + snString;
            if (connection == SerialInterface.ConnectionType.RS232Connection)
            {
                textblock_connection.Text = "RS-232";
            }
            else if (connection == SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                textblock_connection.Text = "RS-485 - Modbus";
            }
            this.mw.MWpage = this;
        }
        /// <summary>
        /// SDI-12 adapter constructor: registers the same per-device slots but reads only the
        /// serial number and always labels the connection RS-232; Baudrate, Connection and the
        /// general device pages stay unset.
        /// </summary>
        public ConnectedDevicesPage(SerialInterface serialInterface, string slotkey, string deviceName, string comport, int modbus_id, List<DeviceProperty> properties, SDI12SettingsPage settingsPage, SDI12ConsolePage consolePage)
        {
            this.InitializeComponent();
            this.SerialInterface = serialInterface;
            this.SlotKey = slotkey;
            this.Properties = properties;
            this.SDI12SettingsPage = settingsPage;
            this.SDI12ConsolePage = consolePage;
            this.mw.IDList.Add(comport, modbus_id);
            this.mw.DeviceRange.Add(0);
            this.mw.DeviceRangeInMetres.Add(0);
            this.mw.MeasurementFrequency.Add(0);
            this.mw.TiltAngle.Add(0);
            this.mw.SerialNumber.Add("");
            this.DeviceName = deviceName;
            this.ComPort = comport;
            string snString = "";
            textblock_device.Text = deviceName;
            // Baud and firmware text come from the SDI-12 settings page.
            textblock_comportAndBaudrate.Text = ComPort + " - " + this.SDI12SettingsPage.bdRate;
            textblock_firmware.Text = "Ver.: " + this.SDI12SettingsPage.FW;
            foreach (DeviceProperty p in this.Properties)
            {
                if (p.GetType() == PropertyType.Administrator)
                {
                    //property is serial number
                    if (p.GetName().Contains("Serial number"))
                    {
                        p.GetValue(out String value);
                        snString = value;
                    }
                }
            }
            int t = snString.Length;
            if (t == 0)
            {
                snString = "N/A";
            }
            else if (t != 0 && t < 6)
            {
                for (int i = 0; i < 6 - t; i++)
                {
                    snString = "0" + snString;
                }
            }
            this.mw.SerialNumber[mw.DeviceCnt - 1] = snString;
            textblock_serialNumber.Text = "Serial №: " + snString;
            textblock_connection.Text = "RS-232";

        }
        /// <summary>
        /// HydroCam constructor: same slot registration and serial-number padding as above, with
        /// the baud label taken from the baudrate argument and the image page kept for the HydroCam
        /// view opened on selection.
        /// </summary>
        public ConnectedDevicesPage(SerialInterface serialInterface, string slotkey, string deviceName, string comport, SerialInterface.ConnectionType connection, int baudrate, int modbus_id, List<DeviceProperty> properties,
             DeviceSettingsPage settingsPage, HydroCamImagePage imagePage)
        {
            this.InitializeComponent();
            this.Connection = connection;
            this.Baudrate = baudrate;
            this.SerialInterface = serialInterface;
            this.SlotKey = slotkey;
            this.Properties = properties;
            this.SettingsPage = settingsPage;
            this.HydroCamImagePage = imagePage;
            this.mw.IDList.Add(comport, modbus_id);
            this.mw.DeviceRange.Add(0);
            this.mw.DeviceRangeInMetres.Add(0);
            this.mw.MeasurementFrequency.Add(0);
            this.mw.TiltAngle.Add(0);
            this.mw.SerialNumber.Add("");
            this.DeviceName = deviceName;
            this.ComPort = comport;
            string snString = "";
            textblock_device.Text = deviceName;
            textblock_comportAndBaudrate.Text = ComPort + " - " + baudrate.ToString();
            textblock_firmware.Text = "Ver.: " + this.SettingsPage.FW;
            foreach (DeviceProperty p in this.Properties)
            {
                if (p.GetType() == PropertyType.Administrator)
                {
                    //property is serial number
                    if (p.GetName().Contains("Serial number"))
                    {
                        p.GetValue(out String value);
                        snString = value;
                    }
                }
            }
            int t = snString.Length;
            if (t == 0)
            {
                snString = "N/A";
            }
            else if (t != 0 && t < 6)
            {
                for (int i = 0; i < 6 - t; i++)
                {
                    snString = "0" + snString;
                }
            }
            this.mw.SerialNumber[mw.DeviceCnt - 1] = snString;
            textblock_serialNumber.Text = "Serial №: " + snString;
            if (connection == SerialInterface.ConnectionType.RS232Connection)
            {
                textblock_connection.Text = "RS-232";
            }
            else if (connection == SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                textblock_connection.Text = "RS-485 - Modbus";
            }
        }
        /// <summary>
        /// SmartObserver constructor: the identifier comes from the "Logger ID" property of any
        /// type, is shown without zero padding under a "Logger ID:" label and is stored in the same
        /// SerialNumber slot.
        /// </summary>
        public ConnectedDevicesPage(SerialInterface serialInterface, string slotkey, string deviceName, string comport, SerialInterface.ConnectionType connection, int baudrate, int modbus_id, List<DeviceProperty> properties,
             DeviceSettingsPage settingsPage, SmartObserverStatusPage statusPage, RawViewPage rawViewPage)
        {
            this.InitializeComponent();
            this.Connection = connection;
            this.Baudrate = baudrate;
            this.SerialInterface = serialInterface;
            this.SlotKey = slotkey;
            this.Properties = properties;
            this.SettingsPage = settingsPage;
            this.StatusPage = statusPage;
            this.RawViewPage = rawViewPage;
            this.mw.IDList.Add(comport, modbus_id);
            this.mw.DeviceRange.Add(0);
            this.mw.DeviceRangeInMetres.Add(0);
            this.mw.MeasurementFrequency.Add(0);
            this.mw.TiltAngle.Add(0);
            this.mw.SerialNumber.Add("");
            this.DeviceName = deviceName;
            this.ComPort = comport;
            string snString = "";
            textblock_device.Text = deviceName;
            textblock_comportAndBaudrate.Text = ComPort + " - " + baudrate.ToString();
            textblock_firmware.Text = "Ver.: " + this.SettingsPage.FW;
            foreach (DeviceProperty p in this.Properties)
            {
                // Any property whose name contains "Logger ID" is taken, and the last match wins.
                if (p.GetName().Contains("Logger ID"))
                {
                    snString = p.GetValueString();
                }
            }
            if (snString.Length == 0)
            {
                snString = "N/A";
            }
            mw.SerialNumber[mw.DeviceCnt - 1] = snString;
            textblock_serialNumber.Text = "Logger ID: " + snString;
            if (connection == SerialInterface.ConnectionType.RS232Connection)
            {
                textblock_connection.Text = "RS-232";
            }
            else if (connection == SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                textblock_connection.Text = "RS-485 - Modbus";
            }
        }

        /// <summary>
        /// Confirms, then removes this card and its per-device entries and notifies subscribers.
        /// ConnectingStatus is held at ConnectingActive for the whole handler and set back to
        /// ConnectingInactive at the end, whether or not the user confirmed.
        /// </summary>
        private void button_DisconnectDevice_Clicked(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            this.SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;
            MainWindow mw = (MainWindow)System.Windows.Application.Current.MainWindow;
            MessageBoxWindow.MessageBoxResult messageBoxResult = MessageBoxWindow.MessageBoxResult.None;
            if (deviceFWUpgraded == false && this.ComportError == false && this.mw.WindowCloseButtonClicked == false)
            {
                // Runs the blocking confirmation box on the page's dispatcher, blurring the main
                // window while it is open and reactivating the window afterwards.
                this.Dispatcher.Invoke(() =>
                {
                    //Ova e povikano od UI thread-ot i vo sprotivno dava izuetok
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    messageBoxResult = MessageBoxWindow.Show("", "Are you sure you want to disconnect the device?", MessageBoxWindow.MessageBoxButton.YesNo);
                    mw.Effect = null;
                    mw.Activate();

                });
            }
            else
            {
                // A firmware upgrade, a port error or a closing window disconnects without asking.
                messageBoxResult = MessageBoxWindow.MessageBoxResult.Yes;
            }
            if (messageBoxResult == MessageBoxWindow.MessageBoxResult.Yes)
            {
                // Tells button_ConnectedDevice_clicked, which RemoveFromPanel raises, to select
                // the first card instead of the clicked one.
                mw.buttonDisconnectDeviceClicked = true;
                mw.MWpage = this;
                if (this.DataPage != null)
                {
                    // Stops the data page's reading before its device is removed.
                    this.DataPage.ReadData = false;
                }
                int indexParent = -1;
                // Finds this card's position in the panel; the same position indexes its entries
                // in the main window's per-device lists.
                for (int i = 0; i < mw.stackpanel_ConnectedDevices.Children.Count; i++)
                {
                    Frame c = (Frame)mw.stackpanel_ConnectedDevices.Children[i];
                    ConnectedDevicesPage cdp = (ConnectedDevicesPage)c.Content;
                    if (cdp == this)
                    {
                        indexParent = mw.stackpanel_ConnectedDevices.Children.IndexOf(c);
                    }
                }
                // True only when the panel is already empty, in which case indexParent stays -1
                // and nothing is removed; it clears the selected entry's settings frame.
                if (mw.stackpanel_ConnectedDevices.Children.Count == 0)
                {
                    mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex].frame_settingsAndData.Content = null;
                }
                if (indexParent != -1)
                {
                    // RemoveDevice returns the Modbus ID registered for this port, which goes to
                    // subscribers together with the slot key.
                    int id = RemoveDevice(indexParent);
                    DisconnecingArgs e1 = new DisconnecingArgs();
                    e1.SlotKey = this.SlotKey;
                    e1.ModbusID = id;
                    OnDisconnection?.Invoke(this, e1);
                    // Pumps pending window messages so queued UI work from the removal and the
                    // event handlers is processed before the handler goes on.
                    System.Windows.Forms.Application.DoEvents();
                    OnDisconnection -= OnDisconnection;
                }
            }
            this.SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;
        }
        /// <summary>
        /// Removes the entry at index from every per-device list on the main window, decrements
        /// DeviceCnt and removes the card, then returns and drops the Modbus ID stored under
        /// ComPort. The index must be the card's panel position so each list loses this device's
        /// own entry.
        /// </summary>
        public int RemoveDevice(int index)
        {
            mw.DirectionFilters.RemoveAt(index);
            mw.FlowDirection.RemoveAt(index);
            mw.LXunits.RemoveAt(index);
            mw.Wunits.RemoveAt(index);
            mw.WLDischargeUnits.RemoveAt(index);
            mw.WLTotalizerUnits.RemoveAt(index);
            mw.WLAreaUnits.RemoveAt(index);
            mw.ConnectedDevices.RemoveAt(index);
            mw.DeviceRange.RemoveAt(index);
            mw.DeviceRangeInMetres.RemoveAt(index);
            mw.MeasurementFrequency.RemoveAt(index);
            mw.TiltAngle.RemoveAt(index);
            mw.SerialNumber.RemoveAt(index);
            mw.DeviceCnt -= 1;
            this.RemoveFromPanel(index);
            // Read before the key is removed on the next line.
            int comp = mw.IDList[this.ComPort];
            mw.IDList.Remove(this.ComPort);
            mw.ModbusDevices.Remove(this.ComPort);
            return comp;
        }
        /// <summary>
        /// Removes the card at index and empties the settings frame. With cards left, it raises
        /// Click on the first card's button so that card becomes selected and its page loads; with
        /// none left, it hides the ConnectedDevices text block.
        /// </summary>
        public void RemoveFromPanel(int index)
        {
            mw.stackpanel_ConnectedDevices.Children.RemoveAt(index);
            mw.frame_Setting.Content = null;
            if (mw.stackpanel_ConnectedDevices.Children.Count == 0)
            {
                mw.textblock_ConnectedDevices.Visibility = Visibility.Hidden;
            }
            else
            {
                Frame c = (Frame)mw.stackpanel_ConnectedDevices.Children[0];
                ConnectedDevicesPage p = (ConnectedDevicesPage)c.Content;
                p.button_ConnectedDevice.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        /// <summary>
        /// Mouse handler that selects this card: it finds the card's panel index, with -1 if absent
        /// leaving every card unselected in UpdateStackPanel, stores it as SelectedDeviceIndex and
        /// loads the page for the device kind.
        /// </summary>
        private void border_ConnectedDevice_clicked(object sender, MouseEventArgs e)
        {
            int index = -1;
            for (int i = 0; i < mw.stackpanel_ConnectedDevices.Children.Count; i++)
            {
                Frame c = (Frame)mw.stackpanel_ConnectedDevices.Children[i];
                ConnectedDevicesPage cdp = (ConnectedDevicesPage)c.Content;
                if (cdp == this)
                {
                    index = i;
                }
            }
            mw.SelectedDeviceIndex = index;
            UpdateStackPanel(index);
            // Any name other than the three special kinds gets the combined settings-and-data page
            // built from the general pages; a new page object is created on each click.
            if (this.DeviceName != "SDI-12 Adapter" && this.DeviceName != "HydroCam" && this.DeviceName != "SmartObserver")
            {
                SettingsAndDataPage settingsAndDataPage = new SettingsAndDataPage(this.SerialInterface, SettingsPage, DataPage, EchoPage, this.RawViewPage, SelectOrDefinePage, Properties, DeviceName, ChannelProfilePage);
                mw.frame_Setting.Content = settingsAndDataPage;
                LoadSettingsAndGraphsPage(index);
            }
            else if (this.DeviceName == "SDI-12 Adapter")
            {
                SDI12Page sdi12page = new SDI12Page(SDI12SettingsPage, this.SDI12ConsolePage);
                mw.frame_Setting.Content = sdi12page;
                LoadSettingsAndGraphsPage(index);
            }
            else if (this.DeviceName == "HydroCam")
            {
                HydroCamPage hydroCamPage = new HydroCamPage(this.SettingsPage, this.HydroCamImagePage);
                mw.frame_Setting.Content = hydroCamPage;
                LoadSettingsAndGraphsPage(index);
            }
            else if (this.DeviceName == "SmartObserver")
            {
                SmartObserverPage smobPage = new SmartObserverPage(this.SettingsPage, this.StatusPage, this.RawViewPage);
                mw.frame_Setting.Content = smobPage;
                LoadSettingsAndGraphsPage(index);
            }
        }

        /// <summary>
        /// Raised both by the user and by RemoveFromPanel. Without the disconnect flag it selects
        /// the clicked card, or the last card if the clicked one is not in the panel.
        /// </summary>
        private void button_ConnectedDevice_clicked(object sender, RoutedEventArgs e)
        {
            int connectedDevices = mw.stackpanel_ConnectedDevices.Children.Count;
            if (!mw.buttonDisconnectDeviceClicked)
            {
                // Defaults to the last card, then switches to this card's index if the card is in
                // the panel.
                mw.SelectedDeviceIndex = connectedDevices - 1;
                for (int i = 0; i < connectedDevices; i++)
                {
                    if (((Frame)mw.stackpanel_ConnectedDevices.Children[i]).Content == this)
                    {
                        mw.SelectedDeviceIndex = i;
                    }
                }
            }
            else
            {
                // After a disconnect the first card is selected and the flag is cleared, so later
                // clicks select the clicked card again.
                mw.SelectedDeviceIndex = 0;
                mw.buttonDisconnectDeviceClicked = false;
            }
            UpdateStackPanel(mw.SelectedDeviceIndex);
            if (this.DeviceName != "SDI-12 Adapter" && this.DeviceName != "HydroCam" && this.DeviceName != "SmartObserver")
            {
                SettingsAndDataPage settingsAndDataPage = new SettingsAndDataPage(this.SerialInterface, SettingsPage, DataPage, EchoPage, this.RawViewPage, SelectOrDefinePage, Properties, DeviceName, ChannelProfilePage);
                mw.frame_Setting.Content = settingsAndDataPage;
                LoadSettingsAndGraphsPage(mw.SelectedDeviceIndex);
            }
            else if (this.DeviceName == "SDI-12 Adapter")
            {
                SDI12Page sdi12page = new SDI12Page(SDI12SettingsPage, this.SDI12ConsolePage);
                mw.frame_Setting.Content = sdi12page;
                LoadSettingsAndGraphsPage(mw.SelectedDeviceIndex);
            }
            else if (this.DeviceName == "HydroCam")
            {
                HydroCamPage hydroCamPage = new HydroCamPage(this.SettingsPage, this.HydroCamImagePage);
                mw.frame_Setting.Content = hydroCamPage;
                LoadSettingsAndGraphsPage(mw.SelectedDeviceIndex);
            }
            else if (this.DeviceName == "SmartObserver")
            {
                SmartObserverPage smobPage = new SmartObserverPage(this.SettingsPage, this.StatusPage, this.RawViewPage);
                mw.frame_Setting.Content = smobPage;
                LoadSettingsAndGraphsPage(mw.SelectedDeviceIndex);
            }
        }
        /// <summary>
        /// Makes the settings frame visible; the page to show must already be in
        /// frame_Setting.Content.
        /// </summary>
        private void LoadSettingsAndGraphsPage(int index)
        {
            mw.frame_Setting.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Recolours every card: the card at index gets its "_selected" button template, the
        /// selected background, white text and a visible disconnect button, and every other card
        /// gets its plain template, translucent text and a hidden disconnect button.
        /// </summary>
        private void UpdateStackPanel(int index)
        {
            // Processes pending window messages before restyling.
            System.Windows.Forms.Application.DoEvents();
            foreach (Frame child in mw.stackpanel_ConnectedDevices.Children)
            {
                var control = (ConnectedDevicesPage)child.Content;
                if (mw.stackpanel_ConnectedDevices.Children.IndexOf(child) == index)
                {
                    mw.MWpage = (ConnectedDevicesPage)child.Content;
                    string resource = mw.MWpage.textblock_device.Text;
                    // LX-80 titles carry range and rate from the constructor, so they are reduced
                    // to "LX-80" to form the resource key; other titles are used as the key
                    // directly, as in "HydroCam_selected".
                    if (resource.Contains("LX"))
                    {
                        resource = "LX-80";
                    }
                    // Templates are looked up in this page's Resources, so each device name needs
                    // matching "name" and "name_selected" entries there.
                    mw.MWpage.button_ConnectedDevice.Template = (ControlTemplate)this.Resources[resource + "_selected"];
                    mw.MWpage.control_background.Template = (ControlTemplate)this.Resources["background_selected"];
                    mw.MWpage.textblock_device.Foreground = System.Windows.Media.Brushes.White;
                    mw.MWpage.textblock_connection.Foreground = System.Windows.Media.Brushes.White;
                    mw.MWpage.textblock_comportAndBaudrate.Foreground = System.Windows.Media.Brushes.White;
                    mw.MWpage.textblock_serialNumber.Foreground = System.Windows.Media.Brushes.White;
                    mw.MWpage.textblock_firmware.Foreground = System.Windows.Media.Brushes.White;
                    mw.MWpage.textblock_disconnect.Foreground = System.Windows.Media.Brushes.White;
                    mw.MWpage.button_DisconnectDevice.Visibility = Visibility.Visible;
                    // mw.MWpage is reused for each card here, so after the loop it refers to the
                    // last card in the panel, not necessarily the selected one.
                    child.Content = mw.MWpage;
                }
                else
                {
                    mw.MWpage = (ConnectedDevicesPage)child.Content;
                    mw.MWpage = (ConnectedDevicesPage)child.Content;
                    string resource = mw.MWpage.textblock_device.Text;
                    if (resource.Contains("LX"))
                    {
                        resource = "LX-80";
                    }
                    // An alpha of 118 out of 255 makes the text about 46% opaque white.
                    Brush brush = new SolidColorBrush(Color.FromArgb(118, 255, 255, 255));
                    mw.MWpage.button_ConnectedDevice.Template = (ControlTemplate)this.Resources[resource];
                    mw.MWpage.control_background.Template = (ControlTemplate)this.Resources["background"];
                    mw.MWpage.textblock_device.Foreground = brush;
                    mw.MWpage.textblock_connection.Foreground = brush;
                    mw.MWpage.textblock_comportAndBaudrate.Foreground = brush;
                    mw.MWpage.textblock_serialNumber.Foreground = brush;
                    mw.MWpage.textblock_firmware.Foreground = brush;
                    mw.MWpage.textblock_disconnect.Foreground = brush;
                    mw.MWpage.button_DisconnectDevice.Visibility = Visibility.Hidden;
                    child.Content = mw.MWpage;
                }
            }
        }
    }
}
