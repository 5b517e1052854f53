/*
 * A modal checklist dialog. InitList stores the item list and adds one grid row per item in the
 * same order, presetting each check box. GetCheckedItems reads the check cells back and maps row i
 * to items[i].Item1, so rows and items must stay in step. OK and Cancel come from
 * AddDialogButtons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Allabex.DWH2.ReportingHelper.Parameters;
using Allabex.DWH2.ReportingHelperWin;

namespace bribeLia.RdlViewer
{
    /// <summary>
    /// Lets the user check items {value, text, group text} in a grid.
    /// </summary>
    public class CheckGridDlg : Form
    {
        /// <summary>
        /// With AllowUserToAddRows off there is no placeholder new row, so Rows.Count equals the
        /// number of items.
        /// </summary>
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
        };
        /// <summary>
        /// The other columns keep the default weight of 100, so this column gets 15/215 of the
        /// width, about 7%.
        /// </summary>
        private readonly DataGridViewCheckBoxColumn checkColumn = new DataGridViewCheckBoxColumn { HeaderText = "", FillWeight = 15 };
        private readonly DataGridViewTextBoxColumn memberColumn = new DataGridViewTextBoxColumn { ReadOnly = true };
        private readonly DataGridViewTextBoxColumn attributeColumn = new DataGridViewTextBoxColumn { ReadOnly = true };
        private List<Tuple<object, string, string>> items = new List<Tuple<object, string, string>>();

        public CheckGridDlg()
        {
            Text = "Элементы";
            Size = new System.Drawing.Size(360, 320);
            ShowIcon = false;
            ShowInTaskbar = false;
            // The order matters: Cells[0] is read as the check state, and Rows.Add passes check,
            // text, group text in this order.
            grid.Columns.AddRange(checkColumn, memberColumn, attributeColumn);
            Controls.Add(grid);
            // The font is set after the buttons are added so that the recursive pass reaches them
            // too.
            CommonUtilsWin.AddDialogButtons(this);
            CommonUtilsWin.SetApplicationFont(this, true);
        }

        public ParametersControlSettingsBase Settings { get; set; }

        public string MemberColumnCaption
        {
            get { return memberColumn.HeaderText; }
            set { memberColumn.HeaderText = value; }
        }

        public string AttributeColumnCaption
        {
            get { return attributeColumn.HeaderText; }
            set { attributeColumn.HeaderText = value; }
        }

        /// <summary>
        /// Fills the grid with the items, checking those whose value is among checkedValues by
        /// string form.
        /// </summary>
        public void InitList(List<Tuple<object, string, string>> items, List<object> checkedValues)
        {
            // Keeps the caller's list by reference, not as a copy.
            this.items = items;
            // Matching by string means int 1 and "1" count as the same value. Null entries are
            // dropped, and duplicates collapse into one key.
            HashSet<string> checkedKeys = new HashSet<string>(checkedValues.Where(v => v != null).Select(v => v.ToString()));
            grid.Rows.Clear();
            foreach (Tuple<object, string, string> item in items)
            {
                // An item whose value is null is never checked.
                grid.Rows.Add(item.Item1 != null && checkedKeys.Contains(item.Item1.ToString()), item.Item2, item.Item3);
            }
        }

        /// <summary>
        /// The values of the checked rows.
        /// </summary>
        public List<object> GetCheckedItems()
        {
            // Commits a check box still in edit, so the user's last click is included in
            // Cell.Value.
            grid.EndEdit();
            List<object> result = new List<object>();
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                // A null (never set) cell counts as unchecked. Results come back in row order.
                if (Equals(grid.Rows[i].Cells[0].Value, true)) result.Add(items[i].Item1);
            }
            return result;
        }
    }
}
