/*
 * Holds one entry in the main window's connected-device list: it binds that entry's text, brushes
 * and templates, and owns its tabs page and a refresh timer. A device-specific Init method is
 * called once this view model is the last item of mw.ConnectedDevicesVM. It builds the tabs page,
 * selects the entry, fills the info texts and starts a five-second timer that re-runs
 * RefreshDeviceInfo on the UI thread. RefreshDeviceInfo reads serial-number, range and frequency
 * properties from the shared DeviceProperty list, formats them by connection type and device name,
 * and for LX devices writes them into the main window's per-device lists. Clicks restyle every
 * entry. Disconnect confirms, removes the selected slot from the main window's parallel lists and
 * raises OnDisconnection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalveVio
{
    public class App_NewConnectedDevice_ViewModel : INotifyPropertyChanged
    {

        //Connected devices
        private int _index;
        /// <summary>
        /// Templates looked up in mw.Resources; UpdateConnectedDevicesList swaps them between the
        /// selected and plain variants.
        /// </summary>
        private ControlTemplate _backgroundContent;
        private ControlTemplate _deviceContent;
        private string _deviceText;
        private string _connectionText;
        private string _comPortText;
        private string _serialNumberText;
        private string _firmwareText;
        /// <summary>
        /// White while this entry is selected and translucent grey otherwise; a connection brush
        /// that is Brushes.Red is left red when the entry is deselected.
        /// </summary>
        private SolidColorBrush _deviceForeground;
        private SolidColorBrush _connectionForeground;
        private SolidColorBrush _comPortForeground;
        private SolidColorBrush _serialNumberForeground;
        private SolidColorBrush _firmwareForeground;
        /// <summary>
        /// Set true only on the selected entry, which is why Disconnect can use
        /// mw.SelectedDeviceIndex as this device's position.
        /// </summary>
        private bool _disconnectEnabled;
        /// <summary>
        /// Supplies the port name, baud rate, firmware version, connection type and Modbus request
        /// queue; its COMPort is also the key of this device's entry in mw.IDList.
        /// </summary>
        private App_SerialInterface SerialInterface;
        /// <summary>
        /// Properties are matched by identification string to build the serial number, range and
        /// frequency; the same list is handed to the LX and WL tabs pages.
        /// </summary>
        private List<DeviceProperty> Properties;

        /// <summary>
        /// Set by InitLXTabs; when true the LX page is built in its alternate mode, DeviceName gets
        /// the S suffix and DeviceText shows only the name.
        /// </summary>
        private bool IsSnow;

        /// <summary>
        /// When either flag is set, or the window close button was clicked, Disconnect skips the
        /// confirmation prompt and proceeds as if Yes had been chosen.
        /// </summary>
        public bool deviceFWUpgraded;
        public bool ComportError;

        /// <summary>
        /// Created in StartTimer and stopped in Disconnect; ticks every five seconds.
        /// </summary>
        Timer timer;

        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                OnPropertyChanged("Index");
            }
        }
        public ControlTemplate BackgroundContent
        {
            get { return _backgroundContent; }
            set
            {
                _backgroundContent = value;
                OnPropertyChanged("BackgroundContent");
            }
        }
        public ControlTemplate DeviceContent
        {
            get { return _deviceContent; }
            set { _deviceContent = value;
                OnPropertyChanged("DeviceContent");
            }
        }
        public string DeviceText
        {
            get { return _deviceText; }
            set { _deviceText = value;
                OnPropertyChanged("DeviceText");
            }
        }
        public string ConnectionText
        {
            get { return _connectionText; }
            set { _connectionText = value;
                OnPropertyChanged("ConnectionText");
            }
        }
        public string ComPortText
        {
            get { return _comPortText; }
            set { _comPortText = value;
                OnPropertyChanged("ComPortText");
            }
        }
        public string SerialNumberText
        {
            get { return _serialNumberText; }
            set { _serialNumberText = value;
                OnPropertyChanged("SerialNumberText");
            }
        }
        public string FirmwareText
        {
            get { return _firmwareText; }
            set { _firmwareText = value;
                OnPropertyChanged("FirmwareText");
            }
        }
        public SolidColorBrush DeviceForeground
        {
            get { return _deviceForeground; }
            set { _deviceForeground = value;
                OnPropertyChanged("DeviceForeground");
            }
        }
        public SolidColorBrush ConnectionForeground
        {
            get { return _connectionForeground; }
            set { _connectionForeground = value;
                OnPropertyChanged("ConnectionForeground");
            }
        }
        public SolidColorBrush ComPortForeground
        {
            get { return _comPortForeground; }
            set { _comPortForeground = value;
                OnPropertyChanged("ComPortForeground");
            }
        }
        public SolidColorBrush SerialNumberForeground
        {
            get { return _serialNumberForeground; }
            set { _serialNumberForeground = value;
                OnPropertyChanged("SerialNumberForeground");
            }
        }
        public SolidColorBrush FirmwareForeground
        {
            get { return _firmwareForeground; }
            set { _firmwareForeground = value;
                OnPropertyChanged("FirmwareForeground");
            }
        }
        public bool DisconnectEnabled
        {
            get { return _disconnectEnabled; }
            set
            {
                _disconnectEnabled = value;
                OnPropertyChanged("DisconnectEnabled");
            }
        }
        /// <summary>
        /// Bound commands; ConnectedDeviceCommand and BorderMouseDownCommand lead to the same
        /// selection logic.
        /// </summary>
        public ICommand ConnectedDeviceCommand { get; }
        public ICommand DisconnectDeviceCommand { get; }
        public ICommand BorderMouseDownCommand { get; }
        public delegate void DisconnectionHandler(object sender, DisconnecingArgs e);
        /// <summary>
        /// Raised at the end of a confirmed Disconnect with this tab's slot key and the Modbus ID
        /// that RemoveDevice returns.
        /// </summary>
        public event DisconnectionHandler OnDisconnection;

        /// <summary>
        /// Resolved when the instance is created, so the main window must already exist; the cast
        /// throws if it is another window type.
        /// </summary>
        private readonly App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;


        // new settings
        private string DeviceName = "";
        /// <summary>
        /// Tab slot key given to the constructor and passed back in DisconnecingArgs on disconnect.
        /// </summary>
        private string SlotKey = "";
        /********************************************
	    * Name:         App_NewConnectedDevice_ViewModel
	    *
	    * Description:  constructor
	    *               
	    * Arguments:    [IN] serialInterface - instrument serial interface
        *               [IN] properties - list of instrument properties
        *               [in] slotkey - GUID of tab
        *               
	    * Returns:      
        *              
	    * History:      23. 06. 2017
	    ********************************************/
        public App_NewConnectedDevice_ViewModel(App_SerialInterface serialInterface, List<DeviceProperty> properties, string slotkey)
        {
            this.SerialInterface = serialInterface;
            this.Properties = properties;
            this.SlotKey = slotkey;

            // Each command ignores its parameter and calls a private handler.
            ConnectedDeviceCommand = new RelayCommand((obj) => {
                ConnectedClicked();
            });
            DisconnectDeviceCommand = new RelayCommand((obj) => {
                Disconnect();
            });
            BorderMouseDownCommand = new RelayCommand((obj) => {
                BorderMouseDown();
            });


            // Registers this device's Modbus ID under its COM port and appends a zeroed slot to
            // each per-device list, so the new device's slot is the last index; RemoveDevice later
            // removes that index from these lists and the port from IDList.
            mw.IDList.Add(SerialInterface.COMPort, SerialInterface.ModbusID);
            mw.DeviceRange.Add(0);
            mw.DeviceRangeInMetres.Add(0);
            mw.MeasurementFrequency.Add(0);
            mw.TiltAngle.Add(0);
            mw.SerialNumber.Add("");

        }

        /********************************************
	    * Name:         StartTimer
	    *
	    * Description:  timer for New Devices
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      08. 08. 2017
	    ********************************************/
        void StartTimer()
        {
            // Create a timer
            timer = new Timer(5000);
            // Hook up the Elapsed event for the timer.
            timer.Elapsed += (object s, ElapsedEventArgs e) => 
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the refresh is
                // marshalled to the UI thread, where bound properties and mw are touched; Invoke
                // blocks the timer thread until the refresh ends.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    RefreshDeviceInfo();
                });
            };
            timer.Start();
        }

        /********************************************
	    * Name:         StopTimer
	    *
	    * Description:  timer for New Devices
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      08. 08. 2017
	    ********************************************/
        void StopTimer()
        {
            // Throws NullReferenceException if no Init method has started the timer yet.
            timer.Stop();
        }

        /********************************************
	    * Name:         InitRSSWTabs
	    *
	    * Description:  initialization of RSS-2-300 W tabs
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      23. 06. 2017
	    ********************************************/
        public void InitRSSWTabs(W_NewDataPage newDataPage, W_NewSettingsPage newSettingsPage, Radar_EchoCurvePage echoPage, RawViewPage rawViewPage)
        {
            // Assumes this view model was just appended to mw.ConnectedDevicesVM, so its position
            // is Count - 1; with two devices already listed and this one third, the selection
            // becomes 2.
            int cnt = mw.ConnectedDevicesVM.Count;
            mw.SelectedDeviceIndex = cnt - 1;
            BackgroundContent = mw.Resources["background_selected"] as ControlTemplate;
            DeviceContent = mw.Resources["RSS-2-300 W_selected"] as ControlTemplate;

            DeviceName = "RSS-2-300 W";
            // This page is shown at once. UpdateConnectedDevicesList then calls PutPageInFrame,
            // which reloads the frame from mw.TabsPages at the selected index, so that list must
            // already hold this device's page at the last position.
            W_TabsPage tabs = new W_TabsPage(newDataPage, newSettingsPage, echoPage, rawViewPage);
            mw.frame_Setting.Content = tabs;

            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);
            // Fills the info texts once, before the timer's first tick five seconds later.
            RefreshDeviceInfo();

            StartTimer();
        }
        /********************************************
	    * Name:         InitLXTabs
	    *
	    * Description:  initialization of LX-80
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      29.8.2017
	    ********************************************/
        public void InitLXTabs(LX_NewDataPage newDataPage, LX_NewSettingsPage newSettingsPage, LX_WaveParametersPage wavePage, Radar_EchoCurvePage echoPage, RawViewPage rawViewPage, bool isSnow)
        {
            // Stored before the branch so that later timer refreshes in GetFreqAndRange keep
            // DeviceText as the bare name in the alternate mode.
            this.IsSnow = isSnow;
            int cnt = mw.ConnectedDevicesVM.Count;
            mw.SelectedDeviceIndex = cnt - 1;
            BackgroundContent = mw.Resources["background_selected"] as ControlTemplate;
            DeviceContent = mw.Resources["LX-80_selected"] as ControlTemplate;

            // Both branches build the same page type and differ only in the last flag and in
            // DeviceName; PutPageInFrame casts either name to LX_TabsPage.
            if (!IsSnow)
            {
                LX_TabsPage tabs = new LX_TabsPage(SerialInterface, newDataPage, newSettingsPage, wavePage, echoPage, rawViewPage, Properties, false);
                mw.frame_Setting.Content = tabs;
                DeviceName = "LX-80";
            }
            else
            {
                LX_TabsPage tabs = new LX_TabsPage(SerialInterface, newDataPage, newSettingsPage, wavePage, echoPage, rawViewPage, Properties, true);
                mw.frame_Setting.Content = tabs;
                DeviceName = "LX-80S";

            }
            
            // PutPageInFrame, reached through the next call, sets the same visibility again.
            mw.frame_Setting.Visibility = Visibility.Visible;
            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);
            RefreshDeviceInfo();
            StartTimer();
        }
        /********************************************
	    * Name:         InitRSSWLTabs
	    *
	    * Description:  initialization of RSS-2-300 WL
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      20.07.2017
	    ********************************************/
        public void InitRSSWLTabs(WL_NewSettingsPage newSettingsPage, WL_NewDataPage newDataPage, Radar_EchoCurvePage echoPage, RawViewPage rawViewPage, WL_SelectOrDefineShapePage selectOrDefinePage,
            WL_ChannelProfilePage channelProfilePage, WL_DFPPage dFPPage)
        {
            int cnt = mw.ConnectedDevicesVM.Count;
            mw.SelectedDeviceIndex = cnt - 1;
            BackgroundContent = mw.Resources["background_selected"] as ControlTemplate;
            DeviceContent = mw.Resources["RSS-2-300 WL_selected"] as ControlTemplate;

            // This name contains the W name, so every Contains check for W in RefreshDeviceInfo
            // also matches and WL devices get the W serial identifications and three-digit
            // padding. The exact comparison with the W name, used for one serial substitution,
            // does not match.
            DeviceName = "RSS-2-300 WL";

            WL_TabsPage tabs = new WL_TabsPage(SerialInterface, newDataPage, newSettingsPage, channelProfilePage, dFPPage, echoPage, rawViewPage, selectOrDefinePage, Properties);
            mw.frame_Setting.Content = tabs;

            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);
            RefreshDeviceInfo();
            StartTimer();
        }

        /********************************************
	    * Name:         InitHydroCamTabs
	    *
	    * Description:  initialization of Hydrocam
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      27.9.2017
	    ********************************************/
        public void InitHydroCamTabs(HydroCam_NewSettingsPage newSettingsPage, HydroCam_ImagePage imagePage, HydroCam_TestCameraPage testPage)
        {
            int cnt = mw.ConnectedDevicesVM.Count;
            mw.SelectedDeviceIndex = cnt - 1;
            BackgroundContent = mw.Resources["background_selected"] as ControlTemplate;
            DeviceContent = mw.Resources["HydroCam_selected"] as ControlTemplate;

            // RefreshDeviceInfo compares this name exactly; over RS-485 the two serial registers
            // are decoded as binary and joined.
            DeviceName = "HydroCam";
            HydroCam_TabsPage tabs = new HydroCam_TabsPage(SerialInterface, newSettingsPage, imagePage, testPage);
            mw.frame_Setting.Content = tabs;

            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);
            RefreshDeviceInfo();
            StartTimer();
        }
        /********************************************
	    * Name:         InitSDI12Tabs
	    *
	    * Description:  initialization of SDI-12 Adapter
	    ********************************************/
        public void InitSDI12Tabs(SDI12SettingsPage settingsPage, SDI12_ConsolePage consolePage)
        {
            int cnt = mw.ConnectedDevicesVM.Count;
            mw.SelectedDeviceIndex = cnt - 1;
            BackgroundContent = mw.Resources["background_selected"] as ControlTemplate;
            DeviceContent = mw.Resources["SDI-12 Adapter_selected"] as ControlTemplate;

            // RefreshDeviceInfo groups this name with the LX devices when choosing serial
            // identifications. The LX padding and GetFreqAndRange apply only to names containing
            // LX-80, so over RS-485 this device's serial number stays empty.
            DeviceName = "SDI-12 Adapter";
            SDI12_TabsPage tabs = new SDI12_TabsPage(settingsPage, consolePage);
            mw.frame_Setting.Content = tabs;

            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);
            RefreshDeviceInfo();
            StartTimer();
        }
        /********************************************
	    * Name:         InitSOTabs
	    *
	    * Description:  initialization of SmartObserver
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      
	    ********************************************/
        public void InitSOTabs(SmartObserver_NewSettingsPage newSettingsPage, SmartObserver_StatusPage statusPage, RawViewPage rawViewPage)
        {
            int cnt = mw.ConnectedDevicesVM.Count;
            mw.SelectedDeviceIndex = cnt - 1;
            BackgroundContent = mw.Resources["background_selected"] as ControlTemplate;
            DeviceContent = mw.Resources["SmartObserver_selected"] as ControlTemplate;

            // Names containing SmartObserver are labelled as a logger ID rather than a serial
            // number in RefreshDeviceInfo.
            DeviceName = "SmartObserver";
            SmartObserver_TabsPage tabs = new SmartObserver_TabsPage(newSettingsPage, statusPage, rawViewPage);
            mw.frame_Setting.Content = tabs;

            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);
            RefreshDeviceInfo();
            StartTimer();
        }
        /********************************************
	    * Name:         InitSOPTabs
	    *
	    * Description:  initialization of SmartObserver+
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      
	    ********************************************/
        public void InitSOPTabs(SmartObserverPlus_NewSettingsPage newSettingsPage, SmartObserverPlus_DevicesPage devicesPage, SmartObserverPlus_DataUploadPage dataUploadPage, SmartObserverPlus_DataStoragePage dataStoragePage, SmartObserverPlus_CustomScriptPage customScriptPage)
        {
            int cnt = mw.ConnectedDevicesVM.Count;
            mw.SelectedDeviceIndex = cnt - 1;
            BackgroundContent = mw.Resources["background_selected"] as ControlTemplate;
            DeviceContent = mw.Resources["SmartObserverPlus_selected"] as ControlTemplate;

            // This name also contains SmartObserver, so it gets the logger-ID label; only this
            // exact name reads the device type into ConnectionText. Disconnect compares
            // DeviceText, not DeviceName, with this string before checking the page for unsaved
            // settings.
            DeviceName = "SmartObserverPlus";
            SmartObserverPlus_TabsPage tabs = new SmartObserverPlus_TabsPage(SerialInterface, newSettingsPage, devicesPage, dataUploadPage, dataStoragePage, customScriptPage);
            mw.frame_Setting.Content = tabs;

            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);
            RefreshDeviceInfo();
            StartTimer();
        }

        /********************************************
	    * Name:         UpdateConnectedDevicesList
	    *
	    * Description:  mark for selected device
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      14.10.2017
	    ********************************************/
        private void UpdateConnectedDevicesList(int index)
        {
            // Restyles every entry, not just this one. The entry at index gets the selected
            // template, white text and the enabled disconnect button; all others get the plain
            // template and translucent grey text. An index of -1 or past the end selects none of
            // them and leaves the frame unchanged.
            for (int i = 0; i < mw.ConnectedDevicesVM.Count; i++)
            {
                var item = mw.ConnectedDevicesVM[i];
                if (i == index)
                {
                    // DeviceText doubles as the resource key. Any text containing LX, such as an
                    // LX text with range and frequency appended, is collapsed to the single LX-80
                    // key before lookup.
                    string temp = item.DeviceText;
                    if (temp.Contains("LX"))
                    {
                        temp = "LX-80";
                    }
                    item.DeviceContent = mw.Resources[(temp + "_selected")] as ControlTemplate;
                    item.BackgroundContent = mw.Resources["background_selected"] as ControlTemplate;
                    item.DeviceForeground = Brushes.White;
                    item.ConnectionForeground = Brushes.White;
                    item.ComPortForeground = Brushes.White;
                    item.SerialNumberForeground = Brushes.White;
                    item.FirmwareForeground = Brushes.White;
                    item.DisconnectEnabled = true;

                    // put page in frame
                    PutPageInFrame(index);
                }
                else
                {
                    string temp = item.DeviceText;
                    if (temp.Contains("LX"))
                    {
                        temp = "LX-80";
                    }
                    item.DeviceContent = mw.Resources[temp] as ControlTemplate;
                    item.BackgroundContent = mw.Resources["background"] as ControlTemplate;
                    // Alpha 118 of 255 gives white at about 46 percent opacity; a new brush is
                    // made for each unselected item on every call.
                    SolidColorBrush greyBrush = new SolidColorBrush(Color.FromArgb(118, 255, 255, 255));
                    item.DeviceForeground = greyBrush;
                    // Brushes.Red returns one shared frozen instance, so this reference test
                    // detects a connection already marked red and keeps its connection and COM
                    // port colours.
                    if (item.ConnectionForeground != Brushes.Red)
                    {
                        item.ConnectionForeground = greyBrush;
                        item.ComPortForeground = greyBrush;
                    }
                    item.SerialNumberForeground = greyBrush;
                    item.FirmwareForeground = greyBrush;
                    item.DisconnectEnabled = false;
                }
            }
        }

        /********************************************
	    * Name:         PutPageInFrame
	    *
	    * Description:  put page in fram
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      14.10.2017
	    ********************************************/
        private void PutPageInFrame(int parent_index)
        {
            // Also sets the selection, so callers end with mw.SelectedDeviceIndex equal to
            // parent_index.
            mw.SelectedDeviceIndex = parent_index;
            // Each case casts mw.TabsPages at the selection to the tabs type built by the matching
            // Init method. A page of another type there throws InvalidCastException, and a name
            // matching no case leaves the frame content as it was.
            switch (DeviceName)
            {
                case "RSS-2-300 W":
                    W_TabsPage tabsW = (W_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = tabsW;
                    break;
                case "LX-80":
                    LX_TabsPage LXtab = (LX_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = LXtab;
                    break;
                case "LX-80S":
                    LX_TabsPage LXSnowtab = (LX_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = LXSnowtab;
                    break;
                case "RSS-2-300 WL":
                    WL_TabsPage WLtab = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = WLtab;
                    break;
                case "SDI-12 Adapter":
                    SDI12_TabsPage SDItab = (SDI12_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = SDItab;
                    break;
                case "HydroCam":
                    HydroCam_TabsPage Camtab = (HydroCam_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = Camtab;
                    break;
                case "SmartObserver":
                    SmartObserver_TabsPage SOtab = (SmartObserver_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = SOtab;
                    break;
                case "SmartObserverPlus":
                    SmartObserverPlus_TabsPage SOPtab = (SmartObserverPlus_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = SOPtab;
                    break;
                default:
                    break;
            }
            mw.frame_Setting.Visibility = Visibility.Visible;
        }

        /********************************************
	    * Name:         RefreshDeviceInfo
	    *
	    * Description:  refresh all device information
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      14.10.2017
	    ********************************************/
        public void RefreshDeviceInfo()
        {
            // Over RS-232 one property holds the whole serial number; over RS-485 Modbus it is
            // split across up to three properties and reassembled per device kind.
            string serialNumber = "";

            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                ConnectionText = "RS-232";
                string identification = "";
                // Identification strings differ in spacing and trailing colon per device kind and
                // must equal GetIdentification exactly; a name matching no branch leaves
                // identification empty.
                if (DeviceName.Contains("RSS-2-300 W"))
                {
                    identification = "# serial";
                }
                else if (DeviceName.Contains("LX-80") || DeviceName == "SDI-12 Adapter")
                {
                    identification = "# serial_number";
                }
                else if (DeviceName == "HydroCam")
                {
                    identification = "#serial_id";
                }
                else if (DeviceName == "SmartObserver")
                {
                    identification = "logger_id";
                }
                else if (DeviceName == "SmartObserverPlus")
                {
                    identification = "#logger_id:";
                }

                // If several properties share the identification, the last one wins.
                foreach (DeviceProperty device in Properties)
                {
                    if (device.GetIdentification() == identification)
                    {
                        serialNumber = device.GetValueString();
                    }
                }


                // Pads to at least six digits: 1234 becomes 001234, a seven-digit value is kept as
                // is, and no match gives N/A.
                int length = serialNumber.Length;
                if (length == 0)
                {
                    serialNumber = "N/A";
                }
                else if (length != 0 && length < 6)
                {
                    for (int i = 0; i < (6 - length); i++)
                    {
                        serialNumber = "0" + serialNumber;
                    }
                }

            }
            else
            {
                // Covers every connection type other than RS-232.
                ConnectionText = "RS-485 Modbus";
                string id1 = "";
                string id2 = "";
                string id3 = "";

                string value1 = "";
                string value2 = "";
                string value3 = "";
                // SmartObserver names set only id1, and the formatting below has no SmartObserver
                // branch, so over RS-485 their serialNumber stays empty.
                if (DeviceName.Contains("RSS-2-300 W"))
                {
                    id1 = "# serial";
                    id2 = "# serial1";
                }
                else if (DeviceName.Contains("LX-80") || DeviceName == "SDI-12 Adapter")
                {
                    id1 = "# serial_number";
                    id2 = "# serial_number1";
                    id3 = "# serial_number2";
                }
                else if (DeviceName == "HydroCam")
                {
                    id1 = "#serial_id";
                    id2 = "#serial_id1";
                }
                else if (DeviceName == "SmartObserver")
                {
                    id1 = "logger_id:";
                }
                else if (DeviceName == "SmartObserverPlus")
                {
                    id1 = "logger_id:";
                }

                // Each property fills at most one of the three values; for each value the last
                // matching property wins.
                foreach (DeviceProperty device in Properties)
                {
                    if (device.GetIdentification() == id1)
                    {
                        value1 = device.GetValueString();
                    }
                    else if (device.GetIdentification() == id2)
                    {
                        value2 = device.GetValueString();
                    }
                    else if (device.GetIdentification() == id3)
                    {
                        value3 = device.GetValueString();
                    }
                }



                // LX-80
                if (DeviceName.Contains("LX-80"))
                {
                    // Each part is padded to two characters and an empty part becomes a single 0;
                    // for example, parts 5, 12 and 3 give 051203.
                    if (value1.Length < 2)
                    {
                        value1 = "0" + value1;
                    }
                    if (value2.Length < 2)
                    {
                        value2 = "0" + value2;
                    }
                    if (value3.Length < 2)
                    {
                        value3 = "0" + value3;
                    }

                    // combine serial number
                    serialNumber = value1 + value2 + value3;
                }
                // RSS-2-300 W
                else if (DeviceName.Contains("RSS-2-300 W"))
                {
                    // Parts are padded to three characters and an empty part becomes 00; for
                    // example, 7 and 45 give 007045, and longer parts are kept whole.
                    if (value1.Length < 2)
                    {
                        value1 = "00" + value1;
                    }
                    else if (value1.Length < 3)
                    {
                        value1 = "0" + value1;
                    }
                    if (value2.Length < 2)
                    {
                        value2 = "00" + value2;
                    }
                    else if (value2.Length < 3)
                    {
                        value2 = "0" + value2;
                    }

                    // combine serial number
                    serialNumber = value1 + value2;
                }
                // Until the first poll has read registers 9 and 10 the serial stays empty.
                else if (DeviceName == "HydroCam" && value1 != "" && value2 != "")
                {
                    // Convert.ToString with base 2 writes binary without leading zeros, and writes
                    // a negative value as its full 32-bit two's complement.
                    string bin1 = Convert.ToString(Convert.ToInt32(value1), 2);
                    char[] charArray1 = bin1.ToCharArray();
                    string id1bin = new string(charArray1);
                    // For a 32-digit negative form led by sixteen ones, Replace removes that run
                    // (and any later run of sixteen ones), leaving the low half; for example, -2
                    // becomes 1111111111111110.
                    if (id1bin.Length == 32 && id1bin.StartsWith("1111111111111111"))
                    {
                        id1bin = id1bin.Replace("1111111111111111", "");
                    }

                    // serialNumber is still empty at this point, so it now holds just the first
                    // part's digits.
                    serialNumber = serialNumber + id1bin;

                    string bin2 = Convert.ToString(Convert.ToInt32(value2), 2);
                    char[] charArray2 = bin2.ToCharArray();
                    string id2bin = new string(charArray2);
                    if (id2bin.Length == 32 && id2bin.StartsWith("1111111111111111"))
                    {
                        id2bin = id2bin.Replace("1111111111111111", "");
                    }

                    // The parts are joined unpadded, so the second part's length decides where the
                    // first lands; for example, 1 and 2 give 110, which parses to 6 and is shown
                    // as 000006.
                    serialNumber = serialNumber + id2bin;
                    try
                    {
                        // More than 32 binary digits make Convert.ToInt32 throw OverflowException;
                        // the empty catch then leaves the raw binary string as the serial number.
                        int number = Convert.ToInt32(serialNumber, 2);
                        serialNumber = number.ToString();
                    }
                    catch (Exception)
                    {


                    }
                    int len = serialNumber.Length;
                    if (len == 0)
                    {
                        serialNumber = "N/A";
                    }
                    else if (len != 0 && len < 6)
                    {
                        for (int i = 0; i < (6 - len); i++)
                        {
                            serialNumber = "0" + serialNumber;
                        }
                    }

                }
            }

            // Names containing SmartObserver, including SmartObserverPlus, get the logger-ID
            // label; all other names get the serial-number label.
            if (!DeviceName.Contains("SmartObserver"))
            {
                // One exact serial value on the exact W name is shown as a different fixed number;
                // WL devices never match this test.
                if (DeviceName=="RSS-2-300 W" && serialNumber == "170061")
                {
                    SerialNumberText = "Serial №: 120247";
                }
                else
                {
                    SerialNumberText = "Serial №: " + serialNumber;
                }
                
            }
            else
            {
                SerialNumberText = "Logger ID: " + serialNumber;
                if(DeviceName== "SmartObserverPlus")
                {
                    // For SmartObserverPlus the device type property replaces the connection label
                    // set above; the last matching property wins.
                    foreach (DeviceProperty dp in Properties)
                    {
                        if (dp.GetIdentification() == "#device_type:")
                        {
                            ConnectionText = dp.GetValueString();
                        }
                    }
                }
            }
            
            // Shows the port name and baud rate, for example COM3 - 9600.
            ComPortText = SerialInterface.SerialPort.PortName + " - " + SerialInterface.Baudrate.ToString();
            FirmwareText = "Ver: " + SerialInterface.FWVersion;
            // Range and frequency are refreshed only for names containing LX-80, in both modes.
            if (DeviceName.Contains("LX-80"))
            {
                GetFreqAndRange();
            }

        }

        /// <summary>
        /// Derives range in metres and measurement frequency for an LX device, stores them in this
        /// device's slot of the main window lists and builds DeviceText from them.
        /// </summary>
        private void GetFreqAndRange()
        {
            string rangeTotal = "";
            string freq = "";
            double rangeNumber = 0;
            double frequency = 0;
            string range = "";
            string measurementFreq = "";
            string units = "";
            // Over RS-232 the range, frequency and unit come from Properties; the unit's stored
            // value is turned into its description.
            foreach (DeviceProperty p in Properties)
            {
                // range
                if (p.GetIdentification() == "# level_range")
                {
                    range = p.GetValueString();
                }
                // measurement frequency
                else if (p.GetIdentification() == "# measurement_frequency")
                {
                    measurementFreq = p.GetValueString();
                }
                else if (p.GetIdentification() == "# unit_type")
                {
                    p.TryGetValueDescription(p.GetValueString(), out units);
                }
            }

            // get range and measurement freq also in RS485 mode
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                // Over RS-485 Modbus the range and frequency come from the serial interface
                // instead, while the unit is still read from Properties.
                range = SerialInterface.DeviceRange;
                measurementFreq = SerialInterface.MeasurementFrequency;
            }

            units = App_DataPage.GetLXUnit(units);


            // The boolean results are not checked; only the out values are used.
            App_RegexFloatMatch.IsFloat(range, out rangeNumber);
            App_RegexFloatMatch.IsFloat(measurementFreq, out frequency);

            // Writes this device's own slot (its position in the list; the timer runs on after
            // other devices are added or removed) only if it exists in all three lists. Otherwise
            // nothing is updated, DeviceText included.
            int index = mw.ConnectedDevicesVM.IndexOf(this);
            if ((index >= 0) && (index < mw.DeviceRange.Count) && (index < mw.DeviceRangeInMetres.Count) && (index < mw.MeasurementFrequency.Count))
            {
                // Convert.ToInt32 on a double rounds to the nearest integer with halves going to
                // even, so 12.5 gives 12 and 13.5 gives 14.
                mw.DeviceRange[index] = Convert.ToInt32(rangeNumber, System.Globalization.CultureInfo.DefaultThreadCurrentCulture); //no unit ; after download or refresh prop
                double ratio = 1;
                // Only RS-232 ranges are scaled by the unit ratio; over RS-485 the ratio stays 1
                // and the range is stored unchanged as metres.
                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
                {
                    ratio = mw.GetUnitRatio(units, "m", App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                }
                // For example, a range of 30 and a ratio of 0.5 store 15.
                mw.DeviceRangeInMetres[index] = Convert.ToInt32((ratio * Convert.ToDouble(mw.DeviceRange[index])));
                mw.MeasurementFrequency[index] = Convert.ToInt32(frequency);

                Convert.ToInt32(frequency);
                // freq is the unrounded double in the current culture's format, so 2.5 is shown as
                // 2.5 while MeasurementFrequency stores 2.
                freq = Convert.ToString(frequency);

                rangeTotal = Convert.ToString(mw.DeviceRangeInMetres[index]);
                if (!IsSnow)
                {
                    // For example, range 15 and frequency 2 give the device name followed by -15 2
                    // sps.
                    DeviceText = DeviceName + "-" + rangeTotal + " " + freq + " sps";
                }
                else
                {
                    DeviceText = DeviceName; 
                }
            }
            
        }

        /********************************************
	    * Name:         ConnectedClicked
	    *
	    * Description:  highlight device on click
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      14.10.2017
	    ********************************************/
        private void ConnectedClicked()
        {
            // Finds this entry's position by reference; if it is no longer listed, the previous
            // selection is kept and restyled.
            for (int i = 0; i < mw.ConnectedDevicesVM.Count; i++)
            {
                if (mw.ConnectedDevicesVM[i] == this)
                {
                    mw.SelectedDeviceIndex = i;
                }
            }
            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);

            Console.WriteLine("connected clicked");
        }

        /********************************************
	    * Name:         BorderMouseDown
	    *
	    * Description:  higlight device on mouse down on border around frame
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      14.10.2017
	    ********************************************/
        private void BorderMouseDown()
        {
            // Same selection logic as ConnectedClicked, reached from a mouse-down on the entry's
            // border.
            for (int i = 0; i < mw.ConnectedDevicesVM.Count; i++)
            {
                if (mw.ConnectedDevicesVM[i] == this)
                {
                    mw.SelectedDeviceIndex = i;
                }
            }
            UpdateConnectedDevicesList(mw.SelectedDeviceIndex);

            Console.WriteLine("border mouse down");
        }

        /********************************************
	    * Name:         Disconnect
	    *
	    * Description:  disconnect button clicked
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      
	    ********************************************/
        public void Disconnect()
        {
            Console.WriteLine("disconnect");
            // Starts as None so that, when the prompt is shown, only an explicit Yes continues.
            App_MessageBoxWindow.MessageBoxResult result = App_MessageBoxWindow.MessageBoxResult.None;
            // if device fw is not upgraded or there is a commport error show message box
            if (!deviceFWUpgraded && !ComportError && !mw.WindowCloseButtonClicked)
            {
                // At most one unsaved-state warning is added, checked in the order devices, data
                // upload, custom script, before the yes/no question.
                string message = "";
                if (this.DeviceText == "SmartObserverPlus")
                {

                    // Uses the selected page; the disconnect button is enabled only on the
                    // selected entry, so this is this device's page.
                    SmartObserverPlus_TabsPage tmpPage = (SmartObserverPlus_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];

                    if (!tmpPage.DevicesPage.CheckIfSaved(true))
                    {
                        message += (App_LocalizationProvider.GetLocalizedString("t_instrument_settings_not_saved") + "\n\n");
                    }
                    else if (!tmpPage.DataUploadPage.CheckIfSaved(true))
                    {
                        message += (App_LocalizationProvider.GetLocalizedString("t_data_upload_settings_not_saved") + "\n\n");
                    }
                    else if (!tmpPage.CustomScripPage.CheckIfSaved(true))
                    {
                        message += (App_LocalizationProvider.GetLocalizedString("t_script_not_uploaded") + "\n\n");

                    }
                }
                message += App_LocalizationProvider.GetLocalizedString("t_disconnect_yes_no");
                // The dialog runs on the UI thread with the main window blurred; the blur is
                // cleared and the window reactivated after it closes.
                Application.Current.Dispatcher.Invoke(() => {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    result = App_MessageBoxWindow.Show("", message, App_MessageBoxWindow.MessageBoxButton.YesNo);
                    mw.Effect = null;
                    mw.Activate();
                });
            }
            else
            {
                result = App_MessageBoxWindow.MessageBoxResult.Yes;
            }
            // ask if user want to disconnect device
            if (result == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                // for protocol modbus
                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                {

                    // Counts queued register writes addressed to this port's Modbus ID; the
                    // follow-up question is asked even when the first prompt was skipped.
                    int waitCnt = 0;
                    foreach (App_SerialInterface.ModbusRequest r in SerialInterface.newModbusRequests)
                    {
                        if (r.Request == App_SerialInterface.ModbusRequestType.WriteRegisters && r.ModbusID == mw.IDList[SerialInterface.COMPort])
                        {
                            waitCnt++;
                        }
                    }
                    if (waitCnt > 0)
                    {
                        // show message box
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        result = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_writing_modbus_not_finished"), App_MessageBoxWindow.MessageBoxButton.YesNo);
                        mw.Effect = null;
                        if (result == App_MessageBoxWindow.MessageBoxResult.No)
                        {
                            // there is still writing request on serial port - we need to cancel closing connection
                            return;
                        }
                    }

                }

                // Detaches the serial interface's polling handler and stops this entry's refresh
                // timer before its slots are removed.
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                StopTimer();

                mw.buttonDisconnectDeviceClicked = true;

                int where = mw.SelectedDeviceIndex;
                bool isLastDevice = false;
                // Taken before removal, because RemoveDevice shrinks the list and the comparison
                // would change.
                if (mw.SelectedDeviceIndex == mw.ConnectedDevicesVM.Count - 1)
                {
                    isLastDevice = true;
                }
                // Removes the selected slot from every parallel list and returns the Modbus ID
                // registered for this port.
                int id = RemoveDevice(where);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Removing the last entry moves the selection back one; otherwise the index
                    // stays and now points at the entry that slid into place. With three devices,
                    // removing index 2 selects 1, removing index 0 keeps 0 (the former second
                    // device), and removing the only device gives -1.
                    if (isLastDevice)
                    {
                        // select the previous page
                        mw.SelectedDeviceIndex--;
                    }
                    
                    if (mw.SelectedDeviceIndex != -1)
                    {
                        // Copies the new selection's name into this instance so that
                        // PutPageInFrame, reached through UpdateConnectedDevicesList, casts the
                        // remaining page to the right type.
                        DeviceName = mw.ConnectedDevicesVM[mw.SelectedDeviceIndex].DeviceName;
                    }
                    else
                    {
                        mw.frame_Setting.Content = null;
                    }
                   
                    UpdateConnectedDevicesList(mw.SelectedDeviceIndex);
                });
                // Subscribers receive this tab's slot key and the Modbus ID freed by the removal.
                DisconnecingArgs args = new DisconnecingArgs {
                    SlotKey = this.SlotKey,
                    ModbusID = id
                };
                OnDisconnection?.Invoke(this, args);
                // Application.DoEvents from Windows Forms processes pending messages before
                // continuing.
                System.Windows.Forms.Application.DoEvents();
                // unsubscribe event
                OnDisconnection -= OnDisconnection;

                // show image about connecting device if there is no device connected
                if(mw.ConnectedDevicesVM.Count == 0)
                {
                    
                    // With no device left, the connected-devices heading is hidden.
                    mw.textblock_ConnectedDevices.Visibility = Visibility.Collapsed;
                    mw.ChristmasEgg();
                }

            }
        }

        /********************************************
	    * Name:         RemoveDevice
	    *
	    * Description:  disconnecting device, remove it from list of controls
	    *               
	    * Arguments:    
	    *              
        *               
	    * Returns:      
        *              
	    * History:      
	    ********************************************/
        public int RemoveDevice(int index)
        {

            // index must be valid in every list below, which holds only while they all stay
            // parallel to ConnectedDevicesVM; each RemoveAt shifts later devices down by one.
            mw.ConnectedDevicesVM.RemoveAt(index);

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

            mw.TabsPages.RemoveAt(index);
            mw.GotAllModbusValues = false;
            // decrease dev count
            mw.DeviceCnt--;

            // Reads the ID by this instance's COM port before the port is removed from both maps.
            int id = mw.IDList[SerialInterface.COMPort];
            mw.IDList.Remove(SerialInterface.COMPort);
            mw.ModbusDevices.Remove(SerialInterface.COMPort);

            return id;

        }



        /********************************************
         * Name:         PropertyChanged Notification Function:
         * Description:  This function is invoked when a GUI property is changed so that the GUI can be updated
         * 
         * The following function is used for the DataBinding with the XMAL code to ensure that when a variable is updated in the background by the code, the code
         * here will be invoked letting the GUI that it needs to update
         * History:      06. 02 2020. - Ceated 
        *               
        ********************************************/
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for bindings; with no argument, CallerMemberName fills in the
        /// calling member's name, but each property here passes its own name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }


    }
}
