/*
 * Free-text report parameter editor. The typed text is turned into the selected-value list on
 * read, and the list is written back as comma-joined text on write. Pressing Enter and leaving the
 * editor both raise the value-changed event, and every text change refreshes the required-field
 * highlight.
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
    public partial class SimpleTextParamCtl : ParameterControlBase
    {
        public override List<object> ParameterSelectedValues
        {
            get
            {
                List<object> values = new List<object>();

                string strvalue = ultraTextEditor.Text;

                if (!string.IsNullOrEmpty(strvalue))
                {
                    if (IsMultiValue)
                    {
                        // Splits on commas without trimming and drops empty pieces. For example,
                        // "a,,b, c" gives "a", "b" and " c".
                        values.AddRange(strvalue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    }
                    else
                    {
                        // Single-value parameters keep the whole text, commas included.
                        values.Add(strvalue);
                    }
                }

                return values;
            }
            set
            {
                // Each append below changes Text, so ValueChanged and the highlight refresh run
                // once per item.
                ultraTextEditor.Text = "";
                if (value != null && value.Any())
                {
                    foreach (var item in value)
                    {
                        if (item == null) continue;
                    
                        // Items are joined by "," with no space, matching the split in the getter.
                        if (!string.IsNullOrEmpty(ultraTextEditor.Text))
                            ultraTextEditor.Text += ",";

                        ultraTextEditor.Text += item.ToString();
                    }
                }

                SetBackColor();
            }

        }

        public override string ValueText
        {
            get { return ultraTextEditor.Text; }
            set
            {
                ultraTextEditor.Text = value;
            }
        }
        

        public SimpleTextParamCtl()
        {
            InitializeComponent();

            ultraTextEditor.Validated += UltraTextEditor_Validated;
            ultraTextEditor.KeyDown += UltraTextEditor_KeyDown;
            ultraTextEditor.ValueChanged += UltraTextEditor_ValueChanged;
        }

        private void SetBackColor()
        {
            ultraTextEditor.Appearance.BackColor = (!IsNullable && string.IsNullOrEmpty(ultraTextEditor.Text)) ? Color.MistyRose : defColor;
        }

        void UltraTextEditor_ValueChanged(object sender, EventArgs e)
        {
            SetBackColor();
        }

        void UltraTextEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the value without the editor having to lose focus.
            if (e.KeyCode == Keys.Enter)
            {
                SetBackColor();
                OnParameterValueChanged(new ParameterValueArgs(ParameterSelectedValues));
            }
        }

        
        void UltraTextEditor_Validated(object sender, EventArgs e)
        {
            SetBackColor();
            OnParameterValueChanged(new ParameterValueArgs(ParameterSelectedValues));
        }
    }
}
