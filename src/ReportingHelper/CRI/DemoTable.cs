/*
 * Builds a new table named Demo on each call, so a caller may change it freely. It has one string
 * category column and two decimal columns.
 */
using System.Data;

namespace Allabex.DWH2.ReportingHelper.CRI
{
    /// <summary>
    /// Sample data for a chart's designer preview.
    /// </summary>
    public static class DemoTable
    {
        public static DataTable Table()
        {
            DataTable table = new DataTable("Demo");
            table.Columns.Add("Категория", typeof(string));
            table.Columns.Add("План", typeof(decimal));
            table.Columns.Add("Факт", typeof(decimal));
            // The m suffix makes the literals decimal, matching the column type.
            table.Rows.Add("Январь", 120m, 100m);
            table.Rows.Add("Февраль", 140m, 150m);
            table.Rows.Add("Март", 160m, 130m);
            table.Rows.Add("Апрель", 110m, 125m);
            return table;
        }
    }
}
