/*
 * Shows a connected device's live readings as icons and plots in a WPF page, and can record them
 * to a CSV file. The constructor works out the measurement rate. InitFunc then builds the plot set
 * for the device model and one icon per displayable data property, and subscribes to each
 * property's new-data event. Each event is marshalled to the dispatcher thread, routed by name to
 * matching icons and formatted in SetValueAndUnit, which also merges split integer/decimal values
 * and feeds the plots. Units, flow direction and tilt angle are shared with MainWindow through
 * lists indexed by its SelectedDeviceIndex, and icon visibility is reapplied by raising the expand
 * button's click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Timers;
using System.Windows.Threading;
using System.Windows.Media;
using System.IO;
using static TalveVio.SerialInterface;
using static TalveVio.MainWindow;
using System.Linq.Expressions;
using System.Globalization;
using System.Windows.Controls.Primitives;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for DataPage.xaml
    /// </summary>
    public partial class DeviceDataPage : Page
    {
        /// <summary>
        /// Cast of the application's main window, taken when the page is constructed. Every access
        /// through mw assumes that window exists and is a MainWindow. Its per-device lists (units,
        /// flow direction, tilt angle) are indexed with mw.SelectedDeviceIndex throughout the page.
        /// </summary>
        MainWindow mw = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Device properties handed in by the constructor. InitFunc subscribes to the DeviceData
        /// ones. Icon visibility, CSV columns and expand/collapse all look up entries here by name.
        /// </summary>
        private List<DeviceProperty> Properties;
        /// <summary>
        /// Last completed readings as shown on the icons. ReportedVelocity is taken when a
        /// current-velocity value is complete and ReportedDistance when an average-distance value
        /// is complete; the pair then goes to ChannelProfilePage.RefreshProfile. ReportedLevel is
        /// kept from completed average-level values.
        /// </summary>
        public string DeviceName, ReportedDistance = "", ReportedLevel = "", ReportedVelocity = "";
        private ConnectionType Connection;
        private SerialInterface SerialInterface;
        private string FWVersion, SpecialType;
        /// <summary>
        /// Measurement rate. The code only tells 1 apart from anything else, except that wave
        /// statistics icons and plots require exactly 10.
        /// </summary>
        public int Frequency;
        private List<PlotPage> Plots = new List<PlotPage>();
        /// <summary>
        /// VelocityUnitsSet becomes true when the first velocity value with a known unit creates
        /// the velocity plot.
        /// </summary>
        public bool ReadData, VelocityUnitsSet, recalculateVelocityGraphValues, recalculateLevelGraphValues, recalculateDischargeGraphValues;
        /// <summary>
        /// Plot pages are created by PlotsRSSW, PlotsLX80 or PlotsRSSWL according to the device
        /// name, and any other device leaves them null. The value handlers use them without a null
        /// check, so a model's plot set must include every plot its reported values feed.
        /// </summary>
        private PlotPage PlotVelocity, PlotAngle, PlotRadarSignals, PlotLevel, PlotSNRL, PlotTemp;
        private PlotPage PlotDischarge, PlotWaveHeight, PlotPeriods, PlotWaterLevel;
        /// <summary>
        /// Latched true once SetPlotAxes reports that every plot in Plots has its axis length set;
        /// after that, axis setup is skipped.
        /// </summary>
        private bool AllPlotsSet;
        /// <summary>
        /// Latest value for each series of a plot, one slot per series. Velocity: 0 average, 1
        /// current. Radar signals: 0 average SNR, 1 signal level. Level: 0 average, 1 current. Wave
        /// height has 3 slots, periods 5, water levels 4. The matching Got* flags mark filled
        /// slots, and PlotValues is called only when every flag of a plot is set.
        /// </summary>
        private double[] VelocityValues = new double[2], AngleValues = new double[1], RadarSignalValues = new double[2], LevelValues = new double[2], SNRLValues = new double[1], TempValues = new double[1];
        private double[] DischargeValues = new double[1], WaveHeightValues = new double[3], PeriodsValues = new double[5], WaterLevelValues = new double[4];
        private bool[] GotVelocityValues = new bool[2], GotAngleValues = new bool[1], GotRadarSignalValues = new bool[2], GotLevelValues = new bool[2];
        private bool[] GotSNRLValues = new bool[1], GotTempValues = new bool[1], GotDischargeValues = new bool[1], GotWaveHeightValues = new bool[3];
        private bool[] GotPeriodsValues = new bool[5], GotWaterLevelValues = new bool[4];
        private ChannelProfilePage ChannelProfilePage;
        /// <summary>
        /// Sample counters for the 10-sample averaging used at rates other than 1. The counter
        /// modulo 10 picks the slot in the matching *Series10 buffer.
        /// </summary>
        private int TempCnt = 0, CurrLevelCnt = 0, AvgLevelCnt = 0, SNRLCnt = 0;
        /// <summary>
        /// One-element arrays holding the first value of each series. They are passed to CreatePlot
        /// when that series' plot is built.
        /// </summary>
        private double[] CurrentVelocitySeries = new double[1], AverageVelocitySeries = new double[1], AngleSeries = new double[1], AverageSNRSeries = new double[1], SignalLevelSeries = new double[1]
            , CurrentLevelSeries = new double[1], AverageLevelSeries = new double[1];
        /// <summary>
        /// Ten-slot buffers averaged by GetAverage. A point is plotted when slot 0 is written,
        /// which happens once every ten samples.
        /// </summary>
        public double[] CurrentLevelSeries10 = new double[10], AverageLevelSeries10 = new double[10];
        private double[] SNRSeries = new double[1], SNRSeries10 = new double[10];
        private double[] TempSeries = new double[1], TempSeries10 = new double[10];
        /// <summary>
        /// These flags make a value that is split into integer and decimal part properties produce
        /// only one icon, added under the base name.
        /// </summary>
        private bool AvgVelPageAdded = false, CurrVelPageAdded = false, AverageLevelPageAdded = false, 
            AverageDistancePageAdded = false, CurrentLevelPageAdded = false, CurrentDistancePageAdded = false;
        private bool DischargePageAdded = false, TotalizerPageAdded = false, AreaPageAdded = false;
        /// <summary>
        /// Linear map for the velocity gauge needle: velocities from velocityMin to velocityMax
        /// turn the needle from angleMin to angleMax degrees. TransformNeedle replaces velocityMax
        /// from MaxVelocity for the plot's current unit.
        /// </summary>
        private double velocityMin = 0, velocityMax = 1, angleMax = 55, angleMin = -40;
        private DeviceSettingsPage SettingsPage;
        /// <summary>
        /// Maximum velocity per velocity unit index, keyed like MainWindow.WUnitsDictionary. The
        /// constructor replaces it with MainWindow.MaxVelocityDictionary.
        /// </summary>
        private Dictionary<int, double> MaxVelocity = new Dictionary<int, double>();
        /// <summary>
        /// After a unit change, UnitChangedCounter values are dropped with a pause of SleepMs each:
        /// 10 × 750 ms at rate 1, and 100 × 100 ms at any other rate.
        /// </summary>
        private int UnitChangedCounter = 0, SleepMs = 0;
        private double[] DischargeSeries = new double[1], WaveHeightAvgSeries = new double[1], WaveHeightStdDevSeries = new double[1], WaveHeightSpecSeries = new double[1],
            CrossingPeriodTimeSeries = new double[1], CrossingPeriodSpecSeries = new double[1], CrestPeriodTimeSeries = new double[1],
            CrestPeriodSpecSeries = new double[1], PeakPeriodSeries = new double[1],
            MinWaterLevelSeries = new double[1], MaxWaterLevelSeries = new double[1], MeanWaterLevelSeries = new double[1],
            MedianWaterLevelSeries = new double[1];
        /// <summary>
        /// True until the plot for that series has been created from its first usable value. After
        /// that, new values go through SetPlotValue instead.
        /// </summary>
        private bool CurrentVelocityFirstValue = true, AverageVelocityFirstValue = true, AngleFirstValue = true, AverageSNRFirstValue = true,
            AverageSignalLevelFirstValue = true, AverageLevelFirstValue = true, CurrentLevelFirstValue = true, SNRFirstValue = true, TempFirstValue = true;
        private bool DischargeFirstValue = true, WaveHeightAvgFirstValue = true, WaveHeightStdDevFirstValue = true, WaveHeightSpecFirstValue = true,
            CrossingPeriodTimeFirstValue = true, CrossingPeriodSpecFirstValue = true, CrestPeriodTimeFirstValue = true, CrestPeriodSpecFirstValue = true,
            PeakPeriodFirstValue = true, MinWaterLevelFirstValue = true, MaxWaterLevelFirstValue = true, MeanWaterLevelFirstValue = true,
            MedianWaterLevelFirstValue = true;
        /// <summary>
        /// Recording state of the CSV button. It starts as Init, the enum's first member, so the
        /// first click asks for a file.
        /// </summary>
        private ButtonRecordStatus ButtonRecord;
        /// <summary>
        /// RecordDataFilePath is the path chosen in the save dialog; CreateCsvHeader writes it and
        /// AppendToCsv appends to it. CurrentValueString is the formatted text of the value
        /// currently handled in SetValueAndUnit.
        /// </summary>
        private string RecordDataFilePath = "", CurrentValueString = "";
        /// <summary>
        /// Child indexes in wrappanel_icon of the icons that start collapsed, recorded by
        /// PutIconInStackPanel.
        /// </summary>
        public List<int> CollapsedIconIndex = new List<int>();
        /// <summary>
        /// button_expand_Clicked reads this flag to hide (true) or show (false) DataCollapsed-type
        /// icons, then inverts it. Two clicks in a row therefore reapply visibility and leave the
        /// flag as it was.
        /// </summary>
        private bool DataCollapsed = true;
        private Button button_expand = new Button();
        /// <summary>
        /// 64 binary digits assembled from four 16-bit totalizer words on RS-485 Modbus, then
        /// parsed as one unsigned 64-bit number.
        /// </summary>
        private char[] TotalizerChar = new char[64];
        /// <summary>
        /// Count the parts of a split value received; a value counts as complete when its counter
        /// reaches 2. VelocityMergeCnt is shared by average and current velocity.
        /// </summary>
        private int VelocityMergeCnt = 0, LevelMergeCnt = 0, DischargeMergeCnt = 0, DistanceMergeCnt = 0;
        /// <summary>
        /// TotalizerModbusCnt counts received totalizer words up to 4. ActiveTimeCnt counts
        /// active-time words up to 2.
        /// </summary>
        private int TotalizerModbusCnt = 0, ActiveTimeCnt = 0;
        private string TotalizerModbusValue = "", ActiveTimeValue = "";
        /// <summary>
        /// 32 binary digits for the two 16-bit active-time words.
        /// </summary>
        private char[] ActiveTimeChar = new char[32];
        /// <summary>
        /// Init means no file has been chosen yet. Recording appends a row after every incoming
        /// value. NotRecording is paused, with the file kept.
        /// </summary>
        enum ButtonRecordStatus
        {
            Init, Recording, NotRecording
        }

        /// <summary>
        /// Builds only the XAML content. Without properties and an interface, InitFunc never runs.
        /// </summary>
        public DeviceDataPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the device context and derives Frequency and the unit-change pause from the
        /// model, connection and firmware. It then builds the plots and icons on the page's
        /// dispatcher thread.
        /// </summary>
        public DeviceDataPage(List<DeviceProperty> properties, string deviceName, SerialInterface serialInterface, string fwVersion, string measurementFreq, string specialTye, ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();
            this.DeviceName = deviceName;
            this.Properties = properties;
            this.SerialInterface = serialInterface;
            this.Connection = serialInterface.Connection;
            this.SpecialType = specialTye;
            this.ChannelProfilePage = channelProfilePage;
            this.FWVersion = fwVersion;
            this.button_startStopRecording.Content = "Start recording data";
            // Only the LX-80 can run at a rate other than 1. Over RS-485 Modbus, firmware below
            // 239 is fixed at rate 1. The version has its dots removed, so "2.3.8" becomes 238 and
            // gives rate 1, while "2.4.0" becomes 240 and uses measurementFreq. Any other
            // non-digit character makes Convert.ToInt32 throw FormatException.
            if (deviceName == "LX-80")
            {
                if (Connection == ConnectionType.RS485ModbusConnection)
                {
                    if (Convert.ToInt32(FWVersion.Replace(".",""))<239)
                    {
                        Frequency = 1;
                    }
                    else
                    {
                        double freq = 0;
                        // The result of IsFloat is not checked, so freq keeps whatever the call
                        // leaves in it. Convert.ToInt32 then rounds it to an int, so "10.0" gives
                        // 10.
                        RegexFloatMatch.IsFloat(measurementFreq, out freq);
                        Frequency = Convert.ToInt32(freq);
                    }
                }
                else
                {
                    double freq = 0;
                    RegexFloatMatch.IsFloat(measurementFreq, out freq);
                    Frequency = Convert.ToInt32(freq);
                }          
            }
            else
            {
                Frequency = 1;
            }

            // Any rate other than 1 gets the 100-value, 100 ms unit-change pause.
            if (Frequency == 1)
            {
                UnitChangedCounter = 10;
                SleepMs = 750;
            }
            else
            {
                UnitChangedCounter = 100;
                SleepMs = 100;
            }

            // MaxVelocity is set to whatever MainWindow.MaxVelocityDictionary holds.
            // TransformNeedle reads it and may clear it.
            MaxVelocity = MainWindow.MaxVelocityDictionary;

            //Create different data pages:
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
        }

        /// <summary>
        /// Builds the page: the plot set first, then one icon per displayable data property, then
        /// the RS-232 and totalizer visibility rules, and finally collapses the collapsible icons.
        /// Plots must exist before icons because PutIconInStackPanel runs each initial value
        /// through SetValueAndUnit, which uses the plot fields.
        /// </summary>
        private void InitFunc()
        {
            // Appends one empty entry to each of MainWindow's per-device lists, so every page
            // created adds one slot. An empty string is later treated as "unit not yet known" and
            // triggers SettingsPage.GetUnit.
            mw.DirectionFilters.Add("");
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");
            
            // The device name selects the plot set. Any other name creates no plots and leaves
            // Plots empty.
            if (DeviceName == "RSS-2-300 W")
            {
                PlotsRSSW();
            }
            else if (DeviceName == "LX-80")
            {
                PlotsLX80();
            }
            else if (DeviceName == "RSS-2-300 WL")
            {
                PlotsRSSWL();
            }

            string name = "";
            // i counts the icons added, so it equals each icon's child index in wrappanel_icon;
            // CollapsedIconIndex records that index.
            int i = 0; //counter for index for collapsed data
            
            // The expand button is built here and added after all icons. HideIcons,
            // UpdateProperties and the CSV methods rely on it being the last child.
            button_expand.Height = 110;
            button_expand.Width = 30;
            button_expand.Margin = new Thickness(0, 0, 0, 25);
            button_expand.Style = this.Resources["myButton"] as Style;
            button_expand.Content = "⮞⮞";
            button_expand.Click += button_expand_Clicked;

            // Every DeviceData property is subscribed. Unsplit names get an icon under their own
            // name, with two exceptions: wave height, period and water level values get one only
            // at rate 10, and all "Total" properties share one "Total volume" icon. Names
            // containing "part" are the integer or decimal registers of one value, and each family
            // gets one icon with the base name.
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetType() == PropertyType.DeviceData)
                {
                    // Subscribed before the icon decision, so values for properties without their
                    // own icon still reach UpdateProperties. There they are applied only to icons
                    // whose names they contain.
                    dP.NewPropertyData += new DeviceProperty.NewDeviceDataHandler(DeviceProperty_OnNewData);
                    name = dP.GetName();
                    if (!name.Contains("part"))
                    {
                        if(!name.Contains("wave height") && !name.Contains("period") && !name.Contains("water level") && !name.Contains("Total"))
                        {
                            PutIconInStackPanel(name, dP, i);
                            i++;
                        }
                        else if(name.Contains("Total") && !TotalizerPageAdded)
                        {
                            PutIconInStackPanel("Total volume", dP, i);
                            i++;
                            TotalizerPageAdded = true;
                        }
                        else if(Frequency == 10)
                        {
                            PutIconInStackPanel(name, dP, i);
                            i++;
                        }
                    }
                    else
                    {
                        if (name.Contains("Average level") && !AverageLevelPageAdded)
                        {
                            PutIconInStackPanel("Average level", dP, i);
                            i++;
                            AverageLevelPageAdded = true;
                        }
                        else if (name.Contains("Average distance") && !AverageDistancePageAdded)
                        {
                            PutIconInStackPanel("Average distance", dP, i);
                            i++;
                            AverageDistancePageAdded = true;
                        }
                        if (name.Contains("Current level") && !CurrentLevelPageAdded)
                        {
                            PutIconInStackPanel("Current level", dP, i);
                            i++;
                            CurrentLevelPageAdded = true;
                        }
                        else if (name.Contains("Current distance") && !CurrentDistancePageAdded)
                        {
                            PutIconInStackPanel("Current distance", dP, i);
                            i++;
                            CurrentDistancePageAdded = true;
                        }
                        else if (name.Contains("Discharge") && !DischargePageAdded)
                        {
                            PutIconInStackPanel("Discharge", dP, i);
                            i++;
                            DischargePageAdded = true;
                        }
                        else if (name.Contains("Average velocity") && !name.Contains("SNR") && !AvgVelPageAdded)
                        {
                            PutIconInStackPanel("Average velocity", dP, i);
                            i++;
                            AvgVelPageAdded = true;
                        }
                        else if (name.Contains("Current velocity") && !CurrVelPageAdded)
                        {
                            PutIconInStackPanel("Current velocity", dP, i);
                            i++;
                            CurrVelPageAdded = true;
                        }
                        else if (name.Contains("Total") && !TotalizerPageAdded)
                        {
                            PutIconInStackPanel("Total volume", dP, i);
                            i++;
                            TotalizerPageAdded = true;
                        }
                        else if (name.Contains("area") && !AreaPageAdded)
                        {
                            PutIconInStackPanel("Cross-section area", dP, i);
                            i++;
                            AreaPageAdded = true;
                        }
                            
                    }

                }
            }
            
            wrappanel_icon.Children.Add(button_expand);
            // Pumps pending Windows messages. The calling thread then sleeps for half a second
            // before the visibility rules are applied.
            System.Windows.Forms.Application.DoEvents();

            Thread.Sleep(500);

            InitWrapPanel();

            //collapse data
            DataCollapsed = true;
            // The click is raised with DataCollapsed true. It hides DataCollapsed-type icons,
            // shows "⮞⮞" and sets DataCollapsed to false, so the user's next click expands them.
            button_expand.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        /// <summary>
        /// Wraps a DataIconPage in a Frame and picks its drawing and help tooltip from the icon
        /// page's resources by name. It sets the layout and shows the property's current value
        /// through the same SetValueAndUnit path as live data, so this step can already create
        /// plots. i is the child index the frame will get.
        /// </summary>
        private void PutIconInStackPanel(string name, DeviceProperty dP, int i)
        {
            DataIconPage dataIconPage = new DataIconPage(SerialInterface);
            Frame frame = new Frame();
            dataIconPage.textblock_name.Text = name;
            dataIconPage.contentControl_icon.Content = dataIconPage.Resources[dataIconPage.GetCanvasName(name)];
            dataIconPage.tooltip_icon.Content = dataIconPage.Resources[dataIconPage.GetHelpName(name)];
            InitIcon(dataIconPage, name);
            SetValueAndUnit(name, dP.GetValueString(), dataIconPage);

            frame.Content = dataIconPage;

            // DataCollapsed icons start hidden and are remembered by index. DataNotShown icons are
            // hidden without being recorded.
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
        /// Chooses the icon layout by name. Numeric readings show a 30 pt value beside a 16 pt
        /// unit, and "Total" gets the totalizer layout. Everything else shows one 30 pt combined
        /// text. Because &amp;&amp; binds tighter than ||, "Signal level" is excluded from the
        /// level test only, so it gets combined text.
        /// </summary>
        private void InitIcon(DataIconPage page, string name)
        {
            if (name.Contains("velocity") || name.Contains("SNR") || name.Contains("distance") || name == "Discharge" 
                || name.Contains("level") && name != "Signal level" || name == "Significant wave height" || name == "Zero up-crossing period"
                || name == "Standard deviation" || name.Contains("area"))
            {
                SetFontSize(page, 30, 16, 0);
            }
            else if (name.Contains("Total"))
            {
                SetTotalVolumePage(page);
            }
            else
            {
                SetFontSize(page, 0, 0, 30);
            }
        }

        /// <summary>
        /// Applies two device settings to visibility. "RS-232 settings" values 0 to 3 act as two
        /// flags: 1 and 3 hide the wave graphs and wave icons, 2 and 3 hide the tilt angle icons, 0
        /// shows both, and other values change nothing. The "Total volume" icon is shown only when
        /// "Totalizer calculation" is "1". The property's type is updated to match, so later expand
        /// clicks keep that state.
        /// </summary>
        private void InitWrapPanel()
        {
            foreach(DeviceProperty dP in Properties)
            {
                if(dP.GetName() == "RS-232 settings")
                {
                    string value = dP.GetValueString();
                    
                    if(value == "0")
                    {
                        HideGraphs(false);
                        HideIcons(false, false);
                    }
                    else if(value == "1")
                    {
                        HideGraphs(true);
                        HideIcons(true, false);
                    }
                    else if(value == "2")
                    {
                        HideGraphs(false);
                        HideIcons(false, true);
                    }
                    else if(value == "3")
                    {
                        HideGraphs(true);
                        HideIcons(true, true);
                    }
                }
                else if(dP.GetName().Contains("Total volume"))
                {
                    // Within this page, only the icon prepared by SetTotalVolumePage gets
                    // textblock_totalizerName set to "Total volume".
                    foreach (FrameworkElement ele in wrappanel_icon.Children)
                    {
                        if (ele.GetType() == typeof(Frame))
                        {
                            Frame frame = (Frame)ele;

                            if (((DataIconPage)frame.Content).textblock_totalizerName.Text == "Total volume")
                            {
                                foreach (DeviceProperty dP1 in Properties)
                                {
                                    if (dP1.GetName() == "Totalizer calculation")
                                    {
                                        if (dP1.GetValueString() == "1")
                                        {
                                            frame.Visibility = Visibility.Visible;
                                            dP.SetSettingOrDataType(SettingOrDataType.DataVisible);
                                        }
                                        else
                                        {
                                            frame.Visibility = Visibility.Collapsed;
                                            dP.SetSettingOrDataType(SettingOrDataType.DataNotShown);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //collapse or show page again to updat the sizes of the icons
                    button_expand.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                    // Each click inverts DataCollapsed, so this second click restores it while the
                    // visibility set by the first click stays applied.
                    button_expand.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                }
            }
        }
        /// <summary>
        /// Shows or hides the plot pages whose title contains "Wave" or "wave": the three wave
        /// plots an LX-80 gets at rate 10. It sets the PlotPage's own Visibility and leaves the
        /// Frame as it is. Every child of stackpanel_graphs is assumed to be a Frame holding a
        /// PlotPage.
        /// </summary>
        public void HideGraphs(bool hide)
        {
            foreach (object obj in stackpanel_graphs.Children)
            {
                Frame frame = (Frame)obj;
                PlotPage page = (PlotPage)frame.Content;
                if (page.textblock_Title.Text.Contains("Wave") || page.textblock_Title.Text.Contains("wave"))
                {
                    if (hide)
                    {
                        page.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        page.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the SettingOrDataType of wave and tilt angle properties whose names equal an
        /// icon's name. After each change it raises the expand button twice, so visibility is
        /// reapplied and DataCollapsed ends where it started. A hidden property becomes
        /// DataNotShown.
        /// </summary>
        public void HideIcons(bool hideWave, bool hideAngle)
        {
            // A local copy taken from the last child, which InitFunc made the expand button. It
            // shadows the field of the same name.
            Button button_expand = (Button)wrappanel_icon.Children[wrappanel_icon.Children.Count-1];

            foreach (FrameworkElement ele in wrappanel_icon.Children)
            {
                if (ele.GetType() == typeof(Frame))
                {
                    Frame frame = (Frame)ele;
                    string page_name = ((DataIconPage)frame.Content).textblock_name.Text;

                    foreach (DeviceProperty dP in Properties)
                    {
                        string dP_name = dP.GetName();
                        if (page_name == dP_name)
                        {
                            if (dP_name == "Significant wave height")
                            {
                                if (hideWave)
                                {
                                    dP.SetSettingOrDataType(SettingOrDataType.DataNotShown);
                                }
                                else
                                {
                                    dP.SetSettingOrDataType(SettingOrDataType.DataVisible);
                                }
                                button_expand.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                                button_expand.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                            }
                            else if(dP_name == "Zero up-crossing period")
                            {
                                if (hideWave)
                                {
                                    dP.SetSettingOrDataType(SettingOrDataType.DataNotShown);
                                }
                                else
                                {
                                    //mark as collapsed data so it is shown only when data is expanded
                                    dP.SetSettingOrDataType(SettingOrDataType.DataCollapsed);
                                }
                                button_expand.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                                button_expand.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));

                            }
                            else if (dP_name.Contains("tilt angle"))
                            {
                                if (hideAngle)
                                {
                                    dP.SetSettingOrDataType(SettingOrDataType.DataNotShown);
                                }
                                else
                                {
                                    dP.SetSettingOrDataType(SettingOrDataType.DataVisible);
                                }
                                button_expand.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                                button_expand.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A size of 0 collapses that text block instead of sizing it. For example, (30, 16, 0)
        /// shows the value and unit separately and hides the combined text, while (0, 0, 30) does
        /// the reverse.
        /// </summary>
        private void SetFontSize(DataIconPage page, int dataFontSize, int unitFontSize, int dataAndUnitFontSize)
        {
            if (dataFontSize != 0)
            {
                page.textblock_dataValue.FontSize = dataFontSize;
            }
            else
            {
                page.textblock_dataValue.Visibility = Visibility.Collapsed;
            }

            if(unitFontSize != 0)
            {
                page.textblock_dataUnit.FontSize = unitFontSize;
            }
            else
            {
                page.textblock_dataUnit.Visibility= Visibility.Collapsed;
            }

            if(dataAndUnitFontSize != 0)
            {
                page.textblock_dataValueAndUnit.FontSize = dataAndUnitFontSize;
            }
            else
            {
                page.textblock_dataValueAndUnit.Visibility= Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the name's and background's space in the layout. The
        /// "Total volume" text set here is the marker InitWrapPanel looks for.
        /// </summary>
        private void SetTotalVolumePage(DataIconPage page)
        {
            page.textblock_name.Visibility = Visibility.Hidden;
            page.viewbox_background.Visibility = Visibility.Hidden;
            page.button_totalizerReset.Visibility = Visibility.Visible;
            page.textblock_totalizerName.Text = "Total volume";
        }

        /// <summary>
        /// Each plot is wrapped in its own Frame in stackpanel_graphs, the shape HideGraphs
        /// expects.
        /// </summary>
        private void AddPlotToStackPanel(PlotPage plot, string title)
        {
            Frame frame = new Frame();
            plot.textblock_Title.Text = title;
            frame.Content = plot;
            stackpanel_graphs.Children.Add(frame);
        }

        /// <summary>
        /// Plots for the RSS-2-300 W: velocity, tilt angle and radar signals. Adding them to Plots
        /// lets SetPlotAxes set their axes once a device is connected.
        /// </summary>
        private void PlotsRSSW()
        {
            PlotVelocity = new PlotPage(this);
            PlotAngle = new PlotPage(this);
            PlotRadarSignals = new PlotPage(this);

            AddPlotToStackPanel(PlotVelocity, "Flow velocity");
            AddPlotToStackPanel(PlotAngle, "Tilt angle");
            AddPlotToStackPanel(PlotRadarSignals, "Radar signals");

            Plots.Add(PlotVelocity);
            Plots.Add(PlotAngle);
            Plots.Add(PlotRadarSignals);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// LX-80 plots: level, SNR and temperature always. The three wave plots are added only when
        /// the firmware is 237 or later (dots removed, so "2.3.7" gives 237) and the rate is
        /// exactly 10.
        /// </summary>
        private void PlotsLX80()
        {
            PlotLevel = new PlotPage(this);
            PlotSNRL = new PlotPage(this);
            PlotTemp = new PlotPage(this);

            AddPlotToStackPanel(PlotLevel, "Water level");
            AddPlotToStackPanel(PlotSNRL, "SNR");
            AddPlotToStackPanel(PlotTemp, "Device temperature");

            Plots.Add(PlotLevel);
            Plots.Add(PlotSNRL);
            Plots.Add(PlotTemp);

            if (Convert.ToInt32(FWVersion.Replace(".", "")) >= 237)
            {
                if(Frequency == 10)
                {
                    PlotWaveHeight = new PlotPage(this);
                    PlotPeriods = new PlotPage(this);
                    PlotWaterLevel = new PlotPage(this);

                    AddPlotToStackPanel(PlotWaveHeight, "Significant wave height");
                    AddPlotToStackPanel(PlotPeriods, "Wave periods");
                    AddPlotToStackPanel(PlotWaterLevel, "Wave statistical parameters");

                    Plots.Add(PlotWaveHeight);
                    Plots.Add(PlotPeriods);
                    Plots.Add(PlotWaterLevel);
                }
            }
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// RSS-2-300 WL plots. The level SNR and temperature plots are always created, so those
        /// fields are never null. They are shown and listed in Plots only when SpecialType is not
        /// "WL_modbus_L".
        /// </summary>
        private void PlotsRSSWL()
        {
            PlotDischarge = new PlotPage(this);
            PlotVelocity = new PlotPage(this);
            PlotLevel = new PlotPage(this);
            PlotAngle = new PlotPage(this);
            PlotRadarSignals = new PlotPage(this);
            PlotSNRL = new PlotPage(this);
            PlotTemp = new PlotPage(this);

            AddPlotToStackPanel(PlotDischarge, "Discharge");
            AddPlotToStackPanel(PlotVelocity, "Flow velocity");
            AddPlotToStackPanel(PlotLevel, "Water level");
            AddPlotToStackPanel(PlotAngle, "Tilt angle");
            AddPlotToStackPanel(PlotRadarSignals, "Radar signals");

            Plots.Add(PlotDischarge);
            Plots.Add(PlotVelocity);
            Plots.Add(PlotLevel);
            Plots.Add(PlotAngle);
            Plots.Add(PlotRadarSignals);

            if(SpecialType != "WL_modbus_L")
            {
                AddPlotToStackPanel(PlotSNRL, "Level SNR");
                AddPlotToStackPanel(PlotTemp, "Device temperature");

                Plots.Add(PlotSNRL);
                Plots.Add(PlotTemp);

            }
            
            System.Windows.Forms.Application.DoEvents();
        }


        /// <summary>
        /// Handler for every subscribed data property. It normalises the property name and hands
        /// the name and value to UpdateProperties on the dispatcher thread.
        /// </summary>
        private void DeviceProperty_OnNewData(object sender, DataPropertyNewDataArgs e)
        {
            DeviceProperty dp = (DeviceProperty)sender;
            object obj = e.Data;
            string propertyValue = "";
            string propertyName = "";


            // e.Data is converted to its string form; every later step parses text.
            propertyValue = obj.ToString(); //data values read by device

            if (!dp.GetName().Contains("part"))
            {
                propertyName = dp.GetName();
            }
            else
            {
                //get only menu name without the integer/decimal part suffix
                string[] nameArray = dp.GetName().Split(new string[] { " " }, StringSplitOptions.None);
                // Only the trailing word is dropped. "Average level integer part" (4 words)
                // becomes "Average level integer", which later steps recognise through "integer"
                // or "decimal". A three-word name such as "Discharge decimal part" becomes
                // "Discharge decimal". Other word counts leave the name empty.
                if(nameArray.Length == 3)
                {
                    propertyName = nameArray[0] + " " + nameArray[1];
                }
                else if(nameArray.Length == 4)
                {
                    propertyName = nameArray[0] + " " + nameArray[1] + " " + nameArray[2];
                }
                
            }

            // Invoke blocks the raising thread until the update, including any CSV append, has
            // finished.
            this.Dispatcher.Invoke(() =>
            {
                UpdateProperties(propertyName, propertyValue);
            });
        }

        /// <summary>
        /// Finds the icons whose name is contained in the incoming name and updates them, then
        /// appends a CSV row while recording. A partial name such as "Current level integer"
        /// reaches the "Current level" icon through Contains.
        /// </summary>
        private void UpdateProperties(string name, string value)
        {
            //updates values in wrap panel as well as plot data if present
            int frameCount = wrappanel_icon.Children.OfType<Frame>().Count();
            // Only the first frameCount children are visited. This works because all Frames come
            // before the expand button.
            for (int i = 0; i < frameCount; i++)
            {
                Frame frame = (Frame)wrappanel_icon.Children[i];
                DataIconPage page = (DataIconPage)frame.Content; // find page corresponding to event property
                if (page != null)
                {
                    // Every icon whose name is contained in the incoming name is updated, so one
                    // value can update more than one icon.
                    if (name.Contains(page.textblock_name.Text))
                    {
                        // Names with SNR must match exactly, so "Average velocity SNR" updates
                        // only its own icon and not the "Average velocity" one.
                        if (name.Contains("SNR"))
                        {
                            if (name == page.textblock_name.Text)
                            {
                                SetValueAndUnit(name, value, page);
                            }
                        }
                        else
                        {
                            SetValueAndUnit(name, value, page);
                        }
                    }
                }
            }

            // One row is appended per incoming value, not per measurement cycle. A false result
            // pauses recording; it comes either from a write error or from having no visible
            // values.
            if (ButtonRecord == ButtonRecordStatus.Recording)
            {
                if (!AppendToCsv())
                {
                    ButtonRecord = ButtonRecordStatus.NotRecording;
                    button_startStopRecording.Content = "Resume recording data";
                }
            }
        }


        /// <summary>
        /// For each plot without an axis length, sets one and raises a click on the plot's
        /// button_5. The argument is true only over RS-485 Modbus for LX-80 and RSS-2-300 WL. The
        /// flags are read again afterwards and ANDed, so the result is true only when every plot
        /// reports its axes set; an empty list gives true.
        /// </summary>
        private bool SetPlotAxes(List<PlotPage> Plots)
        {
            bool allPlotAxesSet = true;
            foreach (PlotPage pp in Plots)
            {
                if (!pp.axisLengthSet)
                {
                    if (Connection == ConnectionType.RS485ModbusConnection)
                    {
                        if(DeviceName == "LX-80" || DeviceName == "RSS-2-300 WL")
                        {
                            pp.SetAxisLength(true);
                        }
                        else
                        {
                            pp.SetAxisLength(false);
                        }
                    }
                    else
                    {
                        pp.SetAxisLength(false);
                    }
                    pp.button_5.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                }
                allPlotAxesSet &= pp.axisLengthSet;
            }
            return allPlotAxesSet;
        }

        /// <summary>
        /// Central formatter. It picks a branch by property name, writes the icon text and unit,
        /// merges split integer/decimal values and feeds the plots. Branch order matters because
        /// the tests use Contains. Velocity excludes SNR names, and SNR comes before level so
        /// "Level SNR" is not treated as a level. Level excludes "Signal level" and names
        /// containing "water".
        /// </summary>
        private void SetValueAndUnit(string name, string value, DataIconPage page)
        {
            //when unit changed, ignore data values for one second so they don't reconvert the unit changed 
            if (mw.SelectedDeviceIndex != -1 && mw.SelectedSettingsAndDataPage.Count > mw.SelectedDeviceIndex)
            {
                SettingsPage = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex].SettingsPage;
            } 

            if (SettingsPage != null)
            {
                // While SettingsPage.UnitChanged is set, values with exactly these names are
                // dropped. Each of the first UnitChangedCounter values sleeps SleepMs; the next
                // one clears the flag, resets the counter and is dropped too. At rate 1 that is 11
                // values and 7.5 s of sleeping. Split names such as "Current level integer" are
                // not in the list and pass through.
                if (SettingsPage.UnitChanged && (name == "Current velocity"
                    || name == "Average velocity" || name == "Current level" || name == "Average level"
                    || name == "Discharge" || name == "Total volume"))
                {
                    if (UnitChangedCounter > 0)
                    {
                        // The sleep runs on the calling thread, which for live data is the
                        // dispatcher thread.
                        Thread.Sleep(SleepMs);
                        UnitChangedCounter--;
                        return;
                    }
                    else
                    {
                        SettingsPage.UnitChanged = false;
                        if (Frequency == 1)
                        {
                            UnitChangedCounter = 10;
                        }
                        else
                        {
                            UnitChangedCounter = 100;
                        }
                        return;
                    }
                }
            }

            // Starts as the raw value. Branches replace it with the formatted text used for icons,
            // the needle and plotting.
            CurrentValueString = value;
            // Plot axes are set up only once at least one connected device is listed in
            // MainWindow, and never again after all plots succeed.
            if (mw.stackpanel_ConnectedDevices.Children.Count > 0)
            {
                if (!AllPlotsSet)
                {
                    AllPlotsSet = SetPlotAxes(Plots);
                }
            }
            double data;
            if (name.Contains("velocity") && !name.Contains("SNR"))
            {
                double velocity;                
                string velUnit = "";
                // Velocity unit of the selected device. When it is still empty,
                // SettingsPage.GetUnit("Velocity") is called, but velUnit itself stays empty for
                // this call.
                if (mw.SelectedDeviceIndex != -1 && mw.Wunits.Count > mw.SelectedDeviceIndex)
                {
                    velUnit = mw.Wunits[mw.SelectedDeviceIndex];
                    if(velUnit == "" && SettingsPage != null)
                    {
                        if (mw.SelectedDeviceIndex >= 0)
                        {
                            if (mw.SelectedDeviceIndex < mw.SelectedSettingsAndDataPage.Count)
                            {
                                SettingsPage = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex].SettingsPage;
                                SettingsPage.GetUnit("Velocity");
                            }                              
                        }                                             
                    }
                }
                
                RegexFloatMatch.IsFloat(value, out velocity);
                
                // Over RS-232 Modbus the value arrives whole. For units other than mm/s it is
                // divided by 10 and shown with one decimal, so 123 becomes 12.3. For mm/s it is
                // rounded to an integer. The merge counter is set to 2 at once.
                if (Connection == ConnectionType.RS232ModbusConnection)
                {
                    if (velUnit != "mm/s" && velUnit != "")
                    {
                        velocity /= 10;
                        CurrentValueString = velocity.ToString("0.0");
                    }
                    else
                    {
                        CurrentValueString = Convert.ToInt32(velocity).ToString();
                    }
                    VelocityMergeCnt = 2;
                }
                else 
                {

                    // Other connections deliver split parts. Each part is merged into the text
                    // already on the icon and parsed back for plotting. With no unit yet, nothing
                    // is merged and the counter does not move. The counter reaches 2 on the second
                    // velocity part since the last reset, whether that part is average or current.
                    if (velUnit != "")
                    {
                        CurrentValueString = MergeIntAndDecPart(name, value, page.textblock_dataValue.Text, velUnit);
                        page.textblock_dataValue.Text = CurrentValueString;
                        RegexFloatMatch.IsFloat(CurrentValueString, out velocity);

                        if (name.Contains("Average velocity"))
                        {
                            VelocityMergeCnt += 1;
                        }
                        else
                        {
                            VelocityMergeCnt += 1;
                        }
                    }
                }
                // TransformNeedle reads PlotVelocity, so this branch needs a model whose plot set
                // includes it.
                TransformNeedle(name, CurrentValueString, page);
                page.textblock_dataValue.Text = CurrentValueString;
                page.textblock_dataUnit.Text = Superscript(velUnit);
                data = velocity;
                // On a complete value, the first one with a known unit creates the two-series
                // velocity plot (average index 0, current index 1) and initialises the matching
                // series. Later values go into VelocityValues through SetPlotValue. Each of the
                // two series can trigger CreatePlot once, with the same pair of arrays.
                if(name.Contains("Average velocity"))
                {
                    if (VelocityMergeCnt == 2)
                    {
                        VelocityMergeCnt = 0;
                        if (AverageVelocityFirstValue)
                        {
                            if (velUnit != "")
                            {
                                AverageVelocitySeries[0] = data;
                                PlotVelocity.CreatePlot((AverageVelocitySeries, "Average velocity"), (CurrentVelocitySeries, "Current velocity"));
                                PlotVelocity.AddYAxis("", "", 1, 2);
                                PlotVelocity.InitPlot(data, velUnit, true, "Flow velocity");
                                AverageVelocityFirstValue = false;
                                VelocityUnitsSet = true;
                            }
                        }
                        else
                        {
                            PlotVelocity.SetPlotValue(data, VelocityValues, GotVelocityValues, 0, true); //average velocity
                        }
                    }
                }
                else if(name.Contains("Current velocity"))
                {
                    if (VelocityMergeCnt == 2)
                    {
                        ReportedVelocity = page.textblock_dataValue.Text; //used for the channel profile
                        VelocityMergeCnt = 0;

                        if (CurrentVelocityFirstValue)
                        {
                            if (velUnit != "")
                            {
                                CurrentVelocitySeries[0] = data;
                                PlotVelocity.CreatePlot((AverageVelocitySeries, "Average velocity"), (CurrentVelocitySeries, "Current velocity"));
                                PlotVelocity.AddYAxis("", "", 1, 2);
                                PlotVelocity.InitPlot(data, velUnit, true, "Flow Velocity", 1);
                                CurrentVelocityFirstValue = false;
                                VelocityUnitsSet = true;
                            }
                        }
                        else
                        {
                            PlotVelocity.SetPlotValue(data, VelocityValues, GotVelocityValues, 1, true); //current vel
                        }
                    }   
                }
                // Both series must have a value before a point is drawn.
                if (GotVelocityValues[0] && GotVelocityValues[1])
                {
                    PlotVelocity.PlotValues(VelocityValues, GotVelocityValues);
                }
                
            }
            else if (name == "Flow direction")
            {
                SetFlowDirectionIcon(value, page);
                value = GetDirection(value);
                page.textblock_dataValueAndUnit.Text = value;

                if(mw.SelectedDeviceIndex != -1 && mw.FlowDirection.Count > mw.SelectedDeviceIndex)
                {
                    mw.FlowDirection[mw.SelectedDeviceIndex] = value;
                }
                
            }
            else if (name.Contains("SNR"))
            {
                double data_SNR;
                // On RS-485 Modbus, devices other than the LX-80 report SNR scaled by 256. Integer
                // division keeps the whole part, so 5120 and 5375 both become 20. A non-integer
                // string makes Convert.ToInt32 throw.
                if (Connection == ConnectionType.RS485ModbusConnection)
                {
                    if(DeviceName != "LX-80")
                    {
                        int intSNR = Convert.ToInt32(value);
                        intSNR = (intSNR / 256);
                        CurrentValueString = intSNR.ToString();
                    }
                    else
                    {
                        CurrentValueString = value;
                    }
                }
                else
                {
                    CurrentValueString = value;
                }

                page.textblock_dataValue.Text = CurrentValueString;
                page.textblock_dataUnit.Text = "dB";
                data_SNR = 0;
                RegexFloatMatch.IsFloat(CurrentValueString, out data_SNR);
                data = data_SNR;
                // Average SNR feeds slot 0 of the radar signals plot; "Signal level" feeds slot 1
                // in its own branch.
                if (name == "Average SNR" || name == "Average velocity SNR")
                {
                    if (AverageSNRFirstValue)
                    {
                        AverageSNRSeries[0] = data;
                        PlotRadarSignals.CreatePlot((AverageSNRSeries, "Average SNR"), (SignalLevelSeries, "Signal level"));
                        PlotRadarSignals.AddYAxis("\nAverage SNR [dB]", "Signal level\n\n", 2, 2, 0, 1);
                        PlotRadarSignals.InitPlot(data);
                        AverageSNRFirstValue = false;
                    }
                    else
                    {
                        PlotRadarSignals.SetPlotValue(data, RadarSignalValues, GotRadarSignalValues, 0);
                    }
                    if (GotRadarSignalValues[0] && GotRadarSignalValues[1])
                    {
                        PlotRadarSignals.PlotValues(RadarSignalValues, GotRadarSignalValues);
                    }
                }
                else if(name == "SNR" || name == "Level SNR")
                {
                    if (SNRFirstValue)
                    {
                        SNRSeries[0] = data;
                        PlotSNRL.CreatePlot((SNRSeries, "SNR"));
                        PlotSNRL.AddYAxis("\nSNR [dB]");
                        PlotSNRL.InitPlot(data);
                        SNRLCnt += 1;
                        SNRFirstValue = false;
                    }
                    else
                    {
                        // At rate 1, or over RS-485, every value is plotted. Otherwise values fill
                        // a ten-slot ring. SNRLCnt is 1 after the first value, so samples 1 to 9
                        // fill slots 1 to 9, and sample 10 fills slot 0 and plots the average of
                        // all ten slots. This repeats every tenth sample.
                        if(Frequency == 1 || Connection == ConnectionType.RS485ModbusConnection)
                        {
                            PlotSNRL.SetPlotValue(data, SNRLValues, GotSNRLValues, 0);
                        }
                        else
                        {
                            int modOfSNR = SNRLCnt % 10;
                            SNRSeries10[modOfSNR] = data_SNR;
                            if (modOfSNR == 0)
                            {
                                data = GetAverage(SNRSeries10);
                                PlotSNRL.SetPlotValue(data, SNRLValues, GotSNRLValues, 0);
                            }
                            SNRLCnt += 1;
                        }
                    }

                    if (GotSNRLValues[0])
                    {
                        PlotSNRL.PlotValues(SNRLValues, GotSNRLValues);
                    }
                }

            }
            else if (name.Contains("distance") || name.Contains("level") && name != "Signal level" && !name.Contains("water"))
            {
                double dataLevelDistance;
                string levelDistanceUnit = "";
                // Level unit of the selected device. An empty entry asks SettingsPage for it
                // without changing levelDistanceUnit for this call.
                if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                {
                    levelDistanceUnit = mw.LXunits[mw.SelectedDeviceIndex];
                    if(levelDistanceUnit == "" && SettingsPage != null)
                    {
                        if (mw.SelectedDeviceIndex >= 0)
                        {
                            if (mw.SelectedDeviceIndex < mw.SelectedSettingsAndDataPage.Count)
                            {
                                SettingsPage = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex].SettingsPage;
                                SettingsPage.GetUnit("Level");
                            }
                        }                         
                    }

                }
                // Whole values are formatted by unit: m with 3 decimals, ft with 2, mm as a
                // rounded integer and any other unit with 1. For example, 1.23456 m shows 1.235.
                // Average level and distance count as complete at once.
                if (!name.Contains("integer") && !name.Contains("decimal"))
                {
                    CurrentValueString = value;
                    RegexFloatMatch.IsFloat(CurrentValueString, out dataLevelDistance);
                    if (levelDistanceUnit != "mm")
                    {
                        if (levelDistanceUnit == "m") {
                            CurrentValueString = dataLevelDistance.ToString("0.000");
                        }
                        else if(levelDistanceUnit == "ft")
                        {
                            CurrentValueString = dataLevelDistance.ToString("0.00");
                        }
                        else
                        {
                            CurrentValueString = dataLevelDistance.ToString("0.0");
                        }
                    }
                    else
                    {
                        CurrentValueString = Convert.ToInt32(dataLevelDistance).ToString();
                    }
                    page.textblock_dataValue.Text = CurrentValueString;

                    if (name.Contains("Average level"))
                    {
                        LevelMergeCnt = 2;
                    }
                    else if (name.Contains("Average distance"))
                    {
                        DistanceMergeCnt = 2;
                    }
                }
                else
                {
                    // Split parts are merged into the icon text. The counter goes 0, 1, 2, and the
                    // part after that resets it to 0 unless the plotting code below has already
                    // done so.
                    CurrentValueString = MergeIntAndDecPart(name, value, page.textblock_dataValue.Text, levelDistanceUnit);
                    page.textblock_dataValue.Text = CurrentValueString;

                    if (name.Contains("Average level"))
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
                    if (name.Contains("Average distance"))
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
                // GetLXUnit knows only the level and distance names, optionally followed by "
                // integer" or " decimal"; any other name gets no unit.
                string unit = GetLXUnit(name);
                unit = Superscript(unit);
                page.textblock_dataUnit.Text = unit;

                if (name.Contains("Average level"))
                {
                    if (LevelMergeCnt == 2)
                    {
                        ReportedLevel = page.textblock_dataValue.Text;
                    }
                }
                else if(name.Contains("Average distance"))
                {
                    // Once both distance parts are in and a velocity has been reported, the
                    // channel profile is redrawn. It uses the two displayed texts and the selected
                    // device's level and velocity units.
                    if (DistanceMergeCnt == 2)
                    {
                        ReportedDistance = page.textblock_dataValue.Text;

                        //used for the channel profile
                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex && mw.Wunits.Count > mw.SelectedDeviceIndex)
                        {
                            if (ReportedVelocity != "")
                            {
                                double distance = 0, velocity = 0;
                                RegexFloatMatch.IsFloat(ReportedDistance, out distance);
                                RegexFloatMatch.IsFloat(ReportedVelocity, out velocity);
                                ChannelProfilePage.RefreshProfile(distance, mw.LXunits[mw.SelectedDeviceIndex], velocity, mw.Wunits[mw.SelectedDeviceIndex]);
                            }
                        }
                    }
                }

                // Parsing the formatted text makes the plotted value match the shown rounding, for
                // example 1.235 rather than 1.23456.
                dataLevelDistance = 0;
                RegexFloatMatch.IsFloat(CurrentValueString, out dataLevelDistance);
                data = dataLevelDistance;

                // Current level is plotted only over RS-232 Modbus, in slot 1 of the level plot.
                // At rates other than 1 it uses the same ten-sample averaging as SNR.
                if (name.Contains("Current level") && Connection == ConnectionType.RS232ModbusConnection)
                {
                    if (CurrentLevelFirstValue) 
                    {
                        if (levelDistanceUnit != "")
                        {
                            CurrentLevelSeries[0] = data;
                            PlotLevel.CreatePlot((CurrentLevelSeries, "Current level"), (AverageLevelSeries, "Average level"));
                            PlotLevel.AddYAxis("", "", 1, 2);
                            PlotLevel.InitPlot(data, levelDistanceUnit, true, "Water level", 1);
                            CurrLevelCnt += 1;
                            CurrentLevelFirstValue = false;
                        }
                    }
                    else
                    {
                        if (Frequency == 1 || Connection == ConnectionType.RS485ModbusConnection)
                        {
                            PlotLevel.SetPlotValue(data, LevelValues, GotLevelValues, 1, true);
                        }
                        else
                        {
                            int modOfCurrLLvl = CurrLevelCnt % 10;
                            CurrentLevelSeries10[modOfCurrLLvl] = dataLevelDistance;
                            if (modOfCurrLLvl == 0)
                            {
                                data = GetAverage(CurrentLevelSeries10);
                                PlotLevel.SetPlotValue(data, LevelValues, GotLevelValues, 1, true);
                            }
                            CurrLevelCnt += 1;
                        }
                    }
                    if(GotLevelValues[0] && GotLevelValues[1])
                    {
                        PlotLevel.PlotValues(LevelValues, GotLevelValues);
                    }
                    
                }
                else if (name.Contains("Average level"))
                {
                    // The first complete average value with a known unit builds the level plot.
                    // Over RS-232 Modbus it has two series (average, current); otherwise it has
                    // one.
                    if (AverageLevelFirstValue && LevelMergeCnt == 2)
                    {
                        if (levelDistanceUnit != "")
                        {
                            if (Connection == ConnectionType.RS232ModbusConnection)
                            {
                                AverageLevelSeries[0] = data;
                                PlotLevel.CreatePlot((AverageLevelSeries, "Average level"), (CurrentLevelSeries, "Current level"));
                                PlotLevel.AddYAxis("", "", 1, 2);
                                PlotLevel.InitPlot(data, levelDistanceUnit, true, "Water level");
                                AvgLevelCnt += 1;
                                AverageLevelFirstValue = false;
                            }
                            else
                            {
                                AverageLevelSeries[0] = data;
                                PlotLevel.CreatePlot((AverageLevelSeries, "Average level"));
                                PlotLevel.AddYAxis("", "", 1, 1);
                                PlotLevel.InitPlot(data, levelDistanceUnit, true, "Water level");
                                AvgLevelCnt += 1;
                                AverageLevelFirstValue = false;
                            }

                            Thread.Sleep(100); // so both plots get axes and names set
                            LevelMergeCnt = 0;
                        }
                    }
                    else
                    {
                        // At rate 1, or at rate 10 over RS-485, each value updates the axis limits
                        // directly. Over RS-232 it fills slot 0. Otherwise, on a complete value,
                        // LevelValues is replaced by a one-element array and both flags are set,
                        // so the two-flag check below passes with a single series.
                        if (Frequency == 1 || (Frequency == 10 && Connection == ConnectionType.RS485ModbusConnection))
                        {
                            PlotLevel.SetMinMaxValue(0, data);
                            PlotLevel.SetMinMaxAxis(0, data, true);
                            if (Connection == ConnectionType.RS232ModbusConnection)
                            {
                                LevelValues[0] = data; //average lvl
                                GotLevelValues[0] = true;
                            }
                            else
                            {
                                if (LevelMergeCnt == 2)
                                {
                                    LevelValues = new double[1];
                                    LevelValues[0] = data;
                                    GotLevelValues[0] = true;
                                    GotLevelValues[1] = true;
                                    
                                    LevelMergeCnt = 0;
                                }
                            }

                        }
                        else
                        {
                            // Other rate and connection combinations average every ten complete
                            // values. A point is plotted when slot 0 of AverageLevelSeries10 is
                            // written.
                            if (LevelMergeCnt == 2)
                            {
                                int modOfAvgLvl = AvgLevelCnt % 10;
                                AverageLevelSeries10[modOfAvgLvl] = dataLevelDistance;
                                if (modOfAvgLvl == 0)
                                {
                                    data = GetAverage(AverageLevelSeries10);

                                    if (Connection == ConnectionType.RS232ModbusConnection)
                                    {
                                        LevelValues[0] = data;
                                        GotLevelValues[0] = true;
                                    }
                                    else
                                    {
                                        LevelValues = new double[1];
                                        LevelValues[0] = data;
                                        GotLevelValues[0] = true;
                                        GotLevelValues[1] = true;
                                    }
                                }
                                AvgLevelCnt += 1;
                                LevelMergeCnt = 0;
                            }
                        }

                        if (GotLevelValues[0] && GotLevelValues[1])
                        {
                            PlotLevel.PlotValues(LevelValues, GotLevelValues);
                        }
                    }
                }
            }
            else if (name.Contains("ilt angle"))
            {
                page.textblock_dataValueAndUnit.Text = value + "°";
                if (name == "Tilt angle")
                {
                    // Stored in MainWindow.TiltAngle for the selected device only when the value
                    // parses.
                    if(mw.SelectedDeviceIndex != -1 && mw.TiltAngle.Count>0 && RegexFloatMatch.IsFloat(value, out double tiltValue))
                    {
                        // The tilt angle is rounded to a whole degree.
                        mw.TiltAngle[mw.SelectedDeviceIndex] = Convert.ToInt32(tiltValue);
                    }
                    double tilt_angle = 0;
                    RegexFloatMatch.IsFloat(value, out tilt_angle);
                    // The first value only sets up the plot, with limits 0 to 360 written straight
                    // into MinValues and MaxValues. Later values are plotted immediately because
                    // the plot has one series.
                    if (AngleFirstValue)
                    {
                        AngleSeries[0] = tilt_angle;
                        PlotAngle.CreatePlot((AngleSeries, "Tilt angle"));
                        PlotAngle.MinValues[0] = 0;
                        PlotAngle.MaxValues[0] = 360;
                        PlotAngle.AddYAxis("\nTilt angle [°]");
                        PlotAngle.AddLegend();
                        AngleFirstValue = false;
                    }
                    else
                    {
                        PlotAngle.SetMinMaxAxis(0, 0, 360, 90);
                        AngleValues[0] = tilt_angle;
                        GotAngleValues[0] = true;
                        PlotAngle.PlotValues(AngleValues, GotAngleValues);
                    }


                }
            }
            else if (name == "PGA gain")
            {
                // PGA gain shows as a multiplier, so "8" becomes "x8".
                page.textblock_dataValueAndUnit.Text = "x" + value;
            }
            else if (name == "Device temperature")
            {
                // Temperature uses the same per-value or ten-sample averaging as SNR, driven by
                // TempCnt and TempSeries10.
                page.textblock_dataValueAndUnit.Text = value + "°C";
                double dataTemp = 0;
                RegexFloatMatch.IsFloat(value, out dataTemp);
                data = dataTemp;
                if (TempFirstValue)
                {
                    TempSeries[0] = data;
                    PlotTemp.CreatePlot((TempSeries, "Device temperature"));
                    PlotTemp.AddYAxis("\nDevice temperature [°C]");
                    PlotTemp.InitPlot(data);
                    TempCnt += 1;
                    TempFirstValue = false;
                }
                else
                {
                    if (Frequency == 1 || Connection == ConnectionType.RS485ModbusConnection)
                    {
                        PlotTemp.SetPlotValue(data, TempValues, GotTempValues, 0);
                    }
                    else
                    {
                        int modOfTemp = TempCnt % 10;
                        TempSeries10[modOfTemp] = dataTemp;
                        if (modOfTemp == 0)
                        {
                            data = GetAverage(TempSeries10);
                            PlotTemp.SetPlotValue(data, TempValues, GotTempValues, 0);
                        }
                        TempCnt += 1;
                    }
                }

                if (GotTempValues[0])
                {
                    PlotTemp.PlotValues(TempValues, GotTempValues);
                }
            }
            else if (name.Contains("QoS"))
            {
                //convert decimal to 4 bits and get only 2 bits corresponding to tilt sensor quality and 2 bits corresponding to temp sensor
                if(Connection == ConnectionType.RS485ModbusConnection)
                {
                    // Example: 6 is "110", padded to "0110". A QoS name containing "angle" takes
                    // the first two digits "01", giving 1; any other QoS takes "10", giving 2.
                    // Other connections pass the value through unchanged.
                    int intValue = Convert.ToInt32(value);
                    value = Convert.ToString(intValue, 2);
                    int lenghtValue = value.Length;

                    for (int i = 4; i > lenghtValue; i--)
                    {
                        value = "0" + value;
                    }

                    if (name.Contains("angle"))
                    {
                        value = value.Substring(0, 2);

                    }
                    else
                    {
                        value = value.Substring(2, 2);

                    }
                    intValue = Convert.ToInt32(value, 2);
                    value = intValue.ToString();
                }

                // SetQualityColor turns the 0 to 3 result into a colour.
                SetQualityColor(value, page);
            }
            else if (name == "Signal level")
            {
                // Signal level fills slot 1 of the radar signals plot. A point is drawn only once
                // average SNR has filled slot 0 as well.
                page.textblock_dataValueAndUnit.Text = value;
                double dataSL = 0;
                RegexFloatMatch.IsFloat(value, out dataSL);
                data = dataSL;
                if (AverageSignalLevelFirstValue)
                {
                    AverageSNRSeries[0] = data;
                    PlotRadarSignals.CreatePlot((AverageSNRSeries, "Average SNR"), (SignalLevelSeries, "Signal level"));
                    PlotRadarSignals.AddYAxis("\nAverage SNR [dB]", "Signal level\n", 2, 2, 0, 1);
                    PlotRadarSignals.InitPlot(data, "", false, "", 1, 1);
                    AverageSignalLevelFirstValue = false;
                }
                else
                {
                    PlotRadarSignals.SetPlotValue(data, RadarSignalValues, GotRadarSignalValues, 1);
                }

                if (GotRadarSignalValues[0] && GotRadarSignalValues[1])
                {
                    PlotRadarSignals.PlotValues(RadarSignalValues, GotRadarSignalValues);
                }
            }
            else if (name.Contains("Discharge"))
            {
                string unit = "";
                // Discharge unit of the selected device. An empty entry asks SettingsPage for it.
                if (mw.SelectedDeviceIndex != -1)
                {
                    unit = mw.WLDischargeUnits[mw.SelectedDeviceIndex];
                    if(unit == "" && SettingsPage != null)
                    {
                        if (mw.SelectedDeviceIndex >= 0)
                        {
                            if (mw.SelectedDeviceIndex < mw.SelectedSettingsAndDataPage.Count)
                            {
                                SettingsPage = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex].SettingsPage;
                                SettingsPage.GetUnit("Discharge");
                            }                             
                        }                        
                    }
                }

                // Whole values are shown unformatted and count as complete. For split parts, the
                // counter moves only once the plot exists, and then by 2 per part, so every part
                // yields a plot point. Before that, only a whole value can reach 2 and create the
                // plot.
                if (!name.Contains("integer") && !name.Contains("decimal"))
                {
                    CurrentValueString = value;
                    page.textblock_dataValue.Text = CurrentValueString;
                    page.textblock_dataUnit.Text = Superscript(unit);
                    DischargeMergeCnt = 2;
                }
                else
                {
                    CurrentValueString = MergeIntAndDecPart(name, value, page.textblock_dataValue.Text, unit);
                    if (!DischargeFirstValue) {
                        DischargeMergeCnt++;
                    }
                       
                    page.textblock_dataValue.Text = CurrentValueString;

                    if (!DischargeFirstValue)
                    {
                        DischargeMergeCnt += 1;
                    }
                }
                double data_discharge = 0;
                RegexFloatMatch.IsFloat(CurrentValueString, out data_discharge);
                data = data_discharge;
                if (DischargeFirstValue && DischargeMergeCnt == 2)
                {
                    if (unit != "")
                    {
                        DischargeSeries[0] = data;
                        PlotDischarge.CreatePlot((DischargeSeries, "Discharge"));
                        PlotDischarge.AddYAxis("\nDischarge");
                        PlotDischarge.InitPlot(data, unit, true, "Discharge");
                        DischargeFirstValue = false;
                        DischargeMergeCnt = 0;
                    }
                }
                else if(DischargeMergeCnt == 2)
                {
                    PlotDischarge.SetPlotValue(data, DischargeValues, GotDischargeValues, 0, true);
                    DischargeMergeCnt = 0;
                }
                
                if (GotDischargeValues[0])
                {
                    PlotDischarge.PlotValues(DischargeValues, GotDischargeValues);
                }
                
                page.textblock_dataUnit.Text = Superscript(unit);
            }
            else if (name == "Standard deviation")
            {
                // Drops the decimals when the whole part has three or more digits. The value is
                // split on "." if present, otherwise on ",". For example, "123.45" shows "123"
                // while "12.5" stays. No unit is shown.
                string[] split;

                if (value.Contains("."))
                {
                    split = value.Split(new string[] { "." }, StringSplitOptions.None);
                }
                else
                {
                    split = value.Split(new string[] { "," }, StringSplitOptions.None);
                }

                if (split != null)
                {
                    if (split[0].Length >= 3)
                    {
                        value = split[0]; //remove decimals
                    }
                }

                page.textblock_dataValue.Text = value;
                page.textblock_dataUnit.Text = "";
            }
            else if (name.Contains("Significant wave height"))
            {
                // Three significant wave height series share one plot: slot 0 from standard
                // deviation ("Significant wave height", also shown on the icon), slot 1 the
                // average and slot 2 the spectral moment. Each series' first value, once a level
                // unit is known, creates the plot. A point is drawn once all three slots are
                // filled.
                string unit = "";
                if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                {
                    unit = mw.LXunits[mw.SelectedDeviceIndex];
                }
                double dataDouble = 0;
                RegexFloatMatch.IsFloat(value, out dataDouble);
                data = dataDouble;
                if (name == "Significant wave height")
                {
                    page.textblock_dataValue.Text = value;
                    if (mw.SelectedDeviceIndex != -1)
                    {
                        page.textblock_dataUnit.Text = Superscript(mw.LXunits[mw.SelectedDeviceIndex]);
                    }                    
                    if (WaveHeightStdDevFirstValue)
                    {
                        if(unit != "")
                        {
                            WaveHeightStdDevSeries[0] = data;
                            PlotWaveHeight.CreatePlot((WaveHeightStdDevSeries, "Significant wave height calculated from standard deviation data"),
                                (WaveHeightAvgSeries, "Significant wave height as an average of 1/3 of highest waves"),
                                (WaveHeightSpecSeries, "Significant wave height calculated from spectral moment"));
                            PlotWaveHeight.AddYAxis("", "", 1, 3);
                            PlotWaveHeight.InitPlot(data, unit, true, "Wave height");
                            WaveHeightStdDevFirstValue = false;
                        }  
                    }
                    else
                    {
                        PlotWaveHeight.SetPlotValue(data, WaveHeightValues, GotWaveHeightValues, 0, true);
                    }
                }
                else if (name == "Significant wave height - average")
                {
                    if (WaveHeightAvgFirstValue)
                    {
                        if (unit != "")
                        {
                            WaveHeightAvgSeries[0] = data;
                            PlotWaveHeight.CreatePlot((WaveHeightStdDevSeries, "Significant wave height calculated from standard deviation data"),
                                (WaveHeightAvgSeries, "Significant wave height as an average of 1/3 of highest waves"),
                                (WaveHeightSpecSeries, "Significant wave height calculated from spectral moment"));
                            PlotWaveHeight.AddYAxis("", "", 1, 3);
                            PlotWaveHeight.InitPlot(data, unit, true, "Wave height", 1);
                            WaveHeightAvgFirstValue = false;
                        }
                            
                    }
                    else
                    {
                        PlotWaveHeight.SetPlotValue(data, WaveHeightValues, GotWaveHeightValues, 1, true);
                    }
                }
                else if(name == "Significant wave height - spectral moment")
                {
                    if (WaveHeightSpecFirstValue)
                    {
                        if (unit != "")
                        {
                            WaveHeightSpecSeries[0] = data;
                            PlotWaveHeight.CreatePlot((WaveHeightStdDevSeries, "Significant wave height calculated from standard deviation data"),
                                (WaveHeightAvgSeries, "Significant wave height as an average of 1/3 of highest waves"),
                                (WaveHeightSpecSeries, "Significant wave height calculated from spectral moment"));
                            PlotWaveHeight.AddYAxis("", "", 1, 3);
                            PlotWaveHeight.InitPlot(data, unit, true, "Wave height", 2);
                            WaveHeightSpecFirstValue = false;
                        }
                            
                    }
                    else
                    {
                        PlotWaveHeight.SetPlotValue(data, WaveHeightValues, GotWaveHeightValues, 2, true);
                    }
                }

                if ( GotWaveHeightValues[0] && GotWaveHeightValues[1] && GotWaveHeightValues[2])
                {
                    PlotWaveHeight.PlotValues(WaveHeightValues, GotWaveHeightValues);
                }
            }
            else if (name.Contains("period"))
            {
                double dataPeriod = 0;
                RegexFloatMatch.IsFloat(value, out dataPeriod);
                // Periods are multiplied by 10 over RS-485 Modbus before display and plotting.
                if(Connection == ConnectionType.RS485ModbusConnection)
                {
                    dataPeriod = dataPeriod * 10;
                }

                data = dataPeriod;
                // Five period series share PlotPeriods in slots 0 to 4. Only "Zero up-crossing
                // period" is shown on an icon, with unit s. These first values do not wait for a
                // unit, and a point is drawn once all five slots are filled.
                if (name == "Zero up-crossing period")
                {
                    page.textblock_dataValue.Text = dataPeriod.ToString();
                    page.textblock_dataUnit.Text = "s";
                    if (CrossingPeriodTimeFirstValue)
                    {
                        CrossingPeriodTimeSeries[0] = data;
                        PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, "Zero up-crossing period calculated from time-domain data"),
                            (CrossingPeriodSpecSeries, "Zero up-crossing period calculated from power spectrum"), (CrestPeriodTimeSeries, "Crest period calculated from time-domain data"),
                            (CrestPeriodSpecSeries, "Crest period calculated from power spectrum"), (PeakPeriodSeries, "Peak wave period"));
                        PlotPeriods.AddYAxis("Wave periods [s]", "", 1, 5);
                        PlotPeriods.InitPlot(data);
                        CrossingPeriodTimeFirstValue = false;
                    }
                    else
                    {
                        PlotPeriods.SetPlotValue(data, PeriodsValues, GotPeriodsValues, 0, true);
                    }
                }
                else if (name == "Zero up-crossing period - spectrum")
                {
                    if (CrossingPeriodSpecFirstValue)
                    {
                        CrossingPeriodSpecSeries[0] = data;
                        PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, "Zero up-crossing period calculated from time-domain data"),
                            (CrossingPeriodSpecSeries, "Zero up-crossing period calculated from power spectrum"), (CrestPeriodTimeSeries, "Crest period calculated from time-domain data"),
                            (CrestPeriodSpecSeries, "Crest period calculated from power spectrum"), (PeakPeriodSeries, "Peak wave period"));
                        PlotPeriods.AddYAxis("Wave periods [s]", "", 1, 5);
                        PlotPeriods.InitPlot(data, "", false, "", 1);
                        CrossingPeriodSpecFirstValue = false;
                    }
                    else
                    {
                        PlotPeriods.SetPlotValue(data, PeriodsValues, GotPeriodsValues, 1, true);
                    }
                }
                else if (name == "Crest period - time")
                {
                    if (CrestPeriodTimeFirstValue)
                    {
                        CrestPeriodTimeSeries[0] = data;
                        PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, "Zero up-crossing period calculated from time-domain data"),
                            (CrossingPeriodSpecSeries, "Zero up-crossing period calculated from power spectrum"), (CrestPeriodTimeSeries, "Crest period calculated from time-domain data"),
                            (CrestPeriodSpecSeries, "Crest period calculated from power spectrum"), (PeakPeriodSeries, "Peak wave period"));
                        PlotPeriods.AddYAxis("Wave periods [s]", "", 1, 5);
                        PlotPeriods.InitPlot(data, "", false, "", 2);
                        CrestPeriodTimeFirstValue = false;
                    }
                    else
                    {
                        PlotPeriods.SetPlotValue(data, PeriodsValues, GotPeriodsValues, 2, true);
                    }
                }
                else if (name == "Crest period - power spectrum")
                {
                    if (CrestPeriodSpecFirstValue)
                    {
                        CrestPeriodSpecSeries[0] = data;
                        PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, "Zero up-crossing period calculated from time-domain data"),
                            (CrossingPeriodSpecSeries, "Zero up-crossing period calculated from power spectrum"), (CrestPeriodTimeSeries, "Crest period calculated from time-domain data"),
                            (CrestPeriodSpecSeries, "Crest period calculated from power spectrum"), (PeakPeriodSeries, "Peak wave period"));
                        PlotPeriods.AddYAxis("Wave periods [s]", "", 1, 5);
                        PlotPeriods.InitPlot(data, "", false, "", 3);
                        CrestPeriodSpecFirstValue = false;
                    }
                    else
                    {
                        PlotPeriods.SetPlotValue(data, PeriodsValues, GotPeriodsValues, 3, true);
                    }
                }
                else if (name == "Peak wave period")
                {
                    if (PeakPeriodFirstValue)
                    {
                        PeakPeriodSeries[0] = data;
                        PlotPeriods.CreatePlot((CrossingPeriodTimeSeries, "Zero up-crossing period calculated from time-domain data"),
                            (CrossingPeriodSpecSeries, "Zero up-crossing period calculated from power spectrum"), (CrestPeriodTimeSeries, "Crest period calculated from time-domain data"),
                            (CrestPeriodSpecSeries, "Crest period calculated from power spectrum"), (PeakPeriodSeries, "Peak wave period"));
                        PlotPeriods.AddYAxis("Wave periods [s]", "", 1, 5);
                        PlotPeriods.InitPlot(data, "", false, "", 4);
                        PeakPeriodFirstValue = false;
                    }
                    else
                    {
                        PlotPeriods.SetPlotValue(data, PeriodsValues, GotPeriodsValues, 4, true);
                    }
                }

                if(GotPeriodsValues[0] && GotPeriodsValues[1] && GotPeriodsValues[2] && GotPeriodsValues[3] && GotPeriodsValues[4])
                {
                    PlotPeriods.PlotValues(PeriodsValues, GotPeriodsValues);
                }
            }
            else if (name.Contains("water level"))
            {
                // Minimum, maximum, mean and median water level fill slots 0 to 3 of
                // PlotWaterLevel; nothing is written to the icon text. "Median" does not contain
                // "Mean", so the two tests do not overlap.
                double dataLevel = 0;
                RegexFloatMatch.IsFloat(value, out dataLevel);
                data = dataLevel;

                string unit = "";
                if (mw.SelectedDeviceIndex != -1)
                {
                    unit = mw.LXunits[mw.SelectedDeviceIndex];
                }
                if (name.Contains("Minimum"))
                {
                    if (MinWaterLevelFirstValue)
                    {
                        if(unit != "")
                        {
                            MinWaterLevelSeries[0] = data;
                            PlotWaterLevel.CreatePlot((MinWaterLevelSeries, "Minimum water level"),
                                (MaxWaterLevelSeries, "Maximum water level"), (MeanWaterLevelSeries, "Mean water level"),
                                (MedianWaterLevelSeries, "Median water level"));
                            PlotWaterLevel.AddYAxis("", "", 1, 4);
                            PlotWaterLevel.InitPlot(data, unit, false, "Wave parameters");
                            MinWaterLevelFirstValue = false;
                        }
                            
                    }
                    else
                    {
                        PlotWaterLevel.SetPlotValue(data, WaterLevelValues, GotWaterLevelValues, 0, true);
                    }
                }
                else if (name.Contains("Maximum"))
                {
                    if (MaxWaterLevelFirstValue)
                    {
                        if (unit != "")
                        {
                            MaxWaterLevelSeries[0] = data;
                            PlotWaterLevel.CreatePlot((MinWaterLevelSeries, "Minimum water level"),
                                (MaxWaterLevelSeries, "Maximum water level"), (MeanWaterLevelSeries, "Mean water level"),
                                (MedianWaterLevelSeries, "Median water level"));
                            PlotWaterLevel.AddYAxis("", "", 1, 4);
                            PlotWaterLevel.InitPlot(data, unit, false, "Wave parameters", 1);
                            MaxWaterLevelFirstValue = false;
                        }
                            
                    }
                    else
                    {
                        PlotWaterLevel.SetPlotValue(data, WaterLevelValues, GotWaterLevelValues, 1, true);
                    }
                }
                else if (name.Contains("Mean"))
                {
                    if (MeanWaterLevelFirstValue)
                    {
                        if (unit != "")
                        {
                            MeanWaterLevelSeries[0] = data;
                            PlotWaterLevel.CreatePlot((MinWaterLevelSeries, "Minimum water level"),
                                (MaxWaterLevelSeries, "Maximum water level"), (MeanWaterLevelSeries, "Mean water level"),
                                (MedianWaterLevelSeries, "Median water level"));
                            PlotWaterLevel.AddYAxis("", "", 1, 4);
                            PlotWaterLevel.InitPlot(data, unit, false, "Wave parameters", 2);
                            MeanWaterLevelFirstValue = false;
                        }
                            
                    }
                    else
                    {
                        PlotWaterLevel.SetPlotValue(data, WaterLevelValues, GotWaterLevelValues, 2, true);
                    }
                }
                else if (name.Contains("Median"))
                {
                    if (MedianWaterLevelFirstValue)
                    {
                        if (unit != "")
                        {
                            MedianWaterLevelSeries[0] = data;
                            PlotWaterLevel.CreatePlot((MinWaterLevelSeries, "Minimum water level"),
                                (MaxWaterLevelSeries, "Maximum water level"), (MeanWaterLevelSeries, "Mean water level"),
                                (MedianWaterLevelSeries, "Median water level"));
                            PlotWaterLevel.AddYAxis("", "", 1, 4);
                            PlotWaterLevel.InitPlot(data, unit, false, "Wave parameters", 3);
                            MedianWaterLevelFirstValue = false;
                        }
                            
                    }
                    else
                    {
                        PlotWaterLevel.SetPlotValue(data, WaterLevelValues, GotWaterLevelValues, 3, true);
                    }
                }

                if (GotWaterLevelValues[0] && GotWaterLevelValues[1] && GotWaterLevelValues[2] && GotWaterLevelValues[3])
                {
                    PlotWaterLevel.PlotValues(WaterLevelValues, GotWaterLevelValues);
                }
            }
            else if (name.Contains("Total"))
            {
                // Totalizer volume. Over RS-232 Modbus it is a single unsigned 64-bit value; over
                // RS-485 Modbus it arrives as four 16-bit words named with 1 to 4.
                if (!name.Contains("time"))
                {
                    if(mw.SelectedDeviceIndex != -1 && mw.WLTotalizerUnits.Count > mw.SelectedDeviceIndex)
                    {
                        if(Connection == ConnectionType.RS232ModbusConnection)
                        {
                            // FormatNumber shortens values of 10⁹ and above to a mantissa and a
                            // power of ten.
                            page.textblock_totalizerValue.Text = FormatNumber(Convert.ToUInt64(value));
                        }
                        else if(Connection == ConnectionType.RS485ModbusConnection)
                        {
                            string binValue = Get16Bits(value);
                            int index = 0;
                            
                            // The word number is the first of "1" to "4" found in the name. A name
                            // with none of them is ignored and is not counted.
                            if (name.Contains("1"))
                            {
                                index = 1;
                                TotalizerModbusCnt += 1;
                            }
                            else if (name.Contains("2"))
                            {
                                index = 2;
                                TotalizerModbusCnt += 1;
                            }
                            else if (name.Contains("3"))
                            {
                                index = 3;
                                TotalizerModbusCnt += 1;
                            }
                            else if (name.Contains("4"))
                            {
                                index = 4;
                                TotalizerModbusCnt += 1;
                            }

                            if (index != 0)
                            {
                                // Word n is written at digit offset (4 - n) × 16. Word 4 therefore
                                // fills digits 0 to 15 (most significant) and word 1 fills digits
                                // 48 to 63 (least significant).
                                for (int i = 0; i < binValue.Length; i++)
                                {
                                    TotalizerChar[((4 - index) * 16) + i] = binValue[i];
                                }

                                // The counter counts words received, not distinct words. After
                                // four, the 64 digits are parsed as base 2 and shown through
                                // FormatNumber.
                                if (TotalizerModbusCnt == 4)
                                {
                                    TotalizerModbusValue = new string(TotalizerChar);
                                    ulong dataModbus = Convert.ToUInt64(TotalizerModbusValue, 2);
                                    page.textblock_totalizerValue.Text = FormatNumber(dataModbus);
                                    TotalizerModbusCnt = 0;
                                }
                            }
                        }
                        
                        // The unit is rewritten after every totalizer value or word, with a
                        // leading space.
                        page.textblock_totalizerUnit.Text = " " + Superscript(mw.WLTotalizerUnits[mw.SelectedDeviceIndex]);
                    }                  
                }
                else
                {
                    // Elapsed active time in seconds. Over RS-485 it arrives as two 16-bit words,
                    // placed by arrival order rather than by name. The first word received goes to
                    // digits 16 to 31 (low half) and the second to digits 0 to 15 (high half).
                    if (Connection == ConnectionType.RS232ModbusConnection)
                    {
                        page.textblock_timeElapsed.Text = FormatTime(value);
                    }
                    else
                    {
                        string binValue = Get16Bits(value);
                        ActiveTimeCnt += 1;
                        for (int i = 0; i < binValue.Length; i++)
                        {
                            ActiveTimeChar[((2 - ActiveTimeCnt) * 16) + i] = binValue[i];
                        }
                        if(ActiveTimeCnt == 2)
                        {
                            ActiveTimeValue = new string(ActiveTimeChar);
                            // Parsed as a signed 64-bit number; FormatTime then converts it again
                            // with Convert.ToInt32.
                            value = Convert.ToInt64(ActiveTimeValue, 2).ToString();
                            page.textblock_timeElapsed.Text = FormatTime(value);
                            ActiveTimeCnt = 0;
                        }
                    }
                }
            }
            else if (name.Contains("area"))
            {
                // Cross-section area is shown as received over RS-232 Modbus and merged from split
                // parts otherwise.
                if(mw.SelectedDeviceIndex != -1 && mw.WLAreaUnits.Count > mw.SelectedDeviceIndex)
                {
                    string unit = mw.WLAreaUnits[mw.SelectedDeviceIndex];
                    if(Connection == ConnectionType.RS232ModbusConnection)
                    {
                        page.textblock_dataValue.Text = value;
                    }
                    else
                    {
                        CurrentValueString = MergeIntAndDecPart(name, value, page.textblock_dataValue.Text, unit);
                        page.textblock_dataValue.Text = CurrentValueString;
                    }
                    page.textblock_dataUnit.Text = Superscript(unit);

                }
            }
        }

        /// <summary>
        /// Returns a 16-digit binary string. Convert.ToInt16 accepts -32768 to 32767 and throws
        /// OverflowException beyond that. Shorter results are left-padded with zeros, so "5" gives
        /// "0000000000000101". A 32-digit result keeps its last 16 digits.
        /// </summary>
        private string Get16Bits(string value)
        {
            value = Convert.ToString(Convert.ToInt16(value), 2);
            int lenghtValue = value.Length;
            if(lenghtValue == 32)
            {
                value = value.Substring(16, 16);
            }
            for (int i = 16; i > lenghtValue; i--)
            {
                value = "0" + value;
            }
            return value;
        }

        /// <summary>
        /// Turns a count of seconds into "d h m s" text, so 90061 gives "1d 1h 1m 1s". Below 60 the
        /// original string is kept and a space precedes "s", as in "0d 0h 0m 45 s".
        /// </summary>
        private string FormatTime(string value)
        {
            
            string timeElapsed = "";
            int intValue = Convert.ToInt32(value);
            if(intValue < 60)
            {
                timeElapsed = "0d 0h 0m " + value + " s";
            }
            else if(intValue >= 60 && intValue < 3600)
            {
                int m = intValue / 60;
                int s = intValue % 60;
                timeElapsed = "0d 0h " + m.ToString() + "m " + s.ToString() + "s";
            }
            else if(intValue >= 3600 && intValue < 86400)
            {
                int h = intValue / 3600;
                int m = (intValue % 3600) / 60;
                int s = (intValue % 3600) % 60;
                timeElapsed = "0d " + h.ToString() + "h " + m.ToString() + "m " + s.ToString() + "s";
            }
            else if(intValue >= 86400)
            {
                int d = intValue / 86400;
                int h = (intValue % 86400) / 3600;
                int m = ((intValue % 86400) % 3600) / 60;
                int s = ((intValue % 86400) % 3600) % 60;
                timeElapsed = d.ToString() + "d " + h.ToString() + "h " + m.ToString() + "m " + s.ToString() + "s";
            }

            return timeElapsed;
        }

        /// <summary>
        /// Below 10⁹ the number is shown in full. Larger values fall into bands of 10⁹, 10¹⁰, 10¹¹,
        /// and 10¹² or more. The scaled double is printed, split at the separator it contains, and
        /// its fraction is cut so whole and fraction digits total at most 9. The power is then
        /// appended and the text goes through Superscript. For example, 2500000000 produces
        /// "2.5*10⁹" before Superscript.
        /// </summary>
        private string FormatNumber(ulong value)
        {
            
            string formatedValue = "";
            if (value >= Math.Pow(10, 9) && value < Math.Pow(10, 10))
            {
                double valueGig = value * (Math.Pow(10, -9));
                formatedValue = valueGig.ToString();
                string decSep = "";

                if (formatedValue.Contains("."))
                {
                    decSep = ".";
                }
                else if(formatedValue.Contains(","))
                {
                    decSep = ",";
                }
                // Splits on the separator the current culture actually printed, "." or ",".
                string[] valueSplit = formatedValue.Split(new string[] { decSep }, StringSplitOptions.None);
                string valueSplit0 = valueSplit[0];
                string valueSplit1 = valueSplit.Length > 1 ? valueSplit[1] : "";
                int lenght = valueSplit0.Length;
                // The fraction is cut, not rounded, to 9 minus the whole-part length. In this band
                // the mantissa lies from 1 up to 10, leaving at most 8 fraction digits.
                valueSplit1 = valueSplit1.Substring(0, Math.Min(valueSplit1.Length, 9 - lenght));
                formatedValue = Superscript(valueSplit0 + decSep + valueSplit1 + "*10⁹");
            }
            else if(value >= Math.Pow(10, 10) && value < Math.Pow(10, 11))
            {
                double valueTen = value * (Math.Pow(10, -10));
                formatedValue = valueTen.ToString();
                string decSep = "";

                if (formatedValue.Contains("."))
                {
                    decSep = ".";
                }
                else if (formatedValue.Contains(","))
                {
                    decSep = ",";
                }
                string[] valueSplit = formatedValue.Split(new string[] { decSep }, StringSplitOptions.None);
                string valueSplit0 = valueSplit[0];
                string valueSplit1 = valueSplit.Length > 1 ? valueSplit[1] : "";
                int lenght = valueSplit0.Length;
                valueSplit1 = valueSplit1.Substring(0, Math.Min(valueSplit1.Length, 9 - lenght)); 
                formatedValue = Superscript(valueSplit0 + decSep + valueSplit1 + "*10¹⁰");
            }
            else if(value >= Math.Pow(10, 11) && value < Math.Pow(10, 12))
            {
                double valueHun = value * (Math.Pow(10, -11));
                formatedValue = valueHun.ToString();
                string decSep = "";

                if (formatedValue.Contains("."))
                {
                    decSep = ".";
                }
                else if (formatedValue.Contains(","))
                {
                    decSep = ",";
                }
                string[] valueSplit = formatedValue.Split(new string[] { decSep }, StringSplitOptions.None);
                string valueSplit0 = valueSplit[0];
                string valueSplit1 = valueSplit.Length > 1 ? valueSplit[1] : "";
                int lenght = valueSplit0.Length;
                valueSplit1 = valueSplit1.Substring(0, Math.Min(valueSplit1.Length, 9 - lenght));
                formatedValue = Superscript(valueSplit0 + decSep + valueSplit1 + "*10¹¹");
            }
            else if(value >= Math.Pow(10,12))
            {
                double valueK = value * (Math.Pow(10, -12));
                formatedValue = valueK.ToString();
                string decSep = "";

                if (formatedValue.Contains("."))
                {
                    decSep = ".";
                }
                else if (formatedValue.Contains(","))
                {
                    decSep = ",";
                }
                string[] valueSplit = formatedValue.Split(new string[] { decSep }, StringSplitOptions.None);
                string valueSplit0 = valueSplit[0];
                string valueSplit1 = valueSplit.Length > 1 ? valueSplit[1] : "";
                int lenght = valueSplit0.Length;
                valueSplit1 = valueSplit1.Substring(0, Math.Min(valueSplit1.Length, Math.Max(0, 9 - lenght)));
                formatedValue = Superscript(valueSplit0 + decSep + valueSplit1 + "*10¹²"); 
            }
            else
            {
                formatedValue = (value).ToString();
            }
            
            return formatedValue;
        }

        /// <summary>
        /// Mean over every slot, including slots never written, which hold 0. An empty array gives
        /// NaN.
        /// </summary>
        private double GetAverage(double[] series)
        {
            int seriesLenght = series.Length;
            double seriesSum = 0;
            for (int i = 0; i < seriesLenght; i++)
            {
                seriesSum += series[i];
            }
            return seriesSum / seriesLenght;
        }

        /// <summary>
        /// Rebuilds a split value. The icon's current text is split at the current culture's
        /// decimal separator, and the incoming part replaces the integer or decimal half. The
        /// decimal half is fitted to the unit: 3 digits for m (zero-padded), 2 for ft, 1 otherwise.
        /// With mm, mm/s or no unit, only the integer half is returned. With "." as separator, icon
        /// "2.150" plus decimal "7" in m gives "2.700".
        /// </summary>
        private string MergeIntAndDecPart(string name, string value, string oldvalue, string unit)
        {
            string[] split = oldvalue.Split(new string[] { NumberFormatInfo.CurrentInfo.NumberDecimalSeparator }, StringSplitOptions.None);
            string intValue = split[0];
            string decValue = "";
            if(split.Length > 1)
            {
                decValue = split[1];
            }
             
            if (name.Contains("integer"))
            {
                intValue = value;
            }
            else
            {
                decValue = value;
            }

            char[] chars = decValue.ToCharArray();
            if (decValue != "")
            {
                decValue = (unit == "m" || unit == "ft") ? decValue : chars[0].ToString();
                if (decValue.Length == 1)
                {
                    if (unit == "ft")
                    {
                        decValue = chars[0].ToString() + "0";
                    }
                    else if (unit == "m")
                    {
                        decValue = chars[0].ToString() + "00";
                    }
                }
                else if (decValue.Length == 2)
                {
                    if (unit == "ft")
                    {
                        decValue = chars[0].ToString() + chars[1].ToString();
                    }
                    else if (unit == "m")
                    {
                        decValue = chars[0].ToString() + chars[1].ToString() + "0";
                    }
                }
                else if (decValue.Length >= 3)
                {
                    if (unit == "ft")
                    {
                        decValue = chars[0].ToString() + chars[1].ToString();
                    }
                    else if (unit == "m")
                    {
                        decValue = chars[0].ToString() + chars[1].ToString() + chars[2].ToString();
                    }
                }
                
                
            }
            value = intValue;
            // The decimal half is dropped for millimetre units and when no unit is known yet.
            if (unit != "mm" && unit != "mm/s" && unit != "")
            {
                value = value + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + decValue;
            }

            return value;
        }

        /// <summary>
        /// Turns the gauge needle for current or average velocity. velocityMax is taken from
        /// MaxVelocity for the unit index whose name equals PlotVelocity.currentUnits. The angle is
        /// angleMin + (angleMax - angleMin) / (velocityMax - velocityMin) × (velocity -
        /// velocityMin), so with the defaults (0 to 1, -40 to 55) a velocity of 0.5 gives 7.5°.
        /// </summary>
        private void TransformNeedle(string name, string value, DataIconPage page)
        {
            double velocityDouble;
            RegexFloatMatch.IsFloat(value, out velocityDouble);
            if (PlotVelocity.currentUnits != null)
            {
                // The last matching entry wins. MaxVelocity must contain the index found, or the
                // lookup throws KeyNotFoundException.
                foreach (KeyValuePair<int, string> kp in MainWindow.WUnitsDictionary)
                {
                    if (kp.Value == PlotVelocity.currentUnits)
                    {
                        int wIndex = kp.Key;
                        velocityMax = MaxVelocity[wIndex];
                    }

                }

                //get max velocity for current unit, if sensed velocity greater then raise max velocity, else get ratio from dictionaries and recalculate max velocity
                if (velocityDouble > velocityMax)
                {
                    //set mw max velocity and set entire dictionary to 0 (clear it) so when unit changed all dictionary is int (by ratio)
                    //then update when it goes greater then max velocity
                    MaxVelocity.Clear();
                    // velocityMax is not reassigned in this call, so the angle below still uses
                    // the old maximum. With a maximum of 1, a velocity of 1.2 gives 74°.
                    double unitRatio = 1;
                    if (PlotVelocity.currentUnits != "mm/s")
                    {
                        unitRatio = mw.GetUnitRatio("mm/s", PlotVelocity.currentUnits, MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);

                    }
                    mw.MaxVelocity(MaxVelocity, unitRatio*velocityDouble); //get ratio from mm/s to PlotVelocity.currentUnit and multiply by velocityDouble
                }
                double angle = angleMin + ((angleMax - angleMin) / (velocityMax - velocityMin)) * (velocityDouble - velocityMin);
                if (name == "Current velocity")
                {
                    // The rotation is about the point (8.5, 38.5) and is stored under a resource
                    // key on the icon page.
                    page.Resources["needleRotation_current"] = new System.Windows.Media.RotateTransform(angle, 8.5, 38.5);
                }
                else if (name == "Average velocity")
                {
                    page.Resources["needleRotation_average"] = new System.Windows.Media.RotateTransform(angle, 8.5, 38.5);
                }
            }

        }

        /// <summary>
        /// Colours the two direction halves of the icon using the same code mapping as
        /// GetDirection. For Out the incoming brush is dark and the outgoing one white, for In the
        /// reverse, and for any other code both are dark.
        /// </summary>
        private void SetFlowDirectionIcon(string value, DataIconPage page)
        {
            //value 0 - outgoing for IC, -1 for outgoing for Serial
            if ((Connection == ConnectionType.RS232ModbusConnection && value == "-1") || (Connection == ConnectionType.RS485ModbusConnection && value == "1"))
            {
                page.Resources["incomingBackground"] = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 19, 37, 67));
                page.Resources["outgoingBackground"] = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
            }
            else if((Connection == ConnectionType.RS232ModbusConnection && value == "1") || (Connection == ConnectionType.RS485ModbusConnection && value == "0"))
            {
                page.Resources["outgoingBackground"] = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 19, 37, 67));
                page.Resources["incomingBackground"] = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
            }
            else
            {
                page.Resources["outgoingBackground"] = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 19, 37, 67));
                page.Resources["incomingBackground"] = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 19, 37, 67));
            }
        }

        private string GetDirection(string value)
        {

            if ((Connection == ConnectionType.RS232ModbusConnection && value == "-1") || (Connection == ConnectionType.RS485ModbusConnection && value == "1"))
            {
                value = "Out";
            }
            else if ((Connection == ConnectionType.RS232ModbusConnection && value == "1") || (Connection == ConnectionType.RS485ModbusConnection && value == "0"))
            {
                value = "In";
            }
            else
            {
                value = "N/A";
            }
            return value;
        }

        /// <summary>
        /// For every icon, finds the properties with the same name and applies their type:
        /// DataCollapsed follows the DataCollapsed flag, DataNotShown hides and DataVisible shows.
        /// Over RS-485 Modbus it also matches any non-SNR property whose name contains the icon
        /// name. The flag and arrow glyph are then inverted for the next click.
        /// </summary>
        private void button_expand_Clicked(object sender, RoutedEventArgs e)
        {
            foreach (FrameworkElement ele in wrappanel_icon.Children)
            {
                if (ele.GetType() == typeof(Frame))
                {
                    Frame frame = (Frame)ele;
                    string page_name = ((DataIconPage)frame.Content).textblock_name.Text;

                    foreach (DeviceProperty dP in Properties)
                    {
                        if (dP.GetName() == page_name || (Connection == ConnectionType.RS485ModbusConnection && dP.GetName().Contains(page_name) && !dP.GetName().Contains("SNR")))
                        {
                            if (dP.GetSettingOrDataType() == SettingOrDataType.DataCollapsed)
                            {
                                if (DataCollapsed)
                                {
                                    frame.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    frame.Visibility = Visibility.Visible;
                                }
                            }
                            else if (dP.GetSettingOrDataType() == SettingOrDataType.DataNotShown)
                            {
                                frame.Visibility = Visibility.Collapsed;
                            }
                            else if (dP.GetSettingOrDataType() == SettingOrDataType.DataVisible)
                            {
                                frame.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }

            if (DataCollapsed)
            {
                button_expand.Content = "⮞⮞";
                DataCollapsed = false;
            }
            else
            {
                button_expand.Content = "⮜⮜";
                DataCollapsed = true;
            }
        }

        /// <summary>
        /// A three-state recording button. The first click picks a file and writes the header,
        /// moving to Recording only if the header was written; a cancelled dialog stays in Init.
        /// While recording, a click pauses. While paused, a click writes a row at once and resumes
        /// only if that row was written.
        /// </summary>
        private void button_startStopRecording_Clicked(object sender, RoutedEventArgs e)
        {
            if (ButtonRecord == ButtonRecordStatus.Init)
            {
                Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog()
                {
                    Filter = "CSV Files (*.csv)|*.csv"
                };

                bool? res = sfd.ShowDialog();
                if (res == true)
                {
                    string fileName = System.IO.Path.GetFileName(sfd.FileName);
                    string filePath = System.IO.Path.GetDirectoryName(sfd.FileName);
                    // The chosen path is rebuilt from its directory and file name.
                    RecordDataFilePath = filePath + "\\" + fileName;

                    if (CreateCsvHeader()) //if header written
                    {
                        ButtonRecord = ButtonRecordStatus.Recording;
                        button_startStopRecording.Content = "Stop recording data";
                    }
                }
            }
            else if (ButtonRecord == ButtonRecordStatus.Recording)
            {
                ButtonRecord = ButtonRecordStatus.NotRecording;
                button_startStopRecording.Content = "Resume recording data";
            }
            else if (ButtonRecord == ButtonRecordStatus.NotRecording)
            {
                if (AppendToCsv())
                {
                    ButtonRecord = ButtonRecordStatus.Recording;
                    button_startStopRecording.Content = "Stop recording data";
                }
                else
                {
                    ButtonRecord = ButtonRecordStatus.NotRecording;
                    button_startStopRecording.Content = "Resume recording data";
                }
            }
        }

        /// <summary>
        /// Writes the header, overwriting the file. For each DataVisible property in Properties
        /// order, every child except the last (the expand button) is compared with the property
        /// name minus " integer part". A split value therefore yields one column pair, such as
        /// "Average level value,Average level unit". The trailing comma is removed, so with no
        /// columns the header is "Time stamp,".
        /// </summary>
        private bool CreateCsvHeader()
        {
            string header = "Time stamp, ";
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetSettingOrDataType() == SettingOrDataType.DataVisible)
                {
                    for (int i = 0; i < wrappanel_icon.Children.Count - 1; i++)
                    {
                        DataIconPage page = (DataIconPage)((Frame)wrappanel_icon.Children[i]).Content;
                        string name = dP.GetName();
                        if (dP.GetName().Contains(" integer part"))
                        {
                            string s = " integer part";
                            name = name.Substring(0, name.Length - s.Length);
                        }

                        if (page.textblock_name.Text == name)
                        {
                            header += page.textblock_name.Text + " value," + page.textblock_name.Text + " unit,";
                        }
                    }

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
                // On failure the main window is blurred while the message box shows the exception
                // text, and false is returned.
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                MessageBoxWindow.Show("", ex.Message.ToString(), MessageBoxWindow.MessageBoxButton.OK);
                mw.Effect = null;
                return false;
            }

            return true;

        }

        /// <summary>
        /// Builds one row in the same property and icon order as the header. Separate value and
        /// unit texts give "value,unit". Combined text with a degree sign becomes the value plus
        /// "deg", so "12°" gives "12,deg". A space in combined text becomes a comma, and other
        /// combined text gets a trailing comma. Each icon adds a comma. The row starts with the
        /// local short date and long time, and an empty row returns false without writing.
        /// </summary>
        private bool AppendToCsv()
        {
            string values = "";
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetSettingOrDataType() == SettingOrDataType.DataVisible)
                {
                    for (int i = 0; i < wrappanel_icon.Children.Count - 1; i++)
                    {
                        DataIconPage page = (DataIconPage)((Frame)wrappanel_icon.Children[i]).Content;
                        string name = dP.GetName();
                        if (dP.GetName().Contains(" integer part"))
                        {
                            string s = " integer part";
                            name = name.Substring(0, name.Length - s.Length);
                        }
                        if (page != null)
                        {
                            if (page.textblock_name.Text == name)
                            {
                                
                                if(page.textblock_dataValue.Text != "")
                                {
                                    values += page.textblock_dataValue.Text;
                                    if(page.textblock_dataUnit.Text != "")
                                    {
                                        values += "," + page.textblock_dataUnit.Text;
                                    }
                                }
                                else if (page.textblock_dataValueAndUnit.Text != "")
                                {
                                    if (!page.textblock_dataValueAndUnit.Text.Contains("°"))
                                    {
                                        if(page.textblock_dataValueAndUnit.Text.Contains(" "))
                                        {
                                            values += page.textblock_dataValueAndUnit.Text.Replace(" ", ",");
                                        }
                                        else
                                        {
                                            values += page.textblock_dataValueAndUnit.Text + ",";
                                        }
                                    }
                                    else
                                    {
                                        values += page.textblock_dataValueAndUnit.Text.Replace("°", "");
                                        values += ",deg";
                                    }

                                }
                                values += ",";
                            }
                        }
                    }
                }
            }

            if (values != "")
            {
                string data = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + ",";
                // Removes the comma added after the last icon.
                values = values.Remove(values.Length - 1);
                values += "\r\n";
                data += values;

                try
                {
                    File.AppendAllText(RecordDataFilePath, data);
                }
                catch (Exception ex)
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    MessageBoxWindow.Show("", ex.Message.ToString(), MessageBoxWindow.MessageBoxButton.OK);
                    mw.Effect = null;
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the two quality ellipses instead of the text. Values 0 and 1 are both green, 2 is
        /// yellow and 3 is red; any other value leaves the fills as they were.
        /// </summary>
        private void SetQualityColor(string value, DataIconPage iconPage)
        {
            iconPage.ellipse_big.Visibility = Visibility.Visible;
            iconPage.ellipse_small.Visibility = Visibility.Visible;
            iconPage.textblock_dataValueAndUnit.Visibility = Visibility.Collapsed;
            switch (value)
            {
                                //RS232/IC 
                case "0":       //ok  / ok
                    iconPage.ellipse_big.Fill = (System.Windows.Media.Brush)iconPage.Resources["greenGradientBig"];
                    iconPage.ellipse_small.Fill = (System.Windows.Media.Brush)iconPage.Resources["greenGradientSmall"];
                    break;

                                //modbus
                case "1":       //not ok (sad) / ok
                    iconPage.ellipse_big.Fill = (System.Windows.Media.Brush)iconPage.Resources["greenGradientBig"];
                    iconPage.ellipse_small.Fill = (System.Windows.Media.Brush)iconPage.Resources["greenGradientSmall"];
                    break;

                case "2":       //ok / not ok
                    iconPage.ellipse_big.Fill = (System.Windows.Media.Brush)iconPage.Resources["yellowGradientBig"];
                    iconPage.ellipse_small.Fill = (System.Windows.Media.Brush)iconPage.Resources["yellowGradientSmall"];
                    break;

                case "3":       //not ok / not ok (sad)
                    iconPage.ellipse_big.Fill = (System.Windows.Media.Brush)iconPage.Resources["redGradientBig"];
                    iconPage.ellipse_small.Fill = (System.Windows.Media.Brush)iconPage.Resources["redGradientSmall"];
                    break;

                default:
                    break;


            }
        }

        /// <summary>
        /// Returns the selected device's level unit for the twelve level and distance names, whole
        /// or with " integer" or " decimal" appended. Any other name gives an empty unit. The guard
        /// only checks that LXunits is not empty.
        /// </summary>
        private string GetLXUnit(string name)
        {
            string unit = "";
            switch (name)
            {
                case "Average level":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                        unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Average level integer":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                        unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Average level decimal":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Current level":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Current level integer":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Current level decimal":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Average distance":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Average distance integer":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Average distance decimal":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Current distance":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Current distance integer":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    break;
                case "Current distance decimal":
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > 0)
                    {
                            unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                        break;
            }

            return unit;
        }

        /// <summary>
        /// Maps a velocity unit's full name to its abbreviation, for example "Feet per second" to
        /// "fps". The text must match a case exactly, otherwise the result is empty.
        /// </summary>
        public string GetWUnit(string selectedUnits)
        {
            string unit = "";
            switch (selectedUnits)
            {
                case "Miles per hour":
                    unit = "mph";
                    break;
                case "Kilometres per hour":
                    unit = "km/h";
                    break;
                case "Feet per second":
                    unit = "fps";
                    break;
                case "Feet per minute":
                    unit = "fpm";
                    break;
                case "Metres per second":
                    unit = "m/s";
                    break;
                case "Milimetres per second":
                    unit = "mm/s";
                    break;
                case "Centimetres per second":
                    unit = "cm/s";
                    break;
            }
            return unit;
        }

    }
}
