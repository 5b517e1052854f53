/*
 * Extends the Infragistics UltraChart so that a report item can edit, fill and render it.
 * StartDesigner round-trips the chart's layout and preset through strings into a temporary chart
 * opened in UltraWinChartDesigner, then loads the results back into this instance.
 * InitUltraDataSource binds a DataTable built from column names, type names and row arrays, while
 * InitUltraDemoDataSource binds the shared demo table instead. DrawBitmap renders at the current
 * Width and Height and temporarily replaces '='-prefixed titles with evaluated values. The
 * ICriProperties members map a category and display name to a member name and read member values
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Drawing;
using bribeLia.RDL;
using Allabex.DWH2.ReportingHelper.CRI;
using Allabex.DWH2.ReportingHelperWin.CRI;
using Infragistics.UltraChart.Design;
using Infragistics.UltraChart.Data;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Infragistics.Win.UltraWinChart;
using System.Drawing.Design;
using System.ComponentModel;

namespace bribeLia.RDL.CRI {
  public class InfraUltraChart : 
    Infragistics.Win.UltraWinChart.UltraChart, ICriProperties {

    private string DatasetName = "";
    private string DatasetFilter = "";
    private DataSet dataSet;
    /// <summary>
    /// Built once and shared by every instance for the demo data source.
    /// </summary>
    private static DataTable demoData = DemoTable.Table();
    /// <summary>
    /// Maps a (category, display name) pair to a member name for GetPropertyName; InitProperties
    /// registers the single entry, DataFilter.
    /// </summary>
    private Dictionary<KeyValuePair<string, string>, string> properties =
      new Dictionary<KeyValuePair<string, string>, string>();
    public XmlNode node;
    /// <summary>
    /// Include flags per column, applied by InitUltraDataSource after the table is built.
    /// </summary>
    private List<UltraChartColumn> columns = new List<UltraChartColumn>();

    [Browsable(true)]
    [Editor(typeof(UltraChartColumnsTypeEditor), typeof(UITypeEditor))]
    [Category("Данные")]
    [Description("Включение/исключение колонок из набора данных")]
    [DisplayName("Колонки")]
    [SupportDataset(false)]
    public List<UltraChartColumn> Columns {
      get {
        return columns;
      }
      set {
        columns = value;
      }
    }

    [Browsable(true)]
    [DefaultValue("")]
    [Category("Данные")]
    [TypeConverter(typeof(DataSetsConverter))]
    [Description("Имя набора данных")]
    [DisplayName("Запрос")]
    [SupportDataset(false)]
    public string DataSetName {
      get { return DatasetName; }
      set { DatasetName = value; }
    }

    [Browsable(true)]
    [DefaultValue("")]
    [Category("Данные")]
    [TypeConverter(typeof(StringConverter))]
    [Description("Фильтр на данные")]
    [DisplayName("Фильтр")]
    [SupportDataset(true)]
    public string DataFilter {
      get { return DatasetFilter; }
      set { DatasetFilter = value; }
    }

    public InfraUltraChart()
      : base() {
      dataSet = new DataSet();
      InitProperties();
      ColorModel.ModelStyle = Infragistics.UltraChart.Shared.Styles.ColorModels.CustomLinear;
    }

    private void InitProperties() {
      properties.Clear();
      properties.Add(new KeyValuePair<string, string>("Данные", "Фильтр"), "DataFilter");
    }

    /// <summary>
    /// The edit happens on a copy. Layout and preset are serialized, loaded into a temporary chart,
    /// handed to the designer, serialized again and loaded back here. The method always returns
    /// true, so its result does not show whether anything changed.
    /// </summary>
    public bool StartDesigner() {
      TextWriter tw = new StringWriter();
      XmlTextWriter xtw = new XmlTextWriter(tw);
      base.SaveLayout(this, xtw);
      string lay_str = tw.ToString();
      tw = new StringWriter();
      base.SavePreset(tw, "Preset", "Preset", WinChartHelper.PresetType.Custom);
      string pres_str = tw.ToString();

      UltraChart ultraChart = new UltraChart();
      ultraChart.LoadLayout(ultraChart, new XmlTextReader(new StringReader(lay_str)));
      ultraChart.LoadPreset(new StringReader(pres_str), false);
      // State is saved from ultraChart after the designer has been disposed.
      using (UltraWinChartDesigner designer = new UltraWinChartDesigner()) {
        designer.Initialize(ultraChart);
        designer.InitializeNewComponent(null);
      }

      tw = new StringWriter();
      xtw = new XmlTextWriter(tw);
      ultraChart.SaveLayout(ultraChart, xtw);
      lay_str = tw.ToString();
      tw = new StringWriter();
      ultraChart.SavePreset(tw, "Preset", "Preset", WinChartHelper.PresetType.Custom);
      pres_str = tw.ToString();

      // Loaded in the same order, layout then preset, as into the temporary chart.
      base.LoadLayout(this, new XmlTextReader(new StringReader(lay_str)));
      base.LoadPreset(new StringReader(pres_str), false);
      ultraChart.Dispose();

      return true;
    }

    /// <summary>
    /// Renders the control at its current size into a new bitmap that the caller owns, so
    /// SetRectangle should set the size first. With a null report, titles are drawn exactly as
    /// stored.
    /// </summary>
    public Bitmap DrawBitmap(Report _Report) {
      Bitmap outputBitmap = new Bitmap(Width, Height);
      Rectangle drawArea = new Rectangle(0, 0, Width, Height);
      string[] titles = { TitleTop.Text, TitleBottom.Text, TitleLeft.Text, TitleRight.Text };
      if (_Report != null) {
         List<Row> l_rows = _Report.GetRows(DatasetName);
        // Titles starting with "=" are evaluated as report expressions, and the first row's result
        // is drawn; with no rows the title is empty. The expressions are put back after drawing,
        // so each draw evaluates them again.
        if (TitleTop.Text.StartsWith("=")) {
          TitleTop.Text = Convert.ToString(this.EvaluateExpression(TitleTop.Text, 
            DatasetName, l_rows, _Report).FirstOrDefault());
        }
        if (TitleBottom.Text.StartsWith("=")) {
          TitleBottom.Text = Convert.ToString(this.EvaluateExpression(TitleBottom.Text,
            DatasetName, l_rows, _Report).FirstOrDefault());
        }
        if (TitleLeft.Text.StartsWith("=")) {
          TitleLeft.Text = Convert.ToString(this.EvaluateExpression(TitleLeft.Text,
            DatasetName, l_rows, _Report).FirstOrDefault());
        }
        if (TitleRight.Text.StartsWith("=")) {
          TitleRight.Text = Convert.ToString(this.EvaluateExpression(TitleRight.Text, 
            DatasetName, l_rows, _Report).FirstOrDefault());
        }
      }
      base.DrawToBitmap(outputBitmap, drawArea);
      TitleTop.Text = titles[0];
      TitleBottom.Text = titles[1];
      TitleLeft.Text = titles[2];
      TitleRight.Text = titles[3];
      return outputBitmap;
    }

    private object[] EvaluateExpression(string expr, string ds_name, 
      List<Row> l_rows, Report _Report) {
      // When the expression cannot be built, every slot stays null. FirstOrDefault then gives
      // null, and Convert.ToString turns it into an empty title.
      object[] results = new object[l_rows.Count];
      IExpr filter_expr = _Report.CreateNewExpression(expr, ds_name);
      if (filter_expr != null) {
        results = this.EvaluateExpression(filter_expr, l_rows, _Report);
      }
      return results;
    }

    /// <summary>
    /// Evaluates against each row in order, so results[k] belongs to l_rows[k].
    /// </summary>
    public object[] EvaluateExpression(IExpr expr, List<Row> l_rows, 
      Report _Report) {
      object[] results = new object[l_rows.Count];
      int index = 0;
      foreach (Row row in l_rows) {
        results[index++] = expr.Evaluate(_Report, row);
      }
      return results;
    }

    public void SetRectangle(int width, int height) {
      Width = width;
      Height = height;
    }

    /// <summary>
    /// Drops earlier tables and binds the static demo table instead of report data.
    /// </summary>
    public void InitUltraDemoDataSource() {
      this.Data.ResetDataSource();
      dataSet.Tables.Clear();
      base.DataSource = demoData;
      this.Data.DataBind();
    }

    /// <summary>
    /// Rebuilds one table named after DatasetName. Column i gets the type named by cols_types[i]
    /// through Type.GetType, or System.Decimal when fewer type names than column names are given.
    /// Each row array must fit the column count and types. Underscores in names become spaces; for
    /// example, Total_Sum becomes "Total Sum".
    /// </summary>
    public void InitUltraDataSource(string[] cols_names, string[] cols_types,
      List<object[]> rows_data) {
       this.Data.ResetDataSource();
       dataSet.Tables.Clear();
       System.Data.DataTable localTable = dataSet.Tables.Add(DatasetName);
       int index = 0;
       foreach (string col_name in cols_names) {
         System.Type col_type = System.Type.GetType("System.Decimal");
         if (index < cols_types.Length) {
           col_type = System.Type.GetType(cols_types[index]);
         }
         localTable.Columns.Add(
           ConvertToUsabilityFormat(col_name), col_type);
         index++;
       }
       foreach(object[] row_data in rows_data) {
         localTable.Rows.Add(row_data);
       }

       base.DataSource = localTable;
      // Include flags are matched after the same underscore-to-space conversion. Flags for columns
      // not in the table are skipped, and an IncludeColumn failure is shown in a message box
      // instead of being thrown.
      if (columns != null) {
        foreach (UltraChartColumn chart_column in columns) {
          string col_name = ConvertToUsabilityFormat(chart_column.Column);
          if (localTable.Columns.Contains(col_name)) {
            try {
              base.Data.IncludeColumn(localTable.Columns.IndexOf(col_name), chart_column.Include);
            } catch (Exception ex) {
              MessageBox.Show(ex.Message, "Диаграмма", MessageBoxButtons.OK,
                            MessageBoxIcon.Stop);
            }
          }
        }
      }

       // Binding happens last, after the include flags are set.
       this.Data.DataBind();
    }

    private string ConvertToUsabilityFormat(string source_str) {
      return source_str.Replace('_', ' ');
    }

    #region ICriProperties Members

    public XmlNode Node {
      get {
        return node;
      }
      set {
        node = value;
      }
    }

    /// <summary>
    /// Returns the member name registered for the pair, or an empty string when none is registered.
    /// </summary>
    public string GetPropertyName(string category, string display_name) {
      KeyValuePair<string, string> pair =
        new KeyValuePair<string, string>(category, display_name);
      if (!properties.ContainsKey(pair)) {
        return "";
      }
      return properties[pair];
    }

    public object GetPropertyValue(string property_name) {
      // A public field, else a public property such as DataFilter; a missing name throws.
      var field = GetType().GetField(property_name);
      return field != null ? field.GetValue(this) : GetType().GetProperty(property_name).GetValue(this, null);
    }

    #endregion
  }
}
