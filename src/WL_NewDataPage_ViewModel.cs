using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Xml;

namespace TalveVio
{
    /// <summary>
    /// View model for the live data page of the RSS-2-300 WL level and flow radar. It builds one
    /// icon per reading, the discharge, velocity, level, tilt angle, radar signal, level SNR and
    /// temperature plots, and the CSV recording. Plot changes run on the UI thread.
    /// </summary>
    public class WL_NewDataPage_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set by InitIcons, which has to run before InitGraphs.
        /// </summary>
        public WL_NewDataPage DataPage;

        #region Fields and properties

        private bool IsBatchZooming = false;

        public ObservableCollection<object> Icons { get; set; } = new ObservableCollection<object>();
        public List<string> CollapsedIcons = new List<string>();
        public List<string> HiddenIcons = new List<string>();

        public ObservableCollection<object> Graphs { get; set; } = new ObservableCollection<object>();

        public App_Plot_ViewModel PlotDischarge { get; set; }
        public App_Plot_ViewModel PlotVelocity { get; set; }
        public App_Plot_ViewModel PlotLevel { get; set; }
        public App_Plot_ViewModel PlotAngle { get; set; }
        public App_Plot_ViewModel PlotRadarSignals { get; set; }
        public App_Plot_ViewModel PlotSNR { get; set; }
        public App_Plot_ViewModel PlotTemp { get; set; }

        public ICommand StartStopRecordingCommand { get; }

        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        private List<SolidColorBrush> BrushesList = new List<SolidColorBrush>();

        private SolidColorBrush YellowBrush = new SolidColorBrush(Color.FromArgb(255, 255, 221, 23));
        private SolidColorBrush BlueBrush = new SolidColorBrush(Color.FromArgb(255, 0, 174, 239));

        // the unit the plotted points of each plot are in, keyed by plot
        private Dictionary<App_Plot_ViewModel, string> PlotUnits = new Dictionary<App_Plot_ViewModel, string>();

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

        #region Data Logging features

        public enum ButtonRecordStatus { Init, Recording, NotRecording }
        private ButtonRecordStatus _buttonRecordStatus;
        public ButtonRecordStatus RecordStatus
        {
            get { return _buttonRecordStatus; }
            set
            {
                if (_buttonRecordStatus != value)
                {
                    _buttonRecordStatus = value;
                    OnPropertyChanged(nameof(RecordStatus));
                }
            }
        }

        private string RecordDataFilePath = "";

        #endregion

        #region No-data-timeout check

        private DateTime LastCallTime = DateTime.MinValue;

        /// <summary>
        /// returns true if no frame is recieved for more than 5 seconds
        /// </summary>
        public bool DataTimeout()
        {
            return (DateTime.Now - LastCallTime).TotalSeconds > 5;
        }

        #endregion

        public WL_NewDataPage_ViewModel()
        {
            StartStopRecordingCommand = new RelayCommand(_ => StartStopRecording());

            BrushesList.Add(YellowBrush);
            BrushesList.Add(BlueBrush);
        }

        private bool IsModbus
        {
            get { return DataPage.SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection; }
        }

        private bool IsUSB
        {
            get { return DataPage.SerialInterface.Connection == App_SerialInterface.ConnectionType.USBConnection; }
        }

