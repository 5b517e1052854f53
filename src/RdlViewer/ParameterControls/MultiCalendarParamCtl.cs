using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Allabex.DWH2.ReportingHelper.Parameters;

namespace bribeLia.RdlViewer.ParameterControls
{
    /// <summary>
    /// A month calendar where a click toggles a date, shown bold, with Apply and Cancel.
    /// </summary>
    public class MultiCalendarParamCtl : UserControl
    {
        private readonly MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1, Location = new Point(0, 0) };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        private List<DateTime> selectedDates = new List<DateTime>();
        private List<DateTime> enabledDates = new List<DateTime>();
        private List<Tuple<DateTime, DateTime>> enabledPeriods = new List<Tuple<DateTime, DateTime>>();

        public MultiCalendarDelegate ResizeParent;
        public MultiCalendarDelegate CloseParent;

        public MultiCalendarParamCtl()
        {
            Button cancel = new Button { Text = "Отмена", AutoSize = true };
            Button apply = new Button { Text = "Применить", AutoSize = true };
            cancel.Click += (s, e) => CloseParent?.Invoke();
            apply.Click += (s, e) =>
            {
                Apply = true;
                CloseParent?.Invoke();
            };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(apply);
            Controls.Add(calendar);
            Controls.Add(buttons);
            calendar.DateSelected += (s, e) => Toggle(e.Start.Date);
            Allabex.DWH2.ReportingHelperWin.CommonUtilsWin.SetApplicationFont(this, true);
            calendar.SizeChanged += (s, e) => FitSize();
            FitSize();
        }

        /// <summary>
        /// True once the user applied the dates, until SelectedDates is set again.
        /// </summary>
        public bool Apply { get; private set; }

        public ParametersControlSettingsBase Settings { get; set; }

        /// <summary>
        /// Setting takes a copy of the dates, so the caller's list is left as it is.
        /// </summary>
        public List<DateTime> SelectedDates
        {
            get { return selectedDates; }
            set
            {
                selectedDates = value.Select(d => d.Date).ToList();
                Apply = false;
                calendar.BoldedDates = selectedDates.ToArray();
            }
        }

        /// <summary>
        /// Only these dates and the days of these ranges may be picked; any date where both are
        /// empty.
        /// </summary>
        public void SetEnabledDates(List<DateTime> dates, List<Tuple<DateTime, DateTime>> periods)
        {
            enabledDates = dates ?? new List<DateTime>();
            enabledPeriods = periods ?? new List<Tuple<DateTime, DateTime>>();
        }

        private bool IsEnabled(DateTime date)
        {
            if (enabledDates.Count == 0 && enabledPeriods.Count == 0) return true;
            return enabledDates.Any(d => d.Date == date) || enabledPeriods.Any(p => p.Item1.Date <= date && date <= p.Item2.Date);
        }

        private void Toggle(DateTime date)
        {
            if (!IsEnabled(date)) return;
            if (!selectedDates.Remove(date)) selectedDates.Add(date);
            selectedDates.Sort();
            calendar.BoldedDates = selectedDates.ToArray();
        }

        /// <summary>
        /// Sizes itself to the calendar with the buttons under it, and asks the parent to follow.
        /// </summary>
        private void FitSize()
        {
            buttons.Location = new Point(0, calendar.Bottom);
            Size size = new Size(calendar.Width, calendar.Height + buttons.Height);
            MinimumSize = size;
            if (Size == size) return;
            Size = size;
            ResizeParent?.Invoke();
        }
    }
}
