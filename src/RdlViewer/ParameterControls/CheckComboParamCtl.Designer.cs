namespace bribeLia.RdlViewer.ParameterControls
{
    partial class CheckComboParamCtl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && gridDlg != null)
            {
                gridDlg.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton("clear");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButton2 = new Infragistics.Win.UltraWinEditors.EditorButton("show");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.uteText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.uteText)).BeginInit();
            this.SuspendLayout();
            // 
            // uteText
            // 
            appearance1.Image = global::RdlViewer.Properties.Resources.clean;
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            editorButton1.Appearance = appearance1;
            editorButton1.Key = "clear";
            this.uteText.ButtonsLeft.Add(editorButton1);
            appearance2.Image = global::RdlViewer.Properties.Resources.arrow_down;
            appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance2.ImageVAlign = Infragistics.Win.VAlign.Middle;
            editorButton2.Appearance = appearance2;
            editorButton2.Key = "show";
            editorButton2.Text = "";
            this.uteText.ButtonsRight.Add(editorButton2);
            this.uteText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uteText.Location = new System.Drawing.Point(0, 0);
            this.uteText.Margin = new System.Windows.Forms.Padding(0);
            this.uteText.Name = "uteText";
            this.uteText.Size = new System.Drawing.Size(180, 21);
            this.uteText.TabIndex = 0;
            this.uteText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this.uteText_EditorButtonClick);
            this.uteText.Validated += new System.EventHandler(this.uteText_Validated);
            // 
            // CheckComboParamCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uteText);
            this.ControlWidth = 180;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CheckComboParamCtl";
            this.Size = new System.Drawing.Size(180, 21);
            ((System.ComponentModel.ISupportInitialize)(this.uteText)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteText;
    }
}
