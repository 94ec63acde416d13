using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
	/// <summary>
	/// A "please wait" message shown while an external call talks to a server.
	/// </summary>
	public class frmWait : Form
	{
		public frmWait()
		{
			Text = "The eDocStation";
			StartPosition = FormStartPosition.CenterScreen;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			TopMost = true;
			ClientSize = new Size(300, 60);

			Label label = new Label();
			label.Location = new Point(18, 18);
			label.Size = new Size(264, 24);
			label.Text = "Please wait...";
			label.TextAlign = ContentAlignment.MiddleCenter;
			Controls.Add(label);
		}
	}
}
