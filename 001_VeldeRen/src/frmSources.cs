/*
 * Lets the user choose a scanner from the sources a TWAIN session enumerates. Load lists every
 * source and preselects one. It prefers the name passed to the constructor, then the session's
 * current source, then the first source listed. The caller reads SelectedSource after an OK
 * result.
 */
using System;
using System.Windows.Forms;
using NTwain;

namespace VeldeRen
{
	public class frmSources : Form
	{
		private TwainSession mTwain;
		private readonly string mPreferredSourceName;
		private ListBox lstSources;
		private Button btnOk;
		private Button btnCancel;
		private System.ComponentModel.IContainer components = null;

		public DataSource SelectedSource
		{
			get
			{
				// OK closes the form only when a row is selected, so this is meant to be read
				// after DialogResult.OK.
				return (lstSources.SelectedItem as LbItem).Source;
			}
		}

		public frmSources(TwainSession twain)
			: this(twain, null)
		{
		}

		public frmSources(TwainSession twain, string preferredSourceName)
		{
			InitializeComponent();
			mTwain = twain;
			mPreferredSourceName = preferredSourceName;
		}

		private void frmSources_Load(object sender, EventArgs e)
		{
			LbItem firstItem = null;
			LbItem currentItem = null;
			LbItem preferredItem = null;

			foreach (DataSource s in mTwain)
			{
				LbItem lbItem = new LbItem();
				lbItem.Name = s.Name;
				lbItem.Source = s;

				lstSources.Items.Add(lbItem);

				if (firstItem == null) firstItem = lbItem;

				if (mTwain.CurrentSource != null && mTwain.CurrentSource.Name == s.Name) currentItem = lbItem;
				// The preferred name matches without regard to case and is ignored when null or
				// blank. For both checks, a later matching source replaces an earlier one.
				if (!string.IsNullOrWhiteSpace(mPreferredSourceName) && string.Compare(s.Name, mPreferredSourceName, true) == 0) preferredItem = lbItem;
			}

			if (preferredItem != null) lstSources.SelectedItem = preferredItem;
			else if (currentItem != null) lstSources.SelectedItem = currentItem;
			else if (firstItem != null) lstSources.SelectedItem = firstItem;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if (lstSources.SelectedItem == null) return;
			DialogResult = DialogResult.OK;
			Close();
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
			lstSources = new ListBox();
			btnOk = new Button();
			btnCancel = new Button();
			SuspendLayout();

			lstSources.FormattingEnabled = true;
			lstSources.Location = new System.Drawing.Point(12, 12);
			lstSources.Name = "lstSources";
			lstSources.Size = new System.Drawing.Size(305, 251);
			lstSources.TabIndex = 0;

			btnOk.Location = new System.Drawing.Point(162, 279);
			btnOk.Name = "btnOk";
			btnOk.Size = new System.Drawing.Size(75, 23);
			btnOk.TabIndex = 1;
			btnOk.Text = "Ok";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += btnOk_Click;

			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(243, 279);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;

			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(339, 321);
			Controls.Add(btnCancel);
			Controls.Add(btnOk);
			Controls.Add(lstSources);
			Name = "frmSources";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Select Scanner";
			Load += frmSources_Load;
			ResumeLayout(false);
		}

		/// <summary>
		/// Pairs a source with its name, so the list box shows the name through ToString while
		/// keeping the source for SelectedSource.
		/// </summary>
		private class LbItem
		{
			public string Name { get; set; }
			public DataSource Source { get; set; }

			public override string ToString()
			{
				return Name;
			}
		}
	}
}
