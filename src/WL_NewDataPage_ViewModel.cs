using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// View model for the live data page of the RSS-2-300 WL level and flow radar. It builds one
    /// icon per reading, the discharge, velocity, level, tilt angle, radar signal, level SNR and
    /// temperature plots, and the CSV recording. Plot changes run on the UI thread.
    /// </summary>
    public class WL_NewDataPage_ViewModel : RSS_NewDataPage_ViewModel
    {
        /// <summary>
        /// Set by InitIcons, which has to run before InitGraphs.
        /// </summary>
        public WL_NewDataPage DataPage;

        #region Fields and properties

        public App_Plot_ViewModel PlotDischarge { get; set; }
        public App_Plot_ViewModel PlotVelocity
        {
            get { return _PlotVelocity; }
            set { _PlotVelocity = value; }
        }
        public App_Plot_ViewModel PlotLevel { get; set; }
        public App_Plot_ViewModel PlotAngle
        {
            get { return _PlotAngle; }
            set { _PlotAngle = value; }
        }
        public App_Plot_ViewModel PlotRadarSignals
        {
            get { return _PlotRadarSignals; }
            set { _PlotRadarSignals = value; }
        }
        public App_Plot_ViewModel PlotSNR { get; set; }
        public App_Plot_ViewModel PlotTemp { get; set; }

        // last complete distance and velocity, for the channel profile drawing
        public string ReportedDistance = "";
        public string ReportedVelocity = "";

        // Modbus totalizer: four 16-bit words, word 4 the most significant
        private ulong[] TotalizerWords = new ulong[4];
        private bool[] GotTotalizerWords = new bool[4];
        // Modbus active time: two 16-bit words, the low word first
        private ulong ActiveTimeValue = 0;
        private int ActiveTimeCnt = 0;

        #endregion

        #region The data page

        protected override List<DeviceProperty> PageProperties
        {
            get { return DataPage.Properties; }
        }

        protected override App_SerialInterface PageSerialInterface
        {
            get { return DataPage.SerialInterface; }
        }

        protected override Button RecordButton
        {
            get { return DataPage.button_record; }
        }

        protected override App_Plot_ViewModel.RadarTypeEnum RadarType
        {
            get { return App_Plot_ViewModel.RadarTypeEnum.WL; }
        }

        protected override bool IsDataPageOf(object tabsPage)
        {
            return tabsPage is WL_TabsPage && ((WL_TabsPage)tabsPage).NewDataPage._viewModel == this;
        }

        #endregion

        /// <summary>
        /// Identifier of the icon a reading is shown on: a decimal part goes to the icon of its
        /// integer part, and every totalizer word to the one "# total_volume" icon.
        /// </summary>
        protected override string GetIconIdentifier(string identifier)
        {
            if (identifier.StartsWith("# total_volume"))
                return "# total_volume";
            return base.GetIconIdentifier(identifier);
        }

        /// <summary>
        /// Besides the readings the W radar shows without a unit, the temperature, the standard
        /// deviation and the times carry their unit in their text.
        /// </summary>
        protected override bool IsValueOnlyIcon(string identification)
        {
            return base.IsValueOnlyIcon(identification) || identification == "# device_temp"
                || identification == "# std_dev" || identification.Contains("_time");
        }

        // init icons for the readings of the device
        public void InitIcons(WL_NewDataPage dataPage)
        {
            DataPage = dataPage;

            Canvas background = dataPage.Resources["background_water"] as Canvas;
            List<string> added = new List<string>();

            foreach (DeviceProperty dp in dataPage.Properties)
            {
                // Advanced wave parameters are not shown on this page.
                if (dp.GetType() == DevicePropertyType.Data && dp.GetSettingOrDataType() != SettingOrDataType.AdvancedWaveParameter)
                {
                    string iconIdentifier = GetIconIdentifier(dp.GetIdentification());
                    if (added.Contains(iconIdentifier) || !IsIconRead(iconIdentifier))
                        continue;
                    added.Add(iconIdentifier);

                    Canvas icon = dataPage.Resources[dataPage.GetCanvasName(iconIdentifier, false)] as Canvas;

                    InitIcon(dp, iconIdentifier, background, icon);
                }
            }

            Icons.Add(new App_DataIconExpandButton_ViewModel(this) { ExpandButtonContent = "⮞⮞" });
            App_LocalizationProvider.SetContentID(DataPage.button_record, "t_start_recording_data");
        }

        public void InitIcon(DeviceProperty dp, string identification, Canvas background, Canvas icon)
        {
            AddIcon(dp, identification, background, icon);
        }

        #region Graphs

        /// <summary>
        /// Builds the discharge, flow velocity, water level, tilt angle and radar signal graphs,
        /// and, except on the "WL_modbus_L" variant, the level SNR and temperature graphs.
        /// </summary>
        public void InitGraphs()
        {
            PlotDischarge = NewPlot("t_discharge_graph_title", new[] { "t_discharge_graph_title" }, 1, mw.WLDischargeUnits);
            PlotVelocity = NewPlot("t_flow_velocity_graph_title", new[] { "t_average_velocity_series_title", "t_current_velocity_series_title" }, 1, mw.Wunits);
            PlotLevel = NewPlot("t_water_level_graph_title", new[] { "t_average_level_series_title", "t_current_level_series_title" }, 1, mw.LXunits);
            PlotAngle = NewPlot("t_tilt_angle_graph_title", new[] { "t_tilt_angle_graph_title" }, 1, null);
            PlotAngle.AxisY[0].Title = PlotAngle.Title + " [°]";
            // The tilt axis is fixed from 0 to 360 degrees.
            PlotAngle.SetMinMaxAxis(0, 0, 360.0, 90.0);
            PlotRadarSignals = NewPlot("t_radar_signals_graph_title", new[] { "t_avg_snr_series_title", "t_signal_level_series_title" }, 2, null);
            if (DataPage.SerialInterface.SpecialType != "WL_modbus_L")
            {
                PlotSNR = NewPlot("t_level_snr_graph_title", new[] { "t_snr_series_title" }, 1, null);
                PlotSNR.AxisY[0].Title = PlotSNR.Series1Title + " [dB]";
                PlotTemp = NewPlot("t_device_temp_graph_title", new[] { "t_device_temp_series_title" }, 1, null);
                PlotTemp.AxisY[0].Title = PlotTemp.Series1Title + " [°C]";
            }

            foreach (object graph in Graphs)
            {
                if (graph is App_Plot_ViewModel plot)
                {
                    plot.WL_Parent = this;
                }
            }
        }

        #endregion

        #region OnDataReceived functions

        protected override string ShowValueAndUnit(App_DataIconValueAndUnit_ViewModel icon, string Identifier, string data, int deviceIndex)
        {
            string measurementUnit = "";
            double doubleValue = 0;

            if (Identifier.Contains("_velocity") && !Identifier.Contains("_snr"))
            {
                if (ShowVelocity(icon, Identifier, data, deviceIndex, out measurementUnit))
                    ReportedVelocity = icon.PropValue;
            }
            else if (Identifier.Contains("_distance") || (Identifier.Contains("_level") && Identifier != "# signal_level"))
            {
                measurementUnit = GetUnit(mw.LXunits, deviceIndex);
                string text = GetPartsText(Identifier, data, measurementUnit);

                if (App_RegexFloatMatch.IsFloat(text, out doubleValue))
                {
                    icon.PropValue = mw.formatLevelStringForDataAndSettings(doubleValue);

                    if (Identifier.Contains("# average_level"))
                    {
                        PlotValue(PlotLevel, 0, doubleValue, measurementUnit, "#level", true);
                    }
                    else if (Identifier.Contains("# current_level"))
                    {
                        PlotValue(PlotLevel, 1, doubleValue, measurementUnit, "#level", true);
                    }
                    else if (Identifier.Contains("# average_distance"))
                    {
                        ReportedDistance = icon.PropValue;
                        RefreshProfile(deviceIndex);
                    }
                }
                else
                {
                    icon.PropValue = text;
                }
            }
            else if (Identifier.Contains("# discharge"))
            {
                measurementUnit = GetUnit(mw.WLDischargeUnits, deviceIndex);
                icon.PropValue = GetPartsText(Identifier, data, measurementUnit);

                if (App_RegexFloatMatch.IsFloat(icon.PropValue, out doubleValue))
                {
                    PlotValue(PlotDischarge, 0, doubleValue, measurementUnit, "#discharge", true);
                }
            }
            else if (Identifier.Contains("_area"))
            {
                measurementUnit = GetUnit(mw.WLAreaUnits, deviceIndex);
                icon.PropValue = IsUSB ? data : GetPartsText(Identifier, data, measurementUnit);
            }
            else if (Identifier.StartsWith("# total_volume"))
            {
                measurementUnit = GetUnit(mw.WLTotalizerUnits, deviceIndex);
                string total = GetTotalizerText(Identifier, data);
                if (total != null)
                    icon.PropValue = total;
            }
            else if (Identifier.Contains("_snr"))
            {
                icon.PropValue = App_DataPage.GetSNRText(data, IsModbus);
                measurementUnit = "dB";

                if (App_RegexFloatMatch.IsFloat(icon.PropValue, out doubleValue))
                {
                    if (Identifier == "# average_velocity_snr" || Identifier == "# average_snr")
                        PlotValue(PlotRadarSignals, 0, doubleValue, "", "", false);
                    else if (Identifier == "# level_snr")
                        PlotValue(PlotSNR, 0, doubleValue, "", "", true);
                }
            }
            else
            {
                icon.PropValue = data;
            }

            return measurementUnit;
        }

        protected override void PlotTiltAngle(double value)
        {
            PlotValue(PlotAngle, 0, value, "", "", true);
        }

        /// <summary>
        /// The temperature, standard deviation and times, which the W radar does not send.
        /// </summary>
        protected override bool ShowOtherValueOnly(App_DataIconValueOnly_ViewModel valueOnly, string Identifier, string data)
        {
            double doubleValue = 0;

            if (Identifier == "# device_temp")
            {
                valueOnly.PropValue = data + "°C";
                if (App_RegexFloatMatch.IsFloat(data, out doubleValue))
                    PlotValue(PlotTemp, 0, doubleValue, "", "", true);
            }
            else if (Identifier == "# std_dev")
            {
                // With three or more digits before the separator the fraction is
                // dropped: "123.45" shows as "123", "12.5" stays "12.5".
                string[] stdArray = data.Split(new[] { '.', ',' });
                valueOnly.PropValue = stdArray[0].Length >= 3 ? stdArray[0] : data;
            }
            else if (Identifier.Contains("_time"))
            {
                string time = GetActiveTimeText(data);
                if (time != null)
                    valueOnly.PropValue = time;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The total volume. Over Modbus it comes as four 16-bit words, "# total_volume1" the
        /// least and "# total_volume4" the most significant; the total is shown once all four
        /// words have arrived since the last total. Returns null while the total is incomplete
        /// or the text is not a whole number.
        /// </summary>
        private string GetTotalizerText(string identifier, string data)
        {
            if (!App_DataPage.TryGetWholeNumber(data, IsModbus, out ulong value))
                return null;

            if (!IsModbus)
                return value.ToString("N0");

            int word = identifier.Length > 0 ? identifier[identifier.Length - 1] - '1' : -1;
            if (word < 0 || word > 3)
                return null;

            TotalizerWords[word] = value & 0xFFFF;
            GotTotalizerWords[word] = true;
            if (!Array.TrueForAll(GotTotalizerWords, got => got))
                return null;

            ulong total = 0;
            for (int i = 3; i >= 0; i--)
            {
                total = (total << 16) | TotalizerWords[i];
                GotTotalizerWords[i] = false;
            }
            return total.ToString("N0");
        }

        /// <summary>
        /// Active time of the totalizer in seconds. Over Modbus it comes as two 16-bit words, the
        /// low word first. Returns null while the time is incomplete.
        /// </summary>
        private string GetActiveTimeText(string data)
        {
            if (!App_DataPage.TryGetWholeNumber(data, IsModbus, out ulong value))
                return null;

            if (IsModbus)
            {
                ActiveTimeCnt++;
                if (ActiveTimeCnt == 1)
                {
                    ActiveTimeValue = value & 0xFFFF;
                    return null;
                }
                value = ((value & 0xFFFF) << 16) | ActiveTimeValue;
                ActiveTimeCnt = 0;
            }
            TimeSpan time = TimeSpan.FromSeconds(value);
            return (int)time.TotalHours + time.ToString(@"\:mm\:ss");
        }

        /// <summary>
        /// Redraws the channel profile with the last distance and velocity while the profile tab
        /// of this device is open.
        /// </summary>
        private void RefreshProfile(int deviceIndex)
        {
            if (deviceIndex == -1 || ReportedVelocity == "")
                return;

            WL_TabsPage tabs = (WL_TabsPage)mw.TabsPages[deviceIndex];
            if (tabs.ProfilePageActive && mw.LXunits.Count > deviceIndex && mw.Wunits.Count > deviceIndex)
            {
                App_RegexFloatMatch.IsFloat(ReportedDistance, out double reportedDistance);
                App_RegexFloatMatch.IsFloat(ReportedVelocity, out double reportedVelocity);
                tabs.WL_ChannelProfilePage.RefreshProfile(reportedDistance, mw.LXunits[deviceIndex], reportedVelocity, mw.Wunits[deviceIndex]);
            }
        }

        #endregion

        #region Data Logging and Exporting Functions

        /// <summary>
        /// Name, value and unit of the icon for a property, or false when it has no icon. Each icon
        /// is written once, for the first property shown on it.
        /// </summary>
        protected override bool GetIconTexts(string identifier, List<string> written, out string name, out string value, out string unit)
        {
            name = value = unit = "";
            string iconIdentifier = GetIconIdentifier(identifier);
            if (written.Contains(iconIdentifier))
                return false;

            if (!FindIconTexts(iconIdentifier, out name, out value, out unit, out bool valueOnly))
                return false;

            if (valueOnly && value != null && value.Contains("°"))
            {
                string shown = value;
                value = value.Replace("°C", "").Replace("°", "");
                unit = shown.Contains("°C") ? "°C" : "deg";
            }
            written.Add(iconIdentifier);
            return true;
        }

        #endregion
    }
}
