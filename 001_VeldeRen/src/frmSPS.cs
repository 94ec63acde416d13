/*
 * A small dialog for a document name. OK turns the typed text into a SharePoint-friendly name and
 * closes with OK only when that name is not empty; otherwise the box turns red until the next key
 * press. Template forwards to the main form's apply-to-all handler, passing this dialog as the
 * sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// Asks for the name of the document saved to SharePoint. "Template" applies a zone template to
  /// all pages through the main window, which puts the template's document prefix in as the name.
  /// </summary>
  public class frmSPS : Form
  {
    private frmScan mScanForm;
    private Label lbFileName;
    private TextBox tbFileName;
    private Button btnTemplate;
    private Button btnOk;
    private Button btnCancel;

    public frmSPS(frmScan scanForm)
    {
      InitializeComponent();
      mScanForm = scanForm;
    }

    /// <summary>The SharePoint-friendly name after OK.</summary>
    public string FileName { get; private set; }

    /// <summary>
    /// Fills only the text box; FileName is set only when OK is pressed.
    /// </summary>
    public void SetFileName(string fileName)
    {
      tbFileName.Text = fileName;
    }

    private void btnTemplate_Click(object sender, EventArgs e)
    {
      mScanForm.ribBtnOCRTemplateApplyToAll_Click(this, e);
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      // An empty result means nothing usable was left of the typed name.
      FileName = new CRMSPSHelper.SPSNameHelper().GetSharePointFriendlyName(tbFileName.Text, 0);
      // The dialog stays open, and the red box is reset by any key typed afterwards.
      if (FileName == "")
      {
        tbFileName.BackColor = Color.Red;
        tbFileName.Focus();
        return;
      }
      DialogResult = DialogResult.OK;
      Close();
    }

    private void tbFileName_KeyPress(object sender, KeyPressEventArgs e)
    {
      tbFileName.BackColor = SystemColors.Window;
    }

    private void InitializeComponent()
    {
      this.lbFileName = new System.Windows.Forms.Label();
      this.tbFileName = new System.Windows.Forms.TextBox();
      this.btnTemplate = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lbFileName
      // 
      this.lbFileName.AutoSize = true;
      this.lbFileName.Location = new System.Drawing.Point(12, 15);
      this.lbFileName.Name = "lbFileName";
      this.lbFileName.Text = "File name:";
      // 
      // tbFileName
      // 
      this.tbFileName.Location = new System.Drawing.Point(80, 12);
      this.tbFileName.Name = "tbFileName";
      this.tbFileName.Size = new System.Drawing.Size(300, 20);
      this.tbFileName.TabIndex = 0;
      this.tbFileName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbFileName_KeyPress);
      // 
      // btnTemplate
      // 
      this.btnTemplate.Location = new System.Drawing.Point(12, 48);
      this.btnTemplate.Name = "btnTemplate";
      this.btnTemplate.Size = new System.Drawing.Size(100, 26);
      this.btnTemplate.TabIndex = 1;
      this.btnTemplate.Text = "Template...";
      this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
      // 
      // btnOk
      // 
      this.btnOk.Location = new System.Drawing.Point(224, 48);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 26);
      this.btnOk.TabIndex = 2;
      this.btnOk.Text = "OK";
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(305, 48);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 26);
      this.btnCancel.TabIndex = 3;
      this.btnCancel.Text = "Cancel";
      // 
      // frmSPS
      // 
      this.AcceptButton = this.btnOk;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(392, 86);
      this.Controls.Add(this.lbFileName);
      this.Controls.Add(this.tbFileName);
      this.Controls.Add(this.btnTemplate);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.btnCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmSPS";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Save to SharePoint";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
