// Stand-in for the commercial Infragistics WinForms suite: its grid, on a DataGridView. The layout
// settings are stored; AllowUpdate, AllowAddNew and AllowDelete are applied to the grid.
using System;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGrid : DataGridView
    {
        public UltraGrid()
        {
            DisplayLayout = new UltraGridLayout();
        }

        public UltraGridLayout DisplayLayout { get; private set; }

        /// <summary>
        /// Here the allow settings reach the grid only when the data source changes, so a later
        /// change waits for the next data source; the Infragistics grid applies Override changes as
        /// they are made.
        /// </summary>
        protected override void OnDataSourceChanged(EventArgs e)
        {
            ReadOnly = DisplayLayout.Override.AllowUpdate == DefaultableBoolean.False;
            AllowUserToAddRows = DisplayLayout.Override.AllowAddNew != AllowAddNew.No;
            AllowUserToDeleteRows = DisplayLayout.Override.AllowDelete != DefaultableBoolean.False;
            base.OnDataSourceChanged(e);
        }
    }

    public class UltraGridLayout
    {
        public UltraGridLayout()
        {
            Override = new UltraGridOverride();
        }

        public AutoFitStyle AutoFitStyle { get; set; }
        public UltraGridOverride Override { get; private set; }
        public bool UseFixedHeaders { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
    }

    public class UltraGridOverride
    {
        public AllowAddNew AllowAddNew { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public AllowRowSummaries AllowRowSummaries { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public FilterOperatorDefaultValue FilterOperatorDefaultValue { get; set; }
        public FilterUIType FilterUIType { get; set; }
        public FixedRowIndicator FixedRowIndicator { get; set; }
        public FixedRowStyle FixedRowStyle { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
    }

    public enum AutoFitStyle { None, ResizeAllColumns }

    public enum AllowAddNew { Default, No, Yes }

    public enum AllowRowSummaries { Default, False, True }

    public enum FilterOperatorDefaultValue { Equals, Contains }

    public enum FilterUIType { Default, HeaderIcons, FilterRow }

    public enum FixedRowIndicator { Default, None, Button }

    public enum FixedRowStyle { Default, Top, Bottom }

    public enum ViewStyleBand { Basic, OutlookGroupBy }
}
