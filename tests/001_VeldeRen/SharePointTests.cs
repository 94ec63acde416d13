/*
 * Tests frmScan's SharePoint uploads against a local server from SharePointFixture, which keeps
 * uploaded files and their item data on disk under Store. Each test builds a licensed frmScan with
 * drawn pages through NewScan. It then walks the frmSPTree dialog through SaveThroughTree, calls
 * ManualSaveToSP through ManualSave, or calls QuiteUploadToSP directly. Dialogs runs a UI timer
 * that closes message boxes, keeping their text, and hands other windows to a handler. Results are
 * read back from the store: page counts come from the pdfinfo program and field values from the
 * _item XML written beside each file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CRMSPSHelper;
using eDocDefinitions;
using Microsoft.Web.WebView2.WinForms;
using VeldeRen;
using Xunit;

namespace eDocStation.Tests
{
    /// <summary>
    /// Saving to SharePoint from the main window and the quick upload, against the SharePoint
    /// stand-in server (SharePointFixture). Dialogs are answered by a timer (Dialogs).
    /// </summary>
    public class SharePointTests : IClassFixture<SharePointFixture>, IDisposable
    {
        /// <summary>
        /// Shared by every test of the class through IClassFixture, so files one test uploads stay
        /// in the store for the next.
        /// </summary>
        private readonly SharePointFixture sp;
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// Holds the images and PDFs a test writes; there is a new folder for each test instance.
        /// </summary>
        private readonly string dir = NewFolder();

        public SharePointTests(SharePointFixture fixture)
        {
            sp = fixture;
            // Cleared so credentials cached by an earlier test are not reused.
            UserCredentialsManager.ucred = null;
            // The settings and the SharePoint tree (sptree.xml) of a fresh user.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
        }

        #region Helpers
        private static string NewFolder()
        {
            // The N format gives 32 hex digits without hyphens, so the name stays a single path
            // segment.
            string d = Path.Combine(Path.GetTempPath(), "veldeRen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        private static FieldInfo FieldOf(Type t, string name)
        {
            // Matches instance fields whatever their access; GetField returns null when no field
            // has that name.
            return t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        private static T Field<T>(object o, string name)
        {
            return (T)FieldOf(o.GetType(), name).GetValue(o);
        }

        private static object Call(object o, string method, params object[] args)
        {
            // The method is found by name alone, so the name must not be overloaded, or GetMethod
            // throws an ambiguity error.
            return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        /// <summary>A main window behind the licence check, with pages drawn in code.</summary>
        private frmScan NewScan(int pages)
        {
            frmScan form = new frmScan();
            form.globalSettings.StateInfo = LicState.lsVersionActive;
            form.globalSettings.Product.AdditionalInfo = "SP UPLOAD";
            PageManager pm = Field<PageManager>(form, "pageManager");
            for (int i = 1; i <= pages; i++)
                pm.AddPagesFromImage(Image(".png", "Page " + i), false, ProcessSource.poFile, false);
            return form;
        }

        private string Image(string ext, string text)
        {
            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ext);
            using (Bitmap bmp = new Bitmap(850, 1100))
            {
                // 850 by 1100 pixels at 100 dpi makes an 8.5 by 11 inch page.
                bmp.SetResolution(100, 100);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.DrawString(text, new Font(FontFamily.GenericSansSerif, 40), Brushes.Black, 80, 80);
                }
                // Only .tif gives a TIFF; any other extension is still written as PNG.
                bmp.Save(path, ext == ".tif" ? ImageFormat.Tiff : ImageFormat.Png);
            }
            return path;
        }

        /// <summary>A one-page PDF that shows text, written by hand.</summary>
        private string TextPdf(string name)
        {
            // Page content: Helvetica at 24 points, placed at 72, 720, showing one line, so the
            // PDF carries real text rather than an image.
            string content = "BT /F1 24 Tf 72 720 Td (Invoice 42) Tj ET";
            string[] objs = {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            // Objects are numbered from 1, and the byte offset of each one is recorded for the
            // cross-reference table.
            StringBuilder sb = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objs.Length; i++)
            {
                // sb.Length equals the byte offset only because every character is ASCII and the
                // file is written as ASCII, one byte each.
                offsets.Add(sb.Length);
                sb.Append((i + 1) + " 0 obj\n" + objs[i] + "\nendobj\n");
            }
            int xref = sb.Length;
            // Entry 0 is the required free entry, so five objects give objs.Length + 1 = 6
            // entries.
            sb.Append("xref\n0 " + (objs.Length + 1) + "\n0000000000 65535 f \n");
            // Each entry is a 10-digit offset, a space, generation 00000, a space, n, a space and
            // a newline: 20 bytes, as the format requires.
            foreach (int o in offsets) sb.Append(o.ToString("D10") + " 00000 n \n");
            // startxref points at the byte where the xref keyword begins, as recorded above.
            sb.Append("trailer\n<< /Size " + (objs.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, sb.ToString(), Encoding.ASCII);
            return path;
        }

        private static int PdfPages(string path)
        {
            // Runs pdfinfo, which must be on the PATH, and reads its report. The path is quoted
            // for names with spaces, such as "Scan 3 pages.pdf".
            Process p = Process.Start(new ProcessStartInfo("pdfinfo", "\"" + path + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string info = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            string line = info.Split('\n').First(l => l.StartsWith("Pages:"));
            // Parses the Pages: line after its 6-character label; if no such line is printed,
            // First throws and the test fails.
            return int.Parse(line.Substring(6).Trim());
        }

        private string StoreFile(string url)
        {
            // Store URLs are relative paths under the fixture's store, for example Shared
            // Documents/Archive/x.pdf.
            return Path.Combine(sp.Store, url);
        }

        /// <summary>The value a field holds in the store's item data beside the file.</summary>
        private string Value(string url, string field)
        {
            string path = StoreFile(url);
            XmlDocument doc = new XmlDocument();
            // For a/b/x.pdf the item data is read from a/b/_item.x.pdf.xml.
            doc.Load(Path.Combine(Path.GetDirectoryName(path), "_item." + Path.GetFileName(path) + ".xml"));
            XmlNode v = doc.DocumentElement.SelectSingleNode("Value[@Name='" + field + "']");
            // Returns null when no Value element has that Name.
            return v == null ? null : v.InnerText;
        }

        private SharePointData Target(string folder, string siteUrl = null)
        {
            // Without siteUrl, server and site are both the fixture's base URL. The list is always
            // the fixture's Documents library unless a test overrides ListId.
            return new SharePointData { ServerURL = siteUrl ?? sp.BaseUrl, SiteURL = siteUrl ?? sp.BaseUrl, FolderURL = folder, ListId = sp.DocumentsId.ToString() };
        }

        /// <summary>
        /// A mouse click on a tree node: button down and up on it, once the tree takes clicks
        /// again (a disabled tree takes none; the user waits).
        /// </summary>
        private static void ClickNode(frmSPTree tree, TreeNode node)
        {
            // Waits up to 100 rounds of 50 ms, about five seconds, pumping messages so a load in
            // progress can finish and enable the tree again.
            for (int i = 0; i < 100 && !node.TreeView.Enabled; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            node.EnsureVisible();
            Application.DoEvents();
            // Two pixels in from the node's left edge at half its height, so both mouse events hit
            // the node.
            Point p = new Point(node.Bounds.Left + 2, node.Bounds.Top + node.Bounds.Height / 2);
            // Invoking these virtual methods through reflection dispatches to the TreeView, so its
            // MouseDown and MouseUp handling runs as for a real click.
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
            down.Invoke(node.TreeView, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
            up.Invoke(node.TreeView, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        /// <summary>
        /// The main window's Save to SharePoint: in the tree the site is added and its library
        /// "Documents" opened, then choose picks from its folder Invoices; the document properties
        /// page is answered with its save click and close request, as the browser would send them.
        /// Returns the page's URL.
        /// </summary>
        private string SaveThroughTree(frmScan form, Action<frmSPTree, TreeView, TreeNode> choose)
        {
            // Records how far the tree has been walked. Each tick then does at most the next
            // action and never repeats an earlier one.
            int step = 0;
            // Stays null unless the properties window appears with a loaded page.
            string editUrl = null;
            Func<Form, bool> answer = f =>
            {
                frmSPTree tree = f as frmSPTree;
                if (tree != null)
                {
                    TreeView treeLibs = Field<TreeView>(tree, "treeLibs");
                    // The first root node with a Tag is taken as the site. Its Documents node, and
                    // Invoices under that, stay null until they have loaded, so the steps wait for
                    // them.
                    TreeNode site = treeLibs.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Tag != null);
                    TreeNode lib = site == null ? null : site.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == "Documents");
                    TreeNode folder = lib == null ? null : lib.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == "Invoices");
                    // Step 0 waits for the site entry panel and types the fixture's URL with a
                    // trailing slash.
                    if (step == 0 && Field<Panel>(tree, "panelSite").Visible)
                    {
                        step = 1;
                        Field<TextBox>(tree, "tbSiteURL").Text = sp.BaseUrl + "/";
                        Call(tree, "btnSiteOk_Click", null, EventArgs.Empty);
                    }
                    else if (step == 1 && lib != null)
                    {
                        step = 2;
                        ClickNode(tree, lib);
                    }
                    else if (step == 2 && folder != null)
                    {
                        step = 3;
                        choose(tree, treeLibs, folder);
                    }
                }
                frmSPDocProperties props = f as frmSPDocProperties;
                // Acted on once, only after the web view has a Source; the URL is kept for the
                // caller before the page is answered.
                if (props != null && editUrl == null && Field<WebView2>(props, "webView").Source != null)
                {
                    WebView2 web = Field<WebView2>(props, "webView");
                    editUrl = web.Source.ToString();
                    web.CoreWebView2.RaiseWebMessageReceived("edocstation-save-clicked");
                    web.CoreWebView2.RaiseWindowCloseRequested();
                }
                return true;
            };
            using (Dialogs dialogs = new Dialogs(answer))
            {
                // Called inside the using so the timer answers every window the save opens; no
                // message box may appear along the way.
                Call(form, "ribBtnSaveToSP_Click", null, EventArgs.Empty);
                Assert.Empty(dialogs.Messages);
            }
            return editUrl;
        }

        private static void ManualSave(frmScan form, SharePointData target, bool perPage, string name, params ExternalProperty[] props)
        {
            form.SPData = target;
            // A run that asks nothing (no overwrite question, no properties window).
            Field<ScanDefinition>(form, "CurrentScanDefinition").VisibleMode = false;
            // The properties go in as a List built from the params array; the target reaches the
            // method through form.SPData, set above.
            Call(form, "ManualSaveToSP", false, perPage, name, props.ToList());
        }

        /// <summary>
        /// Answers the dialogs the code opens: message boxes are closed and their texts kept; any
        /// other window goes to the given handler (once per window) while it is shown.
        /// </summary>
        private class Dialogs : IDisposable
        {
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// Ticks on the UI thread, even inside modal loops, so windows opened by a blocking
            /// call are still answered.
            /// </summary>
            private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

            public Dialogs(Func<Form, bool> handler = null)
            {
                timer.Tick += (s, e) =>
                {
                    // Copied with ToList because closing a form changes Application.OpenForms
                    // during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!f.Visible) continue;
                        if (f.GetType().Name == "MessageBoxForm")
                        {
                            // The message body is read from the box's non-public msgbox_text
                            // field.
                            Messages.Add((string)FieldOf(f.GetType(), "msgbox_text").GetValue(f));
                            f.Close();
                        }
                        else if (handler != null && !(f is frmScan))
                            handler(f);
                    }
                };
                timer.Start();
            }

            public void Dispose()
            {
                // Disposing stops the timer; any message box opened after this is no longer
                // answered.
                timer.Dispose();
            }
        }
        #endregion

        [Fact]
        public void Save_to_SharePoint_from_the_main_window_lands_one_PDF_with_the_properties()
        {
            frmScan form = NewScan(3);
            List<PageObject> pages = Field<PageManager>(form, "pageManager").Pages;
            // Zone values kept on the pages become the document's properties.
            pages[0].PropertiesCollection.Properties.Add(new ExternalProperty { Name = "Customer name", Value = "Contoso", Destination = PropertyDestination.pdSharePoint });
            // Amount is typed as a number, and the store's item data holds it as the text "12".
            pages[1].PropertiesCollection.Properties.Add(new ExternalProperty { Name = "Amount", Value = "12", PropType = PropertyType.ptNumber, Destination = PropertyDestination.pdSharePoint });

            // The tree: pick the library's folder Invoices, name the file.
            string editUrl = SaveThroughTree(form, (tree, treeLibs, folder) =>
            {
                treeLibs.SelectedNode = folder;
                // The colon is not kept; the file expected below is "Scan 3 pages.pdf".
                Field<TextBox>(tree, "cbName").Text = "Scan: 3 pages";
                Call(tree, "btnOk_Click", null, EventArgs.Empty);
            });

            // The name made SharePoint-friendly, the format of the settings (pdf).
            string url = "Shared Documents/Invoices/Scan 3 pages.pdf";
            // All three pages go into a single file, because this save is not per page.
            Assert.Equal(3, PdfPages(StoreFile(url)));
            // The property named "Customer name" is expected in the field Customer.
            Assert.Equal("Contoso", Value(url, "Customer"));
            Assert.Equal("12", Value(url, "Amount"));
            // The properties page was the library's edit form for the new item. It is unescaped
            // first because the page URL encodes the space in Shared Documents.
            Assert.StartsWith(sp.BaseUrl + "/Shared Documents/Forms/EditForm.aspx?ID=", Uri.UnescapeDataString(editUrl));
            // No temporary file with the document's name remains after the upload.
            Assert.Empty(Directory.GetFiles(form.globalSettings.TemporaryPath, "Scan 3 pages*"));
            // The tree kept the site for the next time.
            string saved = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "eDocStation", "sptree.xml"));
            Assert.Contains("<SITEURL>" + sp.BaseUrl, saved);
            form.Dispose();
        }

        [Fact]
        public void One_file_per_page_gives_three_files_and_the_given_properties()
        {
            frmScan form = NewScan(3);
            // With per-page on, perpage.pdf becomes perpage_1.pdf to perpage_3.pdf, one page each,
            // each carrying the Title given.
            ManualSave(form, Target("Shared Documents/Archive"), true, "perpage.pdf",
                new ExternalProperty { Name = "Title", Value = "Batch 7", Destination = PropertyDestination.pdSharePoint });
            for (int i = 1; i <= 3; i++)
            {
                string url = "Shared Documents/Archive/perpage_" + i + ".pdf";
                Assert.Equal(1, PdfPages(StoreFile(url)));
                Assert.Equal("Batch 7", Value(url, "Title"));
            }
            form.Dispose();
        }

        [Fact]
        public void One_file_per_page_into_a_library_that_forces_check_out_checks_in_every_file()
        {
            frmScan form = NewScan(3);
            // Contracts is the fixture's second list, and its folder sits at the top of the store.
            SharePointData target = Target("Contracts");
            target.ListId = sp.ContractsId.ToString();
            ManualSave(form, target, true, "deal.pdf");
            for (int i = 1; i <= 3; i++)
            {
                XmlDocument item = new XmlDocument();
                item.Load(StoreFile("Contracts/_item.deal_" + i + ".pdf.xml"));
                // CheckOutType "None" in the item data means the file is no longer checked out.
                Assert.Equal("None", item.DocumentElement.GetAttribute("CheckOutType"));
            }
            form.Dispose();
        }

        [Fact]
        public void A_click_on_a_library_lists_its_folders_once()
        {
            frmScan form = NewScan(0);
            frmSPTree tree = new frmSPTree(form.globalSettings, true);
            tree.Show();
            TreeView treeLibs = Field<TreeView>(tree, "treeLibs");
            Field<TextBox>(tree, "tbSiteURL").Text = sp.BaseUrl + "/";
            Call(tree, "btnSiteOk_Click", null, EventArgs.Empty);
            // A function, because the Documents node exists only after the site has loaded.
            Func<TreeNode> lib = () => treeLibs.Nodes.Cast<TreeNode>().Where(n => n.Tag != null).SelectMany(n => n.Nodes.Cast<TreeNode>()).FirstOrDefault(n => n.Text == "Documents");
            // Up to 200 rounds of 50 ms: the library is clicked until it is selected, then
            // messages are pumped until its folders arrive.
            for (int i = 0; i < 200 && (lib() == null || lib().Nodes.Count == 0); i++)
            {
                if (lib() != null && treeLibs.SelectedNode != lib()) ClickNode(tree, lib());
                Application.DoEvents();
                Thread.Sleep(50);
            }
            // Time for a second load to arrive, if one was started.
            for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(50); }
            List<string> folders = lib().Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
            Assert.Contains("Invoices", folders);
            // No folder name may appear twice, which would happen if a second load appended the
            // same list.
            Assert.Equal(folders.Distinct().Count(), folders.Count);
            tree.Close();
            form.Dispose();
        }

        [Fact]
        public void Save_to_a_favourite_folder_lands_in_that_folder()
        {
            frmScan form = NewScan(1);
            SaveThroughTree(form, (tree, treeLibs, folder) =>
            {
                // The folder becomes a favourite, and the favourite is chosen.
                ClickNode(tree, folder);
                Call(tree, "btnAddToFavorites_Click", null, EventArgs.Empty);
                // Favorites is found among the root nodes by key, and its first child is the
                // folder just added.
                ClickNode(tree, treeLibs.Nodes.Find("Favorites", false)[0].Nodes[0]);
                Field<TextBox>(tree, "cbName").Text = "Favourite";
                Call(tree, "btnOk_Click", null, EventArgs.Empty);
            });
            Assert.Equal(1, PdfPages(StoreFile("Shared Documents/Invoices/Favourite.pdf")));
            form.Dispose();
        }

        [Fact]
        public void A_folder_clicked_while_another_loads_does_not_take_its_subfolders()
        {
            frmScan form = NewScan(1);
            TreeNode invoices = null, archive = null;
            SaveThroughTree(form, (tree, treeLibs, folder) =>
            {
                invoices = folder;
                archive = folder.Parent.Nodes.Cast<TreeNode>().First(n => n.Text == "Archive");
                ClickNode(tree, invoices);
                // Archive is clicked right after Invoices, while Invoices' folders may still be
                // loading.
                ClickNode(tree, archive);
                // Waits up to about five seconds for the tree to be enabled and the wait picture
                // to hide.
                for (int i = 0; i < 100 && (!treeLibs.Enabled || Field<PictureBox>(tree, "pbWaitSite").Visible); i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                treeLibs.SelectedNode = invoices;
                Field<TextBox>(tree, "cbName").Text = "Loaded";
                Call(tree, "btnOk_Click", null, EventArgs.Empty);
            });
            // Invoices holds only its own subfolder and Archive's list stays empty, so a late
            // result went to the node that asked for it.
            Assert.Equal(new[] { "2024" }, invoices.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Empty(archive.Nodes);
            form.Dispose();
        }

        [Fact]
        public void SharePoint_Online_modern_sign_in_completes_once_the_app_registration_is_set()
        {
            frmScan form = NewScan(0);
            SharePointAuthenticationOptions options = new SharePointAuthenticationOptions
            {
                OnlineAuthenticationMode = SharePointOnlineAuthenticationMode.Modern,
                CustomerAppRegistrationConfigured = true
            };
            using (Dialogs dialogs = new Dialogs())
            {
                // With modern sign-in and the app registration configured, the preparation returns
                // true without showing any message.
                Assert.True((bool)Call(form, "PrepareSharePointOnlineModernAuthenticationWithPrompt", options));
                Assert.Empty(dialogs.Messages);
            }
            form.Dispose();
        }

        [Fact]
        public void Server_down_gives_the_error_message_and_no_file()
        {
            // Binding port 0 gets a free port from the OS; stopping at once leaves that port with
            // nothing listening.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            frmScan form = NewScan(1);
            using (Dialogs dialogs = new Dialogs())
            {
                ManualSave(form, Target("Shared Documents/Archive", "http://127.0.0.1:" + port), false, "down.pdf");
                Assert.Single(dialogs.Messages);
                // Exactly one message box, starting with the SharePoint error text.
                Assert.StartsWith("SharePoint returned error: ", dialogs.Messages[0]);
            }
            Assert.False(File.Exists(StoreFile("Shared Documents/Archive/down.pdf")));
            // The failed upload leaves no temporary file named after the document.
            Assert.Empty(Directory.GetFiles(form.globalSettings.TemporaryPath, "down*"));
            form.Dispose();
        }

        [Fact]
        public void Quick_upload_rebuilds_an_image_as_PDF_and_sends_a_text_PDF_as_is()
        {
            // An image goes up as a PDF whose OCR field is set; with Custom1 "Yes" the local source
            // is deleted.
            string source = Path.Combine(dir, "quick1.tif");
            // The image is renamed so the upload takes its name, quick1, for the PDF it builds.
            File.Move(Image(".tif", "Quick 1"), source);
            SharePointData target = Target("Shared Documents/Archive");
            target.Custom1 = "Yes";
            using (Dialogs dialogs = new Dialogs())
            {
                // "OK" is the status returned for a successful upload.
                Assert.Equal("OK", NewScan(0).QuiteUploadToSP(source, target));
                Assert.Empty(dialogs.Messages);
            }
            Assert.Equal(1, PdfPages(StoreFile("Shared Documents/Archive/quick1.pdf")));
            Assert.Equal("1", Value("Shared Documents/Archive/quick1.pdf", "OCR"));
            Assert.False(File.Exists(source));

            // A PDF with text goes up unchanged; without Custom1 "Yes" the source stays.
            string pdf = TextPdf("quick2.pdf");
            using (Dialogs dialogs = new Dialogs())
            {
                Assert.Equal("OK", NewScan(0).QuiteUploadToSP(pdf, Target("Shared Documents/Archive")));
                Assert.Empty(dialogs.Messages);
            }
            // Byte-for-byte equality shows the text PDF was sent without being rebuilt.
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(StoreFile("Shared Documents/Archive/quick2.pdf")));
        }

        [Theory]
        [InlineData("Tenant ID is not configured", 1)]
        [InlineData("Client ID is not configured", 1)]
        [InlineData("Server busy", 5)]
        public void Quick_upload_retries_unless_the_error_is_about_the_app_registration(string error, int tries)
        {
            // A server that takes the sign-in but refuses every upload with the given reason.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            // The same free-port trick as above; HttpListener then takes the port.
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // Incremented on the server thread, hence Interlocked; read only after the upload has
            // returned.
            int puts = 0;
            HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a request arrives. Closing the server makes it
                        // throw, and the empty catch then ends the thread.
                        HttpListenerContext c = server.GetContext();
                        // Only PUTs fail; every other request, such as the sign-in, gets an empty
                        // response with the default status 200.
                        if (c.Request.HttpMethod == "PUT")
                        {
                            Interlocked.Increment(ref puts);
                            c.Response.StatusCode = 500;
                            // The reason phrase carries the error text, which is expected to reach
                            // the message box.
                            c.Response.StatusDescription = error;
                        }
                        c.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            });
            // A background thread, so it cannot keep the test process alive.
            thread.IsBackground = true;
            thread.Start();
            try
            {
                using (Dialogs dialogs = new Dialogs())
                {
                    // Errors naming the tenant or client ID are tried once, and any other error
                    // five times, as the InlineData says.
                    NewScan(0).QuiteUploadToSP(Image(".tif", "Retry"), Target("Shared Documents/Archive", url.TrimEnd('/')));
                    Assert.Single(dialogs.Messages);
                    Assert.Contains(error, dialogs.Messages[0]);
                }
                // tries must equal the number of PUTs the server received.
                Assert.Equal(tries, puts);
            }
            finally
            {
                // Closing the listener also ends the server thread through its catch.
                server.Close();
            }
        }
    }
}
