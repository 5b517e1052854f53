using System.Drawing;

namespace Allabex.DWH2.ReportingHelperWin
{
    /// <summary>
    /// The colours of the application's style.
    /// </summary>
    public static class ReportingWinParameters
    {
        public static Color styleColorLight = Color.FromArgb(221, 235, 247);
        public static Color styleColorDark = Color.FromArgb(91, 155, 213);
    }
}
