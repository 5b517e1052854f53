/*
 * Shows a multi-valued date report parameter as a read-only text box of comma-separated dates. The
 * dates are picked in a MultiCalendarParamCtl hosted in the popup of a hidden drop-down button.
 * Opening the popup pushes the stored dates into the calendar. Closing it copies the calendar's
 * dates back through ParameterSelectedValues only when the calendar reports Apply, and then raises
 * ParameterValueChanged. The calendar calls back into ResizeContainer and CloseContainer, and
 * skipInit lets a resize reopen the popup without reloading the stored dates.
 */
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Allabex.DWH2.ReportingHelper.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace bribeLia.RdlViewer.ParameterControls
{
    public partial class MultiDateParamCtl : ParameterControlBase
    {
        /// <summary>
        /// The getter builds a new list of boxed DateTime values on every read, so callers cannot
        /// change the stored list through it.
        /// </summary>
        public override List<object> ParameterSelectedValues
        {
            get
            {
                List<object> dts = new List<object>();
                dates.ForEach(d => dts.Add(d));
                return dts;
            }
            set
            {
                if(dates == null)
                {
                    dates = new List<DateTime>();
                }
                else
                {
                    dates.Clear();
                }
                // Null items are dropped and DateTime items are kept. Anything else goes through
                // DateTime.TryParse with the current culture, and items that fail to parse are
                // skipped, so fewer dates can be stored than were passed in.
                value.ForEach(delegate (object v) 
                {
                    if(v != null)
                    {
                        if(v is DateTime)
                        {
                            dates.Add((DateTime)v);  
                        }
                        else 
                        {
                            DateTime dt;
                            if(DateTime.TryParse(v.ToString(), out dt))
                            {
                                dates.Add(dt);
                            }
                        }
                    }
                });
                // Rebuilds the text as dd.MM.yyyy values joined by commas with no spaces, so three
                // dates give three ten-character values and two commas; each assignment also fires
                // TextChanged.
                uteDates.Text = "";
                foreach(DateTime d in dates) {
                    if (!string.IsNullOrEmpty(uteDates.Text))
                        uteDates.Text += ",";
                    uteDates.Text += d.ToString("dd.MM.yyyy");
                }
                SetBackColor();
            }
        }

        public override List<DateTime> EnabledDates
        {
            set
            {
                // Passes the dates on together with ReportParameter.DatePeriodList, so
                // ReportParameter has to be set before this is assigned.
                mcCalendar.SetEnabledDates(value, ReportParameter.DatePeriodList);
            }
        }

        public override string ValueText
        {
            get { return uteDates.Text; }
            set { uteDates.Text = value; }
        }

        private MultiCalendarParamCtl mcCalendar = new MultiCalendarParamCtl();
        private List<DateTime> dates = new List<DateTime>();
        private int resizeHandlerHeight = 20;

        /// <summary>
        /// Hides the base class's auto-property of the same name, so only access through a
        /// MultiDateParamCtl reference reaches the calendar's settings. Assigning closes the popup,
        /// which runs ultraDropDownButton1_ClosedUp.
        /// </summary>
        public ParametersControlSettingsBase ParamControlSettings
        {
            get { return mcCalendar.Settings; }
            set
            {
                mcCalendar.Settings = value;
                ultraDropDownButton1.CloseUp();
            }
        }

        public MultiDateParamCtl()
        {
            InitializeComponent();
            Allabex.DWH2.ReportingHelperWin.CommonUtilsWin.SetApplicationFont(this, true);
            ultraDropDownButton1.Tag = this;
            // Links the popup container to the calendar and registers the calendar's callbacks, so
            // the calendar can resize or close its own popup.
            ultraPopupControlContainer1.PopupControl = mcCalendar;
            ultraDropDownButton1.PopupItem = ultraPopupControlContainer1;
            mcCalendar.ResizeParent = new MultiCalendarDelegate(ResizeContainer);
            mcCalendar.CloseParent = new MultiCalendarDelegate(CloseContainer);
            ultraPopupControlContainer1.DropDownResizeHandleAppearance.BackColor = Allabex.DWH2.ReportingHelperWin.ReportingWinParameters.styleColorLight;
            ultraPopupControlContainer1.DropDownResizeHandleAppearance.BackColor2 = Allabex.DWH2.ReportingHelperWin.ReportingWinParameters.styleColorDark;
            ultraPopupControlContainer1.DropDownResizeHandleAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            // Captured after InitializeComponent, so SetBackColor can restore the editor's
            // designed colour.
            defColor = uteDates.Appearance.BackColor;
            uteDates.TextChanged += uteDates_TextChanged;
        }

        private void uteDates_TextChanged(object sender, EventArgs e)
        {
            SetBackColor();
        }

        private void SetBackColor()
        {
            // Only a required parameter with no dates gets highlighted. An optional one keeps the
            // normal colour even when empty.
            uteDates.Appearance.BackColor = !IsNullable && string.IsNullOrEmpty(uteDates.Text) ? Color.MistyRose : defColor;
        }

        public void CloseContainer()
        {
            ultraDropDownButton1.CloseUp();
        }

        /// <summary>
        /// Closes and reopens the popup so the new preferred size takes effect. The extra
        /// resizeHandlerHeight leaves room for the resize strip, and skipInit stops the reopen from
        /// replacing the calendar's current selection with the stored dates.
        /// </summary>
        public void ResizeContainer()
        {
            skipInit = true;
            ultraDropDownButton1.CloseUp();
            ultraPopupControlContainer1.PreferredDropDownSize = new Size(mcCalendar.Size.Width, mcCalendar.Size.Height + resizeHandlerHeight);
            ultraDropDownButton1.DropDown();
            skipInit = false;
        }

        bool skipInit = false;
        private void ultraDropDownButton1_DroppingDown(object sender, CancelEventArgs e)
        {
            if (skipInit)
            {
                return;
            }
            mcCalendar.SelectedDates = dates;
        }

        private void ultraDropDownButton1_ClosedUp(object sender, EventArgs e)
        {
            // Reports the calendar settings as changed on every close, but copies the calendar's
            // dates only when Apply is set. The value event then carries a fresh copy from the
            // getter.
            OnControlSettingsChanged(new bribeLia.RDL.ParamControlSettingsArgs(ParamControlSettings));

            if (mcCalendar.Apply)
            {
                List<object> values = new List<object>();
                mcCalendar.SelectedDates.ForEach(d => values.Add(d));
                ParameterSelectedValues = values;
                SetBackColor();
                OnParameterValueChanged(new bribeLia.RDL.ParameterValueArgs(ParameterSelectedValues));
            }
        }

        /// <summary>
        /// Enforces the calendar's minimum size and adds the handle height to the height only. With
        /// a minimum height of 150, a drag to 120 is raised to 170, and the popup is then closed
        /// and reopened at that size.
        /// </summary>
        private void ultraPopupControlContainer1_AfterDropDownResize(object sender, EventArgs e)
        {
            bool closeIt = false;
            if (ultraPopupControlContainer1.PreferredDropDownSize.Height < mcCalendar.MinimumSize.Height + resizeHandlerHeight)
            {
                ultraPopupControlContainer1.PreferredDropDownSize = new Size(ultraPopupControlContainer1.PreferredDropDownSize.Width, mcCalendar.MinimumSize.Height + resizeHandlerHeight);
                closeIt = true;
            }
            if (ultraPopupControlContainer1.PreferredDropDownSize.Width < mcCalendar.MinimumSize.Width)
            {
                ultraPopupControlContainer1.PreferredDropDownSize = new Size(mcCalendar.MinimumSize.Width, ultraPopupControlContainer1.PreferredDropDownSize.Height);
                closeIt = true;
            }
            if (closeIt)
            {
                ultraDropDownButton1.CloseUp();
                ultraDropDownButton1.DropDown();
            }
        }

        bool firstDropDown = true;
        /// <summary>
        /// Opens the popup through the hidden drop-down button. Only the first opening sets the
        /// preferred size to the calendar's size plus resizeHandlerHeight in both directions, so
        /// later user resizes are kept.
        /// </summary>
        private void ultraButton1_Click(object sender, EventArgs e)
        {
            ultraDropDownButton1.DropDown();
            if (firstDropDown) ultraPopupControlContainer1.PreferredDropDownSize = new Size(mcCalendar.Width + resizeHandlerHeight, mcCalendar.Height + resizeHandlerHeight);
            firstDropDown = false;
        }

        /// <summary>
        /// Clears both the calendar selection and the stored dates; the emptied text then
        /// highlights a required parameter through TextChanged.
        /// </summary>
        private void ultraButton2_Click(object sender, EventArgs e)
        {
            mcCalendar.SelectedDates = new List<DateTime>();
            List<object> values = new List<object>();
            mcCalendar.SelectedDates.ForEach(d => values.Add(d));
            ParameterSelectedValues = values;
        }

    }
}
