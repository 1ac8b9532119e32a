/*
 * A WPF dialog that lets the user choose how many dynamic flow profiler readings to fetch,
 * requests them over the serial port, and plots them on a canvas as dots joined by lines. The
 * constructor sets up the count scroll bar from the level's status5 value. Pressing OK detaches
 * the serial interface's timer and receive handler. A BackgroundWorker then sends the request,
 * polls for the reply, and parses and scales the readings into original and sorted arrays on the
 * level object. The completion handler reattaches the handlers and then either draws the graph or
 * reports failure and closes. Progress and blur calls from the worker are queued on the UI
 * dispatcher.
 */
using LiveCharts.Defaults;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Threading;
using static TalveVio.App_MainWindow;

namespace TalveVio
{
    public partial class WL_DFPGraphWindow : Window
    {
        /// <summary>
        /// Main window, used for the selected device's units, unit ratios, and clearing its blur
        /// and reactivating it when this dialog closes.
        /// </summary>
        App_MainWindow mw;

        /// <summary>
        /// These delegate types match UpdateProgressbar, ShowProgressBar/CloseProgressBar and Blur,
        /// so the worker thread can queue those methods through Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        public delegate void OpenCloseProgressBarDelegate(string text);
        public delegate void BlurWindowDelegate();

        DynamicFlowProfilerLevel DynamicFlowProfilerLevel;

        App_SerialInterface SerialInterface;

        /// <summary>
        /// Upper end of the selectable count, read from status5 in the constructor.
        /// </summary>
        int MsrCnt;

        /// <summary>
        /// Count chosen on the scroll bar. It is written only by the ValueChanged handler, goes
        /// into the request, and serves as the progress maximum.
        /// </summary>
        int MsrCntToDisplay;

        /// <summary>
        /// Smallest and largest reading, taken from the sorted array after a successful fetch.
        /// DrawGraph uses the larger magnitude of the two for a symmetric axis.
        /// </summary>
        double MaxY;
        double MinY;

        /// <summary>
        /// Created anew by each ShowProgressBar call and null before the first one.
        /// </summary>
        private App_BytesTransferredProgressBar MeasurementsProgressBar;
        public WL_DFPGraphWindow(DynamicFlowProfilerLevel dynamicFlowProfilerLevel, App_SerialInterface serialInterface)
        {
            InitializeComponent();

            mw = (App_MainWindow)Application.Current.MainWindow;
            Owner = mw as Window;

            DynamicFlowProfilerLevel = dynamicFlowProfilerLevel;

            SerialInterface = serialInterface;

            // Example: a status5 of 100 gives a range of 0..100, with the thumb and label starting
            // at 50. Setting the scroll bar Value raises ValueChanged whenever the value changes,
            // which seeds MsrCntToDisplay.
            MsrCnt = Convert.ToInt32(DynamicFlowProfilerLevel.status5);
            textblock_msrCntMinValue.Text = "0";
            textblock_msrCntMaxValue.Text = MsrCnt.ToString();
            textblock_msrCntCurrentValue.Text = (MsrCnt / 2).ToString();
            scrollbar_msrCnt.Maximum = MsrCnt;
            scrollbar_msrCnt.Value = MsrCnt / 2;

            stackpanel_select.Visibility = Visibility.Visible;
            stackpanel_display.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Convert.ToInt32 rounds the double value to the nearest integer, with halves going to the
        /// even neighbour: 2.5 becomes 2.
        /// </summary>
        private void scrollbar_msrCnt_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar scrollBar = (ScrollBar)sender;
            MsrCntToDisplay = Convert.ToInt32(scrollBar.Value);
            textblock_msrCntCurrentValue.Text = MsrCntToDisplay.ToString();
        }

        public void Blur()
        {
            Effect = new System.Windows.Media.Effects.BlurEffect();
        }

