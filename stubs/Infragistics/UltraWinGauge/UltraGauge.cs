// Stand-in for the commercial Infragistics WinForms suite: its gauge control. Each gauge is drawn
// plainly (a radial one as a dial, a linear one as a bar, a digital one as its text), and a preset
// is an XML of its own.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Infragistics.UltraGauge.Resources;

namespace Infragistics.Win.UltraWinGauge
{
    public class UltraGauge : Control
    {
        /// <summary>
        /// More ticks than this are not drawn, so an interval that is too small for the range
        /// can't stall drawing.
        /// </summary>
        private const int MaxTicks = 200;

        public UltraGauge()
        {
            Gauges = new GaugeCollection();
            Annotations = new GaugeAnnotationCollection();
            Effects = new GaugeEffectCollection();
            Size = new Size(200, 200);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public GaugeCollection Gauges { get; private set; }
        public GaugeAnnotationCollection Annotations { get; private set; }
        public GaugeEffectCollection Effects { get; private set; }
        public SmoothingMode SmoothingMode { get; set; }
        public TextRenderingHint TextRenderingHint { get; set; }

        public void SavePreset(TextWriter writer, string name, string description, PresetType type)
        {
            XmlTextWriter w = new XmlTextWriter(writer);
            w.WriteStartElement("GaugePreset");
            w.WriteAttributeString("Name", name);
            w.WriteAttributeString("Description", description);
            foreach (Gauge gauge in Gauges)
            {
                w.WriteStartElement(gauge.GetType().Name);
                if (gauge is DigitalGauge)
                    w.WriteAttributeString("Text", ((DigitalGauge)gauge).Text);
                foreach (GaugeScale scale in gauge.ScaleList())
                {
                    w.WriteStartElement("Scale");
                    w.WriteAttributeString("StartValue", Format(scale.Axis.StartValue));
                    w.WriteAttributeString("EndValue", Format(scale.Axis.EndValue));
                    w.WriteAttributeString("TickmarkInterval", Format(scale.Axis.TickmarkInterval));
                    foreach (GaugeMarker marker in scale.MarkerList())
                    {
                        w.WriteStartElement("Marker");
                        w.WriteAttributeString("Value", Format(marker.Value));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.Flush();
        }

        /// <summary>
        /// Replaces the gauges with those of the preset.
        /// </summary>
        public void LoadPreset(TextReader reader, bool overwrite)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            Gauges.Clear();
            foreach (XmlElement g in doc.DocumentElement.ChildNodes)
            {
                Gauge gauge;
                switch (g.Name)
                {
                    case "RadialGauge": gauge = new RadialGauge(); break;
                    case "LinearGauge": gauge = new LinearGauge(); break;
                    default: gauge = new DigitalGauge { Text = g.GetAttribute("Text") }; break;
                }
                foreach (XmlElement s in g.ChildNodes)
                {
                    GaugeScale scale = gauge.AddScale();
                    scale.Axis.SetStartValue(Parse(s.GetAttribute("StartValue")));
                    scale.Axis.SetEndValue(Parse(s.GetAttribute("EndValue")));
                    scale.Axis.SetTickmarkInterval(Parse(s.GetAttribute("TickmarkInterval")));
                    foreach (XmlElement m in s.ChildNodes)
                        scale.AddMarker().Value = Parse(m.GetAttribute("Value"));
                }
                Gauges.Add(gauge);
            }
            Invalidate();
        }

        private static string Format(double d)
        {
            return d.ToString("R", CultureInfo.InvariantCulture);
        }

        private static double Parse(string s)
        {
            return double.Parse(s, CultureInfo.InvariantCulture);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode;
            g.TextRenderingHint = TextRenderingHint;
            foreach (Gauge gauge in Gauges)
            {
                if (gauge is DigitalGauge)
                    DrawDigital(g, (DigitalGauge)gauge);
                foreach (GaugeScale scale in gauge.ScaleList())
                {
                    if (gauge is RadialGauge) DrawRadial(g, scale);
                    else DrawLinear(g, scale);
                }
            }
        }

        private void DrawDigital(Graphics g, DigitalGauge gauge)
        {
            using (Font font = new Font(FontFamily.GenericMonospace, Math.Max(8, Height / 3f), FontStyle.Bold, GraphicsUnit.Pixel))
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.FillRectangle(Brushes.Black, ClientRectangle);
                g.DrawString(gauge.Text, font, Brushes.Lime, ClientRectangle, center);
            }
        }

        /// <summary>
        /// A dial over 270 degrees, from the lower left clockwise to the lower right.
        /// </summary>
        private void DrawRadial(Graphics g, GaugeScale scale)
        {
            NumericAxis axis = scale.Axis;
            float size = Math.Min(Width, Height) - 10;
            if (size <= 0) return;
            PointF c = new PointF(Width / 2f, Height / 2f);
            float r = size / 2;
            g.DrawEllipse(Pens.Black, c.X - r, c.Y - r, size, size);
            Func<double, double> angle = v => (135 + 270 * axis.Fraction(v)) * Math.PI / 180;
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                foreach (double v in axis.Ticks(MaxTicks))
                {
                    double a = angle(v);
                    g.DrawLine(Pens.Black, At(c, r, a), At(c, r * 0.88f, a));
                    g.DrawString(v.ToString("G4"), Font, Brushes.Black, At(c, r * 0.72f, angle(v)), center);
                }
            }
            using (Pen needle = new Pen(Color.Red, 3))
            {
                foreach (GaugeMarker marker in scale.MarkerList())
                    g.DrawLine(needle, c, At(c, r * 0.85f, angle(marker.Value)));
            }
            g.FillEllipse(Brushes.Black, c.X - 5, c.Y - 5, 10, 10);
        }

        private static PointF At(PointF c, float r, double a)
        {
            return new PointF(c.X + r * (float)Math.Cos(a), c.Y + r * (float)Math.Sin(a));
        }

        /// <summary>
        /// A horizontal bar filled from the start to the marker's value, with ticks below.
        /// </summary>
        private void DrawLinear(Graphics g, GaugeScale scale)
        {
            NumericAxis axis = scale.Axis;
            RectangleF bar = new RectangleF(10, Height / 3f, Width - 20, Height / 6f);
            if (bar.Width <= 0 || bar.Height <= 0) return;
            foreach (GaugeMarker marker in scale.MarkerList())
                g.FillRectangle(Brushes.SteelBlue, bar.X, bar.Y, bar.Width * (float)axis.Fraction(marker.Value), bar.Height);
            g.DrawRectangle(Pens.Black, bar.X, bar.Y, bar.Width, bar.Height);
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center })
            {
                foreach (double v in axis.Ticks(MaxTicks))
                {
                    float x = bar.X + bar.Width * (float)axis.Fraction(v);
                    g.DrawLine(Pens.Black, x, bar.Bottom, x, bar.Bottom + 6);
                    g.DrawString(v.ToString("G4"), Font, Brushes.Black, x, bar.Bottom + 8, center);
                }
            }
        }
    }

    public class GaugeCollection : Collection<Gauge>
    {
    }

    public class GaugeAnnotationCollection : Collection<object>
    {
    }

    public class GaugeEffectCollection : Collection<object>
    {
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class Gauge
    {
        internal virtual GaugeScale[] ScaleList()
        {
            return new GaugeScale[0];
        }

        internal virtual GaugeScale AddScale()
        {
            throw new InvalidOperationException(GetType().Name + " has no scales");
        }
    }

    public class ScaledGauge<TScale> : Gauge where TScale : GaugeScale, new()
    {
        public ScaledGauge()
        {
            Scales = new Collection<TScale>();
        }

        public Collection<TScale> Scales { get; private set; }

        internal override GaugeScale[] ScaleList()
        {
            return Scales.ToArray<GaugeScale>();
        }

        internal override GaugeScale AddScale()
        {
            TScale scale = new TScale();
            Scales.Add(scale);
            return scale;
        }
    }

    public class RadialGauge : ScaledGauge<RadialGaugeScale>
    {
    }

    public class LinearGauge : ScaledGauge<LinearGaugeScale>
    {
    }

    public class DigitalGauge : Gauge
    {
        private string text = "";

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class GaugeScale
    {
        protected GaugeScale()
        {
            Axis = new NumericAxis();
        }

        public NumericAxis Axis { get; private set; }

        internal abstract GaugeMarker[] MarkerList();
        internal abstract GaugeMarker AddMarker();
    }

    public class GaugeScale<TMarker> : GaugeScale where TMarker : GaugeMarker, new()
    {
        public GaugeScale()
        {
            Markers = new Collection<TMarker>();
        }

        public Collection<TMarker> Markers { get; private set; }

        internal override GaugeMarker[] MarkerList()
        {
            return Markers.ToArray<GaugeMarker>();
        }

        internal override GaugeMarker AddMarker()
        {
            TMarker marker = new TMarker();
            Markers.Add(marker);
            return marker;
        }
    }

    public class RadialGaugeScale : GaugeScale<RadialGaugeMarker>
    {
    }

    public class LinearGaugeScale : GaugeScale<LinearGaugeMarker>
    {
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NumericAxis
    {
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public double TickmarkInterval { get; set; }

        public void SetStartValue(double value) { StartValue = value; }
        public void SetEndValue(double value) { EndValue = value; }
        public void SetTickmarkInterval(double value) { TickmarkInterval = value; }

        /// <summary>
        /// Where a value lies on the axis, from 0 at the start to 1 at the end, clamped.
        /// </summary>
        internal double Fraction(double value)
        {
            if (EndValue == StartValue) return 0;
            return Math.Max(0, Math.Min(1, (value - StartValue) / (EndValue - StartValue)));
        }

        /// <summary>
        /// The tick values from the start to the end; none where the interval doesn't fit.
        /// </summary>
        internal double[] Ticks(int max)
        {
            if (TickmarkInterval <= 0 || EndValue <= StartValue || (EndValue - StartValue) / TickmarkInterval > max)
                return new double[0];
            int count = (int)Math.Floor((EndValue - StartValue) / TickmarkInterval + 1e-9) + 1;
            double[] ticks = new double[count];
            for (int i = 0; i < count; i++) ticks[i] = StartValue + i * TickmarkInterval;
            return ticks;
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GaugeMarker
    {
        public double Value { get; set; }
    }

    public class RadialGaugeMarker : GaugeMarker
    {
    }

    public class LinearGaugeMarker : GaugeMarker
    {
    }
}

namespace Infragistics.UltraGauge.Resources
{
    public enum PresetType { Viewer }
}

namespace Infragistics.UltraGauge.Design
{
    /// <summary>
    /// The gauge designer: a dialog with a PropertyGrid on the gauge.
    /// </summary>
    public class UltraWinGaugeDesigner : Infragistics.Shared.ComponentDesigner
    {
    }
}
