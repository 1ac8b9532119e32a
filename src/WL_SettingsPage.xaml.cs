/*
 * Builds and runs the settings view for one WL device. On first load it snapshots every
 * interfaces, processing and measurement setting, then turns each DeviceProperty into a row inside
 * one of three collapsible section panels: name, editor, optional unit and a hidden Set button.
 * Editing a row reveals its Set button; SetValue converts the editor value to the device form, and
 * SendNewParameter raises OnRequestProperties and starts a thread that records the sent value as
 * the new baseline. A one-second timer, active only while the serial interface reports a reconnect
 * status, compares current values with that baseline and queues ResetValue for each differing row.
 * Unit writes also update per-device arrays on the main window and redraw the data page graphs and
 * icons, with the data subscription paused around each write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using System.Timers;
using System.Diagnostics.Eventing;
using System.Threading;

namespace TalveVio
{
    public partial class WL_SettingsPage : Page
    {
        #region variables
        /// <summary>
        /// Main window cast once, when the field initializer runs; the cast throws if the main
        /// window is another type. Its per-device unit, direction and tab arrays are indexed with
        /// DeviceCnt - 1 while rows are built and with SelectedDeviceIndex after that.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
        private App_SerialInterface SerialInterface;
        private WL_DataPage DataPage;
        /// <summary>
        /// Device properties this page edits. Rows are matched back to entries here by localized
        /// name, and the same list is scanned for the data subscription and for the baseline
        /// snapshots.
        /// </summary>
        public List<DeviceProperty> Properties;
        /// <summary>
        /// Both keys are copied into every RequestPropertiesViewArgs raised by SendNewParameter, so
        /// the event handler can tell which device each write targets.
        /// </summary>
        private string SlotKey;
        private string DeviceKey;
        /// <summary>
        /// Firmware version text. The version row stores it with a leading space, and InitFunc then
        /// overwrites it with SerialInterface.FWVersion once all rows exist.
        /// </summary>
        public string FW;
        /// <summary>
        /// Row last highlighted by showHelp, which is the usual way this field is set; the mouse-up
        /// handler assigns the row's section panel instead. Event handlers compare it with their
        /// own row to decide whether the three CheckSettings calls can be skipped.
        /// </summary>
        private StackPanel ActiveStackPanel;
        /// <summary>
        /// Displayed text of the baud rate combo box, taken when its row is built; it is assigned
        /// only there.
        /// </summary>
        public string bdRate;
        /// <summary>
        /// Editor text captured just before a change: when a drop-down opens, a text box is pressed
        /// or a slider moves. ResetValue also writes the restored slider text here.
        /// </summary>
        public string PreviousSetting;
        /// <summary>
        /// Modbus address used for the post-write wait in SetNewInitPropValue and for
        /// ChangeModbusId; it is set when # can_id is written over a Modbus connection.
        /// </summary>
        public int ModbusID;
        /// <summary>
        /// References to the text boxes of specific input rows, assigned in InitPropertiesFunc by
        /// identification: # an420_min, # an420_max, # lvl_sensor_height, # lvl_deadzone_min and #
        /// lvl_deadzone_max.
        /// </summary>
        private TextBox Min420;
        private TextBox Max420;
        private TextBox SH;
        private TextBox AZmin;
        private TextBox AZmax;
        /// <summary>
        /// Graph pages taken from DataPage.stackpanel_graphs in InitFunc: velocity from child 1,
        /// level from child 2, discharge from child 0. SetValue records their past and current
        /// units, and the Change*Units methods make them recalculate.
        /// </summary>
        private Radar_PlotPage PlotVelocity;
        private Radar_PlotPage PlotLevel;
        private Radar_PlotPage PlotDischarge;
        /// <summary>
        /// Set by SetValue whenever a unit-type enum is written; nothing in this class clears it.
        /// </summary>
        public bool UnitChanged = false;
        /// <summary>
        /// Pending-redraw flags. When SetValue writes a velocity, level or discharge unit it sets
        /// one of these, skips its own resubscription and starts the matching Change*Units thread,
        /// which clears the flag and resubscribes.
        /// </summary>
        public bool WUnitsChanged = false;
        public bool lxUnitsChanged = false;
        public bool DischargeUnitChanged = false;
        /// <summary>
        /// showHelp paints every row of a section with the background brush and the selected row
        /// with the highlight brush.
        /// </summary>
        private SolidColorBrush BackgroundBrush = new SolidColorBrush();
        private SolidColorBrush HighlightBrush = new SolidColorBrush();
        /// <summary>
        /// WPF can raise Loaded more than once for the same page; this flag keeps the rows and the
        /// timer from being created a second time.
        /// </summary>
        private bool FirstLoad = true;
        /// <summary>
        /// Static, so a single reference is shared by every instance of this page; each instance's
        /// first load assigns a new timer to it.
        /// </summary>
        private static System.Timers.Timer Timer;
        /// <summary>
        /// Baseline of setting values keyed by identification. It starts as the load-time snapshot,
        /// is overwritten per key after each write, and is replaced wholesale after a timer reset.
        /// </summary>
        private Dictionary<string, string> InitPropValues = new Dictionary<string, string>();
        /// <summary>
        /// Latest snapshot taken by the timer. It is refreshed on every tick during a reconnect,
        /// even while a reset worker is running.
        /// </summary>
        private Dictionary<string, string> PropValues = new Dictionary<string, string>();
        /// <summary>
        /// Guard read by the timer. It is true while a reset worker runs or while
        /// SetNewInitPropValue waits after a write, so the timer neither starts a second worker nor
        /// reverts a value that was just sent.
        /// </summary>
        private bool ResettingProps = false;
        #endregion
        #region functions
        #region init
        /// <summary>
        /// Builds only the XAML tree. Properties, SerialInterface and DataPage stay null here, and
        /// OnLoad and InitFunc read the first two.
        /// </summary>
        public WL_SettingsPage()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Stores the collaborators and sets the two opaque row brushes. No rows exist until OnLoad
        /// runs.
        /// </summary>
        public WL_SettingsPage(App_SerialInterface serialInterface, WL_DataPage dataPage, List<DeviceProperty> properties, string slotKey, string deviceKey)
        {
            InitializeComponent();
            LocalizeButtons();

            SerialInterface = serialInterface;
            DataPage = dataPage;
            Properties = properties;
            SlotKey = slotKey;
            DeviceKey = deviceKey;

            BackgroundBrush.Color = Color.FromArgb(255, 0x13, 0x25, 0x43);
            HighlightBrush.Color = Color.FromArgb(255, 0x27, 0x3B, 0x5D);

        }

        /// <summary>
        /// Acts only on the first call. It takes the baseline snapshot, builds the rows on the UI
        /// thread, then starts a repeating one-second timer; System.Timers.Timer raises Elapsed,
        /// and so OnTimedEvent, on a thread-pool thread.
        /// </summary>
        private void OnLoad(Object sender, RoutedEventArgs e)
        {
            if (FirstLoad)
            {
                // Taken before the rows are built, so the timer has a baseline from its very first
                // tick.
                InitPropValues = GetPropValues(Properties);
                if (!this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                {
                    this.Dispatcher.Invoke(() =>
                    InitFunc()
                    );
                }
                else InitFunc();
                FirstLoad = false;

                // With AutoReset true, Elapsed repeats every 1000 ms. Nothing in this class stops
                // or disables the timer.
                Timer = new System.Timers.Timer(1000);
                Timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                Timer.AutoReset = true;
                Timer.Enabled = true;
            }
        }

        /// <summary>
        /// Maps identification to value string for interfaces, processing and measurement settings
        /// only; data and other kinds are left out. Dictionary.Add throws ArgumentException if two
        /// such properties share an identification. An empty list gives an empty map.
        /// </summary>
        private Dictionary<string, string> GetPropValues(List<DeviceProperty> properties)
        {
            Dictionary<string, string> propertyValues = new Dictionary<string, string>();
            foreach (DeviceProperty obj in properties)
            {
                if (obj.GetSettingOrDataType() == SettingOrDataType.InterfacesSetting || obj.GetSettingOrDataType() == SettingOrDataType.ProcessingSetting || obj.GetSettingOrDataType() == SettingOrDataType.MeasurementSetting)
                {
                    string value = obj.GetValueString();

                    propertyValues.Add(obj.GetIdentification(), value);
                }
            }
            return propertyValues;
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. During a reconnect it refreshes PropValues and
        /// asks CompareValues which keys differ from the baseline. If no reset is already running,
        /// it starts one BackgroundWorker that pauses the data subscription and queues a UI reset
        /// for each differing row.
        /// </summary>
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {
            // The comparison runs only for a status other than NONE; otherwise the tick does
            // nothing.
            if (SerialInterface.ReconnectingStatus != App_SerialInterface.ReConnStatEnum.NONE)
            {
                PropValues = GetPropValues(Properties);

                List<string> notEqual = new List<string>();

                // A false result is treated as "something differs", and notEqual is then walked as
                // the list of keys to reset; a true result leaves everything as it is.
                if (!App_SettingsPage.CompareValues(InitPropValues, PropValues, out notEqual))
                {
                    if (!ResettingProps)
                    {
                        // The flag is set before the worker is created. Ticks that arrive while
                        // the worker runs skip this block until bgw_GetRunWorkerCompleted clears
                        // it.
                        ResettingProps = true;

                        BackgroundWorker bgw1 = new BackgroundWorker();
                        bgw1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_GetRunWorkerCompleted);
                        // Runs on a worker thread. It detaches the data handler first, including
                        // that call's one-second sleep, then maps each differing key to a row name
                        // and queues UpdateProperty with BeginInvoke, so the worker does not wait
                        // for the UI updates.
                        bgw1.DoWork += new DoWorkEventHandler((a, d) =>
                        {
                            UnsubscribeOnNewData();
                            Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
                            UpdatePropertyDelegate d1 = new UpdatePropertyDelegate(UpdateProperty);

                            for (int i = 0; i < notEqual.Count; i++)
                            {
                                string name = "";
                                // Keys that GetElementName cannot resolve are skipped without a
                                // reset.
                                if (App_SettingsPage.GetElementName(notEqual[i], Properties, out name))
                                {
                                    Console.WriteLine("Reset " + name);
                                    dispatcher.BeginInvoke(d1, new Object[] { name });
                                }
                            }
                        });
                        // Kick off the asynchronous operation
                        bgw1.RunWorkerAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher. Treats every StackPanel child of the
        /// page's stackpanel_outer as a section and every child of a section as a row. It resets
        /// the editor at child 1 of each row whose first TextBlock text equals name. A section
        /// child that is not a StackPanel, or whose first child is not a TextBlock, makes the casts
        /// throw.
        /// </summary>
        private void UpdateProperty(string name)
        {
            foreach (FrameworkElement ch in stackpanel_outer.Children)
            {
                if (ch.GetType() == typeof(StackPanel))
                {
                    StackPanel askBox = (StackPanel)ch;
                    foreach (StackPanel sp in askBox.Children)
                    {
                        TextBlock tb = (TextBlock)sp.Children[0];
                        if (name == tb.Text)
                        {
                            UIElement element = sp.Children[1];
                            ResetValue(element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the thread started by SendNewParameter. It replaces the baseline entry for id
        /// with the value just sent, so later timer comparisons use it instead of the load-time
        /// value. Then it waits 5 s plus WaitForModbusWrite on Modbus, and 2 s in every case,
        /// before clearing ResettingProps; those sleeps block only this thread.
        /// </summary>
        public void SetNewInitPropValue(string id, string val)
        {
            List<string> keys = App_SettingsPage.GetKeysOrValues(InitPropValues, true); //get key list from dictionary
            List<string> values = App_SettingsPage.GetKeysOrValues(InitPropValues, false);
            // Only keys already in the baseline are updated; an id that is not there adds nothing.
            for (int i = 0; i < keys.Count; i++)
            {
                if (keys[i] == id)
                {
                    InitPropValues[id] = val;
                }
            }
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                Thread.Sleep(5000);
                App_SettingsPage.WaitForModbusWrite(SerialInterface, ModbusID);
            }
            Thread.Sleep(2000);
            ResettingProps = false;
        }

        /// <summary>
        /// Adopts PropValues as the new baseline, clears the guard and reattaches the data handler.
        /// Ticks keep refreshing PropValues while the worker runs, so the snapshot adopted is the
        /// latest one taken, which need not be the one that triggered the reset.
        /// </summary>
        private void bgw_GetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            InitPropValues = PropValues;
            ResettingProps = false;
            Console.WriteLine("PROP RESET");
            SubscribeOnNewData();
        }

        /// <summary>
        /// Assigns localization content IDs to the three section toggle buttons.
        /// </summary>
        private void LocalizeButtons()
        {
            App_LocalizationProvider.SetContentID(button_interfaces, "t_interfaces_btn");
            App_LocalizationProvider.SetContentID(button_processing, "t_processing_btn");
            App_LocalizationProvider.SetContentID(button_measurement, "t_measurement_btn");
        }

        /// <summary>
        /// Runs on the UI thread. Takes the three graph pages from DataPage when it has any graphs,
        /// then hands each interfaces, processing or measurement setting to InitProperties with its
        /// section panel. Rows keep Properties order within a section, and other property kinds get
        /// no row.
        /// </summary>
        private void InitFunc()
        {
            Frame dataIcon = new Frame();
            if (DataPage != null)
            {
                // Count > 0 is the only check. Once any graph exists, children 0, 1 and 2 must all
                // be Frames holding Radar_PlotPage content, or the index or the cast throws.
                if (DataPage.stackpanel_graphs.Children.Count > 0)
                {
                    dataIcon = (Frame)DataPage.stackpanel_graphs.Children[0];
                    PlotDischarge = (Radar_PlotPage)dataIcon.Content;
                    dataIcon = (Frame)DataPage.stackpanel_graphs.Children[1];
                    PlotVelocity = (Radar_PlotPage)dataIcon.Content;
                    dataIcon = (Frame)DataPage.stackpanel_graphs.Children[2];
                    PlotLevel = (Radar_PlotPage)dataIcon.Content;
                }
            }

            foreach (DeviceProperty obj in Properties)
            {
                if(obj.GetSettingOrDataType() == SettingOrDataType.InterfacesSetting)
                {
                    InitProperties(stackpanel_interfaces, obj);
                }
                else if(obj.GetSettingOrDataType() == SettingOrDataType.ProcessingSetting)
                {
                    InitProperties(stackpanel_processing, obj);
                }
                else if(obj.GetSettingOrDataType() == SettingOrDataType.MeasurementSetting)
                {
                    InitProperties(stackpanel_measurement, obj);
                }
            }
            // Runs after all rows are built, so this value replaces the space-prefixed text that
            // the version row stored.
            FW = SerialInterface.FWVersion;
        }

        /// <summary>
        /// Builds one row for dP in stackpanel. When called from another thread it marshals to this
        /// page's dispatcher with a blocking Invoke.
        /// </summary>
        public void InitProperties(StackPanel stackpanel, DeviceProperty dP)
        {
            if (!this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
            {
                this.Dispatcher.Invoke(() =>
                InitPropertiesFunc(stackpanel, dP)
                );
            }
            else InitPropertiesFunc(stackpanel, dP);
        }

        #region initProps
        /// <summary>
        /// Builds one row, a horizontal StackPanel: child 0 is the localized name TextBlock, child
        /// 1 the editor, then an optional unit element from SetUnitDisplayed, and the Set button
        /// last. Handlers find the editor at index 1 and the button at index 2, or at 3 when a row
        /// has four children, so this order must be kept. The parameter hides the page field of the
        /// same name; here it is the section panel. Property types outside the branches below add
        /// no row.
        /// </summary>
        private void InitPropertiesFunc(StackPanel stackpanel_outer, DeviceProperty dP)
        {
            // The section is collapsed on every call, so it stays hidden until something makes it
            // visible.
            stackpanel_outer.Visibility = Visibility.Collapsed;
            int counter = 0;
            int TextBlockWidth = 160;
            int ComboBoxWidth = 245;

            // Hidden rather than Collapsed, so the button keeps its layout space. Change handlers
            // make it visible, and a successful write or a reset hides it again. Its Click runs
            // SetValue.
            Button buttonSet = new Button();
            buttonSet.Visibility = Visibility.Hidden;
            buttonSet.Click += new RoutedEventHandler(SetValue);
            buttonSet.Style = (Style)this.Resources["setButton"];
            buttonSet.Height = 35;
            buttonSet.Width = 60;
            App_LocalizationProvider.SetContentID(buttonSet, "t_set");
            buttonSet.Margin = new Thickness(8, 0, 0, 0);
            buttonSet.FontSize = 20;

            StackPanel inner = new StackPanel();
            inner.Orientation = Orientation.Horizontal;
            inner.VerticalAlignment = VerticalAlignment.Center;
            inner.Height = 55;
            // A click anywhere on the row runs stackpanel_inner_MouseLeftButtonUp, which selects
            // the row for the help display.
            inner.MouseLeftButtonUp += new MouseButtonEventHandler(stackpanel_inner_MouseLeftButtonUp);
            inner.Margin = new Thickness(0, 0, 0, 5);

            string localized_value;
            string identification;

            // Read once here for every type; the enum branch reads it again.
            string value = dP.GetValueString();
            dP.TryGetValueDescription(value, out localized_value);

            // Version rows show SerialInterface.FWVersion in a read-only TextBlock instead of an
            // editor, and the row is added collapsed.
            if (dP.GetType() == PropertyType.UserConfigVersion)
            {
                TextBlock textblock_version = new TextBlock();
                textblock_version.Width = TextBlockWidth;
                textblock_version.Foreground = Brushes.White;
                textblock_version.VerticalAlignment = VerticalAlignment.Center;
                string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock_version, localizationKey);

                // Thickness is a struct, so the margin is copied, edited and assigned back;
                // editing tb_margin alone would not change the element.
                Thickness tb_margin = textblock_version.Margin;
                tb_margin.Top = 0;
                tb_margin.Left = 8;
                textblock_version.Margin = tb_margin;

                TextBlock textblock_valueVersion = new TextBlock();
                textblock_valueVersion.Width = TextBlockWidth;
                textblock_valueVersion.Foreground = Brushes.White;
                textblock_valueVersion.VerticalAlignment = VerticalAlignment.Center;
                textblock_valueVersion.Text = " " + SerialInterface.FWVersion;
                textblock_valueVersion.Height = 20;
                textblock_valueVersion.Width = ComboBoxWidth;
                tb_margin = textblock_valueVersion.Margin;
                tb_margin.Top = 0;
                tb_margin.Left = 10;
                textblock_valueVersion.Margin = tb_margin;
                SolidColorBrush tb_valueVersionBackgroundBrush = new SolidColorBrush();
                tb_valueVersionBackgroundBrush.Color = Color.FromArgb(255, 0x54, 0x61, 0x77);
                textblock_valueVersion.Background = tb_valueVersionBackgroundBrush;
                identification = dP.GetName();

                inner.Children.Add(textblock_version);
                inner.Children.Add(textblock_valueVersion);
                inner.Children.Add(buttonSet);

                inner.Height = 55;

                FW = textblock_valueVersion.Text;
                inner.Visibility = Visibility.Collapsed;
                stackpanel_outer.Children.Add(inner);
            }

            else if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                TextBlock textblock_combobox = new TextBlock();
                textblock_combobox.Width = TextBlockWidth;
                textblock_combobox.Foreground = Brushes.White;
                textblock_combobox.VerticalAlignment = VerticalAlignment.Center;
                string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock_combobox, localizationKey);
                Thickness tb_margin = textblock_combobox.Margin;
                tb_margin.Left = 8;
                textblock_combobox.Margin = tb_margin;

                value = dP.GetValueString();

                // If the first read is an empty string, the UI thread waits 500 ms and reads the
                // value again.
                int attempts = 10;
                if (value == "" && attempts > 0)
                {
                    System.Threading.Thread.Sleep(500);
                    value = dP.GetValueString();
                    attempts--;
                }

                // The description, not the raw value, is what gets matched against the list of
                // possible values below.
                dP.TryGetValueDescription(value, out localized_value);

                inner.Children.Add(textblock_combobox); //adding tb for property name
                string[] possibleValues;

                // Without a list of possible values the row gets no combo box and holds only the
                // name and the Set button.
                if (dP.TryGetAllPosibleValuesDescription(value, out possibleValues))
                {
                    int index_tmp = 0;
                    bool found_index = false;
                    ComboBox combobox_args = new ComboBox();
                    combobox_args.Style = (Style)this.Resources["MyComboBox"];
                    combobox_args.MinWidth = ComboBoxWidth;
                    combobox_args.MaxWidth = 500;
                    combobox_args.VerticalAlignment = VerticalAlignment.Center;

                    // index_tmp counts the entries before the one that matches the current
                    // description. If none matches, the first entry is selected. Null entries are
                    // not added and not counted.
                    foreach (string str in possibleValues)
                    {
                        // Worked case: the list {"A", null, "B"} with current description "B"
                        // gives items A and B and index 1; a description that is not in the list
                        // leaves found_index false.
                        if (str == localized_value)
                        {
                            found_index = true;
                        }
                        else if (!found_index && str != null)
                        {
                            index_tmp++;
                        }
                        if (str != null)
                        {
                            // Items carry localization IDs built from the English description.
                            // SetValue maps the shown text back with
                            // GetLocalizationKeyFromCurrentLanguage and GetOriginalString.
                            string localizedValue = App_LocalizationProvider.GetLocalizationKeyFromEnglish(str);

                            ComboBoxItem comboItem = new ComboBoxItem();
                            App_LocalizationProvider.SetContentID(comboItem, localizedValue);
                            combobox_args.Items.Add(comboItem);
                        }
                    }
                    if (!found_index)
                    {
                        index_tmp = 0;
                    }
                    tb_margin.Top = 0;
                    tb_margin.Left = 10;
                    tb_margin.Right = 10;
                    // SelectedIndex is set before the SelectionChanged handler is attached, so the
                    // initial selection neither runs combobox_values_SelectionChanged nor reveals
                    // the Set button.
                    combobox_args.SelectedIndex = index_tmp;
                    combobox_args.Margin = tb_margin;
                    combobox_args.VerticalAlignment = VerticalAlignment.Center;
                    combobox_args.SelectionChanged += new SelectionChangedEventHandler(combobox_values_SelectionChanged);
                    combobox_args.DropDownOpened += new EventHandler(combobox_values_DropDownOpened);

                    // SelectedItem is the item just chosen by index. unitElement is its text
                    // mapped back to the original string, which the unit getters below convert.
                    ComboBoxItem selection = (ComboBoxItem)combobox_args.SelectedItem;
                    string unitElement = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(selection.Content.ToString()));
                    // Unit rows seed the main window arrays at DeviceCnt - 1, the last device
                    // slot. With DeviceCnt 0 that index is -1 and the array access throws.
                    if(dP.GetIdentification() == "# units" || dP.GetIdentification() == "# lvl_units")
                    {
                        // # units and # lvl_units both set the data page unit text through
                        // GetWUnit; only the array they fill differs below.
                        DataPage.textblock_units.Text = App_DataPage.GetWUnit(unitElement);
                        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
                        if(dP.GetIdentification() == "# units")
                        {
                            mw.Wunits[mw.DeviceCnt - 1] = App_DataPage.GetWUnit(unitElement);
                        }
                        else
                        {
                            mw.LXunits[mw.DeviceCnt - 1] = App_DataPage.GetLXUnit(unitElement);
                        }
                    }
                    else if(dP.GetIdentification() == "# discharge_units")
                    {
                        mw.WLDischargeUnits[mw.DeviceCnt - 1] = App_DataPage.GetDischargeUnit(unitElement);
                    }
                    else if(dP.GetIdentification() == "# totalizer_units")
                    {
                        mw.WLTotalizerUnits[mw.DeviceCnt - 1] = App_DataPage.GetTotalizerUnit(unitElement);
                    }
                    else if (dP.GetIdentification() == "# area_units")
                    {
                        mw.WLAreaUnits[mw.DeviceCnt - 1] = App_DataPage.GetAreaUnit(unitElement);
                    }
                    else if (dP.GetIdentification() == "# 485_modbus_type")
                    {
                        // StopBitColor is a shared page resource. Its alpha goes to 0, fully
                        // transparent, for the three listed selections and to 0xFF, opaque,
                        // otherwise. Changing the brush's Color repaints every element that draws
                        // with it.
                        SolidColorBrush red = (SolidColorBrush)this.Resources["StopBitColor"];
                        string sel = selection.Content.ToString();
                        if (sel == App_LocalizationProvider.GetLocalizedString("t_ENUM_no1") || sel == App_LocalizationProvider.GetLocalizedString("t_ENUM_odd1") || sel == App_LocalizationProvider.GetLocalizedString("t_ENUM_even1"))
                        {
                            red.Color = Color.FromArgb(0x00, 0xEC, 0x1C, 0x24);
                        }
                        else
                        {
                            red.Color = Color.FromArgb(0xFF, 0xEC, 0x1C, 0x24);
                        }
                    }
                    else if (dP.GetIdentification() == "# direction")
                    {
                        // The arrow brushes and the DirectionFilters entry follow the selection:
                        // bothdir gives "No", indir gives "In", and any other text gives "Out".
                        SolidColorBrush green = (SolidColorBrush)this.Resources["inArrowColor"];
                        SolidColorBrush red = (SolidColorBrush)this.Resources["outArrowColor"];
                        string sel = selection.Content.ToString();
                        if (sel == App_LocalizationProvider.GetLocalizedString("t_ENUM_bothdir"))
                        {
                            green.Color = Color.FromArgb(0xFF, 0x27, 0x96, 0x3D);
                            red.Color = Color.FromArgb(0xFF, 0x27, 0x96, 0x3D);
                            mw.DirectionFilters[mw.DeviceCnt - 1] = "No";
                        }
                        else if (sel == App_LocalizationProvider.GetLocalizedString("t_ENUM_indir"))
                        {
                            green.Color = Color.FromArgb(0xFF, 0x27, 0x96, 0x3D);
                            red.Color = Color.FromArgb(0xFF, 0xBE, 0x1B, 0x2D);
                            mw.DirectionFilters[mw.DeviceCnt - 1] = "In";
                        }
                        else
                        {
                            green.Color = Color.FromArgb(0xFF, 0xBE, 0x1B, 0x2D);
                            red.Color = Color.FromArgb(0xFF, 0x27, 0x96, 0x3D);
                            mw.DirectionFilters[mw.DeviceCnt - 1] = "Out";
                        }
                    }
                    else if(dP.GetIdentification() == "# baud_rate")
                    {
                        bdRate = selection.Content.ToString();
                    }

                    inner.Children.Add(combobox_args); //adding combobox for possible property values
                }

                // Added even when no combo box was made, which puts the button at index 1 in such
                // rows.
                inner.Children.Add(buttonSet);
                stackpanel_outer.Children.Add(inner);
                counter++;
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber)
            {
                TextBlock textblock_number = new TextBlock();
                textblock_number.Width = TextBlockWidth;
                string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock_number, localizationKey);
                textblock_number.Foreground = Brushes.White;
                textblock_number.VerticalAlignment = VerticalAlignment.Center;
                Thickness tb_margin = textblock_number.Margin;
                tb_margin.Left = 8;
                textblock_number.Margin = tb_margin;
                inner.Children.Add(textblock_number); //adding tb for property name

                // Int32 properties fill the *_int locals and Double ones the double locals. getVal
                // needs both TryGetMinMaxMergedValues and GetValue to succeed, and stays false for
                // any other value type.
                double currVal = 0;
                double minVal = 0;
                double maxVal = 0;
                int currVal_int = 0;
                int minVal_int = 0;
                int maxVal_int = 0;
                bool getVal = false;
                Type tipe = dP.GetValueType();

                if (tipe.Name == "Int32")
                {
                    getVal = dP.TryGetMinMaxMergedValues(out minVal_int, out maxVal_int) && dP.GetValue(out currVal_int);
                    // IR_constant values on Modbus arrive as integers and are shown in thousandths
                    // on a tenth-step slider: a stored 4700 becomes 4.7 here and slider position
                    // 47 below.
                    if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetIdentification().Contains("IR_constant"))
                    {
                        //Modbus value in kOhm
                        minVal = (float)minVal_int / 1000;
                        maxVal = (float)maxVal_int / 1000;
                        currVal = (float)currVal_int / 1000;
                    }
                }
                else if (tipe.Name == "Double")
                {
                    getVal = dP.TryGetMinMaxMergedValues(out minVal, out maxVal) && dP.GetValue(out currVal);
                }

                TextBlock tb_min = new TextBlock();
                TextBlock tb_val = new TextBlock();
                TextBlock tb_max = new TextBlock();
                // The slider sits above a panel of three labels (min, current, max). Handlers
                // reach them as panel.Children[0] for the slider and
                // ((StackPanel)panel.Children[1]).Children[1] for the current-value label.
                ScrollBar scroll = new ScrollBar();
                scroll.Width = ComboBoxWidth;
                scroll.ValueChanged += new RoutedPropertyChangedEventHandler<double>(scroll_ScrollValueChanged);

                StackPanel stackpanel_outerScroll = new StackPanel();
                StackPanel innerPanel = new StackPanel();
                innerPanel.Width = ComboBoxWidth;
                innerPanel.Orientation = Orientation.Horizontal;
                stackpanel_outerScroll.Orientation = Orientation.Vertical;
                stackpanel_outerScroll.VerticalAlignment = VerticalAlignment.Center;
                stackpanel_outerScroll.HorizontalAlignment = HorizontalAlignment.Center;

                stackpanel_outerScroll.Children.Add(scroll);
                stackpanel_outerScroll.Children.Add(innerPanel);

                // When min, max or the current value cannot be read, the slider keeps its defaults
                // and the label panel stays empty.
                if (getVal)
                {
                    if (tipe.Name == "Int32" && !dP.GetIdentification().Contains("IR_constant"))
                    {
                        // Integer properties use their raw values as slider positions.
                        scroll.Minimum = minVal_int;
                        scroll.Maximum = maxVal_int;
                        scroll.Value = currVal_int;

                        // # thld_snr is stored scaled by 256. Integer division shows min 0, max
                        // 25600 and value 2600 as 0, 100 and 10, dropping the remainder. SetValue
                        // multiplies by 256 again when writing.
                        if (dP.GetIdentification() == "# thld_snr")
                        {
                            scroll.Minimum = minVal_int / 256;
                            scroll.Maximum = maxVal_int / 256;
                            scroll.Value = currVal_int / 256;
                            tb_min.Text = (minVal_int / 256).ToString();
                            tb_max.Text = (maxVal_int / 256).ToString();
                            tb_val.Text = (currVal_int / 256).ToString();
                        }
                        else if (dP.GetIdentification().Contains("filter_len"))
                        {
                            // The slider and the min/max labels stay in raw units. Only the
                            // current label adds a reading in tenths, so a value of 25 shows as
                            // "25 (2.5 sec.)".
                            double tmpSeconds = minVal_int;
                            double tmpVal = currVal_int;
                            double tmpMax = maxVal_int;

                            tmpSeconds = tmpSeconds / 10;
                            tmpVal = tmpVal / 10;
                            tmpMax = tmpMax / 10;

                            tb_min.Text = minVal_int.ToString();
                            tb_max.Text = maxVal_int.ToString();
                            tb_val.Text = currVal_int.ToString() + " (" + tmpVal.ToString("0.0") + " sec.)";
                        }
                        else
                        {
                            tb_min.Text = minVal_int.ToString();
                            tb_max.Text = maxVal_int.ToString();
                            tb_val.Text = currVal_int.ToString();
                        }
                        
                    }
                    else if (tipe.Name == "Double" || SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetIdentification().Contains("IR_constant"))
                    {
                        // Double values move the slider in tenths: min 0.5, max 20 and value 3.2
                        // give a range of 5..200 with position 32, and labels 0.5, 20.0 and 3.2.
                        // Modbus IR_constant rows use the same scale on the values divided above.
                        scroll.Minimum = minVal * 10;
                        tb_min.Text = ((minVal * 10) / 10).ToString("0.0");
                        scroll.Maximum = maxVal * 10;
                        tb_max.Text = ((maxVal * 10) / 10).ToString("0.0");
                        scroll.Value = currVal * 10;
                        tb_val.Text = ((currVal * 10) / 10).ToString("0.0");
                    }


                    scroll.Orientation = Orientation.Horizontal;
                    tb_min.Foreground = Brushes.White;
                    tb_min.HorizontalAlignment = HorizontalAlignment.Left;
                    tb_min.TextAlignment = TextAlignment.Left;
                    // 245 / 3 is integer division, so each of the three labels is 81 wide.
                    tb_min.Width = ComboBoxWidth / 3;
                    innerPanel.Children.Add(tb_min);
                    tb_val.Foreground = Brushes.White;
                    tb_val.HorizontalAlignment = HorizontalAlignment.Center;
                    tb_val.TextAlignment = TextAlignment.Center;
                    tb_val.Width = ComboBoxWidth / 3;
                    innerPanel.Children.Add(tb_val);
                    tb_max.Foreground = Brushes.White;
                    tb_max.HorizontalAlignment = HorizontalAlignment.Right;
                    tb_max.TextAlignment = TextAlignment.Right;
                    tb_max.Width = ComboBoxWidth / 3;
                    innerPanel.Children.Add(tb_max);

                    tb_margin.Top = 10;
                    tb_margin.Left = 10;
                    tb_margin.Right = 10;
                    scroll.Margin = tb_margin;
                    innerPanel.Margin = tb_margin;

                }
                inner.Children.Add(stackpanel_outerScroll);
                // With a unit shown, the slider area narrows to make room for the unit element
                // that SetUnitDisplayed adds. The row then has four children, and handlers look
                // for the button at index 3.
                if(dP.GetUnitDisplayed() != UnitDisplayed.NotDisplayed)
                {
                    scroll.Width = 195;
                    stackpanel_outerScroll.Width = 215;
                    App_SettingsPage.SetUnitDisplayed(dP, inner);
                }
                inner.Children.Add(buttonSet);
                stackpanel_outer.Children.Add(inner);
                counter++;
            }
            else if (dP.GetType() == PropertyType.UserInputNumber || dP.GetType() == PropertyType.UserInputString)
            {
                // # staff_gauge gets no row here; it is edited through button_staffGauge_Clicked.
                if (dP.GetIdentification() != "# staff_gauge")
                {
                    TextBlock textblock_textbox = new TextBlock();
                    textblock_textbox.Width = TextBlockWidth;
                    textblock_textbox.Foreground = Brushes.White;
                    string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                    App_LocalizationProvider.SetContentID(textblock_textbox, localizationKey);
                    textblock_textbox.VerticalAlignment = VerticalAlignment.Center;
                    Thickness tb_margin = textblock_textbox.Margin;
                    tb_margin.Left = 8;
                    textblock_textbox.Margin = tb_margin;
                    inner.Children.Add(textblock_textbox); //adding tb for property name

                    double currVal = 0;
                    int currVal_int = 0;
                    bool getVal = false;
                    string currVal_str = "";
                    Type tipe = dP.GetValueType();

                    if(tipe.Name == "Int32")
                    {
                        getVal = dP.GetValue(out currVal_int);
                    }
                    else if(tipe.Name == "Double")
                    {
                        getVal = dP.GetValue(out currVal);
                    }
                    else if(tipe.Name == "String")
                    {
                        getVal = dP.GetValue(out currVal_str);
                    }

                    // If the value cannot be read, no text box is made and the button directly
                    // follows the name, at index 1.
                    if (getVal)
                    {
                        TextBox textbox_args = new TextBox();
                        textbox_args.Style = (Style)this.Resources["CustomTextBox"];
                        // TextChanged is attached before Text is set, so the assignment below runs
                        // the handler. The text box has no parent yet, so the handler only sets
                        // Normal weight, and the Bold assignment that follows restores the
                        // matches-device look.
                        textbox_args.TextChanged += new TextChangedEventHandler(TextChanged);
                        
                        if(tipe.Name == "Int32")
                        {
                            textbox_args.Text = currVal_int.ToString();
                        }
                        else if(tipe.Name == "Double")
                        {
                            double ratio = 1;
                            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                            {
                                // On Modbus these two velocities are held in mm/s. The ratio
                                // converts them into the velocity unit recorded for this device.
                                if (dP.GetIdentification() == "# min_velocity" || dP.GetIdentification() == "# max_velocity")
                                {
                                    ratio = mw.GetUnitRatio("mm/s", mw.Wunits[mw.DeviceCnt - 1], App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                                }
                            }
                            currVal = ratio * currVal;
                            // Rows without a unit element use the shared level formatting; rows
                            // with one show the plain number.
                            if(dP.GetUnitDisplayed() == UnitDisplayed.NotDisplayed)
                            {
                                textbox_args.Text = mw.formatLevelStringForDataAndSettings(currVal);
                            }
                            else
                            {
                                textbox_args.Text = currVal.ToString();
                            }
                        }
                        else if(tipe.Name == "String")
                        {
                            textbox_args.Text = currVal_str;
                        }
                        textbox_args.FontWeight = FontWeights.Bold;
                        textbox_args.PreviewMouseDown += new MouseButtonEventHandler(textboxValues_MouseDown);

                        inner.Children.Add(textbox_args); //adding textbox for property value
                        // The sensor height row also writes "= value unit" into the
                        // textblock_sensorHeight help resource.
                        if (dP.GetIdentification().Contains("# lvl_sensor_height"))
                        {
                            TextBlock textblock_sensorHeight = (TextBlock)this.Resources["textblock_sensorHeight"];
                            textblock_sensorHeight.Text = "= " + textbox_args.Text + " " + mw.LXunits[mw.DeviceCnt - 1];
                            SH = textbox_args;
                        }
                        else if(dP.GetIdentification() == "# an420_min")
                        {
                            Min420 = textbox_args;
                        }
                        else if(dP.GetIdentification() == "# an420_max")
                        {
                            Max420 = textbox_args;
                        }
                        else if(dP.GetIdentification() == "# lvl_deadzone_min")
                        {
                            AZmin = textbox_args;
                        }
                        else if(dP.GetIdentification() == "# lvl_deadzone_max")
                        {
                            AZmax = textbox_args;
                        }
                        if(dP.GetUnitDisplayed() != UnitDisplayed.NotDisplayed)
                        {
                            textbox_args.Width = 195;
                            App_SettingsPage.SetUnitDisplayed(dP, inner);
                        }
                    }
                    inner.Children.Add(buttonSet);

                    identification = dP.GetName();

                    stackpanel_outer.Children.Add(inner);
                }
                //Because it could exist in measurement or interface settings
                App_SettingsPage.Set420Units(stackpanel_interfaces);
            }
        }


        #endregion

        #endregion

        #region functions_events

        /// <summary>
        /// Selects a row. It stores the row's section panel in ActiveStackPanel, then calls
        /// CheckSettings on the measurement, processing and interfaces sections in that order,
        /// stopping at the first false. Help for the row is shown only when all three calls return
        /// true.
        /// </summary>
        private void stackpanel_inner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StackPanel inner = (StackPanel)sender;
            StackPanel outer = (StackPanel)inner.Parent;
            ActiveStackPanel = outer;
            if (App_SettingsPage.CheckSettings(stackpanel_measurement, App_SettingsPage.DeviceTypeEnum.WL, this))
                if (App_SettingsPage.CheckSettings(stackpanel_processing, App_SettingsPage.DeviceTypeEnum.WL, this))
                    if (App_SettingsPage.CheckSettings(stackpanel_interfaces, App_SettingsPage.DeviceTypeEnum.WL, this))
                    {
                        showHelp(inner);
                    }
        }

        /// <summary>
        /// Runs when the selection changes, by the user or through SelectedItem/SelectedIndex
        /// assignments elsewhere in this class. It highlights the row, reveals its Set button at
        /// index 2 and, for a few properties, applies effects before any write: stop-bit color,
        /// direction arrows and filter, and totalizer visibility.
        /// </summary>
        private void combobox_values_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;


            ComboBoxItem selection = (ComboBoxItem)comboBox.SelectedItem;
            // SelectedItem is null when the selection is cleared, and the parent is null for a
            // combo box not yet placed in a row; both cases do nothing.
            if (selection != null)
            {
                string item = selection.Content.ToString();

                StackPanel inner = (StackPanel)comboBox.Parent;
                if (inner != null)
                {
                    StackPanel outer = (StackPanel)inner.Parent;
                    int i = outer.Children.IndexOf(inner);
                    showHelp(inner);
                    Button buttonSet = (Button)inner.Children[2];
                    buttonSet.Visibility = Visibility.Visible;

                    // The branches key off the property name in the help area, which showHelp has
                    // just set for this row.
                    if(textblock_SelectedPropertyName.Text == App_LocalizationProvider.GetLocalizedString("t_wl_modbus_settings_name"))
                    {
                        if (item != null)
                        {
                            SolidColorBrush red = (SolidColorBrush)this.Resources["StopBitColor"];
                            if (item == App_LocalizationProvider.GetLocalizedString("t_ENUM_no1") || item == App_LocalizationProvider.GetLocalizedString("t_ENUM_odd1") || item == App_LocalizationProvider.GetLocalizedString("t_ENUM_even1"))
                            {
                                red.Color = Color.FromArgb(0x00, 0xEC, 0x1C, 0x24);

                            }
                            else
                            {
                                red.Color = Color.FromArgb(0xFF, 0xEC, 0x1C, 0x24);

                            }
                        }
                    }
                    else if (textblock_SelectedPropertyName.Text == App_LocalizationProvider.GetLocalizedString("t_wl_direction_filter_name"))
                    {
                        SolidColorBrush green = (SolidColorBrush)this.Resources["inArrowColor"];
                        SolidColorBrush red = (SolidColorBrush)this.Resources["outArrowColor"];
                        // A SelectedDeviceIndex of -1 falls back to the last device slot, the same
                        // one used while rows were built.
                        int deviceIndex = (mw.SelectedDeviceIndex == -1) ? (mw.DeviceCnt - 1) : mw.SelectedDeviceIndex;
                        if (item == App_LocalizationProvider.GetLocalizedString("t_ENUM_bothdir"))
                        {
                            green.Color = Color.FromArgb(0xFF, 0x27, 0x96, 0x3D);
                            red.Color = Color.FromArgb(0xFF, 0x27, 0x96, 0x3D);
                            mw.DirectionFilters[deviceIndex] = "No";
                        }
                        else if (item == App_LocalizationProvider.GetLocalizedString("t_ENUM_indir"))
                        {
                            green.Color = Color.FromArgb(0xFF, 0x27, 0x96, 0x3D);
                            red.Color = Color.FromArgb(0xFF, 0xBE, 0x1B, 0x2D);
                            mw.DirectionFilters[deviceIndex] = "In";
                        }
                        else
                        {
                            green.Color = Color.FromArgb(0xFF, 0xBE, 0x1B, 0x2D);
                            red.Color = Color.FromArgb(0xFF, 0x27, 0x96, 0x3D);
                            mw.DirectionFilters[deviceIndex] = "Out";
                        }
                    }
                    else if (textblock_SelectedPropertyName.Text == App_LocalizationProvider.GetLocalizedString("t_wl_totalizer_calc_name"))
                    {
                        // Every Frame in the icon panel must hold an App_DataIconPage. Each gets
                        // its totalizer panel shown, and only the frame titled total volume is
                        // shown or collapsed by the on/off choice.
                        foreach(FrameworkElement child in DataPage.wrappanel_icon.Children)
                        {
                            if(child.GetType() == typeof(Frame))
                            {
                                Frame tmp = (Frame)child;
                                App_DataIconPage t = (App_DataIconPage)tmp.Content;

                                t.stackpanel_totalizer.Visibility = Visibility.Visible;

                                if(t.textblock_totalizerName.Text == App_LocalizationProvider.GetLocalizedString("t_wl_total_volume_name"))
                                {
                                    if (item == App_LocalizationProvider.GetLocalizedString("t_ENUM_on"))
                                    {
                                        tmp.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        tmp.Visibility = Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                        // Each property whose identification contains # total_volume becomes
                        // visible or hidden data. For each such property, the last icon-panel
                        // child, which must be a Button, has Click raised twice.
                        foreach(DeviceProperty prop in Properties)
                        {
                            if (prop.GetIdentification().Contains("# total_volume"))
                            {
                                if (item == App_LocalizationProvider.GetLocalizedString("t_ENUM_on"))
                                {
                                    prop.SetSettingOrDataType(SettingOrDataType.DataVisible);
                                }
                                else
                                {
                                    prop.SetSettingOrDataType(SettingOrDataType.DataNotShown);

                                }
                                Button btn = (Button)DataPage.wrappanel_icon.Children[DataPage.wrappanel_icon.Children.Count - 1];
                                btn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                                btn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                            }
                        }                  
                    }
                }
            }
        }

        /// <summary>
        /// Detaches DataPage.DeviceProperty_OnNewData from every property whose type equals the
        /// enum's default value. Removing a newly created delegate works because delegates compare
        /// equal by target and method. The one-second sleep blocks the caller, which for SetValue
        /// is the UI thread.
        /// </summary>
        private void UnsubscribeOnNewData()
        {
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetType() == default(PropertyType))
                {
                    dP.NewPropertyData -= new DeviceProperty.NewDeviceDataHandler(DataPage.DeviceProperty_OnNewData);
                }
            }
            Thread.Sleep(1000);
        }
        /// <summary>
        /// Sleeps a second, then attaches the handler to the same properties. Each call adds one
        /// more subscription, so calls must stay paired with UnsubscribeOnNewData or each data
        /// event is handled more than once.
        /// </summary>
        private void SubscribeOnNewData()
        {
            Thread.Sleep(1000);
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetType() == default(PropertyType))
                {
                    dP.NewPropertyData += new DeviceProperty.NewDeviceDataHandler(DataPage.DeviceProperty_OnNewData);
                }
            }
        }

        


        /// <summary>
        /// Click handler shared by every Set button. It pauses the data subscription, finds the
        /// property whose localized name equals the row's name text, converts the editor value for
        /// its type and sends it with SendNewParameter. Then it applies side effects: unit
        /// bookkeeping, baud rate or Modbus ID changes, and row visibility. Finally it hides the
        /// button if something was sent, and either resubscribes at once or leaves that to the unit
        /// threads it starts.
        /// </summary>
        private void SetValue(object sender, RoutedEventArgs e)
        {
            UnsubscribeOnNewData();

            bool sentCommand = false;
            Button buttonSet = (Button)sender;
            StackPanel inner = (StackPanel)buttonSet.Parent;
            StackPanel outer = (StackPanel)inner.Parent;

            TextBlock tb = (TextBlock)inner.Children[0];

            // Together with the sleep in UnsubscribeOnNewData, the UI thread waits about two
            // seconds before anything is sent.
            Task.Delay(1000).Wait();

            foreach (DeviceProperty obj in Properties)
            {
                // Every property is tested, so two properties sharing a localized name would both
                // be written from this one row.
                string localizedName = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(obj.GetName()));
                if (localizedName == tb.Text)
                {
                    PropertyType type = obj.GetType();
                    if (type == PropertyType.UserConfigEnum)
                    {
                        ComboBox combobox = (ComboBox)inner.Children[1];
                        string combobox_val = ((ComboBoxItem)combobox.SelectedItem).Content.ToString();
                        // The displayed text is mapped back to the original string, so that
                        // SendNewParameter can look up the device identifier for it.
                        string val = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(combobox_val));
                        sentCommand = SendNewParameter(val, obj, combobox);


                        // Unit rows keep the plots' past and current units and the main window
                        // arrays at SelectedDeviceIndex in step. The velocity, level and discharge
                        // cases also set the flags that start a redraw thread at the end.
                        if (localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_velocity_unit_name") || localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_level_unit_name"))
                        {
                            UnitChanged = true;
                            if (localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_velocity_unit_name"))
                            {
                                PlotVelocity.pastUnits = PlotVelocity.currentUnits;
                                PlotVelocity.currentUnits = App_DataPage.GetWUnit(val);
                                // Writes go to SelectedDeviceIndex, while row building used
                                // DeviceCnt - 1; the two match only when the last device is the
                                // selected one.
                                mw.Wunits[mw.SelectedDeviceIndex] = PlotVelocity.currentUnits;
                                WUnitsChanged = true;
                            }
                            else
                            {
                                PlotLevel.pastUnits = PlotLevel.currentUnits;
                                mw.LXunits[mw.SelectedDeviceIndex] = App_DataPage.GetLXUnit(val);
                                PlotLevel.currentUnits = mw.LXunits[mw.SelectedDeviceIndex];

                                lxUnitsChanged = true;
                            }
                        }
                        else if (localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_discharge_unit_name"))
                        {
                            UnitChanged = true;
                            PlotDischarge.pastUnits = PlotDischarge.currentUnits;
                            mw.WLDischargeUnits[mw.SelectedDeviceIndex] = App_DataPage.GetDischargeUnit(val);
                            PlotDischarge.currentUnits = mw.WLDischargeUnits[mw.SelectedDeviceIndex];
                            DischargeUnitChanged = true;
                        }
                        else if (localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_totalizer_unit_name"))
                        {
                            UnitChanged = true;
                            mw.WLTotalizerUnits[mw.SelectedDeviceIndex] = App_DataPage.GetTotalizerUnit(val);
                        }
                        else if (localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_area_unit_name"))
                        {
                            UnitChanged = true;
                            mw.WLAreaUnits[mw.SelectedDeviceIndex] = App_DataPage.GetAreaUnit(val);
                        }

                        else if (localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_direction_filter_name"))
                        {
                            if (combobox_val == App_LocalizationProvider.GetLocalizedString("t_ENUM_bothdir"))
                            {
                                mw.DirectionFilters[mw.SelectedDeviceIndex] = "No";
                            }
                            else if (combobox_val == App_LocalizationProvider.GetLocalizedString("t_ENUM_indir"))
                            {
                                mw.DirectionFilters[mw.SelectedDeviceIndex] = "In";
                            }
                            else
                            {
                                mw.DirectionFilters[mw.SelectedDeviceIndex] = "Out";
                            }
                        }
                        else if (textblock_SelectedPropertyName.Text.Contains(App_LocalizationProvider.GetLocalizedString("t_wl_420_output_name")))
                        {
                            // This branch is reached when the help-area name contains the
                            // localized t_wl_420_output_name text, checked with Contains rather
                            // than equality with the row name.
                            App_SettingsPage.Set420Units(stackpanel_interfaces);
                        }
                        else if (localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_dfp_name"))
                        {
                            // If no measurement row carries the main output name, these
                            // placeholder objects take the changes and nothing on screen moves.
                            // Every measurement child must be a StackPanel row with a TextBlock
                            // first.
                            StackPanel stackpanel_outputMain = new StackPanel();
                            ComboBox outputMain_comboBox = new ComboBox();
                            Button selectButton = new Button();
                            foreach (StackPanel sp in this.stackpanel_measurement.Children)
                            {
                                TextBlock textblock = (TextBlock)sp.Children[0];
                                if (textblock.Text == App_LocalizationProvider.GetLocalizedString("t_wl_main_output_val_name"))
                                {
                                    stackpanel_outputMain = sp;
                                    outputMain_comboBox = (ComboBox)sp.Children[1];
                                    selectButton = (Button)sp.Children[2];
                                }
                            }

                            // Enabling shows the tab's dfp button and the main output row, with
                            // its combo box set from # dfp_use_as_main: "0" gives index 0 and
                            // anything else index 1. Disabling hides both.
                            if(combobox_val == App_LocalizationProvider.GetLocalizedString("t_ENUM_enabled"))
                            {
                                ((WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex]).button_dfp.Visibility = Visibility.Visible;
                                foreach(DeviceProperty prop in Properties)
                                {
                                    if(prop.GetIdentification() == "# dfp_use_as_main")
                                    {
                                        string propValue = prop.GetValueString();
                                        if (propValue == "")
                                        {
                                            propValue = prop.GetValueString();
                                        }
                                        if (propValue == "0")
                                        {
                                            outputMain_comboBox.SelectedIndex = 0;
                                        }
                                        else
                                        {
                                            outputMain_comboBox.SelectedIndex = 1;
                                        }
                                    }
                                }

                                // Setting SelectedIndex can raise SelectionChanged, whose handler
                                // reveals that row's Set button, so the button is hidden again
                                // here.
                                selectButton.Visibility = Visibility.Hidden;
                                stackpanel_outputMain.Visibility = Visibility.Visible;

                            }
                            else
                            {
                                
                                ((WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex]).button_dfp.Visibility = Visibility.Collapsed;
                                
                                stackpanel_outputMain.Visibility = Visibility.Collapsed;

                            }
                        }
                        else if(localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_baud_rate_name"))
                        {
                            // Convert.ToInt32 throws FormatException if the selected text is not a
                            // whole number. The serial interface then changes the baud rate on the
                            // same port with the current parity and stop bits, passing a fixed
                            // device label.
                            int newBaud = Convert.ToInt32(combobox_val);
                            bool modbus = false;
                            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                            {
                                modbus = true;
                            }
                            Console.WriteLine("** START RECONNECT BAUDRATE");
                            SerialInterface.ChangeBaudrate(newBaud, SerialInterface.COMPort, modbus, SerialInterface.SerialPort.Parity, SerialInterface.SerialPort.StopBits, "RSS-2-300 WL");
                        }
                        else if(localizedName == App_LocalizationProvider.GetLocalizedString("t_wl_rs485_protocol_name"))
                        {
                            // The glzima row is shown only when the glzima protocol is chosen.
                            // Each interfaces child must be a StackPanel row with a TextBlock
                            // first.
                            foreach(StackPanel sp in this.stackpanel_interfaces.Children)
                            {
                                TextBlock textblock = (TextBlock)sp.Children[0];
                                if (textblock.Text == App_LocalizationProvider.GetLocalizedString("t_wl_glzima_name"))
                                {
                                    if (combobox_val == App_LocalizationProvider.GetLocalizedString("t_ENUM_glzima"))
                                    {
                                        sp.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        sp.Visibility = Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                    }

                    else if (type == PropertyType.UserConfigNumber)
                    {
                        // In slider rows, child 1 is the panel holding the slider; that panel is
                        // also what gets passed on as element.
                        StackPanel sp = (StackPanel)inner.Children[1];
                        ScrollBar scroll = (ScrollBar)sp.Children[0];


                        string val = scroll.Value.ToString();
                        if(obj.GetValueType() == typeof(int) && !obj.GetIdentification().Contains("IR_constant"))
                        {
                            double tmpVal = 0;
                            App_RegexFloatMatch.IsFloat(val, out tmpVal);
                            

                            // The slider position is rounded to an integer. Convert.ToInt32 rounds
                            // halves to even, so 12.5 becomes 12 and 13.5 becomes 14.
                            int tmp = Convert.ToInt32(tmpVal);
                            // Undoes the display scaling: slider position 10 is sent as 2560.
                            if (obj.GetIdentification() == "# thld_snr")
                            {
                                tmp = tmp * 256;
                            }
                            sentCommand = SendNewParameter(tmp.ToString(), obj, sp);
                        }
                        else if(obj.GetValueType() == typeof(double) || SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && obj.GetIdentification().Contains("IR_constant"))
                        {
                            double tmpVal = 0;
                            App_RegexFloatMatch.IsFloat(val, out tmpVal);

                            // Undoes the tenths scale: position 32 becomes 3.2 and is sent as
                            // "3.2". For a Modbus IR_constant, position 47 becomes 4.7, then 4700,
                            // sent as "4700.0".
                            tmpVal = tmpVal / 10;
                            tmpVal = Math.Round(tmpVal, 1);

                            if(SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && obj.GetIdentification().Contains("IR_constant"))
                            {
                                //Modbus value in kOhm
                                tmpVal *= 1000;
                            }

                            sentCommand = SendNewParameter(tmpVal.ToString("0.0"), obj, sp);
                        }
                        // After the ID write, waits a second, stores the slider value as ModbusID
                        // and has the serial interface reconnect with the new ID. The value comes
                        // from the unscaled slider text, so "17" gives 17.
                        if(obj.GetIdentification() == "# can_id" && SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                        {
                            System.Threading.Thread.Sleep(1000);
                            ModbusID = Convert.ToInt32(Convert.ToDouble(val));

                            Console.WriteLine("** START RECONNECT ID");
                            SerialInterface.ChangeModbusId(SerialInterface.COMPort, ModbusID, "RSS-2-300 WL");
                         }
                    }
                    else if (type == PropertyType.UserInputNumber || type == PropertyType.UserInputString)
                    {

                        TextBox textbox = (TextBox)inner.Children[1];
                        string val = textbox.Text;
                        if (obj.GetValueType() == typeof(double))
                        {
                            // An empty double field is not sent. A message is shown while the main
                            // window is blurred, then the text box is refilled from the device
                            // value in the same format the row was built with.
                            if (val == "")
                            {
                                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                                this.Dispatcher.Invoke(() =>
                                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_input_value"), App_MessageBoxWindow.MessageBoxButton.OK));
                                mw.Effect = null;
                                mw.Activate();
                                if (obj.GetUnitDisplayed() == UnitDisplayed.NotDisplayed)
                                {
                                    double tempVal = 0;
                                    obj.GetValue(out tempVal);
                                    textbox.Text = mw.formatLevelStringForDataAndSettings(tempVal);
                                }
                                else
                                {
                                    textbox.Text = obj.GetValueString();
                                }
                            }                            
                            else
                            {
                                if(SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                                {
                                    // The reverse of the row-building conversion: the typed value,
                                    // in the device's velocity unit, is converted to mm/s before
                                    // sending.
                                    if (obj.GetIdentification() == "# min_velocity" || obj.GetIdentification() == "# max_velocity")
                                    {
                                        //modbus value in mm/s
                                        double ratio = mw.GetUnitRatio(mw.Wunits[mw.SelectedDeviceIndex], "mm/s", App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                                        double tmpVal = 0;
                                        App_RegexFloatMatch.IsFloat(val, out tmpVal);
                                        tmpVal = tmpVal * ratio;
                                        val = tmpVal.ToString();
                                    }
                                }
                                sentCommand = SendNewParameter(val, obj, textbox);
                            }
                        }
                        else if(obj.GetValueType() == typeof(int))
                        {
                            // Integer fields reject any text containing a dot or comma: they show
                            // a message and restore the device value. Other text goes on to
                            // SendNewParameter.
                            if (!val.Contains(".") && !val.Contains(","))
                                sentCommand = SendNewParameter(val, obj, textbox);
                            else
                            {                                
                                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                                this.Dispatcher.Invoke(() =>
                                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_input_value_must_be_int"), App_MessageBoxWindow.MessageBoxButton.OK));
                                mw.Effect = null;
                                mw.Activate();
                                textbox.Text = obj.GetValueString();
                                sentCommand = false;
                            }
                        }
                        else if(obj.GetValueType() == typeof(string))
                        {
                            sentCommand = SendNewParameter(val, obj, textbox);
                        }

                        // Recomputes the help figures from the text box. With a height of 5.0 and
                        // # average_distance reading "3", distance shows "= 3.0 " plus the level
                        // unit and level shows "= 2.0 " plus the unit. This runs whether or not
                        // the write was sent.
                        if (obj.GetIdentification().Contains("# lvl_sensor_height"))
                        {
                            TextBlock textblock_sensorHeight = (TextBlock)this.Resources["textblock_sensorHeight"];
                            double valVal = 0;
                            App_RegexFloatMatch.IsFloat(textbox.Text, out valVal);
                            textblock_sensorHeight.Text = "= " + textbox.Text + " " + mw.LXunits[mw.SelectedDeviceIndex];

                            foreach (DeviceProperty p in Properties)
                            {
                                if (p.GetIdentification() == "# average_distance")
                                {
                                    string tmp = p.GetValueString();
                                    double tmpVal = 0;
                                    App_RegexFloatMatch.IsFloat(tmp, out tmpVal);
                                    double tmp2 = valVal - tmpVal;
                                    TextBlock distance = (TextBlock)this.Resources["textblock_reportedDistance"];
                                    TextBlock level = (TextBlock)this.Resources["textblock_reportedLevel"];

                                    distance.Text = "= " + tmp + ".0 " + mw.LXunits[mw.SelectedDeviceIndex];
                                    level.Text = "= " + tmp2.ToString("0.0") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                                }
                            }
                        }
                        // Bold marks text that matches what was last sent or read; TextChanged
                        // sets Normal weight on any edit.
                        if (sentCommand)
                        {
                            textbox.FontWeight = FontWeights.Bold;
                        }
                    }
                }
            }
            if (sentCommand)
            {
                buttonSet.Visibility = Visibility.Hidden;
            }

            // Processes pending window messages, then blocks for 500 ms before resubscribing or
            // starting redraw threads.
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(500);

            // With no redraw pending, the handler is reattached here; otherwise each started
            // thread reattaches it at the end of its redraw.
            if (!lxUnitsChanged && !WUnitsChanged && !DischargeUnitChanged)
            {                
                SubscribeOnNewData();
            }


            if (lxUnitsChanged)
            {
                // Each Change*Units method marshals onto the UI thread with a blocking Invoke, so
                // its body runs only once the UI thread is free after SetValue returns.
                Thread t = new Thread(() =>
                {
                    ChangeLevelUnits();
                });
                t.Start();
            }
            if (WUnitsChanged)
            {
                Thread t = new Thread(() =>
                {
                    ChangeVelocityUnits();
                });
                t.Start();
            }
            if (DischargeUnitChanged)
            {
                Thread t = new Thread(() =>
                {
                    ChangeDischargeUnits();
                });
                t.Start();
            }

        }

        /// <summary>
        /// Applies a discharge unit switch on the UI thread. It flags the plot and the data page,
        /// recalculates the graph under its localized title, relabels the discharge icon with the
        /// unit at SelectedDeviceIndex, clears DischargeUnitChanged and reattaches the data
        /// handler.
        /// </summary>
        private void ChangeDischargeUnits()
        {
            this.Dispatcher.Invoke(() =>
            {
                PlotDischarge.unitsChanged = true;

                DataPage.recalculateDischargeGraphValues = true;
                PlotDischarge.RecalculateGraphValues(PlotDischarge, App_LocalizationProvider.GetLocalizedString("t_discharge_graph_title"));

                int chLen = DataPage.wrappanel_icon.Children.Count;
                // The last icon-panel child is skipped; SelectionChanged treats it as a Button.
                // Every earlier child must be a Frame holding an App_DataIconPage.
                for (int i = 0; i < chLen - 1; i++)
                {
                    Frame dataFrame = (Frame)DataPage.wrappanel_icon.Children[i];
                    App_DataIconPage dataIconPage = (App_DataIconPage)dataFrame.Content;
                    if (dataIconPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_wl_discharge_name"))
                    {
                        dataIconPage.textblock_dataUnit.Text = mw.WLDischargeUnits[mw.SelectedDeviceIndex];
                    }
                }

                DischargeUnitChanged = false;

                SubscribeOnNewData();
            });
        }

        /// <summary>
        /// The same sequence for velocity. It also runs ChangeUnitsInStackPanel with the #velocity
        /// tag on all three sections, and relabels the average and current velocity icons.
        /// </summary>
        private void ChangeVelocityUnits()
        {
            this.Dispatcher.Invoke(() =>
            {
                PlotVelocity.unitsChanged = true;

                DataPage.recalculateVelocityGraphValues = true;
                PlotVelocity.RecalculateGraphValues(PlotVelocity, App_LocalizationProvider.GetLocalizedString("t_flow_velocity_graph_title"));

                App_SettingsPage.ChangeUnitsInStackPanel(stackpanel_measurement, "#velocity", PlotVelocity, null);
                App_SettingsPage.ChangeUnitsInStackPanel(stackpanel_interfaces, "#velocity", PlotVelocity, null);
                App_SettingsPage.ChangeUnitsInStackPanel(stackpanel_processing, "#velocity", PlotVelocity, null);
                int chLen = DataPage.wrappanel_icon.Children.Count;
                for (int i = 0; i < chLen - 1; i++)
                {
                    Frame dataFrame = (Frame)DataPage.wrappanel_icon.Children[i];
                    App_DataIconPage dataIconPage = (App_DataIconPage)dataFrame.Content;
                    if (dataIconPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_wl_average_velocity_name") || dataIconPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_wl_current_velocity_name"))
                    {
                        dataIconPage.textblock_dataUnit.Text = mw.Wunits[mw.SelectedDeviceIndex];
                    }
                }

                WUnitsChanged = false;

                SubscribeOnNewData();
            });
        }

        /// <summary>
        /// The same sequence for level. It also rescales the first ten entries of the current and
        /// average level series by the ratio from the old unit to the new one.
        /// </summary>
        private void ChangeLevelUnits()
        {
            this.Dispatcher.Invoke(() =>
            {
                //while the unit is changing, we don't want to show graphic, since the current value series will be wrongly shown
                PlotLevel.unitsChanged = true;
                DataPage.recalculateLevelGraphValues = true;
                PlotLevel.RecalculateGraphValues(PlotLevel, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"));

                // A ratio of 2 turns a stored 1.5 into 3.0. Both series must have at least ten
                // entries, or the index throws.
                double changeRatio = mw.GetUnitRatio(PlotLevel.pastUnits, PlotLevel.currentUnits, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                for(int i = 0; i < 10; i++)
                {
                    DataPage.CurrentLevelSeries10[i] = (changeRatio * DataPage.CurrentLevelSeries10[i]);
                    DataPage.AverageLevelSeries10[i] = (changeRatio * DataPage.AverageLevelSeries10[i]);
                }

                App_SettingsPage.ChangeUnitsInStackPanel(stackpanel_measurement, "#level", null, PlotLevel);
                App_SettingsPage.ChangeUnitsInStackPanel(stackpanel_interfaces, "#level", null, PlotLevel);
                App_SettingsPage.ChangeUnitsInStackPanel(stackpanel_processing, "#level", null, PlotLevel);

                //force initial set of events for displaying Current Level / Average Level values in Profile Graph
                //(set profileButtonFirstClick to 'true' for easier conversion of Profile Graph min and Max y axis values)
                ((WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex]).profileButtonFirstClick = true;


                int chLen = DataPage.wrappanel_icon.Children.Count;
                for (int i = 0; i < chLen - 1; i++)
                {
                    Frame dataFrame = (Frame)DataPage.wrappanel_icon.Children[i];
                    App_DataIconPage dataIconPage = (App_DataIconPage)dataFrame.Content;
                    if (dataIconPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_wl_current_level_name") || dataIconPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_wl_average_level_name")
                        || dataIconPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_wl_current_distance_name") || dataIconPage.textblock_name.Text == App_LocalizationProvider.GetLocalizedString("t_wl_average_distance_name"))
                    {
                        dataIconPage.textblock_dataUnit.Text = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                }

                lxUnitsChanged = false;

                SubscribeOnNewData();
            });
        }

        /// <summary>
        /// Raises OnRequestProperties with a SetProperty request for dP, converting param to the
        /// form the device takes. Enums become an identifier, string and administrator properties
        /// become a string or int, integer numbers and Modbus doubles become an int, and other
        /// numbers become a double. A parse failure in the number branches shows a message and
        /// returns false with nothing sent. Otherwise it starts the baseline thread and returns
        /// true, even for a type matched by no branch.
        /// </summary>
        public bool SendNewParameter(string param, DeviceProperty dP, UIElement element)
        {
            string val = "";
            if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                string tmpVal;
                // The English description is turned into the device identifier. Without a match no
                // request is raised, and tmpVal rather than param is what goes into the baseline.
                if (dP.TryGetValueIdentifier(param, out tmpVal))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs();
                    args.SlotKey = SlotKey;
                    args.DeviceKey = DeviceKey;
                    args.Tag = EventTag.SetProperty;
                    args.PropertyID = dP.GetPropertyId();
                    args.NewPropertyValue = tmpVal;
                    OnRequestProperties?.Invoke(this, args);
                }
                
                val = tmpVal;
            }
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.Administrator)
            {
                if (dP.GetValueType() == typeof(string))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs();
                    args.SlotKey = SlotKey;
                    args.DeviceKey = DeviceKey;
                    args.Tag = EventTag.SetProperty;
                    args.PropertyID = dP.GetPropertyId();
                    args.NewPropertyValue = param;
                    OnRequestProperties?.Invoke(this, args);
                }
                else if (dP.GetValueType() == typeof(int))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs();
                    args.SlotKey = SlotKey;
                    args.DeviceKey = DeviceKey;
                    args.Tag = EventTag.SetProperty;
                    args.PropertyID = dP.GetPropertyId();
                    // Convert.ToInt32 throws FormatException for text that is not an integer; this
                    // branch shows no message box.
                    args.NewPropertyValue = Convert.ToInt32(param);
                    OnRequestProperties?.Invoke(this, args);
                }
                val = param;
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber || dP.GetType() == PropertyType.DynamicFlowProfilerParameter)
            {
                // && binds tighter than ||, so the condition reads: (Modbus and double) or (int
                // and not IR_constant).
                if(SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetValueType() == typeof(double) ||
                        dP.GetValueType() == typeof(int) && !dP.GetIdentification().Contains("IR_constant"))
                {
                    int val_int = 0;
                    double val_tmp = 0;
                    bool getVal = false;
                    if (dP.GetValueType() == typeof(int)) {
                        getVal = int.TryParse(param, out val_int);
                    }
                    else
                    {
                        // Modbus doubles are sent as whole numbers. Convert.ToInt32 rounds halves
                        // to even, so "12.5" goes out as 12.
                        getVal = double.TryParse(param, out val_tmp);
                        val_int = Convert.ToInt32(val_tmp);
                    }

                    if (getVal)
                    {
                        RequestPropertiesViewArgs args = new RequestPropertiesViewArgs();
                        args.SlotKey = SlotKey;
                        args.DeviceKey = DeviceKey;
                        args.Tag = EventTag.SetProperty;
                        args.PropertyID = dP.GetPropertyId();
                        args.NewPropertyValue = val_int;
                        OnRequestProperties?.Invoke(this, args);
                        val = val_int.ToString();
                    }
                    else
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                }
                else if (dP.GetValueType() == typeof(double) || SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetIdentification().Contains("IR_constant"))
                {
                    // Covers doubles on other connections and Modbus IR_constant values, which are
                    // sent as a double; val keeps the caller's original text.
                    double val_double = 0;
                    bool getVal = App_RegexFloatMatch.IsFloat(param, out val_double);

                    if (getVal)
                    {
                        RequestPropertiesViewArgs args = new RequestPropertiesViewArgs();
                        args.SlotKey = SlotKey;
                        args.DeviceKey = DeviceKey;
                        args.Tag = EventTag.SetProperty;
                        args.PropertyID = dP.GetPropertyId();
                        args.NewPropertyValue = val_double;
                        OnRequestProperties?.Invoke(this, args);
                        val = param;
                    }
                    else
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;

                        return false;
                    }
                }
            }
            // Every caller in this class passes a non-null element. The guard is set before the
            // thread starts, so the timer cannot revert the row while SetNewInitPropValue waits.
            if (element != null)
            {
                ResettingProps = true;
                Thread t = new Thread(() =>
                {
                    SetNewInitPropValue(dP.GetIdentification(), val);
                });
                t.Start();
            }
            return true;
        }


        /// <summary>
        /// Puts a row's editor back to the property's current device value, on the UI thread
        /// through a blocking Invoke. The element's runtime type picks the path: ComboBox for enum
        /// rows, TextBox for input rows, and any other non-Button element is treated as the slider
        /// panel of a number row. Each path ends by hiding the Set button, since setting the editor
        /// runs the change handlers that reveal it.
        /// </summary>
        public void ResetValue(UIElement element)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (element.GetType() == typeof(ComboBox))
                {
                    ComboBox combobox = (ComboBox)element;
                    StackPanel inner = (StackPanel)combobox.Parent;
                    StackPanel outer = (StackPanel)inner.Parent;
                    int i = outer.Children.IndexOf(inner);
                    TextBlock tb = (TextBlock)inner.Children[0];
                    Button buttonSet = (Button)inner.Children[2];
                    foreach (DeviceProperty obj in Properties)
                    {
                        string localizedName = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(obj.GetName()));
                        if (obj.GetType() == PropertyType.UserConfigEnum && localizedName == tb.Text)
                        {
                            string loc;
                            // Current device value, then its English description, then the text in
                            // the current language, which is compared with each item's Content.
                            obj.TryGetValueDescription(obj.GetValueString(), out loc);

                            string localized = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(loc));

                            // If several items match, the last one stays selected; if none
                            // matches, the selection is left as it was.
                            foreach (ComboBoxItem o in combobox.Items)
                            {
                                if (o.Content != null && o.Content.ToString() == localized)
                                {
                                    combobox.SelectedItem = o;
                                }
                            }
                            // Protocol, analog-output-type and dfp-enable rows also redo the
                            // visibility and unit effects that SetValue applies after a write.
                            if(obj.GetIdentification() == "# 485_proto")
                            {
                                foreach(StackPanel sp in this.stackpanel_interfaces.Children)
                                {
                                    TextBlock textblock = (TextBlock)sp.Children[0];
                                    if(textblock.Text == App_LocalizationProvider.GetLocalizedString("t_wl_glzima_name"))
                                    {
                                        if(loc == App_LocalizationProvider.GetLocalizedString("t_ENUM_glzima"))
                                        {
                                            sp.Visibility = Visibility.Visible;
                                        }
                                        else
                                        {
                                            sp.Visibility = Visibility.Collapsed;
                                        }
                                    }
                                }
                            }
                            if(obj.GetIdentification() == "# an420_type" || obj.GetIdentification() == "# an420Sec_type")
                            {
                                App_SettingsPage.Set420Units(stackpanel_interfaces);
                            }
                            if (obj.GetIdentification() == "# dfp_en")
                            {
                                StackPanel stackpanel_outputMain = new StackPanel();
                                ComboBox outputMain_comboBox = new ComboBox();
                                Button selectButton = new Button();
                                foreach (StackPanel sp in this.stackpanel_measurement.Children)
                                {
                                    TextBlock textblock = (TextBlock)sp.Children[0];
                                    if (textblock.Text == App_LocalizationProvider.GetLocalizedString("t_wl_main_output_val_name"))
                                    {
                                        stackpanel_outputMain = sp;
                                        outputMain_comboBox = (ComboBox)sp.Children[1];
                                        selectButton = (Button)sp.Children[2];
                                    }
                                }

                                // Here the device value "1" means enabled, whereas SetValue
                                // compares the combo box text.
                                if (obj.GetValueString() == "1")
                                {
                                    ((WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex]).button_dfp.Visibility = Visibility.Visible;
                                    foreach (DeviceProperty prop in Properties)
                                    {
                                        if (prop.GetIdentification() == "# dfp_use_as_main")
                                        {
                                            string propValue = prop.GetValueString();
                                            if (propValue == "")
                                            {
                                                propValue = prop.GetValueString();
                                            }
                                            if (propValue == "0")
                                            {
                                                outputMain_comboBox.SelectedIndex = 0;
                                            }
                                            else
                                            {
                                                outputMain_comboBox.SelectedIndex = 1;
                                            }
                                        }
                                    }

                                    selectButton.Visibility = Visibility.Hidden;
                                    stackpanel_outputMain.Visibility = Visibility.Visible;

                                }
                                else
                                {                                    
                                    ((WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex]).button_dfp.Visibility = Visibility.Collapsed;
                                    
                                    stackpanel_outputMain.Visibility = Visibility.Collapsed;

                                }
                            }
                        }
                        buttonSet.Visibility = Visibility.Hidden;
                    }
                }
                else if (element.GetType() == typeof(TextBox))
                {
                    TextBox textbox = (TextBox)element;
                    StackPanel inner = (StackPanel)textbox.Parent;
                    StackPanel outer = (StackPanel)inner.Parent;
                    int i = outer.Children.IndexOf(inner);
                    TextBlock tb = (TextBlock)inner.Children[0];
                    Button buttonSet = new Button();
                    // A text box row has three children, or four when a unit element sits before
                    // the button.
                    if (inner.Children.Count == 3)
                    {
                        buttonSet = (Button)inner.Children[2];
                    }
                    else
                    {
                        buttonSet = (Button)inner.Children[3];
                    }

                    foreach (DeviceProperty obj in Properties)
                    {
                        string localizedName = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(obj.GetName()));
                        // Number rows are matched on the localized name; string rows below are
                        // matched on the raw name.
                        if (obj.GetType() == PropertyType.UserInputNumber && localizedName == tb.Text)
                        {
                            if(obj.GetValueType() == typeof(double))
                            {
                                double tempVal;
                                obj.GetValue(out tempVal);
                                double ratio = 1;
                                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                                {
                                    if (obj.GetIdentification() == "# min_velocity" || obj.GetIdentification() == "# max_velocity")
                                    {
                                        ratio = mw.GetUnitRatio("mm/s", mw.Wunits[mw.SelectedDeviceIndex], App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                                    }
                                }
                                tempVal = ratio * tempVal;
                                if (obj.GetUnitDisplayed() == UnitDisplayed.NotDisplayed)
                                {
                                    textbox.Text = mw.formatLevelStringForDataAndSettings(tempVal);
                                }
                                else
                                {
                                    textbox.Text = tempVal.ToString();
                                }
                            }
                            else if(obj.GetValueType() == typeof(int))
                            {
                                int tempVal;
                                obj.GetValue(out tempVal);
                                textbox.Text = tempVal.ToString();
                            }
                            // Bold weight and the hidden button come after the Text assignment,
                            // because that assignment runs TextChanged, which sets Normal weight
                            // and shows the button.
                            textbox.FontWeight = FontWeights.Bold;
                            buttonSet.Visibility = Visibility.Hidden;
                        }
                        else if (obj.GetType() == PropertyType.UserInputString && obj.GetName() == tb.Text)
                        {
                            textbox.Text = obj.GetValueString();
                            textbox.FontWeight = FontWeights.Bold;
                            buttonSet.Visibility = Visibility.Hidden;
                        }
                        buttonSet.Visibility = Visibility.Hidden;
                    }
                }
                else if (element.GetType() != typeof(Button))
                {
                    // Any other element is cast to the slider panel: slider at child 0, and a
                    // label panel at child 1 whose middle label shows the value. An element of
                    // another type throws InvalidCastException here.
                    StackPanel sp = (StackPanel)element;
                    ScrollBar scroll = (ScrollBar)sp.Children[0];
                    TextBlock valVal = (TextBlock)((StackPanel)sp.Children[1]).Children[1];
                    // Here outer is the row itself, the parent of the slider panel.
                    StackPanel outer = (StackPanel)sp.Parent;
                    TextBlock tb = (TextBlock)outer.Children[0];
                    Button buttonSet = new Button();
                    if (outer.Children.Count == 3)
                    {
                        buttonSet = (Button)outer.Children[2];
                    }
                    else if (outer.Children.Count == 4)
                    {
                        buttonSet = (Button)outer.Children[3];
                    }

                    foreach (DeviceProperty obj in Properties)
                    {
                        string localizedName = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(obj.GetName()));
                        if (obj.GetType() == PropertyType.UserConfigNumber && localizedName == tb.Text)
                        {
                            this.PreviousSetting = obj.GetValueString();
                            double tmpVal = 0;
                            App_RegexFloatMatch.IsFloat(this.PreviousSetting, out tmpVal);

                            // Unlike row building, this division is done in double, so a stored
                            // 2600 shows as 10.15625.
                            if (obj.GetIdentification() == "# thld_snr")
                            {
                                tmpVal = (double)tmpVal / 256;
                                this.PreviousSetting = tmpVal.ToString();
                                scroll.Value = tmpVal;
                                valVal.Text = this.PreviousSetting;
                            }
                            else if(obj.GetIdentification().Contains("filter_len"))
                            {
                                // Only the exact # filter_len identification converts to tenths:
                                // 25 shows as "25 (2.5 sec.)". Other identifications containing
                                // filter_len show "25 (25 sec.)".
                                double tmpSeconds = tmpVal;
                                string val = this.PreviousSetting + " (" + tmpSeconds.ToString() + " sec.)";
                                if(obj.GetIdentification() == "# filter_len")
                                {
                                    tmpSeconds /= 10;
                                    val = this.PreviousSetting + " (" + tmpSeconds.ToString("0.0") + " sec.)";
                                }
                                this.PreviousSetting = val;
                                scroll.Value = tmpVal;
                                valVal.Text = this.PreviousSetting;
                            }
                            else if (obj.GetValueType() == typeof(double))
                            {
                                scroll.Value = tmpVal * 10;
                                valVal.Text = tmpVal.ToString("0.0");
                            }
                            else
                            {
                                scroll.Value = tmpVal;
                                valVal.Text = tmpVal.ToString();
                            }

                            // Double rows are placed at ten times the value above, so a stored 0.5
                            // lands on scroll position 5 and shows as 0.5; other positions below 1
                            // are multiplied by 10.
                            if (scroll.Value < 1 && obj.GetValueType() != typeof(double))
                            {
                                scroll.Value = scroll.Value * 10;
                            }

                            // Modbus IR_constant rows read the integer directly and apply the
                            // tenths scale to it divided by 1000: 4700 gives slider position 47
                            // and label 4.7. This path also clears the help area and resets the
                            // row background.
                            if(SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && obj.GetIdentification().Contains("IR_constant"))
                            {
                                int propVal; 
                                obj.GetValue(out propVal);
                                tmpVal = Convert.ToDouble(propVal) / 1000;
                                //Modbus value in kOhm
                                scroll.Value = tmpVal * 10;
                                valVal.Text = ((tmpVal * 10) / 10).ToString("0.0");

                                this.textblock_SelectedPropertyName.Text = "";
                                this.textblock_SelectedPropertyDescription.Text = "";
                                ((StackPanel)sp.Parent).Background = BackgroundBrush;
                                this.contentControl_help.Content = null;

                            }

                            // The slider changes above raise ValueChanged, which can reveal the
                            // Set button through ChangeScrollValue, so the button is hidden
                            // afterwards.
                            buttonSet.Visibility = Visibility.Hidden;
                            buttonSet.Visibility = Visibility.Hidden;
                        }
                        buttonSet.Visibility = Visibility.Hidden;
                    }



                }
            });
        }

        /// <summary>
        /// Saves the current selection text as PreviousSetting before the list opens. The row is
        /// then highlighted directly if it is already active, or otherwise only after the three
        /// CheckSettings calls succeed.
        /// </summary>
        private void combobox_values_DropDownOpened(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            ComboBoxItem selection = (ComboBoxItem)comboBox.SelectedItem;
            if (selection != null)
            {
                PreviousSetting = selection.Content.ToString();
                StackPanel inner = (StackPanel)comboBox.Parent;
                if (inner == ActiveStackPanel)
                {
                    showHelp(inner);
                }
                else
                {
                    if (App_SettingsPage.CheckSettings(stackpanel_measurement, App_SettingsPage.DeviceTypeEnum.WL, this))
                        if (App_SettingsPage.CheckSettings(stackpanel_processing, App_SettingsPage.DeviceTypeEnum.WL, this))
                            if (App_SettingsPage.CheckSettings(stackpanel_interfaces, App_SettingsPage.DeviceTypeEnum.WL, this))
                            {
                                showHelp(inner);
                            }
                }
            }
        }

        /// <summary>
        /// Runs for programmatic and user slider changes alike. While a row is being built the
        /// slider panel has no parent yet, so inner is null and nothing happens. For the active row
        /// it shows help and updates the label; for other rows, only after the three CheckSettings
        /// calls succeed.
        /// </summary>
        private void scroll_ScrollValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            StackPanel sp = (StackPanel)((ScrollBar)sender).Parent;
            StackPanel inner = (StackPanel)sp.Parent;
            if (inner != null)
            {
                if (inner == ActiveStackPanel)
                {
                    showHelp(inner);
                    ChangeScrollValue(inner, sp, e.NewValue);
                }
                else
                {
                    if (App_SettingsPage.CheckSettings(stackpanel_measurement, App_SettingsPage.DeviceTypeEnum.WL, this))
                        if (App_SettingsPage.CheckSettings(stackpanel_processing, App_SettingsPage.DeviceTypeEnum.WL, this))
                            if (App_SettingsPage.CheckSettings(stackpanel_interfaces, App_SettingsPage.DeviceTypeEnum.WL, this))
                            {
                                showHelp(inner);
                                ChangeScrollValue(inner, sp, e.NewValue);
                            }
                }
            }
        }

        /// <summary>
        /// Redraws the value label for a new slider position. Properties are matched on the
        /// localized name here.
        /// </summary>
        private void ChangeScrollValue(StackPanel inner, StackPanel panel, double NewValue)
        {
            StackPanel outer = (StackPanel)inner.Parent;
            int i = outer.Children.IndexOf(inner);

            TextBlock valVal = (TextBlock)((StackPanel)panel.Children[1]).Children[1];
            // The label's current text is saved before it is replaced.
            PreviousSetting = valVal.Text;

            TextBlock tb = (TextBlock)inner.Children[0];

            foreach (DeviceProperty prop in Properties)
            {
                if (App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(prop.GetName())) == tb.Text)
                {
                    // Integer sliders round the position, halves to even, and show it raw: 37.6
                    // shows as 38, and for # filter_len as "38 (3.8 sec.)".
                    if (prop.GetValueType() == typeof(int) && !prop.GetIdentification().Contains("IR_constant"))
                    {
                        int tmp = Convert.ToInt32(NewValue);
                        valVal.Text = tmp.ToString();
                        if (prop.GetIdentification().Contains("filter_len"))
                        {
                            double tmpSeconds = tmp;
                            valVal.Text = tmp.ToString() + " (" + tmpSeconds.ToString() + " sec.)";
                            if(prop.GetIdentification() == "# filter_len")
                            {
                                tmpSeconds /= 10;
                                valVal.Text = tmp.ToString() + " (" + tmpSeconds.ToString("0.0") + " sec.)";
                            }
                        }
                    }
                    else if (prop.GetValueType() == typeof(double) || SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && prop.GetIdentification().Contains("IR_constant"))
                    {
                        // Double and Modbus IR_constant sliders show position / 10 to one decimal,
                        // so 37.6 shows as 3.8.
                        double tmpVal = Convert.ToDouble(NewValue / 10);
                        tmpVal = Math.Round(tmpVal, 1);
                        valVal.Text = tmpVal.ToString("0.0");
                    }
                }
            }

            // The button is at index 2 in three-child rows and at 3 otherwise; it appears as soon
            // as the slider moves.
            Button buttonSet = new Button();
            if (inner.Children.Count == 3)
            {
                buttonSet = (Button)inner.Children[2];
            }
            else
            {
                buttonSet = (Button)inner.Children[3];
            }
            buttonSet.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Bound to PreviewMouseDown, so it runs before the text box handles the press. It saves
        /// the current text as PreviousSetting and highlights the row, directly if it is active or
        /// after the three CheckSettings calls succeed.
        /// </summary>
        private void textboxValues_MouseDown(object sender, MouseEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            this.PreviousSetting = textbox.Text;

            StackPanel inner = (StackPanel)textbox.Parent;
            if (inner != null)
            {
                if (inner == ActiveStackPanel)
                {
                    showHelp(inner);
                }
                else
                {
                    if (App_SettingsPage.CheckSettings(stackpanel_measurement, App_SettingsPage.DeviceTypeEnum.WL, this))
                        if (App_SettingsPage.CheckSettings(stackpanel_processing, App_SettingsPage.DeviceTypeEnum.WL, this))
                            if (App_SettingsPage.CheckSettings(stackpanel_interfaces, App_SettingsPage.DeviceTypeEnum.WL, this))
                            {
                                showHelp(inner);
                            }
                }
            }
        }

        /// <summary>
        /// Any text change drops the Bold weight and shows the row's Set button. A text box without
        /// a parent, one still being built, only gets Normal weight. In a row with neither three
        /// nor four children, a new unattached Button is made visible, which changes nothing on
        /// screen.
        /// </summary>
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            textbox.FontWeight = FontWeights.Normal;
            StackPanel inner = (StackPanel)textbox.Parent;

            if (inner != null)
            {
                StackPanel outer = (StackPanel)inner.Parent;
                int i = outer.Children.IndexOf(inner);
                Button buttonSet = new Button();
                if (inner.Children.Count == 3)
                {
                    buttonSet = (Button)inner.Children[2];
                }
                else if (inner.Children.Count == 4)
                {
                    buttonSet = (Button)inner.Children[3];
                }

                buttonSet.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Highlights inner, paints every other row of its section with the background brush and
        /// makes inner the ActiveStackPanel. It then fills the help area with the name, description
        /// and help resource of the property whose localized name matches. Every child of the
        /// section must be a StackPanel.
        /// </summary>
        private void showHelp(StackPanel inner)
        {
            StackPanel outer = (StackPanel)inner.Parent;
            TextBlock tb = (TextBlock)inner.Children[0];

            int i = outer.Children.IndexOf(inner);
            foreach (StackPanel ch in outer.Children)
            {
                int j = outer.Children.IndexOf(ch);
                if (ch != inner)
                {
                    ch.Background = BackgroundBrush;
                }
                else
                {
                    ch.Background= HighlightBrush;
                    ActiveStackPanel = (StackPanel)ch;
                }
            }
            foreach (DeviceProperty obj in Properties)
            {
                string localizedName = App_LocalizationProvider.GetLocalizationKeyFromEnglish(obj.GetName());
                string localizedDescription = App_LocalizationProvider.GetLocalizationKeyFromEnglish(obj.GetDescription());
                if (App_LocalizationProvider.GetLocalizedString(localizedName) == tb.Text)
                {
                    App_LocalizationProvider.SetContentID(textblock_SelectedPropertyName, localizedName);
                    App_LocalizationProvider.SetContentID(textblock_SelectedPropertyDescription, localizedDescription);
                    
                    string helpResource = App_SettingsPage.GetHelpName(obj.GetIdentification(), App_SettingsPage.DeviceTypeEnum.WL, false);
                    contentControl_help.Content = (object)this.Resources[helpResource];
                    
                    // Selecting the sensor height row discards unsent edits: the text box is
                    // reloaded from the device value in Bold, and its button, which must be child
                    // 3, is hidden. Reported distance and level are taken from DataPage.
                    if(obj.GetIdentification().Contains("# lvl_sensor_height"))
                    {
                        TextBox textBox = (TextBox)inner.Children[1];
                        Button button2 = (Button)inner.Children[3];
                        TextBlock textblock_sensorHeight = (TextBlock)this.Resources["textblock_sensorHeight"];
                        TextBlock textblock_reportedDistance = (TextBlock)this.Resources["textblock_reportedDistance"];
                        TextBlock textblock_reportedLevel = (TextBlock)this.Resources["textblock_reportedLevel"];
                        double valVal = 0;
                        obj.GetValue(out valVal);
                        textblock_sensorHeight.Text = "= " + mw.formatLevelStringForDataAndSettings(valVal) + " " + mw.LXunits[mw.SelectedDeviceIndex];
                        textBox.Text = mw.formatLevelStringForDataAndSettings(valVal);
                        textBox.FontWeight = FontWeights.Bold;
                        button2.Visibility = Visibility.Hidden;

                        textblock_reportedDistance.Text = "= " + DataPage.ReportedDistance + " " + mw.LXunits[mw.SelectedDeviceIndex];
                        textblock_reportedLevel.Text = "= " + DataPage.ReportedLevel + " " + mw.LXunits[mw.SelectedDeviceIndex];

                    }
                    // textblock_NA is collapsed and the description panel highlighted only when
                    // some property matches the row.
                    textblock_NA.Visibility = Visibility.Collapsed;
                    stackpanel_description.Background = HighlightBrush;
                }
            }
        }

        #endregion
        #region Buttons
        /// <summary>
        /// Each section button passes its own panel and itself to App_SettingsPage.ToggleButton
        /// together with this page.
        /// </summary>
        private void button_interfaces_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.ToggleButton(stackpanel_interfaces, button_interfaces, App_SettingsPage.DeviceTypeEnum.WL, this);
        }

        private void button_processing_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.ToggleButton(stackpanel_processing, button_processing, App_SettingsPage.DeviceTypeEnum.WL, this);
        }

        private void button_measurement_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.ToggleButton(stackpanel_measurement, button_measurement, App_SettingsPage.DeviceTypeEnum.WL, this);
        }

        /// <summary>
        /// Hands the device update to App_SettingsPage.UpdateDevice together with the serial
        /// interface.
        /// </summary>
        private void button_update_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.UpdateDevice(App_SettingsPage.DeviceTypeEnum.W, SerialInterface);
        }

        private void button_exportParams_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.ExportParameters(App_SettingsPage.DeviceTypeEnum.WL, this);
        }

        private void button_reset_Clicked(object sender, RoutedEventArgs e)
        {
            App_SettingsPage.ResetDevice(App_SettingsPage.DeviceTypeEnum.WL, SerialInterface);
        }

        /// <summary>
        /// Looks up the # staff_gauge property, taking the last match if several exist, and opens
        /// the staff gauge window for it without blocking. Nothing happens if the property is
        /// absent.
        /// </summary>
        private void button_staffGauge_Clicked(object sender, RoutedEventArgs e)
        {
            DeviceProperty wlSenseHeightProp = null;
            foreach(DeviceProperty prop in Properties)
            {
                if(prop.GetIdentification() == "# staff_gauge")
                {
                    wlSenseHeightProp = prop;
                }
            }
            if(wlSenseHeightProp != null)
            {
                App_StaffGaugeWindow stffGauge = new App_StaffGaugeWindow(wlSenseHeightProp, this, App_SettingsPage.DeviceTypeEnum.WL, false);
                stffGauge.Show();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Raised by SendNewParameter once per write, carrying the slot, device, SetProperty tag,
        /// property id and converted value. With no subscriber nothing is sent, and
        /// SendNewParameter still returns true.
        /// </summary>
        public event RequestPropertiesViewHandler OnRequestProperties;
        public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);
        /// <summary>
        /// Signature used with Dispatcher.BeginInvoke in the timer worker to queue UpdateProperty
        /// with a row name.
        /// </summary>
        public delegate void UpdatePropertyDelegate(string name);
    }
}
