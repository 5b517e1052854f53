using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Answers the next modal dialog from its message loop, so no test waits for a user.
/// </summary>
static class Modal
{
    private static EventHandler pending;

    /// <summary>
    /// Replaces an answer that no dialog took, so none is left over for another test.
    /// </summary>
    public static void OnNext(Action<Form> answer)
    {
        Application.Idle -= pending;
        EventHandler idle = null;
        idle = (s, e) =>
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (form == null) return;
            Application.Idle -= idle;
            pending = null;
            answer(form);
        };
        pending = idle;
        Application.Idle += idle;
    }

    public static void Close(Form form, DialogResult result)
    {
        form.DialogResult = result;
    }

    public static T Find<T>(Control parent) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            T found = c as T ?? Find<T>(c);
            if (found != null) return found;
        }
        return null;
    }
}

/// <summary>
/// The context a property grid hands a converter or an editor: the instance being edited.
/// </summary>
class GridContext : ITypeDescriptorContext
{
    public GridContext(object instance) { Instance = instance; }
    public object Instance { get; private set; }
    public IContainer Container { get { return null; } }
    public PropertyDescriptor PropertyDescriptor { get { return null; } }
    public object GetService(Type serviceType) { return null; }
    public void OnComponentChanged() { }
    public bool OnComponentChanging() { return true; }
}

/// <summary>
/// What a user does: a form holding the control, keys, clicks.
/// </summary>
static class User
{
    /// <summary>
    /// Shows the control on a form, with a text box to move the focus to.
    /// </summary>
    public static Form Show(Control control, out TextBox other)
    {
        Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(10, 10) };
        other = new TextBox { Dock = DockStyle.Bottom };
        form.Controls.Add(control);
        form.Controls.Add(other);
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>
    /// A key pressed on the control, as the window system hands it over.
    /// </summary>
    public static void Key(Control control, Keys key)
    {
        Message m = Message.Create(control.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
        typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(control, new object[] { m });
        Application.DoEvents();
    }

    public static void Leave(Control control, Control other)
    {
        Modal.Find<TextBox>(control).Focus();
        Application.DoEvents();
        other.Focus();
        Application.DoEvents();
    }

    /// <summary>
    /// Clicks the day on the calendar.
    /// </summary>
    public static void Click(MonthCalendar calendar, DateTime day)
    {
        for (int x = 0; x < calendar.Width; x += 3)
            for (int y = 0; y < calendar.Height; y += 3)
            {
                MonthCalendar.HitTestInfo hit = calendar.HitTest(x, y);
                if (hit.HitArea != MonthCalendar.HitArea.Date || hit.Time.Date != day) continue;
                MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(calendar, new object[] { args });
                return;
            }
        throw new InvalidOperationException(day + " is not shown");
    }

    /// <summary>
    /// Clicks the editor button with the given key ("clear" or "show") of the text editor in parent.
    /// </summary>
    public static void ClickEditorButton(Control parent, string key)
    {
        var editor = Modal.Find<Infragistics.Win.UltraWinEditors.UltraTextEditor>(parent);
        ((Button)editor.Controls[key]).PerformClick();
        Application.DoEvents();
    }
}
