// Stand-in for the report engine host's expressions. It has no expression engine of its own: the
// RDL text is rewritten for System.Data's DataColumn.Expression, which evaluates it.
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace bribeLia.RDL
{
    public interface IExpr
    {
        object Evaluate(Report report, Row row);
    }

    internal class Expr : IExpr
    {
        private const string ResultColumn = "__expr";
        private readonly DataTable table;

        /// <summary>
        /// Throws where DataColumn.Expression can't take the rewritten text.
        /// </summary>
        public Expr(string rdl, DataTable source)
        {
            table = source.Clone();
            foreach (DataColumn c in table.Columns)
            {
                c.Expression = "";
            }
            table.Columns.Add(ResultColumn, typeof(object), Rewrite(rdl));
        }

        /// <summary>
        /// "=Fields!A.Value &amp; \"x\"" becomes "[A] + 'x'".
        /// </summary>
        public static string Rewrite(string rdl)
        {
            string text = rdl.TrimStart().TrimStart('=');
            return Regex.Replace(text, "\"([^\"]*)\"|Fields!(\\w+)\\.Value|&", m =>
                m.Groups[1].Success ? "'" + m.Groups[1].Value.Replace("'", "''") + "'"
                : m.Groups[2].Success ? "[" + m.Groups[2].Value + "]" : "+");
        }

        public object Evaluate(Report report, Row row)
        {
            table.Rows.Clear();
            table.ImportRow(row.DataRow);
            object value = table.Rows[0][ResultColumn];
            return value == DBNull.Value ? null : value;
        }
    }
}
