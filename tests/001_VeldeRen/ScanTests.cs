/*
 * Drives frmScan's scan handlers by reflection and checks the pages they produce. Each scanned
 * page is recognised by the width of the PNG written into a feeder folder. The constructor points
 * configuration at a per-test folder and sets up a colour feeder scan from device "feeder" without
 * OCR. It also starts a timer that closes message boxes and answers the source dialog; Dispose
 * restores both environment variables. Each test writes its feeders with Feeders, then calls
 * Press, which runs a ribbon handler followed by the launcher tick, and finally reads the result
 * through Widths or the collected messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using eDocDefinitions;
using VeldeRen;
using Xunit;

namespace eDocStation.Tests
{
    /// <summary>
    /// Scanning through frmScan's handlers with the stand-in scanners: feeder folders named by
    /// EDOC_SCANNER_FEEDER, filled here with pages told apart by their width. A timer answers the
    /// message boxes (keeping their text) and the source selection dialog.
    /// </summary>
    public class ScanTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new ScanTests for every test, so each test gets its own folder for
        /// feeders, temp files and config.
        /// </summary>
        private readonly string dir = StartAndSettingsTests.NewFolder();
        /// <summary>
        /// Kept so Dispose can restore the variable that the constructor redirects.
        /// </summary>
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly frmScan form;
        /// <summary>
        /// A WinForms timer ticks on the UI thread, even while a modal dialog pumps its own message
        /// loop, so dialogs opened inside a handler still get answered.
        /// </summary>
        private readonly Timer answer = new Timer { Interval = 100 };
        /// <summary>
        /// Text of every message box Answer closed, in order; tests expect it to be empty or to
        /// hold exactly one expected text.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        // -1: cancel the source selection; otherwise the source to pick.
        private int pickSource = -1;
        /// <summary>
        /// Set by Answer whenever a visible frmSources appears; a test resets it to see whether a
        /// later scan skipped the dialog.
        /// </summary>
        private bool sourceDialogShown;

        public ScanTests()
        {
            // Set before frmScan is created, so any settings it reads when it is built come from
            // this test's config folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            form = new frmScan();
            form.globalSettings.TemporaryPath = Path.Combine(dir, "tmp");
            form.globalSettings.RunOCR = false;
            DriverSettings drv = form.globalSettings.ScanDriverSettings;
            drv.ColorScheme = ScanColor.Color;
            drv.PaperSource = ScanSource.ssFeeder;
            // With the selection dialog off, DeviceId "feeder" names the first folder that Feeders
            // writes.
            drv.SelectScannnerDialog = false;
            drv.DeviceId = "feeder";
            answer.Tick += Answer;
            // Started before Show, so dialogs opened while the form loads are answered too.
            answer.Start();
            form.Show();
            // Lets the form handle its pending load and paint messages before a test calls its
            // handlers.
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The timer is disposed first so Answer cannot run against a closing form.
            answer.Dispose();
            form.Close();
            form.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            // Cleared so no later test sees this test's feeder folders.
            Environment.SetEnvironmentVariable("EDOC_SCANNER_FEEDER", null);
        }

        private void Answer(object sender, EventArgs e)
        {
            // Copied with ToList because closing a form changes Application.OpenForms while it is
            // being enumerated.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Visible) continue;
                if (f is frmSources)
                {
                    sourceDialogShown = true;
                    // With pickSource below zero the dialog is closed unanswered, which the scan
                    // takes as a cancel.
                    if (pickSource < 0) { f.Close(); continue; }
                    // Selects the row, then runs the non-public OK handler directly, as a click on
                    // OK would.
                    StartAndSettingsTests.Field<ListBox>(f, "lstSources").SelectedIndex = pickSource;
                    typeof(frmSources).GetMethod("btnOk_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { null, EventArgs.Empty });
                }
                else if (f.GetType().Name == "MessageBoxForm")
                {
                    // The message box form is matched by type name. msgbox_text holds its body,
                    // and when that field is absent the window title is kept instead.
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
                    f.Close();
                }
            }
        }

        /// <summary>Feeder folders (one source each) holding pages of the given widths.</summary>
        private void Feeders(params int[][] widthsPerFeeder)
        {
            List<string> folders = new List<string>();
            for (int s = 0; s < widthsPerFeeder.Length; s++)
            {
                // Source 0 is "feeder" and later ones are "feeder1", "feeder2" and so on, the same
                // names a picked source leaves in DeviceId.
                string folder = Path.Combine(dir, s == 0 ? "feeder" : "feeder" + s);
                // Deleted first, so pages from an earlier call in the same test do not stay in the
                // folder.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                Directory.CreateDirectory(folder);
                for (int i = 0; i < widthsPerFeeder[s].Length; i++)
                    using (Bitmap bmp = new Bitmap(widthsPerFeeder[s][i], 80))
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                        // Every page has the same black square and a height of 80, so only the
                        // width tells the pages apart.
                        g.FillRectangle(Brushes.Black, 10, 10, 20, 20);
                        bmp.Save(Path.Combine(folder, "page" + i + ".png"), System.Drawing.Imaging.ImageFormat.Png);
                    }
                folders.Add(folder);
            }
            // The folders are joined with the platform's path separator, each one becoming a
            // source in the order given.
            Environment.SetEnvironmentVariable("EDOC_SCANNER_FEEDER", string.Join(Path.PathSeparator.ToString(), folders));
        }

        /// <summary>A ribbon button, then the scan launcher timer's tick.</summary>
        private void Press(string handler)
        {
            // Both handlers get a null sender and empty arguments, in this order. The tick is
            // invoked directly rather than waiting for the form's timer, so the scan has run
            // before Press returns.
            foreach (string h in new[] { handler, "timerScanLauncher_Tick" })
                typeof(frmScan).GetMethod(h, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Read through reflection on every access, because pageManager is a non-public field of
        /// the form.
        /// </summary>
        private PageManager Pages { get { return StartAndSettingsTests.Field<PageManager>(form, "pageManager"); } }

        private List<int> Widths()
        {
            // Opens each page's screen image just to read its width; the using disposes the image
            // so the file is not left locked.
            return Pages.Pages.Select(p => { using (Image i = Image.FromFile(p.ImagePathes.ScreenImage)) return i.Width; }).ToList();
        }

        [Theory]
        [InlineData(ScanProtocolType.spTWAIN)]
        [InlineData(ScanProtocolType.spWIA)]
        public void Scan_adds_the_feeder_pages_in_order_and_add_page_inserts_after_the_current_page(ScanProtocolType protocol)
        {
            form.globalSettings.ScanDriverSettings.ScanProtocol = protocol;
            // Three pages of widths 100, 120 and 140 are expected back in that order, all marked
            // as scanned.
            Feeders(new[] { 100, 120, 140 });
            Press("ribBtnScan_Click");
            Assert.Equal(new List<int> { 100, 120, 140 }, Widths());
            Assert.All(Pages.Pages, p => Assert.Equal(ProcessSource.poScan, p.ImageSource));

            Feeders(new[] { 200, 220 });
            // With page 0 selected, the page scan inserts its two pages at positions 1 and 2,
            // giving 100, 200, 220, 120, 140.
            Pages.SelectedPage = 0;
            Press("ribBtnScanPage_Click");
            Assert.Equal(new List<int> { 100, 200, 220, 120, 140 }, Widths());
            Assert.Empty(messages);
        }

        [Fact]
        public void Quick_scan_saves_each_page_into_the_quick_folder_with_the_prefix()
        {
            string quick = Path.Combine(dir, "quick");
            Directory.CreateDirectory(quick);
            form.globalSettings.QuickPath = quick;
            form.globalSettings.QuickScanPrefix = "Q";
            form.globalSettings.QuickScanPerPage = true;
            form.globalSettings.FileFormat = "pdf";
            form.globalSettings.ScanDriverSettings.ScanProtocol = ScanProtocolType.spTWAIN;
            Feeders(new[] { 100, 120, 140 });

            Press("ribBtnQuickScan_Click");

            string[] files = Directory.GetFiles(quick).Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(3, files.Length);
            // Per-page mode writes one file per page: the prefix Q, eight digits, an underscore,
            // six digits, then the page number 1 to 3 and .pdf.
            Assert.All(files, f => Assert.Matches(@"^Q\d{8}_\d{6}_[123]\.pdf$", f));
            Assert.Empty(messages);
        }

        [Theory]
        [InlineData(ScanProtocolType.spTWAIN)]
        [InlineData(ScanProtocolType.spWIA)]
        public void An_empty_feeder_gives_no_page_and_says_so(ScanProtocolType protocol)
        {
            form.globalSettings.ScanDriverSettings.ScanProtocol = protocol;
            // One empty int array is passed, so one feeder folder exists but holds no page.
            Feeders(new int[0]);
            Press("ribBtnScan_Click");
            Assert.Equal(0, Pages.PagesCount);
            Assert.Equal(new List<string> { "There are no pages." }, messages);
        }

        [Fact]
        public void Source_selection_picks_the_source_for_this_and_the_next_scan_and_a_cancel_scans_nothing()
        {
            DriverSettings drv = form.globalSettings.ScanDriverSettings;
            drv.ScanProtocol = ScanProtocolType.spTWAIN;
            // An empty DeviceId makes the scan ask for a source even though the selection dialog
            // setting is off.
            drv.DeviceId = "";
            // Two sources: source 0 with one page of width 100, and source 1 with pages 150 and
            // 160.
            Feeders(new[] { 100 }, new[] { 150, 160 });

            // Cancelled: no error, no page.
            Press("ribBtnScan_Click");
            Assert.True(sourceDialogShown);
            Assert.Equal(0, Pages.PagesCount);
            // A cancel must not show up as a TWAIN error message.
            Assert.DoesNotContain(messages, m => m.Contains("TWAIN"));

            pickSource = 1;
            Press("ribBtnScan_Click");
            Assert.Equal(new List<int> { 150, 160 }, Widths());
            // Picking index 1 stores that source's folder name, feeder1, as the device.
            Assert.Equal("feeder1", drv.DeviceId);

            // The chosen source is used without the dialog from now on.
            sourceDialogShown = false;
            Press("ribBtnScan_Click");
            Assert.False(sourceDialogShown);
            // The third scan takes feeder1's two pages again, so the count goes from 2 to 4.
            Assert.Equal(4, Pages.PagesCount);
        }

        [Fact]
        public void TwainScanController_wants_an_existing_destination_folder_and_empties_it()
        {
            // Looked up by name in frmScan's assembly and built by reflection, so any constructor
            // exception arrives wrapped in a TargetInvocationException.
            Type controller = typeof(frmScan).Assembly.GetType("VeldeRen.TwainScanController");
            // Only the destination path varies among the first three controllers; the other
            // arguments stay the same.
            Func<string, object> create = path => Activator.CreateInstance(controller, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { null, new DriverSettings(), path, "scan", false, false, "", null, false }, null);

            Exception e = Assert.Throws<TargetInvocationException>(() => create("")).InnerException;
            Assert.Equal("Destination path isn't defined!", e.Message);
            e = Assert.Throws<TargetInvocationException>(() => create(Path.Combine(dir, "missing"))).InnerException;
            Assert.Equal("Destination path doesn't exist", e.Message);

            File.WriteAllText(Path.Combine(dir, "left.jpg"), "x");
            ((IDisposable)create(dir)).Dispose();
            Assert.Empty(Directory.GetFiles(dir));

            // Two scans by one controller: the second's pages come after the first's.
            Feeders(new[] { 100, 120 });
            string folder = Path.Combine(dir, "twice");
            Directory.CreateDirectory(folder);
            TwainSettings settings = TwainSettings.Load(Path.Combine(dir, "TwainSettings.xml"));
            settings.Dpi = 100;
            settings.Feeder = true;
            using (IDisposable twain = (IDisposable)Activator.CreateInstance(controller, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { form, form.globalSettings.ScanDriverSettings, folder, "scan", false, false, "feeder", settings, false }, null))
            {
                MethodInfo run = controller.GetMethod("RunTwain");
                // RunTwain returns true on each run. Two runs of two pages leave four files, so
                // the second run neither empties the folder nor overwrites the first run's files.
                Assert.True((bool)run.Invoke(twain, null));
                Assert.True((bool)run.Invoke(twain, null));
            }
            Assert.Equal(4, Directory.GetFiles(folder).Length);
        }

        [Fact]
        public void A_page_the_TWAIN_scanner_cannot_transfer_ends_the_scan_with_its_error()
        {
            form.globalSettings.ScanDriverSettings.ScanProtocol = ScanProtocolType.spTWAIN;
            Feeders(new[] { 100, 120 });
            // The second page is replaced by text, so its transfer fails; the first page is not
            // kept either.
            File.WriteAllText(Path.Combine(dir, "feeder", "page1.png"), "not an image");
            Press("ribBtnScan_Click");
            Assert.Equal(0, Pages.PagesCount);
            Assert.StartsWith("TWAIN transfer error: Cannot read feeder page", Assert.Single(messages));
        }
    }
}
