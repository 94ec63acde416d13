using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// The CRM discovery settings dialog. Declared for the CRM issue.
  /// </summary>
  public class CRMDiscoveryForm : Form
  {
    public CRMDiscoveryForm()
    {
      Text = "CRM Discovery";
    }
  }
}
