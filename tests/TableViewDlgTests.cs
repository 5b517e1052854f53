/*
 * Tests the dialog that shows a DataTable in a grid and exports it to an Excel file. Table builds
 * two columns and two rows, one with a fractional decimal, so the export can be checked for
 * headers, text and numbers. The export test answers the save dialog and then the follow-up
 * question through Modal, from the message loop.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using bribeLia.RdlViewer;
using NPOI.HSSF.UserModel;
using Xunit;

public class TableViewDlgTests
{
    static DataTable Table()
    {
        var table = new DataTable();
        table.Columns.Add("Регион", typeof(string));
        table.Columns.Add("Сумма", typeof(decimal));
        table.Rows.Add("North", 100.5m);
        table.Rows.Add("South", 40m);
        return table;
    }

    [Fact]
    public void ShowsTheTableReadOnlyAndEscapeClosesIt()
    {
        var dlg = new TableViewDlg { Caption = "Значения", Table = Table() };
        dlg.Show();
        Application.DoEvents();
        var grid = Modal.Find<DataGridView>(dlg);

        Assert.Equal("Значения", dlg.Text);
        Assert.Equal(2, grid.Rows.Count);
        // The grid has no blank new row, so its row count equals the table's.
        Assert.DoesNotContain(grid.Rows.Cast<DataGridViewRow>(), r => r.IsNewRow);
        Assert.True(grid.ReadOnly);
        Assert.False(grid.AllowUserToDeleteRows);

        User.Key(grid, Keys.Escape);
        Assert.True(dlg.IsDisposed || !dlg.Visible);
    }

    [Fact]
    public void ExcelWritesTheHeaderAndRowsToTheChosenFileThenOffersToOpenIt()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
        var dlg = new TableViewDlg { Table = Table() };
        dlg.Show();
        Application.DoEvents();
        string offered = null;
        Modal.OnNext(save =>
        {
            // The answer for the question is registered inside the save handler, before Save is
            // clicked, because the question appears only after the save.
            Modal.OnNext(question =>
            {
                offered = question.Text;
                question.Controls.OfType<Button>().Single(b => b.Text == "No").PerformClick();
            });
            // The editable combo box is the save dialog's file name field.
            save.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            save.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
        });

        dlg.Controls.OfType<Button>().Single(b => b.Text == "Excel").PerformClick();

        // The question is shown with an empty caption.
        Assert.Equal("", offered);
        using (var stream = File.OpenRead(file))
        {
            var sheet = new HSSFWorkbook(stream).GetSheetAt(0);
            Assert.Equal("Регион", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("Сумма", sheet.GetRow(0).GetCell(1).StringCellValue);
            Assert.Equal("South", sheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Equal(100.5, sheet.GetRow(1).GetCell(1).NumericCellValue);
            // Row 0 is the header and LastRowNum is zero-based, so 2 means the header plus both
            // data rows.
            Assert.Equal(2, sheet.LastRowNum);
        }
        File.Delete(file);
        dlg.Close();
    }
}
