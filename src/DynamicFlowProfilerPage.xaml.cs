/*
 * Drives a device page for viewing and editing dynamic flow profiler settings and for reading
 * per-level measurement statuses, over a serial text protocol on USB or over Modbus registers
 * otherwise. CheckNumberOfCoefs is the entry point: it checks the channel profile, then fills the
 * parameter editors from the device property list and fills the level combo boxes with profile
 * levels between the minimum and maximum level. Editing a value reveals a hidden Set button whose
 * handler converts the value and passes it to the settings page. Level reads detach the serial
 * interface's timer handler, exchange text or registers with the device, turn device distances
 * into display levels through SensorHeight and LevelRatio, and build DynamicFlowProfilerLevel
 * records. Those records become table frames on this page or slider rows in the export window.
 * SensorHeight, the two ratios, MinLevel and MaxLevel, ExportMeasurements and ExportAllWindow are
 * shared by these steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Timer = System.Timers.Timer;

namespace TalveVio
{
    public partial class DynamicFlowProfilerPage
    {
        /// <summary>
        /// Source of the profile levels, the profile unit and the y offset text that is parsed into
        /// SensorHeight.
        /// </summary>
        ChannelProfilePage ChannelProfilePage;
        SerialInterface SerialInterface;
        DeviceSettingsPage SettingsPage;
        List<DeviceProperty> Properties;
        MainWindow mw;
        /// <summary>
        /// Static, so it is shared by every instance; each constructor call overwrites it, and the
        /// static getValuesForOneLevel reads it for Modbus addressing.
        /// </summary>
        public static int ModbusID;
        /// <summary>
        /// Display-side level limits, computed as SensorHeight minus the device value and later
        /// re-parsed from their text boxes to filter the profile levels.
        /// </summary>
        double MinLevel, MaxLevel;
        /// <summary>
        /// Reference height parsed from the channel profile's y offset; display levels and device
        /// values are converted into each other by subtracting from it.
        /// </summary>
        public double SensorHeight;
        DynamicFlowProfilerLevel DynamicFlowProfilerLevel;
        /// <summary>
        /// Progress window created anew by each ShowProgressBar call and updated through
        /// UpdateProgressbar.
        /// </summary>
        BytesTransferredProgressBar MeasurementsProgressBar;
        /// <summary>
        /// Sized to the level combo box's item count when all statuses are fetched.
        /// </summary>
        DynamicFlowProfilerLevel[] AllLevels;
        /// <summary>
        /// Chooses where GetAllStatuses sends each record (table frames or export window rows); the
        /// completion handler reads it again to pick its message.
        /// </summary>
        bool ExportMeasurements = false;
        /// <summary>
        /// Created by the export and import buttons; FillScrollViewer, ResizeScrollViewer and the
        /// export completion path all use it, so it must exist before GetAllStatuses runs with
        /// export set.
        /// </summary>
        DynamicFlowProfilerImportExportAllWindow ExportAllWindow;
        /// <summary>
        /// Factors from the device's mm and mm/s values to the selected display units; 1 means the
        /// display unit is already mm or mm/s.
        /// </summary>
        public double LevelRatio = 1, VelocityRatio = 1;
        public string LevelUnit = "", VelocityUnit = "";

        /// <summary>
        /// Only builds the XAML content; mw, SerialInterface, Properties and the other references
        /// stay unset, and the methods below rely on the other constructor.
        /// </summary>
        public DynamicFlowProfilerPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the collaborators this page works with and the Modbus address; the editors are
        /// filled later, by CheckNumberOfCoefs.
        /// </summary>
        public DynamicFlowProfilerPage(SerialInterface serialInterface, DeviceSettingsPage settingsPage, List<DeviceProperty> properties, ChannelProfilePage channelProfilePage, int modbusId)
        {
            InitializeComponent();
            mw = (MainWindow)Application.Current.MainWindow;
            // Hidden until MakeTable has added more than one measurement table.
            button_closeAll.Visibility = Visibility.Collapsed;
            ChannelProfilePage = channelProfilePage;
            SerialInterface = serialInterface;
            SettingsPage = settingsPage;
            Properties = properties;
            ModbusID = modbusId;
        }

        /// <summary>
        /// When profileLoaded is false, or the profile has no levels, only a warning is shown and
        /// the parameter, status and measurement areas are collapsed. Otherwise it shows the areas,
        /// sets unit labels, adapts the controls to the connection type and loads parameters and
        /// level lists.
        /// </summary>
        public void CheckNumberOfCoefs(bool profileLoaded)
        {
            if (profileLoaded)
            {
                // Without levels there is nothing to fill the level combo boxes from, so the
                // method stops before any later step can read the levels array.
                if (ChannelProfilePage.ChannelProfile.levels == null)
                {
                    textblock_warning.Text = "Discharge parameters must be defined before the dynamic flow profiler functionality can be used. Go to the 'Profile' tab and " +
                        "define the discharge parameters.";
                    textblock_warning.Visibility = Visibility.Visible;
                    stackpanel_LVParams.Visibility = Visibility.Collapsed;
                    stackpanel_getStatus.Visibility = Visibility.Collapsed;
                    scrollviewer_measurements.Visibility = Visibility.Collapsed;
                    return;
                }

                // Check if setup has changed (profile)
                SettingsAndDataPage settingsAndDataPages = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex];
                // A red label on the settings-and-data page acts as a flag that the profile
                // changed; the flag is cleared here by restoring the normal brush and weight,
                // while the warning text stays visible until the reset button collapses it.
                if (settingsAndDataPages.textblock_DynamicFlowProfiler.Foreground == Brushes.Red)
                {
                    textblock_warning.Text = "The profile has changed, click the 'Reset all measurements' button to reconfigure the dynamic flow profiler parameters.";
                    settingsAndDataPages.textblock_DynamicFlowProfiler.Foreground = settingsAndDataPages.selectedBrush;
                    settingsAndDataPages.textblock_DynamicFlowProfiler.FontWeight = FontWeights.Normal;
                    textblock_warning.Visibility = Visibility.Visible;
                }
                else
                {
                    textblock_warning.Visibility = Visibility.Collapsed;
                }

                stackpanel_LVParams.Visibility = Visibility.Visible;
                stackpanel_getStatus.Visibility = Visibility.Visible;
                scrollviewer_measurements.Visibility = Visibility.Visible;

                // The same bracketed profile unit, for example "[m]" for a unit of "m", labels
                // every level field.
                string unit = "[" + ChannelProfilePage.ChannelProfile.unit + "]";
                textblock_unit.Text = unit;
                textblock_unit2.Text = unit;
                textblock_levelRangeUnit.Text = unit;
                textblock_minLevelUnit.Text = unit;
                textblock_maxLevelUnit.Text = unit;

                // Child index 1 of each column panel is one parameter row, shown only over USB;
                // the save controls and the export and import buttons are also hidden on other
                // connections.
                if (SerialInterface.Connection == Connection.USB)
                {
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

                // The order matters: GetMeasurementsParameters re-parses MinLevel and MaxLevel
                // from the text boxes that GetDynamicFlowProfilerParameters fills.
                GetDynamicFlowProfilerParameters();
                GetMeasurementsParameters();
            }
            else
            {
                textblock_warning.Text = "Failed to load parameters. Please go to the 'Profile' tab and check if the channel profile and discharge parameters are defined.";
                textblock_warning.Visibility = Visibility.Visible;
                stackpanel_LVParams.Visibility = Visibility.Collapsed;
                stackpanel_getStatus.Visibility = Visibility.Collapsed;
                scrollviewer_measurements.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows or hides one child of a panel by index; the index must exist in that panel.
        /// </summary>
        private void SetVisibility(StackPanel panel, int childIndex, Visibility visibility)
        {
            panel.Children[childIndex].Visibility = visibility;
        }

        /// <summary>
        /// Refreshes SensorHeight and the unit ratios, then walks the device properties and, for
        /// each known property name, fills its editor, sets its tooltip, attaches the change and
        /// Set handlers and hides the Set button until the value is edited.
        /// </summary>
        private void GetDynamicFlowProfilerParameters()
        {
            SensorHeight = 0;
            RegexFloatMatch.IsFloat(ChannelProfilePage.textbox_yOffset.Text, out SensorHeight);
            LevelUnit = mw.LXunits[mw.SelectedDeviceIndex];
            VelocityUnit = mw.Wunits[mw.SelectedDeviceIndex];
            LevelRatio = 1;
            VelocityRatio = 1;
            // GetUnitRatio gives the factor from mm to the chosen unit; device level values are
            // multiplied by it on the way in and divided by it on the way out.
            if (LevelUnit != "mm")
                LevelRatio = mw.GetUnitRatio("mm", LevelUnit, MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
            if (VelocityUnit != "mm/s")
                VelocityRatio = mw.GetUnitRatio("mm/s", VelocityUnit, MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);

            // Matching is by exact property name, so a property whose name differs in any
            // character is simply not shown; unknown names fall through the switch.
            foreach (DeviceProperty deviceProperty in Properties)
            {
                string propertyName = deviceProperty.GetName();
                string propertyValue = deviceProperty.GetValueString();
                string propertyDescription = deviceProperty.GetDescription();

                switch (propertyName)
                {
                    case "Minimum DFP level":
                        double lvlmin = 0;
                        RegexFloatMatch.IsFloat(propertyValue, out lvlmin);
                        lvlmin *= LevelRatio;
                        // Device levels are distances subtracted from SensorHeight: with
                        // SensorHeight 2000, a device value of 1500 and ratio 1, MinLevel becomes
                        // 500, so a larger device value gives a lower display level.
                        MinLevel = SensorHeight - lvlmin;
                        string minlvl = mw.formatLevelStringForDataAndSettings(MinLevel);
                        textbox_minLevel.Text = minlvl;
                        textbox_minLevel.FontWeight = FontWeights.Bold;
                        // Handlers are attached after the text is set, so filling the box does not
                        // itself reveal the Set button.
                        textbox_minLevel.TextChanged += TextChanged;
                        button_setMinLevel.Click += button_set_Clicked;
                        button_setMinLevel.Visibility = Visibility.Hidden;
                        textblock_tooltipMinLevel.Text = propertyDescription;
                        break;
                    case "Maximum DFP level":
                        double lvlmax = 0;
                        RegexFloatMatch.IsFloat(propertyValue, out lvlmax);
                        lvlmax *= LevelRatio;
                        // Same conversion as for the minimum: SensorHeight 2000 and a device value
                        // of 200 give a MaxLevel of 1800.
                        MaxLevel = SensorHeight - lvlmax;
                        string maxlvl = mw.formatLevelStringForDataAndSettings(MaxLevel);
                        textbox_maxLevel.Text = maxlvl;
                        textbox_maxLevel.FontWeight = FontWeights.Bold;
                        textbox_maxLevel.TextChanged += TextChanged;
                        button_setMaxLevel.Click += button_set_Clicked;
                        button_setMaxLevel.Visibility = Visibility.Hidden;
                        textblock_tooltipMaxLevel.Text = propertyDescription;
                        break;
                    //2. Ratio Filter 
                    case "Ratio filter":
                        // The device value "0" selects the first entry; any other value selects
                        // the second.
                        if (propertyValue == "0")
                            combobox_ratioFilter.SelectedIndex = 0;
                        else
                            combobox_ratioFilter.SelectedIndex = 1;
                        combobox_ratioFilter.SelectionChanged += SelectionChanged;
                        button_setRatioFilter.Click += button_set_Clicked;
                        button_setRatioFilter.Visibility = Visibility.Hidden;
                        textblock_tooltipRatioFilter.Text = propertyDescription;
                        break;
                    //3. Ratio Filter Value
                    case "Ratio":
                        // Ratio and the two SNR thresholds are shown as the raw device strings,
                        // with no unit conversion.
                        textbox_ratio.Text = propertyValue;
                        textbox_ratio.FontWeight = FontWeights.Bold;
                        textbox_ratio.TextChanged += TextChanged;
                        button_setRatio.Click += button_set_Clicked;
                        button_setRatio.Visibility = Visibility.Hidden;
                        textblock_tooltipRatioFilterValue.Text = propertyDescription;
                        break;
                    //4. Level SNR Threshold
                    case "DFP level SNR threshold":
                        textbox_levelSNR.Text = propertyValue;
                        textbox_levelSNR.FontWeight = FontWeights.Bold;
                        textbox_levelSNR.TextChanged += TextChanged;
                        button_setLevelSNR.Click += button_set_Clicked;
                        button_setLevelSNR.Visibility = Visibility.Hidden;
                        textblock_tooltipLevelSNR.Text = propertyDescription;
                        break;
                    //5. Velocity SNR Threshold
                    case "DFP velocity SNR threshold":
                        textbox_velocitySNR.Text = propertyValue;
                        textbox_velocitySNR.FontWeight = FontWeights.Bold;
                        textbox_velocitySNR.TextChanged += TextChanged;
                        button_setVelocitySNR.Click += button_set_Clicked;
                        button_setVelocitySNR.Visibility = Visibility.Hidden;
                        textblock_tooltipVelocitySNR.Text = propertyDescription;
                        break;
                    //1. Minimum Velocity
                    case "Below min. thresh. vel.":
                        // Same two-state mapping as the ratio filter: "0" picks the first entry,
                        // anything else the second.
                        if (propertyValue == "0")
                            combobox_minVelocity.SelectedIndex = 0;
                        else
                            combobox_minVelocity.SelectedIndex = 1;
                        combobox_minVelocity.SelectionChanged += SelectionChanged;
                        button_setMinVelocity.Click += button_set_Clicked;
                        button_setMinVelocity.Visibility = Visibility.Hidden;
                        textblock_tooltipMinVelocity.Text = propertyDescription;
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds both level combo boxes from the channel profile, keeping only levels inside
        /// MinLevel..MaxLevel, and shows the first-to-last range text.
        /// </summary>
        private void GetMeasurementsParameters()
        {
            int combobox_level_ItemsCount = combobox_level.Items.Count;
            // Removes as many entries from each combo box as the level box held, always taking
            // index 0, so both lists are expected to hold the same items.
            for (int i = 0; i < combobox_level_ItemsCount; i++)
            {
                combobox_level.Items.RemoveAt(0);
                combobox_save.Items.RemoveAt(0);
            }

            // The limits come from the text boxes, so an edited but unsent value already changes
            // which levels are listed.
            RegexFloatMatch.IsFloat(textbox_minLevel.Text, out MinLevel);
            RegexFloatMatch.IsFloat(textbox_maxLevel.Text, out MaxLevel);
            int count = ChannelProfilePage.ChannelProfile.levels.Length;
            for (int i = 0; i < count; i++)
            {
                // Profile levels are read from the last to the first; with levels {100, 200, 300}
                // and limits 150..400 the list becomes "300", "200".
                double lvl = ChannelProfilePage.ChannelProfile.levels[count - 1 - i];
                if (lvl >= MinLevel && lvl <= MaxLevel)
                {
                    string strLvl = mw.formatLevelStringForChannelProfile(lvl);
                    combobox_level.Items.Add(strLvl);
                    combobox_save.Items.Add(strLvl);
                }
            }
            combobox_level.SelectedIndex = 0;
            combobox_save.SelectedIndex = 0;
            try
            {
                // With no level inside the limits, indexing Items[0] throws and the catch leaves
                // the previous range text in place.
                textblock_levelRange.Text = combobox_level.Items[0].ToString() + " - " + combobox_level.Items[combobox_level.Items.Count - 1].ToString();
            }
            catch { }
        }

        /// <summary>
        /// Removes every measurement table frame and hides the close-all button; used before a full
        /// reload and after a reset.
        /// </summary>
        public void ClearStackpanel()
        {
            int number_of_elements = stackpanel_measurements.Children.Count;
            for (int i = 0; i < number_of_elements; i++)
                stackpanel_measurements.Children.RemoveAt(0);

            button_closeAll.Visibility = Visibility.Collapsed;
        }

        // Event Handlers 

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            // The sender's parent panel must hold its Set button at child index 3; marking the
            // text normal weight shows the value is not yet sent.
            TextBox tb = (TextBox)sender;
            tb.FontWeight = FontWeights.Normal;
            ((Button)((StackPanel)tb.Parent).Children[3]).Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same layout rule as TextChanged: the Set button is child 3 of the combo box's panel.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((Button)((StackPanel)((ComboBox)sender).Parent).Children[3]).Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Child 0 of the button's panel is the TextBlock whose text must equal a device property
        /// name; the value comes from the panel's TextBox, or from the selected ComboBoxItem's
        /// content, whichever is found last.
        /// </summary>
        private void button_set_Clicked(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            StackPanel parent = (StackPanel)button.Parent;
            TextBlock paramName = (TextBlock)(parent.Children[0]);
            string newValue = "";
            foreach (FrameworkElement child in parent.Children)
            {
                if (child.GetType() == typeof(TextBox))
                {
                    TextBox tb = (TextBox)child;
                    tb.FontWeight = FontWeights.Bold;
                    newValue = tb.Text;
                }
                else if (child.GetType() == typeof(ComboBox))
                {
                    ComboBox cb = (ComboBox)child;
                    ComboBoxItem s = (ComboBoxItem)cb.SelectedItem;
                    // SelectedItem is cast to ComboBoxItem, so the combo boxes must hold
                    // ComboBoxItem entries and have a selection.
                    newValue = s.Content.ToString();
                }
            }

            foreach (DeviceProperty property in Properties)
            {
                if (property.GetName() == paramName.Text)
                {
                    // Level limits are entered as display levels, so they are turned back into
                    // device values before sending, and the warning asks for a measurement reset.
                    if (paramName.Text == "Minimum DFP level" || paramName.Text == "Maximum DFP level")
                    {
                        textblock_warning.Text = "After changing the minimum or maximum DFP level, the dynamic flow profiler measurements need to be reset. Click the 'Reset all measurements' " +
                            "button the reset them.";
                        textblock_warning.Visibility = Visibility.Visible;

                        double d = 0;
                        if (paramName.Text == "Minimum DFP level")
                        {
                            RegexFloatMatch.IsFloat(textbox_minLevel.Text, out d);
                            // Example: SensorHeight 2000, text "500" and LevelRatio 1 send "1500";
                            // with LevelRatio 0.1 the same text sends 15000.
                            double a = SensorHeight - d; //[mm]
                            a /= LevelRatio;
                            newValue = a.ToString();
                            SettingsPage.SendNewParameter(newValue, property);

                        }
                        else
                        {
                            RegexFloatMatch.IsFloat(textbox_maxLevel.Text, out d);
                            double a = SensorHeight - d; //[mm]
                            a /= LevelRatio;
                            newValue = a.ToString();
                            SettingsPage.SendNewParameter(newValue, property);
                        }
                    }
                    else
                        SettingsPage.SendNewParameter(newValue, property);
                }
            }
            // Hidden again after sending, until the next edit reveals it.
            button.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Asks the device for the status of one level, given as a device value, and returns three
        /// string arrays: the status values, the incoming values and the outgoing values. Over USB
        /// these are parsed from the reply text; otherwise they are read register by register over
        /// Modbus.
        /// </summary>
        public static void getValuesForOneLevel(double levelToSend, SerialInterface SerialInterface, out string[] dfp_status_values, out string[] dfp_incoming_values, out string[] dfp_outgoing_values)
        {
            if (SerialInterface.Connection == Connection.USB)
            {
                // Invariant culture keeps a dot as decimal separator in the command whatever the
                // system locale.
                string outgoingText = "#dfp_get_status_lvl_mm=" + levelToSend.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write(outgoingText);
                string recText = "";
                // Up to three reads one second apart until the last expected block header appears,
                // then one more read to collect what arrived since.
                int attempts = 3;
                while (!recText.Contains("outgoing_status_lvl") && attempts > 0)
                {
                    recText += SerialInterface.SerialPort.ReadExisting();
                    Thread.Sleep(1000);
                    attempts--;
                }
                recText += SerialInterface.SerialPort.ReadExisting();

                int startIndex = 0;
                int endIndex = 0;
                string statusLevelStart = "#dfp_status_lvl:";
                // Each block is found by its header and ends at the next CRLF; if a header or
                // terminator is missing, Substring can throw, and the callers catch that.
                startIndex = recText.IndexOf(statusLevelStart) + statusLevelStart.Length;
                endIndex = recText.IndexOf("\r\n", startIndex);
                string statusLevelLine = recText.Substring(startIndex, endIndex - startIndex);
                dfp_status_values = statusLevelLine.Split(',');

                // These headers end in CRLF, so their values are on the line after the header.
                string statusLevelStartIncoming = "#dfp_msr_incoming_status_lvl:\r\n";
                startIndex = recText.IndexOf(statusLevelStartIncoming) + statusLevelStartIncoming.Length;
                endIndex = recText.IndexOf("\r\n", startIndex);
                string statusLevelLineIncoming = recText.Substring(startIndex, endIndex - startIndex);
                dfp_incoming_values = statusLevelLineIncoming.Split(',');

                string statusLevelStartOutgoing = "#dfp_msr_outgoing_status_lvl:\r\n";
                startIndex = recText.IndexOf(statusLevelStartOutgoing) + statusLevelStartOutgoing.Length;
                endIndex = recText.IndexOf("\r\n", startIndex);
                string statusLevelLineOutgoing = recText.Substring(startIndex, endIndex - startIndex);
                dfp_outgoing_values = statusLevelLineOutgoing.Split(',');
            }
            else
            {
                // Modbus path: the device object supplies the register addresses for the three
                // blocks; the arrays are sized 9, 5 and 5 because GetStatus reads status indexes 0
                // to 8 and indexes 0 to 4 of the other two.
                MainWindow mw = (MainWindow)Application.Current.MainWindow;
                RalsatraDevice device = mw.ConnectedDevices[mw.SelectedDeviceIndex];
                int[] dfp_status_registers = device.GetDynamicFlowProfilerStatusRegisters();
                int[] dfp_incoming_registers = device.GetDynamicFlowProfilerIncomingRegisters();
                int[] dfp_outgoing_registers = device.GetDynamicFlowProfilerOutgoingRegisters();
                dfp_status_values = new string[9];
                dfp_incoming_values = new string[5];
                dfp_outgoing_values = new string[5];

                // The cast to ushort drops the fractional part of the level, so 1500.7 is written
                // as 1500.
                SerialInterface.ModbusWriteFunction((byte)ModbusID, 2144, (ushort)levelToSend);
                int attempts = 3;
                // If the first write is not acknowledged, it is repeated up to three more times
                // one second apart.
                while (SerialInterface.modbusResponse.Response != SerialInterface.ModbusResponseType.WriteOK && attempts > 0)
                {
                    SerialInterface.ModbusWriteFunction((byte)ModbusID, 2144, (ushort)levelToSend);
                    Thread.Sleep(1000);
                    attempts--;
                }
                // When no write succeeds the arrays stay all null; each register read that does
                // not return ReadOK also leaves its entry null.
                if (SerialInterface.modbusResponse.Response == SerialInterface.ModbusResponseType.WriteOK)
                {
                    for (int i = 0; i < dfp_status_registers.Length; i++)
                    {
                        SerialInterface.ModbusReadFunction((byte)ModbusID, registerAddress: (ushort)dfp_status_registers[i], registerCount: 1);
                        if (SerialInterface.modbusResponse.Response == SerialInterface.ModbusResponseType.ReadOK)
                            dfp_status_values[i] = SerialInterface.modbusResponse.ValuesOut[0].ToString();
                    }

                    for (int i = 0; i < dfp_incoming_registers.Length; i++)
                    {
                        SerialInterface.ModbusReadFunction((byte)ModbusID, registerAddress: (ushort)dfp_incoming_registers[i], registerCount: 1);
                        if (SerialInterface.modbusResponse.Response == SerialInterface.ModbusResponseType.ReadOK)
                            dfp_incoming_values[i] = SerialInterface.modbusResponse.ValuesOut[0].ToString();
                    }

                    for (int i = 0; i < dfp_outgoing_registers.Length; i++)
                    {
                        SerialInterface.ModbusReadFunction((byte)ModbusID, registerAddress: (ushort)dfp_outgoing_registers[i], registerCount: 1);
                        if (SerialInterface.modbusResponse.Response == SerialInterface.ModbusResponseType.ReadOK)
                            dfp_outgoing_values[i] = SerialInterface.modbusResponse.ValuesOut[0].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Fetches and shows the status of the level selected in the combo box as a new table
        /// frame; a visible warning blocks it and is shown as a message instead.
        /// </summary>
        private void button_level_Clicked(object sender, RoutedEventArgs e)
        {
            if (textblock_warning.Visibility == Visibility.Visible)  //if parameters have changed, warn user
            {
                mw.Effect = new BlurEffect();
                MessageBoxWindow.Show("", textblock_warning.Text, MessageBoxWindow.MessageBoxButton.OK);
                mw.Effect = null;
                mw.Activate();
                return;
            }

            // No level may be selected, for example when no profile level lies inside the limits.
            if (combobox_level.SelectedItem == null)
            {
                return;
            }
            string levelAsString = combobox_level.SelectedItem.ToString();
            double lvl = 0;
            RegexFloatMatch.IsFloat(levelAsString, out lvl);

            // The timer handler is detached so it is not called while this exchange uses the port;
            // after a one-second pause the pending input is discarded.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            Thread.Sleep(1000);
            SerialInterface.SerialPort.DiscardInBuffer();

            // Display level back to device value: SensorHeight 2000, selected "300" and ratio 1
            // give 1700.
            double levelToSend = (SensorHeight - lvl) / LevelRatio;
            string[] dfp_status_values;
            string[] dfp_incoming_values;
            string[] dfp_outgoing_values;
            string level = mw.formatLevelStringForDataAndSettings(lvl);
            try
            {
                getValuesForOneLevel(levelToSend, SerialInterface, out dfp_status_values, out dfp_incoming_values, out dfp_outgoing_values);
                DynamicFlowProfilerLevel = GetStatus(level, dfp_status_values, dfp_incoming_values, dfp_outgoing_values);
                MakeTable(DynamicFlowProfilerLevel);
            }
            catch
            {
                mw.Effect = new BlurEffect();
                MessageBoxWindow.Show("", "Failed to load measurement, please try again.");
                mw.Effect = null;
                mw.Activate();
            }

            // Reattached on both the success and failure paths, since the catch does not rethrow.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Sets maximum before value so the bar's range already holds the new value; called on the
        /// UI thread through a dispatcher delegate.
        /// </summary>
        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            MeasurementsProgressBar.progressBar_bytes.Maximum = maxValue;
            MeasurementsProgressBar.progressBar_bytes.Value = currentValue;
            MeasurementsProgressBar.textblock_percent.Text = text;
        }

        /// <summary>
        /// Creates a fresh progress window on each call and blurs the main window behind it.
        /// </summary>
        public void ShowProgressBar(string text)
        {
            MeasurementsProgressBar = new BytesTransferredProgressBar();
            MeasurementsProgressBar.textblock_percent.Text = text;
            mw.Effect = new BlurEffect();
            MeasurementsProgressBar.Show();
        }

        /// <summary>
        /// The text parameter is unused; it exists so the method matches
        /// OpenCloseProgressBarDelegate.
        /// </summary>
        public void CloseProgressBar(string text)
        {
            if (MeasurementsProgressBar != null)
                MeasurementsProgressBar.Close();
        }

        /// <summary>
        /// Delegate types that let the background worker queue these UI methods on the dispatcher.
        /// </summary>
        public delegate void ClearStackPanelDelegate();
        public delegate void OpenCloseProgressBarDelegate(string text);
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        public delegate void FillScrollViewerDelegate(DynamicFlowProfilerLevel dynamicFlowProfilerLevel);
        public delegate void MakeTableDelegate(DynamicFlowProfilerLevel dynamicFlowProfilerLevel);
        public delegate void ResizeScrollViewerDelegate();

        public void FillScrollViewer(DynamicFlowProfilerLevel dynamicFlowProfilerLevel)
        {
            TextBlock scrollbar_value = new TextBlock();
            StackPanel stackpanel_scollbar = new StackPanel();
            StackPanel stackpanel_scrollValues = new StackPanel();
            StackPanel stackpanel_scrollcomponents = new StackPanel();
            ScrollBar scrollbar = new ScrollBar();

            double velocity = Convert.ToDouble(dynamicFlowProfilerLevel.status5);

            scrollbar_value.Text = dynamicFlowProfilerLevel.status0 + " " + dynamicFlowProfilerLevel.levelUnit;
            scrollbar_value.Foreground = Brushes.White;
            scrollbar_value.Width = 120;
            scrollbar_value.VerticalAlignment = VerticalAlignment.Top;
            scrollbar_value.HorizontalAlignment = HorizontalAlignment.Left;
            scrollbar_value.Margin = new Thickness(0, 5, 0, 0);

            scrollbar.Minimum = 0;
            scrollbar.Maximum = velocity;
            scrollbar.Value = velocity / 2;
            scrollbar.Orientation = Orientation.Horizontal;
            scrollbar.Height = 20;
            // The export window handles slider changes; ExportAllWindow must be set before this
            // runs.
            scrollbar.ValueChanged += ExportAllWindow.scrollbar_ValueChanged;

            TextBlock textblock0 = new TextBlock();
            TextBlock textblock1 = new TextBlock();
            TextBlock textblock2 = new TextBlock();

            textblock0.Foreground = Brushes.White;
            textblock1.Foreground = Brushes.White;
            textblock2.Foreground = Brushes.White;

            textblock0.Width = 100;
            textblock1.Width = 100;
            textblock2.Width = 100;

            textblock0.VerticalAlignment = VerticalAlignment.Center;
            textblock1.VerticalAlignment = VerticalAlignment.Center;
            textblock2.VerticalAlignment = VerticalAlignment.Center;

            textblock0.TextAlignment = TextAlignment.Left;
            textblock1.TextAlignment = TextAlignment.Center;
            textblock2.TextAlignment = TextAlignment.Right;

            textblock0.Text = 0.ToString();
            textblock1.Text = (velocity / 2).ToString();
            textblock2.Text = velocity.ToString();

            stackpanel_scrollValues.Orientation = Orientation.Horizontal;
            stackpanel_scrollValues.Children.Add(textblock0);
            stackpanel_scrollValues.Children.Add(textblock1);
            stackpanel_scrollValues.Children.Add(textblock2);
            stackpanel_scollbar.Width = 300;
            stackpanel_scollbar.Children.Add(scrollbar);
            stackpanel_scollbar.Children.Add(stackpanel_scrollValues);
            stackpanel_scollbar.VerticalAlignment = VerticalAlignment.Top;
            stackpanel_scollbar.HorizontalAlignment = HorizontalAlignment.Right;

            stackpanel_scrollcomponents.Orientation = Orientation.Horizontal;
            stackpanel_scrollcomponents.Width = 420;
            stackpanel_scrollcomponents.VerticalAlignment = VerticalAlignment.Top;
            stackpanel_scrollcomponents.HorizontalAlignment = HorizontalAlignment.Center;
            stackpanel_scrollcomponents.Margin = new Thickness(0, 0, 0, 20);

            stackpanel_scrollcomponents.Children.Add(scrollbar_value);
            stackpanel_scrollcomponents.Children.Add(stackpanel_scollbar);
            ExportAllWindow.stackpanel_levels.Children.Add(stackpanel_scrollcomponents);
        }

        /// <summary>
        /// Shrinks the export window to its content when the rows plus file name text and export
        /// button take less than the scroll viewer's current actual height, then centres the window
        /// over the main window. Example: 300 of content, a margin of 10 and 5 extra give a viewer
        /// height of 315; title and select lines are added for the panel, plus 20 for the window.
        /// </summary>
        public void ResizeScrollViewer()
        {
            double exportAllWindowHeight = ExportAllWindow.Height;
            double stackPanelExportHeight = ExportAllWindow.stackpanel_export.Height;
            double scrollViewerHeight = ExportAllWindow.scrollviewer_levels.Height;
            double actualHeight = ExportAllWindow.scrollviewer_levels.ActualHeight;
            double textBlockTitleHeight = ExportAllWindow.textblock_title.Height;
            double textBlockTitleMarginBottom = ExportAllWindow.textblock_title.Margin.Bottom;
            double textBlockSelectHeight = ExportAllWindow.textblock_select.Height;
            double textBlockSelectMarginBottom = ExportAllWindow.textblock_select.Margin.Bottom;
            double stackpanelLevelsActualHeight = ExportAllWindow.stackpanel_levels.ActualHeight;
            double stackpanelLevelsMarginBottom = ExportAllWindow.stackpanel_levels.Margin.Bottom;
            double textblockFileNameDescActualHeight = ExportAllWindow.textblock_filename_desc.ActualHeight;
            double textblockFileNameDescMarginBottom = ExportAllWindow.textblock_filename_desc.Margin.Bottom;
            double buttonExportActualHeight = ExportAllWindow.button_export.ActualHeight;

            double totalScrollbarsHeight = stackpanelLevelsActualHeight + stackpanelLevelsMarginBottom + textblockFileNameDescActualHeight +
                textblockFileNameDescMarginBottom + buttonExportActualHeight;
            // When the content is taller, nothing is resized and the viewer scrolls.
            if (totalScrollbarsHeight < actualHeight)
            {
                scrollViewerHeight = stackpanelLevelsActualHeight + stackpanelLevelsMarginBottom + textblockFileNameDescActualHeight +
                    textblockFileNameDescMarginBottom + buttonExportActualHeight + 5;

                stackPanelExportHeight = scrollViewerHeight + textBlockTitleHeight + textBlockTitleMarginBottom + textBlockSelectHeight +
                    textBlockSelectMarginBottom;

                exportAllWindowHeight = stackPanelExportHeight + 20;


                ExportAllWindow.Height = exportAllWindowHeight;
                ExportAllWindow.stackpanel_export.Height = stackPanelExportHeight;
                ExportAllWindow.scrollviewer_levels.Height = scrollViewerHeight;

                double thisHeight = mw.Height;
                double thisWidth = mw.Width;

                double windowHeight = ExportAllWindow.Height;
                double windowWidth = ExportAllWindow.Width;

                // Centres by offsetting half the size difference: a main window 800 high and a
                // dialog 400 high puts the dialog 200 below the main window's top.
                ExportAllWindow.Top = mw.Top + ((thisHeight / 2) - (windowHeight / 2));
                ExportAllWindow.Left = mw.Left + ((thisWidth / 2) - (windowWidth / 2));
            }
        }

        /// <summary>
        /// Loads all level statuses into table frames; a visible warning blocks it and is shown as
        /// a message instead.
        /// </summary>
        private void button_allLevels_Clicked(object sender, RoutedEventArgs e)
        {
            if (textblock_warning.Visibility == Visibility.Visible)  //if parameters have changed, warn user
            {
                mw.Effect = new BlurEffect();
                MessageBoxWindow.Show("", textblock_warning.Text, MessageBoxWindow.MessageBoxButton.OK);
                mw.Effect = null;
                mw.Activate();
                return;
            }

            // The clear is queued before GetAllStatuses queues any table, so old frames are
            // removed first.
            Dispatcher uiDispatcher = Application.Current.Dispatcher;
            ClearStackPanelDelegate clearStackPanelDel = new ClearStackPanelDelegate(ClearStackpanel);
            uiDispatcher.BeginInvoke(clearStackPanelDel);
            ExportMeasurements = false;
            GetAllStatuses(ExportMeasurements);
        }

        /// <summary>
        /// Fetches the statuses of all levels in one exchange and, per level, queues either a table
        /// frame or an export row. Only the USB path fetches anything; the worker's completion
        /// handler closes the progress bar, reports the result and reattaches the timer handler.
        /// </summary>
        private void GetAllStatuses(bool export)
        {
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            Thread.Sleep(1000);
            SerialInterface.SerialPort.DiscardInBuffer();

            // On other connections nothing is fetched and the timer handler is reattached at once,
            // so no completion message appears.
            if (SerialInterface.Connection == Connection.USB)
            {
                BackgroundWorker bgw_export = new BackgroundWorker();
                bgw_export.RunWorkerCompleted += bgw_export_RunWorkerCompleted;
                bgw_export.DoWork += (s, arg) =>
                {
                    Dispatcher uiDispatcher = Application.Current.Dispatcher;
                    MakeTableDelegate makeTableDel = new MakeTableDelegate(MakeTable);
                    OpenCloseProgressBarDelegate showProgressBarDel = new OpenCloseProgressBarDelegate(ShowProgressBar);
                    UpdateProgressDelegate updateProgressBarDel = new UpdateProgressDelegate(UpdateProgressbar);
                    FillScrollViewerDelegate fillScrollViewerDel = new FillScrollViewerDelegate(FillScrollViewer);
                    ResizeScrollViewerDelegate resizeScrollViewerDel = new ResizeScrollViewerDelegate(ResizeScrollViewer);

                    // Queued rather than invoked, so the worker continues without waiting for the
                    // window to open.
                    uiDispatcher.BeginInvoke(showProgressBarDel, "Preparing to get measurement statuses...");

                    string recData = "";
                    // Runs on the UI thread because it reads combo box items; the worker waits
                    // here until the reply contains the header for the first listed level or 30
                    // one-second polls pass.
                    Dispatcher.Invoke((Action)(() =>
                    {
                        SerialInterface.SerialPort.Write("#dfp_get_status_all\r\n");
                        recData = SerialInterface.SerialPort.ReadExisting();
                        string lvlstr = (string)combobox_level.Items[0];
                        double lvl = 0;
                        RegexFloatMatch.IsFloat(lvlstr, out lvl);
                        
                        double lvlmm = SensorHeight - lvl; //[mm]
                        lvlmm /= LevelRatio;
                        // Example: SensorHeight 2000, first item "300" and ratio 1 wait for
                        // "#dfp_status_lvl:1700".
                        string checkForLevel = "#dfp_status_lvl:" + lvlmm.ToString();
                        int attempts = 30;
                        while (!recData.Contains(checkForLevel) && attempts > 0)
                        {
                            recData += SerialInterface.SerialPort.ReadExisting();
                            Thread.Sleep(1000);
                            attempts--;
                        }
                        return;
                    }));
                    // Stays false unless every listed level gets a record below.
                    arg.Result = false;

                    AllLevels = new DynamicFlowProfilerLevel[combobox_level.Items.Count];
                    // Splitting on the status header leaves any text before the first header at
                    // index 0, which the loop skips with i > 0.
                    string[] levels = recData.Split(new string[1] { "#dfp_status_lvl:" }, StringSplitOptions.None);
                    int count = 0;
                    try
                    {
                        // Pieces are taken from the last one back, and the n-th piece taken is
                        // paired with combo item n, starting at 0.
                        for (int i = levels.Length - 1; i > 0; i--)
                        {
                            int start = 0;
                            int end = levels[i].IndexOf("\r\n", start);
                            // The first line of each piece is the comma-separated status line that
                            // follows the header.
                            string[] level_status_values = levels[i].Substring(start, end - start).Split(',');

                            string statusLevelStartIncoming = "#dfp_msr_incoming_status_lvl:\r\n";
                            start = levels[i].IndexOf(statusLevelStartIncoming) + statusLevelStartIncoming.Length;
                            end = levels[i].IndexOf("\r\n", start);
                            string[] level_incoming_values = levels[i].Substring(start, end - start).Split(',');

                            string statusLevelStartOutgoing = "#dfp_msr_outgoing_status_lvl:\r\n";
                            start = levels[i].IndexOf(statusLevelStartOutgoing) + statusLevelStartOutgoing.Length;
                            end = levels[i].IndexOf("\r\n", start);
                            string[] level_outgoing_values = levels[i].Substring(start, end - start).Split(',');

                            string level = combobox_level.Items[count].ToString();

                            DynamicFlowProfilerLevel = GetStatus(level, level_status_values, level_incoming_values, level_outgoing_values);

                            // The progress text reads like "Getting measurement status 3/12", and
                            // the bar value follows the same count.
                            uiDispatcher.BeginInvoke(updateProgressBarDel, "Getting measurement status " +
                                (count + 1).ToString() + "/" + combobox_level.Items.Count.ToString(), count + 1, combobox_level.Items.Count);

                            if (export == false)
                                uiDispatcher.BeginInvoke(makeTableDel, DynamicFlowProfilerLevel);
                            else
                                uiDispatcher.BeginInvoke(fillScrollViewerDel, DynamicFlowProfilerLevel);
                            // Pauses 750 ms between levels while the queued UI calls run.
                            Thread.Sleep(750);


                            count++;
                            // Result becomes true only once as many pieces as listed levels are
                            // processed; extra pieces are ignored, and fewer leave Result false.
                            if (count == combobox_level.Items.Count)
                            {
                                if (export == true)
                                    uiDispatcher.BeginInvoke(resizeScrollViewerDel);

                                arg.Result = true;
                                return;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A parsing failure before all levels are done reports failure through the
                        // completion handler.
                        if (count < combobox_level.Items.Count)
                            arg.Result = false;
                    }
                };

                bgw_export.RunWorkerAsync();
            }
            else
            {
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            }
        }

        private void bgw_export_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When DoWork throws, Error is set and Result is not read.
            bool success = e.Error == null && (bool)e.Result;
            // The progress bar is closed through the dispatcher, the same way it was opened.
            Dispatcher uiDispatcher = Application.Current.Dispatcher;
            OpenCloseProgressBarDelegate closeProgressBarDel = new OpenCloseProgressBarDelegate(CloseProgressBar);
            uiDispatcher.BeginInvoke(closeProgressBarDel, "");

            if (success == true)
            {
                // In export mode success opens the filled export window; otherwise a confirmation
                // is shown.
                if (ExportMeasurements == false)
                {
                    mw.Effect = new BlurEffect();
                    MessageBoxWindow.Show("", "Measurements loaded.");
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
                MessageBoxWindow.Show("", "Failed to load all measurements, please try again.");
                mw.Effect = null;
                mw.Activate();
            }

            // Reattaches the timer handler detached in GetAllStatuses, whatever the outcome.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Builds one record from the three string arrays; it needs at least nine status values and
        /// five incoming and five outgoing values, or indexing throws.
        /// </summary>
        public DynamicFlowProfilerLevel GetStatus(string level, string[] dfp_status_values, string[] dfp_incoming_values, string[] dfp_outgoing_values)
        {
            DynamicFlowProfilerLevel measurement = new DynamicFlowProfilerLevel()
            {
                sensorHeight = SensorHeight.ToString(),
                level = level,
                levelUnit = mw.LXunits[mw.SelectedDeviceIndex], 
                velocityUnit = mw.Wunits[mw.SelectedDeviceIndex]
            };

            double status0 = 0;
            double status1 = 0;
            double status2 = 0;
            double status3 = 0;
            double status4 = 0;
            double incoming1 = 0;
            double incoming2 = 0;
            double incoming3 = 0;
            double outgoing1 = 0;
            double outgoing2 = 0;
            double outgoing3 = 0;

            RegexFloatMatch.IsFloat(dfp_status_values[0], out status0);
            RegexFloatMatch.IsFloat(dfp_status_values[1], out status1);
            RegexFloatMatch.IsFloat(dfp_status_values[2], out status2);
            RegexFloatMatch.IsFloat(dfp_status_values[3], out status3);
            RegexFloatMatch.IsFloat(dfp_status_values[4], out status4);
            RegexFloatMatch.IsFloat(dfp_incoming_values[1], out incoming1);
            RegexFloatMatch.IsFloat(dfp_incoming_values[2], out incoming2);
            RegexFloatMatch.IsFloat(dfp_incoming_values[3], out incoming3);
            RegexFloatMatch.IsFloat(dfp_outgoing_values[1], out outgoing1);
            RegexFloatMatch.IsFloat(dfp_outgoing_values[2], out outgoing2);
            RegexFloatMatch.IsFloat(dfp_outgoing_values[3], out outgoing3);

            // Status values 0 to 4 are device distances made into display levels as SensorHeight
            // minus LevelRatio times the value; with SensorHeight 2000, ratio 1 and "1700",
            // status0 becomes 300. Values 1 and 2 go to status2 and status1, and values 3 and 4 go
            // to status4 and status3.
            measurement.status0 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * status0);
            measurement.status2 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * status1);
            measurement.status1 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * status2 );
            measurement.status4 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * status3);
            measurement.status3 = mw.formatLevelStringForDataAndSettings(SensorHeight - LevelRatio * status4 );
            // Status values 5 to 8 are copied unchanged.
            measurement.status5 = dfp_status_values[5];
            measurement.status6 = dfp_status_values[6];
            measurement.status7 = dfp_status_values[7];
            measurement.status8 = dfp_status_values[8];

            // Index 0 and index 4 of the incoming and outgoing blocks stay raw; indexes 1 to 3 are
            // scaled by VelocityRatio, so "12" with a ratio of 0.1 becomes "1.2".
            measurement.incoming0 = dfp_incoming_values[0];
            measurement.incoming1 = (VelocityRatio * incoming1).ToString();
            measurement.incoming2 = (VelocityRatio * incoming2).ToString();
            measurement.incoming3 = (VelocityRatio * incoming3).ToString();
            measurement.incoming4 = dfp_incoming_values[4];

            measurement.outgoing0 = dfp_outgoing_values[0];
            measurement.outgoing1 = (VelocityRatio * outgoing1).ToString();
            measurement.outgoing2 = (VelocityRatio * outgoing2).ToString();
            measurement.outgoing3 = (VelocityRatio * outgoing3).ToString();
            measurement.outgoing4 = dfp_outgoing_values[4];

            return measurement;
        }

        /// <summary>
        /// Each record becomes a table page inside its own Frame, appended below earlier tables;
        /// the close-all button appears once two or more tables exist.
        /// </summary>
        private void MakeTable(DynamicFlowProfilerLevel dynamicFlowProfilerLevel)
        {
            DynamicFlowProfilerLevel measurement = dynamicFlowProfilerLevel;
            DynamicFlowProfilerTablePage dynamicFlowProfilerTablePage = new DynamicFlowProfilerTablePage(SerialInterface, this, measurement);
            Frame dynamicFlowProfilerTableFrame = new Frame();
            dynamicFlowProfilerTableFrame.Content = dynamicFlowProfilerTablePage;
            stackpanel_measurements.Children.Add(dynamicFlowProfilerTableFrame);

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
        /// Same removal as ClearStackpanel: every table frame is removed and the button hidden.
        /// </summary>
        private void button_closeAll_Clicked(object sender, RoutedEventArgs e)
        {
            int number_of_elements = stackpanel_measurements.Children.Count;
            for (int i = 0; i < number_of_elements; i++)
                stackpanel_measurements.Children.RemoveAt(0);

            button_closeAll.Visibility = Visibility.Collapsed;
        }

        //PRESS THE RESET BUTTON
        private void button_resetAll_Clicked(object sender, RoutedEventArgs e)
        {
            // The blur stays while the confirmation is open and is removed for both answers.
            mw.Effect = new BlurEffect();
            var result = MessageBoxWindow.Show("", "Are you sure you want to reset all the measurements?", MessageBoxWindow.MessageBoxButton.YesNo);
            if (result == MessageBoxWindow.MessageBoxResult.Yes)
            {
                // The reset goes out as a text command over USB and as a register write otherwise;
                // no reply is awaited in either case.
                if (SerialInterface.Connection == Connection.USB)
                    SerialInterface.SerialPort.Write("#dfp_reset\r\n");
                else
                {
                    SerialInterface.ModbusWriteFunction((byte)ModbusID, 2128, 1234);
                }

                // After a reset the change warning no longer applies, the level lists are rebuilt
                // from the current limits and old tables are removed.
                textblock_warning.Visibility = Visibility.Collapsed;
                GetMeasurementsParameters();
                ClearStackpanel();
            }
            mw.Effect = null;
            mw.Activate();
        }

        //SAVE SPECIFIC LEVEL MEASUREMENTS
        private void button_saveLevelMeasurements_Clicked(object sender, RoutedEventArgs e)
        {
            // Needs a selected level in the save combo box; without one, nothing is sent.
            if (combobox_save.SelectedItem == null)
            {
                return;
            }
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;

            string setlevel = "#set_dfp_custom_lvl_point=";
            string levelAsString = combobox_save.SelectedItem.ToString();
            double lvl = 0;
            RegexFloatMatch.IsFloat(levelAsString, out lvl);

            // Display level to device value, as for single reads: SensorHeight 2000, "300" and
            // ratio 1 give 1700.
            double lvlmm = SensorHeight - lvl; //[mm]
            lvlmm /= LevelRatio;

            // Invariant culture keeps a dot as decimal separator in the command.
            setlevel += (lvlmm).ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
            SerialInterface.SerialPort.DiscardInBuffer();
            SerialInterface.SerialPort.Write(setlevel);
            string recText = "";

            int attempts = 10;
            // Up to ten polls half a second apart. On an error reply the command is sent again
            // once and the text gathered so far is cleared.
            while (!recText.Contains("#set_dfp_custom_lvl_point:OK") && attempts > 0)
            {
                if (recText.Contains("#Error"))
                {
                    recText = "";
                    SerialInterface.SerialPort.Write(setlevel);
                }
                recText += SerialInterface.SerialPort.ReadExisting();
                attempts--;
                Thread.Sleep(500);
            }

            double[] velocities = new double[20];
            string str_velocities = "#dfp_save_msr=";
            Random r = new Random();
            for (int i = 0; i < 20; i++)
            {
                double v = Math.Round(-10 + r.NextDouble() * 20, 0);
                velocities[i] = v;
                str_velocities += v.ToString();
                if (i != 19)
                    str_velocities += ",";
                else
                    str_velocities += "\r\n";
            }

            SerialInterface.SerialPort.DiscardInBuffer();
            SerialInterface.SerialPort.Write(str_velocities);
            recText = "";

            // The next reply gets up to fifty polls half a second apart, with the same
            // resend-on-error rule as above.
            attempts = 50;
            while (!recText.Contains("#dfp_save_msr:OK") && attempts > 0)
            {
                if(recText.Contains("#Error"))
                {
                    recText = "";
                    SerialInterface.SerialPort.Write(str_velocities);
                }
                recText += SerialInterface.SerialPort.ReadExisting();
                attempts--;
                Thread.Sleep(500);
            }

            // The collected reply text is shown in either message.
            if (recText.Contains("#dfp_save_msr:OK"))
                System.Windows.MessageBox.Show("Measurements saved:\n\n" + recText);
            else
                System.Windows.MessageBox.Show("Failed to save measurements:\n\n" + recText);

            // Reattaches the timer handler detached at the start of this handler.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        //EXPORT ALL PROFILES
        private void button_exportAll_Clicked(object sender, RoutedEventArgs e)
        {
            // The window is created first because FillScrollViewer and ResizeScrollViewer add to
            // it; it is shown only by the completion handler after all levels load.
            ExportAllWindow = new DynamicFlowProfilerImportExportAllWindow(this, SerialInterface, SensorHeight, ImportExportEnum.Export);
            ExportMeasurements = true;
            GetAllStatuses(ExportMeasurements);
        }

        //IMPORT ALL PROFILES
        private void button_importAll_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new BlurEffect();
            // Import opens the window at once, with no status fetch beforehand.
            ExportAllWindow = new DynamicFlowProfilerImportExportAllWindow(this, SerialInterface, SensorHeight, ImportExportEnum.Import);
            ExportAllWindow.Show();
        }
    }
}
