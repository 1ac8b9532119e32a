/*
 * Drives a scrolling time chart of up to five series for one radar type, with one min/max slot per
 * series. A System.Timers.Timer, started in the constructor, ticks every interval milliseconds. On
 * the UI thread, each tick appends the latest value of each series as a point at the current Unix
 * second, keeps at most 30 minutes of points and slides the data axis to end at now. A second X
 * axis, measured in seconds relative to now, carries only labels and draws the time grid.
 * SetAxisRange changes the visible width of both axes and forwards the zoom to the parent page.
 * Callers feed values through LastValues and the SetMinMax methods, which keep per-series extremes
 * and resize the Y axes from them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Wpf;
using System.Windows.Input;
using System.Collections.Generic;
using System.Timers;
using System.Runtime.CompilerServices;
using u8 = System.Byte;
using TalveVio.Properties;
using static TalveVio.App_Plot_ViewModel;
using static TalveVio.W_NewDataPage_ViewModel;
using static TalveVio.LX_NewDataPage_ViewModel;
using static TalveVio.WL_NewDataPage_ViewModel;
using System.Windows.Ink;
using MathNet.Numerics.Distributions;

namespace TalveVio
{
    public class App_Plot_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Selects which parent view model the timer and the zoom consult. All matches no case, so
        /// DataTimeout gives false, GetDeviceIndex gives -1 and the timer never appends points.
        /// </summary>
        public enum RadarTypeEnum
        {
            W,
            WL,
            LX,
            All
        };

        private Visibility _graphVisibility { get; set; }

        public Visibility GraphVisibility
        {
            get { return _graphVisibility; }
            set {
                _graphVisibility = value;
                OnPropertyChanged(nameof(GraphVisibility));
            }
        }

        private string _title { get; set; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string _series1Title { get; set; }

        public string Series1Title
        {
            get { return _series1Title; }
            set
            {
                _series1Title = value;
                OnPropertyChanged(nameof(Series1Title));
            }
        }

        private string _series2Title { get; set; }

        private string _series3Title { get; set; }
        private string _series4Title { get; set; }
        private string _series5Title { get; set; }

        public string Series3Title
        {
            get { return _series3Title; }
            set
            {
                _series3Title = value;
                OnPropertyChanged(nameof(Series3Title));
            }
        }

        public string Series4Title
        {
            get { return _series4Title; }
            set
            {
                _series4Title = value;
                OnPropertyChanged(nameof(Series4Title));
            }
        }

        public string Series5Title
        {
            get { return _series5Title; }
            set
            {
                _series5Title = value;
                OnPropertyChanged(nameof(Series5Title));
            }
        }

        /// <summary>
        /// The colour and visibility properties below raise no change notification. The constructor
        /// sets every visibility to Collapsed.
        /// </summary>
        public SolidColorBrush Series1Color { get; set; }
        public SolidColorBrush Series2Color { get; set; }
        public SolidColorBrush Series3Color { get; set; }
        public SolidColorBrush Series4Color { get; set; }

        public SolidColorBrush Series5Color { get; set; }

        public Visibility Series1Visibility { get; set; }

        public Visibility Series2Visibility { get; set; }

        public Visibility Series3Visibility { get; set; }

        public Visibility Series4Visibility { get; set; }

        public Visibility Series5Visibility { get; set; }

        public string Series2Title
        {
            get { return _series2Title; }
            set
            {
                _series2Title = value;
                OnPropertyChanged(nameof(Series2Title));
            }
        }

        public string TitleKey { get; set; }
        public string Series1TitleKey { get; set; }
        public string Series2TitleKey { get; set; }

        public string Series3TitleKey { get; set; }

        public string Series4TitleKey { get; set; }

        public string Series5TitleKey { get; set; }


        private SolidColorBrush _button5Background { get; set; }
        private SolidColorBrush _button15Background { get; set; }
        private SolidColorBrush _button30Background { get; set; }

        public SolidColorBrush Button5Background
        {
            get
            {
                return _button5Background;
            }
            set
            {
                _button5Background = value;
                OnPropertyChanged(nameof(Button5Background));
            }
        }


        public SolidColorBrush Button15Background
        {
            get
            {
                return _button15Background;
            }
            set
            {
                _button15Background = value;
                OnPropertyChanged(nameof(Button15Background));
            }
        }

        public SolidColorBrush Button30Background
        {
            get
            {
                return _button30Background;
            }
            set
            {
                _button30Background = value;
                OnPropertyChanged(nameof(Button30Background));
            }
        }

        /// <summary>
        /// Each series must be a LineSeries of ObservablePoint values, because the timer,
        /// ResetMinMaxValues and the unit methods cast them that way.
        /// </summary>
        public SeriesCollection Series { get; set; }
        public AxesCollection AxisX { get; set; }
        public AxesCollection AxisY { get; set; }

        public Func<double, string> LabelFormatter1 { get; set; }
        public Func<double, string> LabelFormatter2 { get; set; }

        public Func<double, string> LabelFormatter3 { get; set; }

        public Func<double, string> DateTimeFormatter { get; set; }

        public AxesCollection GridXAxis { get; set; }
        public AxesCollection GridYAxis { get; set; }

        /// <summary>
        /// The constructor copies these fields by value into MinValues and MaxValues, so both lists
        /// start as five zeros and later writes to the fields do not reach them.
        /// </summary>
        public double Min1;
        public double Min2;
        public double Max1;
        public double Max2;

        public double Min3;
        public double Max3;
        public double Min4;
        public double Max4;

        public double Min5;
        public double Max5;

        /// <summary>
        /// Per-series extremes indexed by series position, with five slots. They decide the Y axis
        /// ranges, and slot 0 serves every series when all series share one axis.
        /// </summary>
        public List<double> MinValues = new List<double>();
        public List<double> MaxValues = new List<double>();

        /// <summary>
        /// Zoom buttons are white at alpha 111 when selected and alpha 31 when not. SectionBrush
        /// draws the dashed vertical grid lines.
        /// </summary>
        private SolidColorBrush SelectedButtonBrush = new SolidColorBrush(Color.FromArgb(111, 255, 255, 255));
        private SolidColorBrush NotSelectedButtonBrush = new SolidColorBrush(Color.FromArgb(31, 255, 255, 255));
        private SolidColorBrush SectionBrush = new SolidColorBrush(Color.FromArgb(70, 255, 255, 255));

        /// <summary>
        /// Visible width of the time window in seconds. The call to SetAxisRange(5) at the end of
        /// the constructor leaves it at 300.
        /// </summary>
        private int TimeWindowSeconds = 1800; // mostrar últimos 30 min
        /// <summary>
        /// Window lengths in seconds. ResetMinMaxValues also uses them as a point count, which
        /// matches the time span only at one point per second, the default interval of 1000 ms.
        /// </summary>
        int minutes5;
        int minutes15;
        int minutes30;

        /// <summary>
        /// Seconds between vertical grid lines. Each window is split into five parts, for example
        /// 900 / 180 = 5.
        /// </summary>
        int axisStep5;
        int axisStep15;
        int axisStep30;

        private System.Timers.Timer _timer;
        /// <summary>
        /// Latest reading per series position, where NaN means no reading yet. The timer plots
        /// whatever a slot holds on every tick, so an unchanged value repeats as a flat run.
        /// </summary>
        public double[] LastValues;

        private double _axisXMin;
        /// <summary>
        /// Bounds of the data axis in absolute Unix seconds. Each timer tick moves them to [now -
        /// window, now].
        /// </summary>
        public double AxisXMin
        {
            get { return _axisXMin; }
            set { _axisXMin = value; OnPropertyChanged(nameof(AxisXMin)); }
        }

        private double _axisXMax;
        public double AxisXMax
        {
            get { return _axisXMax; }
            set { _axisXMax = value; OnPropertyChanged(nameof(AxisXMax)); }
        }

        public ICommand Zoom5Command { get; }
        public ICommand Zoom15Command { get; }
        public ICommand Zoom30Command { get; }

        /// <summary>
        /// Only the parent matching Type is used. DataTimeout and GetDeviceIndex call it without a
        /// null check, so it must be set before any LastValues entry stops being NaN.
        /// </summary>
        public W_NewDataPage_ViewModel W_Parent { get; set; }
        public LX_NewDataPage_ViewModel LX_Parent { get; set; }
        public WL_NewDataPage_ViewModel WL_Parent { get; set; }
        private RadarTypeEnum Type;

        /// <summary>
        /// This is read once at construction, so the view model must be created after the main
        /// window is assigned. The timer reads per-device flags from its Timeout list, and
        /// RecalculateGraphValues gets conversion ratios from GetUnitRatio.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;


        /// <summary>
        /// interval is the timer period in milliseconds, and therefore the spacing of the plotted
        /// points.
        /// </summary>
        public App_Plot_ViewModel(RadarTypeEnum type, int interval = 1000)
        {
            Type = type;
            Series = new SeriesCollection();
            AxisX = new AxesCollection();
            AxisY = new AxesCollection();
            GridXAxis = new AxesCollection();
            GridYAxis = new AxesCollection();

            Zoom5Command = new RelayCommand(_ => SetAxisRange(5));
            Zoom15Command = new RelayCommand(_ => SetAxisRange(15));
            Zoom30Command = new RelayCommand(_ => SetAxisRange(30));

            Series1Visibility = Visibility.Collapsed;
            Series2Visibility = Visibility.Collapsed;
            Series3Visibility = Visibility.Collapsed;
            Series4Visibility = Visibility.Collapsed;
            Series5Visibility = Visibility.Collapsed;

            // AxisXMin ends as -TimeWindowSeconds, and the data axis is created with that minimum.
            // SetAxisRange(5) recomputes the property from AxisXMax, and the first tick replaces
            // both bounds of the axis.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            AxisXMin = now - TimeWindowSeconds;
            AxisXMax = now;
            AxisXMin = -TimeWindowSeconds;

            minutes5 = 300;
            axisStep5 = 60; //cuantos simbolos en X para 5 minutos

            minutes15 = 900;
            axisStep15 = 180;

            minutes30 = 1800;
            axisStep30 = 360; //cuantos simbolos en X para 30 minutos

            MinValues.Add(Min1);
            MinValues.Add(Min2);
            MinValues.Add(Min3);
            MinValues.Add(Min4);
            MinValues.Add(Min5);


            MaxValues.Add(Max1);
            MaxValues.Add(Max2);
            MaxValues.Add(Max3);
            MaxValues.Add(Max4);
            MaxValues.Add(Max5);

            // Y axis label formats with no, one and two decimals. SetMinMaxAxis picks one from the
            // span of the axis.
            LabelFormatter1 = val => Convert.ToInt64(val).ToString();

            LabelFormatter2 = val => Convert.ToDouble(val).ToString("0.0");
            LabelFormatter3 = val => Convert.ToDouble(val).ToString("0.00");

            var separatorX = new Separator();
            separatorX.IsEnabled = false;

            // Data axis in absolute Unix seconds. Transparent labels and a disabled separator keep
            // it invisible, while it still positions the points.
            AxisX.Add(new Axis
            {
                Position = AxisPosition.LeftBottom,
                FontSize = 12,
                MinValue = AxisXMin,
                MaxValue = AxisXMax,
                ShowLabels = true,
                Foreground = Brushes.Transparent,
                Separator = separatorX
            });

            // value is seconds relative to now, so -300 shows the local time five minutes ago. "T"
            // is the long time pattern.
            DateTimeFormatter = value =>
            {
                var dt = DateTime.Now + TimeSpan.FromSeconds(value); // Conversión de segundintervalo a DateTime
                return dt.ToString("T"); // Mostrar sólo hora
            };

            // Visible time axis in seconds relative to now. It spans the same width as the data
            // axis, so its dashed lines and labels overlay the data. SetAxisRange replaces the
            // initial step of window/6.
            GridXAxis.Add(new Axis
            {
                Position = AxisPosition.LeftBottom,
                FontSize = 12,
                MinValue = -TimeWindowSeconds,
                MaxValue = 0,
                ShowLabels = true,
                Separator = new Separator
                {
                    Step = (double)TimeWindowSeconds / 6,  // 6 rayas verticales (30 minutos /6 = 5 minutos entre rayas)
                    Stroke = SectionBrush,
                    StrokeThickness = 1,
                    StrokeDashArray = new DoubleCollection{ 5 }
                },
                LabelFormatter = DateTimeFormatter
            });

            // At this point there are no series and no parents, so SetAxisRange only fixes the
            // window, the grid and the button colours.
            StartXAxisTimer(interval);
            SetAxisRange(5);
        }

        /// <summary>
        /// Call this with n at least the final series count before the first tick that finds
        /// series, because the tick indexes LastValues by series position.
        /// </summary>
        public void InitLastValues(int n)
        {
            LastValues = new double[n];
            for(int i=0; i<LastValues.Length; i++)
            {
                LastValues[i] = Double.NaN;
            }
        }

        private void StartXAxisTimer(int interval)
        {
            // Elapsed fires on a thread-pool thread, so the handler marshals onto the UI
            // dispatcher before it touches any chart objects.
            _timer = new System.Timers.Timer(interval);
            _timer.Elapsed += (s, e) =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // These four steps leave the range as it was. Each assignment still changes
                    // the axis property, so the chart redraws and the labels, which are computed
                    // from DateTime.Now, follow the clock.
                    GridXAxis[0].MaxValue++;
                    GridXAxis[0].MinValue++;
                    GridXAxis[0].MaxValue--;
                    GridXAxis[0].MinValue--;

                    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();


                    if (Series.Count > 0)
                    {
                        for(int i=0; i<Series.Count; i++)
                        {
                            LineSeries serie = Series[i] as LineSeries;

                            // NaN slots are skipped, so a series starts plotting only once a value
                            // has been stored for it.
                            if(!double.IsNaN(LastValues[i]))
                            {
                                // Both checks consult the parent matching Type. A point is added
                                // only for a device index inside mw.Timeout, and only when neither
                                // the page nor that device has timed out.
                                int device = GetDeviceIndex();
                                bool timeout = DataTimeout();

                                if (device != -1 && device < mw.Timeout.Count && !timeout && !mw.Timeout[device])
                                {
                                    serie.Values.Add(new LiveCharts.Defaults.ObservablePoint(now, LastValues[i]));
                                    // 1800000 / interval is the number of ticks in 30 minutes:
                                    // 1800 at 1000 ms, 3600 at 500 ms. The cap holds whatever zoom
                                    // is shown, so switching to 30 minutes still finds the
                                    // history. Removing index 0 drops the oldest point.
                                    if (serie.Values.Count > (1800000/interval)) // no pasarse del número de elementos de 30 minutos
                                    {
                                        serie.Values.RemoveAt(0); // eliminar el primer elemento para mantener fijo el número de elementos en el rango de 30 minutos
                                    }
                                }
                            }
                        }
                    }

                    // Slides the data axis so its right edge is the current second. AxisX[0] is
                    // set directly as well as through the properties.
                    AxisXMax = now;
                    AxisXMin = now - TimeWindowSeconds;

                    if (AxisX.Count > 0)
                    {
                        AxisX[0].MaxValue = AxisXMax;
                        AxisX[0].MinValue = AxisXMin;
                    }
                });

            };
            _timer.Start();
        }

        /// <summary>
        /// Accepts 5, 15 or 30. It sets the window width, grid span and step, highlights the
        /// matching button, recomputes extremes over the new span and forwards the zoom to the
        /// parent. Any other value keeps the window and the button colours, but leaves numValues
        /// and axisStep at 0 for the steps below.
        /// </summary>
        public void SetAxisRange(int minutes)
        {

            var numValues = 0;
            var axisStep = 0;

            if (minutes == 5)
            {
                TimeWindowSeconds = 300;
                numValues = minutes5;
                axisStep = axisStep5;

                Button5Background = SelectedButtonBrush;
                Button15Background = NotSelectedButtonBrush;
                Button30Background = NotSelectedButtonBrush;
            }
            

            else if (minutes == 15)
            {
                TimeWindowSeconds = 900;
                numValues = minutes15;
                axisStep = axisStep15;
                
                Button5Background = NotSelectedButtonBrush;
                Button15Background = SelectedButtonBrush;
                Button30Background = NotSelectedButtonBrush;
            }
            else if (minutes == 30)
            {
                TimeWindowSeconds = 1800;
                numValues = minutes30;
                axisStep = axisStep30;
                
                Button5Background = NotSelectedButtonBrush;
                Button15Background = NotSelectedButtonBrush;
                Button30Background = SelectedButtonBrush;
            }

            // Only the property changes here; the next tick moves AxisX[0] itself.
            AxisXMin = AxisXMax - TimeWindowSeconds;
            var gridAxis = GridXAxis[0];
            // The grid axis maximum stays 0, so its minimum becomes -300, -900 or -1800.
            gridAxis.MinValue = gridAxis.MaxValue - numValues;
            gridAxis.Separator.Step = axisStep;

            ResetMinMaxValues(numValues);

            // The null-conditional calls skip a parent that is not yet set, as happens in the
            // constructor. All forwards the zoom to no parent.
            switch (Type)
            {
                case RadarTypeEnum.W:
                    W_Parent?.ZoomAll(minutes);
                    break;
                case RadarTypeEnum.LX:
                    LX_Parent?.ZoomAll(minutes);
                    break;
                case RadarTypeEnum.WL:
                    WL_Parent?.ZoomAll(minutes);
                    break;
            }
        }

        /// <summary>
        /// Returns the timeout flag of the matching parent, or false for All.
        /// </summary>
        private bool DataTimeout()
        {
            var ret = false;
            switch (Type)
            {
                case RadarTypeEnum.W:
                    ret = W_Parent.DataTimeout();
                    break;
                case RadarTypeEnum.LX:
                    ret = LX_Parent.DataTimeout();
                    break;
                case RadarTypeEnum.WL:
                    ret = WL_Parent.DataTimeout();
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Returns the device index from the matching parent, or -1 for All, which the timer treats
        /// as no device.
        /// </summary>
        private int GetDeviceIndex()
        {
            var ret = -1;
            switch (Type)
            {
                case RadarTypeEnum.W:
                    ret = W_Parent.GetDeviceIndex();
                    break;
                case RadarTypeEnum.LX:
                    ret = LX_Parent.GetDeviceIndex();
                    break;
                case RadarTypeEnum.WL:
                    ret = WL_Parent.GetDeviceIndex();
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Recomputes MinValues and MaxValues from the newest points of each series that has at
        /// least 300 points. Shorter series keep their old extremes.
        /// </summary>
        private void ResetMinMaxValues(int numValues)
        {
            for (int j = 0; j < Series.Count; j++)
            {
                if (Series[j].Values.Count >= minutes5)
                {
                    // numValues is narrowed in place, so a later series is scanned over at most
                    // the count that an earlier, shorter series set.
                    if (Series[j].Values.Count < numValues) numValues = Series[j].Values.Count;
                    // Starting from 0 keeps 0 inside every recomputed range, so min ≤ 0 ≤ max.
                    MinValues[j] = 0;
                    MaxValues[j] = 0;
                    // The loop starts at Count - numValues + 1, so it scans the newest numValues -
                    // 1 points. With 400 points and numValues 300, it reads indexes 101 to 399.
                    for (int i = Series[j].Values.Count - numValues + 1; i < Series[j].Values.Count; i++)
                    {
                        // The cast requires ObservablePoint values, which is what the timer adds.
                        // j must stay below five, the length of the lists.
                        var point = (LiveCharts.Defaults.ObservablePoint)Series[j].Values[i];
                        if (point.Y <= MinValues[j])
                        {
                            MinValues[j] = point.Y;
                        }
                        if (point.Y >= MaxValues[j])
                        {
                            MaxValues[j] = point.Y;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Replaces AxisY and GridYAxis with one Y axis (nAxis 1) or two (nAxis 2): the first on
        /// the right titled title1, the second on the left titled title2. The GridYAxis copies have
        /// transparent labels and disabled separators. Other nAxis values change nothing. Both
        /// collections are built in step, so SetMinMaxAxis can index them the same way.
        /// </summary>
        public void SetYAxisSeparators(int nAxis, string title1, string title2)
        {
            var separator1 = new Separator();
            separator1.IsEnabled = false;

            var separator2 = new Separator();
            separator2.IsEnabled = false;

            if (nAxis == 1)
            {
                AxesCollection listAxisY_s1 = new AxesCollection();
                listAxisY_s1.Add(new Axis { Position = AxisPosition.RightTop, FontSize = 14, Title = title1, ShowLabels = true });
                AxisY = listAxisY_s1;

                AxesCollection listAxisX_s1 = new AxesCollection();
                listAxisX_s1.Add(new Axis
                {
                    Position = AxisPosition.RightTop,
                    FontSize = 14,
                    Title = title1,
                    ShowLabels = true,
                    Foreground = Brushes.Transparent,
                    Separator = separator1
                });
                GridYAxis = listAxisX_s1;


            }
            else if (nAxis == 2)
            {
                AxesCollection listAxisY_s1 = new AxesCollection();
                listAxisY_s1.Add(new Axis { Position = AxisPosition.RightTop, FontSize = 14, Title = title1, ShowLabels = true });
                listAxisY_s1.Add(new Axis { Position = AxisPosition.LeftBottom, FontSize = 14, Title = title2, ShowLabels = true });
                AxisY = listAxisY_s1;

                AxesCollection listAxisX_s1 = new AxesCollection();
                listAxisX_s1.Add(new Axis
                {
                    Position = AxisPosition.RightTop,
                    FontSize = 14,
                    Title = title1,
                    ShowLabels = true,
                    Foreground = Brushes.Transparent,
                    Separator = separator1
                });
                listAxisX_s1.Add(new Axis
                {
                    Position = AxisPosition.LeftBottom,
                    FontSize = 14,
                    Title = title2,
                    ShowLabels = true,
                    Foreground = Brushes.Transparent,
                    Separator = separator2
                });
                GridYAxis = listAxisX_s1;
            }
        }

        /// <summary>
        /// Widens the stored extremes of one series by value. The else is enough because a value
        /// below the minimum cannot exceed a maximum at or above it. Example: min 0, max 10 and
        /// value 12 make max 12.
        /// </summary>
        public void SetMinMaxValue(int seriesIndex, double value)
        {
            if (value < MinValues[seriesIndex]) MinValues[seriesIndex] = value;
            else if (value > MaxValues[seriesIndex]) MaxValues[seriesIndex] = value;
        }


        /// <summary>
        /// Sets a fixed range on the Y axis at axisIndex and on its grid copy. A step of 0 keeps
        /// the current separators. Otherwise the visible axis gets gridlines at that step, and the
        /// grid copy gets a disabled separator.
        /// </summary>
        public void SetMinMaxAxis(int axisIndex, double min, double max, double separatorStep)
        {
            var axis = AxisY[axisIndex];
            var axis2 = GridYAxis[axisIndex];

            axis.MinValue = min;
            axis.MaxValue = max;

            axis2.MinValue = min;
            axis2.MaxValue = max;

            if (separatorStep != 0)
            {
                axis.Separator = new Separator { Step = separatorStep };

                axis2.Separator = new Separator
                {
                    Step = separatorStep,
                    IsEnabled = false
                };
            }

        }

        /// <summary>
        /// Folds all five slots into one range. max starts at 0, so the result never drops below 0,
        /// and min starts at 200000. Slots that are never fed stay 0 and pull min to 0 or below.
        /// </summary>
        private (double, double) FindExtremes()
        {
            double min = 200000;
            double max = 0;
            for (int i = 0; i < MinValues.Count; i++)
            {
                if (MinValues[i] < min) min = MinValues[i];
                if (MaxValues[i] > max) max = MaxValues[i];
            }


            return (min, max);
        }

        /// <summary>
        /// Adds value to the stored extremes and resizes the matching pair of Y axes. With
        /// sameAxis, every series uses axis 0 and slot 0 over the range of all slots; otherwise
        /// each series uses its own axis and slot. Nothing happens when that axis index lies beyond
        /// AxisY, for example series 1 with only one axis.
        /// </summary>
        public void SetMinMaxAxis(int seriesIndex, double value, bool sameAxis)
        {
            int axisIndex = 0;
            if (sameAxis == false) axisIndex = seriesIndex;
            if (axisIndex < AxisY.Count)
            {
                var axis = AxisY[axisIndex];
                var axis2 = GridYAxis[axisIndex];
                double min;
                double max;

                if (sameAxis == true)
                {
                    (min, max) = FindExtremes();
                }
                else
                {
                    min = MinValues[axisIndex];
                    max = MaxValues[axisIndex];
                }


                // At most one bound moves per call. Writing it back makes the widened range
                // persist into later calls.
                if (value >= max)
                {
                    max = value;
                    MaxValues[axisIndex] = max;
                }
                else if (value <= min)
                {
                    min = value;
                    MinValues[axisIndex] = min;
                }

                // Pads each end by 10% of its magnitude: min 20 and max 50 give 18 to 55, and min
                // -20 gives -22.
                axis.MinValue = min - Math.Abs(min / 10);
                axis.MaxValue = max + Math.Abs(max / 10);

                axis2.MinValue = min - Math.Abs(min / 10);
                axis2.MaxValue = max + Math.Abs(max / 10);

                // A flat range is widened to ±5 around the value instead. This covers a constant
                // reading, and also 0 and 0, which padding leaves unchanged.
                if (min == max)
                {
                    axis.MinValue = min - 5;
                    axis.MaxValue = min + 5;

                    axis2.MinValue = min - 5;
                    axis2.MaxValue = min + 5;
                }

                var nSegments = 5;
                // Four equal steps between the padded bounds give five gridlines: 18 to 55 gives a
                // step of 9.25.
                var separatorStep = (axis.MaxValue - axis.MinValue) / (nSegments - 1);


                Separator sepAxis1 = new Separator();
                Separator sepAxis2 = new Separator();

                sepAxis1.Step = separatorStep;
                axis.Separator = sepAxis1;

                sepAxis2.Step = separatorStep;
                axis2.Separator = sepAxis2;

                // format of y axis label
                var diff = axis.MaxValue - axis.MinValue;

                // The number of decimals follows the span: two decimals up to 1, one decimal up to
                // 10, none above that. A span of 37 gives integers.
                if (diff <= 1)
                {
                    axis.LabelFormatter = LabelFormatter3;
                    axis2.LabelFormatter = LabelFormatter3;
                }
                else if (diff <= 10)
                {
                    axis.LabelFormatter = LabelFormatter2;
                    axis2.LabelFormatter = LabelFormatter2;
                }
                else
                {
                    axis.LabelFormatter = LabelFormatter1;
                    axis2.LabelFormatter = LabelFormatter1;
                }

                // Only the visible axis 0 draws horizontal gridlines. The grid copies never draw
                // them in this method.
                if (axisIndex == 0)
                {

                    sepAxis1.IsEnabled = true;
                    sepAxis2.IsEnabled = false;
                }
                else
                {

                    sepAxis1.IsEnabled = false;
                    sepAxis2.IsEnabled = false;
                }





            }
        }

        /// <summary>
        /// Converts every plotted point and stored extreme from pastUnits to currentUnits. unitType
        /// chooses which unit dictionaries of the main window supply the ratio. An unrecognised
        /// unitType keeps the ratio at 1.0 and changes nothing.
        /// </summary>
        public void RecalculateGraphValues(string pastUnits, string currentUnits, string unitType)
        {
            var ratio = 1.0;
            switch (unitType)
            {
                case "#velocity":
                    ratio = mw.GetUnitRatio(pastUnits, currentUnits, App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                    break;
                case "#level":
                    ratio = mw.GetUnitRatio(pastUnits, currentUnits, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                    break;
                case "#discharge":
                    ratio = mw.GetUnitRatio(pastUnits, currentUnits, App_MainWindow.DischargeUnitsDictionary, App_MainWindow.DischargeUnitsRatioDictionary);
                    break;
            }

           
            // Extremes and points are scaled by the same ratio, so axis ranges computed afterwards
            // still match the data.
            RecalculateMinMaxValues(ratio);
            foreach (var series0 in Series)
            {
                var series = (LineSeries)series0;
                double maxValue = 0;
                series = TransformSeries(series, ratio, maxValue);


            }

        }

        /// <summary>
        /// Scales every slot in place. With a positive ratio, min stays below max; for example, 2
        /// to 8 at ratio 0.1 becomes 0.2 to 0.8.
        /// </summary>
        private void RecalculateMinMaxValues(double ratio)
        {
            for (int i = 0; i < MinValues.Count; i++)
            {
                MinValues[i] = ratio * MinValues[i]; 
                MaxValues[i] = ratio * MaxValues[i];
            }
        }

        /// <summary>
        /// Multiplies the Y of each point in place, so the chart's own collection changes, and
        /// returns the same series instance.
        /// </summary>
        private LineSeries TransformSeries(LineSeries series, double ratio, double maxValue)
        {

            for (int i = 0; i < series.Values.Count; i++)
            {
                var point = (LiveCharts.Defaults.ObservablePoint)series.Values[i];
                point.Y = ratio * point.Y;

                if (point.Y >= maxValue)
                {
                    maxValue = point.Y;
                }



            }

            return series;
        }


        // INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property. Every setter in this class passes its
        /// name explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
