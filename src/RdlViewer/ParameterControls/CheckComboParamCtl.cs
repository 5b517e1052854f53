/*
 * Lets the user pick several report parameter values from a list shown in a pop-up check grid, and
 * shows the chosen labels as read-only text. Each entry in _parameterValues is a tuple whose Item1
 * is the value key and Item2 its display label; _parameterSelectedValues holds only Item1 keys.
 * The "show" button refreshes the list, fills the reused CheckGridDlg, copies the checked keys
 * back and rebuilds the text. The "clear" button empties both. After either button, and on
 * validation, the control raises value-changed and settings-changed events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win.UltraWinEditors;
using Allabex.DWH2.ReportingHelper.Parameters;
using Allabex.DWH2.ReportingHelperWin;
using bribeLia.RDL;

namespace bribeLia.RdlViewer.ParameterControls
{
    public partial class CheckComboParamCtl : ParameterControlBase
    {
        /// <summary>
        /// Created on the first "show" click and reused afterwards; the designer's Dispose releases
        /// it.
        /// </summary>
        CheckGridDlg gridDlg;
       List<object> _parameterSelectedValues = new List<object>();

        /// <summary>
        /// Room for one editor button; ControlWidth takes off two of these, one for each side
        /// button.
        /// </summary>
        int buttonsWidth = 20;

        public override List<Tuple<object, string, string>> ParameterValues
        {
            get { return _parameterValues; }
            set
            {
                _parameterValues = value;

                // Keys are compared as strings, so a selected int 5 still matches an available
                // "5".
                var items = _parameterValues.Select(i => Convert.ToString(i.Item1)).ToList();
                // Selected keys that are missing from the new list are dropped. For example,
                // selected {1, 5} with new keys {1, 2} leaves {1}.
                var noExistVals = _parameterSelectedValues.Where(it => !items.Contains(Convert.ToString(it))).ToList();
                noExistVals.ForEach(it => _parameterSelectedValues.Remove(it));
            }
        }
           
        public override List<object> ParameterSelectedValues
        {
            get { return _parameterSelectedValues; }
            set 
            {
                // Each incoming item is matched first by key, then by display label, and the
                // stored value is always the list's own Item1. Null or unmatched items are
                // dropped. The text box is not touched here.
                _parameterSelectedValues.Clear();
                foreach (var chItem in value)
                {
                    if (chItem == null) continue;

                    var chVal = _parameterValues.FirstOrDefault(t => t.Item1 != null && t.Item1.ToString() == chItem.ToString());
                    if (chVal == null)
                        chVal = _parameterValues.FirstOrDefault(t => t.Item2 != null && t.Item2 == chItem.ToString());

                    if (chVal != null)
                        _parameterSelectedValues.Add(chVal.Item1);
                }
            }
        }

        public override bool ValuesManualChanged
        {
            // Always false, because the text box is read-only and values can only come from the
            // dialog.
            get { return false; }
        }

        public override string ManualValues
        {
            get { return uteText.Text; }
            set
            {
                uteText.Text = value;
                // Re-checks the required-field highlight after the text is replaced.
                SetBackColor();
            }
        }

        public override string ValueText
        {
            get { return uteText.Text; }
            set
            {
                uteText.Text = value;
            }
        }

        public override UserReportParameter ReportParameter
        {
            get
            {
                return _reportParameter;
            }
            set
            {
                _reportParameter = value;
                // Re-checks the highlight once the parameter is replaced.
                SetBackColor();
            }
        }
                   
        public override int ControlWidth
        {
            get
            {
                // The value is the width without the two buttons. For example, setting 180 makes
                // Width 220, which then reads back as 180.
                return this.Width - buttonsWidth * 2;
            }
            set
            {
                this.Width = value + buttonsWidth * 2;
            }
        }

        public CheckComboParamCtl()
        {
            InitializeComponent();
            CommonUtilsWin.SetApplicationFont(this, true);

            // The starting back color is saved so SetBackColor can restore it after the
            // empty-required highlight.
            defColor = uteText.Appearance.BackColor;

            uteText.TextChanged += uteText_TextChanged;
            uteText.ReadOnly = true;
        }

        private void uteText_TextChanged(object sender, EventArgs e)
        {

            // Runs for every text change, including changes made in code through ValueText.
            SetBackColor();
        }

        private void SetBackColor()
        {
            // Empty text on a parameter that is not nullable is shown in MistyRose, and anything
            // else uses the saved default color.
            uteText.Appearance.BackColor = (!IsNullable && string.IsNullOrEmpty(uteText.Text)) ? Color.MistyRose : defColor;
        }

        private void uteText_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            if (e.Button.Key == "show")
            {
                // Raised before InitList, so any change it makes to the value list is what the
                // dialog shows.
                OnRefreshReportParamValues();

                if (gridDlg == null)
                {
                    gridDlg = new CheckGridDlg();

                    if (!string.IsNullOrEmpty(ParameterName))
                        gridDlg.Text = string.Format("Элементы параметра '{0}'", ParameterName);

                    // A settings object is made on demand so the dialog always gets one to keep
                    // its layout in.
                    if (ParamControlSettings == null)
                        ParamControlSettings = new ParametersControlSettingsBase { ParameterName = ParameterName };

                    gridDlg.Settings = ParamControlSettings;
                    gridDlg.MemberColumnCaption = LabelColumnCaption;
                    gridDlg.AttributeColumnCaption = LabelColumnCaptionAdd;
                }

                gridDlg.InitList(_parameterValues, _parameterSelectedValues);
                gridDlg.StartPosition = FormStartPosition.Manual;

                // Places the dialog directly under this control, in screen coordinates.
                var loc = this.Parent.PointToScreen(this.Location);
                gridDlg.Top = loc.Y + this.Height;
                gridDlg.Left = loc.X;

                var res = gridDlg.ShowDialog();
                // The settings are copied back even when the dialog is cancelled.
                ParamControlSettings = gridDlg.Settings;

                if (res != DialogResult.OK)
                    return;

                _parameterSelectedValues.Clear();

                var chVals = gridDlg.GetCheckedItems();
                // Keys keep the order of _parameterValues, not the order they were checked in. For
                // example, checked {"2"} with values (1,"A") and (2,"B") gives [2].
                var itms = _parameterValues.Where(t => chVals.Any(v => Convert.ToString(v) == Convert.ToString(t.Item1))).Select(t=>t.Item1);

                _parameterSelectedValues.AddRange(itms);

                string strRes = "";

                // Builds the display text from labels, so keys 1 and 2 labelled "A" and "B" give
                // "A, B".
                foreach (var chItem in _parameterSelectedValues)
                {
                    if (chItem == null) continue;

                    var chval = _parameterValues.FirstOrDefault(t => t.Item1 != null && t.Item1.ToString() == chItem.ToString());
                    
                    if (chval != null)
                    {
                        if(!string.IsNullOrEmpty(strRes)) strRes += ", ";
                        strRes += chval.Item2;
                    }

                }

                uteText.Text = strRes;
                SetBackColor();

                OnParameterValueChanged(new ParameterValueArgs(ParameterSelectedValues));
                OnControlSettingsChanged(new ParamControlSettingsArgs(ParamControlSettings));
            }
            else if (e.Button.Key == "clear")
            {
                // Clearing raises the same two events as a confirmed selection, with an empty
                // list.
                _parameterSelectedValues.Clear();
                uteText.Text = "";
                SetBackColor();

                OnParameterValueChanged(new ParameterValueArgs(ParameterSelectedValues));
                OnControlSettingsChanged(new ParamControlSettingsArgs(ParamControlSettings));
            }

        }

        private void uteText_Validated(object sender, EventArgs e)
        {
            // Empty text leaves without raising events, so the clear button is what reports an
            // emptied value.
            if (string.IsNullOrEmpty(uteText.Text))
                return;

            SetBackColor();

            OnParameterValueChanged(new ParameterValueArgs(ParameterSelectedValues));
            OnControlSettingsChanged(new ParamControlSettingsArgs(ParamControlSettings));
        }
    }
}
