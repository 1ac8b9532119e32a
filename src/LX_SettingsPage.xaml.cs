/*
 * Builds the LX device settings page at run time and keeps it in step with the device. On first
 * load it snapshots every interfaces, processing and measurement property value. It then fills
 * three collapsible panels with one row per property: a name, an editor chosen by property type,
 * an optional unit, and a hidden Set button. Editing a row shows its button; SetValue matches the
 * row to its DeviceProperty by localized name, converts the editor value and hands it to
 * SendNewParameter, which raises OnRequestProperties and records the value as the new baseline on
 * a background thread. A one-second timer compares current values with that baseline and, when
 * they differ and no reset is under way, puts the differing rows back to the device value through
 * UpdateProperty and ResetValue on the UI dispatcher. The data page's new-data subscriptions are
 * dropped around each write and restored afterwards, and a unit change also rescales the data
 * page's plots, series and icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.IO.Ports;
using System.Windows.Threading;
using static TalveVio.App_DataPage;
using static TalveVio.App_SerialInterface;
using static TalveVio.App_SettingsPage;
using static TalveVio.App_FileManagerPage;
using static TalveVio.RadarWindow;
using static TalveVio.Radar_PlotPage;
using System.Timers;
using System.Threading;


namespace TalveVio
{
    // LX Settings Page
    /// <summary>
    /// Interaction logic for LX_SettingsPage.xaml
    /// </summary>
    public partial class LX_SettingsPage : Page
    {
        // PROPERTIES AND INITIALIZATION
        #region
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Shared link to the device. Its Connection type picks the plain serial or the RS-485
        /// Modbus path in the handlers below, and it also supplies the firmware text, COM port,
        /// baud and parity changes, and Modbus writes.
        /// </summary>
        public App_SerialInterface SerialInterface;                            // Serial interface object
        /// <summary>
        /// Source of the graph frames, the icon panel, Frequency, the level series and the reported
        /// distance and level. InitFunc checks it for null before reading graphs; the other
        /// handlers use it directly.
        /// </summary>
        private LX_DataPage DataPage;                                          // Pointer to corresponding Data Page
        /// <summary>
        /// Rows are built from these entries and later matched back to them by comparing each
        /// property's localized name with the row's name text, not by reference.
        /// </summary>
        public List<DeviceProperty> Properties;                                // Device properties object
        /// <summary>
        /// Copied, together with DeviceKey, into every RequestPropertiesViewArgs raised by
        /// SendNewParameter.
        /// </summary>
        private string SlotKey;
        private string DeviceKey;
        /// <summary>
        /// Chooses the device name "LX-80S" instead of "LX-80" for reconnect and Modbus ID calls,
        /// is passed to help and staff gauge lookups, and turns off the baud rate warning in the
        /// combo box handler.
        /// </summary>
        private bool IsSnow;

        /// <summary>
        /// Set first from the version row's text, which has a leading space, and then overwritten
        /// by InitFunc with SerialInterface.FWVersion once all rows are built, so it ends without
        /// the space.
        /// </summary>
        public string FW;
        /// <summary>
        /// Text of the baud rate row that belongs to the current connection type ("# baud_rate" for
        /// serial, "# rs485_baud_rate" for RS-485 Modbus), captured when the rows are built.
        /// </summary>
        public string bdRate;
        /// <summary>
        /// Holds the value a row showed before the latest interaction. It is written when a
        /// drop-down opens, a text box is pressed, a slider moves, or ResetValue reloads a slider
        /// row.
        /// </summary>
        public string PreviousSetting;
        /// <summary>
        /// Parsed from "# modbus_id" when its row is built and updated when a new ID is set. It is
        /// the slave address for WaitForModbusWrite, ChangeModbusId and the recalibration write.
        /// </summary>
        public int ModbusID;

        /// <summary>
        /// Editors of particular rows (analog output min and max, sensor height, dead zone min and
        /// max), kept when those rows are built so later code can reach them directly.
        /// </summary>
        TextBox Min420, Max420, SH, AZmin, AZmax;

        /// <summary>
        /// Together with HighlightBrush, this is used by showHelp: unselected rows get this brush
        /// and the chosen row gets the other; the constructor sets both colors fully opaque.
        /// </summary>
        SolidColorBrush BackgroundBrush = new SolidColorBrush();               // Soli brush color object
        SolidColorBrush HighlightBrush = new SolidColorBrush();                // Soli brush color object
        
        /// <summary>
        /// The row currently highlighted by showHelp. Slider, drop-down and text box handlers skip
        /// the CheckSettings gate when their row is already this one. The row mouse-up handler
        /// first stores the category panel here before showHelp replaces it with the row.
        /// </summary>
        StackPanel ActiveStackPanel = null;
        /// <summary>
        /// Loaded can fire each time the page is shown again; the flag keeps rows from being added
        /// twice and a second timer from being started by the same page.
        /// </summary>
        private Boolean FirstLoad = true;                                        // Flag to first load
        /// <summary>
        /// Both flags are set when "# unit_type" is written. lxUnitsChanged makes SetValue start
        /// ChangeLevelUnits, which clears it; UnitChanged is only set here.
        /// </summary>
        public bool UnitChanged = false;
        public bool lxUnitsChanged = false;

        /// <summary>
        /// Baseline of identification to value string for the three setting categories. The timer
        /// treats any difference from it as a change to undo, and SendNewParameter replaces single
        /// entries after a write.
        /// </summary>
        Dictionary<string, string> InitPropValues = new Dictionary<string, string>();
        /// <summary>
        /// Latest snapshot taken on each timer tick; after a reset worker completes, this same
        /// dictionary becomes the baseline.
        /// </summary>
        Dictionary<string, string> PropValues = new Dictionary<string, string>();
        public Radar_PlotPage PlotLevel;
        public Radar_PlotPage PlotWaterLevel;
        public Radar_PlotPage PlotWaveHeight;
        /// <summary>
        /// Static, so one field is shared by every LX settings page. The latest first load stores
        /// its timer here, and button_update_Clicked detaches the handler from whichever timer it
        /// holds.
        /// </summary>
        private static System.Timers.Timer Timer;
        /// <summary>
        /// True from the start of a write or reset until SetNewInitPropValue or the reset worker's
        /// completion clears it. While it is true, ticks still take snapshots but start no new
        /// reset worker.
        /// </summary>
        private Boolean ResettingProps = false;
        /// <summary>
        /// Raised by SendNewParameter with Tag SetProperty. With no subscriber nothing is sent, but
        /// the baseline entry is still replaced.
        /// </summary>
        public event RequestPropertiesViewHandler OnRequestProperties;
        public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);
        /// <summary>
        /// Wraps UpdateProperty so the reset worker can queue it on the UI dispatcher with a row
        /// name.
        /// </summary>
        public delegate void UpdatePropertyDelegate(string name);

        /// <summary>
        /// Leaves the serial link, data page and property list null; only the other constructor
        /// prepares the page for OnLoad.
        /// </summary>
        public LX_SettingsPage()
        {
            InitializeComponent();
        }
        public LX_SettingsPage(App_SerialInterface serialInterface, LX_DataPage dataPage, List<DeviceProperty> properties, string slotKey, string deviceKey, bool isSnow)
        {
            InitializeComponent();
            // Needs the three category buttons created by InitializeComponent, so it must follow
            // that call.
            LocalizeButtons();
            this.SerialInterface = serialInterface;                            // Link serial interface on object create
            this.DataPage = dataPage;
            this.Properties = properties;
            this.SlotKey = slotKey;
            this.DeviceKey = deviceKey;
            this.IsSnow = isSnow;
            // The background color is applied to rows that are not selected; HighlightBrush below
            // marks the selected row and the description area.
            this.BackgroundBrush.Color = Color.FromArgb(255, 19, 37, 67);
            this.HighlightBrush.Color = Color.FromArgb(255, 39, 59, 93);
        }
        #endregion

        // Settings Page Onload
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Builds the page only once per instance. The baseline snapshot is taken before any
            // row exists, so the first tick compares against the values seen at first show.
            if (FirstLoad)
            {
                InitPropValues = GetPropValues(Properties);

                // Row building touches WPF elements and must run on the page's dispatcher; a load
                // raised from another thread is marshalled synchronously.
                if (!Dispatcher.CheckAccess())
                    Dispatcher.Invoke(new Action(delegate ()
                    {
                        InitFunc();
                    }));
                else{
                    InitFunc();
                }
                FirstLoad = false;
                // Elapsed fires every 1000 ms on a thread pool thread rather than the UI thread,
                // so OnTimedEvent only reads properties and queues UI work.
                Timer = new System.Timers.Timer(1000);
                Timer.Elapsed += OnTimedEvent;
                Timer.AutoReset = true;
                Timer.Enabled = true;
            }
        }

        /// <summary>
        /// Collects identification and value string for the interfaces, processing and measurement
        /// categories; data and other categories are skipped. A repeated identification makes
        /// Dictionary.Add throw, so identifications must be unique within these categories.
        /// </summary>
        Dictionary<string, string> GetPropValues(List<DeviceProperty> properties)
        {
            Dictionary<string, string> propValues = new Dictionary<string, string>();
            foreach (DeviceProperty p in properties)
            {
                if (p.GetSettingOrDataType() == SettingOrDataType.InterfacesSetting || p.GetSettingOrDataType() == SettingOrDataType.ProcessingSetting || p.GetSettingOrDataType() == SettingOrDataType.MeasurementSetting)
                {
                    string value = p.GetValueString();
                    propValues.Add(p.GetIdentification(), value);
                }
            }
            return propValues;
        }

        /// <summary>
        /// Runs on each tick. It takes a fresh snapshot and, if CompareValues reports differences,
        /// starts one background worker that unsubscribes the data handlers and queues a UI reset
        /// for each differing property whose row name GetElementName finds. The worker's completion
        /// adopts the snapshot as the new baseline and resubscribes.
        /// </summary>
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {
            // No comparison is made while the serial interface reports ReconnectionStatus.Init.
            if (SerialInterface.ReconnectingStatus != ReconnectionStatus.Init)
            {
                PropValues = GetPropValues(Properties);
                List<string> notEqual = new List<string>();
                if(!CompareValues(InitPropValues, PropValues, out notEqual))
                {
                    // The flag is set before the worker starts, so a tick arriving while the
                    // worker (which sleeps a second while unsubscribing) is running does not start
                    // another.
                    if (!ResettingProps)
                    {
                        ResettingProps = true;
                        BackgroundWorker bgw = new BackgroundWorker();
                        bgw.RunWorkerCompleted += bgw_GetRunWorkerCompleted;
                        bgw.DoWork += (object s, DoWorkEventArgs ei) =>
                        {
                            // Runs on the worker thread, so its one-second pause delays the queued
                            // resets, not the UI.
                            UnsubscribeOnNewData();
                            Dispatcher dispatcher = Application.Current.Dispatcher;
                            var objUpdatePropertyDelegate = new UpdatePropertyDelegate(UpdateProperty);
                            for (int i = 0; i < notEqual.Count; i++)
                            {
                                string element = "";
                                if (GetElementName(notEqual[i], Properties, out element))
                                {
                                    Console.WriteLine("Reset " + element);
                                    // BeginInvoke only queues the reset, so the worker can finish
                                    // and run its completion before the rows are actually put
                                    // back.
                                    dispatcher.BeginInvoke(objUpdatePropertyDelegate, element);
                                }
                            }
                        };
                        bgw.RunWorkerAsync();
                    }
                }
            }
        }
        /// <summary>
        /// Runs on its own thread, started by SendNewParameter. It replaces the baseline entry for
        /// the written property, waits for the device to apply it, then clears ResettingProps. For
        /// RS-485 Modbus the wait is 3 s plus WaitForModbusWrite plus 2 s; for a serial link it is
        /// 2 s.
        /// </summary>
        public void SetNewInitPropValue(string id, string val)
        {
            List<string> keys = GetKeysOrValues(InitPropValues, true);
            List<string> vals = GetKeysOrValues(InitPropValues, false);
            for (int i = 0; i < keys.Count; i++)
            {
                // Only an identification already in the baseline is updated; the indexer would
                // otherwise add a new key.
                if (keys[i] == id)
                {
                    InitPropValues[id] = val;
                }
            }
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                System.Threading.Thread.Sleep(3000);
                WaitForModbusWrite(SerialInterface, ModbusID);
            }
            System.Threading.Thread.Sleep(2000);
            ResettingProps = false;
        }
        /// <summary>
        /// Finds every row whose name text equals name and resets its editor (the second child) to
        /// the device value. It runs on the UI thread through the dispatcher.
        /// </summary>
        private void UpdateProperty(string name)
        {
            // Walks the XAML panel that holds the three category panels. Each StackPanel child is
            // a category whose children are all rows, because the inner loop casts every child to
            // StackPanel.
            foreach (FrameworkElement e in stackpanel_outer.Children)
            {
                if (e.GetType() == typeof(StackPanel))
                {
                    StackPanel st = (StackPanel)e;
                    foreach (StackPanel inner in st.Children)
                    {
                        
                        TextBlock prop = (TextBlock)inner.Children[0];
                        if (name == prop.Text)
                        {
                            UIElement element = inner.Children[1];
                            ResetValue(element);
                        }
                    }
                }
            }
        }

            /// <summary>
            /// Called when the reset worker ends. The latest snapshot becomes the baseline so the
            /// same differences are not reset again, and the data subscriptions removed by the
            /// worker are restored after a one-second pause.
            /// </summary>
            void bgw_GetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            InitPropValues = PropValues;
            ResettingProps = false;
            Console.WriteLine("PROP RESET");
            SubscribeOnNewData();
        }
        private void LocalizeButtons()
        {
            App_LocalizationProvider.SetContentID(button_interfaces, "t_interfaces_btn");
            App_LocalizationProvider.SetContentID(button_processing, "t_processing_btn");
            App_LocalizationProvider.SetContentID(button_measurement, "t_measurement_btn");
        }

        /// <summary>
        /// Looks up the plots on the data page, then builds the rows for each settings category.
        /// </summary>
        private void InitFunc()
        {
            // Initialize graph object
            Frame FrameLevel = new Frame(); ;

            if (DataPage != null)
            {
                // Graph frames are picked by position: child 0 is the level plot; when there are
                // more than three children, child 3 is the wave height plot and child 5 the water
                // level plot. A data page with more than three graph frames must therefore have at
                // least six.
                if (DataPage.stackpanel_graphs.Children.Count > 0)
                {
                    FrameLevel = ((Frame)DataPage.stackpanel_graphs.Children[0]);
                    PlotLevel = ((Radar_PlotPage)FrameLevel.Content);

                    if (DataPage.stackpanel_graphs.Children.Count > 3)
                    {
                        FrameLevel = ((Frame)DataPage.stackpanel_graphs.Children[3]);
                        PlotWaveHeight = ((Radar_PlotPage)FrameLevel.Content);
                        FrameLevel = ((Frame)DataPage.stackpanel_graphs.Children[5]);
                        PlotWaterLevel = ((Radar_PlotPage)FrameLevel.Content);
                    }
                }
            }
          

            // Create property (settings) elements
            foreach (DeviceProperty dP in Properties)
            {
                // Each setting goes to the panel of its category in list order, so row order
                // follows Properties. Properties of other categories get no row.
                if (dP.GetSettingOrDataType() == SettingOrDataType.InterfacesSetting) // Fill in interfaces settings
                {
                    InitProperties(stackpanel_interfaces, dP);
                }
                else if (dP.GetSettingOrDataType() == SettingOrDataType.ProcessingSetting) // Fill in interfaces settings
                {
                    InitProperties(stackpanel_processing, dP);
                }
                else if (dP.GetSettingOrDataType() == SettingOrDataType.MeasurementSetting) // Fill in interfaces settings
                {
                    InitProperties(stackpanel_measurement, dP);
                }
            }
            // Runs after every row is built, so it replaces the value the version row stored in
            // FW.
            FW = SerialInterface.FWVersion;
        }
        /// <summary>
        /// Builds one row on the page's dispatcher, synchronously when called from another thread.
        /// </summary>
        private void InitProperties(StackPanel stackpanel, DeviceProperty dP)
        {
            if (!Dispatcher.CheckAccess())
                Dispatcher.Invoke(new Action(delegate ()
                {
                    InitPropertiesFunc(stackpanel, dP);
                }));
            else
                InitPropertiesFunc(stackpanel, dP);
        }
        /// <summary>
        /// Adds one row for dP to a category panel; the panel is collapsed each time and shown by
        /// the category buttons. A row holds the name text, an editor, optionally a unit element
        /// from SetUnitDisplayed, then the Set button. Handlers find the button at index 2 in a
        /// three-child row and at index 3 in a four-child row.
        /// </summary>
        private void InitPropertiesFunc(StackPanel stackpanel_outer, DeviceProperty dP)
        {
            // Panel name
            stackpanel_outer.Visibility = Visibility.Collapsed;
            int active = 0;
            // Width of the name column; the editor column uses width2 (245). Both are in
            // device-independent pixels.
            int width = 160;
            int width2 = 245;

            //Set button
            Button button = new Button();
            // Hidden, not Collapsed, so the row keeps the button's space and does not shift when
            // the button appears after an edit.
            button.Visibility = Visibility.Hidden;
            button.Click += new RoutedEventHandler(SetValue);
            button.Style = (Style)this.Resources["setButton"];
            button.Height = 35;
            button.Width = 60;
            App_LocalizationProvider.SetContentID(button, "t_set");
            button.Margin = new Thickness(8, 0, 0, 0);
            button.FontSize = 20;

            //inner panel
            StackPanel stackpanel = new StackPanel();
            stackpanel.Orientation = Orientation.Horizontal;
            stackpanel.VerticalAlignment = VerticalAlignment.Center;
            stackpanel.Height = 55;
            // Clicking anywhere on the row selects it and shows its help.
            stackpanel.MouseLeftButtonUp += new MouseButtonEventHandler(stackpanel_inner_MouseLeftButtonUp);
            stackpanel.Margin = new Thickness(0, 0, 0, 5);

            string value = "";
            string val = dP.GetValueString();
            // value receives the description of the raw value string; the combo box below selects
            // the entry equal to it.
            dP.TryGetValueDescription(val, out value);

            // The version row shows the firmware version from the serial interface rather than the
            // property value. The row is collapsed, and its Set button has no editor to make it
            // visible.
            if (dP.GetType() == PropertyType.UserConfigVersion)
            {
                // Property name
                TextBlock textblock1 = new TextBlock();
                textblock1.Width = width;
                textblock1.Foreground = Brushes.White;
                textblock1.VerticalAlignment = VerticalAlignment.Center;
                string locName_textblock1 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock1, locName_textblock1);
                Thickness margin = textblock1.Margin;
                margin.Top = 0;
                margin.Left = 8;
                textblock1.Margin = margin;

                // Property Value
                TextBlock textblock3 = new TextBlock();
                textblock3.Width = width;
                textblock3.Foreground = Brushes.White;
                textblock3.VerticalAlignment = VerticalAlignment.Center;
                textblock3.Text = " " + SerialInterface.FWVersion;
                textblock3.Height = 20;
                textblock3.Width = width2;
                margin = textblock3.Margin;
                margin.Top = 0;
                margin.Left = 10;
                textblock3.Margin = margin;
                SolidColorBrush brush1 = new SolidColorBrush();
                brush1.Color = Color.FromArgb(255, 84, 97, 119);
                textblock3.Background = brush1;

                // Add to outer panel
                stackpanel.Children.Add(textblock1);
                stackpanel.Children.Add(textblock3);
                stackpanel.Children.Add(button);
                stackpanel.Height = 55;
                FW = textblock3.Text;
                stackpanel.Visibility = Visibility.Collapsed;

                stackpanel_outer.Children.Add(stackpanel);
            }
            else if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                // Property name
                TextBlock textblock1 = new TextBlock();
                textblock1.Width = width;
                textblock1.Foreground = Brushes.White;
                textblock1.VerticalAlignment = VerticalAlignment.Center;
                string locName_textblock1 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock1, locName_textblock1);
                Thickness margin = textblock1.Margin;
                margin.Left = 8;
                textblock1.Margin = margin;

                // Property Value
                val = dP.GetValueString();
                // This is an if, not a loop: an empty value causes one 500 ms pause on the UI
                // thread and one re-read, and the counter is checked only once.
                int repCnt = 3;
                if (val == "" && repCnt > 0)
                {
                    System.Threading.Thread.Sleep(500);

                    val = dP.GetValueString();
                    repCnt--;
                }
                dP.TryGetValueDescription(val, out value);

                stackpanel.Children.Add(textblock1);

                string[] values = null;
                // Without a list of possible values the row gets no combo box, and its Set button
                // is the second child.
                if (dP.TryGetAllPosibleValuesDescription(val, out values))
                {
                    int active_value = 0;

                    bool flag = false;
                    var comboBox = new ComboBox();
                    comboBox.Style = (Style)this.Resources["MyComboBox"];
                    comboBox.MinWidth = width2;
                    comboBox.MaxWidth = 500;
                    comboBox.VerticalAlignment = VerticalAlignment.Center;
                    ComboBoxItem currentSelected;

                    // The index is counted over the entries that get an item; null entries are
                    // skipped.
                    foreach (string s in values)
                    {
                        // Worked example: for values {"A", null, "B"} with value "B", "A" raises
                        // the count to 1, the null adds nothing, and "B" sets the flag. Index 1
                        // then selects B's item.
                        if (s == value)
                        {
                            flag = true;
                        }
                        else if (!flag && s != null)
                        {
                            active_value++;
                        }
                        // A null entry is neither counted for the index nor given an item.
                        if (s != null)
                        {
                            string locName_combobox = App_LocalizationProvider.GetLocalizationKeyFromEnglish(s);
                            var comboboxitem = new ComboBoxItem();
                            App_LocalizationProvider.SetContentID(comboboxitem, locName_combobox);
                            comboBox.Items.Add(comboboxitem);
                        }
                    }
                    // A value with no matching entry falls back to the first item.
                    if (!flag)
                    {
                        active_value = 0;
                    }

                    margin.Top = 0;
                    margin.Left = 10;
                    margin.Right = 10;
                    // The selection is set before SelectionChanged is attached, so building the
                    // row does not show the Set button or the help.
                    comboBox.SelectedIndex = active_value;
                    comboBox.Margin = margin;
                    comboBox.VerticalAlignment = VerticalAlignment.Center;


                    comboBox.SelectionChanged += combobox_values_SelectionChanged;
                    comboBox.DropDownOpened += combobox_values_DropDownOpened;
                    currentSelected = (ComboBoxItem)comboBox.SelectedItem;

                    // The device's unit is written into the LXunits slot at DeviceCnt - 1, the
                    // last device slot; later unit writes in SetValue use SelectedDeviceIndex.
                    if (dP.GetIdentification() == "# unit_type")
                    {
                        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
                        // The shown text is localized, so it is mapped back to the original string
                        // before GetLXUnit converts it.
                        string selectedLxUnitForColumn = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(currentSelected.Content.ToString(), null));
                        mw.LXunits[(mw.DeviceCnt - 1)] = App_DataPage.GetLXUnit(selectedLxUnitForColumn);
                    }

                    else if (dP.GetIdentification() == "# rs485_stopbits")
                    {
                        // StopBitColor is a shared page resource. Alpha 0 makes it transparent
                        // when one stop bit is selected, and alpha 255 makes it opaque otherwise.
                        SolidColorBrush stopbitbrush = (SolidColorBrush)this.Resources["StopBitColor"];
                        if(currentSelected.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_ENUM_sb1"))
                        {
                            stopbitbrush.Color = Color.FromArgb(0, 236, 28, 36);
                        }
                        else
                        {
                            stopbitbrush.Color = Color.FromArgb(255, 236, 28, 36);
                        }
                    }
                    else if (dP.GetIdentification() == "# rs485_settings")
                    {
                        SolidColorBrush stopbitbrush = (SolidColorBrush)this.Resources["StopBitColor"];
                        string newRS485Settings = currentSelected.Content.ToString();
                        // For the RS-485 settings row, the three entries keyed "…1" clear the
                        // stop-bit color, and any other entry shows it.
                        if (newRS485Settings == App_LocalizationProvider.GetLocalizedString("t_ENUM_no1") || newRS485Settings == App_LocalizationProvider.GetLocalizedString("t_ENUM_odd1") || newRS485Settings == App_LocalizationProvider.GetLocalizedString("t_ENUM_even1"))
                        {
                            stopbitbrush.Color = Color.FromArgb(0, 236, 28, 36);
                        }
                        else
                        {
                            stopbitbrush.Color = Color.FromArgb(255, 236, 28, 36);
                        }
                    }
                    else if (dP.GetIdentification() == "# nmea_protocol_flags")
                    {
                        // At frequencies other than 10 the second and fourth entries are dropped.
                        // Both items are fetched before either is removed, so the first removal
                        // does not shift the second index; the list must hold at least four
                        // entries.
                        if (DataPage.Frequency != 10)
                        {
                            ComboBoxItem item2 = (ComboBoxItem)comboBox.Items[1];
                            ComboBoxItem item4 = (ComboBoxItem)comboBox.Items[3];
                            comboBox.Items.Remove(item2);
                            comboBox.Items.Remove(item4);
                        }
                    }

                    // Only the baud rate row that matches the active connection type is recorded
                    // in bdRate.
                    if ((SerialInterface.Connection == ConnectionType.SerialConnection && dP.GetIdentification() == "# baud_rate")
                        || (SerialInterface.Connection == ConnectionType.RS485ModbusConnection && dP.GetIdentification() == "# rs485_baud_rate"))
                    {
                        bdRate = currentSelected.Content.ToString();
                    }
                    stackpanel.Children.Add(comboBox);
                }
                stackpanel.Children.Add(button);

                stackpanel_outer.Children.Add(stackpanel);

                active++;
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber)
            {
                // "# wave_analysis_length" gets a row only when the data page runs at Frequency
                // 10; every other number property always gets one.
                if ((dP.GetIdentification() != "# wave_analysis_length") || (dP.GetIdentification() == "# wave_analysis_length" && DataPage.Frequency == 10))
                {
                    // Property name
                    TextBlock textblock1 = new TextBlock();
                    textblock1.Width = width;
                    string locName_textblock1 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                    App_LocalizationProvider.SetContentID(textblock1, locName_textblock1);
                    textblock1.Foreground = Brushes.White;
                    textblock1.VerticalAlignment = VerticalAlignment.Center;
                    Thickness margin = textblock1.Margin;
                    margin.Left = 8;
                    textblock1.Margin = margin;

                    stackpanel.Children.Add(textblock1);

                    double val_default = 0;
                    double val_min = 0;
                    double val_max = 0;

                    int val_int = 0;
                    int min_int = 0;
                    int max_int = 0;

                    bool flag = false;

                    if (dP.GetIdentification() == "# modbus_id")
                    {
                        // Convert.ToInt32 throws on a value string that is not a whole number.
                        ModbusID = Convert.ToInt32(dP.GetValueString());
                    }

                    Type type = dP.GetValueType();
                    if (type.Name == "Int32")
                    {
                        // flag is true only when both the min/max range and the current value can
                        // be read.
                        flag = dP.TryGetMinMaxMergedValues(out min_int, out max_int) && dP.GetValue(out val_int);
                        // For the IR constant on RS-485 Modbus the integer value is shown divided
                        // by 1000; for example a range of 500 to 2000 becomes 0.5 to 2.0, and is
                        // then handled like a decimal setting.
                        if ((SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection) && ( dP.GetIdentification() == "# IR_constant"))
                        {
                            val_min = ((float)min_int) / 1000;
                            val_max = ((float)max_int) / 1000;
                            val_default = ((float)val_int) / 1000;
                        }
                    }
                    else if (type.Name == "Double")
                    {
                        flag = dP.TryGetMinMaxMergedValues(out val_min, out val_max) && dP.GetValue(out val_default);
                    }

                    TextBlock textblocklow = new TextBlock();
                    TextBlock textblockmid = new TextBlock();
                    TextBlock textblockhigh = new TextBlock();

                    ScrollBar scroll = new ScrollBar();
                    scroll.Width = width2;
                    // The handler is attached before the range and value are set. Those
                    // assignments raise ValueChanged, but the value panel is not in a row yet, so
                    // the handler finds no row and does nothing.
                    scroll.ValueChanged += scroll_ScrollValueChanged;

                    StackPanel stackpanel_values = new StackPanel();
                    StackPanel stackpanel_modify_value = new StackPanel();
                    stackpanel_modify_value.Width = width2;
                    stackpanel_modify_value.Orientation = Orientation.Horizontal;
                    stackpanel_values.Orientation = Orientation.Vertical;
                    stackpanel_values.VerticalAlignment = VerticalAlignment.Center;
                    stackpanel_values.HorizontalAlignment = HorizontalAlignment.Center;

                    
                    stackpanel_values.Children.Add(scroll);
                    stackpanel_values.Children.Add(stackpanel_modify_value);

                    if (flag)
                    {
                        // Plain integer settings use their own values as slider positions, so
                        // position 12 means value 12.
                        if ((type.Name == "Int32" && dP.GetIdentification() != "# IR_constant"))
                        {
                            scroll.Minimum = min_int;
                            scroll.Maximum = max_int;
                            scroll.Value = val_int;
                            if (dP.GetIdentification() == "# sdi12_id")
                            {
                                // SDI-12 limits and the current value are cast to characters and
                                // passed through sdi12_charAddress, so the labels show characters
                                // rather than numbers.
                                char address = (char)min_int;
                                address = sdi12_charAddress(address);
                                textblocklow.Text = address.ToString();
                                address = (char)max_int;
                                address = sdi12_charAddress(address);
                                textblockhigh.Text = address.ToString();
                                address = (char)val_int;
                                address = sdi12_charAddress(address);
                                textblockmid.Text = address.ToString();
                            }
                            else if (dP.GetIdentification() == "# averaging_frame_number")
                            {
                                // Shows the frame count with its time span. At Frequency 10 the
                                // seconds are the count divided by 10, so 25 frames show "25 (2.5
                                // sec.)"; at other frequencies the seconds equal the count.
                                double low_s = min_int;
                                double mid_s = val_int;
                                double high_s = max_int;
                                textblocklow.Text = min_int.ToString();
                                textblockhigh.Text = max_int.ToString();
                                textblockmid.Text = val_int.ToString() + " (" + mid_s.ToString() + " sec.)";
                                if (DataPage.Frequency == 10)
                                {
                                    low_s /= 10.0;
                                    mid_s /= 10.0;
                                    high_s /= 10.0;
                                    textblocklow.Text = min_int.ToString();
                                    textblockhigh.Text = max_int.ToString();
                                    textblockmid.Text = val_int.ToString() + " (" + mid_s.ToString("0.0") + " sec.)";
                                }
                            }
                            else
                            {
                                textblocklow.Text = min_int.ToString();
                                textblockhigh.Text = max_int.ToString();
                                textblockmid.Text = val_int.ToString();
                            }
                        }
                        else if (type.Name == "Double" || (SerialInterface.Connection == ConnectionType.RS485ModbusConnection && dP.GetIdentification() == "# IR_constant"))
                        {
                            // Decimal settings sit on the slider in tenths: a range of 0.5 to 3.0
                            // with value 1.7 gives Minimum 5, Maximum 30 and Value 17. The labels
                            // divide back and show one decimal.
                            scroll.Minimum = val_min * 10;

                            textblocklow.Text = (val_min * 10 / 10).ToString("0.0");

                            scroll.Maximum = val_max * 10;

                            textblockhigh.Text = (val_max * 10 / 10).ToString("0.0");

                            scroll.Value = val_default * 10;

                            textblockmid.Text = (val_default * 10 / 10).ToString("0.0");
                        }

                        scroll.Orientation = Orientation.Horizontal;

         
                        textblocklow.Foreground = Brushes.White;
                        textblocklow.HorizontalAlignment = HorizontalAlignment.Left;
                        textblocklow.TextAlignment = TextAlignment.Left;
                        // Integer division puts each of the three labels at 245 / 3 = 81 wide
                        // under the slider.
                        textblocklow.Width = width2 / 3;
                        stackpanel_modify_value.Children.Add(textblocklow);

                        textblockmid.Foreground = Brushes.White;
                        textblockmid.HorizontalAlignment = HorizontalAlignment.Center;
                        textblockmid.TextAlignment = TextAlignment.Center;
                        textblockmid.Width = width2 / 3;
                        stackpanel_modify_value.Children.Add(textblockmid);

                        textblockhigh.Foreground = Brushes.White;
                        textblockhigh.HorizontalAlignment = HorizontalAlignment.Right;
                        textblockhigh.TextAlignment = TextAlignment.Right;
                        textblockhigh.Width = width2 / 3;
                        stackpanel_modify_value.Children.Add(textblockhigh);

                        // Reuses the name's margin value (left 8), then overrides top, left and
                        // right for the slider and labels.
                        margin.Top = 10;
                        margin.Left = 10;
                        margin.Right = 10;
                        scroll.Margin = margin;
                        stackpanel_modify_value.Margin = margin;
                    }
                    
                    stackpanel.Children.Add(stackpanel_values);

                    // A displayed unit takes room from the editor: the slider shrinks to 195 and
                    // its panel to 215 before SetUnitDisplayed adds the unit, which puts the
                    // button at index 3.
                    if (dP.GetUnitDisplayed() != UnitDisplayed.NotDisplayed)
                    {
                        scroll.Width = 195;
                        stackpanel_values.Width = 215;
                        SetUnitDisplayed(dP, stackpanel);
                    }

                    stackpanel.Children.Add(button);
                    stackpanel_outer.Children.Add(stackpanel);

                    active++;
                }

            }
            else if (dP.GetType() == PropertyType.UserInputNumber || dP.GetType() == PropertyType.UserInputString)
            {
                // The staff gauge has no row here; button_staffGauge_Clicked edits it in its own
                // window.
                if (dP.GetIdentification() != "# staff_gauge")
                {
                    // Property name
                    TextBlock textblock1 = new TextBlock();
                    textblock1.Width = width;
                    textblock1.Foreground = Brushes.White;
                    string locName_textblock1 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                    App_LocalizationProvider.SetContentID(textblock1, locName_textblock1);
                    textblock1.VerticalAlignment = VerticalAlignment.Center;
                    Thickness margin = textblock1.Margin;
                    margin.Left = 8;
                    textblock1.Margin = margin;
                    stackpanel.Children.Add(textblock1);

                    double val2 = 0;
                    int val3 = 0;

                    bool flag = false;
                    string val4 = "";
                    Type T = dP.GetValueType();
                    if (T.Name == "Int32")
                    {
                        flag = dP.GetValue(out val3);
                    }
                    else if (T.Name == "Double")
                    {
                        flag = dP.GetValue(out val2);
                    }
                    else if (T.Name == "String")
                    {
                        flag = dP.GetValue(out val4);
                    }

                    if (flag)
                    {
                        TextBox textbox = new TextBox();
                        textbox.Style = (Style)this.Resources["CustomTextBox"];
                        // TextChanged is attached before Text is set, so setting Text runs the
                        // handler. The box has no parent yet, so no button is shown, but the
                        // weight is set to normal, which is why Bold is applied afterwards.
                        textbox.TextChanged += TextChanged;
                        if (T.Name == "Int32")
                        {
                            textbox.Text = val3.ToString();
                            
                        }
                        else if (T.Name == "Double")
                        {
                            val2 = (1 * val2);
                            // Values shown as a semicolon-separated pair use the main window's
                            // level format, which SetValue and ResetValue use again when restoring
                            // them.
                            if (dP.GetUnitDisplayed() == UnitDisplayed.SemicolonSeparatedPair)
                            {
                                textbox.Text = mw.formatLevelStringForDataAndSettings(val2);
                            }
                            else
                            {
                                textbox.Text = val2.ToString();
                            }
                        }
                        else if (T.Name == "String")
                        {
                            textbox.Text = val4;
                        }
                        textbox.FontWeight = FontWeights.Bold;
                        textbox.PreviewMouseDown += textboxValues_MouseDown;
                        stackpanel.Children.Add(textbox);

                        // Matched with Contains rather than equality. The help page's sensor
                        // height text gets the value and the unit of the last device slot.
                        if (dP.GetIdentification().Contains( "# sensor_height"))
                        {
                            TextBlock sensorheight = (TextBlock)this.Resources["textblock_sensorHeight"];
                            sensorheight.Text = "= " + textbox.Text + " " + mw.LXunits[mw.DeviceCnt - 1];
                            SH = textbox;
                        }
                        else if (dP.GetIdentification() == "# analog_output_min")
                        {
                            Min420 = textbox;
                        }
                        else if (dP.GetIdentification() == "# analog_output_max")
                        {
                            Max420 = textbox;
                        }

                        else if (dP.GetIdentification() == "# deadzone_min")
                        {
                            AZmin = textbox;
                        }
                        else if (dP.GetIdentification() == "# deadzone_max")
                        {
                            AZmax = textbox;
                        }

                        if (dP.GetUnitDisplayed() != UnitDisplayed.NotDisplayed)
                        {
                            textbox.Width = 195;
                            SetUnitDisplayed(dP, stackpanel);
                        }

                    }

                    stackpanel.Children.Add(button);
                    stackpanel_outer.Children.Add(stackpanel);
                }
                // Runs for every user input property, including the staff gauge, after its row (if
                // any) is added.
                Set420Units(stackpanel_interfaces);
            }
        }


        /// <summary>
        /// Removes the data page's handler from each data property except advanced wave parameters,
        /// then pauses one second on the calling thread. A new delegate instance still removes the
        /// existing subscription, because delegates compare equal by target and method.
        /// </summary>
        private void UnsubscribeOnNewData()
        {
            
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetType() == PropertyType.DeviceData)
                {
                    if (dP.GetSettingOrDataType() != SettingOrDataType.AdvancedWaveParameter)
                    {
                        dP.NewPropertyData -= new DeviceProperty.NewDeviceDataHandler(DataPage.DeviceProperty_OnNewData);
                    }
                }
            }
            System.Threading.Thread.Sleep(1000);
        }
        /// <summary>
        /// Each call adds another handler, so it must follow one matching UnsubscribeOnNewData. An
        /// extra call would deliver each new data point to the data page twice.
        /// </summary>
        private void SubscribeOnNewData()
        {
            System.Threading.Thread.Sleep(1000);
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetType() == PropertyType.DeviceData)
                {
                    if (dP.GetSettingOrDataType() != SettingOrDataType.AdvancedWaveParameter)
                    {
                        dP.NewPropertyData += new DeviceProperty.NewDeviceDataHandler(DataPage.DeviceProperty_OnNewData);
                    }
                }
            }
        }
        /// <summary>
        /// Runs when a row's Set button is pressed. It unsubscribes the data handlers, finds the
        /// property whose localized name equals the row's name text, converts the editor value by
        /// property type and sends it. It then runs any side effects the setting needs, such as a
        /// reconnect, a unit change or graph visibility. The data handlers are restored directly,
        /// or through ChangeLevelUnits after a unit change.
        /// </summary>
        private void SetValue(object sender, RoutedEventArgs e)
        {
            UnsubscribeOnNewData();
            bool valOK = false;
            Button button = (Button)sender;
            StackPanel inner = (StackPanel)button.Parent;
            StackPanel outer = (StackPanel)inner.Parent;

            TextBlock tB = (TextBlock)inner.Children[0];

            // Blocks the UI thread for 500 ms, on top of the one-second pause inside
            // UnsubscribeOnNewData.
            Task.Delay(500).Wait();

            string deviceName = "LX-80";
            if (IsSnow == true)
            {
                deviceName = "LX-80S";
            }

            foreach (DeviceProperty dP in Properties)
            {
                if (App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName())) == tB.Text)
                {
                    PropertyType type = dP.GetType();
                    if (type == PropertyType.UserConfigEnum) //enum param
                    {
                        ComboBox comB = (ComboBox)inner.Children[1];
                        string comBoxText = ((ComboBoxItem)comB.SelectedItem).Content.ToString();
                        // The combo text is localized, so it is turned back into the original
                        // description, which SendNewParameter maps to the device's identifier.
                        string comBoxValue = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(comBoxText, null));
                        valOK = SendNewParameter(comBoxValue, dP, comB);
                        if (dP.GetIdentification() == "# unit_type")
                        {
                            UnitChanged = true;
                            // The old unit is saved as pastUnits before the new one is stored, so
                            // ChangeLevelUnits can compute the conversion ratio between them.
                            PlotLevel.pastUnits = PlotLevel.currentUnits;
                            mw.LXunits[mw.SelectedDeviceIndex] = GetLXUnit(comBoxValue);
                            PlotLevel.currentUnits = mw.LXunits[mw.SelectedDeviceIndex];
                            lxUnitsChanged = true;
                        }
                        else if ((SerialInterface.Connection == ConnectionType.SerialConnection && dP.GetIdentification() == "# baud_rate")
                        || (SerialInterface.Connection == ConnectionType.RS485ModbusConnection && dP.GetIdentification() == "# rs485_baud_rate"))
                        {
                            // The baud rate entry's shown text must be a plain number, because it
                            // is converted directly. The current parity and stop bits are kept
                            // while the port is reopened.
                            int i1 = Convert.ToInt32(comBoxText);
                            bool isRs485 = false;
                            if (SerialInterface.Connection == ConnectionType.RS485ModbusConnection)
                            {
                                isRs485 = true;
                            }
                            Console.WriteLine("** START RECONNECT");
                            SerialInterface.ChangeBaudrate(i1, SerialInterface.COMPort, isRs485, SerialInterface.SerialPort.Parity, SerialInterface.SerialPort.StopBits, deviceName);
                        }
                        else if (dP.GetIdentification() == "# nmea_protocol_flags")
                        {
                            LX_TabsPage tabsPage = (LX_TabsPage)(mw.TabsPages[mw.SelectedDeviceIndex]);
                            // Each NMEA choice sets graph and icon visibility: the "all" entry
                            // passes false to both HideGraphs and HideIcons, the "wav" entry
                            // passes true and false, the "ang" entry passes false and true, and
                            // any other entry passes true for both. The wave parameter tab is
                            // shown only for choices that do not hide graphs, and only at
                            // Frequency 10.
                            if (comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_nmea_all"))
                            {
                                HideGraphs(false, DataPage.stackpanel_graphs);
                                HideIcons(false, false, DataPage.wrappanel_icon, Properties);
                                if (DataPage.Frequency == 10)
                                {
                                    tabsPage.button_waveParams.Visibility = Visibility.Visible;
                                }
                            }
                            else if (comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_nmea_wav"))
                            {
                                HideGraphs(true, DataPage.stackpanel_graphs);
                                HideIcons(true, false, DataPage.wrappanel_icon, Properties);
                                tabsPage.button_waveParams.Visibility = Visibility.Collapsed;
                            }
                            else if (comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_nmea_ang"))
                            {
                                HideGraphs(false, DataPage.stackpanel_graphs);
                                HideIcons(false, true, DataPage.wrappanel_icon, Properties);
                                if (DataPage.Frequency == 10)
                                {
                                    tabsPage.button_waveParams.Visibility = Visibility.Visible;
                                }
                            }
                            else
                            {
                                HideGraphs(true, DataPage.stackpanel_graphs);
                                HideIcons(true, true, DataPage.wrappanel_icon, Properties);
                                tabsPage.button_waveParams.Visibility = Visibility.Collapsed;
                            }
                        }
                        else if (dP.GetIdentification() == "# rs485_settings")
                        {
                            var stopBits = System.IO.Ports.StopBits.One;
                            var parity = System.IO.Ports.Parity.None;
                            // Entries keyed "…2" select two stop bits and the rest keep one.
                            // "even" and "odd" entries set the matching parity, and anything else
                            // leaves None. For example, the "odd2" entry reconnects with odd
                            // parity and two stop bits, at the current baud rate.
                            if (comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_no2") || comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_odd2") || comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_even2"))
                            {
                                stopBits = System.IO.Ports.StopBits.Two;
                            }
                            if (comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_even1") || comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_even2")){
                                parity = System.IO.Ports.Parity.Even;
                            }
                            else if(comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_odd1") || comBoxText == App_LocalizationProvider.GetLocalizedString("t_ENUM_odd2"))
                            {
                                parity = System.IO.Ports.Parity.Odd;
                            }
                            Console.WriteLine("**START RECONNECT PARITY");
                            SerialInterface.ChangeBaudrate(SerialInterface.SerialPort.BaudRate, SerialInterface.COMPort, true, parity, stopBits, deviceName);
                        }
                    }
                    else if (type == PropertyType.UserConfigNumber) //Number param
                    {
                        StackPanel panel = (StackPanel)inner.Children[1];
                        ScrollBar sB = (ScrollBar)panel.Children[0];
                        
                        // The slider value is read as text and parsed again, so the same parsing
                        // is used for integer and decimal settings.
                        string selectedValue = sB.Value.ToString();

                        if (dP.GetValueType() == typeof(int) && dP.GetIdentification() != "# IR_constant")
                        {
                            double floatIn = 0;
                            App_RegexFloatMatch.IsFloat(selectedValue, out floatIn);
                            // Convert.ToInt32 rounds to the nearest even integer at .5, so a
                            // slider at 12.5 sends 12 and one at 12.6 sends 13.
                            int intval = Convert.ToInt32(floatIn);
                            valOK = SendNewParameter(intval.ToString(), dP, panel);
                        }
                        else if (dP.GetValueType() == typeof(double) || (SerialInterface.Connection == ConnectionType.RS485ModbusConnection && dP.GetIdentification() == "# IR_constant"))
                        {
                            double floatIn = 0;
                            App_RegexFloatMatch.IsFloat(selectedValue, out floatIn);

                            // Converts the slider's tenths back to the setting value with one
                            // decimal. A slider at 17.3 gives 1.73, rounded to 1.7 and sent as
                            // "1.7". For the IR constant on RS-485 Modbus the result is multiplied
                            // by 1000, so a slider at 5 sends "500.0".
                            floatIn = floatIn / 10;
                            floatIn = Math.Round(floatIn, 1);
                            if ((SerialInterface.Connection == ConnectionType.RS485ModbusConnection) && (dP.GetIdentification() == "# IR_constant"))
                            {
                               floatIn = floatIn * 1000;
                            }
                            //Use ToString("0.0") not String.Format("0.0")! Because it returns zero number.
                            valOK = SendNewParameter(floatIn.ToString("0.0"), dP, panel);
                        }
                        
                        // After the new ID is sent, the link is switched to the new Modbus address
                        // so later requests reach the device under its new ID.
                        if (dP.GetIdentification() == "# modbus_id" && (SerialInterface.Connection == ConnectionType.RS485ModbusConnection))
                        {
                            Console.WriteLine("**START CHANGE ID");
                            var intval = Convert.ToDouble(selectedValue);
                            ModbusID = Convert.ToInt32(intval);
                            SerialInterface.ChangeModbusId(SerialInterface.COMPort, ModbusID, deviceName);
                        }
                    }
                    else if (type == PropertyType.UserInputNumber || type == PropertyType.UserInputString)
                    {
                        TextBox textBox = (TextBox)inner.Children[1];
                        string inputText = textBox.Text;
                        if (dP.GetValueType() == typeof(double))
                        {
                            // An empty decimal field is not sent. A message box is shown, then the
                            // box is refilled with the device value, using the pair format when
                            // the unit is shown as a pair.
                            if (inputText == "") //empty
                            {
                                mw.Effect = new BlurEffect();
                                Dispatcher.Invoke(new Action(delegate ()
                                {
                                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_input_value"), App_MessageBoxWindow.MessageBoxButton.OK);
                                }));
                                mw.Effect = null;
                                mw.Activate();
                                if (dP.GetUnitDisplayed() == UnitDisplayed.SemicolonSeparatedPair)
                                {
                                    double val;
                                    dP.GetValue(out val);
                                    textBox.Text = mw.formatLevelStringForDataAndSettings(val);
                                }
                                else
                                {
                                    textBox.Text = dP.GetValueString();
                                }
                            }
                            else //not empty
                            {
                                valOK = SendNewParameter(inputText, dP, textBox);
                            }
                        }

                        else if (dP.GetValueType() == typeof(Int32)) //Int32
                        {
                            // An integer field containing "." or "," is rejected with a message
                            // and refilled with the device value. Other text goes to
                            // SendNewParameter, whose conversion checks it further.
                            if (!inputText.Contains(".") && !inputText.Contains(",")) // normal int
                            {
                                valOK = SendNewParameter(inputText, dP, textBox);
                            }
                            else //Int32 but actual double
                            {
                                mw.Effect = new BlurEffect();
                                Dispatcher.Invoke(new Action(delegate ()
                                {
                                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_input_value_must_be_int"), App_MessageBoxWindow.MessageBoxButton.OK);
                                }));
                                mw.Effect = null;
                                mw.Activate();
                                textBox.Text = dP.GetValueString();

                            }
                        }
                        else if (dP.GetValueType() == typeof(string))
                        {
                            valOK = SendNewParameter(inputText, dP, textBox);
                        }
                        // After a sensor height write, the help figures are recomputed: level is
                        // sensor height minus average distance. A height of 10 and a distance of
                        // "4" show "= 4.0" for distance and "= 6.0" for level, each followed by
                        // the selected device's unit.
                        if (dP.GetIdentification() == "# sensor_height")
                        {
                            TextBlock sensorheight = (TextBlock)this.Resources["textblock_sensorHeight"];
                            double floatIn = 0;
                            App_RegexFloatMatch.IsFloat(textBox.Text, out floatIn);
                            sensorheight.Text = "= " + textBox.Text + " " + mw.LXunits[mw.SelectedDeviceIndex];
                            foreach (DeviceProperty dP3 in Properties)
                            {
                                if (dP3.GetIdentification() == "# average_distance")
                                {
                                    
                                    string distance = dP3.GetValueString();
                                    double floatInW = 0;
                                    App_RegexFloatMatch.IsFloat(distance, out floatInW);

                                    double LXLevelNum = floatIn - floatInW;

                                    TextBlock textblockReportedDistance = ((TextBlock)this.Resources["textblock_reportedDistance"]);
                                    TextBlock textblockReportedLevel = ((TextBlock)this.Resources["textblock_reportedLevel"]);

                                    textblockReportedDistance.Text = "= " + distance + ".0 " + mw.LXunits[mw.SelectedDeviceIndex];
                                    textblockReportedLevel.Text = "= " + LXLevelNum.ToString("0.0") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                                }
                            }


                        }
                        if (valOK)
                        {
                            textBox.FontWeight = FontWeights.Bold;
                        }
                        
                    }
                }
            }
            // The button is hidden only when SendNewParameter reported success, so a rejected or
            // unsent value keeps it visible for another try.
            if (valOK)
            {
                button.Visibility = Visibility.Hidden;
            }
           

            // Processes pending window messages so the hidden button and other UI changes appear
            // before the UI thread pauses again.
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(500);
            // Exactly one resubscription follows the unsubscription at the start: ChangeLevelUnits
            // does it at its end, otherwise it is done here.
            if (lxUnitsChanged)
            {
                Thread change = new Thread(ChangeLevelUnits);
                change.Start();
            }
            else
            {
                SubscribeOnNewData();
            }
        }
        /// <summary>
        /// Started on its own thread after a unit write, but its whole body runs synchronously on
        /// the UI dispatcher. It recalculates the level plot and, when present, the water level and
        /// wave height plots with the level plot's past and current units. It then scales the
        /// cached level series, updates units in the row texts and data icons, refreshes the
        /// connected-device entry and resubscribes the data handlers.
        /// </summary>
        private void ChangeLevelUnits()
        {
            Dispatcher.Invoke(new Action(delegate ()
            {
                PlotLevel.unitsChanged = true;
                DataPage.recalculateLevelGraphValues = true;
                PlotLevel.RecalculateGraphValues(PlotLevel, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"));
                if (PlotWaterLevel != null)
                {
                    PlotWaterLevel.pastUnits = PlotLevel.pastUnits;
                    PlotWaterLevel.currentUnits = PlotLevel.currentUnits;
                    PlotWaterLevel.unitsChanged = true;
                    DataPage.recalculateLevelGraphValues = true;
                    PlotWaterLevel.RecalculateGraphValues(PlotWaterLevel, App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"));
                }

                if (PlotWaveHeight != null)
                {
                    PlotWaveHeight.pastUnits = PlotLevel.pastUnits;
                    PlotWaveHeight.currentUnits = PlotLevel.currentUnits;
                    PlotWaveHeight.unitsChanged = true;
                    DataPage.recalculateLevelGraphValues = true;
                    PlotWaveHeight.RecalculateGraphValues(PlotWaveHeight, App_LocalizationProvider.GetLocalizedString("t_significant_wave_height_graph_title"));
                }

                // The ratio converts values from the previous unit to the new one; each of the
                // first 10 entries of both level series is multiplied by it, so with a ratio of 2
                // an entry of 3.0 becomes 6.0. Both series must hold at least 10 entries.
                double ratio = mw.GetUnitRatio(PlotLevel.pastUnits, PlotLevel.currentUnits, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);

                for (int i = 0; i < 10; i++)
                {
                    DataPage.CurrentLevelSeries10[i] = ratio * DataPage.CurrentLevelSeries10[i];
                    DataPage.AverageLevelSeries10[i] = ratio * DataPage.AverageLevelSeries10[i];
                }
                // Each category panel gets the same "#level" unit update against the level plot.
                ChangeUnitsInStackPanel(stackpanel_measurement, "#level", null, PlotLevel);
                ChangeUnitsInStackPanel(stackpanel_interfaces, "#level", null, PlotLevel);
                ChangeUnitsInStackPanel(stackpanel_processing, "#level", null, PlotLevel);

                int cntTable = DataPage.wrappanel_icon.Children.Count;
                // Checks every icon but the last child. Each checked child must be a Frame holding
                // an App_DataIconPage, and only the current or average level and distance icons
                // get the new unit text.
                for (int i = 0; i < cntTable - 1; i++)
                {
                    Frame frameIcon = (Frame)DataPage.wrappanel_icon.Children[i];
                    App_DataIconPage dataPage = (App_DataIconPage)frameIcon.Content;
                    if (dataPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_lx_current_level_name")
                         || dataPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_lx_average_level_name")
                         || dataPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_lx_current_distance_name")
                         || dataPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_lx_average_distance_name"))
                    {
                        dataPage.textblock_dataUnit.Text = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                }
                // The connected-devices list is indexed by the selected device, which must match
                // this page's device for the right entry to refresh.
                Frame connDevPage = (Frame)mw.stackpanel_ConnectedDevices.Children[mw.SelectedDeviceIndex];
                App_ConnectedDevicesPage frame = (App_ConnectedDevicesPage)connDevPage.Content;
                frame.RefreshConnectedDevicesPage();
                lxUnitsChanged = false;
                SubscribeOnNewData();
            }));
        }

        /// <summary>
        /// Sends param as the new value of dP through OnRequestProperties, converting it by
        /// property type. Enum descriptions become their identifiers; string and integer user
        /// inputs are sent as string and int; numbers are sent as int or double. It returns false
        /// only when a number cannot be parsed, after showing a message, and otherwise true.
        /// </summary>
        public bool SendNewParameter(string param, DeviceProperty dP, UIElement element)
        {
            string val = "";
            if (dP.GetType() == PropertyType.UserConfigEnum) //enum param
            {
                string identifier;
                // Only a description that maps to an identifier raises the event, and the
                // identifier becomes the value recorded in the baseline.
                if (dP.TryGetValueIdentifier(param, out identifier))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = identifier
                    };
                    OnRequestProperties?.Invoke(this, args);
                    val = identifier;
                }

            }
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.Administrator)
            {
                if(dP.GetValueType() == typeof(string))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = param
                    };
                    OnRequestProperties?.Invoke(this, args);
                }
                else if(dP.GetValueType() == typeof(Int32))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = Convert.ToInt32(param)
                    };
                    OnRequestProperties?.Invoke(this, args);
                }
                // For user input and administrator properties the baseline records the text as
                // entered, whatever type was sent.
                val = param;
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber)
            {
                // Integers, and every decimal on RS-485 Modbus, are sent as whole numbers. "12.6"
                // sends 13, and on RS-485 a decimal "2.5" sends 2 because Convert.ToInt32 rounds
                // half to even. double.TryParse uses the current culture's number format.
                if ((SerialInterface.Connection == ConnectionType.RS485ModbusConnection && dP.GetValueType() == typeof(double)) || (dP.GetValueType() == typeof(int) && dP.GetIdentification() != "# IR_constant"))
                {
                    double floatIn = 0;
                    if (double.TryParse(param, out floatIn))
                    {
                        int intval = Convert.ToInt32(floatIn);
                        RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                        {
                            SlotKey = SlotKey,
                            DeviceKey = DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = dP.GetPropertyId(),
                            NewPropertyValue = intval
                        };
                        OnRequestProperties?.Invoke(this, args);
                        val = intval.ToString();

                    }
                    else
                    {
                        mw.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                }
                else if (dP.GetValueType() == typeof(double) || ((SerialInterface.Connection == ConnectionType.RS485ModbusConnection && (dP.GetIdentification() == "# IR_constant"))))
                {
                    double floatIn = 0;
                    if (App_RegexFloatMatch.IsFloat(param, out floatIn))
                    {
                        RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                        {
                            SlotKey = SlotKey,
                            DeviceKey = DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = dP.GetPropertyId(),
                            NewPropertyValue = floatIn
                        };
                        OnRequestProperties?.Invoke(this, args);
                        val = param;

                    }
                    else // not float or int
                    {
                        mw.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                }
            }
            // ResettingProps is set on the calling thread before the worker starts. This stops the
            // timer from resetting the row just written until SetNewInitPropValue has stored the
            // new baseline value and finished its wait.
            if(element != null)
            {
                ResettingProps = true;
                Thread t = new Thread(() => SetNewInitPropValue(dP.GetIdentification(), val));
                t.Start();

            }
            return true;

        }
        /// <summary>
        /// Puts one row's editor back to the device's current value, synchronously on the UI
        /// dispatcher. The editor's type decides the path: a combo box, a text box, or any other
        /// element except a Button, which is taken as a slider's value panel. Each path ends with
        /// the row's Set button hidden.
        /// </summary>
        public void ResetValue(UIElement element)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            { 

                if (element.GetType() == typeof(ComboBox))
                {
                    ComboBox comB = (ComboBox)element;
                    StackPanel inner = (StackPanel)comB.Parent;
                    StackPanel outer = (StackPanel)inner.Parent;
                    TextBlock tB = (TextBlock)inner.Children[0];
                    Button button = (Button)inner.Children[2];
                    foreach (DeviceProperty dP in Properties)
                    {
                        string name = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()));
                        if (dP.GetType() == PropertyType.UserConfigEnum && name == tB.Text) //enam param -> combo box
                        {
                            string value;
                            // The device value is turned into its description and localized, then
                            // the item with that text is selected.
                            dP.TryGetValueDescription(dP.GetValueString(), out value);
                            string newString = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(value));
                            foreach (ComboBoxItem item in comB.Items)
                            {
                                if(item.Content != null)
                                {
                                    if (item.Content.ToString() == newString)
                                    {
                                        // Selecting an item raises SelectionChanged, which shows
                                        // the Set button; hiding the button afterwards in the same
                                        // loop undoes that.
                                        comB.SelectedItem = item;
                                    }
                                }
                                
                            }
                        }
                        button.Visibility = Visibility.Hidden;
                    }

                }
                else if (element.GetType() == typeof(TextBox))
                {
                    TextBox textB = (TextBox)element;
                    StackPanel inner = (StackPanel)textB.Parent;
                    StackPanel outer = (StackPanel)inner.Parent;
                    TextBlock tB = (TextBlock)inner.Children[0];
                    Button button = new Button();
                    // The button is the third child in a plain row and the fourth when a unit
                    // element sits between editor and button.
                    if (inner.Children.Count == 3)
                    {
                        button = (Button)inner.Children[2];
                    }
                    else
                    {
                        button = (Button)inner.Children[3];
                    }

                    foreach (DeviceProperty dP in Properties)
                    {

                        string name = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()));

                        if (dP.GetType() == PropertyType.UserInputNumber && name == tB.Text) //text param number
                        {
                            if (dP.GetValueType() == typeof(Double))
                            {
                                double val;
                                dP.GetValue(out val);
                                // Setting Text raises TextChanged, which sets the weight to normal
                                // and shows the button, so Bold and Hidden are applied after the
                                // text.
                                val = (1 * val);
                                if (dP.GetUnitDisplayed() == UnitDisplayed.SemicolonSeparatedPair)
                                {
                                    textB.Text = mw.formatLevelStringForDataAndSettings(val);
                                }
                                else
                                {
                                    textB.Text = val.ToString();
                                }
                            }
                            else if (dP.GetValueType() == typeof(Int32))
                            {
                                int val;
                                dP.GetValue(out val);
                                textB.Text = val.ToString();
                            }
                            textB.FontWeight = FontWeights.Bold;
                            button.Visibility = Visibility.Hidden;
                        }
                        else if (dP.GetType() == PropertyType.UserInputString && name == tB.Text) //text param string
                        {
                            textB.Text = dP.GetValueString();
                            textB.FontWeight = FontWeights.Bold;
                            button.Visibility = Visibility.Hidden;
                        }
                        button.Visibility = Visibility.Hidden;
                    }
                }
                else if (element.GetType() != typeof(Button))
                {
                    // The value panel holds the slider first and the label row second; the middle
                    // label shows the value.
                    StackPanel uneerr = (StackPanel)element;
                    ScrollBar sB = (ScrollBar)uneerr.Children[0];
                    StackPanel stackPanel = (StackPanel)uneerr.Children[1];
                    TextBlock tB = (TextBlock)stackPanel.Children[1];
                    StackPanel inner = (StackPanel)uneerr.Parent;
                    TextBlock tBB = (TextBlock)inner.Children[0];
                    Button button = new Button();
                    if (inner.Children.Count == 3)
                    {
                        button = (Button)inner.Children[2];
                    }
                    else if (inner.Children.Count == 4)
                    {
                        button = (Button)inner.Children[3];
                    }
                    foreach (DeviceProperty dP in Properties)
                    {
                        string name = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()));
                        if (dP.GetType() == PropertyType.UserConfigNumber && name == tBB.Text)
                        {
                            PreviousSetting = dP.GetValueString();
                            double floatVal = 0;
                            App_RegexFloatMatch.IsFloat(PreviousSetting, out floatVal);
                            // Frame count labels are rebuilt in the same "count (seconds)" form as
                            // when the row was built, with seconds divided by 10 at Frequency 10.
                            if (dP.GetIdentification() == "# averaging_frame_number")
                            {
                                double avSec = floatVal;
                                string prev = PreviousSetting + " (" + avSec.ToString() + " sec.)";
                                if (DataPage.Frequency == 10)
                                {
                                    avSec = avSec / 10;
                                    prev = PreviousSetting + " (" + avSec.ToString("0.0") + " sec.)";
                                }
                                PreviousSetting = prev;
                                sB.Value = floatVal;
                                tB.Text = PreviousSetting;
                            }
                            else
                            {
                                // Setting the slider value raises ValueChanged. For the
                                // highlighted row this updates the label and shows the button
                                // again, which the hides at the end of this branch undo.
                                sB.Value = dP.GetValueType() == typeof(double) ? floatVal * 10 : floatVal;
                                tB.Text = floatVal.ToString();
                            }
                            // Decimal settings are placed in tenths above, so 1.7 moves the slider
                            // to 17; other positions below 1 are multiplied by 10.
                            if (sB.Value < 1 && dP.GetValueType() != typeof(double))
                            {
                                sB.Value = sB.Value * 10;
                            }
                            // On RS-485 Modbus the IR constant is read as an integer and shown
                            // divided by 1000: 500 moves the slider to 5 and labels it "0.5". The
                            // help panel is then cleared, and the row returns to the unselected
                            // background.
                            if(SerialInterface.Connection==ConnectionType.RS485ModbusConnection && dP.GetIdentification() == "# IR_constant")
                            {
                                int val;
                                dP.GetValue(out val);
                                floatVal = Convert.ToDouble(val) / 1000;
                                sB.Value = floatVal * 10;
                                tB.Text = (floatVal * 10 / 10).ToString("0.0");
                                textblock_SelectedPropertyName.Text = "";
                                textblock_SelectedPropertyDescription.Text = "";
                                ((StackPanel)uneerr.Parent).Background = BackgroundBrush;
                                contentControl_help.Content = null;
                            }
                            button.Visibility = Visibility.Hidden;
                            button.Visibility = Visibility.Hidden;
                        }
                        button.Visibility = Visibility.Hidden;
                    }
                }
            }));
        }
        /// <summary>
        /// The row becomes selected and shows its help only when CheckSettings passes for all three
        /// category panels, checked in order and stopping at the first failure.
        /// </summary>
        private void stackpanel_inner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Initialize variables
            StackPanel inner = (StackPanel)sender;
            StackPanel outer = (StackPanel)inner.Parent;

            // Stores the category panel first; showHelp then replaces it with the row itself.
            ActiveStackPanel = outer;
            if (App_SettingsPage.CheckSettings(stackpanel_measurement, DeviceTypeEnum.LX, this) && App_SettingsPage.CheckSettings(stackpanel_processing, DeviceTypeEnum.LX, this) && App_SettingsPage.CheckSettings(stackpanel_interfaces, DeviceTypeEnum.LX, this))
            {
                showHelp(inner);
            }
        }
        /// <summary>
        /// Runs when a combo box selection changes. It shows the row's help and Set button,
        /// recolors the stop-bit marker for the two RS-485 rows, and warns about two baud rates at
        /// Frequency 10. A null selection, or a combo box not yet placed in a row during building,
        /// does nothing.
        /// </summary>
        private void combobox_values_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            ComboBox comB = (ComboBox)sender;
            ComboBoxItem item = (ComboBoxItem)comB.SelectedItem;
            if (item != null)
            {
                string artString = item.Content.ToString();
                StackPanel inner = (StackPanel)comB.Parent;
                if (inner != null)
                {
                    StackPanel outer = (StackPanel)inner.Parent;
                    int id = outer.Children.IndexOf(inner);
                    // showHelp must run first: the checks below compare the help title it sets,
                    // not the row's own name.
                    showHelp(inner);
                    Button button = (Button)inner.Children[2];
                    button.Visibility = Visibility.Visible;
                    if (textblock_SelectedPropertyName.Text == App_LocalizationProvider.GetLocalizedString("t_lx_modbus_stopbits_name"))
                    {
                        SolidColorBrush stopbitbrush = (SolidColorBrush)this.Resources["StopBitColor"];
                        if (artString == App_LocalizationProvider.GetLocalizedString("t_ENUM_sb1"))
                        {
                            stopbitbrush.Color = Color.FromArgb(0, 236, 28, 36);
                        }
                        else
                        {
                            stopbitbrush.Color = Color.FromArgb(255, 236, 28, 36);
                        }
                    }

                    if (textblock_SelectedPropertyName.Text == App_LocalizationProvider.GetLocalizedString("t_lx_modbus_settings_name"))
                    {
                        if (artString != null)
                        {
                            SolidColorBrush stopbitbrush = (SolidColorBrush)this.Resources["StopBitColor"];
                            if (artString == App_LocalizationProvider.GetLocalizedString("t_ENUM_no1") || artString == App_LocalizationProvider.GetLocalizedString("t_ENUM_odd1") || artString == App_LocalizationProvider.GetLocalizedString("t_ENUM_even1"))
                            {
                                stopbitbrush.Color = Color.FromArgb(0, 236, 28, 36);
                            }
                            else
                            {
                                stopbitbrush.Color = Color.FromArgb(255, 236, 28, 36);
                            }
                        }
                    }
                    if (DataPage != null)
                    {
                        // At Frequency 10 on the non-snow device, choosing the 9600 or 38400 entry
                        // for either baud rate row shows a warning; the selection itself is kept.
                        if (DataPage.Frequency == 10 && IsSnow == false)
                        {
                            if (textblock_SelectedPropertyName.Text == App_LocalizationProvider.GetLocalizedString("t_lx_rs232_baud_rate_name") || textblock_SelectedPropertyName.Text == App_LocalizationProvider.GetLocalizedString("t_lx_rs485_baud_rate_name"))
                            {
                                if (artString == App_LocalizationProvider.GetLocalizedString("t_ENUM_9600") || artString == App_LocalizationProvider.GetLocalizedString("t_ENUM_38400"))
                                {
                                    mw.Effect = new BlurEffect();
                                    App_MessageBoxWindow.Show(App_LocalizationProvider.GetLocalizedString("t_baud_rate_warning"));
                                    mw.Effect = null;
                                }
                            }
                        }
                    }
                    
                }
            }
        }
        private void combobox_values_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox comB = (ComboBox)sender;
            ComboBoxItem item = (ComboBoxItem)comB.SelectedItem;
            if (item != null)
            {
                // Stores the shown selection before the user picks a new one.
                PreviousSetting = item.Content.ToString();
                StackPanel inner = (StackPanel)comB.Parent;
                if (inner == ActiveStackPanel)
                {
                    showHelp(inner);
                }
                else
                {
                    if (App_SettingsPage.CheckSettings(stackpanel_measurement, DeviceTypeEnum.LX, this) && App_SettingsPage.CheckSettings(stackpanel_processing, DeviceTypeEnum.LX, this) && App_SettingsPage.CheckSettings(stackpanel_interfaces, DeviceTypeEnum.LX, this))
                    {
                        showHelp(inner);
                    }
                }
            }
        }
        /// <summary>
        /// Runs when a slider moves. The slider's parent is the value panel and that panel's parent
        /// is the row; while a row is being built the value panel has no parent yet, so nothing
        /// happens. The label is updated and the button shown only if the row is already selected
        /// or CheckSettings passes for all three panels.
        /// </summary>
        private void scroll_ScrollValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar sB = (ScrollBar)sender;

            StackPanel uneerr = (StackPanel)sB.Parent;
            StackPanel inner = (StackPanel)uneerr.Parent;

            if (inner != null)
            {
                if (inner == ActiveStackPanel)
                {
                    showHelp(inner);
                    ChangeScrollValue(inner, uneerr, e.NewValue);
                }
                else
                {
                    if (App_SettingsPage.CheckSettings(stackpanel_measurement, DeviceTypeEnum.LX, this) && App_SettingsPage.CheckSettings(stackpanel_processing, DeviceTypeEnum.LX, this) && App_SettingsPage.CheckSettings(stackpanel_interfaces, DeviceTypeEnum.LX, this))
                    {
                        showHelp(inner);
                        ChangeScrollValue(inner, uneerr, e.NewValue);
                    }
                }
            }
        }
        /// <summary>
        /// Updates the value text of a slider row and shows its Set button. The property is found
        /// by its localized name, matching the shown row name.
        /// </summary>
        private void ChangeScrollValue(StackPanel inner, StackPanel uneerr, double NewValue)
        {
            // The label is read into PreviousSetting before it is overwritten. Integer sliders
            // show the rounded position, with SDI-12 shown as a character and frame counts with
            // seconds. Decimal sliders show the position divided by 10, so 17.46 shows "1.7".
            StackPanel outer = (StackPanel)inner.Parent;
            int id = outer.Children.IndexOf(inner);
            StackPanel stackPanel = (StackPanel)uneerr.Children[1];
            TextBlock tB = (TextBlock)stackPanel.Children[1];
            PreviousSetting = tB.Text;

            TextBlock tBB = (TextBlock)inner.Children[0];
         
            foreach (DeviceProperty dP in Properties)
            {
                if (App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName())) == tBB.Text)
                {
                    if (dP.GetValueType() == typeof(int) && (dP.GetIdentification() != "# IR_constant"))
                    {
                        // Convert.ToInt32 rounds half to even, so a slider at 7.5 shows 8 and one
                        // at 6.5 shows 6.
                        int in2 = Convert.ToInt32(NewValue);
                        tB.Text = in2.ToString();
                        if (dP.GetIdentification() == "# sdi12_id")
                        {
                            char address = (char)in2;
                            address = sdi12_charAddress(address);
                            tB.Text = address.ToString();
                        }
                        else if (dP.GetIdentification() == "# averaging_frame_number")
                        {
                            double avSec = in2;
                           tB.Text = in2.ToString() + " (" + avSec.ToString() + " sec.)";
                            if (DataPage.Frequency == 10)
                            {
                                avSec = avSec / 10;
                                tB.Text = in2.ToString() + " (" + avSec.ToString("0.0") + " sec.)";
                            }
                        }
                    }
                    else if (dP.GetValueType() == typeof(double) || (SerialInterface.Connection == ConnectionType.RS485ModbusConnection && dP.GetIdentification() == "# IR_constant"))
                    {
                        var in2 = Convert.ToDouble(NewValue / 10);
                        in2 = Math.Round(in2, 1);
                        //Use ToString("0.0") not String.Format("0.0")! Because it returns zero number.
                        tB.Text = in2.ToString("0.0");
                    }
                }
            }
            Button button = new Button();
            if (inner.Children.Count == 3)
            {
                button = (Button)inner.Children[2];
            }
            else
            {
                button = (Button)inner.Children[3];
            }
            button.Visibility = Visibility.Visible;
        }
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = (TextBox)sender;
                // Any edit marks the text as unsent by removing the bold weight that set and reset
                // values carry.
                text.FontWeight = FontWeights.Normal;
            StackPanel inner = (StackPanel)text.Parent;
            // A box that is not in a row yet, as while its text is first assigned, shows no
            // button.
            if (inner != null)
            {
                StackPanel outer = (StackPanel)inner.Parent;
                int id = outer.Children.IndexOf(inner);
                Button button = new Button();
                if (inner.Children.Count == 3)
                {
                    button = (Button)inner.Children[2];
                }
                else if (inner.Children.Count == 4)
                {
                    button = (Button)inner.Children[3];
                }
                button.Visibility = Visibility.Visible;
            }

        }
        /// <summary>
        /// PreviewMouseDown tunnels, so this runs before the text box handles the press. It records
        /// the current text and selects the row, subject to the same CheckSettings gate as the
        /// other handlers.
        /// </summary>
        private void textboxValues_MouseDown(object sender, MouseEventArgs e)
        {
            TextBox inner = (TextBox)sender;
            PreviousSetting = inner.Text;
            StackPanel outer = (StackPanel)inner.Parent;
            if (outer != null)
            {
                if (outer == ActiveStackPanel)
                {
                    showHelp(outer);
                }
                else
                {
                    if (App_SettingsPage.CheckSettings(stackpanel_measurement, DeviceTypeEnum.LX, this) && App_SettingsPage.CheckSettings(stackpanel_processing, DeviceTypeEnum.LX, this) && App_SettingsPage.CheckSettings(stackpanel_interfaces, DeviceTypeEnum.LX, this))
                    {
                        showHelp(outer);
                    }

                }
            }
        }
        /// <summary>
        /// Highlights inner and clears the other rows in its category panel, then fills the
        /// description area with the matching property's localized name, description and help
        /// resource. Every child of the category panel must be a StackPanel row, because the loop
        /// casts each one.
        /// </summary>
        private void showHelp(StackPanel inner)
        {
            StackPanel outer = (StackPanel)inner.Parent;
            TextBlock tB = (TextBlock)inner.Children[0];

            int id = outer.Children.IndexOf(inner);
            foreach (StackPanel stack in outer.Children)
            {
                int ix = outer.Children.IndexOf(stack);
                if (stack != inner)
                {
                    stack.Background = BackgroundBrush;
                }
                else
                {
                    stack.Background = HighlightBrush;
                    ActiveStackPanel = stack;
                }
            }

            foreach (DeviceProperty dP in Properties)
            {
                string name = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                string desc = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription());
                if (App_LocalizationProvider.GetLocalizedString(name) == tB.Text)
                {
                    App_LocalizationProvider.SetContentID(textblock_SelectedPropertyName, name);
                    App_LocalizationProvider.SetContentID(textblock_SelectedPropertyDescription, desc);
                    string helpName = App_SettingsPage.GetHelpName(dP.GetIdentification(), DeviceTypeEnum.LX, IsSnow);
                    contentControl_help.Content = this.Resources[helpName];

                    // The sensor height row's button is taken as the fourth child, so this row is
                    // expected to have a displayed unit. Each time it is selected, its text box is
                    // refilled with the device value and the button hidden, which drops an unsent
                    // edit.
                    if (dP.GetIdentification() == "# sensor_height")
                    {
                        TextBox newSH = (TextBox)inner.Children[1];
                        Button button = (Button)inner.Children[3];
                        TextBlock sensorheight = (TextBlock)this.Resources["textblock_sensorHeight"];
                        TextBlock textblockReportedDistance = ((TextBlock)this.Resources["textblock_reportedDistance"]);
                        TextBlock textblockReportedLevel = ((TextBlock)this.Resources["textblock_reportedLevel"]);

                        double val;
                        dP.GetValue(out val);
                        string val_t = dP.GetValueString();
                        sensorheight.Text = "= " + mw.formatLevelStringForDataAndSettings(val) + " " + mw.LXunits[mw.SelectedDeviceIndex];
                        newSH.Text = mw.formatLevelStringForDataAndSettings(val);
                        newSH.FontWeight = FontWeights.Bold;
                        button.Visibility = Visibility.Hidden;

                        textblockReportedDistance.Text = "= " + DataPage.ReportedDistance + " " + mw.LXunits[mw.SelectedDeviceIndex];
                        textblockReportedLevel.Text = "= " + DataPage.ReportedLevel + " " + mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    else if(dP.GetIdentification() == "# nmea_protocol_flags")
                    {
                        // At frequencies other than 10 the NMEA description is replaced by the
                        // text keyed "t_lx_rs232_settings_desc2".
                        if(DataPage.Frequency != 10)
                        {
                            if (DataPage.Frequency == 10)
                            {
                                textblock_SelectedPropertyDescription.Text = App_LocalizationProvider.GetLocalizedString("t_lx_rs232_settings_desc");
                            }
                            else
                            {
                                textblock_SelectedPropertyDescription.Text = App_LocalizationProvider.GetLocalizedString("t_lx_rs232_settings_desc2");
                            }
                        }
                        
                    }


                    // Hides the placeholder text that is there while no property is selected.
                    textblock_NA.Visibility = Visibility.Collapsed;
                    stackpanel_description.Background = HighlightBrush;
                }
            }
        }
        private void button_interfaces_Clicked(object sender, RoutedEventArgs e)
        {
            // Each category button toggles its own panel through the shared settings page logic.
            App_SettingsPage.ToggleButton(stackpanel_interfaces, button_interfaces, DeviceTypeEnum.LX, this);
        }
        private void button_processing_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.ToggleButton(stackpanel_processing, button_processing, DeviceTypeEnum.LX, this);
        }
        private void button_measurement_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.ToggleButton(stackpanel_measurement, button_measurement, DeviceTypeEnum.LX, this);
        }
        private void button_staffGauge_Clicked(object sender, RoutedEventArgs e)
        {
            // If more than one property has the staff gauge identification, the last one in the
            // list is used; with none, no window opens.
            DeviceProperty stuffGauge = null;
            foreach (DeviceProperty p in Properties)
            {
                if(p.GetIdentification() == "# staff_gauge")
                {
                    stuffGauge = p;
                }
            }
            if(stuffGauge != null)
            {
                App_StaffGaugeWindow staffWindow = new App_StaffGaugeWindow(stuffGauge, this, DeviceTypeEnum.LX, IsSnow);
                staffWindow.Show();
            }
                 
        }
        private void button_update_Clicked(object sender, RoutedEventArgs e)
        {
            // Detaches the reset handler before the device update starts, so timer ticks no longer
            // compare or reset values; the timer itself keeps running.
            Timer.Elapsed -= OnTimedEvent;
            App_SettingsPage.UpdateDevice(DeviceTypeEnum.LX, SerialInterface);
        }

        private void button_exportParams_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.ExportParameters(DeviceTypeEnum.LX, this);
        }

        private void button_recalibrate_Clicked(object sender, RoutedEventArgs e)
        {
            
            // On a serial link, unread input is discarded first and then the command text is
            // written with CR LF. On Modbus, the value 1 is written to register 55 at this page's
            // Modbus ID.
            if (SerialInterface.Connection == ConnectionType.SerialConnection)
            {
                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write("#clear_calibration\r\n");
            }
            else
            {
                SerialInterface.ModbusWriteFunction(Convert.ToByte(ModbusID), 55, 1);
            }
            // Waits three seconds on the UI thread before reporting that recalibration has
            // finished, with the main window blurred while the message is shown.
            System.Threading.Thread.Sleep(3000);
            mw.Effect = new BlurEffect();
            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_recalibration_finished"), App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            mw.Activate();
        }

        private void button_reset_Clicked(object sender, RoutedEventArgs e)
        {
            // Device reset is left to the shared settings page logic for the LX type.
            App_SettingsPage.ResetDevice(DeviceTypeEnum.LX, SerialInterface);
        }
    }
}