        /// <summary>
        /// Identifier of the icon a reading is shown on: a decimal part goes to the icon of its
        /// integer part, and every totalizer word to the one "# total_volume" icon.
        /// </summary>
        private static string GetIconIdentifier(string identifier)
        {
            if (identifier.StartsWith("# total_volume"))
                return "# total_volume";
            return identifier.Replace("_dec_part", "_int_part");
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
                    if (added.Contains(iconIdentifier))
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
            string propName = dp.GetName();
            string nameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(propName);
            propName = App_LocalizationProvider.GetLocalizedString(nameKey);

            string propDesc = dp.GetDescription();
            string descKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(propDesc);
            propDesc = App_LocalizationProvider.GetLocalizedString(descKey);

            UIElement _background = CloneElement(background);

            if (dp.GetSettingOrDataType() == SettingOrDataType.DataCollapsed)
            {
                CollapsedIcons.Add(identification);
            }
            else if (dp.GetSettingOrDataType() == SettingOrDataType.DataNotShown)
            {
                HiddenIcons.Add(identification);
            }

            if (identification.Contains("tilt_angle") || identification == "# flow_direction" || identification == "# pga_gain"
                || identification.Contains("# qos") || identification == "# signal_level" || identification == "# device_temp"
                || identification == "# std_dev" || identification.Contains("_time"))
            {
                Icons.Add(new App_DataIconValueOnly_ViewModel
                {
                    Identifier = identification,
                    PropName = propName,
                    PropValue = dp.GetValueString(),
                    BackgroundContent = _background,
                    IconContent = icon,
                    TooltipContent = propDesc,
                    NameKey = nameKey,
                    DescKey = descKey,
                    IconVisibility = Visibility.Visible
                });
            }
            else
            {
                Icons.Add(new App_DataIconValueAndUnit_ViewModel
                {
                    Identifier = identification,
                    PropName = propName,
                    PropValue = dp.GetValueString(),
                    PropUnit = "",
                    BackgroundContent = _background,
                    IconContent = icon,
                    TooltipContent = propDesc,
                    NameKey = nameKey,
                    DescKey = descKey,
                    IconVisibility = Visibility.Visible
                });
            }

            CollapseIcons();
        }

        /// <summary>
        /// Shows the collapsed icons. Icons listed in HiddenIcons stay collapsed.
        /// </summary>
        public void ExpandIcons()
        {
            SetIconsVisibility(CollapsedIcons, Visibility.Visible);
            SetIconsVisibility(HiddenIcons, Visibility.Collapsed);
        }

        public void CollapseIcons()
        {
            SetIconsVisibility(CollapsedIcons, Visibility.Collapsed);
            SetIconsVisibility(HiddenIcons, Visibility.Collapsed);
        }

