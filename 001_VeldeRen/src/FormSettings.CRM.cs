using System;
using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// The CRM discovery part of the settings dialog: the CRM installation type and the discovery URL,
  /// two more rows of the settings table; OK saves them with the other settings.
  /// ShowCRMDiscoveryOnLoad opens the dialog on this part.
  /// </summary>
  public partial class FormSettings
  {
    private Label lblCRMType, lblCRMDiscoURL;
    private ComboBox cbCRMType;
    private TextBox tbCRMDiscoURL;

    private void InitializeCRMDiscovery()
    {
      lblCRMType = new Label();
      lblCRMType.AutoSize = true;
      lblCRMType.Name = "lblCRMType";
      lblCRMType.Text = "CRM type";
      cbCRMType = new ComboBox();
      cbCRMType.DropDownStyle = ComboBoxStyle.DropDownList;
      cbCRMType.Name = "cbCRMType";
      foreach (CRMInstallationTypeEnum t in Enum.GetValues(typeof(CRMInstallationTypeEnum)))
        cbCRMType.Items.Add(t);
      cbCRMType.SelectedItem = mSettings.CRMType;
      lblCRMDiscoURL = new Label();
      lblCRMDiscoURL.AutoSize = true;
      lblCRMDiscoURL.Name = "lblCRMDiscoURL";
      lblCRMDiscoURL.Text = "CRM discovery URL";
      tbCRMDiscoURL = new TextBox();
      tbCRMDiscoURL.Dock = DockStyle.Fill;
      tbCRMDiscoURL.Name = "tbCRMDiscoURL";
      tbCRMDiscoURL.Text = mSettings.CRMDiscoURL;
      tlpSettings.RowCount += 2;
      tlpSettings.Controls.Add(lblCRMType, 0, tlpSettings.RowCount - 2);
      tlpSettings.Controls.Add(cbCRMType, 1, tlpSettings.RowCount - 2);
      tlpSettings.Controls.Add(lblCRMDiscoURL, 0, tlpSettings.RowCount - 1);
      tlpSettings.Controls.Add(tbCRMDiscoURL, 1, tlpSettings.RowCount - 1);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (ShowCRMDiscoveryOnLoad)
        ActiveControl = tbCRMDiscoURL;
    }

    private void SaveCRMDiscovery()
    {
      mSettings.CRMType = (CRMInstallationTypeEnum)cbCRMType.SelectedItem;
      mSettings.CRMDiscoURL = tbCRMDiscoURL.Text;
    }
  }
}
