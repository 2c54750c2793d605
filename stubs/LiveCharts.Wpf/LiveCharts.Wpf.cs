// Stand-in for LiveCharts.Wpf, a chart renderer not served by NuGet: it holds the series, values
// and axis labels it is given and draws nothing. What the XAML binds are dependency properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts
{
    /// <summary>
    /// LiveCharts' ZoomingOptions also has Y and Xy; this stub has only None and X.
    /// </summary>
    public enum ZoomingOptions { None, X }

    public enum StackMode { Values, Percentage }

    public class SeriesCollection : List<Wpf.Series> { }

    public class ChartValues<T> : List<T> { }
}

namespace LiveCharts.Wpf
{
    public class CartesianChart : Control
    {
        public SeriesCollection Series { get; set; } = new SeriesCollection();
        public List<Axis> AxisX { get; set; } = new List<Axis>();
        public List<Axis> AxisY { get; set; } = new List<Axis> { new Axis() };
        public ZoomingOptions Zoom { get; set; }
    }

    public class Separator
    {
        public double Step { get; set; }
    }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelFormatterProperty = DependencyProperty.Register("LabelFormatter", typeof(Func<double, string>), typeof(Axis));

        public Func<double, string> LabelFormatter { get { return (Func<double, string>)GetValue(LabelFormatterProperty); } set { SetValue(LabelFormatterProperty, value); } }
        public IList<string> Labels { get; set; }
        public Separator Separator { get; set; } = new Separator();
        /// <summary>
        /// Defaults to 0 here; in LiveCharts it defaults to NaN, which lets the axis choose its own
        /// minimum.
        /// </summary>
        public double MinValue { get; set; }
    }

    public class Series : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Series));
        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register("Values", typeof(IList), typeof(Series));

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public IList Values { get { return (IList)GetValue(ValuesProperty); } set { SetValue(ValuesProperty, value); } }
    }

    public class ColumnSeries : Series { }

    public class StackedColumnSeries : Series
    {
        public StackMode StackMode { get; set; }
    }

    public class LineSeries : Series
    {
        public double LineSmoothness { get; set; }
    }
}
