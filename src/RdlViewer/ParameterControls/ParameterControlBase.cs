/*
 * Supplies the common surface for report parameter editors: virtual value and selection properties
 * for derived controls to override, read-only flags and captions taken from ReportParameter, and
 * three events raised through protected On methods. While ReportParameter is null, every flag
 * returns false and every caption returns an empty string, so they can be read before a parameter
 * is assigned.
 */
using Allabex.DWH2.ReportingHelper.Parameters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace bribeLia.RdlViewer.ParameterControls
{
    public class ParameterControlBase : UserControl, bribeLia.RDL.IParameterControl
    {
        public event EventHandler<bribeLia.RDL.ParameterValueArgs> ParameterValueChanged;
        public event EventHandler<bribeLia.RDL.ParamControlSettingsArgs> ControlSettingsChanged;
        public event EventHandler RefreshReportParamValues;
        /// <summary>
        /// Baseline background colour that derived controls restore after highlighting;
        /// MultiDateParamCtl fills it in its constructor.
        /// </summary>
        protected Color defColor;
        /// <summary>
        /// Cписок возможных значений {значение, текст, текст группы}
        /// </summary>
        public virtual List<Tuple<object, string, string>> ParameterValues { get; set; }
        /// <summary>
        /// Cписок выбранных значений
        /// </summary>
        public virtual List<object> ParameterSelectedValues { get; set; }
        /// <summary>
        /// Пользователь явно задал значения параметра
        /// </summary>
        public virtual bool ValuesManualChanged { get; }
        public virtual string ManualValues { get; set; }
        protected bribeLia.RDL.UserReportParameter _reportParameter;
        public virtual bribeLia.RDL.UserReportParameter ReportParameter { get; set; }
        /// <summary>
        /// Множественный выбор
        /// </summary>
        public bool IsMultiValue { get { return ReportParameter != null && ReportParameter.MultiValue; } }
        /// <summary>
        /// Элемент типа дата-время
        /// </summary>
        public bool IsDateTime { get { return ReportParameter != null && ReportParameter.dt == TypeCode.DateTime; } }
        /// <summary>
        /// может быть NULL-значение 
        /// </summary>
        public bool IsNullable { get { return ReportParameter != null && ReportParameter.Nullable; } }
        public bool IsTreeOfValues { get { return ReportParameter != null && ReportParameter.TreeOfValues; } }
        /// <summary>
        /// True whenever a DisplayValues collection exists, even an empty one.
        /// </summary>
        public bool HasValidValues { get { return ReportParameter != null && ReportParameter.DisplayValues != null; } }
        public string ParameterName { get { return ReportParameter != null ? ReportParameter.Name : ""; } }

        public ParametersControlSettingsBase ParamControlSettings { get; set; }
        public string LabelColumnCaption { get { return ReportParameter != null ? ReportParameter.LabelColumnCaption : ""; } }
        public string LabelColumnCaptionAdd { get { return ReportParameter != null ? ReportParameter.LabelColumnCaption2 : ""; } }
        /// <summary>
        /// ControlWidth, ValueText and ParamEnabled map straight onto Width, Text and Enabled
        /// unless a derived control overrides the first two.
        /// </summary>
        public virtual int ControlWidth { get { return Width; } set { Width = value; } }
        public virtual List<Allabex.DWH2.ReportingHelper.CollectionItem> CheckedTreeItems { get; set; }
        public virtual Dictionary<Allabex.DWH2.ReportingHelper.CollectionItem, object> TreeItems { get; set; }

        /// <summary>
        /// Setting does nothing here; it takes effect only in controls that override it, such as
        /// MultiDateParamCtl.
        /// </summary>
        public virtual List<DateTime> EnabledDates { set { } }

        /// <summary>
        /// When there are no subscribers, the null-conditional invoke does nothing, and the same
        /// holds for the other two On methods.
        /// </summary>
        protected virtual void OnParameterValueChanged(bribeLia.RDL.ParameterValueArgs e)
        {
            ParameterValueChanged?.Invoke(this, e);
        }
        protected virtual void OnControlSettingsChanged(bribeLia.RDL.ParamControlSettingsArgs e)
        {
            ControlSettingsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Starts as an empty list, so derived controls can add to it without a null check.
        /// </summary>
        protected List<Tuple<object, string, string>> _parameterValues = new List<Tuple<object, string, string>>();

        public virtual string ValueText { get { return Text; } set { Text = value; } }

        public bool ParamEnabled { get { return Enabled; } set { Enabled = value; } }

        protected virtual void OnRefreshReportParamValues()
        {
            RefreshReportParamValues?.Invoke(this, EventArgs.Empty);
        }
    }
}
