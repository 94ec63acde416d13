/*
 * Keeps a user name, password and domain in isolated storage scoped to the current user and
 * assembly, encrypted with Windows data protection for the current user. UserCredentials turns its
 * three properties into UTF-8 bytes joined by a five-underscore separator and parses them back.
 * UserCredentialsManager encrypts those bytes with Protect and writes them to the file named at
 * construction; on load it reads that file, decrypts it with Unprotect and hands the bytes to
 * SetSerialized. Exceptions in loading, saving and clearing are caught, so callers get null or
 * nothing rather than an exception.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.IO.IsolatedStorage;

namespace CRMSPSHelper
{
    public class UserCredentials
    {
        #region Properties

        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }

        #endregion

        public UserCredentials() { }

        public byte[] GetSerialized()
        {
            // The separator is five underscores, and SetSerialized skips exactly sepPos + 5
            // characters, so the two must change together. Null properties concatenate as empty
            // strings.
            string temp = UserName + "_____" + Password + "_____" + Domain;
            byte[] data = System.Text.Encoding.UTF8.GetBytes(temp);
            return data;
        }

        public void SetSerialized(byte[] data)
        {
            // If a separator is missing, Substring throws and the catch swallows it, so properties
            // assigned before the failure keep their new values and the rest keep their old ones.
            try
            {
                string temp = System.Text.Encoding.UTF8.GetString(data);
                // Example: "ab_____cd_____ef" gives sepPos 2 and UserName "ab"; the rest is
                // "cd_____ef", giving Password "cd" and Domain "ef".
                int sepPos = temp.IndexOf("_____");
                UserName = temp.Substring(0, sepPos);
                temp = temp.Substring((sepPos + 5));
                sepPos = temp.IndexOf("_____");
                Password = temp.Substring(0, sepPos);
                Domain = temp.Substring(sepPos + 5);
            }
            catch { }
        }
    }



    public class UserCredentialsManager
    {


        /// <summary>
        /// Name of the file inside the isolated store; every public method reads, overwrites or
        /// deletes this one file.
        /// </summary>
        private string mFileName;

        // Create byte array for additional entropy when using Protect method.

        public static UserCredentials ucred;

        /// <summary>
        /// Passed as the optional entropy to both ProtectedData calls; data protected with one
        /// entropy value can only be unprotected with the same value, so Protect and Unprotect must
        /// share this field.
        /// </summary>
        private byte[] s_aditionalEntropy = { 0, 0, 0, 0, 0 };

        public UserCredentialsManager(string fileName)
        {
            mFileName = fileName;
        }

        #region Public Methods

        /// <summary>
        /// Returns the static ucred when it is set, without touching storage. Otherwise it returns
        /// null when the file is absent or any step throws, and a new instance filled from the
        /// decrypted file otherwise.
        /// </summary>
        public UserCredentials LoadUserCredentials()
        {
            //if u cred is alredy loaded, then use it.
            if (ucred != null )
            { return ucred; }
            UserCredentials credentials = new UserCredentials();

            byte[] cipherData = null;
            try
            {
                // The User | Assembly scope must match the other methods so that all of them
                // address the same store.
                IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);

                // With the file name as the search pattern, an empty result means the file is
                // absent, so a missing file yields null instead of a failed open.
                if (store.GetFileNames(mFileName).Length == 0)
                    return null;

                using (var rdr = new IsolatedStorageFileStream(mFileName, FileMode.Open, FileAccess.Read, store))
                {
                    using (var localReader = new System.IO.BinaryReader(rdr))
                    {
                        // Reads the whole file in one call, with its length cast to int.
                        cipherData = localReader.ReadBytes((int)rdr.Length);
                    }
                }

                if (cipherData == null)
                    return null;
                
                // A null from Unprotect reaches SetSerialized, whose GetString call throws on null
                // and is caught there, so the returned instance then keeps null properties.
                byte[] data = Unprotect(cipherData);

                credentials.SetSerialized(data);
            }
            catch (Exception)
            {
                return null;
            }
            return credentials;
        }

        /// <summary>
        /// FileMode.Create below truncates any earlier file, so each save replaces the stored
        /// credentials.
        /// </summary>
        public void SaveUserCredentails(UserCredentials ucred)
        {
            try
            {

                byte[] data = ucred.GetSerialized();

                byte[] cipherData = Protect(data);

                IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);

                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(mFileName, System.IO.FileMode.Create, store))
                {
                    stream.Write(cipherData, 0, cipherData.Length);

                    stream.Flush();
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exceptions from opening the store or deleting the file are absorbed, so the call never
        /// throws to its caller.
        /// </summary>
        public void ClearUserCredentials()
        {
            try
            {
                IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);


                store.DeleteFile(mFileName);


            }
            catch {;}
        }


        #endregion

        #region private Methods

        /// <summary>
        /// Reads and decrypts the same file as LoadUserCredentials but returns the serialized text,
        /// with an empty string for a missing file, a failed read or a failed decryption instead of
        /// null.
        /// </summary>
        private string GetProtectedData()
        {
            byte[] cipherData = null;
            try
            {
                IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);

                if (store.GetFileNames(mFileName).Length == 0)
                    return "";
                using (var rdr = new IsolatedStorageFileStream(mFileName, FileMode.Open, FileAccess.Read, store))
                {
                    using (var localReader = new System.IO.BinaryReader(rdr))
                    {
                        cipherData = localReader.ReadBytes((int)rdr.Length);
                    }
                }
            }
            catch (Exception)
            {
            }
            if (cipherData == null)
                return "";

            try
            {
                byte[] data = Unprotect(cipherData);

                string str = Encoding.UTF8.GetString(data, 0, data.Length);
                return str;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Encrypt the a byte array.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] Protect(byte[] data)
        {
            // A CryptographicException becomes a null result, so callers must check for null
            // rather than catch.
            try
            {
                // Encrypt the data using DataProtectionScope.CurrentUser. The result can be decrypted 
                //  only by the same current user.
                return System.Security.Cryptography.ProtectedData.Protect(data, s_aditionalEntropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypt a byte array into a byte array.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] Unprotect(byte[] data)
        {
            try
            {
                // Decrypt the data using DataProtectionScope.CurrentUser.
                return ProtectedData.Unprotect(data, s_aditionalEntropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        #endregion


    }

}
