using System;

namespace VeldeRen
{
  /// <summary>
  /// State of the licence, as read at start by csSettings from the licence reader.
  /// </summary>
  public enum LicState
  {
    lsInvalid,
    lsTester,
    lsTrial,
    lsTrialExpired,
    lsTrialWork,
    lsVersionActive,
  }

  /// <summary>
  /// Kind of the licence; wltNone when the licence reader gives none.
  /// </summary>
  public enum LorlevoLicType
  {
    wltNone,
    wltTrial,
    Enterprise,
  }

  /// <summary>
  /// The licensed product: its kind, the features it grants (AdditionalInfo: "SP", "ZONE", ...) and
  /// the end of its trial.
  /// </summary>
  public class LicenseProduct
  {
    public LorlevoLicType LicenseType = LorlevoLicType.wltNone;
    public string AdditionalInfo = "";
    public DateTime TrialExpirationDate = DateTime.MinValue;
  }
}
