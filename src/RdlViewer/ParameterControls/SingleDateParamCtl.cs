/*
 * Single date report parameter editor built on a date-time editor. The selected-value list holds
 * at most one date, and writes into it are parsed from text. Both a value change and closing the
 * drop-down calendar refresh the highlight and raise the value-changed event. Manual text that the
 * editor rejects is reported to the user instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Allabex.DWH2.ReportingHelperWin;
using bribeLia.RDL;

namespace bribeLia.RdlViewer.ParameterControls
{
    public partial class SingleDateParamCtl : ParameterControlBase
    {
       

        public override List<object> ParameterSelectedValues
        {
            get
            {
                List<object> values = new List<object>();

                // An empty editor gives an empty list rather than a list with one null.
                if (ultraDateTimeEditor.Value != null)
                    values.Add(ultraDateTimeEditor.Value);

                return values;
            }
            set
            {
                // The editor is cleared first, so a missing, empty or unparsable input leaves it
                // with no date.
                ultraDateTimeEditor.Value = null;
                DateTime dateValue;

                // Only the first item is used. It is parsed from its string form with
                // DateTime.TryParse under the current culture.
                if (value != null && value.Any() && DateTime.TryParse(Convert.ToString(value[0]), out dateValue))
                {
                    ultraDateTimeEditor.Value = dateValue;
                }
                
                SetBackColor();
            }

        }

        public override string ValueText
        {
            get 
            {
                if (ultraDateTimeEditor.Value != null)
                    return ultraDateTimeEditor.Value.ToString();

                return "";
            }
            set
            {
                // The string is handed to the editor, which does its own conversion.
                ultraDateTimeEditor.Value = value;
            }
        }

        public override string ManualValues
        {
            get
            {
                if (ultraDateTimeEditor.Value != null)
                    return ultraDateTimeEditor.Value.ToString();

                return "";
            }
            set
            {
                try
                {
                    // If the editor throws while taking the value, the error is shown with the
                    // parameter name, prompt and offending value, and the previous date is kept.
                    ultraDateTimeEditor.Value = value;
                }
                catch
                {
                    DwhWrapperWin.Instance.ShowError(
                        string.Format("Не корректное значение даты '{2}' в параметре отчета '{1} ({0})'", ReportParameter.Name, ReportParameter.Prompt, value)
                        );
                }
                SetBackColor();
            }
        }


        public SingleDateParamCtl()
        {
            InitializeComponent();
            // Passing null clears the editor and sets the initial highlight.
            this.ParameterSelectedValues = null;

            ultraDateTimeEditor.AfterCloseUp += UltraDateTimeEditor_AfterCloseUp;
            ultraDateTimeEditor.ValueChanged += UltraDateTimeEditor_ValueChanged;
        }

        private void SetBackColor()
        {
            // A required parameter is highlighted when there is no date or its text form is empty.
            ultraDateTimeEditor.Appearance.BackColor = (!IsNullable && (ultraDateTimeEditor.Value == null || string.IsNullOrEmpty(ultraDateTimeEditor.Value.ToString()))) 
                ? Color.MistyRose 
                : defColor;
        }

        private void UltraDateTimeEditor_ValueChanged(object sender, EventArgs e)
        {
            SetBackColor();
            OnParameterValueChanged(new ParameterValueArgs(ParameterSelectedValues));
        }

        /// <summary>
        /// Raised on drop-down close as well, so a date picked from the calendar is reported
        /// straight away.
        /// </summary>
        private void UltraDateTimeEditor_AfterCloseUp(object sender, EventArgs e)
        {
            SetBackColor();
            OnParameterValueChanged(new ParameterValueArgs(ParameterSelectedValues));
        }

        
    }
}
