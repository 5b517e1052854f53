/*
 * A property grid editor that opens MathEquationStringTypeForm modally. It returns the edited text
 * on OK and the original value otherwise.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Allabex.DWH2.ReportingHelperWin.CRI
{
    /// <summary>
    /// Edits a formula's text in MathEquationStringTypeForm.
    /// </summary>
    public class MathEquationStringTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Modal makes the property grid show an ellipsis button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (MathEquationStringTypeForm form = new MathEquationStringTypeForm())
            {
                form.MathEquationString = value as string;
                // A value that isn't a string shows as empty text. Cancel returns the original
                // value, so the property stays unchanged.
                return EditorDialog.Show(provider, form) == DialogResult.OK ? form.MathEquationString : value;
            }
        }
    }
}
