// Stand-in for LiveCharts 0.9 (not served by any registry), written from its callers in 001
// (CustomersLegend, CustomersTooltip): the interfaces a custom chart legend and tooltip implement,
// and the data the chart hands them. No chart draws here.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace LiveCharts
{
    /// <summary>
    /// Which points a tooltip shows (the caller only holds the value the chart sets).
    /// </summary>
    public enum TooltipSelectionMode
    {
    }

    /// <summary>
    /// One point of a series (the tooltip shows its Y).
    /// </summary>
    public class ChartPoint
    {
        public double Y { get; set; }
    }
}

namespace LiveCharts.Wpf
{
    /// <summary>
    /// What a legend shows for one series.
    /// </summary>
    public class SeriesViewModel
    {
        public string Title { get; set; }
        public Brush Stroke { get; set; }
        public Brush Fill { get; set; }
    }

    /// <summary>
    /// One point under the pointer, with its series.
    /// </summary>
    public class DataPointViewModel
    {
        public SeriesViewModel Series { get; set; }
        public ChartPoint ChartPoint { get; set; }
    }

    /// <summary>
    /// What a tooltip shows.
    /// </summary>
    public class TooltipData
    {
        public List<DataPointViewModel> Points { get; set; }
    }

    public interface IChartLegend : INotifyPropertyChanged
    {
        List<SeriesViewModel> Series { get; set; }
    }

    public interface IChartTooltip : INotifyPropertyChanged
    {
        TooltipData Data { get; set; }
        TooltipSelectionMode? SelectionMode { get; set; }
    }
}