        /// <summary>
        /// Works only after ShowProgressBar has created the bar. The worker queues the show call
        /// before any update, and the dispatcher runs queued items in order.
        /// </summary>
        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            MeasurementsProgressBar.progressBar_bytes.Maximum = maxValue;
            MeasurementsProgressBar.progressBar_bytes.Value = currentValue;
            MeasurementsProgressBar.textblock_percent.Text = text;
        }
        /// <summary>
        /// ShowDialog is modal and does not return until the bar is closed. Its nested dispatcher
        /// loop still runs the progress updates queued afterwards.
        /// </summary>
        public void ShowProgressBar(string text)
        {
            MeasurementsProgressBar = new App_BytesTransferredProgressBar();
            MeasurementsProgressBar.textblock_percent.Text = text;
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            Effect = new System.Windows.Media.Effects.BlurEffect();
            MeasurementsProgressBar.ShowDialog();
        }
        /// <summary>
        /// The text argument is unused; it exists only so the method fits
        /// OpenCloseProgressBarDelegate.
        /// </summary>
        public void CloseProgressBar(string text)
        {
            if (MeasurementsProgressBar != null)
            {
                MeasurementsProgressBar.Close();
            }
        }

        private void button_ok_Clicked(object sender, RoutedEventArgs e)
        {
            // With the timer and DataReceived handlers removed, only the worker's ReadExisting
            // calls consume the reply. Removing a new delegate instance works because delegates
            // compare equal by target and method. The sleep blocks the UI thread for one second.
            SerialInterface.timer.Elapsed -= new ElapsedEventHandler(SerialInterface.OnTimedEvent);
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
            System.Threading.Thread.Sleep(1000);

            // Disabling the button prevents a second worker from starting. The completion handler
            // enables it again.
            button_ok.IsEnabled = false;

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.RunWorkerCompleted += bgw_RunWorkerCompleted;
            bgw.DoWork += (s, arg) =>
            {
                Dispatcher uiDispatcher = Application.Current.Dispatcher;
                var updateProgressbarDelegate = new UpdateProgressDelegate(UpdateProgressbar);
                var openCloseProgressBarDelegate = new OpenCloseProgressBarDelegate(ShowProgressBar);
                var freezeAppDelegate = new BlurWindowDelegate(Blur);

                // Both calls are queued in order, so this window is blurred before the modal
                // progress dialog opens.
                uiDispatcher.BeginInvoke(freezeAppDelegate);
                uiDispatcher.BeginInvoke(openCloseProgressBarDelegate,
                                        App_LocalizationProvider.GetLocalizedString("t_preparing_to_acquire_msrs") + "...");

                List<double> msrValues = new List<double>();

                double selLevel = 0, selSensorHeight = 0;
                App_RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.level, out selLevel);
                App_RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.sensorHeight, out selSensorHeight);
                // cl is sensor height minus level, divided by the ratio from mm to the device's
                // length unit. When that unit is mm the ratio stays 1 and cl is unchanged.
                double cl = selSensorHeight - selLevel;

                double cu = 1;
                if (mw.LXunits[mw.SelectedDeviceIndex] != "mm")
                {
                    cu = mw.GetUnitRatio("mm", mw.LXunits[mw.SelectedDeviceIndex], LXUnitsDictionary, LXUnitsRatioDictionary);
                }

                cl /= cu;

                // Invariant culture keeps '.' as the decimal mark. Example: a cl of 1250.5 and a
                // count of 50 give "#dfp_print_msrs=1250.5,50r\n".
                string getMeasurementsStr = "#dfp_print_msrs=" + cl.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + MsrCntToDisplay.ToString() + "r" + "\n";

                string recString = "";

                // Dropping buffered bytes keeps stale text from being taken as part of this reply.
                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write(getMeasurementsStr);
                // The loop allows at most 500 polls with a 50 ms pause after each, so it waits
                // roughly 25 seconds at most before giving up.
                int cnt = 500;
                // The receive loop runs on the worker thread.
                while (!recString.Contains("#dfp_print_msrs:OK") && cnt > 0)
                {
                    // A reply containing "#Error" makes the request be sent again once, and the
                    // text gathered so far is dropped.
                    if (recString.Contains("#Error"))
                    {
                        SerialInterface.SerialPort.Write(getMeasurementsStr);
                        recString = "";
                    }
                    recString += SerialInterface.SerialPort.ReadExisting();
                    cnt--;
                    System.Threading.Thread.Sleep(50);
                }

                // On timeout the result is false, and the completion handler shows the failure
                // message.
                if (!recString.Contains("#dfp_print_msrs:OK"))
                {
                    arg.Result = false;
                    return;
                }

