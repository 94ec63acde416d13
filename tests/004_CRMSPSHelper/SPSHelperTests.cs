/*
 * Integration tests of SPSHelper against the local HTTP server process and on-disk store from
 * SharePointFixture, which all tests of this class share through IClassFixture. Uploads go through
 * UploadToSharePoint. The tests then read the stored bytes and the _item.<name>.xml file written
 * beside each document to see which properties reached which field. Further tests cover discovery
 * of sites, libraries and folders, field listing, template storage, a refused PUT, and the
 * credentials dialog, which a WinForms timer answers while the blocking helper call runs. The
 * static UserCredentialsManager.ucred is reset by the constructor and by the credential tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CRMSPSHelper;
using eDocDefinitions;
using Xunit;

namespace eDocStation.Tests
{
    /// <summary>
    /// SPSHelper against the SharePoint stand-in server and store (SharePointFixture).
    /// </summary>
    public class SPSHelperTests : IClassFixture<SharePointFixture>
    {
        /// <summary>
        /// Holds the shared fixture: the store folder, the base URL and the list ids.
        /// </summary>
        private readonly SharePointFixture sp;
        /// <summary>
        /// A single default options object is passed to every SPSHelper call.
        /// </summary>
        private static readonly SharePointAuthenticationOptions Options = new SharePointAuthenticationOptions();

        public SPSHelperTests(SharePointFixture fixture)
        {
            sp = fixture;
            // xUnit creates a new instance of this class for each test, so this reset runs before
            // every test.
            UserCredentialsManager.ucred = null;
        }

        /// <summary>
        /// Each file gets its own GUID folder, so a test can choose any file name, such as "inv
        /// #1.pdf", without clashing with other tests.
        /// </summary>
        private string TempFile(string name, byte[] data)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            System.IO.File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// The destination defaults to SharePoint; tests pass other destinations to check that
        /// those properties are filtered out.
        /// </summary>
        private static ExternalProperty Prop(string name, string value, PropertyType type, PropertyDestination dest = PropertyDestination.pdSharePoint)
        {
            return new ExternalProperty { Name = name, Value = value, PropType = type, Destination = dest };
        }

        private ResultDocument Doc(string name, byte[] data, params ExternalProperty[] props)
        {
            ResultDocument doc = new ResultDocument();
            doc.FilePath = TempFile(name, data);
            doc.PropertiesCollection.Properties.AddRange(props);
            return doc;
        }

        /// <summary>The value a field holds in the store's item data beside the file.</summary>
        private XmlElement Item(string serverRelativeUrl)
        {
            // Maps the server-relative URL to a path under the store by dropping the leading '/'.
            // For example, "/Shared Documents/Invoices/inv 1.pdf" leads to Store/Shared
            // Documents/Invoices/_item.inv 1.pdf.xml.
            string path = Path.Combine(sp.Store, serverRelativeUrl.TrimStart('/'));
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Path.GetDirectoryName(path), "_item." + Path.GetFileName(path) + ".xml"));
            return doc.DocumentElement;
        }

        private string Value(XmlElement item, string field)
        {
            // Returns null when no Value element with that name was written, which the tests use
            // to show that a property was left out.
            XmlNode v = item.SelectSingleNode("Value[@Name='" + field + "']");
            return v == null ? null : v.InnerText;
        }

        private SPSResult Upload(string folderURL, bool noQuestions, params ResultDocument[] docs)
        {
            SPSResult res = new SPSResult();
            res.NoQuestions = noQuestions;
            // Results and errors come back through res rather than a return value. The base URL is
            // passed both as the site URL and as the root URL.
            new SPSHelper().UploadToSharePoint(docs.ToList(), res, sp.BaseUrl, sp.BaseUrl, folderURL, false, true, Options);
            return res;
        }

        [Fact]
        public void UploadWritesDocumentsAndProperties()
        {
            // b is 25000 bytes from a Random seeded with 1, so its content is the same on every
            // run; it is uploaded next to a four-byte file.
            byte[] a = { 1, 2, 3, 4 }, b = new byte[25000];
            new Random(1).NextBytes(b);
            SPSResult res = Upload("Shared Documents/Invoices", false,
                Doc("inv #1.pdf", a, Prop("Customer name", "Contoso", PropertyType.ptString), Prop("Amount", "12.5", PropertyType.ptNumber),
                    Prop("Link", "http://example.org/x", PropertyType.ptURL), Prop("Approved", "1", PropertyType.ptBool),
                    Prop("Status", "Open", PropertyType.ptString, PropertyDestination.pdCRM)),
                Doc("inv2.pdf", b, Prop("Customer", "Fabrikam", PropertyType.ptString, PropertyDestination.pdCommon),
                    Prop("Ref", "7", PropertyType.ptLookup), Prop("OCR", "1", PropertyType.ptString, PropertyDestination.pdOutputOnly)));

            Assert.Equal("", res.ErrorMessage);
            Assert.True(res.FilesWasCreated);
            Assert.True(res.MultipleFiles);
            // The bad character is dropped from the first name.
            Assert.Equal(a, System.IO.File.ReadAllBytes(Path.Combine(sp.Store, "Shared Documents", "Invoices", "inv 1.pdf")));
            Assert.Equal(b, System.IO.File.ReadAllBytes(Path.Combine(sp.Store, "Shared Documents", "Invoices", "inv2.pdf")));
            XmlElement first = Item("/Shared Documents/Invoices/inv 1.pdf"), second = Item("/Shared Documents/Invoices/inv2.pdf");
            // The property was named by its title "Customer name" and stored under the internal
            // name Customer, as the fixture defines that field.
            Assert.Equal("Contoso", Value(first, "Customer"));
            Assert.Equal("12.5", Value(first, "Amount"));
            // The URL field is stored as "url, description" with an empty description, which
            // leaves the trailing ", ".
            Assert.Equal("http://example.org/x, ", Value(first, "Link"));
            Assert.Equal("1", Value(first, "Approved"));
            // The pdCRM property is not written; below, the pdCommon property is written and the
            // pdOutputOnly one is not.
            Assert.Null(Value(first, "Status"));
            Assert.Equal("Fabrikam", Value(second, "Customer"));
            Assert.Equal("7", Value(second, "Ref"));
            Assert.Null(Value(second, "OCR"));
            // The result describes the last document.
            Assert.Equal("/Shared Documents/Invoices/inv2.pdf", res.ServerRelatedDocURL);
            // The item id in the result belongs to the second, last uploaded document, not the
            // first.
            Assert.Equal(second.GetAttribute("Id"), res.ItemID);
            Assert.NotEqual(first.GetAttribute("Id"), res.ItemID);
            // The edit URL is the library's Forms/EditForm.aspx under the base URL with the item
            // id as ID.
            Assert.Equal(sp.BaseUrl + "/Shared Documents/Forms/EditForm.aspx?ID=" + res.ItemID, res.DefaultEditURL);
            Assert.Equal(sp.DocumentsId, new Guid(res.ListID));
            Assert.False(res.FileCheckedOut);
            Assert.Equal(sp.BaseUrl, res.RootSiteURL);
        }

        [Fact]
        public void SiteDataLibrariesAndSubFolders()
        {
            SPSHelper helper = new SPSHelper();
            SPNodeData site = new SPNodeData();
            // GetSiteData returns "OK" on success and fills the node passed in; any other string
            // is an error message.
            Assert.Equal("OK", helper.GetSiteData(sp.BaseUrl, false, site, Options));
            Assert.Equal("Home", site.Title);
            Assert.Equal("/", site.ServerRelatedURL);
            Assert.Equal(sp.BaseUrl, site.ServerURL);
            Assert.NotEqual(Guid.Empty, site.UniqID);
            // A site path that does not exist in the store gives something other than "OK".
            Assert.NotEqual("OK", helper.GetSiteData(sp.BaseUrl + "/sites/none", false, new SPNodeData(), Options));

            var libs = new SortedDictionary<string, SPNodeData>();
            // The libraries are keyed by title, so "Shared Documents" appears under its title
            // "Documents". Hidden Lib is written with the hidden flag, and Tasks with BaseTemplate
            // 107 instead of the 101 used for the libraries.
            helper.GetSiteLibraries(sp.BaseUrl, false, libs, Options);
            // Hidden libraries and lists that are not document libraries are left out.
            Assert.Contains("Contracts", libs.Keys);
            Assert.DoesNotContain("Hidden Lib", libs.Keys);
            Assert.DoesNotContain("Tasks", libs.Keys);
            SPNodeData docs = libs["Documents"];
            Assert.Equal(sp.DocumentsId, docs.UniqID);
            Assert.Equal("/Shared Documents", docs.ServerRelatedURL);
            Assert.Equal(SPNodeType.ntLibrary, docs.NodeType);

            var folders = new SortedDictionary<string, SPNodeData>();
            helper.GetSubFolders(docs, false, folders, Options);
            // The fixture also creates a Forms folder, yet only Archive and Invoices come back, so
            // Forms is not listed as a subfolder.
            Assert.Equal(new[] { "Archive", "Invoices" }, folders.Keys.ToArray());
            Assert.Equal("/Shared Documents/Invoices", folders["Invoices"].ServerRelatedURL);
            var sub = new SortedDictionary<string, SPNodeData>();
            helper.GetSubFolders(folders["Invoices"], false, sub, Options);
            // Only direct children are returned: Invoices holds just 2024.
            Assert.Equal(new[] { "2024" }, sub.Keys.ToArray());
        }

        [Fact]
        public void FolderExistsTellsExistingFromMissing()
        {
            SPSHelper helper = new SPSHelper();
            SPNodeData folder = new SPNodeData { SiteURL = sp.BaseUrl, ServerRelatedURL = "/Shared Documents/Invoices/2024" };
            // An empty string means the folder exists; any message means it does not.
            Assert.Equal("", helper.FolderExists(folder, false, Options));
            folder.ServerRelatedURL = "/Shared Documents/Nothing";
            Assert.NotEqual("", helper.FolderExists(folder, false, Options));
        }

        [Fact]
        public void LibraryFieldsListVisibleEditableFields()
        {
            XmlDocument doc = new SPSHelper().GetLibraryFields(sp.BaseUrl, sp.DocumentsId, false, Options);
            // The ERROR element is present but empty on success.
            Assert.Equal("", doc.SelectSingleNode("FIELDS/ERROR").InnerText);
            var fields = doc.SelectNodes("FIELDS/FIELD").Cast<XmlNode>()
                .Select(f => f["INNERNAME"].InnerText + ":" + f["TITLE"].InnerText + ":" + f["TYPE"].InnerText).ToArray();
            // Compared with the fixture, the hidden Secret field, _Internal and the Title, URL,
            // Lookup and Boolean fields are left out, and the rest keep their declared order.
            // Types map as Text and Choice to STRING, Number and Currency to NUM, and DateTime to
            // DATE.
            Assert.Equal(new[] { "Customer:Customer name:STRING", "Amount:Amount:NUM", "DocDate:Document date:DATE", "Status:Status:STRING", "Price:Price:NUM" }, fields);

            // An unknown list id gives a non-empty ERROR element rather than an exception.
            XmlDocument missing = new SPSHelper().GetLibraryFields(sp.BaseUrl, Guid.NewGuid(), false, Options);
            Assert.NotEqual("", missing.SelectSingleNode("FIELDS/ERROR").InnerText);
        }

        [Fact]
        public void TemplatesSaveFindGetAndDelete()
        {
            SPSHelper helper = new SPSHelper();
            string listId = sp.DocumentsId.ToString();
            // No template exists before this test; no other test in the class stores templates.
            Assert.False(helper.ServerTemplateExists(sp.BaseUrl, "Invoice A", false));
            Assert.Equal("OK", helper.ServerTemplateSave(sp.BaseUrl, listId, "Invoice A", "first", "ocrt1.xml", "<TEMPLATE><ZONE>A</ZONE></TEMPLATE>", false));
            // A null list id stores a template that is not tied to a library; it comes back in the
            // SiteSettings group.
            Assert.Equal("OK", helper.ServerTemplateSave(sp.BaseUrl, null, "Any library", "second", "ocrt2.xml", "<TEMPLATE><ZONE>B</ZONE></TEMPLATE>", false));
            // Saving under a display name that exists replaces the older template.
            Assert.Equal("OK", helper.ServerTemplateSave(sp.BaseUrl, listId, "Invoice A", "third", "ocrt3.xml", "<TEMPLATE><ZONE>C</ZONE></TEMPLATE>", false));
            Assert.True(helper.ServerTemplateExists(sp.BaseUrl, "Invoice A", false));
            // Replacing the template also removed the older template's file, ocrt1.xml, from the
            // store.
            Assert.False(System.IO.File.Exists(Path.Combine(sp.Store, "Lorlevo OCR Templates", "ocrt1.xml")));

            var groups = new List<ZoneOCRTemplates>();
            helper.ServerTemplatesGet(sp.BaseUrl, listId, groups, false);
            // The groups come in this order: the library's own templates first, then the site-wide
            // ones.
            Assert.Equal(new[] { ZoneTemplateSource.SPSSettings, ZoneTemplateSource.SiteSettings }, groups.Select(g => g.Category).ToArray());
            TemplateDefinition own = Assert.Single(groups[0].Templates);
            Assert.Equal("Invoice A", own.Title);
            Assert.Equal("third", own.Comment);
            Assert.Equal("ocrt3.xml", own.FileName);
            Assert.Equal("ocrt2.xml", Assert.Single(groups[1].Templates).FileName);

            // Fetching by file name returns the XML content of the third save, zone C.
            Assert.Equal("C", helper.ServerTemplateByFileName(sp.BaseUrl, own.FileName, false).SelectSingleNode("TEMPLATE/ZONE").InnerText);

            Assert.True(helper.ServerTemplateDelete(sp.BaseUrl, "Invoice A", false));
            Assert.False(helper.ServerTemplateExists(sp.BaseUrl, "Invoice A", false));
            // Deleting a template that no longer exists returns false.
            Assert.False(helper.ServerTemplateDelete(sp.BaseUrl, "Invoice A", false));
        }

        [Fact]
        public void FailedPutSurfacesItsError()
        {
            // A folder of that name is in the way, so the server refuses the PUT.
            SPSResult res = Upload("Shared Documents", true, Doc("Invoices", new byte[] { 1 }));
            // The HTTP status code appears in brackets in the error message.
            Assert.Contains("(409)", res.ErrorMessage);
        }

        /// <summary>
        /// Runs action while a timer answers each credentials dialog with answer; returns how many
        /// dialogs were shown.
        /// </summary>
        private int WithCredentialsDialog(Func<frmCredentials, DialogResult> answer, Action action)
        {
            // Counts the dialogs answered, which is the method's return value.
            int shown = 0;
            // A System.Windows.Forms.Timer ticks on the UI thread, so it only fires while a
            // message loop runs, such as the modal loop of the credentials dialog that blocks the
            // action.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Only a visible dialog whose DialogResult is still None is taken, so a dialog
                    // already answered but not yet closed is not counted twice.
                    frmCredentials frm = Application.OpenForms.OfType<frmCredentials>().FirstOrDefault(f => f.Visible && f.DialogResult == DialogResult.None);
                    if (frm == null) return;
                    shown++;
                    // Setting DialogResult on a modal form closes it and returns control to the
                    // code that showed it.
                    frm.DialogResult = answer(frm);
                };
                timer.Start();
                // The action runs synchronously on this thread; the timer is disposed when it
                // returns.
                action();
            }
            return shown;
        }

        [Fact]
        public void SiteRequiringAUserAsksForCredentialsAndRemembersThem()
        {
            // Stored credentials under "CRMSPSHelper" are cleared so the first sign-in must ask.
            UserCredentialsManager ucm = new UserCredentialsManager("CRMSPSHelper");
            ucm.ClearUserCredentials();
            string url = sp.BaseUrl + "/sites/secure";
            try
            {
                string result = null;
                int dialogs = WithCredentialsDialog(frm =>
                {
                    frm.UserName = "alice";
                    frm.Password = "Secret1";
                    // Single() throws unless the dialog has exactly one checkbox. Ticking it is
                    // what the second half relies on when no dialog shows.
                    frm.Controls.OfType<CheckBox>().Single().Checked = true;
                    return DialogResult.OK;
                }, () => result = new SPSHelper().GetSiteData(url, false, new SPNodeData(), Options));
                Assert.Equal("OK", result);
                Assert.Equal(1, dialogs);

                // Remembered: a new session signs in from the saved credentials without a dialog.
                UserCredentialsManager.ucred = null;
                SPNodeData site = new SPNodeData();
                // Answering Cancel would fail the sign-in, so "OK" together with zero dialogs
                // shows the saved credentials were used.
                dialogs = WithCredentialsDialog(frm => DialogResult.Cancel, () => result = new SPSHelper().GetSiteData(url, false, site, Options));
                Assert.Equal("OK", result);
                Assert.Equal("Secure", site.Title);
                Assert.Equal(0, dialogs);
            }
            finally
            {
                // Clearing in finally keeps saved credentials from leaking into later tests, even
                // when an assert fails.
                ucm.ClearUserCredentials();
                UserCredentialsManager.ucred = null;
            }
        }

        [Fact]
        public void CancelledCredentialsDialogFailsTheSignIn()
        {
            // Without saved credentials the helper has to show the dialog.
            new UserCredentialsManager("CRMSPSHelper").ClearUserCredentials();
            string result = null;
            int dialogs = WithCredentialsDialog(frm => DialogResult.Cancel,
                () => result = new SPSHelper().GetSiteData(sp.BaseUrl + "/sites/secure", false, new SPNodeData(), Options));
            Assert.Equal(1, dialogs);
            // A cancelled dialog gives exactly this result string, not an exception.
            Assert.Equal("Authentication error", result);
        }
    }
}
