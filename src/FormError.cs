using System;
using System.Drawing;

using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Drawing.Text;

namespace Obvivia.Interfaces.ErrorLog
{
	/// <summary>
	/// Error notification dialog. The error message is measured against the header label
	/// and drawn by OnPaint, so that it renders properly at large font sizes.
	/// </summary>
	public partial class FormError : Form
	{
		/// <summary>
		/// Default constructor initializes the form objects.
		/// </summary>
		public FormError()
		{
			InitializeComponent( );
			// The two-argument ShowError hides this link again, whatever DevMode is.
			linkDetails.Visible = ErrorLog.DevMode;
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
				components.Dispose( );
			base.Dispose( disposing );
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
		}

		// Events

		/// <summary>
		/// Show the debug details.
		/// </summary>
		private void cmdDetails_Click( object sender, EventArgs e )
		{
			try
			{
				FormDebugReport dlg = new FormDebugReport( );
				dlg.ShowError(this, sErrorMessage, sTraceDump);
			}
			catch( Exception ex )
			{
				MessageBox.Show( string.Format( "Error showing details.  {0}", ex.Message ) );
			}
		}

		/// <summary>
		/// Our custom OnPaint does the actual text drawing.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			try {
				Graphics g = e.Graphics;
				g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				g.DrawString(this.sErrorMessage, this.Font, Brushes.Black, rcMessage);
			} catch (Exception ex) {
				ErrorLog.Log(ex);
			} }

		private Rectangle rcMessage = Rectangle.Empty;	
		/// <summary>
		/// Set the error message.  Also, using a string format calculates the correct
		/// Drawing rectangle Bounds.
		/// </summary>
		/// <param name="Msg">The error message.</param>
		private void SetMessage(string Msg) {
			this.sErrorMessage = "An unexpected error has occurred.  The error is:" + Environment.NewLine + Environment.NewLine + Msg;
			// Graphics.FromHwnd needs a window handle, and none exists before the dialog is first
			// shown.
			if (!this.IsHandleCreated) this.CreateHandle();
			using (Graphics g = Graphics.FromHwnd(this.Handle)) {
				g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				// Measured with the header label's width as the wrap width, so the message grows
				// only downwards. The label stays hidden and only supplies the position and width.
				Size sz = Size.Ceiling(g.MeasureString(sErrorMessage, this.Font, labelHeader.Width));
				this.rcMessage = new Rectangle(labelHeader.Location, sz);
			}
			// Everything below the message moves down by the extra height. For example, a 100 px
			// message in the 64 px label moves the controls and the form by 36 px. Shifts are
			// relative to current positions, so each call on the same instance adds to them.
			if (rcMessage.Height > labelHeader.Height) {
				int shiftDy = rcMessage.Height - labelHeader.Height;
				buttonClose.Top += shiftDy;
				linkDetails.Top += shiftDy;
				linkSolution.Top += shiftDy;
				buttonSendReport.Top += shiftDy;
				panelHint.Top += shiftDy;
				this.Height += shiftDy;
			}
		}

		private string sTraceDump = string.Empty;
		private string sErrorMessage = string.Empty;

		/// <summary>
		/// Show the error dialog form.
		/// </summary>
		/// <param name="HostForm">The Control from which to center the form.</param>
		/// <param name="Prompt">The error text prompt.</param>
		/// <returns>True if user wishes to send a report, otherwise, False.</returns>
		public bool ShowError(Control HostForm, string Prompt)
		{
			this.Cursor = Cursors.Default;
			this.SetMessage(Prompt);
			this.sTraceDump = "";
			this.linkDetails.Visible = false;
			// Runs after SetMessage, which has moved the panel, link and buttons by the same
			// amount, so the gaps measured there are unchanged.
			HideInfoPanel();
			SetButtons();
			// Only the send-report button returns Yes. Close and Escape both return No.
			return (ShowDialog(HostForm) == DialogResult.Yes);
		}

		/// <summary>
		/// Show the error dialog form.
		/// </summary>
		/// <param name="HostForm">The Control from which to center the form.</param>
		/// <param name="Prompt">The error text prompt.</param>
		/// <returns>True if user wishes to send a report, otherwise, False.</returns>
		public bool ShowError(Control HostForm, string Prompt, string TraceDump, string ErrorInfo)
		{
			this.Cursor = Cursors.Default;
			this.SetMessage(Prompt);
			sTraceDump = TraceDump;
			
			txtHint.Text = ErrorInfo;

			// The hint panel stays only when ErrorInfo has text. Null or empty collapses it.
			if (string.IsNullOrEmpty(txtHint.Text)){ HideInfoPanel(); }
			
			SetButtons();
			return (ShowDialog(HostForm) == DialogResult.Yes);
		}

		/// <summary>
		/// Modifies the form if sending reports is disabled.
		/// </summary>
		private void SetButtons()
		{
			if (!ErrorLog.SendReportEnabled)
			{
				buttonSendReport.Visible = false;
				buttonClose.Text = "Close";
				// Sets the close button to 80 px wide and moves its left edge by the same amount,
				// so its right edge stays put. For example, 170 wide becomes 80, moved 90 px
				// right.
				int adjustWidth = buttonClose.Width - 80;
				buttonClose.Width -= adjustWidth;
				buttonClose.Left += adjustWidth;
			}
		}

		/// <summary>
		/// Shows the debug details.
		/// </summary>
		private void linkDetails_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				FormDebugReport dlg = new FormDebugReport( );
				dlg.ShowError( this, sErrorMessage, sTraceDump );
			}
			catch( Exception ex )
			{
				MessageBox.Show( string.Format( "Error showing details.  '{0}'", ex.Message ) );
			}
		}

		/// <summary>
		/// Shows a webpage for help.
		/// </summary>
		private void linkSolution_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				if (string.IsNullOrEmpty(ErrorLog.SupportPageUri))
				{
					MessageBox.Show("The online support address is not available.");
				}
				else
				{
					ShowPage(ErrorLog.SupportPageUri);
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( string.Format( "An error occurred when trying to go to the support website.  '{0}'", ex.Message ) );
			}
		}

		/// <summary>
		/// Perform a ShellExec to the URI in a standard environment.
		/// </summary>
		/// <param name="sURL">Address to retrieve.</param>
		public static void ShowPage( string sURL )
		{
			try
			{
				// Only addresses starting with http, in any case, are started through the shell.
				// Any exception, including one from an address shorter than four characters, goes
				// to ShowPageAlt.
				if (sURL.Substring(0, 4).ToLower() == "http")
				{
					ProcessStartInfo psi = new ProcessStartInfo(sURL);
					Process.Start(psi);
					return;
				}
			}
			catch {
				ShowPageAlt(sURL);
			}
		}

		/// <summary>
		/// Starts Internet Explorer with the address.
		/// </summary>
		/// <param name="sURL">Address to show.</param>
		private static void ShowPageAlt( string sURL )
		{
			try
			{
			    System.Diagnostics.Process.Start("IEXPLORE.EXE", sURL);
			}
			catch
			{
				MessageBox.Show(string.Format("Unable to start a web browser for the page: '{0}'", sURL));
			}
		}

		private void HideInfoPanel()
		{
			this.panelHint.Visible = false;

			// Moves linkSolution up to the panel's top, keeps its gap to the buttons, and shrinks
			// the form by the space freed. With the designer layout the gap is 317 - 293 = 24 and
			// the freed height is 275 - 98 = 177.
			int iGapButtons = this.buttonClose.Top - this.linkSolution.Bottom;
			int iPanelTop = this.panelHint.Top;
			int iPanelHeight = this.linkSolution.Top - iPanelTop;

			this.linkSolution.Top = iPanelTop;
			this.buttonClose.Top = (this.linkSolution.Bottom + iGapButtons);
			this.buttonSendReport.Top = this.buttonClose.Top;
			this.linkDetails.Top = this.buttonClose.Top;
			this.Height -= iPanelHeight;
		}
	}
}
