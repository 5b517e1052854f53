// Stand-in for the commercial Infragistics WinForms suite: its date editor, a date picker whose
// value may also be no date at all.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinMaskedEdit;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraDateTimeEditor : UserControl, ISupportInitialize
    {
        private readonly DateTimePicker picker = new DateTimePicker { Dock = DockStyle.Fill, Format = DateTimePickerFormat.Custom };
        private object value;
        private bool updating;

        public UltraDateTimeEditor()
        {
            Appearance = new Appearance();
            Appearance.Changed += (s, e) => picker.BackColor = Appearance.BackColor;
            Controls.Add(picker);
            Show(null);
            picker.ValueChanged += (s, e) =>
            {
                if (!updating) Value = AutoFillTime == AutoFillTime.Midnight ? picker.Value.Date : picker.Value;
            };
            picker.CloseUp += (s, e) =>
            {
                if (AfterCloseUp != null) AfterCloseUp(this, e);
            };
        }

        public event EventHandler ValueChanged;
        public event EventHandler AfterCloseUp;

        public Appearance Appearance { get; private set; }
        public AutoFillDate AutoFillDate { get; set; }
        public AutoFillTime AutoFillTime { get; set; }

        /// <summary>
        /// Null or a DateTime. A string is parsed under the current culture, and one that isn't a
        /// date throws; an empty one is no date.
        /// </summary>
        [Bindable(true)]
        public object Value
        {
            get { return value; }
            set
            {
                object date = value;
                if (date is string)
                    date = ((string)date).Length == 0 ? null : (object)DateTime.Parse((string)date, CultureInfo.CurrentCulture);
                else if (date != null)
                    date = Convert.ToDateTime(date, CultureInfo.CurrentCulture);
                if (Equals(date, this.value)) return;
                this.value = date;
                Show((DateTime?)date);
                if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }

        private void Show(DateTime? date)
        {
            updating = true;
            picker.CustomFormat = date.HasValue ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : " ";
            if (date.HasValue) picker.Value = date.Value;
            updating = false;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace Infragistics.Win.UltraWinMaskedEdit
{
    public enum AutoFillDate { None, Year, MonthAndYear }

    public enum AutoFillTime { None, CurrentTime, Midnight }
}
