/*
 * Declares a parameterless delegate type with no return value.
 */
namespace bribeLia.RdlViewer.ParameterControls
{
    public delegate void MultiCalendarDelegate();
}
