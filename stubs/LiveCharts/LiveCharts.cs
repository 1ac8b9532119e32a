// Stand-in for the LiveCharts charting library (not served by the package registry).
// A chart is a renderer: these types only keep the series, axes, sections and values that the
// program sets, with the members that the program calls; nothing is drawn.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts
{
    public enum AxisPosition { LeftBottom, RightTop }

    /// <summary>The values of one series.</summary>
    public interface IChartValues : IList { }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public ChartValues() { }
        public ChartValues(System.Collections.Generic.IEnumerable<T> items) : base(items) { }
    }

    public class SeriesCollection : ObservableCollection<LiveCharts.Definitions.Series.ISeriesView> { }
}

namespace LiveCharts.Defaults
{
    public class ObservablePoint
    {
        public ObservablePoint() { }
        public ObservablePoint(double x, double y) { X = x; Y = y; }
        /// <summary>
        /// X and Y are plain properties in this stub; LiveCharts' ObservablePoint raises a change
        /// notification on each set so that the chart updates the point.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
    }
}

// A namespace of a referenced assembly is only seen when it holds a type, so each one the
// program imports gets the type that the real library declares there.
namespace LiveCharts.Charts { public abstract class ChartCore { } }
namespace LiveCharts.Helpers { public static class Extentions { } }
namespace LiveCharts.Definitions.Charts { public interface IChartView { } }
namespace LiveCharts.Definitions.Series
{
    /// <summary>A series as the chart sees it.</summary>
    public interface ISeriesView
    {
        IChartValues Values { get; set; }
        string Title { get; set; }
    }
}
namespace LiveCharts.Wpf.Charts { }

namespace LiveCharts.Wpf.Charts.Base
{
    /// <summary>Base of the chart controls: keeps the series and the axes.</summary>
    public class Chart : Control
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(SeriesCollection), typeof(Chart), new PropertyMetadata(null));
        public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register(
            nameof(AxisX), typeof(AxesCollection), typeof(Chart), new PropertyMetadata(null));
        public static readonly DependencyProperty AxisYProperty = DependencyProperty.Register(
            nameof(AxisY), typeof(AxesCollection), typeof(Chart), new PropertyMetadata(null));

        public Chart()
        {
            SetCurrentValue(SeriesProperty, new SeriesCollection());
            SetCurrentValue(AxisXProperty, new AxesCollection());
            SetCurrentValue(AxisYProperty, new AxesCollection());
        }

        public SeriesCollection Series { get => (SeriesCollection)GetValue(SeriesProperty); set => SetValue(SeriesProperty, value); }
        public AxesCollection AxisX { get => (AxesCollection)GetValue(AxisXProperty); set => SetValue(AxisXProperty, value); }
        public AxesCollection AxisY { get => (AxesCollection)GetValue(AxisYProperty); set => SetValue(AxisYProperty, value); }
        /// <summary>
        /// DataTooltip, DisableAnimations and Hoverable are plain properties in this stub, where
        /// LiveCharts declares them as dependency properties; a XAML binding to them works there
        /// but not here.
        /// </summary>
        public UserControl DataTooltip { get; set; }
        public bool DisableAnimations { get; set; }
        public bool Hoverable { get; set; } = true;
    }
}

namespace LiveCharts.Wpf
{
    public class CartesianChart : LiveCharts.Wpf.Charts.Base.Chart { }

    public class Separator : FrameworkElement
    {
        public double Step { get; set; } = double.NaN;
        public Brush Stroke { get; set; }
        public DoubleCollection StrokeDashArray { get; set; }
        public double StrokeThickness { get; set; } = 1;
    }

    public class AxisSection : FrameworkElement
    {
        public double Value { get; set; }
        public double SectionWidth { get; set; }
        public Brush Stroke { get; set; }
        public Brush Fill { get; set; }
        public DoubleCollection StrokeDashArray { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class SectionsCollection : ObservableCollection<AxisSection> { }

    public class Axis : FrameworkElement
    {
        public string Title { get; set; }
        public AxisPosition Position { get; set; }
        public double MinValue { get; set; } = double.NaN;
        public double MaxValue { get; set; } = double.NaN;
        public bool ShowLabels { get; set; } = true;
        public Func<double, string> LabelFormatter { get; set; }
        public Separator Separator { get; set; } = new Separator();
        public SectionsCollection Sections { get; set; } = new SectionsCollection();
        public double FontSize { get; set; } = 11;
        public Brush Foreground { get; set; }
    }

    public class AxesCollection : ObservableCollection<Axis> { }

    public class LineSeries : FrameworkElement, LiveCharts.Definitions.Series.ISeriesView
    {
        public IChartValues Values { get; set; }
        public string Title { get; set; }
        public Brush Stroke { get; set; }
        public Brush Fill { get; set; }
        public double StrokeThickness { get; set; } = 2;
        /// <summary>
        /// LineSmoothness starts at 0 in this stub, which would mean straight segments; in
        /// LiveCharts a line series defaults to 0.7.
        /// </summary>
        public double LineSmoothness { get; set; }
        public Geometry PointGeometry { get; set; }
        public int ScalesYAt { get; set; }
        public int ScalesXAt { get; set; }
    }
}
