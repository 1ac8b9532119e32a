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
    /// View model for the live data page of the RSS-2-300 W velocity radar. It builds one icon per
    /// reading, the velocity, tilt angle and radar signal plots, and the CSV recording.
    /// OnDeviceDataReceived is called for every reading; plot changes run on the UI thread.
    /// </summary>
    public class W_NewDataPage_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set by InitIcons. InitGraphs and the recording functions dereference it, so InitIcons
        /// has to run first.
        /// </summary>
        public W_NewDataPage DataPage;

        #region Fields and properties

        private bool IsBatchZooming = false;

        private bool InitialVelocityUnitSet = false;

        public ObservableCollection<object> Icons { get; set; } = new ObservableCollection<object>();
        public List<string> CollapsedIcons = new List<string>();
        public List<string> HiddenIcons = new List<string>();

        public ObservableCollection<object> Graphs { get; set; } = new ObservableCollection<object>();

        private App_Plot_ViewModel _PlotVelocity;
        private App_Plot_ViewModel _PlotAngle;
        private App_Plot_ViewModel _PlotRadarSignals;

        public App_Plot_ViewModel PlotVelocity
        {
            get { return _PlotVelocity; }
            set
            {
                _PlotVelocity = value;
                OnPropertyChanged(nameof(PlotVelocity));
            }
        }
        public App_Plot_ViewModel PlotAngle
        {
            get { return _PlotAngle; }
            set
            {
                _PlotAngle = value;
                OnPropertyChanged(nameof(PlotAngle));
            }
        }
        public App_Plot_ViewModel PlotRadarSignals
        {
            get { return _PlotRadarSignals; }
            set
            {
                _PlotRadarSignals = value;
                OnPropertyChanged(nameof(PlotRadarSignals));
            }
        }
        public ICommand StartStopRecordingCommand { get; }

        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        private List<SolidColorBrush> BrushesList = new List<SolidColorBrush>();

        private SolidColorBrush YellowBrush = new SolidColorBrush(Color.FromArgb(255, 255, 221, 23));
        private SolidColorBrush BlueBrush = new SolidColorBrush(Color.FromArgb(255, 0, 174, 239));

        // the velocity unit the plotted points are in
        private string InitialVelocityUnit = "";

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

        // last time of recieved data
        private DateTime LastCallTime = DateTime.MinValue;

        /// <summary>
        /// returns true if no frame is recieved for more than 5 seconds
        /// </summary>
        public bool DataTimeout()
        {
            return (DateTime.Now - LastCallTime).TotalSeconds > 5;
        }

        #endregion

        public W_NewDataPage_ViewModel()
        {
            StartStopRecordingCommand = new RelayCommand(_ => StartStopRecording());

            // Series i is always drawn with BrushesList[i].
            BrushesList.Add(YellowBrush);
            BrushesList.Add(BlueBrush);
        }

        // init icons for the readings of the device
        public void InitIcons(W_NewDataPage dataPage)
        {
            DataPage = dataPage;

            Canvas background = dataPage.Resources["background_water"] as Canvas;

            foreach (DeviceProperty dp in dataPage.Properties)
            {
                if (dp.GetType() == DevicePropertyType.Data)
                {
                    Canvas icon = dataPage.Resources[dataPage.GetCanvasName(dp.GetIdentification(), false)] as Canvas;

                    InitIcon(dp, background, icon);
                }
            }

            // Added after all property icons so the expand button is always the last item.
            Icons.Add(new App_DataIconExpandButton_ViewModel(this) { ExpandButtonContent = "⮞⮞" });
            App_LocalizationProvider.SetContentID(DataPage.button_record, "t_start_recording_data");
        }

        // send empty data to icons to paint them
        public void InitIcon(DeviceProperty dp, Canvas background, Canvas icon)
        {
            string identification = dp.GetIdentification();

            // A value sent in parts gets one icon, made from its integer part.
            if (identification.Contains("_dec_part"))
                return;

            string propName = dp.GetName();
            string nameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(propName);
            propName = App_LocalizationProvider.GetLocalizedString(nameKey);

            string propDesc = dp.GetDescription();
            string descKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(propDesc);
            propDesc = App_LocalizationProvider.GetLocalizedString(descKey);

            string propValue = dp.GetValueString();

            // A WPF element can have only one parent, so each icon gets its own copy of the
            // background.
            UIElement _background = CloneElement(background);

            if (dp.GetSettingOrDataType() == SettingOrDataType.DataCollapsed)
            {
                CollapsedIcons.Add(identification);
            }
            else if (dp.GetSettingOrDataType() == SettingOrDataType.DataNotShown)
            {
                HiddenIcons.Add(identification);
            }

            // icons whose text already carries its unit or is a state
            if (identification.Contains("tilt_angle") || identification == "# flow_direction" || identification == "# pga_gain"
                || identification.Contains("# qos") || identification == "# signal_level")
            {
                App_DataIconValueOnly_ViewModel d = new App_DataIconValueOnly_ViewModel
                {
                    Identifier = identification,
                    PropName = propName,
                    PropValue = propValue,
                    BackgroundContent = _background,
                    IconContent = icon,
                    TooltipContent = propDesc,
                    NameKey = nameKey,
                    DescKey = descKey,
                    IconVisibility = Visibility.Visible
                };

                Icons.Add(d);
            }
            // icon with unit
            else
            {
                App_DataIconValueAndUnit_ViewModel d = new App_DataIconValueAndUnit_ViewModel
                {
                    Identifier = identification,
                    PropName = propName,
                    PropValue = propValue,
                    PropUnit = "",
                    BackgroundContent = _background,
                    IconContent = icon,
                    TooltipContent = propDesc,
                    NameKey = nameKey,
                    DescKey = descKey,
                    IconVisibility = Visibility.Visible
                };

                Icons.Add(d);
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

        /// <summary>
        /// Collapses every icon whose identifier is in either list.
        /// </summary>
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

        /// <summary>
        /// Makes a deep copy by saving the element to XAML and loading it again. A null source
        /// returns null.
        /// </summary>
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
        /// Builds the flow velocity, tilt angle and radar signal graphs.
        /// </summary>
        public void InitGraphs()
        {
            InitVelocityGraph();
            InitAngleGraph();
            InitRadarSignalsGraph();

            // Every plot gets a reference back to this view model for zoom, timeout and index.
            foreach (object graph in Graphs)
            {
                if (graph is App_Plot_ViewModel plot)
                {
                    plot.W_Parent = this;
                }
            }
        }

        private LineSeries NewSeries(string titleKey, int brushIndex, int axis)
        {
            return new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString(titleKey),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[brushIndex],
                ScalesYAt = axis
            };
        }

        private void InitVelocityGraph()
        {
            PlotVelocity = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.W) { GraphVisibility = Visibility.Visible };
            PlotVelocity.TitleKey = "t_flow_velocity_graph_title";
            PlotVelocity.Title = App_LocalizationProvider.GetLocalizedString(PlotVelocity.TitleKey);
            PlotVelocity.Series.Clear();

            PlotVelocity.Series1TitleKey = "t_average_velocity_series_title";
            PlotVelocity.Series2TitleKey = "t_current_velocity_series_title";
            PlotVelocity.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotVelocity.Series1TitleKey);
            PlotVelocity.Series2Title = App_LocalizationProvider.GetLocalizedString(PlotVelocity.Series2TitleKey);
            PlotVelocity.Series1Color = BrushesList[0];
            PlotVelocity.Series2Color = BrushesList[1];
            PlotVelocity.Series1Visibility = Visibility.Visible;
            PlotVelocity.Series2Visibility = Visibility.Visible;

            // series 0 is the average velocity, series 1 the current velocity
            PlotVelocity.Series.Add(NewSeries(PlotVelocity.Series1TitleKey, 0, 0));
            PlotVelocity.Series.Add(NewSeries(PlotVelocity.Series2TitleKey, 1, 0));

            string currentUnit = "";
            if (mw.SelectedDeviceIndex != -1 && mw.Wunits.Count > mw.SelectedDeviceIndex)
            {
                currentUnit = mw.Wunits[mw.SelectedDeviceIndex];
                if (!InitialVelocityUnitSet)
                {
                    InitialVelocityUnit = currentUnit;
                    InitialVelocityUnitSet = true;
                }
            }

            PlotVelocity.SetYAxisSeparators(1, PlotVelocity.Title + " " + currentUnit, "");
            PlotVelocity.InitLastValues(PlotVelocity.Series.Count);

            Graphs.Add(PlotVelocity);
        }

        private void InitAngleGraph()
        {
            PlotAngle = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.W) { GraphVisibility = Visibility.Visible };
            PlotAngle.TitleKey = "t_tilt_angle_graph_title";
            PlotAngle.Title = App_LocalizationProvider.GetLocalizedString(PlotAngle.TitleKey);
            PlotAngle.Series.Clear();

            PlotAngle.Series1TitleKey = "t_tilt_angle_graph_title";
            PlotAngle.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotAngle.Series1TitleKey);
            PlotAngle.Series1Color = BrushesList[0];
            PlotAngle.Series1Visibility = Visibility.Visible;

            PlotAngle.Series.Add(NewSeries(PlotAngle.Series1TitleKey, 0, 0));

            PlotAngle.SetYAxisSeparators(1, PlotAngle.Series1Title + " [°]", "");
            // The tilt axis is fixed from 0 to 360 degrees.
            PlotAngle.SetMinMaxAxis(0, 0, 360.0, 90.0);
            PlotAngle.InitLastValues(PlotAngle.Series.Count);

            Graphs.Add(PlotAngle);
        }

        private void InitRadarSignalsGraph()
        {
            PlotRadarSignals = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.W) { GraphVisibility = Visibility.Visible };
            PlotRadarSignals.TitleKey = "t_radar_signals_graph_title";
            PlotRadarSignals.Title = App_LocalizationProvider.GetLocalizedString(PlotRadarSignals.TitleKey);
            PlotRadarSignals.Series.Clear();

            PlotRadarSignals.Series1TitleKey = "t_avg_snr_series_title";
            PlotRadarSignals.Series2TitleKey = "t_signal_level_series_title";
            PlotRadarSignals.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotRadarSignals.Series1TitleKey);
            PlotRadarSignals.Series2Title = App_LocalizationProvider.GetLocalizedString(PlotRadarSignals.Series2TitleKey);
            PlotRadarSignals.Series1Color = BrushesList[0];
            PlotRadarSignals.Series2Color = BrushesList[1];
            PlotRadarSignals.Series1Visibility = Visibility.Visible;
            PlotRadarSignals.Series2Visibility = Visibility.Visible;

            // The average SNR is drawn on the first axis in dB, the signal level on the second.
            PlotRadarSignals.Series.Add(NewSeries(PlotRadarSignals.Series1TitleKey, 0, 0));
            PlotRadarSignals.Series.Add(NewSeries(PlotRadarSignals.Series2TitleKey, 1, 1));

            PlotRadarSignals.SetYAxisSeparators(2, PlotRadarSignals.Series1Title + " [dB]", PlotRadarSignals.Series2Title);
            PlotRadarSignals.InitLastValues(PlotRadarSignals.Series.Count);

            Graphs.Add(PlotRadarSignals);
        }

        public void ZoomAll(int minutes)
        {
            // SetAxisRange on a plot calls back into ZoomAll; the flag makes that nested call
            // return at once.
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
        /// Index of the W tab that holds this view model, or -1.
        /// </summary>
        public int GetDeviceIndex()
        {
            int deviceIndex = -1;

            for (int i = 0; i < mw.TabsPages.Count; i++)
            {
                if (mw.TabsPages[i] is W_TabsPage)
                    if (((W_TabsPage)mw.TabsPages[i]).NewDataPage._viewModel == this)
                        deviceIndex = i;
            }

            return deviceIndex;
        }

        #endregion

        #region OnDataReceived functions

        /// <summary>
        /// Main function to call when data is received from device.
        /// </summary>
        public void OnDeviceDataReceived(DeviceProperty dp)
        {
            LastCallTime = DateTime.Now;
            string Identifier = dp.GetIdentification();
            string data = dp.GetValueString();
            // The decimal part of a split value updates the icon made for its integer part.
            string iconIdentifier = Identifier.Replace("_dec_part", "_int_part");
            bool modbus = DataPage.SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection;

            int deviceIndex = GetDeviceIndex();
            double doubleValue = 0;

            foreach (object item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel icon && icon.Identifier == iconIdentifier)
                {
                    string measurementUnit = "";

                    if (Identifier.Contains("_velocity") && !Identifier.Contains("_snr"))
                    {
                        if (deviceIndex != -1 && mw.Wunits.Count > deviceIndex)
                        {
                            measurementUnit = mw.Wunits[deviceIndex];
                        }

                        icon.PropValue = GetVelocityText(Identifier, data, measurementUnit, modbus);

                        if (App_RegexFloatMatch.IsFloat(icon.PropValue, out doubleValue))
                        {
                            // series 0 is the average velocity, series 1 the current velocity
                            int seriesIndex = Identifier.Contains("average_velocity") ? 0 : 1;
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                PlotVelocity.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString(PlotVelocity.TitleKey) + " [" + measurementUnit + "]";

                                // The first known unit becomes the unit of the plotted points. On a
                                // unit change the points are rescaled to the new unit and this
                                // sample is skipped.
                                if (!InitialVelocityUnitSet || InitialVelocityUnit == "")
                                {
                                    InitialVelocityUnit = measurementUnit;
                                    InitialVelocityUnitSet = true;
                                }
                                else if (measurementUnit != InitialVelocityUnit)
                                {
                                    PlotVelocity.RecalculateGraphValues(InitialVelocityUnit, measurementUnit, "#velocity");
                                    InitialVelocityUnit = measurementUnit;
                                    return;
                                }

                                PlotVelocity.LastValues[seriesIndex] = doubleValue;
                                PlotVelocity.SetMinMaxValue(seriesIndex, doubleValue);
                                PlotVelocity.SetMinMaxAxis(seriesIndex, doubleValue, true);
                            });
                        }
                    }
                    else if (Identifier.Contains("_snr"))
                    {
                        icon.PropValue = GetSNRText(data, modbus);
                        measurementUnit = "dB";

                        // Only the average SNR feeds the radar signal graph.
                        if ((Identifier == "# average_snr" || Identifier == "# average_velocity_snr") && App_RegexFloatMatch.IsFloat(icon.PropValue, out doubleValue))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                PlotRadarSignals.LastValues[0] = doubleValue;
                                PlotRadarSignals.SetMinMaxValue(0, doubleValue);
                                PlotRadarSignals.SetMinMaxAxis(0, doubleValue, false);
                            });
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
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    PlotAngle.LastValues[0] = doubleValue;
                                    PlotAngle.SetMinMaxValue(0, doubleValue);
                                });
                            }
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
                        valueOnly.PropValue = App_DataPage.GetQualityValue(Identifier, data, modbus);
                    }
                    else if (Identifier == "# signal_level")
                    {
                        valueOnly.PropValue = data;
                        if (App_RegexFloatMatch.IsFloat(data, out doubleValue))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                PlotRadarSignals.LastValues[1] = doubleValue;
                                PlotRadarSignals.SetMinMaxValue(1, doubleValue);
                                PlotRadarSignals.SetMinMaxAxis(1, doubleValue, false);
                            });
                        }
                    }
                    else
                    {
                        valueOnly.PropValue = data;
                    }
                    break;
                }
            }

            // One CSV row is appended per received reading.
            if (RecordStatus == ButtonRecordStatus.Recording)
                AppendToCsv();
        }

        /// <summary>
        /// Text of a velocity reading. Over Modbus a velocity in any unit other than mm/s arrives
        /// scaled by ten (123 is shown as 12.3); in mm/s it is shown as a whole number. Over the
        /// text connection a value sent in an integer and a decimal part is merged from both
        /// parts.
        /// </summary>
        private string GetVelocityText(string identifier, string data, string unit, bool modbus)
        {
            double value = 0;
            if (modbus)
            {
                App_RegexFloatMatch.IsFloat(data, out value);
                if (unit != "mm/s" && unit != "")
                {
                    value /= 10.0;
                    return value.ToString("0.0");
                }
                return Convert.ToInt32(value).ToString();
            }
            if (identifier.Contains("_int_part") || identifier.Contains("_dec_part"))
            {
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
            return data;
        }

        /// <summary>
        /// Over Modbus the SNR register holds 256 times the dB value; the integer division drops
        /// any fraction (5120 gives 20).
        /// </summary>
        private static string GetSNRText(string data, bool modbus)
        {
            if (modbus && int.TryParse(data, out int registerValue))
            {
                return (registerValue / 256).ToString();
            }
            return data;
        }

        #endregion

        #region Data Logging and Exporting Functions

        /// <summary>
        /// Toggles RecordStatus: asks for a file on the first click, then stops and resumes.
        /// </summary>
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
        /// Name, value and unit of the icon for a property, or false when it has no icon.
        /// </summary>
        private bool GetIconTexts(string identifier, out string name, out string value, out string unit)
        {
            foreach (var item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel valueAndUnit && valueAndUnit.Identifier == identifier)
                {
                    name = valueAndUnit.PropName;
                    value = valueAndUnit.PropValue;
                    unit = valueAndUnit.PropUnit;
                    return true;
                }
                if (item is App_DataIconValueOnly_ViewModel valueOnly && valueOnly.Identifier == identifier)
                {
                    name = valueOnly.PropName;
                    value = valueOnly.PropValue;
                    unit = "";
                    // "3.5°" is written as "3.5" with the unit "deg".
                    if (value != null && value.Contains("°"))
                    {
                        value = value.Replace("°", "");
                        unit = "deg";
                    }
                    return true;
                }
            }
            name = value = unit = "";
            return false;
        }

        private bool CreateCsvHeader()
        {
            string header = "Time stamp,";

            foreach (DeviceProperty dp in DataPage.Properties)
            {
                if (dp.GetSettingOrDataType() == SettingOrDataType.DataVisible
                    && GetIconTexts(dp.GetIdentification(), out string name, out string value, out string unit))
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

            foreach (DeviceProperty dp in DataPage.Properties)
            {
                if (dp.GetSettingOrDataType() == SettingOrDataType.DataVisible
                    && GetIconTexts(dp.GetIdentification(), out string name, out string value, out string unit))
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
