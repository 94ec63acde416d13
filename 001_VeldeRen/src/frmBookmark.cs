/*
 * Asks for a bookmark name, which the caller presets or reads through BookmarkName. DialogResult
 * becomes OK only when the name is not blank.
 */
using System;
using System.Windows.Forms;

namespace VeldeRen
{
	public class frmBookmark : Form
	{
		private Button btnOkBookmark;
		private Button btnCancelBookmark;
		private TextBox tbBookmarkName;
		private Label label1;
		private System.ComponentModel.IContainer components = null;

		public frmBookmark()
		{
			InitializeComponent();
		}

		private void btnOkBookmark_Click(object sender, EventArgs e)
		{
			// An empty or whitespace-only name leaves the dialog open with no result set.
			if (string.IsNullOrWhiteSpace(tbBookmarkName.Text)) return;
			DialogResult = DialogResult.OK;
			Close();
		}

		public string BookmarkName
		{
			get { return tbBookmarkName.Text; }
			set { tbBookmarkName.Text = value; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			btnOkBookmark = new Button();
			btnCancelBookmark = new Button();
			tbBookmarkName = new TextBox();
			label1 = new Label();
			SuspendLayout();

			btnOkBookmark.FlatStyle = FlatStyle.Flat;
			btnOkBookmark.Location = new System.Drawing.Point(189, 60);
			btnOkBookmark.Name = "btnOkBookmark";
			btnOkBookmark.Size = new System.Drawing.Size(54, 23);
			btnOkBookmark.TabIndex = 3;
			btnOkBookmark.Text = "OK";
			btnOkBookmark.UseVisualStyleBackColor = true;
			btnOkBookmark.Click += btnOkBookmark_Click;

			btnCancelBookmark.DialogResult = DialogResult.Cancel;
			btnCancelBookmark.FlatStyle = FlatStyle.Flat;
			btnCancelBookmark.Location = new System.Drawing.Point(249, 60);
			btnCancelBookmark.Name = "btnCancelBookmark";
			btnCancelBookmark.Size = new System.Drawing.Size(54, 23);
			btnCancelBookmark.TabIndex = 2;
			btnCancelBookmark.Tag = "0";
			btnCancelBookmark.Text = "Cancel";
			btnCancelBookmark.UseVisualStyleBackColor = true;

			tbBookmarkName.Location = new System.Drawing.Point(12, 25);
			tbBookmarkName.Name = "tbBookmarkName";
			tbBookmarkName.Size = new System.Drawing.Size(291, 20);
			tbBookmarkName.TabIndex = 0;

			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(12, 9);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(35, 13);
			label1.TabIndex = 10;
			label1.Text = "Name";

			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(318, 98);
			Controls.Add(btnOkBookmark);
			Controls.Add(label1);
			Controls.Add(btnCancelBookmark);
			Controls.Add(tbBookmarkName);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Name = "frmBookmark";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Bookmark";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
