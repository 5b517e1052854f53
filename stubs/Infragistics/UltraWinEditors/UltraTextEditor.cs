// Stand-in for the commercial Infragistics WinForms suite: its text editor, a text box with its
// editor buttons beside it.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraTextEditor : UserControl, ISupportInitialize
    {
        private readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };

        public UltraTextEditor()
        {
            Appearance = new Appearance();
            Appearance.Changed += (s, e) => textBox.BackColor = Appearance.BackColor;
            ButtonsLeft = new EditorButtonCollection(this, DockStyle.Left);
            ButtonsRight = new EditorButtonCollection(this, DockStyle.Right);
            Controls.Add(textBox);
            textBox.TextChanged += (s, e) =>
            {
                OnTextChanged(e);
                if (ValueChanged != null) ValueChanged(this, e);
            };
            textBox.KeyDown += (s, e) => OnKeyDown(e);
        }

        public event EventHandler ValueChanged;
        public event EditorButtonEventHandler EditorButtonClick;

        public Appearance Appearance { get; private set; }
        public EditorButtonCollection ButtonsLeft { get; private set; }
        public EditorButtonCollection ButtonsRight { get; private set; }

        [Browsable(true)]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public bool ReadOnly
        {
            get { return textBox.ReadOnly; }
            set { textBox.ReadOnly = value; }
        }

        internal void AddButton(EditorButton button, DockStyle side)
        {
            Button b = new Button { Name = button.Key, Dock = side, Width = 20, Text = button.Text, Image = button.Appearance.Image, TabStop = false };
            b.Click += (s, e) =>
            {
                if (EditorButtonClick != null) EditorButtonClick(this, new EditorButtonEventArgs(button));
            };
            Controls.Add(b);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        private readonly UltraTextEditor owner;
        private readonly DockStyle side;

        internal EditorButtonCollection(UltraTextEditor owner, DockStyle side)
        {
            this.owner = owner;
            this.side = side;
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            owner.AddButton(item, side);
        }
    }

    public class EditorButton
    {
        public EditorButton(string key)
        {
            Key = key;
            Text = "";
            Appearance = new Appearance();
        }

        public string Key { get; set; }
        public string Text { get; set; }
        public Appearance Appearance { get; set; }
    }

    public class EditorButtonEventArgs : EventArgs
    {
        public EditorButtonEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; private set; }
    }

    public delegate void EditorButtonEventHandler(object sender, EditorButtonEventArgs e);
}
