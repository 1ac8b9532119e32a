using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for LX_DataPage.xaml
    /// </summary>
    public partial class LX_DataPage : Page
    {
        /// <summary>
        /// Field initializers run before any constructor body, so the application's main window
        /// must already be an App_MainWindow when this page is created. Its per-device lists, such
        /// as LXunits, are indexed by mw.SelectedDeviceIndex throughout this page.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        private App_SerialInterface SerialInterface;
        /// <summary>
        /// Copied from the serial interface once in the constructor. Every branch below that treats
        /// console and RS485 Modbus data differently reads this copy.
        /// </summary>
        private App_SerialInterface.ConnectionType Connection;
        Button button_expand = new Button(); // 'Expand properties' button defined in constructor
        private bool DataCollapsed = true; // Wrap panel contains collapsed icons
        public List<int> CollapsedIconIndex = new List<int>(); // List of collapsed icon positions in wrap panel

        /// <summary>
        /// The full property list of the device. InitFunc picks the icons from it, and
        /// InitWrapPanel, GetUnits, HideIcons, Expand and the CSV helpers also read it.
        /// </summary>
        private List<DeviceProperty> Properties;
        /// <summary>
        /// Dotted firmware version, compared as an integer after its dots are removed; for example
        /// "2.3.9" becomes 239.
        /// </summary>
        private string FWVersion;
        /// <summary>
        /// Measurement rate in Hz; the branches below test it for 1 and 10. At 10 the
        /// wave-parameter icons appear, and on the console connection the level, SNR and
        /// temperature plots switch to ten-sample averages.
        /// </summary>
        public int Frequency;

        private bool IsSnow;

        public string ReportedDistance = ""; // Reported values for CSV recording through IceLX
        public string ReportedLevel = ""; // Reported values for CSV recording through IceLX

        //keeps track if start recording button is in state recording or not recording
        private App_DataPage.ButtonRecordStatus ButtonRecord;

        /// <summary>
        /// Merge counters for values that arrive split into parts. Each arriving part moves a
        /// counter from 0 to 1 to 2, and a part arriving at 2 sets it back to 0. The value 2 is
        /// when ReportedLevel or ReportedDistance is refreshed and when the average level may be
        /// plotted. The counters start at 2, and the average-level counter does not advance before
        /// its plot exists, so the first value counts as complete.
        /// </summary>
        private int LevelMergeCnt = 2; // Counter for sending values to CSV recorder
        private int DistanceMergeCnt = 2; // Counter for sending values to CSV recorder
        /// <summary>
        /// Index 0 holds the average level and index 1 the current level. On RS485 Modbus the
        /// average-level branch replaces this array with a one-element array and raises both flags.
        /// </summary>
        private double[] LevelValues = new double[2]; // Merging current and average level for CSV
        private bool[] GotLevelValues = new bool[2]; // Flags indicating value for index has been updated for CSV

        /// <summary>
        /// Single slot and flag for the SNR plot, filled at index 0 by SetPlotValue and read by
        /// PlotValues.
        /// </summary>
        private double[] SNRLValues = new double[1]; // Merging current and average level for CSV
        private bool[] GotSNRLValues = new bool[1]; // Flags indicating value for index has been updated for CSV

        private double[] TempValues = new double[1]; // Merging current and average temperature for CSV
        private bool[] GotTempValues = new bool[1]; // Flags indicating value for index has been updated for CSV

        /// <summary>
        /// Index 0 is the plain significant wave height, 1 the average and 2 the spectral-moment
        /// value, matching the series order given to CreatePlot.
        /// </summary>
        private double[] WaveHeightValues = new double[3]; // Merging three significant wave heights
        private bool[] GotWaveHeightValues = new bool[3];

        /// <summary>
        /// Indices 0 to 4 follow the series order in the periods plot: zero-up-crossing time,
        /// zero-up-crossing spectrum, crest period time, crest period spectrum and peak period.
        /// </summary>
        private double[] PeriodsValues = new double[5]; // Merging five wave periods
        private bool[] GotPeriodsValues = new bool[5];

        /// <summary>
        /// All four slots must be flagged before the water-level plot is redrawn.
        /// </summary>
        private double[] WaterLevelValues = new double[4]; // Merging Min, Max, Mean, Median values
        private bool[] GotWaterLevelValues = new bool[4];


        /// <summary>
        /// Created in PlotsLX80 or PlotsLX80S. The wave height, periods and water-level plots are
        /// created only when PlotsLX80 runs with firmware 237 or later at 10 Hz; otherwise these
        /// fields stay null.
        /// </summary>
        private Radar_PlotPage PlotLevel;
        private Radar_PlotPage PlotSNRL;
        private Radar_PlotPage PlotTemp;
        private Radar_PlotPage PlotWaveHeight;
        private Radar_PlotPage PlotPeriods;
        private Radar_PlotPage PlotWaterLevel;

        /// <summary>
        /// Plots in the order they were added to the stack panel; the whole list is handed to
        /// App_DataPage.SetPlotAxes.
        /// </summary>
        private List<Radar_PlotPage> Plots = new List<Radar_PlotPage>();

        /// <summary>
        /// Set from the start/stop button's result. CSV rows are appended only while recording is
        /// on and this path differs from the empty string.
        /// </summary>
        private string RecordDataFilePath;

        /// <summary>
        /// The one-element arrays are seeds given to CreatePlot as each series' first point. The
        /// ten-element arrays are ring buffers averaged into one plot point per ten samples. Each
        /// FirstValue flag stays true until its series' plot has been created.
        /// </summary>
        double[] CurrentLevelSeries = new double[1];
        double[] AverageLevelSeries = new double[1];
        public double[] CurrentLevelSeries10 = new double[10];
        public double[] AverageLevelSeries10 = new double[10];
        private bool AverageLevelFirstValue = true;
        private bool CurrentLevelFirstValue = true;

        /// <summary>
        /// The SNR and temperature seeds, ring buffers and first-value flags work the same way as
        /// the level ones above.
        /// </summary>
        double[] SNRSeries = new double[1];
        private double[] SNRSeries10 = new double[10];
        private bool SNRFirstValue = true;
        double[] TempSeries = new double[1];
        private double[] TempSeries10 = new double[10];
        private bool TempFirstValue = true;

        /// <summary>
        /// Seeds and first-value flags for the wave plots. Whichever series of a plot arrives first
        /// creates the plot with all that plot's seed arrays, and each series' own first value
        /// creates it again.
        /// </summary>
        double[] WaveHeightAvgSeries = new double[1];
        private bool WaveHeightAvgFirstValue = true;
        double[] WaveHeightStdDevSeries = new double[1];
        private bool WaveHeightStdDevFirstValue = true;
        double[] WaveHeightSpecSeries = new double[1];
        private bool WaveHeightSpecFirstValue = true;
        double[] CrossingPeriodTimeSeries = new double[1];
        private bool CrossingPeriodTimeFirstValue = true;
        double[] CrossingPeriodSpecSeries = new double[1];
        private bool CrossingPeriodSpecFirstValue = true;
        double[] CrestPeriodTimeSeries = new double[1];
        private bool CrestPeriodTimeFirstValue = true;
        double[] CrestPeriodSpecSeries = new double[1];
        private bool CrestPeriodSpecFirstValue = true;
        double[] PeakPeriodSeries = new double[1];
        private bool PeakPeriodFirstValue = true;
        double[] MinWaterLevelSeries = new double[1];
        private bool MinWaterLevelFirstValue = true;
        double[] MaxWaterLevelSeries = new double[1];
        private bool MaxWaterLevelFirstValue = true;
        double[] MeanWaterLevelSeries = new double[1];
        private bool MeanWaterLevelFirstValue = true;
        double[] MedianWaterLevelSeries = new double[1];
        private bool MedianWaterLevelFirstValue = true;

        /// <summary>
        /// Becomes true once App_DataPage.SetPlotAxes reports success. Until then SetValueAndUnit
        /// retries on every value while a device is connected.
        /// </summary>
        private bool AllPlotsSet = false; // Indicates if all plots have been initialized
        /// <summary>
        /// These flags ensure that only the first matching _part property of each kind gets an
        /// icon.
        /// </summary>
        private bool AverageLevelPageAdded = false;
        private bool CurrentLevelPageAdded = false;
        private bool AverageDistancePageAdded = false;
        private bool CurrentDistancePageAdded = false;

        public bool recalculateLevelGraphValues = false;

        // Counter-measures for levels and SNR
        private int TempCnt = 0;
        /// <summary>
        /// Sample counters that pick the slot in the ten-slot averaging buffers. Each one is left
        /// at 1 by its series' first value.
        /// </summary>
        private int CurrLevelCnt = 0;
        private int AvgLevelCnt = 0;
        private int SNRLCnt = 0;

        /// <summary>
        /// The text shown in the current icon. The SNR and level branches parse it back so that the
        /// plotted number matches the displayed text.
        /// </summary>
        private string CurrentValueString;

        /// <summary>
        /// Builds only the XAML. No plots, icons or subscriptions are set up, and all fields keep
        /// their defaults.
        /// </summary>
        public LX_DataPage()
        {
            InitializeComponent();
        }

        public LX_DataPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, string fwVersion, string measurementFreq, bool isSnow)
        {
            InitializeComponent();
            this.SerialInterface = serialInterface;
            this.Connection = serialInterface.Connection;

            this.Properties = properties;
            this.FWVersion = fwVersion;

            this.IsSnow = isSnow;

            // Gives the record button its start label by localization key; UpdateProperties
            // relabels it if a CSV append fails.
            App_LocalizationProvider.SetContentID(button_startStopRecording, "t_start_recording_data");

            // Get measurement frequency
            if (isSnow)
            {
                // Snow devices take the frequency straight from measurementFreq with no firmware
                // check. Convert.ToInt32 rounds the parsed double to the nearest integer, so 2.0
                // gives 2.
                double FreqDouble = 0d;
                //fw_data_ver;measurement_frequency is 1.9.0;2Hz
                App_RegexFloatMatch.IsFloat(measurementFreq, out FreqDouble);
                this.Frequency = Convert.ToInt32(FreqDouble);
            }
            else
            {
                // The firmware test turns "2.3.8" into 238, which is below 239, so such an RS485
                // Modbus device runs as 1 Hz whatever measurementFreq says. The version must
                // contain only digits and dots for Convert.ToInt32 to parse it.
                if (this.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && Convert.ToInt32(this.FWVersion.Replace(".", "")) < 239)
                {
                    //Assign 1Hz to settings with fw < 2.3.9, because some settings have different value range for byte in 10Hz mode
                    this.Frequency = 1;
                }
                else
                {
                    //We got Frequency from NMEA-msg tag HCH - Hardware configuration - LX original NMEA
                    double FreqDouble = 0d;
                    // Parsed and rounded the same way as in the snow branch above.
                    App_RegexFloatMatch.IsFloat(measurementFreq, out FreqDouble);
                    this.Frequency = Convert.ToInt32(FreqDouble);
                }
            }

            // If we are not the main thread, ask to do the rest of the constructor (wrap panel and graphs) in the main thread
            if (!this.Dispatcher.CheckAccess())
            {
                // Dispatcher.Invoke blocks the calling thread until InitFunc has finished on the
                // UI thread, so the constructor returns only after the icons and plots exist.
                this.Dispatcher.Invoke(() =>
                {
                    InitFunc();
                });
            }
            else
            {
                InitFunc();
            }
        }

        /// <summary>
        /// The order of steps matters. Plots are created before the icons because SetValueAndUnit,
        /// which runs for each new icon, may create or feed a plot. The expand button is added
        /// after every icon frame, so UpdateProperties can treat the leading children of the wrap
        /// panel as frames.
        /// </summary>
        private void InitFunc()
        {
            // Appends one default slot to each of the main window's per-device lists: empty
            // strings for the units and directions, a checksum count of 0, checksum checking on, a
            // maximum velocity of 2500.0, and false for the timeout and the other flags. An empty
            // LXunits entry, read here through mw.SelectedDeviceIndex, holds back creation of the
            // level and wave plots until a real unit is stored.
            mw.DirectionFilters.Add("");
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");

            mw.ChecksumCnt.Add(0);
            mw.CheckChecksum.Add(true);
            mw.MaxVelocities.Add(2500.0);

            mw.Timeout.Add(false);

            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);

            // Initialize plots for water or snow device
            if (IsSnow == false)
            {
                // Water devices get the three base plots, plus three wave plots at 10 Hz with
                // firmware 237 or later. Snow devices get only the base three.
                PlotsLX80();
            }
            else
            {
                PlotsLX80S();
            }

            // Find all parameters for current device
            string last_part = "";

            // Position of the next icon frame in the wrap panel. It is recorded in
            // CollapsedIconIndex for frames that start collapsed.
            int icon_cnt = 0;

            // Initialize expand button
            button_expand.Height = 110;
            // The button is styled from this page's myButton resource and its clicks go to
            // button_expand_Clicked. It joins the wrap panel only after all the icons.
            button_expand.Width = 30;
            button_expand.Style = this.Resources["myButton"] as Style;
            button_expand.Margin = new Thickness(0, 10, 0, 0);
            button_expand.Content = "⮞⮞";
            button_expand.Click += new RoutedEventHandler(button_expand_Clicked);

            foreach (DeviceProperty prop in this.Properties)
            {
                // Only data properties are subscribed, and advanced wave parameters are left out.
                // Every subscribed property reaches UpdateProperties, even when it gets no icon of
                // its own.
                if (prop.GetType() == DevicePropertyType.Data && prop.GetSettingOrDataType() != SettingOrDataType.AdvancedWaveParameter)
                {
                    prop.NewPropertyData += new DeviceProperty.NewDeviceDataHandler(DeviceProperty_OnNewData);
                    last_part = prop.GetIdentification();

                    // Each identifier without _part gets one icon. Wave height, period and
                    // water-level identifiers get icons only at 10 Hz.
                    if (last_part.Contains("_part") == false)
                    {
                        if (last_part.Contains("_wave_height") == false && last_part.Contains("_period") == false &&
                            last_part.Contains("_water_level") == false)
                        {
                            PutIconInStackPanel(prop, icon_cnt);
                            icon_cnt++;
                        }
                        else
                        {
                            // Only add if frequency is 10 Hz (wave parameters)
                            if (this.Frequency == 10)
                            {
                                PutIconInStackPanel(prop, icon_cnt);
                                icon_cnt++;
                            }
                        }
                    }
                    else
                    {
                        // A value split into parts gets one icon. The first average_level or
                        // average_distance part adds an icon and sets its flag, so later parts of
                        // the same kind add nothing. The same holds for the first current_level or
                        // current_distance part.
                        if (last_part.Contains("average_level") == true && AverageLevelPageAdded == false)
                        {
                            PutIconInStackPanel(prop, icon_cnt);
                            icon_cnt++;
                            AverageLevelPageAdded = true;
                        }
                        else if (last_part.Contains("average_distance") == true && AverageDistancePageAdded == false)
                        {
                            PutIconInStackPanel(prop, icon_cnt);
                            icon_cnt++;
                            AverageDistancePageAdded = true;
                        }

                        if (last_part.Contains("current_level") == true && CurrentLevelPageAdded == false)
                        {
                            PutIconInStackPanel(prop, icon_cnt);
                            icon_cnt++;
                            CurrentLevelPageAdded = true;
                        }
                        else if (last_part.Contains("current_distance") == true && CurrentDistancePageAdded == false)
                        {
                            PutIconInStackPanel(prop, icon_cnt);
                            icon_cnt++;
                            CurrentDistancePageAdded = true;
                        }
                    }
                }
            }


            // Add expand properties button
            this.wrappanel_icon.Children.Add(button_expand);

            // This dispatcher refreshing is needed because wrap panel's container frames' width and height values are 'NaN' after initialization -> 
            // For some reason we cannot access frames' width / height in the beginning and InitWrapPanel() would fail, so we need to wait 
            // for the values to be initialized 
            System.Windows.Forms.Application.DoEvents();
            // DoEvents pumps pending window messages, and the sleep then blocks the UI thread for
            // 500 ms before the panel is read.
            Thread.Sleep(500);

            // Branching how wrap panel contents and graphs are initially shown
            InitWrapPanel();

            // Collapsed icons initially
            DataCollapsed = true;
            // Click event triggered for expand properties initially
            button_expand.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Plots are added in this order: level, SNR and temperature, then optionally wave height,
        /// periods and water level. The second Radar_PlotPage argument is true only for the three
        /// wave plots.
        /// </summary>
        private void PlotsLX80()
        {
            PlotLevel = new Radar_PlotPage(this, false);
            PlotSNRL = new Radar_PlotPage(this, false);
            PlotTemp = new Radar_PlotPage(this, false);
            App_DataPage.AddPlotToStackPanel(PlotLevel, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"),
                                             this.stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(PlotSNRL, App_LocalizationProvider.GetLocalizedString("t_snr_graph_title"), this.stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(PlotTemp, App_LocalizationProvider.GetLocalizedString("t_device_temp_graph_title"),
                                             this.stackpanel_graphs);
            Plots.Add(PlotLevel);
            Plots.Add(PlotSNRL);
            Plots.Add(PlotTemp);

            // The firmware is compared without its dots, so "2.3.7" gives 237 and qualifies when
            // Frequency is 10.
            if (Convert.ToInt32(this.FWVersion.Replace(".", "")) >= 237 && this.Frequency == 10)
            {
                PlotWaveHeight = new Radar_PlotPage(this, true);
                PlotPeriods = new Radar_PlotPage(this, true);
                PlotWaterLevel = new Radar_PlotPage(this, true);
                App_DataPage.AddPlotToStackPanel(PlotWaveHeight, App_LocalizationProvider.GetLocalizedString("t_significant_wave_height_graph_title"),
                                                 this.stackpanel_graphs);
                App_DataPage.AddPlotToStackPanel(PlotPeriods, App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title"),
                                                 this.stackpanel_graphs);
                App_DataPage.AddPlotToStackPanel(PlotWaterLevel, App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"),
                                                 this.stackpanel_graphs);

                Plots.Add(PlotWaveHeight);
                Plots.Add(PlotPeriods);
                Plots.Add(PlotWaterLevel);
            }

            // Pumps pending window messages after the plot pages have been added to the stack
            // panel.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Snow devices get only the three base plots, with the level plot carrying the snow title.
        /// The wave plot fields stay null.
        /// </summary>
        private void PlotsLX80S()
        {
            PlotLevel = new Radar_PlotPage(this, false);
            PlotSNRL = new Radar_PlotPage(this, false);
            PlotTemp = new Radar_PlotPage(this, false);
            App_DataPage.AddPlotToStackPanel(PlotLevel, App_LocalizationProvider.GetLocalizedString("t_snow_level_graph_title"),
                                             this.stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(PlotSNRL, App_LocalizationProvider.GetLocalizedString("t_snr_graph_title"), this.stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(PlotTemp, App_LocalizationProvider.GetLocalizedString("t_device_temp_graph_title"),
                                             this.stackpanel_graphs);
            Plots.Add(PlotLevel);
            Plots.Add(PlotSNRL);
            Plots.Add(PlotTemp);

            System.Windows.Forms.Application.DoEvents();
        }

        // Function for putting a value icon into wrap panel
        private void PutIconInStackPanel(DeviceProperty dP, int i)
        {
            // The identification selects the canvas, the help tooltip and the value handling in
            // SetValueAndUnit. The English name becomes a localization key for the label, and
            // UpdateProperties later matches icons against that label.
            string IconValue = dP.GetIdentification();
            string IconName = dP.GetName();

            // Create user control for wrap panel item
            App_DataIconPage icon = new App_DataIconPage(this.SerialInterface);

            //put content page in frame
            Frame frame = new Frame();

            // Add correct background
            if (this.IsSnow == false)
            {
                // The background resource depends only on IsSnow. The icon canvas and tooltip
                // resources below are looked up from the identifier and IsSnow.
                icon.contentControl_background.Content = icon.Resources["background_water"];
            }
            else
            {
                icon.contentControl_background.Content = icon.Resources["background_snow"];
            }

            //set localization key for name textblock
            string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(IconName);
            App_LocalizationProvider.SetContentID(icon.textblock_name, localizationKey);

            // Add icon
            icon.contentControl_icon.Content = icon.Resources[icon.GetCanvasName(IconValue, IsSnow)];

            // Add tip
            icon.tooltip_icon.Content = icon.Resources[icon.GetHelpName(IconValue, IsSnow)];

            // Initialize wrap panel item and tool tip
            App_DataPage.InitIcon(icon, IconValue);

            // Set units, values, icons etc
            SetValueAndUnit(IconValue, IconName, dP.GetValueString(), icon);

            // SetValueAndUnit has already run on the icon at this point. Its first text therefore
            // comes from the property's current value string, and that call may already have
            // created or fed a plot.
            frame.Content = icon;

            // Collapse some frames initially
            if (dP.GetSettingOrDataType() == SettingOrDataType.DataCollapsed)
            {
                // DataCollapsed properties start hidden and their index is kept. DataNotShown
                // properties below also start hidden, but their index is not recorded.
                frame.Visibility = Visibility.Collapsed;
                CollapsedIconIndex.Add(i);
            }

            // For LX-20 first print
            if (dP.GetSettingOrDataType() == SettingOrDataType.DataNotShown)
            {
                frame.Visibility = Visibility.Collapsed;
            }

            this.wrappanel_icon.Children.Add(frame);
        }

        // Logic for initial values visibility of wrap panel and graphs after setup, if we have NMEA protocol flags available: 
        // (0 - NMEA = 0x07 --> Show both wrap panel info and graphs)
        // (1 - NMEA = 0x37 --> Show ONLY graphs)
        // (2 - NMEA = 0x77 --> Show ONLY wrap panel info)
        // (3 - NMEA = 0xF7 --> Show NEITHER wrap panel info nor graphs)
        private void InitWrapPanel()
        {
            // Only a property identified exactly as "# nmea_protocol_flags" changes anything.
            // Values other than "0" to "3", or a device without that property, leave the icons and
            // graphs as built. HideGraphs' flag and HideIcons' first flag are true together for
            // "1" and "3"; HideIcons' second flag is true for "2" and "3".
            foreach (DeviceProperty prop in this.Properties)
            {
                if (prop.GetIdentification() == "# nmea_protocol_flags")
                {
                    string ReceivedValue = prop.GetValueString();

                    if (ReceivedValue == "0") // Default
                    {
                        App_DataPage.HideGraphs(false, this.stackpanel_graphs);
                        App_DataPage.HideIcons(false, false, this.wrappanel_icon, this.Properties);
                    }
                    else if (ReceivedValue == "1") // Graphs only
                    {
                        App_DataPage.HideGraphs(true, this.stackpanel_graphs);
                        App_DataPage.HideIcons(true, false, this.wrappanel_icon, this.Properties);
                    }
                    else if (ReceivedValue == "2") // Icons only
                    {
                        App_DataPage.HideGraphs(false, this.stackpanel_graphs);
                        App_DataPage.HideIcons(false, true, this.wrappanel_icon, this.Properties);
                    }
                    else if (ReceivedValue == "3") // Neither icons nor graphs
                    {
                        App_DataPage.HideGraphs(true, this.stackpanel_graphs);
                        App_DataPage.HideIcons(true, true, this.wrappanel_icon, this.Properties);
                    }
                }
            }
        }

        // Function reflects values in wrap panel and graphs
        public void DeviceProperty_OnNewData(object sender, DataPropertyNewDataArgs e)
        {
            // The identifier, name and value text are read on whatever thread raises the event.
            // Dispatcher.Invoke then makes that thread wait until UpdateProperties has finished on
            // the page's thread. e.Data must not be null, because ToString is called on it.
            DeviceProperty senderProperty = (DeviceProperty)sender;
            object newData = e.Data;

            string propertyValue = "";
            string propertyName = "";//name.english
            string propertyIdentifier = "";//name.identifier

            //sender is client requesting info (or server answering request)
            propertyValue = newData.ToString();
            propertyIdentifier = senderProperty.GetIdentification();
            propertyName = senderProperty.GetName();

            this.Dispatcher.Invoke(() =>
            {
                UpdateProperties(propertyIdentifier, propertyName, propertyValue);
            });
        }
        private void UpdateProperties(string identifier, string name, string value)
        {
            // Every icon whose label equals the localized property name receives the value. This
            // means any property sharing an icon's name updates that icon, and a property whose
            // name matches no icon changes nothing on screen.
            int i = 0;
            // Only Frame children are counted. The loop below indexes Children from 0, which works
            // because InitFunc adds every frame before the expand button.
            int CntItem = this.wrappanel_icon.Children.OfType<Frame>().Count();

            // Use translated name for icons in window
            name = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(name));

            for(i = 0; i < CntItem; i++)
            {
                // A frame whose content is null is skipped.
                App_DataIconPage IconPage = (App_DataIconPage)((Frame)this.wrappanel_icon.Children[i]).Content;
                if(IconPage != null && name == IconPage.textblock_name.Text)
                {
                    SetValueAndUnit(identifier, name, value, IconPage);
                }
            }

            // Append new values to the .csv stream if data collecting has started
            if (ButtonRecord == App_DataPage.ButtonRecordStatus.Recording && RecordDataFilePath != "")
            {
                // When an append fails, recording stops and the button shows the resume label.
                // RecordDataFilePath is kept, so the next start/stop click passes it to
                // StartStopRecording again.
                if (App_DataPage.AppendToCsv(this.Properties, this.wrappanel_icon, RecordDataFilePath) == false)
                {
                    ButtonRecord = App_DataPage.ButtonRecordStatus.NotRecording;
                    App_LocalizationProvider.SetContentID(this.button_startStopRecording, "t_resume_recording_data");
                }
            }
        }

        /// <summary>
        /// Routes on the identifier in this order: SNR, level or distance, tilt, device
        /// temperature, std_dev, wave heights, periods and water-level statistics; any other
        /// identifier only updates CurrentValueString. Each plotted series creates its plot on its
        /// first value and afterwards hands values to SetPlotValue. PlotValues is called once every
        /// flag for that plot is set.
        /// </summary>
        private void SetValueAndUnit(string identifier, string name, string value, App_DataIconPage page)
        {
            CurrentValueString = value;
            // Set Plot axes if at least one device is connected and plots have not value been set yet
            if (mw.stackpanel_ConnectedDevices.Children.Count > 0 && AllPlotsSet == false)
            {
                if (IsSnow == false)
                {
                    AllPlotsSet = App_DataPage.SetPlotAxes(Plots, Connection, "LX-80");
                }
                else
                {
                    AllPlotsSet = App_DataPage.SetPlotAxes(Plots, Connection, "LX-80S");
                }
            }

            // SN-Ratio
            if (identifier == "# snr")
            {
                double SrValue;
                // Snow devices on RS485 Modbus send SNR as an integer, which is divided by 256
                // using integer division, so 3200 becomes 12. The string must parse as an integer
                // for Convert.ToInt32. In every other case the value is shown with one decimal, so
                // "12.34" becomes "12.3".
                if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && IsSnow == true) // SR values are being sent with double of their true value 
                {
                    int Val = Convert.ToInt32(value);
                    Val = Val / 256;
                    CurrentValueString = Val.ToString();
                }
                else
                {
                    double SrDouble = 0.0;
                    App_RegexFloatMatch.IsFloat(value, out SrDouble);
                    CurrentValueString = SrDouble.ToString("0.0");
                }
                page.textblock_dataValue.Text = CurrentValueString;
                page.textblock_dataUnit.Text = "dB";

                // The plotted SNR is parsed from the shown text, so the plot receives the divided
                // or rounded value rather than the raw one.
                double SRDoubleValue = 0.0;
                App_RegexFloatMatch.IsFloat(CurrentValueString, out SRDoubleValue);

                SrValue = SRDoubleValue;

                // Set background value for filter error mode("-99.0")
                double RawSrValue = 0.0;
                // The test for -99.0 uses the raw value, before any division or rounding. It
                // switches the icon to a separate fixed opaque background and an error tooltip;
                // any other value restores the normal background and the identifier's tooltip.
                App_RegexFloatMatch.IsFloat(value, out RawSrValue);
                if (RawSrValue == -99.0)
                {
                    page.iconPageBackground.Background = new
                    System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255,
                        Convert.ToByte(154),
                        Convert.ToByte(156),
                        Convert.ToByte(155)));
                    page.tooltip_icon.Content = page.Resources[page.GetHelpName("SNR_error", IsSnow)];
                }
                else
                {
                    page.iconPageBackground.Background = new
                    System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255,
                        Convert.ToByte(58),
                        Convert.ToByte(83),
                        Convert.ToByte(125)));
                    page.tooltip_icon.Content = page.Resources[page.GetHelpName(identifier, IsSnow)];
                }


                // The first SNR value creates the single-series plot and sets SNRLCnt to 1, so the
                // ten-sample buffer starts filling at slot 1.
                if (SNRFirstValue)
                {
                    SNRSeries[0] = SrValue;
                    PlotSNRL.CreatePlot((SNRSeries, App_LocalizationProvider.GetLocalizedString("t_snr_series_title")));
                    PlotSNRL.AddYAxis("\nSNR [dB]", "", 1, 1, 0, 0);
                    PlotSNRL.InitPlot(SrValue, "", false, "");
                    SNRLCnt++;
                    SNRFirstValue = false;
                }
                else
                {
                    // Filter 1 Hz console interface data
                    if (this.Frequency == 1 || Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                    {
                        // At 1 Hz or on RS485 Modbus, every value goes straight to index 0.
                        PlotSNRL.SetPlotValue(SrValue, SNRLValues, GotSNRLValues, 0, false);
                    }
                    else
                    {
                        // Handle possibly multiple call backs at the same time
                        int Mod = SNRLCnt % 10;
                        // At 10 Hz on the console, each value goes to slot SNRLCnt % 10, and a
                        // plot value is produced only when that slot is 0. After the first value,
                        // counts 1 to 9 fill slots 1 to 9 and count 10 fills slot 0, and then all
                        // ten are averaged. The result is one point per ten samples.
                        SNRSeries10[Mod] = SRDoubleValue;
                        if (Mod == 0)
                        {
                            SrValue = App_DataPage.GetAverage(SNRSeries10);
                            PlotSNRL.SetPlotValue(SrValue, SNRLValues, GotSNRLValues, 0, false);
                        }
                        SNRLCnt++;
                    }

                    // Plots
                    if ((GotSNRLValues[0] == true))
                    {
                        // PlotValues runs only after the flag at index 0 is set. The same flags
                        // array is given to both SetPlotValue and PlotValues.
                        PlotSNRL.PlotValues(SNRLValues, GotSNRLValues);
                    }
                }
            }

            // Level and distance values													
            else if (identifier.Contains("_distance") ||
                     (identifier.Contains("_level") && !identifier.Contains("_water_level")))
            {
                // This branch is reached for identifiers containing _distance, or containing
                // _level but not _water_level. The water-level statistics therefore fall through
                // to their own branch further down.
                double ValueDouble;
                // Units come from the "# unit_type" property unless the main window holds a unit
                // slot for the selected device. That slot wins even while it still holds its empty
                // default, which keeps the level plot from being created.
                string PlotUnits = App_DataPage.GetUnits("# unit_type", this.Properties);
                if (mw.SelectedDeviceIndex != -1)
                    if (mw.LXunits.Count > mw.SelectedDeviceIndex)
                        PlotUnits = mw.LXunits[mw.SelectedDeviceIndex];

                App_RegexFloatMatch.IsFloat(value, out ValueDouble);
                // On the console connection the value is formatted, and the merge counter of an
                // average identifier is set back to 2, so console values count as complete without
                // any part merging.
                if (Connection == App_SerialInterface.ConnectionType.ConsoleConnection)
                {
                    CurrentValueString = mw.formatLevelStringForDataAndSettings(ValueDouble);
                    page.textblock_dataValue.Text = CurrentValueString;

                    if (identifier.Contains("# average_level"))
                    {
                        LevelMergeCnt = 2;
                    }
                    else if (identifier.Contains("# average_distance"))
                    {
                        DistanceMergeCnt = 2;
                    }
                }
                // Unsplit values are formatted the same way. Split values are merged with the
                // icon's current text by MergeIntAndDecPart, which also receives the name and the
                // units.
                if (identifier.Contains("_part") == false)
                {
                    CurrentValueString = value;

                    App_RegexFloatMatch.IsFloat(CurrentValueString, out ValueDouble);
                    CurrentValueString = mw.formatLevelStringForDataAndSettings(ValueDouble);
                    page.textblock_dataValue.Text = CurrentValueString;

                    if (identifier.Contains("# average_level"))
                    {
                        LevelMergeCnt = 2;
                    }
                    else if (identifier.Contains("# average_distance"))
                    {
                        DistanceMergeCnt = 2;
                    }
                }
                else// Property is divided between two parts (int and dec)
                {
                    CurrentValueString = App_DataPage.MergeIntAndDecPart(name, value, page.textblock_dataValue.Text, PlotUnits);
                    page.textblock_dataValue.Text = CurrentValueString;

                    // The average-level counter advances only after its plot exists, while the
                    // distance counter always advances. Both step through 0, 1 and 2, and a part
                    // arriving at 2 sets the counter to 0.
                    if (identifier.Contains("# average_level") && AverageLevelFirstValue == false)
                    {
                        if (LevelMergeCnt < 2)
                        {
                            LevelMergeCnt++;
                        }
                        else
                        {
                            LevelMergeCnt = 0;
                        }
                    }
                    if (identifier.Contains("# average_distance"))
                    {
                        if (DistanceMergeCnt < 2)
                        {
                            DistanceMergeCnt++;
                        }
                        else
                        {
                            DistanceMergeCnt = 0;
                        }
                    }
                }
                // The unit text is set only when the selected device index points into LXunits;
                // otherwise the icon keeps its previous unit.
                if (mw.SelectedDeviceIndex != -1)
                    if (mw.LXunits.Count > mw.SelectedDeviceIndex)
                        page.textblock_dataUnit.Text = App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex]);

                // 1 Hz - recording done here (outsite the merging loop)
                if (identifier.Contains("# average_level") && LevelMergeCnt == 2)
                {
                    // The shown text is copied for CSV recording only when the counter reads 2,
                    // which is when an unsplit or merged value is complete.
                    ReportedLevel = page.textblock_dataValue.Text;
                }
                else if (identifier.Contains("# average_distance") && DistanceMergeCnt == 2)
                {
                    ReportedDistance = page.textblock_dataValue.Text;
                }

                // The plot value is parsed from CurrentValueString, so it carries the formatting
                // or merge result rather than a single raw part.
                ValueDouble = 0.0;
                App_RegexFloatMatch.IsFloat(CurrentValueString, out ValueDouble);
                double dValue = ValueDouble;

                // Not used in RS485 mode
                if (identifier.Contains("# current_level") && Connection == App_SerialInterface.ConnectionType.ConsoleConnection)
                {
                    // Graph section
                    if (CurrentLevelFirstValue)// Avg and Cur level graphs are being merged into one
                    {
                        // Nothing is plotted until a unit is known. CurrentLevelFirstValue stays
                        // true, and the next current-level value tries again.
                        if (PlotUnits != "")
                        {
                            CurrentLevelSeries[0] = dValue;
                            PlotLevel.CreatePlot((CurrentLevelSeries, App_LocalizationProvider.GetLocalizedString("t_current_level_series_title")),
                                                 (AverageLevelSeries, App_LocalizationProvider.GetLocalizedString("t_average_level_series_title")));

                            PlotLevel.AddYAxis("", "", 1, 2, 0, 0);

                            if (this.IsSnow)
                                PlotLevel.InitPlot(dValue, PlotUnits, true, App_LocalizationProvider.GetLocalizedString("t_snow_level_graph_title"), 1, 0);
                            else
                                PlotLevel.InitPlot(dValue, PlotUnits, true, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"), 1, 0);


                            // CurrLevelCnt starts at 1, so ten-sample averaging begins filling at
                            // slot 1.
                            CurrLevelCnt++;
                            CurrentLevelFirstValue = false;
                        }


                    }
                    else
                    {
                        // This branch is reached only on the console connection, so the frequency
                        // decides here whether values go straight to index 1 or pass through the
                        // ten-sample average.
                        if (this.Frequency == 1 || Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)  // Filter out 1 Hz console interface data when graph is being merged -> outside merging loop
                        {
                            PlotLevel.SetPlotValue(dValue, LevelValues, GotLevelValues, 1, true);
                        }
                        else
                        {
                            // Get average for all values (need 10 values -> average)
                            int Mod = CurrLevelCnt % 10;
                            // Same ring-buffer averaging as for SNR: a point reaches index 1 only
                            // when CurrLevelCnt % 10 is 0.
                            CurrentLevelSeries10[Mod] = ValueDouble;
                            if (Mod == 0)
                            {
                                dValue = App_DataPage.GetAverage(CurrentLevelSeries10);
                                PlotLevel.SetPlotValue(dValue, LevelValues, GotLevelValues, 1, true);
                            }
                            CurrLevelCnt++;

                        }
                    }

                    // Plots
                    if ((GotLevelValues[0] == true) && (GotLevelValues[1] == true)) // Average value for RS485 is being sent before the current level value
                    {
                        // The level plot is drawn only when both the average flag at index 0 and
                        // the current flag at index 1 are set.
                        PlotLevel.PlotValues(LevelValues, GotLevelValues);
                    }
                }
                else if (identifier.Contains("# average_level"))
                {
                    // Graph section
                    if ((AverageLevelFirstValue == true && LevelMergeCnt == 2))// Avg and Cur level graphs are being merged into one
                    {
                        // The first average-level value is plotted only when it is complete
                        // (counter at 2) and a unit is known. Console devices get both the average
                        // and current series; Modbus devices get only the average series.
                        if (PlotUnits != "")
                        {
                            if (Connection == App_SerialInterface.ConnectionType.ConsoleConnection)
                            {
                                AverageLevelSeries[0] = dValue;
                                PlotLevel.CreatePlot((AverageLevelSeries, App_LocalizationProvider.GetLocalizedString("t_average_level_series_title")),
                                                     (CurrentLevelSeries, App_LocalizationProvider.GetLocalizedString("t_current_level_series_title")));
                                PlotLevel.AddYAxis("", "", 1, 2, 0, 0);
                            }
                            else
                            {
                                AverageLevelSeries[0] = dValue;
                                PlotLevel.CreatePlot((AverageLevelSeries, App_LocalizationProvider.GetLocalizedString("t_average_level_series_title")));
                                PlotLevel.AddYAxis("", "", 1, 1, 0, 0);
                            }


                            if (this.IsSnow)
                                PlotLevel.InitPlot(dValue, PlotUnits, true, App_LocalizationProvider.GetLocalizedString("t_snow_level_graph_title"));
                            else
                                PlotLevel.InitPlot(dValue, PlotUnits, true, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"));

                            // After the plot is created, the UI thread sleeps 100 ms and
                            // LevelMergeCnt is set to 0. The next split value must then arrive
                            // completely before it is stored.
                            AvgLevelCnt++;
                            AverageLevelFirstValue = false;

                            // Set thread sleep here, so that graph can be initialized
                            Thread.Sleep(100);
                            // Reset counter
                            LevelMergeCnt = 0;
                        }
                    }
                    else
                    {
                        // At 1 Hz, or at 10 Hz over Modbus, every average value widens the plot's
                        // minimum, maximum and axis at index 0 before it is stored.
                        if (this.Frequency == 1 || (this.Frequency == 10 && Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)) // Values are counted for min-max axis adjustment 
                        {
                            PlotLevel.SetMinMaxValue(0, dValue);
                            PlotLevel.SetMinMaxAxis(0, dValue, true);

                            // Filter out 1 Hz data for console interface (When not 10 Hz) and 10 Hz data for RS485 (When not 1 Hz) when graph is being merged
                            if (Connection == App_SerialInterface.ConnectionType.ConsoleConnection)
                            {
                                // On the console the value is stored at index 0, and index 1 waits
                                // for a current-level value. On Modbus a complete value replaces
                                // LevelValues with a one-element array and raises both flags,
                                // because that mode has no current-level series; the counter then
                                // returns to 0.
                                LevelValues[0] = dValue;
                                GotLevelValues[0] = true;
                            }
                            else if (LevelMergeCnt == 2)
                            {
                                LevelValues = new double[1]; // Init latest cur level value
                                LevelValues[0] = dValue;
                                GotLevelValues[0] = true;
                                GotLevelValues[1] = true;
                                LevelMergeCnt = 0;
                            }
                        }
                        else if (LevelMergeCnt == 2) // Get average for all values (need 10 values -> average)
                        {
                            // The remaining cases, such as 10 Hz on the console, accept only
                            // complete values into the ring buffer. One average of ten reaches
                            // index 0, and LevelMergeCnt returns to 0 after every stored value.
                            int Mod = AvgLevelCnt % 10;
                            AverageLevelSeries10[Mod] = ValueDouble;
                            if (Mod == 0)
                            {
                                dValue = App_DataPage.GetAverage(AverageLevelSeries10);

                                if (Connection == App_SerialInterface.ConnectionType.ConsoleConnection)
                                {
                                    LevelValues[0] = dValue;
                                    GotLevelValues[0] = true;
                                } // Init latest current level value
                                else
                                {
                                    LevelValues = new double[1]; // Init latest cur level value
                                    LevelValues[0] = dValue;
                                    GotLevelValues[0] = true;
                                    GotLevelValues[1] = true;
                                }
                            }
                            AvgLevelCnt++;
                            LevelMergeCnt = 0;
                        }

                        // Plots
                        if ((GotLevelValues[0] == true) && (GotLevelValues[1] == true))
                        {
                            PlotLevel.PlotValues(LevelValues, GotLevelValues);
                        }
                    }
                }
            }
            else // Rest of the properties
                if (identifier.Contains("tilt_angle"))
                {
                    // Tilt is shown as received, with a degree sign, in the combined
                    // value-and-unit text block, and it is not plotted.
                    page.textblock_dataValueAndUnit.Text = value + "°";
                }
                else if (identifier == "# device_temp")
                {
                    // The temperature text is shown as received plus °C. The plot uses the parsed
                    // number with the same first-value, 1 Hz/Modbus and ten-sample rules as SNR.
                    page.textblock_dataValueAndUnit.Text = value + "°C";

                    double DoubleValue = 0.0;
                    App_RegexFloatMatch.IsFloat(value, out DoubleValue);

                    double TempValue = DoubleValue;

                    if (TempFirstValue)
                    {
                        TempSeries[0] = TempValue;
                        PlotTemp.CreatePlot((TempSeries, App_LocalizationProvider.GetLocalizedString("t_device_temp_series_title")));
                        PlotTemp.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_device_temp_series_title") + " [°C]", "", 1, 1, 0,
                                          0);
                        PlotTemp.InitPlot(TempValue, "", false, "");
                        TempCnt++;
                        TempFirstValue = false;
                    }
                    else
                    {
                        // Filter out 1 Hz data for console interface (When not 10 Hz) and 10 Hz data for RS485 (When not 10 Hz)
                        if (this.Frequency == 1 || Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                        {
                            PlotTemp.SetPlotValue(TempValue, TempValues, GotTempValues, 0, false);
                        }
                        else
                        {
                            // Get average for all values (need 10 values -> average)
                            int Mod = TempCnt % 10;
                            TempSeries10[Mod] = DoubleValue;
                            if (Mod == 0)
                            {
                                TempValue = App_DataPage.GetAverage(TempSeries10);
                                PlotTemp.SetPlotValue(TempValue, TempValues, GotTempValues, 0, false);
                            }
                            TempCnt++;
                        }
                        // Plots
                        if ((GotTempValues[0] == true))
                        {
                            PlotTemp.PlotValues(TempValues, GotTempValues);
                        }
                    }
                }
                else if (identifier == "# std_dev")
                {
                    // Allow only maximum value of two decimals
                    string[] splitArray;
                    // The value is split on "." if it contains one, otherwise on ",". When the
                    // integer part has three or more characters only that part is shown, so
                    // "123.45" becomes "123" while "12.345" stays unchanged. No unit is shown.
                    if (value.Contains("."))
                    {
                        splitArray = value.Split(new string[] { "." }, StringSplitOptions.None);
                    }
                    else
                    {
                        splitArray = value.Split(new string[] { "," }, StringSplitOptions.None);
                    }
                    if (splitArray != null)
                    {
                        if (splitArray[0].Length >= 3)
                        {
                            value = splitArray[0];
                        }
                    }
                    page.textblock_dataValue.Text = value;
                    page.textblock_dataUnit.Text = ""; // Not defined in PDD

                }
                else if (identifier.Contains("# significant_wave_height"))
                {
                    // Three identifiers share one plot. Once a unit is known, each series' first
                    // value builds the three-series plot, and later values go to indices 0, 1 and
                    // 2. Only the plain "# significant_wave_height" identifier writes to the icon.
                    string PlotUnits = App_DataPage.GetUnits("# unit_type", this.Properties);
                    if (mw.SelectedDeviceIndex != -1)
                        if (mw.LXunits.Count > mw.SelectedDeviceIndex)
                            PlotUnits = mw.LXunits[mw.SelectedDeviceIndex];

                    double ValueDouble = 0.0;
                    App_RegexFloatMatch.IsFloat(value, out ValueDouble);
                    double dValue = ValueDouble;

                    if (identifier == "# significant_wave_height")
                    {
                        page.textblock_dataValue.Text = value;

                        if (mw.SelectedDeviceIndex != -1)
                            if (mw.LXunits.Count > mw.SelectedDeviceIndex)
                                page.textblock_dataUnit.Text = App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex]);

                        if (WaveHeightStdDevFirstValue == true)
                        {
                            if (PlotUnits != "")
                            {
                                WaveHeightStdDevSeries[0] = dValue;
                                PlotWaveHeight.CreatePlot((WaveHeightStdDevSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_std_dev_series_title")),
                                                          (WaveHeightAvgSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_avg_series_title")),
                                                          (WaveHeightSpecSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_spectral_series_title")));
                                PlotWaveHeight.AddYAxis("", "", 1, 3, 0, 0);
                                PlotWaveHeight.InitPlot(dValue, PlotUnits, true, App_LocalizationProvider.GetLocalizedString("t_significant_wave_height_graph_title"), 0, 0);
                                WaveHeightStdDevFirstValue = false;
                            }
                        }
                        else
                        {
                            PlotWaveHeight.SetPlotValue(dValue, WaveHeightValues, GotWaveHeightValues, 0, true);
                        }

                    }
                    else if (identifier == "# significant_wave_height_avg")
                    {
                        if (WaveHeightAvgFirstValue == true)
                        {
                            if (PlotUnits != "")
                            {
                                WaveHeightAvgSeries[0] = dValue;
                                PlotWaveHeight.CreatePlot((WaveHeightStdDevSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_std_dev_series_title")),
                                                          (WaveHeightAvgSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_avg_series_title")),
                                                          (WaveHeightSpecSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_spectral_series_title")));
                                PlotWaveHeight.AddYAxis("", "", 1, 3, 0, 0);
                                PlotWaveHeight.InitPlot(dValue, PlotUnits, true, App_LocalizationProvider.GetLocalizedString("t_significant_wave_height_graph_title"), 1, 0);
                                WaveHeightAvgFirstValue = false;
                            }
                        }
                        else
                        {
                            PlotWaveHeight.SetPlotValue(dValue, WaveHeightValues, GotWaveHeightValues, 1, true);
                        }

                    }
                    else if (identifier == "# significant_wave_height_spectral_moment")
                    {
                        if (WaveHeightSpecFirstValue == true)
                        {
                            if (PlotUnits != "")
                            {
                                WaveHeightSpecSeries[0] = dValue;
                                PlotWaveHeight.CreatePlot((WaveHeightStdDevSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_std_dev_series_title")),
                                                          (WaveHeightAvgSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_avg_series_title")),
                                                          (WaveHeightSpecSeries, App_LocalizationProvider.GetLocalizedString("t_wave_height_spectral_series_title")));
                                PlotWaveHeight.AddYAxis("", "", 1, 3, 0, 0);
                                PlotWaveHeight.InitPlot(dValue, PlotUnits, true, App_LocalizationProvider.GetLocalizedString("t_significant_wave_height_graph_title"), 2, 0);
                                WaveHeightSpecFirstValue = false;
                            }
                        }
                        else
                        {
                            PlotWaveHeight.SetPlotValue(dValue, WaveHeightValues, GotWaveHeightValues, 2, true);
                        }
                    }

                    // Plots
                    if ((GotWaveHeightValues[0] == true) && (GotWaveHeightValues[1] == true) && (GotWaveHeightValues[2] == true))
                    {
                        // Drawn only after all three wave-height series have a flagged value.
                        PlotWaveHeight.PlotValues(WaveHeightValues, GotWaveHeightValues);
                    }
                }
                else if (identifier.Contains("_period"))
                {
                    double ValueDouble = 0.0;
                    App_RegexFloatMatch.IsFloat(value, out ValueDouble);
                    // On RS485 Modbus the parsed period is multiplied by 10 before it is displayed
                    // and plotted, so 1.5 becomes 15.
                    if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                    {
                        ValueDouble = ValueDouble * 10.0;
                    }
                    double dValue = ValueDouble;

                    // Only the zero-up-crossing period writes to the icon, showing the possibly
                    // scaled number with the unit s. Unlike the wave height and water-level plots,
                    // the periods plot does not wait for a unit.
                    if (identifier == "# zero_up_crossing_period")
                    {
                        page.textblock_dataValue.Text = ValueDouble.ToString();
                        page.textblock_dataUnit.Text = "s";

                        if (CrossingPeriodTimeFirstValue == true)
                        {
                            CrossingPeriodTimeSeries[0] = dValue;
                            PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_time_series_title")),
                                                   (CrossingPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_spectrum_series_title")),
                                                   (CrestPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_time_series_title")),
                                                   (CrestPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_spectrum_series_title")),
                                                   (PeakPeriodSeries, App_LocalizationProvider.GetLocalizedString("t_peak_wave_period_series_title")));
                            PlotPeriods.AddYAxis(App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title") + " [s]", "", 1, 5, 0, 0);
                            PlotPeriods.InitPlot(dValue, "", false, "");
                            CrossingPeriodTimeFirstValue = false;
                        }
                        else
                        {
                            PlotPeriods.SetPlotValue(dValue, PeriodsValues, GotPeriodsValues, 0, true);
                        }

                    }
                    else if (identifier == "# zero_up_crossing_period_spectrum")
                    {
                        if (CrossingPeriodSpecFirstValue == true)
                        {
                            CrossingPeriodSpecSeries[0] = dValue;
                            PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_time_series_title")),
                                                   (CrossingPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_spectrum_series_title")),
                                                   (CrestPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_time_series_title")),
                                                   (CrestPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_spectrum_series_title")),
                                                   (PeakPeriodSeries, App_LocalizationProvider.GetLocalizedString("t_peak_wave_period_series_title")));
                            PlotPeriods.AddYAxis(App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title") + " [s]", "", 1, 5, 0, 0);
                            PlotPeriods.InitPlot(dValue, "", false, "", 1, 0);
                            CrossingPeriodSpecFirstValue = false;
                        }
                        else
                        {
                            PlotPeriods.SetPlotValue(dValue, PeriodsValues, GotPeriodsValues, 1, true);
                        }
                    }
                    else if (identifier == "# crest_period_time")
                    {
                        if (CrestPeriodTimeFirstValue == true)
                        {
                            CrestPeriodTimeSeries[0] = dValue;
                            PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_time_series_title")),
                                                   (CrossingPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_spectrum_series_title")),
                                                   (CrestPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_time_series_title")),
                                                   (CrestPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_spectrum_series_title")),
                                                   (PeakPeriodSeries, App_LocalizationProvider.GetLocalizedString("t_peak_wave_period_series_title")));
                            PlotPeriods.AddYAxis(App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title") + " [s]", "", 1, 5, 0, 0);
                            PlotPeriods.InitPlot(dValue, "", false, "", 2, 0);
                            CrestPeriodTimeFirstValue = false;
                        }
                        else
                        {
                            PlotPeriods.SetPlotValue(dValue, PeriodsValues, GotPeriodsValues, 2, true);
                        }
                    }
                    else if (identifier == "# crest_period_power_spectrum")
                    {
                        if (CrestPeriodSpecFirstValue == true)
                        {
                            CrestPeriodSpecSeries[0] = dValue;
                            PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_time_series_title")),
                                                   (CrossingPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_spectrum_series_title")),
                                                   (CrestPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_time_series_title")),
                                                   (CrestPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_spectrum_series_title")),
                                                   (PeakPeriodSeries, App_LocalizationProvider.GetLocalizedString("t_peak_wave_period_series_title")));
                            PlotPeriods.AddYAxis(App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title") + " [s]", "", 1, 5, 0, 0);
                            PlotPeriods.InitPlot(dValue, "", false, "", 3, 0);
                            CrestPeriodSpecFirstValue = false;
                        }
                        else
                        {
                            PlotPeriods.SetPlotValue(dValue, PeriodsValues, GotPeriodsValues, 3, true);
                        }
                    }
                    else if (identifier == "# peak_wave_period")
                    {
                        if (PeakPeriodFirstValue == true)
                        {
                            PeakPeriodSeries[0] = dValue;
                            PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_time_series_title")),
                                                   (CrossingPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_wave_period_spectrum_series_title")),
                                                   (CrestPeriodTimeSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_time_series_title")),
                                                   (CrestPeriodSpecSeries, App_LocalizationProvider.GetLocalizedString("t_crest_period_spectrum_series_title")),
                                                   (PeakPeriodSeries, App_LocalizationProvider.GetLocalizedString("t_peak_wave_period_series_title")));
                            PlotPeriods.AddYAxis(App_LocalizationProvider.GetLocalizedString("t_wave_periods_graph_title") + " [s]", "", 1, 5, 0, 0);
                            PlotPeriods.InitPlot(dValue, "", false, "", 4, 0);
                            PeakPeriodFirstValue = false;
                        }
                        else
                        {
                            PlotPeriods.SetPlotValue(dValue, PeriodsValues, GotPeriodsValues, 4, true);
                        }
                    }

                    // Plots
                    if ((GotPeriodsValues[0] == true) && (GotPeriodsValues[1] == true) && (GotPeriodsValues[2] == true) &&
                        (GotPeriodsValues[3] == true) && (GotPeriodsValues[4] == true))
                    {
                        // Drawn only once all five period series are flagged.
                        PlotPeriods.PlotValues(PeriodsValues, GotPeriodsValues);
                    }
                }
                else if (identifier.Contains("_water_level"))
                {
                    // The statistics are told apart by the "# min", "# max", "# mean" and "#
                    // median" prefixes inside the identifier. "# median" does not contain "#
                    // mean", so the checks do not overlap. This branch feeds only the four-series
                    // plot and never writes to the icon.
                    double ValueDouble = 0.0;
                    App_RegexFloatMatch.IsFloat(value, out ValueDouble);
                    double dValue = ValueDouble;

                    string PlotUnits = App_DataPage.GetUnits("# unit_type", this.Properties);
                    if (mw.SelectedDeviceIndex != -1)
                        if (mw.LXunits.Count > mw.SelectedDeviceIndex)
                            PlotUnits = mw.LXunits[mw.SelectedDeviceIndex];

                    if (identifier.Contains("# min"))
                    {
                        if (MinWaterLevelFirstValue == true)
                        {
                            if (PlotUnits != "")
                            {
                                MinWaterLevelSeries[0] = dValue;
                                PlotWaterLevel.CreatePlot((MinWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_min_water_level_series_title")),
                                                          (MaxWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_max_water_level_series_title")),
                                                          (MeanWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_mean_water_level_series_title")),
                                                          (MedianWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_median_water_level_series_title")));
                                PlotWaterLevel.AddYAxis("", "", 1, 4, 0, 0);
                                // InitPlot gets false as its third argument here, whereas the
                                // level and wave height plots pass true.
                                PlotWaterLevel.InitPlot(dValue, PlotUnits, false, App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"), 0, 0);
                                MinWaterLevelFirstValue = false;
                            }
                        }
                        else
                        {
                            PlotWaterLevel.SetPlotValue(dValue, WaterLevelValues, GotWaterLevelValues, 0, true);
                        }
                    }
                    else if (identifier.Contains("# max"))
                    {
                        if (MaxWaterLevelFirstValue == true)
                        {
                            if (PlotUnits != "")
                            {
                                MaxWaterLevelSeries[0] = dValue;
                                PlotWaterLevel.CreatePlot((MinWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_min_water_level_series_title")),
                                                          (MaxWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_max_water_level_series_title")),
                                                          (MeanWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_mean_water_level_series_title")),
                                                          (MedianWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_median_water_level_series_title")));
                                PlotWaterLevel.AddYAxis("", "", 1, 4, 0, 0);
                                PlotWaterLevel.InitPlot(dValue, PlotUnits, false, App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"), 1, 0);
                                MaxWaterLevelFirstValue = false;
                            }
                        }
                        else
                        {
                            PlotWaterLevel.SetPlotValue(dValue, WaterLevelValues, GotWaterLevelValues, 1, true);
                        }
                    }
                    else if (identifier.Contains("# mean"))
                    {
                        if (MeanWaterLevelFirstValue == true)
                        {
                            if (PlotUnits != "")
                            {
                                MeanWaterLevelSeries[0] = dValue;
                                PlotWaterLevel.CreatePlot((MinWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_min_water_level_series_title")),
                                                          (MaxWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_max_water_level_series_title")),
                                                          (MeanWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_mean_water_level_series_title")),
                                                          (MedianWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_median_water_level_series_title")));
                                PlotWaterLevel.AddYAxis("", "", 1, 4, 0, 0);
                                PlotWaterLevel.InitPlot(dValue, PlotUnits, false, App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"), 2, 0);
                                MeanWaterLevelFirstValue = false;
                            }
                        }
                        else
                        {
                            PlotWaterLevel.SetPlotValue(dValue, WaterLevelValues, GotWaterLevelValues, 2, true);
                        }
                    }
                    else if (identifier.Contains("# median"))
                    {
                        if (MedianWaterLevelFirstValue == true)
                        {
                            if (PlotUnits != "")
                            {
                                MedianWaterLevelSeries[0] = dValue;
                                PlotWaterLevel.CreatePlot((MinWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_min_water_level_series_title")),
                                                          (MaxWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_max_water_level_series_title")),
                                                          (MeanWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_mean_water_level_series_title")),
                                                          (MedianWaterLevelSeries, App_LocalizationProvider.GetLocalizedString("t_median_water_level_series_title")));
                                PlotWaterLevel.AddYAxis("", "", 1, 4, 0, 0);
                                PlotWaterLevel.InitPlot(dValue, PlotUnits, false, App_LocalizationProvider.GetLocalizedString("t_wave_params_graph_title"), 3, 0);
                                MedianWaterLevelFirstValue = false;
                            }
                        }
                        else
                        {
                            PlotWaterLevel.SetPlotValue(dValue, WaterLevelValues, GotWaterLevelValues, 3, true);
                        }
                    }

                    // Plots
                    if ((GotWaterLevelValues[0] == true) && (GotWaterLevelValues[1] == true) && (GotWaterLevelValues[2] == true) && (GotWaterLevelValues[3] == true))
                    {
                        // Drawn only once min, max, mean and median are all flagged.
                        PlotWaterLevel.PlotValues(WaterLevelValues, GotWaterLevelValues);
                    }
                }
        }

        /// <summary>
        /// Expand receives the current collapsed state, and its return value becomes the new state.
        /// InitFunc raises this click once at startup with DataCollapsed set to true.
        /// </summary>
        private void button_expand_Clicked(object sender, RoutedEventArgs e)
        {
            DataCollapsed = App_DataPage.Expand(this.Properties, button_expand, this.wrappanel_icon, DataCollapsed);
        }

        /// <summary>
        /// The first key of the returned dictionary becomes the file path and the first value
        /// becomes the recording status. A Dictionary lists its keys and values in matching order,
        /// and an empty one makes the [0] access throw.
        /// </summary>
        private void button_startStopRecording_Clicked(object sender, RoutedEventArgs e)
        {
            var ButtonDictionary = App_DataPage.StartStopRecording(ButtonRecord, this.button_startStopRecording, this.Properties, this.wrappanel_icon, RecordDataFilePath);
            List<string> StringList = ButtonDictionary.Keys.ToList();
            List<App_DataPage.ButtonRecordStatus> ButtonList = ButtonDictionary.Values.ToList();

            this.RecordDataFilePath = StringList[0];
            this.ButtonRecord = ButtonList[0];

        }
    }
}
