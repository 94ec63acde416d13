/*
 * Compiles and renders the scan.aspx layouts page inside an ASP.NET application domain built in a
 * temp folder, then checks the hidden inputs LorlevoScanControl writes for each licence state. The
 * Host fixture copies the needed assemblies, the page and a web.config naming the log folder, and
 * builds a SharePoint store from site and list sidecar XML files. It then creates PageHost in the
 * new domain. Render sets SPSTUB_STORE and SPSTUB_PORT around each request, because the
 * environment is shared by every domain in the process. PageHost.Render builds the HttpContext,
 * can put a licence state into view state, and returns the response text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using Lorlevo.Helper;
using Lorlevo.SharePoint.Features;
using Xunit;

namespace eDocStation.Tests
{
    // Renders 006's layouts page "scan" (scan.aspx compiled by ASP.NET, hosting LorlevoScanControl) in an ASP.NET
    // application domain, over a SharePoint store made here: root site, site "sites/a" with the library
    // "Shared Documents" and its folder "Sub".
    public class ScanControlTests : IClassFixture<ScanControlTests.Host>
    {
        /// <summary>
        /// Matches the Id written into the library's _list.xml, without the braces, and is passed
        /// as ListId in every query.
        /// </summary>
        private const string ListId = "44444444-2222-2222-2222-222222222222";
        private const string Page = "sites/a/_layouts/VelneTix/scan.aspx";
        private readonly Host host;

        public ScanControlTests(Host host)
        {
            this.host = host;
        }

        [Fact]
        public void RefusedLicenceRendersTheInvalidLicenceMessage()
        {
            // With no licence state put into view state, the page shows the invalid-licence
            // message and no tbSite input.
            string html = host.Render(Page, "ListId=" + ListId + "&type=S", null);
            Assert.Contains("Invalid license.", html);
            Assert.DoesNotContain("tbSite", html);
        }

        [Fact]
        public void ExpiredTrialRendersTheExpiryMessage()
        {
            string html = host.Render(Page, "ListId=" + ListId + "&type=S", LicState.TRIAL_EXPIRED);
            Assert.Contains("Trial period expired.", html);
            Assert.DoesNotContain("tbSite", html);
        }

        [Fact]
        public void RegisteredRendersSiteListRootFolderAndScanType()
        {
            string html = host.Render(Page, "ListId=" + ListId + "&type=S", LicState.REGISTERED);
            // The site URL takes its port from SPSTUB_PORT; the folder is the library name
            // relative to the site, URL-encoded, so its space becomes "+".
            Assert.Equal("http://127.0.0.1:45004/sites/a", Hidden(html, "tbSite"));
            Assert.Equal("Shared+Documents", Hidden(html, "tbFolder"));
            Assert.Equal(ListId, Hidden(html, "tbListId"));
            Assert.Equal("S", Hidden(html, "tbScanType"));
            Assert.DoesNotContain("TRIAL VERSION", html);
        }

        [Fact]
        public void TrialTakesTheRootFolderOfTheRequestAndShowsTheTrialLine()
        {
            // rootfolder gives the server-relative folder; the expected value drops "/sites/a/"
            // and encodes the rest, "/" becoming "%2f".
            string html = host.Render(Page, "ListId=" + ListId + "&type=M&rootfolder=" +
                HttpUtility.UrlEncode("/sites/a/Shared Documents/Sub"), LicState.TRIAL);
            Assert.Equal("Shared+Documents%2fSub", Hidden(html, "tbFolder"));
            Assert.Equal("M", Hidden(html, "tbScanType"));
            Assert.Contains("TRIAL VERSION", html);
        }

        [Fact]
        public void LogIsWrittenToTheFolderLorlevoScanLogNames()
        {
            // WriteToLog runs in the application domain, where the web.config setting
            // LorlevoScanLog names the log folder.
            host.Pages.WriteToLog("scan started");
            Assert.Contains("scan started", File.ReadAllText(Path.Combine(host.Log, "websioscan.log")));
        }

        private static string Hidden(string html, string name)
        {
            // Takes the first input tag whose class is exactly name and returns its value
            // HTML-decoded but still URL-encoded; with no such tag, both matches are empty and ""
            // comes back.
            string tag = Regex.Match(html, "<input[^>]*class=\"" + name + "\"[^>]*>").Value;
            return HttpUtility.HtmlDecode(Regex.Match(tag, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        public class Host : IDisposable
        {
            private readonly string root = Path.Combine(Path.GetTempPath(), "scanpage-" + Guid.NewGuid().ToString("N"));
            private readonly string store;
            public readonly string Log;
            public readonly PageHost Pages;

            public Host()
            {
                // CreateApplicationHost loads PageHost from the application's bin folder, so the
                // test assembly and the assemblies it uses are copied there.
                string bin = Path.GetDirectoryName(typeof(Host).Assembly.Location);
                string app = Path.Combine(root, "app");
                Directory.CreateDirectory(Path.Combine(app, "bin"));
                Directory.CreateDirectory(Path.Combine(app, "_layouts", "VelneTix"));
                foreach (string file in new[] { "eDocStation.Tests.dll", "Lorlevo.dll", "Microsoft.SharePoint.dll", "LorlevoServerUtilities.dll", "AspNetHost.exe" })
                    File.Copy(Path.Combine(bin, file), Path.Combine(app, "bin", file));
                File.Copy(Path.Combine(bin, "006_Lorlevo", "scan.aspx"), Path.Combine(app, "_layouts", "VelneTix", "scan.aspx"));
                Log = Directory.CreateDirectory(Path.Combine(root, "log")).FullName;
                File.WriteAllText(Path.Combine(app, "web.config"),
                    "<configuration><appSettings><add key=\"LorlevoScanLog\" value=\"" + Log + "\" /></appSettings></configuration>");

                store = Path.Combine(root, "store");
                string library = Path.Combine(store, "sites", "a", "Shared Documents");
                Directory.CreateDirectory(Path.Combine(library, "Sub"));
                // Two sites, the root and "sites/a", are each described by a _site.xml with a new
                // id and RequireUser false.
                File.WriteAllText(Path.Combine(store, "_site.xml"), "<Site Title=\"Root\" Id=\"{" + Guid.NewGuid() + "}\" RequireUser=\"false\"/>");
                File.WriteAllText(Path.Combine(store, "sites", "a", "_site.xml"), "<Site Title=\"A\" Id=\"{" + Guid.NewGuid() + "}\" RequireUser=\"false\"/>");
                File.WriteAllText(Path.Combine(library, "_list.xml"),
                    "<List Id=\"{" + ListId + "}\" Title=\"Documents\" BaseTemplate=\"101\" Hidden=\"false\"/>");

                // Returns a remoting proxy to a PageHost that lives in the new application domain
                // rooted at app.
                Pages = (PageHost) ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", app);
            }

            public string Render(string path, string query, LicState? licState)
            {
                // Saved and restored in finally, so the variables point at this store only during
                // the request.
                string oldStore = Environment.GetEnvironmentVariable("SPSTUB_STORE");
                string oldPort = Environment.GetEnvironmentVariable("SPSTUB_PORT");
                Environment.SetEnvironmentVariable("SPSTUB_STORE", store);
                Environment.SetEnvironmentVariable("SPSTUB_PORT", "45004");
                try
                {
                    return Pages.Render(path, query, licState);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SPSTUB_STORE", oldStore);
                    Environment.SetEnvironmentVariable("SPSTUB_PORT", oldPort);
                }
            }

            public void Dispose()
            {
                // A failing delete is ignored.
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }
    }

    // Runs in the ASP.NET application's domain.
    public class PageHost : MarshalByRefObject
    {
        // One request for the page; licState, when given, is put into the control's view state before it is built.
        public string Render(string path, string query, LicState? licState)
        {
            var output = new StringWriter();
            // AspNetHost.Request supplies the path and query and writes the response into output.
            var context = new HttpContext(new AspNetHost.Request(path, query, output));
            // Set so that code reading HttpContext.Current during the request finds this context.
            HttpContext.Current = context;
            var page = (Page) PageParser.GetCompiledPageInstance("~/_layouts/VelneTix/scan.aspx",
                Path.Combine(HttpRuntime.AppDomainAppPath, "_layouts", "VelneTix", "scan.aspx"), context);
            if (licState != null)
                page.Load += (s, e) => ViewState(page.FindControl("LorlevoScanControl111"))["LICSTATE"] = licState.Value;
            page.ProcessRequest(context);
            // Flush pushes the buffered response through the request into output before it is
            // read.
            context.Response.Flush();
            return output.ToString();
        }

        public void WriteToLog(string text)
        {
            typeof(LorlevoScanControl).GetMethod("WriteToLog", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new LorlevoScanControl(), new object[] { text });
        }

        private static StateBag ViewState(Control control)
        {
            // ViewState is a protected property of Control, so it is read through reflection.
            return (StateBag) typeof(Control).GetProperty("ViewState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
        }

        public override object InitializeLifetimeService()
        {
            // A null lease keeps the proxy usable for the fixture's whole life instead of letting
            // remoting expire it.
            return null;
        }
    }
}
