using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// The SharePoint save window that takes the file name. Declared for the SharePoint issue.
  /// </summary>
  public class frmSPS : Form
  {
    public string FileName { get; private set; }

    public void SetFileName(string fileName)
    {
      FileName = fileName;
    }
  }
}
