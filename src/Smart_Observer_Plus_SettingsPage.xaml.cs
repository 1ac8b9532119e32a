/*
 * Builds a settings page for one connected device at run time. Each setting property becomes a row
 * inside one of five collapsible sections: its name, an editor chosen by the property type, and a
 * Set button that starts hidden. The rows are indexed by property identification in three lookup
 * maps. Pressing Set validates the edited value, raises OnRequestProperties with a SetProperty
 * request, and writes the expected value into a baseline snapshot. A one-second timer takes a
 * fresh snapshot, compares it with the baseline and posts row refreshes to the dispatcher, while
 * the ResettingProps flag keeps sends and refreshes from overlapping. Clicking or editing a row
 * highlights it and shows help for that property.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Timers;
using System.ComponentModel;
using System.Windows.Threading;
using static SeeSharp.SmartObserverSerialDevice.PropertyStrings;
using static TalveVio.App_SettingsPage;
using Newtonsoft.Json.Linq;
using ScrollBar = System.Windows.Controls.Primitives.ScrollBar;

namespace TalveVio
{
    public partial class SmartObserverPlus_SettingsPage : Page
    {
        /// <summary>
        /// Provides the firmware version text and the serial port that the set-time, run and stop
        /// buttons write raw commands to.
        /// </summary>
        App_SerialInterface SerialInterface;
        /// <summary>
        /// Every property the page knows. It is scanned again on each timer tick, so values that
        /// change inside these objects appear in later snapshots.
        /// </summary>
        public List<DeviceProperty> Properties;
        /// <summary>
        /// Baseline snapshot (identification to value string) that each tick compares against. A
        /// finished refresh replaces it with the tick's snapshot, and a send patches single entries
        /// of it.
        /// </summary>
        Dictionary<string, string> InitPropValues = new Dictionary<string, string>();
        /// <summary>
        /// Latest snapshot, taken on each tick; UpdateProperty reads it for the time value and for
        /// its log line.
        /// </summary>
        Dictionary<string, string> PropValues = new Dictionary<string, string>();
        /// <summary>
        /// True while a refresh worker runs or for about a second after a send. While it is set, a
        /// tick still snapshots values but starts no refresh worker.
        /// </summary>
        bool ResettingProps;
        /// <summary>
        /// Copied with DeviceKey into every SetProperty request, so the receiver can tell which
        /// slot and device a change is for.
        /// </summary>
        string SlotKey;
        string DeviceKey;

        /// <summary>
        /// Firmware version text. Building the version row sets it with a leading space, and the
        /// end of InitFunc then overwrites it with the raw interface value.
        /// </summary>
        public string FW;

        /// <summary>
        /// Text a value control held when the user opened or clicked it, or the slider's value
        /// label just before a slider change.
        /// </summary>
        public string PreviousSetting;

        /// <summary>
        /// Resolved when the page is constructed, so the application's main window must already be
        /// an App_MainWindow at that point or the cast throws.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Background for rows that are not selected; HighlightBrush marks the selected row and the
        /// description box.
        /// </summary>
        SolidColorBrush BackgroundBrush = new SolidColorBrush();
        SolidColorBrush HighlightBrush = new SolidColorBrush();

        /// <summary>
        /// Maps each identification to its property. InitFunc adds every property here, including
        /// those whose category gets no row.
        /// </summary>
        Dictionary<string, DeviceProperty> Props = new Dictionary<string, DeviceProperty>();
        /// <summary>
        /// The three element maps share the identification key: the row's name text, its value
        /// control and its Set button. UpdateProperty touches only ids present in all three, and
        /// SetValue maps a clicked button back to its id through PropSetElements.
        /// </summary>
        Dictionary<string, TextBlock> PropNamesElements = new Dictionary<string, TextBlock>();
        Dictionary<string, FrameworkElement> PropValsElements = new Dictionary<string, FrameworkElement>();
        Dictionary<string, Button> PropSetElements = new Dictionary<string, Button>();

        /// <summary>
        /// Set while rows are built, when the address-assignment combo starts on a non-manual
        /// choice. The IP address, subnet mask, gateway and DNS rows built after that are created
        /// collapsed, so the address-assignment property must come before them in the list.
        /// </summary>
        bool DHCPEnabled;

        /// <summary>
        /// Panel the help display last applied to. A row click sets it to the section panel, and
        /// showHelp then sets it to the single row. An interaction inside the row it holds skips
        /// the CheckSettings calls.
        /// </summary>
        StackPanel ActiveStackPanel;
        /// <summary>
        /// Created in InitFunc and raised every second on a thread-pool thread, so OnTimedEvent
        /// must post any UI work to the dispatcher.
        /// </summary>
        System.Timers.Timer Timer;
        /// <summary>
        /// Separates the first Loaded event, which builds the rows and starts the timer, from later
        /// ones, which only reattach the tick handler that OnUnload removed.
        /// </summary>
        bool FirstLoad = true;

        /// <summary>
        /// Raised for each accepted send with a SetProperty request. With no subscriber, the
        /// null-conditional call does nothing and only the baseline update remains.
        /// </summary>
        public event RequestPropertiesViewHandler? OnRequestProperties;
        public delegate void RequestPropertiesViewHandler(object? sender, RequestPropertiesViewArgs e);
        /// <summary>
        /// Delegate types the refresh worker uses to post ShowLog and UpdateProperty through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void ShowLogDelegate(int version);
        public delegate void UpdatePropertyDelegate(string name);

        /// <summary>
        /// Creates the XAML parts only and leaves the serial interface, property list and keys
        /// unset.
        /// </summary>
        public SmartObserverPlus_SettingsPage()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Stores the interface, property list and keys. Rows are not built here but on the first
        /// Loaded event, once the page is in the visual tree.
        /// </summary>
        public SmartObserverPlus_SettingsPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, string slotKey, string deviceKey)
        {
            this.InitializeComponent();
            LocalizeButtons();

            SerialInterface = serialInterface;

            Properties = properties;

            SlotKey = slotKey;
            DeviceKey = deviceKey;

            // Appends one default entry to each of these main-window lists, so every settings page
            // constructed grows them by one. The maximum velocity entry starts at 2500 and
            // checksum checking starts on.
            mw.DirectionFilters.Add("");
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");
            mw.ChecksumCnt.Add(0);
            mw.CheckChecksum.Add(true);
            mw.MaxVelocities.Add(2500);
            mw.Timeout.Add(false);
            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);

            // The two colors are set once here and reused for every row by showHelp.
            BackgroundBrush.Color = Color.FromArgb(255, 19, 37, 67);
            HighlightBrush.Color = Color.FromArgb(255, 39, 59, 93);
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            if (FirstLoad)
            {
                // Blocks the UI thread for 1.5 seconds before the baseline is read. A value that
                // changes after this point is reported as a difference on a later tick and then
                // refreshed.
                Thread.Sleep(1500);
                InitPropValues = GetPropValues(Properties);
                // Loaded is raised on the dispatcher thread, so the direct branch is the one taken
                // here; either branch runs InitFunc on the dispatcher.
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        InitFunc();
                    });
                }
                else
                {
                    InitFunc();
                }
                FirstLoad = false;
            }
            else
            {
                // Later loads only reattach the handler. The timer keeps running throughout, so
                // ticks do nothing while the page is unloaded and the handler is detached.
                Timer.Elapsed += OnTimedEvent!;
            }
        }

        private void OnUnload(object sender, RoutedEventArgs e)
        {
            Timer.Elapsed -= OnTimedEvent!;
        }

        /// <summary>
        /// Builds an identification-to-value-string snapshot of the five settings categories plus
        /// the firmware property. Slot status and signal strength are stored as empty strings, so
        /// their changes never count as differences; each tick refreshes the slot buttons
        /// separately instead. Dictionary.Add throws on a repeated key, so identifications must be
        /// unique and the firmware property must not also belong to one of these categories.
        /// </summary>
        private Dictionary<string, string> GetPropValues(List<DeviceProperty> properties)
        {
            var PropValues = new Dictionary<string, string>();
            foreach (var p in properties)
            {
                if (p.GetSettingOrDataType() == SettingOrDataType.DeviceOperationSetting ||
                    p.GetSettingOrDataType() == SettingOrDataType.BatterySetting ||
                    p.GetSettingOrDataType() == SettingOrDataType.CommunicationInterfacesSetting ||
                    p.GetSettingOrDataType() == SettingOrDataType.SlotASetting ||
                    p.GetSettingOrDataType() == SettingOrDataType.SlotBSetting)
                {
                    var val = p.GetValueString();
                    if(p.GetIdentification() == "#slot_a_status:" || p.GetIdentification() == "#slot_a_rssi:" || p.GetIdentification() == "#slot_b_status:" || p.GetIdentification() == "#slot_b_rssi:")
                    {
                        val = "";
                    }
                    PropValues.Add(p.GetIdentification(), val);
                }
                if(p.GetIdentification() == "#firmware:")
                {
                    var val = p.GetValueString();
                    PropValues.Add(p.GetIdentification(), val);
                }
            }

            return PropValues;
        }

        /// <summary>
        /// Binds three section buttons to localization keys. The two slot buttons get their text
        /// from SetSlotStackPanelAndButtonContent instead.
        /// </summary>
        void LocalizeButtons()
        {
            App_LocalizationProvider.SetContentID(button_deviceOperationSettings, "t_device_opeartion_settings_btn");
            App_LocalizationProvider.SetContentID(button_batterySettings, "t_battery_settings_btn");
            App_LocalizationProvider.SetContentID(button_ethernetSettings, "t_ethernet_btn");
        }

        /// <summary>
        /// Sends each property to the section panel of its category; properties of other categories
        /// get no row but are still indexed in Props. It then sets the slot button text and starts
        /// the one-second timer. It must run once and on the dispatcher, because Props.Add and the
        /// element maps reject repeated identifications.
        /// </summary>
        void InitFunc()
        {
            foreach (var p in Properties)
            {
                if (p.GetSettingOrDataType() == SettingOrDataType.DeviceOperationSetting)
                {
                    InitProperties(stackpanel_deviceOperationSettings, p);
                }
                else if (p.GetSettingOrDataType() == SettingOrDataType.BatterySetting)
                {
                    InitProperties(stackpanel_batterySettings, p);
                }
                else if(p.GetSettingOrDataType() == SettingOrDataType.CommunicationInterfacesSetting)
                {
                    InitProperties(stackpanel_ethernetSettings, p);
                }
                else if(p.GetSettingOrDataType() == SettingOrDataType.SlotASetting)
                {
                    InitProperties(stackpanel_slotASettings, p);
                }
                else if (p.GetSettingOrDataType() == SettingOrDataType.SlotBSetting)
                {
                    InitProperties(stackpanel_slotBSettings, p);
                }

                Props.Add(p.GetIdentification(), p);
            }
            // Runs after all rows exist, because it reads the operator combo from the first row of
            // each slot panel.
            SetSlotStackPanelAndButtonContent(stackpanel_slotASettings, button_slotASettings);
            SetSlotStackPanelAndButtonContent(stackpanel_slotBSettings, button_slotBSettings);
            

            FW = SerialInterface.FWVersion;

            // AutoReset keeps the 1000 ms tick repeating. Removing the handler in OnUnload or
            // before an update stops the work done per tick, but not the timer.
            Timer = new System.Timers.Timer(1000);
            Timer.Elapsed += OnTimedEvent!;
            Timer.AutoReset = true;
            Timer.Enabled = true;
        }
        public delegate void SetSlotStackPanelAndButtonContentDelegate(StackPanel stackpanel, Button button);
        
        /// <summary>
        /// Writes a slot's button label from its operator mode, modem letter, status and signal
        /// strength, and shows or hides the slot's rows. It expects the panel's first row to hold
        /// the operator combo at child index 1 and every row's first child to be its name text. It
        /// runs at startup, after each combo send, and on every timer tick through the dispatcher.
        /// </summary>
        void SetSlotStackPanelAndButtonContent(StackPanel stackpanel, Button button)
        {
            var modem = "";
            var status = "";
            var rssiStr = "";
            var rssiInfo = "";

            if (stackpanel == this.stackpanel_slotASettings)
            {
                modem = "Modem A";
                foreach (var d in this.Properties) {
                    if(d.GetIdentification() == "#slot_a_status:")
                    {
                        status = this.GetLocalizedStatus(d.GetValueString());
                    }
                    else if(d.GetIdentification() == "#slot_a_rssi:")
                    {
                        rssiStr = d.GetValueString();
                    }
                }
            }
            else if(stackpanel == this.stackpanel_slotBSettings)
            {
                modem = "Modem B";
                foreach (var d in this.Properties)
                {
                    if (d.GetIdentification() == "#slot_b_status:")
                    {
                        status = this.GetLocalizedStatus(d.GetValueString());
                    }
                    else if (d.GetIdentification() == "#slot_b_rssi:")
                    {
                        rssiStr = d.GetValueString();
                    }
                }
            }

            // The status and signal part is added only when both values are non-empty, and the
            // field before the first slash decides availability. For example, 21/99 parses to 21
            // and the full string is shown, while 99/0 or -1 shows the localized not-available
            // text. Text that does not parse reads as 0 and is shown as given.
            if (status != "" && rssiStr != "")
            {
                string[] rssis = rssiStr.Split(new string[] { "/" }, StringSplitOptions.None);

                int rssi1 = 0;
                int.TryParse(rssis[0], out rssi1);

                if (rssi1 != -1 && rssi1 != 99)
                {
                    rssiInfo = " (" + status + ", " + App_LocalizationProvider.GetLocalizedString("t_signal_strength_status") + ": " + rssiStr + ")";
                }
                else
                {
                    rssiInfo = " (" + status + ", " + App_LocalizationProvider.GetLocalizedString("t_signal_strength_status") + ": " + App_LocalizationProvider.GetLocalizedString("t_not_available") + ")";
                }

            }

            if (stackpanel.Children.Count > 0)
            {
                // The first row holds the operator mode. It is hidden from view, and only its
                // combo's selection is read here.
                var firstStackPanel = ((StackPanel)stackpanel.Children[0]);
                firstStackPanel.Visibility = Visibility.Collapsed;
                var combobox = ((ComboBox)firstStackPanel.Children[1]);
                var cbOperator = combobox.SelectedItem as ComboBoxItem;

                StackPanel APNstackpanel = new StackPanel();

                // Finds the connection-name row by comparing its name text with the localized
                // label, so the match depends on the current language's strings.
                for (int i = 0; i < stackpanel.Children.Count; i++)
                {
                    var child = stackpanel.Children[i];
                    var stackpanelInner = (StackPanel)child;
                    if(((TextBlock)stackpanelInner.Children[0]).Text == App_LocalizationProvider.GetLocalizedString("t_sop_modem_connection_name"))
                    {
                        APNstackpanel = stackpanelInner;
                    }
                }

                var empty = App_LocalizationProvider.GetLocalizedString("t_empty");
                // The mode is matched on the localized combo text. With none, the button keeps
                // only the modem name, gets no signal part and is hidden. With GPRS or LTE alone,
                // the connection-name row is collapsed first.
                var s = cbOperator.Content.ToString();
                if (s == App_LocalizationProvider.GetLocalizedString("t_ENUM_gprs"))
                {
                    APNstackpanel!.Visibility = Visibility.Collapsed;
                    button.Content = "GPRS - " + modem + rssiInfo;
                }
                else if (s == App_LocalizationProvider.GetLocalizedString("t_ENUM_lte"))
                {
                    APNstackpanel!.Visibility = Visibility.Collapsed;
                    button.Content = "LTE - " + modem + rssiInfo;
                }
                else if (s == App_LocalizationProvider.GetLocalizedString("t_ENUM_gprs_lte"))
                {
                    button.Content = "GPRS+LTE - " + modem + rssiInfo;
                }
                else if (s == App_LocalizationProvider.GetLocalizedString("t_ENUM_none"))
                {
                    button.Content = empty + " - " + modem;
                    button.Visibility = Visibility.Collapsed;
                }

                // Every row after the first follows the mode: all are hidden for none and all are
                // shown otherwise, and any other mode makes the button visible again.
                if (s == App_LocalizationProvider.GetLocalizedString("t_ENUM_none"))
                {
                    for (int i = 1; i < stackpanel.Children.Count; i++)
                    {
                        StackPanel ch = (StackPanel)stackpanel.Children[i];
                        ch.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    button.Visibility = Visibility.Visible;
                    for (int i = 1; i < stackpanel.Children.Count; i++)
                    {
                        StackPanel ch = (StackPanel)stackpanel.Children[i];
                        ch.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the device's English status text to a localization key and returns that key's text
        /// in the current language.
        /// </summary>
        string GetLocalizedStatus(string status)
        {
            var status_loc = "";
            status_loc = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(status));
            return status_loc;
        }

        /// <summary>
        /// Runs InitPropertiesFunc on the dispatcher thread, invoking it synchronously when called
        /// from another thread.
        /// </summary>
        void InitProperties(StackPanel stackpanel, DeviceProperty dP)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() =>
                {
                    InitPropertiesFunc(stackpanel, dP);
                });
            }
            else{
                InitPropertiesFunc(stackpanel, dP);
            }
        }

        /// <summary>
        /// Appends one horizontal row for a property to a section panel and registers the row's
        /// parts in the element maps. The editor depends on the property type: read-only text for
        /// administrator values, a text block for the firmware version, a combo for enums, a slider
        /// with min, value and max labels for configurable numbers, and a text box for typed input.
        /// Ids containing _modem_status get no row. Each row keeps its name text at child index 0,
        /// which the help and slider handlers rely on.
        /// </summary>
        void InitPropertiesFunc(StackPanel stackpanel_outer, DeviceProperty dP)
        {
            // Each call collapses the whole section, so sections stay closed until their button
            // toggles them.
            stackpanel_outer.Visibility = Visibility.Collapsed;

            int settingsCount = 0;

            int SetTextBoxWidth = 160;
            int TextBoxSize = 245;

            // The Set button starts hidden. The edit handlers show it, and SetValue or a refresh
            // hides it again.
            Button setButton = new Button();
            setButton.Visibility = Visibility.Hidden;
            setButton.Click += new RoutedEventHandler(SetValue);
            setButton.Style = (Style)this.Resources["setButton"];
            setButton.Height = 35;
            setButton.Width = 60;
            App_LocalizationProvider.SetContentID(setButton, "t_set");
            setButton.Margin = new Thickness(8, 0, 0, 0);
            setButton.FontSize = 20;

            StackPanel stackpanel = new StackPanel();
            stackpanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            stackpanel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            stackpanel.Height = 55;
            // A click on the row records its section as active and may show the property's help.
            stackpanel.MouseLeftButtonUp += stackpanel_inner_MouseLeftButtonUp;
            stackpanel.Margin = new Thickness(0, 0, 0, 5);

            var description = "";
            var val = dP.GetValueString();
            dP.TryGetValueDescription(val, out description);
            

            //Address assignment, computers' time and mac addresses
            if (dP.GetType() == PropertyType.Administrator &&
                dP.GetSettingOrDataType() != SettingOrDataType.SlotASetting &&
                dP.GetSettingOrDataType() != SettingOrDataType.SlotBSetting)
            {
                TextBlock textblock = new TextBlock();
                textblock.Width = SetTextBoxWidth;
                textblock.Foreground = Brushes.White;
                textblock.VerticalAlignment = VerticalAlignment.Center;
                var key2 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock, key2);
                var margin = textblock.Margin;
                margin.Top = 0;
                margin.Left = 8;
                textblock.Margin = margin;
                stackpanel.Children.Add(textblock);

                TextBlock textblock_val = new TextBlock();
                textblock_val.Foreground = Brushes.White;
                textblock_val.VerticalAlignment = VerticalAlignment.Center;
                textblock_val.Width = TextBoxSize /2;
                textblock_val.Margin = new Thickness(11, 0, 0, 0);

                Button setTimeButton = new Button();
                setTimeButton.Click += new RoutedEventHandler(button_setTime_Clicked);
                setTimeButton.Name = "button_setTime";
                App_LocalizationProvider.SetContentID(setTimeButton, "t_set_to_computer_time");
                setTimeButton.Style = this.Resources["setTimeButton"] as Style;
                setTimeButton.Height = 20;
                setTimeButton.Width = 170;

                //SetValue button for boundaries disabled, these are only read-only informations
                if (dP.GetIdentification() == "#eth_mac:" || dP.GetIdentification() == "#device_type:" || dP.GetIdentification() == "#eth_dhcp_ip_address:")
                {
                    textblock_val.Width = TextBoxSize;
                    textblock_val.Text = dP.GetValueString();
                    stackpanel.Children.Add(textblock_val);
                    // The set-time button is still added to this row but hidden. Only the time row
                    // registers its elements, so these read-only rows are never refreshed.
                    setTimeButton.Visibility = Visibility.Hidden;
                }
                else if (dP.GetIdentification() == "#time:")
                {
                    // 245 / 2 gives 122 by integer division, so the time value is 137 wide.
                    textblock_val.Width = textblock_val.Width + 15;
                    textblock_val.Text = dP.GetValueString();
                    stackpanel.Children.Add(textblock_val);

                    PropNamesElements.Add(dP.GetIdentification(), textblock);
                    PropValsElements.Add(dP.GetIdentification(), textblock_val);
                    PropSetElements.Add(dP.GetIdentification(), setTimeButton);
                }
                // Every administrator row gets the set-time button. Administrator ids other than
                // the four handled above get only the name and this button.
                stackpanel.Children.Add(setTimeButton);

                stackpanel_outer.Children.Add(stackpanel);
            }
            //Firmware version
            else if (dP.GetType() == PropertyType.UserConfigVersion)
            {
                TextBlock textblock = new TextBlock();
                textblock.Width = SetTextBoxWidth;
                textblock.Foreground = Brushes.White;
                textblock.VerticalAlignment = VerticalAlignment.Center;
                var key3 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock, key3);

                var margin = textblock.Margin;
                margin.Top = 0;
                margin.Left = 8;
                textblock.Margin = margin;

                TextBlock textbox_version = new TextBlock();
                textbox_version.Width = SetTextBoxWidth;
                textbox_version.Foreground = Brushes.White;
                textbox_version.VerticalAlignment = VerticalAlignment.Center;
                // Shows the interface's version with a leading space rather than the property's
                // value string. The row itself is collapsed.
                textbox_version.Text = " " + SerialInterface.FWVersion;

                //SetValue button for boundaries disabled, these are only read-only informations
                textbox_version.Height = 20;
                textbox_version.Width = TextBoxSize;
                margin = textbox_version.Margin;
                margin.Top = 0;
                margin.Left = 10;
                textbox_version.Margin = margin;
                SolidColorBrush brush = new SolidColorBrush();
                brush.Color = Color.FromArgb(255, 84, 97, 119);
                textbox_version.Background = brush;

                stackpanel.Children.Add(textblock);
                stackpanel.Children.Add(textbox_version);
                stackpanel.Children.Add(setButton);
                stackpanel.Height = 55;
                this.FW = textbox_version.Text;
                stackpanel.Visibility = Visibility.Collapsed;

                stackpanel_outer.Children.Add(stackpanel);

                PropNamesElements.Add(dP.GetIdentification(), textblock);
                PropValsElements.Add(dP.GetIdentification(), textbox_version);
                PropSetElements.Add(dP.GetIdentification(), setButton);
                
            }
            //Sampling period, scan interval, Operating system, charger state
            else if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                TextBlock textblock = new TextBlock();
                textblock.Width = SetTextBoxWidth;
                textblock.Foreground = Brushes.White;
                textblock.VerticalAlignment = VerticalAlignment.Center;
                var key4 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock, key4);

                var margin = textblock.Margin;
                margin.Left = 8;
                textblock.Margin = margin;

                // When the value is empty, pauses 500 ms on the UI thread and rereads it. This is
                // an if, not a loop, so there is a single retry.
                val = dP.GetValueString();
                int timeout = 3;
                if (val == "" && timeout > 0) {
                    Thread.Sleep(500);
                    val = dP.GetValueString();
                    timeout--;
                }

                dP.TryGetValueDescription(val, out description);

                stackpanel.Children.Add(textblock);

                string[]? posibilities = null;
                if (dP.TryGetAllPosibleValuesDescription(val, out posibilities))
                {
                    // Counts the entries before the one whose description equals the current
                    // value. For Off, On, Auto with On current, Off is passed once and the index
                    // is 1. With no match, the first entry is selected.
                    int chosenItem = 0;
                    bool found = false;

                    ComboBox dropdown_checkBox = new ComboBox();
                    dropdown_checkBox.Style = (Style)this.Resources["MyComboBox"];
                    dropdown_checkBox.MinWidth = TextBoxSize;
                    dropdown_checkBox.MaxWidth = 500;
                    dropdown_checkBox.VerticalAlignment = VerticalAlignment.Center;

                    foreach (var p in posibilities!)
                    {
                        if (p == description)
                        {
                            found = true;
                        }
                        else if (!found)
                        {
                            chosenItem++;
                        }
                        if (p != null)
                        {
                            // Items show localized text, so later lookups compare localized
                            // strings rather than device values.
                            var key5 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(p);
                            ComboBoxItem item = new ComboBoxItem();
                            App_LocalizationProvider.SetContentID(item, key5);
                            dropdown_checkBox.Items.Add(item);
                        }
                    }
                    if (!found)
                    {
                        chosenItem = 0;
                    }

                    margin.Top = 0;
                    margin.Left = 10;
                    margin.Right = 10;
                    // The index is set before SelectionChanged is attached, so building the combo
                    // does not show the Set button.
                    dropdown_checkBox.SelectedIndex = chosenItem;
                    dropdown_checkBox.Margin = margin;
                    dropdown_checkBox.VerticalAlignment = VerticalAlignment.Center;
                    dropdown_checkBox.SelectionChanged += new SelectionChangedEventHandler(combobox_values_SelectionChanged);
                    dropdown_checkBox.DropDownOpened += new System.EventHandler(combobox_values_DropDownOpened);

                    var selected = (ComboBoxItem)dropdown_checkBox.SelectedItem;
                    // A non-manual address assignment marks DHCP as active, which collapses the
                    // static address rows created after this one.
                    if (dP.GetIdentification() == "#eth_dhcp:")
                    {
                        var sel = selected.Content.ToString();
                        if (sel != App_LocalizationProvider.GetLocalizedString("t_ENUM_manual"))
                        {
                            DHCPEnabled = true;
                        }
                    }

                    stackpanel.Children.Add(dropdown_checkBox);
                    PropNamesElements.Add(dP.GetIdentification(), textblock);
                    PropValsElements.Add(dP.GetIdentification(), dropdown_checkBox);
                }

                // The Set button is registered even when no combo was built. The name and value
                // maps then lack this id, so UpdateProperty skips it.
                PropSetElements.Add(dP.GetIdentification(), setButton);

                stackpanel.Children.Add(setButton);

                stackpanel_outer.Children.Add(stackpanel);
                settingsCount++;
            }
            //Scan interval, checksum
            else if (dP.GetType() == PropertyType.UserConfigNumber)
            {
                TextBlock textblock = new TextBlock();
                textblock.Width = SetTextBoxWidth;
                var key6 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                App_LocalizationProvider.SetContentID(textblock, key6);
                textblock.Foreground = Brushes.White;
                textblock.VerticalAlignment = VerticalAlignment.Center;

                var margin = textblock.Margin;
                margin.Left = 8;
                textblock.Margin = margin;

                stackpanel.Children.Add(textblock);

                double d_value = 0;
                double min = 0;
                double max = 0;
                int i_value = 0;
                int min_ = 0;
                int max_ = 0;
                bool success = false;
                var type = dP.GetValueType();
                // The type is checked by name. Only Int32 and Double get bounds and a value; any
                // other type leaves success false.
                if (type.Name == "Int32")
                {
                    success = (dP.TryGetMinMaxMergedValues(out min_, out max_) && dP.GetValue(out i_value));
                }
                else if (type.Name == "Double")
                {
                    success = (dP.TryGetMinMaxMergedValues(out min, out max) && dP.GetValue(out d_value));
                }

                TextBlock textblockMin = new TextBlock();
                TextBlock textblockValue = new TextBlock();
                TextBlock textblockMax = new TextBlock();

                ScrollBar scroll = new ScrollBar();
                scroll.Width = TextBoxSize;
                // The handler is attached before the slider is placed in a row. Until the vertical
                // panel joins the row, its Parent is null, so value changes made while building
                // are ignored by the handler.
                scroll.ValueChanged += new RoutedPropertyChangedEventHandler<double>(scroll_ScrollValueChanged);

                // Layout the slider handlers rely on: the vertical panel holds the scroll bar at
                // index 0 and the label panel at index 1, whose child 1 is the value label.
                StackPanel outerStackPanel = new StackPanel();
                StackPanel innerStackPanel = new StackPanel();
                innerStackPanel.Width = TextBoxSize;
                innerStackPanel.Orientation = Orientation.Horizontal;
                outerStackPanel.Orientation = Orientation.Vertical;
                outerStackPanel.VerticalAlignment = VerticalAlignment.Center;
                outerStackPanel.HorizontalAlignment = HorizontalAlignment.Center;

                outerStackPanel.Children.Add(scroll);
                outerStackPanel.Children.Add(innerStackPanel);

                // Without readable bounds and value, the slider keeps its defaults and no min,
                // value or max labels are added.
                if (success)
                {
                    if (type.Name == "Int32")
                    {
                        scroll.Minimum = min_;
                        scroll.Maximum = max_;
                        scroll.Value = i_value;
                        textblockMin.Text = min_.ToString();
                        textblockMax.Text = max_.ToString();
                        textblockValue.Text = i_value.ToString();
                    }
                    else if (type.Name == "Double")
                    {
                        // Doubles are scaled by 10 so the slider moves in tenths. For example, min
                        // 0.5, max 20 and value 2.5 give a range of 5 to 200 with the slider at
                        // 25, while the labels show 0.5, 20.0 and 2.5.
                        scroll.Minimum = min * 10;
                        textblockMin.Text = (min * 10 / 10).ToString("0.0");
                        scroll.Maximum = max * 10;
                        textblockMax.Text = (max * 10 / 10).ToString("0.0");
                        scroll.Value = d_value * 10;
                        textblockValue.Text = (d_value * 10 / 10).ToString("0.0");
                    }

                    scroll.Orientation = Orientation.Horizontal;

                    textblockMin.Foreground = Brushes.White;
                    textblockMin.HorizontalAlignment = HorizontalAlignment.Left;
                    textblockMin.TextAlignment = TextAlignment.Left;
                    textblockMin.Width = TextBoxSize / 3.0;
                    innerStackPanel.Children.Add(textblockMin);

                    textblockValue.Foreground = Brushes.White;
                    textblockValue.HorizontalAlignment = HorizontalAlignment.Center;
                    textblockValue.TextAlignment = TextAlignment.Center;
                    textblockValue.Width = TextBoxSize / 3.0;
                    innerStackPanel.Children.Add(textblockValue);

                    textblockMax.Foreground = Brushes.White;
                    textblockMax.HorizontalAlignment = HorizontalAlignment.Right;
                    textblockMax.TextAlignment = TextAlignment.Right;
                    textblockMax.Width = TextBoxSize / 3.0;
                    innerStackPanel.Children.Add(textblockMax);

                    margin.Top = 10;
                    margin.Left = 10;
                    margin.Right = 10;
                    scroll.Margin = margin;
                    innerStackPanel.Margin = margin;
                }

                stackpanel.Children.Add(outerStackPanel);

                // With a unit shown, the slider and label panel are narrowed to 195 and each label
                // to 65 before SetUnitDisplayed is applied to the row.
                if (dP.GetUnitDisplayed() != UnitDisplayed.NotDisplayed)
                {
                    scroll.Width = 195;
                    innerStackPanel.Width = 195;
                    textblockMin.Width = 65;
                    textblockMax.Width = 65;
                    textblockValue.Width = 65;
                    outerStackPanel.Width = 215;
                    SetUnitDisplayed(dP, stackpanel);
                }

                stackpanel.Children.Add(setButton);
                stackpanel_outer.Children.Add(stackpanel);
                settingsCount++;

                PropNamesElements.Add(dP.GetIdentification(), textblock);
                // The registered value element is the vertical panel, not the scroll bar itself.
                PropValsElements.Add(dP.GetIdentification(), outerStackPanel);
                PropSetElements.Add(dP.GetIdentification(), setButton);
                
            }
            //Device_ID, APN, GPRS username and password, Ethernet settings
            else if (dP.GetType() == PropertyType.UserInputNumber || dP.GetType() == PropertyType.UserInputString)
            {
                // Modem status ids get no row at all.
                if (!dP.GetIdentification().Contains("_modem_status"))
                {
                    TextBlock textblock = new TextBlock();
                    textblock.Width = SetTextBoxWidth;
                    textblock.Foreground = Brushes.White;
                    var key7 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
                    App_LocalizationProvider.SetContentID(textblock, key7);
                    textblock.VerticalAlignment = VerticalAlignment.Center;

                    var margin = textblock.Margin;
                    margin.Left = 8;
                    textblock.Margin = margin;

                    stackpanel.Children.Add(textblock);

                    double d_value = 0;
                    int i_value = 0;
                    bool success = false;
                    string s_value = "";
                    var type = dP.GetValueType();
                    if (type.Name == "Int32")
                    {
                        success = dP.GetValue(out i_value);
                    }
                    else if (type.Name == "Double")
                    {
                        success = dP.GetValue(out d_value);
                    }
                    else if (type.Name == "String")
                    {
                        success = dP.GetValue(out s_value);
                    }

                    if (success)
                    {
                        // A text box is created only when the value reads successfully. Otherwise
                        // the row has just its name and Set button, and its id is not registered,
                        // so refreshes skip it.
                        TextBox textbox = new TextBox();

                        // Properties that cannot be set are read-only and drawn in half-opacity
                        // white.
                        if (!dP.CanISetValue())
                        {
                            textbox.IsReadOnly = true;
                            textbox.Foreground = new SolidColorBrush(Color.FromArgb(128, 255, 255, 255));
                        }

                        textbox.Style = (Style)this.Resources["CustomTextBox"];
                        // The change handler is attached before Text is set, but the box is not
                        // yet in a row, so its Parent is null and the Set button stays hidden.
                        textbox.TextChanged += new TextChangedEventHandler(TextChanged);

                        if (type.Name == "Int32")
                        {
                            textbox.Text = i_value.ToString();

                            // These integer values are shown divided by 1000 with three decimals,
                            // so 14500 becomes 14.500. SendNewTextBoxValue multiplies the first
                            // four of them back by 1000 when sending.
                            if (dP.GetIdentification() == "#charge_current:" ||
                                dP.GetIdentification() == "#max_charge_voltage:" ||
                                dP.GetIdentification() == "#mppt_voltage:" ||
                                dP.GetIdentification() == "#min_charge_current:" ||
                                dP.GetIdentification() == "#bq_in_vlt(mV):" ||
                                dP.GetIdentification() == "#bq_bat_vlt(mV):")
                            {
                                d_value = i_value / 1000F;
                                s_value = d_value.ToString("0.000");
                                textbox.Text = s_value;
                            }
                        }
                        else if (type.Name == "Double")
                        {
                            d_value = 1 * d_value;
                            // Unit setting 0 uses the main window's level formatter; other units
                            // show the plain number.
                            if ((int)dP.GetUnitDisplayed() == 0)
                            {
                                textbox.Text = mw.formatLevelStringForDataAndSettings(d_value);
                            }
                            else
                            {
                                textbox.Text = d_value.ToString();
                            }
                        }
                        else if (type.Name == "String")
                        {
                            textbox.Text = s_value;
                        }

                        textbox.FontWeight = FontWeights.Bold;
                        textbox.PreviewMouseDown += new MouseButtonEventHandler(textboxValues_MouseDown);

                        stackpanel.Children.Add(textbox);

                        if (dP.GetUnitDisplayed() != UnitDisplayed.NotDisplayed)
                        {
                            textbox.Width = 195;

                            SetUnitDisplayed(dP, stackpanel);
                        }

                        PropNamesElements.Add(dP.GetIdentification(), textblock);
                        PropValsElements.Add(dP.GetIdentification(), textbox);
                        PropSetElements.Add(dP.GetIdentification(), setButton);
                    }

                    if (dP.GetType() != PropertyType.Administrator)
                    {
                        stackpanel.Children.Add(setButton);
                    }

                    var id = dP.GetIdentification();

                    // When DHCP is active, the four static address rows are created collapsed.
                    if (DHCPEnabled)
                    {
                        if (id == "#eth_ip_address:" || id == "#eth_subnet_mask:" || id == "#eth_gateway_address:" || id == "#eth_dns:")
                        {
                            stackpanel.Visibility = Visibility.Collapsed;
                        }
                    }

                    stackpanel_outer.Children.Add(stackpanel);
                    settingsCount++;

                }
            }
        }
        
        /// <summary>
        /// Runs on a timer thread once a second. It posts slot button refreshes to the dispatcher
        /// and takes a new snapshot. When CompareValues reports differences and no reset is in
        /// progress, it starts a background worker that posts UpdateProperty for each changed id
        /// and ShowLog for a firmware change. The worker's completion makes this snapshot the new
        /// baseline and clears the flag.
        /// </summary>
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {
            var dispatcher = System.Windows.Application.Current.Dispatcher;

            SetSlotStackPanelAndButtonContentDelegate delg = SetSlotStackPanelAndButtonContent;
            dispatcher.BeginInvoke(delg, this.stackpanel_slotASettings, this.button_slotASettings);
            dispatcher.BeginInvoke(delg, this.stackpanel_slotBSettings, this.button_slotBSettings);

            PropValues = GetPropValues(Properties);

            List<string> notEqual = new List<string>();

            // CompareValues returns false when the snapshots differ and lists the differing ids in
            // notEqual, which the worker's lambda captures.
            if (!CompareValues(InitPropValues, PropValues, out notEqual) && !ResettingProps)
            {
                // Set before the worker starts, so later ticks do not start a second worker for
                // the same differences.
                ResettingProps = true;

                BackgroundWorker bgw = new BackgroundWorker();
                bgw.RunWorkerCompleted += bgw_GetRunWorkerCompleted!;
                bgw.DoWork += (object a, DoWorkEventArgs h) =>
                {
                    UpdatePropertyDelegate updateProperty = UpdateProperty;
                    ShowLogDelegate showLog = ShowLog;
                    for (int i = 0; i < notEqual.Count; i++)
                    {
                        var id = notEqual[i];
                        if (id != "#firmware:")
                        {
                            dispatcher.BeginInvoke(updateProperty, notEqual[i]);
                        }
                        else
                        {
                            foreach (var p in this.Properties)
                            {
                                if (p.GetIdentification() == "#firmware:")
                                {
                                    var val = p.GetValueString();
                                    int version = 0;
                                    // Dots are dropped before parsing, so 1.1.2 becomes 112. Text
                                    // that still does not parse gives 0.
                                    int.TryParse(val.Replace(".", ""), out version);
                                    dispatcher.BeginInvoke(showLog, version);
                                }
                            }
                        }
                    }
                };
                bgw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on a separate thread started by SendNewParameter. It writes the sent value into the
        /// baseline only when the id is one of the baseline's entries, so the device later
        /// reporting that value does not count as a difference. It then waits one second before
        /// clearing ResettingProps, which keeps ticks in that second from starting a refresh
        /// worker.
        /// </summary>
        public void SetNewInitPropValue(string id, string val)
        {
            var notEqual = GetKeysOrValues(InitPropValues, true);
            var Vals = GetKeysOrValues(InitPropValues, false);
            for (int i = 0; i < notEqual.Count; i++)
            {
                if (notEqual[i] == id)
                {
                    InitPropValues[id] = val;
                }
            }
            Thread.Sleep(1000);

            ResettingProps = false;

        }

        /// <summary>
        /// Runs on the dispatcher, posted by the refresh worker. It rewrites one row's value from
        /// its property according to the kind string GetElementType returns, logs the change, and
        /// then hides the Set button on every row except the time row.
        /// </summary>
        void UpdateProperty(string identification)
        {
            TextBlock textblock;
            FrameworkElement element;
            Button button;

            // A property that got no row, such as a read-only administrator value, is skipped.
            if (!PropNamesElements!.ContainsKey(identification) || !PropValsElements!.ContainsKey(identification) || !PropSetElements!.ContainsKey(identification))
            {
                return;
            }
            textblock = PropNamesElements![identification];
            element = PropValsElements![identification];
            button = PropSetElements![identification];

            var dp = Props[identification];

            var type = GetElementType(element);
            var val = PropValues[identification];

            switch (type)
            {
                case "#textblock":
                    TextBlock t1 = (TextBlock)element;
                    // A text block value is read as Unix seconds and shown as a local date.
                    t1.Text = DateFromUnixTimestamp(val);
                    break;

                case "#textbox":
                    TextBox t2 = (TextBox)element;
                    UpdateTextBoxValue(t2, dp);
                    t2.FontWeight = FontWeights.Bold;
                    break;

                case "#combobox":
                    ComboBox c = (ComboBox)element;
                    UpdateComboBoxValue(c, dp);
                    break;

                case "scrollbar":
                    ScrollBar s = (ScrollBar)element;
                    UpdateScrollBarValue(s, dp);
                    break;
            }
            Console.WriteLine("Update " + textblock.Text + " = " + val);

            // Hiding comes after the refresh because changing a text box's Text or a combo's
            // selection runs TextChanged or SelectionChanged, and both show the Set button.
            if (identification != "#time:")
            {
                button.Visibility = Visibility.Hidden;
            }
            else
            {
                button.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Redraws a text box from the property's current typed value, using the same formatting as
        /// when the row was built.
        /// </summary>
        private void UpdateTextBoxValue(TextBox textbox, DeviceProperty dP)
        {
            if(dP.GetValueType() == typeof(double))
            {
                double val;
                dP.GetValue(out val);

                if ((int)dP.GetUnitDisplayed() == 0)
                {
                    textbox.Text = mw.formatLevelStringForDataAndSettings(val);
                }
                else
                {
                    textbox.Text = val.ToString();
                    // Hygrometer temperature and humidity get one decimal.
                    if (dP.GetIdentification() == "#hygro_t(C):" || dP.GetIdentification() == "#hygro_h(%):")
                    {
                        textbox.Text = val.ToString("0.0");
                    }
                }

                // The sign of the battery gauge current selects the label: -0.35 is shown as 0.35
                // under the discharge label, and a positive value under the charge label.
                if (dP.GetIdentification() == "#bat_gauge_current:")
                {
                    TextBlock textblock = PropNamesElements!["#bat_gauge_current:"];
                    if (textbox.Text.StartsWith("-"))
                    {
                        textbox.Text = textbox.Text.Replace("-", "");
                        App_LocalizationProvider.SetContentID(textblock, "t_sop_battery_discharge_current_name");
                    }
                    else
                    {
                        App_LocalizationProvider.SetContentID(textblock, "t_sop_battery_charge_current_name");
                    }
                }
            }
            else if(dP.GetValueType() == typeof(int))
            {
                int val;
                dP.GetValue(out val);
                textbox.Text = val.ToString();
                if(dP.GetIdentification() == "#charge_current:" ||
                                dP.GetIdentification() == "#max_charge_voltage:" ||
                                dP.GetIdentification() == "#mppt_voltage:" ||
                                dP.GetIdentification() == "#min_charge_current:" ||
                                dP.GetIdentification() == "#bq_in_vlt(mV):" ||
                                dP.GetIdentification() == "#bq_bat_vlt(mV):")
                {
                    // Same divide-by-1000 display as at build time, so 4200 becomes 4.200.
                    double d = val / 1000f;
                    textbox.Text = d.ToString("0.000");
                }
            }
            else if(dP.GetValueType() == typeof(string))
            {
                textbox.Text = dP.GetValueString();
            }
        }
        /// <summary>
        /// Turns the device value into its English description, then its localization key and
        /// current-language text, and selects the item with that text. With no match, the selection
        /// stays as it was.
        /// </summary>
        private void UpdateComboBoxValue(ComboBox combobox, DeviceProperty dP)
        {
            string display;
            dP.TryGetValueDescription(dP.GetValueString(), out display);

            string key = App_LocalizationProvider.GetLocalizationKeyFromEnglish(display);
            string translation = App_LocalizationProvider.GetLocalizedString(key);

            foreach (ComboBoxItem item in combobox.Items)
            {
                if(item.Content != null)
                {
                    string itemContent = item.Content.ToString();
                    if (itemContent == translation)
                    {
                        combobox.SelectedItem = item;
                    }
                }
            }

            // Address assignment also toggles the ethernet rows by index, skipping row 0. With
            // seven rows, a non-manual choice hides rows 1 to 4 and shows 5 and 6, while manual
            // shows 1 to 4 and 6 and hides 5. SendNewComboBoxValue applies the same rule.
            if (dP.GetIdentification() == "#eth_dhcp:")
            {
                if (translation != App_LocalizationProvider.GetLocalizedString("t_ENUM_manual"))
                {
                    for (int i = 1; i < stackpanel_ethernetSettings.Children.Count; i++)
                    {
                        StackPanel panel = (StackPanel)stackpanel_ethernetSettings.Children[i];
                        if (i < stackpanel_ethernetSettings.Children.Count - 2)
                        {
                            panel.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            panel.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    for (int i = 1; i < stackpanel_ethernetSettings.Children.Count; i++)
                    {
                        StackPanel panel = (StackPanel)stackpanel_ethernetSettings.Children[i];
                        if (i != stackpanel_ethernetSettings.Children.Count - 2)
                        {
                            panel.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            panel.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reaches the slider and its value label through the vertical panel's fixed layout and
        /// writes the raw value to both. Values below 1 are multiplied by 10 on the slider only, so
        /// 0.5 puts the slider at 5 while the label shows 0.5.
        /// </summary>
        private void UpdateScrollBarValue(ScrollBar scrollbar, DeviceProperty dP)
        {
            var outer = (StackPanel)scrollbar.Parent;
            var scroll = ((ScrollBar)outer.Children[0]);
            var text = ((TextBlock)((StackPanel)outer.Children[1]).Children[1]);
            var panel = (StackPanel)outer.Parent;

            double val = 0.0;
            dP.GetValue(out val);
            scroll.Value = val;
            text.Text = val.ToString();
            if (scroll.Value < 1)
            {
                scroll.Value *= 10;
            }
        }

        /// <summary>
        /// Click handler shared by every row's Set button. It finds the row's id from the clicked
        /// button, sends the control's value according to its kind, and hides the button whether or
        /// not the send was accepted.
        /// </summary>
        private void SetValue(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            var id = GetButtonId(button, PropSetElements!);

            FrameworkElement element = PropValsElements![id];
            var type = GetElementType(element);
            // Props uses the same identification key, so this finds the property behind the
            // clicked row.
            var dP = Props[id];

            switch (type)
            {
                case "#textbox":
                    TextBox t = (TextBox)element;
                    var val = t.Text;
                    SendNewTextBoxValue(dP, t);
                    break;

                case "#combobox":
                    ComboBox c = (ComboBox)element;
                    SendNewComboBoxValue(dP, c);
                    break;

                case "scrollbar":
                    ScrollBar s = (ScrollBar)element;
                    SendNewScrollBarValue(dP, s);
                    break;

                default:
                    break;
            }
            button.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Validates text-box input by value type before passing it to SendNewParameter. An empty
        /// double or non-integer text shows a message and restores the property's current value.
        /// The charge-related integers are entered as decimals and sent multiplied by 1000.
        /// </summary>
        void SendNewTextBoxValue(DeviceProperty dP, TextBox textbox)
        {
            string val = textbox.Text;

            if (dP.GetValueType() == typeof(double))
            {
                if (val == "")
                {
                    mw.Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() =>
                    {
                        var res = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_input_value"), App_MessageBoxWindow.MessageBoxButton.OK);
                    });
                    mw.Effect = null!;
                    mw.Activate();

                    // The box falls back to the property's current value string.
                    textbox.Text = dP.GetValueString();
                }
                else
                {
                    //Check boundaries - success is inside SendNewParameter based on if it is int or double
                    SendNewParameter(val, dP);
                }
            }
            else if (dP.GetValueType() == typeof(int))
            {
                int i_val = 0;
                if (dP.GetIdentification() == "#charge_current:" ||
                    dP.GetIdentification() == "#max_charge_voltage:" ||
                    dP.GetIdentification() == "#mppt_voltage:" ||
                    dP.GetIdentification() == "#min_charge_current:")
                {
                    // Decimal input is multiplied by 1000 and rounded to an integer by
                    // Convert.ToInt32, so 4.2 becomes 4200.
                    double d_val;
                    //If it is convertable to number
                    if (App_RegexFloatMatch.IsFloat(val, out d_val))
                    {
                        //Float -> Int
                        val = Convert.ToInt32(d_val * 1000).ToString();
                        //Check boundaries - success is inside SendNewParameter based on if it is int or double
                        SendNewParameter(val, dP);
                    }
                    else
                    {
                        mw.Effect = new BlurEffect();
                        var res2 = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null!;
                    }
                }
                else if (Int32.TryParse(val, out i_val))
                {
                    // The old value is read before sending so the check below can tell whether the
                    // change crosses the other period.
                    int last_val = 0;
                    dP.GetValue(out last_val);
                    val = i_val.ToString();
                    //Check boundaries - success is inside SendNewParameter based on if it is int or double
                    SendNewParameter(val, dP);
                    // Warns when the new scan interval reaches the accumulation period from below.
                    // For example, old scan 5, accumulation 10 and new scan 15 satisfy 10 > 5 and
                    // 10 <= 15.
                    if (dP.GetIdentification() == "#scan_interval_min:")
                    {
                        var dP_acc = Props["#accumulation_period_min:"];
                        int acc_val = 0;
                        dP_acc.GetValue(out acc_val);
                        if (acc_val > last_val && acc_val <= i_val)
                        {
                            mw.Effect = new BlurEffect();
                            var res2 = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_acc_period_warning1"), App_MessageBoxWindow.MessageBoxButton.OK);
                            mw.Effect = null!;
                        }
                    }
                    else if (dP.GetIdentification() == "#accumulation_period_min:")
                    {
                        // Mirror case: with the scan interval at 10, lowering the accumulation
                        // period from 15 to 5 satisfies 10 < 15 and 10 >= 5 and shows the second
                        // warning.
                        var dP_acc = Props["#scan_interval_min:"];
                        int acc_val = 0;
                        dP_acc.GetValue(out acc_val);
                        if (acc_val < last_val && acc_val >= i_val)
                        {
                            mw.Effect = new BlurEffect();
                            var res2 = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_acc_period_warning2"), App_MessageBoxWindow.MessageBoxButton.OK);
                            mw.Effect = null!;
                        }
                    }
                }
                else
                {
                    mw.Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() =>
                    {
                        var res1 = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_input_value_must_be_int"), App_MessageBoxWindow.MessageBoxButton.OK);
                    });
                    mw.Effect = null!;
                    mw.Activate();

                    textbox.Text = dP.GetValueString();
                }
            }
            else if (dP.GetValueType() == typeof(string))
            {
                //Check boundaries - success is inside SendNewParameter based on if it is int or double
                SendNewParameter(val, dP);
            }

            // Bold marks the text as sent; TextChanged switches it back to normal on the next
            // edit.
            textbox.FontWeight = FontWeights.Bold;
        }
        /// <summary>
        /// Converts the selected localized text back to its original English string, which
        /// SendNewParameter maps to the device identifier. It then applies the address-assignment
        /// row rule and rebuilds both slot labels, so a changed operator mode shows at once.
        /// </summary>
        void SendNewComboBoxValue(DeviceProperty dP, ComboBox combobox)
        {
            var selected = ((ComboBoxItem)combobox.SelectedItem);
            var sel = "";
            sel = selected.Content.ToString()!;

            string value_ = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(sel));

            //Check boundaries - success is inside SendNewParameter based on if it is int or double
            SendNewParameter(value_, dP);

            // Matches the address-assignment property by its English name, whereas
            // UpdateComboBoxValue matches it by identification.
            if (dP.GetName() == "Address assignment")
            {
                if (sel != App_LocalizationProvider.GetLocalizedString("t_ENUM_manual"))
                {
                    for (int i = 1; i < stackpanel_ethernetSettings.Children.Count; i++)
                    {
                        StackPanel panel = (StackPanel)this.stackpanel_ethernetSettings.Children[i];
                        if (i < stackpanel_ethernetSettings.Children.Count - 2)
                        {
                            panel.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            panel.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    for (int i = 1; i < stackpanel_ethernetSettings.Children.Count; i++)
                    {
                        StackPanel panel = (StackPanel)this.stackpanel_ethernetSettings.Children[i];
                        if (i != stackpanel_ethernetSettings.Children.Count - 2)
                        {
                            panel.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            panel.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            this.SetSlotStackPanelAndButtonContent(stackpanel_slotASettings, button_slotASettings);
            this.SetSlotStackPanelAndButtonContent(stackpanel_slotBSettings, button_slotBSettings);
        }
        /// <summary>
        /// Sends the slider position. Integers are rounded by Convert.ToInt32, with halves going to
        /// the even number. Doubles are divided by 10 and rounded to one decimal, so a slider at
        /// 25.3 sends 2.5.
        /// </summary>
        void SendNewScrollBarValue(DeviceProperty dP, ScrollBar scrollbar)
        {
            string value_ = scrollbar.Value.ToString();

            if (dP.GetValueType() == typeof(int))
            {
                //Select just number
                double d = 0.0;
                App_RegexFloatMatch.IsFloat(value_, out d);

                //Double -> Int
                int i = Convert.ToInt32(d);

                //Check boundaries - success is inside SendNewParameter based on if it is int or double
                SendNewParameter(i.ToString(), dP);

            }
            else if (dP.GetValueType() == typeof(double))
            {
                //Select just number
                double parsedValue = 0;
                App_RegexFloatMatch.IsFloat(value_, out parsedValue);

                parsedValue = parsedValue / 10;
                parsedValue = Math.Round(parsedValue, 1);

                //Check boundaries - success is inside SendNewParameter based on if it is int or double
                SendNewParameter(parsedValue.ToString("0.0"), dP);
            }
        }

        void ShowLog(int version)
        {
            // Works on the tab at the main window's selected device index.
            var tab = (SmartObserverPlus_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];

            // A firmware number of 110 or below collapses the log, and any higher number shows it.
            // Below 112, the Python upload button is shown in place of the custom script button.
            if (version <= 110)
            {
                tab.ShowLog(Visibility.Collapsed, new GridLength(0));
            }
            else {
                tab.ShowLog(Visibility.Visible, new GridLength(0));
            }

            var devicesPage = tab.DevicesPage;

            if (version < 112)
            {
                devicesPage.button_uploadPythonScript.Visibility = Visibility.Visible;
                tab.button_customScript.Visibility = Visibility.Collapsed;

            }
            else {
                devicesPage.button_uploadPythonScript.Visibility = Visibility.Collapsed;
                tab.button_customScript.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Adopts the tick's snapshot as the new baseline, so the same differences are not
        /// refreshed again, and lets later ticks start a worker.
        /// </summary>
        private void bgw_GetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            InitPropValues = PropValues;
            ResettingProps = false;
        }
        /// <summary>
        /// Converts Unix seconds to a local date string. Empty text or text that fails to convert
        /// gives an empty string, and 0 gives the epoch in local time.
        /// </summary>
        private string DateFromUnixTimestamp(string unix)
        {
            var DateTime = "";
            if (unix != "")
            {
                try
                {
                    DateTime date = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(unix)).DateTime.ToLocalTime();
                    DateTime = date.ToString();
                }
                catch
                {

                }
            }

            return DateTime;
        }

        /// <summary>
        /// Turns a validated string into a SetProperty request for this slot and device. Enum
        /// descriptions are mapped to the device identifier, strings go as text, integers are
        /// parsed and checked against their bounds, and doubles are parsed with
        /// App_RegexFloatMatch. A rejected number shows a message and returns false without
        /// touching the baseline. Otherwise the method sets ResettingProps and starts a thread that
        /// records the sent value in the baseline.
        /// </summary>
        public bool SendNewParameter(string param, DeviceProperty dP)
        {
            var value = "";
            if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                string? val;
                // An enum description with no matching identifier raises no event.
                if (dP.TryGetValueIdentifier(param, out val))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = (dP.GetPropertyId()),
                        NewPropertyValue = (val!),
                    };
                    OnRequestProperties?.Invoke(this, args);
                    value = val;
                }
            }
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.Administrator)
            {
                if (dP.GetValueType() == typeof(string))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = (dP.GetPropertyId()),
                        NewPropertyValue = param,
                    };
                    OnRequestProperties?.Invoke(this, args);
                }
                else if (dP.GetValueType() == typeof(int))
                {
                    RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = (dP.GetPropertyId()),
                        NewPropertyValue = Convert.ToInt32(param),
                    };
                    OnRequestProperties?.Invoke(this, args);
                }
                value = param;
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber)
            {
                if (dP.GetValueType() == typeof(int))
                {
                    int parsedValue = 0;
                    // Only integers are checked against bounds here; doubles are sent as soon as
                    // they parse.
                    if (Int32.TryParse(param, out parsedValue))
                    {
                        //Check boundaries
                        if (CheckBoundary(dP, param))
                        {
                            RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                            {
                                SlotKey = SlotKey,
                                DeviceKey = DeviceKey,
                                Tag = EventTag.SetProperty,
                                PropertyID = (dP.GetPropertyId()),
                                NewPropertyValue = parsedValue,
                            };
                            OnRequestProperties?.Invoke(this, args);
                            value = param;
                        }
                        else
                        {
                            mw.Effect = new BlurEffect();
                            var res_val = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_out_of_bounds"));
                            mw.Effect = null!;
                            return false;
                        }

                    }
                    else
                    {
                        mw.Effect = new BlurEffect();
                        var res2 = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null!;
                        return false;
                    }

                }
                else if (dP.GetValueType() == typeof(double))
                {
                    double parsedValue = 0;
                    if (App_RegexFloatMatch.IsFloat(param, out parsedValue))
                    {
                        RequestPropertiesViewArgs args = new RequestPropertiesViewArgs()
                        {
                            SlotKey = SlotKey,
                            DeviceKey = DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = (dP.GetPropertyId()),
                            NewPropertyValue = parsedValue,
                        };
                        OnRequestProperties?.Invoke(this, args);
                        value = param;
                    }
                    else
                    {
                        mw.Effect = new BlurEffect();
                        var res2 = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null!;
                        return false;
                    }
                }
            }
            // Set on the calling thread before the baseline thread starts, so no refresh worker
            // can start between the send and the baseline update.
            ResettingProps = true;

            Thread thread = new Thread(() =>
            {
                SetNewInitPropValue(dP.GetIdentification(), value);
            });
            thread.Start();

            return true;
        }
        /// <summary>
        /// Checks only merged boundaries; any other boundary type passes. With bounds 1 to 60, 60
        /// passes and 75 fails, and if the bounds cannot be read the value fails.
        /// </summary>
        bool CheckBoundary(DeviceProperty dP, string param)
        {
            bool success = false;
            var type = dP.GetBoundaryType();
            var valType = dP.GetValueType();
            switch (type)
            {
                case BoundriesList.MergedBoundry:
                    if (valType == typeof(int))
                    {
                        int i_min;
                        int i_max;
                        int i_value;
                        success = dP.TryGetMinMaxMergedValues(out i_min, out i_max);
                        if (success)
                        {
                            i_value = Convert.ToInt32(param);
                            if (i_value >= i_min && i_value <= i_max)
                            {
                                success = true;
                            }
                            else
                            {
                                success = false;
                            }
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    else if (valType == typeof(double))
                    {
                        double d_min;
                        double d_max;
                        double d_value;
                        success = dP.TryGetMinMaxMergedValues(out d_min, out d_max);
                        if (success)
                        {
                            App_RegexFloatMatch.IsFloat(param, out d_value);
                            if (d_value >= d_min && d_value <= d_max)
                            {
                                success = true;
                            }
                            else
                            {
                                success = false;
                            }
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    break;

                default:
                    success = true;
                    break;
            }

            return success;
        }

        //6 - events from Properties page
        //setTime button
        private void button_setTime_Clicked(object sender, RoutedEventArgs e)
        {
            // Writes the current UTC Unix seconds straight to the serial port as a set_time
            // command, without going through OnRequestProperties.
            var now = DateTimeOffset.UtcNow;
            int timestamp = (int)now.ToUnixTimeSeconds();

            SerialInterface.SerialPort.Write("#set_time=" + timestamp + "\r\n");
        }
        //Help all Properties
        private void stackpanel_inner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is a row, and its parent section becomes the active panel. Help appears
            // only when CheckSettings passes for all five sections, and && stops at the first
            // section that fails.
            StackPanel stackpanel_inner = (StackPanel)sender;
            StackPanel stackpanel = (StackPanel)stackpanel_inner.Parent;

            ActiveStackPanel = stackpanel;

            if (CheckSettings(this.stackpanel_deviceOperationSettings, DeviceTypeEnum.SOP, this) &&
                CheckSettings(this.stackpanel_batterySettings, DeviceTypeEnum.SOP, this) &&
                CheckSettings(this.stackpanel_ethernetSettings, DeviceTypeEnum.SOP, this) &&
                CheckSettings(this.stackpanel_slotASettings, DeviceTypeEnum.SOP, this) &&
                CheckSettings(this.stackpanel_slotBSettings, DeviceTypeEnum.SOP, this))
            {
                showHelp(stackpanel_inner);
            }
        }
        //Help combobox values when selected item is changed
        private void combobox_values_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combobox = (ComboBox)sender;
            ComboBoxItem selected_item = (ComboBoxItem)combobox.SelectedItem;

            // A null selection is ignored. A real change highlights the row and shows its Set
            // button at child index 2, after the name and the combo.
            if (selected_item != null)
            {
                var sel = selected_item.Content.ToString();

                StackPanel stackpanel = (StackPanel)combobox.Parent;

                if (stackpanel != null)
                {
                    var parent = (StackPanel)stackpanel.Parent;
                    var index = parent.Children.IndexOf(stackpanel);

                    showHelp(stackpanel);

                    Button button = (Button)stackpanel.Children[2];
                    button.Visibility = Visibility.Visible;
                }
            }
        }
        //Help combobox values when dropdown box is opened -> mouse clicked
        private void combobox_values_DropDownOpened(object sender, System.EventArgs e)
        {
            ComboBox combobox = (ComboBox)sender;
            ComboBoxItem selected_item = (ComboBoxItem)combobox.SelectedItem;

            if (selected_item != null)
            {
                // Keeps the current text before the user picks a new item.
                PreviousSetting = selected_item.Content.ToString();

                StackPanel stackpanel = (StackPanel)combobox.Parent;

                // A row already made active by showHelp skips the CheckSettings calls.
                if (stackpanel == ActiveStackPanel)
                {
                    showHelp(stackpanel);
                }
                else if (CheckSettings(this.stackpanel_deviceOperationSettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_batterySettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_ethernetSettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_slotASettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_slotBSettings, DeviceTypeEnum.SOP, this))
                {
                    showHelp(stackpanel);
                }
            }
        }
        //Help scroll when value is changed
        private void scroll_ScrollValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The sender's parent is the vertical slider panel, and that panel's parent is the
            // row. While the row is being built this is still null, so nothing happens.
            StackPanel innerStackPanel = (StackPanel)((ScrollBar)sender!).Parent;
            StackPanel stackpanel = (StackPanel)innerStackPanel.Parent;

            if (stackpanel != null)
            {
                if (stackpanel == ActiveStackPanel)
                {
                    showHelp(stackpanel);
                    ChangeScrollValue(stackpanel, innerStackPanel, e.NewValue);
                }else if (CheckSettings(this.stackpanel_deviceOperationSettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_batterySettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_ethernetSettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_slotASettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_slotBSettings, DeviceTypeEnum.SOP, this))
                {
                    showHelp(stackpanel);
                    ChangeScrollValue(stackpanel, innerStackPanel, e.NewValue);
                }
            }
        }
        /// <summary>
        /// The first argument is the row and the second is the vertical slider panel. It finds the
        /// property whose localized name equals the row's name text and writes the slider value to
        /// the label: integers are rounded, and doubles are divided by 10 with one decimal, so 37
        /// shows 3.7. It then shows the Set button, at index 2 in a plain row or index 3 when the
        /// row has a fourth child.
        /// </summary>
        void ChangeScrollValue(StackPanel inner, StackPanel panel, double NewValue)
        {
            var index = ((StackPanel)inner.Parent).Children.IndexOf(inner);

            TextBlock t2 = (TextBlock)(((StackPanel)panel.Children[1]).Children[1]);

            // The label text before the change is kept as the previous setting.
            PreviousSetting = t2.Text;


            TextBlock t1 = (TextBlock)inner.Children[0];
            foreach (DeviceProperty dP in Properties)
            {
                if (App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName())) == t1.Text)
                {
                    if (dP.GetValueType() == typeof(int))
                    {
                        var finalVal = Convert.ToInt32(NewValue);
                        t2.Text = finalVal.ToString();
                    }
                    else if (dP.GetValueType() == typeof(double))
                    {
                        var finalVal = Convert.ToDouble(NewValue / 10);
                        finalVal = Math.Round(finalVal, 1);
                        t2.Text = finalVal.ToString("0.0");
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
        //Help textbox values when clicked on
        private void textboxValues_MouseDown(object sender, MouseEventArgs e)
        {
            TextBox textbox = (TextBox)sender;

            PreviousSetting = textbox.Text;

            StackPanel stackpanel = (StackPanel)textbox.Parent;

            if (stackpanel != null)
            {
                if (stackpanel == ActiveStackPanel)
                {
                    showHelp(stackpanel);
                }
                else if (CheckSettings(this.stackpanel_deviceOperationSettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_batterySettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_ethernetSettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_slotASettings, DeviceTypeEnum.SOP, this) &&
                         CheckSettings(this.stackpanel_slotBSettings, DeviceTypeEnum.SOP, this))
                {
                    showHelp(stackpanel);
                }
            }
        }
        //Help textbox values when some text is changed
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            // Normal weight marks unsent text; a send or a refresh sets it back to bold.
            TextBox textform = (TextBox)sender;
            textform.FontWeight = FontWeights.Normal;
            StackPanel stackpanel = (StackPanel)textform.Parent;

            //to make it visible to press button set
            if (stackpanel != null)
            {
                var parent = (StackPanel)stackpanel.Parent;
                var index = parent.Children.IndexOf(stackpanel);

                Button button = new Button();

                // The Set button sits at index 2 or 3 depending on whether the row has a unit
                // child. For any other child count, the new Button created above stays detached,
                // so nothing on screen changes.
                if (stackpanel.Children.Count == 3)
                {
                    button = (Button)stackpanel.Children[2];
                }
                else if (stackpanel.Children.Count == 4)
                {
                    button = (Button)stackpanel.Children[3];
                }

                button.Visibility = Visibility.Visible;

            }
        }

        /// <summary>
        /// Highlights one row and shows its help. Rows in its own section get the plain or
        /// highlight background, and the highlighted row becomes ActiveStackPanel. Rows in every
        /// other section panel of the surrounding container, except the log panel, are reset. The
        /// property is found by comparing its localized name with the row's name text. Settable
        /// properties load their help template from resources under GetHelpName's key; others hide
        /// the name and description.
        /// </summary>
        private void showHelp(StackPanel inner)
        {
            StackPanel stackpanel = (StackPanel)inner.Parent;
            TextBlock textblock = (TextBlock)inner.Children[0];

            StackPanel AllPropertiesStackPanel = (StackPanel)stackpanel.Parent;

            foreach (StackPanel sp in stackpanel.Children)
            {
                if (sp != inner)
                {
                    sp.Background = this.BackgroundBrush;
                }
                else
                {
                    sp.Background = this.HighlightBrush;
                    this.ActiveStackPanel = sp;
                }
            }
            foreach (FrameworkElement child in AllPropertiesStackPanel.Children)
            {
                if (child.GetType() == typeof(StackPanel) && child.Name != "stackpanel_log")
                {
                    foreach (StackPanel sp in ((StackPanel)child).Children)
                    {
                        if (sp != this.ActiveStackPanel)
                        {
                            sp.Background = this.BackgroundBrush;
                        }
                    }
                }
            }

            foreach (var p in Properties)
            {
                var key1 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(p.GetName());
                var key2 = App_LocalizationProvider.GetLocalizationKeyFromEnglish(p.GetDescription());
                if (App_LocalizationProvider.GetLocalizedString(key1) == textblock.Text)
                {
                    if (p.CanISetValue())
                    {
                        App_LocalizationProvider.SetContentID(this.textblock_SelectedPropertyName, key1);
                        App_LocalizationProvider.SetContentID(this.textblock_SelectedPropertyDescription, key2);
                        string HelpName = GetHelpName(p.GetIdentification(), DeviceTypeEnum.SOP, false);
                        contentControl_help.Content = this.Resources[HelpName];
                        textblock_NA.Visibility = Visibility.Collapsed;
                        stackpanel_description.Background = this.HighlightBrush;

                        textblock_SelectedPropertyName.Visibility = Visibility.Visible;
                        textblock_SelectedPropertyDescription.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        textblock_SelectedPropertyName.Visibility = Visibility.Collapsed;
                        textblock_SelectedPropertyDescription.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        //5 - other buttons
        //start/stop cycle button, only for Probe observer...
        private void button_play_Clicked(object sender, RoutedEventArgs e)
        {
            // The button's current content decides the command: the play canvas sends run_cycle,
            // and anything else sends stop_cycle.
            if ((Canvas)button_play.Content == this.Resources["canvas_play"])
            {
                SerialInterface.SerialPort.Write("#run_cycle\r\n");
            }
            else
            {
                SerialInterface.SerialPort.Write("#stop_cycle\r\n");
            }
        }
        /// <summary>
        /// Each section button opens or closes its own panel through ToggleButton with the SOP
        /// device type.
        /// </summary>
        private void button_deviceOperationSettings_Clicked(object sender, RoutedEventArgs e)
        {
            ToggleButton(this.stackpanel_deviceOperationSettings, this.button_deviceOperationSettings, DeviceTypeEnum.SOP, this);
        }
        private void button_batterySettings_Clicked(object sender, RoutedEventArgs e)
        {
            ToggleButton(this.stackpanel_batterySettings, this.button_batterySettings, DeviceTypeEnum.SOP, this);
        }
        private void button_ethernetSettings_Clicked(object sender, RoutedEventArgs e)
        {
            ToggleButton(this.stackpanel_ethernetSettings, this.button_ethernetSettings, DeviceTypeEnum.SOP, this);
        }
        private void button_slotASettings_Clicked(object sender, RoutedEventArgs e)
        {
            ToggleButton(this.stackpanel_slotASettings, this.button_slotASettings, DeviceTypeEnum.SOP, this);
        }
        private void button_slotBSettings_Clicked(object sender, RoutedEventArgs e)
        {
            ToggleButton(this.stackpanel_slotBSettings, this.button_slotBSettings, DeviceTypeEnum.SOP, this);
        }
        private void button_update_Clicked(object sender, RoutedEventArgs e)
        {
            // Detaches the tick handler before the update, so no refreshes run during it; the next
            // Loaded event reattaches it.
            Timer.Elapsed -= OnTimedEvent!;
            UpdateDevice(DeviceTypeEnum.SOP, SerialInterface);
        }
        private void button_exportParams_Clicked(object sender, RoutedEventArgs e)
        {
            ExportParameters(DeviceTypeEnum.SOP, this);
        }
    }
}
