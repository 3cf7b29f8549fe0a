namespace StanIDE
{
    /// <summary>
    /// One sampled row, bound by the chart: Value1 is plotted, and Value2 is the X of a
    /// scatterplot.
    /// </summary>
    public class CTrial2
    {
        public double Value1 { get; set; }
        public double Value2 { get; set; }

        public CTrial2(double value1, double value2)
        {
            Value1 = value1;
            Value2 = value2;
        }
    }
}
