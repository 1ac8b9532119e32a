/*
 * Drives the live data page for one radar device: it turns the page's radar properties into value
 * icons, builds LiveCharts line graphs, and refreshes both each time OnDeviceDataReceived delivers
 * a property. InitIcons stores the page and fills Icons. InitGraphs reads that page to choose
 * between six graphs (10 Hz water mode) and three, so it runs after InitIcons, and data can only
 * be plotted once the plot objects exist. The level-type graphs share InitialLevelUnit, the first
 * unit seen, so that when the main window's unit for this device changes the plotted history can
 * be recalculated before new points are added. While RecordStatus is Recording, every received
 * property appends one CSV row built from the icons' current values, and RefreshLocalization
 * re-reads every displayed text from its stored localization key.
 */
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace TalveVio
{
    /// <summary>
    /// View model for LX_NewDataPage; PropertyChanged is raised for the six plot properties and for
    /// RecordStatus so bindings follow replaced plots and the record state.
    /// </summary>
    public class LX_NewDataPage_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set by InitIcons and null before it; InitGraphs, the CSV functions and the record button
        /// label updates all dereference it.
        /// </summary>
        public LX_NewDataPage DataPage;

        #region Fields and properties

        /// <summary>
        /// Guard flag for ZoomAll; it is true only while ZoomAll is walking Graphs.
        /// </summary>
        private bool IsBatchZooming = false;

        /// <summary>
        /// Each flag makes the first known unit stick: once set, the matching Initial*Unit changes
        /// only inside the graph update paths of OnDeviceDataReceived.
        /// </summary>
        private bool InitialLevelUnitSet = false;
        private bool InitialDistanceUnitSet = false;

        /// <summary>
        /// Mixed icon view models; after InitIcons the last entry is the expand button, which
        /// matches none of the icon types tested in the loops below.
        /// </summary>
        public ObservableCollection<object> Icons { get; set; } = new ObservableCollection<object>();
        /// <summary>
        /// Identifiers of properties typed DataCollapsed; CollapseIcons hides them and ExpandIcons
        /// shows them again.
        /// </summary>
        public List<string> CollapsedIcons = new List<string>();
        /// <summary>
        /// Identifiers of properties typed DataNotShown; both CollapseIcons and ExpandIcons set
        /// these to Collapsed, so they stay invisible either way.
        /// </summary>
        public List<string> HiddenIcons = new List<string>(); // izostavljaju se od prikaza i ne spremaju se u list collapsedIcons

        /// <summary>
        /// Plots in creation order (level, SNR, temperature, then the three wave graphs in 10 Hz
        /// water mode); ZoomAll and RefreshLocalization walk this list.
        /// </summary>
        public ObservableCollection<object> Graphs { get; set; } = new ObservableCollection<object>();

        private int MaxPoints = 1800;

        /// <summary>
        /// The three wave plots stay null outside 10 Hz water mode; the data branches that use them
        /// are only reached through icons that InitIcons builds in that same mode.
        /// </summary>
        private App_Plot_ViewModel _PlotLevel;
        private App_Plot_ViewModel _PlotSNR;
        private App_Plot_ViewModel _PlotTemp;
        private App_Plot_ViewModel _PlotWaveHeight;
        private App_Plot_ViewModel _PlotWavePeriod;
        private App_Plot_ViewModel _PlotWaveParams;

        /// <summary>
        /// Replaced on every InitLevelGraph call; the notification lets bindings switch to the new
        /// plot object.
        /// </summary>
        public App_Plot_ViewModel PlotLevel
        {
            get { return _PlotLevel; }
            set
            {
                _PlotLevel = value;
                OnPropertyChanged(nameof(PlotLevel));
            }
        }
        public App_Plot_ViewModel PlotSNR
        {
            get { return _PlotSNR; }
            set
            {
                _PlotSNR = value;
                OnPropertyChanged(nameof(PlotSNR));
            }
        }
        public App_Plot_ViewModel PlotTemp
        {
            get { return _PlotTemp; }
            set
            {
                _PlotTemp = value;
                OnPropertyChanged(nameof(PlotTemp));
            }
        }
        public App_Plot_ViewModel PlotWaveHeight
        {
            get { return _PlotWaveHeight; }
            set
            {
                _PlotWaveHeight = value;
                OnPropertyChanged(nameof(PlotWaveHeight));
            }
        }
        public App_Plot_ViewModel PlotWavePeriod
        {
            get { return _PlotWavePeriod; }
            set
            {
                _PlotWavePeriod = value;
                OnPropertyChanged(nameof(PlotWavePeriod));
            }
        }
        public App_Plot_ViewModel PlotWaveParams
        {
            get { return _PlotWaveParams; }
            set
            {
                _PlotWaveParams = value;
                OnPropertyChanged(nameof(PlotWaveParams));
            }
        }
        /// <summary>
        /// Bound to the record button; each execution advances the RecordStatus cycle in
        /// StartStopRecording.
        /// </summary>
        public ICommand StartStopRecordingCommand { get; }


        /// <summary>
        /// Captured when the view model is constructed; if the main window is not an App_MainWindow
        /// the cast throws InvalidCastException. It supplies LXunits, SelectedDeviceIndex,
        /// TabsPages and the level formatting.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// Series colors by index, filled by LoadInitialData; the wave period graph reads index 4,
        /// so all five entries must be present and their order sets which series gets which color.
        /// </summary>
        private List<SolidColorBrush> BrushesList = new List<SolidColorBrush>();

        /// <summary>
        /// These two become the first and second series colors in every graph.
        /// </summary>
        private SolidColorBrush YellowBrush = new SolidColorBrush(Color.FromArgb(255, 255, 221, 23));
        private SolidColorBrush BlueBrush = new SolidColorBrush(Color.FromArgb(255, 0, 174, 239));

        // stores the units that was initially set for graph plot
        private string InitialLevelUnit = "";
        private string InitialDistanceUnit = "";

        #endregion

        #region Data Logging features

        /// <summary>
        /// Init means no file has been chosen yet; NotRecording is a pause after which resuming
        /// appends to the same file.
        /// </summary>
        public enum ButtonRecordStatus { Init, Recording, NotRecording }
        private ButtonRecordStatus _buttonRecordStatus;
        /// <summary>
        /// The setter raises PropertyChanged only when the value actually changes.
        /// </summary>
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

        /// <summary>
        /// Filled once from the save dialog; pause and resume keep writing to this path.
        /// </summary>
        private string RecordDataFilePath = "";

        #endregion

        #region No-data-timeout check

        // last time of recieved data
        private DateTime LastCallTime = DateTime.MinValue;

        /// <summary>
        /// returns true if no frame is recieved for more than 5 seconds
        /// </summary>
        /// <returns></returns>
        public bool DataTimeout()
        {
            // LastCallTime starts at DateTime.MinValue, so this is true until the first property
            // arrives. Example: last data at t, checked at t + 6 s gives 6 > 5, true; checked at
            // exactly t + 5 s gives false.
            return (DateTime.Now - LastCallTime).TotalSeconds > 5;
        }

        #endregion

        /// <summary>
        /// Only the command and the brush list are set up here; DataPage is still null, so
        /// InitIcons and InitGraphs have to be called before data arrives.
        /// </summary>
        public LX_NewDataPage_ViewModel()
        {
            // The command parameter is ignored.
            StartStopRecordingCommand = new RelayCommand(_ => StartStopRecording());

            LoadInitialData();
        }

        /// <summary>
        /// The order of the adds is the series color order: index 0 first series, index 4 fifth
        /// series.
        /// </summary>
        private void LoadInitialData()
        {
            // define graph colors
            BrushesList.Add(YellowBrush);
            BrushesList.Add(BlueBrush);
            BrushesList.Add(Brushes.Green);
            BrushesList.Add(Brushes.White);
            BrushesList.Add(Brushes.Pink);
        }

        // init icons for devices (available only for radar properties)
        public void InitIcons(LX_NewDataPage dataPage)
        {
            // Stores the page for the rest of the class; calling this twice appends a second set
            // of icons and a second expand button.
            DataPage = dataPage;

            // A resource lookup that is missing or not a Canvas gives null through "as", and
            // CloneElement then passes the null on as the icon background.
            Canvas background = new Canvas();
            if (!DataPage.IsSnow)
                background = dataPage.Resources["background_water"] as Canvas;
            else
                background = dataPage.Resources["background_snow"] as Canvas;

            // Only Radar properties get icons, and they appear in the order of
            // dataPage.Properties.
            foreach (DeviceProperty dp in dataPage.Properties)
            {
                if (dp.GetType() == DevicePropertyType.Radar)
                {
                    // Everything except the wave statistic identifiers and those containing "# wa"
                    // gets an icon here in every mode.
                    if (!(dp.GetIdentification().Contains("_wave_height")
                        || dp.GetIdentification().Contains("_period")
                        || dp.GetIdentification().Contains("_water_level")
                        || dp.GetIdentification().Contains("# wa")))

                    {


                        // The icon Canvas is taken straight from the resources, while the
                        // background is cloned inside InitIcon.
                        Canvas icon = dataPage.Resources[dataPage.GetCanvasName(dp.GetIdentification(), false)] as Canvas;

                        InitIcon(dp, background, icon);
                    }

                    // The wave statistics icons exist only in 10 Hz water mode, matching the
                    // graphs built in InitGraphs.
                    if (DataPage.SerialInterface.Hz10 && !DataPage.IsSnow)
                    {
                        // This test uses "wave_height" without the leading underscore, unlike the
                        // exclusion above.
                        if (dp.GetIdentification().Contains("wave_height")
                        || dp.GetIdentification().Contains("_period")
                        || dp.GetIdentification().Contains("_water_level"))
                        {
                            Canvas icon = dataPage.Resources[dataPage.GetCanvasName(dp.GetIdentification(), false)] as Canvas;

                            InitIcon(dp, background, icon);
                        }
                    }
                }
            }

            // Added after all property icons, so it always sits last in the icon list.
            Icons.Add(new App_DataIconExpandButton_ViewModel(this) { ExpandButtonContent = "⮞⮞" });
            // Sets the record button to its starting label, matching RecordStatus Init.
            App_LocalizationProvider.SetContentID(DataPage.button_record, "t_start_recording_data");
        }

        // send empty data to icons to paint them
        public void InitIcon(DeviceProperty dp, Canvas background, Canvas icon)
        {
            // Builds one icon view model for a property and registers its identifier in
            // CollapsedIcons or HiddenIcons according to its data type.
            string identification = dp.GetIdentification();

            // The localized name is shown, and nameKey is kept so that RefreshLocalization can
            // translate it again later.
            string propName = dp.GetName();
            string nameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(propName);
            propName = App_LocalizationProvider.GetLocalizedString(propName);

            string propDesc = dp.GetDescription();
            string descKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(propDesc);
            propDesc = App_LocalizationProvider.GetLocalizedString(descKey);

            string propValue = dp.GetValueString();


            // Each icon needs its own copy, because a WPF element instance can have only one
            // visual parent.
            UIElement _background = CloneElement(background);

            // Every icon starts Visible; the CollapseIcons call at the end hides the collapsed and
            // hidden ones.
            Visibility iconVisibility = Visibility.Visible;

            // decide what to do with settings icons, put them in collapsed variable or hidden
            if (dp.GetSettingOrDataType() == SettingOrDataType.DataCollapsed)
            {
                CollapsedIcons.Add(dp.GetIdentification());
            }
            else if (dp.GetSettingOrDataType() == SettingOrDataType.DataNotShown)
            {
                HiddenIcons.Add(dp.GetIdentification());
            }


            // only icon without unit
            if (identification == "# device_temp" || identification == "# std_dev" || identification == "# x_tilt_angle" || identification == "# y_tilt_angle")
            {
                App_DataIconValueOnly_ViewModel d = new App_DataIconValueOnly_ViewModel
                {
                    Identifier = identification,
                    PropName = propName,
                    PropValue = GetValue(identification, propValue),
                    BackgroundContent = _background,
                    IconContent = icon,
                    TooltipContent = propDesc,
                    NameKey = nameKey,
                    DescKey = descKey,
                    IconVisibility = iconVisibility
                };

                Icons.Add(d);
            }
            // icon with unit
            else
            {
                // Identifiers containing "_dec_part" get no icon, although they may already have
                // been added to CollapsedIcons or HiddenIcons above; data for them finds no icon
                // in OnDeviceDataReceived.
                if (!identification.Contains("_dec_part"))
                {
                    // PropUnit stays empty until the first data for this identifier sets it.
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
                        IconVisibility = iconVisibility
                    };

                    Icons.Add(d);
                }
            }

            // Runs once per added icon over the whole list, so the final visibility is correct
            // whatever order the icons were added in.
            CollapseIcons();
        }

        // call this function only when you want to expand icons 
        public void ExpandIcons()
        {
            foreach (var item in Icons)
            {
                foreach (var item2 in CollapsedIcons)
                {

                    if (item is App_DataIconValueAndUnit_ViewModel)
                    {
                        if (((App_DataIconValueAndUnit_ViewModel)item).Identifier == item2)
                        {
                            ((App_DataIconValueAndUnit_ViewModel)item).IconVisibility = Visibility.Visible;
                            // Only moves on to the next identifier; the same icon is still
                            // compared with the rest of the list.
                            continue;
                        }
                    }
                    else if (item is App_DataIconValueOnly_ViewModel)
                    {
                        if (((App_DataIconValueOnly_ViewModel)item).Identifier == item2)
                        {
                            ((App_DataIconValueOnly_ViewModel)item).IconVisibility = Visibility.Visible;
                            continue;
                        }
                    }
                }

                foreach (var item2 in HiddenIcons)
                {
                    if (item is App_DataIconValueAndUnit_ViewModel)
                    {
                        if (((App_DataIconValueAndUnit_ViewModel)item).Identifier == item2)
                        {
                            ((App_DataIconValueAndUnit_ViewModel)item).IconVisibility = Visibility.Collapsed;
                            continue;
                        }
                    }
                    else if (item is App_DataIconValueOnly_ViewModel)
                    {
                        if (((App_DataIconValueOnly_ViewModel)item).Identifier == item2)
                        {
                            ((App_DataIconValueOnly_ViewModel)item).IconVisibility = Visibility.Collapsed;
                            continue;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Hides every icon listed in CollapsedIcons or HiddenIcons; icons in neither list keep
        /// their current visibility.
        /// </summary>
        public void CollapseIcons()
        {
            foreach (var item in Icons)
            {
                foreach (var item2 in CollapsedIcons)
                {
                    if (item is App_DataIconValueAndUnit_ViewModel)
                    {
                        if (((App_DataIconValueAndUnit_ViewModel)item).Identifier == item2)
                        {
                            ((App_DataIconValueAndUnit_ViewModel)item).IconVisibility = Visibility.Collapsed;
                            continue;
                        }
                    }
                    else if (item is App_DataIconValueOnly_ViewModel)
                    {
                        if (((App_DataIconValueOnly_ViewModel)item).Identifier == item2)
                        {
                            ((App_DataIconValueOnly_ViewModel)item).IconVisibility = Visibility.Collapsed;
                            continue;
                        }
                    }
                }

                foreach (var item2 in HiddenIcons)
                {
                    if (item is App_DataIconValueAndUnit_ViewModel)
                    {
                        if (((App_DataIconValueAndUnit_ViewModel)item).Identifier == item2)
                        {
                            ((App_DataIconValueAndUnit_ViewModel)item).IconVisibility = Visibility.Collapsed;
                            continue;
                        }
                    }
                    else if (item is App_DataIconValueOnly_ViewModel)
                    {
                        if (((App_DataIconValueOnly_ViewModel)item).Identifier == item2)
                        {
                            ((App_DataIconValueOnly_ViewModel)item).IconVisibility = Visibility.Collapsed;
                            continue;
                        }
                    }
                }
            }
        }

        #region Helper functions for grabbing background and icon

        /// <summary>
        /// Deep-copies an element by writing it to XAML and loading that XAML back, which produces
        /// a new element tree with no parent; a null source gives null.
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
        /// 10 Hz water mode builds six graphs with 100 passed to each plot constructor; other modes
        /// build only level, SNR and temperature with 1000. Each call appends to Graphs, while the
        /// plot properties point at the newest objects.
        /// </summary>
        public void InitGraphs()
        {
            if (DataPage.SerialInterface.Hz10 && !DataPage.IsSnow)
            {
                InitLevelGraph(100);
                InitSNRGraph(100);
                InitTempGraph(100);
                InitWaveHeightGraph(100);
                InitWavePeriodGraph(100);
                InitWaveParamsGraph(100);
            }
            else
            {
                InitLevelGraph(1000);
                InitSNRGraph(1000);
                InitTempGraph(1000);
            }

            // Gives each plot a reference back to this view model after all graphs exist.
            foreach (object graph in Graphs)
            {
                if (graph is App_Plot_ViewModel plot)
                {
                    plot.LX_Parent = this;
                }
            }

        }

        /// <summary>
        /// Inicijalizira grafove za vodostaj, SNR i teperatura uredjaja,
        /// Svakom se pridjeljuju pripadajuci labeli.
        /// </summary>
        private void InitLevelGraph(int interval = 1000)
        {
            // Two series: index 0 is the average level and index 1 is the current level;
            // OnDeviceDataReceived writes LastValues by these indexes.
            PlotLevel = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.LX, interval) { GraphVisibility = Visibility.Visible };
            PlotLevel.TitleKey = "t_water_level_graph_title";
            PlotLevel.Title = App_LocalizationProvider.GetLocalizedString(PlotLevel.TitleKey);
            // Cleared so the two series added below are the only ones and their indexes are 0 and
            // 1.
            PlotLevel.Series.Clear();

            // init series titles
            PlotLevel.Series1TitleKey = "t_average_level_series_title";
            PlotLevel.Series2TitleKey = "t_current_level_series_title";
            PlotLevel.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotLevel.Series1TitleKey);
            PlotLevel.Series2Title = App_LocalizationProvider.GetLocalizedString(PlotLevel.Series2TitleKey);

            // init series brushes
            PlotLevel.Series1Color = BrushesList[0];
            PlotLevel.Series2Color = BrushesList[1];

            PlotLevel.Series1Visibility = Visibility.Visible;
            PlotLevel.Series2Visibility = Visibility.Visible;

            // All series in this class share this style: straight segments, no point markers,
            // transparent fill, 2 px stroke, and scaling on the first Y axis.
            LineSeries series1 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[0],
                ScalesYAt = 0
            };

            LineSeries series2 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[1],
                ScalesYAt = 0
            };

            PlotLevel.Series.Add(series1);
            PlotLevel.Series.Add(series2);


            string currentUnit = "";
            // The initial axis unit is read from mw.LXunits at the main window's selected device
            // index. Received data later reads mw.LXunits at this tab's index.
            if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
            {
                // Seeds InitialLevelUnit if nothing has set it yet; the wave height and wave
                // params graphs and the data handler share the same flag, so whichever runs first
                // fixes it.
                currentUnit = mw.LXunits[mw.SelectedDeviceIndex];
                if (!InitialLevelUnitSet)
                {
                    InitialLevelUnit = currentUnit;
                    InitialLevelUnitSet = true;
                }
            }

            // Axis title is the plot title followed by the unit, for example title + " m"; with no
            // unit known it ends in a space. Later data replaces it with the bracketed form, title
            // + " [m]".
            PlotLevel.SetYAxisSeparators(1, PlotLevel.Title + " " + currentUnit, "");
            // Sizes LastValues to the two series so indexes 0 and 1 are valid.
            PlotLevel.InitLastValues(PlotLevel.Series.Count);

            Graphs.Add(PlotLevel);
        }

        private void InitSNRGraph(int interval = 1000)
        {
            // One series at index 0; its axis unit is fixed to dB, so no unit lookup is needed.
            PlotSNR = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.LX, interval) { GraphVisibility = Visibility.Visible };
            PlotSNR.TitleKey = "t_level_snr_graph_title";
            PlotSNR.Title = App_LocalizationProvider.GetLocalizedString(PlotSNR.TitleKey);
            PlotSNR.Series.Clear();

            // init series titles
            PlotSNR.Series1TitleKey = "t_snr_series_title";
            PlotSNR.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotSNR.Series1TitleKey);

            // init series brushes
            PlotSNR.Series1Color = BrushesList[0];

            PlotSNR.Series1Visibility = Visibility.Visible;

            LineSeries series1 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_snr_series_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[0],
                ScalesYAt = 0
            };

            PlotSNR.Series.Add(series1);

            PlotSNR.SetYAxisSeparators(1, series1.Title + " [dB]", "");
            PlotSNR.InitLastValues(PlotSNR.Series.Count);

            Graphs.Add(PlotSNR);
        }

        private void InitTempGraph(int interval = 1000)
        {
            // One series for the device temperature, with the axis unit fixed to °C.
            PlotTemp = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.LX, interval) { GraphVisibility = Visibility.Visible };
            PlotTemp.TitleKey = "t_device_temp_graph_title";
            PlotTemp.Title = App_LocalizationProvider.GetLocalizedString(PlotTemp.TitleKey);
            PlotTemp.Series.Clear();

            // init series titles
            PlotTemp.Series1TitleKey = "t_device_temp_graph_title";
            PlotTemp.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotTemp.Series1TitleKey);

            // init series brushes
            PlotTemp.Series1Color = BrushesList[0];

            // draw temperature series
            PlotTemp.Series1Visibility = Visibility.Visible;

            LineSeries series1 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_device_temp_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[0],
                ScalesYAt = 0
            };

            PlotTemp.Series.Add(series1);

            PlotTemp.SetYAxisSeparators(1, series1.Title + " [°C]", "");
            PlotTemp.InitLastValues(PlotTemp.Series.Count);

            Graphs.Add(PlotTemp);
        }

        private void InitWaveHeightGraph(int interval = 1000)
        {
            // Three series whose indexes 0, 1 and 2 match the identifier switch in
            // OnDeviceDataReceived: plain, average and spectral moment significant wave height.
            PlotWaveHeight = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.LX, interval) { GraphVisibility = Visibility.Visible };
            PlotWaveHeight.TitleKey = "t_significant_wave_height_graph_title";
            PlotWaveHeight.Title = App_LocalizationProvider.GetLocalizedString(PlotWaveHeight.TitleKey);
            PlotWaveHeight.Series.Clear();

            // init series titles
            PlotWaveHeight.Series1TitleKey = "t_wave_height_std_dev_series_title";
            PlotWaveHeight.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotWaveHeight.Series1TitleKey);

            PlotWaveHeight.Series2TitleKey = "t_wave_height_avg_series_title";
            PlotWaveHeight.Series2Title = App_LocalizationProvider.GetLocalizedString(PlotWaveHeight.Series2TitleKey);

            PlotWaveHeight.Series3TitleKey = "t_wave_height_spectral_series_title";
            PlotWaveHeight.Series3Title = App_LocalizationProvider.GetLocalizedString(PlotWaveHeight.Series3TitleKey);

            // init series brushes
            PlotWaveHeight.Series1Color = BrushesList[0];
            PlotWaveHeight.Series2Color = BrushesList[1];
            PlotWaveHeight.Series3Color = BrushesList[2];

            PlotWaveHeight.Series1Visibility = Visibility.Visible;
            PlotWaveHeight.Series2Visibility = Visibility.Visible;
            PlotWaveHeight.Series3Visibility = Visibility.Visible;

            LineSeries series1 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_significant_wave_height_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[0],
                ScalesYAt = 0
            };

            LineSeries series2 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_significant_wave_height_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[1],
                ScalesYAt = 0
            };

            LineSeries series3 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_significant_wave_height_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[2],
                ScalesYAt = 0
            };

            PlotWaveHeight.Series.Add(series1);
            PlotWaveHeight.Series.Add(series2);
            PlotWaveHeight.Series.Add(series3);

            string currentUnit = "";
            // Same rule as the level graph: this can also be the first place that sets
            // InitialLevelUnit.
            if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
            {
                currentUnit = mw.LXunits[mw.SelectedDeviceIndex];
                if (!InitialLevelUnitSet)
                {
                    InitialLevelUnit = currentUnit;
                    InitialLevelUnitSet = true;
                }
            }

            // Uses series1.Title, the graph title text, plus the current unit as the first axis
            // label.
            PlotWaveHeight.SetYAxisSeparators(1, series1.Title + " " + currentUnit, "");
            PlotWaveHeight.InitLastValues(PlotWaveHeight.Series.Count);

            Graphs.Add(PlotWaveHeight);
        }

        private void InitWavePeriodGraph(int interval = 1000)
        {
            // Five series, one for each of the five period identifiers in OnDeviceDataReceived,
            // using all five brushes in order.
            PlotWavePeriod = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.LX, interval) { GraphVisibility = Visibility.Visible };
            PlotWavePeriod.TitleKey = "t_wave_periods_graph_title";
            PlotWavePeriod.Title = App_LocalizationProvider.GetLocalizedString(PlotWavePeriod.TitleKey);
            PlotWavePeriod.Series.Clear();

            // init series titles
            PlotWavePeriod.Series1TitleKey = "t_wave_period_time_series_title";
            PlotWavePeriod.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotWavePeriod.Series1TitleKey);

            PlotWavePeriod.Series2TitleKey = "t_wave_period_spectrum_series_title";
            PlotWavePeriod.Series2Title = App_LocalizationProvider.GetLocalizedString(PlotWavePeriod.Series2TitleKey);

            PlotWavePeriod.Series3TitleKey = "t_crest_period_time_series_title";
            PlotWavePeriod.Series3Title = App_LocalizationProvider.GetLocalizedString(PlotWavePeriod.Series3TitleKey);

            PlotWavePeriod.Series4TitleKey = "t_crest_period_spectrum_series_title";
            PlotWavePeriod.Series4Title = App_LocalizationProvider.GetLocalizedString(PlotWavePeriod.Series4TitleKey);

            PlotWavePeriod.Series5TitleKey = "t_peak_wave_period_series_title";
            PlotWavePeriod.Series5Title = App_LocalizationProvider.GetLocalizedString(PlotWavePeriod.Series5TitleKey);


            // init series brushes
            PlotWavePeriod.Series1Color = BrushesList[0];
            PlotWavePeriod.Series2Color = BrushesList[1];
            PlotWavePeriod.Series3Color = BrushesList[2];
            PlotWavePeriod.Series4Color = BrushesList[3];
            PlotWavePeriod.Series5Color = BrushesList[4];

            PlotWavePeriod.Series1Visibility = Visibility.Visible;
            PlotWavePeriod.Series2Visibility = Visibility.Visible;
            PlotWavePeriod.Series3Visibility = Visibility.Visible;
            PlotWavePeriod.Series4Visibility = Visibility.Visible;
            PlotWavePeriod.Series5Visibility = Visibility.Visible;

            LineSeries series1 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[0],
                ScalesYAt = 0
            };

            LineSeries series2 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[1],
                ScalesYAt = 0
            };

            LineSeries series3 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[2],
                ScalesYAt = 0
            };

            LineSeries series4 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[3],
                ScalesYAt = 0
            };

            LineSeries series5 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[4],
                ScalesYAt = 0
            };


            PlotWavePeriod.Series.Add(series1);
            PlotWavePeriod.Series.Add(series2);
            PlotWavePeriod.Series.Add(series3);
            PlotWavePeriod.Series.Add(series4);
            PlotWavePeriod.Series.Add(series5);


            // Starts with " s" without brackets; the first period sample rewrites the axis title
            // with " [s]".
            PlotWavePeriod.SetYAxisSeparators(1, series1.Title + " s", "");
            PlotWavePeriod.InitLastValues(PlotWavePeriod.Series.Count);

            Graphs.Add(PlotWavePeriod);
        }

        private void InitWaveParamsGraph(int interval = 1000)
        {
            // Four series in the order min, max, mean and median water level, matching the switch
            // in OnDeviceDataReceived.
            PlotWaveParams = new App_Plot_ViewModel(App_Plot_ViewModel.RadarTypeEnum.LX, interval) { GraphVisibility = Visibility.Visible };
            PlotWaveParams.TitleKey = "t_wave_params_graph_title";
            PlotWaveParams.Title = App_LocalizationProvider.GetLocalizedString(PlotWaveParams.TitleKey);
            PlotWaveParams.Series.Clear();

            // init series titles
            PlotWaveParams.Series1TitleKey = "t_min_water_level_series_title";
            PlotWaveParams.Series1Title = App_LocalizationProvider.GetLocalizedString(PlotWaveParams.Series1TitleKey);

            PlotWaveParams.Series2TitleKey = "t_max_water_level_series_title";
            PlotWaveParams.Series2Title = App_LocalizationProvider.GetLocalizedString(PlotWaveParams.Series2TitleKey);

            PlotWaveParams.Series3TitleKey = "t_mean_water_level_series_title";
            PlotWaveParams.Series3Title = App_LocalizationProvider.GetLocalizedString(PlotWaveParams.Series3TitleKey);

            PlotWaveParams.Series4TitleKey = "t_median_water_level_series_title";
            PlotWaveParams.Series4Title = App_LocalizationProvider.GetLocalizedString(PlotWaveParams.Series4TitleKey);



            // init series brushes
            PlotWaveParams.Series1Color = BrushesList[0];
            PlotWaveParams.Series2Color = BrushesList[1];
            PlotWaveParams.Series3Color = BrushesList[2];
            PlotWaveParams.Series4Color = BrushesList[3];

            PlotWaveParams.Series1Visibility = Visibility.Visible;
            PlotWaveParams.Series2Visibility = Visibility.Visible;
            PlotWaveParams.Series3Visibility = Visibility.Visible;
            PlotWaveParams.Series4Visibility = Visibility.Visible;


            LineSeries series1 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[0],
                ScalesYAt = 0
            };

            LineSeries series2 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[1],
                ScalesYAt = 0
            };

            LineSeries series3 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[2],
                ScalesYAt = 0
            };

            LineSeries series4 = new LineSeries
            {
                Title = App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"),
                Values = new ChartValues<ObservablePoint>(),
                LineSmoothness = 0,
                StrokeThickness = 2,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                Stroke = BrushesList[3],
                ScalesYAt = 0
            };

            PlotWaveParams.Series.Add(series1);
            PlotWaveParams.Series.Add(series2);
            PlotWaveParams.Series.Add(series3);
            PlotWaveParams.Series.Add(series4);

            string currentUnit = "";
            // The wave parameter values share the level unit, so this graph takes part in the same
            // unit tracking as PlotLevel.
            if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
            {
                currentUnit = mw.LXunits[mw.SelectedDeviceIndex];
                if (!InitialLevelUnitSet)
                {
                    InitialLevelUnit = currentUnit;
                    InitialLevelUnitSet = true;
                }
            }


            // With no unit known, the label ends in a space until data sets the bracketed title.
            PlotWaveParams.SetYAxisSeparators(1, series1.Title + " " + currentUnit, "");
            PlotWaveParams.InitLastValues(PlotWaveParams.Series.Count);

            Graphs.Add(PlotWaveParams);
        }

        /// <summary>
        /// Applies one time range to every plot in Graphs.
        /// </summary>
        public void ZoomAll(int minutes)
        {
            if (IsBatchZooming)
            {
                return; // Prevent re-entrancy from child graph
            }

            // Set before the loop, so any ZoomAll call made while a plot is changing its range
            // returns at once instead of starting a second pass.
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
        /// Function gets tab index of current class instance
        /// CALL THIS FUNCTION ONLY WHEN TAB IS ALREADY CREATED AND THE CURRENT PAGE PARAMETER IS FILLED WITH RS_NEWDATA OBJECT
        /// </summary>
        /// <returns>Current tab index</returns>
        public int GetDeviceIndex()
        {
            // Stays -1 when no LX tab holds this view model; callers then skip every unit lookup.
            int deviceIndex = -1;

            // Checks every tab, so if more than one tab matched, the last match would win.
            for (int i = 0; i < mw.TabsPages.Count; i++)
            {
                if (mw.TabsPages[i] is LX_TabsPage)
                    if (((LX_TabsPage)mw.TabsPages[i]).NewDataPage._viewModel == this)
                        deviceIndex = i;

            }

            return deviceIndex;
        }

        #endregion

        #region OnDataReceived functions

        /// <summary>
        /// Main function to call when data is received from device,
        /// has to be called from background thread
        /// </summary>
        public void OnDeviceDataReceived(DeviceProperty dp)
        {
            // Feeds DataTimeout; it is updated before anything else, so even an identifier with no
            // icon counts as received data.
            LastCallTime = DateTime.Now;
            string Identifier = dp.GetIdentification();
            string data = dp.GetValueString();

            // Shared by all branches and captured by the Dispatcher lambdas; Dispatcher.Invoke
            // runs synchronously, so each lambda sees the value parsed just before it.
            double doubleValue = 0;

            // pogledat koji je tab i dohvatit index sa svih tabova
            int deviceIndex = GetDeviceIndex();

            // Only the first icon whose identifier matches is updated, because each handled case
            // ends the loop with break.
            foreach (object item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel)
                {
                    if (((App_DataIconValueAndUnit_ViewModel)item).Identifier == Identifier)
                    {
                        ((App_DataIconValueAndUnit_ViewModel)item).PropValue = data;
                        string measurementUnit = "";

                        // Level values are formatted, tracked for units and plotted on PlotLevel;
                        // average goes to series 0 and current to series 1.
                        if (Identifier.Contains("# average_level")
                            || Identifier.Contains("# current_level"))
                        {
                            // get current device Unit
                            if (deviceIndex != -1 && mw.LXunits.Count > deviceIndex)
                            {
                                measurementUnit = mw.LXunits[deviceIndex];

                                if (!InitialLevelUnitSet)
                                {
                                    InitialLevelUnit = measurementUnit;
                                    InitialLevelUnitSet = true;
                                }
                            }

                            // double.TryParse without a culture uses the current culture, so the
                            // device string has to match the current decimal separator to be
                            // plotted.
                            if (double.TryParse(((App_DataIconValueAndUnit_ViewModel)item).PropValue, out doubleValue))
                            {
                                ((App_DataIconValueAndUnit_ViewModel)item).PropValue = mw.formatLevelStringForDataAndSettings(doubleValue);

                                // water level value
                                if (Identifier.Contains("# average_level"))
                                {
                                    // The type test only gates the update; the values themselves
                                    // go through the PlotLevel methods on the UI thread.
                                    if (PlotLevel.Series[0] is LineSeries series)
                                    {
                                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            string currentUnit = "";
                                            if (deviceIndex != -1 && mw.LXunits.Count > deviceIndex)
                                            {
                                                currentUnit = mw.LXunits[deviceIndex];

                                                // The axis title is rebuilt only when this tab's
                                                // unit is known.
                                                PlotLevel.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title") + " [" + currentUnit + "]";
                                            }

                                            // If the unit differs from the remembered one, the
                                            // existing points are recalculated from the old unit
                                            // to the new one and this sample is not plotted.
                                            // Example: remembered "m", tab now "ft" gives
                                            // RecalculateGraphValues("m", "ft", "#level"); the
                                            // next sample in ft is plotted normally.
                                            if (currentUnit != InitialLevelUnit)
                                            {
                                                PlotLevel.RecalculateGraphValues(InitialLevelUnit, currentUnit, "#level");
                                                InitialLevelUnit = currentUnit;
                                                return;
                                            }

                                            //update max/min value if needed
                                            PlotLevel.LastValues[0] = doubleValue;
                                            PlotLevel.SetMinMaxValue(0, doubleValue);

                                            PlotLevel.SetMinMaxAxis(0, doubleValue, true);
                                        });
                                    }
                                }
                                else if (Identifier.Contains("# current_level"))
                                {
                                    if (PlotLevel.Series[1] is LineSeries series)
                                    {
                                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            // Unlike the average branch, here the unit check runs
                                            // only when the unit is known, and the axis title is
                                            // not changed.
                                            string currentUnit = "";
                                            if (deviceIndex != -1 && mw.LXunits.Count > deviceIndex)
                                            {
                                                currentUnit = mw.LXunits[deviceIndex];

                                                if (currentUnit != InitialLevelUnit)
                                                {
                                                    PlotLevel.RecalculateGraphValues(InitialLevelUnit, currentUnit, "#level");
                                                    InitialLevelUnit = currentUnit;
                                                    return;
                                                }
                                            }


                                            //update max/min value if needed
                                            PlotLevel.LastValues[1] = doubleValue;
                                            PlotLevel.SetMinMaxValue(1, doubleValue);

                                            PlotLevel.SetMinMaxAxis(1, doubleValue, true);
                                        });
                                    }
                                }
                            }
                        }
                        else if (Identifier.Contains("# average_distance") || Identifier.Contains("# current_distance"))
                        {
                            // Distance values are formatted and their unit shown, but no graph is
                            // updated for them.
                            if (double.TryParse(((App_DataIconValueAndUnit_ViewModel)item).PropValue, out doubleValue))
                            {
                                ((App_DataIconValueAndUnit_ViewModel)item).PropValue = mw.formatLevelStringForDataAndSettings(doubleValue);
                            }

                            // get current device Unit
                            if (deviceIndex != -1 && mw.LXunits.Count > deviceIndex)
                            {
                                measurementUnit = mw.LXunits[deviceIndex];

                                // Records the first distance unit in its own field, kept separate
                                // from the level unit.
                                if (!InitialDistanceUnitSet)
                                {
                                    InitialDistanceUnit = measurementUnit;
                                    InitialDistanceUnitSet = true;
                                }
                            }
                        }
                        else if (Identifier == "# snr")
                        {
                            // The icon text is not reformatted here; the parsed value goes to
                            // series 0 of PlotSNR.
                            if ((PlotSNR.Series[0] is LineSeries series) && double.TryParse(((App_DataIconValueAndUnit_ViewModel)item).PropValue, out doubleValue))
                            {
                                // Values under -1000 only produce a console line and are still
                                // plotted.
                                if (doubleValue < -1000)
                                {
                                    Console.WriteLine("SNR negtivan");
                                }

                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    //update max/min value if needed
                                    PlotSNR.LastValues[0] = doubleValue;
                                    PlotSNR.SetMinMaxValue(0, doubleValue);

                                    PlotSNR.SetMinMaxAxis(0, doubleValue, true);

                                    // The axis title is rebuilt from the series key on each
                                    // sample, so it follows the language.
                                    PlotSNR.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString(PlotSNR.Series1TitleKey) + " [dB]";
                                });
                            }

                            // dB is set even when parsing fails, so the icon always shows this
                            // unit.
                            measurementUnit = "dB";
                        }
                        else if (Identifier.Contains("_wave_height"))
                        {
                            // Wave height shares the level formatting and the level unit.
                            if (double.TryParse(((App_DataIconValueAndUnit_ViewModel)item).PropValue, out doubleValue))
                            {
                                ((App_DataIconValueAndUnit_ViewModel)item).PropValue = mw.formatLevelStringForDataAndSettings(doubleValue);
                            }

                            // get current device Unit
                            if (deviceIndex != -1 && mw.LXunits.Count > deviceIndex)
                            {
                                measurementUnit = mw.LXunits[deviceIndex];

                                if (!InitialLevelUnitSet)
                                {
                                    InitialLevelUnit = measurementUnit;
                                    InitialLevelUnitSet = true;
                                }
                            }


                            LineSeries series = new LineSeries();
                            int seriesIndex = 0;
                            // Any other identifier containing "_wave_height" keeps index 0 and is
                            // plotted on the first series.
                            switch (Identifier)
                            {
                                case "# significant_wave_height":
                                    seriesIndex = 0;
                                    break;
                                case "# significant_wave_height_avg":
                                    seriesIndex = 1;
                                    break;
                                case "# significant_wave_height_spectral_moment":
                                    seriesIndex = 2;
                                    break;
                            }

                            if ((PlotWaveHeight.Series[seriesIndex] is LineSeries waveHeightSeries) && double.TryParse(((App_DataIconValueAndUnit_ViewModel)item).PropValue, out doubleValue))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    string currentUnit = "";
                                    if (deviceIndex != -1 && mw.LXunits.Count > deviceIndex)
                                    {
                                        currentUnit = mw.LXunits[deviceIndex];

                                        // Same unit change rule as the level graph: history is
                                        // recalculated and this sample is not plotted.
                                        if (currentUnit != InitialLevelUnit)
                                        {
                                            PlotWaveHeight.RecalculateGraphValues(InitialLevelUnit, currentUnit, "#level");
                                            InitialLevelUnit = currentUnit;
                                            return;
                                        }
                                    }



                                    //update max/min value if needed
                                    PlotWaveHeight.LastValues[seriesIndex] = doubleValue;
                                    PlotWaveHeight.SetMinMaxValue(seriesIndex, doubleValue);

                                    PlotWaveHeight.SetMinMaxAxis(seriesIndex, doubleValue, true);

                                    // When the unit is unknown, currentUnit is empty and the title
                                    // ends with " []".
                                    PlotWaveHeight.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString(PlotWaveHeight.TitleKey) + " [" + currentUnit + "]";
                                });
                            }
                        }
                        else if (Identifier.Contains("_period"))
                        {
                            // Period values keep the raw device text in the icon and have no unit
                            // tracking, since seconds need no conversion.
                            measurementUnit = "s";

                            LineSeries series = new LineSeries();
                            int seriesIndex = 0;
                            // Identifiers are tested in the order "_wave_height", "_period",
                            // "_water_level", so an identifier containing more than one of them is
                            // handled by the first. Any other "_period" identifier uses index 0.
                            switch (Identifier)
                            {
                                case "# zero_up_crossing_period":
                                    seriesIndex = 0;
                                    break;
                                case "# zero_up_crossing_period_spectrum":
                                    seriesIndex = 1;
                                    break;
                                case "# crest_period_time":
                                    seriesIndex = 2;
                                    break;
                                case "# crest_period_power_spectrum":
                                    seriesIndex = 3;
                                    break;
                                case "# peak_wave_period":
                                    seriesIndex = 4;
                                    break;
                            }

                            if ((PlotWavePeriod.Series[seriesIndex] is LineSeries wavePeriodSeries) && double.TryParse(((App_DataIconValueAndUnit_ViewModel)item).PropValue, out doubleValue))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {


                                    //update max/min value if needed
                                    PlotWavePeriod.LastValues[seriesIndex] = doubleValue;
                                    PlotWavePeriod.SetMinMaxValue(seriesIndex, doubleValue);

                                    PlotWavePeriod.SetMinMaxAxis(seriesIndex, doubleValue, true);

                                    PlotWavePeriod.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString(PlotWavePeriod.TitleKey) + " [s]";
                                });
                            }
                        }
                        else if (Identifier.Contains("_water_level"))
                        {
                            // get current device Unit
                            if (deviceIndex != -1 && mw.LXunits.Count > deviceIndex)
                            {
                                measurementUnit = mw.LXunits[deviceIndex];

                                if (!InitialLevelUnitSet)
                                {
                                    InitialLevelUnit = measurementUnit;
                                    InitialLevelUnitSet = true;
                                }
                            }


                            LineSeries series = new LineSeries();
                            int seriesIndex = 0;
                            // Any other "_water_level" identifier falls to index 0, the minimum
                            // series.
                            switch (Identifier)
                            {
                                case "# min_water_level":
                                    seriesIndex = 0;
                                    break;
                                case "# max_water_level":
                                    seriesIndex = 1;
                                    break;
                                case "# mean_water_level":
                                    seriesIndex = 2;
                                    break;
                                case "# median_water_level":
                                    seriesIndex = 3;
                                    break;
                            }

                            // The parsed value is checked only after the index is chosen, so
                            // non-numeric text leaves the graph untouched.
                            if ((PlotWaveParams.Series[seriesIndex] is LineSeries waveParamsSeries) && double.TryParse(((App_DataIconValueAndUnit_ViewModel)item).PropValue, out doubleValue))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    string currentUnit = "";
                                    if (deviceIndex != -1 && mw.LXunits.Count > deviceIndex)
                                    {
                                        currentUnit = mw.LXunits[deviceIndex];

                                        if (currentUnit != InitialLevelUnit)
                                        {
                                            PlotWaveParams.RecalculateGraphValues(InitialLevelUnit, currentUnit, "#level");
                                            InitialLevelUnit = currentUnit;
                                            return;
                                        }
                                    }

                                    //update max/min value if needed
                                    PlotWaveParams.LastValues[seriesIndex] = doubleValue;
                                    PlotWaveParams.SetMinMaxValue(seriesIndex, doubleValue);

                                    PlotWaveParams.SetMinMaxAxis(seriesIndex, doubleValue, true);

                                    PlotWaveParams.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString(PlotWaveParams.TitleKey) + " [" + currentUnit + "]";
                                });
                            }
                        }

                        ((App_DataIconValueAndUnit_ViewModel)item).PropUnit = App_MainWindow.Superscript(measurementUnit);
                        break;
                    }
                }
                else if (item is App_DataIconValueOnly_ViewModel)
                {
                    if (((App_DataIconValueOnly_ViewModel)item).Identifier == Identifier)
                    {
                        ((App_DataIconValueOnly_ViewModel)item).PropValue = GetValue(Identifier, data);

                        //temp
                        if(double.TryParse(((App_DataIconValueOnly_ViewModel)item).PropValue.Replace("°", "").Replace("C",""), out doubleValue))
                        {
                            if((Identifier == "# device_temp") && (PlotTemp.Series[0] is LineSeries series))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    //update max/min value if needed
                                    PlotTemp.LastValues[0] = doubleValue;
                                    PlotTemp.SetMinMaxValue(0, doubleValue);

                                    PlotTemp.SetMinMaxAxis(0, doubleValue, true);

                                    PlotTemp.AxisY[0].Title = App_LocalizationProvider.GetLocalizedString(PlotTemp.Series1TitleKey) + " [°C]";
                                });

                            }

                        }
                        break;
                    }
                }
            }

            // Each received property writes one full row with the current values of every icon,
            // not only the value that just changed.
            if (RecordStatus == ButtonRecordStatus.Recording)
                AppendToCsv();
        }

        /// <summary>
        /// Creates value string in depenedence from identifier
        /// </summary>
        private string GetValue(string identifier, string value)
        {
            // "# std_dev" and all unlisted identifiers come back unchanged.
            string propValue = value;
            switch (identifier)
            {
                case "# device_temp":
                    propValue = value + "°C";
                    break;
                case "# std_dev":
                    propValue = value;
                    break;
                case "# x_tilt_angle":
                    propValue = value + "°";
                    break;
                case "# y_tilt_angle":
                    propValue = value + "°";
                    break;
            }
            return propValue;
        }

        #region Aux functions for calculating measurement values


        /// <summary>
        /// Formats values according to unit and identifier
        /// </summary>
        /// <param name="identifier">Got from data string read from the device</param>
        /// <param name="intPart">Got from RS_Parser data, stored in int variable in listView container</param>
        /// <param name="decPart">Got from RS_Parser data, stored in int variable in listView container</param>
        /// <param name="unit">Got from RS_Parser data, first one to be read and stored in listview contaier</param>
        /// <returns></returns>
        public static string MergeIntAndDecPart(string identifier, string intPart, string decPart, string unit)
        {
            // decPart must not be null, because ToCharArray is called before the empty check.
            var chrs = decPart.ToCharArray();

            // Decimal digits are padded or truncated by unit: "ft" keeps 2 digits; "m", or any "#
            // discharge" identifier, keeps 3; any other unit keeps only the first digit. Example:
            // "12", "5", "m" gives "500", so the result is "12.500" with a "." separator.
            if (decPart != "")
            {
                decPart = chrs[0].ToString();

                if (chrs.Length == 1)
                {
                    if (unit == "ft")
                        decPart = chrs[0] + "0";
                    else if (unit == "m" || identifier.Contains("# discharge"))
                        decPart = chrs[0] + "00";
                }
                else if (chrs.Length == 2)
                {
                    if (unit == "ft")
                        decPart = chrs[0] + "" + chrs[1];
                    else if (unit == "m" || identifier.Contains("# discharge"))
                        decPart = chrs[0] + "" + chrs[1] + "0";
                }
                else if (chrs.Length >= 3)
                {
                    // Extra digits are cut, not rounded. Example: "ft" with "456" gives "45".
                    if (unit == "ft")
                        decPart = chrs[0] + "" + chrs[1];
                    else if (unit == "m" || identifier.Contains("# discharge"))
                        decPart = chrs[0] + "" + chrs[1] + "" + chrs[2];
                }
            }

            string result = intPart;
            // mm, mm/s and an empty unit drop the decimal part altogether; with an empty decPart
            // and unit "m" the result ends in the separator, for example "12.".
            if (unit != "mm" && unit != "mm/s" && unit != "") result = result + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + decPart;
            return result;
        }

        #endregion

        #endregion

        #region Data Logging and Exporting Functions

        /// <summary>
        /// Toggles RecordStatus,
        /// </summary>
        private void StartStopRecording()
        {
            // Cycles Init to Recording (once a file is chosen and its header is written),
            // Recording to NotRecording, and NotRecording back to Recording.
            if (RecordStatus == ButtonRecordStatus.Init)
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Filter = "CSV Files (*.csv)|*.csv";

                // A cancelled dialog returns false or null, and both leave the status at Init.
                var result = saveFileDialog.ShowDialog() ?? false;
                if (result)
                {
                    var fileName = Path.GetFileName(saveFileDialog.FileName);
                    var saveDirectory = Path.GetDirectoryName(saveFileDialog.FileName);

                    // Rebuilds the full path from the folder and the file name chosen in the
                    // dialog.
                    RecordDataFilePath = saveDirectory + "\\" + fileName;

                    // If the header cannot be written, the status stays Init and the next click
                    // opens the dialog again.
                    if (CreateCsvHeader())
                    {
                        RecordStatus = ButtonRecordStatus.Recording;

                        // Writes a first row right away so the file holds the values current at
                        // the start.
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

                // Resuming writes a row at once, so the pause shows as a gap in the time stamps.
                AppendToCsv();
            }
        }

        private bool CreateCsvHeader()
        {
            // Columns come only from DataVisible properties that have an icon, two per icon.
            // Example: an icon named Level adds "Level value, Level unit," with a space after the
            // first comma. AppendToCsv uses the same matching, so the values line up with these
            // columns.
            string header = "Time stamp,";

            foreach (DeviceProperty dp in DataPage.Properties)
            {
                if (dp.GetSettingOrDataType() == SettingOrDataType.DataVisible)
                {
                    string property = dp.GetIdentification();
                    string name = dp.GetName();

                    foreach (var item in Icons)
                    {
                        if (item is App_DataIconValueAndUnit_ViewModel)
                        {
                            if (((App_DataIconValueAndUnit_ViewModel)item).Identifier == property)
                            {
                                header = header + ((App_DataIconValueAndUnit_ViewModel)item).PropName + " value, " +
                                ((App_DataIconValueAndUnit_ViewModel)item).PropName + " unit,";
                                // Only skips the type tests for this icon; the loop goes on, so
                                // two icons with the same identifier would each add columns.
                                continue;
                            }
                        }
                        else if(item is App_DataIconValueOnly_ViewModel)
                        {
                            if (((App_DataIconValueOnly_ViewModel)item).Identifier == property)
                            {
                                header = header + ((App_DataIconValueOnly_ViewModel)item).PropName + " value, " +
                                ((App_DataIconValueOnly_ViewModel)item).PropName + " unit,";
                                continue;
                            }
                        }
                        else if (item is App_DataIconIndicator_ViewModel)
                        {
                            if (((App_DataIconIndicator_ViewModel)item).Identifier == property)
                            {
                                header = header + ((App_DataIconIndicator_ViewModel)item).PropName + " value, " +
                                ((App_DataIconIndicator_ViewModel)item).PropName + " unit,";
                                continue;
                            }
                        }
                    }
                }

            }

            // Removes the final comma; with no matching icons this leaves just "Time stamp".
            header = header.Remove(header.Length - 1);
            header += "\r\n";

            try
            {
                // WriteAllText replaces any existing file with just the header.
                File.WriteAllText(RecordDataFilePath, header);
            }
            catch (Exception ex)
            {
                // The main window is blurred while the error dialog shows the exception message,
                // then the blur is removed and false tells the caller to stay in Init.
                App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
                mainWindow.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);
                mainWindow.Effect = null;
                return false;
            }

            return true;
        }

        public bool AppendToCsv()
        {
            // Builds the value part of one row in the same property and icon order as
            // CreateCsvHeader.
            string unformatedLine = "";

            App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;

            foreach (DeviceProperty dp in DataPage.Properties)
            {
                if (dp.GetSettingOrDataType() == SettingOrDataType.DataVisible)
                {
                    string identifier = dp.GetIdentification();
                    string name = dp.GetName();

                    foreach (var item in Icons)
                    {
                        if (item is App_DataIconValueAndUnit_ViewModel)
                        {
                            if (((App_DataIconValueAndUnit_ViewModel)item).Identifier == identifier)
                            {
                                // Value and unit are written as shown on the icon, including any
                                // superscript unit text.
                                unformatedLine = unformatedLine + ((App_DataIconValueAndUnit_ViewModel)item).PropValue + "," + ((App_DataIconValueAndUnit_ViewModel)item).PropUnit + ",";
                                continue;
                            }
                        }
                        else if(item is App_DataIconValueOnly_ViewModel)
                        {
                            if (((App_DataIconValueOnly_ViewModel)item).Identifier == identifier)
                            {
                                // Values with "°" lose the sign and get the unit column "deg".
                                // Example: "1.2°" is written as "1.2,deg,".
                                if(((App_DataIconValueOnly_ViewModel)item).PropValue.Contains("°"))
                                    unformatedLine = unformatedLine + ((App_DataIconValueOnly_ViewModel)item).PropValue.Replace("°", "") + ",deg,";
                                else
                                    unformatedLine = unformatedLine + ((App_DataIconValueOnly_ViewModel)item).PropValue + ",,";

                                continue;
                            }
                        }
                        else if (item is App_DataIconIndicator_ViewModel)
                        {
                            if (((App_DataIconIndicator_ViewModel)item).Identifier == identifier)
                            {
                                // Indicator icons write their value with an empty unit column.
                                unformatedLine = unformatedLine + ((App_DataIconIndicator_ViewModel)item).PropValue + ",,";
                                continue;
                            }
                        }
                    }
                }

            }

            // With no matching icons nothing is written and false is returned.
            if (unformatedLine != "")
            {
                // The time stamp uses the current culture's short date and long time.
                var currentTime = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + ",";

                // Replaces the trailing comma with CRLF, matching the header line ending.
                unformatedLine = unformatedLine.Remove(unformatedLine.Length - 1);
                unformatedLine += "\r\n";

                currentTime += unformatedLine;

                try
                {
                    // AppendAllText creates the file if it no longer exists.
                    File.AppendAllText(RecordDataFilePath, currentTime);
                }
                catch (Exception ex)
                {
                    // On failure the blur and message box follow the same pattern as
                    // CreateCsvHeader, and false is returned; recording status is not changed.
                    mainWindow.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);
                    mainWindow.Effect = null;
                    return false;
                }

                return true;
            }

            return false;
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name only when a caller passes none; the setters here pass
        /// nameof explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Re-translates names, tooltips and graph titles from their stored keys; entries with
        /// empty keys keep their current text, and values and units are not touched.
        /// </summary>
        public void RefreshLocalization()
        {
            foreach (var item in Icons)
            {
                if (item is App_DataIconValueAndUnit_ViewModel)
                {
                    var vm = (App_DataIconValueAndUnit_ViewModel)item;

                    if (!string.IsNullOrEmpty(vm.NameKey))
                        vm.PropName = App_LocalizationProvider.GetLocalizedString(vm.NameKey);

                    if (!string.IsNullOrEmpty(vm.DescKey))
                        vm.TooltipContent = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                }
                else if (item is App_DataIconValueOnly_ViewModel)
                {
                    var vm = (App_DataIconValueOnly_ViewModel)item;

                    if (!string.IsNullOrEmpty(vm.NameKey))
                        vm.PropName = App_LocalizationProvider.GetLocalizedString(vm.NameKey);

                    if (!string.IsNullOrEmpty(vm.DescKey))
                        vm.TooltipContent = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                }
                else if (item is App_DataIconIndicator_ViewModel)
                {
                    var vm = (App_DataIconIndicator_ViewModel)item;

                    if (!string.IsNullOrEmpty(vm.NameKey))
                        vm.PropName = App_LocalizationProvider.GetLocalizedString(vm.NameKey);

                    if (!string.IsNullOrEmpty(vm.DescKey))
                        vm.TooltipContent = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                }
            }

            // Only titles and series titles are re-read here; the Y axis titles change language
            // with the next data sample that rebuilds them.
            foreach(var graph in Graphs)
            {
                if(graph is App_Plot_ViewModel)
                {
                    var g = graph as App_Plot_ViewModel;

                    if (!string.IsNullOrEmpty(g.TitleKey))
                        g.Title = App_LocalizationProvider.GetLocalizedString(g.TitleKey);

                    if (!string.IsNullOrEmpty(g.Series1TitleKey))
                        g.Series1Title = App_LocalizationProvider.GetLocalizedString(g.Series1TitleKey);

                    if (!string.IsNullOrEmpty(g.Series2TitleKey))
                        g.Series2Title = App_LocalizationProvider.GetLocalizedString(g.Series2TitleKey);

                    if (!string.IsNullOrEmpty(g.Series3TitleKey))
                        g.Series3Title = App_LocalizationProvider.GetLocalizedString(g.Series3TitleKey);

                    if (!string.IsNullOrEmpty(g.Series4TitleKey))
                        g.Series4Title = App_LocalizationProvider.GetLocalizedString(g.Series4TitleKey);

                    if (!string.IsNullOrEmpty(g.Series5TitleKey))
                        g.Series5Title = App_LocalizationProvider.GetLocalizedString(g.Series5TitleKey);
                }
            }
        }

    }
}
