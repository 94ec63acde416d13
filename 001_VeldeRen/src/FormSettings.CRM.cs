using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// The CRM discovery part of the settings dialog: the CRM installation type and the discovery URL.
  /// ShowCRMDiscoveryOnLoad opens the dialog on this part.
  /// </summary>
  public partial class FormSettings
  {
    private GroupBox gbCRMDiscovery;
    private ComboBox cbCRMType;
    private TextBox tbCRMDiscoURL;

    private void InitializeCRMDiscovery()
    {
      StartPosition = FormStartPosition.CenterScreen;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ClientSize = new Size(440, 170);

      gbCRMDiscovery = new GroupBox();
      gbCRMDiscovery.Text = "CRM discovery";
      gbCRMDiscovery.Location = new Point(12, 12);
      gbCRMDiscovery.Size = new Size(416, 104);
      Controls.Add(gbCRMDiscovery);

      Label lblType = new Label();
      lblType.Text = "CRM type";
      lblType.Location = new Point(12, 28);
      lblType.Size = new Size(100, 20);
      gbCRMDiscovery.Controls.Add(lblType);

      cbCRMType = new ComboBox();
      cbCRMType.DropDownStyle = ComboBoxStyle.DropDownList;
      cbCRMType.Location = new Point(118, 25);
      cbCRMType.Size = new Size(284, 21);
      foreach (CRMInstallationTypeEnum t in Enum.GetValues(typeof(CRMInstallationTypeEnum)))
        cbCRMType.Items.Add(t);
      cbCRMType.SelectedItem = mSettings.CRMType;
      gbCRMDiscovery.Controls.Add(cbCRMType);

      Label lblURL = new Label();
      lblURL.Text = "Discovery URL";
      lblURL.Location = new Point(12, 64);
      lblURL.Size = new Size(100, 20);
      gbCRMDiscovery.Controls.Add(lblURL);

      tbCRMDiscoURL = new TextBox();
      tbCRMDiscoURL.Location = new Point(118, 61);
      tbCRMDiscoURL.Size = new Size(284, 20);
      tbCRMDiscoURL.Text = mSettings.CRMDiscoURL;
      gbCRMDiscovery.Controls.Add(tbCRMDiscoURL);

      Button btnOK = new Button();
      btnOK.Text = "OK";
      btnOK.Location = new Point(252, 128);
      btnOK.Size = new Size(86, 28);
      btnOK.Click += btnCRMOK_Click;
      Controls.Add(btnOK);
      AcceptButton = btnOK;

      Button btnCancel = new Button();
      btnCancel.Text = "Cancel";
      btnCancel.Location = new Point(342, 128);
      btnCancel.Size = new Size(86, 28);
      btnCancel.DialogResult = DialogResult.Cancel;
      Controls.Add(btnCancel);
      CancelButton = btnCancel;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (ShowCRMDiscoveryOnLoad)
        ActiveControl = tbCRMDiscoURL;
    }

    private void btnCRMOK_Click(object sender, EventArgs e)
    {
      mSettings.CRMType = (CRMInstallationTypeEnum)cbCRMType.SelectedItem;
      mSettings.CRMDiscoURL = tbCRMDiscoURL.Text;
      mSettings.SaveSettings();
      DialogResult = DialogResult.OK;
    }
  }
}
