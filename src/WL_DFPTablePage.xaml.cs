/*
 * Shows one level's dynamic flow profile measurements as a page that sits in a Frame inside the
 * parent DFP page's measurement stack, and lets the user reset, refresh, graph, export or import
 * that level's data. The constructor copies the level object's strings into the table through
 * FillTable. A reset converts the level into a distance in millimetres from the sensor face and
 * sends it to the device over RS232 or Modbus. On RS232 it then calls RefreshTable, which reads
 * the level back through the parent page and rescales the results into display units. Both paths
 * detach the serial interface's timer handler while they talk to the device.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Globalization;

namespace TalveVio
{
    public partial class WL_DFPTablePage : Page
    {
#region "Constructors and methods - window definitions"
        /// <summary>
        /// Shared serial link; its Connection type decides the button layout and how a reset is
        /// sent.
        /// </summary>
        App_SerialInterface SerialInterface;
        App_MainWindow mw;
        /// <summary>
        /// Parent page. It supplies units, ratios, sensor height and Modbus ID, and owns the stack
        /// panel whose Frame holds this page.
        /// </summary>
        WL_DFPPage WL_DFPPage;
        /// <summary>
        /// Level shown by this page. RefreshTable replaces it, so the graph and export buttons then
        /// work with the refreshed values.
        /// </summary>
        public DynamicFlowProfilerLevel DynamicFlowProfilerLevel;

        public WL_DFPTablePage(App_SerialInterface serialInterface, WL_DFPPage dynamicFlowProfilerPage, DynamicFlowProfilerLevel dynamicFlowProfilerLevel)
        {
            InitializeComponent();

            mw = (App_MainWindow)App.Current.MainWindow;
            SerialInterface = serialInterface;
            WL_DFPPage = dynamicFlowProfilerPage;
            DynamicFlowProfilerLevel = dynamicFlowProfilerLevel;

            // Only RS232 shows the graph button and the second button row, and it pulls the first
            // row up 30 units so the two rows share space; other connections hide both and zero
            // the margin.
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                button_viewGraph.Visibility = Visibility.Visible;
                stackpanel_buttons2.Visibility = Visibility.Visible;
                stackpanel_buttons1.Margin = new Thickness(0, -30, 0, 0);
            }
            else
            {
                button_viewGraph.Visibility = Visibility.Hidden;
                stackpanel_buttons2.Visibility = Visibility.Hidden;
                stackpanel_buttons1.Margin = new Thickness(0, 0, 0, 0);
            }

            FillTable();
        }

        // Fills the frame with all the data
        private void FillTable()
        {
            // Copies the level's strings as they are, without rescaling; RefreshTable later
            // overwrites most of these with values converted from raw sensor data.
            textblock_level.Text = DynamicFlowProfilerLevel.level + " " + DynamicFlowProfilerLevel.levelUnit;
            textblock_statusV0.Text = DynamicFlowProfilerLevel.status0;
            textblock_statusV1.Text = DynamicFlowProfilerLevel.status1;
            textblock_statusV2.Text = DynamicFlowProfilerLevel.status2;
            textblock_statusV3.Text = DynamicFlowProfilerLevel.status3;
            textblock_statusV4.Text = DynamicFlowProfilerLevel.status4;
            textblock_statusV5.Text = DynamicFlowProfilerLevel.status5;
            textblock_statusV6.Text = DynamicFlowProfilerLevel.status6;
            textblock_statusV7.Text = DynamicFlowProfilerLevel.status7;
            textblock_statusV8.Text = DynamicFlowProfilerLevel.status8;
            textblock_incomingV0.Text = DynamicFlowProfilerLevel.incoming0;
            textblock_incomingV1.Text = DynamicFlowProfilerLevel.incoming1;
            textblock_incomingV2.Text = DynamicFlowProfilerLevel.incoming2;
            textblock_incomingV3.Text = DynamicFlowProfilerLevel.incoming3;
            textblock_incomingV4.Text = DynamicFlowProfilerLevel.incoming4;
            textblock_outgoingV0.Text = DynamicFlowProfilerLevel.outgoing0;
            textblock_outgoingV1.Text = DynamicFlowProfilerLevel.outgoing1;
            textblock_outgoingV2.Text = DynamicFlowProfilerLevel.outgoing2;
            textblock_outgoingV3.Text = DynamicFlowProfilerLevel.outgoing3;
            textblock_outgoingV4.Text = DynamicFlowProfilerLevel.outgoing4;
            // Level headers carry the parent page's level unit on a second line; velocity headers
            // below use its velocity unit.
            textblock_statusH0.Text = "Defined level" + "\r\n[" + WL_DFPPage.LevelUnit + "]";
            textblock_statusH1.Text = "Thresh min write" + "\r\n[" + WL_DFPPage.LevelUnit + "]";
            textblock_statusH2.Text = "Thresh max write" + "\r\n[" + WL_DFPPage.LevelUnit + "]";
            textblock_statusH3.Text = "Threshold min" + "\r\n[" + WL_DFPPage.LevelUnit + "]";
            textblock_statusH4.Text = "Threshold max" + "\r\n[" + WL_DFPPage.LevelUnit + "]";
            textblock_statusH5.Text = "Count";
            textblock_statusH6.Text = "Current ID";
            textblock_statusH7.Text = "ID count";
            textblock_incomingH0.Text = "Count";
            textblock_incomingH1.Text = "Min [" + WL_DFPPage.VelocityUnit + "]";
            textblock_incomingH2.Text = "Max [" + WL_DFPPage.VelocityUnit + "]";
            textblock_incomingH3.Text = "Mean [" + WL_DFPPage.VelocityUnit + "]";
            textblock_incomingH4.Text = "Std. dev.";
            textblock_outgoingH0.Text = "Count";
            textblock_outgoingH1.Text = "Min [" + WL_DFPPage.VelocityUnit + "]";
            textblock_outgoingH2.Text = "Max [" + WL_DFPPage.VelocityUnit + "]";
            textblock_outgoingH3.Text = "Mean [" + WL_DFPPage.VelocityUnit + "]";
            textblock_outgoingH4.Text = "Std. dev.";
        }

        //Close the window
        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            // Removes the frame if one exists for this level
            int num = WL_DFPPage.stackpanel_measurements.Children.Count;
            // Looks for the Frame whose Content is this page. The loop must stop after RemoveAt,
            // because removal shifts later children down and leaves num one too high.
            for (int i = 0; i < num; i++)
            {
                FrameworkElement fe = (FrameworkElement)WL_DFPPage.stackpanel_measurements.Children[i];
                if (fe.GetType() == typeof(Frame) && ((Frame)fe).Content == this)
                {
                    WL_DFPPage.stackpanel_measurements.Children.RemoveAt(i);
                    // When the last frame goes, the parent's close-all button is hidden as well.
                    if (WL_DFPPage.stackpanel_measurements.Children.Count == 0) WL_DFPPage.button_closeAll.Visibility = Visibility.Hidden;
                    break;
                }
            }
        }
        #endregion

        //Reset measurements
        private void button_reset_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            if (App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_reset_msr_for_level_confirm") + " = " + DynamicFlowProfilerLevel.level + " " + DynamicFlowProfilerLevel.levelUnit + " ?", App_MessageBoxWindow.MessageBoxButton.YesNo) == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                // The timer handler is detached before talking to the device so periodic polling
                // cannot share the port during the reset; each branch below attaches it again.
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;    // Stops timer

                mw.Effect = new System.Windows.Media.Effects.BlurEffect();

                double height = 0;
                // The level text is parsed as a height; for example SensorHeight 3.0 and a level
                // of 1.25 give a distance of 1.75 from the sensor face.
                App_RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.level, out height);

                // Distance from sensor face to current level; Calculates the distance from the sensor face to the current level as well
                double level = WL_DFPPage.SensorHeight - height;

                //Gets the unit ratio if there is a difference between current units
                double unit = 1.0;
                if (mw.LXunits[mw.SelectedDeviceIndex] != "mm")
                {
                    // Ratio from the selected device's level unit to millimetres; if that ratio is
                    // 1000, the 1.75 distance becomes 1750.
                    unit = mw.GetUnitRatio(mw.LXunits[mw.SelectedDeviceIndex], "mm", App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                }

                // Converts the value to mm (1000mm = 1m) - currently previously selected units
                level = level * unit;

                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
                {
                    // Yes puts ",0" after the distance and No puts ",1", so the example sends
                    // "#dfp_reset_lvl_mm=1750,0\r\n" when the last block is kept.
                    App_MessageBoxWindow.MessageBoxResult msgboxResult = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_keep_last_block_confirm"), App_MessageBoxWindow.MessageBoxButton.YesNo);
                    string command = "";
                    if (msgboxResult == App_MessageBoxWindow.MessageBoxResult.Yes) command = "#dfp_reset_lvl_mm=" + level.ToString(CultureInfo.InvariantCulture) + ",0\r\n";
                    else command = "#dfp_reset_lvl_mm=" + level.ToString(CultureInfo.InvariantCulture) + ",1\r\n";
                    // The normal receive handler is removed so this method can read the reply
                    // itself with ReadExisting instead of having the bytes taken by the handler.
                    SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
                    // Both are put back even when the exchange or the refresh after it throws.
                    try
                    {
                        SerialInterface.SerialPort.Write(command);
                        string data = SerialInterface.SerialPort.ReadExisting();
                        int timeout = 100;
                        // Polls for the OK reply up to 100 times, 50 ms apart, which is about five
                        // seconds before the failure message is shown.
                        while (!data.Contains("#dfp_reset_lvl_mm:OK") && timeout > 0)
                        {
                            Thread.Sleep(50);
                            data += SerialInterface.SerialPort.ReadExisting();
                            timeout--;
                        }
                        if (timeout == 0)
                        {
                            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_reset_msrs_fail"));
                            mw.Effect = null;
                            mw.Activate();
                        }
                        else
                        {
                            // RefreshTable stops the timer again and does not restart it; the
                            // finally block below attaches the handlers once it returns.
                            RefreshTable(true);
                        }
                    }
                    finally
                    {
                        SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent; // Starts it again after
                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;
                    }
                    mw.Effect = null;
                    mw.Activate();
                }
                else
                {
                    // The Modbus path writes the distance as a ushort, which drops any fractional
                    // millimetres. The table is not refreshed on this path.
                    SerialInterface.ModbusWriteFunction((byte)WL_DFPPage.ModbusID, 2129, (ushort)level);
                    SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                }
            }
            // Runs on every outcome, including No on the first question, to clear the blur and
            // return focus to the main window.
            mw.Effect = null;
            mw.Activate();
        }

        // Refreshes the frame
        public void RefreshTable(bool showMessage)
        {
            // Gets the defined level; just took the label text and cut off the unit
            string levelString = textblock_level.Text.Split(new[] { " " }, StringSplitOptions.None)[0];
            double height = 0;
            App_RegexFloatMatch.IsFloat(levelString, out height);

            // Detaches the timer handler, waits one second and discards buffered input so stale
            // bytes do not mix into the reply read by getValuesForOneLevel. The handler stays
            // detached when this method returns.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;    // Stops timer
            Thread.Sleep(1000);
            SerialInterface.SerialPort.DiscardInBuffer();

            // Distance from sensor face to current level; Calculates the distance from the sensor face to the current level as well
            double level = WL_DFPPage.SensorHeight - height;

            // Gets the unit ratio if there is a difference between current unit
            double unit = 1.0;
            if (mw.LXunits[mw.SelectedDeviceIndex] != "mm")
            {
                unit = mw.GetUnitRatio(mw.LXunits[mw.SelectedDeviceIndex], "mm", App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
            }
            // Converts the value to mm (1000mm = 1m) - currently previously selected units
            level = level * unit;

            string[] level_status;
            string[] level_incoming;
            string[] level_outgoing;
            // The parent page reads this level from the device and fills the three arrays. Indexes
            // 0 to 7 of level_status and 0 to 4 of the other two arrays are used below.
            WL_DFPPage.getValuesForOneLevel(level, SerialInterface, out level_status, out level_incoming, out level_outgoing);

            this.DynamicFlowProfilerLevel = WL_DFPPage.GetStatus(levelString, level_status, level_incoming, level_outgoing);

            double dSensorLevel = 0;
            double dSensorMinThWrite = 0;
            double dSensorMaxThWrite = 0;
            double dSensorMinThresh = 0;
            double dSensorMaxThresh = 0;
            double dSensorIndIncomingMean = 0;
            double dSensorIndIncomingMax = 0;
            double dSensorIndIncomingMin = 0;
            double dSensorIndOutgoingMean = 0;
            double dSensorIndOutgoingMax = 0;
            double dSensorIndOutgoingMin = 0;

            // Each value is parsed into a double; the variables start at 0 before parsing.
            App_RegexFloatMatch.IsFloat(level_status[0], out dSensorLevel);
            App_RegexFloatMatch.IsFloat(level_status[1], out dSensorMinThWrite);
            App_RegexFloatMatch.IsFloat(level_status[2], out dSensorMaxThWrite);
            App_RegexFloatMatch.IsFloat(level_status[3], out dSensorMinThresh);
            App_RegexFloatMatch.IsFloat(level_status[4], out dSensorMaxThresh);
            App_RegexFloatMatch.IsFloat(level_incoming[1], out dSensorIndIncomingMin);
            App_RegexFloatMatch.IsFloat(level_incoming[2], out dSensorIndIncomingMax);
            App_RegexFloatMatch.IsFloat(level_incoming[3], out dSensorIndIncomingMean);
            App_RegexFloatMatch.IsFloat(level_outgoing[1], out dSensorIndOutgoingMin);
            App_RegexFloatMatch.IsFloat(level_outgoing[2], out dSensorIndOutgoingMax);
            App_RegexFloatMatch.IsFloat(level_outgoing[3], out dSensorIndOutgoingMean);

            // Raw values are distances from the sensor, so each becomes a level as SensorHeight
            // minus LevelRatio times the value. Because this reverses the order, the minimum
            // distance thresholds fill the maximum level columns (V2 and V4), and the maximum
            // distance thresholds fill V1 and V3.
            textblock_statusV0.Text = mw.formatLevelStringForDataAndSettings((WL_DFPPage.SensorHeight - WL_DFPPage.LevelRatio * dSensorLevel));
            textblock_statusV2.Text = mw.formatLevelStringForDataAndSettings((WL_DFPPage.SensorHeight - WL_DFPPage.LevelRatio * dSensorMinThWrite));
            textblock_statusV1.Text = mw.formatLevelStringForDataAndSettings((WL_DFPPage.SensorHeight - WL_DFPPage.LevelRatio * dSensorMaxThWrite));
            textblock_statusV4.Text = mw.formatLevelStringForDataAndSettings((WL_DFPPage.SensorHeight - WL_DFPPage.LevelRatio * dSensorMinThresh));
            textblock_statusV3.Text = mw.formatLevelStringForDataAndSettings((WL_DFPPage.SensorHeight - WL_DFPPage.LevelRatio * dSensorMaxThresh));
            // Count and the two ID fields are shown exactly as the device sent them.
            textblock_statusV5.Text = level_status[5];
            textblock_statusV6.Text = level_status[6];
            textblock_statusV7.Text = level_status[7];
            textblock_incomingV0.Text = level_incoming[0];
            // Velocities are scaled by the parent's VelocityRatio and formatted in the current
            // culture; counts and standard deviations are shown without scaling.
            textblock_incomingV1.Text = (WL_DFPPage.VelocityRatio * dSensorIndIncomingMin).ToString();
            textblock_incomingV2.Text = (WL_DFPPage.VelocityRatio * dSensorIndIncomingMax).ToString();
            textblock_incomingV3.Text = (WL_DFPPage.VelocityRatio * dSensorIndIncomingMean).ToString();
            textblock_incomingV4.Text = level_incoming[4];
            textblock_outgoingV0.Text = level_outgoing[0];
            textblock_outgoingV1.Text = (WL_DFPPage.VelocityRatio * dSensorIndOutgoingMin).ToString();
            textblock_outgoingV2.Text = (WL_DFPPage.VelocityRatio * dSensorIndOutgoingMax).ToString();
            textblock_outgoingV3.Text = (WL_DFPPage.VelocityRatio * dSensorIndOutgoingMean).ToString();
            textblock_outgoingV4.Text = level_outgoing[4];

            // Only the reset path asks for the success message; other callers can refresh quietly.
            if (showMessage)
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_reset_msrs_success"));
                mw.Effect = null;
                mw.Activate();
            }
        }

        //Open the graph window
        private void button_viewGraph_Clicked(object sender, RoutedEventArgs e)
        {
            // status5 holds the measurement count. A count of zero, or a null string, which
            // Convert.ToInt32 turns into 0, means there is nothing to graph, so a message is shown
            // instead.
            if (Convert.ToInt32(DynamicFlowProfilerLevel.status5) == 0)
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_msrs_for_level") + " " + DynamicFlowProfilerLevel.level + " " + DynamicFlowProfilerLevel.levelUnit + ".");
                mw.Effect = null;
                mw.Activate();
                return;
            }
            // Show does not wait for the window to close, so the blur is still on the main window
            // when this method returns.
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            WL_DFPGraphWindow detailgraphWindow = new WL_DFPGraphWindow(DynamicFlowProfilerLevel, SerialInterface);
            detailgraphWindow.Show();
        }

        // Open the export window
        private void button_export_Clicked(object sender, RoutedEventArgs e)
        {
            // Uses the same count check as the graph button; exporting a level with no
            // measurements is refused with the same message.
            if (Convert.ToInt32(DynamicFlowProfilerLevel.status5) == 0)
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_msrs_for_level") + " " + DynamicFlowProfilerLevel.level + " " + DynamicFlowProfilerLevel.levelUnit + ".");
                mw.Effect = null;
                mw.Activate();
                return;
            }
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            WL_DFPImportExportWindow exportWindow = new WL_DFPImportExportWindow(this, SerialInterface, ImportExportEnum.Export);
            exportWindow.Show();
        }

        // Open the import window
        private void button_import_Clicked(object sender, RoutedEventArgs e)
        {
            // Import has no count check, since it brings data in, and it passes this page to the
            // import window just as export does.
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            WL_DFPImportExportWindow importWindow = new WL_DFPImportExportWindow(this, SerialInterface, ImportExportEnum.Import);
            importWindow.Show();
        }
    }
}
