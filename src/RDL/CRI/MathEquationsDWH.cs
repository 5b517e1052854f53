/*
 * Renders a math equation inside a report. The equation text is passed to
 * MimeTexNativeMethods.CreateGifFromEq, which writes a GIF to a temporary file; the GIF is drawn
 * onto the caller's bitmap and the file is then deleted. The text is stored in a CustomProperty
 * element named MathEquations:EquationsText. GetPropertiesInstance reads that element into a
 * MathEquationsProperties object for the property grid, and setting EquationsText on that object
 * rewrites the node. SetProperties supplies the text at render time, and StartWizard edits it in a
 * dialog.
 */
using System;
using Allabex.DWH2.ReportingHelper;
using bribeLia.RDL;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Allabex.DWH2.ReportingHelperWin.CRI;
using System.Collections;
using System.Drawing.Design;
using System.IO;

namespace bribeLia.RDL.CRI
{
    public class MathEquationsDWH : ICustomReportItem, IDisposable
    {
        /// <summary>
        /// Shared by drawing, the wizard and property loading. DrawImage replaces an empty value
        /// with "Math Equation", and that placeholder then stays in the field.
        /// </summary>
        public string equationsText = "";
        /// <summary>
        /// True only while DrawDesignerImage runs; it lets the designer draw even when SkipDraw is
        /// set.
        /// </summary>
        private bool designMode;

        private MathEquationsProperties equationProp;
        private MathEquationStringTypeForm mathEquationsForm;

        public bool SkipDraw { get; set; }

        public MathEquationsDWH()
        {
        }

        /// <summary>
        /// Returns the text of the first direct child element with the given name. It returns def
        /// when the node is null or has no such child.
        /// </summary>
        string GetNamedElementValue(XmlNode xNode, string name, string def)
        {
            if (xNode == null)
                return def;

            foreach (XmlNode xNodeLoop in xNode.ChildNodes)
            {
                if (xNodeLoop.NodeType == XmlNodeType.Element &&
                    xNodeLoop.Name == name)
                    return xNodeLoop.InnerText;
            }
            return def;
        }

