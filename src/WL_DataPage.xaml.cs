/*
 * Shows live readings from one connected device as a row of icon tiles plus a stack of charts, and
 * can record them to CSV. The constructor runs InitFunc, which adds one slot for this device to
 * each per-device list on the main window, builds the charts, makes one tile per quantity and
 * subscribes to each property's new-data event. Each event is moved onto the UI thread and passed
 * through UpdateProperties to SetValueAndUnit. SetValueAndUnit picks a branch from the identifier
 * text, formats the value, and feeds the matching chart. Per-quantity first-value flags, merge
 * counters and Values/Got arrays persist between calls, and that state decides when a chart is
 * created, when a value counts as complete, and when it is drawn.
 */
using LiveCharts;
using LiveCharts.Wpf;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_DataPage.xaml
    /// </summary>
    public partial class WL_DataPage : Page
    {
        /// <summary>
        /// Serial link for this device. Connection is copied from it once in the constructor, and
        /// that copy picks between the USB branches and the RS485 Modbus branches in
        /// SetValueAndUnit.
        /// </summary>
        App_SerialInterface SerialInterface;
        App_SerialInterface.ConnectionType Connection;

        /// <summary>
        /// The device's property list. InitFunc subscribes to it and builds tiles from it,
        /// InitTotalVolume searches it, and the recording helpers receive it to write CSV rows.
        /// </summary>
        private List<DeviceProperty> Properties;

        private string FWVersion;
        private string SpecialType;
        /// <summary>
        /// These flags allow at most one tile per quantity, because several properties can share an
        /// identifier prefix, for example the separate "_part" pieces of one value or several "#
        /// total" properties.
        /// </summary>
        private bool AvgVelPageAdded = false;
        private bool CurrVelPageAdded = false;
        private bool AverageLevelPageAdded = false;
        private bool AverageDistancePageAdded = false;
        private bool CurrentLevelPageAdded = false;
        private bool CurrentDistancePageAdded = false;
        private bool DischargePageAdded = false;
        private bool TotalizerPageAdded = false;
        private bool AreaPageAdded = false;
        /// <summary>
        /// Recording state, replaced by each StartStopRecording call. UpdateProperties appends a
        /// CSV row only while this is Recording and RecordDataFilePath is not empty.
        /// </summary>
        private App_DataPage.ButtonRecordStatus ButtonRecord = App_DataPage.ButtonRecordStatus.NotRecording;

        /// <summary>
        /// Chart pages built in PlotsRSSWL. None of them gets series until the first value of its
        /// quantity arrives and CreatePlot is called in SetValueAndUnit.
        /// </summary>
        private Radar_PlotPage PlotDischarge;
        private Radar_PlotPage PlotVelocity;
        private Radar_PlotPage PlotLevel;
        private Radar_PlotPage PlotAngle;
        private Radar_PlotPage PlotRadarSignals;
        private Radar_PlotPage PlotSNRL;
        private Radar_PlotPage PlotTemp;
        /// <summary>
        /// Stays false until App_DataPage.SetPlotAxes reports success. SetValueAndUnit retries the
        /// call on every value once the main window lists at least one connected device.
        /// </summary>
        private bool AllPlotsSet = false;
        public bool recalculateVelocityGraphValues = false;
        public bool recalculateLevelGraphValues = false;
        public bool recalculateDischargeGraphValues = false;
        public bool VelocityUnitsSet = false;

        private WL_ChannelProfilePage ChannelProfilePage;

        /// <summary>
        /// Replaced in the constructor by the dictionary shared through
        /// App_MainWindow.MaxVelocityDictionary, so the initial empty instance is discarded.
        /// </summary>
        private Dictionary<int, double> MaxVelocity = new Dictionary<int, double>();

        /// <summary>
        /// Appended after all tiles in InitFunc. DataCollapsed holds the current state, which is
        /// passed into App_DataPage.Expand and replaced by its return value on each click.
        /// </summary>
        private Button button_expand = new Button();
        private bool DataCollapsed = true;

        /// <summary>
        /// Positions of tiles, counted by InitFunc's running index, whose property was marked
        /// DataCollapsed when the tile was built.
        /// </summary>
        public List<int> CollapsedIconIndex = new List<int>();

        /// <summary>
        /// Empty until StartStopRecording supplies a file path. UpdateProperties writes no CSV rows
        /// while it is empty.
        /// </summary>
        private string RecordDataFilePath = "";

        /// <summary>
        /// Shared scratch text for the value being formatted. Every SetValueAndUnit call sets it
        /// first, and the velocity branch passes it to TransformNeedle after possibly rewriting it.
        /// </summary>
        private string CurrentValueString = "";

        private List<Radar_PlotPage> Plots = new List<Radar_PlotPage>();

        public string ReportedDistance = "";
        public string ReportedLevel = "";
        public string ReportedVelocity = "";

        /// <summary>
        /// Counters for values that arrive split into parts. A value is reported or plotted when
        /// its counter equals 2. Velocity starts at 0, so two parts are needed. Level, discharge
        /// and distance start at 2, so their first value can be used without waiting for a second
        /// part.
        /// </summary>
        private Int32 VelocityMergeCnt = 0;
        private Int32 LevelMergeCnt = 2;
        private Int32 DischargeMergeCnt = 2;
        private Int32 DistanceMergeCnt = 2;

        /// <summary>
        /// Fixed limits passed to App_DataPage.TransformNeedle for every velocity update. They are
        /// not changed in this class.
        /// </summary>
        private double velocityMin = 0;
        private double velocityMax = 1;
        private double angleMax = 55;
        private double angleMin = -40;

        /// <summary>
        /// Each chart has a Values array with matching Got flags. SetPlotValue fills one slot, and
        /// PlotValues runs only once every slot the chart needs is flagged. The velocity, level and
        /// radar-signal charts have two slots (index 0 and index 1), so both readings must arrive
        /// before the first draw.
        /// </summary>
        private double[] VelocityValues = new double[2];
        private bool[] GotVelocityValues = new bool[2];
        private double[] AngleValues = new double[1];
        private bool[] GotAngleValues = new bool[1];
        private double[] RadarSignalValues = new double[2];
        private bool[] GotRadarSignalValues = new bool[2];
        private double[] LevelValues = new double[2];
        private bool[] GotLevelValues = new bool[2];
        private double[] SNRLValues = new double[1];
        private bool[] GotSNRLValues = new bool[1];
        private double[] TempValues = new double[1];
        private bool[] GotTempValues = new bool[1];
        private double[] DischargeValues = new double[1];
        private bool[] GotDischargeValues = new bool[1];

        /// <summary>
        /// One-element seed arrays handed to CreatePlot together with the first reading. The same
        /// pair is passed by both velocity first-value branches, so whichever velocity arrives
        /// first creates the chart with both series in it.
        /// </summary>
        private double[] CurrentVelocitySeries = new double[1];
        private double[] AverageVelocitySeries = new double[1];
        private double[] AngleSeries = new double[1];
        private double[] AverageSNRSeries = new double[1];
        private double[] SignalLevelSeries = new double[1];
        private double[] CurrentLevelSeries = new double[1];
        private double[] AverageLevelSeries = new double[1];
        public double[] CurrentLevelSeries10 = new double[10];
        public double[] AverageLevelSeries10 = new double[10];
        private double[] SNRSeries = new double[1];
        private double[] TempSeries = new double[1];
        private double[] DischargeSeries = new double[1];

        /// <summary>
        /// True until the chart for that quantity has been created. ResetFirstVals sets all of them
        /// back to true, so the next reading of each quantity rebuilds its chart.
        /// </summary>
        private bool CurrentVelocityFirstValue = true;
        private bool AverageVelocityFirstValue = true;
        private bool AngleFirstValue = true;
        private bool AverageSNRFirstValue = true;
        private bool AverageSignalLevelFirstValue = true;
        private bool AverageLevelFirstValue = true;
        private bool CurrentLevelFirstValue = true;
        private bool SNRFirstValue = true;
        private bool TempFirstValue = true;
        private bool DischargeFirstValue = true;

        /// <summary>
        /// Buffers of binary-digit characters for counters read over Modbus in 16-bit words: four
        /// words make the 64-character totalizer string and two words make the 32-character
        /// active-time string. The Cnt fields count the words received since the last assembly.
        /// </summary>
        private char[] TotalizerChar = new char[64];
        private string TotalizerModbusValue = "";
        private int TotalizerModbusCnt = 0;
        private char[] ActiveTimeChar = new char[32];
        private string ActiveTimeValue = "";
        private int ActiveTimeCnt = 0;

        /// <summary>
        /// Main window, captured when the page is created. Its per-device lists (units, tilt
        /// angles, flow direction and others) are read and written at mw.SelectedDeviceIndex.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// Stays false until InitTotalVolume reads a "# totalizer_calc" value of "1" or "0". Until
        /// then, every SetValueAndUnit call runs InitTotalVolume again.
        /// </summary>
        private bool TotalizerIconSet = false;

        /// <summary>
        /// Loads only the XAML. With no serial interface or property list, InitFunc is not run, no
        /// handlers are attached and no tiles are built.
        /// </summary>
        public WL_DataPage()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Stores the device context and then runs InitFunc on the page's dispatcher thread.
        /// MaxVelocity is replaced by the shared dictionary before any data handler can fire.
        /// </summary>
        public WL_DataPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, WL_ChannelProfilePage channelProfilePage, string fwVersion, string specialType)
        {
            this.InitializeComponent();

            this.SerialInterface = serialInterface;
            this.Connection = serialInterface.Connection;

            this.Properties = properties;
            this.ChannelProfilePage = channelProfilePage;

            this.FWVersion = fwVersion;
            this.SpecialType = specialType;
            button_startStopRecording.Content = App_LocalizationProvider.GetLocalizedString("t_start_recording_data");
            this.MaxVelocity = App_MainWindow.MaxVelocityDictionary;
            

            // InitFunc creates controls and changes the main window's lists, so it must run on the
            // dispatcher thread. When the constructor is on another thread, Invoke blocks until
            // InitFunc has finished.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    InitFunc();
                });
                return;
            }
            else
            {
                InitFunc();
            }
        }
        private void InitFunc()
        {
            // Adds one default entry per list for this device. Later lookups such as
            // mw.Wunits[mw.SelectedDeviceIndex] check Count before indexing, so these entries keep
            // those lookups in range.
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

            //added for checking if reply is timeout
            mw.Timeout.Add(false);

            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);


            // The charts are created before the loop below attaches data handlers, and
            // SetValueAndUnit expects every plot field to be non-null.
            PlotsRSSWL();

            button_expand.Height = 110;
            button_expand.Width = 30;
            button_expand.Style = this.Resources["myButton"] as Style;
            button_expand.Margin = new Thickness(0, 10, 0, 0);
            button_expand.Content = "⮞⮞";            
            button_expand.Click += button_expand_Clicked;

            // i counts the tiles actually added, so it equals each tile's position among the
            // Frames in wrappanel_icon. PutIconInStackPanel stores it in CollapsedIconIndex.
            string identifier = "";
            int i = 0;
            foreach (DeviceProperty dP in Properties)
            {
                // The handler is attached to every standard, non-wave property, including "_part"
                // pieces that get no tile of their own. Every piece therefore still reaches
                // UpdateProperties, which then finds the shared tile by its name.
                if (dP.GetType() == DevicePropertyType.Standard && dP.GetSettingOrDataType() != SettingOrDataType.AdvancedWaveParameter)
                {
                    dP.NewPropertyData += new DeviceProperty.NewDeviceDataHandler(DeviceProperty_OnNewData);
                    identifier = dP.GetIdentification();

                    // Properties that are not split get their own tile. All "# total" properties
                    // share one tile, built by the first one found and given the identifier "#
                    // total_volume", so its canvas and help are chosen for total volume whatever
                    // that property's own identifier is.
                    if (!identifier.Contains("_part"))
                    {
                        if (!identifier.Contains("# total"))
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                        }
                        else if (identifier.Contains("# total") && !TotalizerPageAdded)
                        {
                            PutIconInStackPanel("# total_volume", dP.GetName(), dP, i);
                            i++;
                            TotalizerPageAdded = true;
                        }
                    }
                    else
                    {
                        // For split values, only the first piece of each quantity creates a tile.
                        // The average level and average distance test is a separate if-chain from
                        // the rest, so one identifier can be tested against both chains.
                        if(identifier.Contains("# average_level") && !AverageLevelPageAdded)
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                            AverageLevelPageAdded = true;
                        }
                        else if (identifier.Contains("# average_distance") && !AverageDistancePageAdded)
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                            AverageDistancePageAdded = true;
                        }

                        if (identifier.Contains("# current_level") && !CurrentLevelPageAdded)
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                            CurrentLevelPageAdded = true;
                        }
                        else if (identifier.Contains("# current_distance") && !CurrentDistancePageAdded)
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                            CurrentDistancePageAdded = true;
                        }
                        else if (identifier.Contains("# discharge") && !DischargePageAdded)
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                            DischargePageAdded = true;
                        }
                        else if (identifier.Contains("# average_velocity") && !identifier.Contains("_snr") && !AvgVelPageAdded)
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                            AvgVelPageAdded = true;
                        }
                        else if (identifier.Contains("# current_velocity") && !identifier.Contains("_snr") && !CurrVelPageAdded)
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                            CurrVelPageAdded = true;
                        }
                        else if (identifier.Contains("# total") && !TotalizerPageAdded)
                        {
                            PutIconInStackPanel("# total_volume", dP.GetName(), dP, i);
                            i++;
                            TotalizerPageAdded = true;
                        }
                        else if (identifier.Contains("# cross_section_area") && !AreaPageAdded)
                        {
                            PutIconInStackPanel(identifier, dP.GetName(), dP, i);
                            i++;
                            AreaPageAdded = true;
                        }
                    }
                }
            }
            // The expand button goes last. UpdateProperties counts only Frames and then indexes
            // Children from 0, so every Frame must come before the button.
            wrappanel_icon.Children.Add(button_expand);
            // DoEvents lets pending layout and rendering run before the pause. The synthetic click
            // then runs button_expand_Clicked with DataCollapsed true, and Expand sets the
            // starting collapse state of the tiles.
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(500);
            DataCollapsed = true;
            button_expand.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Shows or hides the total-volume tile from the "# totalizer_calc" property: "1" shows it
        /// and marks the property DataVisible, "0" hides it and marks it DataNotShown. The tile is
        /// found by comparing its totalizer name text with the localized total-volume name. Any
        /// other value, such as an empty value before the device has answered, leaves
        /// TotalizerIconSet false, so SetValueAndUnit calls this again on the next reading.
        /// </summary>
        public void InitTotalVolume()
        {
            foreach (DeviceProperty dP in Properties) 
            {
                if (dP.GetIdentification().Contains("# total_volume"))
                {
                    foreach (FrameworkElement element in wrappanel_icon.Children)
                    {
                        // Only Frames hold tiles. The expand button in the same panel is skipped
                        // by this type check.
                        if (element.GetType() == typeof(Frame))
                        {
                            Frame frame = (Frame)element;
                            App_DataIconPage page = (App_DataIconPage)frame.Content;
                            if (page != null && page.textblock_totalizerName.Text == App_LocalizationProvider.GetLocalizedString("t_wl_total_volume_name"))
                            {
                                foreach (DeviceProperty dP2 in Properties)
                                {
                                    if (dP2.GetIdentification() == "# totalizer_calc")
                                    {
                                        if (dP2.GetValueString() == "1")
                                        {
                                            frame.Visibility = Visibility.Visible;
                                            dP.SetSettingOrDataType(SettingOrDataType.DataVisible);
                                            TotalizerIconSet = true;
                                        }
                                        else if (dP2.GetValueString() == "0")
                                        {
                                            frame.Visibility = Visibility.Collapsed;
                                            dP.SetSettingOrDataType(SettingOrDataType.DataNotShown);
                                            TotalizerIconSet = true;
                                        }
                                        else
                                        {
                                            TotalizerIconSet = false;
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one tile: it sets the water background, the localized name, and the icon canvas
        /// and help tooltip chosen from the identifier (with metric false). It then fills the
        /// current value through SetValueAndUnit, wraps the tile in a Frame, and hides the Frame
        /// according to the property's data type before adding it to the panel.
        /// </summary>
        private void PutIconInStackPanel(string identifier, string name, DeviceProperty dP, int i)
        {
           App_DataIconPage page = new App_DataIconPage(this.SerialInterface);
           Frame frame = new Frame();
            bool metric = false;

            page.contentControl_background.Content = page.Resources["background_water"];
            
            // The property name is English. Converting it to a localization key makes
            // textblock_name show the localized text, and UpdateProperties relies on that text
            // matching the localized property name.
            string key = App_LocalizationProvider.GetLocalizationKeyFromEnglish(name);
            App_LocalizationProvider.SetContentID(page.textblock_name, key);

            page.contentControl_icon.Content = page.Resources[page.GetCanvasName(identifier, metric)];
            page.tooltip_icon.Content = page.Resources[page.GetHelpName(identifier, metric)];

            App_DataPage.InitIcon(page, identifier);

            // This runs before the Frame is added. When the property already holds a value, this
            // first call can create that quantity's chart and clear its first-value flag during
            // setup.
            SetValueAndUnit(identifier, name, dP.GetValueString(), page);

            frame.Content = page;
            // A DataCollapsed tile is hidden and its position is recorded for the expand logic. A
            // DataNotShown tile is hidden without being recorded.
            if (dP.GetSettingOrDataType() == SettingOrDataType.DataCollapsed)
            {
                frame.Visibility = Visibility.Collapsed;
                CollapsedIconIndex.Add(i);
            }
            if (dP.GetSettingOrDataType() == SettingOrDataType.DataNotShown)
            {
                frame.Visibility = Visibility.Collapsed;
            }
            wrappanel_icon.Children.Add(frame);
        }
        /// <summary>
        /// Creates all seven chart pages. Discharge, velocity, level, angle and radar signals are
        /// always shown and listed in Plots. SNR and temperature are shown and listed only when
        /// SpecialType is not "WL_modbus_L", yet their objects still exist, so calls to them in
        /// SetValueAndUnit are made on real objects.
        /// </summary>
        private void PlotsRSSWL()
        {
            PlotDischarge = new Radar_PlotPage(this, false);
            PlotVelocity = new Radar_PlotPage(this, false);
            PlotLevel = new Radar_PlotPage(this, false);
            PlotAngle = new Radar_PlotPage(this, false);
            PlotRadarSignals = new Radar_PlotPage(this, false);
            PlotSNRL = new Radar_PlotPage(this, false);
            PlotTemp = new Radar_PlotPage(this, false);

            App_DataPage.AddPlotToStackPanel(this.PlotDischarge, App_LocalizationProvider.GetLocalizedString("t_discharge_graph_title"), this.stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(this.PlotVelocity, App_LocalizationProvider.GetLocalizedString("t_flow_velocity_graph_title"), this.stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(this.PlotLevel, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"), this.stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(this.PlotAngle, App_LocalizationProvider.GetLocalizedString("t_tilt_angle_graph_title"), this.stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(this.PlotRadarSignals, App_LocalizationProvider.GetLocalizedString("t_radar_signals_graph_title"), this.stackpanel_graphs);

            Plots.Add(this.PlotDischarge);
            Plots.Add(this.PlotVelocity);
            Plots.Add(this.PlotLevel);
            Plots.Add(this.PlotAngle);
            Plots.Add(this.PlotRadarSignals);

            if (this.SpecialType != "WL_modbus_L")
            {
               App_DataPage.AddPlotToStackPanel(this.PlotSNRL, App_LocalizationProvider.GetLocalizedString("t_level_snr_graph_title"), this.stackpanel_graphs);
               App_DataPage.AddPlotToStackPanel(this.PlotTemp, App_LocalizationProvider.GetLocalizedString("t_device_temp_graph_title"), this.stackpanel_graphs);

               Plots.Add(this.PlotSNRL);
               Plots.Add(this.PlotTemp);
            }

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// May be raised on a thread other than the UI thread. The identifier, name and value are
        /// read into strings first, and Dispatcher.Invoke then runs the update on the page's
        /// thread, blocking the caller until it returns.
        /// </summary>
        public void DeviceProperty_OnNewData(System.Object sender, DataPropertyNewDataArgs e)
        {
            DeviceProperty dP = (DeviceProperty)sender;
            System.Object data = e.Data;

            string propertyValue = "";
            string propertyName = "";
            string propertyIdentifier = "";

            propertyValue = data.ToString();
            propertyIdentifier = dP.GetIdentification();
            propertyName = dP.GetName();
            Debug.WriteLine("Identifier: " + propertyIdentifier + ", Value: " + propertyValue);

            this.Dispatcher.Invoke(() =>
            {
                UpdateProperties(propertyIdentifier, propertyName, propertyValue);
            });
        }
        /// <summary>
        /// Pushes one reading to the tile that owns it and then, when recording, appends a CSV row.
        /// Tiles are matched by comparing the localized property name with each tile's name text. A
        /// total-volume reading goes to the first tile it visits (index 0) rather than being
        /// matched by name. Every tile whose name matches is updated, so each one receives a call
        /// to SetValueAndUnit.
        /// </summary>
        private void UpdateProperties(string identifier, string name, string value)
        {
            int childCnt = wrappanel_icon.Children.OfType<Frame>().Count();
            // The event carries the English name. Localizing it here makes the comparison below
            // use the same text that PutIconInStackPanel put on the tile.
            name = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(name));

            for (int i = 0; i < childCnt; i++)
            {
               
                // The cast holds because the only non-Frame child, the expand button, was added
                // after all the Frames, so the first childCnt children are Frames.
                Frame frame = (Frame)wrappanel_icon.Children[i];
                App_DataIconPage page = (App_DataIconPage)frame.Content;

                if (page != null)
                {
                    if (i == 0 && identifier.Contains("# total_volume"))
                    {
                        SetValueAndUnit(identifier, name, value, page);
                    }
                    else if (name == page.textblock_name.Text)
                    {
                        SetValueAndUnit(identifier, name, value, page);
                    }
                }
            }
            // A failed append stops recording and changes the button to its resume text.
            // RecordDataFilePath is kept, so a later StartStopRecording call receives the same
            // path.
            if (this.ButtonRecord == App_DataPage.ButtonRecordStatus.Recording && this.RecordDataFilePath != "")
            {
               if (!App_DataPage.AppendToCsv(Properties, wrappanel_icon, this.RecordDataFilePath))
               {
                   this.ButtonRecord = App_DataPage.ButtonRecordStatus.NotRecording;
                   button_startStopRecording.Content = App_LocalizationProvider.GetLocalizedString("t_resume_recording_data");
               }
            }
        }

        /// <summary>
        /// Formats one reading onto its tile and feeds the matching chart. The branch is chosen by
        /// identifier text, and the order of the tests matters. "# level_snr" contains "_level" but
        /// is caught first by the "_snr" branch. "# signal_level" is excluded from the level branch
        /// so it reaches its own branch. "# average_velocity_snr" is kept out of the velocity
        /// branch and handled with the other SNR values.
        /// </summary>
        private void SetValueAndUnit(string identifier, string name, string value, App_DataIconPage page)
        {
           CurrentValueString = value;

            if (!TotalizerIconSet)
            {
                InitTotalVolume();
            }

            // The chart axes can be set only after the main window lists a connected device. Until
            // SetPlotAxes succeeds, it is retried on every reading.
            if (mw.stackpanel_ConnectedDevices.Children.Count > 0 && !AllPlotsSet)
            {
               AllPlotsSet = App_DataPage.SetPlotAxes(this.Plots, this.Connection, "RSS-2-300 WL");
            }

            // Velocity units come from the "# units" property, or from the main window's list when
            // a device is selected. Over USB, the raw number is divided by 10 unless the units are
            // "mm/s" or empty: 1234 becomes "123.4", while in "mm/s" it becomes "1234". Over
            // Modbus, each part is merged with the text already on the tile and the merged text is
            // parsed again for plotting.
            if (identifier.Contains("_velocity") && !identifier.Contains("_snr"))
            {
                string units = App_DataPage.GetUnits("# units", Properties);
                if (mw.SelectedDeviceIndex != -1 && mw.Wunits.Count > mw.SelectedDeviceIndex)
                {
                    units = mw.Wunits[mw.SelectedDeviceIndex];
                }

                double plotValue = 0;
                Debug.WriteLine("CurrentValueString = " + CurrentValueString);
                bool ret = App_RegexFloatMatch.IsFloat(value, out plotValue);
                    
                if (Connection == App_SerialInterface.ConnectionType.USBConnection)
                {
                    if (units != "mm/s" && units != "")
                    {
                        plotValue /= 10;
                        CurrentValueString = plotValue.ToString("0.0");
                    }
                    else
                    {
                        CurrentValueString = Convert.ToInt32(plotValue).ToString();
                    }
                    // Over USB, every velocity reading is complete, so the counter is forced to 2
                    // and the value is plotted at once.
                    VelocityMergeCnt = 2;
                }
                else
                {
                    if (units != "")
                    {
                        CurrentValueString = App_DataPage.MergeIntAndDecPart(identifier, value, page.textblock_dataValue.Text, units);
                        page.textblock_dataValue.Text = CurrentValueString;
                        ret = App_RegexFloatMatch.IsFloat(CurrentValueString, out plotValue);
                        if (identifier.Contains("average_velocity"))
                        {
                            VelocityMergeCnt++;
                        }
                        else
                        {
                            VelocityMergeCnt++;
                        }
                    }
                }
                page.textblock_dataValue.Text = CurrentValueString;
                page.textblock_dataUnit.Text = App_MainWindow.Superscript(units);

                // A complete average velocity resets the counter. The first one creates the
                // velocity chart with both series and initializes series 0. Later values go to
                // slot 0 of VelocityValues. Nothing is plotted while the units are still empty, so
                // the first-value flag stays set until units are known.
                if (identifier.Contains("average_velocity") && VelocityMergeCnt == 2)
                {
                    VelocityMergeCnt = 0;
                    if (AverageVelocityFirstValue)
                    {    
                       if (units != "")
                        {
                            AverageVelocitySeries[0] = plotValue;
                           this.Dispatcher.Invoke(() =>
                           {

                              PlotVelocity.CreatePlot(new (double[] values, string name)[] 
                               {
                                  (AverageVelocitySeries, App_LocalizationProvider.GetLocalizedString("t_average_velocity_series_title")),
                                  (CurrentVelocitySeries, App_LocalizationProvider.GetLocalizedString("t_current_velocity_series_title")),
                               }
                             );
                             // Sleep waits half a second between creating the chart and adding its
                             // axis and first point. This runs on the UI thread, so the page does
                             // not respond during the pause.
                             Thread.Sleep(500);

                             PlotVelocity.AddYAxis("", "", 1, 2, 0, 0);
                             PlotVelocity.InitPlot(plotValue, units, true, App_LocalizationProvider.GetLocalizedString("t_flow_velocity_graph_title"), 0, 0);
                           });
                        
                           AverageVelocityFirstValue = false;
                           VelocityUnitsSet = true;
                        }
                    }
                    else
                    {
                        PlotVelocity.SetPlotValue(plotValue, VelocityValues, GotVelocityValues, 0, true);
                    }
                }
                else if (identifier.Contains("current_velocity") && VelocityMergeCnt == 2)
                {
                    // The complete current velocity is saved as text, and the distance branch uses
                    // it to refresh the channel profile. The chart is created with series 1
                    // initialized, and later values fill slot 1 of VelocityValues.
                    ReportedVelocity = page.textblock_dataValue.Text;
                    Debug.WriteLine("ReportedVelocity = " + ReportedVelocity);
                    Debug.WriteLine("---------------");
                    VelocityMergeCnt = 0;
                    if (CurrentVelocityFirstValue)
                    {
                        if (units != "")
                        {
                            CurrentVelocitySeries[0] = plotValue;

                            this.Dispatcher.Invoke(() =>
                            {
                               
                               PlotVelocity.CreatePlot(new (double[] values, string name)[] 
                               {
                                  (AverageVelocitySeries, App_LocalizationProvider.GetLocalizedString("t_average_velocity_series_title")),
                                  (CurrentVelocitySeries, App_LocalizationProvider.GetLocalizedString("t_current_velocity_series_title")),
                               }
                             );
                              
                               Thread.Sleep(500);

                               PlotVelocity.AddYAxis("", "", 1, 2, 0, 0);
                               PlotVelocity.InitPlot(plotValue, units, true, App_LocalizationProvider.GetLocalizedString("t_flow_velocity_graph_title"), 1, 0);
                            });

                            CurrentVelocityFirstValue = false;
                            VelocityUnitsSet = true;
                        }
                    }
                    else
                    {
                        PlotVelocity.SetPlotValue(plotValue, VelocityValues, GotVelocityValues, 1, true);
                    }
                }

                // Both velocities must have been stored since the Got flags were last set, so the
                // chart redraws only when it has an average and a current value.
                if (GotVelocityValues[0] && GotVelocityValues[1])
                {
                    PlotVelocity.PlotValues(VelocityValues, GotVelocityValues);
                }
                // The needle is moved on every velocity call, including Modbus calls where only
                // part of the value has been merged, using the text in CurrentValueString at that
                // moment.
                App_DataPage.TransformNeedle(identifier, CurrentValueString, page, PlotVelocity, velocityMin, velocityMax, angleMin, angleMax);
                             
                                    
            }
            else if (identifier == "# flow_direction")
            {
                // Sets the direction icon, converts the raw value to a direction word, shows it
                // through its localization key, and stores the word in the main window's
                // per-device list.
                App_DataPage.SetFlowDirectionIcon(this.SerialInterface.Connection, value, page);
                value = App_DataPage.GetDirection(this.SerialInterface.Connection, value);

                string key = App_LocalizationProvider.GetLocalizationKeyFromEnglish(value);
                App_LocalizationProvider.SetContentID(page.textblock_dataValueAndUnit, key);
                if (mw.SelectedDeviceIndex != -1 && mw.FlowDirection.Count > mw.SelectedDeviceIndex)
                {
                    mw.FlowDirection[mw.SelectedDeviceIndex] = value;
                }
                                
            }
            else if (identifier.Contains("_snr"))
            {
                // SNR readings are shown unchanged with a dB unit.
                CurrentValueString = value;
                page.textblock_dataValue.Text = CurrentValueString;
                page.textblock_dataUnit.Text = "dB";

                double plotValue = 0;
                bool ret = App_RegexFloatMatch.IsFloat(CurrentValueString, out plotValue);

                // The average velocity SNR uses slot 0 of the radar-signal chart, and "#
                // signal_level" uses slot 1, so the chart draws only after both have been stored.
                // Each of the two first-value flags creates that chart on its own first reading.
                if (identifier == "# average_velocity_snr")
                {
                    if(AverageSNRFirstValue)
                    {
                        AverageSNRSeries[0] = plotValue;

                       this.Dispatcher.Invoke(() =>
                       {
                            PlotRadarSignals.CreatePlot(new (double[] values, string name)[]
                            {
                               (AverageSNRSeries, App_LocalizationProvider.GetLocalizedString("t_avg_snr_series_title")),
                               (SignalLevelSeries, App_LocalizationProvider.GetLocalizedString("t_signal_level_series_title")),

                            }
                          );
                          
                          Thread.Sleep(500);
                          
                          PlotRadarSignals.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_avg_snr_series_title") + " [dB]",
                                                    App_LocalizationProvider.GetLocalizedString("t_signal_level_series_title") + "\n\n",
                                                    2, 2, 0, 1);
                          PlotRadarSignals.InitPlot(plotValue, "", false, "", 0, 0);
                       });
                        AverageSNRFirstValue = false;
                    }
                    else
                    {
                        PlotRadarSignals.SetPlotValue(plotValue, RadarSignalValues, GotRadarSignalValues, 0, false);
                    }

                    if (GotRadarSignalValues[0] && GotRadarSignalValues[1])
                    {
                        PlotRadarSignals.PlotValues(RadarSignalValues, GotRadarSignalValues);
                    }
                }
                else if (identifier == "# level_snr")
                {
                   bool metric = false;
                    if (Convert.ToDouble(value) == -99)
                    {
                        page.iconPageBackground.Background = new SolidColorBrush(Color.FromArgb(255, 154, 156, 155));
                        page.tooltip_icon.Content = page.Resources[page.GetHelpName("SNR_error", metric)];
                    }
                    else
                    {
                        page.iconPageBackground.Background = new SolidColorBrush(Color.FromArgb(255, 58, 83, 125)); //dark blue
                        page.tooltip_icon.Content = page.Resources[page.GetHelpName(identifier, metric)];
                    }
                    
                    if (SNRFirstValue)
                    {
                        SNRSeries[0] = plotValue;

                       this.Dispatcher.Invoke(() =>
                       {
                            PlotSNRL.CreatePlot(new (double[] values, string name)[] 
                            {
                               (SNRSeries, App_LocalizationProvider.GetLocalizedString("t_snr_series_title")),
                            }
                          );
                          
                          Thread.Sleep(500);

                          PlotSNRL.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_snr_series_title") + " [dB]",
                                            "",
                                            1, 1, 0, 0);
                          PlotSNRL.InitPlot(plotValue, "", false, "", 0, 0);
                       });
                       SNRFirstValue = false;
                        
                    }
                    else
                    {
                        // The level SNR chart has a single slot, so every reading after the first
                        // draws at once. The very first reading only creates the chart.
                        PlotSNRL.SetPlotValue(plotValue, SNRLValues, GotSNRLValues, 0, false);

                        if (GotSNRLValues[0])
                        {
                            PlotSNRL.PlotValues(SNRLValues, GotSNRLValues);
                        }
                    }
                }
            }
            else if (identifier.Contains("_distance") || (identifier.Contains("_level") && identifier != "# signal_level"))
            {
                // Level and distance units come from "# lvl_units", or from the main window's list
                // when a device is selected. Values that are not split are reformatted through
                // formatLevelStringForDataAndSettings and count as complete at once, because their
                // counters are set to 2.
                string units = App_DataPage.GetUnits("# lvl_units", Properties);
                if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                {
                    units = mw.LXunits[mw.SelectedDeviceIndex];
                }

                if(!identifier.Contains("_part"))
                {
                    CurrentValueString = value;


                    double tmpVal;
                    App_RegexFloatMatch.IsFloat(CurrentValueString, out tmpVal);
                    CurrentValueString = mw.formatLevelStringForDataAndSettings(tmpVal);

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
                else
                {
                    // Split values are merged with the text already on the tile. The average-level
                    // counter advances only after its chart exists; the first value uses the
                    // initial count of 2. The distance counter steps 2→0→1→2 and is not reset when
                    // it is reported, so ReportedDistance is taken on every third part.
                    CurrentValueString = App_DataPage.MergeIntAndDecPart(identifier, value, page.textblock_dataValue.Text, units);
                    page.textblock_dataValue.Text = CurrentValueString;

                    if(identifier.Contains("# average_level") && !AverageLevelFirstValue)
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
                
                if(mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                {
                    page.textblock_dataUnit.Text = App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex]);
                }

                // ReportedLevel and ReportedDistance are copied from the tile text only when their
                // counter shows a complete value.
                if (identifier.Contains("# average_level") && LevelMergeCnt == 2)
                {
                    ReportedLevel = page.textblock_dataValue.Text;
                }
                else if (identifier.Contains("# average_distance") && DistanceMergeCnt == 2)
                {
                    ReportedDistance = page.textblock_dataValue.Text;
                    // Finds the entry in the connected-device list whose COM port matches this
                    // page's link, and uses its position as the tab index. When that tab's profile
                    // page is active and a velocity has already been reported, both reported
                    // values are parsed and sent to RefreshProfile with that device's units. The
                    // loop stops at the first match that has a tab.
                    if (mw.SelectedDeviceIndex != -1 && mw.stackpanel_ConnectedDevices.Children.Count > mw.SelectedDeviceIndex && mw.TabsPages.Count > mw.SelectedDeviceIndex)
                    {
                        for (int i = 0; i < mw.stackpanel_ConnectedDevices.Children.Count; i++)
                        {
                           if (((App_ConnectedDevicesPage)((Frame)mw.stackpanel_ConnectedDevices.Children[i]).Content).ComPort == this.SerialInterface.COMPort)
                           {
                              if (i < mw.TabsPages.Count)
                              {
                                 if (((WL_TabsPage)mw.TabsPages[i]).ProfilePageActive)
                                 {
                                      if (mw.LXunits.Count > mw.SelectedDeviceIndex && mw.Wunits.Count > mw.SelectedDeviceIndex && ReportedVelocity != "")
                                      {
                                        double reportedDistance = 0;
                                        double reportedVelocity = 0;
                                        App_RegexFloatMatch.IsFloat(ReportedDistance, out reportedDistance);
                                        App_RegexFloatMatch.IsFloat(ReportedVelocity, out reportedVelocity);
                                        ChannelProfilePage.RefreshProfile(reportedDistance, mw.LXunits[i], reportedVelocity, mw.Wunits[i]);
                                      }
                                 }
                                 break;
                              }
                           }
                        }
                    }
                }

                double plotValue = 0;
                bool ret = App_RegexFloatMatch.IsFloat(CurrentValueString, out plotValue);

                // Current level is plotted only over USB, in slot 1. Over Modbus it reaches
                // neither plot branch, because its identifier does not contain "# average_level".
                if (identifier.Contains("# current_level") && Connection == App_SerialInterface.ConnectionType.USBConnection)
                {
                    if (this.CurrentLevelFirstValue)
                    {
                        if (units != "")
                        {
                            CurrentLevelSeries[0] = plotValue;
                            
                           this.Dispatcher.Invoke(() =>
                           {
                               PlotLevel.CreatePlot(new (double[] values, string name)[]
                               {
                                  (CurrentLevelSeries, App_LocalizationProvider.GetLocalizedString("t_current_level_series_title")),
                                  (AverageLevelSeries, App_LocalizationProvider.GetLocalizedString("t_average_level_series_title")),
                      
                               }
                             );
                           
                             Thread.Sleep(500);

                             PlotLevel.AddYAxis("", "", 1, 2, 0, 0);
                             PlotLevel.InitPlot(plotValue, units, true, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"), 1, 0);
                           });
                        
                           CurrentLevelFirstValue = false;
                        }
                    }
                    else
                    {
                        PlotLevel.SetPlotValue(plotValue, LevelValues, GotLevelValues, 1, true);
                    }
                    if (GotLevelValues[0] && GotLevelValues[1])
                    {
                        PlotLevel.PlotValues(LevelValues, GotLevelValues);
                    }
                }
                else if(identifier.Contains("# average_level"))
                {
                    // The first complete average level creates the level chart: two series over
                    // USB (average in slot 0) or one series over Modbus. The counter is reset to 0
                    // so the next split value needs two more parts.
                    if (this.AverageLevelFirstValue && LevelMergeCnt == 2)
                    {
                        
                        if (units != "")
                        {
                            
                            if(Connection == App_SerialInterface.ConnectionType.USBConnection)
                            {
                                AverageLevelSeries[0] = plotValue;
                                this.Dispatcher.Invoke(() =>
                                {
                                    PlotLevel.CreatePlot(new (double[] values, string name)[]
                                    {
                                       (AverageLevelSeries, App_LocalizationProvider.GetLocalizedString("t_average_level_series_title")),
                                       (CurrentLevelSeries, App_LocalizationProvider.GetLocalizedString("t_current_level_series_title")),
                           
                                    }
                                  );
                           
                                 Thread.Sleep(500);

                                 PlotLevel.AddYAxis("", "", 1, 2, 0, 0);
                                 PlotLevel.InitPlot(plotValue, units, true, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"), 0, 0);
                                });
                        
                                AverageLevelFirstValue = false;
                            }
                            else
                            {   

                                AverageLevelSeries[0] = plotValue;

                                this.Dispatcher.Invoke(() =>
                                {
                                    PlotLevel.CreatePlot(new (double[] values, string name)[]
                                    {
                                       (AverageLevelSeries, App_LocalizationProvider.GetLocalizedString("t_average_level_series_title")),
                                    }
                                    );

                                    Thread.Sleep(500);

                                    PlotLevel.AddYAxis("", "", 1, 1, 0, 0);
                                    PlotLevel.InitPlot(plotValue, units, true, App_LocalizationProvider.GetLocalizedString("t_water_level_graph_title"), 0, 0);
                                });

                                AverageLevelFirstValue = false;
                            }
                            
                            Thread.Sleep(100);
                            
                            LevelMergeCnt = 0;
                        }
                        
                    }
                    else
                    {
                        // Each later average level widens the chart's min and max and its axis to
                        // include the value. Over USB it fills slot 0 and waits for the current
                        // level in slot 1. Over Modbus, a complete value replaces LevelValues with
                        // a one-element array and sets both Got flags, so the single-series chart
                        // redraws at once.
                        PlotLevel.SetMinMaxValue(0, plotValue);
                        PlotLevel.SetMinMaxAxis(0, plotValue, true);
                        if(Connection == App_SerialInterface.ConnectionType.USBConnection)
                        {
                            LevelValues[0] = plotValue;
                            GotLevelValues[0] = true;
                        } 
                        else if(LevelMergeCnt == 2)
                        {
                            LevelValues = new double[1];
                            LevelValues[0] = plotValue;
                            GotLevelValues[0] = true;
                            GotLevelValues[1] = true;
                            LevelMergeCnt = 0;
                        }

                        if (GotLevelValues[0] && GotLevelValues[1])
                        {   
                    
                            PlotLevel.PlotValues(LevelValues, GotLevelValues);
                        }
                    }
                    
                }
            }
            else if (identifier.Contains("tilt_angle"))
            {
                // Any identifier containing "tilt_angle" shows its value with a degree sign, but
                // only "# tilt_angle" is stored and plotted.
                page.textblock_dataValueAndUnit.Text = value + "°";

                if (identifier == "# tilt_angle")
                {
                    if (mw.SelectedDeviceIndex != -1 && mw.TiltAngle.Count > 0)
                    {
                        // Stores the angle as an integer in the main window's per-device list, so
                        // the value must be a whole number for Convert.ToInt32.
                        mw.TiltAngle[mw.SelectedDeviceIndex] = Convert.ToInt32(value);
                    }
                    double plotValue = 0;
                    bool ret = App_RegexFloatMatch.IsFloat(value, out plotValue);
                    
                    if (AngleFirstValue)
                    {
                        AngleSeries[0] = plotValue;
                       
                       this.Dispatcher.Invoke(() =>
                       {
                          PlotAngle.CreatePlot(new (double[] values, string name)[]
                          {
                             (AngleSeries, App_LocalizationProvider.GetLocalizedString("t_tilt_angle_graph_title")),
                          }
                          );
                          Thread.Sleep(500);

                          // The first angle builds a one-series chart with fixed min and max
                          // values of 0 and 360 and adds a legend, but does not call InitPlot.
                          // Later angles reapply the fixed axis and draw each value at once,
                          // because the chart has a single slot.
                          PlotAngle.MinValues[0] = 0;
                          PlotAngle.MaxValues[0] = 360;
                          PlotAngle.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_tilt_angle_graph_title") + " [°]",
                                               "",
                                               1, 1, 0, 0);

                         PlotAngle.AddLegend();
                       });

                        AngleFirstValue = false;
                        
                    }
                    else
                    {
                        PlotAngle.SetMinMaxAxis(0, 0, 360, 90);
                        AngleValues[0] = plotValue;
                        GotAngleValues[0] = true;
                        PlotAngle.PlotValues(AngleValues, GotAngleValues);
                    }
                }
            }
            else if (identifier == "# pga_gain")
            {
                // Gain is shown as a multiplier, for example "x8".
                page.textblock_dataValueAndUnit.Text = "x" + value;
            }
            else if (identifier == "# device_temp")
            {
               // Temperature shows in °C on the tile. Its one-slot chart is created on the first
               // reading and redrawn on every later one.
               page.textblock_dataValueAndUnit.Text = value + "°C";

                double plotValue = 0;
                bool ret = App_RegexFloatMatch.IsFloat(value, out plotValue);

                if(TempFirstValue)
                {
                   TempSeries[0] = plotValue;

                  this.Dispatcher.Invoke(() =>
                  {
                       PlotTemp.CreatePlot(new (double[] values, string name)[]
                       {
                           (TempSeries, App_LocalizationProvider.GetLocalizedString("t_device_temp_series_title")),
                       }
                     );

                     Thread.Sleep(500);

                     PlotTemp.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_device_temp_series_title") + " [°C]",
                                      "",
                                       1, 1, 0, 0);

                     PlotTemp.InitPlot(plotValue, "", false, "", 0, 0);
                  });
                  
                  TempFirstValue = false;
                    
                }
                else
                {
                   PlotTemp.SetPlotValue(plotValue, TempValues, GotTempValues, 0, false);

                   if(GotTempValues[0])
                   {
                      PlotTemp.PlotValues(TempValues, GotTempValues);
                   }
                }

            }
            else if (identifier.Contains("# qos"))
            {

                // Over Modbus, one register holds two 2-bit quality fields. The number is written
                // as binary, padded to four digits; the angle quality takes the first two digits
                // and the other quality the last two. Example: 9 → "1001", so the angle quality is
                // "10" = 2 and the other is "01" = 1. Over USB, the value is passed to
                // SetQualityColor unchanged.
                if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                {
                    int number = Convert.ToInt32(value);
                    value = System.Convert.ToString(number, 2);
                    int len = value.Length;

                    for (int i = len; i < 4; i++)
                    {
                        value = "0" + value;
                    }
                    if (identifier.Contains("_angle"))
                    {
                        value = value.Substring(0, 2);
                    }
                    else
                    {
                        value = value.Substring(2, 2);
                    }

                    number = System.Convert.ToInt32(value, 2);
                    value = number.ToString();
                }

                App_DataPage.SetQualityColor(value, page);

            }
            else if (identifier == "# signal_level")
            {
                // Signal level fills slot 1 of the radar-signal chart, which is shared with the
                // average velocity SNR in slot 0. Its first-value branch initializes series 1 of
                // the chart it creates.
                page.textblock_dataValueAndUnit.Text = value;
                double plotValue = 0;
                bool ret = App_RegexFloatMatch.IsFloat(value, out plotValue);

                if (this.AverageSignalLevelFirstValue)
                {
                    AverageSNRSeries[0] = plotValue;

                    this.Dispatcher.Invoke(() =>
                    {
                        PlotRadarSignals.CreatePlot(new (double[] values, string name)[]
                        {
                           (AverageSNRSeries, App_LocalizationProvider.GetLocalizedString("t_avg_snr_series_title")),
                           (SignalLevelSeries, App_LocalizationProvider.GetLocalizedString("t_signal_level_series_title")),
                
                        }
                      );
                      Thread.Sleep(500);
                      PlotRadarSignals.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_avg_snr_series_title") + " [dB]",
                                                App_LocalizationProvider.GetLocalizedString("t_signal_level_series_title") + "\n",
                                                2, 2, 0, 1);
                      PlotRadarSignals.InitPlot(plotValue, "", false, "", 1, 1);
                    });
                    AverageSignalLevelFirstValue = false;
                }
                else
                {
                    PlotRadarSignals.SetPlotValue(plotValue, RadarSignalValues, GotRadarSignalValues, 1, false);
                }

                if (GotRadarSignalValues[0] && GotRadarSignalValues[1])
                {
                    PlotRadarSignals.PlotValues(RadarSignalValues, GotRadarSignalValues);
                }
            }
            else if (identifier.Contains("# discharge"))
            {
               // Discharge units come from "# discharge_units", or from the main window's list
               // when a device is selected. A value that is not split counts as complete at once.
               // Split parts are merged with the tile text, and the counter advances only after
               // the chart exists, so after the first plot a value is plotted every second part
               // (0→1→2, then reset to 0).
               string units = App_DataPage.GetUnits("# discharge_units", Properties);
               if (mw.SelectedDeviceIndex != -1 && mw.WLDischargeUnits.Count > mw.SelectedDeviceIndex)
               {
                   units = mw.WLDischargeUnits[mw.SelectedDeviceIndex];
               }

               if (!identifier.Contains("_part"))
               {
                  CurrentValueString = value;
                  page.textblock_dataValue.Text = CurrentValueString;
                  page.textblock_dataUnit.Text = App_MainWindow.Superscript(units);
                  DischargeMergeCnt = 2;
               }
               else
               {
                  CurrentValueString = App_DataPage.MergeIntAndDecPart(identifier, value, page.textblock_dataValue.Text, units);
                  if (!DischargeFirstValue)
                  {
                     DischargeMergeCnt++;
                  }
                  page.textblock_dataValue.Text = CurrentValueString;
               }

               double plotValue = 0;
               bool ret = App_RegexFloatMatch.IsFloat(CurrentValueString, out plotValue);

               // The first complete discharge with known units creates the one-series chart. With
               // empty units nothing happens, and the first-value flag stays set.
               if(this.DischargeFirstValue && DischargeMergeCnt == 2)
               {
                    if (units != "")
                    {
                        DischargeSeries[0] = plotValue;
                       this.Dispatcher.Invoke(() =>
                       {
                          PlotDischarge.CreatePlot(new (double[] values, string name)[]
                          {
                             (DischargeSeries, App_LocalizationProvider.GetLocalizedString("t_discharge_graph_title")),
                          }
                        );
                        Thread.Sleep(500);

                        PlotDischarge.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_discharge_graph_title"), "",
                                           1, 1, 0, 0);

                         PlotDischarge.InitPlot(plotValue, units, true, App_LocalizationProvider.GetLocalizedString("t_discharge_graph_title"), 0, 0);
                      });
                     DischargeFirstValue = false;
                     DischargeMergeCnt = 0;
                  } 
               }
               else if(DischargeMergeCnt == 2)
               {
                  PlotDischarge.SetPlotValue(plotValue, DischargeValues, GotDischargeValues, 0, true);
                  DischargeMergeCnt = 0;
               }

               // Once slot 0 has been filled, every discharge call redraws, including calls for
               // partial parts, which redraw the last stored value.
               if(GotDischargeValues[0])
               {
                  PlotDischarge.PlotValues(DischargeValues, GotDischargeValues);
               }

               page.textblock_dataUnit.Text = App_MainWindow.Superscript(units);
               

            }
            else if (identifier == "# std_dev")
            {

               // The deviation is split at its decimal point, which can be "." or ",". An integer
               // part of three or more characters replaces the shown value: "123.45" shows "123",
               // while "12.5" is kept whole.
               string[] stdArray;
               if (value.Contains("."))
               {
                  stdArray = value.Split(new string[] { "." }, StringSplitOptions.None);
               }
               else
               {
                  stdArray = value.Split(new string[] { "," }, StringSplitOptions.None);
               }

               if (stdArray != null)
               {
                  if (stdArray[0].Length >= 3)
                  {
                     value = stdArray[0];
                  }
               }

               page.textblock_dataValue.Text = value;
               page.textblock_dataUnit.Text = "";
                
            }
            else if (identifier.Contains("# total"))
            {
               // Totalizer value readings (identifiers without "_time") are handled only when a
               // device is selected and its totalizer unit entry exists. Over USB, the value is
               // parsed as an unsigned 64-bit number and formatted. If parsing fails, the
               // exception is swallowed and the previous text stays on the tile.
               if (!identifier.Contains("_time"))
               {
                  string units = App_DataPage.GetUnits("# totalizer_units", Properties);
                  if (mw.SelectedDeviceIndex != -1 && mw.WLTotalizerUnits.Count > mw.SelectedDeviceIndex)
                  {
                        units = mw.WLTotalizerUnits[mw.SelectedDeviceIndex];
                        if (Connection == App_SerialInterface.ConnectionType.USBConnection)
                        {

                           try
                           {
                              page.textblock_totalizerValue.Text = App_DataPage.FormatNumber(Convert.ToUInt64(value));
                           }
                           catch
                           {

                           }
                        }
                        else if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                        {
                           // Over Modbus, each 16-bit word is written as binary characters into
                           // its place in TotalizerChar. Word n starts at (4 − n) × 16, so word 1
                           // fills characters 48–63 (the least significant) and word 4 fills 0–15.
                           // For example, word 2 starts at character 32. The word number is the
                           // first of the digits 1–4 found in the identifier.
                           string ret = App_DataPage.Get16Bits(value);
                           int cnt = 0;

                           if (identifier.Contains("1"))
                           {
                              cnt = 1;
                              TotalizerModbusCnt++;
                           }
                           else if (identifier.Contains("2"))
                           {
                              cnt = 2;
                              TotalizerModbusCnt++;
                           }
                           else if (identifier.Contains("3"))
                           {
                              cnt = 3;
                              TotalizerModbusCnt++;
                           }
                           else if (identifier.Contains("4"))
                           {
                              cnt = 4;
                              TotalizerModbusCnt++;
                           }

                           if (cnt != 0)
                           {
                              for (int i = 0; i < ret.Length; i++)
                              {
                                 TotalizerChar[((4 - cnt) * 16) + i] = ret[i];
                              }

                              // After four words, the 64 characters are parsed as one binary
                              // number and formatted. The counter counts calls, not distinct
                              // words, and is reset only when parsing succeeds.
                              if (TotalizerModbusCnt == 4)
                              {
                                 TotalizerModbusValue = new string(TotalizerChar);
                                 try
                                 {
                                    UInt64 totalizerVal = Convert.ToUInt64(TotalizerModbusValue, 2);
                                    page.textblock_totalizerValue.Text = App_DataPage.FormatNumber(totalizerVal);
                                    TotalizerModbusCnt = 0;
                                 }
                                 catch
                                 {

                                 }

                              }
                           }


                        }

                        page.textblock_totalizerUnit.Text = " " + App_MainWindow.Superscript(mw.WLTotalizerUnits[mw.SelectedDeviceIndex]);
                  }

               }
               else
               {
                  // Over USB, elapsed time arrives as one value. Over Modbus it arrives as two
                  // words: the count is increased before the copy, so the first word fills
                  // characters 16–31 and the second fills 0–15. After the second word, the 32
                  // characters are parsed as binary and formatted as a time.
                  if (Connection == App_SerialInterface.ConnectionType.USBConnection)
                  {
                     page.textblock_timeElapsed.Text = App_DataPage.FormatTime(value);
                  }
                  else
                  {
                     string ret = App_DataPage.Get16Bits(value);
                    

                     ActiveTimeCnt++;
                     for (int i = 0; i < ret.Length; i++)
                     {
                        ActiveTimeChar[((2 - ActiveTimeCnt) * 16) + i] = ret[i];
                     }

                     if (ActiveTimeCnt == 2)
                     {

                        ActiveTimeValue = new string(ActiveTimeChar);
                       
                        value = System.Convert.ToInt64(ActiveTimeValue, 2).ToString();
                        
                        page.textblock_timeElapsed.Text = App_DataPage.FormatTime(value);
                        ActiveTimeCnt = 0;
                     }
                     
                  }
               }
               
            }
            else if (identifier.Contains("_area"))
            {
               
               // Area units come from "# area_units", and the tile is updated only when a device
               // is selected and its area unit entry exists. Over USB the value is shown as
               // received; over Modbus its parts are merged with the text already on the tile.
               string units = App_DataPage.GetUnits("# area_units", Properties);
               if (mw.SelectedDeviceIndex != -1 && mw.WLAreaUnits.Count > mw.SelectedDeviceIndex)
               {
                   units = mw.WLAreaUnits[mw.SelectedDeviceIndex];
                   if (Connection == App_SerialInterface.ConnectionType.USBConnection)
                   {

                       page.textblock_dataValue.Text = value;

                   }
                   else
                   {
                       CurrentValueString = App_DataPage.MergeIntAndDecPart(identifier, value, page.textblock_dataValue.Text, units);
                       page.textblock_dataValue.Text = CurrentValueString;
                   }
                   page.textblock_dataUnit.Text = App_MainWindow.Superscript(units);
               }
               

            }            
            
        }
        /// <summary>
        /// Makes the next reading of each quantity rebuild its chart through CreatePlot. Merge
        /// counters, Got flags and stored values are left unchanged.
        /// </summary>
        public void ResetFirstVals()
        {
            CurrentVelocityFirstValue = true;
            AverageVelocityFirstValue = true;
            AngleFirstValue = true;
            AverageSNRFirstValue = true;
            AverageSignalLevelFirstValue = true;
            AverageLevelFirstValue = true;
            CurrentLevelFirstValue = true;
            SNRFirstValue = true;
            TempFirstValue = true;
            DischargeFirstValue = true;
        }
        private void button_expand_Clicked(object sender, RoutedEventArgs e)
        {
            // Expand applies the new collapsed or expanded layout, and its return value becomes
            // the state passed on the next click.
            DataCollapsed = App_DataPage.Expand(Properties, button_expand, this.wrappanel_icon, DataCollapsed);
        }

        private void button_startStopRecording_Clicked(object sender, RoutedEventArgs e)
        {

            // StartStopRecording returns both results in a dictionary. Its first key becomes the
            // recording file path and its first value the new button state, so the dictionary must
            // hold at least one entry.
            Dictionary<string, App_DataPage.ButtonRecordStatus> recFilePathAndBtn = App_DataPage.StartStopRecording(this.ButtonRecord, button_startStopRecording, this.Properties, this.wrappanel_icon, this.RecordDataFilePath);
            var keys = recFilePathAndBtn.Keys.ToList();
            var vals = recFilePathAndBtn.Values.ToList();
            this.RecordDataFilePath = keys[0];
            this.ButtonRecord = vals[0];
        }
    }
}
