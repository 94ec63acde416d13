/*
 * Tests two helpers. SPSNameHelper turns arbitrary text into a SharePoint-friendly name within a
 * length budget. UserCredentialsManager saves, loads and clears a user's credentials under a key.
 */
using System;
using CRMSPSHelper;
using Xunit;

namespace eDocStation.Tests
{
    public class CredentialsAndNamesTests
    {
        [Fact]
        public void FriendlyNameDropsBadCharactersAndCollapses()
        {
            SPSNameHelper hlp = new SPSNameHelper();
            // Trace: dropping '#', '*' and '?' gives " .a  b..c . ", collapsing repeats gives " .a
            // b.c . ", and trimming spaces and dots gives "a b.c". For the second input, with ':'
            // also dropped, only "." is left, which trims to "".
            Assert.Equal("a b.c", hlp.GetSharePointFriendlyName(" .a#  b..c*? . "));
            Assert.Equal("", hlp.GetSharePointFriendlyName("*.:"));
        }

        [Fact]
        public void FriendlyNameKeepsThePathWithinTheLimit()
        {
            SPSNameHelper hlp = new SPSNameHelper();
            string name = new string('x', 200);
            // With 200 characters of input, a larger second argument leaves a shorter name: 100
            // gives 123 characters, 200 gives 59, and 259 leaves no room, so it throws
            // ApplicationException.
            Assert.Equal(123, hlp.GetSharePointFriendlyName(name, 100).Length);
            Assert.Equal(59, hlp.GetSharePointFriendlyName(name, 200).Length);
            Assert.Throws<ApplicationException>(() => hlp.GetSharePointFriendlyName(name, 259));
        }

        [Fact]
        public void CredentialsSaveLoadAndClear()
        {
            // Uses the key "CRMSPSHelper.Tests", not the "CRMSPSHelper" key that the SPSHelper
            // tests clear and fill.
            UserCredentialsManager ucm = new UserCredentialsManager("CRMSPSHelper.Tests");
            // Clears the static ucred first, so a value left by another test cannot affect what is
            // loaded.
            UserCredentialsManager.ucred = null;
            // The '@' and the space in the password check that special characters survive the save
            // and load.
            ucm.SaveUserCredentails(new UserCredentials { UserName = "bob", Password = "p@ss w", Domain = "CORP" });
            UserCredentials loaded = ucm.LoadUserCredentials();
            Assert.NotNull(loaded);
            Assert.Equal("bob", loaded.UserName);
            Assert.Equal("p@ss w", loaded.Password);
            Assert.Equal("CORP", loaded.Domain);
            ucm.ClearUserCredentials();
            // After clearing, loading returns null rather than an empty object.
            Assert.Null(ucm.LoadUserCredentials());
        }
    }
}
