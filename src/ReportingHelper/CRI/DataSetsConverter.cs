using System.ComponentModel;
using bribeLia.RDL;

namespace Allabex.DWH2.ReportingHelper.CRI
{
    /// <summary>
    /// Offers the report's data set names for a property of an ICriProperties instance.
    /// </summary>
    public class DataSetsConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ICriProperties props = context.Instance as ICriProperties;
            if (props == null || props.Node == null) return base.GetStandardValues(context);
            return new StandardValuesCollection(new CommonHelper().GetDataSets(props.Node));
        }
    }

    /// <summary>
    /// Offers the field names of the instance's data set.
    /// </summary>
    public class FieldsConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ICriProperties props = context.Instance as ICriProperties;
            if (props == null || props.Node == null) return base.GetStandardValues(context);
            return new StandardValuesCollection(new CommonHelper().GetFields(props.DataSetName, false, props.Node));
        }
    }
}
