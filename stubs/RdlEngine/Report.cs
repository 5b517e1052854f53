// Stand-in for the report engine host's Report: the data of a rendered report, one DataTable per
// report data set. Not the real engine; just what lets the custom report items run.
using System;
using System.Collections.Generic;
using System.Data;

namespace bribeLia.RDL
{
    public class Report
    {
        private readonly DataSet data;

        /// <summary>
        /// One DataTable per report data set, named like it, its columns in the report's field
        /// order.
        /// </summary>
        public Report(DataSet data)
        {
            this.data = data;
        }

        public List<Row> GetRows(string dataSetName)
        {
            List<Row> rows = new List<Row>();
            foreach (DataRow r in data.Tables[dataSetName].Rows)
            {
                rows.Add(new Row(r));
            }
            return rows;
        }

        /// <summary>
        /// Each row's values in field order; a field with no value (a computed one) is null.
        /// </summary>
        public List<object[]> GetCacheData(string dataSetName)
        {
            List<object[]> rows = new List<object[]>();
            foreach (DataRow r in data.Tables[dataSetName].Rows)
            {
                object[] values = r.ItemArray;
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] == DBNull.Value) values[i] = null;
                }
                rows.Add(values);
            }
            return rows;
        }

        /// <summary>
        /// Returns null where the text can't be handled.
        /// </summary>
        public IExpr CreateNewExpression(string expr, string dataSetName)
        {
            try
            {
                return new Expr(expr, data.Tables[dataSetName]);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
