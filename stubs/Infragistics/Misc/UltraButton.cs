// Stand-in for the commercial Infragistics WinForms suite: its buttons, and the drop-down button
// with its popup control container.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.Misc
{
    public class UltraButton : Button
    {
        private Appearance appearance = new Appearance();

        public Appearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = value;
                Image = value.Image;
            }
        }

        public bool ShowFocusRect { get; set; }
        public bool ShowOutline { get; set; }
    }

    public enum SplitButtonDisplayStyle { Default, DropDownButtonOnly }

    /// <summary>
    /// A button that shows its popup item's control in a drop-down under itself.
    /// </summary>
    public class UltraDropDownButton : UltraButton
    {
        public event CancelEventHandler DroppingDown;
        public event EventHandler ClosedUp;

        public string PopupItemKey { get; set; }
        public UltraPopupControlContainer PopupItemProvider { get; set; }
        public UltraPopupControlContainer PopupItem { get; set; }
        public DefaultableBoolean RightAlignPopup { get; set; }
        public SplitButtonDisplayStyle Style { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            DropDown();
        }

        /// <summary>
        /// Raises DroppingDown, then, unless a handler cancels, opens the drop-down.
        /// </summary>
        public void DropDown()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (DroppingDown != null) DroppingDown(this, e);
            if (e.Cancel) return;
            Popup.Show(this, () =>
            {
                if (ClosedUp != null) ClosedUp(this, EventArgs.Empty);
            });
        }

        public void CloseUp()
        {
            Popup.Close();
        }

        private UltraPopupControlContainer Popup
        {
            get { return PopupItem ?? PopupItemProvider; }
        }
    }

    public class UltraPopupControlContainer : Component
    {
        private ToolStripDropDown dropDown;
        private Action closed;

        public UltraPopupControlContainer(IContainer container)
        {
            container.Add(this);
            DropDownResizeHandleAppearance = new Appearance();
        }

        /// <summary>
        /// Raised when the user resizes the drop-down; the stand-in's drop-down can't be resized.
        /// </summary>
        public event EventHandler AfterDropDownResize;

        public Control PopupControl { get; set; }
        public Size PreferredDropDownSize { get; set; }
        public DropDownResizeHandleStyle DropDownResizeHandleStyle { get; set; }
        public Appearance DropDownResizeHandleAppearance { get; private set; }

        /// <summary>
        /// Shows PopupControl under the owner, PreferredDropDownSize large where that is set;
        /// onClosed runs when it closes.
        /// </summary>
        internal void Show(Control owner, Action onClosed)
        {
            if (dropDown == null)
            {
                dropDown = new ToolStripDropDown { Padding = Padding.Empty };
                dropDown.Items.Add(new ToolStripControlHost(PopupControl) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty });
                dropDown.Closed += (s, e) =>
                {
                    if (closed != null) closed();
                };
            }
            closed = onClosed;
            dropDown.Items[0].Size = PreferredDropDownSize.IsEmpty ? PopupControl.Size : PreferredDropDownSize;
            Point under = owner.Parent == null ? owner.PointToScreen(new Point(0, owner.Height))
                : owner.Parent.PointToScreen(new Point(owner.Left, owner.Parent.Height));
            dropDown.Show(under);
        }

        internal void Close()
        {
            if (dropDown != null && dropDown.Visible) dropDown.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && dropDown != null) dropDown.Dispose();
            base.Dispose(disposing);
        }
    }
}
