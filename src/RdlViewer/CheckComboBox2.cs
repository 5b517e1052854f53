/*
 * A multi-select picker that shows the checked items' labels, comma-joined, in a text editor and
 * keeps the checked values in a list. The "show" button opens CheckGridDlg with the item list and
 * the current checks; on OK it replaces the checks and rebuilds the text. The "clear" button and
 * validating an empty text both empty the checks. Checked values are matched to items by comparing
 * ToString forms. CheckGridClosed is raised after OK, after clear and on every validation. The
 * editor turns MistyRose while NotNullable is set and the text is empty.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Windows.Forms;
using Allabex.DWH2.ReportingHelper.Parameters;
using System.Drawing;

namespace bribeLia.RdlViewer
{
    public partial class CheckComboBox2 : UserControl
    {
        /// <summary>
        /// Item1 is the value and Item2 the label shown in the text; Item3 is not read here and is
        /// only handed to the dialog.
        /// </summary>
        private List<Tuple<object, string, string>> ItemCollection = new List<Tuple<object, string, string>>();
        /// <summary>
        /// Holds raw values matched to items by string form, so the int 2 and the string "2" count
        /// as the same value.
        /// </summary>
        private List<object> CheckedItemCollection = new List<object>();

        /// <summary>
        /// Captured in the constructor after the application font is applied; restored whenever the
        /// empty-required highlight is lifted.
        /// </summary>
        private Color defColor;

        public bool NotNullable
        {
            get { return notNullable; }
            set { notNullable = value; SetBackColor(); }
        }
        private bool notNullable = false;

        public event EventHandler CheckGridClosed;
        public event EventHandler ButtonClicked;

        public List<Tuple<object, string, string>> Items
        {
            // Drops checks whose string form no longer matches any item value. Example: new items
            // have values 1 and 2, and the checks are "2" and 3; 3 is removed and "2" stays. The
            // displayed text is not rebuilt here.
            set
            {
                this.ItemCollection = value;
                var items = ItemCollection.Select(i => Convert.ToString(i.Item1)).ToList();
                var remItems = CheckedItemCollection.Where(it => !items.Contains(Convert.ToString(it))).ToList();

                remItems.ForEach(it =>
                {
                    CheckedItemCollection.Remove(it);
                });
            }
        }

        /// <summary>
        /// The getter returns the live list, which the button handler clears and refills in place;
        /// the setter swaps the list without pruning it or updating the text.
        /// </summary>
        public List<object> CheckedItems
        {
            get
            {
                return this.CheckedItemCollection;
            }
            set
            {
                this.CheckedItemCollection = value;
            }
        }

        public string TextItems
        {
            get { return this.uteText.Text; }
            set { this.uteText.Text = value; SetBackColor(); }
        }

        public string DataItemsValue
        {
            // Joins the matched item values in check order. Example: checks [2, 5] with item
            // values 1 and 2 give "2", because 5 has no matching item.
            get
            {
                string ret = "";
                foreach (var s in CheckedItemCollection)
                {
                    if (s == null) continue;

                    var i = ItemCollection.FirstOrDefault(t => t.Item1 != null && t.Item1.ToString() == s.ToString());

                    if (i != null && i.Item1 != null)
                    {
                        if (!string.IsNullOrEmpty(ret))
                        {
                            ret += ", ";
                        }
                        ret += i.Item1.ToString();
                    }
                }
                return ret;
            }
        }

        public string DataItemsLabel
        {
            // Works like DataItemsValue but joins labels, and it also skips items whose label is
            // null or empty.
            get
            {
                string ret = "";
                foreach (var s in CheckedItemCollection)
                {
                    if (s == null) continue;

                    var i = ItemCollection.FirstOrDefault(t => t.Item1 != null && t.Item1.ToString() == s.ToString());

                    if (i != null && !String.IsNullOrEmpty(i.Item2))
                    {
                        if (!string.IsNullOrEmpty(ret))
                        {
                            ret += ", ";
                        }
                        ret += i.Item2;
                    }
                }
                return ret;
            }
        }

        public string MemberColumnCaption { get; set; }
        public string AttributeColumnCaption { get; set; }

        public CheckComboBox2()
        {
            InitializeComponent();
            Allabex.DWH2.ReportingHelperWin.CommonUtilsWin.SetApplicationFont(this, true);

            defColor = this.uteText.Appearance.BackColor;
            this.uteText.TextChanged += new EventHandler(uteText_TextChanged);
        }

        void uteText_TextChanged(object sender, EventArgs e)
        {
            SetBackColor();
        }

        /// <summary>
        /// Runs on every text change and from the NotNullable and TextItems setters, so the
        /// highlight follows the text.
        /// </summary>
        private void SetBackColor()
        {
            this.uteText.Appearance.BackColor = notNullable && string.IsNullOrEmpty(this.uteText.Text) ? Color.MistyRose : defColor;
        }

        public ParametersControlSettingsBase Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }
        private ParametersControlSettingsBase settings;

        private void uteText_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            if (e.Button.Key == "show")
            {
                // Raised before the dialog is built, so a handler that sets Items or Settings
                // changes what the dialog shows.
                if (this.ButtonClicked != null)
                {
                    this.ButtonClicked(this, new EventArgs());
                }

                CheckGridDlg dlg = new CheckGridDlg();
                dlg.Settings = this.settings;
                dlg.InitList(ItemCollection, this.CheckedItemCollection);
                dlg.MemberColumnCaption = this.MemberColumnCaption;
                dlg.AttributeColumnCaption = this.AttributeColumnCaption;

                DialogResult res = dlg.ShowDialog();

                // Settings are copied back whether the dialog was accepted or cancelled.
                this.settings = dlg.Settings;

                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    // Refills the same list object, so references taken earlier from CheckedItems
                    // see the new checks.
                    this.CheckedItemCollection.Clear();
                    this.CheckedItemCollection.AddRange(dlg.GetCheckedItems());

                    string text = "";
                    foreach (var s in CheckedItemCollection)
                    {
                        if (s == null) continue;

                        var i = ItemCollection.FirstOrDefault(t => t.Item1 != null && t.Item1.ToString() == s.ToString());

                        // Unlike DataItemsLabel, a matched item with an empty label is not skipped
                        // here.
                        if (i != null)
                        {
                            if (!string.IsNullOrEmpty(text))
                            {
                                text += ", ";
                            }
                            text += i.Item2;
                        }

                    }
                    this.uteText.Text = text;
                    SetBackColor();
                    if (this.CheckGridClosed != null)
                    {
                        CheckGridClosed(this, new EventArgs());
                    }
                }
                // Reached after both OK and cancel.
                dlg.Dispose();
            }
            else if (e.Button.Key == "clear")
            {
                this.CheckedItemCollection.Clear();
                this.uteText.Text = "";
                SetBackColor();
                if (this.CheckGridClosed != null)
                {
                    CheckGridClosed(this, new EventArgs());
                }
            }
        }

        private void uteText_Validated(object sender, EventArgs e)
        {
            // Only empty text clears the checks; typed non-empty text leaves the checked list
            // unchanged.
            if (string.IsNullOrEmpty(this.uteText.Text))
            {
                this.CheckedItemCollection.Clear();
            }
            SetBackColor();
            if (this.CheckGridClosed != null)
            {
                CheckGridClosed(this, new EventArgs());
            }
        }
    }
}
