// Stand-in for the licence states (Lorlevo.Helper.LicState) that 006's LorlevoScanControl maps the licence reader's
// answer to and keeps in its view state. 001 spells its own licence states apart (lsInvalid, lsTrial ...).

namespace Lorlevo.Helper
{
    public enum LicState
    {
        INVALID,
        TRIAL,
        TRIAL_EXPIRED,
        REGISTERED
    }
}
