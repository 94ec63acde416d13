// Stand-in for the licence reader of LorlevoServerUtilities (outside code that cannot be had here).
// It always refuses: there is no licence key, no trial date and the licence never checks as valid.
using System;

namespace LorlevoServerUtilities
{
    /// <summary>
    /// Reads the licence of a product kept in a settings folder. This stand-in finds none.
    /// </summary>
    public class LicenseReader
    {
        public LicenseReader(string settingsPath)
        {
            SettingsPath = settingsPath;
        }

        public string SettingsPath { get; private set; }

        /// <summary>The features the licence grants ("SP", "ZONE", ...); none here.</summary>
        public string AdditionalInfo { get { return ""; } }

        /// <summary>The end of the trial period; there is no trial here.</summary>
        public DateTime? TrialExpirationDate { get { return null; } }

        /// <summary>Checks the licence of the product; the stand-in always refuses.</summary>
        public bool Check(string product)
        {
            return false;
        }
    }
}
