// Stand-in for the report engine host's custom report item contract: the members a host calls on
// the items it creates for the <CustomReportItem> elements of a report.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml;

namespace bribeLia.RDL
{
    public interface ICustomReportItem : IDisposable
    {
        bool IsDataRegion();
        void DrawImage(Bitmap bm);
        void DrawDesignerImage(Bitmap bm);
        void SetProperties(IDictionary<string, object> parameters);
        object GetPropertiesInstance(XmlNode node);
        void SetPropertiesInstance(XmlNode node, object inst);
        string GetCustomReportItemXml();
        Report Report { set; }
        XmlNode Node { set; }
        CriMapAreaActionCollection Actions { get; }
        bool StartWizard();
        bool WizardEnabled { get; }
        object GetObject();
        object GetObject(int width, int height);
    }

    /// <summary>
    /// The image map areas of an item; the host reads them, and these items give none.
    /// </summary>
    public class CriMapAreaActionCollection : Collection<object>
    {
    }

    /// <summary>
    /// What a report designer's property grid asks of an item's property object.
    /// </summary>
    public interface ICriProperties
    {
        XmlNode Node { get; }
        string DataSetName { get; set; }
        string GetPropertyName(string category, string display_name);
        object GetPropertyValue(string property_name);
    }

    /// <summary>
    /// Marks a designer property whose value may be an expression over the data set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SupportDatasetAttribute : Attribute
    {
        public SupportDatasetAttribute(bool support)
        {
            Support = support;
        }

        public bool Support { get; private set; }
    }
}