        private void SetIconsVisibility(List<string> identifiers, Visibility visibility)
        {
            foreach (var item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel valueAndUnit && identifiers.Contains(valueAndUnit.Identifier))
                {
                    valueAndUnit.IconVisibility = visibility;
                }
                else if (item is App_DataIconValueOnly_ViewModel valueOnly && identifiers.Contains(valueOnly.Identifier))
                {
                    valueOnly.IconVisibility = visibility;
                }
            }
        }

        private T CloneElement<T>(T source) where T : UIElement
        {
            if (source == null) return null;

            using (var stringReader = new System.IO.StringReader(
                System.Windows.Markup.XamlWriter.Save(source)))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    return (T)System.Windows.Markup.XamlReader.Load(xmlReader);
                }
            }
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

        /// <summary>
        /// Creates a plot with one series per title key. With two axes, series i is drawn on axis
        /// i; with one, all series share axis 0. When units is given, the unit of the selected
        /// device becomes the plot's starting unit and part of the axis title.
        /// </summary>
        private App_Plot_ViewModel NewPlot(string titleKey, string[] seriesTitleKeys, int axes, List<string> units)
        {
            App_Plot_ViewModel plot = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.WL) { GraphVisibility = Visibility.Visible };
            plot.TitleKey = titleKey;
            plot.Title = App_LocalizationProvider.GetLocalizedString(titleKey);
            plot.Series.Clear();

            for (int i = 0; i < seriesTitleKeys.Length; i++)
            {
                string seriesTitle = App_LocalizationProvider.GetLocalizedString(seriesTitleKeys[i]);
                if (i == 0)
                {
                    plot.Series1TitleKey = seriesTitleKeys[i];
                    plot.Series1Title = seriesTitle;
                    plot.Series1Color = BrushesList[i];
                    plot.Series1Visibility = Visibility.Visible;
                }
                else
                {
                    plot.Series2TitleKey = seriesTitleKeys[i];
                    plot.Series2Title = seriesTitle;
                    plot.Series2Color = BrushesList[i];
                    plot.Series2Visibility = Visibility.Visible;
                }

                plot.Series.Add(new LineSeries
                {
                    Title = seriesTitle,
                    Values = new ChartValues<ObservablePoint>(),
                    LineSmoothness = 0,
                    StrokeThickness = 2,
                    PointGeometry = null,
                    Fill = Brushes.Transparent,
                    Stroke = BrushesList[i],
                    ScalesYAt = axes == 2 ? i : 0
                });
            }

            string currentUnit = "";
            if (units != null && mw.SelectedDeviceIndex != -1 && units.Count > mw.SelectedDeviceIndex)
            {
                currentUnit = units[mw.SelectedDeviceIndex];
            }
            PlotUnits[plot] = currentUnit;

            if (axes == 2)
                plot.SetYAxisSeparators(2, plot.Series1Title + " [dB]", plot.Series2Title);
            else
                plot.SetYAxisSeparators(1, plot.Title + " " + currentUnit, "");
            plot.InitLastValues(plot.Series.Count);

            Graphs.Add(plot);
            return plot;
        }

        /// <summary>
        /// Stores a value of a series. When the unit of the plot changed since its points were
        /// drawn, the points are rescaled to the new unit and this sample is skipped.
        /// </summary>
        private void PlotValue(App_Plot_ViewModel plot, int seriesIndex, double value, string unit, string unitType, bool sameAxis)
        {
            if (plot == null)
                return;

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (unitType != "")
                {
                    plot.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString(plot.TitleKey) + " [" + unit + "]";
                    if (PlotUnits[plot] == "")
                    {
                        PlotUnits[plot] = unit;
                    }
                    else if (unit != PlotUnits[plot])
                    {
                        plot.RecalculateGraphValues(PlotUnits[plot], unit, unitType);
                        PlotUnits[plot] = unit;
                        return;
                    }
                }

                plot.LastValues[seriesIndex] = value;
                plot.SetMinMaxValue(seriesIndex, value);
                plot.SetMinMaxAxis(seriesIndex, value, sameAxis);
            });
        }

        public void ZoomAll(int minutes)
        {
            if (IsBatchZooming)
            {
                return;
            }

            IsBatchZooming = true;

            foreach (object graph in Graphs)
            {
                if (graph is App_Plot_ViewModel plot)
                {
                    plot.SetAxisRange(minutes);
                }
            }

            IsBatchZooming = false;
        }

        /// <summary>
        /// Index of the WL tab that holds this view model, or -1.
        /// </summary>
        public int GetDeviceIndex()
        {
            int deviceIndex = -1;

            for (int i = 0; i < mw.TabsPages.Count; i++)
            {
                if (mw.TabsPages[i] is WL_TabsPage)
                    if (((WL_TabsPage)mw.TabsPages[i]).NewDataPage._viewModel == this)
                        deviceIndex = i;
            }

            return deviceIndex;
        }

        #endregion

        #region OnDataReceived functions

        private static string GetUnit(List<string> units, int deviceIndex)
        {
            if (deviceIndex != -1 && units.Count > deviceIndex)
                return units[deviceIndex];
            return "";
        }

        /// <summary>
        /// Main function to call when data is received from device.
        /// </summary>
        public void OnDeviceDataReceived(DeviceProperty dp)
        {
            LastCallTime = DateTime.Now;
            string Identifier = dp.GetIdentification();
            string data = dp.GetValueString();
            string iconIdentifier = GetIconIdentifier(Identifier);

            int deviceIndex = GetDeviceIndex();
            double doubleValue = 0;

            foreach (object item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel icon && icon.Identifier == iconIdentifier)
                {
                    string measurementUnit = "";

                    if (Identifier.Contains("_velocity") && !Identifier.Contains("_snr"))
                    {
                        measurementUnit = GetUnit(mw.Wunits, deviceIndex);
                        icon.PropValue = GetVelocityText(Identifier, data, measurementUnit);

                        if (App_RegexFloatMatch.IsFloat(icon.PropValue, out doubleValue))
                        {
                            ReportedVelocity = icon.PropValue;
                            PlotValue(PlotVelocity, Identifier.Contains("average_velocity") ? 0 : 1, doubleValue, measurementUnit, "#velocity", true);
                        }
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
                        icon.PropValue = data;
                        measurementUnit = "dB";

                        if (App_RegexFloatMatch.IsFloat(data, out doubleValue))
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

                    icon.PropUnit = App_MainWindow.Superscript(measurementUnit);
                    break;
                }
                else if (item is App_DataIconValueOnly_ViewModel valueOnly && valueOnly.Identifier == iconIdentifier)
                {
                    if (Identifier.Contains("tilt_angle"))
                    {
                        valueOnly.PropValue = data + "°";
                        if (App_RegexFloatMatch.IsFloat(data, out doubleValue))
                        {
                            if (deviceIndex != -1 && mw.TiltAngle.Count > deviceIndex)
                            {
                                mw.TiltAngle[deviceIndex] = Convert.ToInt32(doubleValue);
                            }
                            if (Identifier == "# tilt_angle")
                                PlotValue(PlotAngle, 0, doubleValue, "", "", true);
                        }
                    }
                    else if (Identifier == "# flow_direction")
                    {
                        string direction = App_DataPage.GetDirection(DataPage.SerialInterface.Connection, data);
                        valueOnly.PropValue = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(direction));
                        if (deviceIndex != -1 && mw.FlowDirection.Count > deviceIndex)
                        {
                            mw.FlowDirection[deviceIndex] = direction;
                        }
                    }
                    else if (Identifier == "# pga_gain")
                    {
                        valueOnly.PropValue = "x" + data;
                    }
                    else if (Identifier.Contains("# qos"))
                    {
                        valueOnly.PropValue = App_DataPage.GetQualityValue(Identifier, data, IsModbus);
                    }
                    else if (Identifier == "# signal_level")
                    {
                        valueOnly.PropValue = data;
                        if (App_RegexFloatMatch.IsFloat(data, out doubleValue))
                            PlotValue(PlotRadarSignals, 1, doubleValue, "", "", false);
                    }
                    else if (Identifier == "# device_temp")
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
                        valueOnly.PropValue = data;
                    }
                    break;
                }
            }

            if (RecordStatus == ButtonRecordStatus.Recording)
                AppendToCsv();
        }

        /// <summary>
        /// Over USB the velocity is an integer in tenths for every unit but mm/s (123 is shown as
        /// 12.3); in mm/s it is a whole number. Otherwise it arrives in an integer and a decimal
        /// part, which are merged.
        /// </summary>
        private string GetVelocityText(string identifier, string data, string unit)
        {
            if (IsUSB)
            {
                App_RegexFloatMatch.IsFloat(data, out double value);
                if (unit != "mm/s" && unit != "")
                {
                    value /= 10;
                    return value.ToString("0.0");
                }
                return Convert.ToInt32(value).ToString();
            }
            return GetPartsText(identifier, data, unit);
        }

        /// <summary>
        /// A value sent as an integer and a decimal part is merged from the current values of both
        /// part properties; a whole value is returned as it is.
        /// </summary>
        private string GetPartsText(string identifier, string data, string unit)
        {
            if (!identifier.Contains("_int_part") && !identifier.Contains("_dec_part"))
                return data;

            string baseIdentifier = identifier.Replace("_int_part", "").Replace("_dec_part", "");
            string intPart = "";
            string decPart = "";
            foreach (DeviceProperty p in DataPage.Properties)
            {
                if (p.GetIdentification() == baseIdentifier + "_int_part") intPart = p.GetValueString();
                else if (p.GetIdentification() == baseIdentifier + "_dec_part") decPart = p.GetValueString();
            }
            return LX_NewDataPage_ViewModel.MergeIntAndDecPart(identifier, intPart, decPart, unit);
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

        private void StartStopRecording()
        {
            if (RecordStatus == ButtonRecordStatus.Init)
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Filter = "CSV Files (*.csv)|*.csv";

                var result = saveFileDialog.ShowDialog() ?? false;
                if (result)
                {
                    RecordDataFilePath = saveFileDialog.FileName;

                    if (CreateCsvHeader())
                    {
                        RecordStatus = ButtonRecordStatus.Recording;
                        AppendToCsv();
                        App_LocalizationProvider.SetContentID(DataPage.button_record, "t_stop_recording_data");
                    }
                }
            }
            else if (RecordStatus == ButtonRecordStatus.Recording)
            {
                RecordStatus = ButtonRecordStatus.NotRecording;
                App_LocalizationProvider.SetContentID(DataPage.button_record, "t_resume_recording_data");
            }
            else if (RecordStatus == ButtonRecordStatus.NotRecording)
            {
                RecordStatus = ButtonRecordStatus.Recording;
                App_LocalizationProvider.SetContentID(DataPage.button_record, "t_stop_recording_data");
                AppendToCsv();
            }
        }

        /// <summary>
        /// Name, value and unit of the icon for a property, or false when it has no icon. Each icon
        /// is written once, for the first property shown on it.
        /// </summary>
        private bool GetIconTexts(string identifier, List<string> written, out string name, out string value, out string unit)
        {
            name = value = unit = "";
            string iconIdentifier = GetIconIdentifier(identifier);
            if (written.Contains(iconIdentifier))
                return false;

            foreach (var item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel valueAndUnit && valueAndUnit.Identifier == iconIdentifier)
                {
                    name = valueAndUnit.PropName;
                    value = valueAndUnit.PropValue;
                    unit = valueAndUnit.PropUnit;
                    written.Add(iconIdentifier);
                    return true;
                }
                if (item is App_DataIconValueOnly_ViewModel valueOnly && valueOnly.Identifier == iconIdentifier)
                {
                    name = valueOnly.PropName;
                    value = valueOnly.PropValue;
                    if (value != null && value.Contains("°"))
                    {
                        value = value.Replace("°C", "").Replace("°", "");
                        unit = valueOnly.PropValue.Contains("°C") ? "°C" : "deg";
                    }
                    written.Add(iconIdentifier);
                    return true;
                }
            }
            return false;
        }

        private bool CreateCsvHeader()
        {
            string header = "Time stamp,";
            List<string> written = new List<string>();

            foreach (DeviceProperty dp in DataPage.Properties)
            {
                if (dp.GetSettingOrDataType() == SettingOrDataType.DataVisible
                    && GetIconTexts(dp.GetIdentification(), written, out string name, out string value, out string unit))
                {
                    header = header + name + " value, " + name + " unit,";
                }
            }

            header = header.Remove(header.Length - 1);
            header += "\r\n";

            try
            {
                File.WriteAllText(RecordDataFilePath, header);
            }
            catch (Exception ex)
            {
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);
                mw.Effect = null;
                return false;
            }

            return true;
        }

        public bool AppendToCsv()
        {
            string unformatedLine = "";
            List<string> written = new List<string>();

            foreach (DeviceProperty dp in DataPage.Properties)
            {
                if (dp.GetSettingOrDataType() == SettingOrDataType.DataVisible
                    && GetIconTexts(dp.GetIdentification(), written, out string name, out string value, out string unit))
                {
                    unformatedLine = unformatedLine + value + "," + unit + ",";
                }
            }

            if (unformatedLine != "")
            {
                var currentTime = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + ",";

                unformatedLine = unformatedLine.Remove(unformatedLine.Length - 1);
                unformatedLine += "\r\n";

                try
                {
                    File.AppendAllText(RecordDataFilePath, currentTime + unformatedLine);
                }
                catch (Exception ex)
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);
                    mw.Effect = null;
                    return false;
                }

                return true;
            }

            return false;
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The names, tooltips and graph titles are looked up again from their stored keys after a
        /// language change.
        /// </summary>
        public void RefreshLocalization()
        {
            foreach (var item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel valueAndUnit)
                {
                    if (!string.IsNullOrEmpty(valueAndUnit.NameKey))
                        valueAndUnit.PropName = App_LocalizationProvider.GetLocalizedString(valueAndUnit.NameKey);
                    if (!string.IsNullOrEmpty(valueAndUnit.DescKey))
                        valueAndUnit.TooltipContent = App_LocalizationProvider.GetLocalizedString(valueAndUnit.DescKey);
                }
                else if (item is App_DataIconValueOnly_ViewModel valueOnly)
                {
                    if (!string.IsNullOrEmpty(valueOnly.NameKey))
                        valueOnly.PropName = App_LocalizationProvider.GetLocalizedString(valueOnly.NameKey);
                    if (!string.IsNullOrEmpty(valueOnly.DescKey))
                        valueOnly.TooltipContent = App_LocalizationProvider.GetLocalizedString(valueOnly.DescKey);
                }
            }

            foreach (var graph in Graphs)
            {
                if (graph is App_Plot_ViewModel g)
                {
                    if (!string.IsNullOrEmpty(g.TitleKey))
                        g.Title = App_LocalizationProvider.GetLocalizedString(g.TitleKey);
                    if (!string.IsNullOrEmpty(g.Series1TitleKey))
                        g.Series1Title = App_LocalizationProvider.GetLocalizedString(g.Series1TitleKey);
                    if (!string.IsNullOrEmpty(g.Series2TitleKey))
                        g.Series2Title = App_LocalizationProvider.GetLocalizedString(g.Series2TitleKey);
                }
            }
        }
    }
}
