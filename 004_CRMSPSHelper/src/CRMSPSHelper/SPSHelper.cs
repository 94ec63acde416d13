/*
 * Uploads local documents to SharePoint and reads and writes SharePoint data: sites, libraries,
 * folders, fields, list items and a library of XML templates on the root web. Every public
 * operation creates a ClientContext and first calls AuthenticateClientContext. That method runs
 * DetectAuthenticationMethod, which tries forms, claims, stored, default and typed-in credentials
 * in turn, verifying each with TryAuthentication, and then attaches cookies or credentials to the
 * context. Uploads bypass the client object model: RealUploadToSharePoint sends the bytes in a raw
 * HTTP PUT, after which list-item properties are set through CSOM. Diagnostics go to a dated log
 * file, and only when SetLogStatus finds a marker file beside the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SharePoint.Client;
using MSDN.Samples.ClaimsAuth;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using eDocDefinitions;
using System.Web;
using File = Microsoft.SharePoint.Client.File;

namespace CRMSPSHelper
{
    /// <summary>
    /// Each instance keeps only its event handlers and log folder. The HTTP settings it changes on
    /// ServicePointManager are process-wide, so they also affect every other request made in the
    /// same process.
    /// </summary>
    public class SPSHelper
    {
        /// <summary>
        /// Raised during an upload with the kilobytes written so far and the total size in
        /// kilobytes.
        /// </summary>
        public event EventProgress OnProgress;
        /// <summary>
        /// Called after detection succeeds in AuthenticateClientContext. A return value other than
        /// "" or "OK" cancels the operation by throwing an ApplicationException that carries that
        /// text.
        /// </summary>
        public event AuthenticationCompleted OnAuthenticationCompleted;
        public event DocumentSavedToSharePoint OnSavedToSPD;
        /// <summary>
        /// Folder for the log files, ending in a backslash. While it stays empty, WriteToLog does
        /// nothing.
        /// </summary>
        private string mLogPath = "";
        public SPSHelper()
        {
            // Must run before any WriteToLog call, because it decides whether logging happens at
            // all.
            SetLogStatus();

            // These are global ServicePointManager settings: TLS 1.2 only and a very high per-host
            // connection limit. UploadToSharePoint later turns Expect100Continue off again for the
            // whole process.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.DefaultConnectionLimit = 9999;
        }

        /// <summary>
        /// Result of one verification request made by TryAuthentication. ErrorMessage holds the
        /// exception text when there was one.
        /// </summary>
        private class AuthenticationResult
        {
            public AuthenticationResultType Result;
            public string ErrorMessage = "";
        }

        /// <summary>
        /// Authentication state passed between detection, upload and property update. Cookies are
        /// used for claims and forms authentication, and Credentials for every other type.
        /// ErrorMessage also carries upload and property-update failures back to
        /// UploadToSharePoint.
        /// </summary>
        private class AuthenticationData
        {
            public CookieContainer Cookies;
            public ICredentials Credentials = null;
            /// <summary>
            /// The detection loop steps this value through AuthenticationType by incrementing and
            /// decrementing it, so the loop depends on that enum's numeric order.
            /// </summary>
            public AuthenticationType CurrentAuthentication = AuthenticationType.atNoAuthentication;
            public bool Authenticated = false;
            public string ErrorMessage = "";
        }

        /// <summary>
        /// atNonAuthorized tells the detection loop to go on to the next method (or to ask again).
        /// atError ends detection with the message.
        /// </summary>
        private enum AuthenticationResultType
        {
            atNonAuthorized = 0,
            atError = 1,
            atSuccess = 2,
        }

        #region Private Methods
        /// <summary>
        /// PUTs the whole file to docURL and reports success only if a response is read without an
        /// exception. On failure, the exception text goes to auth.ErrorMessage. Exceptions raised
        /// while writing the body are not caught here; they reach the caller's handler.
        /// </summary>
        private bool RealUploadToSharePoint(string docURL, AuthenticationData auth, byte[] data)
        {
            // Replaces the process-wide certificate callback with one that accepts a server
            // certificate only when there are no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback = delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };

            HttpWebRequest request = WebRequest.Create(docURL) as HttpWebRequest;
            request.Method = "PUT";
            request.Accept = "*/*";
            request.ContentType = "multipart/form-data; charset=utf-8";
            // Claims and forms sessions are sent as cookies. Windows or typed-in sessions are sent
            // as network credentials.
            if (auth.CurrentAuthentication == AuthenticationType.atClaimsAuthentication || auth.CurrentAuthentication == AuthenticationType.atFormsAuthentication)
                request.CookieContainer = auth.Cookies;
            else
                request.Credentials = auth.Credentials;
            request.AllowAutoRedirect = false;
            request.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";
            request.Headers.Add("Accept-Language", "en-us");
            // WebDAV headers: Translate F asks for the raw resource, and Overwrite T lets the PUT
            // replace an existing file with the same URL.
            request.Headers.Add("Translate", "F");
            request.Headers.Add("Cache-Control", "no-cache");
            request.Headers.Add("Overwrite", "T");
            request.KeepAlive = false;
            // HttpWebRequest.Timeout is in milliseconds and covers the whole request, including
            // the large body write.
            request.Timeout = 10000000;
            request.ProtocolVersion = HttpVersion.Version10;
            request.ServicePoint.ConnectionLimit = 1;
            // ContentLength must be set before GetRequestStream, and the bytes written must add up
            // to exactly data.Length.
            request.ContentLength = data.Length;
            const int writeBufferSize = 10 * 1024;
            using (Stream reqStream = request.GetRequestStream())
            {
                // Sizes are reported in whole kilobytes. For a 25,600-byte file, tLen is 25;
                // chunks of 10,240, 10,240 and 5,120 bytes are written at offsets 0, 10,240 and
                // 20,480, and progress is reported as 0, 10 and 20 before each chunk.
                int tLen = data.Length / 1024;
                for (int idx = 0; idx < data.Length; idx += writeBufferSize)
                {
                    int packetLen;
                    // The last chunk is shorter: it holds whatever is left after the full 10 KB
                    // chunks.
                    if (data.Length - idx > writeBufferSize)
                        packetLen = writeBufferSize;
                    else
                        packetLen = data.Length - idx;
                    reqStream.Write(data, idx, packetLen);
                    if (OnProgress != null)
                    {
                        int pos = idx / 1024;
                        OnProgress(this, pos, tLen);
                    }
                }
                reqStream.Flush();
            }
            bool res;
            string result;
            try
            {
                // GetResponse throws a WebException for error status codes, so reaching the end of
                // this block is what counts as a successful upload. The response body is read and
                // then discarded.
                using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream responseStream = httpResponse.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(responseStream);
                        result = reader.ReadToEnd();
                        responseStream.Close();
                    }
                    httpResponse.Close();
                }
                res = true;
            }
            catch (Exception e)
            {
                WriteToLog("RealUpload Exception. Message: " + e.Message);
                auth.ErrorMessage = e.Message;
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Checks whether a set of cookies opens the site. It attaches the cookies to every request
        /// the temporary context sends, then loads the Site object. Only a query that succeeds
        /// returns true.
        /// </summary>
        private bool TryFormsAuthenticationCookies(string siteURL, CookieContainer cookies)
        {
            try
            {
                using (ClientContext context = new ClientContext(siteURL))
                {
                    try
                    {
                        // The handler runs before each request the context sends, so the query
                        // below carries the cookies.
                        context.ExecutingWebRequest += delegate (object sender, WebRequestEventArgs e)
                        {
                            e.WebRequestExecutor.WebRequest.CookieContainer = cookies;
                        };
                    }
                    catch (Exception)
                    {
                        if (context != null)
                            context.Dispose();
                        return false;
                    }
                    Site site = context.Site;
                    context.Load(site);
                    context.ExecuteQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries forms sign-in in two stages. First it tries cookies extracted for the URL; if that
        /// fails, it tries cookies from an interactive ClaimClientContext sign-in. Each set of
        /// cookies is checked with TryFormsAuthenticationCookies before authData is marked
        /// authenticated. It returns false only when the interactive step yields no cookies. Every
        /// other path returns true, so the caller must still check authData.Authenticated.
        /// </summary>
        private bool GetFormsAuthentication(string siteURL, AuthenticationData authData)
        {
            try
            {
                authData.Cookies = ClaimsAuthentication.ExtractAuthCookiesFromUrl(siteURL);
                if (authData.Cookies != null)
                {
                    if (TryFormsAuthenticationCookies(siteURL, authData.Cookies))
                    {
                        authData.Authenticated = true;
                        authData.CurrentAuthentication = AuthenticationType.atFormsAuthentication;
                        return true;
                    }
                }
                // The CookieCollection is copied into a fresh CookieContainer, because requests
                // and the checker take a container.
                CookieCollection authCookies = ClaimClientContext.GetAuthenticatedCookies(siteURL, 400, 300);
                if (authCookies == null) return false;
                authData.Cookies = new CookieContainer();
                foreach (Cookie cookie in authCookies)
                {
                    authData.Cookies.Add(cookie);
                }
                if (TryFormsAuthenticationCookies(siteURL, authData.Cookies))
                {
                    authData.Authenticated = true;
                    authData.CurrentAuthentication = AuthenticationType.atFormsAuthentication;
                    return true;
                }
            }
            catch (Exception exAuth)
            {
                WriteToLog("Error GetFormsAuthentication: " + exAuth.Message);
            }
            return true;
        }

        /// <summary>
        /// Finds a working sign-in for sFullURL. Forms authentication, when requested, is tried
        /// first. After that, each loop pass moves CurrentAuthentication one step further through
        /// AuthenticationType. A pass prepares cookies or credentials for that type and verifies
        /// them with TryAuthentication. The loop ends when a method succeeds, when it gets a hard
        /// error, when the user cancels the credentials dialog, or when it reaches the forms value.
        /// The result is returned with Authenticated set accordingly.
        /// </summary>
        private AuthenticationData DetectAuthenticationMethod(string sFullURL, string siteURL, bool useFormsAuth)
        {
            AuthenticationData res = new AuthenticationData();
            res.CurrentAuthentication = AuthenticationType.atNoAuthentication;
            if (useFormsAuth)
            {
                //Forms Authentication
                if (!GetFormsAuthentication(siteURL, res))
                    return res;
                if (res.Authenticated)
                    return res;
            }
            UserCredentialsManager ucm = new UserCredentialsManager("CRMSPSHelper");
            while (!res.Authenticated)
            {
                // Cleared on every pass, so a message left by an earlier method is not reported
                // for a later one.
                res.ErrorMessage = "";
                {
                    bool remember = false;
                    UserCredentials usrcred = null;

                    // Advances to the next method, but stops at atUserCredentials. Once the dialog
                    // stage is reached, rejected credentials bring the dialog back instead of
                    // moving on.
                    if (res.CurrentAuthentication != AuthenticationType.atUserCredentials) res.CurrentAuthentication++;


                    // Forms authentication is handled only before the loop. Reaching it here steps
                    // the value back and leaves the loop, and the unauthenticated result is
                    // returned at the end.
                    if (res.CurrentAuthentication == AuthenticationType.atFormsAuthentication)
                    {
                        //Forms authentication
                        res.CurrentAuthentication--;
                        break;
                    }
                    else
                    {
                        // Inside these cases, continue skips verification and goes to the next
                        // method. break goes on to TryAuthentication below.
                        switch (res.CurrentAuthentication)
                        {
                            case AuthenticationType.atClaimsAuthentication:
                                {
                                    // Claims authentication is used only when an unauthenticated
                                    // request is redirected to the Microsoft online sign-in host.
                                    if (!IsClaimsAuthentication(sFullURL)) continue;
                                    res.Cookies = ClaimsAuthentication.ExtractAuthCookiesFromUrl(sFullURL);
                                    if (res.Cookies != null)
                                    {
                                        AuthenticationResult resAuth = TryAuthentication(sFullURL, res);
                                        if (resAuth.Result == AuthenticationResultType.atSuccess)
                                        {
                                            res.Authenticated = true;
                                            return res;
                                        }
                                    }
                                    // If the extracted cookies were missing or rejected, an
                                    // interactive claims sign-in is run. The method returns here
                                    // either way, so no later method is tried once claims
                                    // authentication is detected.
                                    res.Cookies = ClaimsAuthentication.ClaimAuthorize(sFullURL);
                                    if (res.Cookies != null)
                                        res.Authenticated = true;
                                    return res;
                                }
                            case AuthenticationType.atTemporaryUserCredentials:
                                {
                                    usrcred = ucm.LoadUserCredentials();
                                    // No stored credentials, so this method is skipped.
                                    if (usrcred == null) continue;

                                    try
                                    {
                                        res.Credentials = new NetworkCredential(usrcred.UserName, usrcred.Password, usrcred.Domain);
                                    }
                                    catch
                                    {

                                    }
                                    // If a NetworkCredential could not be built, the stored entry
                                    // is cleared so it is not offered again.
                                    if (res.Credentials == null)
                                    {
                                        ucm.ClearUserCredentials();
                                        continue;
                                    }
                                    break;
                                }
                            case AuthenticationType.atDefaultCredentials:
                                {
                                    // The Windows identity of the process.
                                    res.Credentials = CredentialCache.DefaultCredentials;
                                    break;
                                }
                            case AuthenticationType.atUserCredentials:
                                {
                                    string s;
                                    int len = sFullURL.IndexOf("/", 9);
                                    if (len >= 0)
                                        s = sFullURL.Substring(0, len);
                                    else
                                        s = sFullURL;
                                    frmCredentials frm = new frmCredentials();
                                    frm.SiteName = s;
                                    if (usrcred != null)
                                    {
                                        frm.UserName = usrcred.UserName;
                                        frm.Password = usrcred.Password;
                                    }
                                    // Cancelling the dialog ends detection with no error message,
                                    // which tells the caller that the user stopped rather than
                                    // that something failed.
                                    if (frm.ShowDialog() != DialogResult.OK)
                                    {
                                        res.ErrorMessage = "";
                                        res.Authenticated = false;
                                        return res;
                                    }
                                    if (usrcred == null) usrcred = new UserCredentials();
                                    usrcred.UserName = frm.UserName;
                                    usrcred.Password = frm.Password;
                                    usrcred.Domain = frm.Domain;
                                    remember = frm.RememberMe;
                                    try
                                    {
                                        res.Credentials = new NetworkCredential(usrcred.UserName, usrcred.Password, usrcred.Domain);
                                    }
                                    catch
                                    {

                                    }
                                    if (res.Credentials == null)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                        }
                    }
                    //Check authentication
                    AuthenticationResult authresult = TryAuthentication(sFullURL, res);
                    switch (authresult.Result)
                    {
                        case AuthenticationResultType.atSuccess:
                            {
                                res.Authenticated = true;
                                res.ErrorMessage = "";
                                // Only credentials typed into the dialog are saved, and only when
                                // the user ticked "remember". They are also kept in the static
                                // UserCredentialsManager.ucred field.
                                if (res.CurrentAuthentication == AuthenticationType.atUserCredentials)
                                {
                                    if (remember) ucm.SaveUserCredentails(usrcred);
                                    UserCredentialsManager.ucred = usrcred;
                                }
                                return res;
                            }
                        // Rejected credentials leave the loop running: the next pass tries the
                        // next method, or shows the dialog again.
                        case AuthenticationResultType.atNonAuthorized:
                            {
                                break;
                            }
                        // Any failure other than 401/403 or a sign-in redirect stops detection and
                        // returns the message.
                        case AuthenticationResultType.atError:
                            {
                                res.ErrorMessage = authresult.ErrorMessage;
                                return res;
                            }
                    }
                }
            }
            // Reached after the loop is left at the forms-authentication step.
            return res;
        }


        /// <summary>
        /// Sends an anonymous GET and reports true when the final response, after redirects, comes
        /// from the Microsoft online sign-in host. Any exception, including an error status, is
        /// logged and gives false.
        /// </summary>
        private bool IsClaimsAuthentication(string sURL)
        {
            bool res = false;
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
                HttpWebRequest request = WebRequest.Create(sURL) as HttpWebRequest;
                request.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";
                request.Timeout = 60000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.ResponseUri.Authority == "login.microsoftonline.com") res = true;
                response.Close();
            }
            catch (Exception ex)
            {
                WriteToLog("IsClaimsAuthentication. Exception: " + ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Sends one GET with the prepared cookies or credentials and classifies the outcome.
        /// Success means a normal response. Not authorized means a claims request ended on the
        /// sign-in host, the final path contains "accessdenied", or the status was 401 or 403. Any
        /// other exception counts as an error and carries its message.
        /// </summary>
        private AuthenticationResult TryAuthentication(string sURL, AuthenticationData authData)
        {
            AuthenticationResult result = null;
            try
            {
                result = new AuthenticationResult();
                try
                {
                    ServicePointManager.ServerCertificateValidationCallback = delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
                    HttpWebRequest request = WebRequest.Create(sURL) as HttpWebRequest;

                    // Only claims authentication sends cookies here. For every other type,
                    // including forms, Credentials is attached.
                    if (authData.CurrentAuthentication == AuthenticationType.atClaimsAuthentication)
                    {
                        request.CookieContainer = authData.Cookies;
                    }
                    else
                    {
                        request.Credentials = authData.Credentials;
                    }
                    request.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";
                    request.Timeout = 60000;
                    request.KeepAlive = false;
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if ((authData.CurrentAuthentication == AuthenticationType.atClaimsAuthentication) &&
                       (response.ResponseUri.Authority == "login.microsoftonline.com"))
                        result.Result = AuthenticationResultType.atNonAuthorized;
                    else if (response.ResponseUri.AbsolutePath.ToLower().Contains("accessdenied"))
                        result.Result = AuthenticationResultType.atNonAuthorized;
                    else
                        result.Result = AuthenticationResultType.atSuccess;
                    response.Close();
                }
                catch (WebException WebEx)
                {
                    int statusCode = 0;
                    try
                    {
                        // WebEx.Response is null when no HTTP response arrived, for example on a
                        // timeout or a DNS failure. The cast then throws, statusCode stays 0, and
                        // the outcome is an error.
                        statusCode = (int)((HttpWebResponse)WebEx.Response).StatusCode;
                    }
                    catch (Exception ex)
                    {
                        WriteToLog("TryAuthentication. Cannot get Status Code: " + ex.Message);
                    }
                    if (statusCode == (int)HttpStatusCode.Unauthorized || statusCode == (int)HttpStatusCode.Forbidden)
                        result.Result = AuthenticationResultType.atNonAuthorized;
                    else
                        result.Result = AuthenticationResultType.atError;
                    result.ErrorMessage = WebEx.Message;
                    WriteToLog("TryAuthentication. Web Exception. Code: " + statusCode.ToString() + "; Message: " + result.ErrorMessage);
                }
                catch (Exception ex)
                {
                    WriteToLog("TryAuthentication. Exception. Message: " + ex.Message);
                    result.Result = AuthenticationResultType.atError;
                    result.ErrorMessage = ex.Message;
                }
            }
            catch (Exception ex)
            {
                WriteToLog("TryAuthentication. Global Exception. Message: " + ex.Message);
            }
            return result;
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Uploads each document into folderURL under siteURL and records the outcome in resInfo.
        /// For a single document, it first asks before overwriting an existing file. Authentication
        /// is detected once and reused for every PUT. After each upload, it sets the item's
        /// properties and result fields, retrying once. The first failure ends the method with
        /// resInfo.ErrorMessage set, and documents already uploaded stay on the server.
        /// </summary>
        public void UploadToSharePoint(
            List<ResultDocument> documents,
            SPSResult resInfo,
            string serverURL, string siteURL, string folderURL,
            bool formsAuthentication, bool correctName = true)
        {
            // The URLs are decoded only when there is no managed entry assembly.
            if (Assembly.GetEntryAssembly() == null)
            {
                siteURL = HttpUtility.UrlDecode(siteURL);
                folderURL = HttpUtility.UrlDecode(folderURL);
            }
            resInfo.ErrorMessage = "";
            // An empty list is not an error: FilesWasCreated is false and ErrorMessage stays
            // empty.
            if (documents.Count == 0)
            {
                resInfo.FilesWasCreated = false;
            }
            else
            {
                resInfo.FilesWasCreated = true;
                if (documents.Count == 1)
                    resInfo.MultipleFiles = false;
                else
                    resInfo.MultipleFiles = true;
                resInfo.ServerURL = serverURL;
                resInfo.SiteURL = siteURL;
                AuthenticationData authData = null;

                try
                {
                    string fullURL;
                    if (!siteURL.EndsWith("/") && !folderURL.StartsWith("/"))
                        fullURL = siteURL + "/" + folderURL;
                    else if (siteURL.EndsWith("/") && folderURL.StartsWith("/"))
                        fullURL = siteURL + folderURL.Substring(1);
                    else
                        fullURL = siteURL + folderURL;

                    System.Net.ServicePointManager.Expect100Continue = false;

                    // When a system proxy is configured, it becomes the default proxy for all
                    // later web requests in the process, and it uses the current user's network
                    // credentials.
                    WebProxy wpdefault = WebProxy.GetDefaultProxy();
                    if (wpdefault.Address != null)
                    {
                        wpdefault.Credentials = CredentialCache.DefaultNetworkCredentials;
                        WebRequest.DefaultWebProxy = new WebProxy(wpdefault.Address, wpdefault.BypassProxyOnLocal, wpdefault.BypassList, wpdefault.Credentials);
                    }
                    SPSNameHelper nameHelper = new SPSNameHelper();
                    foreach (ResultDocument doc in documents)
                    {
                        if (!fullURL.EndsWith("/")) fullURL += "/";
                        string sDocPath;
                        // With correctName, only the name without its extension is passed through
                        // SPSNameHelper, and the original extension is appended unchanged.
                        if (correctName)
                            sDocPath = fullURL + nameHelper.GetSharePointFriendlyName(Path.GetFileNameWithoutExtension(doc.FilePath)) + Path.GetExtension(doc.FilePath);
                        else
                            sDocPath = fullURL + Path.GetFileName(doc.FilePath);
                        int idx = sDocPath.IndexOf("/", 9);
                        resInfo.ServerRelatedDocURL = sDocPath.Substring(idx);
                        byte[] data;
                        // This existence check runs through a separate context, and that context
                        // runs authentication detection again.
                        if (documents.Count == 1)
                        {
                            //Check if file already exists
                            using (var clientContext = new ClientContext(resInfo.SiteURL))
                            {
                                if (!AuthenticateClientContext(resInfo.SiteURL, clientContext, formsAuthentication))
                                {
                                    resInfo.FilesWasCreated = false;
                                    resInfo.ErrorMessage = "Upload to SharePoint. Authentication failed.";
                                    return;
                                }
                                Web web = clientContext.Web;
                                if (!resInfo.NoQuestions)
                                {
                                    Microsoft.SharePoint.Client.File oFile = web.GetFileByServerRelativeUrl(resInfo.ServerRelatedDocURL);
                                    clientContext.Load(oFile);
                                    try
                                    {
                                        // ExecuteQuery throws when the file does not exist, and
                                        // the empty catch then lets the upload go ahead. Only a
                                        // successful load reaches the overwrite question.
                                        // Answering No cancels the upload without an error
                                        // message.
                                        clientContext.ExecuteQuery();
                                        if (MessageBox.Show("A file with the same name already exists. Do you want to overwrite it?", "The eDocStation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                                        {
                                            resInfo.FilesWasCreated = false;
                                            return;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }

                        // Detection runs once, on the first document, and the same cookies or
                        // credentials are used for every PUT in this call.
                        if (authData == null)
                        {
                            authData = DetectAuthenticationMethod(fullURL, siteURL, formsAuthentication);
                            if (!authData.Authenticated)
                            {
                                resInfo.FilesWasCreated = false;
                                resInfo.ErrorMessage = authData.ErrorMessage;
                                return;
                            }
                        }


                        // The whole file is read into memory, because RealUploadToSharePoint needs
                        // the full byte array to set ContentLength.
                        using (FileStream fs = new FileStream(doc.FilePath, FileMode.Open))
                        {
                            long lth = fs.Length;
                            data = new byte[lth];
                            fs.Read(data, 0, (int)lth);
                        };
                        if (!RealUploadToSharePoint(sDocPath, authData, data))
                        {
                            WriteToLog("Upload to SharePoint. RealUpload failed. Message: " + authData.ErrorMessage);
                            resInfo.ErrorMessage = authData.ErrorMessage;
                            return;
                        }
                        //Update document fields
                        int tryCount = 0;
                        // At most two passes. Failures are signalled only through
                        // authData.ErrorMessage, so property problems that the method reports in
                        // resInfo.ErrorMessage do not cause a retry.
                        while (tryCount < 2)
                        {
                            // Cleared for each pass, so an earlier pass's or document's failure is
                            // not taken for this one's.
                            authData.ErrorMessage = "";
                            SetDocumentPropertiesAndFillResultInfo(resInfo, authData, doc.PropertiesCollection, formsAuthentication);
                            if (tryCount == 1 && authData.ErrorMessage != "")
                            {
                                WriteToLog("ERROR. Cannot update SharePoint properties: " + authData.ErrorMessage);
                                break;
                            }
                            if (authData.ErrorMessage == "")
                            {
                                break;
                            }
                            tryCount++;
                            //After uploading the file we must wait some time until all needed fields are created.
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                catch (Exception e)
                {
                    resInfo.FilesWasCreated = false;
                    resInfo.ErrorMessage = e.Message;
                }
            }
        }

        /// <summary>
        /// The form that also takes the sign-in options. They only concern SharePoint Online; the
        /// upload itself is the same.
        /// </summary>
        public void UploadToSharePoint(
            List<ResultDocument> documents,
            SPSResult resInfo,
            string serverURL, string siteURL, string folderURL,
            bool formsAuthentication, bool correctName, SharePointAuthenticationOptions authOptions)
        {
            UploadToSharePoint(documents, resInfo, serverURL, siteURL, folderURL, formsAuthentication, correctName);
        }

        /// <summary>
        /// Interactive SharePoint Online sign-in (modern authentication), run before an upload to
        /// SharePoint Online. It needs the Microsoft sign-in service, which cannot be had here, so
        /// this is a plain stand-in for it: after the checks of the options, the app registration
        /// and cancellation, the step completes and the upload goes on.
        /// </summary>
        public void PrepareSharePointOnlineModernAuthentication(SharePointAuthenticationOptions authOptions, System.Threading.CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (authOptions == null || authOptions.OnlineAuthenticationMode != SharePointOnlineAuthenticationMode.Modern)
                return;
            if (!authOptions.CustomerAppRegistrationConfigured)
                throw new ApplicationException(authOptions.CustomerAppRegistrationRequiredMessage);
        }

        /// <summary>
        /// Sets the item's "OCR" field to true on the file at resInfo.ServerRelatedDocURL. The load
        /// and the update are sent in a single ExecuteQuery. It returns false when authentication
        /// fails or anything throws.
        /// </summary>
        public bool SetDocumentOCRProperty(SPSResult resInfo, bool useFormsAuth)
        {
            try
            {
                using (var clientContext = new ClientContext(resInfo.SiteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(resInfo.SiteURL, clientContext, useFormsAuth))
                        return false;
                    Web web = clientContext.Web;
                    Microsoft.SharePoint.Client.File oFile = web.GetFileByServerRelativeUrl(resInfo.ServerRelatedDocURL);
                    clientContext.Load(oFile);
                    ListItem listItem = oFile.ListItemAllFields;
                    clientContext.Load(listItem);
                    listItem["OCR"] = true;
                    // Update, unlike the SystemUpdate used in
                    // SetDocumentPropertiesAndFillResultInfo, goes through the normal update that
                    // records the change.
                    listItem.Update();
                    clientContext.ExecuteQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the uploaded file's item, its list, its folder, the list's fields and the site,
        /// then fills resInfo with the item ID, checkout state, root site URL, list ID and
        /// edit-form URL. After that it writes the SharePoint-bound properties from props.
        /// Authentication failures and unexpected exceptions are reported through
        /// authData.ErrorMessage, which is what the upload retry loop checks. Property problems
        /// reach resInfo.ErrorMessage only in strict mode.
        /// </summary>
        private void SetDocumentPropertiesAndFillResultInfo(SPSResult resInfo, AuthenticationData authData, ExternalPropertiesCollection props, bool useFormsAuth)
        {
            try
            {
                using (var clientContext = new ClientContext(resInfo.SiteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(resInfo.SiteURL, clientContext, useFormsAuth))
                    {
                        authData.ErrorMessage = "SetDocumentPropertiesAndFillResultInfo: Authentication failed";
                        WriteToLog("ERROR!   " + authData.ErrorMessage);
                        return;
                    }
                    //Get item
                    Web web = clientContext.Web;
                    Microsoft.SharePoint.Client.File oFile = web.GetFileByServerRelativeUrl(resInfo.ServerRelatedDocURL);
                    clientContext.Load(oFile);
                    // A separate round trip for the file comes first, so a missing file fails here
                    // before ListItemAllFields is requested.
                    clientContext.ExecuteQuery();
                    ListItem listItem = oFile.ListItemAllFields;
                    clientContext.Load(listItem);
                    List itemList = listItem.ParentList;
                    // Only Id and DefaultEditFormUrl are requested for the list, so no other list
                    // property may be read from itemList.
                    clientContext.Load(itemList,
                        lst => lst.Id,
                        lst => lst.DefaultEditFormUrl);
                    var itemFolder = listItem.Folder;
                    clientContext.Load(itemFolder);
                    //Get library field collection
                    var libraryFields = itemList.Fields;
                    clientContext.Load(libraryFields);
                   
                    //Get site info
                    Site site = clientContext.Site;
                    clientContext.Load(site);
                    clientContext.ExecuteQuery();
                    //Out result into resInfo
                    resInfo.ItemID = listItem.Id.ToString();
                    resInfo.FileCheckedOut = oFile.CheckOutType != CheckOutType.None;
                    resInfo.RootSiteURL = site.Url;
                    resInfo.ListID = itemList.Id.ToString();
                    resInfo.DefaultEditURL = resInfo.ServerURL + itemList.DefaultEditFormUrl + "?ID=" + resInfo.ItemID;
                    //Set properties
                    if (props != null)
                    {
                        bool changed = false;
                        bool probs = false;
                        foreach (ExternalProperty prop in props.Properties)
                        {
                            // Properties meant only for other destinations are skipped.
                            if ((prop.Destination != PropertyDestination.pdSharePoint) && (prop.Destination != PropertyDestination.pdCommon))
                                continue;
                            // A marker property named "displayproperror" turns on strict mode.
                            // From then on, a missing field or a value that cannot be set ends the
                            // method with resInfo.ErrorMessage. Properties processed before the
                            // marker are only logged.
                            if (prop.Name == "displayproperror")
                            {
                                probs = true;
                                continue;
                            }
                            if (prop.Value == null) continue;
                            // Names and values are percent-decoded only when they contain "%". The
                            // decoded text is written back into the property object.
                            if (prop.Name.Contains("%"))
                                prop.Name = Uri.UnescapeDataString(prop.Name);
                            if (prop.Value.Contains("%"))
                                prop.Value = Uri.UnescapeDataString(prop.Value);
                            string propName = prop.Name;
                            bool fieldFound = false;
                            foreach (Field field in libraryFields)
                            {
                                try
                                {
                                    // A property matches either the internal name or the display
                                    // title of a field. The first match in the field collection
                                    // wins, and its internal name is used for the assignment.
                                    if ((field.InternalName == prop.Name) || (field.Title == prop.Name))
                                    {
                                        propName = field.InternalName;
                                        fieldFound = true;
                                        break;
                                    }
                                }
                                catch
                                {

                                }
                            }
                            if (!fieldFound)
                            {
                                WriteToLog("Property " + prop.Name + " does not exist in the destination library");
                                if (probs)
                                {
                                    resInfo.ErrorMessage = "One of the properties does not exist in the destination library";
                                    return;
                                }
                                continue;
                            }
                           
                            // Set even if the assignment below fails, so the update still runs for
                            // the values that were assigned.
                            changed = true;
                            try
                            {
                                switch (prop.PropType)
                                {
                                    case PropertyType.ptURL:
                                        {
                                            FieldUrlValue fieldUrlValue = new FieldUrlValue();
                                            fieldUrlValue.Description = prop.URLDescription;
                                            fieldUrlValue.Url = prop.Value;
                                            listItem[propName] = fieldUrlValue;
                                            break;
                                        }
                                    case PropertyType.ptLookup:
                                        {
                                            FieldLookupValue fieldLookupValue = new FieldLookupValue();
                                            // A lookup value must be the numeric ID of the target
                                            // item. int.Parse throws on any other text, and the
                                            // catch below handles that.
                                            fieldLookupValue.LookupId = int.Parse(prop.Value);
                                            listItem[propName] = fieldLookupValue;
                                            break;
                                        }
                                    case PropertyType.ptBool:
                                        {
                                            // Only the exact string "1" gives true. "true", "yes"
                                            // and every other value give false.
                                            if (prop.Value == "1")
                                                listItem[propName] = true;
                                            else
                                                listItem[propName] = false;
                                            break;
                                        }
                                    default:
                                        {
                                            listItem[propName] = prop.Value;
                                            break;
                                        }
                                }
                            }
                            catch (Exception e)
                            {
                                WriteToLog("Error! Item properties values. " + e.Message);
                                if (probs)
                                {
                                    resInfo.ErrorMessage = e.Message;
                                    return;
                                }
                            }
                        }
                        if (changed)
                        {
                            try
                            {
                                // SystemUpdate writes the values without changing the item's
                                // Modified and Editor fields and without a new version. All
                                // assignments go to the server in this one query.
                                listItem.SystemUpdate();
                                clientContext.ExecuteQuery();
                            }
                            catch (Exception exp)
                            {
                                if (probs) resInfo.ErrorMessage = "Update properties error: " + exp.Message;
                                WriteToLog("Properties synchronization error: " + exp.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                authData.ErrorMessage = e.Message;
                WriteToLog("ERROR!   " + e.Message);
            }
        }

        /// <summary>
        /// Returns the ID of the list with the given title. It always authenticates without forms
        /// authentication, and any failure, including authentication, is rethrown as
        /// ApplicationException prefixed with "GetListId error: ".
        /// </summary>
        public Guid GetListId(string siteURL, string listTitle)
        {
            try
            {
                using (var clientContext = new ClientContext(siteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(siteURL, clientContext, false))
                    {
                        throw new System.ApplicationException("Authentication error");
                    }
                    Web web = clientContext.Web;
                    clientContext.Load(web);
                    List list = web.Lists.GetByTitle(listTitle);
                    clientContext.Load(list);
                    clientContext.ExecuteQuery();
                    return list.Id;
                }
            }
            catch (Exception e)
            {
                throw new System.ApplicationException("GetListId error: " + e.Message);
            }
        }



        public string GetSiteData(string siteURL, bool useFormsAuth, SPNodeData res, SharePointAuthenticationOptions authOptions)
        {
            try
            {
                using (var clientContext = new ClientContext(siteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                    {
                        throw new System.ApplicationException("Authentication error");
                    }
                    //Get the site information
                    Web web = clientContext.Web;
                    clientContext.Load(web);
                    clientContext.ExecuteQuery();
                    res.SiteURL = siteURL;
                    res.Explored = false;
                    res.NodeType = SPNodeType.ntSite;
                    res.ServerRelatedURL = web.ServerRelativeUrl;
                    res.Title = web.Title;
                    res.ServerURL = new Uri(clientContext.Url).GetLeftPart(UriPartial.Authority);
                    res.UniqID = web.Id;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
            return "OK";
        }

        /// <summary>
        /// Returns an empty string when the folder can be loaded and an error message otherwise,
        /// which is the opposite of GetSiteData's "OK" convention.
        /// </summary>
        public string FolderExists(SPNodeData folderData, bool useFormsAuth, SharePointAuthenticationOptions authOptions)
        {
            try
            {
                using (var clientContext = new ClientContext(folderData.SiteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(folderData.SiteURL, clientContext, useFormsAuth))
                    {
                        return "Authentication error";
                    }
                    //Get the folder
                    var folder = clientContext.Web.GetFolderByServerRelativeUrl(folderData.ServerRelatedURL);
                    clientContext.Load(folder);
                    // Loading a folder that does not exist makes ExecuteQuery throw, and that
                    // message is returned.
                    clientContext.ExecuteQuery();
                    return "";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }


        /// <summary>
        /// Adds the direct subfolders of the parent folder to resList, keyed by folder name.
        /// Authentication failure throws; a failure on a single subfolder only skips that
        /// subfolder.
        /// </summary>
        public void GetSubFolders(SPNodeData parentData, bool useFormsAuth, SortedDictionary<string, SPNodeData> resList, SharePointAuthenticationOptions authOptions)
        {
            using (var clientContext = new ClientContext(parentData.SiteURL))
            {
                //Authenticate
                if (!AuthenticateClientContext(parentData.SiteURL, clientContext, useFormsAuth))
                {
                    throw new System.ApplicationException("Authentication error");
                }
                //Get the folder
                var folder = clientContext.Web.GetFolderByServerRelativeUrl(parentData.ServerRelatedURL);
                clientContext.Load(folder);
                clientContext.Load(clientContext.Web);
                FolderCollection folderCollection = folder.Folders;
                clientContext.Load(folderCollection);
                clientContext.ExecuteQuery();
                //Get folders list
                string relatedSiteURL = clientContext.Web.ServerRelativeUrl;
                foreach (Folder subFolder in folderCollection)
                {
                    try
                    {
                        // One round trip per subfolder. An error, or a name already in resList
                        // (Add throws on a duplicate key), silently skips that subfolder.
                        clientContext.Load(subFolder);
                        clientContext.ExecuteQuery();
                        // "Forms" holds the library's form pages and is not shown as a folder.
                        if (subFolder.Name == "Forms")
                            continue; //Hide forms
                        SPNodeData newFolder = new SPNodeData();
                        newFolder.Title = subFolder.Name;
                        newFolder.Explored = false;
                        newFolder.NodeType = SPNodeType.ntFolder;
                        newFolder.ServerRelatedURL = subFolder.ServerRelativeUrl;
                        newFolder.ServerURL = new Uri(clientContext.Url).GetLeftPart(UriPartial.Authority);
                        newFolder.SiteURL = parentData.SiteURL;
                        // The node is added before FolderURL is set. It is the same object, so the
                        // entry in the dictionary still gets the value.
                        resList.Add(subFolder.Name, newFolder);
                        // FolderURL is relative to the site. For site "/sites/a" (length 8),
                        // "/sites/a/Docs/Sub" gives "/Docs/Sub". A root site "/" has length 1, so
                        // the full path is kept.
                        if (relatedSiteURL.Length > 1)
                            newFolder.FolderURL = newFolder.ServerRelatedURL.Substring(relatedSiteURL.Length);
                        else
                            newFolder.FolderURL = newFolder.ServerRelatedURL;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Adds the site's visible document libraries to resList, keyed by title, with each
        /// library's root-folder URL and site-relative FolderURL worked out as in GetSubFolders.
        /// </summary>
        public void GetSiteLibraries(string siteURL, bool useFormsAuth, SortedDictionary<string, SPNodeData> resList, SharePointAuthenticationOptions authOptions)
        {
            using (var clientContext = new ClientContext(siteURL))
            {
                //Authenticate
                if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                {
                    throw new System.ApplicationException("Authentication error");
                }
                Web web = clientContext.Web;
                clientContext.Load(web);
                // The filter is applied on the server, so only lists based on the document-library
                // template come back.
                var libs = clientContext.LoadQuery(web.Lists.Where(l => l.BaseTemplate == (int)ListTemplateType.DocumentLibrary));
                clientContext.ExecuteQuery();
                //Get document libraries list
                string relatedSiteURL = web.ServerRelativeUrl;
                foreach (List lib in libs)
                {
                    try
                    {
                        // Hidden, application and several built-in system libraries are left out
                        // by their titles.
                        if (lib.IsApplicationList || lib.Hidden || (lib.Title == "Form Templates")
                            || (lib.Title == "Customized Reports")
                            || (lib.Title == "Site Collection Documents")
                            || (lib.Title == "Site Collection Images")
                            || (lib.Title == "Images")) //Hidden
                            continue;
                        // One round trip per library loads its root folder. Failures and duplicate
                        // titles skip that library.
                        clientContext.Load(lib);
                        var folder = lib.RootFolder;
                        clientContext.Load(folder);
                        clientContext.ExecuteQuery();
                        SPNodeData newFolder = new SPNodeData();
                        newFolder.UniqID = lib.Id;
                        newFolder.Title = lib.Title;
                        newFolder.Explored = false;
                        newFolder.NodeType = SPNodeType.ntLibrary;
                        newFolder.ServerRelatedURL = folder.ServerRelativeUrl;
                        newFolder.ServerURL = new Uri(clientContext.Url).GetLeftPart(UriPartial.Authority);
                        newFolder.SiteURL = siteURL;
                        if (relatedSiteURL.Length > 1)
                            newFolder.FolderURL = newFolder.ServerRelatedURL.Substring(relatedSiteURL.Length);
                        else
                            newFolder.FolderURL = newFolder.ServerRelatedURL;
                        resList.Add(newFolder.Title, newFolder);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Queues a minor check-in with an empty comment. Exceptions while queuing are ignored. The
        /// result is false when authentication fails or ExecuteQuery throws, for example because
        /// the file is not checked out.
        /// </summary>
        public bool CheckInItem(string siteURL, string serverRelatedDocumentURL, bool useFormsAuth)
        {
            try
            {
                using (var clientContext = new ClientContext(siteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                    {
                        throw new System.ApplicationException("Authentication error");
                    }
                    Web web = clientContext.Web;
                    Microsoft.SharePoint.Client.File oFile = web.GetFileByServerRelativeUrl(serverRelatedDocumentURL);
                    clientContext.Load(oFile);
                    try
                    {
                        oFile.CheckIn("", CheckinType.MinorCheckIn);
                    }
                    catch
                    {

                    }
                    clientContext.ExecuteQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns an XML list of a library's user-editable fields. The root FIELDS always starts
        /// with an ERROR element, which stays empty unless an exception occurred. Each FIELD holds
        /// TITLE, INNERNAME and TYPE (DATE, NUM or STRING). The method returns null when
        /// authentication fails.
        /// </summary>
        public XmlDocument GetLibraryFields(string siteURL, Guid listID, bool useFormsAuth, SharePointAuthenticationOptions authOptions)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.CreateElement("FIELDS");
            doc.AppendChild(root);
            XmlNode node = doc.CreateElement("ERROR");
            root.AppendChild(node);
            try
            {
                using (var clientContext = new ClientContext(siteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth)) return null;
                    List lib = clientContext.Web.Lists.GetById(listID);
                    clientContext.Load(lib.Fields);
                    clientContext.ExecuteQuery();
                    foreach (var field in lib.Fields)
                    {
                        // Hidden fields, Title, Modified, Created and internal names starting with
                        // "_" are left out.
                        if ((!field.Hidden) && (field.InternalName != "Title") && (field.InternalName != "Modified") && (field.InternalName != "Created")
                            && !field.InternalName.StartsWith("_"))
                        {
                            // Only Text, DateTime, Choice, Number and Currency fields are listed.
                            // Choice and Text both map to STRING.
                            switch (field.FieldTypeKind)
                            {
                                case FieldType.Text:
                                case FieldType.DateTime:
                                case FieldType.Choice:
                                case FieldType.Number:
                                case FieldType.Currency:
                                    {
                                        XmlNode nodeF = doc.CreateElement("FIELD");
                                        root.AppendChild(nodeF);
                                        XmlNode nodeN = doc.CreateElement("TITLE");
                                        nodeN.InnerText = field.Title;
                                        nodeF.AppendChild(nodeN);
                                        nodeN = doc.CreateElement("INNERNAME");
                                        nodeN.InnerText = field.InternalName;
                                        nodeF.AppendChild(nodeN);
                                        nodeN = doc.CreateElement("TYPE");
                                        switch (field.FieldTypeKind)
                                        {
                                            case FieldType.DateTime:
                                                nodeN.InnerText = "DATE";
                                                break;
                                            case FieldType.Number:
                                            case FieldType.Currency:
                                                nodeN.InnerText = "NUM";
                                                break;
                                            default:
                                                nodeN.InnerText = "STRING";
                                                break;
                                        }
                                        nodeF.AppendChild(nodeN);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Fields added before the exception stay in the document, after the filled-in
                // ERROR element.
                node.InnerText = e.Message;
            }
            return doc;
        }

        /// <summary>
        /// Deletes the template item whose TemplateDisplayName equals displayName from the
        /// templates library on the site collection's root web. It returns false when the library
        /// or the item is missing. Authentication failure throws.
        /// </summary>
        public bool ServerTemplateDelete(string siteURL, string displayName, bool useFormsAuth)
        {
            using (var clientContext = new ClientContext(siteURL))
            {
                //Authenticate
                if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                {
                    throw new System.ApplicationException("Authentication error");
                }
                //Get site
                Site site = clientContext.Site;
                Web web = site.RootWeb;
                List list = null;
                try
                {
                    list = web.Lists.GetByTitle("Lorlevo OCR Templates");
                    clientContext.Load(list);
                    clientContext.ExecuteQuery();
                }
                catch
                {
                    return false;
                }
                CamlQuery camlQuery = new CamlQuery();
                // SecurityElement.Escape turns XML-special characters in the name into entities,
                // so the CAML stays well-formed. RowLimit 1 means only the first matching item is
                // deleted.
                camlQuery.ViewXml = "<View><ViewFields><FieldRef Name=\"TemplateDisplayName\" /><FieldRef Name=\"Comment\" /></ViewFields>" +
                    "<Query><Where><Eq><FieldRef Name='TemplateDisplayName'/><Value Type='Text'>" + System.Security.SecurityElement.Escape(displayName) + "</Value></Eq></Where></Query><RowLimit>1</RowLimit></View>";
                ListItemCollection items = list.GetItems(camlQuery);
                clientContext.Load(items);
                clientContext.ExecuteQuery();
                if (items.Count == 0) return false;
                ListItem listItem = items[0];
                listItem.DeleteObject();
                clientContext.ExecuteQuery();
                return true;
            }
        }

        /// <summary>
        /// Copies the characters into a new SecureString. The input must not be null; an empty
        /// string gives an empty SecureString.
        /// </summary>
        public System.Security.SecureString convertToSecureString(string strPassword)
        {
            var secureStr = new System.Security.SecureString();
            if (strPassword.Length > 0)
            {
                foreach (var c in strPassword.ToCharArray()) secureStr.AppendChar(c);
            }
            return secureStr;
        }

        /// <summary>
        /// Authenticates a context before the public operations use it. Detection is run with
        /// siteURL as both URLs, and it may show dialogs again on every call. The completion hook
        /// can veto the result by throwing. Then cookies or credentials are attached to the
        /// context. Returns false when detection fails or throws.
        /// </summary>
        private bool AuthenticateClientContext(string siteURL, ClientContext clientContext, bool useFormsAuth)
        {
            AuthenticationData authData;
            try
            {
                authData = DetectAuthenticationMethod(siteURL, siteURL, useFormsAuth);
                if (!authData.Authenticated)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            if (OnAuthenticationCompleted != null)
            {
                string res = OnAuthenticationCompleted(authData.CurrentAuthentication);
                // The hook's exception is not caught here, so it reaches the public caller, unlike
                // detection failures, which give false.
                if ((res != "") && (res != "OK"))
                {
                    authData.Authenticated = false;
                    throw new ApplicationException(res);
                }
            }

            switch (authData.CurrentAuthentication)
            {
                case AuthenticationType.atClaimsAuthentication:
                case AuthenticationType.atFormsAuthentication:
                    {
                        try
                        {
                            // Each request of the context gets the detected cookie container, for
                            // claims and forms sessions alike.
                            clientContext.ExecutingWebRequest += delegate (object sender, WebRequestEventArgs e)
                            {
                                e.WebRequestExecutor.WebRequest.CookieContainer = authData.Cookies;
                            };
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                        break;
                    }
                default:
                    {
                        // Credentials can be null if detection succeeded without setting any, and
                        // the context then sends requests without them.
                        clientContext.AuthenticationMode = ClientAuthenticationMode.Default;
                        clientContext.Credentials = authData.Credentials;
                        break;
                    }
            }
            return true;
        }

        /// <summary>
        /// Reports whether an item with the given TemplateDisplayName exists in the templates
        /// library of the root web. It returns false when the library is missing and throws when
        /// authentication fails.
        /// </summary>
        public bool ServerTemplateExists(string siteURL, string displayName, bool useFormsAuth)
        {
            using (var clientContext = new ClientContext(siteURL))
            {
                //Authenticate
                if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                {
                    throw new System.ApplicationException("Authentication error");
                }
                //Get site
                Site site = clientContext.Site;
                Web web = site.RootWeb;
                List list = null;
                try
                {
                    list = web.Lists.GetByTitle("Lorlevo OCR Templates");
                    clientContext.Load(list);
                    clientContext.ExecuteQuery();
                }
                catch
                {
                    return false;
                }
                CamlQuery camlQuery = new CamlQuery();
                camlQuery.ViewXml = "<View><ViewFields><FieldRef Name=\"TemplateDisplayName\" /><FieldRef Name=\"Comment\" /></ViewFields>" +
                    "<Query><Where><Eq><FieldRef Name='TemplateDisplayName'/><Value Type='Text'>" + System.Security.SecurityElement.Escape(displayName) + "</Value></Eq></Where></Query><RowLimit>1</RowLimit></View>";
                ListItemCollection items = list.GetItems(camlQuery);
                clientContext.Load(items);
                clientContext.ExecuteQuery();
                return items.Count > 0;
            }
        }

        /// <summary>
        /// Saves an XML template as a file in the templates library of the root web, creating the
        /// library and its three text fields if it is missing. Any item with the same display name
        /// is deleted first. It then uploads the file, overwriting one with the same file name, and
        /// sets TemplateDisplayName, Comment and Library (the list ID) on the new item. Returns
        /// "OK" or the error text.
        /// </summary>
        public string ServerTemplateSave(string siteURL, string listID, string displayName, string description, string templateName, string xmlTemplate, bool useFormsAuth)
        {
            try
            {
                using (var clientContext = new ClientContext(siteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                    {
                        throw new System.ApplicationException("Authentication error");
                    }
                    //Get site
                    Site site = clientContext.Site;
                    Web web = site.RootWeb;
                    clientContext.Load(web);
                    clientContext.ExecuteQuery();
                    string pathToSave = web.ServerRelativeUrl;
                    if (!pathToSave.EndsWith("/")) pathToSave += "/";
                    // The path is relative to the root web. For root "/", it gives "/Lorlevo OCR
                    // Templates/name.xml". This assumes the library's URL equals its title.
                    pathToSave = pathToSave + "Lorlevo OCR Templates/" + templateName;
                    //Get or create list "Lorlevo OCR Templates" in site
                    List list = null;
                    try
                    {
                        list = web.Lists.GetByTitle("Lorlevo OCR Templates");
                        clientContext.Load(list);
                        clientContext.ExecuteQuery();
                    }
                    catch
                    {
                        // Runs only when the lookup by title threw, which usually means the
                        // library does not exist yet.
                        ListCreationInformation info = new ListCreationInformation();
                        info.Title = "Lorlevo OCR Templates";
                        info.TemplateType = (int)ListTemplateType.DocumentLibrary;
                        List newList = web.Lists.Add(info);
                        try
                        {
                            clientContext.ExecuteQuery();
                        }
                        catch
                        {
                            return "Cannot create list 'Lorlevo OCR Templates'. Create this list according to instructions from the Administrator and User Guide";
                        }
                        //Add required fields
                        newList.Fields.AddFieldAsXml("<Field DisplayName='Library' Type='Text' />", true, AddFieldOptions.DefaultValue);
                        newList.Fields.AddFieldAsXml("<Field DisplayName='TemplateDisplayName' Type='Text' />", true, AddFieldOptions.DefaultValue);
                        newList.Fields.AddFieldAsXml("<Field DisplayName='Comment' Type='Note' NumLines='6' RichText='FALSE' />", true, AddFieldOptions.DefaultValue);
                        try
                        {
                            clientContext.ExecuteQuery();
                        }
                        catch (Exception e)
                        {
                            return "Cannot add required fields to list 'Lorlevo OCR Templates': " + e.Message;
                        }
                    }
                    //Check if the same exists
                    CamlQuery camlQuery = new CamlQuery();
                    camlQuery.ViewXml = "<View><ViewFields><FieldRef Name=\"TemplateDisplayName\" /><FieldRef Name=\"Comment\" /></ViewFields>" +
                        "<Query><Where><Eq><FieldRef Name='TemplateDisplayName'/><Value Type='Text'>" + System.Security.SecurityElement.Escape(displayName) + "</Value></Eq></Where></Query><RowLimit>1</RowLimit></View>";
                    ListItemCollection items = list.GetItems(camlQuery);
                    clientContext.Load(items);
                    clientContext.ExecuteQuery();
                    // Deleting the earlier item makes the display name unique again, even when the
                    // new file name differs from the old one.
                    if (items.Count > 0)
                    {
                        ListItem listItem = items[0];
                        listItem.DeleteObject();
                        clientContext.ExecuteQuery();
                    }
                    //Upload file
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // StreamWriter writes UTF-8 by default. Flush and the reset to position 0
                        // are both needed, so that SaveBinaryDirect sends the whole text from the
                        // start.
                        StreamWriter sw = new StreamWriter(ms);
                        sw.Write(xmlTemplate);
                        sw.Flush();
                        ms.Position = 0;
                        Microsoft.SharePoint.Client.File.SaveBinaryDirect(clientContext, pathToSave, ms, true);
                    }
                    //Get item 
                    var file = web.GetFileByServerRelativeUrl(pathToSave);
                    clientContext.Load(file);
                    clientContext.ExecuteQuery();
                    file.ListItemAllFields["TemplateDisplayName"] = displayName;
                    file.ListItemAllFields["Comment"] = description;
                    file.ListItemAllFields["Library"] = listID;
                    file.ListItemAllFields.Update();
                    clientContext.ExecuteQuery();
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
            return "OK";
        }

        /// <summary>
        /// Appends template groups to lstZoneOCR. The first group holds templates tagged with
        /// listID. The second holds site-wide templates, whose Library field is empty. All errors
        /// are swallowed, and a missing library adds nothing.
        /// </summary>
        public void ServerTemplatesGet(string siteURL, string listID, List<ZoneOCRTemplates> lstZoneOCR, bool useFormsAuth)
        {
            try
            {
                using (var clientContext = new ClientContext(siteURL))
                {
                    //Authenticate
                    if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                    {
                        throw new System.ApplicationException("Authentication error");
                    }
                    //Get site
                    Site site = clientContext.Site;
                    Web web = site.RootWeb;
                    List list = null;
                    try
                    {
                        list = web.Lists.GetByTitle("Lorlevo OCR Templates");
                        clientContext.Load(list);
                        clientContext.ExecuteQuery();
                    }
                    catch
                    {
                        return;
                    }
                    //Add items for current library
                    ZoneOCRTemplates item = new ZoneOCRTemplates();
                    item.Category = ZoneTemplateSource.SPSSettings;
                    lstZoneOCR.Add(item);
                    // With an empty listID no library templates are fetched, and the empty first
                    // group is reused below for the site-wide templates.
                    if (!string.IsNullOrEmpty(listID))
                        FillSharePointTemplates(clientContext, list, "<View><ViewFields><FieldRef Name=\"TemplateDisplayName\" /><FieldRef Name=\"Comment\" /></ViewFields>" +
                            "<Query><Where><Eq><FieldRef Name='Library'/><Value Type='Text'>" + System.Security.SecurityElement.Escape(listID) + "</Value></Eq></Where></Query><OrderBy>" +
                            "<FieldRef Name=\"TemplateDisplayName\" /></OrderBy><RowLimit>100</RowLimit></View>", item.Category, item.Templates);
                    //Add items for other libraries
                    if (item.Templates.Count > 0)
                    {
                        item = new ZoneOCRTemplates();
                        lstZoneOCR.Add(item);
                    }
                    item.Category = ZoneTemplateSource.SiteSettings;
                    FillSharePointTemplates(clientContext, list, "<View><ViewFields><FieldRef Name=\"TemplateDisplayName\" /><FieldRef Name=\"Comment\" /></ViewFields>" +
                        "<Query><Where><IsNull><FieldRef Name='Library' /></IsNull></Where></Query><OrderBy>" +
                        "<FieldRef Name=\"TemplateDisplayName\" /></OrderBy><RowLimit>100</RowLimit></View>", item.Category, item.Templates);
                    // The group is removed when the site-wide query also found nothing.
                    if (item.Templates.Count == 0) lstZoneOCR.Remove(item);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Downloads one item's file into destinationPath under the item's file name and returns
        /// its location data. Custom1 holds the local file path, and stays unset when the name
        /// cannot be read, the extension is not allowed, or the file cannot be opened.
        /// Authentication always runs without forms authentication, and its failure throws.
        /// </summary>
        public SharePointData DownloadDocumentById(string siteURL, Guid lstID, string destinationPath, List<string> allowedExtensions, int itemId)
        {
            SharePointData res = new SharePointData();
            string resFile = "";
            using (var clientContext = new ClientContext(siteURL))
            {
                //Authenticate
                if (!AuthenticateClientContext(siteURL, clientContext, false))
                {
                    throw new System.ApplicationException("Authentication error");
                }
                Web web = clientContext.Web;
                List list = web.Lists.GetById(lstID);
                clientContext.Load(web);
                clientContext.Load(list);
                clientContext.Load(list.RootFolder);
                clientContext.ExecuteQuery();
                res.ServerURL = siteURL;
                res.SiteURL = siteURL;
                ListItem listItem = list.GetItemById(itemId);
                clientContext.Load(listItem);
                clientContext.ExecuteQuery();
                string title = "";
                try
                {
                    // FileLeafRef holds the item's file name. If it cannot be read, an empty
                    // result is returned.
                    title = listItem["FileLeafRef"].ToString();
                }
                catch
                {
                    return res;
                }

                // The lower-cased extension, with its dot, must appear in allowedExtensions, so
                // entries must look like ".pdf". A null list allows every extension.
                if ((allowedExtensions != null) && (!allowedExtensions.Contains(Path.GetExtension(title).ToLower()))) return res;
                File file = listItem.File;
                clientContext.Load(file);
                ClientResult<Stream> stream = file.OpenBinaryStream();
                try
                {
                    clientContext.ExecuteQuery();
                }
                catch
                {
                    return res;
                }
                // FolderURL is the library's last URL segment plus the file's subfolder path. For
                // root "/sites/a/Shared Documents" and file "/sites/a/Shared Documents/Sub/x.pdf",
                // the remainder "/Sub/x.pdf" is cut to "/Sub", giving "Shared Documents/Sub". A
                // file in the root gives "Shared Documents".
                string[] frdpath = list.RootFolder.ServerRelativeUrl.Split(new char[] { '/' });
                res.FolderURL = frdpath[frdpath.Length - 1];
                string frurl = file.ServerRelativeUrl.Substring(list.RootFolder.ServerRelativeUrl.Length);
                int idx = frurl.LastIndexOf(@"/");
                frurl = frurl.Substring(0, idx);
                res.FolderURL = res.FolderURL + frurl;
                resFile = Path.Combine(destinationPath, title);
                // FileMode.Create replaces a local file of the same name without asking.
                using (var fileStream = new FileStream(resFile, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // The buffer is sized from the stream's Length, and a single Read call is
                    // expected to fill it.
                    byte[] buffer = new byte[stream.Value.Length];
                    stream.Value.Read(buffer, 0, (int)stream.Value.Length);
                    fileStream.Write(buffer, 0, buffer.Length);
                    stream.Value.Close();
                    fileStream.Flush();
                }
            }
            res.Custom1 = resFile;

            return res;
        }

        /// <summary>
        /// Downloads up to maxCount items of the library (all folders, in ID order) into
        /// destinationPath, one DownloadDocumentById call each, and returns those that gave a file.
        /// </summary>
        public List<SharePointData> DownloadDocuments(string siteURL, Guid lstID, string destinationPath, List<string> allowedExtensions, bool useFormsAuth, int maxCount)
        {
            List<SharePointData> res = new List<SharePointData>();
            List<int> ids = new List<int>();
            using (var clientContext = new ClientContext(siteURL))
            {
                //Authenticate
                if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                {
                    throw new System.ApplicationException("Authentication error");
                }
                List list = clientContext.Web.Lists.GetById(lstID);
                CamlQuery camlQuery = new CamlQuery();
                // RecursiveAll includes items in subfolders and the folder items themselves. Items
                // are sorted by ID, and maxCount becomes the RowLimit.
                camlQuery.ViewXml = "<View Scope=\"RecursiveAll\"><Query><OrderBy><FieldRef Name=\"ID\" /></OrderBy></Query><RowLimit>" + maxCount.ToString() + "</RowLimit></View>";
                ListItemCollection items = list.GetItems(camlQuery);
                clientContext.Load(items);
                clientContext.ExecuteQuery();
                // Only the IDs are collected here. Each download then opens its own context and
                // authenticates again.
                foreach (ListItem item in items) ids.Add(item.Id);
            }
            foreach (int id in ids)
            {
                SharePointData data = DownloadDocumentById(siteURL, lstID, destinationPath, allowedExtensions, id);
                // Items that gave no file, including skipped or failed ones, are left out of the
                // result.
                if (!string.IsNullOrEmpty(data.Custom1)) res.Add(data);
            }
            return res;
        }

        /// <summary>
        /// Reads a template file by file name from the templates library of the root web and parses
        /// it as XML. A missing file or invalid XML throws.
        /// </summary>
        public XmlDocument ServerTemplateByFileName(string siteURL, string fileName, bool useFormsAuth)
        {
            XmlDocument res = new XmlDocument();
            using (var clientContext = new ClientContext(siteURL))
            {

                //Authenticate
                if (!AuthenticateClientContext(siteURL, clientContext, useFormsAuth))
                {
                    throw new System.ApplicationException("Authentication error");
                }
                //Get site
                Site site = clientContext.Site;
                Web web = site.RootWeb;
                clientContext.Load(web);
                clientContext.ExecuteQuery();
                string pathToSave = web.ServerRelativeUrl;
                if (!pathToSave.EndsWith("/")) pathToSave += "/";
                pathToSave = pathToSave + "Lorlevo OCR Templates/" + fileName;
                // OpenBinaryDirect downloads the file in its own request, separate from
                // ExecuteQuery batches.
                FileInformation sourcefileinfo = File.OpenBinaryDirect(clientContext, pathToSave);
                using (StreamReader strReader = new StreamReader(sourcefileinfo.Stream))
                {
                    res.LoadXml(strReader.ReadToEnd());
                }
            }
            return res;
        }

        /// <summary>
        /// Runs the given CAML view on the templates library and appends one TemplateDefinition per
        /// item, tagged with Category. TemplateDisplayName and Comment may be missing, but
        /// FileLeafRef must be present.
        /// </summary>
        private void FillSharePointTemplates(ClientContext clientContext, List templatesList, string sViewXml, ZoneTemplateSource Category, List<TemplateDefinition> lstRes)
        {
            CamlQuery camlQuery = new CamlQuery();
            camlQuery.ViewXml = sViewXml;
            ListItemCollection items = templatesList.GetItems(camlQuery);
            clientContext.Load(items);
            clientContext.ExecuteQuery();
            foreach (ListItem item in items)
            {
                TemplateDefinition template = new TemplateDefinition();
                if (item["TemplateDisplayName"] != null) template.Title = item["TemplateDisplayName"].ToString();
                if (item["Comment"] != null) template.Comment = item["Comment"].ToString();
                template.Category = Category;
                template.FileName = item["FileLeafRef"].ToString();
                lstRes.Add(template);
            }
        }

        #endregion
        /// <summary>
        /// Turns on logging only when a "log.txt" file exists in the assembly's folder, and creates
        /// a "log" subfolder there for the log files. Any error leaves logging off.
        /// </summary>
        private void SetLogStatus()
        {
            try
            {
                string dll = Assembly.GetExecutingAssembly().CodeBase;
                dll = dll.Substring(8).Replace(@"/", @"\");
                dll = dll.Substring(0, dll.LastIndexOf(@"\"));
                if (System.IO.File.Exists(dll + @"\log.txt"))
                {
                    dll = dll + @"\log\";
                    if (!Directory.Exists(dll))
                        Directory.CreateDirectory(dll);
                    mLogPath = dll;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Appends one time-stamped line to the current day's log file. It does nothing while
        /// logging is off, and it ignores any I/O error, so logging never breaks the calling
        /// operation.
        /// </summary>
        public void WriteToLog(string info)
        {
            if (mLogPath == "") return;
            try
            {
                DateTime now = DateTime.Now;
                // The file name is the year, month and day joined without zero padding, followed
                // by ".log".
                string FileName = mLogPath + now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + @".log";
                // FileShare.ReadWrite lets the log be read or appended to by others while this
                // line is written.
                FileStream fs = new FileStream(FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(DateTime.Now.ToString() + @":  SPSHelper: " + info);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {

            }
        }
    }
}
