/*
 * Shows one connected instrument as an entry in the main window's connected-devices stack panel
 * and puts that instrument's tab page into the main settings frame. The full constructor registers
 * the port and Modbus ID with the main window and appends a zero or empty slot to several
 * per-device lists, so every list index matches the entry's position in the stack panel. Page load
 * then fills the header texts and highlights the newest entry. One of the Init…Tabs methods stores
 * the instrument's pages and shows them, with the serial DataReceived handler detached while it
 * does so. Serial number, range and frequency come from the device properties or from the port,
 * and the disconnect button confirms, removes the entry's slot from every list and raises
 * OnDisconnection.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static TalveVio.App_Debug;
using static TalveVio.App_MainWindow;

namespace TalveVio
{
    public partial class App_ConnectedDevicesPage : Page
    {
        int Baudrate;
        int ModbusID;
        /// <summary>
        /// Stays empty until the full constructor sets it; it is handed back unchanged in the
        /// DisconnecingArgs raised on disconnection.
        /// </summary>
        string SlotKey = "";
        /// <summary>
        /// Key of this device in mw.IDList; RemoveDevice looks the Modbus ID up by this key and
        /// then removes it.
        /// </summary>
        public string ComPort = "";
        /// <summary>
        /// Device properties given at construction; GetFreqAndRange and GetHydroCamSerialNumber
        /// search them by identification string, and the LX and WL tab pages receive the same list.
        /// </summary>
        List<DeviceProperty> Properties;
        public delegate void DisconnectionHandler(object sender, DisconnecingArgs e);
        public delegate void NewModbusConnectionHandler(object myObject, AddNewModbusConnectionArgs e);
        public delegate void RequestPropertiesViewHandler2(object sender, RequestPropertiesViewArgs e);
        /// <summary>
        /// Page references kept so button_ConnectedDevice_clicked can build a new tabs page later;
        /// only the set filled by the matching Init method is non-null, the rest stay null.
        /// </summary>
        W_DataPage W_DataPage;
        W_SettingsPage W_SettingsPage;
        LX_DataPage LX_DataPage;
        LX_SettingsPage LX_SettingsPage;
        WL_DataPage WL_DataPage;
        WL_SettingsPage WL_SettingsPage;
        SmartObserver_SettingsPage SO_SettingsPage;
        SmartObserverPlus_SettingsPage SOP_SettingsPage;
        public event NewModbusConnectionHandler OnNewModbus;
        /// <summary>
        /// Raised once by the disconnect button after RemoveDevice, carrying SlotKey and the
        /// removed Modbus ID.
        /// </summary>
        public event DisconnectionHandler OnDisconnection;
        public event RequestPropertiesViewHandler2 OnRequestProperties;

        HydroCam_SettingsPage HydroCam_SettingsPage;
        Radar_EchoCurvePage EchoPage;
        RawViewPage RawViewPage;
        WL_SelectOrDefineShapePage SelectOrDefinePage;
        App_SerialInterface.ConnectionType Connection;
        public string DeviceName;
        /// <summary>
        /// Read once, when the page is created; all shared per-device state sits on this window, in
        /// lists indexed by stack panel position.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        App_SerialInterface SerialInterface;
        WL_ChannelProfilePage WL_ChannelProfilePage = null;
        WL_DFPPage WL_DFPPage = null;
        LX_WaveParametersPage LX_WaveParamsPage = null;
        SDI12_SettingsPage SDI12_SettingsPage = null;
        SDI12_ConsolePage SDI12_ConsolePage = null;
        HydroCam_ImagePage HydroCam_ImagePage = null;
        HydroCam_TestCameraPage HydroCam_TestCameraPage = null;

        SmartObserver_StatusPage StatusPage;

        SmartObserverPlus_DevicesPage SmartObserverPlus_DevicesPage;
        SmartObserverPlus_DataUploadPage DataUploadPage;
        SmartObserverPlus_DataStoragePage DataStoragePage;
        SmartObserverPlus_CustomScriptPage CustomScriptPage;
        /// <summary>
        /// Set by InitLXTabs; when true, GetFreqAndRange shows only the device name without range
        /// and frequency.
        /// </summary>
        bool IsSnow = false;
        /// <summary>
        /// When this or ComportError is true, the disconnect button skips the confirmation dialog
        /// and goes straight to removal.
        /// </summary>
        public bool deviceFWUpgraded = false;
        public bool ComportError = false;
        /// <summary>
        /// Rounded measurement frequency written by GetFreqAndRange; keeps 1 until that method
        /// runs.
        /// </summary>
        public int Frequency = 1;
        /// <summary>
        /// Registers nothing with the main window; the disconnect handler uses it only to create a
        /// placeholder before its search loop.
        /// </summary>
        public App_ConnectedDevicesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the interface settings for later calls, then appends one slot to each range,
        /// frequency, tilt and serial-number list so index DeviceCnt - 1 can be written for this
        /// device; RemoveDevice removes those slots at the same index.
        /// </summary>
        public App_ConnectedDevicesPage(App_SerialInterface serialInterface, string deviceName, List<DeviceProperty> properties, int modbusId, string slotkey)
        {
            InitializeComponent();
            this.SerialInterface = serialInterface;
            Connection = serialInterface.Connection;
            this.ComPort = serialInterface.COMPort;
            this.Baudrate = serialInterface.Baudrate;
            this.DeviceName = deviceName;
            this.Properties = properties;
            this.ModbusID = modbusId;
            this.SlotKey = slotkey;
            // Port name maps to the Modbus ID; the disconnect handler compares queued write
            // requests against this entry.
            mw.IDList.Add(ComPort, ModbusID);
            mw.DeviceRange.Add(0);
            mw.DeviceRangeInMetres.Add(0);
            mw.MeasurementFrequency.Add(0);
            mw.TiltAngle.Add(0);
            mw.SerialNumber.Add("");
        }

        /// <summary>
        /// Fills the header, then highlights index DeviceCnt - 1, which is this page only while it
        /// is the most recently added device.
        /// </summary>
        public void page_Loaded(object sender, RoutedEventArgs e)
        {
            InitPage(SerialInterface, DeviceName, this.Properties);
            UpdateStackPanel(mw.DeviceCnt - 1);
        }

        /// <summary>
        /// Writes device name, port with baud rate, firmware and connection type into the header
        /// text blocks.
        /// </summary>
        public void InitPage(App_SerialInterface serialInterface, string deviceName, List<DeviceProperty> properties)
        {
            textblock_device.Text = deviceName;
            // Contains also matches longer names that begin with this one, so both LX variants
            // read range and frequency here and get the longer header from GetFreqAndRange.
            if (deviceName.Contains("LX-80"))
            {
                GetFreqAndRange();
            }
            // Uses the stored SerialInterface rather than the parameter; page_Loaded passes that
            // same object.
            textblock_comportAndBaudrate.Text = ComPort + " - " + SerialInterface.Baudrate.ToString();
            textblock_firmware.Text = "Ver.: " + serialInterface.FWVersion;
            // For this device type the connection label comes from its device-type property; if
            // several properties match the last one wins, and if none match the text is left
            // unchanged.
            if (deviceName != "SmartObserverPlus")
            {
                if (Connection == App_SerialInterface.ConnectionType.RS232Connection)
                {
                    textblock_connection.Text = "RS-232";
                }
                else if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                {
                    textblock_connection.Text = "RS-485 - Modbus";
                }
            }
            else
            {
                foreach (DeviceProperty d in properties)
                {
                    if (d.GetIdentification() == "#device_type:")
                    {
                        textblock_connection.Text = d.GetValueString();
                    }
                }
            }
            // Set here, but UpdateStackPanel overwrites mw.MWpage on each pass of its loop, so
            // after page_Loaded it points at the last entry's page.
            mw.MWpage = this;
        }

        /// <summary>
        /// Keeps the four pages, selects the last stack panel entry and shows a new W_TabsPage;
        /// this method does not add that page to mw.TabsPages, which PutPageInFrame reads.
        /// </summary>
        public void InitRSSWTabs(W_SettingsPage settingsPage, W_DataPage dataPage, Radar_EchoCurvePage echoPage, RawViewPage rawViewPage)
        {
            this.W_SettingsPage = settingsPage;
            this.W_DataPage = dataPage;
            this.EchoPage = echoPage;
            this.RawViewPage = rawViewPage;
            // DataHandler is detached while the selection and frame change and attached again as
            // the last step, so no received data reaches it in between; afterwards it is
            // subscribed at least once even if it was not before.
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler; // remove Observer
            // Picks the last entry, relying on the new device having been appended to the end of
            // the stack panel.
            int object_count = mw.stackpanel_ConnectedDevices.Children.Count;
            mw.SelectedDeviceIndex = object_count - 1;
            UpdateStackPanel(mw.SelectedDeviceIndex);
            W_TabsPage wp = new W_TabsPage(W_DataPage, W_SettingsPage, EchoPage, RawViewPage);
            mw.frame_Setting.Content = wp;
            mw.frame_Setting.Visibility = Visibility.Visible;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler; // add observer
        }

        /// <summary>
        /// Same steps as InitRSSWTabs, with the wave-parameter page added and the snow flag stored
        /// for GetFreqAndRange.
        /// </summary>
        public void InitLXTabs(LX_SettingsPage settingsPage, LX_DataPage dataPage, LX_WaveParametersPage wavePage, Radar_EchoCurvePage echoPage, RawViewPage rawViewPage, bool isSnow)
        {
            this.LX_SettingsPage = settingsPage;
            this.LX_DataPage = dataPage;
            this.LX_WaveParamsPage = wavePage;
            this.EchoPage = echoPage;
            this.RawViewPage = rawViewPage;
            this.IsSnow = isSnow;
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler; // remove Observer
            int object_count = mw.stackpanel_ConnectedDevices.Children.Count;
            mw.SelectedDeviceIndex = object_count - 1;
            UpdateStackPanel(mw.SelectedDeviceIndex);
            // Only the two exact names build a page; the bool passed to LX_TabsPage separates
            // them. With any other name the frame keeps its old content but is still made visible.
            switch (DeviceName)
            {
                case "LX-80":
                    LX_TabsPage dp = new LX_TabsPage(SerialInterface, LX_DataPage, LX_SettingsPage, LX_WaveParamsPage, EchoPage, RawViewPage, this.Properties, false);
                    mw.frame_Setting.Content = dp;
                    break;
                case "LX-80S":
                    LX_TabsPage dpSnow = new LX_TabsPage(SerialInterface, LX_DataPage, LX_SettingsPage, LX_WaveParamsPage, EchoPage, RawViewPage, this.Properties, true);
                    mw.frame_Setting.Content = dpSnow;
                    break;
            }
            mw.frame_Setting.Visibility = Visibility.Visible;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler; // add observer
        }


        /// <summary>
        /// Same pattern for the WL pages; the Properties list goes to WL_TabsPage as well.
        /// </summary>
        public void InitRSSWLTabs(WL_SettingsPage settingsPage, WL_DataPage dataPage, Radar_EchoCurvePage echoPage, RawViewPage rawViewPage, WL_SelectOrDefineShapePage selectOrDefinePage, WL_ChannelProfilePage channelProfilePage, WL_DFPPage dynamicFlowProfilerPage)
        {
            this.WL_SettingsPage = settingsPage;
            this.WL_DataPage = dataPage;
            this.EchoPage = echoPage;
            this.RawViewPage = rawViewPage;
            this.SelectOrDefinePage = selectOrDefinePage;
            this.WL_ChannelProfilePage = channelProfilePage;
            this.WL_DFPPage = dynamicFlowProfilerPage;
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler; // remove Observer
            int object_count = mw.stackpanel_ConnectedDevices.Children.Count;
            mw.SelectedDeviceIndex = object_count - 1;
            UpdateStackPanel(mw.SelectedDeviceIndex);
            WL_TabsPage wlpage = new WL_TabsPage(SerialInterface, WL_DataPage, WL_SettingsPage, WL_ChannelProfilePage, WL_DFPPage, EchoPage, RawViewPage, SelectOrDefinePage, this.Properties);
            mw.frame_Setting.Content = wlpage;
            mw.frame_Setting.Visibility = Visibility.Visible;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler; // add observer
        }

        /// <summary>
        /// Same pattern with the settings, status and raw-view pages.
        /// </summary>
        public void InitSOTabs(SmartObserver_SettingsPage settingsPage, SmartObserver_StatusPage statusPage, RawViewPage rawViewPage)
        {
            this.SO_SettingsPage = settingsPage;
            this.StatusPage = statusPage;
            this.RawViewPage = rawViewPage;
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler; // remove Observer
            int object_count = mw.stackpanel_ConnectedDevices.Children.Count;
            mw.SelectedDeviceIndex = object_count - 1;
            UpdateStackPanel(mw.SelectedDeviceIndex);
            SmartObserver_TabsPage SO_TabsPage = new SmartObserver_TabsPage(SO_SettingsPage, StatusPage, RawViewPage);
            mw.frame_Setting.Content = SO_TabsPage;
            mw.frame_Setting.Visibility = Visibility.Visible;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler; // add observer
        }

        /// <summary>
        /// Same pattern with the five SmartObserverPlus pages; only this tabs page and the HydroCam
        /// one also receive the serial interface.
        /// </summary>
        public void InitSOPTabs(SmartObserverPlus_SettingsPage settingsPage, SmartObserverPlus_DevicesPage smartObserverPlusDevicePage, SmartObserverPlus_DataUploadPage dataUploadPage, SmartObserverPlus_DataStoragePage dataStoragePage, SmartObserverPlus_CustomScriptPage customScriptPage)
        {
            this.SOP_SettingsPage = settingsPage;
            this.SmartObserverPlus_DevicesPage = smartObserverPlusDevicePage;
            this.DataUploadPage = dataUploadPage;
            this.DataStoragePage = dataStoragePage;
            this.CustomScriptPage = customScriptPage;
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler; // remove Observer
            int object_count = mw.stackpanel_ConnectedDevices.Children.Count;
            mw.SelectedDeviceIndex = object_count - 1;
            UpdateStackPanel(mw.SelectedDeviceIndex);
            SmartObserverPlus_TabsPage SOP_TabsPage = new SmartObserverPlus_TabsPage(SerialInterface, SOP_SettingsPage, SmartObserverPlus_DevicesPage, DataUploadPage, DataStoragePage, CustomScriptPage);
            mw.frame_Setting.Content = SOP_TabsPage;
            mw.frame_Setting.Visibility = Visibility.Visible;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler; // add observer
        }

        /// <summary>
        /// Same pattern with the HydroCam settings, image and camera-test pages.
        /// </summary>
        public void InitHydroCamTabs(HydroCam_SettingsPage settingsPage, HydroCam_ImagePage imagePage, HydroCam_TestCameraPage hydroCam_TestCameraPage)
        {
            this.HydroCam_SettingsPage = settingsPage;
            this.HydroCam_ImagePage = imagePage;
            this.HydroCam_TestCameraPage = hydroCam_TestCameraPage;
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler; // remove Observer
            int object_count = mw.stackpanel_ConnectedDevices.Children.Count;
            mw.SelectedDeviceIndex = object_count - 1;
            UpdateStackPanel(mw.SelectedDeviceIndex);
            HydroCam_TabsPage hp = new HydroCam_TabsPage(SerialInterface, HydroCam_SettingsPage, HydroCam_ImagePage, HydroCam_TestCameraPage);
            mw.frame_Setting.Content = hp;
            mw.frame_Setting.Visibility = Visibility.Visible;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler; // add observer
        }

        /// <summary>
        /// Builds the serial number from Administrator properties whose identification contains
        /// serial_id, pads it and writes it to the newest device slot and the header.
        /// </summary>
        void GetHydroCamSerialNumber()
        {
            String serialNumber = "";
            foreach (DeviceProperty p in Properties)
            {
                if (p.GetType() == PropertyType.Administrator)
                {
                    if (p.GetIdentification().Contains("serial_id"))
                    {
                        // Over RS-232 the value is read as text, and a later matching property
                        // replaces an earlier one.
                        if (Connection == App_SerialInterface.ConnectionType.RS232Connection)
                        {
                            p.GetValue(out string serialNum);
                            serialNumber = serialNum;
                        }
                        else if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                        {
                            // A zero value is polled again up to 10 times, 500 ms apart, so this
                            // call can block the thread for about 5 s.
                            int retryTime = 10;
                            p.GetValue(out int serNum);
                            while (serNum == 0 && retryTime > 0)
                            {
                                p.GetValue(out serNum);
                                Thread.Sleep(500);
                                retryTime--;
                            }
                            string temp = serNum.ToString();
                            // Turns the int into base-2 text; a negative int yields all 32 bits.
                            // Example: low half 5 and high half all ones gives 32 characters, and
                            // removing the run of sixteen ones leaves 0000000000000101.
                            temp = new string(Convert.ToString(Convert.ToInt32(serNum), 2).ToCharArray());
                            if (temp.Length == 32 && temp.StartsWith("1111111111111111")) //bug in joining two ushort to one int
                            {
                                temp = temp.Replace("1111111111111111", "");
                            }
                            // Binary text from several matching properties is joined before the
                            // single base-2 parse below.
                            serialNumber += temp;
                        }
                    }
                }
            }

            if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && serialNumber.Length > 0)
            {
                // Parses the joined binary text back to a decimal string; in the example above
                // 0000000000000101 becomes 5.
                int x = Convert.ToInt32(serialNumber, 2);
                serialNumber = x.ToString();
            }
            // Pads to six characters with leading zeros, so 5 becomes 000005; empty becomes N/A,
            // and six or more characters stay as they are.
            int len = serialNumber.Length;
            if (len == 0)
            {
                serialNumber = "N/A";
            }
            else if (len != 0 && len < 6)
            {
                for (int i = 0; i < 6 - len; i++)
                {
                    serialNumber = "0" + serialNumber;
                }
            }
            // Writes the slot at DeviceCnt - 1, so this is only correct while this device is the
            // newest one.
            mw.SerialNumber[mw.DeviceCnt - 1] = serialNumber;
            // Dispatcher.Invoke runs the assignment on the UI thread and waits for it, so this
            // method can be called from a worker thread.
            this.Dispatcher.Invoke(() => { textblock_serialNumber.Text = "Serial №: " + serialNumber; });
        }

        /// <summary>
        /// Same padding rules as GetHydroCamSerialNumber; it sets the text block directly, so it
        /// must run on the UI thread.
        /// </summary>
        private void FormatSerialNumber(string serialNumber)
        {
            int len = serialNumber.Length;
            if (len == 0)
            {
                serialNumber = "N/A";
            }
            else if (len != 0 && len < 6)
            {
                for (int i = 0; i < 6 - len; i++)
                {
                    serialNumber = "0" + serialNumber;
                }
            }
            mw.SerialNumber[mw.DeviceCnt - 1] = serialNumber;
            textblock_serialNumber.Text = "Serial №: " + serialNumber;
        }

        /// <summary>
        /// Counts consecutive empty results; it is reset when N/A is finally written.
        /// </summary>
        int RefreshConnectedDevicesPageCnt = 0; // if the serial number is still N/A

        /// <summary>
        /// Reads the serial number of the selected device, the one at mw.SelectedDeviceIndex, and
        /// writes it into that entry's page, which may differ from this one. Empty results on two
        /// calls in a row set mw.Timeout and return after sleeping 1 s; the third consecutive empty
        /// call writes N/A (counter 0→1, 1→2, then 2 gives N/A and a reset to 0).
        /// </summary>
        public void RefreshConnectedDevicesPage()
        {
            App_ConnectedDevicesPage cdp = (App_ConnectedDevicesPage)((Frame)(mw.stackpanel_ConnectedDevices.Children[mw.SelectedDeviceIndex])).Content;
            string serialNumber = "";
            // RS-232
            //-----------------------------------------------------------------------------
            if (Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                // Sends the info request, then keeps adding ReadExisting output until the marker
                // picked below appears; the loop does not end until it does.
                SerialInterface.SerialPort.Write("#get_info\r\n");
                String info = SerialInterface.SerialPort.ReadExisting();
                string identification = "";
                // The marker text that comes before the serial value depends on the device name.
                if (DeviceName.Contains("RSS-2-300 W"))
                    identification = "# serial:";
                else if (DeviceName.Contains("LX-80") || DeviceName == "SDI-12 adapter")
                    identification = "# serial_number:";
                else if (DeviceName == "HydroCam")
                    identification = "#serial_id:";
                else if (DeviceName == "SmartObserver")
                    identification = "logger_id:";
                else if (DeviceName == "SmartObserverPlus")
                    identification = "logger_id:";

                while (!info.Contains(identification))
                {
                    info += SerialInterface.SerialPort.ReadExisting();
                }

                // The value is the text between the end of the marker and the next CRLF; for
                // example marker, 1234, CRLF gives 1234, which the padding turns into 001234.
                int startIndex = info.IndexOf(identification) + identification.Length;
                int stopIndex = info.IndexOf("\r\n", startIndex);
                if (startIndex != -1 && stopIndex != -1)
                {
                    serialNumber = info.Substring(startIndex, stopIndex - startIndex);
                }

                int len = serialNumber.Length;
                int breakcnt = 2;
                if (len == 0)
                {
                    // After the retry limit the label shows N/A; until then the method returns
                    // early, without updating the label and without the range and frequency
                    // refresh at the end.
                    if (RefreshConnectedDevicesPageCnt == breakcnt)
                    {
                        serialNumber = "N/A";
                        RefreshConnectedDevicesPageCnt = 0;
                    }
                    else
                    {
                        RefreshConnectedDevicesPageCnt++;
                        System.Threading.Thread.Sleep(1000);
                        mw.Timeout[mw.SelectedDeviceIndex] = true;
                        return;
                    }
                }
                else if (len != 0 && len < 6)
                {
                    for (int i = 0; i < 6 - len; i++)
                    {
                        serialNumber = "0" + serialNumber;
                    }
                }
                // For the two logger device names the same value is labelled Logger ID.
                mw.SerialNumber[mw.SelectedDeviceIndex] = serialNumber;
                if (!DeviceName.Contains("SmartObserver"))
                {
                    cdp.textblock_serialNumber.Text = "Serial №: " + serialNumber;
                }
                else
                {
                    cdp.textblock_serialNumber.Text = "Logger ID: " + serialNumber;
                }
                // Cleared after a successful read so the caller stops retrying.
                mw.Timeout[mw.SelectedDeviceIndex] = false;
            }
            // RS-485 Modbus
            //-----------------------------------------------------------------------------
            else
            {
                // Over Modbus the serial number is spread over two or three holding registers,
                // each read as one register in its own request.
                int temp = 0;
                string hexD1 = "";
                // Device names not matched below keep rCount 3 and three zero entries in regNum.
                int[] regNum = new int[3];
                int rCount = 3;
                if (DeviceName.Contains("RSS-2-300 W"))
                {
                    regNum[0] = 22;
                    regNum[1] = 23;
                    rCount = 2;
                }
                else if (DeviceName.Contains("LX-80"))
                {
                    regNum[0] = 20;
                    regNum[1] = 21;
                    regNum[2] = 22;
                    rCount = 3;
                }
                else if (DeviceName == "HydroCam")
                {
                    regNum[0] = 9;
                    regNum[1] = 10;
                    rCount = 2;
                }
                // A read whose response is not ReadOK adds nothing, so a failed register shortens
                // the result instead of stopping the loop.
                for (int i = 0; i < rCount; i++)
                {
                    SerialInterface.ModbusReadFunction((byte)SerialInterface.ModbusID, (ushort)regNum[i], 1);
                    if (SerialInterface.modbusResponse.Response == App_SerialInterface.ModbusResponseType.ReadOK)
                    {
                        temp = SerialInterface.modbusResponse.ValuesOut[0];
                        hexD1 = temp.ToString();
                        // Each register is added as decimal text with leading zeros: two digits
                        // per register for the LX family, three for the RSS family. Example: LX
                        // registers 7, 45, 3 give 074503; RSS registers 12 and 5 give 012005.
                        if (DeviceName.Contains("RSS-2-300 W") || DeviceName.Contains("LX-80"))
                        {
                            if (hexD1.Length < 2)
                            {
                                if (DeviceName.Contains("LX-80"))
                                    hexD1 = "0" + hexD1;
                                else
                                    hexD1 = "00" + hexD1;
                            }
                            else if (hexD1.Length < 3 && DeviceName.Contains("RSS"))
                            {
                                hexD1 = "0" + hexD1;
                            }
                            serialNumber += hexD1;
                        }
                        else if (DeviceName == "HydroCam")
                        {
                            // HydroCam registers are added as base-2 text without a fixed width,
                            // so registers 1 and 2 give 1 joined with 10, which is 110, and that
                            // parses to 6.
                            hexD1 = new string(Convert.ToString(Convert.ToInt32(temp), 2).ToCharArray());
                            if (hexD1.Length == 32 && hexD1.StartsWith("1111111111111111")) //bug in joining two ushort to one int
                            {
                                hexD1 = hexD1.Replace("1111111111111111", "");
                            }
                            serialNumber += hexD1;
                        }
                    }
                }

                if (DeviceName == "HydroCam")
                {
                    // If the base-2 parse throws, the joined binary text is kept; an empty result
                    // stays empty and goes to the retry path below.
                    try
                    {
                        serialNumber = Convert.ToInt32(serialNumber, 2).ToString();
                    }
                    catch
                    {

                    }

                }

                // Same retry and padding rules as the RS-232 branch.
                int len = serialNumber.Length;
                int breakcnt = 2;
                if (len == 0)
                {
                    if (RefreshConnectedDevicesPageCnt == breakcnt)
                    {
                        serialNumber = "N/A";
                        RefreshConnectedDevicesPageCnt = 0;
                    }
                    else
                    {
                        RefreshConnectedDevicesPageCnt++;
                        System.Threading.Thread.Sleep(1000);
                        mw.Timeout[mw.SelectedDeviceIndex] = true;
                        return;
                    }
                }
                else if (len != 0 && len < 6)
                {
                    for (int i = 0; i < 6 - len; i++)
                    {
                        serialNumber = "0" + serialNumber;
                    }
                }
                mw.SerialNumber[mw.SelectedDeviceIndex] = serialNumber;
                if (!DeviceName.Contains("SmartObserver"))
                {
                    cdp.textblock_serialNumber.Text = "Serial №: " + serialNumber;
                }
                else
                {
                    cdp.textblock_serialNumber.Text = "Logger ID: " + serialNumber;
                }
                mw.Timeout[mw.SelectedDeviceIndex] = false;
            }
            // For the LX family range and frequency are also refreshed after a 1 s pause; this is
            // reached only when a serial number or N/A was written.
            if (DeviceName.Contains("LX-80"))
            {
                System.Threading.Thread.Sleep(1000);
                GetFreqAndRange();
            }
        }

        /// <summary>
        /// Finds range, frequency and unit by property identification, converts the range to metres
        /// and writes range, metres and frequency into the newest device's slots and the header
        /// text.
        /// </summary>
        private void GetFreqAndRange()
        {
            string deviceRange = "";
            double range = 0;
            double frequency = 0;

            string level_range = "";
            string measurement_frequency = "";
            string unit_type = "";

            foreach (DeviceProperty d in Properties)
            {
                if (d.GetIdentification() == "# level_range")
                {
                    level_range = d.GetValueString();
                }
                else if (d.GetIdentification() == "# measurement_frequency")
                {
                    measurement_frequency = d.GetValueString();
                }
                else if (d.GetIdentification() == "# unit_type")
                {
                    // The unit property holds a code; TryGetValueDescription turns it into its
                    // text description, which GetLXUnit then maps.
                    d.TryGetValueDescription(d.GetValueString(), out unit_type);
                }
            }
            // RS-485 Modbus
            //-----------------------------------------------------------------------------
            if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                level_range = SerialInterface.DeviceRange;
                measurement_frequency = SerialInterface.MeasurementFrequency;
            }
            unit_type = App_DataPage.GetLXUnit(unit_type);
            App_RegexFloatMatch.IsFloat(level_range, out range);
            App_RegexFloatMatch.IsFloat(measurement_frequency, out frequency);
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
            // neighbour: 12.5 becomes 12 and 13.5 becomes 14.
            mw.DeviceRange[mw.DeviceCnt - 1] = Convert.ToInt32(range);
            double LXUnitRatio = 1;
            // Only RS-232 applies a unit ratio; over Modbus the ratio stays 1, so the range is
            // taken as already in metres.
            if (Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                LXUnitRatio = mw.GetUnitRatio(unit_type, "m", LXUnitsDictionary, LXUnitsRatioDictionary);
            }
            // Example: range 30 with ratio 0.5 gives 15 in DeviceRangeInMetres.
            mw.DeviceRangeInMetres[mw.DeviceCnt - 1] = Convert.ToInt32(LXUnitRatio * Convert.ToDouble(mw.DeviceRange[mw.DeviceCnt - 1]));
            mw.MeasurementFrequency[mw.DeviceCnt - 1] = Convert.ToInt32(frequency);
            // The field is rounded but the header prints the unrounded double, so frequency 2.5
            // stores 2 and displays 2.5.
            this.Frequency = Convert.ToInt32(frequency);
            string freq = frequency.ToString();
            deviceRange = mw.DeviceRangeInMetres[mw.DeviceCnt - 1].ToString();
            if (!this.IsSnow)
            {
                // Example: range 15 m and frequency 4 give the device name followed by -15 4 sps;
                // the stack panel code relies on the name still containing its prefix.
                this.textblock_device.Text = DeviceName + "-" + deviceRange + " " + freq + " sps";
            }
            else
            {
                this.textblock_device.Text = DeviceName;
            }
        }

        /// <summary>
        /// Asks for confirmation unless the flags allow skipping it, warns about unsaved settings
        /// and queued Modbus writes, then removes this device's slots and entry and raises
        /// OnDisconnection.
        /// </summary>
        private void button_DisconnectDevice_Clicked(object sender, RoutedEventArgs e)
        {
            Button s = (Button)sender;
            App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
            App_ConnectedDevicesPage cdp = new App_ConnectedDevicesPage();
            App_TabsPage tp = new App_TabsPage();
            int con_del_index = -1;
            // Finds this page's position in the stack panel; after the loop cdp refers to the last
            // entry's page, and the name check further down reads that page.
            for (int i = 0; i < mw.stackpanel_ConnectedDevices.Children.Count; i++)
            {
                Frame cd = (Frame)mw.stackpanel_ConnectedDevices.Children[i];
                cdp = (App_ConnectedDevicesPage)cd.Content;
                if (cdp == this)
                {
                    con_del_index = mw.stackpanel_ConnectedDevices.Children.IndexOf(cd);
                }
            }
            // The timed polling handler is detached while the dialogs are open and attached again
            // at the end of the method.
            SerialInterface.timer.Elapsed -= new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
            
            App_MessageBoxWindow.MessageBoxResult result = App_MessageBoxWindow.MessageBoxResult.None;
            // A firmware upgrade, a port error or the window's close button skip the dialog and
            // count as Yes.
            if (deviceFWUpgraded || ComportError || mw.WindowCloseButtonClicked)
            {
                result = App_MessageBoxWindow.MessageBoxResult.Yes;
            }
            else
            {
                string message = "";

                // Only the first unsaved area found is mentioned, checked in the order devices,
                // data upload, custom script; each warning comes before the usual yes/no question.
                if (cdp.textblock_device.Text == "SmartObserverPlus")
                {
                    SmartObserverPlus_TabsPage smartObserverPlusTabsPage = ((SmartObserverPlus_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex]);

                    if (!smartObserverPlusTabsPage.DevicesPage.CheckIfSaved(true))
                    {
                        message = App_LocalizationProvider.GetLocalizedString("t_instrument_settings_not_saved") + "\n\n";
                    }
                    else if (!smartObserverPlusTabsPage.DataUploadPage.CheckIfSaved(true))
                    {
                        message = App_LocalizationProvider.GetLocalizedString("t_data_upload_settings_not_saved") + "\n\n";
                    }
                    else if (!smartObserverPlusTabsPage.CustomScripPage.CheckIfSaved(true))
                    {
                        message = App_LocalizationProvider.GetLocalizedString("t_script_not_uploaded") + "\n\n";
                    }
                }
                message += App_LocalizationProvider.GetLocalizedString("t_disconnect_yes_no");

                // The main window is blurred while the modal dialog is open and reactivated
                // afterwards.
                this.Dispatcher.Invoke(() =>
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    result = App_MessageBoxWindow.Show("", message, App_MessageBoxWindow.MessageBoxButton.YesNo);
                    mw.Effect = null;
                    mw.Activate();
                });
            }
            
            if (result == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                // Counts queued Modbus write requests for this port's Modbus ID; if any are
                // pending, a second dialog lets the user cancel with No.
                if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                {
                    int cnt = 0;
                    foreach (App_SerialInterface.ModbusRequest m in SerialInterface.newModbusRequests)
                    {
                        if (m.Request == App_SerialInterface.ModbusRequest.RequestEnum.Write)
                        {
                            if (m.ModbusID == mw.IDList[ComPort])
                            {
                                cnt++;
                            }
                        }
                    }
                    if (cnt > 0)
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        result = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_writing_modbus_not_finished"), App_MessageBoxWindow.MessageBoxButton.YesNo);
                        if (result == App_MessageBoxWindow.MessageBoxResult.No)
                        {
                            mw.Effect = null;
                            return;
                        }
                    }

                }
                
                SerialInterface.timer.Elapsed -= new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
                System.Threading.Thread.Sleep(500);
                mw.buttonDisconnectDeviceClicked = true;
                mw.MWpage = this;
               
                if (mw.stackpanel_ConnectedDevices.Children.Count == 0)
                {
                    App_TabsPage tabsPage = (App_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    tabsPage.frame_settingsAndData = null;
                }
                
                // If this page was not found in the panel, nothing is removed and no event is
                // raised.
                if (con_del_index != -1)
                {
                    // Removes the slots first, so the returned ID is looked up before its port key
                    // is deleted.
                    int modbus_ID = RemoveDevice(con_del_index);

                    DisconnecingArgs args = new DisconnecingArgs
                    {
                        SlotKey = this.SlotKey,
                        ModbusID = modbus_ID
                    };
                    OnDisconnection?.Invoke(this, args);
                    // Processes pending window messages so UI work done by the event handlers
                    // takes effect before the method goes on.
                    System.Windows.Forms.Application.DoEvents();
                    OnDisconnection -= OnDisconnection;
                    if (mw.stackpanel_ConnectedDevices.Children.Count == 0)
                    {
                        mw.ChristmasEgg();
                    }
                }
            }

            SerialInterface.timer.Elapsed += new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
        }
        /// <summary>
        /// Removes index from every per-device list on mw, then the panel entry, then the port's ID
        /// mapping, and returns that ID. The index must be valid in every list, which holds only
        /// while all of them were added to and removed from together.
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
            mw.ChecksumCnt.RemoveAt(index);
            mw.CheckChecksum.RemoveAt(index);
            mw.MaxVelocities.RemoveAt(index);
            mw.Timeout.RemoveAt(index);
            mw.WLUpdateClicked.RemoveAt(index);
            mw.WLDFPExported.RemoveAt(index);
            mw.DeviceRange.RemoveAt(index);
            mw.DeviceRangeInMetres.RemoveAt(index);
            mw.MeasurementFrequency.RemoveAt(index);
            mw.TiltAngle.RemoveAt(index);
            mw.SerialNumber.RemoveAt(index);
            mw.GotAllModbusValues = false;
            // Kept equal to the number of entries, since other methods write to slot DeviceCnt -
            // 1.
            mw.DeviceCnt--;
            RemoveFromPanel(index);
            int modbus_id = mw.IDList[ComPort];
            mw.IDList.Remove(ComPort);
            mw.ModbusDevices.Remove(ComPort);
            return modbus_id;
        }

        /// <summary>
        /// Removes the frame and its stored tabs page at the same index and clears the settings
        /// frame; if entries remain, the first one becomes selected.
        /// </summary>
        public void RemoveFromPanel(int index)
        {
            mw.stackpanel_ConnectedDevices.Children.RemoveAt(index);
            mw.TabsPages.RemoveAt(index);
            mw.frame_Setting.Content = null;
            if (mw.stackpanel_ConnectedDevices.Children.Count == 0)
            {
                mw.textblock_ConnectedDevices.Visibility = Visibility.Hidden;
            }
            else
            {
                App_ConnectedDevicesPage cdp = (App_ConnectedDevicesPage)((Frame)(mw.stackpanel_ConnectedDevices.Children[0])).Content;
                // Copies the first entry's header text into this page's DeviceName, so the switch
                // in PutPageInFrame picks that entry's page type.
                this.DeviceName = cdp.textblock_device.Text;
                // The LX header can carry a range and frequency suffix, so any name containing the
                // base but not the snow name is reduced to the base name the switch expects.
                if (DeviceName.Contains("LX-80") && !DeviceName.Contains("LX-80S"))
                              DeviceName = "LX-80";
                PutPageInFrame(0);
            }

        }

        /// <summary>
        /// Selects the entry the user clicked by finding this page's position in the stack panel.
        /// </summary>
        void border_ConnectedDevice_clicked(object sender, System.Windows.Input.MouseEventArgs e)
        {
            int con_selected_index = -1;
            for (int i = 0; i < mw.stackpanel_ConnectedDevices.Children.Count; i++)
            {
                App_ConnectedDevicesPage cdp = (App_ConnectedDevicesPage)((Frame)mw.stackpanel_ConnectedDevices.Children[i]).Content;
                if (cdp == this)
                {
                    con_selected_index = i;
                }
            }
            PutPageInFrame(con_selected_index);
        }

        /// <summary>
        /// Highlights the entry and shows the tabs page stored at the same index in mw.TabsPages;
        /// the cast requires that slot to hold the type matching DeviceName, otherwise it throws
        /// InvalidCastException, and an unmatched name leaves the frame content unchanged.
        /// </summary>
        void PutPageInFrame(int parent_index)
        {
            mw.SelectedDeviceIndex = parent_index;
            UpdateStackPanel(parent_index);
            switch (DeviceName)
            {
                case "RSS-2-300 W":
                    W_TabsPage wp = (W_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = wp;
                    break;
                case "LX-80":
                    LX_TabsPage lp = (LX_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = lp;
                    break;
                case "LX-80S":
                    LX_TabsPage lpSnow = (LX_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = lpSnow;
                    break;
                case "RSS-2-300 WL":
                    WL_TabsPage wlp = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = wlp;
                    break;
                case "SDI-12 Adapter":
                    SDI12_TabsPage sp = (SDI12_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = sp;
                    break;
                case "HydroCam":
                    HydroCam_TabsPage hp = (HydroCam_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = hp;
                    break;
                case "SmartObserver":
                    SmartObserver_TabsPage sop = (SmartObserver_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = sop;
                    break;
                case "SmartObserverPlus":
                    SmartObserverPlus_TabsPage sopp = (SmartObserverPlus_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = sopp;
                    break;
            }
            mw.frame_Setting.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds a new tabs page from the stored pages instead of reusing the one in mw.TabsPages;
        /// like the Init methods, it selects the last stack panel entry, not necessarily this one.
        /// </summary>
        void button_ConnectedDevice_clicked(object sender, RoutedEventArgs e)
        {
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler; // remove Observer
            int object_count = mw.stackpanel_ConnectedDevices.Children.Count;
            mw.SelectedDeviceIndex = object_count - 1;
            UpdateStackPanel(mw.SelectedDeviceIndex);
            switch (DeviceName)
            {
                case "RSS-2-300 W":
                    W_TabsPage wp = new W_TabsPage(W_DataPage, W_SettingsPage, EchoPage, RawViewPage);
                    mw.frame_Setting.Content = wp;
                    break;
                case "LX-80":
                    LX_TabsPage dp = new LX_TabsPage(SerialInterface, LX_DataPage, LX_SettingsPage, LX_WaveParamsPage, EchoPage, RawViewPage, this.Properties, false);
                    mw.frame_Setting.Content = dp;
                    break;
                case "LX-80S":
                    LX_TabsPage lpSnow = new LX_TabsPage(SerialInterface, LX_DataPage, LX_SettingsPage, LX_WaveParamsPage, EchoPage, RawViewPage, this.Properties, true);
                    mw.frame_Setting.Content = lpSnow;
                    break;
                case "RSS-2-300 WL":
                    WL_TabsPage wlpage = new WL_TabsPage(SerialInterface, WL_DataPage, WL_SettingsPage, WL_ChannelProfilePage, WL_DFPPage, EchoPage, RawViewPage, SelectOrDefinePage, this.Properties);
                    mw.frame_Setting.Content = wlpage;
                    break;
                case "SDI-12 Adapter":
                    SDI12_TabsPage sp = new SDI12_TabsPage(SDI12_SettingsPage, SDI12_ConsolePage);
                    mw.frame_Setting.Content = sp;
                    break;
                case "HydroCam":
                    HydroCam_TabsPage hp = new HydroCam_TabsPage(SerialInterface, HydroCam_SettingsPage, HydroCam_ImagePage, HydroCam_TestCameraPage);
                    mw.frame_Setting.Content = hp;
                    break;
                case "SmartObserver":
                    SmartObserver_TabsPage sop = new SmartObserver_TabsPage(SO_SettingsPage, StatusPage, RawViewPage);
                    mw.frame_Setting.Content = sop;
                    break;
                case "SmartObserverPlus":
                    SmartObserverPlus_TabsPage soppage = new SmartObserverPlus_TabsPage(SerialInterface, SOP_SettingsPage, SmartObserverPlus_DevicesPage, DataUploadPage, DataStoragePage, CustomScriptPage);
                    mw.frame_Setting.Content = soppage;
                    break;

            }
            mw.frame_Setting.Visibility = Visibility.Visible;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler; // add observer
        }

        /// <summary>
        /// Restyles every entry: the one at index gets the _selected template, white text and a
        /// visible disconnect button, and the others get the normal template, text at alpha 118 of
        /// 255 and a hidden button. mw.MWpage is overwritten on each pass and ends up pointing at
        /// the last entry.
        /// </summary>
        public void UpdateStackPanel(int index)
        {
            foreach (Frame c in mw.stackpanel_ConnectedDevices.Children)
            {
                App_ConnectedDevicesPage cp = (App_ConnectedDevicesPage)c.Content;
                if (mw.stackpanel_ConnectedDevices.Children.IndexOf(c) == index)
                {
                    mw.MWpage = (App_ConnectedDevicesPage)c.Content;
                    string deviceName = mw.MWpage.textblock_device.Text;
              

                    // Any header containing LX uses the single LX template key, since the header
                    // may carry the range and frequency suffix.
                    if (deviceName.Contains("LX"))
                    {
                        deviceName = "LX-80";
                    }
                    mw.MWpage.button_ConnectedDevice.Template = (ControlTemplate)this.Resources[deviceName + "_selected"];
                    mw.MWpage.control_background.Template = (ControlTemplate)this.Resources["background_selected"];
                    // A connection text already shown in red keeps its colour, and so does the
                    // port text next to it.
                    if (mw.MWpage.textblock_connection.Foreground != Brushes.Red)
                    {
                        mw.MWpage.textblock_connection.Foreground = Brushes.White;
                        mw.MWpage.textblock_comportAndBaudrate.Foreground = Brushes.White;
                    }
                    mw.MWpage.textblock_device.Foreground = Brushes.White;
                    mw.MWpage.textblock_serialNumber.Foreground = Brushes.White;
                    mw.MWpage.textblock_firmware.Foreground = Brushes.White;
                    mw.MWpage.textblock_disconnect.Foreground = Brushes.White;
                    mw.MWpage.button_DisconnectDevice.Visibility = Visibility.Visible;
                    c.Content = mw.MWpage;
                }
                else
                {
                    mw.MWpage = (App_ConnectedDevicesPage)c.Content;
                    string deviceName = mw.MWpage.textblock_device.Text;
                    if (deviceName.Contains("LX"))
                    {
                        deviceName = "LX-80";
                    }
                    Brush normalForeground = new SolidColorBrush(Color.FromArgb(118, 255, 255, 255));
                    mw.MWpage.button_ConnectedDevice.Template = (ControlTemplate)this.Resources[deviceName];
                    mw.MWpage.control_background.Template = (ControlTemplate)this.Resources["background"];
                    if (mw.MWpage.textblock_connection.Foreground != Brushes.Red)
                    {
                        mw.MWpage.textblock_connection.Foreground = normalForeground;
                        mw.MWpage.textblock_comportAndBaudrate.Foreground = normalForeground;
                    }
                    mw.MWpage.textblock_device.Foreground = normalForeground;
                    mw.MWpage.textblock_serialNumber.Foreground = normalForeground;
                    mw.MWpage.textblock_firmware.Foreground = normalForeground;
                    mw.MWpage.textblock_disconnect.Foreground = normalForeground;
                    mw.MWpage.button_DisconnectDevice.Visibility = Visibility.Hidden;
                    c.Content = mw.MWpage;
                }
            }
        }
    }
}
