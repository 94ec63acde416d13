using System.Linq;

namespace VeldeRen
{
  /// <summary>
  /// Outcome of trying a code as a subscription; only Activated means the mode and license were
  /// already stored.
  /// </summary>
  internal enum SubscriptionActivationResult
  {
    Activated,         // valid subscription code — mode set, license saved
    NotSubscriptionCode, // valid eDoc code but maintenance/other — fall through to local check
    /// <summary>
    /// Kept apart from Failed so a missing response from the license site is not treated as a bad
    /// code.
    /// </summary>
    ServiceUnavailable, // no response from license site (not a code problem) — allow offline grace
    Failed,            // all other failures (signature, HWID, expired, etc.)
  }
}
