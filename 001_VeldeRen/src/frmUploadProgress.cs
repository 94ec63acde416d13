/*
 * A top-most dialog with no control box that shows upload progress; each ShowProgress call clamps
 * the numbers and repaints the bar at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
	/// <summary>
	/// Shows the progress of an upload (to SharePoint or CRM) started by an external call.
	/// </summary>
	public class frmUploadProgress : Form
	{
		private ProgressBar progressBar;

		public frmUploadProgress()
		{
			Text = "The eDocStation";
			StartPosition = FormStartPosition.CenterScreen;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			TopMost = true;
			ClientSize = new Size(400, 80);

			Label label = new Label();
			label.Location = new Point(18, 12);
			label.Size = new Size(364, 20);
			label.Text = "Uploading...";
			Controls.Add(label);

			progressBar = new ProgressBar();
			progressBar.Location = new Point(18, 40);
			progressBar.Size = new Size(364, 22);
			Controls.Add(progressBar);
		}

		public void ShowProgress(int value, int max)
		{
			// ProgressBar throws on a negative Maximum or a Value outside its range, so both are
			// clamped: ShowProgress(7, 5) shows 5 of 5, and ShowProgress(3, -1) shows 0 of 0.
			progressBar.Maximum = Math.Max(max, 0);
			progressBar.Value = Math.Max(0, Math.Min(value, progressBar.Maximum));
			progressBar.Refresh();
		}
	}
}
