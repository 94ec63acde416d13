// Stand-in for Crypto of the licence reader library LorlevoServerUtilities (outside code): turns the caller's text
// into the code LorlevoUtilities.SetCode takes. Here a one-way SHA-256 hash; no key is made and nothing is decoded.

using System;
using System.Security.Cryptography;
using System.Text;

namespace LorlevoServerUtilities
{
    public class Crypto
    {
        public string EncryptedString(string text)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }
    }
}
