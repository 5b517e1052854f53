using System.ComponentModel;
using bribeLia.RDL;

namespace Allabex.DWH2.ReportingHelper.CRI
{
    /// <summary>
    /// Offers names read from the report of the ICriProperties instance being edited.
    /// </summary>
    public abstract class ReportNamesConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ICriProperties props = context.Instance as ICriProperties;
            if (props == null || props.Node == null) return base.GetStandardValues(context);
            return new StandardValuesCollection(Names(props));
        }

        protected abstract string[] Names(ICriProperties props);
    }

    /// <summary>
    /// Offers the report's data set names.
    /// </summary>
    public class DataSetsConverter : ReportNamesConverter
    {
        protected override string[] Names(ICriProperties props)
        {
            return new CommonHelper().GetDataSets(props.Node);
        }
    }

    /// <summary>
    /// Offers the field names of the instance's data set.
    /// </summary>
    public class FieldsConverter : ReportNamesConverter
    {
        protected override string[] Names(ICriProperties props)
        {
            return new CommonHelper().GetFields(props.DataSetName, false, props.Node);
        }
    }
}
