/*
 * Builds a two-column form in which each row pairs a caption with an input: four parameter
 * controls bound to sample UserReportParameter objects, a CheckComboBox2 fed the same region list,
 * and a button. Add records each parameter control in parameterControls, and the CheckComboBox2 is
 * kept in its own field. ShowValues reads both back when the button is clicked, builds a
 * two-column DataTable of what each holds, and shows it modally in TableViewDlg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using bribeLia.RDL;
using bribeLia.RdlViewer;
using bribeLia.RdlViewer.ParameterControls;

namespace Example
{
    /// <summary>
    /// One of each parameter control for sample parameters, a CheckComboBox2, and a button that
    /// shows what each holds in TableViewDlg.
    /// </summary>
    class ControlsForm : Form
    {
        /// <summary>
        /// With two columns, each Row call fills exactly one row: label first, control second.
        /// AutoScroll lets rows beyond the window height scroll.
        /// </summary>
        private readonly TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        private readonly List<ParameterControlBase> parameterControls = new List<ParameterControlBase>();
        private readonly CheckComboBox2 checkComboBox = new CheckComboBox2 { Width = 220, NotNullable = true };

        public ControlsForm()
        {
            Text = "Параметры отчёта";
            Size = new System.Drawing.Size(460, 300);
            // The caption column is fixed at 180 pixels, and the second column takes all remaining
            // width.
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(panel);

            // The first day of the current month, from which the sample dates below are offsets.
            DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // Each tuple is {value, text, group text}. This one list instance is handed to both
            // the combo's refresh handler and checkComboBox.Items.
            List<Tuple<object, string, string>> regions = new List<Tuple<object, string, string>>
            {
                Tuple.Create((object)1, "Север", "Округ 1"),
                Tuple.Create((object)2, "Юг", "Округ 2"),
                Tuple.Create((object)3, "Запад", "Округ 3"),
            };

            Add(new SimpleTextParamCtl(), new UserReportParameter { Name = "Codes", Prompt = "Коды (через запятую)", MultiValue = true });
            Add(new SingleDateParamCtl(), new UserReportParameter { Name = "Day", Prompt = "Дата", dt = TypeCode.DateTime });
            MultiDateParamCtl dates = new MultiDateParamCtl();
            Add(dates, new UserReportParameter
            {
                Name = "Days", Prompt = "Даты", dt = TypeCode.DateTime, MultiValue = true,
                DatePeriodList = new List<Tuple<DateTime, DateTime>> { Tuple.Create(month.AddDays(9), month.AddDays(14)) },
            });
            // Days 1, 2 and 5 of the month. This is set after Add has already assigned
            // ReportParameter.
            dates.EnabledDates = new List<DateTime> { month, month.AddDays(1), month.AddDays(4) };
            CheckComboParamCtl combo = new CheckComboParamCtl();
            Add(combo, new UserReportParameter { Name = "Regions", Prompt = "Регионы", MultiValue = true, LabelColumnCaption = "Регион", LabelColumnCaption2 = "Округ" });
            // The combo gets its values only when it raises RefreshReportParamValues. The lambda
            // captures combo and regions.
            combo.RefreshReportParamValues += (s, e) => combo.ParameterValues = regions;

            checkComboBox.Items = regions;
            checkComboBox.MemberColumnCaption = "Регион";
            checkComboBox.AttributeColumnCaption = "Округ";
            Row("CheckComboBox2", checkComboBox);

            Button show = new Button { Text = "Значения", AutoSize = true };
            show.Click += (s, e) => ShowValues();
            Row("", show);
        }

        /// <summary>
        /// Only controls passed through here land in parameterControls, so only they get their own
        /// rows from ShowValues. The row caption is the parameter's Prompt.
        /// </summary>
        private void Add(ParameterControlBase control, UserReportParameter parameter)
        {
            control.ReportParameter = parameter;
            control.Width = 220;
            parameterControls.Add(control);
            Row(parameter.Prompt, control);
        }

        /// <summary>
        /// The empty caption used for the button still adds a label, which keeps the button in the
        /// second column.
        /// </summary>
        private void Row(string caption, Control control)
        {
            panel.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            panel.Controls.Add(control);
        }

        /// <summary>
        /// Produces one row per parameter control in the order they were added, then one row for
        /// CheckComboBox2. Selected values 1 and 3 give "1, 3", and a null value becomes "" through
        /// Convert.ToString.
        /// </summary>
        private void ShowValues()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Параметр", typeof(string));
            table.Columns.Add("Значения", typeof(string));
            foreach (ParameterControlBase control in parameterControls)
            {
                table.Rows.Add(control.ParameterName, string.Join(", ", control.ParameterSelectedValues.Select(Convert.ToString)));
            }
            table.Rows.Add("CheckComboBox2", checkComboBox.DataItemsValue);
            // The using block disposes the dialog once its modal loop ends.
            using (TableViewDlg dlg = new TableViewDlg { Caption = "Выбранные значения", Table = table })
            {
                dlg.ShowDialog(this);
            }
        }
    }
}
