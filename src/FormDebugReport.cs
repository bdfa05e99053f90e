/*
 * Shows a plain-text error report in a modal window, with a menu to copy the text to the clipboard
 * or close the window. ShowError builds the report from the error text and stack trace, then adds
 * a timestamp, the loaded assemblies, Application properties and Environment values; ShowMessage
 * shows a given string unchanged. ErrorLog's trace path creates this form in a using block and
 * calls ShowError once. Failures while filling or showing the form surface as a message box rather
 * than an exception.
 */
#region Using Statements

using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace Obvivia.Interfaces.ErrorLog
{
	public class FormDebugReport : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtReport;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.ComponentModel.IContainer components;

		public FormDebugReport()
		{
			//
			// Required for Win Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is the container mainMenu1 was created with, so disposing it releases the
			// menu; the base call then disposes the form itself.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Designer Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDebugReport));
			this.txtReport = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// txtReport
			// 
			this.txtReport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtReport.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtReport.Location = new System.Drawing.Point(0, 0);
			this.txtReport.Multiline = true;
			this.txtReport.Name = "txtReport";
			this.txtReport.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtReport.Size = new System.Drawing.Size(408, 373);
			this.txtReport.TabIndex = 11;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemCopy,
			this.menuItemExit});
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Index = 0;
			this.menuItemCopy.Text = "&Copy";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 1;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// FormDebugReport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(408, 373);
			this.Controls.Add(this.txtReport);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "FormDebugReport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Error Report";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Event Handlers

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception ex)
			{
				// When this dialog was opened through ErrorLog.ShowTrace, ErrorLog's recursion
				// flag is still set while it is open, so this call returns without logging.
				ErrorLog.Log(ex);
			}
		}

		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			try
			{
				Clipboard.SetDataObject(this.txtReport.Text);
			}
			catch (Exception ex)
			{
				// A clipboard failure is reported directly in a message box, not through ErrorLog.
				MessageBox.Show(string.Format("Error showing report.  {0}", ex.Message));
			}
		}

		#endregion

		#region Public Methods

		public void ShowError(Control HostForm, string ErrorText, string TraceDump)
		{
			try
			{
				txtReport.Text = BuildReport(ErrorText, TraceDump);
				txtReport.SelectionLength = 0;
				// HostForm may be null, since ErrorLog.HostForm returns null for a disposed,
				// handle-less or cross-thread form; ShowDialog then has no owner.
				ShowDialog(HostForm);
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format("Error showing report.  {0}", ex.Message));
			}
		}

		public void ShowMessage(Control HostForm, string Message)
		{
			try
			{
				txtReport.Text = Message;
				txtReport.SelectionLength = 0;
				ShowDialog(HostForm);
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format("Error showing report.  {0}", ex.Message));
			}

		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Layout: header, timestamp, error text, stack trace, three blank lines, then the
		/// assembly, application and environment sections in that order. A null TraceDump appends
		/// nothing, leaving the stack trace heading empty.
		/// </summary>
		private string BuildReport(string ErrorText, string TraceDump)
		{
			StringBuilder s = new StringBuilder();
			s.Append("*** Software Error Report ***");
			s.Append(Environment.NewLine);
			s.Append(Environment.NewLine);
			
			s.Append("Timestamp: ");
			// Now is read once, so the date and time parts come from the same instant, in local
			// time.
			DateTime d = DateTime.Now;
			s.Append(d.ToLongDateString());
			s.Append(" ");
			s.Append(d.ToLongTimeString());
			s.Append(Environment.NewLine);

			s.Append(Environment.NewLine);
			s.Append("--- Error Text ---");
			s.Append(Environment.NewLine);
			s.Append(ErrorText);
			s.Append(Environment.NewLine);

			s.Append(Environment.NewLine);
			s.Append(Environment.NewLine);
			s.Append("--- Stack Trace ---");
			s.Append(Environment.NewLine);
			s.Append(TraceDump);
			s.Append(Environment.NewLine);

			s.Append(Environment.NewLine);
			s.Append(Environment.NewLine);
			s.Append(Environment.NewLine);

			GetLoadedAssemblies(s);		
			GetApplicationInfo(s);
			GetEnvironmentInfo(s);

			return s.ToString();
		}

		private void GetLoadedAssemblies(StringBuilder s)
		{
			try
			{
				s.Append("--- Currently Loaded Assemblies ---");
				s.Append(Environment.NewLine);
				// On an OS whose major version is below 5, the section holds only a notice and
				// returns early, skipping its two trailing blank lines.
				if (System.Environment.OSVersion.Version.Major < 5)
				{
					s.Append("Not available in this operating system");
					s.Append(Environment.NewLine);
					return;
				}
				s.Append(Environment.NewLine);
				System.Reflection.Assembly[] asms;
				asms =  System.AppDomain.CurrentDomain.GetAssemblies();
				foreach (System.Reflection.Assembly asm in asms)
				{
					s.Append(asm.FullName);
					s.Append(Environment.NewLine);
					// The twelve-space indent places each code base on its own line under the
					// assembly's full name.
					s.Append("            ");
					// A dynamic assembly has no code base: reading it throws.
					s.Append(asm.IsDynamic ? string.Empty : asm.CodeBase);
					s.Append(Environment.NewLine);
				}

				s.Append(Environment.NewLine);
				s.Append(Environment.NewLine);
			}
			catch {}
		}
		private void GetApplicationInfo(StringBuilder s)
		{
			// A throw from any property drops the rest of this section, including its two trailing
			// blank lines, so the environment header then follows with no gap.
			try
			{
				s.Append("--- Application Information ---");
				s.Append(Environment.NewLine);
				s.Append(Environment.NewLine);

				s.Append("CommonAppDataPath:     ");
				// Reading the data path properties creates the folder if it does not yet exist.
				s.Append(Application.CommonAppDataPath);
				s.Append(Environment.NewLine);

				s.Append("CommonAppDataRegistry: ");
				// The registry properties are keys; Append(object) writes each key's ToString
				// text.
				s.Append(Application.CommonAppDataRegistry);
				s.Append(Environment.NewLine);

				s.Append("CompanyName:           ");
				s.Append(Application.CompanyName);
				s.Append(Environment.NewLine);

				s.Append("CurrentCulture:        ");
				s.Append(Application.CurrentCulture.ToString());
				s.Append(Environment.NewLine);

				s.Append("CurrentInputLanguage:  ");
				s.Append(Application.CurrentInputLanguage.Culture.ToString());
				s.Append(Environment.NewLine);

				s.Append("ExecutablePath:        ");
				s.Append(Application.ExecutablePath);
				s.Append(Environment.NewLine);

				s.Append("LocalUserAppDataPath:  ");
				s.Append(Application.LocalUserAppDataPath);
				s.Append(Environment.NewLine);

				s.Append("ProductName:           ");
				s.Append(Application.ProductName);
				s.Append(Environment.NewLine);

				s.Append("ProductVersion:        ");
				s.Append(Application.ProductVersion);
				s.Append(Environment.NewLine);

				s.Append("StartupPath:           ");
				s.Append(Application.StartupPath);
				s.Append(Environment.NewLine);

				s.Append("UserAppDataPath:       ");
				s.Append(Application.UserAppDataPath);
				s.Append(Environment.NewLine);

				s.Append("UserAppDataRegistry:   ");
				s.Append(Application.UserAppDataRegistry);
				s.Append(Environment.NewLine);

				s.Append(Environment.NewLine);
				s.Append(Environment.NewLine);
			}
			catch{}
		}

		private void GetEnvironmentInfo(StringBuilder s)
		{
			// As with the other sections, an exception here truncates only this section; the
			// report built so far is still returned and shown.
			try
			{
				s.Append("--- Environment Information ---");
                s.Append(Environment.NewLine);
                s.Append(Environment.NewLine);

                s.Append("CommandLine:           ");
                s.Append(Environment.CommandLine);
                s.Append(Environment.NewLine);

                s.Append("CurrentDirectory:      ");
                s.Append(Environment.CurrentDirectory);
                s.Append(Environment.NewLine);

                s.Append("MachineName:           ");
				s.Append(Environment.MachineName);
				s.Append(Environment.NewLine);

				s.Append("OSVersion:             ");
				// OSVersion is appended through its ToString text, which names the platform and
				// version number.
				s.Append(Environment.OSVersion);
				s.Append(Environment.NewLine);

                s.Append("SystemDirectory:       ");
                s.Append(Environment.SystemDirectory);
                s.Append(Environment.NewLine);

				s.Append("UserDomainName:        ");
				s.Append(Environment.UserDomainName);
				s.Append(Environment.NewLine);

				s.Append("UserName:              ");
				s.Append(Environment.UserName);
				s.Append(Environment.NewLine);

				s.Append("Version:               ");
				s.Append(Environment.Version.ToString());
				s.Append(Environment.NewLine);

				s.Append(Environment.NewLine);
				s.Append(Environment.NewLine);
			}
			catch {}
		}

		#endregion

	}
}
