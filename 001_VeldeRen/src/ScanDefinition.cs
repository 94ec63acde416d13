using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// How the current scan or load runs: who launched it, what it adds to, and what happens after it.
  /// </summary>
  public class ScanDefinition
  {
    public ProcessLaunchMode Launcher = ProcessLaunchMode.pcStandAlone;
    public bool VisibleMode = true;
    public bool AutoSaveAfterScan;
    public bool CloseAfterScan;
    public ScanProcessType CurrentScanType = ScanProcessType.sptNew;
    public ExternalCustomDefinitions CustomDefs = new ExternalCustomDefinitions();
    public ExternalCallDefinitions ExternalCall = new ExternalCallDefinitions();

    /// <summary>
    /// Back to a plain new scan: no auto save or close, the external call's custom options cleared.
    /// Who launched the program and its external call stay.
    /// </summary>
    public void ResetDefinitions()
    {
      CurrentScanType = ScanProcessType.sptNew;
      AutoSaveAfterScan = false;
      CloseAfterScan = false;
      CustomDefs = new ExternalCustomDefinitions();
    }
  }
}
