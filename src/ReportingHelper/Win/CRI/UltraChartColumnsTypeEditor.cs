/*
 * Edits a List<UltraChartColumn> in a CheckedListBox that has one entry per column in list order,
 * each checked per Include. EditorDialog shows the form through the property grid's editor
 * service, or as a plain dialog when there is none. On OK a new list is built, so the original
 * column objects are not modified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Allabex.DWH2.ReportingHelper.CRI;

namespace Allabex.DWH2.ReportingHelperWin.CRI
{
    /// <summary>
    /// Edits a chart's column list in a dialog with a check box per column.
    /// </summary>
    public class UltraChartColumnsTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A value that isn't a list of columns is returned unchanged without showing a dialog.
            List<UltraChartColumn> columns = value as List<UltraChartColumn>;
            if (columns == null) return value;

            using (Form form = new Form())
            {
                // CheckOnClick makes a single click toggle an entry.
                CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                foreach (UltraChartColumn col in columns)
                {
                    list.Items.Add(col.Column, col.Include);
                }
                form.Text = "Колонки";
                form.Controls.Add(list);
                CommonUtilsWin.AddDialogButtons(form);
                // Cancel returns the original list, so the property keeps its value.
                if (EditorDialog.Show(provider, form) != DialogResult.OK) return value;

                List<UltraChartColumn> result = new List<UltraChartColumn>();
                // Entry i of the box matches columns[i], because entries were added in list order.
                for (int i = 0; i < columns.Count; i++)
                {
                    // Columns {A, true} and {B, false}, with B then checked, give {A, true} and
                    // {B, true}.
                    result.Add(new UltraChartColumn(columns[i].Column, list.GetItemChecked(i)));
                }
                return result;
            }
        }
    }

    internal static class EditorDialog
    {
        /// <summary>
        /// Shows the form through the property grid's editor service where there is one.
        /// </summary>
        public static DialogResult Show(IServiceProvider provider, Form form)
        {
            // A null provider, or one with no editor service, leads to form.ShowDialog with no
            // owner.
            IWindowsFormsEditorService service = provider == null ? null
                : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            return service != null ? service.ShowDialog(form) : form.ShowDialog();
        }
    }
}
