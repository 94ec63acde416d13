/*
 * Builds a store folder of XML descriptor files and starts SharePointServer.exe under mono on that
 * store and a free loopback port. It waits until the server answers before any test of the class
 * runs. Sites are marked by _site.xml and lists by _list.xml carrying their field definitions;
 * users sit in _users.xml at the root, and folders are plain directories. Dispose stops the server
 * and deletes the store.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace eDocStation.Tests
{
    /// <summary>
    /// Builds a store folder in the temp folder and runs the SharePoint stand-in server on a free
    /// port of 127.0.0.1 for the tests of one class; the client object model stand-in in this
    /// process reads the same store through SPSTUB_STORE.
    /// Store: root site "Home" with the library "Shared Documents" (title "Documents", folders
    /// Invoices, Archive, Forms), the library "Contracts" (forced check-out), a hidden library, a
    /// list that is not a library, and the site /sites/secure that requires a user (alice/Secret1).
    /// </summary>
    public class SharePointFixture : IDisposable
    {
        /// <summary>
        /// Root of the store; SPSTUB_STORE is set to the same path.
        /// </summary>
        public readonly string Store;
        /// <summary>
        /// Has no trailing slash, so tests append paths that start with '/'.
        /// </summary>
        public readonly string BaseUrl;
        /// <summary>
        /// The ids are new for each fixture; tests compare them with ids returned by SPSHelper.
        /// </summary>
        public readonly Guid DocumentsId = Guid.NewGuid();
        public readonly Guid ContractsId = Guid.NewGuid();
        private Process mServer;

        public SharePointFixture()
        {
            Store = Path.Combine(Path.GetTempPath(), "spstore-" + Guid.NewGuid().ToString("N"));
            // Must run first: Path.Combine with an empty path gives Store itself, so this creates
            // the store folder that the _users.xml write needs.
            Site("", "Home", false);
            System.IO.File.WriteAllText(Path.Combine(Store, "_users.xml"), "<Users><User Name=\"alice\" Password=\"Secret1\"/></Users>");
            // The field order here is the order the field-listing test expects back.
            List("Shared Documents", DocumentsId, "Documents", 101, false, false,
                Field("Title", "Title", "Text") + Field("Customer", "Customer name", "Text") + Field("Amount", "Amount", "Number") +
                Field("DocDate", "Document date", "DateTime") + Field("Status", "Status", "Choice") + Field("Price", "Price", "Currency") +
                Field("Link", "Link", "URL") + Field("Ref", "Reference", "Lookup") + Field("Approved", "Approved", "Boolean") +
                Field("Secret", "Secret", "Text", true) + Field("_Internal", "Internal", "Text") + Field("OCR", "OCR", "Boolean"));
            // CreateDirectory also creates the missing Invoices folder on the way to 2024.
            Directory.CreateDirectory(Path.Combine(Store, "Shared Documents", "Invoices", "2024"));
            Directory.CreateDirectory(Path.Combine(Store, "Shared Documents", "Archive"));
            Directory.CreateDirectory(Path.Combine(Store, "Shared Documents", "Forms"));
            // Only Contracts gets the ForceCheckout attribute.
            List("Contracts", ContractsId, "Contracts", 101, false, true, Field("Title", "Title", "Text"));
            // Hidden Lib is a library marked hidden, while Tasks uses BaseTemplate 107 instead of
            // 101.
            List("Hidden Lib", Guid.NewGuid(), "Hidden Lib", 101, true, false, "");
            List("Tasks", Guid.NewGuid(), "Tasks", 107, false, false, "");
            Site("sites/secure", "Secure", true);
            // The secure site has its own library, nested under the site's folder.
            List("sites/secure/Shared Documents", Guid.NewGuid(), "Documents", 101, false, false, Field("Title", "Title", "Text"));

            int port;
            // Binding to port 0 makes the operating system pick a free port; the probe is stopped
            // before the server binds that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            // Set before the server starts; this is process-wide, so code in this test process
            // sees the same store.
            Environment.SetEnvironmentVariable("SPSTUB_STORE", Store);

            string exe = Path.Combine(Path.GetDirectoryName(typeof(SharePointFixture).Assembly.Location), "SharePointServer.exe");
            // The arguments are the quoted store path, then the port.
            mServer = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + Store + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Empty handlers with asynchronous reading drain both redirected streams, so the
            // server does not block on a full pipe.
            mServer.OutputDataReceived += (s, e) => { };
            mServer.ErrorDataReceived += (s, e) => { };
            mServer.BeginOutputReadLine();
            mServer.BeginErrorReadLine();
            // Ready once the root site answers.
            for (int i = 0; i < 100; i++)
            {
                // Up to 100 attempts 200 ms apart, each with a 1 s request timeout.
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseUrl + "/");
                    request.Timeout = 1000;
                    // GetResponse throws WebException on a refused connection or an error status,
                    // so only a successful answer from the root site ends the wait.
                    using (request.GetResponse()) return;
                }
                catch (WebException)
                {
                    Thread.Sleep(200);
                }
            }
            // The constructor throws, so xUnit fails every test of the class.
            throw new InvalidOperationException("The SharePoint stand-in server did not start.");
        }

        private void Site(string path, string title, bool requireUser)
        {
            string dir = Path.Combine(Store, path);
            Directory.CreateDirectory(dir);
            // The site id is a new GUID in "B" form (with braces), and RequireUser is written as
            // "true" or "false".
            System.IO.File.WriteAllText(Path.Combine(dir, "_site.xml"),
                "<Site Title=\"" + title + "\" Id=\"" + Guid.NewGuid().ToString("B") + "\" RequireUser=\"" + (requireUser ? "true" : "false") + "\"/>");
        }

        private void List(string path, Guid id, string title, int baseTemplate, bool hidden, bool forceCheckout, string fields)
        {
            string dir = Path.Combine(Store, path);
            Directory.CreateDirectory(dir);
            // The ForceCheckout attribute is written only when it is true; the fields string goes
            // in unchanged as child elements.
            System.IO.File.WriteAllText(Path.Combine(dir, "_list.xml"),
                "<List Id=\"" + id.ToString("B") + "\" Title=\"" + title + "\" BaseTemplate=\"" + baseTemplate + "\" Hidden=\"" + (hidden ? "true" : "false") + "\"" +
                (forceCheckout ? " ForceCheckout=\"true\"" : "") + ">" + fields + "</List>");
        }

        private static string Field(string name, string title, string type, bool hidden = false)
        {
            // Hidden is always written, as "true" or "false".
            return "<Field InternalName=\"" + name + "\" Title=\"" + title + "\" Type=\"" + type + "\" Hidden=\"" + (hidden ? "true" : "false") + "\"/>";
        }

        public void Dispose()
        {
            try
            {
                // Kill is skipped if the server has already exited; any exception from Kill or
                // WaitForExit is ignored.
                if (!mServer.HasExited) mServer.Kill();
                mServer.WaitForExit(5000);
            }
            catch { }
            // Deletes the store recursively; failures are ignored so Dispose never throws.
            try { Directory.Delete(Store, true); } catch { }
        }
    }
}
