/*
 * Modal warning dialog that shows a prompt text and blocks until the user closes it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obvivia.Interfaces.ErrorLog
{
	public partial class FormWarning : Form
	{
		// Constructors
		public FormWarning()
		{
			InitializeComponent();
		}

		// Events
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				base.OnPaint(e);
				// The picture box is hidden, so its image is drawn straight onto the form here.
				e.Graphics.DrawImageUnscaled(picWarning.Image, 16, 8);
			}
			catch{}
		}

		// Public
		public void ShowWarning(Control HostForm, string Prompt)
		{
			this.Cursor = Cursors.Default;
			textPrompt.Text = Prompt;
			ShowDialog(HostForm);
		}
	}
}
