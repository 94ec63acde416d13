using System;
using System.Text.RegularExpressions;

namespace CRMSPSHelper
{
    /// <summary>
    /// Turns free text into a name that can be used as an item name in the library: it removes
    /// characters the library rejects, collapses repeated dots and spaces, and strips leading and
    /// trailing dots and spaces.
    /// </summary>
    public class SPSNameHelper
    {
        #region Fields (2) 

        /// <summary>
        /// Lenth of the folder or collection.
        /// </summary>
        const int MAXFOLDERLENGTH = 128;
        /// <summary>
        /// lenght of the extension and dot.
        /// </summary>
        const int MAXFILELENGTH = 123;
        #endregion Fields 

        #region Methods (2) 

        // Public Methods (2) 

        public string GetSharePointFriendlyName(string original)
        {
            // The order matters. Invalid characters are removed first, so "a.#.b" becomes "a..b"
            // and is then collapsed to "a.b". The loop below strips one dot or space from each end
            // per pass, so the result can be empty. A null input throws.
            string result = extraSpacesRegex.Replace(invalidRulesRegex.Replace(invalidCharsRegex.Replace(original, string.Empty).Trim(), "."), " ");
            while (startEndRegex.IsMatch(result)) result = startEndRegex.Replace(result, string.Empty);
            return result;
        }

        /// <summary>
        /// Like the overload above, but also cuts the name so the full path stays within
        /// MAXURLLENGTH.
        /// </summary>
        public string GetSharePointFriendlyName(string original, int currentPathLength)
        {
            string result = extraSpacesRegex.Replace(invalidRulesRegex.Replace(invalidCharsRegex.Replace(original, string.Empty).Trim(), "."), " ");

            // With a path of 200 characters, 200 + 123 > 259, so 59 characters are left. With a
            // path of 100, the full 123 is allowed.
            int maxLenthAvaliable = currentPathLength + MAXFILELENGTH > MAXURLLENGTH
                                    ? MAXURLLENGTH - currentPathLength
                                    : MAXFILELENGTH;

            if (maxLenthAvaliable <= 0)
            {
                throw new ApplicationException("Current path is too long for importing into SharePoint");
            }
            // Cuts to the space left, so 59 gives 59 characters, as many as a name that fits. The
            // loop after this strips any dot or space the cut exposed at the end.
            if (result.Length > maxLenthAvaliable)
                result = result.Substring(0, maxLenthAvaliable).Trim();

            while (startEndRegex.IsMatch(result)) result = startEndRegex.Replace(result, string.Empty);
            return result;
        }
        #endregion Methods 

        #region Properties (5) 

        /// <summary>
        /// Maximum total length of the path.
        /// </summary>
        private int MAXURLLENGTH = 259;
        /// <summary>
        /// Regular expression for invalid characters.
        /// </summary>
        Regex invalidCharsRegex = new Regex("[\\*\\?\\|\\\\\\t/:\"'<>#{}%~&]", RegexOptions.Compiled);
        /// <summary>
        /// Regular expression for invalid rules.
        /// </summary>
        Regex invalidRulesRegex = new Regex(@"\.{2,}", RegexOptions.Compiled);
        /// <summary>
        /// Regular expression for starting or ending periods or spaces.
        /// </summary>
        Regex startEndRegex = new Regex(@"^[\. ]|[\. ]$", RegexOptions.Compiled);
        /// <summary>
        /// Regular expression for extra spaces.
        /// </summary>
        Regex extraSpacesRegex = new Regex(@" {2,}", RegexOptions.Compiled);
        #endregion Properties 
    }
}
