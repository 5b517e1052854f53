/*
 * Tests the viewer's multi-value parameter controls, CheckComboParamCtl and CheckComboBox2, by
 * pressing their editor buttons on a shown form. Pressing show raises a refresh or click event,
 * whose handler loads the values, and then opens a modal grid of checkable rows. AnswerGrid
 * queues, through Modal.OnNext, a handler for that dialog: it records the dialog's location, each
 * row as checked state, label and second text, and both caption headers, then sets the checks and
 * closes with the given result. The tests then check the text, the raised events and how
 * selections follow changed value lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using bribeLia.RDL;
using bribeLia.RdlViewer;
using bribeLia.RdlViewer.ParameterControls;
using Xunit;

public class CheckComboTests
{
    /// <summary>
    /// Each item is key, label and second text; keys are ints, labels A to C.
    /// </summary>
    static List<Tuple<object, string, string>> Values()
    {
        return new List<Tuple<object, string, string>>
        {
            Tuple.Create((object)1, "A", "a"),
            Tuple.Create((object)2, "B", "b"),
            Tuple.Create((object)3, "C", "c"),
        };
    }

    /// <summary>
    /// Answers the grid dialog: remembers what it showed, checks the rows and presses the result.
    /// </summary>
    static List<string> AnswerGrid(DialogResult result, params int[] check)
    {
        // seen[0] is the dialog's location, then one line per row, then the two headers joined by
        // a bar.
        var seen = new List<string>();
        Modal.OnNext(form =>
        {
            var grid = Modal.Find<DataGridView>(form);
            seen.Add(form.Location.ToString());
            foreach (DataGridViewRow row in grid.Rows)
                seen.Add(row.Cells[0].Value + " " + row.Cells[1].Value + " " + row.Cells[2].Value);
            seen.Add(grid.Columns[1].HeaderText + "|" + grid.Columns[2].HeaderText);
            for (int i = 0; i < grid.Rows.Count; i++)
                grid.Rows[i].Cells[0].Value = check.Contains(i);
            Modal.Close(form, result);
        });
        return seen;
    }

    [Fact]
    public void CheckComboShowOpensTheGridUnderTheControlAndOkShowsTheLabels()
    {
        TextBox other;
        var ctl = new CheckComboParamCtl
        {
            ReportParameter = new UserReportParameter { Name = "p", MultiValue = true, LabelColumnCaption = "Член", LabelColumnCaption2 = "Атрибут" },
        };
        int refreshed = 0, settings = 0;
        var changes = new List<List<object>>();
        ctl.RefreshReportParamValues += (s, e) => { refreshed++; ctl.ParameterValues = Values(); };
        ctl.ParameterValueChanged += (s, e) => changes.Add(e.Values);
        ctl.ControlSettingsChanged += (s, e) => settings++;
        using (User.Show(ctl, out other))
        {
            ctl.ParameterValues = Values();
            // Selected by label: "B" resolves to key 2, which shows as the one checked row.
            ctl.ParameterSelectedValues = new List<object> { "B" };
            var seen = AnswerGrid(DialogResult.OK, 0, 2);
            User.ClickEditorButton(ctl, "show");

            Assert.Equal(1, refreshed);
            // The dialog opens right under the control, at its bottom-left corner in screen
            // coordinates.
            Assert.Equal(ctl.PointToScreen(new Point(0, ctl.Height)).ToString(), seen[0]);
            Assert.Equal(new[] { "False A a", "True B b", "False C c", "Член|Атрибут" }, seen.Skip(1));
            // OK with rows 0 and 2 checked shows labels A, C, raises one change with keys 1 and 3
            // and one settings change.
            Assert.Equal("A, C", ctl.ValueText);
            Assert.Equal(new object[] { 1, 3 }, changes.Single());
            Assert.Equal(1, settings);

            // Cancel keeps the text and raises no change, whatever was checked.
            AnswerGrid(DialogResult.Cancel, 1);
            User.ClickEditorButton(ctl, "show");
            Assert.Equal("A, C", ctl.ValueText);
            Assert.Single(changes);

            // Clear empties the text, raises a change with no values and tints the text box.
            User.ClickEditorButton(ctl, "clear");
            Assert.Equal("", ctl.ValueText);
            Assert.Empty(changes.Last());
            Assert.Equal(Color.MistyRose, Modal.Find<TextBox>(ctl).BackColor);
        }
    }

    [Fact]
    public void CheckComboSelectedValuesMatchKeysThenLabelsAndNewValuesPruneThem()
    {
        var ctl = new CheckComboParamCtl { ReportParameter = new UserReportParameter { Name = "p" }, ParameterValues = Values() };

        // "3" matches key 3 by its text, "A" matches label A as key 1; null and the unknown Z are
        // dropped, and the given order is kept.
        ctl.ParameterSelectedValues = new List<object> { "3", "A", null, "Z" };
        Assert.Equal(new object[] { 3, 1 }, ctl.ParameterSelectedValues);

        // The new list keeps keys 1 and 2 and adds a null key; key 3 leaves the selection, and the
        // null key is accepted.
        ctl.ParameterValues = Values().Take(2).Append(Tuple.Create((object)null, "N", "")).ToList();
        Assert.Equal(new object[] { 1 }, ctl.ParameterSelectedValues);
    }

    [Fact]
    public void CheckComboBox2OkChecksTheItemsAndShowsTheirLabels()
    {
        TextBox other;
        // Only the first caption is set, so the second header shows empty.
        var box = new CheckComboBox2 { MemberColumnCaption = "Член", NotNullable = true };
        int clicked = 0, closed = 0;
        box.ButtonClicked += (s, e) => { clicked++; box.Items = Values(); };
        box.CheckGridClosed += (s, e) => closed++;
        using (User.Show(box, out other))
        {
            box.CheckedItems = new List<object> { 2 };
            var seen = AnswerGrid(DialogResult.OK, 0, 1);
            User.ClickEditorButton(box, "show");

            Assert.Equal(1, clicked);
            Assert.Equal(new[] { "False A a", "True B b", "False C c", "Член|" }, seen.Skip(1));
            Assert.Equal(new object[] { 1, 2 }, box.CheckedItems);
            Assert.Equal("A, B", box.TextItems);
            Assert.Equal("1, 2", box.DataItemsValue);
            Assert.Equal("A, B", box.DataItemsLabel);
            // CheckGridClosed follows OK and, below, clear; Cancel leaves the count as it was.
            Assert.Equal(1, closed);

            AnswerGrid(DialogResult.Cancel);
            User.ClickEditorButton(box, "show");
            Assert.Equal(new object[] { 1, 2 }, box.CheckedItems);
            Assert.Equal(1, closed);

            // Items without key 1 prune it from CheckedItems.
            box.Items = Values().Skip(1).ToList();
            Assert.Equal(new object[] { 2 }, box.CheckedItems);

            User.ClickEditorButton(box, "clear");
            Assert.Empty(box.CheckedItems);
            Assert.Equal(Color.MistyRose, Modal.Find<TextBox>(box).BackColor);
            Assert.Equal(2, closed);
        }
    }

    [Fact]
    public void CheckComboBox2LabelsSkipItemsWithoutOneAndNewItemsMayHaveANullValue()
    {
        var box = new CheckComboBox2();
        box.Items = new List<Tuple<object, string, string>> { Tuple.Create((object)"x", "", ""), Tuple.Create((object)"y", "Y", "") };
        box.CheckedItems = new List<object> { "x", "y", "gone" };

        // The unknown key "gone" is dropped, while x stays in the values though its label is
        // empty.
        Assert.Equal("x, y", box.DataItemsValue);
        // Labels skip items whose label is empty.
        Assert.Equal("Y", box.DataItemsLabel);

        box.Items = new List<Tuple<object, string, string>> { Tuple.Create((object)null, "N", ""), Tuple.Create((object)"y", "Y", "") };
        // An item with a null key is accepted; x, no longer listed, leaves the checked items.
        Assert.Equal(new object[] { "y" }, box.CheckedItems);
    }
}
