/*
 * Wraps an Infragistics UltraGauge so a report designer can edit it in a property grid and render
 * it to a bitmap. The constructor reads a list of named presets from the embedded GaugePresets.xml
 * resource. Setting Preset loads the matching preset file into the gauge, and
 * GaugePresetsConverter offers those names as a drop-down. GaugeStart, GaugeEnd and GaugeInterval
 * are only stored when set; they reach the gauge when GaugeValue is assigned, so set them first. A
 * gauge layout can also round-trip as XML text through SavePreset, LoadPreset and StartDesigner.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using Infragistics.Win.UltraWinGauge;
using Infragistics.Win;
using Infragistics.UltraGauge.Design;
using System.Drawing.Design;
using Infragistics.UltraGauge.Resources;
using System.Reflection;
using Allabex.DWH2.ReportingHelper.CRI;

namespace bribeLia.RDL.CRI
{
    public class InfraUltraGauge : ICriProperties
    {
        #region  Свойства

        /// <summary>
        /// GaugePresetsConverter reads it by name through GetPropertyValue; renaming it breaks the
        /// preset list.
        /// </summary>
        public StringCollection presetsCollection = new StringCollection();
        /// <summary>
        /// Maps each preset display name to its resource file name. StringDictionary keys are
        /// case-insensitive, so Preset matches regardless of letter case. A repeated preset_name
        /// makes Add throw while the constructor runs.
        /// </summary>
        private StringDictionary presetsDictionary = new StringDictionary();
        /// <summary>
        /// This attribute applies to GaugeValue below and hides it from the property grid.
        /// </summary>
        [Browsable(false)]

        public double GaugeValue
        {
            get { return gaugeValue; } 
            // Each assignment rewrites every radial and linear axis and marker, and every digital
            // gauge's text, from the current fields. GaugeStart, GaugeEnd or GaugeInterval set
            // afterwards have no effect until the next assignment.
            set 
            { 
                gaugeValue = value; 
                InitGaugeValue(); 
            }
        }

        [Browsable(false)]
        public UltraGauge InfraGauge
        {
            get { return infraGauge; }
            set { infraGauge = value; }
        }

        [Category("Прибор")]
        public GaugeCollection Gauges
        {
            get { return infraGauge.Gauges; }
        }

        [Category("Прибор")]
        public GaugeAnnotationCollection Annotations
        {
            get { return infraGauge.Annotations; }
        }

        [Category("Прибор")]
        public GaugeEffectCollection Effects
        {
            get { return infraGauge.Effects; }
        }

        [Category("Прибор")]
        public System.Drawing.Drawing2D.SmoothingMode SmoothingMode
        {
            get { return infraGauge.SmoothingMode; }
            set { infraGauge.SmoothingMode = value; }
        }

        [Category("Прибор")]
        public System.Drawing.Text.TextRenderingHint TextRenderingHint
        {
            get { return infraGauge.TextRenderingHint; }
            set { infraGauge.TextRenderingHint = value; }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Прибор")]
        [TypeConverter(typeof(GaugePresetsConverter))]
        [Description("Шаблон прибора")]
        [DisplayName("Шаблон")]
        [SupportDataset(false)]
        public string Preset
        {
            get { return preset; }
            // The name is stored even when no preset has it, and InitGaugePreset then leaves the
            // gauge as it is.
            set
            {
                preset = value;
                InitGaugePreset();
            }
        }

        [Browsable(true)]
        [DefaultValue("0")]
        [Category("Прибор")]
        [TypeConverter(typeof(DoubleConverter))]
        [Description("Минимальное значение")]
        [DisplayName("Минимум")]
        [SupportDataset(false)]
        public double GaugeStart
        {
            get { return gaugeStart; }
            set { gaugeStart = value; }
        }

        [Browsable(true)]
        [DefaultValue("0")]
        [Category("Прибор")]
        [TypeConverter(typeof(DoubleConverter))]
        [Description("Максимальное значение")]
        [DisplayName("Максимум")]
        [SupportDataset(false)]
        public double GaugeEnd
        {
            get { return gaugeEnd; }
            set { gaugeEnd = value; }
        }

        [Browsable(true)]
        [DefaultValue("0")]
        [Category("Прибор")]
        [TypeConverter(typeof(DoubleConverter))]
        [Description("Интервал")]
        [DisplayName("Интервал")]
        [SupportDataset(false)]
        public double GaugeInterval
        {
            get { return gaugeInterval; }
            set { gaugeInterval = value; }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Данные")]
        [TypeConverter(typeof(FieldsConverter))]
        [Description("Числовое поле набора данных")]
        [DisplayName("Поле")]
        [SupportDataset(true)]
        public string DataField
        {
            get { return dataField; }
            set { dataField = value; }
        }

        [Browsable(true)]
        [DefaultValue("0")]
        [Category("Данные")]
        [TypeConverter(typeof(Int32Converter))]
        [Description("Номер записи")]
        [DisplayName("Запись")]
        [SupportDataset(false)]
        public int RowNumber
        {
            get { return rowNumber; }
            set { rowNumber = value; }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Данные")]
        [TypeConverter(typeof(StringConverter))]
        [Description("Фильтр на данные")]
        [DisplayName("Фильтр")]
        [SupportDataset(true)]
        public string DataFilter
        {
            // The backing field is DatasetFilter. GetPropertyName maps the grid pair Данные/Фильтр
            // to this property's name.
            get { return DatasetFilter; }
            set { DatasetFilter = value; }
        }

        #endregion
                
        string DatasetName = "";
        string DatasetFilter = "";
        string dataField = "";
        string preset = "";
        /// <summary>
        /// Created with the object and replaced only through the InfraGauge setter. Every
        /// pass-through property reads whichever instance is current.
        /// </summary>
        UltraGauge infraGauge = new UltraGauge();
        private int rowNumber = 0;

        /// <summary>
        /// Holds the parsed GaugePresets.xml and stays null when the resource text is null or
        /// empty.
        /// </summary>
        DataSet presets;

        double gaugeValue = 0;
        double gaugeStart = 0;
        double gaugeEnd = 0;
        double gaugeInterval = 1;

        CommonHelper helper = new CommonHelper();        
        public InfraUltraGauge()
        {                       
            infraGauge.BackColor = Color.White;
            // Presets must be loaded before anything sets Preset, because InitGaugePreset looks
            // names up in presetsDictionary.
            LoadPresets();
            InitProperties();
        }

        void InitProperties()
        {          
            // Clear makes the call repeatable. The only mapping is the grid pair Данные/Фильтр to
            // DataFilter, so GetPropertyName returns an empty string for any other pair.
            properties.Clear();
            properties.Add(new KeyValuePair<string, string>("Данные", "Фильтр"), "DataFilter");
        }
              
        private void LoadPresets()
        {
            var xml_string = helper.GetStringFromSelfResources("GaugePresets.xml");

            // Empty resource text leaves both preset lists empty, so the Preset drop-down has no
            // entries.
            if (string.IsNullOrEmpty(xml_string)) return;

            TextReader reader = new StringReader(xml_string);
            presets = new DataSet("gauge");
            // ReadXml infers the tables from the XML. The code then reads only the first table's
            // preset_name and preset_filename columns; if that table or either column is missing,
            // the code throws.
            presets.ReadXml(reader);

            foreach (DataRow row in presets.Tables[0].Rows)
            {
                string name = row["preset_name"].ToString();
                string file_name = row["preset_filename"].ToString();

                // Both structures receive the same name, which keeps the drop-down list and the
                // lookup in InitGaugePreset in step.
                presetsCollection.Add(name);
                presetsDictionary.Add(name, file_name);
            }            
        }

        public Bitmap DrawBitmap()
        {
            // The gauge is drawn at its current Width and Height, so SetRectangle should run
            // first. A zero width or height makes the Bitmap constructor throw. The background is
            // set to white again before every draw.
            infraGauge.BackColor = Color.White;
            Bitmap bmp = new Bitmap(infraGauge.Width, infraGauge.Height);
            Rectangle rect = new Rectangle(0, 0, infraGauge.Width, infraGauge.Height);

            infraGauge.DrawToBitmap(bmp, rect);
            return bmp;
        }

        public void SetRectangle(int width, int height)
        {
            infraGauge.Width = width;
            infraGauge.Height = height;            
        }

        public bool StartDesigner()
        {
            // The current gauge is serialized and loaded into a separate UltraGauge. The designer
            // therefore works on a copy, and infraGauge changes only when the result is loaded
            // back.
            string presetText = SavePreset();
            UltraGauge gauge = new UltraGauge();

            TextReader reader = new StringReader(presetText);           
            gauge.LoadPreset(reader, true);

            // The designer is disposed before the result is read. Whatever state the temporary
            // gauge holds afterwards is saved as a Viewer preset and loaded into infraGauge.
            using (UltraWinGaugeDesigner designer = new UltraWinGaugeDesigner())
            {
                designer.Initialize(gauge);
                designer.InitializeNewComponent(null);
            }

            TextWriter writer = new StringWriter();
            gauge.SavePreset(writer, "Preset", "Preset", PresetType.Viewer);
            presetText = writer.ToString();
            LoadPreset(presetText);
            gauge.Dispose();
            // The result is true in every case; no path returns false.
            return true;
        }

        void InitGaugeValue()
        {
            // With no gauges nothing is updated, and the stored values wait for the next
            // GaugeValue assignment.
            if (infraGauge.Gauges == null || infraGauge.Gauges.Count == 0) return; 

            // Example: GaugeStart 0, GaugeEnd 100, GaugeInterval 10 and GaugeValue 42 give every
            // axis a 0 to 100 range with ticks every 10, and put every marker at 42.
            foreach (Gauge gauge in infraGauge.Gauges)
            {
                if (gauge is RadialGauge)
                {                    
                    var rd_gauge = gauge as RadialGauge;

                    // A radial gauge without scales is skipped. Here continue moves straight to
                    // the next gauge, so the linear and digital checks are not reached for this
                    // one.
                    if (rd_gauge.Scales == null || rd_gauge.Scales.Count == 0) continue;

                    foreach (RadialGaugeScale scale in rd_gauge.Scales)
                    {
                        if (scale.Axis != null)
                        {
                            scale.Axis.SetStartValue(gaugeStart);
                            scale.Axis.SetEndValue(gaugeEnd);
                            scale.Axis.SetTickmarkInterval(gaugeInterval);
                        }

                        if (scale.Markers != null && scale.Markers.Count > 0)
                        {
                            foreach (RadialGaugeMarker marker in scale.Markers)
                            {
                                if (marker == null) continue;

                                marker.Value = gaugeValue;
                            }
                        }
                    }
                }

                // Linear gauges get the same axis and marker updates as radial ones. The loop is
                // written again because the scale and marker types differ.
                if (gauge is LinearGauge)
                {
                    var lr_gauge = gauge as LinearGauge;

                    if (lr_gauge.Scales == null || lr_gauge.Scales.Count == 0) continue;

                    foreach (LinearGaugeScale scale in lr_gauge.Scales)
                    {
                        if (scale.Axis != null)
                        {
                            scale.Axis.SetStartValue(gaugeStart);
                            scale.Axis.SetEndValue(gaugeEnd);
                            scale.Axis.SetTickmarkInterval(gaugeInterval);
                        }

                        if (scale.Markers != null && scale.Markers.Count > 0)
                        {
                            foreach (LinearGaugeMarker marker in scale.Markers)
                            {
                                if (marker == null) continue;
                                marker.Value = gaugeValue;
                            }
                        }
                    }
                }

                // Convert.ToString formats with the current culture, so 3.5 shows as "3,5" where
                // the comma is the decimal separator.
                if (gauge is DigitalGauge)
                {
                    (gauge as DigitalGauge).Text = Convert.ToString(gaugeValue);
                }
            }
        }

        void InitGaugePreset()
        {
            // An unknown or empty name leaves the gauge untouched. A known name loads that
            // preset's resource file into the gauge.
            if (!presetsDictionary.ContainsKey(preset)) return;

            var file_name = presetsDictionary[preset];
            var xml_string = helper.GetStringFromSelfResources(file_name);
            TextReader reader = new StringReader(xml_string);
           infraGauge.LoadPreset(reader, true);
        }

        public string SavePreset()
        {
            // The text is saved as a Viewer preset, which StartDesigner and LoadPreset read back.
            TextWriter writer = new StringWriter();
            infraGauge.SavePreset(writer, "Preset", "Preset", PresetType.Viewer);
            return writer.ToString();
        }

        public void LoadPreset(string preset)
        {
            TextReader reader = new StringReader(preset);
            infraGauge.LoadPreset(reader, true);
        }
        #region ICriProperties Members

        public System.Xml.XmlNode Node
        {
            get
            {
                return node;
            }
            set
            {
                node = value;
            }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Данные")]
        [TypeConverter(typeof(DataSetsConverter))]
        [Description("Имя набора данных")]
        [DisplayName("Запрос")]
        [SupportDataset(false)]
        public string DataSetName
        {
            get { return DatasetName; }
            set { DatasetName = value; }
        }

        /// <summary>
        /// Looks up a property name by grid category and display label. Both strings of the
        /// KeyValuePair must match, otherwise the result is an empty string.
        /// </summary>
        public string GetPropertyName(string category, string display_name)
        {
            var key = new KeyValuePair<string, string>(category, display_name);

            if (!properties.ContainsKey(key)) return "";

            return properties[key];
        }

        public object GetPropertyValue(string property_name)
        {
            // A public instance field, else a public property; a missing name throws.
            var field = GetType().GetField(property_name);
            return field != null ? field.GetValue(this) : GetType().GetProperty(property_name).GetValue(this, null);
        }

        /// <summary>
        /// The report definition node for this item, read and written through Node.
        /// </summary>
        public System.Xml.XmlNode node;

        /// <summary>
        /// Keyed by (category, display name) pairs and filled only by InitProperties.
        /// </summary>
        private Dictionary<KeyValuePair<string, string>, string> properties = new Dictionary<KeyValuePair<string, string>, string>();

        #endregion


    }
    #region Конвертер презетов

    /// <summary>
    /// Gives Preset a closed drop-down. The exclusive list limits the grid to the names read from
    /// the edited object.
    /// </summary>
    public class GaugePresetsConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Falls back to the base list when the edited object is not an ICriProperties. It does
            // the same when the object exposes no StringCollection named presetsCollection; a
            // multi-selection, where Instance is an array, also takes this path.
            ICriProperties ds = context.Instance as ICriProperties;
            if (ds == null) return base.GetStandardValues(context);

            var presetsCollection = ds.GetPropertyValue("presetsCollection");

            if (presetsCollection == null) return base.GetStandardValues(context);

            StringCollection presets = presetsCollection as StringCollection;

            if (presets == null) return base.GetStandardValues(context);

            ArrayList list = new ArrayList();
            // A new ArrayList is built on every request, with names in the order the preset file
            // listed them.
            list.AddRange(presets);

            return new TypeConverter.StandardValuesCollection(list);
        }
    }
    #endregion Конвертер презетов
}
