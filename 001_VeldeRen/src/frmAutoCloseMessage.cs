/*
 * Shows a fixed-size message window that closes itself after a delay and reports whether the user
 * dismissed it. The constructors lay out a label, an optional Cancel button and, for a positive
 * delay, a timer. OnShown centres the window on its owner and only then starts the timer. A close
 * started through CloseProgrammatically, which the timer also uses, leaves CancelRequested alone.
 * Any other close sets it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
	public class frmAutoCloseMessage : Form
	{
		private Timer closeTimer;
		/// <summary>
		/// Set just before a close the code itself starts, so OnFormClosing can tell that close
		/// apart from one made by the user.
		/// </summary>
		private bool closingProgrammatically;

		/// <summary>
		/// Becomes true after a Cancel click or any close not started by CloseProgrammatically. A
		/// Cancel click only sets the flag and leaves the window open.
		/// </summary>
		public bool CancelRequested { get; private set; }

		public frmAutoCloseMessage(string message, int closeAfterMilliseconds)
			: this(message, closeAfterMilliseconds, false)
		{
		}

		public frmAutoCloseMessage(string message, int closeAfterMilliseconds, bool showCancelButton)
		{
			Text = "The eDocStation";
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			// The layout with the Cancel button is 22 pixels taller, which leaves room for the
			// button under the label.
			ClientSize = showCancelButton ? new Size(460, 142) : new Size(460, 120);

			Label label = new Label();
			label.AutoSize = false;
			label.Location = new Point(18, 18);
			label.Size = showCancelButton ? new Size(424, 78) : new Size(424, 70);
			label.Text = message;
			label.TextAlign = ContentAlignment.MiddleLeft;
			Controls.Add(label);

			if (showCancelButton)
			{
				Button btnCancel = new Button();
				btnCancel.Text = "Cancel";
				btnCancel.Size = new Size(86, 28);
				// Places the button 18 pixels in from the bottom-right corner. With the 460x142
				// client area it lands at (460-86-18, 142-28-18) = (356, 96).
				btnCancel.Location = new Point(ClientSize.Width - btnCancel.Width - 18, ClientSize.Height - btnCancel.Height - 18);
				btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				btnCancel.Click += btnCancel_Click;
				Controls.Add(btnCancel);
			}

			// A zero or negative delay leaves closeTimer null, so the window stays open until code
			// or the user closes it.
			if (closeAfterMilliseconds > 0)
			{
				closeTimer = new Timer();
				closeTimer.Interval = closeAfterMilliseconds;
				closeTimer.Tick += closeTimer_Tick;
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The timer starts only after the window is shown, so the delay counts from when the
			// message appears.
			CenterToOwnerBounds();
			if (closeTimer != null) closeTimer.Start();
		}

		private void CenterToOwnerBounds()
		{
			// Without an owner the window keeps the placement from StartPosition.
			if (Owner == null) return;
			Rectangle ownerBounds = Owner.Bounds;
			Location = new Point(
				ownerBounds.Left + (ownerBounds.Width - Width) / 2,
				ownerBounds.Top + (ownerBounds.Height - Height) / 2);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && closeTimer != null) closeTimer.Dispose();
			base.Dispose(disposing);
		}

		private void closeTimer_Tick(object sender, EventArgs e)
		{
			// The timer is stopped first so that it fires only once.
			closeTimer.Stop();
			CloseProgrammatically();
		}

		public void CloseProgrammatically()
		{
			closingProgrammatically = true;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			CancelRequested = true;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The title-bar close button, or any other close not started here, counts as a cancel.
			if (!closingProgrammatically) CancelRequested = true;
			base.OnFormClosing(e);
		}
	}
}
