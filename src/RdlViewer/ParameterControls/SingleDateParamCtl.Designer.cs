namespace bribeLia.RdlViewer.ParameterControls
{
    partial class SingleDateParamCtl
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
            this.ultraDateTimeEditor = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDateTimeEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraDateTimeEditor
            // 
            this.ultraDateTimeEditor.AutoFillDate = Infragistics.Win.UltraWinMaskedEdit.AutoFillDate.MonthAndYear;
            this.ultraDateTimeEditor.AutoFillTime = Infragistics.Win.UltraWinMaskedEdit.AutoFillTime.Midnight;
            this.ultraDateTimeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraDateTimeEditor.Location = new System.Drawing.Point(0, 0);
            this.ultraDateTimeEditor.Name = "ultraDateTimeEditor";
            this.ultraDateTimeEditor.Size = new System.Drawing.Size(150, 21);
            this.ultraDateTimeEditor.TabIndex = 0;
            // 
            // SingleDateParamCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraDateTimeEditor);
            this.Name = "SingleDateParamCtl";
            this.Size = new System.Drawing.Size(150, 26);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDateTimeEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor ultraDateTimeEditor;
    }
}
