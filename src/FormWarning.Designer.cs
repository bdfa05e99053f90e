namespace Obvivia.Interfaces.ErrorLog
{
	partial class FormWarning
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox textPrompt;
		private System.Windows.Forms.PictureBox picWarning;
		private System.Windows.Forms.Button buttonClose;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWarning));
			this.textPrompt = new System.Windows.Forms.TextBox();
			this.picWarning = new System.Windows.Forms.PictureBox();
			this.buttonClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.picWarning)).BeginInit();
			this.SuspendLayout();
			// 
			// textPrompt
			// 
			this.textPrompt.BackColor = System.Drawing.SystemColors.Control;
			this.textPrompt.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textPrompt.Location = new System.Drawing.Point(82, 12);
			this.textPrompt.Multiline = true;
			this.textPrompt.Name = "textPrompt";
			this.textPrompt.ReadOnly = true;
			this.textPrompt.Size = new System.Drawing.Size(407, 78);
			this.textPrompt.TabIndex = 22;
			// 
			// picWarning
			// 
			this.picWarning.Image = ((System.Drawing.Image)(resources.GetObject("picWarning.Image")));
			this.picWarning.Location = new System.Drawing.Point(12, 12);
			this.picWarning.Name = "picWarning";
			this.picWarning.Size = new System.Drawing.Size(64, 64);
			this.picWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picWarning.TabIndex = 21;
			this.picWarning.TabStop = false;
			this.picWarning.Visible = false;
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(413, 106);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(76, 22);
			this.buttonClose.TabIndex = 20;
			this.buttonClose.Text = "Close";
			// 
			// FormWarning
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(496, 134);
			this.Controls.Add(this.textPrompt);
			this.Controls.Add(this.picWarning);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormWarning";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Warning";
			((System.ComponentModel.ISupportInitialize)(this.picWarning)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
