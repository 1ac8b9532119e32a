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
    /// What the live data view models of the RSS-2-300 W and WL radars share: the icons and their
    /// expanding, the plots of velocity, tilt angle and radar signals, the readings both radars
    /// send, the zoom, the no-data timeout and the CSV recording. OnDeviceDataReceived is called
    /// for every reading; plot changes run on the UI thread.
    /// </summary>
    public abstract class RSS_NewDataPage_ViewModel : INotifyPropertyChanged
    {
        #region Fields and properties

        private bool IsBatchZooming = false;

        public ObservableCollection<object> Icons { get; set; } = new ObservableCollection<object>();
        public List<string> CollapsedIcons = new List<string>();
        public List<string> HiddenIcons = new List<string>();

        public ObservableCollection<object> Graphs { get; set; } = new ObservableCollection<object>();

        // the plots both radars have; each class makes them public under its own properties
        protected App_Plot_ViewModel _PlotVelocity;
        protected App_Plot_ViewModel _PlotAngle;
        protected App_Plot_ViewModel _PlotRadarSignals;

        public ICommand StartStopRecordingCommand { get; }

        protected App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        private List<SolidColorBrush> BrushesList = new List<SolidColorBrush>();

        private SolidColorBrush YellowBrush = new SolidColorBrush(Color.FromArgb(255, 255, 221, 23));
        private SolidColorBrush BlueBrush = new SolidColorBrush(Color.FromArgb(255, 0, 174, 239));

        // the unit the plotted points of each plot are in, keyed by plot
        private Dictionary<App_Plot_ViewModel, string> PlotUnits = new Dictionary<App_Plot_ViewModel, string>();

        #endregion

        #region The data page

        // The page is set by InitIcons of each class, which has to run before InitGraphs and
        // before any reading arrives.
        protected abstract List<DeviceProperty> PageProperties { get; }
        protected abstract App_SerialInterface PageSerialInterface { get; }
        protected abstract Button RecordButton { get; }

        /// <summary>
        /// The kind of radar the plots ask for zoom, timeout and device index.
        /// </summary>
        protected abstract App_Plot_ViewModel.RadarTypeEnum RadarType { get; }

        /// <summary>
        /// True when the page of this view model is the data page of the given tab.
        /// </summary>
        protected abstract bool IsDataPageOf(object tabsPage);

        protected bool IsModbus
        {
            get { return PageSerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection; }
        }

        protected bool IsUSB
        {
            get { return PageSerialInterface.Connection == App_SerialInterface.ConnectionType.USBConnection; }
        }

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

        protected RSS_NewDataPage_ViewModel()
        {
            StartStopRecordingCommand = new RelayCommand(_ => StartStopRecording());

            // Series i is always drawn with BrushesList[i].
            BrushesList.Add(YellowBrush);
            BrushesList.Add(BlueBrush);
        }

        #region Icons

        /// <summary>
        /// Identifier of the icon a reading is shown on: a decimal part goes to the icon of its
        /// integer part.
        /// </summary>
        protected virtual string GetIconIdentifier(string identifier)
        {
            return identifier.Replace("_dec_part", "_int_part");
        }

        /// <summary>
        /// True for the icons whose text already carries its unit or is a state.
        /// </summary>
        protected virtual bool IsValueOnlyIcon(string identification)
        {
            return identification.Contains("tilt_angle") || identification == "# flow_direction" || identification == "# pga_gain"
                || identification.Contains("# qos") || identification == "# signal_level";
        }

        /// <summary>
        /// True when the link reads a reading that is shown on the icon with this identifier: a
        /// whole value comes only over Modbus, its integer and decimal parts only over RS-232.
        /// </summary>
        protected bool IsIconRead(string iconIdentifier)
        {
            return PageProperties.Exists(p => p.CanIGetValue() && GetIconIdentifier(p.GetIdentification()) == iconIdentifier);
        }

        /// <summary>
        /// Adds the icon of a property under the given identifier, showing its current value, and
        /// collapses the icons listed as collapsed or hidden. The icon is named after the property
        /// of the whole value: a value sent in parts or words shows its whole value's name.
        /// </summary>
        protected void AddIcon(DeviceProperty dp, string identification, Canvas background, Canvas icon)
        {
            DeviceProperty whole = PageProperties.Find(p => p.GetIdentification() == identification.Replace("_int_part", "")) ?? dp;

            string propName = whole.GetName();
            string nameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(propName);
            propName = App_LocalizationProvider.GetLocalizedString(nameKey);

            string propDesc = whole.GetDescription();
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

            App_DataIcon_ViewModel d;
            if (IsValueOnlyIcon(identification))
            {
                d = new App_DataIconValueOnly_ViewModel();
            }
            // icon with unit
            else
            {
                d = new App_DataIconValueAndUnit_ViewModel { PropUnit = "" };
            }

            d.Identifier = identification;
            d.PropName = propName;
            d.PropValue = propValue;
            d.BackgroundContent = _background;
            d.IconContent = icon;
            d.TooltipContent = propDesc;
            d.NameKey = nameKey;
            d.DescKey = descKey;
            d.IconVisibility = Visibility.Visible;

            Icons.Add(d);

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
                if (item is App_DataIcon_ViewModel icon && identifiers.Contains(icon.Identifier))
                {
                    icon.IconVisibility = visibility;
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

        #endregion

        #region Graphs

        /// <summary>
        /// Creates a plot with one series per title key, without its axes. With two axes, series i
        /// is drawn on axis i; with one, all series share axis 0.
        /// </summary>
        protected App_Plot_ViewModel NewPlotSeries(string titleKey, string[] seriesTitleKeys, int axes)
        {
            App_Plot_ViewModel plot = new App_Plot_ViewModel(RadarType) { GraphVisibility = Visibility.Visible };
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

            return plot;
        }

        /// <summary>
        /// Creates a plot with one series per title key and adds it to Graphs. Two axes show the
        /// first series in dB and the second one on its own axis. When units is given, the unit of
        /// the selected device becomes the plot's starting unit and part of the axis title.
        /// </summary>
        protected App_Plot_ViewModel NewPlot(string titleKey, string[] seriesTitleKeys, int axes, List<string> units)
        {
            App_Plot_ViewModel plot = NewPlotSeries(titleKey, seriesTitleKeys, axes);

            string currentUnit = units != null ? GetUnit(units, mw.SelectedDeviceIndex) : "";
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
        protected void PlotValue(App_Plot_ViewModel plot, int seriesIndex, double value, string unit, string unitType, bool sameAxis)
        {
            if (plot == null)
                return;

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (unitType != "")
                {
                    plot.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString(plot.TitleKey) + " [" + unit + "]";
                    // The first known unit becomes the unit of the plotted points.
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
        /// Index of the tab that holds this view model, or -1.
        /// </summary>
        public int GetDeviceIndex()
        {
            int deviceIndex = -1;

            for (int i = 0; i < mw.TabsPages.Count; i++)
            {
                if (IsDataPageOf(mw.TabsPages[i]))
                    deviceIndex = i;
            }

            return deviceIndex;
        }

        #endregion

        #region OnDataReceived functions

        protected static string GetUnit(List<string> units, int deviceIndex)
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

            foreach (object item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel icon && icon.Identifier == iconIdentifier)
                {
                    string measurementUnit = ShowValueAndUnit(icon, Identifier, data, deviceIndex);
                    icon.PropUnit = App_MainWindow.Superscript(measurementUnit);
                    break;
                }
                else if (item is App_DataIconValueOnly_ViewModel valueOnly && valueOnly.Identifier == iconIdentifier)
                {
                    ShowValueOnly(valueOnly, Identifier, data, deviceIndex);
                    break;
                }
            }

            // One CSV row is appended per received reading.
            if (RecordStatus == ButtonRecordStatus.Recording)
                AppendToCsv();
        }

        /// <summary>
        /// Shows a reading on its icon with a unit and returns the unit.
        /// </summary>
        protected abstract string ShowValueAndUnit(App_DataIconValueAndUnit_ViewModel icon, string Identifier, string data, int deviceIndex);

        /// <summary>
        /// Shows a velocity in the velocity unit of the device and plots it, series 0 the average
        /// and series 1 the current velocity. Returns false when the text is not a number.
        /// </summary>
        protected bool ShowVelocity(App_DataIconValueAndUnit_ViewModel icon, string Identifier, string data, int deviceIndex, out string measurementUnit)
        {
            measurementUnit = GetUnit(mw.Wunits, deviceIndex);
            icon.PropValue = GetVelocityText(Identifier, data, measurementUnit);

            if (App_RegexFloatMatch.IsFloat(icon.PropValue, out double doubleValue))
            {
                PlotValue(_PlotVelocity, Identifier.Contains("average_velocity") ? 0 : 1, doubleValue, measurementUnit, "#velocity", true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Text of a velocity reading in the given unit: a whole value in tenths over Modbus, an
        /// integer and a decimal part merged over RS-232.
        /// </summary>
        private string GetVelocityText(string identifier, string data, string unit)
        {
            if (App_DataPage.IsVelocityInTenths(PageSerialInterface.Connection))
                return App_DataPage.GetTenthsText(data, unit);
            return GetPartsText(identifier, data, unit);
        }

        /// <summary>
        /// A value sent as an integer and a decimal part is merged from the current values of both
        /// part properties; a whole value is returned as it is.
        /// </summary>
        protected string GetPartsText(string identifier, string data, string unit)
        {
            if (!identifier.Contains("_int_part") && !identifier.Contains("_dec_part"))
                return data;

            string baseIdentifier = identifier.Replace("_int_part", "").Replace("_dec_part", "");
            string intPart = "";
            string decPart = "";
            foreach (DeviceProperty p in PageProperties)
            {
                if (p.GetIdentification() == baseIdentifier + "_int_part") intPart = p.GetValueString();
                else if (p.GetIdentification() == baseIdentifier + "_dec_part") decPart = p.GetValueString();
            }
            return LX_NewDataPage_ViewModel.MergeIntAndDecPart(identifier, intPart, decPart, unit);
        }

        /// <summary>
        /// Shows a reading on its icon without a unit: the tilt angle, flow direction, gain,
        /// quality and signal level; other readings by ShowOtherValueOnly, or as they are.
        /// </summary>
        private void ShowValueOnly(App_DataIconValueOnly_ViewModel valueOnly, string Identifier, string data, int deviceIndex)
        {
            double doubleValue = 0;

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
                        PlotTiltAngle(doubleValue);
                }
            }
            else if (Identifier == "# flow_direction")
            {
                string direction = App_DataPage.GetDirection(PageSerialInterface.Connection, data);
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
                    PlotValue(_PlotRadarSignals, 1, doubleValue, "", "", false);
            }
            else if (!ShowOtherValueOnly(valueOnly, Identifier, data))
            {
                valueOnly.PropValue = data;
            }
        }

        /// <summary>
        /// Plots the tilt angle on series 0 of the tilt angle plot.
        /// </summary>
        protected abstract void PlotTiltAngle(double value);

        /// <summary>
        /// Shows a reading without a unit that only one of the radars sends; false when the
        /// reading is not one of them.
        /// </summary>
        protected virtual bool ShowOtherValueOnly(App_DataIconValueOnly_ViewModel valueOnly, string Identifier, string data)
        {
            return false;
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
                        App_LocalizationProvider.SetContentID(RecordButton, "t_stop_recording_data");
                    }
                }
            }
            else if (RecordStatus == ButtonRecordStatus.Recording)
            {
                RecordStatus = ButtonRecordStatus.NotRecording;
                App_LocalizationProvider.SetContentID(RecordButton, "t_resume_recording_data");
            }
            else if (RecordStatus == ButtonRecordStatus.NotRecording)
            {
                RecordStatus = ButtonRecordStatus.Recording;
                App_LocalizationProvider.SetContentID(RecordButton, "t_stop_recording_data");
                AppendToCsv();
            }
        }

        /// <summary>
        /// Name, value and unit written for a property, or false when no column is written for
        /// it. written holds the icons already written in this header or row.
        /// </summary>
        protected abstract bool GetIconTexts(string identifier, List<string> written, out string name, out string value, out string unit);

        /// <summary>
        /// Name, value and unit of the icon with the given identifier; a value-only icon has the
        /// unit "". False when no icon has the identifier. The icons of these pages are value-only
        /// or value-and-unit icons, and the expand button.
        /// </summary>
        protected bool FindIconTexts(string iconIdentifier, out string name, out string value, out string unit, out bool valueOnly)
        {
            foreach (var item in Icons)
            {
                if (item is App_DataIcon_ViewModel icon && icon.Identifier == iconIdentifier)
                {
                    name = icon.PropName;
                    value = icon.PropValue;
                    unit = icon is App_DataIconValueAndUnit_ViewModel valueAndUnit ? valueAndUnit.PropUnit : "";
                    valueOnly = icon is App_DataIconValueOnly_ViewModel;
                    return true;
                }
            }
            name = value = unit = "";
            valueOnly = false;
            return false;
        }

        /// <summary>
        /// Name, value and unit of every column of the CSV file, in the order of the visible
        /// properties.
        /// </summary>
        private List<string[]> GetCsvColumns()
        {
            List<string[]> columns = new List<string[]>();
            List<string> written = new List<string>();

            foreach (DeviceProperty dp in PageProperties)
            {
                if (dp.GetSettingOrDataType() == SettingOrDataType.DataVisible
                    && GetIconTexts(dp.GetIdentification(), written, out string name, out string value, out string unit))
                {
                    columns.Add(new[] { name, value, unit });
                }
            }

            return columns;
        }

        private bool CreateCsvHeader()
        {
            string header = "Time stamp,";

            foreach (string[] column in GetCsvColumns())
            {
                header = header + column[0] + " value, " + column[0] + " unit,";
            }

            header = header.Remove(header.Length - 1);
            header += "\r\n";

            return WriteCsv(File.WriteAllText, header);
        }

        public bool AppendToCsv()
        {
            string unformatedLine = "";

            foreach (string[] column in GetCsvColumns())
            {
                unformatedLine = unformatedLine + column[1] + "," + column[2] + ",";
            }

            if (unformatedLine != "")
            {
                var currentTime = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + ",";

                unformatedLine = unformatedLine.Remove(unformatedLine.Length - 1);
                unformatedLine += "\r\n";

                return WriteCsv(File.AppendAllText, currentTime + unformatedLine);
            }

            return false;
        }

        /// <summary>
        /// Writes or appends text to the recording file. On an error the message is shown over
        /// the blurred main window and false is returned.
        /// </summary>
        private bool WriteCsv(Action<string, string> write, string text)
        {
            try
            {
                write(RecordDataFilePath, text);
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
                if (item is App_DataIcon_ViewModel icon)
                {
                    if (!string.IsNullOrEmpty(icon.NameKey))
                        icon.PropName = App_LocalizationProvider.GetLocalizedString(icon.NameKey);
                    if (!string.IsNullOrEmpty(icon.DescKey))
                        icon.TooltipContent = App_LocalizationProvider.GetLocalizedString(icon.DescKey);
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
