/*
 * Lists a page's external properties in a two-column grid where only the values can be edited, and
 * writes edited values back when saved. Load copies names and values into a DataTable bound to the
 * grid. Save walks the grid rows, assigns each value to the first property with the same name,
 * then closes. The page is changed only in btnSave_Click, so Cancel or closing the window leaves
 * it as it was.
 */
using System;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
	public class frmPageProperties : Form
	{
		private PageObject mPage;
		private PageSetupDialog pageSetupDialog1;
		private Panel buttonsPanel;
		private Button btnSave;
		private Button btnClose1;
		private DataGridView gvProperties;
		private Label lblLangFieldValue;
		private Label lblLangFieldName;
		private System.ComponentModel.IContainer components = null;

		public frmPageProperties(eDocDefinitions.PageObject page)
		{
			InitializeComponent();
			mPage = page;
		}

		private void frmPageProperties_Load(object sender, EventArgs e)
		{
			FillGrid();
		}

		private void FillGrid()
		{
			System.Data.DataTable dt = new System.Data.DataTable();

			dt.Columns.Add("FieldName");
			dt.Columns.Add("FieldValue");

			foreach (ExternalProperty property in mPage.PropertiesCollection.Properties)
			{
				System.Data.DataRow row = dt.NewRow();
				row["FieldName"] = property.Name;
				row["FieldValue"] = property.Value;
				dt.Rows.Add(row);
			}

			// Assign to the control
			gvProperties.AutoGenerateColumns = false;
			// With AutoGenerateColumns off, ColumnCount creates two plain columns.
			// DataPropertyName then binds each one to a table column by name.
			gvProperties.ColumnCount = 2;
			gvProperties.Columns[0].Name = "FieldName";
			// Header texts are taken from the two hidden labels at the bottom of the form.
			gvProperties.Columns[0].HeaderText = lblLangFieldName.Text;
			gvProperties.Columns[0].DataPropertyName = "FieldName";
			gvProperties.Columns[0].Width = 160;
			// Names are read-only because Save matches each row back to a property by its name.
			gvProperties.Columns[0].ReadOnly = true;

			gvProperties.Columns[1].Name = "FieldValue";
			gvProperties.Columns[1].HeaderText = lblLangFieldValue.Text;
			gvProperties.Columns[1].DataPropertyName = "FieldValue";
			gvProperties.Columns[1].Width = 360;

			gvProperties.DataSource = dt;
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < this.gvProperties.RowCount; i++)
			{
				// Cells are read by position, so column 0 must stay the name and column 1 the
				// value.
				string propName = gvProperties.Rows[i].Cells[0].Value.ToString();
				string propValue = gvProperties.Rows[i].Cells[1].Value.ToString();

				// With duplicate names only the first matching property is updated. A row whose
				// name matches no property is skipped.
				foreach (ExternalProperty property in mPage.PropertiesCollection.Properties)
				{
					if (property.Name == propName)
					{
						property.Value = propValue;
						break;
					}
				}
			}
			Close();
		}

		private void btnClose1_Click(object sender, EventArgs e)
		{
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPageProperties));
			pageSetupDialog1 = new PageSetupDialog();
			buttonsPanel = new Panel();
			btnSave = new Button();
			btnClose1 = new Button();
			gvProperties = new DataGridView();
			lblLangFieldName = new Label();
			lblLangFieldValue = new Label();
			buttonsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)gvProperties).BeginInit();
			SuspendLayout();

			buttonsPanel.BackColor = System.Drawing.Color.White;
			buttonsPanel.BorderStyle = BorderStyle.FixedSingle;
			buttonsPanel.Controls.Add(lblLangFieldValue);
			buttonsPanel.Controls.Add(lblLangFieldName);
			buttonsPanel.Controls.Add(btnSave);
			buttonsPanel.Controls.Add(btnClose1);
			buttonsPanel.Dock = DockStyle.Bottom;
			buttonsPanel.Location = new System.Drawing.Point(0, 315);
			buttonsPanel.Name = "buttonsPanel";
			buttonsPanel.Size = new System.Drawing.Size(601, 33);
			buttonsPanel.TabIndex = 2;

			btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnSave.FlatStyle = FlatStyle.Popup;
			btnSave.Image = Properties.Resources.save161;
			btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			btnSave.Location = new System.Drawing.Point(414, 5);
			btnSave.Name = "btnSave";
			btnSave.Size = new System.Drawing.Size(110, 23);
			btnSave.TabIndex = 3;
			btnSave.Text = "Save and close";
			btnSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			btnSave.UseVisualStyleBackColor = true;
			btnSave.Click += btnSave_Click;

			btnClose1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnClose1.FlatStyle = FlatStyle.Popup;
			btnClose1.Image = Properties.Resources.cancel16;
			btnClose1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			btnClose1.Location = new System.Drawing.Point(530, 5);
			btnClose1.Name = "btnClose1";
			btnClose1.Size = new System.Drawing.Size(66, 23);
			btnClose1.TabIndex = 2;
			btnClose1.Text = "Cancel";
			btnClose1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			btnClose1.UseVisualStyleBackColor = true;
			btnClose1.Click += btnClose1_Click;

			gvProperties.AllowUserToAddRows = false;
			gvProperties.AllowUserToDeleteRows = false;
			gvProperties.BackgroundColor = System.Drawing.Color.White;
			gvProperties.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			gvProperties.Dock = DockStyle.Fill;
			gvProperties.Location = new System.Drawing.Point(0, 0);
			gvProperties.Name = "gvProperties";
			gvProperties.SelectionMode = DataGridViewSelectionMode.CellSelect;
			gvProperties.Size = new System.Drawing.Size(601, 315);
			gvProperties.TabIndex = 3;

			lblLangFieldName.AutoSize = true;
			lblLangFieldName.Location = new System.Drawing.Point(11, 5);
			lblLangFieldName.Name = "lblLangFieldName";
			lblLangFieldName.Size = new System.Drawing.Size(77, 13);
			lblLangFieldName.TabIndex = 4;
			lblLangFieldName.Text = "Property Name";
			lblLangFieldName.Visible = false;

			lblLangFieldValue.AutoSize = true;
			lblLangFieldValue.Location = new System.Drawing.Point(105, 5);
			lblLangFieldValue.Name = "lblLangFieldValue";
			lblLangFieldValue.Size = new System.Drawing.Size(76, 13);
			lblLangFieldValue.TabIndex = 5;
			lblLangFieldValue.Text = "Property Value";
			lblLangFieldValue.Visible = false;

			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(601, 348);
			Controls.Add(gvProperties);
			Controls.Add(buttonsPanel);
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			Name = "frmPageProperties";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Page Properties";
			Load += frmPageProperties_Load;
			buttonsPanel.ResumeLayout(false);
			buttonsPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)gvProperties).EndInit();
			ResumeLayout(false);
		}
	}
}