                // Each segment after the reply prefix that contains ';' is treated as
                // header;values. Example: "3;1.5,2.5,\r\n" gives the values "1.5", "2.5" and
                // "\r\n". The inner loop stops before the last element, so the text after the
                // final comma is skipped.
                string[] recStringArray = recString.Split(new[] { "#dfp_print_msrs:" }, StringSplitOptions.None);

                int msrCnt = 0;

                // This factor converts from mm/s to the device's velocity unit and is applied to
                // every reading.
                double multiplier = 1;
                if (mw.Wunits[mw.SelectedDeviceIndex] != "mm/s")
                {
                    multiplier = mw.GetUnitRatio("mm/s", mw.Wunits[mw.SelectedDeviceIndex], WUnitsDictionary, WUnitsRatioDictionary);
                }

                for (int n = 0; n < recStringArray.Length; n++)
                {
                    if (recStringArray[n].Contains(";"))
                    {
                        string[] splitHeaderMsrArray = recStringArray[n].Split(new[] { ";" }, StringSplitOptions.None);

                        string[] measurementsArray = splitHeaderMsrArray[1].Split(new[] { "," }, StringSplitOptions.None);

                        for (int m = 0; m < measurementsArray.Length - 1; m++)
                        {
                            // One progress update is queued per reading. The 50 ms pause per
                            // reading makes 100 readings take about 5 seconds more.
                            uiDispatcher.BeginInvoke(updateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_acquiring_measurement") + " " + msrCnt.ToString() + "/" + MsrCntToDisplay.ToString(), msrCnt, MsrCntToDisplay);

                            double currentMsr = 0;
                            App_RegexFloatMatch.IsFloat(measurementsArray[m], out currentMsr);
                            msrValues.Add(multiplier * currentMsr);
                            msrCnt++;
                            System.Threading.Thread.Sleep(50);
                        }
                    }
                }

                // Fresh arrays replace any from an earlier fetch. The original order drives the
                // default graph, and the sorted copy supplies the minimum, the maximum and the
                // sorted view.
                DynamicFlowProfilerLevel.originalMeasurements = new double[msrValues.Count];
                DynamicFlowProfilerLevel.sortedMeasurements = new double[msrValues.Count];

                for (int n = 0; n < msrValues.Count; n++)
                {
                    DynamicFlowProfilerLevel.originalMeasurements[n] = msrValues[n];
                    DynamicFlowProfilerLevel.sortedMeasurements[n] = msrValues[n];
                }

                // The ascending sort puts the minimum at index 0 and the maximum at the last
                // index.
                Array.Sort(DynamicFlowProfilerLevel.sortedMeasurements);

                arg.Result = true;
            };

