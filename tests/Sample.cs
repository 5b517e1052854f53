using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Xml;
using bribeLia.RDL;

/// <summary>
/// A small report definition and the data of its data set Sales: Region, Amount, Cost and the
/// computed Margin.
/// </summary>
static class Sample
{
    public const string Rdl =
        "<Report xmlns='http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition'"
        + " xmlns:rd='http://schemas.microsoft.com/SQLServer/reporting/reportdesigner'>"
        + "<DataSets><DataSet Name='Other'><Fields><Field Name='X'><DataField>X</DataField></Field></Fields></DataSet>"
        + "<DataSet Name='Sales'><Fields>"
        + "<Field Name='Region'><DataField>Region</DataField><rd:TypeName>System.String</rd:TypeName></Field>"
        + "<Field Name='Amount'><DataField>Amount</DataField><rd:TypeName>System.Decimal</rd:TypeName></Field>"
        + "<Field Name='Cost'><DataField>Cost</DataField><rd:TypeName>System.Decimal</rd:TypeName></Field>"
        + "<Field Name='Margin'><Value>=Fields!Amount.Value-Fields!Cost.Value</Value><rd:TypeName>System.Decimal</rd:TypeName></Field>"
        + "</Fields></DataSet></DataSets>"
        + "<Body><ReportItems><CustomReportItem Name='Item1'><Type>T</Type><CustomProperties/></CustomReportItem></ReportItems></Body>"
        + "</Report>";

    public static XmlDocument Definition()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Rdl);
        return doc;
    }

    /// <summary>
    /// The CustomReportItem element of the definition.
    /// </summary>
    public static XmlElement Item(XmlDocument doc)
    {
        return (XmlElement)doc.GetElementsByTagName("CustomReportItem")[0];
    }

    /// <summary>
    /// The data with its first rows only: North, South and East.
    /// </summary>
    public static Report Report(int rows = 3)
    {
        DataSet ds = new DataSet();
        DataTable t = ds.Tables.Add("Sales");
        t.Columns.Add("Region", typeof(string));
        t.Columns.Add("Amount", typeof(decimal));
        t.Columns.Add("Cost", typeof(decimal));
        t.Columns.Add("Margin", typeof(decimal));
        object[][] data = { new object[] { "North", 100m, 60m, null }, new object[] { "South", 40m, 30m, null }, new object[] { "East", 250m, 100m, null } };
        foreach (object[] row in data.Take(rows)) t.Rows.Add(row);
        return new Report(ds);
    }

    /// <summary>
    /// Each node's Name and Value, as the item writes its properties and data values.
    /// </summary>
    public static Dictionary<string, string> NameValues(XmlNodeList nodes)
    {
        return nodes.Cast<XmlNode>().ToDictionary(n => n["Name"].InnerText, n => n["Value"].InnerText);
    }

    public static bool Same(Bitmap a, Bitmap b)
    {
        for (int x = 0; x < a.Width; x++)
            for (int y = 0; y < a.Height; y++)
                if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
        return true;
    }

    /// <summary>
    /// Whether the colour was drawn anywhere on the bitmap.
    /// </summary>
    public static bool Has(Bitmap bm, Color c)
    {
        for (int x = 0; x < bm.Width; x++)
            for (int y = 0; y < bm.Height; y++)
                if (bm.GetPixel(x, y).ToArgb() == c.ToArgb()) return true;
        return false;
    }
}
