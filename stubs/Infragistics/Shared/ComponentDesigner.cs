// Stand-in for the commercial Infragistics WinForms suite: what its component designers share. The
// stand-in designer is a plain modal dialog with a PropertyGrid on the component.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Shared
{
    public abstract class ComponentDesigner : IDisposable
    {
        private IComponent component;

        public void Initialize(IComponent component)
        {
            this.component = component;
        }

        /// <summary>
        /// Opens the dialog on the component; the grid edits it in place.
        /// </summary>
        public void InitializeNewComponent(IDictionary defaultValues)
        {
            using (Form form = new Form())
            {
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = component.GetType().Name;
                form.Size = new System.Drawing.Size(400, 500);
                form.StartPosition = FormStartPosition.CenterScreen;
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = component });
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                form.ShowDialog();
            }
        }

        public void Dispose()
        {
            component = null;
        }
    }
}