            bgw.RunWorkerAsync();
        }
        /// <summary>
        /// The BackgroundWorker was started on the UI thread, so this handler runs there and can
        /// touch controls directly.
        /// </summary>
        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var openCloseProgressBarDelegate = new OpenCloseProgressBarDelegate(CloseProgressBar);
            Dispatcher uiDispatcher = Application.Current.Dispatcher;

            button_ok.IsEnabled = true;

            uiDispatcher.BeginInvoke(openCloseProgressBarDelegate, "");

            // This clears only this window's blur. The main window stays blurred until this dialog
            // closes.
            this.Effect = null;

            // The port goes back to the interface first, so it has it also when drawing throws.
            SerialInterface.timer.Elapsed += new ElapsedEventHandler(SerialInterface.OnTimedEvent);
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;

            // A worker exception or a reply without readings counts as failure.
            if (e.Error == null && (bool)e.Result && DynamicFlowProfilerLevel.sortedMeasurements.Length > 0)
            {
                MinY = DynamicFlowProfilerLevel.sortedMeasurements[0];
                MaxY = DynamicFlowProfilerLevel.sortedMeasurements[DynamicFlowProfilerLevel.sortedMeasurements.Length - 1];

                DrawGraph(DynamicFlowProfilerLevel.originalMeasurements);
            }
            else
            {
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_acquire_measurement_fail"));

                Close();

                mw.Effect = null;
                mw.Activate();
            }
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// The vertical scale is symmetric around zero. Example: MinY -3 and MaxY 2 give a scale of
        /// ±3 with labels "3" and "-3".
        /// </summary>
        private void DrawGraph(double[] measurements)
        {

            ClearCanvas();

            textblock_title.Text = App_LocalizationProvider.GetLocalizedString("t_velocity") + " [" + mw.Wunits[mw.SelectedDeviceIndex] + "]";

            double maxScaleY = 0;
            double minScaleY = 0;

            if (Math.Abs(MaxY) > Math.Abs(MinY))
            {
                textblock_max.Text = Math.Abs(MaxY).ToString();
                textblock_min.Text = "-" + Math.Abs(MaxY).ToString();
                maxScaleY = Math.Abs(MaxY);
                minScaleY = -maxScaleY;
            }
            else
            {
                textblock_max.Text = Math.Abs(MinY).ToString();
                textblock_min.Text = "-" + Math.Abs(MinY).ToString();
                maxScaleY = Math.Abs(MinY);
                minScaleY = -maxScaleY;
            }

            int cnt = measurements.Length;
            double aw = canvas_msr.Width;
            double ah = canvas_msr.Height;
            // Points are spread evenly so the first sits at x=0 and the last at the canvas width.
            double stepX = aw / (cnt - 1);
            double posY = 0;
            double posX = 0;

            System.Windows.Media.PointCollection points = new System.Windows.Media.PointCollection();

            for (int n = 0; n < measurements.Length; n++)
            {
                System.Windows.Shapes.Ellipse ellipse = new System.Windows.Shapes.Ellipse();
                ellipse.Width = 2.5;
                ellipse.Height = 2.5;
                ellipse.Fill = System.Windows.Media.Brushes.White;
                // The maximum of the scale maps to y=0 (top), its minimum to the canvas height,
                // and zero to the middle. Example: a height of 300, a scale of ±3 and a reading of
                // 1.5 give 300*(1.5-3)/(-6)=75.
                posY = ah * (measurements[n] - maxScaleY) / (minScaleY - maxScaleY);
                canvas_msr.Children.Add(ellipse);
                // Subtracting half the dot size centres each 2.5-unit dot on its data point.
                double left = posX - ellipse.Width / 2;
                double top = posY - ellipse.Width / 2;
                Canvas.SetLeft(ellipse, left);
                Canvas.SetTop(ellipse, top);
                System.Windows.Point point = new System.Windows.Point(posX, posY);
                points.Add(point);
                posX += stepX;
            }

            // Consecutive points are joined by lines in white with alpha 118 of 255, so the lines
            // are partly transparent.
            for (int n = 0; n < points.Count - 1; n++)
            {
                System.Windows.Shapes.Line line = new System.Windows.Shapes.Line();
                line.X1 = points[n].X;
                line.Y1 = points[n].Y;
                line.X2 = points[n + 1].X;
                line.Y2 = points[n + 1].Y;
                line.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(118, 255, 255, 255));
                canvas_msr.Children.Add(line);
            }

            double lastHeight = this.Height;
            double lastWidth = this.Width;

            // The window is resized to 1000×455 and stays centred on its old position. Example:
            // growing from 600×300 moves Left by 200 and Top by 77.5.
            double actualHeight = 455;
            double actualWidth = 1000;

            double deltaHeight = (actualHeight - lastHeight) / 2;
            double deltaWidth = (actualWidth - lastWidth) / 2;

            Height = actualHeight;
            Width = actualWidth;

            Top -= deltaHeight;
            Left -= deltaWidth;

            stackpanel_select.Visibility = Visibility.Hidden;
            stackpanel_display.Visibility = Visibility.Visible;
        }
        private void ClearCanvas()
        {
            // Only Ellipse and Line children are removed, so other canvas children stay. n is
            // decremented because each removal shifts the later children down one index.
            for (int n = 0; n < canvas_msr.Children.Count; n++)
            {
                var curr = (FrameworkElement)canvas_msr.Children[n];

                if (curr.GetType() == typeof(System.Windows.Shapes.Ellipse) || curr.GetType() == typeof(System.Windows.Shapes.Line))
                {
                    canvas_msr.Children.Remove(curr);
                    n--;
                }
            }
        }
        private void button_toggleView_Clicked(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = (ToggleButton)sender;

            // Both views share MinY and MaxY, so the vertical scale does not change when toggling.
            if (toggleButton.IsChecked == true)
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
