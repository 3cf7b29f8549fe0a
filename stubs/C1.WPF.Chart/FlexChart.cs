// Stand-in for ComponentOne FlexChart for WPF, a chart renderer that no package registry here
// serves: written from StanIDE's own calls, it keeps what it is given and draws nothing.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using C1.Chart;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.Chart")]

namespace C1.Chart
{
    public enum ChartType
    {
        Line,
        Histogram,
        Scatter
    }

    public enum HistogramAppearance
    {
        Histogram,
        Polygon
    }
}

namespace C1.WPF.Chart
{
    public class C1FlexChart : Control
    {
        public IEnumerable ItemsSource { get; set; }
        public ChartType ChartType { get; set; }
        public List<Series> Series { get; } = new List<Series>();
        public ChartAxis AxisX { get; } = new ChartAxis();

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }
    }

    public class ChartAxis
    {
        public string Format { get; set; }
    }

    public class Series
    {
        public string Binding { get; set; }
        public string BindingX { get; set; }
        public ChartStyle Style { get; set; }
    }

    public class Histogram : Series
    {
        public HistogramAppearance AppearanceType { get; set; }
        public ChartStyle FrequencyPolygonStyle { get; set; }
    }

    public class ChartStyle
    {
        public Brush Stroke { get; set; }
    }
}
