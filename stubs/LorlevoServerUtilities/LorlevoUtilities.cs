// Stand-in for LorlevoUtilities, the licence file reader of the library LorlevoServerUtilities (outside code). It
// always refuses: a missing licence file throws, and no file holds a licence it accepts (no key is known here).

using System.IO;

namespace LorlevoServerUtilities
{
    public class LorlevoUtilities
    {
        private string code;

        public void SetCode(string code)
        {
            this.code = code;
        }

        public bool Read(string path, ProductInfo info, bool serverMode)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("No licence file.", path);
            info.LicenseType = LorlevoLicType.LICENCE_NONE;
            info.TrialExpired = false;
            return false;
        }
    }
}
