/*
 * Drives the invoices/tickets pairing and the PridaVan combining of frmScan on PNG pages drawn by
 * Page. Pages go into the form's PageManager first, then a private click handler is invoked by
 * reflection, because the handlers work on whatever pages are loaded. Window gives each test its
 * own settings folder, intermediate folder and pairing CSV, with a timer that closes message boxes
 * and keeps their texts, so a handler that reports through a message box does not block the test.
 * Results are read back from the saved PDFs through pdfinfo, from the intermediate folder and from
 * the form's private fields and labels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    /// The invoices/tickets tab and the PridaVan tab, driven through frmScan's handlers on pages
    /// drawn here; the message boxes the handlers show are answered and kept.
    /// </summary>
    public class InvoicesTests
    {
        /// <summary>
        /// Named by a fresh GUID, so no two tests or windows share a folder.
        /// </summary>
        private static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "veldeRen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The field is looked up on frmScan whatever o is, so o must be a frmScan; a wrong name
        /// makes GetField return null and the call throw NullReferenceException.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            return (T)typeof(frmScan).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>
        /// Runs a non-public handler as a button click would, with a null sender and
        /// EventArgs.Empty; an exception from the handler comes out wrapped in a
        /// TargetInvocationException.
        /// </summary>
        private static void Click(frmScan form, string handler)
        {
            typeof(frmScan).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// A page of 1200 x 800 pixels (200 DPI) with one line of text at each y.
        /// </summary>
        private static string Page(string dir, string name, params object[] linesAndTops)
        {
            string path = Path.Combine(dir, name + ".png");
            using (Bitmap bmp = new Bitmap(1200, 800))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font("DejaVu Sans", 28))
            {
                // This only sets the DPI stored with the PNG: at 200 DPI the 1200 x 800 pixels
                // make a page of 6 x 4 inches.
                bmp.SetResolution(200, 200);
                g.Clear(Color.White);
                // linesAndTops alternates text and top: Page(dir, "t1", "TICKET TC1001", 100,
                // "TICKET TC2001", 450) draws two lines at x 100, one at y 100 and one at y 450;
                // an odd count or a top that is not an int throws.
                for (int i = 0; i < linesAndTops.Length; i += 2)
                    g.DrawString((string)linesAndTops[i], font, Brushes.Black, 100, (int)linesAndTops[i + 1]);
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        private static int PdfPages(string path)
        {
            // The path is quoted so that spaces in the temp folder reach pdfinfo as one argument.
            ProcessStartInfo psi = new ProcessStartInfo("pdfinfo", "\"" + path + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                // The count follows "Pages:" and some padding, so the rest after six characters is
                // trimmed and parsed; with no such line, as for a file that does not exist, -1
                // comes back and fails the page-count asserts.
                foreach (string line in p.StandardOutput.ReadToEnd().Split('\n'))
                    if (line.StartsWith("Pages:")) return int.Parse(line.Substring(6).Trim());
            }
            return -1;
        }

        /// <summary>
        /// A main window on its own settings folder, the intermediate folder and the CSV set, and a
        /// timer that answers every message box and keeps its text.
        /// </summary>
        private sealed class Window : IDisposable
        {
            /// <summary>
            /// Field initialisers run before the constructor body, so Form exists and Folder is
            /// already created when the constructor redirects the settings.
            /// </summary>
            public frmScan Form = new frmScan();
            public string Folder = NewFolder();
            public List<string> Messages = new List<string>();
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread and only while a message loop runs; a
            /// message box shown by a handler runs its own modal loop, so the ticks come while the
            /// handler is blocked in it.
            /// </summary>
            private Timer timer = new Timer { Interval = 100 };

            public Window(params string[] csvLines)
            {
                // The settings, the intermediate folder and the CSV each get a new folder, so one
                // window never sees another's files.
                Form.globalSettings.SettingsPath = NewFolder();
                Form.globalSettings.InvoiceTicketsFolder = Folder;
                Form.globalSettings.InvoiceTicketsCSV = Path.Combine(NewFolder(), "pairs.csv");
                // WriteAllLines ends every line, the last one too, with a newline, so text
                // appended later starts a row of its own; with no lines the file is created empty.
                File.WriteAllLines(Form.globalSettings.InvoiceTicketsCSV, csvLines);
                Form.globalSettings.RunOCR = false;
                timer.Tick += (s, e) =>
                {
                    // OpenForms is copied first because closing a form removes it from that
                    // collection during the loop.
                    foreach (Form f in new List<Form>(OpenForms()))
                    {
                        // Only visible forms whose type is named MessageBoxForm are taken; the
                        // kept text comes from their private msgbox_text field, or from the title
                        // when that field is missing.
                        if (f.GetType().Name != "MessageBoxForm" || !f.Visible) continue;
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        Messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
                        f.Close();
                    }
                };
                timer.Start();
            }

            private static IEnumerable<Form> OpenForms()
            {
                foreach (Form f in Application.OpenForms) yield return f;
            }

            /// <summary>
            /// Read afresh on every use from the form's private pageManager field.
            /// </summary>
            public PageManager Pages { get { return Field<PageManager>(Form, "pageManager"); } }

            /// <summary>
            /// The images become pages before the handler runs: Load("btnLoadTickets_Click", t1,
            /// t2) adds two pages and then clicks the tickets button.
            /// </summary>
            public void Load(string handler, params string[] images)
            {
                foreach (string image in images)
                    Pages.AddPagesFromImage(image, false, ProcessSource.poFile, true);
                Click(Form, handler);
            }

            public void Dispose()
            {
                // The timer goes first so that it no longer closes forms while they are being
                // disposed; frmOCR exists only once the form has made it, hence the null check.
                timer.Dispose();
                Form frmOCR = Field<Form>(Form, "frmOCR");
                if (frmOCR != null) frmOCR.Dispose();
                Form.Dispose();
            }
        }

        /// <summary>
        /// Pairs come from the third and fourth CSV fields: TC1001 and TC1002 go to invoice
        /// 00001001 and TC2001 to 00002002, so the saved PDFs hold 1 + 2 = 3 and 1 + 1 = 2 pages.
        /// </summary>
        [Fact]
        public void Tickets_and_invoices_go_through_the_intermediate_folder_and_are_saved_one_PDF_per_invoice()
        {
            // Short invoice numbers are padded to 8 digits; the second row of TC1001 is ignored;
            // TC3001's invoice never comes.
            using (Window w = new Window("a,b,TC1001,1001", "a,b,TC1002,00001001", "a,b,TC2001,2002", "a,b,TC1001,2002", "a,b,TC3001,3003"))
            {
                string dir = NewFolder();
                w.Load("btnLoadTickets_Click",
                    Page(dir, "t1", "TICKET TC1001", 100), Page(dir, "t2", "TICKET TC1002", 100),
                    Page(dir, "t3", "TICKET TC2001", 100), Page(dir, "t4", "TICKET TC3001", 100));
                // All four ticket pages leave the page list, and the label counts them.
                Assert.Equal(0, w.Pages.PagesCount);
                Assert.Equal("4", Field<Label>(w.Form, "lblTicketsCount").Text);
                // Each read lets the CSV go, so it can be written between the steps.
                string csv = w.Form.globalSettings.InvoiceTicketsCSV;
                // Appending nothing opens the CSV for writing, so this throws if the form still
                // holds the file open in a way that denies writing.
                File.AppendAllText(csv, "");

                w.Load("btnLoadInvoices_Click", Page(dir, "i1", "INVOICE 00001001", 100), Page(dir, "i2", "INVOICE 00002002", 100));
                Assert.Equal("2", Field<Label>(w.Form, "lblInvoiceCount").Text);
                // Before the save, an invoice waits in the intermediate folder, here as
                // inv_00001001_0.xml.
                Assert.True(File.Exists(Path.Combine(w.Folder, "inv_00001001_0.xml")));

                // Cleared so that the summary looked for below can only come from the save.
                w.Messages.Clear();
                Click(w.Form, "btnInvTicketsCombineSave_Click");

                Assert.Equal(3, PdfPages(Path.Combine(w.Folder, "00001001.pdf")));
                Assert.Equal(2, PdfPages(Path.Combine(w.Folder, "00002002.pdf")));
                // The ticket without its invoice stays in the intermediate folder and is counted.
                Assert.Equal(new[] { "tck_TC3001_0.png", "tck_TC3001_0.xml" },
                    Directory.GetFiles(w.Folder, "*_*.*").Select(Path.GetFileName).OrderBy(n => n).ToArray());
                Assert.Equal(1, Field<int>(w.Form, "iNotRecognizedInvoices"));
                // The save's summary names two saved documents and ends with the one ticket left
                // without its invoice.
                Assert.Contains(w.Messages, m => m.Contains("Documents saved: 2") && m.EndsWith(": 1"));
                // The save empties the invoice count.
                Assert.Equal("0", Field<Label>(w.Form, "lblInvoiceCount").Text);
                // The pairing's read, checked at once (the save above leaves time for a collection).
                typeof(frmScan).GetMethod("SortInvoicesTickets", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w.Form, new object[] { false });
                File.AppendAllText(csv, "");

                // A row of fewer than four fields: the CSV cannot be read, and it is let go as well.
                File.AppendAllText(csv, "short\n");
                // One ticket is loaded with the broken row in place; the timer closes the error
                // box and keeps its text.
                w.Load("btnLoadTickets_Click", Page(dir, "t5", "TICKET TC1001", 100));
                // Contains on the list needs the whole message to equal this text.
                Assert.Contains("Cannot read csv file", w.Messages);
                File.AppendAllText(csv, "");
            }
        }

        [Fact]
        public void With_zone_recognition_only_the_kept_region_is_read_and_unknown_numbers_are_left_to_the_user()
        {
            using (Window w = new Window("a,b,TC1001,1001", "a,b,TC2001,2002"))
            {
                // Checking the box saves the setting at once, as the settings loaded back from the
                // folder show.
                Field<CheckBox>(w.Form, "cbInvoiceUseZoneRecognition").CheckState = CheckState.Checked;
                Assert.True(csSettings.LoadSettings(w.Form.globalSettings.SettingsPath).InvoiceTicketsUseRegion);
                // The region as the ticket zone button keeps it: pixels of the page at 100%.
                w.Form.globalSettings.TicketsRecognitionRegion = new Rectangle(50, 400, 700, 150);

                string dir = NewFolder();
                // Only y 400 to 550 is read: on t1, TICKET TC2001 at y 450 falls inside and TICKET
                // TC1001 at y 100 outside, so that page is marked with 2001; t2's text in the
                // region holds no ticket number.
                w.Load("btnLoadTickets_Click", Page(dir, "t1", "TICKET TC1001", 100, "TICKET TC2001", 450), Page(dir, "t2", "NO NUMBER", 450));

                // The page that holds no number stays, marked, and nothing is saved yet.
                Assert.Equal(2, w.Pages.PagesCount);
                // The asserts expect the unrecognized page first and the recognized one second.
                Assert.Equal("Unrecognized", w.Pages.Pages[0].OverlayLabel.Text);
                Assert.Equal("Tck.2001", w.Pages.Pages[1].OverlayLabel.Text);
                Assert.Empty(Directory.GetFiles(w.Folder));
                Assert.True(Field<Panel>(w.Form, "panelInvoiceTicketActions").Enabled == false);
            }
        }

        [Fact]
        public void PridaVan_pages_are_combined_by_their_value()
        {
            using (Window w = new Window())
            {
                string dir = NewFolder();
                // Four pages: 4711, no value, 4712 and 4711 again; the CSV of this window is
                // empty.
                w.Pages.AddPagesFromImage(Page(dir, "p1", "ORDER 4711", 100), false, ProcessSource.poFile, true);
                w.Pages.AddPagesFromImage(Page(dir, "p2", "SECOND PAGE", 100), false, ProcessSource.poFile, true);
                w.Pages.AddPagesFromImage(Page(dir, "p3", "ORDER 4712", 100), false, ProcessSource.poFile, true);
                w.Pages.AddPagesFromImage(Page(dir, "p4", "ORDER 4711", 100), false, ProcessSource.poFile, true);
                // Recognition lists each value once and marks the page that has none.
                Click(w.Form, "btnPridaVanRecognize_Click");

                ComboBox values = Field<ComboBox>(w.Form, "cbPridaVanValues");
                Assert.Equal(new object[] { "4711", "4712" }, values.Items.Cast<object>().ToArray());
                Assert.Equal("Unrecognized", w.Pages.Pages[1].OverlayLabel.Text);

                // Not before every page has its value.
                Click(w.Form, "btnPridaVanCombineAndSave_Click");
                Assert.Equal(4, w.Pages.PagesCount);
                Assert.Empty(Directory.GetFiles(w.Folder));

                // SelectedPage counts from 0, so 1 is the second page, the one without a value.
                w.Pages.SelectedPage = 1;
                values.SelectedItem = "4712";
                Click(w.Form, "btnSavePridaVanValue_Click");
                Field<CheckBox>(w.Form, "cbPridaVanLog").Checked = true;
                // With the log on, the combine also writes a pridavan_*.log into the folder.
                Click(w.Form, "btnPridaVanCombineAndSave_Click");

                // 4711 gets pages 1 and 4, 4712 pages 3 and 2, two pages each.
                Assert.Equal(2, PdfPages(Path.Combine(w.Folder, "4711.pdf")));
                Assert.Equal(2, PdfPages(Path.Combine(w.Folder, "4712.pdf")));
                string[] log = File.ReadAllLines(Directory.GetFiles(w.Folder, "pridavan_*.log")[0]);
                // The second line of the log is expected to name page 2 with the value set by
                // hand.
                Assert.Equal("Page 2: 4712", log[1]);
                // Pages that were saved leave the page list.
                Assert.Equal(0, w.Pages.PagesCount);
            }
        }
    }
}
