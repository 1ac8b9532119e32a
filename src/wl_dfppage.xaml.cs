/*
 * Shows and edits the dynamic flow profiler settings of the selected device and reads its
 * per-level measurement status, over either a text RS232 link or Modbus. CheckNumberOfCoefs is the
 * entry point. It checks the channel profile and adjusts the layout for the connection type. It
 * then fills the setting boxes from Properties and builds the level list from the profile levels
 * that lie inside the min/max limits. Level values move between device values, which are
 * millimetre distances, and screen levels, computed as SensorHeight minus the distance scaled by
 * LevelRatio. Single-level reads run on the UI thread, while the all-level read runs on a
 * BackgroundWorker that posts progress, tables or export rows back through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace TalveVio
{
    /// <summary>
    /// Logique d'interaction pour WL_DFPPage.xaml
    /// </summary>
    public partial class WL_DFPPage : Page
    {
        /// <summary>
        /// Page that holds ChannelProfile (levels and unit) and textbox_yOffset; its profile
        /// decides whether this page can work at all and which levels are listed.
        /// </summary>
        private WL_ChannelProfilePage WL_ChannelProfilePage;
        /// <summary>
        /// Serial link used for both protocols; its timer and DataReceived handlers are detached
        /// during the status and save exchanges so their reads do not consume the device replies.
        /// </summary>
        private App_SerialInterface SerialInterface;
        /// <summary>
        /// Its SendNewParameter writes an edited value to the device; this page only decides which
        /// string to pass.
        /// </summary>
        private WL_NewSettingsPage NewSettingsPage;
        /// <summary>
        /// Device parameters, matched by identification string when loading and by displayed name
        /// when sending.
        /// </summary>
        List<DeviceProperty> Properties;
        /// <summary>
        /// Main window: source of the selected device index, the unit names, the level formatting
        /// helpers and the blur effect shown behind dialogs.
        /// </summary>
        App_MainWindow mw;

        /// <summary>
        /// Static so that the static getValuesForOneLevel can use it; each page construction
        /// overwrites it for every page.
        /// </summary>
        public static int ModbusID;

        /// <summary>
        /// Limits in the display unit, derived as SensorHeight minus the scaled device value;
        /// GetMeasurementsParameters reads them back from the text boxes and lists only profile
        /// levels strictly between them.
        /// </summary>
        double MinLevel;
        double MaxLevel;
        /// <summary>
        /// Taken from the channel profile page's y offset box; every level conversion here
        /// subtracts from it, so GetDynamicFlowProfilerParameters must have run before any level is
        /// sent.
        /// </summary>
        public double SensorHeight;

        /// <summary>
        /// Last level read, replaced by each single-level read and by each level parsed in an
        /// all-level read.
        /// </summary>
        DynamicFlowProfilerLevel DynamicFlowProfilerLevel;

        /// <summary>
        /// Created by ShowProgressBar and written by UpdateProgressbar; null until the first
        /// all-level read.
        /// </summary>
        App_BytesTransferredProgressBar MeasurementsProgressBar;
        DynamicFlowProfilerLevel[] AllLevels;

        /// <summary>
        /// Set by the button handler before GetAllStatuses and read again in the completion handler
        /// to choose between a success message and showing the export window.
        /// </summary>
        bool ExportMeasurements;
        /// <summary>
        /// Built by the export or import button; FillScrollViewer and ResizeScrollViewer write into
        /// it, so it must exist before an export run starts.
        /// </summary>
        WL_DFPImportExportAllWindow ExportAllWindow;

        /// <summary>
        /// Only runs InitializeComponent; mw, Properties and SerialInterface stay null, so the
        /// other members need the constructor below.
        /// </summary>
        public WL_DFPPage()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        public WL_DFPPage(App_SerialInterface serialInterface, WL_NewSettingsPage settingsPage, List<DeviceProperty> properties, WL_ChannelProfilePage channelProfilePage, int modbusId)
        {
            InitializeComponent();
            mw = (App_MainWindow)Application.Current.MainWindow;
            // Close all is shown only after MakeTable has added more than one table.
            button_closeAll.Visibility = Visibility.Collapsed;

            this.WL_ChannelProfilePage = channelProfilePage;
            this.SerialInterface = serialInterface;
            NewSettingsPage = settingsPage;
            Properties = properties;
            ModbusID = modbusId;
        }

        /// <summary>
        /// Decides whether the page can be used and builds it. When profileLoaded is false, the
        /// profile has no levels, or it has fewer than 15, a warning is shown and the settings,
        /// status and measurement areas are hidden. Otherwise the settings and level list are
        /// loaded. The red tab label marks measurements that predate the profile: it is set here
        /// and cleared only by button_resetAll_Clicked. A later call that finds it red keeps a
        /// warning visible, and a visible warning blocks both read buttons.
        /// </summary>
        public void CheckNumberOfCoefs(bool profileLoaded)
        {
            if (profileLoaded)
            {
                // Tab of the selected device; the colour of its dfp label is state shared between
                // this page and the tab strip.
                WL_TabsPage tabPage = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];

                //missing channel profile
                if (WL_ChannelProfilePage.ChannelProfile.levels == null)
                {
                    tabPage.textblock_dfp.Foreground = Brushes.Red;
                    tabPage.textblock_dfp.FontWeight = FontWeights.Bold;

                    textblock_warning.Text = App_LocalizationProvider.GetLocalizedString("t_define_discharge_params_before_dfp_warning");
                    textblock_warning.Visibility = Visibility.Visible;

                    stackpanel_LVParams.Visibility = Visibility.Collapsed;
                    stackpanel_getStatus.Visibility = Visibility.Collapsed;
                    scrollviewer_measurements.Visibility = Visibility.Collapsed;
                    return;
                }
                //too few coefficients inside profile
                if (WL_ChannelProfilePage.ChannelProfile.levels.Length < 15)
                {
                    tabPage.textblock_dfp.Foreground = Brushes.Red;
                    tabPage.textblock_dfp.FontWeight = FontWeights.Bold;

                    textblock_warning.Text = App_LocalizationProvider.GetLocalizedString("t_more_discharge_params_needed");
                    textblock_warning.Visibility = Visibility.Visible;

                    stackpanel_LVParams.Visibility = Visibility.Collapsed;
                    stackpanel_getStatus.Visibility = Visibility.Collapsed;
                    scrollviewer_measurements.Visibility = Visibility.Collapsed;
                    return;
                }
                // The profile is now long enough, but the label is still red from an earlier
                // check, so the device measurements do not match the current profile; the message
                // depends on whether update was clicked for this device.
                if (tabPage.textblock_dfp.Foreground == Brushes.Red)
                {
                    //needs to get measurements parameters and to update levels and velocities coefficients
                    if (!mw.WLUpdateClicked[mw.SelectedDeviceIndex])
                    {
                        textblock_warning.Text = App_LocalizationProvider.GetLocalizedString("t_profile_has_been_changed");
                    }
                    else
                    {
                        textblock_warning.Text = App_LocalizationProvider.GetLocalizedString("t_export_all_msrs_and_update");

                    }
                    textblock_warning.Visibility = Visibility.Visible;
                }
                else
                {
                    textblock_warning.Visibility = Visibility.Collapsed;
                }

                stackpanel_LVParams.Visibility = Visibility.Visible;
                stackpanel_getStatus.Visibility = Visibility.Visible;
                scrollviewer_measurements.Visibility = Visibility.Visible;

                // Same unit label in all five places, e.g. "[m]" when the profile unit is m.
                string unit = "[" + WL_ChannelProfilePage.ChannelProfile.unit + "]";
                textblock_unit.Text = unit;
                textblock_unit2.Text = unit;
                textblock_levelRangeUnit.Text = unit;
                textblock_minLevelUnit.Text = unit;
                textblock_maxLevelUnit.Text = unit;

                // On RS232, child 1 of each of the four row panels and the export/import buttons
                // are shown. On any other connection they are hidden together with the save-level
                // controls, so that path is never offered over Modbus.
                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
                {
                    //text connection (can write)
                    SetVisibility(stackpanel_desc, 1, Visibility.Visible);
                    SetVisibility(stackpanel_value, 1, Visibility.Visible);
                    SetVisibility(stackpanel_unit, 1, Visibility.Visible);
                    SetVisibility(stackpanel_buttons, 1, Visibility.Visible);
                    button_exportAll.Visibility = Visibility.Visible;
                    button_importAll.Visibility = Visibility.Visible;
                }
                else
                {
                    SetVisibility(stackpanel_desc, 1, Visibility.Collapsed);
                    SetVisibility(stackpanel_value, 1, Visibility.Collapsed);
                    SetVisibility(stackpanel_unit, 1, Visibility.Collapsed);
                    SetVisibility(stackpanel_buttons, 1, Visibility.Collapsed);
                    button_exportAll.Visibility = Visibility.Collapsed;
                    button_importAll.Visibility = Visibility.Collapsed;
                    textblock_save.Visibility = Visibility.Collapsed;
                    combobox_save.Visibility = Visibility.Collapsed;
                    textblock_unit2.Visibility = Visibility.Collapsed;
                    button_saveLevelMeasurements.Visibility = Visibility.Collapsed;
                }

                // Order matters: GetDynamicFlowProfilerParameters writes SensorHeight and the min
                // and max boxes, and GetMeasurementsParameters parses those boxes to filter the
                // levels.
                GetDynamicFlowProfilerParameters();
                GetMeasurementsParameters();
            }
            else
            {
                textblock_warning.Text = App_LocalizationProvider.GetLocalizedString("t_failed_to_load_parameters");
                textblock_warning.Visibility = Visibility.Visible;
                stackpanel_LVParams.Visibility = Visibility.Collapsed;
                stackpanel_getStatus.Visibility = Visibility.Collapsed;
                scrollviewer_measurements.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Relies on the XAML child order; an index past the panel's children throws.
        /// </summary>
        private void SetVisibility(StackPanel panel, int childIndex, Visibility visibility)
        {
            panel.Children[childIndex].Visibility = visibility;
        }

        /// <summary>
        /// Factors from millimetres (or mm/s) to the unit chosen for the selected device, left at 1
        /// when that unit is already mm or mm/s. Device values are multiplied by them for display
        /// and divided by them before sending.
        /// </summary>
        public double LevelRatio = 1;
        public double VelocityRatio = 1;

        public string LevelUnit = "";
        public string VelocityUnit = "";

        /// <summary>
        /// Converts the device properties into the setting controls. Each box gets the device value
        /// in bold with its Set button hidden, and only then gets TextChanged attached, so filling
        /// the boxes does not mark them as edited. A property whose identification matches no case
        /// is ignored. A control whose property is absent keeps its old text and gets no handlers.
        /// </summary>
        public void GetDynamicFlowProfilerParameters()
        {
            SensorHeight = 0;
            // The return value is ignored, so the height is whatever IsFloat writes to its out
            // argument.
            App_RegexFloatMatch.IsFloat(WL_ChannelProfilePage.textbox_yOffset.Text, out SensorHeight);

            LevelUnit = mw.LXunits[mw.SelectedDeviceIndex];
            VelocityUnit = mw.Wunits[mw.SelectedDeviceIndex];

            LevelRatio = 1;
            VelocityRatio = 1;
            if (LevelUnit != "mm")
            {
                // Called only when the unit differs from mm, so the ratio converts millimetres to
                // LevelUnit.
                LevelRatio = mw.GetUnitRatio("mm", LevelUnit, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
            }
            if (VelocityUnit != "mm/s")
            {
                VelocityRatio = mw.GetUnitRatio("mm/s", VelocityUnit, App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
            }

            // The handlers are added again below on every load; taking them off first keeps one
            // copy of each, so one Set click sends the value once.
            foreach (TextBox textbox in new[] { textbox_minLevel, textbox_maxLevel, textbox_ratio, textbox_levelSNR, textbox_velocitySNR })
            {
                textbox.TextChanged -= TextChanged;
            }
            combobox_ratioFilter.SelectionChanged -= SelectionChanged;
            combobox_minVelocity.SelectionChanged -= SelectionChanged;
            foreach (Button button in new[] { button_setMinLevel, button_setMaxLevel, button_setRatioFilter, button_setRatio, button_setLevelSNR, button_setVelocitySNR, button_setMinVelocity })
            {
                button.Click -= button_set_Clicked;
            }

            foreach (DeviceProperty p in Properties)
            {
                // The key found from the English description sets the tooltip text of the matching
                // row.
                string identification = p.GetIdentification();
                string value = p.GetValueString();
                string key = App_LocalizationProvider.GetLocalizationKeyFromEnglish(p.GetDescription());

                switch (identification)
                {
                    case "# dfp_lvl_min_mm":
                        {
                            double coef_value = 0;
                            App_RegexFloatMatch.IsFloat(value, out coef_value);
                            coef_value *= LevelRatio;

                            // The device value is a distance subtracted from the sensor height:
                            // e.g. SensorHeight 3 and a converted value 0.5 give a minimum level
                            // of 2.5.
                            MinLevel = SensorHeight - coef_value;

                            var x = mw.formatLevelStringForDataAndSettings(MinLevel);
                            textbox_minLevel.Text = x;
                            textbox_minLevel.FontWeight = FontWeights.Bold;
                            textbox_minLevel.TextChanged += TextChanged;
                            button_setMinLevel.Click += button_set_Clicked;
                            button_setMinLevel.Visibility = Visibility.Hidden;
                            App_LocalizationProvider.SetContentID(textblock_tooltipMinLevel, key);


                            break;
                        }
                    case "# dfp_lvl_max_mm":
                        {
                            double coef_value = 0;
                            App_RegexFloatMatch.IsFloat(value, out coef_value);
                            coef_value *= LevelRatio;

                            // MaxLevel is derived the same way from the max property.
                            MaxLevel = SensorHeight - coef_value;

                            var x = mw.formatLevelStringForDataAndSettings(MaxLevel);
                            textbox_maxLevel.Text = x;
                            textbox_maxLevel.FontWeight = FontWeights.Bold;
                            textbox_maxLevel.TextChanged += TextChanged;
                            button_setMaxLevel.Click += button_set_Clicked;
                            button_setMaxLevel.Visibility = Visibility.Hidden;
                            App_LocalizationProvider.SetContentID(textblock_tooltipMaxLevel, key);

                            break;
                        }
                    case "# dfp_ratio_fil_en":
                        // Any value other than "0" selects index 1, so the combo box shows only
                        // two states.
                        if (value == "0")
                        {
                            combobox_ratioFilter.SelectedIndex = 0;
                        }
                        else
                        {
                            combobox_ratioFilter.SelectedIndex = 1;
                        }
                        combobox_ratioFilter.SelectionChanged += SelectionChanged;
                        button_setRatioFilter.Click += button_set_Clicked;
                        button_setRatioFilter.Visibility = Visibility.Hidden;
                        App_LocalizationProvider.SetContentID(textblock_tooltipRatioFilter, key);

                        break;
                    case "# dfp_ratio":
                        // Ratio and SNR thresholds are shown as the device sent them, with no unit
                        // conversion.
                        textbox_ratio.Text = value;
                        textbox_ratio.FontWeight = FontWeights.Bold;
                        textbox_ratio.TextChanged += TextChanged;
                        button_setRatio.Click += button_set_Clicked;
                        button_setRatio.Visibility = Visibility.Hidden;
                        App_LocalizationProvider.SetContentID(textblock_tooltipRatioFilterValue, key);

                        break;
                    case "# dfp_lvl_snr_thr":
                        textbox_levelSNR.Text = value;
                        textbox_levelSNR.FontWeight = FontWeights.Bold;
                        textbox_levelSNR.TextChanged += TextChanged;
                        button_setLevelSNR.Click += button_set_Clicked;
                        button_setLevelSNR.Visibility = Visibility.Hidden;
                        App_LocalizationProvider.SetContentID(textblock_tooltipLevelSNR, key);

                        break;
                    case "# dfp_vel_snr_thr":
                        textbox_velocitySNR.Text = value;
                        textbox_velocitySNR.FontWeight = FontWeights.Bold;
                        textbox_velocitySNR.TextChanged += TextChanged;
                        button_setVelocitySNR.Click += button_set_Clicked;
                        button_setVelocitySNR.Visibility = Visibility.Hidden;
                        App_LocalizationProvider.SetContentID(textblock_tooltipVelocitySNR, key);

                        break;
                    case "# dfp_low_vel_as_main":
                        if (value == "0")
                        {
                            combobox_minVelocity.SelectedIndex = 0;
                        }
                        else
                        {
                            combobox_minVelocity.SelectedIndex = 1;
                        }
                        combobox_minVelocity.SelectionChanged += SelectionChanged;
                        button_setMinVelocity.Click += button_set_Clicked;
                        button_setMinVelocity.Visibility = Visibility.Hidden;
                        App_LocalizationProvider.SetContentID(textblock_tooltipMinVelocity, key);

                        break;
                }
            }
        }
        /// <summary>
        /// Rebuilds both level lists from the profile levels, in reverse profile order, keeping
        /// only those strictly between MinLevel and MaxLevel as parsed from the boxes. Example:
        /// limits 0.5 and 2.0 and profile levels 0.2, 0.8, 1.5, 2.0 are visited as 2.0, 1.5, 0.8,
        /// 0.2, and the lists hold 1.5 and 0.8; 2.0 is left out because the bounds are exclusive.
        /// Both lists are filled in step, so one index names the same level in each.
        /// </summary>
        private void GetMeasurementsParameters()
        {
            // Removes from both boxes as many items as the level box holds, one at a time from the
            // front.
            int nb = combobox_level.Items.Count;
            for (int i = 0; i < nb; i++)
            {
                combobox_level.Items.RemoveAt(0);
                combobox_save.Items.RemoveAt(0);
            }
            App_RegexFloatMatch.IsFloat(textbox_minLevel.Text, out MinLevel);
            App_RegexFloatMatch.IsFloat(textbox_maxLevel.Text, out MaxLevel);

            int length = WL_ChannelProfilePage.ChannelProfile.levels.Length;
            for (int i = 0; i < length; i++)
            {
                var num = WL_ChannelProfilePage.ChannelProfile.levels[length - 1 - i];
                if (num > MinLevel && num < MaxLevel)
                {
                    var x = mw.formatLevelStringForChannelProfile(num);
                    combobox_level.Items.Add(x);
                    combobox_save.Items.Add(x);
                }
            }
            combobox_level.SelectedIndex = 0;
            combobox_save.SelectedIndex = 0;
            try
            {
                // Shows the first and last listed level, e.g. "1.5 - 0.8"; when no level is
                // listed, Items[0] throws and the catch leaves the old range text in place.
                textblock_levelRange.Text = combobox_level.Items[0].ToString() + " - " + combobox_level.Items[combobox_level.Items.Count - 1].ToString();
            }
            catch
            { }
        }

        /// <summary>
        /// button_allLevels_Clicked queues this on the dispatcher, so it runs before the tables of
        /// the new read are added.
        /// </summary>
        public void ClearStackpanel()
        {
            int length = stackpanel_measurements.Children.Count;
            for (int i = 0; i < length; i++)
            {
                stackpanel_measurements.Children.RemoveAt(0);
            }
            button_closeAll.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Normal weight marks a value edited since it was loaded or sent, and button_set_Clicked
        /// restores bold. The Set button is found as child 3 of the text box's panel, so every
        /// edited row must keep that layout.
        /// </summary>
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            textbox.FontWeight = FontWeights.Normal;
            ((Button)((StackPanel)textbox.Parent).Children[3]).Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Same layout rule for combo boxes: child 3 of the parent panel must be the Set button.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            ((Button)((StackPanel)cb.Parent).Children[3]).Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sends one edited setting. The value is the last TextBox text or ComboBox item content in
        /// the row. Level limits are converted back to the device form: SensorHeight 2000, a box
        /// value 1500 and LevelRatio 1 send 500. Every matching property is sent, and successful
        /// keeps only the result of the last send, which alone decides whether the Set button is
        /// hidden.
        /// </summary>
        private void button_set_Clicked(object sender, RoutedEventArgs e)
        {
            bool successful = false;
            Button button = (Button)sender;

            // get textboxes params
            StackPanel sp = (StackPanel)button.Parent;
            // The label text is matched against the property names, as written in the XAML labels
            // or localized, to find the property. Renaming a label breaks the lookup, and in that
            // case nothing is sent.
            TextBlock tb = (TextBlock)sp.Children[0];

            string newValue = "";

            foreach (var item in sp.Children)
            {
                if (item.GetType() == typeof(TextBox))
                {
                    TextBox t = (TextBox)item;
                    // Bold is set before the send, so a box looks unchanged even when the send
                    // fails; the Set button then stays visible.
                    t.FontWeight = FontWeights.Bold;
                    newValue = t.Text;
                }
                else if (item.GetType() == typeof(ComboBox))
                {
                    // The selected item must be a ComboBoxItem; its Content text is what the
                    // device receives.
                    newValue = (((ComboBox)item).SelectedItem as ComboBoxItem).Content.ToString();
                }
            }

            //find corresponding device property
            foreach (var item in Properties)
            {
                if (item.GetName() == tb.Text || App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(item.GetName())) == tb.Text)
                {
                    // A new limit changes which profile levels are listed, so the warning asks for
                    // a reset; while it shows, both level read buttons refuse to run.
                    if (item.GetIdentification() == "# dfp_lvl_min_mm" || item.GetIdentification() == "# dfp_lvl_max_mm")
                    {
                        textblock_warning.Text = App_LocalizationProvider.GetLocalizedString("t_msrs_need_to_be_reset");
                        textblock_warning.Visibility = Visibility.Visible;

                        double num = 0;
                        if (item.GetIdentification() == "# dfp_lvl_min_mm")
                        {
                            // The value is read back from the box rather than taken from newValue,
                            // and x.ToString() formats with the current culture.
                            App_RegexFloatMatch.IsFloat(textbox_minLevel.Text, out num);
                            double x = SensorHeight - num;
                            x /= LevelRatio;

                            newValue = x.ToString();

                            successful = NewSettingsPage.SendNewParameter(newValue, item);
                        }
                        else
                        {
                            App_RegexFloatMatch.IsFloat(textbox_maxLevel.Text, out num);
                            double x = SensorHeight - num;
                            x /= LevelRatio;

                            newValue = x.ToString();

                            successful = NewSettingsPage.SendNewParameter(newValue, item);
                        }
                    }

                    else
                    {
                        successful = NewSettingsPage.SendNewParameter(newValue, item);
                    }
                }
            }

            if (successful)
            {
                button.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reads the status of one level, given as a device value, into three string arrays. On
        /// RS232 it sends one command, gathers text until the outgoing block appears, then cuts the
        /// status line and the lines after the incoming and outgoing headers and splits them at
        /// commas. On Modbus it writes the level to a register, retrying up to three more times a
        /// second apart, then reads the device's status, incoming and outgoing registers one at a
        /// time.
        /// </summary>
        public static void getValuesForOneLevel(double levelToSend, App_SerialInterface SerialInterface, out string[] dfp_status_values, out string[] dfp_incoming_values, out string[] dfp_outgoing_values)
        {
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                //Ask status of a level
                string command = "#dfp_get_status_lvl_mm=" + levelToSend.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";

                // Stale bytes are dropped so the text parsed below belongs to this command.
                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write(command);

                string msr_stats = "";
                // Up to three reads with one-second pauses, stopping early once the outgoing block
                // has started; the read after the loop picks up what arrived during the last
                // pause.
                for (int i = 3; !msr_stats.Contains("outgoing_status_lvl") && i > 0; i--)
                {
                    msr_stats += SerialInterface.SerialPort.ReadExisting();
                    Thread.Sleep(1000);
                }
                msr_stats += SerialInterface.SerialPort.ReadExisting();

                int startIndex = 0;
                int endIndex = 0;

                //status
                string status_start_string = "#dfp_status_lvl:";
                // Each cut takes the text after a marker up to the next CRLF. If a marker is
                // missing, IndexOf's -1 shifts the start, and the cut may take other text or
                // throw; a throw reaches the caller, and button_level_Clicked shows the failure
                // message for it.
                startIndex = msr_stats.IndexOf(status_start_string) + status_start_string.Length;
                endIndex = msr_stats.IndexOf("\r\n", startIndex);
                string dfp_status_string = msr_stats.Substring(startIndex, endIndex - startIndex);
                dfp_status_values = dfp_status_string.Split(',');

                //incoming status
                string dfp_incoming_string_start_string = "#dfp_msr_incoming_status_lvl:\r\n";
                startIndex = msr_stats.IndexOf(dfp_incoming_string_start_string) + dfp_incoming_string_start_string.Length;
                endIndex = msr_stats.IndexOf("\r\n", startIndex);
                string dfp_incoming_string = msr_stats.Substring(startIndex, endIndex - startIndex);
                dfp_incoming_values = dfp_incoming_string.Split(',');

                //outgoing status
                string dfp_outgoing_values_start_string = "#dfp_msr_outgoing_status_lvl:\r\n";
                startIndex = msr_stats.IndexOf(dfp_outgoing_values_start_string) + dfp_outgoing_values_start_string.Length;
                endIndex = msr_stats.IndexOf("\r\n", startIndex);
                string dfp_outgoing_values_string = msr_stats.Substring(startIndex, endIndex - startIndex);
                dfp_outgoing_values = dfp_outgoing_values_string.Split(',');
            }
            else
            {
                //Ask status of a level
                App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
                // The register lists come from the main window's selected device rather than from
                // a device passed in.
                RalsatraDevice currentDevice = mw.ConnectedDevices[mw.SelectedDeviceIndex];

                int[] status_registers = currentDevice.GetDynamicFlowProfilerStatusRegisters();
                int[] incoming_registers = currentDevice.GetDynamicFlowProfilerIncomingRegisters();
                int[] outgoing_registers = currentDevice.GetDynamicFlowProfilerOutgoingRegisters();

                // The fixed sizes match what GetStatus indexes (up to 8, 4 and 4); any entry whose
                // read does not return ReadOK stays null.
                dfp_status_values = new string[9];
                dfp_incoming_values = new string[5];
                dfp_outgoing_values = new string[5];

                // The cast to ushort drops the fraction: a level of 500.7 is written as 500.
                SerialInterface.ModbusWriteFunction((byte)ModbusID, 2144, (ushort)levelToSend);
                for (int i = 3; SerialInterface.modbusResponse.Response != App_SerialInterface.ModbusResponseType.WriteOK && i > 0; i--)
                {
                    SerialInterface.ModbusWriteFunction((byte)ModbusID, 2144, (ushort)levelToSend);
                    Thread.Sleep(1000);
                }

                // If no write succeeded, no register is read and all three arrays stay full of
                // nulls.
                if (SerialInterface.modbusResponse.Response == App_SerialInterface.ModbusResponseType.WriteOK)
                {
                    //ask all statuses
                    for (int i = 0; i < status_registers.Length; i++)
                    {
                        SerialInterface.ModbusReadFunction((byte)ModbusID, (ushort)(status_registers[i]), 1);
                        if (SerialInterface.modbusResponse.Response == App_SerialInterface.ModbusResponseType.ReadOK)
                        {
                            dfp_status_values[i] = SerialInterface.modbusResponse.ValuesOut[0].ToString();
                        }
                    }
                    for (int i = 0; i < incoming_registers.Length; i++)
                    {
                        SerialInterface.ModbusReadFunction((byte)ModbusID, (ushort)(incoming_registers[i]), 1);
                        if (SerialInterface.modbusResponse.Response == App_SerialInterface.ModbusResponseType.ReadOK)
                        {
                            dfp_incoming_values[i] = SerialInterface.modbusResponse.ValuesOut[0].ToString();
                        }
                    }
                    for (int i = 0; i < outgoing_registers.Length; i++)
                    {
                        SerialInterface.ModbusReadFunction((byte)ModbusID, (ushort)(outgoing_registers[i]), 1);
                        if (SerialInterface.modbusResponse.Response == App_SerialInterface.ModbusResponseType.ReadOK)
                        {
                            dfp_outgoing_values[i] = SerialInterface.modbusResponse.ValuesOut[0].ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads and shows one level. Otherwise it disables the five action buttons, detaches the
        /// timer and DataReceived handlers, converts the chosen display level back to a device
        /// value, reads it and adds a table. Any exception in the read, parse or table step shows
        /// the failure message. In both outcomes the buttons and handlers are restored afterwards.
        /// </summary>
        private void button_level_Clicked(object sender, RoutedEventArgs e)
        {
            //needs to get coefs first
            if (textblock_warning.Visibility == Visibility.Visible)
            {
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", textblock_warning.Text, App_MessageBoxWindow.MessageBoxButton.OK);
                mw.Effect = null;
                mw.Activate();
            }
            // No level may be selected, for example when no profile level lies inside the limits.
            else if (combobox_level.SelectedItem != null)
            {
                button_level.IsEnabled = false;
                button_allLevels.IsEnabled = false;
                button_exportAll.IsEnabled = false;
                button_importAll.IsEnabled = false;
                button_resetAll.IsEnabled = false;

                string text = combobox_level.SelectedItem.ToString();
                double num = 0;
                App_RegexFloatMatch.IsFloat(text, out num);
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;

                Thread.Sleep(1000); //wait 1 period to make sure there is no readExisting while getting all level status

                SerialInterface.SerialPort.DiscardInBuffer();

                // Inverse of the display conversion: SensorHeight 3, chosen level 2.5 and
                // LevelRatio 0.001 give (3 - 2.5) / 0.001 = 500.
                double levelToSend = ((SensorHeight - num) / LevelRatio);

                // These arrays are replaced by the out arguments of getValuesForOneLevel.
                string[] dfp_status_values = new string[9];
                string[] dfp_incoming_values = new string[5];
                string[] dfp_outgoing_values = new string[5];

                // The table is labelled with the chosen display level, reformatted, not with the
                // device value.
                var level = mw.formatLevelStringForDataAndSettings(num);
                try
                {
                    getValuesForOneLevel(levelToSend, SerialInterface, out dfp_status_values, out dfp_incoming_values, out dfp_outgoing_values);
                    this.DynamicFlowProfilerLevel = GetStatus(level, dfp_status_values, dfp_incoming_values, dfp_outgoing_values);
                    MakeTable(this.DynamicFlowProfilerLevel);
                }
                catch
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_load_msr_fail"));
                    mw.Effect = null;
                    mw.Activate();
                }

                button_level.IsEnabled = true;
                button_allLevels.IsEnabled = true;
                button_exportAll.IsEnabled = true;
                button_importAll.IsEnabled = true;
                button_resetAll.IsEnabled = true;

                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;
            }
        }

        /// <summary>
        /// Named delegate types let the worker pass these methods, with their arguments, to
        /// Dispatcher.BeginInvoke, which takes a Delegate.
        /// </summary>
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        /// <summary>
        /// Runs on the UI thread through the dispatcher and needs ShowProgressBar to have created
        /// MeasurementsProgressBar first.
        /// </summary>
        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            MeasurementsProgressBar.progressBar_bytes.Maximum = maxValue;
            MeasurementsProgressBar.progressBar_bytes.Value = currentValue;
            MeasurementsProgressBar.textblock_percent.Text = text;
        }
        public delegate void OpenCloseProgressBarDelegate(string text);
        /// <summary>
        /// ShowDialog blocks this dispatcher call but runs a nested message loop, so the progress
        /// updates and tables the worker queues afterwards still run, in order, while the dialog is
        /// open; CloseProgressBar ends it.
        /// </summary>
        public void ShowProgressBar(string text)
        {
            MeasurementsProgressBar = new App_BytesTransferredProgressBar();
            MeasurementsProgressBar.textblock_percent.Text = text;
            mw.Effect = new BlurEffect();
            MeasurementsProgressBar.ShowDialog();
        }
        public void CloseProgressBar(string text)
        {
            // The null check covers a close request made before any progress bar was created.
            if (MeasurementsProgressBar != null)
            {
                MeasurementsProgressBar.Close();
            }
        }

        public delegate void FillScrollViewerDelegate(DynamicFlowProfilerLevel dynamicFlowProfilerLevel);
        public void FillScrollViewer(DynamicFlowProfilerLevel dynamicFlowProfilerLevel)
        {
            TextBlock tb = new TextBlock();
            StackPanel minsp = new StackPanel();
            StackPanel createSp = new StackPanel();
            StackPanel mainSp = new StackPanel();
            ScrollBar scrollBar = new ScrollBar();

            double maxSNR = Convert.ToDouble(dynamicFlowProfilerLevel.status5);

            tb.Text = dynamicFlowProfilerLevel.status0 + " " + dynamicFlowProfilerLevel.levelUnit;
            tb.Foreground = Brushes.White;
            tb.Width = 120;
            tb.VerticalAlignment = VerticalAlignment.Top;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.Margin = new Thickness(0, 5, 0, 0);

            scrollBar.Minimum = 0;
            scrollBar.Maximum = maxSNR;
            scrollBar.Value = maxSNR / 2;
            scrollBar.Orientation = Orientation.Horizontal;
            scrollBar.Height = 20f;

            // Value changes are handled by the export window, which owns the rows added here.
            scrollBar.ValueChanged += ExportAllWindow.scrollbar_ValueChanged;

            TextBlock tb_min = new TextBlock();
            TextBlock tb_middle = new TextBlock();
            TextBlock tb_max = new TextBlock();

            tb_min.Foreground = Brushes.White;
            tb_middle.Foreground = Brushes.White;
            tb_max.Foreground = Brushes.White;

            tb_min.Width = 100;
            tb_middle.Width = 100;
            tb_max.Width = 100;

            tb_min.VerticalAlignment = VerticalAlignment.Center;
            tb_middle.VerticalAlignment = VerticalAlignment.Center;
            tb_max.VerticalAlignment = VerticalAlignment.Center;

            tb_min.TextAlignment = TextAlignment.Left;
            tb_middle.TextAlignment = TextAlignment.Center;
            tb_max.TextAlignment = TextAlignment.Right;

            tb_min.Text = ((int)0).ToString();
            tb_middle.Text = Convert.ToInt32(maxSNR / 2).ToString();
            tb_max.Text = maxSNR.ToString();

            minsp.Orientation = Orientation.Horizontal;
            minsp.Children.Add(tb_min);
            minsp.Children.Add(tb_middle);
            minsp.Children.Add(tb_max);

            createSp.Width = 300;
            createSp.Children.Add(scrollBar);
            createSp.Children.Add(minsp);

            createSp.VerticalAlignment = VerticalAlignment.Top;
            createSp.HorizontalAlignment = HorizontalAlignment.Right;

            mainSp.Orientation = Orientation.Horizontal;
            mainSp.Width = 420;
            mainSp.VerticalAlignment = VerticalAlignment.Top;
            mainSp.HorizontalAlignment = HorizontalAlignment.Center;
            mainSp.Margin = new Thickness(0, 0, 0, 20);
            mainSp.Children.Add(tb);
            mainSp.Children.Add(createSp);

            ExportAllWindow.stackpanel_levels.Children.Add(mainSp);
        }

        public delegate void ResizeScrollViewerDelegate();
        /// <summary>
        /// Shrinks the export window to its content when the rows, file name text and export button
        /// need less than the scroll viewer's current height, then centres it on the main window.
        /// E.g. rows 300 + margin 10 + text 20 + margin 5 + button 30 = 365 &lt; 500 gives a viewer
        /// of 370; with title and select text adding 60, the panel is 430 and the window 450.
        /// Taller content leaves every size unchanged.
        /// </summary>
        public void ResizeScrollViewer()
        {
            double windowHeight = ExportAllWindow.Height;
            double windowStackpanelHeight = ExportAllWindow.stackpanel_export.Height;

            double scrollViewerHeight = ExportAllWindow.scrollviewer_levels.Height;
            double scrollViewerActualHeight = ExportAllWindow.scrollviewer_levels.ActualHeight;

            double titleHeight = ExportAllWindow.textblock_title.Height;
            double titleMarginBottom = ExportAllWindow.textblock_title.Margin.Bottom;

            double selectTextHeight = ExportAllWindow.textblock_select.Height;
            double selectTextMarginBottom = ExportAllWindow.textblock_select.Margin.Bottom;

            double levelsStackPanelActualHeight = ExportAllWindow.stackpanel_levels.ActualHeight;
            double levelsStackPanelMarginBottom = ExportAllWindow.stackpanel_levels.Margin.Bottom;

            double saveTextHeight = ExportAllWindow.textblock_filename_desc.ActualHeight;
            double saveTextMarginBottom = ExportAllWindow.textblock_filename_desc.Margin.Bottom;

            double buttonExportHeight = ExportAllWindow.button_export.ActualHeight;

            if (levelsStackPanelActualHeight + levelsStackPanelMarginBottom + saveTextHeight + saveTextMarginBottom + buttonExportHeight < scrollViewerActualHeight)
            {
                scrollViewerHeight = levelsStackPanelActualHeight + levelsStackPanelMarginBottom + saveTextHeight + saveTextMarginBottom + buttonExportHeight + 5;
                windowStackpanelHeight = scrollViewerHeight + titleHeight + titleMarginBottom + selectTextHeight + selectTextMarginBottom;
                windowHeight = windowStackpanelHeight + 20;

                ExportAllWindow.Height = windowHeight;
                ExportAllWindow.stackpanel_export.Height = windowStackpanelHeight;
                ExportAllWindow.scrollviewer_levels.Height = scrollViewerHeight;

                //update window position
                double mwHeight = mw.Height;
                double mwWidth = mw.Width;
                double WidthSetterHeight = ExportAllWindow.Height;
                double WidthSetterWidth = ExportAllWindow.Width;

                // Example: a main window at top 100 with height 800 and a 450-high export window
                // give top 100 + 400 - 225 = 275.
                ExportAllWindow.Top = mw.Top + (mwHeight / 2 - WidthSetterHeight / 2);
                ExportAllWindow.Left = mw.Left + (mwWidth / 2 - WidthSetterWidth / 2);
            }
        }

        #region Buttons Clicked

        public delegate void ClearStackPanelDelegate();

        /// <summary>
        /// Reads every listed level into tables. Otherwise it disables the buttons, queues the
        /// clearing of old tables and starts GetAllStatuses in display mode. The buttons are
        /// re-enabled by the worker's completion handler on RS232, or directly inside
        /// GetAllStatuses on Modbus.
        /// </summary>
        private void button_allLevels_Clicked(object sender, RoutedEventArgs e)
        {
            //needs to get coefs first
            if (textblock_warning.Visibility == Visibility.Visible)
            {
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", textblock_warning.Text, App_MessageBoxWindow.MessageBoxButton.OK);
                mw.Effect = null;
                mw.Activate();
            }
            else
            {
                button_level.IsEnabled = false;
                button_allLevels.IsEnabled = false;
                button_exportAll.IsEnabled = false;
                button_importAll.IsEnabled = false;
                button_resetAll.IsEnabled = false;

                Dispatcher dispatcher = Application.Current.Dispatcher;
                var clearStackpanel = new ClearStackPanelDelegate(ClearStackpanel);
                dispatcher.BeginInvoke(clearStackpanel); // make sure to clear stackpanel before launching delegate that will add levels to avoid them no being updated properly

                ExportMeasurements = false;
                GetAllStatuses(ExportMeasurements);
            }
        }

        /// <summary>
        /// Requests all level statuses with one command and parses them on a BackgroundWorker. The
        /// reply is split at each status marker, and the first piece, the text before the first
        /// marker, is skipped. Pieces are taken from last to first while labels are taken from the
        /// first combo box item on, so the last piece is labelled with item 0. Each level becomes a
        /// table, or an export row when export is true.
        /// </summary>
        private void GetAllStatuses(bool export)
        {
            // The timer handler is detached here and reattached in the completion handler. Over
            // Modbus no worker runs, so on that path the timer handler and the disabled buttons
            // are restored directly.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            // This pause runs on the calling UI thread.
            Thread.Sleep(1000); //wait 1 period to make sure there is no readExisting while getting all level status
            SerialInterface.SerialPort.DiscardInBuffer();

            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                // Created on the UI thread, so its completion handler runs there and can touch the
                // buttons directly.
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.RunWorkerCompleted += bgw_export_RunWorkerCompleted;

                bgw.DoWork += delegate (object s, DoWorkEventArgs arg)
                {
                    Dispatcher dispatcher = Application.Current.Dispatcher;
                    var makeTable = new MakeTableDelegate(MakeTable);
                    var openCloseProgressBar = new OpenCloseProgressBarDelegate(ShowProgressBar);
                    var updateProgressbar = new UpdateProgressDelegate(UpdateProgressbar);
                    var fillScrollViewer = new FillScrollViewerDelegate(FillScrollViewer);
                    var resizeScrollViewer = new ResizeScrollViewerDelegate(ResizeScrollViewer);

                    // The progress dialog is queued first, so every later BeginInvoke from this
                    // worker runs after it has been created.
                    dispatcher.BeginInvoke(openCloseProgressBar, App_LocalizationProvider.GetLocalizedString("t_preparing_to_get_msr_statuses") + "...");
                    Thread.Sleep(500);

                    string msr_stats = "";

                    // The first and last entries of the level box give the markers that end the
                    // wait; with an empty list Items[0] throws inside DoWork, and the completion
                    // handler reports failure.
                    var firstKey = (string)combobox_level.Items[0];
                    var lastKey = (string)combobox_level.Items[combobox_level.Items.Count - 1];
                    double firstLevel = 0;
                    double secondLevel = 0;

                    App_RegexFloatMatch.IsFloat(firstKey, out firstLevel);
                    App_RegexFloatMatch.IsFloat(lastKey, out secondLevel);

                    double firstLevelDfp = SensorHeight - firstLevel;
                    double secondLevelDfp = SensorHeight - secondLevel;

                    string firstLevelResponse = "#dfp_status_lvl:" + firstLevelDfp.ToString();
                    string lastLevelResponse = "#dfp_status_lvl:" + secondLevelDfp.ToString();

                    firstLevelDfp /= LevelRatio;
                    secondLevelDfp /= LevelRatio;

                    // 100 polls of 100 ms cap the wait at about ten seconds, plus the final second
                    // below.
                    int timeToWait = 100;

                    // DataReceived is detached here, on the worker thread, and reattached in the
                    // completion handler.
                    SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
                    SerialInterface.SerialPort.Write("#dfp_get_status_all\r\n");
                    msr_stats += SerialInterface.SerialPort.ReadExisting();
                    for (; (!msr_stats.Contains(firstLevelResponse) || !msr_stats.Contains(lastLevelResponse)) && timeToWait > 0; timeToWait--)
                    {
                        msr_stats += SerialInterface.SerialPort.ReadExisting();
                        Thread.Sleep(100);
                    }

                    Thread.Sleep(1000);
                    msr_stats += SerialInterface.SerialPort.ReadExisting();
                    // Stays false until every listed level is parsed; if the reply has fewer
                    // pieces than levels, the loop ends with this value.
                    arg.Result = false;

                    AllLevels = new DynamicFlowProfilerLevel[combobox_level.Items.Count];

                    string[] validity_to_get = msr_stats.Split(new string[] { "#dfp_status_lvl:" }, StringSplitOptions.None);
                    //throw away first element

                    int k = 0;

                    try
                    {
                        for (int i = validity_to_get.Length - 1; i > 0; i--)
                        {
                            int startIndex = 0;
                            int endIndex = 0;

                            //status
                            endIndex = validity_to_get[i].IndexOf("\r\n", startIndex);
                            string dfp_status_string = validity_to_get[i].Substring(startIndex, endIndex - startIndex);
                            string[] dfp_status_values = dfp_status_string.Split(',');

                            //incoming status
                            string dfp_incoming_string_start_string = "#dfp_msr_incoming_status_lvl:\r\n";
                            startIndex = validity_to_get[i].IndexOf(dfp_incoming_string_start_string) + dfp_incoming_string_start_string.Length;
                            endIndex = validity_to_get[i].IndexOf("\r\n", startIndex);
                            string dfp_incoming_string = validity_to_get[i].Substring(startIndex, endIndex - startIndex);
                            string[] dfp_incoming_values = dfp_incoming_string.Split(',');

                            //outgoing status
                            string dfp_outgoing_values_start_string = "#dfp_msr_outgoing_status_lvl:\r\n";
                            startIndex = validity_to_get[i].IndexOf(dfp_outgoing_values_start_string) + dfp_outgoing_values_start_string.Length;
                            endIndex = validity_to_get[i].IndexOf("\r\n", startIndex);
                            string dfp_outgoing_values_string = validity_to_get[i].Substring(startIndex, endIndex - startIndex);
                            string[] dfp_outgoing_values = dfp_outgoing_values_string.Split(',');

                            // The label comes from the item list, not from the reply, so there
                            // must be one piece per item.
                            string level = combobox_level.Items[k].ToString();
                            this.DynamicFlowProfilerLevel = GetStatus(level, dfp_status_values, dfp_incoming_values, dfp_outgoing_values);

                            // The progress text reads e.g. "3/12", with value 3 and maximum 12.
                            dispatcher.BeginInvoke(updateProgressbar, App_LocalizationProvider.GetLocalizedString("t_getting_msr_status") + " " + (k + 1).ToString() + "/" + combobox_level.Items.Count.ToString(), (k + 1), combobox_level.Items.Count);

                            if (!export)
                            {
                                dispatcher.BeginInvoke(makeTable, this.DynamicFlowProfilerLevel);
                            }
                            else
                            {
                                dispatcher.BeginInvoke(fillScrollViewer, this.DynamicFlowProfilerLevel);
                            }

                            // A 750 ms pause per level, so 12 levels take at least nine seconds
                            // after the reply arrives.
                            Thread.Sleep(750);

                            k++;
                            // Success needs one piece per listed item; any extra pieces at the
                            // front of the reply are left unread.
                            if (k == combobox_level.Items.Count)
                            {
                                if (export) { dispatcher.BeginInvoke(resizeScrollViewer); }
                                arg.Result = true;
                                return;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // k reaches the item count only through the return above, so every
                        // exception here ends with Result false.
                        if (k < combobox_level.Items.Count)
                        {
                            arg.Result = false;
                        }
                    }

                }; //dowork function end


                bgw.RunWorkerAsync();
            }
            else
            {
                button_level.IsEnabled = true;
                button_allLevels.IsEnabled = true;
                button_exportAll.IsEnabled = true;
                button_importAll.IsEnabled = true;
                button_resetAll.IsEnabled = true;
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            }
        }
        /// <summary>
        /// Runs on the UI thread after DoWork. It re-enables the buttons, queues closing of the
        /// progress dialog, reports the outcome and reattaches the handlers detached for the run.
        /// After a successful export run it shows the export window instead of a message.
        /// </summary>
        private void bgw_export_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The Result is set on every path through the worker. If DoWork itself threw, the
            // load is treated as failed.
            var df = e.Error == null && (bool)e.Result;
            Dispatcher dispatcher = Application.Current.Dispatcher;
            var openCloseProgressBar = new OpenCloseProgressBarDelegate(CloseProgressBar);

            button_level.IsEnabled = true;
            button_allLevels.IsEnabled = true;
            button_exportAll.IsEnabled = true;
            button_importAll.IsEnabled = true;
            button_resetAll.IsEnabled = true;
            dispatcher.BeginInvoke(openCloseProgressBar, "");

            if (df == true)
            {
                if (!ExportMeasurements)
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_load_msr_success"));
                    mw.Effect = null;
                    mw.Activate();
                }
                else
                {
                    ExportAllWindow.Show();
                }
            }
            else
            {
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_load_all_msrs_fail"));
                mw.Effect = null;
                mw.Activate();
            }
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            // Removing before adding leaves exactly one DataReceived subscription, whether or not
            // the worker got as far as detaching it.
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;
        }
        /// <summary>
        /// Builds a level record from the three split replies. The first five status fields are
        /// device distances turned into display levels as SensorHeight - LevelRatio x value (e.g. 3
        /// - 0.001 x 500 = 2.5). Fields 1 and 2 go to status2 and status1, and fields 3 and 4 to
        /// status4 and status3. Status fields 5 to 8 and incoming/outgoing fields 0 and 4 are
        /// copied as text, while fields 1 to 3 of those are scaled by VelocityRatio. Arrays shorter
        /// than 9, 5 and 5 entries make the indexing throw.
        /// </summary>
        public DynamicFlowProfilerLevel GetStatus(string level, string[] dfp_status_values, string[] dfp_incoming_values, string[] dfp_outgoing_values)
        {
            DynamicFlowProfilerLevel dfpLvl = new DynamicFlowProfilerLevel()
            {
                sensorHeight = SensorHeight.ToString(),
                level = level,
                levelUnit = mw.LXunits[mw.SelectedDeviceIndex],
                velocityUnit = mw.Wunits[mw.SelectedDeviceIndex],
            };

            double s0 = 0, s1 = 0, s2 = 0, s3 = 0, s4 = 0, i1 = 0, i2 = 0, i3 = 0, o1 = 0, o2 = 0, o3 = 0;

            App_RegexFloatMatch.IsFloat(dfp_status_values[0], out s0);
            App_RegexFloatMatch.IsFloat(dfp_status_values[1], out s1);
            App_RegexFloatMatch.IsFloat(dfp_status_values[2], out s2);
            App_RegexFloatMatch.IsFloat(dfp_status_values[3], out s3);
            App_RegexFloatMatch.IsFloat(dfp_status_values[4], out s4);
            App_RegexFloatMatch.IsFloat(dfp_incoming_values[1], out i1);
            App_RegexFloatMatch.IsFloat(dfp_incoming_values[2], out i2);
            App_RegexFloatMatch.IsFloat(dfp_incoming_values[3], out i3);
            App_RegexFloatMatch.IsFloat(dfp_outgoing_values[1], out o1);
            App_RegexFloatMatch.IsFloat(dfp_outgoing_values[2], out o2);
            App_RegexFloatMatch.IsFloat(dfp_outgoing_values[3], out o3);

            dfpLvl.status0 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * s0);
            dfpLvl.status2 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * s1);
            dfpLvl.status1 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * s2);
            dfpLvl.status4 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * s3);
            dfpLvl.status3 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * s4);
            dfpLvl.status5 = dfp_status_values[5];
            dfpLvl.status6 = dfp_status_values[6];
            dfpLvl.status7 = dfp_status_values[7];
            dfpLvl.status8 = dfp_status_values[8];
            dfpLvl.incoming0 = dfp_incoming_values[0];
            dfpLvl.incoming1 = (VelocityRatio * i1).ToString();
            dfpLvl.incoming2 = (VelocityRatio * i2).ToString();
            dfpLvl.incoming3 = (VelocityRatio * i3).ToString();
            dfpLvl.incoming4 = dfp_incoming_values[4];
            dfpLvl.outgoing0 = dfp_outgoing_values[0];
            dfpLvl.outgoing1 = (VelocityRatio * o1).ToString();
            dfpLvl.outgoing2 = (VelocityRatio * o2).ToString();
            dfpLvl.outgoing3 = (VelocityRatio * o3).ToString();
            dfpLvl.outgoing4 = dfp_outgoing_values[4];

            return dfpLvl;
        }

        public delegate void MakeTableDelegate(DynamicFlowProfilerLevel dynamicFlowProfilerLevel);
        /// <summary>
        /// Wraps each level in its own table page inside a new Frame, so every read appends tables
        /// and none replaces an earlier one; close all appears once two or more are shown.
        /// </summary>
        private void MakeTable(DynamicFlowProfilerLevel dynamicFlowProfilerLevel)
        {
            DynamicFlowProfilerLevel dfpLvl = dynamicFlowProfilerLevel;

            WL_DFPTablePage page = new WL_DFPTablePage(SerialInterface, this, dfpLvl);
            Frame frame = new Frame();
            frame.Content = page;

            stackpanel_measurements.Children.Add(frame);

            if (stackpanel_measurements.Children.Count > 1)
            {
                button_closeAll.Visibility = Visibility.Visible;
            }
            else
            {
                button_closeAll.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same clearing as ClearStackpanel, removing children one at a time from the front.
        /// </summary>
        private void button_closeAll_Clicked(object sender, RoutedEventArgs e)
        {
            int length = stackpanel_measurements.Children.Count;
            for (int i = 0; i < length; i++)
            {
                stackpanel_measurements.Children.RemoveAt(0);
            }
            button_closeAll.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Asks for confirmation, then tells the device to reset its measurements. It clears the
        /// red marker on the tab and the warning, rebuilds the level lists and removes the shown
        /// tables. The one-second pause comes before the confirmation message. On No, nothing is
        /// sent, and only the buttons and main window are restored.
        /// </summary>
        private void button_resetAll_Clicked(object sender, RoutedEventArgs e)
        {
            button_level.IsEnabled = false;
            button_allLevels.IsEnabled = false;
            button_exportAll.IsEnabled = false;
            button_importAll.IsEnabled = false;
            button_resetAll.IsEnabled = false;
            mw.Effect = new BlurEffect();

            if (App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_reset_all_msrs_confirm"), App_MessageBoxWindow.MessageBoxButton.YesNo) == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
                {
                    SerialInterface.SerialPort.Write("#dfp_reset\r\n");
                }
                else
                {
                    // The Modbus reset is a single register write whose response is not checked.
                    SerialInterface.ModbusWriteFunction((byte)ModbusID, 2128, 1234);
                }

                WL_TabsPage tabPage = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                // Restores the tab's normal brush, so CheckNumberOfCoefs no longer finds it red.
                tabPage.textblock_dfp.Foreground = tabPage.selectedBrush;
                tabPage.textblock_dfp.FontWeight = FontWeights.Normal;
                textblock_warning.Visibility = Visibility.Collapsed;

                GetMeasurementsParameters();
                ClearStackpanel();

                Thread.Sleep(1000);
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show(App_LocalizationProvider.GetLocalizedString("t_msrs_reset"));
            }
            button_level.IsEnabled = true;
            button_allLevels.IsEnabled = true;
            button_exportAll.IsEnabled = true;
            button_importAll.IsEnabled = true;
            button_resetAll.IsEnabled = true;
            mw.Effect = null;
            mw.Activate();

        }

        /// <summary>
        /// Records a measurement at a chosen level over the text link in two steps: select the
        /// level point, then send twenty values with dfp_save_msr. The chosen display level is
        /// converted to a device value as elsewhere, and the result message shows the raw text read
        /// in the second step.
        /// </summary>
        private void button_saveLevelMeasurements_Clicked(object sender, RoutedEventArgs e)
        {
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
            // Both are put back even when the exchange throws (no level chosen, a port error).
            try
            {
                // The level number in this command is formatted with the current culture, unlike
                // the invariant single-level status command.
                string command = "#set_dfp_custom_lvl_point=";
                string text = combobox_save.SelectedItem.ToString();
                double num = 0;
                App_RegexFloatMatch.IsFloat(text, out num);
                double levelToSend = SensorHeight - num;
                levelToSend /= LevelRatio;

                command = command + levelToSend.ToString() + "\r\n";

                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write(command);

                string statsBuffer = "";
                int i = 10;

                // Polls every 500 ms, up to 10 times, and resends the command once for each "#Error"
                // that appears, clearing the text read so far.
                while (!statsBuffer.Contains("#set_dfp_custom_lvl_point:OK") && i > 0)
                {
                    if (statsBuffer.Contains("#Error"))
                    {
                        statsBuffer = "";
                        SerialInterface.SerialPort.Write(command);
                    }
                    statsBuffer += SerialInterface.SerialPort.ReadExisting();
                    i--;
                    Thread.Sleep(500);
                }

                // The second step runs whether or not the first step saw its OK. Each value is a
                // whole number from -10 to 10: NextDouble in [0, 1) is scaled to [-10, 10) and
                // rounded, e.g. 0.87 gives 7.4 and then 7.
                double[] validityFactors = new double[20];
                string command2 = "#dfp_save_msr=";
                Random random = new Random();
                for (int j = 0; j < 20; j++)
                {
                    double validityFactor = Math.Round(-10 + (random.NextDouble() * (10 - (-10))), 0);
                    validityFactors[j] = validityFactor;
                    command2 += validityFactor.ToString();
                    // The values are comma separated, with CRLF after the twentieth, e.g.
                    // "#dfp_save_msr=7,-3,...,0\r\n".
                    if (j != 19)
                    {
                        command2 += ",";
                    }
                    else
                    {
                        command2 += "\r\n";
                    }
                }

                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write(command2);

                statsBuffer = "";
                // The save waits longer, up to 50 polls of 500 ms (25 seconds), and also resends
                // after each "#Error".
                i = 50;

                while (!statsBuffer.Contains("#dfp_save_msr:OK") && i > 0)
                {
                    if (statsBuffer.Contains("#Error"))
                    {
                        statsBuffer = "";
                        SerialInterface.SerialPort.Write(command2);
                    }
                    statsBuffer += SerialInterface.SerialPort.ReadExisting();
                    i--;
                    Thread.Sleep(500);
                }

                if (statsBuffer.Contains("#dfp_save_msr:OK"))
                {
                    MessageBox.Show(App_LocalizationProvider.GetLocalizedString("t_msrs_saved_success") + ":\n\n" + statsBuffer);
                }
                else
                {
                    MessageBox.Show(App_LocalizationProvider.GetLocalizedString("t_msrs_saved_fail") + ":\n\n" + statsBuffer);
                }
            }
            finally
            {
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;
            }
        }

        /// <summary>
        /// Creates the export window before the run, because FillScrollViewer and
        /// ResizeScrollViewer write into it from dispatcher calls; the completion handler shows the
        /// window only if all levels were read.
        /// </summary>
        private void button_exportAll_Clicked(object sender, RoutedEventArgs e)
        {
            button_level.IsEnabled = false;
            button_allLevels.IsEnabled = false;
            button_exportAll.IsEnabled = false;
            button_importAll.IsEnabled = false;
            button_resetAll.IsEnabled = false;

            ExportAllWindow = new WL_DFPImportExportAllWindow(this, SerialInterface, SensorHeight, ImportExportEnum.Export);

            ExportMeasurements = true;
            GetAllStatuses(ExportMeasurements);
        }
        /// <summary>
        /// Opens the import window at once, without reading the device and without disabling the
        /// action buttons.
        /// </summary>
        private void button_importAll_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new BlurEffect();

            ExportAllWindow = new WL_DFPImportExportAllWindow(this, SerialInterface, SensorHeight, ImportExportEnum.Import);

            ExportAllWindow.Show();
        }

        #endregion
    }
}
