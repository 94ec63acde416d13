/*
 * Edits the csSettings object in a modal dialog. The constructor builds the controls and then adds
 * the CRM rows. The Load handler copies the settings into the controls, and OK copies them back,
 * saves them through SaveSettings and closes with DialogResult.OK. Cancel only closes the dialog
 * and writes nothing.
 */
using System;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// The settings dialog over the program's settings: OK writes the edited values back and saves
  /// the settings file; the main window then applies them (FillSettings).
  /// </summary>
  public partial class FormSettings : Form
  {
    /// <summary>
    /// Edited in place by btnOK_Click and SaveCRMDiscovery; nothing is copied back on Cancel.
    /// </summary>
    private csSettings mSettings;

    /// <summary>
    /// Nothing is added to this container, so it stays null and Dispose skips it.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private TableLayoutPanel tlpSettings;
    private Label lblLanguage, lblFileFormat, lblQuickPath, lblQuickScanPrefix, lblPageWithoutBarcode,
      lblScanProtocol, lblResolution, lblColorScheme;
    private ComboBox cbLanguage, cbFileFormat, cbPageWithoutBarcode, cbScanProtocol, cbColorScheme;
    private TextBox tbQuickPath, tbQuickScanPrefix;
    private CheckBox cbAutoName, cbQuickScanPerPage, cbQuickSaveToSp, cbRunOCR, cbOptimization,
      cbDetectBarcode, cbBarcodeSeparator, cbRecognizeSeparator, cbDefineZones, cbUseFormsAuthentication,
      cbParametersDialog;
    private NumericUpDown nudOptimizationPercent, nudResolution;
    private Panel pnlButtons;
    private Button btnOK, btnCancel;

    public FormSettings(csSettings settings)
    {
      InitializeComponent();
      mSettings = settings;
      // Must follow InitializeComponent, because the CRM rows are appended to tlpSettings, and
      // must follow setting mSettings, because the CRM controls read their values from it.
      InitializeCRMDiscovery();
    }

    /// <summary>
    /// Set by the CRM discovery call (frmScan.ShowCRMDiscoverySettings) before the dialog is shown.
    /// </summary>
    public bool ShowCRMDiscoveryOnLoad { get; set; }

    /// <summary>
    /// Wired to Load in InitializeComponent, so the controls are filled when the dialog is first
    /// shown, not in the constructor.
    /// </summary>
    private void FormSettings_Load(object sender, EventArgs e)
    {
      // The DataSource comes before SelectedItem because the item must already be in the list to
      // be found; a value missing from the list leaves the selection unchanged.
      cbLanguage.DataSource = Enum.GetValues(typeof(UILanguage));
      cbLanguage.SelectedItem = mSettings.CurrentLanguage;
      cbFileFormat.DataSource = mSettings.GetAllFileFormats();
      cbFileFormat.SelectedItem = mSettings.FileFormat;
      cbAutoName.Checked = mSettings.AutoName;
      tbQuickPath.Text = mSettings.QuickPath;
      tbQuickScanPrefix.Text = mSettings.QuickScanPrefix;
      cbQuickScanPerPage.Checked = mSettings.QuickScanPerPage;
      cbQuickSaveToSp.Checked = mSettings.QuickSaveToSp;
      cbRunOCR.Checked = mSettings.RunOCR;
      cbOptimization.Checked = mSettings.Optimization;
      // NumericUpDown.Value throws outside Minimum..Maximum (1..100), so a stored 0 becomes 1 and
      // 150 becomes 100.
      nudOptimizationPercent.Value = Math.Max(1, Math.Min(100, mSettings.OptimizationPercent));
      cbDetectBarcode.Checked = mSettings.DetectBarcode;
      cbBarcodeSeparator.Checked = mSettings.BarcodeSeparator;
      cbPageWithoutBarcode.DataSource = Enum.GetValues(typeof(ActionPageWithoutBarcode));
      cbPageWithoutBarcode.SelectedItem = mSettings.PageWithoutBarcode;
      cbRecognizeSeparator.Checked = mSettings.RecognizeSeparator;
      cbDefineZones.Checked = mSettings.DefineZones;
      cbUseFormsAuthentication.Checked = mSettings.UseFormsAuthentication;
      cbScanProtocol.DataSource = Enum.GetValues(typeof(ScanProtocolType));
      cbScanProtocol.SelectedItem = mSettings.ScanDriverSettings.ScanProtocol;
      // The same clamp against the designer range 75..1200: a stored 50 becomes 75 and 2400
      // becomes 1200.
      nudResolution.Value = Math.Max(nudResolution.Minimum, Math.Min(nudResolution.Maximum, mSettings.ScanDriverSettings.Resolution));
      cbColorScheme.DataSource = Enum.GetValues(typeof(ScanColor));
      cbColorScheme.SelectedItem = mSettings.ScanDriverSettings.ColorScheme;
      cbParametersDialog.Checked = mSettings.ScanDriverSettings.ParametersDialog;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      mSettings.CurrentLanguage = (UILanguage)cbLanguage.SelectedItem;
      mSettings.FileFormat = (string)cbFileFormat.SelectedItem;
      mSettings.AutoName = cbAutoName.Checked;
      mSettings.QuickPath = tbQuickPath.Text;
      mSettings.QuickScanPrefix = tbQuickScanPrefix.Text;
      mSettings.QuickScanPerPage = cbQuickScanPerPage.Checked;
      mSettings.QuickSaveToSp = cbQuickSaveToSp.Checked;
      mSettings.RunOCR = cbRunOCR.Checked;
      mSettings.Optimization = cbOptimization.Checked;
      mSettings.OptimizationPercent = (int)nudOptimizationPercent.Value;
      mSettings.DetectBarcode = cbDetectBarcode.Checked;
      mSettings.BarcodeSeparator = cbBarcodeSeparator.Checked;
      mSettings.PageWithoutBarcode = (ActionPageWithoutBarcode)cbPageWithoutBarcode.SelectedItem;
      mSettings.RecognizeSeparator = cbRecognizeSeparator.Checked;
      mSettings.DefineZones = cbDefineZones.Checked;
      mSettings.UseFormsAuthentication = cbUseFormsAuthentication.Checked;
      mSettings.ScanDriverSettings.ScanProtocol = (ScanProtocolType)cbScanProtocol.SelectedItem;
      mSettings.ScanDriverSettings.Resolution = (int)nudResolution.Value;
      mSettings.ScanDriverSettings.ColorScheme = (ScanColor)cbColorScheme.SelectedItem;
      mSettings.ScanDriverSettings.ParametersDialog = cbParametersDialog.Checked;
      // The CRM values are written before SaveSettings so that they go into the same save.
      SaveCRMDiscovery();
      mSettings.SaveSettings();
      // The OK button has no DialogResult of its own, so setting it here is what closes the
      // dialog, and only after the save.
      DialogResult = DialogResult.OK;
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      // No value is written back, so every edit made in the dialog is dropped.
      DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Child controls are disposed by base.Dispose; only the designer container needs handling
    /// here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Lays out 19 rows (0 to 18) in tlpSettings; InitializeCRMDiscovery then raises RowCount from
    /// 19 to 21 and places its two rows at 19 and 20.
    /// </summary>
    private void InitializeComponent()
    {
      this.tlpSettings = new TableLayoutPanel();
      this.lblLanguage = new Label();
      this.cbLanguage = new ComboBox();
      this.lblFileFormat = new Label();
      this.cbFileFormat = new ComboBox();
      this.cbAutoName = new CheckBox();
      this.lblQuickPath = new Label();
      this.tbQuickPath = new TextBox();
      this.lblQuickScanPrefix = new Label();
      this.tbQuickScanPrefix = new TextBox();
      this.cbQuickScanPerPage = new CheckBox();
      this.cbQuickSaveToSp = new CheckBox();
      this.cbRunOCR = new CheckBox();
      this.cbOptimization = new CheckBox();
      this.nudOptimizationPercent = new NumericUpDown();
      this.cbDetectBarcode = new CheckBox();
      this.cbBarcodeSeparator = new CheckBox();
      this.lblPageWithoutBarcode = new Label();
      this.cbPageWithoutBarcode = new ComboBox();
      this.cbRecognizeSeparator = new CheckBox();
      this.cbDefineZones = new CheckBox();
      this.cbUseFormsAuthentication = new CheckBox();
      this.lblScanProtocol = new Label();
      this.cbScanProtocol = new ComboBox();
      this.lblResolution = new Label();
      this.nudResolution = new NumericUpDown();
      this.lblColorScheme = new Label();
      this.cbColorScheme = new ComboBox();
      this.cbParametersDialog = new CheckBox();
      this.pnlButtons = new Panel();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      ((System.ComponentModel.ISupportInitialize)(this.nudOptimizationPercent)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudResolution)).BeginInit();
      this.tlpSettings.SuspendLayout();
      this.pnlButtons.SuspendLayout();
      this.SuspendLayout();
      //
      // tlpSettings: one row per setting, the caption (or check box) left, the value right
      //
      this.tlpSettings.AutoScroll = true;
      this.tlpSettings.ColumnCount = 2;
      this.tlpSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250F));
      this.tlpSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.tlpSettings.Dock = DockStyle.Fill;
      this.tlpSettings.Name = "tlpSettings";
      this.tlpSettings.Padding = new Padding(8);
      this.tlpSettings.Controls.Add(this.lblLanguage, 0, 0);
      this.tlpSettings.Controls.Add(this.cbLanguage, 1, 0);
      this.tlpSettings.Controls.Add(this.lblFileFormat, 0, 1);
      this.tlpSettings.Controls.Add(this.cbFileFormat, 1, 1);
      this.tlpSettings.Controls.Add(this.cbAutoName, 0, 2);
      this.tlpSettings.Controls.Add(this.lblQuickPath, 0, 3);
      this.tlpSettings.Controls.Add(this.tbQuickPath, 1, 3);
      this.tlpSettings.Controls.Add(this.lblQuickScanPrefix, 0, 4);
      this.tlpSettings.Controls.Add(this.tbQuickScanPrefix, 1, 4);
      this.tlpSettings.Controls.Add(this.cbQuickScanPerPage, 0, 5);
      this.tlpSettings.Controls.Add(this.cbQuickSaveToSp, 0, 6);
      this.tlpSettings.Controls.Add(this.cbRunOCR, 0, 7);
      this.tlpSettings.Controls.Add(this.cbOptimization, 0, 8);
      this.tlpSettings.Controls.Add(this.nudOptimizationPercent, 1, 8);
      this.tlpSettings.Controls.Add(this.cbDetectBarcode, 0, 9);
      this.tlpSettings.Controls.Add(this.cbBarcodeSeparator, 0, 10);
      this.tlpSettings.Controls.Add(this.lblPageWithoutBarcode, 0, 11);
      this.tlpSettings.Controls.Add(this.cbPageWithoutBarcode, 1, 11);
      this.tlpSettings.Controls.Add(this.cbRecognizeSeparator, 0, 12);
      this.tlpSettings.Controls.Add(this.cbDefineZones, 0, 13);
      this.tlpSettings.Controls.Add(this.cbUseFormsAuthentication, 0, 14);
      this.tlpSettings.Controls.Add(this.lblScanProtocol, 0, 15);
      this.tlpSettings.Controls.Add(this.cbScanProtocol, 1, 15);
      this.tlpSettings.Controls.Add(this.lblResolution, 0, 16);
      this.tlpSettings.Controls.Add(this.nudResolution, 1, 16);
      this.tlpSettings.Controls.Add(this.lblColorScheme, 0, 17);
      this.tlpSettings.Controls.Add(this.cbColorScheme, 1, 17);
      this.tlpSettings.Controls.Add(this.cbParametersDialog, 0, 18);
      this.tlpSettings.RowCount = 19;
      //
      // captions
      //
      this.lblLanguage.AutoSize = true;
      this.lblLanguage.Name = "lblLanguage";
      this.lblLanguage.Text = "Interface language";
      this.lblFileFormat.AutoSize = true;
      this.lblFileFormat.Name = "lblFileFormat";
      this.lblFileFormat.Text = "Save as";
      this.lblQuickPath.AutoSize = true;
      this.lblQuickPath.Name = "lblQuickPath";
      this.lblQuickPath.Text = "Quick scan folder";
      this.lblQuickScanPrefix.AutoSize = true;
      this.lblQuickScanPrefix.Name = "lblQuickScanPrefix";
      this.lblQuickScanPrefix.Text = "File name prefix";
      this.lblPageWithoutBarcode.AutoSize = true;
      this.lblPageWithoutBarcode.Name = "lblPageWithoutBarcode";
      this.lblPageWithoutBarcode.Text = "Page without barcode";
      this.lblScanProtocol.AutoSize = true;
      this.lblScanProtocol.Name = "lblScanProtocol";
      this.lblScanProtocol.Text = "Scanner protocol";
      this.lblResolution.AutoSize = true;
      this.lblResolution.Name = "lblResolution";
      this.lblResolution.Text = "Resolution (DPI)";
      this.lblColorScheme.AutoSize = true;
      this.lblColorScheme.Name = "lblColorScheme";
      this.lblColorScheme.Text = "Colour";
      //
      // values
      //
      this.cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbLanguage.Name = "cbLanguage";
      this.cbFileFormat.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbFileFormat.Name = "cbFileFormat";
      this.tbQuickPath.Dock = DockStyle.Fill;
      this.tbQuickPath.Name = "tbQuickPath";
      this.tbQuickScanPrefix.Name = "tbQuickScanPrefix";
      this.nudOptimizationPercent.Minimum = new decimal(1);
      this.nudOptimizationPercent.Maximum = new decimal(100);
      this.nudOptimizationPercent.Name = "nudOptimizationPercent";
      this.cbPageWithoutBarcode.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbPageWithoutBarcode.Name = "cbPageWithoutBarcode";
      this.cbScanProtocol.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbScanProtocol.Name = "cbScanProtocol";
      this.nudResolution.Minimum = new decimal(75);
      this.nudResolution.Maximum = new decimal(1200);
      this.nudResolution.Increment = new decimal(50);
      this.nudResolution.Name = "nudResolution";
      this.cbColorScheme.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbColorScheme.Name = "cbColorScheme";
      //
      // check boxes
      //
      this.cbAutoName.AutoSize = true;
      this.cbAutoName.Name = "cbAutoName";
      this.cbAutoName.Text = "Propose a file name (prefix and date)";
      this.cbQuickScanPerPage.AutoSize = true;
      this.cbQuickScanPerPage.Name = "cbQuickScanPerPage";
      this.cbQuickScanPerPage.Text = "Quick scan: one file per page";
      this.cbQuickSaveToSp.AutoSize = true;
      this.cbQuickSaveToSp.Name = "cbQuickSaveToSp";
      this.cbQuickSaveToSp.Text = "Quick scan saves to SharePoint";
      this.cbRunOCR.AutoSize = true;
      this.cbRunOCR.Name = "cbRunOCR";
      this.cbRunOCR.Text = "Recognise text (OCR)";
      this.cbOptimization.AutoSize = true;
      this.cbOptimization.Name = "cbOptimization";
      this.cbOptimization.Text = "Compress PDF images, quality %";
      this.cbDetectBarcode.AutoSize = true;
      this.cbDetectBarcode.Name = "cbDetectBarcode";
      this.cbDetectBarcode.Text = "Read barcodes";
      this.cbBarcodeSeparator.AutoSize = true;
      this.cbBarcodeSeparator.Name = "cbBarcodeSeparator";
      this.cbBarcodeSeparator.Text = "Split documents on barcodes";
      this.cbRecognizeSeparator.AutoSize = true;
      this.cbRecognizeSeparator.Name = "cbRecognizeSeparator";
      this.cbRecognizeSeparator.Text = "Split documents on separator pages";
      this.cbDefineZones.AutoSize = true;
      this.cbDefineZones.Name = "cbDefineZones";
      this.cbDefineZones.Text = "Define barcode zones";
      this.cbUseFormsAuthentication.AutoSize = true;
      this.cbUseFormsAuthentication.Name = "cbUseFormsAuthentication";
      this.cbUseFormsAuthentication.Text = "SharePoint forms authentication";
      this.cbParametersDialog.AutoSize = true;
      this.cbParametersDialog.Name = "cbParametersDialog";
      this.cbParametersDialog.Text = "Show the scanner's settings";
      //
      // pnlButtons
      //
      this.pnlButtons.Controls.Add(this.btnOK);
      this.pnlButtons.Controls.Add(this.btnCancel);
      this.pnlButtons.Dock = DockStyle.Bottom;
      this.pnlButtons.Name = "pnlButtons";
      this.pnlButtons.Size = new System.Drawing.Size(480, 36);
      this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnOK.Location = new System.Drawing.Point(312, 6);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 24);
      this.btnOK.Text = "OK";
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnCancel.Location = new System.Drawing.Point(394, 6);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 24);
      this.btnCancel.Text = "Cancel";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      //
      // FormSettings
      //
      this.AcceptButton = this.btnOK;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(480, 600);
      this.Controls.Add(this.tlpSettings);
      this.Controls.Add(this.pnlButtons);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormSettings";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Settings";
      this.Load += new System.EventHandler(this.FormSettings_Load);
      ((System.ComponentModel.ISupportInitialize)(this.nudOptimizationPercent)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudResolution)).EndInit();
      this.tlpSettings.ResumeLayout(false);
      this.tlpSettings.PerformLayout();
      this.pnlButtons.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
