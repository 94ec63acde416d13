// Stand-in for the licence kinds (LorlevoLicType) of the licence reader library LorlevoServerUtilities (outside
// code), as 006's LorlevoScanControl names them; LICENCE_NONE is what the refusing stand-in reads.

namespace LorlevoServerUtilities
{
    public enum LorlevoLicType
    {
        LICENCE_NONE,
        LICENCE_TRIAL_BINDED,
        LICENCE_FULL_PERMANENT,
        LICENCE_FULL_SUBSCRIPTION
    }
}
