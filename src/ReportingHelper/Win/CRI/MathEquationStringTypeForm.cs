/*
 * A form filled by a multiline text box, with OK and Cancel from AddDialogButtons.
 * MathEquationString reads and writes the box's text directly.
 */
using System.Windows.Forms;

namespace Allabex.DWH2.ReportingHelperWin.CRI
{
    /// <summary>
    /// Edits a formula's text.
    /// </summary>
    public class MathEquationStringTypeForm : Form
    {
        /// <summary>
        /// AcceptsReturn lets Enter insert a newline instead of pressing the form's OK button.
        /// </summary>
        private readonly TextBox textBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };

        public MathEquationStringTypeForm()
        {
            Text = "Уравнение";
            Size = new System.Drawing.Size(420, 240);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(textBox);
            CommonUtilsWin.AddDialogButtons(this);
        }

        public string MathEquationString
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
