/*
 * Tests the equation report item by giving it a CustomProperties node or a property dictionary,
 * then checking what it reads, writes back and draws. Properties builds a sample definition whose
 * one custom property holds the equation text. GetPropertiesInstance binds an editable instance to
 * that node, so later sets on the instance land in the XML. Dialog tests register a Modal answer
 * before the call that shows the form, because that call blocks until the form closes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using Allabex.DWH2.ReportingHelperWin.CRI;
using bribeLia.RDL.CRI;
using Xunit;

public class FormulaTests
{
    /// <summary>
    /// Replaces whatever the item's CustomProperties held with exactly one CustomProperty, so
    /// assertions on the child count see only this entry.
    /// </summary>
    static XmlElement Properties(string text)
    {
        var props = (XmlElement)Sample.Item(Sample.Definition())["CustomProperties"];
        props.InnerXml = "<CustomProperty><Name>MathEquations:EquationsText</Name><Value>" + text + "</Value></CustomProperty>";
        return props;
    }

    [Fact]
    public void EditingTheTextWritesItBackToTheNode()
    {
        var props = Properties("a^2");
        var inst = (MathEquationsProperties)new MathEquationsDWH().GetPropertiesInstance(props);
        Assert.Equal("a^2", inst.EquationsText);

        inst.EquationsText = "\\frac{a}{b}";

        Assert.Equal("MathEquations:EquationsText", props["CustomProperty"]["Name"].InnerText);
        Assert.Equal("\\frac{a}{b}", props["CustomProperty"]["Value"].InnerText);
        // Setting the text updates the existing entry instead of appending a second one.
        Assert.Single(props.ChildNodes);
    }

    [Fact]
    public void TheTemplateReadsBackWithItsPlaceholderText()
    {
        var item = new MathEquationsDWH();
        var template = new XmlDocument();
        template.LoadXml(item.GetCustomReportItemXml());
        var inst = (MathEquationsProperties)item.GetPropertiesInstance(template.DocumentElement["CustomProperties"]);
        // The XML the item offers for a new report item already carries placeholder text, and the
        // instance reads it like any saved value.
        Assert.Equal("!@#$%^&*", inst.EquationsText);
    }

    [Fact]
    public void StartWizardKeepsTheTextOnOkOnly()
    {
        var item = new MathEquationsDWH();
        var inst = (MathEquationsProperties)item.GetPropertiesInstance(Properties("x"));
        Modal.OnNext(form =>
        {
            Assert.Equal("x", ((MathEquationStringTypeForm)form).MathEquationString);
            ((MathEquationStringTypeForm)form).MathEquationString = "y+1";
            Modal.Close(form, DialogResult.OK);
        });
        // Returns true because the answer closed the form with OK. The Cancel pass below returns
        // false and keeps the earlier text.
        Assert.True(item.StartWizard());
        Assert.Equal("y+1", inst.EquationsText);

        Modal.OnNext(form =>
        {
            ((MathEquationStringTypeForm)form).MathEquationString = "z";
            Modal.Close(form, DialogResult.Cancel);
        });
        Assert.False(item.StartWizard());
        Assert.Equal("y+1", inst.EquationsText);
    }

    [Fact]
    public void TheTextPropertyOpensTheEquationForm()
    {
        var inst = (MathEquationsProperties)new MathEquationsDWH().GetPropertiesInstance(Properties("x"));
        var editor = (UITypeEditor)TypeDescriptor.GetProperties(inst)["EquationsText"].GetEditor(typeof(UITypeEditor));
        Modal.OnNext(form =>
        {
            ((MathEquationStringTypeForm)form).MathEquationString = "x^3";
            Modal.Close(form, DialogResult.OK);
        });
        Assert.Equal("x^3", editor.EditValue(new GridContext(inst), null, "x"));
    }

    [Fact]
    public void DrawImageLeavesTheBitmapAloneOffWindows()
    {
        var item = new MathEquationsDWH();
        item.SetProperties(new Dictionary<string, object> { { "MathEquations:EquationsText", "a+b" } });
        var bm = new Bitmap(20, 20);
        bm.SetPixel(3, 3, Color.Blue);

        item.DrawImage(bm);

        Assert.Equal(Color.Blue.ToArgb(), bm.GetPixel(3, 3).ToArgb());
    }
}
