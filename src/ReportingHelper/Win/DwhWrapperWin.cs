using System.Windows.Forms;

namespace Allabex.DWH2.ReportingHelperWin
{
    /// <summary>
    /// What the application shows its user.
    /// </summary>
    public class DwhWrapperWin
    {
        public static readonly DwhWrapperWin Instance = new DwhWrapperWin();

        public void ShowError(string text)
        {
            MessageBox.Show(text, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
