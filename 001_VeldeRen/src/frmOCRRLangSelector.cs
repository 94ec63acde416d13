/*
 * Lets the user pick one or two installed OCR languages and saves the choice into the shared
 * settings object on OK. Load fills both combo boxes with the same entries and preselects the
 * saved languages. OK copies the selections back into the settings. Using a single language is
 * stored by giving the second slot the same value as the first.
 */
using System;
using System.Windows.Forms;
using LorlevoPDFOCRZ;
using eDocDefinitions;
using System.Collections.Generic;
using System.ComponentModel;

namespace VeldeRen
{
	public class frmOCRRLangSelector : Form
	{
		private csSettings mSettings;
		private ComboBox cbLanguage1;
		private Label label1;
		private CheckBox cbUseSecond;
		private ComboBox cbLanguage2;
		private Label lblWarning;
		private Button btnOk;
		private Button button2;
		private IContainer components = null;

		public frmOCRRLangSelector(csSettings settings)
		{
			mSettings = settings;
			InitializeComponent();
		}

		private void cbUseSecond_CheckedChanged(object sender, EventArgs e)
		{
			// The warning and the second box appear only while the second language is in use.
			lblWarning.Visible = cbUseSecond.Checked;
			cbLanguage2.Visible = cbUseSecond.Checked;
		}

		private void frmOCRRLangSelector_Load(object sender, EventArgs e)
		{
			// Both boxes list the same installed languages (the data files in the OCR data folder).
			// They show the friendly name and keep the language as the value.
			LorlevoOCR.DataPath = mSettings.OCRDataPath;
			LorlevoOCR ocr = new LorlevoOCR();
			Dictionary<string, LorlevoLanguage> lstWL = ocr.GetInstalledLanguages();

			cbLanguage1.DisplayMember = "Key";
			cbLanguage1.ValueMember = "Value";

			cbLanguage2.DisplayMember = "Key";
			cbLanguage2.ValueMember = "Value";

			foreach (var item in lstWL)
			{
				cbLanguage1.Items.Add(item);
				cbLanguage2.Items.Add(item);
			}

			// Matching uses the value equality of the pair, so both the friendly name and the
			// language must equal a listed item. If nothing matches, the box keeps no selection.
			cbLanguage1.SelectedItem = new KeyValuePair<string, LorlevoLanguage>(LorlevoOCR.LanguageFriendlyName(mSettings.OCRLanguage1), mSettings.OCRLanguageWL1);
			cbLanguage2.SelectedItem = new KeyValuePair<string, LorlevoLanguage>(LorlevoOCR.LanguageFriendlyName(mSettings.OCRLanguage2), mSettings.OCRLanguageWL2);

			// Equal saved languages mean only one is in use, so the checkbox stays unchecked.
			// Checking it fires the handler that shows the second box.
			if (mSettings.OCRLanguageWL1 != mSettings.OCRLanguageWL2)
			{
				cbUseSecond.Checked = true;
			}
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// A box with no selection (its saved language is no longer installed) keeps the saved
			// language.
			KeyValuePair<string, LorlevoLanguage>? item1 = (KeyValuePair<string, LorlevoLanguage>?)cbLanguage1.SelectedItem;
			KeyValuePair<string, LorlevoLanguage>? item2 = (KeyValuePair<string, LorlevoLanguage>?)cbLanguage2.SelectedItem;

			mSettings.OCRLanguageWL1 = item1?.Value ?? mSettings.OCRLanguageWL1;

			// When unchecked, the first language is stored in both slots. That is the same
			// condition Load reads as "one language in use".
			if (cbUseSecond.Checked) mSettings.OCRLanguageWL2 = item2?.Value ?? mSettings.OCRLanguageWL2;
			else mSettings.OCRLanguageWL2 = mSettings.OCRLanguageWL1;

			mSettings.SaveSettings();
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmOCRRLangSelector));
			cbLanguage1 = new ComboBox();
			label1 = new Label();
			cbUseSecond = new CheckBox();
			cbLanguage2 = new ComboBox();
			lblWarning = new Label();
			btnOk = new Button();
			button2 = new Button();
			SuspendLayout();

			resources.ApplyResources(cbLanguage1, "cbLanguage1");
			cbLanguage1.FormattingEnabled = true;
			cbLanguage1.Name = "cbLanguage1";

			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";

			resources.ApplyResources(cbUseSecond, "cbUseSecond");
			cbUseSecond.Name = "cbUseSecond";
			cbUseSecond.UseVisualStyleBackColor = true;
			cbUseSecond.CheckedChanged += cbUseSecond_CheckedChanged;

			resources.ApplyResources(cbLanguage2, "cbLanguage2");
			cbLanguage2.FormattingEnabled = true;
			cbLanguage2.Name = "cbLanguage2";

			resources.ApplyResources(lblWarning, "lblWarning");
			lblWarning.Name = "lblWarning";

			resources.ApplyResources(btnOk, "btnOk");
			btnOk.Name = "btnOk";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += btnOk_Click;

			button2.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(button2, "button2");
			button2.Name = "button2";
			button2.UseVisualStyleBackColor = true;

			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Window;
			Controls.Add(button2);
			Controls.Add(btnOk);
			Controls.Add(lblWarning);
			Controls.Add(cbLanguage2);
			Controls.Add(cbUseSecond);
			Controls.Add(label1);
			Controls.Add(cbLanguage1);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmOCRRLangSelector";
			ShowIcon = false;
			ShowInTaskbar = false;
			Load += frmOCRRLangSelector_Load;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
