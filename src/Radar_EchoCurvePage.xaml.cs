/*
 * Reads a radar spectrum ("echo curve") from the connected device over the serial port and plots
 * it in a LiveCharts chart, with wheel zoom and pan, CSV export and background commands. Two
 * device families are recognised by name: range devices, whose first half is plotted as the echo
 * curve beside a background half against distance, and velocity devices, whose outgoing and
 * incoming halves are plotted above and below zero against speed. A click on the load button
 * checks the link and firmware, unhooks the shared serial interface's data handler and timer, and
 * starts GetSpectrum or GetCompressedSpectrum on a background task. Those methods poll the port,
 * parse the blocks, and call PlotSpectrumGraph through the Dispatcher; PlotSpectrumGraph fills the
 * arrays that the save button writes out. The success path and ErrorLoading both re-hook the
 * handler and timer and clear SpectrumAqusitionInProgress, which the click handler checks before
 * starting another read.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using LiveCharts.Wpf;
using LiveCharts;
using LiveCharts.Charts;
using LiveCharts.Helpers;
using System.Windows.Controls.Primitives;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using System.IO;
using CsvHelper;
using System.Timers;
using System.Threading.Tasks;
using System.Globalization;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for Radar_EchoCurvePage.xaml
    /// </summary>
    public partial class Radar_EchoCurvePage : Page
    {
        /// <summary>
        /// Same port object as SerialInterface.SerialPort; the read methods write to and poll it
        /// directly while the interface's own handler is unhooked.
        /// </summary>
        private SerialPort SerialPort;
        private App_SerialInterface SerialInterface;
        /// <summary>
        /// Device settings searched by GetMinMaxVel for the min and max velocity entries.
        /// </summary>
        private List<DeviceProperty> Properties;
        /// <summary>
        /// Progress page hosted in frame_progressBar; the read methods update it through the
        /// Dispatcher because they run off the UI thread.
        /// </summary>
        App_ProgressBarPage ProgressBar;

        private string Device = "";

        /// <summary>
        /// Built in code by the constructor and added to stackpanel_graphs before any legend rows,
        /// so the legend rows are always the last two children, which ChangeLegendColor relies on.
        /// </summary>
        private LiveCharts.Wpf.CartesianChart PlotSpectrum;

        public Func<double, string> YLabelFormatter { get; set; }
        /// <summary>
        /// Pads the integer value with spaces; used as the Y axis label formatter.
        /// </summary>
        public Func<double, string> LabelFormatter1 { get; set; }
        /// <summary>
        /// Replaced in PlotSpectrumGraph by a formatter that maps a point index to range or
        /// velocity.
        /// </summary>
        public Func<double, string> LabelFormatter2 { get; set; }
        /// <summary>
        /// Set from the baud rate by SetProgressBarMaximum; both read methods then set their own
        /// maximum from local counters.
        /// </summary>
        private int ProgressBarMaximum = 30;

        /// <summary>
        /// Left and right halves, point values and range values are written only at the end of a
        /// successful PlotSpectrumGraph and read by the save button; all four arrays have the same
        /// length.
        /// </summary>
        private int[] SpectrumLeft;
        private int[] SpectrumRight;
        private double[] Velocity;
        private double[] Range;

        private System.Windows.Media.SolidColorBrush myBrush = new System.Windows.Media.SolidColorBrush();
        private System.Windows.Media.SolidColorBrush transparentBrush = new System.Windows.Media.SolidColorBrush();
        private SolidColorBrush YellowBrush = new SolidColorBrush(Color.FromArgb(255, 255, 221, 023));
        private SolidColorBrush BlueBrush = new SolidColorBrush(Color.FromArgb(255, 000, 174, 239));
        private SolidColorBrush InBrush = new SolidColorBrush();
        private SolidColorBrush OutBrush = new SolidColorBrush();
        private SolidColorBrush GrayBrush = System.Windows.Media.Brushes.Gray;

        /// <summary>
        /// Number of plotted points after the dead zone is removed; it bounds the X axis for pan,
        /// zoom and reset.
        /// </summary>
        int maxGraphValue;
        private int ModbusID = 1;
        private string FWversion = "";

        /// <summary>
        /// Set at the start of a read and cleared when it finishes or fails; the load button starts
        /// a new read only while it is false.
        /// </summary>
        private bool SpectrumAqusitionInProgress;
        /// <summary>
        /// Stays at -1 unless GetMinMaxVel finds the matching property; PlotSpectrumGraph divides
        /// these fields by the tilt compensation and turns them into chart positions for the limit
        /// lines.
        /// </summary>
        private double MinVel = -1;
        private double MaxVel = -1;

        /// <summary>
        /// Progress of the current read: set to GettingSpectrum when a read starts, Failed in
        /// ErrorLoading and Succeeded after plotting.
        /// </summary>
        enum SpectrumStatus
        {
            GettingSpectrum = 0,
            Failed = 1,
            Succeeded = 2
        }
        private SpectrumStatus Status;

        /// <summary>
        /// Main window, used to blur the UI behind message boxes and to read per-device settings
        /// indexed by SelectedDeviceIndex.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        private Thickness PlotMargin;

        /// <summary>
        /// Taken from the optional fourth and fifth fields of the params line. PlotSpectrumGraph
        /// drops Deadzone / MmPerPoint points from the start of each half, e.g. 300 / 15 drops 20
        /// points.
        /// </summary>
        private double Deadzone;
        private double MmPerPoint;

        /// <summary>
        /// Chosen again on every load click; true only for range devices with firmware 240 or
        /// later.
        /// </summary>
        private bool UseCompressedProtocol;

        public Radar_EchoCurvePage(App_SerialInterface serialInterface, List<DeviceProperty> properties, string FW, string DeviceName, int modbusID)
        {
            InitializeComponent();

            SerialInterface = serialInterface;
            SerialPort = serialInterface.SerialPort;
            this.Properties = properties;
            Device = SerialInterface.Device;
            Device = DeviceName;
            FWversion = FW;
            ModbusID = modbusID;

            // The chart and its panels stay hidden until PlotSpectrumGraph has data to show.
            border_graph.Visibility = Visibility.Collapsed;
            stackpanel_graphs.Visibility = Visibility.Collapsed;
            stackpanel_background.Visibility = Visibility.Collapsed;

            PlotMargin = new Thickness(5, 0, 0, 5);

            myBrush.Color = Color.FromArgb(255, 039, 059, 093);
            transparentBrush.Color = System.Windows.Media.Color.FromArgb(96, 255, 255, 255);


            // Animations, hover and tooltips are off, so redrawing a few thousand points does not
            // trigger per-point effects.
            PlotSpectrum = new LiveCharts.Wpf.CartesianChart
            {
                Background = myBrush,
                BorderBrush = transparentBrush,
                BorderThickness = new Thickness(0),
                Height = 350,
                Margin = new Thickness(5, 0, 5, 0),
                DisableAnimations = true,
                Hoverable = false,
                DataTooltip = null
            };

                // Wheel events go to the chart first, so the page can zoom or pan before the chart
                // handles the event.
                PlotSpectrum.PreviewMouseWheel += spectrum_PreviewMouseWheel;

            LabelFormatter1 = val => "   " + Convert.ToInt32(val).ToString() + "   ";
            // Integer-divides by 10 to round down to tens, e.g. 57.4 becomes 57 and then 50.
            LabelFormatter2 = val => "   " + (Convert.ToInt32(val) / 10* 10).ToString() + "   ";
            InBrush = YellowBrush;
            OutBrush = BlueBrush;

            // Background actions need the RS-232 text protocol, so the buttons are hidden on RS-485
            // Modbus.
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && button_setBackground.Visibility == Visibility.Visible)
            {
                button_setBackground.Visibility = Visibility.Hidden;
                button_clearBackground.Visibility = Visibility.Hidden;
            }

            stackpanel_graphs.Children.Add(PlotSpectrum);

            // Only the two known families get a legend; range devices need firmware 228 or later,
            // e.g. "2.28" becomes 228 once the dots are removed, and that version also shows the
            // background panel.
            if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                AddLegend();
            }
            else if (Device == "LX-80" || Device == "LX-80S")
            {
                if (Convert.ToInt32(FWversion.Replace(".", "")) >= 228)
                {
                    AddLegend();
                    stackpanel_background.Visibility = Visibility.Visible;
                }
            }

            // The progress page is created with the current default maximum and listens for
            // ProgressChanged, which is marshalled back to the UI thread.
            Dispatcher.Invoke(() =>
            {
                ProgressBar = new App_ProgressBarPage();
                ProgressBar.progressBar_progress.Minimum = 0;
                ProgressBar.progressBar_progress.Maximum = ProgressBarMaximum;
                ProgressBar.ProgressChanged += ProgressBar_ProgressChanged;
                frame_progressBar.Content = ProgressBar;
            });
            // Runs any pending Windows Forms messages before the constructor returns.
            System.Windows.Forms.Application.DoEvents();
        }
        private void spectrum_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Shift plus wheel pans the X axis; the wheel alone zooms around the cursor.
            if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(Key.RightShift))
            {
                Pan(e.Delta);
            }
            else
            {
                Zoom(e.Delta);
            }
        }
        /// <summary>
        /// Moves both ends of the X axis by the raw wheel delta (120 per notch on a standard
        /// wheel), so the width stays the same. Only the leading edge is checked: it may go at most
        /// one separator step past 0 or maxGraphValue. Example: maxGraphValue 1000, step 66,
        /// MaxValue 1000; a delta of +120 would give 1120, which is over 1066, so nothing moves.
        /// </summary>
        private void Pan(int delta)
        {
            Axis ax = PlotSpectrum.AxisX[0];

            double separator = ax.Separator.Step;
            if (delta > 0 && ax.MaxValue + delta <= maxGraphValue + separator || delta < 0 && ax.MinValue + delta >= 0 - separator)
            {
                ax.MinValue += delta;
                ax.MaxValue += delta;
            }
        }
        /// <summary>
        /// Moves the two ends by 20 axis units in total, split by where the cursor sits. Example:
        /// width 600 and cursor at x = 150 give a left share of 0.25, so 5 and 15; wheel up raises
        /// MinValue by 5 and lowers MaxValue by 15, narrowing around the cursor, and wheel down
        /// negates both shares to widen.
        /// </summary>
        private void Zoom(int delta)
        {
            Point mousePosition = Mouse.GetPosition(this.PlotSpectrum);

            double width = PlotSpectrum.ActualWidth;

            Axis ax = PlotSpectrum.AxisX[0];

            double positionLeft = mousePosition.X / width;
            double positionRight = 1 - positionLeft;
            positionLeft = 20 * positionLeft;
            positionRight = 20 * positionRight;

            if (delta < 0)
            {
                positionLeft = -positionLeft;
                positionRight = -positionRight;
            }
            double separator = ax.Separator.Step;
            double range = Math.Abs(ax.MaxValue - ax.MinValue);
            // Zoom in only while more than three steps are visible; zoom out only while the span
            // is below the full width plus two steps. Each edge is clamped to one step outside
            // 0..maxGraphValue.
            if (delta > 0 && range > 3 * separator || delta < 0 && range < maxGraphValue + 2 * separator)
            {
                if (ax.MinValue + positionLeft > 0 - separator)
                    ax.MinValue += positionLeft;
                else
                    ax.MinValue = 0 - separator;
                if (ax.MaxValue - positionRight < maxGraphValue + separator)
                    ax.MaxValue -= positionRight;
                else
                    ax.MaxValue = maxGraphValue + separator;
            }
        }
        /// <summary>
        /// Restores the full view of every plotted point; it has effect only after
        /// PlotSpectrumGraph has set maxGraphValue.
        /// </summary>
        private void button_resetGraph_Clicked(object sender, RoutedEventArgs e)
        {
            Axis ax = PlotSpectrum.AxisX[0];
            ax.MinValue = 0;
            ax.MaxValue = maxGraphValue;
        }

        /// <summary>
        /// Scans every property, and a later match overwrites an earlier one. MinVel and MaxVel
        /// keep -1 if no property matches; otherwise they hold whatever App_RegexFloatMatch.IsFloat
        /// writes to its out argument.
        /// </summary>
        private void GetMinMaxVel()
        {
            foreach (DeviceProperty property in Properties)
            {
                if (property.GetIdentification() == "# min_velocity")
                {
                    MinVel = 0;
                    App_RegexFloatMatch.IsFloat(property.GetValueString(), out MinVel);
                }
                if (property.GetIdentification() == "# max_velocity")
                {
                    MaxVel = 0;
                    App_RegexFloatMatch.IsFloat(property.GetValueString(), out MaxVel);
                }
            }
        }
        /// <summary>
        /// Sets the expected length of the progress bar from the baud rate: velocity devices get
        /// 140 at 9600, 25 at 115200 and 30 otherwise; range devices get 30 at 115200 and 50
        /// otherwise; other names get 50.
        /// </summary>
        private void SetProgressBarMaximum(int baudrate)
        {
            if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                switch (baudrate)
                {
                    case 9600:
                        ProgressBarMaximum = 140;
                        break;
                    case 115200:
                        ProgressBarMaximum = 25;
                        break;
                    default:
                        ProgressBarMaximum = 30;
                        break;
                }
            }
            else if (Device == "LX-80" || Device == "LX-80S")
            {
                if (baudrate == 115200)
                {
                    ProgressBarMaximum = 30;
                }
                else
                {
                    ProgressBarMaximum = 50;
                }
            }
            else
            {
                ProgressBarMaximum = 50;
            }
            ProgressBar.progressBar_progress.Maximum = ProgressBarMaximum;
        }
        private void ProgressBar_ProgressChanged(int obj)
        {
            // The event may be raised off the UI thread, so the value is set through the
            // Dispatcher.
            Dispatcher.Invoke(() =>
            {
                ProgressBar.progressBar_progress.Value = obj;
            });
        }
        /// <summary>
        /// Runs on the UI thread, and every early return leaves the serial handlers attached.
        /// RS-485 Modbus links and firmware that is too old only get a message: below 228 for range
        /// devices, below 631 for velocity devices. Range firmware 240 or later switches to the
        /// compressed protocol, and velocity firmware 633 or later loads the velocity limits.
        /// </summary>
        private void button_echoCurve_Clicked(object sender, RoutedEventArgs e)
        {
            SetProgressBarMaximum(SerialInterface.Baudrate);
            UseCompressedProtocol = false;

            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                // The main window stays blurred while the modal message box is shown, then the
                // blur is removed and the window activated again.
                mw.Effect = new BlurEffect();
                Dispatcher.Invoke(() =>
                {
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_echo_curve_rs485"));
                });
                mw.Effect = null;
                mw.Activate();
                return;
            }
            if (Device == "LX-80" || Device == "LX-80S")
            {
                if (Convert.ToInt32(FWversion.Replace(".", "")) < 228)
                {
                    mw.Effect = new BlurEffect();
                    Dispatcher.Invoke(() =>
                    {
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_echo_curve_lx_fw"));
                    });
                    mw.Effect = null;
                    mw.Activate();
                    return;
                }
                // Example: "2.40" gives 240, so the block-by-block compressed request is used.
                if (Convert.ToInt32(FWversion.Replace(".", "")) >= 240)
                {
                    UseCompressedProtocol = true;
                }
            }
            else if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                if (Convert.ToInt32(FWversion.Replace(".", "")) < 631)
                {
                    mw.Effect = new BlurEffect();
                    Dispatcher.Invoke(() =>
                    {
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_echo_curve_w_fw"));
                    });
                    mw.Effect = null;
                    mw.Activate();
                    return;
                }
                if (Convert.ToInt32(FWversion.Replace(".", "")) >= 633)
                {
                    GetMinMaxVel();
                }
            }
            if (!(SpectrumAqusitionInProgress))
            {
                // Unhooks the interface's receive handler and timer so that they do not consume
                // the bytes the read method polls with ReadExisting; both read methods and
                // ErrorLoading hook them again.
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                // Blocks the UI thread for one second before the read starts.
                System.Threading.Thread.Sleep(1000);
                Status = SpectrumStatus.GettingSpectrum;
                if (UseCompressedProtocol)
                {
                    // Any exception thrown in the background read, such as a parse error, ends in
                    // ErrorLoading, which resets the UI and hooks the handlers again.
                    Task.Factory.StartNew(() => { try { GetCompressedSpectrum(); } catch { ErrorLoading(); } });
                }
                else
                {
                    Task.Factory.StartNew(() => { try { GetSpectrum(); } catch { ErrorLoading(); } });
                }
            }
        }
        /// <summary>
        /// May be called from the background task, so all of its work runs through
        /// Dispatcher.Invoke. It marks the read as failed, shows the error with the main window
        /// blurred, hides the chart, relabels the button for a retry, clears the in-progress flag
        /// and hooks the serial handler and timer back on.
        /// </summary>
        private void ErrorLoading()
        {
            Dispatcher.Invoke(() =>
            {
                mw.Effect = new BlurEffect();
                Status = SpectrumStatus.Failed;
                System.Threading.Thread.Sleep(100);
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_echo_curve_error"));
                mw.Effect = null;
                mw.Activate();
                App_LocalizationProvider.SetContentID(ProgressBar.textblock_percent, "t_echo_curve_fail");
                ProgressBar.progressBar_progress.Value = 0;
                App_LocalizationProvider.SetContentID(button_echoCurve, "t_reload_echo_curve");
                stackpanel_graphs.Visibility = Visibility.Hidden;
                border_graph.Visibility = Visibility.Hidden;

                SpectrumAqusitionInProgress = false;
                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            });
        }
        /// <summary>
        /// Uncompressed read on a background task. After "#fft_print=on", the device sends a params
        /// line "type,blocks,unit[,deadzone,mmPerPoint]" and then data lines
        /// "#fft_print:n,count,base64". All text is collected in one string, the data lines are cut
        /// out, their Base64 payloads are decoded into 16-bit values, and the values are joined in
        /// order and plotted.
        /// </summary>
        private void GetSpectrum()
        {
            int progressBarProgres = 0;
            int progressBarMaximum = 50;

            Dispatcher.Invoke(() =>
            {
                ProgressBar.progressBar_progress.Maximum = progressBarMaximum;
                ProgressBar.progressBar_progress.Value = progressBarProgres;
                App_LocalizationProvider.SetContentID(ProgressBar.textblock_percent, "t_loading_echo_curve");
            });

            SpectrumAqusitionInProgress = true;
            Status = SpectrumStatus.GettingSpectrum;

            int block_size = 0;
            string data = "";
            string request = "#fft_print=on\r\n";

            SerialPort.DiscardInBuffer();
            SerialPort.Write(request);
            SerialPort.ReadTimeout = 200;
            // Up to 50 polls of 200 ms, about 10 seconds, to wait for the params line.
            int timeout = 50;

            string c1 = "#fft_print_params:";

            while (!(data.Contains(c1)))
            {
                data += SerialPort.ReadExisting();
                System.Threading.Thread.Sleep(200);

                Dispatcher.Invoke(() =>
                {
                    // Maximum and value both grow by one on each poll, so the bar keeps creeping
                    // forward without filling until the load is complete.
                    ProgressBar.progressBar_progress.Maximum = ++progressBarMaximum;
                    ProgressBar.progressBar_progress.Value = ++progressBarProgres;
                });
                timeout -= 1;
                if (timeout == 0)
                {
                    ErrorLoading();
                    return;
                }
            }
            string block = "";
            int position;
            int end;
            // The params text is cut from after the marker up to the next line end. If no line end
            // has arrived yet, block stays empty and the check below fails the read.
            if (data.Contains(c1) && data.Contains("\r\n"))
            {
                position = data.IndexOf(c1, 0) + c1.Length;
                end = data.IndexOf("\r\n", position);
                if (end == -1)
                {
                    ErrorLoading();
                    return;
                }
                block = data.Substring(position, end - position);
            }
            string[] blockComp = block.Split(new string[] { "," }, StringSplitOptions.None);
            if (blockComp[0] == "")
            {
                ErrorLoading();
                return;
            }
            int type = Convert.ToInt32(blockComp[0]);
            block_size = Convert.ToInt32(blockComp[1]);
            string unit = blockComp[2];
            // The dead-zone fields are read only when the params line has exactly five fields;
            // otherwise the values from an earlier read stay in place.
            if (blockComp.Length == 5)
            {
                Deadzone = 0;
                MmPerPoint = 0;
                App_RegexFloatMatch.IsFloat(blockComp[3], out Deadzone);
                App_RegexFloatMatch.IsFloat(blockComp[4], out MmPerPoint);
            }

            // Polls here are 100 ms, so the whole read gets 10 s at 115200 baud and above and 50 s
            // below that. If block 0 has not started within the first 20 or 50 polls, the read
            // fails early: the check fires when timeout equals idleTimeouts - firstBlockTimeouts,
            // e.g. 100 - 20 = 80, which is after 20 polls.
            int idleTimeouts = 100;
            int firstBlockTimeouts = 20;

            if (SerialInterface.Baudrate < 115200)
            {
                idleTimeouts = 500;
                firstBlockTimeouts = 50;
            }

            timeout = idleTimeouts;
            bool timeoutNotExceeded = true;

            while (timeoutNotExceeded == true)
            {
                data += SerialPort.ReadExisting();
                System.Threading.Thread.Sleep(100);

                // Range devices are done once "#block=<block count>" appears, and velocity devices
                // once the header of the last block appears. For any other device name the flag is
                // never cleared, so the loop ends only through the timeout branch.
                if (Device == "LX-80" || Device == "LX-80S")
                {
                    timeoutNotExceeded = (!data.Contains("#block=" + block_size.ToString()));
                }
                else if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
                {
                    timeoutNotExceeded = (!data.Contains("#fft_print:" + (block_size - 1).ToString()));
                }
                    
                Dispatcher.Invoke(() =>
                {
                    ProgressBar.progressBar_progress.Maximum = ++progressBarMaximum;
                    ProgressBar.progressBar_progress.Value = ++progressBarProgres;
                });
                timeout -= 1;
                
                if (timeout == 0 || (timeout == idleTimeouts - firstBlockTimeouts && !data.Contains("#fft_print:0")))
                {
                    ErrorLoading();
                    return;
                }
            }
            // For velocity devices (both names contain this text), the loop stops as soon as the
            // last block's header arrives, so two more half-second reads collect the rest of its
            // line.
            if (Device.Contains("RSS-2-300 W"))
            {
                System.Threading.Thread.Sleep(500);
                data += SerialPort.ReadExisting();
                System.Threading.Thread.Sleep(500);
                data += SerialPort.ReadExisting();
            }

            string spectrum_print = "#fft_print:";
            // Holds one entry per announced block. blockCount adds one for each status line that
            // also starts with the data prefix, so the scan loop runs long enough to step past
            // them.
            string[] blocks = new string[block_size];
            position = 0;
            int k = 0;
            int blockCount = block_size;

            if (data.Contains("#fft_print_params:"))
            {
                blockCount++;
            }
            if (data.Contains("#fft_print:OK"))
            {
                blockCount++;
            }

            var test = "";
            for (int j = 0; j < blockCount; j++)
            {
                // If the prefix is not found, IndexOf returns -1 and position becomes the prefix
                // length, so the scan restarts near the start of data. Lines containing OK,
                // _params or block are then skipped as non-data, and k stops at the array size.
                position = data.IndexOf(spectrum_print, position) + spectrum_print.Length;
                end = data.IndexOf("\r\n", position);
                if (end == -1)
                {
                    ErrorLoading();
                    return;
                }
                test = data.Substring(position, end - position);
                if (!test.Contains("OK") && !(test.Contains("_params")) && !(test.Contains("block")))
                {
                    if (k >= blocks.Length)
                    {
                        break;
                    }
                    blocks[k] = test;
                    k++;
                }
            }

            Dispatcher.Invoke(() =>
            {
                ProgressBar.progressBar_progress.Maximum = progressBarMaximum;
                ProgressBar.progressBar_progress.Value = progressBarMaximum;
                App_LocalizationProvider.SetContentID(ProgressBar.textblock_percent, "t_echo_curve_loaded");
            });

            int[] spectrum = new int[0];

            string[] blockInf = new string[3];
            int recievedBytes = 0;
            byte[] rec_data = new byte[0];
            byte[] num = new byte[4];
            
            // If fewer data lines were found than announced, some entries are still null, and
            // Split throws; the task's catch then calls ErrorLoading.
            for (int i = 0; i < blocks.Length; i++)
            {                
                blockInf = blocks[i].Split(new string[] { "," }, StringSplitOptions.None);
                int BlkNum = Convert.ToInt32(blockInf[0]);
                recievedBytes = Convert.ToInt32(blockInf[1]);

                try
                {
                    // The second field is passed as the number of Base64 characters to decode from
                    // the third field.
                    rec_data = Convert.FromBase64CharArray(blockInf[2].ToCharArray(), 0, recievedBytes);
                }
                catch
                {

                }

                // Values are pairs of bytes, so an odd trailing byte is dropped.
                if (rec_data.Length % 2 != 0)
                {
                    rec_data = rec_data.Take(rec_data.Length - 1).ToArray();
                }

                int[] blockSpectrum = new int[rec_data.Length / 2];

                // Each pair is a big-endian unsigned 16-bit value. The bytes go into the low half
                // of a four-byte buffer, which is reversed on little-endian machines before
                // ToInt32, e.g. 0x01, 0x2C becomes 300.
                for (int num_bytes = rec_data.Length, x = 0; x < num_bytes; x = x + 2)
                {
                    num[0] = 0;
                    num[1] = 0;
                    num[2] = rec_data[x];
                    num[3] = rec_data[x + 1];
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(num);
                    }
                    int cal = BitConverter.ToInt32(num, 0);
                    blockSpectrum[x / 2] = cal;
                }
                spectrum = spectrum.Concat(blockSpectrum).ToArray();
            }
            // Plotting touches controls, so it runs on the UI thread. The serial handlers are
            // hooked again and the flag cleared only after the plot has been drawn.
            Dispatcher.Invoke(() =>
            {
                PlotSpectrumGraph(spectrum);
            });

            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            SpectrumAqusitionInProgress = false;
        }

        /// <summary>
        /// Compressed read for newer range firmware. "#fft_print=compressed" returns a params line
        /// "blockSize,blockCount,unit[,deadzone,mmPerPoint]", with the size and count in the
        /// opposite order from the uncompressed params. Each block is then requested by index as
        /// "#fft_print=n" and answered with a "$CBLOCK," line, and DecompressSpectrumBlock writes
        /// the blocks in order into a 4096-point array.
        /// </summary>
        private void GetCompressedSpectrum()
        {
            int progressBarProgres = 0;
            int progressBarMaximum = 35;

            Dispatcher.Invoke(() =>
            {
                ProgressBar.progressBar_progress.Maximum = progressBarMaximum;
                ProgressBar.progressBar_progress.Value = progressBarProgres;
                App_LocalizationProvider.SetContentID(ProgressBar.textblock_percent, "t_loading_echo_curve");
            });

            SpectrumAqusitionInProgress = true;
            Status = SpectrumStatus.GettingSpectrum;

            int block_count = 0;
            int block_size = 0;

            string data = "";
            string request = "#fft_print=compressed\r\n";
            string blockRequest = "#fft_print=";

            SerialPort.DiscardInBuffer();
            SerialPort.Write(request);
            // 50 polls of 50 ms give about 2.5 seconds for the params line.
            int timeout = 50;

            string c1 = "#fft_print_params:";
            string c2 = "$CBLOCK,";

            while (!(data.Contains(c1)))
            {
                data += SerialPort.ReadExisting();
                System.Threading.Thread.Sleep(50);

                Dispatcher.Invoke(() =>
                {
                    ProgressBar.progressBar_progress.Maximum = ++progressBarMaximum;
                    ProgressBar.progressBar_progress.Value = ++progressBarProgres;
                });
                timeout -= 1;
                if (timeout == 0)
                {
                    ErrorLoading();
                    return;
                }
            }
            string block = "";
            int position;
            int end;
            if (data.Contains(c1) && data.Contains("\r\n"))
            {
                position = data.IndexOf(c1, 0) + c1.Length;
                end = data.IndexOf("\r\n", position);
                if (end == -1)
                {
                    ErrorLoading();
                    return;
                }
                block = data.Substring(position, end - position);
            }
            string[] blockComp = block.Split(new string[] { "," }, StringSplitOptions.None);
            if (blockComp[0] == "")
            {
                ErrorLoading();
                return;
            }
            block_size = Convert.ToInt32(blockComp[0]);
            block_count = Convert.ToInt32(blockComp[1]);
            string unit = blockComp[2];

            Dispatcher.Invoke(() =>
            {
                // Runs on the UI thread: the bar is rescaled to the polls done so far plus one
                // step per block, and the value advances once per request attempt below.
                progressBarMaximum = progressBarProgres + block_count;
                ProgressBar.progressBar_progress.Maximum = progressBarMaximum;
                ProgressBar.progressBar_progress.Value = progressBarProgres; 
            });

            if (blockComp.Length == 5)
            {
                Deadzone = 0;
                MmPerPoint = 0;
                App_RegexFloatMatch.IsFloat(blockComp[3], out Deadzone);
                App_RegexFloatMatch.IsFloat(blockComp[4], out MmPerPoint);
            }

            int idleTimeouts = 100;

            if (SerialInterface.Baudrate < 115200)
            {
                idleTimeouts = 500;
            }

            timeout = idleTimeouts; 

            List<string> blocks = new List<string>();    
            
            // A block request waits up to 20 polls of 250 ms, about 5 seconds. A timed-out request
            // is retried with the same index, and the error counter is never reset, so the fourth
            // timeout over the whole read aborts it.
            const int MAX_ERROR_COUNT = 4;
            const int MAX_REPETITIONS = 20;

            int blocksRecieved = 0;
            int blocksErrorCounter = 0;

            while (blocksRecieved < block_count)
            {
                // data is cleared before each request, so each stored entry holds only the reply
                // to that request, plus any leading noise.
                data = "";
                SerialPort.Write(blockRequest + blocksRecieved.ToString() + "\r\n");
                int error_timeout = MAX_REPETITIONS;
                // The reply must hold the block marker and a line end after it; each poll appends
                // to data, so the chunks of a split reply are checked together.
                while (!(data.Contains(c2) && data.IndexOf("\r\n", data.IndexOf(c2)) != -1) && error_timeout > 0)
                {
                    data += SerialPort.ReadExisting();
                    System.Threading.Thread.Sleep(250);
                    error_timeout--;
                }
                if (error_timeout == 0)
                {
                    blocksErrorCounter++;
                    if (blocksErrorCounter == MAX_ERROR_COUNT)
                    {
                        ErrorLoading();
                        return;
                    }
                }
                else
                {
                    blocksRecieved++;
                    blocks.Add(data);
                }
                Dispatcher.Invoke(() =>
                {
                    ProgressBar.progressBar_progress.Value = ++progressBarProgres;
                });
            }

            // Fixed size of 4096 points: DecompressSpectrumBlock drops points that fall outside
            // it, and points it never writes stay 0.
            int[] spectrum = new int[4096];

            for (int i = 0; i < blocks.Count; i++)
            {
                // Text that arrived before the block marker is cut off, so each entry starts at
                // "$CBLOCK".
                string prev = blocks[i];
                if (prev.StartsWith("$CBLOCK") == false)
                {
                    int iNewStartPos = prev.IndexOf("$CBLOCK");
                    if (iNewStartPos != -1)
                    {
                        blocks[i] = prev.Substring(iNewStartPos);
                    }
                    else
                    {
                        blocks.Remove(prev);
                    }
                }
            }

            try
            {
                for (int i = 0; i < blocks.Count; i++)
                {
                    if (blocks[i].StartsWith("$CBLOCK"))
                    {
                        // Parsing the block number throws on a malformed header, and the catch
                        // below turns that into ErrorLoading. The point position uses the list
                        // index i, which follows the request order.
                        int BlkNum = Convert.ToInt32(blocks[i].Split(new string[] { "," }, StringSplitOptions.None)[1]);
                        DecompressSpectrumBlock(blocks[i], block_size, i, spectrum);
                    }   
                }                     
            }
            catch
            {
                ErrorLoading();
                return;
            }

            Dispatcher.Invoke(() =>
            {
                ProgressBar.progressBar_progress.Maximum = progressBarMaximum;
                ProgressBar.progressBar_progress.Value = progressBarMaximum;
                App_LocalizationProvider.SetContentID(ProgressBar.textblock_percent, "t_echo_curve_loaded");
            });

            Dispatcher.Invoke(() =>
            {
                PlotSpectrumGraph(spectrum);
            });

            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            SpectrumAqusitionInProgress = false;

            return;
        }

        /// <summary>
        /// Writes one block to spectrum starting at block_idx * block_size. The data begins after
        /// the first comma found from index 8 on, which is the comma after the block-number field
        /// that follows the 8-character "$CBLOCK," marker. A block with no such comma, or whose
        /// data starts with '!', leaves its points untouched.
        /// </summary>
        private void DecompressSpectrumBlock(String block, int block_size, int block_idx, int[] spectrum)
        {
            int data_pos = 0;
            for (int i = 8; i < block.Length; i++)
            {
                if (block[i] == ',')
                {
                    data_pos = i + 1;
                    break;
                }
            }

            if (data_pos == 0)
            {
                return;
            }

            string block_data = block.Substring(data_pos);

            int group_size = 0;

            // An empty data part makes this index throw, and GetCompressedSpectrum's catch turns
            // that into ErrorLoading.
            if (block_data[0] == '!')
            {
                return;
            }

            // The first two characters give a header value that is multiplied by 8. Above 89, each
            // point takes two characters scaled by group_size / 7921 (7921 = 89 * 89); otherwise
            // each point is one character. Example: a header of 20 gives 160, so a two-character
            // point of 7921 becomes 7921 * 160 / 7921 = 160. The product is formed before
            // dividing, so integer division truncates only once.
            group_size = DecompressSpectrumVal2(block_data, 0) * 8;
            if (group_size > 89)
            {
                for (int i = 0; i < block_size; i++)
                {
                    // Points past the end of the 4096-point array are skipped, so an oversized
                    // block or count cannot index out of range.
                    if (block_idx * block_size + i < spectrum.Length)
                        spectrum[block_idx * block_size + i] = DecompressSpectrumVal2(block_data, 2 + i * 2) * group_size / 7921;
                }
            }
            else
            {
                for (int i = 0; i < block_size; i++)
                {
                    if (block_idx * block_size + i < spectrum.Length)
                        spectrum[block_idx * block_size + i] = DecompressSpectrumVal1(block_data, 2 + i);
                }
            }
        }

        /// <summary>
        /// Reads two characters as a two-digit number: each character code minus 37, with the first
        /// weighted by 89. Example: '&amp;' (38) and '*' (42) give 1 * 89 + 5 = 94. Returns 0 when
        /// fewer than two characters remain, so a short block yields zeros instead of throwing.
        /// </summary>
        private int DecompressSpectrumVal2(String data, int pos)
        {
            if (data.Length < pos + 2)
            {
                return 0;
            }

            char chr1 = data[pos];
            char chr2 = data[pos + 1];
            return (chr1 - 37) * 89 + (chr2 - 37);
        }

        /// <summary>
        /// One character code minus 37, e.g. '%' gives 0; returns 0 past the end of the data.
        /// </summary>
        private int DecompressSpectrumVal1(String data, int pos)
        {
            if (data.Length < pos + 1)
            {
                return 0;
            }

            return data[pos] - 37;
        }

        /// <summary>
        /// Runs on the UI thread. It splits the spectrum into a first half (Spectrum1) and a second
        /// half (Spectrum2), removes the dead zone from the start of each half, builds the X axis,
        /// series and legend colours for the device family, and picks a Y limit from the peaks. At
        /// the end it stores the halves and axis values for saving and marks the load as succeeded.
        /// </summary>
        private void PlotSpectrumGraph(int[] spectrum)
        {
            border_graph.Visibility = Visibility.Visible;
            int length = 0;
            int length2 = 0;
            if (Device == "LX-80" || Device == "LX-80S")
            {
                if (mw.DeviceRangeInMetres[mw.SelectedDeviceIndex] == 8)
                {
                    // For range devices with an 8 m range setting, only 8/15 of each half is
                    // shown; e.g. 4096 points give 8 * 4096 / 2 / 15 = 1092 by integer division
                    // before the conversion to double.
                    double l = (8 * spectrum.Length / 2) / 15;
                    length = Convert.ToInt32(l);
                    length2 = Convert.ToInt32(l);
                }
                else
                {
                    length = spectrum.Length / 2;
                    length2 = spectrum.Length / 2;
                }
            }
            else
            {
                length = spectrum.Length / 2;
                length2 = spectrum.Length / 2;
            }

            int deadzonePoints = 0;
            // Example: Deadzone 300 and MmPerPoint 15 give 20 points, so both halves start 20
            // points later and are 20 points shorter.
            if (Deadzone != 0)
            {
                deadzonePoints = Convert.ToInt32(Deadzone / MmPerPoint);
                length -= deadzonePoints;
                length2 -= deadzonePoints;
            }

            int[] Spectrum1 = new int[length];
            int[] Spectrum2 = new int[length2];
            double[] VelocityValues = new double[length];
            double[] RangeValues = new double[length];

            int[] mockspec = new int[length];

            // Pan, zoom and reset all use this as the right edge of the X axis.
            maxGraphValue = length;

            int maxSpectrum1 = 0;
            int minSpectrum1 = 0;
            int maxSpectrum2 = 0;

            for (int i = 0; i < Spectrum1.Length; i++)
            {
                Spectrum1[i] = spectrum[i + deadzonePoints];
                if (Spectrum1[i] > maxSpectrum1)
                {
                    maxSpectrum1 = Spectrum1[i];
                }
            }
            int maxSpectrum = 0;
            if (Device == "LX-80" || Device == "LX-80S")
            {
                int range = 0;
                string unit = "";
                // Reads the range and unit of the selected device from the main window and labels
                // the X axis so that the last point shows the full range, e.g. point 500 of 1001
                // with range 15 gives 7.
                this.Dispatcher.Invoke((Action)(delegate ()
                {
                    App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
                    range = mainWindow.DeviceRange[mainWindow.SelectedDeviceIndex];
                    unit = mainWindow.LXunits[mainWindow.SelectedDeviceIndex];
                    mainWindow.GetUnitRatio("mm", (unit), App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                    LabelFormatter2 = val => Convert.ToInt32(val * range / (Spectrum1.Length - 1)).ToString();
                    for (int i = 0; i < RangeValues.Length; i++)
                    {
                        // Range 15 over 1001 points gives steps of 0.015.
                        RangeValues[i] = (double)i * range / (RangeValues.Length - 1);
                    }

                    var sp2String = "\n[" + unit + "]";

                    LiveCharts.Wpf.Separator XSeparator = new LiveCharts.Wpf.Separator();
                    // An 8 m range gives 9 separator steps across the axis; other ranges give 15.
                    if (range == 8)
                    {
                        XSeparator.Step = Spectrum1.Length / 9;
                    }
                    else
                    {
                        XSeparator.Step = Spectrum1.Length / 15;
                    }
                    PlotSpectrum.AxisX = new AxesCollection
                        {
                            new Axis
                            {
                             Title = sp2String,
                             MinValue = 0,
                             MaxValue = Spectrum1.Length,
                             Position = AxisPosition.LeftBottom,
                             FontSize = 12,
                             Separator = XSeparator,
                             LabelFormatter = LabelFormatter2
                            }
                        };

                    // Firmware 229 or later also sends the background as the second half; with
                    // older firmware Spectrum2 stays all zeros and its peak stays 0.
                    if (Convert.ToInt32(FWversion.Replace(".", "")) >= 229)
                    {
                        for (int i = 0; i < Spectrum2.Length; i++)
                        {
                            Spectrum2[i] = spectrum[i + spectrum.Length / 2 + deadzonePoints];
                            if (Spectrum2[i] > maxSpectrum2)
                            {
                                maxSpectrum2 = Spectrum2[i];
                            }
                        }

                        PlotSpectrum.AxisX = new AxesCollection
                        {
                            new Axis
                            {
                                Title = sp2String,
                                MinValue = 0,
                                MaxValue = Spectrum2.Length,
                                Position = AxisPosition.LeftBottom,
                                FontSize = 12,
                                Separator = XSeparator,
                                LabelFormatter = LabelFormatter2
                            }
                        };
                    }
                }));
                // Adds 11 of headroom above the larger peak of the two halves.
                if (maxSpectrum1 >= maxSpectrum2)
                {
                    maxSpectrum = maxSpectrum1 + 11;
                }
                else
                {
                    maxSpectrum = maxSpectrum2 + 11;
                }
            }
            else
            {
                for (int i = 0; i < Spectrum2.Length; i++)
                {
                    // The incoming half is stored in reverse order so both directions share one
                    // velocity axis. The dead-zone points at the start of the half are skipped.
                    Spectrum2[Spectrum2.Length - i - 1] = spectrum[i + spectrum.Length / 2 + deadzonePoints];
                    mockspec[i] = 0;
                    if (Spectrum2[Spectrum2.Length - i - 1] > maxSpectrum2)
                    {
                        maxSpectrum2 = Spectrum2[Spectrum2.Length - i - 1];
                    }
                }


                for (int i = 0; i < Spectrum1.Length; i++)
                {
                    // The outgoing half is negated so that it is drawn below zero, opposite the
                    // incoming half.
                    Spectrum1[i] = -Spectrum1[i];
                    if (Spectrum1[i] < minSpectrum1)
                    {
                        minSpectrum1 = Spectrum1[i];
                    }
                }

                double angleCompensation = 1;
                double ratio = 1;
                this.Dispatcher.Invoke(() =>
                {
                    // The full scale of 15000 mm/s is converted to the device's display unit. It
                    // is then divided by the cosine of the tilt angle, except at 90 and 270
                    // degrees, where the cosine would be zero. Example: a tilt of 60 degrees gives
                    // cos 0.5, so the axis spans 30000 mm/s.
                    double maxVel = 15000;
                    App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
                    var defaultUnit = mainWindow.Wunits[mainWindow.SelectedDeviceIndex];
                    ratio = mainWindow.GetUnitRatio("mm/s", defaultUnit, App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                    double newMaxVel = ratio * maxVel;

                    var sp2String = "\n[" + defaultUnit + "]";
                    double tilt_rad = (Math.PI) * mainWindow.TiltAngle[mainWindow.SelectedDeviceIndex] / 180.0;
                    if (mainWindow.TiltAngle[mainWindow.SelectedDeviceIndex] != 90 && mainWindow.TiltAngle[mainWindow.SelectedDeviceIndex] != 270)
                    {
                        angleCompensation = Math.Cos(tilt_rad);
                    }
                    newMaxVel /= angleCompensation;

                    // Maps a point index to a velocity so that the last point shows the full
                    // scale; VelocityValues holds the same mapping for the CSV file.
                    LabelFormatter2 = val => (Convert.ToInt32((val * newMaxVel / (Spectrum2.Length - 1)))).ToString();

                    for (int i = 0; i < VelocityValues.Length; i++)
                    {
                        VelocityValues[i] = i * newMaxVel / (VelocityValues.Length - 1);
                    }

                    LiveCharts.Wpf.Separator XSeparator = new LiveCharts.Wpf.Separator();
                    XSeparator.Step = Spectrum1.Length / 15;

                    MinVel /= angleCompensation;
                    MaxVel /= angleCompensation;
                    // Converts the velocity limits into point positions, e.g. 300 with 1000 points
                    // and a 15000 full scale gives point 20.
                    int point_min = Convert.ToInt32(MinVel * Spectrum2.Length / newMaxVel);
                    int point_max = Convert.ToInt32(MaxVel * Spectrum2.Length / newMaxVel);

                    AxisSection min_section = new AxisSection
                    {
                        Value = point_min,
                        SectionWidth = 0,
                        Stroke = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Transparent,
                        StrokeThickness = 1,
                        StrokeDashArray = new System.Windows.Media.DoubleCollection(new List<double>(new double[] { 4 })) // "Dashing" is achieved by setting the pattern of square start/stop dashes 
                    };
                    AxisSection max_section = new AxisSection
                    {
                        Value = point_max,
                        SectionWidth = 0,
                        Stroke = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Transparent,
                        StrokeThickness = 1,
                        StrokeDashArray = new System.Windows.Media.DoubleCollection(new List<double>(new double[] { 4 })) // "Dashing" is achieved by setting the pattern of square start/stop dashes 
                    };
                    // The limit lines are transparent unless the firmware is 633 or later, which
                    // is also the version for which the limits are loaded.
                    if (Convert.ToInt32(FWversion.Replace(".", "")) >= 633)
                    {
                        min_section.Stroke = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                        max_section.Stroke = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                    }

                    PlotSpectrum.AxisX = new AxesCollection
                    {
                        new Axis
                        {
                            Title = sp2String,
                            MinValue = 0,
                            MaxValue = Spectrum2.Length,
                            Position = AxisPosition.LeftBottom,
                            FontSize = 12,
                            Separator = XSeparator,
                            LabelFormatter = LabelFormatter2,
                            Sections = new SectionsCollection
                                {
                                    min_section,
                                    max_section
                                }
                        }
                    };
                });
                // The Y limit is symmetric and is set by whichever of the incoming peak or the
                // negated outgoing trough is larger, plus 11.
                if (maxSpectrum2 >= -minSpectrum1)
                {
                    maxSpectrum = maxSpectrum2 + 11;
                }
                else
                {
                    maxSpectrum = -(minSpectrum1 - 11);
                }
            }

            // Above 100, an odd tens digit is bumped by 10 before rounding down to tens, so the
            // limit ends as a multiple of 20; e.g. 138 becomes 148 and then 140. The limit never
            // falls below 10.
            if (maxSpectrum > 100)
            {
                if ((maxSpectrum / 10) % 2 != 0)
                {
                    maxSpectrum += 10;
                }
            }
            maxSpectrum = ((maxSpectrum) / 10) * 10;
            if (maxSpectrum < 10)
            {
                maxSpectrum = 10;
            }

            // For velocity devices, the selected direction filter greys out the direction that is
            // ignored: "In" greys the outgoing line, "Out" greys the incoming line. Range devices
            // draw the first half in yellow and the background half in blue.
            if (Device.Contains("RSS-2-300 W"))
            {
                InBrush = YellowBrush;
                OutBrush = BlueBrush;
                if(mw.DirectionFilters[mw.SelectedDeviceIndex] == "In")
                {
                    OutBrush = GrayBrush;
                }
                else if(mw.DirectionFilters[mw.SelectedDeviceIndex] == "Out")
                {
                    InBrush = GrayBrush;
                }
            }
            else
            {
                InBrush = BlueBrush;
                OutBrush = YellowBrush;
            }

            var series1 = new LiveCharts.Wpf.LineSeries()
            {
                Title = "\n\n",
                Values = new ChartValues<int>(Spectrum1),
                LineSmoothness = 0,
                StrokeThickness = 1,
                Stroke = OutBrush,
                PointGeometry = null,
                Fill = System.Windows.Media.Brushes.Transparent
            };

            PlotSpectrum.Series.Clear();
            PlotSpectrum.Series.Add(series1);

            // Velocity devices rebuild the series list as the white zero line, the outgoing half
            // and the incoming half, then recolour the legend to match the filter.
            if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                PlotSpectrum.Series.Clear();

                var mockSeries = new LiveCharts.Wpf.LineSeries()
                {
                    Title = "\n\n",
                    Values = new ChartValues<int>(mockspec),
                    LineSmoothness = 0,
                    StrokeThickness = 2,
                    Stroke = System.Windows.Media.Brushes.White,
                    PointGeometry = null,
                    Fill = System.Windows.Media.Brushes.Transparent
                };

                PlotSpectrum.Series.Add(mockSeries);                

                PlotSpectrum.Series.Add(series1);

                var series2 = new LiveCharts.Wpf.LineSeries()
                {
                    Title = "\n\n",
                    Values = new ChartValues<int>(Spectrum2),
                    LineSmoothness = 0,
                    StrokeThickness = 1,
                    Stroke = InBrush,
                    PointGeometry = null,
                    Fill = System.Windows.Media.Brushes.Transparent
                };
                
                PlotSpectrum.Series.Add(series2);
                ChangeLegendColor();
            }
            else if (Device == "LX-80" || Device == "LX-80S")
            {
                // Range devices add the background half only when the firmware sends it, 229 or
                // later.
                if(Convert.ToInt32(FWversion.Replace(".", "")) >= 229)
                {
                    var series2 = new LiveCharts.Wpf.LineSeries()
                    {
                        Title = "\n\n",
                        Values = new ChartValues<int>(Spectrum2),
                        LineSmoothness = 0,
                        StrokeThickness = 1,
                        Stroke = InBrush,
                        PointGeometry = null,
                        Fill = System.Windows.Media.Brushes.Transparent
                    };
                    PlotSpectrum.Series.Add(series2);
                }
            }

            LiveCharts.Wpf.Separator Separator = new LiveCharts.Wpf.Separator();
            // Five steps over the full -max..+max span, e.g. a limit of 140 gives a step of 56;
            // range devices plot only 0..max and halve the step to 28.
            Separator.Step = (2*maxSpectrum) / 5;

            YLabelFormatter = LabelFormatter1;

            if (Device == "LX-80" || Device == "LX-80S")
            {
                Separator.Step /= 2;
                PlotSpectrum.AxisY = new AxesCollection
                        {
                            new Axis
                            {
                                Title = "\n\n",
                                Margin = PlotMargin,
                                MinValue = 0,
                                MaxValue = + maxSpectrum,
                                Position = AxisPosition.LeftBottom,
                                FontSize = 12,
                                Separator = Separator,
                                LabelFormatter = YLabelFormatter
                            }
                        };
            }
            else if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                PlotSpectrum.AxisY = new AxesCollection
                        {
                            new Axis
                            {
                                Title = "\n\n",
                                Margin = PlotMargin,
                                MinValue = -maxSpectrum,
                                MaxValue = + maxSpectrum,
                                Position = AxisPosition.LeftBottom,
                                FontSize = 12,
                                Separator = Separator,
                                LabelFormatter = YLabelFormatter
                            }
                        };
            }
            // These fields are set only after a successful plot, and the save button reads them.
            stackpanel_graphs.Visibility = Visibility.Visible;
            Status = SpectrumStatus.Succeeded;
            SpectrumLeft = Spectrum1;
            SpectrumRight = Spectrum2;
            Velocity = VelocityValues;
            this.Range = RangeValues;
            App_LocalizationProvider.SetContentID(button_echoCurve, "t_reload_echo_curve");
        }

        /// <summary>
        /// Writes the last plotted curve to a CSV file using CsvHelper with the invariant culture.
        /// Range devices get range, echo curve and background per point; velocity devices get
        /// velocity, incoming and outgoing per point. Other device names write nothing, and a write
        /// error is shown in a message box over the blurred main window.
        /// </summary>
        private void button_saveEchoCurve_Clicked(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog();
            dialog.Filter = "CSV Files (*.csv)|*.csv";
            var result = dialog.ShowDialog();
            if (result == true)
            {
                string createCSVfilename = System.IO.Path.GetFileName(dialog.FileName);
                // Joins the folder and file name again, which gives the same full path the dialog
                // returned.
                string createCSVfolder = System.IO.Path.GetDirectoryName(dialog.FileName) + "\\" + createCSVfilename;

                int len = SpectrumLeft.Length;
                if (Device == "LX-80" || Device == "LX-80S")
                {
                    EchoCurveLX[] records = new EchoCurveLX[len];
                    for (var i = 0; i < SpectrumLeft.Length; i++)
                    {
                        records[i] = new EchoCurveLX
                        {
                            Range = Range[i],
                            EchoCurve = SpectrumLeft[i],
                            Background = SpectrumRight[i]
                        };
                    }

                    try
                    {
                        using (var writer = new StreamWriter(createCSVfolder))
                        using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
                        {
                            csv.WriteRecords(records);
                        }
                    }
                    catch (Exception ex)
                    {
                        App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
                        mainWindow.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);
                        mainWindow.Effect = null;
                        return;
                    }
                }
                else if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
                {
                    EchoCurveW[] records = new EchoCurveW[len];
                    for (var i = 0; i < SpectrumLeft.Length; i++)
                    {
                        records[i] = new EchoCurveW
                        {
                            Velocity = Velocity[i],
                            Incoming = SpectrumRight[i],
                            Outgoing = SpectrumLeft[i]
                        };
                    }

                    try
                    {
                        using (var writer = new StreamWriter(createCSVfolder))
                        using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
                        {
                            csv.WriteRecords(records);
                        }
                    }
                    catch (Exception ex)
                    {
                        App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
                        mainWindow.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);
                        mainWindow.Effect = null;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Opens the background window with the unit label of the selected device and blurs the
        /// main window while it is shown; nothing in this method removes the blur.
        /// </summary>
        private void button_setBackground_Clicked(object sender, RoutedEventArgs e)
        {
            string unit = "[" + mw.LXunits[mw.SelectedDeviceIndex] + "]";
            Radar_EchoCurveSetBackgroundWindow wnd = new Radar_EchoCurveSetBackgroundWindow(SerialInterface, ModbusID, unit);
            wnd.Show();
            this.Dispatcher.Invoke(() =>
            {
                mw.Effect = new BlurEffect();
            });
        }
        private void button_clearBackground_Clicked(object sender, RoutedEventArgs e)
        {
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                SerialInterface.SerialPort.DiscardInBuffer();
                // Over RS-232 the text command is sent after a line break so any partial input on the
                // device is ended first; over Modbus, register 56 is written with 0.
                SerialInterface.SerialPort.Write("\r\n#save_background=1\r\n");
            }
            else
            {
                SerialInterface.SendModbusWriteRequest(Convert.ToByte(ModbusID), 56, 0);
            }
            // The confirmation appears as soon as the command is sent, without waiting for a reply
            // from the device.
            mw.Effect = new BlurEffect();
            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_background_cleared"), App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            mw.Activate();
        }
        /// <summary>
        /// Assumes the legend rows from AddLegend are the last two children of stackpanel_graphs,
        /// each with its colour line first. It sets the incoming colour on the first row and the
        /// outgoing colour on the second, so the legend follows the direction filter chosen in
        /// PlotSpectrumGraph.
        /// </summary>
        private void ChangeLegendColor()
        {
            var childCount = stackpanel_graphs.Children.Count;
            StackPanel first = (StackPanel)stackpanel_graphs.Children[childCount-2];
            StackPanel second = (StackPanel)stackpanel_graphs.Children[childCount - 1];

            Rectangle rectangle1 = (Rectangle)first.Children[0];
            Rectangle rectangle2 = (Rectangle)second.Children[0];

            rectangle1.Fill = InBrush;
            rectangle2.Fill = OutBrush;
        }
        /// <summary>
        /// Builds two legend rows, each a 50 by 2 colour line followed by a label, appends them to
        /// stackpanel_graphs and makes the border taller to fit them. Velocity devices get incoming
        /// and outgoing labels; range devices with firmware 229 or later get echo-curve and
        /// background labels in yellow and blue, while version 228 gets the lines with no text.
        /// Returns the second row and then the first.
        /// </summary>
        private (StackPanel, StackPanel) AddLegend()
        {
            border_graph.Height = 445;

            Rectangle rectangle1 = new Rectangle();
            Rectangle rectangle2 = new Rectangle();
            
            TextBlock incoming = new TextBlock();
            TextBlock outgoing = new TextBlock();

            StackPanel first = new StackPanel();
            StackPanel second = new StackPanel();

            rectangle1.Width = 50;
            rectangle1.Height = 2;
            rectangle1.Fill = InBrush;

            rectangle2.Width = 50;
            rectangle2.Height = 2;
            rectangle2.Fill = OutBrush;

            if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                App_LocalizationProvider.SetContentID(incoming, "t_legend_incoming");
                incoming.Foreground = Brushes.White;

                App_LocalizationProvider.SetContentID(outgoing, "t_legend_outgoing");
                outgoing.Foreground = Brushes.White;
            }
            else if (Device == "LX-80" || Device == "LX-80S")
            {
                if (Convert.ToInt32(FWversion.Replace(".", "")) >= 229)
                {
                    App_LocalizationProvider.SetContentID(incoming, "t_legend_echo_curve");
                    incoming.Foreground = Brushes.White;

                    rectangle1.Fill = YellowBrush;

                    App_LocalizationProvider.SetContentID(outgoing, "t_legend_background");
                    outgoing.Foreground = Brushes.White;

                    rectangle2.Fill = BlueBrush;
                }
            }

            incoming.HorizontalAlignment = HorizontalAlignment.Right;
            incoming.Margin = new Thickness(5, -5, 10, 0);

            outgoing.HorizontalAlignment = HorizontalAlignment.Right;
            outgoing.Margin = new Thickness(5, 0, 10, 0);

            first.Orientation = System.Windows.Controls.Orientation.Horizontal;
            first.Margin = new Thickness(20, 0, 0, 0);

            second.Orientation = System.Windows.Controls.Orientation.Horizontal;
            second.Margin = new Thickness(20, 0, 0, 0);

            first.Children.Add(rectangle1);
            first.Children.Add(incoming);

            second.Children.Add(rectangle2);
            second.Children.Add(outgoing);

            stackpanel_graphs.Children.Add(first);
            stackpanel_graphs.Children.Add(second);

            return (second, first);
        }
    }
}
