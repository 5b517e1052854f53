/*
 * Adapts an InfraUltraChart to the report engine as a custom report item that acts as a data
 * region. Settings arrive either as a parameter dictionary through SetProperties or as
 * CustomProperty elements through GetPropertiesInstance. SetPropertiesInstance writes them back as
 * CustomProperty elements and rebuilds the CustomData block of the parent element. At render time
 * DrawImage and GetObject pull field names, types and rows for the named dataset, evaluate
 * calculated fields and the filter per row, and hand the result to the chart or to a serializable
 * ChartFields snapshot. Both paths load dataset data only after Report has been set and a node has
 * been supplied through Node or GetPropertiesInstance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using bribeLia.RDL;
using System.Xml;
using System.IO;
using Allabex.DWH2.ReportingHelper.CRI;//common_helper

namespace bribeLia.RDL.CRI 
{
    /// <summary>
    /// Holds one chart for its whole life. The column list, dataset name and filter kept in fields
    /// are shared between the property-loading methods and the drawing and data methods, so
    /// properties must be loaded before drawing.
    /// </summary>
    public class DwhUltraChart: ICustomReportItem, IDisposable
    {
        /// <summary>
        /// Reads field names and types for a dataset from the report XML; GetColumns,
        /// GetColumnsTypes and CreateCustomData all go through it.
        /// </summary>
        private CommonHelper helper = new CommonHelper();
        /// <summary>
        /// Column inclusion settings as name=bool pairs separated by ';', e.g. "A=True;B=False".
        /// SetProperties or GetPropertiesInstance fill it, SetColumns reads it and
        /// SetPropertiesInstance rebuilds it.
        /// </summary>
        private String columnsList = "";

        private InfraUltraChart infraUltraChart;
        /// <summary>
        /// Filled by GetColumns through the helper and then read by GetData, which treats entry i
        /// as the value of column i and evaluates entries starting with '=' per row. GetColumns
        /// must therefore run before GetData.
        /// </summary>
        private List<String> field_val = new List<String>();

        private string DatasetName;
        /// <summary>
        /// Row filter text from SetProperties; GetData treats null or empty as "true", which passes
        /// every row.
        /// </summary>
        private string DatasetFilter;
        /// <summary>
        /// _XmlNode and _Report must both be non-null before DrawImage or GetObject loads any
        /// dataset data.
        /// </summary>
        private XmlNode _XmlNode;
        private bribeLia.RDL.Report _Report;

        /// <summary>
        /// When true, DrawImage returns without touching the bitmap.
        /// </summary>
        public bool SkipDraw { get; set; }

        /// <summary>
        /// The chart is created here once and reused by every call until Dispose sets it to null.
        /// </summary>
        public DwhUltraChart()
        {
            infraUltraChart = new InfraUltraChart();
        }

        /// <summary>
        /// Builds the chart's column list from the dataset's fields, taking each column's include
        /// flag from columnsList and defaulting to included. With columns A, B and C and
        /// columnsList "A=true;B=False", A and C are included and B is not. If the helper returns
        /// no field array, the chart keeps its previous columns.
        /// </summary>
        private void SetColumns()
        {
            string[] ss = GetColumns();
            if (ss == null)
            {
                return;
            }
            Dictionary<String, bool> dict = new Dictionary<string, bool>();
            if (!String.IsNullOrEmpty(columnsList))
            {
                String[] sep = { ";" };
                // Empty segments are dropped, so a trailing ';' in "A=True;" yields only one
                // entry.
                String[] concList = columnsList.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                if (concList.Length > 0)
                {
                    sep[0] = "=";
                    foreach (String val in concList)
                    {
                        String[] pair = val.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                        // A segment with no value, such as "a=", or with extra parts, such as
                        // "a=b=c", does not split into exactly two parts and is ignored.
                        if (pair.Length == 2)
                        {
                            bool inc = true;
                            // TryParse ignores case, so "True" and "true" both work. On text it
                            // cannot parse it sets inc to false, which excludes the column despite
                            // the initial true.
                            bool.TryParse(pair[1], out inc);
                            // Add throws if the same column name appears twice in columnsList.
                            dict.Add(pair[0], inc);
                        }
                    }
                }
            }
            List<UltraChartColumn> cols = new List<UltraChartColumn>();
            foreach (String s in ss)
            {
                // Columns not named in columnsList are included.
                bool bVal = (dict.ContainsKey(s))? dict[s] : true;
                cols.Add(new UltraChartColumn(s, bVal));
            }
            infraUltraChart.Columns = cols;
        }

        public bool StartWizard()
        {
            // Opens the chart's designer and passes back its boolean result.
            return infraUltraChart.StartDesigner();
        }

        public bool WizardEnabled
        {
            get { return true; }
        }

        #region ICustomReportItem Members
        public bool IsDataRegion()
        {
            return true;
        }

        # region Serializable
        /// <summary>
        /// Serializable snapshot returned by GetObject. It holds the output size, the layout and
        /// preset text last loaded by SetProperties, per-column include flags, field names and
        /// types, and the rows that passed the filter.
        /// </summary>
        [Serializable()]
        public class ChartFields
        {
            public int width;
            public int height;

            public String loadLayout;
            public String loadPreset;

            public List<ChartColumns> cols;
            public String[] cols_names;
            public String[] cols_types;
            public List<object[]> rows_data;
        }

        [Serializable()]
        public class ChartColumns
        {
            private String _name;
            private bool _include;
            public String Name
            {
                get 
                { 
                    return _name; 
                }
            }

            public bool Include 
            { 
                get
                {
                    return _include;
                }
            }

            public ChartColumns(String p_name, bool p_include)
            {
                _name = p_name;
                _include = p_include; 
            }
        }
        # endregion
        
        /// <summary>
        /// Starts a new snapshot so the given size replaces any earlier one, then fills the rest
        /// through GetObject(). The result is null when the report or node is not set.
        /// </summary>
        public object GetObject(int width, int height)
        {
            chartFields = new ChartFields();
            chartFields.width = width;
            chartFields.height = height;
            return GetObject();
        }

        /// <summary>
        /// Renders the chart onto bm at the bitmap's size. With a report and node set, the columns
        /// and the data source are first refreshed from the dataset; otherwise the chart draws with
        /// whatever data it already holds.
        /// </summary>
        public void DrawImage(Bitmap bm)
        {
            if (SkipDraw)
            {
                return;
            }
            Graphics g = Graphics.FromImage(bm);
            try
            {
                infraUltraChart.SetRectangle(bm.Width, bm.Height);
                if (_XmlNode != null && _Report != null)
                {
                    SetColumns();
                    // C# evaluates arguments left to right, so this GetColumns call refills
                    // field_val before GetData reads it.
                    infraUltraChart.InitUltraDataSource(GetColumns(), GetColumnsTypes(), GetData());
                }
                Bitmap img = infraUltraChart.DrawBitmap(_Report);
                // The chart's bitmap is copied to the top-left corner.
                g.DrawImage(img, new Point(0, 0));
            }
            finally
            {
                // Disposing in finally releases the Graphics even when the chart throws.
                if (g != null)
                {
                    g.Dispose();
                }
            }
        }

        /// <summary>
        /// Kept between calls and reused by GetObject(), so a width and height set by
        /// GetObject(int, int) survive later calls made without a size.
        /// </summary>
        private ChartFields chartFields;
        public object GetObject()
        {
            // Fills the snapshot only when both report and node are set, and returns null
            // otherwise.
            if (_XmlNode != null && _Report != null)
            {
                if (chartFields == null) { chartFields = new ChartFields();}
                chartFields.loadLayout = loadLayoutText;
                chartFields.loadPreset = loadPresetText;
                // SetColumns refreshes infraUltraChart.Columns before they are copied into
                // serializable ChartColumns.
                SetColumns();
                chartFields.cols = new List<ChartColumns>();
                foreach (UltraChartColumn col in infraUltraChart.Columns)
                {
                    chartFields.cols.Add(new ChartColumns(col.Column, col.Include));
                }
                // This GetColumns call also refills field_val, which GetData reads two lines
                // below.
                chartFields.cols_names = GetColumns();
                chartFields.cols_types = GetColumnsTypes();
                chartFields.rows_data = GetData();                
                return chartFields;
            }
            return null;
        }

        private string[] GetColumns()
        {
            // Clearing first keeps entries from an earlier call out of this dataset's list; the
            // helper receives the list by reference.
            field_val.Clear();
            return helper.GetFields2(DatasetName, false, _XmlNode, ref field_val);
        }

        /// <summary>
        /// Reads field names for an explicit dataset and node without touching field_val;
        /// CreateCustomData uses it on the parent element.
        /// </summary>
        private string[] GetColumns(string ds_name, XmlNode xml_node)
        {
            return helper.GetFields(ds_name, false, xml_node);
        }

        private string[] GetColumnsTypes()
        {
            return helper.GetFieldsTypes(DatasetName, _XmlNode);
        }

        private string[] GetColumnsTypes(string ds_name, XmlNode xml_node)
        {
            return helper.GetFieldsTypes(ds_name, xml_node);
        }

        /// <summary>
        /// Builds the chart rows. It evaluates the filter once per report row, writes calculated
        /// fields into the cached data, then keeps the cached rows whose filter result is true.
        /// With three rows giving true, false and null, only the first cached row is returned,
        /// because Convert.ToBoolean(null) is false. The report rows and cached data must match in
        /// count and order.
        /// </summary>
        private List<object[]> GetData()
        {
            List<object[]> result = new List<object[]>();
            List<Row> rows = _Report.GetRows(DatasetName);
            string filter = DatasetFilter;
            // An empty filter becomes "true" and then "=true", so every row passes.
            // StartWithEqualSymbol gives the text the same leading '=' that calculated field
            // entries carry.
            if (String.IsNullOrEmpty(filter)) { filter = "true"; }
            filter = StartWithEqualSymbol(filter);
            object[] filtered_result = EvaluateExpression(filter, DatasetName, rows);
            List<object[]> data = _Report.GetCacheData(DatasetName);
            int i = 0;
            int j = 0;
            // i counts every entry of field_val, including entries that are not expressions, so it
            // stays equal to the column index.
            foreach (String str in field_val)
            {
                if (str.StartsWith("="))
                {
                    // The per-row results overwrite column i of data, with row j matching report
                    // row j. An expression the report cannot build yields nulls, which are written
                    // as they are.
                    object[] val_res = EvaluateExpression(str, DatasetName, rows);
                    j = 0;
                    foreach(object v in val_res) {
                        data[j][i] = v;
                        j++;
                    }
                }
                i++;
            }
            j = 0;
            // filtered_result has one entry per row in rows, so j picks the matching cached data
            // row.
            foreach (object o in filtered_result)
            {
                // Convert.ToBoolean turns null into false and throws for values it cannot convert,
                // such as non-boolean text.
                if (Convert.ToBoolean(o))
                {
                    result.Add(data[j]);
                }
                j++;
            }
            return result;
        }

        /// <summary>
        /// Returns one result per row; each is null when the report cannot build an expression
        /// from the text, so such a filter passes no row.
        /// </summary>
        private object[] EvaluateExpression(String expr, String ds_name, List<Row> l_rows)
        {
            Object[] expResults = new Object[l_rows.Count];
            IExpr val_expr = _Report.CreateNewExpression(expr, ds_name);
            if (val_expr != null)
            {
                expResults = EvaluateExpression(val_expr, l_rows);
            }
            return expResults;
        }

        /// <summary>
        /// Evaluates expr against each row in list order, so result k belongs to row k; an empty
        /// list gives an empty array.
        /// </summary>
        public Object[] EvaluateExpression(IExpr expr, List<Row> l_rows)
        {
            Object[] expResults = new Object[l_rows.Count];
            int i = 0;
            foreach(Row r in l_rows)
            {
                expResults[i++] = expr.Evaluate(_Report, r);
            }
            return expResults;
        }


        /// <summary>
        /// Design-time rendering. The chart is fed demo data instead of dataset rows, and SkipDraw
        /// and the node are not consulted; the report is still passed to DrawBitmap.
        /// </summary>
        public void DrawDesignerImage(Bitmap bm)
        {
            Graphics g = Graphics.FromImage(bm);
            try
            {
                infraUltraChart.SetRectangle(bm.Width, bm.Height);
                infraUltraChart.InitUltraDemoDataSource();
                Bitmap img = infraUltraChart.DrawBitmap(_Report);
                g.DrawImage(img, new Point(0, 0));
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
        }

        /// <summary>
        /// Raw layout and preset text last loaded by SetProperties, copied into ChartFields by
        /// GetObject. An empty parameter leaves the previous text in place.
        /// </summary>
        private String loadLayoutText;
        private String loadPresetText;

        /// <summary>
        /// Applies settings from a parameter dictionary. "uChart:Layout" and "uChart:DatasetName"
        /// must be present, since the indexer throws for a missing key; the preset, column list and
        /// filter are optional. A missing filter becomes "", while a missing column list keeps the
        /// previous columnsList.
        /// </summary>
        public void SetProperties(IDictionary<string, object> parameters)
        {
            String layout = parameters["uChart:Layout"].ToString();
            String preset = "";
            if (parameters.ContainsKey("uChart:Preset"))
            {
                preset = parameters["uChart:Preset"].ToString();
            }
            if (parameters.ContainsKey("uChart:ColumnsList"))
            {
                columnsList = parameters["uChart:ColumnsList"].ToString();
            }
            DatasetName = parameters["uChart:DatasetName"].ToString();
            if (parameters.ContainsKey("uChart:DatasetFilter"))
            {
                DatasetFilter = parameters["uChart:DatasetFilter"].ToString();
            }
            else
            {
                DatasetFilter = "";
            }
            // Empty layout or preset text loads nothing, so the chart keeps its current layout or
            // preset.
            if (!String.IsNullOrEmpty(layout))
            {
                loadLayoutText = layout;
                infraUltraChart.LoadLayout(infraUltraChart, new XmlTextReader(new StringReader(layout)));
            }
            if (!String.IsNullOrEmpty(preset))
            {
                loadPresetText = preset;
                infraUltraChart.LoadPreset(new StringReader(preset), false);
            }
            // SetPropertiesInstance and CreateCustomData later read the dataset name and filter
            // from these copies on the chart.
            infraUltraChart.DataSetName = DatasetName;
            infraUltraChart.DataFilter = DatasetFilter;
        }

        /// <summary>
        /// Loads settings by scanning the node's CustomProperty children by Name, then refreshes
        /// the columns and returns the chart itself as the editable properties object. Property
        /// names not handled in the switch are ignored.
        /// </summary>
        public object GetPropertiesInstance(XmlNode node)
        {
            infraUltraChart.Node = node;
            _XmlNode = node;
            foreach (XmlNode n in node.ChildNodes)
            {
                switch (n.Name)
                {
                    case "CustomProperty":
                        String pName = GetNamedElementValue(n, "Name", "");
                        switch (pName)
                        {
                            case "uChart:DatasetName":
                                DatasetName = infraUltraChart.DataSetName = GetNamedElementValue(n, "Value", "");
                                break;
                            case "uChart:DatasetFilter":
                                // The filter goes to the chart only; the DatasetFilter field that
                                // GetData uses keeps its value from SetProperties.
                                infraUltraChart.DataFilter = GetNamedElementValue(n, "Value", "");
                                break;
                            case "uChart:ColumnsList":
                                columnsList = GetNamedElementValue(n, "Value", "");
                                break;
                            // Unlike SetProperties, the layout and preset loads here do not record
                            // their text in loadLayoutText or loadPresetText.
                            case "uChart:Layout":
                                String val = GetNamedElementValue(n, "Value", "");
                                if (!String.IsNullOrEmpty(val))
                                {
                                    XmlTextReader xmlReader = new XmlTextReader(new StringReader(val));
                                    infraUltraChart.LoadLayout(infraUltraChart, xmlReader);
                                }
                                break;
                            case "uChart:Preset":
                                String preset = GetNamedElementValue(n, "Value", "");
                                if (!String.IsNullOrEmpty(preset))
                                {
                                    TextReader sr = new StringReader(preset);
                                    infraUltraChart.LoadPreset(sr, false);
                                }
                                break;
                        }
                        break;
                }
            }
            // Columns are rebuilt after the loop so that a ColumnsList property is applied
            // wherever it appears among the children.
            SetColumns();
            return infraUltraChart;
        }

        /// <summary>
        /// Returns the inner text of the first child element named name, or def when the node is
        /// null or has no such element. Non-element children such as comments are skipped.
        /// </summary>
        private string GetNamedElementValue(XmlNode xNode, string name, string def)
        {
            if (xNode == null)
                return def;
            foreach (XmlNode x in xNode.ChildNodes)
            {
                if (x.NodeType == XmlNodeType.Element && x.Name == name)
                    return x.InnerText;
            }
            return def;
        }

        /// <summary>
        /// Writes the chart's settings back into node as CustomProperty elements, then replaces the
        /// CustomData of node's parent. RemoveAll clears all children and attributes first, so node
        /// is left empty when inst is not an InfraUltraChart.
        /// </summary>
        public void SetPropertiesInstance(XmlNode node, Object inst)
        {
            node.RemoveAll();
            if (inst is InfraUltraChart )
            {
                InfraUltraChart ultraChart = inst as InfraUltraChart;

                CreateChild(node, "uChart:DatasetName", ultraChart.DataSetName);
                // Leading '=' characters are stripped before the filter is stored; GetData adds
                // one back when it evaluates the filter.
                CreateChild(node, "uChart:DatasetFilter", TrimStartWithEqualSymbol(ultraChart.DataFilter));

                TextWriter tw = new StringWriter();
                XmlTextWriter xtw = new XmlTextWriter(tw);
                // The layout is serialized as XML into the string writer and stored as the
                // property's value.
                ultraChart.SaveLayout(ultraChart, xtw);
                String layout = tw.ToString();
                CreateChild(node, "uChart:Layout", layout);

                tw = new StringWriter();
                ultraChart.SavePreset(tw, "Preset", "Preset",
                                    Infragistics.Win.UltraWinChart.WinChartHelper.PresetType.All);
                String preset = tw.ToString();
                CreateChild(node, "uChart:Preset", preset);

                var cols = ultraChart.Columns;
                if (cols != null)
                {
                    // Rebuilt as name=True;name=False pairs from bool.ToString, which SetColumns
                    // parses back with bool.TryParse. If the chart has no column list, the
                    // previous columnsList is written unchanged.
                    columnsList = "";
                    foreach (UltraChartColumn col in cols)
                    {
                        if (!string.IsNullOrEmpty(columnsList))
                        {
                            columnsList += ";";
                        }
                        columnsList += String.Format("{0}={1}", col.Column, col.Include);
                    }                    
                }
                CreateChild(node, "uChart:ColumnsList", columnsList);
                // CustomData goes on the parent element, so node must have a parent.
                CreateCustomData(node.ParentNode, ultraChart);
            }
        }

        /// <summary>
        /// Builds a CustomData element for the item element node. It holds a row grouping on the
        /// first string field, or a static row grouping when no field is a string; one data cell
        /// with a value per field plus filter and title entries; a static column grouping; and the
        /// dataset name. Types and names from the helper must be in the same order, since a type
        /// index selects the name.
        /// </summary>
        private void CreateCustomData(XmlNode node, InfraUltraChart ultraChart)
        {
            XmlDocument xDoc = node.OwnerDocument;
            XmlNode customData = xDoc.CreateElement("CustomData");
            string[] types = GetColumnsTypes(ultraChart.DataSetName, node);
            string[] cols = GetColumns(ultraChart.DataSetName, node);
            // -1 means no field of type System.String was found.
            int first_string_field = -1;
            int i = 0;
            foreach (String t in types)
            {
                if (t == "System.String")
                {
                    first_string_field = i;
                    break;
                }
                i++;
            }
            if (first_string_field >= 0)
            {
                // For a first string field named Region the group expression is
                // "=Fields!Region.Value".
                String column_val = string.Format("=Fields!{0}.Value", cols[first_string_field]);
                
                
                //<DataRowGroupings>
                XmlNode drGroupings = xDoc.CreateElement("DataRowGroupings");
                    //<DataGroupings>
                    XmlNode dgGroupings = xDoc.CreateElement("DataGroupings");
                        //<DataGrouping>
                        XmlNode dgGrouping = xDoc.CreateElement("DataGrouping");
                            //<Grouping>
                            XmlNode groupingNode = xDoc.CreateElement("Grouping");
                            XmlNode nameGroupingNode = xDoc.CreateNode(XmlNodeType.Attribute, "Name", "");
                            // The item element must carry a Name attribute here or this lookup
                            // fails. An item named Chart1 gets the grouping name
                            // "DwhUltraChartControl_RowGrouping_Chart1".
                            String chart_name = node.Attributes["Name"].Value;
                            nameGroupingNode.Value = "DwhUltraChartControl_RowGrouping_" + chart_name;
                            groupingNode.Attributes.SetNamedItem(nameGroupingNode);

                                //<GroupExpressions>
                                XmlNode geGroupExpressions = xDoc.CreateElement("GroupExpressions");
                                    //<GroupExpression>
                                    XmlNode groupExpression = xDoc.CreateElement("GroupExpression");
                                    groupExpression.InnerText = column_val;
                                    //</GroupExpression>
                                geGroupExpressions.AppendChild(groupExpression);
                                //</GroupExpressions>
                            groupingNode.AppendChild(geGroupExpressions);
                            //</Grouping>
                        dgGrouping.AppendChild(groupingNode);
                        //</DataGrouping>
                    dgGroupings.AppendChild(dgGrouping);
                    //</DataGroupings>
                drGroupings.AppendChild(dgGroupings);
                //</DataRowGroupings>
                customData.AppendChild(drGroupings);
            }
            else
            {
                //<DataRowGroupings>
                XmlNode drGroupings = xDoc.CreateElement("DataRowGroupings");
                //<DataGroupings>
                XmlNode dgGroupings = xDoc.CreateElement("DataGroupings");
                //<DataGrouping>
                XmlNode dgGrouping = xDoc.CreateElement("DataGrouping");
                //<Static>true</Static>
                XmlNode staticGroupingVal = xDoc.CreateElement("Static");
                staticGroupingVal.InnerText = "true";
                //</Static>
                dgGrouping.AppendChild(staticGroupingVal);
                //</DataGrouping>
                dgGroupings.AppendChild(dgGrouping);
                //</DataGroupings>
                drGroupings.AppendChild(dgGroupings);
                //</DataRowGroupings>
                customData.AppendChild(drGroupings);
            }

            //<DataRows>
            XmlNode drNode = xDoc.CreateElement("DataRows");
                //<DataRow>
                XmlNode dataRow = xDoc.CreateElement("DataRow");
                    //<DataCell>
                    XmlNode dataCell = xDoc.CreateElement("DataCell");
                        //for datasource fields
                        foreach (String str in cols)
                        {
                            // Field Amount, for example, gives a DataValue with Name "Amount" and
                            // Value "=Fields!Amount.Value".
                            String val = string.Format("=Fields!{0}.Value",str);
                            //<DataValue>
                            XmlNode dataValue = xDoc.CreateElement("DataValue");
                                //<Name></Name>
                                XmlNode dataValueName = xDoc.CreateElement("Name");
                                dataValueName.InnerText = str;
                                //</Name>
                                //<Value></Value>
                                XmlNode dataValueValue = xDoc.CreateElement("Value");
                                dataValueValue.InnerText = val;
                                //</Value>
                            dataValue.AppendChild(dataValueName);
                            dataValue.AppendChild(dataValueValue);
                            //</DataValue>
                            dataCell.AppendChild(dataValue);
                        }

                        //for DataFilter
                        String data_filter = TrimStartWithEqualSymbol(infraUltraChart.DataFilter);
                        // The filter and title texts come from this object's own chart, not from
                        // the ultraChart argument. After leading '=' characters are stripped,
                        // empty text becomes an empty string literal, so an empty filter is
                        // written as ="" and "Sales > 0" as "=Sales > 0".
                        data_filter = CreateEmptyString(data_filter);
                        //<DataValue>
                        XmlNode dataValue1 = xDoc.CreateElement("DataValue");
                            //<Name></Name>
                            XmlNode dataValueName1 = xDoc.CreateElement("Name");
                            dataValueName1.InnerText = "Field:DataFilter";
                            //</Name>
                            //<Value></Value>
                            XmlNode dataValueValue1 = xDoc.CreateElement("Value");
                            dataValueValue1.InnerText = String.Format("={0}", data_filter);
                        dataValue1.AppendChild(dataValueName1);
                        dataValue1.AppendChild(dataValueValue1);
                        //</DataValue>
                        dataCell.AppendChild(dataValue1);

                        //for TitleTop
                        String top = TrimStartWithEqualSymbol(infraUltraChart.TitleTop.Text);
                        // Each title is written the same way as the filter; a top title of "Sales"
                        // is stored as "=Sales".
                        top = CreateEmptyString(top);
                        //<DataValue>
                        XmlNode dataValue2 = xDoc.CreateElement("DataValue");
                        //<Name></Name>
                        XmlNode dataValueName2 = xDoc.CreateElement("Name");
                        dataValueName2.InnerText = "Field:TitleTop";
                        //</Name>
                        //<Value></Value>
                        XmlNode dataValueValue2 = xDoc.CreateElement("Value");
                        dataValueValue2.InnerText = String.Format("={0}", top);
                        dataValue2.AppendChild(dataValueName2);
                        dataValue2.AppendChild(dataValueValue2);
                        //</DataValue>
                        dataCell.AppendChild(dataValue2);

                        //for TitleBottom
                        String bottom = TrimStartWithEqualSymbol(infraUltraChart.TitleBottom.Text);
                        bottom = CreateEmptyString(bottom);
                        //<DataValue>
                        XmlNode dataValue3 = xDoc.CreateElement("DataValue");
                        //<Name></Name>
                        XmlNode dataValueName3 = xDoc.CreateElement("Name");
                        dataValueName3.InnerText = "Field:TitleBottom";
                        //</Name>
                        //<Value></Value>
                        XmlNode dataValueValue3 = xDoc.CreateElement("Value");
                        dataValueValue3.InnerText = String.Format("={0}", bottom);
                        dataValue3.AppendChild(dataValueName3);
                        dataValue3.AppendChild(dataValueValue3);
                        //</DataValue>
                        dataCell.AppendChild(dataValue3);

                        //for TitleLeft
                        String left = TrimStartWithEqualSymbol(infraUltraChart.TitleLeft.Text);
                        left = CreateEmptyString(left);
                        //<DataValue>
                        XmlNode dataValue4 = xDoc.CreateElement("DataValue");
                        //<Name></Name>
                        XmlNode dataValueName4 = xDoc.CreateElement("Name");
                        dataValueName4.InnerText = "Field:TitleLeft";
                        //</Name>
                        //<Value></Value>
                        XmlNode dataValueValue4 = xDoc.CreateElement("Value");
                        dataValueValue4.InnerText = String.Format("={0}", left);
                        dataValue4.AppendChild(dataValueName4);
                        dataValue4.AppendChild(dataValueValue4);
                        //</DataValue>
                        dataCell.AppendChild(dataValue4);

                        //for TitleRight
                        String right = TrimStartWithEqualSymbol(infraUltraChart.TitleRight.Text);
                        right = CreateEmptyString(right);
                        //<DataValue>
                        XmlNode dataValue5 = xDoc.CreateElement("DataValue");
                        //<Name></Name>
                        XmlNode dataValueName5 = xDoc.CreateElement("Name");
                        dataValueName5.InnerText = "Field:TitleRight";
                        //</Name>
                        //<Value></Value>
                        XmlNode dataValueValue5 = xDoc.CreateElement("Value");
                        dataValueValue5.InnerText = String.Format("={0}", right);
                        dataValue5.AppendChild(dataValueName5);
                        dataValue5.AppendChild(dataValueValue5);
                        //</DataValue>
                        dataCell.AppendChild(dataValue5);
                    //</DataCell>
                dataRow.AppendChild(dataCell);
                //</DataRow>
            drNode.AppendChild(dataRow);
            //</DataRows>
            customData.AppendChild(drNode);
    
            //<DataColumnGroupings>
            XmlNode columnGroupings = xDoc.CreateElement("DataColumnGroupings");
            //<DataGroupings>
            XmlNode dataGroupings = xDoc.CreateElement("DataGroupings");
            //<DataGrouping>
            XmlNode dataGrouping = xDoc.CreateElement("DataGrouping");
            //<Static>true</Static>
            XmlNode staticVal = xDoc.CreateElement("Static");
            // The column grouping is static whatever the field types are.
            staticVal.InnerText = "true";
                    //</Static>
            dataGrouping.AppendChild(staticVal);
            //</DataGrouping>
            dataGroupings.AppendChild(dataGrouping);
            //</DataGroupings>
            columnGroupings.AppendChild(dataGroupings);
            //</DataColumnGroupings>
            customData.AppendChild(columnGroupings);


            //<DataSetName></DataSetName>
            XmlNode dsName = xDoc.CreateElement("DataSetName");
            dsName.InnerText = ultraChart.DataSetName;
            customData.AppendChild(dsName);
            // CustomData children met while walking node are removed before the new block is
            // appended.
            foreach (XmlNode n in node.ChildNodes)
            {
                if( n.Name == "CustomData") 
                {
                    node.RemoveChild(n);
                }
            }
            node.AppendChild(customData);
        }

        /// <summary>
        /// Adds one leading '=' when it is missing: "true" becomes "=true" and "=x" is unchanged.
        /// source_str must not be null.
        /// </summary>
        private String StartWithEqualSymbol(String source_str) 
        {
            if (!source_str.StartsWith("="))
            {
                source_str = "=" + source_str;
            }
            return source_str;
        }

        /// <summary>
        /// TrimStart removes every leading '=', so "==a" becomes "a". source_str must not be null.
        /// </summary>
        private String TrimStartWithEqualSymbol(String source_str) 
        {
            if (source_str.StartsWith("="))
            {
                source_str = source_str.TrimStart(new char[] { '=' });
            }
            return source_str;
        }

        /// <summary>
        /// Replaces null or empty text with two double-quote characters, which form an empty string
        /// literal once the caller prefixes '='.
        /// </summary>
        private String CreateEmptyString(String source_str) 
        {
            if (String.IsNullOrEmpty(source_str)) 
            {
                source_str = "\"\"";
            }
            return source_str;
        }

        /// <summary>
        /// Appends a CustomProperty element with Name and Value children to node. Setting InnerText
        /// escapes markup, so XML such as a saved layout is stored as text.
        /// </summary>
        private void CreateChild(XmlNode node, String nm, String val)
        {
            XmlDocument xDoc = node.OwnerDocument;
            XmlNode cp = xDoc.CreateElement("CustomProperty");
            node.AppendChild(cp);

            XmlNode cpName = xDoc.CreateElement("Name");
            cpName.InnerText = nm;
            cp.AppendChild(cpName);

            XmlNode cpValue = xDoc.CreateElement("Value");
            cpValue.InnerText = val;
            cp.AppendChild(cpValue);
        }

        /// <summary>
        /// Template XML for a new item. The four basic properties are empty and there is no
        /// ColumnsList, so every column starts included, and the row and column groupings are
        /// static, like those CreateCustomData writes when no field is a string. The Type element
        /// holds a {0} placeholder that this method does not fill.
        /// </summary>
        public string GetCustomReportItemXml()
        {
            return @"<CustomReportItem><Type>{0}</Type><Height>7.61905cm</Height><Width>7.61905cm</Width><CustomProperties><CustomProperty><Name>uChart:DatasetName</Name><Value></Value></CustomProperty><CustomProperty><Name>uChart:DatasetFilter</Name><Value></Value></CustomProperty><CustomProperty><Name>uChart:Layout</Name><Value></Value></CustomProperty><CustomProperty><Name>uChart:Preset</Name><Value></Value></CustomProperty></CustomProperties><CustomData><DataRowGroupings><DataGroupings><DataGrouping><Static>true</Static></DataGrouping></DataGroupings></DataRowGroupings><DataSetName></DataSetName><DataRows><DataRow><DataCell><DataValue><Name></Name><Value></Value></DataValue></DataCell></DataRow></DataRows><DataColumnGroupings><DataGroupings><DataGrouping><Static>true</Static></DataGrouping></DataGroupings></DataColumnGroupings></CustomData></CustomReportItem>";
        }

        /// <summary>
        /// Ignores data and returns the same template.
        /// </summary>
        public string GetCustomReportItemXml(object data)
        {
            return GetCustomReportItemXml();
        }

        /// <summary>
        /// Write-only; DrawImage and GetObject read dataset data only after this and a node are
        /// set.
        /// </summary>
        public bribeLia.RDL.Report Report
        {
            set { _Report = value; }
        }

        /// <summary>
        /// Sets only the node used for field lookups. Unlike GetPropertiesInstance, it neither
        /// passes the node to the chart nor loads properties from it.
        /// </summary>
        public XmlNode Node
        {
            set { _XmlNode = value; }
        }

        /// <summary>
        /// Offers no map-area actions; callers get null rather than an empty collection.
        /// </summary>
        public CriMapAreaActionCollection Actions
        {
            get { return null; }
        }
        #endregion
        
        #region IDisposable Members

        /// <summary>
        /// Disposes the chart once and clears the reference, so a second call does nothing, and
        /// later calls that use the chart fail.
        /// </summary>
        public void Dispose()
        {
            if (infraUltraChart != null)
            {
                infraUltraChart.Dispose();
                infraUltraChart = null;
            }
        }

        #endregion
    }
}
