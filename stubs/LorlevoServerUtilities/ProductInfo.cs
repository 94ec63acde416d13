// Stand-in for ProductInfo of the licence reader library LorlevoServerUtilities (outside code), as 006's
// LorlevoScanControl uses it: what LorlevoUtilities.Read found for a product. The stand-in always refuses.

namespace LorlevoServerUtilities
{
    public class ProductInfo
    {
        public string ProductID { get; set; }

        // path of the licence file
        public string Info { get; set; }

        public LorlevoLicType LicenseType { get; internal set; }

        public bool TrialExpired { get; internal set; }
    }
}
