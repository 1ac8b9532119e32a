/*
 * Shows live readings from one connected device as a row of icon tiles and three plots: flow
 * velocity, tilt angle and radar signals. It can also record those readings to a CSV file. The
 * data constructor stores the serial link and property list, then runs InitFunc on the UI thread.
 * InitFunc gives this device a default slot in each of the main window's per-device lists, builds
 * the plots, and subscribes to every Metric property. It also adds one icon frame per shown metric
 * and applies the initial collapse state. Each property update passes through
 * DeviceProperty_OnNewData and UpdateProperties to SetValueAndUnit, which formats the value, moves
 * gauges and feeds the plots. SetValueAndUnit keeps its progress between calls in the first-value
 * flags, VelocityMergeCnt and the Got*Values arrays.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Media;
using System.Windows.Controls.Primitives;
using System.Threading;
using System.Security.AccessControl;
using System.Linq;
using Microsoft.Win32;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Security.Policy;


namespace TalveVio
{
    public partial class W_DataPage : Page
    {
        #region Global Variables

        /// <summary>
        /// The cast runs when the page is constructed, so the application's main window must
        /// already be an App_MainWindow at that point.
        /// </summary>
        private readonly App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        private App_SerialInterface SerialInterface;
        private App_SerialInterface.ConnectionType Connection;
        private List<DeviceProperty> Properties;
        private string FWVersion;
        private Dictionary<int, double> MaxVelocity = new Dictionary<int, double>();

        private Button button_expand = new Button();
        private bool AvgVelPageAdded = false;
        private bool CurrVelPageAdded = false;
        private bool DataCollapsed = true;
        /// <summary>
        /// Holds positions in wrappanel_icon.Children of icons whose property is DataCollapsed. The
        /// positions are valid because frames are added in order and the expand button is added
        /// after them.
        /// </summary>
        public List<int> CollapsedIconIndex = new List<int>();

        /// <summary>
        /// Set by button_startStopRecording_Clicked. UpdateProperties drops it to NotRecording when
        /// a CSV append fails.
        /// </summary>
        private App_DataPage.ButtonRecordStatus ButtonRecord;
        private string RecordDataFilePath = "";
        private string CurrentValueString = "";

        private List<Radar_PlotPage> Plots = new List<Radar_PlotPage>();
        private Radar_PlotPage PlotVelocity;
        private Radar_PlotPage PlotAngle;
        private Radar_PlotPage PlotRadarSignals;

        private bool AllPlotsSet = false;
        /// <summary>
        /// Fixed gauge ranges passed to TransformNeedle for velocity and angle icons. Nothing in
        /// this class changes them.
        /// </summary>
        private double velocityMax = 1.0;
        private double velocityMin = 0.0;
        private double angleMax = 55.0;
        private double angleMin = -40.0;
        public string ReportedVelocity = "";
        public bool recalculateVelocityGraphValues = false;
        public bool VelocityUnitsSet = false;

        // Flow velocity Graphpage variables
        private double[] VelocityValues = new double[2];    
        /// <summary>
        /// Slot 0 holds average velocity and slot 1 holds current velocity. The flow velocity plot
        /// is drawn only when both flags are true.
        /// </summary>
        private bool[] GotVelocityValues = new bool[2];
        
        // tilt angle Graphpage variables
        private double[] AngleValues = new double[1];
        /// <summary>
        /// Single slot for tilt angle. It is flagged true on every update after the first, so each
        /// reading is plotted at once.
        /// </summary>
        private bool[] GotAngleValues = new bool[1];
       
        // Radar signals graphpage variables
        private double[] RadarSignalValues = new double[2];
        /// <summary>
        /// Slot 0 holds average SNR and slot 1 holds signal level. They are plotted together once
        /// both flags are set.
        /// </summary>
        private bool[] GotRadarSignalValues = new bool[2];
        
        // Plot Series
        private double[] CurrentVelocitySeries = new double[1];
        /// <summary>
        /// One-element arrays that hold the first reading of each series when its plot is created.
        /// </summary>
        private double[] AverageVelocitySeries = new double[1];
        private double[] AngleSeries = new double[1];
        private double[] AverageSNRSeries = new double[1];
        private double[] SignalLevelSeries = new double[1];
        /// <summary>
        /// Counts velocity pieces received. Non-Modbus velocities arrive as separate parts, and
        /// each merged part adds one. A Modbus value sets the count straight to 2. The plot is
        /// updated only when the count reaches 2, and then it is reset to 0.
        /// </summary>
        private int VelocityMergeCnt = 0;
        
        /// <summary>
        /// Each flag is true until its series' first value has created the plot; later values go
        /// through SetPlotValue or PlotValues.
        /// </summary>
        private bool CurrentVelocityFirstValue = true;
        private bool AverageVelocityFirstValue = true;
        private bool angleFirstValue = true;
        private bool averageSNRFirstValue = true;
        private bool averageSignalLevelFirstValue = true;

        #endregion

        /// <summary>
        /// Builds only the XAML. No device, properties or plots are wired up, and InitFunc does not
        /// run.
        /// </summary>
        public W_DataPage()
        {
            InitializeComponent();
        }

        public W_DataPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, string fwVersion)
        {
            InitializeComponent();
            SerialInterface = serialInterface;
            Connection = serialInterface.Connection;
            Properties = properties;
            FWVersion = fwVersion;
            // The record button starts with the localized start label; UpdateProperties may later
            // relabel it as resume.
            App_LocalizationProvider.SetContentID(button_startStopRecording, "t_start_recording_data");
            MaxVelocity = App_MainWindow.MaxVelocityDictionary;

            // InitFunc creates controls and touches the main window, so it must run on the page's
            // dispatcher thread. Invoke blocks the caller until InitFunc finishes.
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

        private void InitFunc()
        {
            // Appends one default entry per list for this device. Later code indexes these lists
            // by mw.SelectedDeviceIndex, always after checking the list is long enough.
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
            mw.Timeout.Add(false);
            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);

            // Plots must exist before icons are created, because PutIconInStackPanel calls
            // SetValueAndUnit, which writes to PlotVelocity, PlotAngle and PlotRadarSignals.
            PlotsRSSW();

            button_expand.Height = 110;
            button_expand.Width = 30;
            button_expand.Style = this.Resources["myButton"] as System.Windows.Style;
            button_expand.Margin = new Thickness(0, 10, 0, 0);
            button_expand.Content = "⮞⮞";
            button_expand.Click += button_expand_Clicked;

            string metricIdentifier = "";
            // Counts the icons added so far, which equals each new frame's index in
            // wrappanel_icon.Children.
            int count = 0;
            foreach (DeviceProperty dP in Properties)
            {
                // Only Metric properties are subscribed and given icons; other property types are
                // ignored here.
                if (dP.GetType() == DevicePropertyType.Metric)
                {
                    dP.NewPropertyData += DeviceProperty_OnNewData;
                    metricIdentifier = dP.GetIdentification();
                    // Each identifier without "_part" gets its own icon. Among "_part" properties,
                    // only the first average_velocity and the first current_velocity get an icon.
                    // The remaining parts are still subscribed, and their data updates an icon
                    // only if their name matches one, as in UpdateProperties.
                    if (!metricIdentifier.Contains("_part"))
                    {
                        PutIconInStackPanel(metricIdentifier, dP.GetName(), dP, count);
                        count += 1;
                    }
                    else if (metricIdentifier.Contains("average_velocity") && !AvgVelPageAdded)
                    {
                        PutIconInStackPanel(metricIdentifier, dP.GetName(), dP, count);
                        count += 1;
                        AvgVelPageAdded = true;
                    }
                    else if (metricIdentifier.Contains("current_velocity") && !CurrVelPageAdded)
                    {
                        PutIconInStackPanel(metricIdentifier, dP.GetName(), dP, count);
                        count += 1;
                        CurrVelPageAdded = true;
                    }
                }
            }

            // The expand button goes after all icon frames. UpdateProperties relies on this, since
            // it reads frames from index 0 up to the frame count.
            wrappanel_icon.Children.Add(button_expand);
            // Pumps pending window messages so the new controls are laid out, then blocks the UI
            // thread for half a second.
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(500);
            // Resets the state, then raises Click on the expand button. RaiseEvent calls
            // button_expand_Clicked synchronously, so Expand runs once starting from the collapsed
            // state.
            DataCollapsed = true;
            button_expand.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Creates the three plots and stacks them with localized titles. Plots keeps the same
        /// order (velocity, angle, radar signals) for SetPlotAxes.
        /// </summary>
        private void PlotsRSSW()
        {
            PlotVelocity = new Radar_PlotPage(this, false);
            PlotAngle = new Radar_PlotPage(this, false);
            PlotRadarSignals = new Radar_PlotPage(this, false);
            App_DataPage.AddPlotToStackPanel(PlotVelocity, App_LocalizationProvider.GetLocalizedString("t_flow_velocity_graph_title"), stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(PlotAngle, App_LocalizationProvider.GetLocalizedString("t_tilt_angle_graph_title"), stackpanel_graphs);
            App_DataPage.AddPlotToStackPanel(PlotRadarSignals, App_LocalizationProvider.GetLocalizedString("t_radar_signals_graph_title"), stackpanel_graphs);
            Plots.Add(PlotVelocity);
            Plots.Add(PlotAngle);
            Plots.Add(PlotRadarSignals);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Builds one icon tile for a property and appends it to wrappanel_icon; i is the frame's
        /// index there.
        /// </summary>
        private void PutIconInStackPanel(string identifier, string name, DeviceProperty dP, int i)
        {
            App_DataIconPage page = new App_DataIconPage(SerialInterface);
            Frame iconFrame = new Frame();

            // Always false here, so light-theme icon and help resources are chosen.
            bool isDarkTheme = false;
            page.contentControl_background.Content = page.Resources["background_water"];

            // Localize name
            string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(name);
            // The label shows the localized name. UpdateProperties later matches incoming data to
            // this tile by comparing against this text.
            App_LocalizationProvider.SetContentID(page.textblock_name, localizationKey);

            // Put Icons in icon page
            page.contentControl_icon.Content = page.Resources[page.GetCanvasName(identifier, isDarkTheme)];
            page.tooltip_icon.Content = page.Resources[page.GetHelpName(identifier, isDarkTheme)];

            // Init style and type
            App_DataPage.InitIcon(page, identifier);

            // Set values of icon page
            SetValueAndUnit(identifier, name, dP.GetValueString(), page);

            // Save pages in Properties
            iconFrame.Content = page;
            // DataCollapsed tiles are hidden and their index recorded in CollapsedIconIndex.
            // DataNotShown tiles are also hidden but not recorded.
            if (dP.GetSettingOrDataType() == SettingOrDataType.DataCollapsed)
            {
                iconFrame.Visibility = Visibility.Collapsed;
                CollapsedIconIndex.Add(i);
            }
            if (dP.GetSettingOrDataType() == SettingOrDataType.DataNotShown)
            {
                iconFrame.Visibility = Visibility.Collapsed;
            }
            wrappanel_icon.Children.Add(iconFrame);
        }

        /// <summary>
        /// Can be raised off the UI thread. The value, identifier and name are read first, then
        /// Dispatcher.Invoke runs the update on the UI thread while the raising thread waits.
        /// </summary>
        public void DeviceProperty_OnNewData(object sender, DataPropertyNewDataArgs e)
        {
            DeviceProperty Prop = (DeviceProperty)sender;
            object Data = e.Data;
            string propertyValue = "";
            string propertyName = "";
            string propertyIdentifier = "";

            propertyValue = Data.ToString();
            propertyIdentifier = Prop.GetIdentification();
            propertyName = Prop.GetName();

            Dispatcher.Invoke(() =>
            {
                UpdateProperties(propertyIdentifier, propertyName, propertyValue);
            });
        }

        private void UpdateProperties(string identifier, string name, string value)
        {
            // Values of Iconpages
            App_DataIconPage page;
            // Counts only Frame children, so the expand button (a Button placed last) is excluded
            // from the loop.
            int iconPages = wrappanel_icon.Children.OfType<Frame>().Count();

            // The English property name is turned into its localization key and then into
            // displayed text, so it can be compared with each tile's label.
            name = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(name));

            for (int i = 0; i < iconPages; i++)
            {
                page = (App_DataIconPage)((Frame)wrappanel_icon.Children[i]).Content;
                // Every tile whose label matches is updated. Frames without content are skipped.
                if (page != null && name == page.textblock_name.Text)
                {
                    SetValueAndUnit(identifier, name, value, page);
                }
            }

            // Recording data
            if (ButtonRecord == App_DataPage.ButtonRecordStatus.Recording)
            {
                if (RecordDataFilePath != "")
                {
                    if(!App_DataPage.AppendToCsv(Properties, wrappanel_icon, RecordDataFilePath))
                    {
                        ButtonRecord = App_DataPage.ButtonRecordStatus.NotRecording;
                        App_LocalizationProvider.SetContentID(button_startStopRecording, "t_resume_recording_data");
                    }
                }
            }
        }

        private void SetValueAndUnit(string identifier, string name, string value, App_DataIconPage page)
        {
            // Defaults to the raw value; the branches below overwrite it with formatted text.
            CurrentValueString = value;
            // Plot axes are set once a device is listed in the main window, retrying on each
            // update until SetPlotAxes returns true.
            if (mw.stackpanel_ConnectedDevices.Children.Count > 0)
            {
                if (!AllPlotsSet)
                {
                    AllPlotsSet = App_DataPage.SetPlotAxes(Plots, Connection, "RSS-2-300 W");
                }
            }
            double value_double;

            if (identifier.Contains("_velocity"))
            {
                // Also includes part information!
                string units = App_DataPage.GetUnits("# units", Properties);
                // Units from the "# units" property are replaced by the main window's entry for
                // the selected device when one exists. That entry starts as "" from InitFunc.
                if (mw.SelectedDeviceIndex != -1)
                {
                    if (mw.Wunits.Count > mw.SelectedDeviceIndex)
                    {
                        units = mw.Wunits[mw.SelectedDeviceIndex];
                    }   
                }

                App_RegexFloatMatch.IsFloat(value, out value_double);
                // Over Modbus, velocity comes in tenths unless units are mm/s or unknown. For
                // example, raw 123 in m/s shows as "12.3", while in mm/s it shows as "123". The
                // value is complete in one message, so the counter goes straight to 2.
                if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                {
                    if (units != "mm/s" && units != "")
                    {
                        value_double /= 10.0;
                        CurrentValueString = value_double.ToString("0.0");
                    }
                    else
                    {
                        CurrentValueString = Convert.ToInt32(value_double).ToString();
                    }
                    VelocityMergeCnt = 2;
                }
                else
                {
                    // Without Modbus, each part is merged with the text already on the tile, and
                    // the merged text is parsed again for plotting. With unknown units nothing is
                    // merged and the counter does not move.
                    if (units != "")
                    {
                        CurrentValueString = App_DataPage.MergeIntAndDecPart(identifier, value, page.textblock_dataValue.Text, units);
                        page.textblock_dataValue.Text = CurrentValueString;
                        App_RegexFloatMatch.IsFloat(CurrentValueString, out value_double);
                        if (identifier.Contains("average_velocity")) { VelocityMergeCnt += 1; }
                        else { VelocityMergeCnt += 1; }
                    }
                }

                App_DataPage.TransformNeedle(identifier, CurrentValueString, page, PlotVelocity, velocityMin, velocityMax, angleMin, angleMax);
                page.textblock_dataValue.Text = CurrentValueString;
                page.textblock_dataUnit.Text = App_MainWindow.Superscript(units);

                double currentValue = value_double;
                // A complete average velocity either creates the shared two-series velocity plot
                // (first value, units known) or fills slot 0. If units are still unknown, the
                // first-value flag stays set and a later reading tries again.
                if (identifier.Contains("average_velocity") && VelocityMergeCnt == 2)
                {
                    VelocityMergeCnt = 0;
                    if (AverageVelocityFirstValue)
                    {
                        if (units != "")
                        {
                            AverageVelocitySeries[0] = currentValue;

                            PlotVelocity.CreatePlot(new[]{
                                (AverageVelocitySeries, App_LocalizationProvider.GetLocalizedString("t_average_velocity_series_title")),
                                (CurrentVelocitySeries, App_LocalizationProvider.GetLocalizedString("t_current_velocity_series_title"))});
                            PlotVelocity.AddYAxis("", "", yAxisAmount: 1, seriesAmount: 2);
                            PlotVelocity.InitPlot(currentValue, units, true, App_LocalizationProvider.GetLocalizedString("t_flow_velocity_graph_title"));
                            AverageVelocityFirstValue = false;
                            VelocityUnitsSet = true;
                        }
                    }
                    else
                    {
                        PlotVelocity.SetPlotValue(currentValue, VelocityValues, GotVelocityValues, 0, true);
                    }
                }
                else if (identifier.Contains("current_velocity") && VelocityMergeCnt == 2)
                {
                    // Exposes the displayed, merged current velocity text to other code.
                    ReportedVelocity = page.textblock_dataValue.Text;
                    VelocityMergeCnt = 0;
                    if (CurrentVelocityFirstValue)
                    {
                        if (units != "")
                        {
                            CurrentVelocitySeries[0] = currentValue;

                            PlotVelocity.CreatePlot(new[]{
                                (AverageVelocitySeries, App_LocalizationProvider.GetLocalizedString("t_average_velocity_series_title")),
                                (CurrentVelocitySeries, App_LocalizationProvider.GetLocalizedString("t_current_velocity_series_title"))});
                            PlotVelocity.AddYAxis("", "", yAxisAmount: 1, seriesAmount: 2);
                            // Mirrors the average branch but initialises series index 1 and later
                            // fills slot 1. Each series' first value calls CreatePlot with both
                            // series.
                            PlotVelocity.InitPlot(currentValue, units, true, App_LocalizationProvider.GetLocalizedString("t_flow_velocity_graph_title"), 1);
                            CurrentVelocityFirstValue = false;
                            VelocityUnitsSet = true;
                        }
                    }
                    else
                    {
                        PlotVelocity.SetPlotValue(currentValue, VelocityValues, GotVelocityValues, 1, true);
                    }
                }
                // Both velocities must be present before the plot is redrawn.
                if ((GotVelocityValues[0] == true) && (GotVelocityValues[1] == true))
                {
                    PlotVelocity.PlotValues(VelocityValues, GotVelocityValues);
                }
            }
            else if (identifier == "# flow_direction")
            {
                // The icon is set from the raw value before it is replaced by direction text. That
                // text is then localized and saved for the selected device.
                App_DataPage.SetFlowDirectionIcon(Connection, value, page);
                value = App_DataPage.GetDirection(Connection, value);
                string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(value);
                App_LocalizationProvider.SetContentID(page.textblock_dataValueAndUnit, localizationKey);
                if (mw.SelectedDeviceIndex != -1)
                {
                    if (mw.FlowDirection.Count > mw.SelectedDeviceIndex)
                    {
                        mw.FlowDirection[mw.SelectedDeviceIndex] = value;
                    }     
                }
            }
            else if (identifier.Contains("_snr"))
            {
                // Over Modbus, the register is divided by 256 with integer division; for example
                // 5120 and 5200 both give 20 dB.
                if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                {
                    int pValue = Convert.ToInt32(value);
                    pValue /= 256;
                    CurrentValueString = pValue.ToString();
                }
                else
                {
                    CurrentValueString =  value;
                }
                page.textblock_dataValue.Text = CurrentValueString;
                page.textblock_dataUnit.Text = "dB";
                value_double = 0.0;
                App_RegexFloatMatch.IsFloat(CurrentValueString, out value_double);
                double currentValue = value_double;

                // Only "# average_snr" feeds the radar plot (slot 0); other SNR identifiers are
                // shown on the tile only.
                if (identifier == "# average_snr")
                {
                    if (averageSNRFirstValue)
                    {
                        AverageSNRSeries[0] = currentValue;
                        PlotRadarSignals.CreatePlot(new[]{
                        (AverageSNRSeries, App_LocalizationProvider.GetLocalizedString("t_avg_snr_series_title")),
                        (SignalLevelSeries, App_LocalizationProvider.GetLocalizedString("t_signal_level_series_title"))});
                        PlotRadarSignals.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_avg_snr_series_title") + " [dB]", App_LocalizationProvider.GetLocalizedString("t_signal_level_series_title") + "\n\n", yAxisAmount: 2, seriesAmount: 2, series2Axis: 1);
                        PlotRadarSignals.InitPlot(currentValue, "", false, "");
                        averageSNRFirstValue = false;
                    }
                    else
                    {
                        PlotRadarSignals.SetPlotValue(currentValue, RadarSignalValues, GotRadarSignalValues, 0, false);
                    }
                    if ((GotRadarSignalValues[0] == true) && (GotRadarSignalValues[1] == true))
                    {
                        PlotRadarSignals.PlotValues(RadarSignalValues, GotRadarSignalValues);
                    }
                }
            }
            else
            {
                if (identifier.Contains("tilt_angle"))
                {
                    page.textblock_dataValueAndUnit.Text = value + "°";
                    if (mw.SelectedDeviceIndex != -1)
                    {
                        if (mw.TiltAngle.Count > mw.SelectedDeviceIndex)
                        {
                            // The tilt value is parsed as a number and rounded to a whole degree.
                            double tiltValue = 0.0;
                            if (App_RegexFloatMatch.IsFloat(value, out tiltValue))
                            {
                                // Convert.ToInt32 rounds to the nearest integer with ties to even,
                                // so 12.5 becomes 12 and 13.5 becomes 14.
                                mw.TiltAngle[mw.SelectedDeviceIndex] = Convert.ToInt32(tiltValue);
                            }
                        }
                    }
                    double angleValue = 0.0;
                    App_RegexFloatMatch.IsFloat(value, out angleValue);
                    // The first angle creates a one-series plot with range 0 to 360. Later angles
                    // set the axis and are plotted immediately.
                    if (angleFirstValue)
                    {
                        AngleSeries[0] = angleValue;
                        PlotAngle.CreatePlot(new[]{
                            (AngleSeries, App_LocalizationProvider.GetLocalizedString("t_tilt_angle_graph_title"))});
                        PlotAngle.MinValues[0] = 0;
                        PlotAngle.MaxValues[0] = 360.0;
                        PlotAngle.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_tilt_angle_graph_title") + " [°]", "", yAxisAmount: 1, seriesAmount: 1);
                        PlotAngle.AddLegend();
                        angleFirstValue = false;
                    }
                    else
                    {
                        PlotAngle.SetMinMaxAxis(0, 0, 360.0, 90.0);
                        AngleValues[0] = angleValue;
                        GotAngleValues[0] = true;
                        PlotAngle.PlotValues(AngleValues, GotAngleValues);
                    }
                }
                else if (identifier == "# pga_gain")
                {
                    {
                        // Shown as a multiplier, so a value of 4 displays as "x4".
                        page.textblock_dataValueAndUnit.Text = "x" + value;
                    }
                }
                else if (identifier.Contains("# qos"))
                {
                    // Over Modbus, the register is written in binary and left-padded to four
                    // digits. Angle quality takes the first two digits and other quality takes the
                    // last two. For example, register 9 gives "1001", so angle quality is 2 and
                    // the other quality is 1.
                    if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                    {
                        int qosRegisterValue = Convert.ToInt32(value);
                        value = Convert.ToString(qosRegisterValue, 2);
                        int differenceToBinaryMax = value.Length;
                        // Adds one leading zero per missing digit; a one-digit string "1" becomes
                        // "0001".
                        for (int i = 4; i > differenceToBinaryMax; i--)
                        {
                            value = "0" + value;
                        }
                        // if identifier is QoSAngle, write part0 to part1 to RegisterValue, else write part2 and part3 into RegisterValue
                        if (identifier.Contains("_angle"))
                        { value = value.Substring(0, 2); }
                        else { value = value.Substring(2, 2); }
                        qosRegisterValue = Convert.ToInt32(value, 2);
                        value = Convert.ToString(qosRegisterValue);
                    }
                    // Non-Modbus values reach SetQualityColor unchanged.
                    App_DataPage.SetQualityColor(value, page);
                }
                else if (identifier == "# signal_level")
                {
                    page.textblock_dataValueAndUnit.Text = value;
                    double value_dB = 0.0;
                    App_RegexFloatMatch.IsFloat(value, out value_dB);
                    double currentValue = value_dB;

                    // The first signal level creates the radar plot with a second y axis for that
                    // series; later values fill slot 1. This flag is independent of
                    // averageSNRFirstValue, so each of the two readings creates the plot once.
                    if (averageSignalLevelFirstValue)
                    {
                        AverageSNRSeries[0] = currentValue;
                        PlotRadarSignals.CreatePlot(new[]{
                        (AverageSNRSeries, App_LocalizationProvider.GetLocalizedString("t_avg_snr_series_title")),
                        (SignalLevelSeries, App_LocalizationProvider.GetLocalizedString("t_signal_level_series_title"))});
                        PlotRadarSignals.AddYAxis("\n" + App_LocalizationProvider.GetLocalizedString("t_avg_snr_series_title") + " [dB]", App_LocalizationProvider.GetLocalizedString("t_signal_level_series_title") + "\n", yAxisAmount: 2, seriesAmount: 2, series2Axis: 1);
                        PlotRadarSignals.InitPlot(currentValue, "", false, "", 1, 1);
                        averageSignalLevelFirstValue = false;
                    }
                    else
                    {
                        PlotRadarSignals.SetPlotValue(currentValue, RadarSignalValues, GotRadarSignalValues, 1, false);
                    }
                    if ((GotRadarSignalValues[0] == true) && (GotRadarSignalValues[1] == true))
                    {
                        PlotRadarSignals.PlotValues(RadarSignalValues, GotRadarSignalValues);
                    }
                }
            }
        }

        /// <summary>
        /// Expand receives the current collapsed state and returns the new one, which is stored for
        /// the next click.
        /// </summary>
        private void button_expand_Clicked(object sender, RoutedEventArgs e)
        {
            DataCollapsed = App_DataPage.Expand(Properties, button_expand, wrappanel_icon, DataCollapsed);
        }

        private void button_startStopRecording_Clicked(object sender, RoutedEventArgs e)
        {
            // The returned dictionary's first entry gives the file path and the new recording
            // status. UpdateProperties uses both on each later update. Keys and Values of a
            // Dictionary enumerate in the same order, so index 0 of each belongs to the same
            // entry.
            Dictionary<string, App_DataPage.ButtonRecordStatus> recordData = App_DataPage.StartStopRecording(ButtonRecord, button_startStopRecording, Properties, wrappanel_icon, RecordDataFilePath);
            List<string> filePath = recordData.Keys.ToList();
            List<App_DataPage.ButtonRecordStatus> newBoolStatus = recordData.Values.ToList();
            RecordDataFilePath = filePath[0];
            ButtonRecord = newBoolStatus[0];
        }
    }
}
