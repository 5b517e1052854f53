// Stand-in for the commercial Infragistics WinForms suite: its chart control. It draws a plain
// column chart of its DataSource's included numeric columns, labelled by the first text column,
// with the four titles. Its layout and preset are one XML of its own settings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.Win.UltraWinChart
{
    public class UltraChart : Control
    {
        private static readonly Color[] SeriesColors = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple };

        public UltraChart()
        {
            Data = new ChartData(this);
            ColorModel = new ColorModel();
            TitleTop = new ChartTitle();
            TitleBottom = new ChartTitle();
            TitleLeft = new ChartTitle();
            TitleRight = new ChartTitle();
            BackColor = Color.White;
            Size = new Size(400, 300);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        [Browsable(false)]
        public ChartData Data { get; private set; }

        [Browsable(false)]
        public object DataSource { get; set; }

        public ColorModel ColorModel { get; private set; }
        public ChartTitle TitleTop { get; private set; }
        public ChartTitle TitleBottom { get; private set; }
        public ChartTitle TitleLeft { get; private set; }
        public ChartTitle TitleRight { get; private set; }

        public void SaveLayout(UltraChart chart, XmlWriter writer)
        {
            chart.WriteSettings(writer, "Layout", "");
        }

        public void LoadLayout(UltraChart chart, XmlReader reader)
        {
            chart.ReadSettings(reader);
        }

        public void SavePreset(TextWriter writer, string name, string description, WinChartHelper.PresetType type)
        {
            WriteSettings(new XmlTextWriter(writer), name, description);
        }

        public void LoadPreset(TextReader reader, bool overwrite)
        {
            ReadSettings(new XmlTextReader(reader));
        }

        private void WriteSettings(XmlWriter writer, string name, string description)
        {
            writer.WriteStartElement("UltraChart");
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("Description", description);
            writer.WriteAttributeString("ModelStyle", ColorModel.ModelStyle.ToString());
            writer.WriteElementString("TitleTop", TitleTop.Text);
            writer.WriteElementString("TitleBottom", TitleBottom.Text);
            writer.WriteElementString("TitleLeft", TitleLeft.Text);
            writer.WriteElementString("TitleRight", TitleRight.Text);
            writer.WriteEndElement();
            writer.Flush();
        }

        private void ReadSettings(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            XmlElement root = doc.DocumentElement;
            ColorModel.ModelStyle = (ColorModels)Enum.Parse(typeof(ColorModels), root.GetAttribute("ModelStyle"));
            TitleTop.Text = root["TitleTop"].InnerText;
            TitleBottom.Text = root["TitleBottom"].InnerText;
            TitleLeft.Text = root["TitleLeft"].InnerText;
            TitleRight.Text = root["TitleRight"].InnerText;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            Rectangle area = ClientRectangle;
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (Brush text = new SolidBrush(ForeColor))
            {
                int pad = Font.Height + 4;
                g.DrawString(TitleTop.Text, Font, text, new RectangleF(0, 0, area.Width, pad), center);
                g.DrawString(TitleBottom.Text, Font, text, new RectangleF(0, area.Height - pad, area.Width, pad), center);
                DrawVertical(g, TitleLeft.Text, text, center, pad / 2f, area.Height / 2f, -90);
                DrawVertical(g, TitleRight.Text, text, center, area.Width - pad / 2f, area.Height / 2f, 90);
                DrawColumns(g, Rectangle.FromLTRB(pad * 2, pad, area.Width - pad, area.Height - pad * 2), text, center);
            }
        }

        private void DrawVertical(Graphics g, string s, Brush brush, StringFormat format, float x, float y, float angle)
        {
            g.TranslateTransform(x, y);
            g.RotateTransform(angle);
            g.DrawString(s, Font, brush, 0, 0, format);
            g.ResetTransform();
        }

        private void DrawColumns(Graphics g, Rectangle plot, Brush text, StringFormat center)
        {
            DataTable table = Data.BoundTable;
            g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
            g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
            if (table == null || table.Rows.Count == 0 || plot.Width <= 0 || plot.Height <= 0) return;

            List<int> series = new List<int>();
            int label = -1;
            foreach (DataColumn c in table.Columns)
            {
                if (!Data.IsIncluded(c.Ordinal)) continue;
                if (c.DataType == typeof(string))
                {
                    if (label < 0) label = c.Ordinal;
                }
                else if (IsNumeric(c.DataType))
                {
                    series.Add(c.Ordinal);
                }
            }
            if (series.Count == 0) return;

            double max = 0;
            foreach (DataRow r in table.Rows)
                foreach (int s in series)
                    max = Math.Max(max, ValueOf(r[s]));
            if (max <= 0) max = 1;

            float slot = plot.Width / (float)table.Rows.Count;
            float bar = slot * 0.8f / series.Count;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow r = table.Rows[i];
                float x = plot.Left + i * slot + slot * 0.1f;
                for (int k = 0; k < series.Count; k++)
                {
                    float h = (float)(Math.Max(0, ValueOf(r[series[k]])) / max * plot.Height);
                    using (Brush b = new SolidBrush(SeriesColors[k % SeriesColors.Length]))
                        g.FillRectangle(b, x + k * bar, plot.Bottom - h, bar, h);
                }
                if (label >= 0)
                    g.DrawString(Convert.ToString(r[label]), Font, text, new RectangleF(plot.Left + i * slot, plot.Bottom, slot, Font.Height + 2), center);
            }
            g.DrawString(max.ToString("G6"), Font, text, new RectangleF(0, plot.Top - Font.Height / 2, plot.Left, Font.Height), center);
        }

        private static bool IsNumeric(Type t)
        {
            return t == typeof(decimal) || t == typeof(double) || t == typeof(float) || t == typeof(int) || t == typeof(long) || t == typeof(short);
        }

        private static double ValueOf(object v)
        {
            return v == null || v == DBNull.Value ? 0 : Convert.ToDouble(v);
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ChartTitle
    {
        private string text = "";

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColorModel
    {
        public ColorModels ModelStyle { get; set; }
    }

    public static class WinChartHelper
    {
        public enum PresetType { All, Custom }
    }
}

namespace Infragistics.UltraChart.Data
{
    /// <summary>
    /// The data a chart draws: a snapshot of its DataSource taken by DataBind, and which columns it
    /// includes.
    /// </summary>
    public class ChartData
    {
        private readonly Infragistics.Win.UltraWinChart.UltraChart chart;
        private readonly HashSet<int> excluded = new HashSet<int>();

        internal ChartData(Infragistics.Win.UltraWinChart.UltraChart chart)
        {
            this.chart = chart;
        }

        internal DataTable BoundTable { get; private set; }

        public void ResetDataSource()
        {
            excluded.Clear();
            BoundTable = null;
        }

        public void IncludeColumn(int column, bool include)
        {
            if (include) excluded.Remove(column);
            else excluded.Add(column);
        }

        internal bool IsIncluded(int column)
        {
            return !excluded.Contains(column);
        }

        public void DataBind()
        {
            BoundTable = chart.DataSource as DataTable;
            chart.Invalidate();
        }
    }
}

namespace Infragistics.UltraChart.Shared.Styles
{
    public enum ColorModels { CustomLinear }
}

namespace Infragistics.UltraChart.Design
{
    /// <summary>
    /// The chart designer: a dialog with a PropertyGrid on the chart.
    /// </summary>
    public class UltraWinChartDesigner : Infragistics.Shared.ComponentDesigner
    {
    }
}
