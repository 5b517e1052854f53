namespace Allabex.DWH2.ReportingHelper.CRI
{
    /// <summary>
    /// A data set column of a chart and whether the chart includes it.
    /// </summary>
    public class UltraChartColumn
    {
        public UltraChartColumn(string column, bool include)
        {
            Column = column;
            Include = include;
        }

        public string Column { get; set; }
        public bool Include { get; set; }
    }
}
