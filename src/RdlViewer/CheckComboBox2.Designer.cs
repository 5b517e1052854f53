namespace bribeLia.RdlViewer
{
    partial class CheckComboBox2
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinEditors.EditorButton clearButton = new Infragistics.Win.UltraWinEditors.EditorButton("clear");
            Infragistics.Win.Appearance clearAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton showButton = new Infragistics.Win.UltraWinEditors.EditorButton("show");
            Infragistics.Win.Appearance showAppearance = new Infragistics.Win.Appearance();
            this.uteText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.uteText)).BeginInit();
            this.SuspendLayout();
            // 
            // uteText
            // 
            this.uteText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            clearAppearance.Image = global::RdlViewer.Properties.Resources.clean;
            clearAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
            clearAppearance.ImageVAlign = Infragistics.Win.VAlign.Middle;
            clearButton.Appearance = clearAppearance;
            clearButton.Key = "clear";
            this.uteText.ButtonsLeft.Add(clearButton);
            showAppearance.Image = global::RdlViewer.Properties.Resources.arrow_down;
            showAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
            showAppearance.ImageVAlign = Infragistics.Win.VAlign.Middle;
            showButton.Appearance = showAppearance;
            showButton.Key = "show";
            showButton.Text = "";
            this.uteText.ButtonsRight.Add(showButton);
            this.uteText.Location = new System.Drawing.Point(0, 0);
            this.uteText.Margin = new System.Windows.Forms.Padding(0);
            this.uteText.Name = "uteText";
            this.uteText.Size = new System.Drawing.Size(180, 21);
            this.uteText.TabIndex = 0;
            this.uteText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this.uteText_EditorButtonClick);
            this.uteText.Validated += new System.EventHandler(this.uteText_Validated);
            // 
            // CheckComboBox2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uteText);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CheckComboBox2";
            this.Size = new System.Drawing.Size(180, 21);
            ((System.ComponentModel.ISupportInitialize)(this.uteText)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteText;
    }
}
