using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using LiveCharts;
using LiveCharts.Wpf;
using CsvHelper;
using CsvHelper.Configuration;
using TalveVio;
using TalveVio.Properties;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Page for loading and plotting echo curve and background curve.
    /// </summary>
    public partial class EchoCurvePage : Page
    {
        #region Class variables

        private enum SpectrumStatus { GettingSpectrum , Failed , Succeeded };
        private SerialPort SerialPort;
        private SerialInterface SerialInterface;
        private List<DeviceProperty> Properties;
        private string Device = "";

        private ProgressBarPage ProgressBar;
        private int ProgressBarMaximum = 30;

        private CartesianChart PlotSpectrum;
        private bool SpectrumAqusitionInProgress = false;
        private SpectrumStatus Status;
        private int[] SpectrumLeft;
        private int[] SpectrumRight;
        private double[] Velocity;
        private double[] Range;
        private int maxGraphValue = 0;

        private int ModbusID;

        private Thickness PlotMargin;
        private double Deadzone = 0;
        private double MmPerPoint = 0;

        private bool UseCompressedProtocol;

        // Brushes.
        private SolidColorBrush myBrush = new SolidColorBrush();
        private SolidColorBrush transparentBrush = new SolidColorBrush();
        private SolidColorBrush YellowBrush = new SolidColorBrush(Color.FromArgb(255, 255, 221, 23));
        private SolidColorBrush BlueBrush = new SolidColorBrush(Color.FromArgb(255, 0, 174, 239));
        private SolidColorBrush InBrush = new SolidColorBrush();
        private SolidColorBrush OutBrush = new SolidColorBrush();
        private SolidColorBrush GrayBrush = Brushes.Gray;

        // For LX-300 & RSS-2-300 W version.
        private string FWversion = "";

        // Reference to the main window in order to e.g.
        // blur the main window.
        MainWindow mw = (MainWindow)Application.Current.MainWindow;

        // For the current RSS-2-300 W version, the velocity in mm/s has to be reduced by
        // the cosine of the tilt angle to plot the echo curve. This is a rough fix for the
        // problem. Once a new firmware is available, where the echo curve is bounded
        // between the min. and max. velocity, the following two lines are not needed
        // anymore.
        private double MinVel = -1;
        private double MaxVel = -1;

        #endregion Class variables


        #region Class properties
        public Func<double, string> YLabelFormatter {
            get; set;
        }

        public Func<double, string> LabelFormatter1 { get; set; }
        public Func<double, string> LabelFormatter2 { get; set; }

        #endregion

        #region Event handling

        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param SerialInterface= serialInterface>The active serial interface of type SerialInterface.</param>
        /// <param List<DeviceProperty> properties>The current list of device properties.</param>
        /// <param FW= FW>The current firmware version.</param>
        /// <param DeviceName= DeviceName>The current device name.</param>
        /// <remarks></remarks>
        public EchoCurvePage(SerialInterface serialInterface, List<DeviceProperty> properties, string FW, string DeviceName, int modbusID)
        {
            InitializeComponent();
            // Store current serial interface, serial port and device properties.
            this.SerialInterface = serialInterface;
            this.SerialPort = serialInterface.SerialPort;
            this.Properties = properties;
            Device = DeviceName;
            FWversion = FW;

            //Store the current Modbus ID
            ModbusID = modbusID;

            // Make UI elements invisible at start.
            border_graph.Visibility = Visibility.Collapsed;
            stackpanel_graphs.Visibility = Visibility.Collapsed;
            stackpanel_background.Visibility = Visibility.Collapsed;

            // Set plot margins
            PlotMargin = new Thickness(5, 0, 0, 5);

            // Initialize colors.
            myBrush.Color = Color.FromArgb(255, 39, 59, 93);
            transparentBrush.Color = Color.FromArgb(96, 255, 255, 255);

            // Create new cartesian chart for plotting echo curve.
            PlotSpectrum = new CartesianChart();
            PlotSpectrum.Background = myBrush;
            PlotSpectrum.BorderBrush = transparentBrush;
            PlotSpectrum.BorderThickness = new Thickness(0);
            PlotSpectrum.Height = 350;

            PlotSpectrum.Margin = new Thickness(5, 0, 10, 0);
            PlotSpectrum.DisableAnimations = true;
            PlotSpectrum.Hoverable = false;
            PlotSpectrum.DataTooltip = null;

            PlotSpectrum.PreviewMouseWheel += spectrum_PreviewMouseWheel;

            // Set axes labeling function.
            LabelFormatter1 = val => "   " + Convert.ToInt32(val).ToString() + "   ";
            LabelFormatter2 = val => "   " + (Convert.ToInt32(val) / 10 * 10).ToString() + "   ";

            // Initialize incoming/outgoing direction colors.
            InBrush = YellowBrush;
            OutBrush = BlueBrush;

            // Hide button for acquiring and clearing background, when in RS-485 mode.
            // Will later be hidden for fimware versions less than 2.2.8.
            if (((int)SerialInterface.Connection == (int)SerialInterface.ConnectionType.RS485ModbusConnection)
                && (button_setBackground.Visibility == Visibility.Visible))
            {
                button_setBackground.Visibility = Visibility.Hidden;
                button_clearBackground.Visibility = Visibility.Hidden;
            }


            stackpanel_graphs.Children.Add(PlotSpectrum);



            // Add legends for RSS-2-300 W.
            if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                AddLegend();
            }
            // Add legends for LX-80.
            // Will later be hidden for fimware versions less than 2.2.8.
            else if (Device == "LX-80" && Convert.ToInt32(FWversion.Replace(".", "")) >= 228) {
                AddLegend();
                // Make visible only for LX-80 devices with min. firmware version 2.2.8.
                stackpanel_background.Visibility = Visibility.Visible;
            }

            // Add progress bar page to the frame at the bottom of the page.
            Dispatcher.Invoke(() => {
                ProgressBar = new ProgressBarPage();
                ProgressBar.progressBar_progress.Minimum = 0;
                ProgressBar.progressBar_progress.Maximum = ProgressBarMaximum;
                ProgressBar.ProgressChanged += ProgressBar_ProgressChanged;
                frame_progressBar.Content = ProgressBar;
            });
            // The pending UI work is pumped so that the progress bar frame shows before the
            // constructor returns.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Zoom or pan echo curve graph while button pressed.
        /// </summary>
        /// <param sender= sender>The sender object.</param>
        /// <param RoutedEventArgs= e>The arguments of type RoutedEventArgs.</param>
        /// <remarks></remarks>
        private void spectrum_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Shift button pressed to Pan and right shift button pressed.
            if ((Keyboard.IsKeyDown(Key.LeftShift)) || (Keyboard.IsKeyDown(Key.RightShift)))
            {
                Pan(e.Delta);
            }
            // Zoom default.
            else
            {
                Zoom(e.Delta);
            }
        }



        /// <summary>
        /// Pan spectrum graph according to delta.
        /// </summary>
        /// <param int= delta>Value to pan.</param>
        /// <remarks></remarks>
        private void Pan(int delta)
        {
            var x = PlotSpectrum.AxisX[0];
            var step = x.Separator.Step;

            // Limit MaxValue to maximum graph value plus a step size and the MinValue to
            // additional a step size.
            if (delta > 0 && x.MaxValue + delta <= maxGraphValue + step
                || delta < 0 && x.MinValue + delta >= 0 - step)
            {
                // Min and max move together, so the visible width stays the same. A step that
                // would go past the limits is dropped entirely rather than clamped.
                x.MinValue = x.MinValue + delta;
                x.MaxValue = x.MaxValue + delta;
            }
        }


        /// <summary>
        /// Zoom spectrum graph by factor according to delta.
        /// </summary>
        /// <param int= delta>Factor to zoom.</param>
        /// <remarks></remarks>
        private void Zoom(int delta)
        {
            // Get mouse position and width of graph widget.
            Point position = Mouse.GetPosition(PlotSpectrum);
            double width = PlotSpectrum.ActualWidth;

            var x = PlotSpectrum.AxisX[0];

            // The zoom is split by the mouse position, so the point under the cursor stays roughly
            // fixed. For example a cursor at 25% of the width moves min by 5 and max by 15 units.
            double factorLeft = position.X / width;
            double factorRight = 1.0 - factorLeft;
            factorLeft = 20.0 * factorLeft;
            factorRight = 20.0 * factorRight;

            // Zoom in.
            if (delta < 0)
            {
                factorLeft = -factorLeft;
                factorRight = -factorRight;
            }

            var step = x.Separator.Step;
            // Each zoom step changes the range by a total of 20 axis units.
            var axisRange = Math.Abs(x.MaxValue - x.MinValue);

            // Allow zoom up to 1/4 of the axis range.
            // Allow to zoom out until it hits additional one steps of the vertical axis.
            if (delta > 0 && axisRange > 3 * step
                || delta < 0 && axisRange < (maxGraphValue + 2 * step))
            {
                // Limit the min. value to -1 step.
                if ((x.MinValue + factorLeft) > (0 - step))
                {
                    x.MinValue = x.MinValue + factorLeft;
                }
                else
                {
                    x.MinValue = 0 - step;
                }

                // Limit the max. value to maxGraphValue + 1 step.
                if ((x.MaxValue - factorRight) < (maxGraphValue + step))
                {
                    x.MaxValue = x.MaxValue - factorRight;
                }
                else
                {
                    x.MaxValue = maxGraphValue + step;
                }
            }
        }

        /// <summary>
        /// Reset spectrum graph to default zoom level.
        /// </summary>
        /// <param object= sender>The sender object.</param>
        /// <param RoutedEventArgs= e>The arguments of type RoutedEventArgs.</param>
        /// <remarks></remarks>
        private void button_resetGraph_Clicked(object sender , RoutedEventArgs e)
        {
            var x = PlotSpectrum.AxisX[0];

            // Default values for x axis.
            x.MinValue = 0;
            // maxGraphValue is set by PlotSpectrumGraph, so this expects a curve to have been
            // plotted first.
            x.MaxValue = maxGraphValue;
        }




        /// <summary>
        /// Get MinVel and MaxVel values from the device for RSS-2-300 W.
        /// </summary>
        private void GetMinMaxVel()
        {
            foreach (DeviceProperty p in Properties)
            {
                // A value that fails to parse is left at 0 rather than keeping the -1 default.
                if (p.GetName() == "Velocity min.")
                {
                    MinVel = 0;
                    RegexFloatMatch.IsFloat(p.GetValueString(), out MinVel);
                }
                if (p.GetName() == "Velocity max.")
                {
                    MaxVel = 0;
                    RegexFloatMatch.IsFloat(p.GetValueString(), out MaxVel);
                }
            }
        }

        /// <summary>
        /// Method to set the progress bars maximum value dependent on the used device,
        /// the firmware version and the used baudrate.
        /// </summary>
        /// <param int= baudrate>The current baudrate.</param>
        /// <remarks></remarks>
        private void SetProgressBarMaximum(int baudrate)
        {
            // Maximum values for RSS-2-300 W firmware less than 6.3.9.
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
            // Maximum values for firmware versions less than 2.4.0.
            else if (Device == "LX-80")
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
            // Maximum value for firmware versions equal or higher than 2.4.0.
            else
            {
                ProgressBarMaximum = 50;
            }
            ProgressBar.progressBar_progress.Maximum = ProgressBarMaximum;
        }

        /// <summary>
        /// Update progress bar.
        /// </summary>
        /// <param int= obj>Value to update progress with.</param>
        /// <remarks></remarks>
        void ProgressBar_ProgressChanged(int updateProgress)
        {
            Dispatcher.Invoke(() => {
                ProgressBar.progressBar_progress.Value = updateProgress;
            });
        }



        /// <summary>
        /// Load spectrum data from device and plot the echo curve.
        /// </summary>
        /// <param ing= sender>The sender object.</param>
        /// <param edArgs= e>The arguments of type RoutedEventArgs.</param>
        /// <remarks></remarks>
        private void button_echoCurve_Clicked(object sender, RoutedEventArgs e)
        {
            // Get the current buad rate.
            SetProgressBarMaximum(this.SerialInterface.Baudrate);
            
            // Set the device's GetSpectrum status to active so the device stops reading measurements and returns the command.
            this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionStarted;

            UseCompressedProtocol = false;
            // RS-485.
            if ((int)SerialInterface.Connection == (int)SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                mw.Effect = new BlurEffect();
                Dispatcher.Invoke(() =>
                {
                    MessageBoxWindow.Show("", "Echo curve aquisition not supported via RS-485 interface.");
                });
                mw.Effect = null;
                mw.Activate();
                this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
            }
            // RS-232.
            else
            {   //Spectrum data compression activated from Firmware > 2.4.0
                if (Device == "LX-80")
                {
                    if (Convert.ToInt32(FWversion.Replace(".", "")) < 228)
                    {
                        mw.Effect = new BlurEffect();
                        Dispatcher.Invoke(() =>
                        {
                            MessageBoxWindow.Show("", "Echo curve aquisition not supported on devices with firmware versions lower than 2.2.8.");
                        });
                        mw.Effect = null;
                        mw.Activate();
                        this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
                        return;
                    }
                    if (Convert.ToInt32(FWversion.Replace(".", "")) >= 240)
                    {
                        UseCompressedProtocol = true;
                    }
                }
                //Min. and Max. velocity values implemented with Firmware > 6.3.1
                else if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
                {
                    if (Convert.ToInt32(FWversion.Replace(".", "")) < 631)
                    {
                        mw.Effect = new BlurEffect();
                        Dispatcher.Invoke(() =>
                        {
                            MessageBoxWindow.Show("", "Echo curve aquisition not supported on devices with firmware versions lower than 6.3.1.");
                        });
                        mw.Effect = null;
                        mw.Activate();
                        this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
                        return;
                    }
                    if (Convert.ToInt32(FWversion.Replace(".", "")) >= 633)
                    {
                        GetMinMaxVel();
                    }
                }

                // Get spectrum if acquisition not running.
                if (!SpectrumAqusitionInProgress)
                {
                    Status = SpectrumStatus.GettingSpectrum;
                    if (UseCompressedProtocol)
                    {
                        Task.Factory.StartNew(() => GetCompressedSpectrum());
                    }
                    else
                    {
                        Task.Factory.StartNew(() => GetSpectrum());
                    }
                    
                }
            }
        }


        /// <summary>
        /// Error while loading echo curve.
        /// </summary>
        private void ErrorLoading()
        {
            Dispatcher.Invoke(() => {
                mw.Effect = new BlurEffect();
                Status = SpectrumStatus.Failed;
                // This sleeps on the UI thread, since the whole body runs inside
                // Dispatcher.Invoke.
                Thread.Sleep(100);
                MessageBoxWindow.Show("", "Error loading echo curve! Please try again.");
                mw.Effect = null;
                mw.Activate();
                ProgressBar.textblock_percent.Text = "Failed to load echo curve.";
                ProgressBar.progressBar_progress.Value = 0;
                button_echoCurve.Content = "Reload echo curve";

                stackpanel_graphs.Visibility = Visibility.Hidden;
                border_graph.Visibility = Visibility.Hidden;

                SpectrumAqusitionInProgress = false;
                this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
            });
        }

        /// <summary>
        /// Load spectrum (= samples) from device and distribute them accordingly to the
        /// velocity or range values.
        /// </summary>
        private void GetSpectrum()
        {
            // Set progress bar.
            int progressBarProgres = 0;
            int progressBarMaximum = 50;
            Dispatcher.Invoke(() => {
                ProgressBar.progressBar_progress.Maximum = progressBarMaximum;
                ProgressBar.progressBar_progress.Value = progressBarProgres;
                ProgressBar.textblock_percent.Text = "Loading echo curve...";
            });

            // Set boolean to true, so that the acquisition cannot be started again,
            // while the current acquisition is running.
            SpectrumAqusitionInProgress = true;

            //set Getspectrum status to active.
            this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive;

            Status = SpectrumStatus.GettingSpectrum;
            Thread.Sleep(1000);

            // Initialization of variables.
            int last_block = 0;
            string fft_echo_data = "";
            string fft_print_cmd = "#fft_print=on\r\n";

            // Flush port.
            SerialPort.DiscardInBuffer();
            // Write ASCII command to device.
            SerialPort.Write(fft_print_cmd);
            SerialPort.ReadTimeout = 200;
            // Deadzone and mm/point.
            int timeout = 50;
            string startOfParams = "#fft_print_params:";
            // Wait for a certain time to load FFT settings.
            while (!fft_echo_data.Contains(startOfParams))
            {
                //Read all available bytes.
                fft_echo_data += SerialPort.ReadExisting();
                // Wait time to respond.
                Thread.Sleep(200);
                Dispatcher.Invoke(() => {
                    // The maximum grows with the value, so the bar moves but never reaches full
                    // during the wait.
                    ProgressBar.progressBar_progress.Maximum = ++progressBarMaximum;
                    ProgressBar.progressBar_progress.Value = ++progressBarProgres;
                });

                // Exit while loop if there is no response.
                timeout--;
                if (timeout == 0)
                {
                    // Wait a bit so that there is enough time to read the data.
                    Thread.Sleep(1500);
                    ErrorLoading();
                    return;
                }
            }

            // Get number of blocks to load.
            string fft_settings = "";
            if ((fft_echo_data.Contains(startOfParams)) && (fft_echo_data.Contains("\r\n")))
            {
                int start = fft_echo_data.IndexOf(startOfParams, 0) + startOfParams.Length;
                int end = fft_echo_data.IndexOf("\r\n", start);
                if (end == -1)
                {
                    ErrorLoading();
                    return;
                }
                fft_settings = fft_echo_data.Substring(start, end - start);
            }
            // Split fft_print_params into information.
            string[] fft_splited = fft_settings.Split(',');

            // Check whether data was received
            if (fft_splited[0] == "")
            {
                ErrorLoading();
                return;
            }

            int number_of_blocks = Convert.ToInt32(fft_splited[0]);
            last_block = Convert.ToInt32(fft_splited[1]);

            // FW 6.2.32 and higher
            string version = fft_splited[2];

            // FW 6.2.35 and higher
            if (fft_splited.Length == 5)
            {
                Deadzone = 0;
                MmPerPoint = 0;
                RegexFloatMatch.IsFloat(fft_splited[3], out Deadzone);
                RegexFloatMatch.IsFloat(fft_splited[4], out MmPerPoint);
            }

            // Wait until all ASCII data are read.
            int maxTime = 100;
            int timeoutError = 20;
            // Lower baud rates get 500 polls instead of 100. If "#fft_print:0" has not appeared
            // within the first timeoutError polls, the load fails early.
            if ((int)SerialInterface.Baudrate < 115200)
            {
                maxTime = 500;
                timeoutError = 50;
            }
            timeout = maxTime;
            bool still_waiting = true;

            while (still_waiting)
            {
                // Read all available bytes to variable.
                fft_echo_data += SerialPort.ReadExisting();
                // Wait time to respond.
                Thread.Sleep(100);
                // LX-80
                if (Device == "LX-80")
                {
                    // The end marker differs by device. LX-80 ends with "#block=<last_block>",
                    // while RSS-2-300 W ends with its last fft_print line, numbered last_block -
                    // 1. Any other device name never leaves this loop except by timeout.
                    still_waiting = !((fft_echo_data.Contains("#block=" + last_block.ToString())));
                }
                // RSS-2-300 W
                else if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
                {
                    still_waiting = !((fft_echo_data.Contains("#fft_print:" + (last_block - 1).ToString())));
                }
                Dispatcher.Invoke(() => {
                    ProgressBar.progressBar_progress.Maximum = ++progressBarMaximum;
                    ProgressBar.progressBar_progress.Value = ++progressBarProgres;
                });

                // Exit while loop if there is no response.
                timeout--;
                if (timeout == 0 || (timeout == (maxTime - timeoutError) && !(fft_echo_data.Contains("#fft_print:0"))))
                {
                    // Wait a bit so that there is enough time to read the data.
                    Thread.Sleep(1500);
                    ErrorLoading();
                    return;
                }
            }

            // Read the rest of the data in the buffer (RSS-2-300 W).
            if (Device.Contains("RSS-2-300 W"))
            {
                Thread.Sleep(500);
                fft_echo_data += SerialPort.ReadExisting();
                Thread.Sleep(500);
                fft_echo_data += SerialPort.ReadExisting();
            }

            // Initialize FFT strings.
            string startOfFFT = "#fft_print:";
            string[] fft_echo = new string[last_block];
            int index_value = 0;
            int block_count = 0;
            int nr_of_sub_strings = last_block;
            string fft = "";

            // Number of ffts = last_blocks + header
            // Determine number of ffts and blocks.
            if (fft_echo_data.Contains("#fft_print_params:"))
            {
                nr_of_sub_strings++;
            }
            if (fft_echo_data.Contains("#fft_print:OK"))
            {
                nr_of_sub_strings++;
            }

            // Collect the whole spectrum.
            for (int j = 0; j < nr_of_sub_strings; j++)
            {
                // Get first fft substring.
                index_value = fft_echo_data.IndexOf(startOfFFT, index_value) + startOfFFT.Length;
                int end = fft_echo_data.IndexOf("\r\n", index_value);
                if (end == -1)
                {
                    ErrorLoading();
                    return;
                }
                fft = fft_echo_data.Substring(index_value, end - index_value);

                // We only need the nonheader values
                if (!((fft.Contains("OK")) || (fft.Contains("_params")) || (fft.Contains("block"))))
                {
                    // Save fft data.
                    if (block_count < fft_echo.Length)
                        fft_echo[block_count] = fft;
                    else
                        break;

                    // Get next block.
                    block_count++;
                }
            }
            Dispatcher.Invoke(() => {
                ProgressBar.progressBar_progress.Value = progressBarMaximum;
                ProgressBar.textblock_percent.Text = "Echo curve loaded";
            });

            // Initialization of data holder variables.
            int[] spectrum = new int[0];
            string[] fft_splits = { "", "", "" };
            int size = 0;
            byte[] fft_data = { };
            byte[] val = { 0, 0, 0, 0 };

            // Iterate through all received data blocks.
            for (int n = 0; n < fft_echo.Length; n++)
            {
                // Split data block into header and data.
                fft_splits = fft_echo[n].Split(',');

                // Convert fft value.
                int fft_val = Convert.ToInt32(fft_splits[0]);

                // Get length of data.
                size = Convert.ToInt32(fft_splits[1]);

                // Decode base64 data.
                try
                {
                    // If decoding fails, fft_data keeps the previous block's bytes, so that block
                    // is repeated.
                    fft_data = Convert.FromBase64CharArray(fft_splits[2].ToCharArray(), 0, size);
                }
                catch { }

                // Data length is not correct. Won't happen.
                if ((fft_data.Length % 2) != 0)
                {
                    // An odd trailing byte is dropped so that every sample is a full 16-bit pair.
                    fft_data = fft_data.Take(fft_data.Length - 1).ToArray();
                }

                int length = fft_data.Length;

                // Divide size by two, because only 16 bit values.
                int[] nextBlockSpectrum = new int[length / 2];

                // Create single 32 bit value from two bytes.
                for (int i = 0; i < length; i += 2)
                {
                    // Fill empty 16 bits with zeros.
                    val[0] = 0;
                    val[1] = 0;
                    // Two bytes are read big-endian into the low half of an int, giving values
                    // from 0 to 65535. For example 0x01 0x02 gives 258.
                    val[2] = fft_data[i];
                    val[3] = fft_data[i + 1];

                    // On little endian system we have to reverse order.
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(val);
                    }

                    // Convert to 32 bit value.
                    int y = BitConverter.ToInt32(val, 0);

                    // Add 32 bit value to list.
                    nextBlockSpectrum[i / 2] = y;
                }

                // Concatenate spectrum with new 32 bit values.
                spectrum = spectrum.Concat(nextBlockSpectrum).ToArray();
            }

            // Plot echo curve in graph.
            Dispatcher.Invoke(() => {
                PlotSpectrumGraph(spectrum);
            });

            // This waits before releasing the device, so the plot happens while GetSpectrum is
            // still marked active.
            Thread.Sleep(1000);

            //set Getspectrum status to inactive.
            this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;

            SpectrumAqusitionInProgress = false;

        }

        /// <summary>
        /// Load compressed spectrum data from device.
        /// </summary>
        private void GetCompressedSpectrum()
        {
            // Set progress bar.
            int progressBarProgres = 0;
            int progressBarMaximum = 50;
            Dispatcher.Invoke(() => {
                ProgressBar.progressBar_progress.Maximum = progressBarMaximum;
                ProgressBar.progressBar_progress.Value = progressBarProgres;
                ProgressBar.textblock_percent.Text = "Loading echo curve...";
            });

            // Set boolean to true, so that the acquisition cannot be started again,
            // while the current acquisition is running.
            SpectrumAqusitionInProgress = true;

            //set Getspectrum status to active.
            this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive;

            Status = SpectrumStatus.GettingSpectrum;
            Thread.Sleep(400);

            // Initialization of variables.
            // Number of blocks to display full spectrum.
            int number_of_blocks = 0;
            int last_block = 0;
            string fft_echo_data = "";
            string fft_print_cmd = "#fft_print=compressed\r\n";
            string receive_compressed_block = "#fft_print=";

            // Flush port.
            SerialPort.DiscardInBuffer();
            // Write ASCII command to device.
            SerialPort.Write(fft_print_cmd);
            Thread.Sleep(400);
            int timeout = 50;

            string startOfParams = "#fft_print_params:";
            string startOfBlock = "$CBLOCK,";
             
            // Wait for a certain time to load FFT settings.
            while (!fft_echo_data.Contains(startOfParams))
            {
                //Read all available bytes.
                fft_echo_data += SerialPort.ReadExisting();
                // Wait time to read.
                Thread.Sleep(50);
                Dispatcher.Invoke(() => {
                    ProgressBar.progressBar_progress.Maximum = ++progressBarMaximum;
                    ProgressBar.progressBar_progress.Value = ++progressBarProgres;
                });

                // Exit while loop if there is no response.
                timeout--;
                if (timeout == 0)
                {
                    // Wait a bit so that there is enough time to read the data.
                    Thread.Sleep(1500);
                    ErrorLoading();
                    return;
                }
            }

            // Get number of blocks to load.
            string fft_settings = "";
            if ((fft_echo_data.Contains(startOfParams)) && (fft_echo_data.Contains("\r\n")))
            {
                int start = fft_echo_data.IndexOf(startOfParams, 0) + startOfParams.Length;
                int end = fft_echo_data.IndexOf("\r\n", start);
                if (end == -1)
                {
                    ErrorLoading();
                    return;
                }
                fft_settings = fft_echo_data.Substring(start, end - start);
            }
            // Split fft_print_params into information.
            string[] fft_splited = fft_settings.Split(',');

            // Check whether data was received
            if (fft_splited[0] == "")
            {
                ErrorLoading();
                return;
            }

            number_of_blocks = Convert.ToInt32(fft_splited[0]);
            last_block = Convert.ToInt32(fft_splited[1]);

            Dispatcher.Invoke(() => {
                // The progress maximum is rebased so that exactly one step remains for each block.
                progressBarMaximum = progressBarProgres + last_block;
                ProgressBar.progressBar_progress.Maximum = progressBarMaximum;
                ProgressBar.progressBar_progress.Value = progressBarProgres;
            });

            // FW 6.2.32 and higher
            string version = fft_splited[2];

            // FW 6.2.35 and higher
            if (fft_splited.Length == 5)
            {
                Deadzone = 0;
                MmPerPoint = 0;
                RegexFloatMatch.IsFloat(fft_splited[3], out Deadzone);
                RegexFloatMatch.IsFloat(fft_splited[4], out MmPerPoint);
            }

            // Wait until all ASCII data are read.
            int maxTime = 100;
            if ((int)SerialInterface.Baudrate < 115200)
            {
                maxTime = 500;
            }
            timeout = maxTime;


            List<string> str = new List<string>();
            int blockIndex = 0;
            // Blocks are requested one at a time. Each block gets 20 polls of 50 ms. At the 10th
            // poll the same index is requested again, and at the 20th the whole load fails.
            while (blockIndex < last_block)
            {
                bool receved_flag = false;
                timeout = 20;

                // Wait for required response data
                do
                {
                    // Read all available bytes to variable.
                    fft_echo_data += SerialPort.ReadExisting();
                    // The buffer is split on '\n', and only a line that still holds its '\r'
                    // counts as complete. This keeps half-received lines from being accepted.
                    string[] readed_info = fft_echo_data.Split('\n');
                    for (int j = 0; j < readed_info.Length; j++)
                    {
                        if (readed_info[j].Contains(startOfBlock) && readed_info[j].Contains("\r"))
                        {
                            str.Add(readed_info[j]);
                            receved_flag = true;
                            break;
                        }
                    }
                    // Wait time to respond.
                    Thread.Sleep(50);
                    // Exit do- while loop if there is no response.
                    timeout--;
                    // No response. Request block again
                    if (timeout == 10)
                    {
                        SerialPort.Write(receive_compressed_block + blockIndex.ToString() + "\r\n");
                    }
                    // Error. No response for required block data.
                    if (timeout == 0)
                    {
                        ErrorLoading();
                        return;
                    }
                }
                while (!receved_flag);
                //Request next block
                blockIndex++;
                // The next index is requested straight away, even after the last block. That extra
                // request is sent but not read.
                SerialPort.Write(receive_compressed_block + blockIndex.ToString() + "\r\n");
                // The buffer is cleared after each block, so the next pass cannot match the line
                // it just took.
                fft_echo_data = "";

                // Set progress bar.
                Dispatcher.Invoke(() => {
                    ProgressBar.progressBar_progress.Value = ++progressBarProgres;
                });
            }
            // Set progress bar to full.
            Dispatcher.Invoke(() => {
                ProgressBar.progressBar_progress.Value = progressBarMaximum;
                ProgressBar.textblock_percent.Text = "Echo curve loaded";
            });
            

            // Initialization of data holder variables.
            int[] spectrum = new int[1024*4];
            string[] fft_splits = { "", "", "" };

            for(int i = 0; i < str.Count; i++)
            {
                // Split data block into header and data.
                fft_splits = str[i].Split(',');

                // Convert fft value.
                int fft_val = Convert.ToInt32(fft_splits[1]);

                // The list index i is used as the block index, so blocks are placed in the order
                // they arrived, not by the id field of each block.
                DecompressSpectrumBlock(str[i], number_of_blocks, i, spectrum);
            }

            // Plot echo curve in graph.
            Dispatcher.Invoke(() => {
                PlotSpectrumGraph(spectrum);
            });

            Thread.Sleep(1000);

            //set Getspectrum status to inactive.
            this.SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;

            SpectrumAqusitionInProgress = false;

        }

        /// <summary>
        /// Decode and decompress echo curve or background curve
        /// </summary>
        private void DecompressSpectrumBlock(string block, int block_size, int block_idx, int[] spectrum)
        {
            //get params
            //  $CBLOCK,<id>,<data>
            // First 2 characters contain the scaling factor. If the first character is !,
            // the block contains the background and is not plotted.
            //index of the data field
            int start = 0;
            // The search starts after "$CBLOCK," so that the comma in the prefix itself is
            // skipped. start stays 0 when no second comma follows, which marks the block as having
            // no data.
            for (int i = "$CBLOCK,".Length; i < block.Length; i++)
            {
                if (block[i] == ',')
                {
                    start = i + 1;
                    break;
                }
            }
            // If data are available decode the block.
            if (start != 0)
            {
                string fft_block_char = block.Substring(start);

                // A block that starts with '!' leaves its slots in spectrum untouched, so those
                // stay at zero.
                if (fft_block_char[0] == '!')
                {
                    return;
                }
                else
                {
                    int alpha = DecompressSpectrumVal2(fft_block_char, 0);
                    //limiter = scaler_to_display * 8/89
                    int limiter = alpha * 8;
                    // When limiter is 89 or less, i.e. alpha is 11 or less, samples are single
                    // characters starting at offset 2. When it is higher, each sample takes two
                    // characters, also starting at offset 2.
                    if(limiter > 89 )
                        {
                        int limited_value = 0;
                        for (int i = 0; i < block_size; i++)
                        {
                            // The caller's spectrum array is 4096 entries long. Samples beyond it
                            // are dropped, so block_idx * block_size must stay under that length
                            // for the block to show.
                            if ((block_idx * block_size + i) < spectrum.Length)
                            {
                                // A two-character block header of alpha scales each two-character
                                // sample by alpha * 8 / 7921 (7921 = 89 * 89). For example alpha
                                // 20 gives limiter 160, so a raw 7921 becomes 160. Integer
                                // division truncates toward zero.
                                limited_value = DecompressSpectrumVal2(fft_block_char, 2 + i * 2) * limiter/7921;
                                spectrum[block_idx * block_size + i] = limited_value;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < block_size; i++)
                        {
                            if ((block_idx * block_size + i) < spectrum.Length)
                            {
                                spectrum[block_idx * block_size + i] = DecompressSpectrumVal1(fft_block_char, 2 + i);
                            }
                        }
                    }


                }
            }
            return;
        }

        private int DecompressSpectrumVal2(string data, int pos)
        {
            //invalid data a-> 0 
            if(data.Length < pos + 2)
            {
                return 0; 
            }

            char bl = data[pos];
            char bh = data[pos+1];

            // Each character is offset from '%' and read as a base-89 digit, low digit first. For
            // example "&'" gives (1 * 89) + 2 = 91, and "%%" gives 0.
            int returnvalue = (bl - '%') * 89 + (bh - '%');

            return returnvalue;
         }
        private int DecompressSpectrumVal1(string data, int pos)
        {
            //invalid data a-> 0 
            if (data.Length < (pos + 1))
            {
                return  0;
            }

            return data[pos] - '%';
        }



        /// <summary>
        /// Plot spectrum data to the cartesian chart.
        /// </summary>
        /// <param ring= data>The list containing the decoded and decompressed base64 data with spectrum values.</param>
        /// <remarks></remarks>
        private void PlotSpectrumGraph(int[] spectrum)
        {
            this.border_graph.Visibility = Visibility.Visible;

            // Per default the spectrum list is divided by half.
            int pointCount1 = 0;
            int pointCount2 = 0;
            //Hardcoded search range change of LX-80 in factory mode 8m resulted in high range readings in the upper half of the echo curve
            if (Device == "LX-80" && mw.DeviceRangeInMetres[mw.SelectedDeviceIndex] == 8) //changed range 8m
            {
                // On an 8 m LX-80 only 8/15 of each half is plotted. For example 4096 samples give
                // 8 * 2048 / 15 = 1092 points per curve. This is integer math, computed before the
                // conversion to double.
                double points = 8 * spectrum.Length / 2 / 15;
                pointCount1 = Convert.ToInt32(points);
                pointCount2 = Convert.ToInt32(points);
            }
            else
            {
                pointCount1 = spectrum.Length / 2;
                pointCount2 = spectrum.Length / 2;
            }

            // We want to remove data in between zero distance zero amplitute. Should be zero points.
            int deadzonePoints = 0;
            if (Deadzone != 0)
            {
                // Leading points that fall inside the dead zone are cut off. For example a
                // Deadzone of 300 with 2.5 mm per point drops 120 points. If MmPerPoint is 0 while
                // Deadzone is set, the division gives infinity and Convert.ToInt32 throws.
                deadzonePoints = Convert.ToInt32(Deadzone / MmPerPoint);
                pointCount1 = pointCount1 - deadzonePoints;
                pointCount2 = pointCount2 - deadzonePoints;
            }
            int[] Spectrum1 = new int[pointCount1];
            int[] Spectrum2 = new int[pointCount2];
            double[] VelocityValues = new double[pointCount1];
            double[] RangeValues = new double[pointCount1];
            int[] zeros = new int[pointCount1];

            // Set max graph value for zoom and pan function.
            maxGraphValue = pointCount1;

            int lowerY = 0;
            int higherY = 0;
            int maxSpectrum2 = 0;

            for (int i = 0; i < Spectrum1.Length; i++)
            {
                Spectrum1[i] = spectrum[i + deadzonePoints];
                if (Spectrum1[i] > lowerY)
                {
                    lowerY = Spectrum1[i];
                }
            }

            // Fill spectrum for LX-80.
            if (Device == "LX-80")
            {
                int range = 0;
                string range_unit = "";

                // Calculate distance value for echo curve and background curve.
                this.Dispatcher.Invoke(() =>
                {
                    MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                    range = mainWindow.DeviceRange[mainWindow.SelectedDeviceIndex];
                    range_unit = mainWindow.LXunits[mainWindow.SelectedDeviceIndex];
                    mainWindow.GetUnitRatio("mm", range_unit, MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);

                    // Labeling function.
                    LabelFormatter2 = val => Convert.ToInt32(val * range / (Spectrum1.Length - 1)).ToString();

                    // Calculate range steps.
                    for (int i = 0; i < RangeValues.Length; i++)
                    {
                        // Worked out in double, so the steps are not truncated to whole units.
                        RangeValues[i] = (double)i * range / (RangeValues.Length - 1);
                    }

                    string text = "\n[" + range_unit + "]";
                    var separator = new LiveCharts.Wpf.Separator();
                    if (range == 8)
                    {
                        separator.Step = Spectrum1.Length / 9;
                    }
                    else
                    {
                        separator.Step = Spectrum1.Length / 15;
                    }

                    // The x axis and y axis must be set to intervals of 2, or otherwise
                    // the grid lines will not be displayed.
                    PlotSpectrum.AxisX = new AxesCollection
                    {
                        new Axis {
                            Title = text,
                            MinValue = 0,
                            MaxValue = Spectrum1.Length,
                            Position = LiveCharts.AxisPosition.LeftBottom,
                            FontSize = 12,
                            Separator = separator,
                            LabelFormatter = LabelFormatter2}
                    };

                    // Add background spectrum.
                    if (Convert.ToInt32(FWversion.Replace(".", "")) >= 229)
                    {
                        for (int i = 0; i < Spectrum2.Length; i++)
                        {
                            // For LX-80 the second half of the raw array is the background, offset
                            // by the same dead-zone points.
                            Spectrum2[i] = spectrum[i + spectrum.Length / 2 + deadzonePoints];
                            // This bound check and the index on the next line look up Spectrum2 in
                            // reverse, while the values were stored forward.
                            if (Spectrum2[i] > maxSpectrum2 && ((spectrum.Length / 2) - i - 1) < Spectrum2.Length)
                            {
                                maxSpectrum2 = Spectrum2[spectrum.Length / 2 - i - 1];
                            }
                        }
                        // The x axis and y axis must be set to intervals of 2, or otherwise
                        // the grid lines will not be displayed.
                        PlotSpectrum.AxisX = new AxesCollection
                    {
                        new Axis {
                            Title = text,
                            MinValue = 0,
                            MaxValue = Spectrum2.Length,
                            Position = LiveCharts.AxisPosition.LeftBottom,
                            FontSize = 12,
                            Separator = separator,
                            LabelFormatter = LabelFormatter2}
                    };
                    }
                });

                if (lowerY >= maxSpectrum2)
                {
                    higherY = lowerY + 11;
                }
                else
                {
                    higherY = maxSpectrum2 + 11;
                }
            }
            // Fill spectrum for RSS-2-300 W.
            else
            {
                // Split value of spectrum value for incoming and outgoing echo curve.
                for (int i = 0; i < Spectrum2.Length; i++)
                {
                    // For RSS-2-300 W the second half holds the incoming curve in reverse order,
                    // so it is flipped here. It is written through spectrum.Length / 2 - i - 1, so
                    // once the dead zone is cut, Spectrum2 is shorter than half the array and the
                    // index can go out of range.
                    Spectrum2[spectrum.Length / 2 - i - 1] = spectrum[i + spectrum.Length / 2];
                    zeros[i] = 0;
                    if (Spectrum2[spectrum.Length / 2 - i - 1] > maxSpectrum2)
                    {
                        maxSpectrum2 = Spectrum2[spectrum.Length / 2 - i - 1];
                    }
                }
                for (int i = 0; i < Spectrum1.Length; i++)
                {
                    // The outgoing curve is negated so that it draws below the zero line, mirrored
                    // against the incoming curve. higherY ends up holding its most negative value.
                    Spectrum1[i] = -Spectrum1[i];
                    if (Spectrum1[i] < higherY)
                    {
                        higherY = Spectrum1[i];
                    }
                }

                double angleCompensation = 1;
                double ratio = 1;

                // Calculate velocity values for incoming and outgoing echo curve.
                this.Dispatcher.Invoke(() =>
                {
                    double default_Max = 15000;

                    MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                    string speed_unit = mainWindow.Wunits[mainWindow.SelectedDeviceIndex];
                    ratio = mainWindow.GetUnitRatio("mm/s", speed_unit, MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
                    // Chnage max velocity
                    double newMaxVel = ratio * default_Max;

                    string text = "\n[" + speed_unit + "]";
                    var tilt_angle_in_deg = mainWindow.TiltAngle[mainWindow.SelectedDeviceIndex];
                    double angle_in_rad = Math.PI * tilt_angle_in_deg / 180.0;
                    // At 90 and 270 degrees the cosine would be about 0, so the factor stays at 1
                    // and the division below stays finite.
                    if ((tilt_angle_in_deg != 90) && (tilt_angle_in_deg != 270))
                    {
                        angleCompensation = Math.Cos(angle_in_rad);
                    }
                    // The velocity scale is enlarged by 1/cos(tilt). For example a 60° tilt with a
                    // ratio of 1 gives 15000 / 0.5 = 30000 mm/s across the axis.
                    newMaxVel = newMaxVel / angleCompensation;
                    // Labeling function. Convert mm/s to other speed unit.
                    LabelFormatter2 = val => Convert.ToInt32(val * newMaxVel / (Spectrum2.Length - 1)).ToString();

                    // Calculate velocity steps.
                    for (int i = 0; i < VelocityValues.Length; i++)
                    {
                        VelocityValues[i] = i * newMaxVel / (VelocityValues.Length - 1);
                    }

                    var separator = new LiveCharts.Wpf.Separator();
                    separator.Step = Spectrum1.Length / 15;

                    // Reduced by cosine of tilt angle.
                    MinVel /= angleCompensation;
                    MaxVel /= angleCompensation;
                    // This maps a velocity to a point index on the axis. For example 7500 with
                    // newMaxVel 15000 and 1024 points gives index 512.
                    int speedIndexMin = Convert.ToInt32((MinVel) * Spectrum2.Length / newMaxVel);
                    int speedIndexMax = Convert.ToInt32(MaxVel * Spectrum2.Length / newMaxVel);

                    // The limit markers always exist. They only become visible (red) from firmware
                    // 6.3.3 on.
                    AxisSection axisSectionMin = new AxisSection
                        {
                            Value = speedIndexMin,
                            SectionWidth = 0,
                            Stroke = Brushes.Transparent,
                            StrokeThickness = 1,
                            StrokeDashArray = new DoubleCollection() { 4 }
                        };

                    AxisSection axisSectionMax = new AxisSection
                        {
                            Value = speedIndexMax,
                            SectionWidth = 0,
                            Stroke = Brushes.Transparent,
                            StrokeThickness = 1,
                            StrokeDashArray = new DoubleCollection() { 4 }
                        };

                    // Add the vertical lines only for devices with firmware 6.3.3 or higher.
                    if (Convert.ToInt32(FWversion.Replace(".", "")) >= 633)
                    {
                        axisSectionMin.Stroke = Brushes.Red;
                        axisSectionMax.Stroke = Brushes.Red;
                    }

                    // The x axis and y axis must be set to intervals of 2, or otherwise
                    // the grid lines will not be displayed.
                    PlotSpectrum.AxisX = new AxesCollection
                    {
                        new Axis {
                            Title = text,
                            MinValue = 0,
                            MaxValue = Spectrum2.Length,
                            Position = LiveCharts.AxisPosition.LeftBottom,
                            FontSize = 12,
                            Separator = separator,
                            Sections = new SectionsCollection {axisSectionMin, axisSectionMax},
                            LabelFormatter = LabelFormatter2}
                    };
                });

                // Both sides of the y axis use the larger magnitude plus 11, so the two curves
                // share one symmetric scale.
                if (maxSpectrum2 >= -higherY)
                {
                    higherY = maxSpectrum2 + 11;
                }
                else
                {
                    higherY = -(higherY - 11);
                }
            }

            // Calculate the displayed y values in steps of 10 for the vertical axis.
            if (higherY > 100 && (((higherY / 10) % 2) != 0))
            {
                higherY += 10;
            }
            higherY = higherY / 10 * 10;
            if (higherY < 10)
            {
                higherY = 10;
            }
            // Colors for incoming and outgoing echo curve dependent on device and direction.
            if (Device.Contains("RSS-2-300 W"))
            {
                // Both directions.
                InBrush = YellowBrush;
                OutBrush = BlueBrush;

                if (mw.DirectionFilters[mw.SelectedDeviceIndex] == "In")
                {
                    OutBrush = GrayBrush;
                }
                else if (mw.DirectionFilters[mw.SelectedDeviceIndex] == "Out")
                {
                    InBrush = GrayBrush;
                }
            }
            else
            {
                InBrush = BlueBrush;
                OutBrush = YellowBrush;
            }

            var line1 = new LineSeries
            {
                Title = "\n\n",
                Values = new ChartValues<int>(Spectrum1),
                LineSmoothness = 0,
                StrokeThickness = 1,
                Stroke = OutBrush,
                PointGeometry = null,
                Fill = Brushes.Transparent,
            };
            PlotSpectrum.Series.Clear();
            PlotSpectrum.Series.Add(line1);

            // For RSS-2-300 W add incoming and outgoing echo curves.
            if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                // Add lines to graph.
                PlotSpectrum.Series.Clear();
                var line3 = new LineSeries
                {
                    Title = "\n\n",
                    Values = new ChartValues<int>(zeros),
                    LineSmoothness = 0,
                    StrokeThickness = 2,
                    Stroke = System.Windows.Media.Brushes.White,
                    PointGeometry = null,
                    Fill = Brushes.Transparent,
                };
                PlotSpectrum.Series.Add(line3);
                PlotSpectrum.Series.Add(line1);

                var line2 = new LineSeries
                {
                    Title = "\n\n",
                    Values = new ChartValues<int>(Spectrum2),
                    LineSmoothness = 0,
                    StrokeThickness = 1,
                    Stroke = InBrush,
                    PointGeometry = null,
                    Fill = Brushes.Transparent,
                };
                PlotSpectrum.Series.Add(line2);

                // This must run after AddLegend has added the two legend panels as the last
                // children of stackpanel_graphs.
                ChangeLegendColor();
            }
            else if (Device == "LX-80" && Convert.ToInt32(FWversion.Replace(".", "")) >= 229)
            {
                // Add lines to graph.
                var line2 = new LineSeries
                {
                    Title = "\n\n",
                    Values = new ChartValues<int>(Spectrum2),
                    LineSmoothness = 0,
                    StrokeThickness = 1,
                    Stroke = InBrush,
                    PointGeometry = null,
                    Fill = Brushes.Transparent,
                };
                PlotSpectrum.Series.Add(line2);
            }

            // The x axis and y axis must be set to intervals of 2,
            // or otherwise the grid lines will not be displayed.
            // The labeling for the x axis depends on the selected device.

            var separator_height = new LiveCharts.Wpf.Separator();
            // The separator step is 2/5 of the top value, for example 140 gives 56. LX-80 halves
            // it again because its axis starts at 0.
            separator_height.Step = (2 * higherY) / 5;
            YLabelFormatter = LabelFormatter1;

            //default range y axis
            if (Device == "LX-80")
            {
                separator_height.Step = separator_height.Step /= 2;

                PlotSpectrum.AxisY = new AxesCollection
                {
                    new Axis {
                        Title = "\n\n",
                        Margin = PlotMargin,
                        MinValue = 0,
                        MaxValue = higherY,
                        Position = LiveCharts.AxisPosition.LeftBottom,
                        FontSize = 12,
                        Separator = separator_height,
                        LabelFormatter = YLabelFormatter}
                };
            }
            else if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                PlotSpectrum.AxisY = new AxesCollection
                {
                    new Axis {
                        Title = "\n\n",
                        Margin = PlotMargin,
                        MinValue = -higherY,
                        MaxValue = higherY,
                        Position = LiveCharts.AxisPosition.LeftBottom,
                        FontSize = 12,
                        Separator = separator_height,
                        LabelFormatter = YLabelFormatter}
                };
            }

            stackpanel_graphs.Visibility = Visibility.Visible;
            Status = SpectrumStatus.Succeeded;
            SpectrumLeft = Spectrum1;
            SpectrumRight = Spectrum2;
            Velocity = VelocityValues;
            Range = RangeValues;
            button_echoCurve.Content = "Reload echo curve";
        }


        /// <summary>
        /// Save current echo curve and background data to csv file.
        /// </summary>
        /// <param ting= sender>The sender object.</param>
        /// <param ventArgs= e>The arguments of type RoutedEventArgs.</param>
        /// <remarks></remarks>
        private void button_saveEchoCurve_Clicked(object sender , RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog();
            dialog.Filter = "CSV Files (*.csv)|*.csv";
            var result = dialog.ShowDialog();
            if (result == true)
            {
                string fileName = System.IO.Path.GetFileName(dialog.FileName);
                string path = System.IO.Path.GetDirectoryName(dialog.FileName) + "\\" + fileName;
                // This needs a curve that has already been plotted. SpectrumLeft is null before
                // the first load.
                int numberOfPoints = SpectrumLeft.Length;

                // LX-80.
                if (Device == "LX-80")
                {
                    var records = new EchoCurveLX[numberOfPoints];
                    for (int i = 0; i < SpectrumLeft.Length; ++i)
                    {
                        // Range and the background use the echo curve's length. RangeValues has
                        // the same length as Spectrum1, but Spectrum2 is only guaranteed to be at
                        // least as long on LX-80.
                        records[i] = new EchoCurveLX { Range = Range[i], EchoCurve = SpectrumLeft[i], Background = SpectrumRight[i]};
                    }
                    using (var writer = new StreamWriter(path))
                    {
                        // Invariant culture keeps decimal points in the file independent of the PC
                        // locale.
                        using (var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture, false))
                        {
                            csv.WriteRecords(records);
                        }
                    }
                }
                // RSS-2-300 W.
                else if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
                {
                    var records = new EchoCurveW[numberOfPoints];
                    for (int i = 0; i < SpectrumLeft.Length; ++i)
                    {
                        records[i] = new EchoCurveW { Velocity = Velocity[i], Incoming = SpectrumRight[i], Outgoing = SpectrumLeft[i] };
                    }
                    using (var writer = new StreamWriter(path))
                    {
                        using (var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture, false))
                        {
                            csv.WriteRecords(records);
                        }
                    }
                }
            }
        }
        #endregion Event handling


        #region Method to set and clear the background.

        /// <summary>
        /// Set the background spectrum.
        /// </summary>
        /// <param object= sender>The sender object.</param>
        /// <param RoutedEventArgs= e>The arguments of type RoutedEventArgs.</param>
        /// <remarks></remarks>
        private void button_setBackground_Clicked(object sender, RoutedEventArgs e)
        {
            string unit = "[" + mw.LXunits[mw.SelectedDeviceIndex] + "]";

            // Show set background window.
            SetBackgroundWindow setBGWindow = new SetBackgroundWindow(this.SerialInterface, ModbusID, unit);
            setBGWindow.Show();

            // Blur effect.
            Dispatcher.Invoke(() => {
                mw.Effect = new BlurEffect();
            });
        }

        /// <summary>
        /// Clear the background spectrum.
        /// </summary>
        /// <param object= sender>The sender object.</param>
        /// <param RoutedEventArgs= e>The arguments of type RoutedEventArgs.</param>
        /// <remarks></remarks>
        private void button_clearBackground_Clicked(object sender, RoutedEventArgs e)
        {
            // RS-232.
            if ((int)this.SerialInterface.Connection == (int)SerialInterface.ConnectionType.SerialPortConnection)
            {
                
                    this.SerialInterface.SerialPort.DiscardInBuffer();
                    // The leading CRLF ends any partial line the device may hold before the
                    // command is sent.
                    this.SerialInterface.SerialPort.Write("\r\n#save_background=1\r\n");
            }
            // RS-485.
            else
            {
                // Over RS-485 the clear is a Modbus write of 0 to register 56.
                this.SerialInterface.SendModbusWriteRequest(Convert.ToByte(ModbusID), 56, 0);
            }

            // Blur effects when calling RalsatraMessageBox.
            mw.Effect = new BlurEffect();
            MessageBoxWindow.Show("", "Background cleared.", TalveVio.MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            mw.Activate();
        }

        #endregion Method to set and clear the background.


        #region Legend

        /// <summary>
        /// Change the legend for the RSS-2-300 W device and LX-80
        /// (for firmware versions higher than or equal to 2.2.8).
        /// </summary>
        /// <remarks></remarks>
        private void ChangeLegendColor()
        {
            // Find legend of incoming and outgoing echo curve and change color.
            int children = stackpanel_graphs.Children.Count;
            // This assumes the legend panels are the last two children. AddLegend adds incoming
            // first, so children-2 is incoming and children-1 is outgoing.
            StackPanel incoming = (StackPanel)stackpanel_graphs.Children[children-2];
            StackPanel outgoing = (StackPanel)stackpanel_graphs.Children[children-1];

            Rectangle r_incoming = (Rectangle)incoming.Children[0];
            Rectangle r_outgoing = (Rectangle)outgoing.Children[0];
            r_incoming.Fill = InBrush;
            r_outgoing.Fill = OutBrush;
        }

        /// <summary>
        /// Create a legend for the RSS-2-300 W device and LX-80
        /// (for firmware versions higher than or equal to 2.2.8).
        /// </summary>
        /// <remarks></remarks>
        private (StackPanel,StackPanel) AddLegend()
        {
            // The border is made taller to fit the legend rows under the chart.
            border_graph.Height = 470;
            Rectangle r_incoming = new Rectangle();
            Rectangle r_outgoing = new Rectangle();
            TextBlock title_incoming = new TextBlock();
            TextBlock title_outgoing = new TextBlock();
            StackPanel sp_incoming = new StackPanel();
            StackPanel sp_outgoing = new StackPanel();
            

            // Add a rectangle with color and a text with title Incoming.
            r_incoming.Width = 50;
            r_incoming.Height = 2;
            r_incoming.Fill = InBrush;

            // Add a rectangle with color and a text with title Outgoing.
            r_outgoing.Width = 50;
            r_outgoing.Height = 2;
            r_outgoing.Fill = OutBrush;

            if (Device == "RSS-2-300 W" || Device == "RSS-2-300 WL")
            {
                title_incoming.Text = "Incoming";
                title_incoming.Foreground = Brushes.White;
                title_outgoing.Text = "Outgoing";
                title_outgoing.Foreground = Brushes.White;
            }
            else if (Device == "LX-80" && Convert.ToInt32(FWversion.Replace(".", "")) >= 229)
            {
                title_incoming.Text = "Echo curve";
                title_incoming.Foreground = Brushes.White;
                r_incoming.Fill = YellowBrush;

                title_outgoing.Text = "Background";
                title_outgoing.Foreground = Brushes.White;
                r_outgoing.Fill = BlueBrush;
            }

            // Label text alignment.
            title_incoming.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            title_incoming.Margin = new Thickness(5, 0, 10, 0);
            title_outgoing.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            title_outgoing.Margin = new Thickness(5, 0, 10, 0);

            sp_incoming.Orientation = System.Windows.Controls.Orientation.Horizontal;
            sp_incoming.Margin = new Thickness(20, 0, 0, 0);

            sp_outgoing.Orientation = System.Windows.Controls.Orientation.Horizontal;
            sp_outgoing.Margin = new Thickness(20, 0, 0, 0);

            sp_incoming.Children.Add(r_incoming);
            sp_incoming.Children.Add(title_incoming);
            sp_outgoing.Children.Add(r_outgoing);
            sp_outgoing.Children.Add(title_outgoing);

            stackpanel_graphs.Children.Add(sp_incoming);
            stackpanel_graphs.Children.Add(sp_outgoing);
            // The tuple is returned as (outgoing, incoming), the reverse of the order in which
            // they were added.
            return (sp_outgoing, sp_incoming);
        }

        #endregion
    }
}
