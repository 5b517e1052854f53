/*
 * Tests CommonHelper's readers of a data set's fields, called with an item node of the sample
 * definition, so the helper has to find the named data set from a node inside the report. The
 * names, the value expressions and the type names of the fields come back in field order.
 */
using System.Collections.Generic;
using Allabex.DWH2.ReportingHelper.CRI;
using Xunit;

public class CommonHelperTests
{
    private readonly CommonHelper helper = new CommonHelper();

    [Fact]
    public void ReadsTheFieldsOfTheNamedDataSetFromAnyNodeOfTheReport()
    {
        var item = Sample.Item(Sample.Definition());
        var values = new List<string>();

        Assert.Equal(new[] { "Region", "Amount", "Cost", "Margin" }, helper.GetFields("Sales", false, item));
        // GetFields2 also fills values with each field's source: its name, or its expression for
        // the computed Margin.
        Assert.Equal(new[] { "Region", "Amount", "Cost", "Margin" }, helper.GetFields2("Sales", false, item, ref values));
        Assert.Equal(new[] { "Region", "Amount", "Cost", "=Fields!Amount.Value-Fields!Cost.Value" }, values);
        Assert.Equal(new[] { "", "", "", "=Fields!Amount.Value-Fields!Cost.Value" }, helper.GetFieldsValues("Sales", item));
        Assert.Equal(new[] { "X" }, helper.GetFields("Other", false, item));
        // An unknown data set gives an empty list, not an exception.
        Assert.Empty(helper.GetFields("Missing", false, item));
    }

    [Fact]
    public void FieldTypesLoadAsTypesAndDefaultToString()
    {
        var item = Sample.Item(Sample.Definition());

        Assert.Equal(typeof(decimal), System.Type.GetType(helper.GetFieldsTypes("Sales", item)[1]));
        // A field with no declared type is given as System.String.
        Assert.Equal(new[] { "System.String" }, helper.GetFieldsTypes("Other", item));
    }
}
