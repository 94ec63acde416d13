/*
 * Shows a fixed, centred dialog with a message and OK and Cancel buttons and keeps no state of its
 * own; whoever shows it learns the choice from the DialogResult that ShowDialog returns.
 */
using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// Asks whether to open the CRM discovery settings (OK) or not (Cancel).
  /// </summary>
  public class CRMDiscoveryForm : Form
  {
    public CRMDiscoveryForm()
    {
      Text = "CRM Discovery";
      StartPosition = FormStartPosition.CenterScreen;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ClientSize = new System.Drawing.Size(400, 110);

      Label label = new Label();
      label.Location = new System.Drawing.Point(12, 12);
      label.Size = new System.Drawing.Size(376, 48);
      label.Text = "CRM cannot be reached with the current discovery settings. Press OK to change them.";
      Controls.Add(label);

      Button btnOK = new Button();
      btnOK.Text = "OK";
      // A button's DialogResult closes the modal dialog with that value, so no click handler is
      // needed.
      btnOK.DialogResult = DialogResult.OK;
      btnOK.Location = new System.Drawing.Point(212, 70);
      btnOK.Size = new System.Drawing.Size(86, 28);
      Controls.Add(btnOK);
      // Enter presses OK and Esc presses Cancel through AcceptButton and CancelButton.
      AcceptButton = btnOK;

      Button btnCancel = new Button();
      btnCancel.Text = "Cancel";
      btnCancel.DialogResult = DialogResult.Cancel;
      btnCancel.Location = new System.Drawing.Point(302, 70);
      btnCancel.Size = new System.Drawing.Size(86, 28);
      Controls.Add(btnCancel);
      CancelButton = btnCancel;
    }
  }
}
