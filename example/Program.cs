/*
 * Chooses its mode from the argument count: three arguments render each CustomReportItem of an RDL
 * file to PNG, none opens ControlsForm, and any other count prints usage and returns 2. Render
 * loads the definition XML and the DataSet once and shares one Report across all items. For each
 * item it resolves the type by name within the assembly of DwhUltraChart, collects its custom
 * properties as strings, sizes a bitmap from its Width and Height, and has the item draw into it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using bribeLia.RDL;
using bribeLia.RDL.CRI;

namespace Example
{
    /// <summary>
    /// Plays the host's part: renders a report's custom items to PNG files, or, with no arguments,
    /// shows a window with the viewer controls.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms requires a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 3)
            {
                Render(args[0], args[1], args[2]);
                return 0;
            }
            if (args.Length != 0)
            {
                Console.Error.WriteLine("usage: Example.exe [REPORT.rdl DATA.xml OUTDIR]");
                return 2;
            }
            Application.EnableVisualStyles();
            Application.Run(new ControlsForm());
            return 0;
        }

        /// <summary>
        /// Creates, sets up and draws each CustomReportItem of the report, saving OUTDIR/Name.png.
        /// </summary>
        static void Render(string reportPath, string dataPath, string outDir)
        {
            XmlDocument definition = new XmlDocument();
            definition.Load(reportPath);
            DataSet data = new DataSet();
            // ReadSchema applies the schema inlined in the data file, so column types come from it
            // rather than all being strings.
            data.ReadXml(dataPath, XmlReadMode.ReadSchema);
            Report report = new Report(data);
            // Does nothing if the directory already exists.
            Directory.CreateDirectory(outDir);

            foreach (XmlElement item in definition.GetElementsByTagName("CustomReportItem"))
            {
                // With throwOnError set, an unknown Type name throws instead of returning null. A
                // Type of DwhUltraChart resolves to bribeLia.RDL.CRI.DwhUltraChart.
                Type type = typeof(DwhUltraChart).Assembly.GetType("bribeLia.RDL.CRI." + Child(item, "Type").InnerText, true);
                Dictionary<string, object> properties = new Dictionary<string, object>();
                // Non-element children such as comments are skipped. If a Name repeats, the later
                // value overwrites the earlier one.
                foreach (XmlNode property in Child(item, "CustomProperties").ChildNodes)
                {
                    if (property is XmlElement)
                        properties[Child(property, "Name").InnerText] = Child(property, "Value").InnerText;
                }
                // Both the item and the bitmap are disposed after the save. The item gets its
                // properties, Report and Node before DrawImage is called.
                using (ICustomReportItem cri = (ICustomReportItem)Activator.CreateInstance(type))
                using (Bitmap bitmap = new Bitmap(Pixels(Child(item, "Width").InnerText), Pixels(Child(item, "Height").InnerText)))
                {
                    cri.SetProperties(properties);
                    cri.Report = report;
                    cri.Node = item;
                    cri.DrawImage(bitmap);
                    // The file is named after the Name attribute, so items sharing a name
                    // overwrite each other's file.
                    string path = Path.Combine(outDir, item.GetAttribute("Name") + ".png");
                    bitmap.Save(path, ImageFormat.Png);
                    Console.WriteLine(path);
                }
            }
        }

        /// <summary>
        /// Finds the first direct child by local name, so a namespace prefix doesn't matter. A
        /// missing child throws InvalidDataException, which aborts Render.
        /// </summary>
        static XmlNode Child(XmlNode node, string localName)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName == localName) return child;
            }
            throw new InvalidDataException(node.LocalName + " has no " + localName);
        }

        /// <summary>
        /// "7.5cm" at 96 dpi.
        /// </summary>
        static int Pixels(string cm)
        {
            // Uses the invariant culture so "." is the decimal separator. "7.5cm" gives 7.5 × 96 /
            // 2.54 ≈ 283.46, which rounds to 283.
            return (int)Math.Round(double.Parse(cm.Replace("cm", ""), CultureInfo.InvariantCulture) * 96 / 2.54);
        }
    }
}
