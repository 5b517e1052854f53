/*
 * Drives DwhUltraChart the way a report host does: SetProperties with the four uChart custom
 * properties, then Report and Node from the Sample data, then DrawImage, GetObject or the designer
 * calls. After a draw, Inner passes an empty CustomProperties element to GetPropertiesInstance,
 * and the tests rely on it handing back the item's current chart, so they can check the data
 * table, column flags and titles that chart was given. Dialogs from StartWizard and the columns
 * editor are answered by a handler queued with Modal.OnNext before the call that opens them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Allabex.DWH2.ReportingHelper.CRI;
using bribeLia.RDL.CRI;
using Xunit;

public class ChartTests
{
    /// <summary>
    /// The top title expression as it reads once the XML is unescaped; TitleTop keeps this text
    /// even after a draw has evaluated it.
    /// </summary>
    const string Top = "=\"Top \" & Fields!Region.Value";
    /// <summary>
    /// Kept XML-escaped (&amp;amp;), the way the layout property holds it; TitleLeft and TitleRight
    /// are empty.
    /// </summary>
    const string Layout = "<UltraChart Name='Layout' Description='' ModelStyle='CustomLinear'>"
        + "<TitleTop>=\"Top \" &amp; Fields!Region.Value</TitleTop><TitleBottom>Bottom</TitleBottom><TitleLeft /><TitleRight /></UltraChart>";

    static Dictionary<string, object> Properties(string filter, string columns, string layout = Layout)
    {
        return new Dictionary<string, object>
        {
            { "uChart:DatasetName", "Sales" },
            { "uChart:DatasetFilter", filter },
            { "uChart:ColumnsList", columns },
            { "uChart:Layout", layout },
        };
    }

    /// <summary>
    /// The item as the host sets it up on the sample report, before it draws.
    /// </summary>
    static DwhUltraChart Chart(XmlDocument doc, string filter, string columns, string layout = Layout, int rows = 3)
    {
        // This order matters for GetObject, which gives null before Report and Node are set.
        var chart = new DwhUltraChart();
        chart.SetProperties(Properties(filter, columns, layout));
        chart.Report = Sample.Report(rows);
        chart.Node = Sample.Item(doc);
        return chart;
    }

    /// <summary>
    /// The item's chart, as it stands, through the designer's door with no properties to load.
    /// </summary>
    static InfraUltraChart Inner(DwhUltraChart chart, XmlDocument doc)
    {
        return (InfraUltraChart)chart.GetPropertiesInstance(doc.CreateElement("CustomProperties"));
    }


    [Fact]
    public void DrawImageDrawsTheFilteredRowsWithComputedFieldsIncludedColumnsAndEvaluatedTitles()
    {
        var doc = Sample.Definition();
        var bm = new Bitmap(300, 200);
        // The filter has no leading equals sign; Region is flagged in, Cost out, and Amount and
        // Margin are not listed.
        var chart = Chart(doc, "Fields!Amount.Value > 50", "Region=True;Cost=False");
        chart.DrawImage(bm);
        var inner = Inner(chart, doc);
        var table = (DataTable)inner.DataSource;

        // Amount > 50 drops South and leaves North and East in report order.
        Assert.Equal(new object[] { "North", "East" }, table.Rows.Cast<DataRow>().Select(r => r["Region"]));
        // Margin is the computed field Amount minus Cost, filled in per row: 100 - 60 = 40 for
        // North, 250 - 100 = 150 for East.
        Assert.Equal(new object[] { 40m, 150m }, table.Rows.Cast<DataRow>().Select(r => r["Margin"]));
        // Flags in field order Region, Amount, Cost, Margin: a field missing from the list stays
        // included, so only Cost is false.
        Assert.Equal(new[] { true, true, false, true }, inner.Columns.Select(c => c.Include));
        Assert.Equal(Top, inner.TitleTop.Text);
        Assert.Equal("Bottom", inner.TitleBottom.Text);
        // Two series are drawn, Amount and Margin, in the first two colours; Cost would add a third.
        Assert.True(Sample.Has(bm, Color.SteelBlue));
        Assert.True(Sample.Has(bm, Color.IndianRed));
        Assert.False(Sample.Has(bm, Color.SeaGreen));
    }

    [Fact]
    public void EachDrawEvaluatesTheTitleAgainAndNoRowsLeaveItEmpty()
    {
        // Written escaped because it is searched for inside the escaped Layout string.
        string top = "=\"Top \" &amp; Fields!Region.Value";
        var doc = Sample.Definition();
        var chart = Chart(doc, "", "");
        var first = new Bitmap(300, 200);
        var shown = new Bitmap(300, 200);
        chart.DrawImage(first);
        // A chart whose title is the literal text Top North draws the same picture, so the
        // expression was evaluated against the first row, North.
        Chart(doc, "", "", Layout.Replace(top, "Top North")).DrawImage(shown);
        Assert.True(Sample.Same(shown, first));

        // The same item gets a report with no rows and draws again; the title must now come out
        // empty.
        chart.Report = Sample.Report(0);
        var second = new Bitmap(300, 200);
        chart.DrawImage(second);
        Chart(doc, "", "", Layout.Replace(top, ""), 0).DrawImage(shown);
        Assert.True(Sample.Same(shown, second));
        // Guards the comparisons above: the two draws really differ.
        Assert.False(Sample.Same(first, second));
    }

    [Fact]
    public void GetObjectSnapshotsColumnsTypesAndFilteredRows()
    {
        var doc = Sample.Definition();
        // This filter keeps its leading equals sign and compares with a quoted string; it must
        // filter like the bare form.
        var chart = Chart(doc, "=Fields!Region.Value <> \"South\"", "Cost=False");

        var snapshot = (DwhUltraChart.ChartFields)chart.GetObject(320, 240);

        Assert.Equal(320, snapshot.width);
        // The layout text is passed through unchanged.
        Assert.Equal(Layout, snapshot.loadLayout);
        Assert.Equal(new[] { "Region", "Amount", "Cost", "Margin" }, snapshot.cols_names);
        // Types are given as full type names; the computed Margin is decimal.
        Assert.Equal("System.Decimal", snapshot.cols_types[3]);
        Assert.Equal(new[] { true, true, false, true }, snapshot.cols.Select(c => c.Include));
        // Rows keep every field, Cost's 60 too, although Cost is excluded from the chart: Include
        // marks columns only.
        Assert.Equal(new object[] { "North", 100m, 60m, 40m }, snapshot.rows_data[0]);
        Assert.Equal(new object[] { "East", 250m, 100m, 150m }, snapshot.rows_data[1]);
        Assert.Equal(2, snapshot.rows_data.Count);
    }

    [Fact]
    public void GetObjectIsNullUntilTheReportAndNodeAreSet()
    {
        var chart = new DwhUltraChart();
        chart.SetProperties(Properties("", ""));
        // Without Report and Node the snapshot is null rather than an exception.
        Assert.Null(chart.GetObject(10, 10));
    }

    [Fact]
    public void AnEmptyFilterKeepsEveryRowAndAnUnparsableFlagExcludesTheColumn()
    {
        var doc = Sample.Definition();
        // Amount carries a flag that isn't a boolean, Cost has no flag and Region an empty one.
        var chart = Chart(doc, "", "Amount=yes;Cost;Region=");
        chart.DrawImage(new Bitmap(100, 100));
        var inner = Inner(chart, doc);

        Assert.Equal(3, ((DataTable)inner.DataSource).Rows.Count);
        // Only the unparsable yes excludes its column; Cost without a flag and Region with an
        // empty one stay included.
        Assert.Equal(new[] { true, false, true, true }, inner.Columns.Select(c => c.Include));
    }

    [Fact]
    public void TheDesignerRoundTripWritesThePropertiesAndTheCustomData()
    {
        var doc = Sample.Definition();
        var item = Sample.Item(doc);
        var props = (XmlElement)item["CustomProperties"];
        // The properties come in another order than they are written; the filter keeps its equals
        // sign, with > escaped.
        props.InnerXml = "<CustomProperty><Name>uChart:ColumnsList</Name><Value>Cost=False</Value></CustomProperty>"
            + "<CustomProperty><Name>uChart:DatasetName</Name><Value>Sales</Value></CustomProperty>"
            + "<CustomProperty><Name>uChart:DatasetFilter</Name><Value>=Fields!Amount.Value &gt; 50</Value></CustomProperty>"
            + "<CustomProperty><Name>uChart:Layout</Name><Value>" + System.Security.SecurityElement.Escape(Layout) + "</Value></CustomProperty>";

        // A fresh item with no SetProperties call, so everything it shows is read from the
        // element.
        var chart = new DwhUltraChart();
        var inst = (InfraUltraChart)chart.GetPropertiesInstance(props);
        Assert.Equal("Sales", inst.DataSetName);
        Assert.Equal(new[] { true, true, false, true }, inst.Columns.Select(c => c.Include));
        Assert.StartsWith("=\"Top \"", inst.TitleTop.Text);

        // Cost goes in, Margin out and a right title is set, then all is written back to the same
        // element.
        inst.Columns[2].Include = true;
        inst.Columns[3].Include = false;
        inst.TitleRight.Text = "Right";
        chart.SetPropertiesInstance(props, inst);

        var written = Sample.NameValues(props.ChildNodes);
        Assert.Equal("Sales", written["uChart:DatasetName"]);
        // The property is written without the filter's leading equals sign.
        Assert.Equal("Fields!Amount.Value > 50", written["uChart:DatasetFilter"]);
        // Every field is listed in field order with an explicit flag, those left unlisted before
        // included.
        Assert.Equal("Region=True;Amount=True;Cost=True;Margin=False", written["uChart:ColumnsList"]);
        Assert.Contains("Right", written["uChart:Layout"]);
        Assert.Contains("Right", written["uChart:Preset"]);

        var data = item["CustomData"];
        // The custom data groups rows on Region under a fixed grouping name.
        Assert.Equal("=Fields!Region.Value", data.SelectSingleNode("DataRowGroupings/DataGroupings/DataGrouping/Grouping/GroupExpressions/GroupExpression").InnerText);
        Assert.Equal("DwhUltraChartControl_RowGrouping_Item1", ((XmlElement)data.SelectSingleNode("DataRowGroupings/DataGroupings/DataGrouping/Grouping")).GetAttribute("Name"));
        var values = Sample.NameValues(data.SelectNodes("DataRows/DataRow/DataCell/DataValue"));
        Assert.Equal("=Fields!Margin.Value", values["Margin"]);
        // In the custom data the filter keeps its equals sign, unlike the property.
        Assert.Equal("=Fields!Amount.Value > 50", values["Field:DataFilter"]);
        // Titles are written as expressions: the plain text Right becomes =Right, and an empty
        // title becomes an empty string literal.
        Assert.Equal("=Right", values["Field:TitleRight"]);
        Assert.Equal("=\"\"", values["Field:TitleLeft"]);
        Assert.Equal("Sales", data["DataSetName"].InnerText);
        // The CustomData element is written once, not appended again.
        Assert.Single(item.ChildNodes.Cast<XmlNode>(), n => n.Name == "CustomData");
    }

    [Fact]
    public void DrawDesignerImageDrawsTheDemoTable()
    {
        var bm = new Bitmap(200, 150);
        // A bare item, with no properties or report, still draws demo data in the first two series
        // colours.
        new DwhUltraChart().DrawDesignerImage(bm);
        Assert.True(Sample.Has(bm, Color.SteelBlue));
        Assert.True(Sample.Has(bm, Color.IndianRed));
    }

    [Fact]
    public void StartWizardKeepsWhatTheDesignerChanged()
    {
        var doc = Sample.Definition();
        var chart = new DwhUltraChart();
        chart.SetProperties(Properties("", ""));
        Modal.OnNext(form =>
        {
            // The wizard's PropertyGrid edits the item's chart itself, so the change is visible
            // through Inner.
            var edited = (Infragistics.Win.UltraWinChart.UltraChart)Modal.Find<PropertyGrid>(form).SelectedObject;
            edited.TitleLeft.Text = "Edited";
            Modal.Close(form, DialogResult.OK);
        });

        Assert.True(chart.StartWizard());
        Assert.Equal("Edited", Inner(chart, doc).TitleLeft.Text);
    }

    [Fact]
    public void ThePropertyGridOffersTheDataSetsAndEditsTheColumns()
    {
        var doc = Sample.Definition();
        var props = (XmlElement)Sample.Item(doc)["CustomProperties"];
        props.InnerXml = "<CustomProperty><Name>uChart:DatasetName</Name><Value>Sales</Value></CustomProperty>";
        var inst = (InfraUltraChart)new DwhUltraChart().GetPropertiesInstance(props);
        var grid = TypeDescriptor.GetProperties(inst);

        // The standard values are the definition's data set names.
        var dataSets = grid["DataSetName"].Converter.GetStandardValues(new GridContext(inst));
        Assert.Equal(new object[] { "Other", "Sales" }, dataSets.Cast<object>());
        inst.DataFilter = "=Fields!Amount.Value > 50";
        // The designer's category and display name for the filter resolve to a property name whose
        // value is DataFilter.
        Assert.Equal(inst.DataFilter, inst.GetPropertyValue(inst.GetPropertyName("Данные", "Фильтр")));

        var editor = (UITypeEditor)grid["Columns"].GetEditor(typeof(UITypeEditor));
        Modal.OnNext(form =>
        {
            Modal.Find<CheckedListBox>(form).SetItemChecked(1, false);
            Modal.Close(form, DialogResult.OK);
        });
        // With no columns list every field started included, so unchecking the second item leaves
        // only Amount false.
        var columns = (List<UltraChartColumn>)editor.EditValue(new GridContext(inst), null, inst.Columns);
        Assert.Equal(new[] { true, false, true, true }, columns.Select(c => c.Include));
    }
}
