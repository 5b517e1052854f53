// Stand-in for the commercial Infragistics WinForms suite: the appearance settings and enums that
// its controls share. A setting that only styles the real controls is stored and not acted on.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Infragistics.Win
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Appearance
    {
        private Color backColor = Color.Empty;
        private Image image;

        /// <summary>
        /// Raised when a setting that the stand-in controls show changes.
        /// </summary>
        internal event EventHandler Changed;

        public Image Image
        {
            get { return image; }
            set { image = value; OnChanged(); }
        }

        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; OnChanged(); }
        }

        public Color BackColor2 { get; set; }
        public GradientStyle BackGradientStyle { get; set; }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    public enum HAlign { Default, Left, Center, Right }

    public enum VAlign { Default, Top, Middle, Bottom }

    public enum GradientStyle { Default, None, Horizontal, Vertical }

    public enum DefaultableBoolean { Default, True, False }

    public enum DropDownResizeHandleStyle { Default, None, VerticalResize, DiagonalResize }
}
