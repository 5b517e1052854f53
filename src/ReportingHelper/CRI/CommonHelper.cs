using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Allabex.DWH2.ReportingHelper.CRI
{
    /// <summary>
    /// Reads the report definition that a report item's node belongs to. Elements are matched by
    /// local name, so the RDL namespaces don't matter.
    /// </summary>
    public class CommonHelper
    {
        /// <summary>
        /// The field names of the data set, in order; empty where the data set isn't found.
        /// </summary>
        public string[] GetFields(string dataSet, bool all, XmlNode node)
        {
            List<string> names = new List<string>();
            foreach (XmlElement field in FieldNodes(dataSet, node))
            {
                names.Add(field.GetAttribute("Name"));
            }
            return names.ToArray();
        }

        /// <summary>
        /// As GetFields; values gets each field's DataField, or its Value where it has one.
        /// </summary>
        public string[] GetFields2(string dataSet, bool all, XmlNode node, ref List<string> values)
        {
            List<string> names = new List<string>();
            foreach (XmlElement field in FieldNodes(dataSet, node))
            {
                names.Add(field.GetAttribute("Name"));
                string value = ChildText(field, "Value");
                values.Add(value ?? ChildText(field, "DataField") ?? "");
            }
            return names.ToArray();
        }

        /// <summary>
        /// Each field's rd:TypeName, System.String where it has none.
        /// </summary>
        public string[] GetFieldsTypes(string dataSet, XmlNode node)
        {
            List<string> types = new List<string>();
            foreach (XmlElement field in FieldNodes(dataSet, node))
            {
                types.Add(ChildText(field, "TypeName") ?? "System.String");
            }
            return types.ToArray();
        }

        /// <summary>
        /// Each field's Value, "" where it has none.
        /// </summary>
        public string[] GetFieldsValues(string dataSet, XmlNode node)
        {
            List<string> values = new List<string>();
            foreach (XmlElement field in FieldNodes(dataSet, node))
            {
                values.Add(ChildText(field, "Value") ?? "");
            }
            return values.ToArray();
        }

        /// <summary>
        /// The names of the report's data sets.
        /// </summary>
        public string[] GetDataSets(XmlNode node)
        {
            List<string> names = new List<string>();
            foreach (XmlElement dataSet in Descendants(node, "DataSet"))
            {
                names.Add(dataSet.GetAttribute("Name"));
            }
            return names.ToArray();
        }

        /// <summary>
        /// The text of this assembly's embedded resource whose name ends with name, "" where none.
        /// </summary>
        public string GetStringFromSelfResources(string name)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            foreach (string resource in assembly.GetManifestResourceNames())
            {
                if (!resource.EndsWith(name)) continue;
                using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
                {
                    return reader.ReadToEnd();
                }
            }
            return "";
        }

        private IEnumerable<XmlElement> FieldNodes(string dataSet, XmlNode node)
        {
            foreach (XmlElement ds in Descendants(node, "DataSet"))
            {
                if (ds.GetAttribute("Name") != dataSet) continue;
                foreach (XmlElement fields in Children(ds, "Fields"))
                {
                    foreach (XmlElement field in Children(fields, "Field"))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static IEnumerable<XmlElement> Descendants(XmlNode node, string localName)
        {
            XmlDocument doc = node as XmlDocument ?? node.OwnerDocument;
            foreach (XmlNode n in doc.GetElementsByTagName("*"))
            {
                if (n.LocalName == localName) yield return (XmlElement)n;
            }
        }

        private static IEnumerable<XmlElement> Children(XmlNode node, string localName)
        {
            foreach (XmlNode n in node.ChildNodes)
            {
                if (n is XmlElement && n.LocalName == localName) yield return (XmlElement)n;
            }
        }

        private static string ChildText(XmlNode node, string localName)
        {
            foreach (XmlElement child in Children(node, localName))
            {
                return child.InnerText;
            }
            return null;
        }
    }
}
