namespace Obvivia.Interfaces.ErrorLog
{
	partial class FormError
	{
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.PictureBox picWarning;
		private System.Windows.Forms.Label labelHeader;
		private System.Windows.Forms.LinkLabel linkDetails;
		private System.Windows.Forms.LinkLabel linkSolution;
		private System.Windows.Forms.Button buttonSendReport;
		private System.Windows.Forms.Panel panelHint;
		private System.Windows.Forms.TextBox txtHint;
		private System.Windows.Forms.Label labelHintHeader;
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormError));
			this.buttonClose = new System.Windows.Forms.Button();
			this.picWarning = new System.Windows.Forms.PictureBox();
			this.labelHeader = new System.Windows.Forms.Label();
			this.linkDetails = new System.Windows.Forms.LinkLabel();
			this.linkSolution = new System.Windows.Forms.LinkLabel();
			this.buttonSendReport = new System.Windows.Forms.Button();
			this.panelHint = new System.Windows.Forms.Panel();
			this.txtHint = new System.Windows.Forms.TextBox();
			this.labelHintHeader = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.picWarning)).BeginInit();
			this.panelHint.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonClose.Location = new System.Drawing.Point(328, 317);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(170, 24);
			this.buttonClose.TabIndex = 8;
			this.buttonClose.Text = "Don't send a report";
			// 
			// picWarning
			// 
			this.picWarning.BackColor = System.Drawing.Color.Transparent;
			this.picWarning.Image = ((System.Drawing.Image)(resources.GetObject("picWarning.Image")));
			this.picWarning.Location = new System.Drawing.Point(8, 8);
			this.picWarning.Name = "picWarning";
			this.picWarning.Size = new System.Drawing.Size(64, 64);
			this.picWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picWarning.TabIndex = 10;
			this.picWarning.TabStop = false;
			// 
			// labelHeader
			// 
			this.labelHeader.Location = new System.Drawing.Point(88, 8);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new System.Drawing.Size(409, 64);
			this.labelHeader.TabIndex = 11;
			this.labelHeader.Text = "<MessagePlaceholder>";
			this.labelHeader.Visible = false;
			// 
			// linkDetails
			// 
			this.linkDetails.Location = new System.Drawing.Point(5, 317);
			this.linkDetails.Name = "linkDetails";
			this.linkDetails.Size = new System.Drawing.Size(133, 24);
			this.linkDetails.TabIndex = 15;
			this.linkDetails.TabStop = true;
			this.linkDetails.Text = "View error details";
			this.linkDetails.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDetails_LinkClicked);
			// 
			// linkSolution
			// 
			this.linkSolution.Location = new System.Drawing.Point(346, 275);
			this.linkSolution.Name = "linkSolution";
			this.linkSolution.Size = new System.Drawing.Size(152, 18);
			this.linkSolution.TabIndex = 17;
			this.linkSolution.TabStop = true;
			this.linkSolution.Text = "Check online for a solution";
			this.linkSolution.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.linkSolution.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSolution_LinkClicked);
			// 
			// buttonSendReport
			// 
			this.buttonSendReport.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonSendReport.Location = new System.Drawing.Point(152, 317);
			this.buttonSendReport.Name = "buttonSendReport";
			this.buttonSendReport.Size = new System.Drawing.Size(170, 24);
			this.buttonSendReport.TabIndex = 18;
			this.buttonSendReport.Text = "Send a report to Support";
			// 
			// panelHint
			// 
			this.panelHint.BackColor = System.Drawing.SystemColors.Info;
			this.panelHint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelHint.Controls.Add(this.txtHint);
			this.panelHint.Controls.Add(this.labelHintHeader);
			this.panelHint.Location = new System.Drawing.Point(10, 98);
			this.panelHint.Name = "panelHint";
			this.panelHint.Size = new System.Drawing.Size(485, 161);
			this.panelHint.TabIndex = 20;
			// 
			// txtHint
			// 
			this.txtHint.BackColor = System.Drawing.SystemColors.Info;
			this.txtHint.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtHint.Location = new System.Drawing.Point(5, 30);
			this.txtHint.Multiline = true;
			this.txtHint.Name = "txtHint";
			this.txtHint.ReadOnly = true;
			this.txtHint.Size = new System.Drawing.Size(472, 126);
			this.txtHint.TabIndex = 20;
			// 
			// labelHintHeader
			// 
			this.labelHintHeader.AutoSize = true;
			this.labelHintHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelHintHeader.Location = new System.Drawing.Point(5, 4);
			this.labelHintHeader.Name = "labelHintHeader";
			this.labelHintHeader.Size = new System.Drawing.Size(101, 13);
			this.labelHintHeader.TabIndex = 0;
			this.labelHintHeader.Text = "More information";
			// 
			// FormError
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(505, 348);
			this.ControlBox = false;
			this.Controls.Add(this.panelHint);
			this.Controls.Add(this.buttonSendReport);
			this.Controls.Add(this.linkSolution);
			this.Controls.Add(this.linkDetails);
			this.Controls.Add(this.labelHeader);
			this.Controls.Add(this.picWarning);
			this.Controls.Add(this.buttonClose);
			this.Cursor = System.Windows.Forms.Cursors.No;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormError";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Error Notification";
			((System.ComponentModel.ISupportInitialize)(this.picWarning)).EndInit();
			this.panelHint.ResumeLayout(false);
			this.panelHint.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
