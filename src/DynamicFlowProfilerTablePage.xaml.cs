/*
 * Shows one level of dynamic flow profiler results as a table of status, incoming and outgoing
 * values, and handles that table's close, reset, refresh, graph, import and export buttons. The
 * constructor takes the shared SerialInterface, the parent DynamicFlowProfilerPage and the level
 * data, then fills the table with the stored strings. A reset stops the polling timer, sends the
 * reset for that level's sensor distance in millimetres, waits for the device's acknowledgement
 * and calls RefreshTable. RefreshTable reads the level back from the device and rewrites the
 * cells, scaling values by the parent page's level and velocity ratios.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using Microsoft.Win32;
using System.Threading;

namespace TalveVio
{
    /// <summary>
    /// Logica di interazione per DynamicFlowProfilerTablePage.xaml
    /// </summary>
    public partial class DynamicFlowProfilerTablePage : Page
    {
        /// <summary>
        /// Cached main window, used to blur and unblur the UI around dialogs and to look up the
        /// selected device's length unit.
        /// </summary>
        private MainWindow mw;
        private SerialInterface SerialInterface;
        /// <summary>
        /// Parent page that hosts this table in its stackpanel_measurements and supplies
        /// SensorHeight, the unit labels and the scaling ratios.
        /// </summary>
        private DynamicFlowProfilerPage DynamicFlowProfilerPage;
        /// <summary>
        /// Data for the level shown; RefreshTable replaces it with the object built by GetStatus,
        /// and the graph and export buttons read its status5.
        /// </summary>
        public DynamicFlowProfilerLevel DynamicFlowProfilerLevel;

        /// <summary>
        /// The connection type decides the layout: with a serial connection the graph button and
        /// second button row are shown and the first row is pulled up by 30 units, otherwise both
        /// are collapsed and the first row gets no offset.
        /// </summary>
        public DynamicFlowProfilerTablePage(SerialInterface serialInterface, DynamicFlowProfilerPage dynamicFlowProfilerPage, DynamicFlowProfilerLevel dynamicFlowProfilerLevel)
        {
            InitializeComponent();
            mw = (MainWindow)System.Windows.Application.Current.MainWindow;
            this.SerialInterface = serialInterface;
            this.DynamicFlowProfilerPage = dynamicFlowProfilerPage;
            this.DynamicFlowProfilerLevel = dynamicFlowProfilerLevel;
            
            // handling visibility and margins
            if (this.SerialInterface.Connection == SerialInterface.ConnectionEnum.Serial)
            {
                button_viewGraph.Visibility = Visibility.Visible;
                stackpanel_buttons2.Visibility = Visibility.Visible;
                stackpanel_buttons1.Margin = new Thickness(0, -30, 0, 0);
            }
            else
            {
                button_viewGraph.Visibility = Visibility.Collapsed;                
                stackpanel_buttons2.Visibility = Visibility.Collapsed;
                stackpanel_buttons1.Margin = new Thickness(0, 0, 0, 0);
            }

            FillTable();
        }

        /// <summary>
        /// Copies the stored strings unchanged, with no ratio applied, and writes the column
        /// headers with the parent's current level and velocity unit labels.
        /// </summary>
        private void FillTable()
        {
            //level
            textblock_level.Text = this.DynamicFlowProfilerLevel.level + " " + this.DynamicFlowProfilerLevel.levelUnit;

            //status
            textblock_statusV0.Text = this.DynamicFlowProfilerLevel.status0;
            textblock_statusV1.Text = this.DynamicFlowProfilerLevel.status1;
            textblock_statusV2.Text = this.DynamicFlowProfilerLevel.status2;
            textblock_statusV3.Text = this.DynamicFlowProfilerLevel.status3;
            textblock_statusV4.Text = this.DynamicFlowProfilerLevel.status4;
            textblock_statusV5.Text = this.DynamicFlowProfilerLevel.status5;
            textblock_statusV6.Text = this.DynamicFlowProfilerLevel.status6;
            textblock_statusV7.Text = this.DynamicFlowProfilerLevel.status7;
            textblock_statusV8.Text = this.DynamicFlowProfilerLevel.status8;

            //incoming
            textblock_incomingV0.Text = this.DynamicFlowProfilerLevel.incoming0;
            textblock_incomingV1.Text = this.DynamicFlowProfilerLevel.incoming1;
            textblock_incomingV2.Text = this.DynamicFlowProfilerLevel.incoming2;
            textblock_incomingV3.Text = this.DynamicFlowProfilerLevel.incoming3;
            textblock_incomingV4.Text = this.DynamicFlowProfilerLevel.incoming4;

            //outgoing
            textblock_outgoingV0.Text = this.DynamicFlowProfilerLevel.outgoing0;
            textblock_outgoingV1.Text = this.DynamicFlowProfilerLevel.outgoing1;
            textblock_outgoingV2.Text = this.DynamicFlowProfilerLevel.outgoing2;
            textblock_outgoingV3.Text = this.DynamicFlowProfilerLevel.outgoing3;
            textblock_outgoingV4.Text = this.DynamicFlowProfilerLevel.outgoing4;

            // apply unit
            textblock_statusH0.Text = "Defined level\r\n[" + this.DynamicFlowProfilerPage.LevelUnit + "]";
            textblock_statusH1.Text = "Thresh min write\r\n[" + this.DynamicFlowProfilerPage.LevelUnit + "]";
            textblock_statusH2.Text = "Thresh max write\r\n[" + this.DynamicFlowProfilerPage.LevelUnit + "]";
            textblock_statusH3.Text = "Threshold min\r\n[" + this.DynamicFlowProfilerPage.LevelUnit + "]";
            textblock_statusH4.Text = "Threshold max\r\n[" + this.DynamicFlowProfilerPage.LevelUnit + "]";
            textblock_statusH5.Text = "Count";
            textblock_statusH6.Text = "Current ID";
            textblock_statusH7.Text = "ID count";
            textblock_incomingH0.Text = "Count";
            textblock_incomingH1.Text = "Min [" + this.DynamicFlowProfilerPage.VelocityUnit + "]";
            textblock_incomingH2.Text = "Max [" + this.DynamicFlowProfilerPage.VelocityUnit + "]";
            textblock_incomingH3.Text = "Mean [" + this.DynamicFlowProfilerPage.VelocityUnit + "]";
            textblock_incomingH4.Text = "Std. dev.";
            textblock_outgoingH0.Text = "Count";
            textblock_outgoingH1.Text = "Min [" + this.DynamicFlowProfilerPage.VelocityUnit + "]";
            textblock_outgoingH2.Text = "Max [" + this.DynamicFlowProfilerPage.VelocityUnit + "]";
            textblock_outgoingH3.Text = "Mean [" + this.DynamicFlowProfilerPage.VelocityUnit + "]";
            textblock_outgoingH4.Text = "Std. dev.";
        }

        /// <summary>
        /// Looks for the Frame in the parent's stackpanel_measurements whose Content is this page
        /// and removes only that one entry.
        /// </summary>
        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            // Remove the this page
            for (int i = 0; i < this.DynamicFlowProfilerPage.stackpanel_measurements.Children.Count; i++)
            {
                FrameworkElement frame = (FrameworkElement)this.DynamicFlowProfilerPage.stackpanel_measurements.Children[i];
                // The type check skips children that are not Frames; a Frame's Content is cast to
                // this page type before the comparison.
                if (frame.GetType() == typeof(Frame) && ((DynamicFlowProfilerTablePage)((Frame)frame).Content) == this)
                {
                    this.DynamicFlowProfilerPage.stackpanel_measurements.Children.RemoveAt(i);

                    // Once the last table is removed, the parent's close-all button is hidden
                    // because nothing is left for it to close.
                    if (this.DynamicFlowProfilerPage.stackpanel_measurements.Children.Count == 0) this.DynamicFlowProfilerPage.button_closeAll.Visibility = Visibility.Collapsed;

                    break;
                }
            }
        }

        /// <summary>
        /// The device is given a distance from the sensor, not a level: for example, with
        /// SensorHeight 2.5, level 1.0 and a unit ratio to mm of 1000, sh is 1.5 × 1000 = 1500.
        /// </summary>
        private void button_reset_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new BlurEffect();
            if (MessageBoxWindow.Show("", "Are you sure you want to reset the measurement for level = " + this.DynamicFlowProfilerLevel.level + " " + this.DynamicFlowProfilerLevel.levelUnit + " ?", MessageBoxWindow.MessageBoxButton.YesNo) == MessageBoxWindow.MessageBoxResult.Yes)
            {
                // Reset the this level
                this.SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                mw.Effect = new BlurEffect();
                double level = 0;
                // The level string is parsed into level; 0 is its starting value.
                RegexFloatMatch.IsFloat(this.DynamicFlowProfilerLevel.level, out level);
                double sh = this.DynamicFlowProfilerPage.SensorHeight - level;
                double lxunit_ratio_mm = 1;
                // The ratio is looked up only when the selected device's length unit is not
                // already "mm".
                if (mw.LXunits[mw.SelectedDeviceIndex] != "mm") lxunit_ratio_mm = mw.GetUnitRatio(mw.LXunits[mw.SelectedDeviceIndex], "mm", MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
                sh = sh * lxunit_ratio_mm;

                if (this.SerialInterface.Connection == SerialInterface.ConnectionEnum.Serial)
                {
                    // Yes sends flag 0 and No sends flag 1 after the distance, so with sh = 1500
                    // and Yes the line written is "#dfp_reset_lvl_mm=1500,0" followed by CR LF.
                    MessageBoxWindow.MessageBoxResult res = MessageBoxWindow.Show("", "Do you want to keep the last block of measurements?", MessageBoxWindow.MessageBoxButton.YesNo);
                    string command = "";
                    if (res == MessageBoxWindow.MessageBoxResult.Yes)
                    {
                        command = "#dfp_reset_lvl_mm=" + sh.ToString() + ",0" + "\r\n";
                    }
                    else
                    {
                        command = "#dfp_reset_lvl_mm=" + sh.ToString() + ",1" + "\r\n";
                    }
                    this.SerialInterface.SerialPort.Write(command);
                    string resetliv = this.SerialInterface.SerialPort.ReadExisting();
                    // Allows up to 100 reads 50 ms apart, about 5 seconds, for
                    // "#dfp_reset_lvl_mm:OK"; replies are appended so an acknowledgement split
                    // across reads is still found.
                    int isErr = 100;
                    while (!resetliv.Contains("#dfp_reset_lvl_mm:OK") && isErr > 0)
                    {
                        Thread.Sleep(50);
                        resetliv += this.SerialInterface.SerialPort.ReadExisting();
                        isErr--;
                    }

                    // A count of zero means every read was used up, and it is reported as a failed
                    // reset.
                    if (isErr == 0)
                    {
                        mw.Effect = new BlurEffect();
                        MessageBoxWindow.Show("", "Failed to reset measurements, please try again.");
                        mw.Effect = null;
                        mw.Activate();
                    }
                    else
                    {
                        // Refresh the table
                        RefreshTable(true);
                    }

                    // The polling handler is attached again whether the reset succeeded or failed.
                    this.SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                    mw.Effect = null;
                    mw.Activate();
                }
                else
                {
                    // Modbus call
                    this.SerialInterface.ModbusWriteFunction((byte)TalveVio.DynamicFlowProfilerPage.ModbusID, 0x851, (ushort)sh);
                }
            }
            // Runs after both answers of the first question, so the blur is also cleared when the
            // user declines the reset.
            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// Reads fresh values for the displayed level from the device and rewrites the value cells;
        /// showMessage adds the success dialog used after a reset.
        /// </summary>
        public void RefreshTable(bool showMessage)
        {
            //level
            string level = textblock_level.Text.Split(' ')[0];
            double level_dbl = 0;
            RegexFloatMatch.IsFloat(level, out level_dbl);

            // Get values of the correct level
            this.SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent; //stop refreshing serial port
            Thread.Sleep(1000); //give it some time to stop (wait for the leftovers data)
            this.SerialInterface.SerialPort.DiscardInBuffer(); //remove leftovers    

            double sh_mm = this.DynamicFlowProfilerPage.SensorHeight - level_dbl;
            double lxunit_ratio_mm = 1;
            if (mw.LXunits[mw.SelectedDeviceIndex] != "mm") lxunit_ratio_mm = mw.GetUnitRatio(mw.LXunits[mw.SelectedDeviceIndex], "mm", MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
            // Same conversion as in the reset: the distance from the sensor to the level, scaled
            // to millimetres.
            double sensorheight = sh_mm * lxunit_ratio_mm;

            // Read status
            string[] status;
            string[] incoming;
            string[] outgoing;
            // status, incoming and outgoing are indexed positionally below: status up to 7,
            // incoming and outgoing up to 4.
            DynamicFlowProfilerPage.getValuesForOneLevel(sensorheight, this.SerialInterface, out status, out incoming, out outgoing);
            // The new level object is built from the raw strings before any scaling is applied.
            this.DynamicFlowProfilerLevel = this.DynamicFlowProfilerPage.GetStatus(level, status, incoming, outgoing);

            // apply ratio
            double status0, status1, status2, status3, status4, incoming1, incoming2, incoming3, outgoing1, outgoing2, outgoing3;
            // Only the fields that need scaling are parsed: status 0 to 4 as distances and
            // incoming and outgoing 1 to 3 as velocities.
            RegexFloatMatch.IsFloat(status[0], out status0);
            RegexFloatMatch.IsFloat(status[1], out status1);
            RegexFloatMatch.IsFloat(status[2], out status2);
            RegexFloatMatch.IsFloat(status[3], out status3);
            RegexFloatMatch.IsFloat(status[4], out status4);
            RegexFloatMatch.IsFloat(incoming[1], out incoming1);
            RegexFloatMatch.IsFloat(incoming[2], out incoming2);
            RegexFloatMatch.IsFloat(incoming[3], out incoming3);
            RegexFloatMatch.IsFloat(outgoing[1], out outgoing1);
            RegexFloatMatch.IsFloat(outgoing[2], out outgoing2);
            RegexFloatMatch.IsFloat(outgoing[3], out outgoing3);

            //status
            textblock_statusV0.Text = mw.formatLevelStringForDataAndSettings(this.DynamicFlowProfilerPage.SensorHeight - this.DynamicFlowProfilerPage.LevelRatio * status0);
            // status1 is written to V2 and status2 to V1, and below status3 goes to V4 and status4
            // to V3, so the array index and the column differ for these four.
            textblock_statusV2.Text = mw.formatLevelStringForDataAndSettings(this.DynamicFlowProfilerPage.SensorHeight - this.DynamicFlowProfilerPage.LevelRatio * status1);
            textblock_statusV1.Text = mw.formatLevelStringForDataAndSettings(this.DynamicFlowProfilerPage.SensorHeight - this.DynamicFlowProfilerPage.LevelRatio * status2);
            textblock_statusV4.Text = mw.formatLevelStringForDataAndSettings(this.DynamicFlowProfilerPage.SensorHeight - this.DynamicFlowProfilerPage.LevelRatio * status3);
            textblock_statusV3.Text = mw.formatLevelStringForDataAndSettings(this.DynamicFlowProfilerPage.SensorHeight - this.DynamicFlowProfilerPage.LevelRatio * status4);
            // Status 5 to 7 are copied as text; textblock_statusV8 is not rewritten and keeps the
            // value from FillTable.
            textblock_statusV5.Text = status[5];
            textblock_statusV6.Text = status[6];
            textblock_statusV7.Text = status[7];
            //incoming
            textblock_incomingV0.Text = incoming[0];
            // Index 0 and 4 are copied unchanged and only the min, max and mean cells are
            // multiplied by VelocityRatio.
            textblock_incomingV1.Text = (this.DynamicFlowProfilerPage.VelocityRatio * incoming1).ToString();
            textblock_incomingV2.Text = (this.DynamicFlowProfilerPage.VelocityRatio * incoming2).ToString();
            textblock_incomingV3.Text = (this.DynamicFlowProfilerPage.VelocityRatio * incoming3).ToString();
            textblock_incomingV4.Text = incoming[4];
            //outgoing
            textblock_outgoingV0.Text = outgoing[0];
            textblock_outgoingV1.Text = (this.DynamicFlowProfilerPage.VelocityRatio * outgoing1).ToString();
            textblock_outgoingV2.Text = (this.DynamicFlowProfilerPage.VelocityRatio * outgoing2).ToString();
            textblock_outgoingV3.Text = (this.DynamicFlowProfilerPage.VelocityRatio * outgoing3).ToString();
            textblock_outgoingV4.Text = outgoing[4];

            // Show a message
            if (showMessage) { 
                mw.Effect = new BlurEffect();
                MessageBoxWindow.Show("", "Measurements successfully reset.");
                mw.Effect = null;
                mw.Activate();
            }
        }

        /// <summary>
        /// A level with a status5 count of 0 gets a message and no graph; otherwise the blur stays
        /// on while the graph window opens non-modally.
        /// </summary>
        private void button_viewGraph_Clicked(object sender, RoutedEventArgs e)
        {
            if (Convert.ToInt32(this.DynamicFlowProfilerLevel.status5) == 0) // if the number of measurements is zero
            {
                mw.Effect = new BlurEffect();
                MessageBoxWindow.Show("", "No measurements available for level " + this.DynamicFlowProfilerLevel.level + " " + this.DynamicFlowProfilerLevel.levelUnit + ".");
                mw.Effect = null;
                mw.Activate();
                return;
            }
            mw.Effect = new BlurEffect();
            DynamicFlowProfilerGraphWindow window = new DynamicFlowProfilerGraphWindow(this.DynamicFlowProfilerLevel, this.SerialInterface);
            window.Show();
        }

        private void button_export_Clicked(object sender, RoutedEventArgs e)
        {
            // Export checks the same status5 count as the graph button, because an empty level has
            // nothing to write out.
            if (Convert.ToInt32(this.DynamicFlowProfilerLevel.status5) == 0) // if the number of measurements is zero
            {
                mw.Effect = new BlurEffect();
                MessageBoxWindow.Show("", "No measurements available for level " + this.DynamicFlowProfilerLevel.level + " " + this.DynamicFlowProfilerLevel.levelUnit + ".");
                mw.Effect = null;
                mw.Activate();
                return;
            }
            mw.Effect = new BlurEffect();
            DynamicFlowProfilerImportExportWindow window = new DynamicFlowProfilerImportExportWindow(this, this.SerialInterface, ImportExportEnum.Export);
            window.Show();
        }

        /// <summary>
        /// Import has no count check, since it does not depend on measurements already being
        /// present; the window is given this page and the serial interface.
        /// </summary>
        private void button_import_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new BlurEffect();
            DynamicFlowProfilerImportExportWindow window = new DynamicFlowProfilerImportExportWindow(this, this.SerialInterface, ImportExportEnum.Import);
            window.Show();
        }
    }
}
