// Stand-in for the commercial Infragistics WinForms suite: its grid's Excel exporter, writing an
// Excel 97-2003 file through NPOI.
using System;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Infragistics.Documents.Excel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
    public class UltraGridExcelExporter
    {
        private const int MaxRows = 65536;
        private const int MaxColumns = 256;

        public FileLimitBehaviour FileLimitBehaviour { get; set; }

        /// <summary>
        /// Writes the grid's header row and rows. Past the format's limits, TruncateData stops there;
        /// otherwise the writer throws.
        /// </summary>
        public void Export(UltraGrid grid, string fileName, WorkbookFormat format)
        {
            bool truncate = FileLimitBehaviour == FileLimitBehaviour.TruncateData;
            int columns = truncate ? Math.Min(grid.Columns.Count, MaxColumns) : grid.Columns.Count;
            // The format argument is not read: this stub always writes an Excel 97-2003 workbook
            // through NPOI, while the Infragistics exporter writes the workbook format it is
            // given.
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < columns; c++)
                header.CreateCell(c).SetCellValue(grid.Columns[c].HeaderText);
            int r = 1;
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.IsNewRow) continue;
                if (truncate && r == MaxRows) break;
                IRow line = sheet.CreateRow(r++);
                for (int c = 0; c < columns; c++)
                {
                    object value = row.Cells[c].Value;
                    if (value == null || value == DBNull.Value) continue;
                    TypeCode type = Type.GetTypeCode(value.GetType());
                    if (type >= TypeCode.SByte && type <= TypeCode.Decimal)
                        line.CreateCell(c).SetCellValue(Convert.ToDouble(value));
                    else
                        line.CreateCell(c).SetCellValue(Convert.ToString(value));
                }
            }
            using (FileStream file = File.Create(fileName))
            {
                book.Write(file);
            }
        }
    }

    public enum FileLimitBehaviour { ThrowException, TruncateData }
}

namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat { Excel97To2003 }
}
