using System.Windows.Forms;

namespace Allabex.DWH2.ReportingHelperWin.CRI
{
    /// <summary>
    /// Edits a formula's text.
    /// </summary>
    public class MathEquationStringTypeForm : Form
    {
        private readonly TextBox textBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };

        public MathEquationStringTypeForm()
        {
            Text = "Уравнение";
            Size = new System.Drawing.Size(420, 240);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(textBox);
            AddButtons(this);
        }

        public string MathEquationString
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// Adds OK and Cancel at the bottom of an editor's form.
        /// </summary>
        internal static void AddButtons(Form form)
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
