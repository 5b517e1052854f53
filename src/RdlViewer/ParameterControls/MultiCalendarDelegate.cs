using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace bribeLia.RdlViewer.ParameterControls
{
    /// <summary>
    /// Parameterless callback type for the calendar parameter control.
    /// </summary>
    public delegate void MultiCalendarDelegate();
}
