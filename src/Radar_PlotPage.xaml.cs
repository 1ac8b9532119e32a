/*
 * Plots up to five live line series against a rolling time axis on two overlaid LiveCharts charts.
 * cartesianChart_plot holds the data lines, and cartesianChart_grid carries the clock-time labels
 * and the dashed time grid. The two charts are given matching axes so their plot areas line up.
 * The expected order of calls is: construct, SetAxisLength, CreatePlot, AddYAxis, InitPlot for
 * each series, then SetPlotValue for each series and PlotValues once per sample. Per-series
 * extremes are kept in MinValues and MaxValues, which drive Y auto-scaling, the rescans for the 5,
 * 15 and 30 minute windows, and rescaling when units change.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Threading;
using Separator = LiveCharts.Wpf.Separator;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for Radar_PlotPage.xaml
    /// </summary>
    public partial class Radar_PlotPage : Page
    {

        public int nSeconds = 1800;

        /// <summary>
        /// Upper bound on stored samples per series. SetAxisLength sets it to minutes30, which is
        /// 1800 at one sample per second or 900 at one sample every two seconds.
        /// </summary>
        private int MaxNumSamples;
        /// <summary>
        /// X range of the plot chart, counted in sample indices. AxisXMax starts at 0, and
        /// AddValuesToSeries slides both ends by one for each sample until the series are full.
        /// </summary>
        private int AxisXMin = -1800;
        private int AxisXMax;
        /// <summary>
        /// SectionBrush draws the dashed time grid. HighlightBrush marks the selected or hovered
        /// window button, and ButtonBrush is the idle button background.
        /// </summary>
        private SolidColorBrush SectionBrush = new SolidColorBrush(Color.FromArgb(70, 255, 255, 255));
        private SolidColorBrush HighlightBrush = new SolidColorBrush(Color.FromArgb(54, 255, 255, 255));
        private SolidColorBrush ButtonBrush = new SolidColorBrush(Color.FromArgb(10, 255, 255, 255));
        private SolidColorBrush YellowBrush = new SolidColorBrush(Color.FromArgb(255, 255, 221, 23));
        private SolidColorBrush BlueBrush = new SolidColorBrush(Color.FromArgb(255, 0, 174, 239));
        /// <summary>
        /// Series i takes colour BrushesList[i] in AddSeriesToChart, so the five entries cap a plot
        /// at five series.
        /// </summary>
        private List<SolidColorBrush> BrushesList = new List<SolidColorBrush>();

        /// <summary>
        /// Source and target units passed to GetUnitRatio in RecalculateGraphValues. InitPlot sets
        /// both to the same value when initUnits is true.
        /// </summary>
        public string currentUnits;
        public string pastUnits;
        public bool unitsChanged = false;

        /// <summary>
        /// Set to true once SetAxisLength has configured the time window.
        /// </summary>
        public bool axisLengthSet = false;

        /// <summary>
        /// Holds the LineSeries most recently built by AddSeriesToChart.
        /// </summary>
        private LineSeries Values;
        /// <summary>
        /// These ten fields are only read in Init, where they seed MinValues and MaxValues. They
        /// are never assigned, so every slot starts at 0.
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
        /// Observed minimum and maximum per slot. A slot is a series index, or an axis index in
        /// SetMinMaxAxis, and the values feed Y-axis scaling.
        /// </summary>
        public List<double> MinValues = new List<double>();
        public List<double> MaxValues = new List<double>();

        /// <summary>
        /// Y label formats chosen by SetMinMaxAxis from the visible span: integer, one decimal or
        /// two decimals.
        /// </summary>
        public Func<double, string> LabelFormatter1 { get; set; }
        public Func<double, string> LabelFormatter2 { get; set; }
        public Func<double, string> LabelFormatter3 { get; set; }


        /// <summary>
        /// Window lengths and grid steps, measured in samples. SetAxisLength sets them, and it
        /// halves all but axisStep30 when samples are two seconds apart.
        /// </summary>
        private int minutes5;
        private int minutes15;
        private int minutes30;
        private int axisStep5;
        private int axisStep15;
        private int axisStep30;

        /// <summary>
        /// Panel of Frames whose Content is a Radar_PlotPage. It is taken from whichever data page
        /// built this plot, so the window buttons can act on every plot in it.
        /// </summary>
        StackPanel Stackpanel_graphs;
        private W_DataPage W_DataPage;
        private LX_DataPage LX_DataPage;
        private WL_DataPage WL_DataPage;

        public bool IsOceanographic = false;

        /// <summary>
        /// The cast runs at field initialisation, so Application.Current.MainWindow must already be
        /// an App_MainWindow when a page is created. It supplies GetUnitRatio.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// The time window last chosen. With None, ResetMinMaxValues falls back to the 30-minute
        /// window.
        /// </summary>
        private enum ButtonClicked
        {
            None = 0,
            Button5 = 1,
            Button15 = 2,
            Button30 = 3
        }

        private ButtonClicked buttonClicked;

        /// <summary>
        /// Turns an X offset in samples into clock time. Only the grid chart uses it, and that
        /// chart's X range ends at 0, which means now.
        /// </summary>
        public Func<double, string> DateTimeFormatter { get; set; }

        /// <summary>
        /// Counts appended samples. Every minutes5 samples, AddValuesToSeries rescans the extremes.
        /// </summary>
        int Counter5Minutes = 0;

        public enum RadarTypeEnum
        {
            W = 0,
            LX = 1,
            WL = 2,
            All = 3
        }
        /// <summary>
        /// Set by the constructor. It selects which data page's recalculation flags
        /// RecalculateGraphValues reads.
        /// </summary>
        public RadarTypeEnum RadarType;


        /// <summary>
        /// Set to true by CreatePlot.
        /// </summary>
        public bool PlotCreated = false;
        /// <summary>
        /// The three constructors differ only in which data page they keep, which sets RadarType
        /// and the source of Stackpanel_graphs. Only that one page reference is non-null.
        /// </summary>
        public Radar_PlotPage(W_DataPage dataPage, bool isOceanographic)
        {
            InitializeComponent();
            RadarType = RadarTypeEnum.W;
            this.W_DataPage = dataPage;
            Stackpanel_graphs = W_DataPage.stackpanel_graphs;
            this.IsOceanographic = isOceanographic;
            this.Init();
        }

        public Radar_PlotPage(LX_DataPage dataPage, bool isOceanographic)
        {
            InitializeComponent();
            RadarType = RadarTypeEnum.LX;
            this.LX_DataPage = dataPage;
            Stackpanel_graphs = LX_DataPage.stackpanel_graphs;
            this.IsOceanographic = isOceanographic;
            this.Init();
        }

        public Radar_PlotPage(WL_DataPage dataPage, bool isOceanographic)
        {
            InitializeComponent();
            RadarType = RadarTypeEnum.WL;
            this.WL_DataPage = dataPage;
            Stackpanel_graphs = WL_DataPage.stackpanel_graphs;
            this.IsOceanographic = isOceanographic;
            this.Init();
        }


        /// <summary>
        /// Appends five brushes and five zero min/max slots, and builds both X axes. Each
        /// constructor calls it once, and a second call would append a second set.
        /// </summary>
        public void Init()
        {
            this.BrushesList.Add(YellowBrush);
            this.BrushesList.Add(BlueBrush);
            this.BrushesList.Add(Brushes.Green);
            this.BrushesList.Add(Brushes.White);
            this.BrushesList.Add(Brushes.Pink);
            this.MinValues.Add(Min1);
            this.MinValues.Add(Min2);
            this.MinValues.Add(Min3);
            this.MinValues.Add(Min4);
            this.MinValues.Add(Min5);
            this.MaxValues.Add(Max1);
            this.MaxValues.Add(Max2);
            this.MaxValues.Add(Max3);
            this.MaxValues.Add(Max4);
            this.MaxValues.Add(Max5);

            // Convert.ToInt64 rounds to the nearest integer, so 12.6 is shown as 13.
            LabelFormatter1 = value => Convert.ToInt64(value).ToString();
            LabelFormatter2 = value => Convert.ToDouble(value).ToString("0.0");
            LabelFormatter3 = value => Convert.ToDouble(value).ToString("0.00");

            // Example: -600 gives the clock time ten minutes before the moment of formatting, in
            // the culture's long time pattern "T".
            DateTimeFormatter = value => {
                return (DateTime.Now + TimeSpan.FromSeconds(value)).ToString("T");
            };

            // The plot chart's X axis has transparent labels and no separator, so only the grid
            // chart shows times while both charts share the range.
            Separator nullSeparator = new Separator();
            nullSeparator.IsEnabled = false;
            cartesianChart_plot.AxisX = new AxesCollection {
                   new Axis {
                   Position = LiveCharts.AxisPosition.LeftBottom,
                   FontSize=12,
                   MinValue = AxisXMin,
                   MaxValue =AxisXMax,
                   ShowLabels = true,
                    Foreground = Brushes.Transparent,
                    Separator = nullSeparator
                   }
            };

            // The grid's X axis draws dashed lines every 1800 / 5 = 360 units, which is six
            // minutes at one sample per second. This matches the 30-minute step.
            Separator nullSeparator2 = new Separator();
            nullSeparator2.IsEnabled = false;
            Separator sep2 = new Separator();
            int numberOfSeparatorSections = 5;
            sep2.Step = 1800 / numberOfSeparatorSections;
            sep2.Stroke = SectionBrush;
            sep2.StrokeThickness = 1;
            sep2.StrokeDashArray = new DoubleCollection() { 5 };
            cartesianChart_grid.AxisX = new AxesCollection {
                   new Axis {
                   Position = LiveCharts.AxisPosition.LeftBottom,
                   FontSize=12,
                   MinValue = AxisXMin,
                   MaxValue =AxisXMax,
                       ShowLabels = true,
                        Separator = sep2,
                    LabelFormatter = DateTimeFormatter
                   }
            };
        }

        /// <summary>
        /// Fills in the window sizes for one sample per second, then halves them when samples
        /// arrive every two seconds. Example with twoSeconds: AxisXMin becomes -900, minutes5 150,
        /// minutes15 450 and minutes30 900, so 900 samples still span 30 minutes.
        /// </summary>
        public void SetAxisLength(bool twoSeconds)
        {
            AxisXMin = -1800;
            minutes5 = 5 * 60;
            axisStep5 = 1 * 60; //axis separation: 1 minute
            minutes15 = 15 * 60;
            axisStep15 = 3 * 60; //axis separation: 3 minutes
            minutes30 = 30 * 60;
            axisStep30 = 6 * 60; //axis separation: 6 minutes

            // The axes hold the delegate itself, so a reassignment only takes effect after it is
            // written to the grid axis again, as done below.
            DateTimeFormatter = value =>
            {
                return (DateTime.Now + TimeSpan.FromSeconds(value)).ToString("T");
            };

            if (twoSeconds)
            {
                AxisXMin /= 2;
                minutes5 /= 2;
                axisStep5 /= 2;
                minutes15 /= 2;
                axisStep15 /= 2;
                minutes30 /= 2;

                // Each X unit is one two-second sample here, so -900 becomes 1800 seconds, or 30
                // minutes, before now.
                DateTimeFormatter = value =>
                {
                    return (DateTime.Now + TimeSpan.FromSeconds(value*2)).ToString("T");
                };
            }
            
            // Series keep at most the 30-minute window. The 5 and 15 minute choices only narrow
            // the visible X range.
            MaxNumSamples = minutes30;
            // Only the minimum is set on the plot axis here. AddValuesToSeries keeps moving its
            // maximum as samples arrive.
            cartesianChart_grid.AxisX[0].MinValue = AxisXMin;
            cartesianChart_grid.AxisX[0].LabelFormatter = DateTimeFormatter;
            cartesianChart_plot.AxisX[0].MinValue = AxisXMin;
            axisLengthSet = true;
        }

        /// <summary>
        /// Each tuple is the initial values and the title of one series. All existing series are
        /// replaced. The title later serves as the localization lookup text in AddLegend. More than
        /// five tuples overrun BrushesList.
        /// </summary>
        public void CreatePlot(params (double[], string)[] seriesAndTitles)
        {
            int lengthSeries = seriesAndTitles.Length;
            double[][] seriesList = new double[lengthSeries][];
            string[] titleList = new string[lengthSeries];
            for (int i = 0; i < lengthSeries; i++)
            {
                seriesList[i] = seriesAndTitles[i].Item1;
                titleList[i] = seriesAndTitles[i].Item2;
            }
            List<double[]> series = CreateSeriesList(seriesList);
            List<string> titles = CreateTitleList(titleList);
            AddSeriesToChart(cartesianChart_plot, series, titles);
            PlotCreated = true;
        }

        /// <summary>
        /// Copies the arrays into a list in the same order, so list index equals series index.
        /// </summary>
        private List<double[]> CreateSeriesList(params double[][] seriesList)
        {
            List<double[]> series = new List<double[]>();
            foreach (var serie in seriesList)
            {
                series.Add(serie);
            }
            return series;
        }

        /// <summary>
        /// Copies the titles in order so that titles[i] names series i.
        /// </summary>
        private List<string> CreateTitleList(params string[] titleList)
        {
            List<string> titles = new List<string>();
            foreach (var title in titleList)
            {
                titles.Add(title);
            }
            return titles;
        }


        /// <summary>
        /// Seeds both extremes of the slot with the first value, so the first auto-scaled range
        /// centres on it. The title goes on Y axis axisIndex, which AddYAxis must already have
        /// created. The legend is built only for series 0, because AddLegend covers every series at
        /// once.
        /// </summary>
        public void InitPlot(double plotValue, string units, bool initUnits, string title, int seriesIndex, int axisIndex)
        {
            MinValues[seriesIndex] = plotValue;
            MaxValues[seriesIndex] = plotValue;

            if (title != "")
            {
                SetTitle(axisIndex, title, units);
            }
            if (seriesIndex == 0)
            {
                AddLegend();
            }
            if (initUnits)
            {
                // With both units equal, GetUnitRatio has nothing to convert until currentUnits
                // changes.
                pastUnits = units;
                currentUnits = units;
            }
        }

        /// <summary>
        /// Call once per series per sample. It widens the stored extremes, rescales the Y axis, and
        /// records the value and a flag in the caller's buffers. PlotValues later consumes those
        /// buffers.
        /// </summary>
        public void SetPlotValue(double plotValue, double[] values, bool[] gotValues, int seriesIndex, bool sameAxis)
        {
            SetMinMaxValue(seriesIndex, plotValue);
            SetMinMaxAxis(seriesIndex, plotValue, sameAxis);
            values[seriesIndex] = plotValue;
            gotValues[seriesIndex] = true;
        }

        /// <summary>
        /// Appends one value per series, which needs values.Length ≤ Series.Count. It then clears
        /// every flag so the next round starts with no series reported.
        /// </summary>
        public void PlotValues(double[] values, bool[] gotValues)
        {
            AddValuesToSeries(cartesianChart_plot, values);
            for (int i = 0; i < gotValues.Length; i++)
            {
                gotValues[i] = false;
            }
        }

        /// <summary>
        /// Each call is one time step. Example with MaxNumSamples 1800 and empty series: the range
        /// moves from [-1800, 0] to [-1799, 1] after the first sample. After 1800 samples it is [0,
        /// 1800], with data at indices 0 to 1799.
        /// </summary>
        private void AddValuesToSeries(LiveCharts.Wpf.CartesianChart chart, double [] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                chart.Series[i].Values.Add(values[i]);
                var yAxisTitle = chart.AxisY[0].Title;
                if (chart.Series[i].Values.Count > this.MaxNumSamples)
                {
                    // Dropping the oldest sample shifts every index down by one. The -1 here and
                    // the +1 below then cancel, so a full window keeps the same range while its
                    // contents scroll.
                    chart.Series[i].Values.RemoveAt(0);
                    if (i == 0)
                    {
                        AxisXMin -= 1;
                        AxisXMax -= 1;
                    }
                }
                // The X range and the counter move only once per time step, tied to series 0.
                if (i == 0)
                {
                    AxisXMin += 1;
                    AxisXMax += 1;
                    chart.AxisX[0].MinValue = AxisXMin;
                    chart.AxisX[0].MaxValue = AxisXMax;
                    Counter5Minutes++;
                    // The minutes5 != 0 check avoids a modulo by zero before SetAxisLength runs.
                    // After that the extremes are rescanned every 5 minutes of samples, so the Y
                    // range can shrink once old peaks scroll out.
                    if (minutes5 != 0 && Counter5Minutes % minutes5 == 0)
                    {
                        ResetMinMaxValues(chart);
                    }
                }
            }
        }
         
        /// <summary>
        /// Rebuilds MinValues and MaxValues from the newest samples of the selected window. The new
        /// values reach the axes only on the next SetMinMaxAxis call.
        /// </summary>
        private void ResetMinMaxValues(LiveCharts.Wpf.CartesianChart chart)
        {
            int samplesTimeSpan = 0;
            if (buttonClicked == ButtonClicked.Button5)
            {
                samplesTimeSpan = this.minutes5;
            }
            else if (buttonClicked == ButtonClicked.Button15)
            {
                samplesTimeSpan = this.minutes15;
            }
            else
            {
                samplesTimeSpan = this.minutes30;
            }
            for (int i = 0; i < chart.Series.Count; i++)
            {
                // A series shorter than minutes5 is skipped and keeps its previous extremes. A
                // longer series that is still shorter than the window has the window clamped to
                // its length.
                if (chart.Series[i].Values.Count >= minutes5)
                {
                    if (chart.Series[i].Values.Count < samplesTimeSpan)
                    {
                        samplesTimeSpan = chart.Series[i].Values.Count;
                    }
                    // Both bounds restart at 0, so the rescanned range always includes 0. Values
                    // between 5 and 8 give min 0 and max 8.
                    MinValues[i] = 0;
                    MaxValues[i] = 0;
                    // The loop starts at Count - span + 1. With Count 1800 and span 300, it reads
                    // indices 1501 to 1799, which is 299 samples. The cast needs the series to
                    // hold doubles, as AddSeriesToChart creates them.
                    for (int j = chart.Series[i].Values.Count - samplesTimeSpan + 1; j < chart.Series[i].Values.Count; j++)
                    {
                        if ((double)chart.Series[i].Values[j] <= MinValues[i])
                        {
                            MinValues[i] = (double)chart.Series[i].Values[j];
                        }
                        if ((double)chart.Series[i].Values[j] >= MaxValues[i])
                        {
                            MaxValues[i] = (double)chart.Series[i].Values[j];
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Clears the chart and adds one line per array: straight segments, no point markers,
        /// transparent fill, coloured by index. The title list must be at least as long as the
        /// value list.
        /// </summary>
        private void AddSeriesToChart(LiveCharts.Wpf.CartesianChart chart, List<double[]> values, List<string> title)
        {
            chart.Series.Clear();
            for (int i = 0; i < values.Count; i++)
            {
                Values = new LineSeries
                {
                    Title = title[i],
                    Values = new ChartValues<double>(values[i]),
                    LineSmoothness = 0,
                    StrokeThickness = 2,
                    Stroke = BrushesList[i],
                    PointGeometry = null,
                    Fill = Brushes.Transparent
                };
                
                chart.Series.Add(Values);
            }
        }

        /// <summary>
        /// Must run after CreatePlot, because it indexes Series. It also runs before SetTitle and
        /// SetMinMaxAxis, because it replaces the AxisY collections they index. The grid chart gets
        /// matching titles with transparent labels and no separators, so both charts reserve the
        /// same space.
        /// </summary>
        public void AddYAxis(string title1, string title2, int nAxis, int nSeries, int S1ScalesTo, int S2ScalesTo)
        {
            // Only with exactly two series can a series be mapped to the second axis. Any nonzero
            // S1ScalesTo or S2ScalesTo selects axis 1, and otherwise every series uses axis 0.
            if (nSeries != 2)
            {
                for (var i = 0; i < nSeries; i++)
                {
                    this.cartesianChart_plot.Series[i].ScalesYAt = 0;
                }
            }
            else
            {
                LineSeries serie1 = (LineSeries)cartesianChart_plot.Series[0];
                LineSeries serie2 = (LineSeries)cartesianChart_plot.Series[1];
                if(S1ScalesTo == 0)
                {
                    serie1.ScalesYAt = 0;
                }
                else
                {
                    serie1.ScalesYAt = 1;
                }
                if (S2ScalesTo == 0)
                {
                    serie2.ScalesYAt = 0;
                }
                else
                {
                    serie2.ScalesYAt = 1;
                }
            }


            Separator sep1 = new Separator();
            Separator sep2 = new Separator();
            sep1.IsEnabled = false;
            sep2.IsEnabled = false;
            // The first axis sits on the right and the second on the left. An nAxis other than 1
            // or 2 leaves both Y collections as they were.
            if (nAxis == 1)
            {
                this.cartesianChart_plot.AxisY = new AxesCollection {
                   new Axis {
                   Position = LiveCharts.AxisPosition.RightTop,
                   FontSize=14,
                   Title = title1,
                       ShowLabels=true,
                   },
                    };
                this.cartesianChart_grid.AxisY = new AxesCollection {
                   new Axis {
                   Position = LiveCharts.AxisPosition.RightTop,
                   FontSize=14,
                   Title = title1,
                       ShowLabels=true,
                       Foreground = Brushes.Transparent,
                       Separator = sep1,
                   },
                    };
            }
            else if (nAxis == 2)
            {
                this.cartesianChart_plot.AxisY = new AxesCollection {
                   new Axis {
                   Position = LiveCharts.AxisPosition.RightTop,
                   FontSize=14,
                   Title = title1,
                       ShowLabels=true,
                   },
                  new Axis {
                   Position = LiveCharts.AxisPosition.LeftBottom,
                   FontSize=14,
                   Title = title2,
                       ShowLabels=true,
                   },
                    };
                this.cartesianChart_grid.AxisY = new AxesCollection {
                   new Axis {
                   Position = LiveCharts.AxisPosition.RightTop,
                   FontSize=14,
                   Title = title1,
                       ShowLabels=true,
                       Foreground = Brushes.Transparent,
                       Separator = sep1,
                   },
                        new Axis {
                   Position = LiveCharts.AxisPosition.LeftBottom,
                   FontSize=14,
                   Title = title2,
                       ShowLabels=true,
                       Foreground = Brushes.Transparent,
                       Separator = sep2,
                   },
                    };
            }
            // Processes pending window messages on the calling thread, then blocks that thread for
            // 10 ms before returning.
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }


        /// <summary>
        /// Only one bound can change per call, because the checks are exclusive.
        /// </summary>
        public void SetMinMaxValue(int seriesIndex, double value)
        {
            if (value < this.MinValues[seriesIndex])
            {
                this.MinValues[seriesIndex] = value;
            }
            else if (value > this.MaxValues[seriesIndex])
            {
                this.MaxValues[seriesIndex] = value;
            }
        }

        /// <summary>
        /// Applies one fixed range to both charts so they stay aligned. A separatorStep of 0 leaves
        /// the existing separators. Otherwise the grid copy is disabled, so only the plot chart
        /// draws the lines.
        /// </summary>
        public void SetMinMaxAxis(int axisIndex, double min, double max, double separatorStep)
        {
            this.cartesianChart_plot.AxisY[axisIndex].MinValue = min;
            this.cartesianChart_plot.AxisY[axisIndex].MaxValue = max;
            this.cartesianChart_grid.AxisY[axisIndex].MinValue = min;
            this.cartesianChart_grid.AxisY[axisIndex].MaxValue = max;

            if (separatorStep != 0)
            {
                Separator sep = new Separator();
                sep.Step = separatorStep;
                Separator sep2 = new Separator();
                sep2.Step = separatorStep;
                sep2.IsEnabled = false;
                this.cartesianChart_plot.AxisY[axisIndex].Separator = sep;
                this.cartesianChart_grid.AxisY[axisIndex].Separator = sep2;
            }
        }
        /// <summary>
        /// The scan starts at 200000 and 0 and covers all five slots, including never-initialised
        /// ones that still hold 0. The result therefore never has a maximum below 0. Example: slots
        /// at -3 to -1 plus zero slots give (-3, 0).
        /// </summary>
        private (double, double) FindExtremes()
        {
            double minValue = 200000;
            double maxValue = 0;
            for (var i = 0; i < MinValues.Count; i++)
            {
                if (MinValues[i] < minValue)
                {
                    minValue = MinValues[i];
                }
                if (MaxValues[i] > maxValue)
                {
                    maxValue = MaxValues[i];
                }
            }
            return (minValue, maxValue);
        }

        /// <summary>
        /// With sameAxis, every series scales axis 0 from the shared extremes. Otherwise series i
        /// scales axis i, and it is skipped when that axis does not exist, for example a third
        /// series with two axes.
        /// </summary>
        public void SetMinMaxAxis(int seriesIndex, double value, bool sameAxis)
        {
            int axisIndex = 0;
            if (!sameAxis)
            {
                axisIndex = seriesIndex;
            }
            if (axisIndex < cartesianChart_plot.AxisY.Count)
            {
                Axis yAxisPlot = cartesianChart_plot.AxisY[axisIndex];
                Axis yAxisGrid = cartesianChart_grid.AxisY[axisIndex];
                double minValue;
                double maxValue;

                if (sameAxis)
                {
                    (minValue, maxValue) = FindExtremes();
                }
                else
                {
                    minValue = MinValues[axisIndex];
                    maxValue = MaxValues[axisIndex];
                }

                // The new extreme is saved under axisIndex, so with sameAxis it goes into slot 0.
                if (value >= maxValue)
                {
                    maxValue = value;
                    MaxValues[axisIndex] = maxValue;
                }
                else if (value <= minValue)
                {
                    minValue = value;
                    MinValues[axisIndex] = minValue;
                }
                // Pads each bound by 10% of its own magnitude. A range from 20 to 50 becomes 18 to
                // 55, and a minimum of -20 becomes -22.
                yAxisPlot.MinValue = minValue - Math.Abs(minValue/10);
                yAxisPlot.MaxValue = maxValue + Math.Abs(maxValue / 10);
                yAxisGrid.MinValue = minValue - Math.Abs(minValue / 10);
                yAxisGrid.MaxValue = maxValue + Math.Abs(maxValue / 10);
                // A flat series would otherwise get a zero-height or very thin range. A value of
                // 10 becomes 5 to 15.
                if (minValue == maxValue)
                {
                    yAxisPlot.MinValue = minValue - 5;
                    yAxisPlot.MaxValue = minValue + 5;
                    yAxisGrid.MinValue = minValue - 5;
                    yAxisGrid.MaxValue = minValue + 5;
                }
                int numberOfSeparatorSections = 5;
                // Four intervals give five lines. The range 18 to 55 gives a step of 9.25.
                double sectionStep = (yAxisPlot.MaxValue - yAxisPlot.MinValue) / (numberOfSeparatorSections-1);
                Separator sep = new Separator();
                Separator sep2 = new Separator();
                Separator sep3 = new Separator();
                sep.Step = sectionStep;
                yAxisPlot.Separator = sep;
                sep3.Step = sectionStep;
                yAxisGrid.Separator = sep3;
                double maxMinDif = yAxisPlot.MaxValue - yAxisPlot.MinValue;
                // The visible span sets the label precision. A span of 37 shows integers, a span
                // of 4 shows one decimal and a span of 0.8 shows two.
                if(maxMinDif <= 1)
                {
                    yAxisPlot.LabelFormatter = LabelFormatter3;
                    yAxisGrid.LabelFormatter = LabelFormatter3;
                }
                else if(maxMinDif <= 10)
                {
                    yAxisPlot.LabelFormatter = LabelFormatter2;
                    yAxisGrid.LabelFormatter = LabelFormatter2;
                }
                else
                {
                    yAxisPlot.LabelFormatter = LabelFormatter1;
                    yAxisGrid.LabelFormatter = LabelFormatter1;
                }
                // Only axis 0 on the plot chart draws horizontal lines, so at most one set
                // appears. The grid chart's Y separators stay off.
                if (axisIndex == 0)
                {
                    sep.IsEnabled = true;
                    sep3.IsEnabled = false;
                }
                else
                {
                    sep.IsEnabled = false;
                    sep3.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Builds "title [units]". Axis 0 titles get a leading newline, so "Level" with "m" becomes
        /// "\nLevel [m]". The text is written to both charts so their axis widths match.
        /// </summary>
        private void SetTitle(int axisIndex, string title, string units)
        {
            if (axisIndex == 0)
            {
                title = "\n" + title;
            }
            string text = title + " [" + units + "]";
            this.cartesianChart_plot.AxisY[axisIndex].Title = text;
            this.cartesianChart_grid.AxisY[axisIndex].Title = text;
        }

        /// <summary>
        /// Adds one row per series: a 50×2 swatch in the line colour and text found through a
        /// localization key looked up from the series title. Rows are appended without clearing, so
        /// each call adds a full set.
        /// </summary>
        public void AddLegend()
        {
            for (int i = 0; i < this.cartesianChart_plot.Series.Count; i++)
            {
                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                rect.Width = 50;
                rect.Height = 2;
                rect.Margin = new Thickness(0, 0, 5, 0);
                TextBlock text = new TextBlock();
                text.Foreground = Brushes.White;
                LineSeries lineSeries = (LineSeries)cartesianChart_plot.Series[i];
                rect.Fill = lineSeries.Stroke;
                string field_label_key = App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(lineSeries.Title, null);
                App_LocalizationProvider.SetContentID(text, field_label_key);

                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Horizontal;
                sp.Children.Add(rect);
                sp.Children.Add(text);
                this.stackpanel_legend.Children.Add(sp);
                // The legend's top margin depends on the series count: 20 for fewer than 3, -5 for
                // 3 or 4, and -20 for 5 or more. It is set on every pass of the loop with the same
                // result.
                if (this.cartesianChart_plot.Series.Count < 3)
                {
                    this.stackpanel_legend.Margin = new Thickness(25, 20, 0, 10);
                }
                else if(this.cartesianChart_plot.Series.Count >= 5)
                {
                    this.stackpanel_legend.Margin = new Thickness(25, -20, 0, 10);
                }
                else
                {
                    this.stackpanel_legend.Margin = new Thickness(25, -5, 0, 10);
                }
            }
        }

        /// <summary>
        /// Scales every slot, used or not, by the unit ratio. With a ratio of 2, a min of 2 and a
        /// max of 5 become 4 and 10.
        /// </summary>
        private void RecalculateMinMaxValues(double ratio)
        {
            for (var i = 0; i < this.MinValues.Count; i++)
            {
                this.MinValues[i] = ratio * this.MinValues[i];
                this.MaxValues[i] = ratio * this.MaxValues[i];
            }
        }

        /// <summary>
        /// Acts only when the data page has raised a recalculation flag. It converts the stored
        /// extremes and every plotted value of page by the ratio from pastUnits to currentUnits,
        /// then clears the flag so the conversion happens once. The axis 0 title is refreshed with
        /// currentUnits in every case.
        /// </summary>
        public void RecalculateGraphValues(Radar_PlotPage page, string title)
        {
            double serie;
            double ratio;
            if (RadarType == RadarTypeEnum.W)
            {
                if(W_DataPage.recalculateVelocityGraphValues == true)
                {
                    ratio = mw.GetUnitRatio(pastUnits, currentUnits, App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                    RecalculateMinMaxValues(ratio);
                    foreach (var s in page.cartesianChart_plot.Series)
                    {
                        LineSeries series1 = (LineSeries)s;
                        serie = 0;
                        series1 = TransformSeries(series1, ratio, serie);
                    }
                    W_DataPage.recalculateVelocityGraphValues = false;
                }
            }
            else if (RadarType == RadarTypeEnum.LX)
            {
                if (LX_DataPage.recalculateLevelGraphValues == true)
                {
                    ratio = mw.GetUnitRatio(pastUnits, currentUnits, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                    RecalculateMinMaxValues(ratio);
                    foreach (var s in page.cartesianChart_plot.Series)
                    {
                        LineSeries series1 = (LineSeries)s;
                        serie = 0;
                        series1 = TransformSeries(series1, ratio, serie);
                    }
                    LX_DataPage.recalculateLevelGraphValues = false;
                }
            }
            else if (RadarType == RadarTypeEnum.WL) 
            {
                // For the WL type, each raised flag applies its own ratio, from the velocity,
                // level or discharge unit tables, to all series and all slots.
                if (WL_DataPage.recalculateVelocityGraphValues == true)
                {
                    ratio = mw.GetUnitRatio(pastUnits, currentUnits, App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                    RecalculateMinMaxValues(ratio);
                    foreach (var s in page.cartesianChart_plot.Series)
                    {
                        LineSeries series1 = (LineSeries)s;
                        serie = 0;
                        series1 = TransformSeries(series1, ratio, serie);
                    }
                    WL_DataPage.recalculateVelocityGraphValues = false;
                }
                if (WL_DataPage.recalculateLevelGraphValues == true)
                {
                    ratio = mw.GetUnitRatio(pastUnits, currentUnits, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                    RecalculateMinMaxValues(ratio);
                    foreach (var s in page.cartesianChart_plot.Series)
                    {
                        LineSeries series1 = (LineSeries)s;
                        serie = 0;
                        series1 = TransformSeries(series1, ratio, serie);
                    }
                    WL_DataPage.recalculateLevelGraphValues = false;
                }
                if (WL_DataPage.recalculateDischargeGraphValues == true)
                {
                    ratio = mw.GetUnitRatio(pastUnits, currentUnits, App_MainWindow.DischargeUnitsDictionary, App_MainWindow.DischargeUnitsRatioDictionary);
                    RecalculateMinMaxValues(ratio);
                    foreach (var s in page.cartesianChart_plot.Series)
                    {
                        LineSeries series1 = (LineSeries)s;
                        serie = 0;
                        series1 = TransformSeries(series1, ratio, serie);
                    }
                    WL_DataPage.recalculateDischargeGraphValues = false;
                }
            }
            SetTitle(0, title, currentUnits);
        }

        /// <summary>
        /// Multiplies each stored value in place, writing it back into the chart's values so the
        /// line redraws. It returns the same series instance.
        /// </summary>
        private LineSeries TransformSeries(LineSeries series, double ratio, double maxValue)
        {
            for (int i = 0; i < series.Values.Count; i++)
            {
                series.Values[i] = ratio * (double)series.Values[i];
                if ((double)series.Values[i] >= maxValue)
                {
                    maxValue = (double)series.Values[i];
                }
            }
            return series;
        }

        /// <summary>
        /// Narrows the grid's X range to the last minutes5 units ending at now and sets the
        /// 1-minute label step. Example: 300 gives -300 to 0 with five divisions. The plot chart
        /// picks up the new AxisXMin on the next sample in AddValuesToSeries.
        /// </summary>
        private void button_5Clicked(object sender, RoutedEventArgs e)
        {
            AxisXMin = AxisXMax - minutes5;
            cartesianChart_grid.AxisX[0].MinValue = cartesianChart_grid.AxisX[0].MaxValue - minutes5;
            cartesianChart_grid.AxisX[0].Separator.Step = axisStep5;
            buttonClicked = ButtonClicked.Button5;
            // Rescans the extremes over the new window so the Y range fits only the visible data.
            ResetMinMaxValues(cartesianChart_plot);
            border_button_5.Background = HighlightBrush;
            border_button_15.Background = ButtonBrush;
            border_button_30.Background = ButtonBrush;
        }
        /// <summary>
        /// Same as the 5-minute handler, using the 15-minute length and 3-minute step.
        /// </summary>
        private void button_15Clicked(object sender, RoutedEventArgs e)
        {
            AxisXMin = AxisXMax - minutes15;
            cartesianChart_grid.AxisX[0].MinValue = cartesianChart_grid.AxisX[0].MaxValue - minutes15;
            cartesianChart_grid.AxisX[0].Separator.Step = axisStep15;
            buttonClicked = ButtonClicked.Button15;
            ResetMinMaxValues(cartesianChart_plot);
            border_button_15.Background = HighlightBrush;
            border_button_5.Background = ButtonBrush;
            border_button_30.Background = ButtonBrush;
        }

        /// <summary>
        /// Same as the 5-minute handler, using the full 30-minute window and 6-minute step.
        /// </summary>
        private void button_30Clicked(object sender, RoutedEventArgs e)
        {
            AxisXMin = AxisXMax - minutes30;
            cartesianChart_grid.AxisX[0].MinValue = cartesianChart_grid.AxisX[0].MaxValue - minutes30;
            cartesianChart_grid.AxisX[0].Separator.Step = axisStep30;
            buttonClicked = ButtonClicked.Button30;
            ResetMinMaxValues(cartesianChart_plot);
            border_button_30.Background = HighlightBrush;
            border_button_5.Background = ButtonBrush;
            border_button_15.Background = ButtonBrush;
        }

        /// <summary>
        /// Raises the button click on every plot in the shared panel, this one included, so all
        /// graphs switch window together. Every child must be a Frame holding a Radar_PlotPage.
        /// </summary>
        private void border_5_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            foreach (Frame frame in Stackpanel_graphs.Children)
            {
                (((Frame)frame).Content as Radar_PlotPage).button_5.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        /// <summary>
        /// Broadcasts the 15-minute choice to every plot in the panel.
        /// </summary>
        private void border_15_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            foreach (Frame frame in Stackpanel_graphs.Children)
            {
                (((Frame)frame).Content as Radar_PlotPage).button_15.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        /// <summary>
        /// Broadcasts the 30-minute choice to every plot in the panel.
        /// </summary>
        private void border_30_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            foreach (Frame frame in Stackpanel_graphs.Children)
            {
                (((Frame)frame).Content as Radar_PlotPage).button_30.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Hover highlight on the border_ elements. The selected state is shown separately on the
        /// border_button_ elements.
        /// </summary>
        private void border_5_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            border_5.Background = HighlightBrush;
        }

        private void border_15_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            border_15.Background = HighlightBrush;
        }

        private void border_30_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            border_30.Background = HighlightBrush;
        }

        /// <summary>
        /// Restores the idle background when the pointer leaves.
        /// </summary>
        private void border_5_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            border_5.Background = ButtonBrush;
        }

        private void border_15_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            border_15.Background = ButtonBrush;
        }

        private void border_30_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            border_30.Background = ButtonBrush;
        }
    }
}
