/*
 * Lets the user choose how many flow-profiler measurements to fetch, reads them over the serial
 * port and plots them as a line graph. The constructor sets the scrollbar range from the device
 * status, and the scrollbar handler keeps MsrCntToDisplay in step. OK detaches the serial timer
 * handler and runs a BackgroundWorker that sends the request, polls for the reply and parses the
 * values into original and sorted arrays on DynamicFlowProfilerLevel. The completion handler then
 * draws the graph or reports failure, and always reattaches the timer handler. The toggle button
 * redraws from either array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using System.Windows.Ink;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for DynamicFlowProfilerGraphWindow.xaml
    /// </summary>
    public partial class DynamicFlowProfilerGraphWindow : Window
    {
        MainWindow mw;
        /// <summary>
        /// MsrCnt is the number of stored measurements reported by the device; MsrCntToDisplay is
        /// the count chosen on the scrollbar and sent in the request.
        /// </summary>
        int MsrCnt;
        int MsrCntToDisplay;
        /// <summary>
        /// Set from the ends of the sorted array before DrawGraph runs, and used there to size a
        /// symmetric vertical axis.
        /// </summary>
        double MaxY;
        double MinY;
        DynamicFlowProfilerLevel DynamicFlowProfilerLevel;
        SerialInterface SerialInterface;
        BytesTransferredProgressBar MeasurementsProgressBar;


        /// <summary>
        /// Signatures match UpdateProgressbar, ShowProgressBar/CloseProgressBar and Blur so the
        /// worker thread can queue them on the UI dispatcher.
        /// </summary>
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        public delegate void OpenCloseProgressBarDelegate(string text);
        public delegate void BlurWindowDelegate();

        public DynamicFlowProfilerGraphWindow(DynamicFlowProfilerLevel dynamicFlowProfilerLevel, SerialInterface serialInterface)
        {
            InitializeComponent();

            mw = (MainWindow)System.Windows.Application.Current.MainWindow;
            this.Owner = mw;

            DynamicFlowProfilerLevel = dynamicFlowProfilerLevel;
            SerialInterface = serialInterface;
            MsrCnt = (int)System.Convert.ToInt32(DynamicFlowProfilerLevel.status5);
            textblock_msrCntMinValue.Text = "0";
            textblock_msrCntMaxValue.Text = MsrCnt.ToString();
            textblock_msrCntCurrentValue.Text = (MsrCnt / 2).ToString();
            // Maximum is set before Value because RangeBase coerces Value to the current Maximum,
            // which defaults to 1. Setting Value raises ValueChanged, which fills MsrCntToDisplay.
            scrollbar_msrCnt.Maximum = MsrCnt;
            scrollbar_msrCnt.Value = MsrCnt / 2;

            stackpanel_select.Visibility = Visibility.Visible;
            stackpanel_display.Visibility = Visibility.Hidden;
        }

        private void scrollbar_msrCnt_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar scrollbar = (ScrollBar)sender;
            MsrCntToDisplay = (int)System.Convert.ToInt32(scrollbar.Value);
            textblock_msrCntCurrentValue.Text = MsrCntToDisplay.ToString();
        }

        public void Blur()
        {
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
        }

        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        { 
            // MeasurementsProgressBar is created by ShowProgressBar. The worker queues that call
            // before any update at the same dispatcher priority, so it exists by the time this
            // runs.
            MeasurementsProgressBar.progressBar_bytes.Maximum = maxValue;
            MeasurementsProgressBar.progressBar_bytes.Value = currentValue;
            MeasurementsProgressBar.textblock_percent.Text = text;
        }

        public void ShowProgressBar(string text)
        {
            MeasurementsProgressBar = new BytesTransferredProgressBar();
            MeasurementsProgressBar.textblock_percent.Text = text;
            // Blurs both the main window and this one while the progress window is open;
            // bgw_RunWorkerCompleted and the close paths clear these effects.
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            MeasurementsProgressBar.Show();
        }
        public void CloseProgressBar(string text)
        {
            // Guards against the progress window never having been created.
            if (MeasurementsProgressBar != null)
            {
                MeasurementsProgressBar.Close();
            }
        }

        private void button_ok_Clicked(object sender, RoutedEventArgs e)
        {
            // Stops the periodic timer handler from using the serial port while the worker talks
            // to the device. The one-second sleep blocks the UI thread before the worker starts.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            System.Threading.Thread.Sleep(1000);
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.RunWorkerCompleted += bgw_RunWorkerCompleted;
            bgw.DoWork += (object s, DoWorkEventArgs arg) =>
            {
                // The worker runs off the UI thread, so all window and control changes are queued
                // through the dispatcher rather than made directly.
                System.Windows.Threading.Dispatcher uiThread = Application.Current.Dispatcher;
                UpdateProgressDelegate updateProgress = new UpdateProgressDelegate(UpdateProgressbar);
                OpenCloseProgressBarDelegate openProgressBar = new OpenCloseProgressBarDelegate(ShowProgressBar);
                BlurWindowDelegate blur = new BlurWindowDelegate(Blur);
                uiThread.BeginInvoke(blur);
                uiThread.BeginInvoke(openProgressBar, "Preparing to acquire measurements...");

                //Commands
                List<double> measurements = new List<double>();
                double LL = 0, SH = 0;
                RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.level, out LL);
                RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.sensorHeight, out SH);
                // LL becomes sensor height minus level; for example, height 1000 and level 300
                // give 700. It is then divided by the ratio for the selected length unit before
                // being sent.
                LL = SH - LL;
                double RatioToConvert = 1.0;
                if (mw.LXunits[mw.SelectedDeviceIndex] != "mm")
                {
                    RatioToConvert = mw.GetUnitRatio("mm", mw.LXunits[mw.SelectedDeviceIndex], MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
                }
                LL = LL / RatioToConvert;
                // With LL 700 and 50 chosen measurements this yields "#dfp_print_msrs=700,50r\n".
                // The invariant culture keeps the decimal point as "." on every locale.
                string getString = "#dfp_print_msrs=" + LL.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + MsrCntToDisplay.ToString() + "r\n";
                string recString = "";
                // Drops any bytes already buffered so that stale text cannot satisfy the OK check.
                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write(getString);
                int cnt = 500;
                // The polling loop runs on the worker thread for up to 500 tries of 50 ms,
                // about 25 s.
                while (!recString.Contains("#dfp_print_msrs:OK") && cnt > 0)
                {
                    // On an "#Error" the request is resent once and the accumulated text is
                    // cleared.
                    if (recString.Contains("#Error"))
                    {
                        SerialInterface.SerialPort.Write(getString);
                        recString = "";
                    }
                    recString = recString + SerialInterface.SerialPort.ReadExisting();
                    cnt -= 1;
                    System.Threading.Thread.Sleep(50);
                }
                // A timeout without the OK marker makes the result false, which the completion
                // handler reports as a failure.
                if (!recString.Contains("#dfp_print_msrs:OK"))
                {
                    arg.Result = false;
                    return;
                }
                string[] stringSeperator2 = new string[] { "#dfp_print_msrs:" };
                // Splits the reply at each "#dfp_print_msrs:" marker. Only pieces containing ";"
                // carry values.
                var result2 = recString.Split(stringSeperator2, System.StringSplitOptions.None);
                int counter = 0;

                double RatioToConvertW = 1.0;
                if (mw.Wunits[mw.SelectedDeviceIndex] != "mm/s")
                {
                    RatioToConvertW = mw.GetUnitRatio("mm/s", mw.Wunits[mw.SelectedDeviceIndex], MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
                }

                for (int i = 0; i < result2.Length; i++)
                {
                    if (result2[i].Contains(";"))
                    {
                        string[] stringSeperator3 = new string[] { ";" };
                        var result3 = result2[i].Split(stringSeperator3, System.StringSplitOptions.None);
                        string[] stringSeperator4 = new string[] { "," };
                        // Values are the text after the first ";" split at commas, and the last
                        // comma piece is skipped. For "a;1.5,2.5,rest", 1.5 and 2.5 are read and
                        // "rest" is ignored.
                        var result4 = result3[1].Split(stringSeperator4, System.StringSplitOptions.None); 
                        for (int j = 0; j < result4.Length-1; j++)
                        {
                            uiThread.BeginInvoke(updateProgress, "Acquiring measurement " + counter.ToString() + "/" + MsrCntToDisplay.ToString(), counter, MsrCntToDisplay);

                            double temp = 0;
                            RegexFloatMatch.IsFloat(result4[j], out temp);
                            // Readings are scaled from mm/s into the selected velocity unit by
                            // multiplying with RatioToConvertW.
                            measurements.Add(RatioToConvertW * temp);
                            counter++;
                            // Adds 50 ms per value, so 200 values take at least 10 s after the
                            // reply arrives.
                            System.Threading.Thread.Sleep(50);
                        }
                    }

                }
                // The original order feeds the time-series plot, and the sorted copy supplies
                // MinY/MaxY and the toggle's sorted view.
                DynamicFlowProfilerLevel.originalMeasurements = new double[measurements.Count];
                DynamicFlowProfilerLevel.sortedMeasurements = new double[measurements.Count];
                for (int i = 0; i < measurements.Count; i++)
                {
                    DynamicFlowProfilerLevel.originalMeasurements[i] = measurements[i];
                    DynamicFlowProfilerLevel.sortedMeasurements[i] = measurements[i];
                }
                Array.Sort(DynamicFlowProfilerLevel.sortedMeasurements);
                arg.Result = true;
            };
            bgw.RunWorkerAsync();
        }

        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OpenCloseProgressBarDelegate openProgressBar = new OpenCloseProgressBarDelegate(CloseProgressBar);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(openProgressBar, "");
            // RunWorkerCompleted is raised on the UI thread here, so the blur is cleared directly.
            // The progress window close is still queued through the dispatcher.
            this.Effect = null;
            // On success MinY and MaxY come from the sorted copy's ends; zero readings parsed
            // counts as failure.
            if (e.Error == null && (bool)e.Result && DynamicFlowProfilerLevel.sortedMeasurements.Length > 0)
            {
                MinY = DynamicFlowProfilerLevel.sortedMeasurements[0];
                MaxY = DynamicFlowProfilerLevel.sortedMeasurements[DynamicFlowProfilerLevel.sortedMeasurements.Length - 1];
                DrawGraph(DynamicFlowProfilerLevel.originalMeasurements);
            }
            else
            {
                MessageBoxWindow.Show("", "Failed to acquire measurements, please try again.");
                this.Close();
                mw.Effect = null;
                mw.Activate();
            }
            // Runs on both the success and failure paths, undoing the detach made in
            // button_ok_Clicked.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }

        private void DrawGraph(double[] measurements)
        {
            ClearCanvas();
            textblock_title.Text = "Velocity [" + mw.Wunits[mw.SelectedDeviceIndex] + "]";
            var A_max_abs = 0.0;
            var A_min_abs = 0.0;
            // The axis is symmetric about zero, using the larger magnitude. MinY -3 and MaxY 5
            // give labels 5 and -5 and a range of 10.
            if(Math.Abs(MaxY) > Math.Abs(MinY))
            {
                textblock_max.Text = Math.Abs(MaxY).ToString();
                textblock_min.Text = "-" + Math.Abs(MaxY).ToString();
                A_max_abs = Math.Abs(MaxY);
                A_min_abs = -A_max_abs;
            }
            else
            {
                textblock_max.Text = Math.Abs(MinY).ToString();
                textblock_min.Text = "-" + Math.Abs(MinY).ToString();
                A_max_abs = Math.Abs(MinY);
                A_min_abs = -A_max_abs;
            }
            
            var A_size = measurements.Length;
            // Despite the variable names, HeightComputed holds the canvas width and spans the x
            // axis, while WidthComputed holds the canvas height.
            var HeightComputed = canvas_msr.Width;
            var WidthComputed = canvas_msr.Height;

            // Points are spaced evenly so the last lands at the right edge; a 900-wide canvas with
            // 10 values gives steps of 100.
            var stepWidth = HeightComputed / (A_size - 1);
            var stepHeight = WidthComputed / (A_max_abs - A_min_abs);
            var yValue = 0.0;
            var xValue = 0.0;

            PointCollection pointCollection = new PointCollection();
            for (int i = 0; i < measurements.Length; i++)
            {
                Ellipse circle = new Ellipse();
                circle.Width = 2.5d;
                circle.Height = 2.5d;
                circle.Fill = Brushes.White;
                // Maps +A to 0 at the top and -A to the full height at the bottom. With height
                // 300, A 5 and value 2.5: 300*(2.5-5)/(-10) = 75.
                yValue = WidthComputed * (measurements[i] - A_max_abs) / (A_min_abs - A_max_abs);
                canvas_msr.Children.Add(circle);
                // Offsets by half the 2.5 size so each dot is centred on its point.
                var canvasLeft = xValue - circle.Width / 2;
                var canvasTop = yValue - circle.Width / 2;
                Canvas.SetLeft(circle, canvasLeft);
                Canvas.SetTop(circle, canvasTop);

                Point point = new Point(xValue, yValue);
                pointCollection.Add(point);
                xValue += stepWidth;
            }
            for (int i = 0; i < pointCollection.Count-1; i++)
            {
                Line line = new Line();
                line.X1 = pointCollection[i].X;
                line.Y1 = pointCollection[i].Y;
                line.X2 = pointCollection[i + 1].X;
                line.Y2 = pointCollection[i + 1].Y;
                // Alpha 118 makes the connecting lines semi-transparent white over the dots.
                line.Stroke = new SolidColorBrush(Color.FromArgb(118, 255, 255, 255));
                canvas_msr.Children.Add(line);
            }


            double initialH = this.Height;
            double initialW = this.Width;
            double newH = 455;
            double newW = 1000;
            // Grows the window to 1000×455 and shifts it by half the growth so it stays centred.
            // Going from 400 to 1000 wide moves Left by 300. On later redraws the size is already
            // reached, so the shift is zero.
            double diffH = (newH - initialH) / 2;
            double diffW = (newW - initialW) / 2;
            this.Height = newH;
            this.Width = newW;
            this.Top -= diffH;
            this.Left -= diffW;
            stackpanel_select.Visibility = Visibility.Hidden;
            stackpanel_display.Visibility = Visibility.Visible;
        }

        private void ClearCanvas()
        {
            for (int i = 0; i < canvas_msr.Children.Count; i++)
            {
                FrameworkElement canvasElem = (FrameworkElement)canvas_msr.Children[i];
                // Removes only exact Ellipse and Line children, leaving any other canvas content
                // in place.
                if (canvasElem.GetType() == typeof(Ellipse) || canvasElem.GetType() == typeof(Line))
                {
                    canvas_msr.Children.Remove(canvasElem);
                    // Steps back because removal shifts the following children down one place;
                    // without this every element after a removed one would be skipped.
                    i--;
                }
            }
        }

        private void button_toggleView_Clicked(object sender, RoutedEventArgs e)
        {
            var btnToggle = (System.Windows.Controls.Primitives.ToggleButton)sender;
            // IsChecked is a nullable bool, so only an explicit true selects the sorted view.
            if (btnToggle.IsChecked == true)
            {
                DrawGraph(DynamicFlowProfilerLevel.sortedMeasurements);
            }
            else
            {
                DrawGraph(DynamicFlowProfilerLevel.originalMeasurements);
            }
        }
    }
}
