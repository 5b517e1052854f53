/*
 * Tests the gauge report item against the Sample definition and data. Properties go in as a
 * dictionary or through the designer's property instance, and the tests check the chosen value,
 * the scale, the preset or saved layout, and the XML written back. Render sets the properties,
 * report data and node before DrawImage, then reads the drawn gauge back through
 * GetPropertiesInstance. In the Sales data Amount is 100, 40 and 250 and Cost is 60, 30 and 100,
 * so the computed Margin is 40, 10 and 150.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using bribeLia.RDL.CRI;
using Infragistics.Win.UltraWinGauge;
using Xunit;

public class GaugeTests
{
    /// <summary>
    /// Only the field, row, filter, preset and layout vary between calls; the scale here is always
    /// 0 to 300 in steps of 50.
    /// </summary>
    static Dictionary<string, object> Properties(string field, int row, string filter, string preset = "Basic01", string layout = "")
    {
        return new Dictionary<string, object>
        {
            { "uGauge:DatasetName", "Sales" },
            { "uGauge:DataField", field },
            { "uGauge:RowNumber", row },
            { "uGauge:DatasetFilter", filter },
            { "uGauge:GaugeStart", "0" },
            { "uGauge:GaugeEnd", "300" },
            { "uGauge:GaugeInterval", "50" },
            { "uGauge:Preset", preset },
            { "uGauge:Layout", layout },
        };
    }

    /// <summary>
    /// Draws the gauge of the properties on the sample report; returns the gauge as it stands.
    /// </summary>
    static InfraUltraGauge Render(Dictionary<string, object> properties, Bitmap bm)
    {
        var doc = Sample.Definition();
        var gauge = new DwhUltraGauge();
        gauge.SetProperties(properties);
        gauge.Report = Sample.Report();
        gauge.Node = Sample.Item(doc);
        gauge.DrawImage(bm);
        // The fresh, empty CustomProperties element only serves to obtain the instance; the
        // assertions read the state that DrawImage left on it.
        return (InfraUltraGauge)gauge.GetPropertiesInstance(doc.CreateElement("CustomProperties"));
    }


    [Fact]
    public void DrawImageShowsTheScaleAndTheFieldOfTheChosenFilteredRow()
    {
        var bm = new Bitmap(200, 200);
        var inner = Render(Properties("Amount", 1, "Fields!Amount.Value > 50"), bm);

        // The filter Amount > 50 keeps North (100) and East (250). The zero-based row 1 is East,
        // so the value is 250.
        Assert.Equal(250, inner.GaugeValue);
        var scale = ((RadialGauge)inner.Gauges[0]).Scales[0];
        Assert.Equal(300, scale.Axis.EndValue);
        Assert.Equal(50, scale.Axis.TickmarkInterval);
        Assert.Equal(250, scale.Markers[0].Value);
        // Checks that drawing put red pixels on the bitmap, not only that the instance holds the
        // value.
        Assert.True(Sample.Has(bm, Color.Red));
    }

    [Fact]
    public void AComputedFieldIsEvaluatedOnTheRowPastTheFilter()
    {
        // Margin is computed per row. Past Amount > 50, row 1 is East with 250 − 100 = 150. Past
        // Region = South, row 0 is South with 40 − 30 = 10.
        Assert.Equal(150, Render(Properties("Margin", 1, "Fields!Amount.Value > 50"), new Bitmap(50, 50)).GaugeValue);
        Assert.Equal(10, Render(Properties("Margin", 0, "Fields!Region.Value = \"South\""), new Bitmap(50, 50)).GaugeValue);
    }

    [Fact]
    public void TooFewRowsOrAnUnknownFieldGiveZero()
    {
        // An unknown field gives 0, and so does a row number past the filtered rows. Amount > 50
        // leaves two rows, so row 2 is beyond the end. Only South matches its filter, so row 1 is
        // missing there too.
        Assert.Equal(0, Render(Properties("Renamed", 0, ""), new Bitmap(50, 50)).GaugeValue);
        Assert.Equal(0, Render(Properties("Amount", 2, "Fields!Amount.Value > 50"), new Bitmap(50, 50)).GaugeValue);
        Assert.Equal(0, Render(Properties("Margin", 1, "Fields!Region.Value = \"South\""), new Bitmap(50, 50)).GaugeValue);
    }

    [Fact]
    public void ASavedLayoutOverridesThePreset()
    {
        string layout = "<GaugePreset Name='P' Description='P'><DigitalGauge Text='' /></GaugePreset>";
        var inner = Render(Properties("Cost", 0, "", "Basic01", layout), new Bitmap(120, 60));

        // The saved layout holds one digital gauge and wins over the Basic01 preset. Its text
        // shows North's Cost, 60.
        Assert.Equal("60", ((DigitalGauge)inner.Gauges.Single()).Text);
        // Without a layout, the Linear01 preset alone decides the gauge type.
        Assert.IsType<LinearGauge>(Render(Properties("Cost", 0, "", "Linear01"), new Bitmap(50, 50)).Gauges.Single());
    }

    [Fact]
    public void TheDesignerRoundTripWritesThePropertiesLayoutAndCustomData()
    {
        var doc = Sample.Definition();
        var item = Sample.Item(doc);
        var props = (XmlElement)item["CustomProperties"];
        var gauge = new DwhUltraGauge();
        var template = new XmlDocument();
        template.LoadXml(gauge.GetCustomReportItemXml());
        props.InnerXml = template.DocumentElement["CustomProperties"].InnerXml;

        var inst = (InfraUltraGauge)gauge.GetPropertiesInstance(props);
        Assert.Equal("Basic01", inst.Preset);
        Assert.IsType<RadialGauge>(inst.Gauges.Single());

        inst.DataSetName = "Sales";
        inst.DataField = "Amount";
        inst.RowNumber = 2;
        // The leading '=' is stripped in the stored filter property but kept in the CustomData
        // value below.
        inst.DataFilter = "=Fields!Amount.Value > 10";
        inst.GaugeEnd = 500;
        inst.Preset = "Linear01";
        gauge.SetPropertiesInstance(props, inst);

        var written = Sample.NameValues(props.ChildNodes);
        Assert.Equal("Amount", written["uGauge:DataField"]);
        Assert.Equal("2", written["uGauge:RowNumber"]);
        Assert.Equal("Fields!Amount.Value > 10", written["uGauge:DatasetFilter"]);
        Assert.Equal("Linear01", written["uGauge:Preset"]);
        Assert.Equal("500", written["uGauge:GaugeEnd"]);
        // Changing the preset also rewrites the stored layout to that preset's gauge.
        Assert.Contains("<LinearGauge>", written["uGauge:Layout"]);

        var data = item["CustomData"];
        Assert.Equal("=Rnd()", data.SelectSingleNode("DataRowGroupings/DataGroupings/DataGrouping/Grouping/GroupExpressions/GroupExpression").InnerText);
        var values = data.SelectNodes("DataRows/DataRow/DataCell/DataValue").Cast<XmlNode>().Select(n => n["Value"].InnerText);
        // CustomData gets one data value per Sales field, in definition order, followed by the
        // filter expression.
        Assert.Equal(new[] { "=Fields!Region.Value", "=Fields!Amount.Value", "=Fields!Cost.Value", "=Fields!Margin.Value", "=Fields!Amount.Value > 10" }, values);
        Assert.Equal("Sales", data["DataSetName"].InnerText);

        // A new item reading the same node gets back the row number and the linear layout.
        var again = (InfraUltraGauge)new DwhUltraGauge().GetPropertiesInstance(props);
        Assert.Equal(2, again.RowNumber);
        Assert.IsType<LinearGauge>(again.Gauges.Single());
    }

    [Fact]
    public void DrawDesignerImageShowsTheSampleValue()
    {
        var gauge = new DwhUltraGauge();
        gauge.SetProperties(Properties("Amount", 0, ""));
        var bm = new Bitmap(100, 100);
        gauge.DrawDesignerImage(bm);

        var inner = (InfraUltraGauge)gauge.GetPropertiesInstance(new XmlDocument().CreateElement("CustomProperties"));
        // With no report data set, the designer drawing puts the marker at 67.5 on a scale ending
        // at 100, not at the configured end of 300.
        Assert.Equal(67.5, ((RadialGauge)inner.Gauges[0]).Scales[0].Markers[0].Value);
        Assert.Equal(100, ((RadialGauge)inner.Gauges[0]).Scales[0].Axis.EndValue);
        Assert.True(Sample.Has(bm, Color.Red));
    }

    [Fact]
    public void ThePropertyGridListsPresetsDataSetsAndFields()
    {
        var doc = Sample.Definition();
        var inst = (InfraUltraGauge)new DwhUltraGauge().GetPropertiesInstance(Sample.Item(doc)["CustomProperties"]);
        inst.DataSetName = "Sales";
        var grid = TypeDescriptor.GetProperties(inst);
        var context = new GridContext(inst);

        // Preset offers three names. DataSetName lists both data sets of the definition, and
        // DataField lists the fields of the chosen Sales set, the computed Margin included.
        Assert.Equal(new object[] { "Basic01", "Linear01", "Digital01" }, grid["Preset"].Converter.GetStandardValues(context).Cast<object>());
        Assert.Equal(new object[] { "Other", "Sales" }, grid["DataSetName"].Converter.GetStandardValues(context).Cast<object>());
        Assert.Equal(new object[] { "Region", "Amount", "Cost", "Margin" }, grid["DataField"].Converter.GetStandardValues(context).Cast<object>());
        inst.DataFilter = "=Fields!Amount.Value > 50";
        // GetPropertyName maps a category and a display name to the property, here the filter.
        Assert.Equal(inst.DataFilter, inst.GetPropertyValue(inst.GetPropertyName("Данные", "Фильтр")));

        grid["Preset"].SetValue(inst, "Digital01");
        Assert.IsType<DigitalGauge>(inst.Gauges.Single());
    }

    [Fact]
    public void StartWizardKeepsWhatTheDesignerChanged()
    {
        var gauge = new DwhUltraGauge();
        gauge.SetProperties(Properties("Amount", 0, ""));
        Modal.OnNext(form =>
        {
            // The wizard form hosts a property grid whose selected object is the gauge being
            // edited. A gauge added there survives OK, so the count becomes 2.
            var edited = (UltraGauge)Modal.Find<PropertyGrid>(form).SelectedObject;
            edited.Gauges.Add(new DigitalGauge());
            Modal.Close(form, DialogResult.OK);
        });

        Assert.True(gauge.StartWizard());
        var inner = (InfraUltraGauge)gauge.GetPropertiesInstance(new XmlDocument().CreateElement("CustomProperties"));
        Assert.Equal(2, inner.Gauges.Count);
    }
}
