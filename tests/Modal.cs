using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Answers the next modal dialog from its message loop, so no test waits for a user.
/// </summary>
static class Modal
{
    public static void OnNext(Action<Form> answer)
    {
        EventHandler idle = null;
        idle = (s, e) =>
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (form == null) return;
            Application.Idle -= idle;
            answer(form);
        };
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
