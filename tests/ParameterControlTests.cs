/*
 * Tests the report parameter controls as a user meets them: typed text, picked dates, a calendar
 * popup and the required-field colour. Changes records the value list of every
 * ParameterValueChanged event, so tests can count how often a control reports. Controls are shown
 * on a real form through User, and messages are pumped after each step, because focus, key and
 * popup handling run from window messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using bribeLia.RDL;
using bribeLia.RdlViewer.ParameterControls;
using Infragistics.Win.Misc;
using Xunit;

public class ParameterControlTests
{
    /// <summary>
    /// Subscribe before acting, because events raised earlier are not recorded.
    /// </summary>
    static List<List<object>> Changes(ParameterControlBase control)
    {
        var changes = new List<List<object>>();
        control.ParameterValueChanged += (s, e) => changes.Add(e.Values);
        return changes;
    }

    [Fact]
    public void SimpleTextTypedTextBecomesTheValuesOnEnterAndOnLeaving()
    {
        TextBox other;
        var ctl = new SimpleTextParamCtl { ReportParameter = new UserReportParameter { Name = "p", MultiValue = true } };
        var changes = Changes(ctl);
        using (User.Show(ctl, out other))
        {
            var box = Modal.Find<TextBox>(ctl);
            box.Text = "a, b,,c";
            User.Key(box, Keys.Enter);
            // With MultiValue the text is split at commas, empty pieces are dropped and spaces are
            // kept: "a, b,,c" gives "a", " b" and "c".
            Assert.Equal(new object[] { "a", " b", "c" }, changes.Single());

            User.Leave(ctl, other);
            // Leaving the box reports the value again, even though it has not changed.
            Assert.Equal(2, changes.Count);

            ctl.ReportParameter.MultiValue = false;
            // Without MultiValue the whole text is one value.
            Assert.Equal(new object[] { "a, b,,c" }, ctl.ParameterSelectedValues);
        }
    }

    [Fact]
    public void SimpleTextARequiredEmptyFieldShowsMistyRose()
    {
        var ctl = new SimpleTextParamCtl { ReportParameter = new UserReportParameter { Name = "p" } };
        var box = Modal.Find<TextBox>(ctl);
        ctl.ParameterSelectedValues = new List<object>();
        // A parameter that is not Nullable turns the box MistyRose while it has no value. Giving
        // it a value, or making it Nullable, clears the colour.
        Assert.Equal(Color.MistyRose, box.BackColor);

        ctl.ValueText = "x";
        Assert.NotEqual(Color.MistyRose, box.BackColor);

        ctl.ReportParameter.Nullable = true;
        ctl.ValueText = "";
        Assert.NotEqual(Color.MistyRose, box.BackColor);
    }

    [Fact]
    public void SingleDateAPickedDateIsTheValue()
    {
        TextBox other;
        var ctl = new SingleDateParamCtl { ReportParameter = new UserReportParameter { Name = "d", dt = TypeCode.DateTime } };
        var changes = Changes(ctl);
        using (User.Show(ctl, out other))
        {
            Modal.Find<DateTimePicker>(ctl).Value = new DateTime(2024, 3, 5, 14, 30, 0);

            // The time part of the picked value is dropped, both in the selected values and in the
            // event.
            Assert.Equal(new object[] { new DateTime(2024, 3, 5) }, ctl.ParameterSelectedValues);
            Assert.Equal(new DateTime(2024, 3, 5), changes.Last().Single());
        }
    }

    [Fact]
    public void SingleDateABadManualValueShowsTheErrorInsteadOfThrowing()
    {
        var ctl = new SingleDateParamCtl { ReportParameter = new UserReportParameter { Name = "d", Prompt = "Дата" } };
        string shown = null;
        // The control reports a bad value in a modal box. The answer records the box's caption and
        // closes it so the setter can return.
        Modal.OnNext(box =>
        {
            shown = box.Text;
            box.Close();
        });

        ctl.ManualValues = "not a date";

        Assert.Equal("Ошибка", shown);
        Assert.Empty(ctl.ParameterSelectedValues);
    }

    [Fact]
    public void SingleDateAManualValueParsesUnderTheCurrentCulture()
    {
        var ctl = new SingleDateParamCtl { ReportParameter = new UserReportParameter { Name = "d", Nullable = true } };
        // The text is parsed under the current culture, so a date formatted by ToString under that
        // culture comes back as the same date.
        ctl.ManualValues = new DateTime(2024, 3, 5).ToString();
        Assert.Equal(new object[] { new DateTime(2024, 3, 5) }, ctl.ParameterSelectedValues);

        ctl.ParameterSelectedValues = new List<object> { "junk" };
        // Values that are not dates, and null, leave the selection empty instead of throwing.
        Assert.Empty(ctl.ParameterSelectedValues);
        ctl.ParameterSelectedValues = new List<object> { null };
        Assert.Empty(ctl.ParameterSelectedValues);
    }

    /// <summary>
    /// Opens the calendar with the arrow button; returns the calendar control.
    /// </summary>
    static MultiCalendarParamCtl Open(MultiDateParamCtl ctl)
    {
        ((Button)ctl.Controls.Find("ultraButton1", true)[0]).PerformClick();
        // Pumps the messages that the click queued before the popup is read.
        Application.DoEvents();
        return (MultiCalendarParamCtl)((UltraDropDownButton)ctl.Controls.Find("ultraDropDownButton1", true)[0]).PopupItem.PopupControl;
    }

    static void Press(Control calendar, string button)
    {
        // The calendar's buttons are found by caption among the flow panel's buttons.
        Modal.Find<FlowLayoutPanel>(calendar).Controls.Cast<Button>().Single(b => b.Text == button).PerformClick();
        Application.DoEvents();
    }

    [Fact]
    public void MultiDateToggledAndAppliedDatesAreTheValue()
    {
        TextBox other;
        var ctl = new MultiDateParamCtl { ReportParameter = new UserReportParameter { Name = "d", MultiValue = true } };
        var changes = Changes(ctl);
        using (User.Show(ctl, out other))
        {
            var calendar = Open(ctl);
            Assert.True(calendar.Visible);
            // The popup opens right under the control's bottom-left corner, in screen coordinates.
            Assert.Equal(ctl.PointToScreen(new Point(0, ctl.Height)), calendar.Parent.Location);

            var month = Modal.Find<MonthCalendar>(calendar);
            var first = new DateTime(month.SelectionStart.Year, month.SelectionStart.Month, 1);
            User.Click(month, first.AddDays(2));
            User.Click(month, first);
            User.Click(month, first.AddDays(1));
            // Clicking a date toggles it. The third and first days stay selected, while the second
            // is clicked twice and drops out.
            User.Click(month, first.AddDays(1));
            Press(calendar, "Применить");

            Assert.False(calendar.Visible);
            string text = first.ToString("dd.MM.yyyy") + "," + first.AddDays(2).ToString("dd.MM.yyyy");
            // Applied dates are written in ascending order as dd.MM.yyyy joined by commas, and
            // they are reported once.
            Assert.Equal(text, ctl.ValueText);
            Assert.Equal(new object[] { first, first.AddDays(2) }, changes.Single());

            User.Click(Modal.Find<MonthCalendar>(Open(ctl)), first.AddDays(3));
            Press(calendar, "Отмена");
            Assert.Equal(text, ctl.ValueText);
            // A date clicked and then cancelled changes neither the text nor the events.
            Assert.Single(changes);

            ((Button)ctl.Controls.Find("ultraButton2", true)[0]).PerformClick();
            // The second button clears both the text and the values.
            Assert.Equal("", ctl.ValueText);
            Assert.Empty(ctl.ParameterSelectedValues);
        }
    }

    [Fact]
    public void MultiDateEnabledDatesLimitWhatCanBePicked()
    {
        TextBox other;
        var day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        var ctl = new MultiDateParamCtl
        {
            ReportParameter = new UserReportParameter { Name = "d", DatePeriodList = new List<Tuple<DateTime, DateTime>> { Tuple.Create(day.AddDays(3), day.AddDays(4)) } },
        };
        ctl.EnabledDates = new List<DateTime> { day };
        using (User.Show(ctl, out other))
        {
            var calendar = Open(ctl);
            var month = Modal.Find<MonthCalendar>(calendar);
            foreach (var d in new[] { day, day.AddDays(1), day.AddDays(4) })
                User.Click(month, d);

            // Only listed dates and days inside a period can be picked. The first is listed and
            // the fifth falls in the fourth-to-fifth period. The second is in neither, so its
            // click is ignored.
            Assert.Equal(new[] { day, day.AddDays(4) }, calendar.SelectedDates);
        }
    }

    [Fact]
    public void MultiDateARequiredEmptyParameterShowsMistyRose()
    {
        var ctl = new MultiDateParamCtl { ReportParameter = new UserReportParameter { Name = "d" } };
        var box = Modal.Find<TextBox>(ctl);
        ctl.ParameterSelectedValues = new List<object> { "junk", null };
        // Entries that are not dates, or are null, count as no value; a DateTime or a date string
        // both count.
        Assert.Equal(Color.MistyRose, box.BackColor);

        ctl.ParameterSelectedValues = new List<object> { new DateTime(2024, 3, 5), "12.03.2024" };
        Assert.NotEqual(Color.MistyRose, box.BackColor);

        ctl.ReportParameter.Nullable = true;
        ctl.ParameterSelectedValues = new List<object>();
        Assert.NotEqual(Color.MistyRose, box.BackColor);
    }
}