        /// <summary>
        /// Appends a CustomProperty element holding Name and Value children, the shape
        /// GetPropertiesInstance reads back.
        /// </summary>
        private void CreateChild(XmlNode node, string nm, string val)
        {
            XmlDocument doc = node.OwnerDocument;

            XmlNode cNode = doc.CreateElement("CustomProperty");
            node.AppendChild(cNode);
            XmlNode cName = doc.CreateElement("Name");
            cName.InnerText = nm;
            cNode.AppendChild(cName);
            XmlNode cValue = doc.CreateElement("Value");
            cValue.InnerText = val;
            cNode.AppendChild(cValue);
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file with a unique name; a new one is made on
        /// every draw, and DrawImage deletes it.
        /// </summary>
        string GetGifFilePath()
        {
            return Path.GetTempFileName();
        }

        public bool IsDataRegion()
        {
            return false;
        }

        public void DrawImage(Bitmap bm)
        {
            // Off Windows the bitmap is left untouched.
            if (!CommonUtils.IsWindows) return;

            if (SkipDraw && !designMode) return;

            equationsText = String.IsNullOrEmpty(equationsText) ? "Math Equation" : equationsText;

            var gif_path = GetGifFilePath();
            Image gif = null;

            try
            {
                MimeTexNativeMethods.CreateGifFromEq(equationsText, gif_path);

                // When the native call writes nothing to the file, the bitmap is still cleared to
                // white and left blank.
                if (File.Exists(gif_path) && new FileInfo(gif_path).Length > 0)
                {
                    gif = Image.FromFile(gif_path);
                }

                // The bitmap is cleared to white and the GIF is drawn 5 pixels in from the
                // top-left corner. Any part of a GIF larger than the bitmap is clipped.
                Graphics g = Graphics.FromImage(bm);
                g.Clear(Color.White);

                if (gif != null)
                {
                    g.DrawImage(gif, 5, 5);
                }
                g.Dispose();
            }
            catch (Exception ex)
            {
                // Any failure, including one in the native call or in loading the GIF, is rethrown
                // with the original exception as InnerException.
                throw new Exception("Не удалось отрисовать формулу.", ex);
            }
            finally
            {
                // Image.FromFile keeps the file locked until the image is disposed, so the image
                // must be released before File.Delete runs.
                if (gif != null)
                {
                    gif.Dispose();
                }
                File.Delete(gif_path);
            }
        }

        public void DrawDesignerImage(Bitmap bm)
        {
            // The flag is reset in finally, so a failed draw cannot leave later renders ignoring
            // SkipDraw.
            designMode = true;
            try
            {
                DrawImage(bm);
            }
            finally
            {
                designMode = false;
            }
        }

        public void SetProperties(IDictionary<string, object> parameters)
        {
            // The key must be present and its value non-null. A missing key throws
            // KeyNotFoundException, and a null value throws on ToString.
            equationsText = parameters["MathEquations:EquationsText"].ToString();
        }

        public object GetPropertiesInstance(XmlNode node)
        {
            // A new properties object is made on each call and kept for StartWizard. If several
            // CustomProperty elements carry the name, the last one wins; with none, the object's
            // text stays empty.
            equationProp = new MathEquationsProperties(this, node);

            foreach (XmlNode xNode in node.ChildNodes)
            {
                if (xNode.Name != "CustomProperty")
                    continue;

                string pname = GetNamedElementValue(xNode, "Name", "");

                if (pname == "MathEquations:EquationsText")
                {
                    equationsText = GetNamedElementValue(xNode, "Value", "");
                    equationProp.SetEquationsText(equationsText);                    
                }
            }

            return equationProp;
        }

        public void SetPropertiesInstance(XmlNode node, object inst)
        {
            // RemoveAll clears every child and attribute before the type check, so any other inst
            // leaves the node empty. Otherwise the node is rebuilt holding only the equation
            // property.
            node.RemoveAll();
            if (!(inst is MathEquationsProperties)) return;

            MathEquationsProperties ds = (MathEquationsProperties)inst;
            CreateChild(node, "MathEquations:EquationsText", ds.EquationsText);           
        }

        public string GetCustomReportItemXml()
        {
            // The {0} marks where the item type goes. The default size is 11.0cm wide and 2.0cm
            // high.
            return "<CustomReportItem><Type>{0}</Type><Height>2.0cm</Height><Width>11.0cm</Width>" +
                "<CustomProperties><CustomProperty><Name>MathEquations:EquationsText</Name><Value>!@#$%^&amp;*</Value>" +
                "</CustomProperty></CustomProperties></CustomReportItem>";

        }

        public string GetCustomReportItemXml(object data)
        {
            return GetCustomReportItemXml();
        }

        public Report Report
        {
            set { /* nothing required */ }
        }

        public XmlNode Node
        {
            set { /* nothing required */ }
        }

        public CriMapAreaActionCollection Actions
        {
            get { return null; }
        }

        public bool StartWizard()
        {
            // The form is created once and reused. equationProp must already exist from
            // GetPropertiesInstance, or accepting the dialog throws NullReferenceException.
            if (mathEquationsForm == null)
                mathEquationsForm = new MathEquationStringTypeForm();

            mathEquationsForm.MathEquationString = equationsText;

            if (mathEquationsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                equationsText = mathEquationsForm.MathEquationString;
                // SetEquationsText updates only the grid object. Unlike the EquationsText setter,
                // it does not rewrite the XML node.
                equationProp.SetEquationsText(equationsText);

                return true;
            }
            else
                return false;
        }

        public bool WizardEnabled
        {
            get { return true; }
        }

        public object GetObject()
        {
            return null;
        }

        public object GetObject(int width, int height)
        {
            return null;
        }

        public void Dispose()
        {
        }
    }

    public class MathEquationsProperties : ICriProperties
    {
        private MathEquationsDWH _equations;
        private XmlNode _node;

        public string equationsText = "";

        public MathEquationsProperties(MathEquationsDWH equations, XmlNode node)
        {
            _equations = equations;
            _node = node;
        }

        #region ICriProperties Members

        public XmlNode Node
        {
            get
            {
                return _node;
            }
        }

        public string DataSetName
        {
            get { return ""; }
            set { }
        }

        #endregion

        /// <summary>
        /// No property lookups are supported: every name yields an empty string here and null from
        /// GetPropertyValue.
        /// </summary>
        public string GetPropertyName(string category, string display_name)
        {
            return "";
        }

        public object GetPropertyValue(string property_name)
        {
            return null;
        }

        public void SetEquationsText(string equations_text)
        {
            equationsText = equations_text;
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Уравнение")]
        [Editor(typeof(MathEquationStringTypeEditor), typeof(UITypeEditor))]
        [Description("Текст уравнения")]
        [DisplayName("Текст")]
        [SupportDataset(false)]
        public string EquationsText
        {
            get { return equationsText; }
            set
            {
                equationsText = value;
                // Each edit in the grid immediately rewrites the owning report node through the
                // owner, which keeps the XML in step with the grid.
                _equations.SetPropertiesInstance(_node, this);
            }
        }
    }
}
