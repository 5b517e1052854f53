using System.Drawing;
using System.Windows.Forms;

namespace Allabex.DWH2.ReportingHelperWin
{
    public static class CommonUtilsWin
    {
        /// <summary>
        /// Gives the control, and with withChildren all controls inside it, the application's font.
        /// </summary>
        public static void SetApplicationFont(Control control, bool withChildren)
        {
            control.Font = SystemFonts.MessageBoxFont;
            if (!withChildren) return;
            foreach (Control child in control.Controls)
            {
                SetApplicationFont(child, true);
            }
        }

        /// <summary>
        /// Adds OK and Cancel at the bottom of an editor's form.
        /// </summary>
        public static void AddDialogButtons(Form form)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            panel.Controls.Add(cancel);
            panel.Controls.Add(ok);
            form.Controls.Add(panel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
        }
    }
}
