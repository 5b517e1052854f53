/*
 * A dialog that shows a DataTable in a read-only, filterable grid with summaries and group-by. The
 * caller sets Caption and Table. The Excel button exports the grid to an .xls file and offers to
 * open it, and Escape closes the dialog.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Documents.Excel;
using System.IO;
using Allabex.DWH2.ReportingHelperWin;

namespace bribeLia.RdlViewer
{
    public partial class TableViewDlg : Form
    {
        public TableViewDlg()
        {
            InitializeComponent();
            CommonUtilsWin.SetApplicationFont(this, true);
        }

        /// <summary>
        /// Remembers the last export path so the next save dialog starts with it.
        /// </summary>
        string fileName = null;

        public string Caption { 
            set
            {
                this.Text = value;
            }
        }

        public DataTable Table
        {
            set
            {
                // Binding replaces whatever the grid showed before.
                ultraGrid1.DataSource = value;
            }
        }

        private void ultraButton1_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog save = new SaveFileDialog())
            {
                save.Filter = "XLS file (*.xls)|*.xls|All files (*.*)|*.*";
                save.FileName = fileName;
                if (save.ShowDialog() == DialogResult.Cancel)
                    return;

                fileName = save.FileName;
            }
            try
            {
                UltraGridExcelExporter exporter = new UltraGridExcelExporter();
                // Data beyond the sheet limits of the old format is cut off instead of stopping
                // the export.
                exporter.FileLimitBehaviour = FileLimitBehaviour.TruncateData;
                exporter.Export(ultraGrid1, fileName, WorkbookFormat.Excel97To2003);

                // Asks the user whether to open the file; a "yes" opens it with Process.Start.
                if (File.Exists(fileName))
                    if (MessageBox.Show("Открыть файл?", "",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        Process.Start(fileName);
            }
            catch (Exception ex)
            {
                // Any export or open failure is rethrown with an "export error" message, wrapping
                // the original exception.
                throw new Exception("Ошибка экспорта", ex);
            }
        }

        private void TableViewDlg_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Escape even when the grid has focus.
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }
    }
}
