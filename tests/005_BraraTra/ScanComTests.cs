/*
 * Drives ScanCom's public calls against the SharePoint store the shared fixture serves and a
 * folder-based CRM store named by EDOC_CRM_STORE, and checks the returned strings and what lands
 * on disk. The constructor points EDOC_CRM_STORE and XDG_CONFIG_HOME at fresh temp folders for
 * each test and creates the account record. Dispose stops the answer timer and resets the
 * variables it owns. Outside the region, the scanning calls meet the refused licence. Inside it,
 * the tests inject a licensed frmScan through ScanCom's private mNewScanForm factory, and a timer
 * closes message boxes and records their text so a test can assert that none appeared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BraraTra;
using eDocDefinitions;
using VeldeRen;
using Xunit;

namespace eDocStation.Tests
{
    /// <summary>
    /// ScanCom's calls as its host makes them, against the SharePoint stand-in (SharePointFixture)
    /// and the CRM stand-in (a store folder per test in EDOC_CRM_STORE). The licence reader refuses,
    /// so the scanning calls end at frmScan's licence check; the settings are a fresh folder per test.
    /// </summary>
    public class ScanComTests : IClassFixture<SharePointFixture>, IDisposable
    {
        /// <summary>
        /// Shared by every test of the class through IClassFixture; its Store folder holds one
        /// subfolder per library, with "_item.&lt;name&gt;.xml" sidecars beside the documents.
        /// </summary>
        private readonly SharePointFixture sp;
        private readonly string crmStore;
        private readonly string config;
        /// <summary>
        /// Value of XDG_CONFIG_HOME before this test, put back in Dispose; it may be null when the
        /// variable was unset, and setting null removes the variable again.
        /// </summary>
        private readonly string oldConfig;
        /// <summary>
        /// One id for the whole class run; the constructor recreates its record directory in each
        /// test's new CRM store, so every test starts with an empty account record.
        /// </summary>
        private static readonly Guid Account = Guid.NewGuid();

        /// <summary>
        /// xUnit builds a new instance for each test, so crmStore and config are new folders every
        /// time while sp stays the one fixture. The environment variables are process-wide, so
        /// ScanCom and frmScan read these folders without being told.
        /// </summary>
        public ScanComTests(SharePointFixture fixture)
        {
            sp = fixture;
            crmStore = NewFolder();
            Environment.SetEnvironmentVariable("EDOC_CRM_STORE", crmStore);
            // The account record has to exist as a directory; a record without one gets the "does
            // not exist" answer, as the unknown-id case shows.
            Directory.CreateDirectory(Record("account", Account));
            config = NewFolder();
            oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
        }

        /// <summary>
        /// Stops the answer timer, which LicensedScanForm may have started, and clears the feeder
        /// variable that method sets.
        /// </summary>
        public void Dispose()
        {
            answer.Dispose();
            Environment.SetEnvironmentVariable("EDOC_SCANNER_FEEDER", null);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
        }

        private static string NewFolder()
        {
            // The "N" format gives 32 hex digits without dashes, so each call gets its own folder
            // name under the temp path.
            string dir = Path.Combine(Path.GetTempPath(), "scancom-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private string Record(string entity, Guid id)
        {
            // CRM store layout is organisation, entity name, record id; every test here uses the
            // organisation "org1".
            return Path.Combine(crmStore, "org1", entity, id.ToString());
        }

        /// <summary>
        /// Writes a four-byte document whose last byte is the id cast to byte (301 becomes 45,
        /// since the cast keeps the low eight bits), plus the sidecar carrying the item id and
        /// check-out type. The library folder must already exist, since WriteAllBytes creates no
        /// directories.
        /// </summary>
        private string StoreFile(string library, string name, int id, string checkOut)
        {
            string path = Path.Combine(sp.Store, library, name);
            File.WriteAllBytes(path, new byte[] { 1, 2, 3, (byte)id });
            File.WriteAllText(Path.Combine(sp.Store, library, "_item." + name + ".xml"), "<Item Id=\"" + id + "\" CheckOutType=\"" + checkOut + "\"/>");
            return path;
        }

        private void WriteSettings(string xml)
        {
            // The file goes under "eDocStation" in the folder XDG_CONFIG_HOME names for this test,
            // which is where csSettings.LoadSettings reads it back.
            Directory.CreateDirectory(Path.Combine(config, "eDocStation"));
            File.WriteAllText(Path.Combine(config, "eDocStation", csSettings.SettingsFileName), xml);
        }

        [Fact]
        public void ScanToFilesEndsAtTheLicenceCheck()
        {
            string dir = NewFolder();
            // With the refused licence, ScanToFiles returns the message text instead of "OK", and
            // the target folder stays empty.
            Assert.Equal("Trial period expired or invalid license", new ScanCom().ScanToFiles("Web", "0", dir, "out", "text", "pdf"));
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void ScanToSharePointWithTheRefusedLicenceLandsNothing()
        {
            string[] before = Directory.GetFiles(Path.Combine(sp.Store, "Shared Documents"));
            ScanCom scanCom = new ScanCom();
            // ScanToSharePoint still answers "OK" when the licence is refused; the library's file
            // list must be unchanged, and FilesWasCreated, a string, reports "0".
            Assert.Equal("OK", scanCom.ScanToSharePoint("S", sp.BaseUrl, "/Shared Documents", sp.DocumentsId.ToString()));
            Assert.Equal(before, Directory.GetFiles(Path.Combine(sp.Store, "Shared Documents")));
            Assert.Equal("0", scanCom.FilesWasCreated);
        }

        [Fact]
        public void ScanToCRMAnnotationWritesTheRecordOrReportsAnUnknownOne()
        {
            // The record exists, so the call answers "OK" even though nothing was scanned.
            Assert.Equal("OK", new ScanCom().ScanToCRMAnnotation("S", "http://crm.local/disco", "", "org1", "account", Account.ToString()));
            // The licence check left no scanned documents: nothing attached, the properties written.
            Assert.True(File.Exists(Path.Combine(Record("account", Account), "properties.txt")));
            Assert.False(Directory.Exists(Path.Combine(Record("account", Account), "notes")));

            // A new id has no record directory in the CRM store, so the answer names that id as
            // not existing.
            Guid unknown = Guid.NewGuid();
            Assert.Equal("The account with id " + unknown + " does not exist",
                new ScanCom().ScanToCRMAnnotation("S", "http://crm.local/disco", "", "org1", "account", unknown.ToString()));
        }

        [Fact]
        public void CRMCallsNeedThePlugInBesideScanCom()
        {
            // The DLL is looked for in the folder of ScanCom's assembly; moving it aside makes
            // both CRM calls answer with the not-found text instead of "OK".
            string plugIn = Path.Combine(Path.GetDirectoryName(typeof(ScanCom).Assembly.Location), "CRMAnnotationCreator.dll");
            File.Move(plugIn, plugIn + ".away");
            try
            {
                Assert.Equal("Cannot find CRMAnnotationCreator.dll", new ScanCom().ScanToCRMAnnotation("S", "http://crm.local/disco", "", "org1", "account", Account.ToString()));
                Assert.Equal("Cannot find CRMAnnotationCreator.dll", new ScanCom().ScanToCRM2016("S", "http://crm.local/disco", "", "org1", "account", Account.ToString(), "http://crm.local/a"));
            }
            finally
            {
                // Moving it back in finally keeps the DLL in place for the other tests even when
                // an assertion fails.
                File.Move(plugIn + ".away", plugIn);
            }
        }

        [Fact]
        public void WithoutDiscoveryURLTheCRMCallsAnswerNODISCOVERYUnlessSPLASettingsGiveIt()
        {
            // With an empty discovery URL and no settings file, both CRM calls answer
            // "NODISCOVERY".
            Assert.Equal("NODISCOVERY", new ScanCom().ScanToCRMAnnotation("S", "", "", "org1", "account", Account.ToString()));
            Assert.Equal("NODISCOVERY", new ScanCom().ScanToCRM2016("S", "", "", "org1", "account", Account.ToString(), "http://crm.local/a"));

            // SPLA: the discovery URL of the settings replaces the caller's.
            WriteSettings("<Settings><CRMType>SPLA</CRMType><CRMDiscoURL>http://crm.local/disco</CRMDiscoURL></Settings>");
            // With the settings file in place, the same empty URL now reaches the record and gives
            // "OK".
            Assert.Equal("OK", new ScanCom().ScanToCRMAnnotation("S", "", "", "org1", "account", Account.ToString()));
        }

        [Fact]
        public void ScanToCRM2016ScansToTheRecordsSharePointLocation()
        {
            // sharepoint.txt holds key=value lines giving the web URL and folder of the record's
            // document location, which ScanToCRM2016 then works against.
            File.WriteAllLines(Path.Combine(Record("account", Account), "sharepoint.txt"),
                new[] { "WebURL=" + sp.BaseUrl, "FolderURL=/Shared Documents" });
            Assert.Equal("OK", new ScanCom().ScanToCRM2016("S", "http://crm.local/disco", "", "org1", "account", Account.ToString(), "http://crm.local/a"));
            Assert.True(File.Exists(Path.Combine(Record("account", Account), "properties.txt")));

            // A record without a location: the plug-in's error comes back.
            Guid other = Guid.NewGuid();
            // The contact record exists but has no sharepoint.txt, so the call fails on the
            // location rather than on the record.
            Directory.CreateDirectory(Record("contact", other));
            Assert.Equal("No SharePoint location is set for the record " + other,
                new ScanCom().ScanToCRM2016("S", "http://crm.local/disco", "", "org1", "contact", other.ToString(), "http://crm.local/c"));
        }

        [Fact]
        public void ScanToCRMWithTheRefusedLicenceUploadsNoDocument()
        {
            List<ResultDocument> resFiles = null;
            // resFiles goes in as null; Assert.Empty throws on null, so passing shows the call
            // replaced it with a list, empty because nothing was scanned.
            Assert.Equal("OK", new ScanCom().ScanToCRM("S", sp.BaseUrl, "/Shared Documents", "account", "http://crm.local/a", ref resFiles));
            Assert.Empty(resFiles);
        }

        [Fact]
        public void CheckInChecksInACheckedOutDocumentOnce()
        {
            // The sidecar marks the document as checked out ("Online"), the state the first
            // CheckIn acts on.
            StoreFile("Contracts", "signed.pdf", 301, "Online");
            ScanCom scanCom = new ScanCom();
            Assert.True(scanCom.CheckIn(sp.BaseUrl, "/Contracts/signed.pdf", false));
            // A second CheckIn of the same document answers false.
            Assert.False(scanCom.CheckIn(sp.BaseUrl, "/Contracts/signed.pdf", false));
        }

        [Fact]
        public void DownloadsFetchTheLibrarysDocuments()
        {
            string source = StoreFile("Shared Documents", "letter.pdf", 401, "None");
            string dest = NewFolder();
            // Only ".pdf" files are asked for; each SharePointData's Custom1 holds the local path
            // the file was written to.
            List<SharePointData> all = new ScanCom().DownloadFilesFromSP(sp.BaseUrl, sp.DocumentsId, dest, new List<string> { ".pdf" });
            Assert.Contains(Path.Combine(dest, "letter.pdf"), all.Select(d => d.Custom1));
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(Path.Combine(dest, "letter.pdf")));

            string dest2 = NewFolder();
            // 401 is the Id in letter.pdf's sidecar, so by id only that item is fetched, into a
            // second folder.
            SharePointData one = new ScanCom().DownloadFilesFromSPById(sp.BaseUrl, sp.DocumentsId, dest2, new List<string> { ".pdf" }, 401);
            Assert.Equal(Path.Combine(dest2, "letter.pdf"), one.Custom1);
        }

        [Fact]
        public void ShowCRMDiscoverySettingsSavesTheCRMTypeAndDiscoveryURL()
        {
            int answered = 0;
            // A Windows Forms timer ticks on the UI thread, so its handler runs inside the message
            // loops of the modal dialogs that ShowCRMDiscoverySettings opens and can answer them.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Picks the first visible form not yet answered; requiring DialogResult None
                    // skips a form that was just answered but has not closed yet.
                    Form frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.DialogResult == DialogResult.None);
                    if (frm is CRMDiscoveryForm)
                    {
                        answered++;
                        // Setting DialogResult on a modal form ends its ShowDialog.
                        frm.DialogResult = DialogResult.OK;
                    }
                    else if (frm is FormSettings)
                    {
                        // cbCRMType and tbCRMDiscoURL are private fields reached through Private;
                        // clicking the accept button commits them as a user would.
                        answered++;
                        ((ComboBox)Private(frm, "cbCRMType")).SelectedItem = CRMInstallationTypeEnum.SPLA;
                        ((TextBox)Private(frm, "tbCRMDiscoURL")).Text = "http://crm.local/disco";
                        ((Button)frm.AcceptButton).PerformClick();
                    }
                };
                timer.Start();
                new ScanCom().ShowCRMDiscoverySettings();
            }
            // Exactly two answers: one for each dialog, and neither was answered twice.
            Assert.Equal(2, answered);
            // LoadSettings reads from the folder XDG_CONFIG_HOME points to, so these values come
            // from the file the settings dialog saved.
            csSettings settings = csSettings.LoadSettings();
            Assert.Equal(CRMInstallationTypeEnum.SPLA, settings.CRMType);
            Assert.Equal("http://crm.local/disco", settings.CRMDiscoURL);
        }

        private static object Private(object o, string name)
        {
            // Returns an instance non-public field by exact name; with a wrong name, GetField
            // returns null and the call throws NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        [Fact]
        public void NormalizeCRMEntityPropertiesKeepsCRMAndCommonValuesFirstFilledWins()
        {
            // Worked case: the first Customer is empty, so "ACME" with inner name "name" from the
            // second document is kept; Amount keeps 10 over 20; Title, meant for SharePoint only,
            // is dropped.
            ResultDocument first = new ResultDocument();
            first.PropertiesCollection.Properties.Add(new ExternalProperty { Name = "Customer", Value = "", Destination = PropertyDestination.pdCRM });
            first.PropertiesCollection.Properties.Add(new ExternalProperty { Name = "Amount", Value = "10", Destination = PropertyDestination.pdCommon });
            first.PropertiesCollection.Properties.Add(new ExternalProperty { Name = "Title", Value = "x", Destination = PropertyDestination.pdSharePoint });
            ResultDocument second = new ResultDocument();
            second.PropertiesCollection.Properties.Add(new ExternalProperty { Name = "Customer", Value = "ACME", InnerName = "name", Destination = PropertyDestination.pdCRM });
            second.PropertiesCollection.Properties.Add(new ExternalProperty { Name = "Amount", Value = "20", Destination = PropertyDestination.pdCommon });

            // NormalizeCRMEntityProperties is non-public, so it is found and invoked by reflection
            // with the document list as its one argument.
            MethodInfo normalize = typeof(ScanCom).GetMethod("NormalizeCRMEntityProperties", BindingFlags.Instance | BindingFlags.NonPublic);
            ExternalPropertiesCollection props = (ExternalPropertiesCollection)normalize.Invoke(new ScanCom(), new object[] { new List<ResultDocument> { first, second } });

            // Empty values and SharePoint-only properties are left out; a common property takes its
            // name as the CRM attribute; the first document's filled value stays.
            Assert.Equal(new[] { "Amount=10 (Amount)", "Customer=ACME (name)" },
                props.Properties.Select(p => p.Name + "=" + p.Value + " (" + p.InnerName + ")").OrderBy(x => x).ToArray());
        }
            #region Behind the licence check: the test's own frmScan with a tester licence for the caller

        /// <summary>
        /// Shared by LicensedScanForm and the visible test; each LicensedScanForm call adds another
        /// Tick handler, and Dispose stops the timer.
        /// </summary>
        private readonly Timer answer = new Timer { Interval = 100 };
        /// <summary>
        /// Text of each message box the timer closed; the region's tests require it to stay empty.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        /// <summary>
        /// A main window whose licence state the test sets itself (a tester licence listing the
        /// callers), scanning from a stand-in feeder of two pages made here.
        /// </summary>
        private frmScan LicensedScanForm(string callers)
        {
            answer.Tick += (s, e) =>
            {
                // ToList copies the matches first, because closing a form changes
                // Application.OpenForms while it is being enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The text comes from the private msgbox_text field when the form type has
                    // one, otherwise from the window caption.
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
                    f.Close();
                }
            };
            answer.Start();
            string feeder = NewFolder();
            // Two white pages, 100 and 120 pixels wide by 80 high, saved as page0.png and
            // page1.png in the feeder folder.
            for (int i = 0; i < 2; i++)
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(100 + 20 * i, 80))
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.Clear(System.Drawing.Color.White);
                    bmp.Save(Path.Combine(feeder, "page" + i + ".png"), System.Drawing.Imaging.ImageFormat.Png);
                }
            // The variable names the full feeder folder, and DeviceId below holds only its last
            // path part.
            Environment.SetEnvironmentVariable("EDOC_SCANNER_FEEDER", feeder);
            frmScan frm = new frmScan();
            // The tester state and the callers in AdditionalInfo ("WEB", "SPALL" or "CRM" in these
            // tests) are what let the named ScanCom call pass the licence check.
            frm.globalSettings.StateInfo = LicState.lsTester;
            frm.globalSettings.Product.AdditionalInfo = callers;
            // Each form gets its own temporary folder; OCR is off, and the feeder is read as a
            // TWAIN source in colour without a device-selection dialog.
            frm.globalSettings.TemporaryPath = NewFolder();
            frm.globalSettings.RunOCR = false;
            frm.globalSettings.ScanDriverSettings.ScanProtocol = ScanProtocolType.spTWAIN;
            frm.globalSettings.ScanDriverSettings.ColorScheme = ScanColor.Color;
            frm.globalSettings.ScanDriverSettings.PaperSource = ScanSource.ssFeeder;
            frm.globalSettings.ScanDriverSettings.SelectScannnerDialog = false;
            frm.globalSettings.ScanDriverSettings.DeviceId = Path.GetFileName(feeder);
            return frm;
        }

        [Fact]
        public void BehindTheCheckScanToFilesWritesTheScannedPagesAsOnePDF()
        {
            string dir = NewFolder();
            // The form is disposed after the call, before the output is checked.
            using (frmScan frm = LicensedScanForm("WEB"))
                // What ScanCom.ScanToFiles("Web", "0", dir, "out.pdf", "images", "pdf") hands to frmScan;
                // the file name carries its extension (frmScan's own default is "external.pdf").
                Assert.Equal("OK", frm.ExternalScanToFile(false, dir, "out.pdf", "Web", FileSaveMode.fsImages, FileSaveFormat.ffPDF));
            Assert.Empty(messages);
            // Single throws unless the folder holds exactly one file, so the pages were not
            // written as separate files.
            string pdf = Directory.GetFiles(dir).Single();
            Assert.Equal("out.pdf", Path.GetFileName(pdf));
            using (PdfSharp.Pdf.PdfDocument doc = PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.Equal(2, doc.PageCount);
        }

        [Fact]
        public void BehindTheCheckScanToSharePointLandsTheDocumentWithTheExternalProperties()
        {
            string[] before = Directory.GetFiles(Path.Combine(sp.Store, "Shared Documents"));
            ScanCom scanCom = new ScanCom();
            // mNewScanForm is the factory ScanCom uses for its scan window; replacing it gives
            // ScanCom the licensed form.
            typeof(ScanCom).GetField("mNewScanForm", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(scanCom, (Func<frmScan>)(() => LicensedScanForm("SPALL")));
            SharePointData data = new SharePointData { ScanType = "S", SiteURL = sp.BaseUrl, FolderURL = "/Shared Documents", ListId = sp.DocumentsId.ToString(), FileName = "scanned" };
            // The "ACME" value of this external property must reach the uploaded item's sidecar.
            data.externalProperties["s_Customer"] = "ACME";
            Assert.Equal("OK", scanCom.ScanToSharePointExtended(data));
            Assert.Empty(messages);
            // Except drops the files present before, and names starting with "_" (the sidecars)
            // are skipped, leaving only the uploaded document.
            string landed = Directory.GetFiles(Path.Combine(sp.Store, "Shared Documents")).Except(before).Single(f => !Path.GetFileName(f).StartsWith("_"));
            // The FileName "scanned" lands with the ".pdf" extension of the saved format.
            Assert.Equal("scanned.pdf", Path.GetFileName(landed));
            Assert.Contains("ACME", File.ReadAllText(Path.Combine(sp.Store, "Shared Documents", "_item.scanned.pdf.xml")));
        }

        [Fact]
        public void BehindTheCheckAVisibleScanToSharePointLandsWhatTheWindowSaves()
        {
            ScanCom scanCom = new ScanCom();
            // Captures the form the factory builds so the timer handler can drive it.
            frmScan shown = null;
            typeof(ScanCom).GetField("mNewScanForm", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(scanCom, (Func<frmScan>)(() => shown = LicensedScanForm("SPALL")));
            // Type "R" shows the window (its OK/Cancel panel is hidden: that one is ExternalScanToFile's). The
            // user: Scan, Save once both pages are there, then close the window.
            int step = 0;
            answer.Tick += (s, e) =>
            {
                // Ticks before the window is shown, or after it is hidden, do nothing.
                if (shown == null || !shown.Visible) return;
                // Invokes a private click handler with a null sender and empty arguments, as a
                // button click would.
                Func<string, object> press = name => typeof(frmScan).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shown, new object[] { null, EventArgs.Empty });
                // The page count is read on every tick from the private pageManager, so Save waits
                // until the scan has delivered both pages.
                int pages = ((PageManager)typeof(frmScan).GetField("pageManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shown)).PagesCount;
                if (step == 0) { step = 1; press("ribBtnScan_Click"); }
                else if (step == 1 && pages == 2) { step = 2; press("ribBtnSave_Click"); }
                else if (step == 2) { step = 3; shown.Close(); }
            };
            SharePointData data = new SharePointData { ScanType = "R", SiteURL = sp.BaseUrl, FolderURL = "/Shared Documents", ListId = sp.DocumentsId.ToString(), FileName = "visible" };
            Assert.Equal("OK", scanCom.ScanToSharePointExtended(data));
            Assert.Empty(messages);
            // The saved document lands under the given FileName with ".pdf" and holds both pages.
            using (PdfSharp.Pdf.PdfDocument doc = PdfSharp.Pdf.IO.PdfReader.Open(Path.Combine(sp.Store, "Shared Documents", "visible.pdf"), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.Equal(2, doc.PageCount);
        }

        [Fact]
        public void BehindTheCheckScanToCRMAnnotationAttachesTheScannedFile()
        {
            ScanCom scanCom = new ScanCom();
            typeof(ScanCom).GetField("mNewScanForm", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(scanCom, (Func<frmScan>)(() => LicensedScanForm("CRM")));
            Assert.Equal("OK", scanCom.ScanToCRMAnnotation("S", "http://crm.local/disco", "", "org1", "account", Account.ToString()));
            Assert.Empty(messages);
            // Single throws unless exactly one note directory was made under the record.
            string note = Directory.GetDirectories(Path.Combine(Record("account", Account), "notes")).Single();
            // Besides note.txt, the note holds exactly one file, the attached scan.
            Assert.Single(Directory.GetFiles(note).Where(f => Path.GetFileName(f) != "note.txt"));
            Assert.True(File.Exists(Path.Combine(Record("account", Account), "properties.txt")));
        }

        [Fact]
        public void BehindTheCheckAFailedAttachOrUploadIsReportedThoughThePropertiesAreWritten()
        {
            ScanCom scanCom = new ScanCom();
            typeof(ScanCom).GetField("mNewScanForm", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(scanCom, (Func<frmScan>)(() => LicensedScanForm("CRM")));
            // The record's notes cannot be made (a file stands in their place): the attach fails.
            File.WriteAllText(Path.Combine(Record("account", Account), "notes"), "");
            // Any answer other than "OK" passes; the properties file must still be written.
            Assert.NotEqual("OK", scanCom.ScanToCRMAnnotation("S", "http://crm.local/disco", "", "org1", "account", Account.ToString()));
            Assert.True(File.Exists(Path.Combine(Record("account", Account), "properties.txt")));

            // The record's SharePoint location is a library that does not exist: the upload fails.
            Guid other = Guid.NewGuid();
            Directory.CreateDirectory(Record("contact", other));
            // FolderURL points at a library the SharePoint store does not have.
            File.WriteAllLines(Path.Combine(Record("contact", other), "sharepoint.txt"), new[] { "WebURL=" + sp.BaseUrl, "FolderURL=/Missing" });
            Assert.NotEqual("OK", scanCom.ScanToCRM2016("S", "http://crm.local/disco", "", "org1", "contact", other.ToString(), "http://crm.local/c"));
            Assert.True(File.Exists(Path.Combine(Record("contact", other), "properties.txt")));
        }
        #endregion

        [Fact]
        public void ScanComClaimsNoSafetyForUntrustedCallersOrData()
        {
            // ScanCom implements IObjectSafety; the query below is for the interface id held in
            // dispatch.
            IObjectSafety safety = new ScanCom();
            Guid dispatch = new Guid("00020400-0000-0000-C000-000000000046");
            IObjectSafetyOpts supported, enabled;
            safety.GetInterfaceSafetyOptions(ref dispatch, out supported, out enabled);
            // Both masks are zero: no option is reported as supported or enabled.
            Assert.Equal((IObjectSafetyOpts)0, supported | enabled);
            // Asking to set the untrusted-caller option must not return S_OK.
            Assert.NotEqual(IObjectSafetyRetVals.S_OK, safety.SetInterfaceSafetyOptions(ref dispatch,
                IObjectSafetyOpts.INTERFACESAFE_FOR_UNTRUSTED_CALLER, IObjectSafetyOpts.INTERFACESAFE_FOR_UNTRUSTED_CALLER));
        }
    }
}
