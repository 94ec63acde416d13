using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// The settings dialog over the program's settings. Declared for a later issue.
  /// </summary>
  public partial class FormSettings : Form
  {
    private csSettings mSettings;

    public FormSettings(csSettings settings)
    {
      mSettings = settings;
      Text = "Settings";
      InitializeCRMDiscovery();
    }

    public bool ShowCRMDiscoveryOnLoad { get; set; }
  }
}
