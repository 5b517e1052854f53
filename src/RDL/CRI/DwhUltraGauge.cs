/*
 * Turns one cell of a report dataset into a gauge reading, and keeps the gauge's settings in the
 * report item's XML. SetProperties fills the private fields and the shared gauge from a parameter
 * dictionary. DrawImage then pushes range and interval into the gauge and, once both Report and
 * Node are set, asks GetValue for the reading. GetValue takes the dataField column at the
 * zero-based rowNumber among rows that pass DatasetFilter, and evaluates the column's value
 * expression when the cached cell is null. GetPropertiesInstance and SetPropertiesInstance move
 * the settings between CustomProperty elements and the gauge, and SetPropertiesInstance also
 * rebuilds the sibling CustomData block.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Xml;

using bribeLia.RDL;
using Allabex.DWH2.ReportingHelper.CRI;

#endregion

namespace bribeLia.RDL.CRI {
    public class DwhUltraGauge : ICustomReportItem, IDisposable {
        /// <summary>
        /// Shared by the designer path and the render path: GetPropertiesInstance hands out this
        /// same object, so designer edits change what DrawImage draws. It must not be used after
        /// Dispose has cleared it.
        /// </summary>
        InfraUltraGauge infraUltraGauge;

        /// <summary>
        /// Set only by SetProperties. An empty DatasetFilter is treated as the expression =true by
        /// GetData and GetValue.
        /// </summary>
        string DatasetName, DatasetFilter;
        /// <summary>
        /// Zero-based position among the rows that pass the filter, not among all dataset rows.
        /// </summary>
        int rowNumber;
        double gaugeStart, gaugeEnd;
        string dataField = "";
        /// <summary>
        /// Starts at 1 but is overwritten by SetProperties, whose default XML supplies 0.
        /// </summary>
        double gaugeInterval = 1;
        string preset = "";

        CommonHelper helper = new CommonHelper();
        XmlNode _XmlNode;
        Report _Report;

        /// <summary>
        /// When true, DrawImage returns without touching the bitmap.
        /// </summary>
        public bool SkipDraw { get; set; }
        public DwhUltraGauge() {
            infraUltraGauge = new InfraUltraGauge();
        }

        #region ICustomReportItem Members

        public bool StartWizard() {
            return infraUltraGauge.StartDesigner();
        }

        public bool WizardEnabled {
            get {
                return true;
            }
        }

        public bool IsDataRegion() {
            return true;
        }

        public object GetObject() {
            return null;
        }

        public object GetObject(int width, int height) {
            return GetObject();
        }

        /// <summary>
        /// Draws into the caller's bitmap at its full size. The gauge is resized and given range
        /// and interval on every call, because DrawDesignerImage may have left its own sample
        /// values in the shared gauge.
        /// </summary>
        public void DrawImage(System.Drawing.Bitmap bm) {
            if (SkipDraw) {
                return;
            }
            Graphics g = Graphics.FromImage(bm);
            try {
                infraUltraGauge.SetRectangle(bm.Width, bm.Height);
                infraUltraGauge.GaugeStart = gaugeStart;
                infraUltraGauge.GaugeEnd = gaugeEnd;
                infraUltraGauge.GaugeInterval = gaugeInterval;
                // Without both Node and Report the cell cannot be looked up, so the gauge keeps
                // the value it already holds.
                if (_XmlNode != null && _Report != null) {
                    infraUltraGauge.GaugeValue = GetValue();
                }
                Bitmap outputBitmap = infraUltraGauge.DrawBitmap();
                g.DrawImage(outputBitmap, new Point(0, 0));
            } finally {
                if (g != null) {
                    g.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws a fixed sample gauge from 0 to 100 in steps of 10 with the value 67.5, whatever
        /// the dataset or stored settings are.
        /// </summary>
        public void DrawDesignerImage(Bitmap bm) {
            Graphics g = Graphics.FromImage(bm);
            try {
                infraUltraGauge.SetRectangle(bm.Width, bm.Height);
                infraUltraGauge.GaugeStart = 0;
                infraUltraGauge.GaugeEnd = 100;
                infraUltraGauge.GaugeInterval = 10;
                infraUltraGauge.GaugeValue = 67.5;
                Bitmap outputBitmap = infraUltraGauge.DrawBitmap();
                g.DrawImage(outputBitmap, new Point(0, 0));
            } finally {
                if (g != null) {
                    g.Dispose();
                }
            }
        }

        /// <summary>
        /// Finds the column index first, then reads the cell from the filtered cache rows. A failed
        /// lookup or a failed conversion gives 0 rather than an exception.
        /// </summary>
        private double GetValue() {
            string[] cols_names = GetColumns();
            List<object[]> data = GetData();

            // Linear, case-sensitive search, so the first column whose name equals dataField wins.
            int i = 0;
            foreach (string col_name in cols_names) {
                if (col_name == dataField) {
                    break;
                }
                i++;
            }

            // rowNumber is zero-based, so row 2 needs at least 3 filtered rows. A dataField that is
            // not among the columns leaves i equal to the column count and also gives 0.
            if (data.Count < rowNumber + 1 || i == cols_names.Length) {
                return 0;
            }
            // data holds only the cache rows that passed the filter, so rowNumber indexes that
            // filtered list.
            object res_value = data[rowNumber][i];
            // A null cached cell falls back to the column's value expression from the report XML,
            // evaluated over every dataset row.
            if (res_value == null) {
                // Relies on GetColumnsValues listing entries in the same order as GetColumns, so
                // that i points at the same column in both.
                string def_value = GetColumnsValues()[i];
                if (!string.IsNullOrEmpty(def_value)) {
                    List<bribeLia.RDL.Row> l_rows = _Report.GetRows(DatasetName);
                    if (l_rows.Count < rowNumber + 1) {
                        return 0;
                    }

                    // The value expression and the filter are both evaluated over the full row
                    // list, so the entries at index k of both arrays belong to the same row.
                    object[] expr_results = EvaluateExpression(def_value, DatasetName, l_rows);
                    string filter_str = DatasetFilter;
                    if (string.IsNullOrEmpty(filter_str)) {
                        filter_str = "true";
                    }
                    filter_str = StartWithEqualSymbol(filter_str);
                    object[] filter_values = EvaluateExpression(filter_str, DatasetName, l_rows);
                    if (filter_values.Length < rowNumber + 1) {
                        return 0;
                    }

                    // Walks the rows, counting only those that pass the filter. Example: rowNumber
                    // 1 and filter results [false, true, false, true] skip index 0, count index 1
                    // as filtered row 0, skip index 2, and take expr_results[3].
                    int actual_row_number = 0;
                    int actual_row_index = 0;
                    while (actual_row_index < filter_values.Length) {
                        if (!Convert.ToBoolean(filter_values[actual_row_index])) {
                            actual_row_index++;
                            continue;
                        }
                        if (actual_row_number == rowNumber) {
                            res_value = expr_results[actual_row_index];
                            break;
                        }
                        actual_row_index++;
                        actual_row_number++;
                    }

                    // Fewer passing rows than needed leaves the count below rowNumber, and 0 is
                    // returned. If the loop ends with the count equal to rowNumber but no match,
                    // res_value stays null, which converts to 0 below.
                    if (actual_row_number < rowNumber) {
                        return 0;
                    }
                }
            }

            double result;
            try {
                result = Convert.ToDouble(res_value);
            } catch {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Gives null for every row when the report cannot build the expression, so such a filter
        /// passes no row.
        /// </summary>
        private object[] EvaluateExpression(string expr, string ds_name, List<Row> l_rows) {
            // Preallocated, so the caller still gets one slot per row when no expression is built.
            object[] results = new object[l_rows.Count];
            IExpr filter_expr = _Report.CreateNewExpression(expr, ds_name);
            if (filter_expr != null) {
                results = EvaluateExpression(filter_expr, l_rows);
            }
            return results;
        }

        /// <summary>
        /// Evaluates expr against each row in list order, so results[k] belongs to l_rows[k].
        /// </summary>
        public object[] EvaluateExpression(IExpr expr, List<Row> l_rows) {
            object[] results = new object[l_rows.Count];
            int index = 0;
            foreach (Row row in l_rows) {
                results[index++] = expr.Evaluate(_Report, row);
            }
            return results;
        }

        /// <summary>
        /// GetValue assumes this order matches the layout of each cached row.
        /// </summary>
        private string[] GetColumns() {
            return helper.GetFields(DatasetName, false, _XmlNode);
        }

        private string[] GetColumnsValues() {
            return helper.GetFieldsValues(DatasetName, _XmlNode);
        }

        /// <summary>
        /// Keeps each cached row whose filter result is true. Rows and cache entries are matched by
        /// position, so GetRows and GetCacheData must list the same rows in the same order.
        /// </summary>
        private List<object[]> GetData() {
            List<object[]> l_results = new List<object[]>();

            List<Row> l_rows = _Report.GetRows(DatasetName);
            string filter_str = DatasetFilter;
            if (string.IsNullOrEmpty(filter_str)) {
                filter_str = "true";
            }
            filter_str = StartWithEqualSymbol(filter_str);
            object[] filter_results = EvaluateExpression(filter_str, DatasetName, l_rows);
            List<object[]> cache_data = _Report.GetCacheData(DatasetName);
            int index = 0;
            foreach (object get_filter_result in filter_results) {
                // Convert.ToBoolean turns null into false, so a filter the report cannot build
                // keeps no row. A non-boolean string result throws.
                if (Convert.ToBoolean(get_filter_result)) {
                    l_results.Add(cache_data[index]);
                }
                index++;
            }

            return l_results;
        }

        /// <summary>
        /// Keys read through the indexer must be present, or KeyNotFoundException is thrown; only
        /// uGauge:DatasetFilter and uGauge:Layout are optional. Values go both to the fields read
        /// by DrawImage and GetValue and to the gauge, except the filter, which is kept only here.
        /// </summary>
        public void SetProperties(IDictionary<string, object> parameters) {
            infraUltraGauge.DataSetName = DatasetName = parameters["uGauge:DatasetName"].ToString();
            infraUltraGauge.DataField = dataField = parameters["uGauge:DataField"].ToString();
            infraUltraGauge.RowNumber = rowNumber = Convert.ToInt32(parameters["uGauge:RowNumber"]);
            DatasetFilter =  parameters.ContainsKey("uGauge:DatasetFilter") ? parameters["uGauge:DatasetFilter"].ToString() : "";
            infraUltraGauge.GaugeStart = gaugeStart = Convert.ToDouble(parameters["uGauge:GaugeStart"]);
            infraUltraGauge.GaugeEnd = gaugeEnd = Convert.ToDouble(parameters["uGauge:GaugeEnd"]);
            infraUltraGauge.GaugeInterval = gaugeInterval = Convert.ToDouble(parameters["uGauge:GaugeInterval"]);

            // A non-empty layout takes precedence: the gauge gets the preset name and then loads
            // the saved layout. Without a layout, a non-empty preset name is only assigned.
            // uGauge:Preset is read in both branches, so it must exist.
            if (parameters.ContainsKey("uGauge:Layout") && !string.IsNullOrEmpty(parameters["uGauge:Layout"].ToString())) {
                preset = parameters["uGauge:Layout"].ToString();
                infraUltraGauge.Preset = parameters["uGauge:Preset"].ToString();
                infraUltraGauge.LoadPreset(preset);
            } else {
                if (!string.IsNullOrEmpty(parameters["uGauge:Preset"].ToString())) {
                    infraUltraGauge.Preset = preset = parameters["uGauge:Preset"].ToString();
                }
            }
        }

        public object GetPropertiesInstance(XmlNode node) {
            infraUltraGauge.Node = node;
            string _preset = "";
            string _layout = "";
            foreach (XmlNode cNode in node.ChildNodes) {
                if (cNode.Name != "CustomProperty") {
                    continue;
                }
                switch (GetNamedElementValue(cNode, "Name", "")) {
                    case "uGauge:DatasetName":
                        infraUltraGauge.DataSetName = GetNamedElementValue(cNode, "Value", "");
                        break;
                    case "uGauge:DataField":
                        infraUltraGauge.DataField = GetNamedElementValue(cNode, "Value", "");
                        break;
                    case "uGauge:RowNumber":
                        infraUltraGauge.RowNumber = Convert.ToInt32(GetNamedElementValue(cNode, "Value", ""));
                        break;
                    case "uGauge:DatasetFilter":
                        infraUltraGauge.DataFilter = GetNamedElementValue(cNode, "Value", "");
                        break;
                    case "uGauge:Preset":
                        _preset = GetNamedElementValue(cNode, "Value", "");
                        break;
                    case "uGauge:Layout":
                        _layout = GetNamedElementValue(cNode, "Value", "");
                        break;
                    case "uGauge:GaugeStart":
                        infraUltraGauge.GaugeStart = Convert.ToDouble(GetNamedElementValue(cNode, "Value", ""));
                        break;
                    case "uGauge:GaugeEnd":
                        infraUltraGauge.GaugeEnd = Convert.ToDouble(GetNamedElementValue(cNode, "Value", ""));
                        break;
                    case "uGauge:GaugeInterval":
                        infraUltraGauge.GaugeInterval = Convert.ToDouble(GetNamedElementValue(cNode, "Value", ""));
                        break;
                }
            }
            // Preset and layout are applied after the loop, so their order in the XML does not
            // matter. Layout again takes precedence, as in SetProperties.
            if (!string.IsNullOrEmpty(_layout)) {
                infraUltraGauge.Preset = _preset;
                infraUltraGauge.LoadPreset(_layout);
            } else if (!string.IsNullOrEmpty(_preset)) {
                infraUltraGauge.Preset = _preset;
            }
            return infraUltraGauge;
        }

        /// <summary>
        /// Returns the inner text of the first direct child element with the given name, or def
        /// when the node is null or has no such child.
        /// </summary>
        private string GetNamedElementValue(XmlNode xNode, string name, string def) {
            if (xNode == null)
                return def;

            foreach (XmlNode cNode in xNode.ChildNodes) {
                if (cNode.NodeType == XmlNodeType.Element && cNode.Name == name)
                    return cNode.InnerText;
            }
            return def;
        }

        /// <summary>
        /// Report expressions are marked by a leading '='. Stored filters are kept without it, so
        /// it is added back before evaluation; for example, Fields!A.Value&gt;0 becomes
        /// =Fields!A.Value&gt;0.
        /// </summary>
        private string StartWithEqualSymbol(string source_str) {
            if (!source_str.StartsWith("=")) {
                source_str = "=" + source_str;
            }
            return source_str;
        }

        /// <summary>
        /// TrimStart removes every leading '=', so "==x" becomes "x".
        /// </summary>
        private string TrimStartWithEqualSymbol(string source_str) {
            if (source_str.StartsWith("=")) {
                source_str = source_str.TrimStart('=');
            }
            return source_str;
        }

        /// <summary>
        /// Clears the node and writes the nine properties back in a fixed order, then rebuilds the
        /// CustomData block from the gauge. Any object that is not an InfraUltraGauge leaves the
        /// node empty.
        /// </summary>
        public void SetPropertiesInstance(XmlNode node, object inst) {
            node.RemoveAll();
            if (inst is InfraUltraGauge) {
                InfraUltraGauge ultraGauge = inst as InfraUltraGauge;
                CreateChild(node, "uGauge:DatasetName", ultraGauge.DataSetName);
                CreateChild(node, "uGauge:DataField", ultraGauge.DataField);
                CreateChild(node, "uGauge:RowNumber", ultraGauge.RowNumber.ToString());
                CreateChild(node, "uGauge:DatasetFilter", TrimStartWithEqualSymbol(ultraGauge.DataFilter));
                CreateChild(node, "uGauge:Preset", ultraGauge.Preset);
                // Layout holds the gauge's own SavePreset output, which GetPropertiesInstance
                // later passes to LoadPreset.
                CreateChild(node, "uGauge:Layout", ultraGauge.SavePreset());
                CreateChild(node, "uGauge:GaugeStart", ultraGauge.GaugeStart.ToString());
                CreateChild(node, "uGauge:GaugeEnd", ultraGauge.GaugeEnd.ToString());
                CreateChild(node, "uGauge:GaugeInterval", ultraGauge.GaugeInterval.ToString());

                // node.ParentNode must carry a Name attribute, which CreateCustomData reads.
                CreateCustomData(node.ParentNode, ultraGauge);
            }
        }

        /// <summary>
        /// Builds one row grouping, one DataRow whose single cell holds a DataValue per dataset
        /// column plus the filter, one static column grouping and the dataset name. The result is
        /// then appended to node in place of earlier CustomData children.
        /// </summary>
        private void CreateCustomData(XmlNode node, InfraUltraGauge ultraGauge) {
            XmlDocument doc = node.OwnerDocument;
            XmlNode custom_data_node = doc.CreateElement("CustomData");
            string grouping_expr_str = @"=Rnd()";

            XmlNode xDataRowGroupings = doc.CreateElement("DataRowGroupings");
            XmlNode xDataGroupings = doc.CreateElement("DataGroupings");
            XmlNode xDataGrouping = doc.CreateElement("DataGrouping");
            XmlNode xGrouping = doc.CreateElement("Grouping");
            XmlNode xNameAttribute = doc.CreateNode(XmlNodeType.Attribute, "Name", "");
            string xmlnode_name = node.Attributes["Name"].Value;
            // The grouping name includes the item's Name attribute; for example, Gauge1 gives
            // DwhUltraGaugeControl_RowGrouping_Gauge1. A missing Name attribute throws.
            xNameAttribute.Value = "DwhUltraGaugeControl_RowGrouping_" + xmlnode_name;
            xGrouping.Attributes.SetNamedItem(xNameAttribute);
            XmlNode xGroupExpressions = doc.CreateElement("GroupExpressions");
            XmlNode xGroupExpression = doc.CreateElement("GroupExpression");
            xGroupExpression.InnerText = grouping_expr_str;
            xGroupExpressions.AppendChild(xGroupExpression);
            xGrouping.AppendChild(xGroupExpressions);
            xDataGrouping.AppendChild(xGrouping);
            xDataGroupings.AppendChild(xDataGrouping);
            xDataRowGroupings.AppendChild(xDataGroupings);
            custom_data_node.AppendChild(xDataRowGroupings);

            XmlNode xDataRows = doc.CreateElement("DataRows");
            XmlNode xDataRow = doc.CreateElement("DataRow");
            XmlNode xDataCell = doc.CreateElement("DataCell");
            string[] cols_names = GetColumns(ultraGauge.DataSetName, node);
            foreach (string col_name in cols_names) {
                // Each column becomes a field expression; for example, Amount gives
                // =Fields!Amount.Value.
                string expr_str = string.Format("=Fields!{0}.Value", col_name);
                XmlNode xDataValue = doc.CreateElement("DataValue");
                XmlNode xName = doc.CreateElement("Name");
                xName.InnerText = col_name;
                XmlNode xValue = doc.CreateElement("Value");
                xValue.InnerText = expr_str;
                xDataValue.AppendChild(xName);
                xDataValue.AppendChild(xValue);
                xDataCell.AppendChild(xDataValue);
            }
            string filter_str = TrimStartWithEqualSymbol(ultraGauge.DataFilter);
            // An empty filter becomes the literal "", so the written value is ="" rather than a
            // bare '='.
            filter_str = CreateEmptyString(filter_str);
            XmlNode xSrv_DataFilter = doc.CreateElement("DataValue");
            XmlNode xSrv_DataFilterName = doc.CreateElement("Name");
            xSrv_DataFilterName.InnerText = "Field:DataFilter";
            XmlNode xSrv_DataFilterValue = doc.CreateElement("Value");
            xSrv_DataFilterValue.InnerText = string.Format("={0}", filter_str);
            xSrv_DataFilter.AppendChild(xSrv_DataFilterName);
            xSrv_DataFilter.AppendChild(xSrv_DataFilterValue);
            xDataCell.AppendChild(xSrv_DataFilter);
            xDataRow.AppendChild(xDataCell);
            xDataRows.AppendChild(xDataRow);
            custom_data_node.AppendChild(xDataRows);

            XmlNode xDataColumnGroupings = doc.CreateElement("DataColumnGroupings");
            XmlNode xDataGroupings_1 = doc.CreateElement("DataGroupings");
            XmlNode xDataGrouping_1 = doc.CreateElement("DataGrouping");
            XmlNode xStatic = doc.CreateElement("Static");
            xStatic.InnerText = "true";
            xDataGrouping_1.AppendChild(xStatic);
            xDataGroupings_1.AppendChild(xDataGrouping_1);
            xDataColumnGroupings.AppendChild(xDataGroupings_1);
            custom_data_node.AppendChild(xDataColumnGroupings);

            XmlNode xDataSetName = doc.CreateElement("DataSetName");
            xDataSetName.InnerText = ultraGauge.DataSetName;
            custom_data_node.AppendChild(xDataSetName);

            foreach (XmlNode cNode in node.ChildNodes) {
                if (cNode.Name != "CustomData") {
                    continue;
                }
                node.RemoveChild(cNode);
            }
            // The new block is appended after the earlier CustomData children have been removed.
            node.AppendChild(custom_data_node);
        }

        private string[] GetColumns(string ds_name, XmlNode xml_node) {
            return helper.GetFields(ds_name, false, xml_node);
        }

        private string CreateEmptyString(string source_str) {
            if (string.IsNullOrEmpty(source_str)) {
                source_str = "\"\"";
            }
            return source_str;
        }

        private void CreateChild(XmlNode node, string nm, string val) {
            XmlDocument doc = node.OwnerDocument;
            XmlNode cpNode = doc.CreateElement("CustomProperty");
            node.AppendChild(cpNode);

            XmlNode xNameN = doc.CreateElement("Name");
            cpNode.AppendChild(xNameN);
            xNameN.InnerText = nm;

            XmlNode xValueN = doc.CreateElement("Value");
            cpNode.AppendChild(xValueN);
            xValueN.InnerText = val;
        }

        /// <summary>
        /// Default item markup: a 7.61905 cm square, empty dataset name, field and filter, zeros
        /// for row, range and interval, and preset Basic01. {0} is a composite-format placeholder
        /// that this method returns unfilled.
        /// </summary>
        public string GetCustomReportItemXml() {
            return "<CustomReportItem>"
              + "<Type>{0}</Type>"
              + "<Height>7.61905cm</Height>"
              + "<Width>7.61905cm</Width>"
              + "<CustomProperties>"
              + "<CustomProperty>"
              + "<Name>uGauge:DatasetName</Name>"
              + "<Value></Value>"
              + "</CustomProperty>"
              + "<CustomProperty>"
              + "<Name>uGauge:DataField</Name>"
              + "<Value></Value>"
              + "</CustomProperty>"
              + "<CustomProperty>"
              + "<Name>uGauge:RowNumber</Name>"
              + "<Value>0</Value>"
              + "</CustomProperty>"
              + "<CustomProperty>"
              + "<Name>uGauge:DatasetFilter</Name>"
              + "<Value></Value>"
              + "</CustomProperty>"
              + "<CustomProperty>"
              + "<Name>uGauge:GaugeStart</Name>"
              + "<Value>0</Value>"
              + "</CustomProperty>"
              + "<CustomProperty>"
              + "<Name>uGauge:GaugeEnd</Name>"
              + "<Value>0</Value>"
              + "</CustomProperty>"
              + "<CustomProperty>"
              + "<Name>uGauge:GaugeInterval</Name>"
              + "<Value>0</Value>"
              + "</CustomProperty>"
              + "<CustomProperty>"
              + "<Name>uGauge:Preset</Name>"
              + "<Value>Basic01</Value>"
              + "</CustomProperty>"
              + "<CustomProperty>"
              + "<Name>uGauge:Layout</Name>"
              + "<Value></Value>"
              + "</CustomProperty>"
              + "</CustomProperties>"
              + "</CustomReportItem>";
        }

        /// <summary>
        /// The data argument is ignored.
        /// </summary>
        public string GetCustomReportItemXml(object data) {
            return GetCustomReportItemXml();
        }

        /// <summary>
        /// Write-only. DrawImage needs both Report and Node set before it computes a value.
        /// </summary>
        public Report Report {
            set {
                _Report = value;
            }
        }

        public XmlNode Node {
            set {
                _XmlNode = value;
            }
        }

        public CriMapAreaActionCollection Actions {
            get {
                return null;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the gauge only when its InfraGauge is non-null; otherwise the gauge field is
        /// left as it is.
        /// </summary>
        public void Dispose() {
            if (infraUltraGauge != null && infraUltraGauge.InfraGauge != null) {
                infraUltraGauge.InfraGauge.Dispose();
                infraUltraGauge.InfraGauge = null;
                infraUltraGauge = null;
            }
        }

        #endregion
    }
}
