/*
 * Drives frmScan through its private handlers and fields by reflection. Each test gets its own
 * folder for settings, temporary files, inputs and outputs. Inputs are made on the fly: solid
 * pictures whose width marks the page, multi-frame TIFFs and blank two-page PDFs. Loading finishes
 * asynchronously, so the helpers pump the message loop until the PDF timer stops. Anything that
 * opens a modal dialog is answered by a timer scheduled before the call, because ShowDialog blocks
 * the test until the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using eDocDefinitions;
using LorlevoPDFOCRZ;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using VeldeRen;
using Xunit;

namespace eDocStation.Tests
{
    /// <summary>
    /// Open, arrange and save through frmScan and its page manager; the window is shown under Xvfb.
    /// Pages are told apart by their image width.
    /// </summary>
    public class PagesAndSaveTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh folder.
        /// </summary>
        private readonly string dir = StartAndSettingsTests.NewFolder();
        /// <summary>
        /// Kept so Dispose can put the variable back; if it was unset, this is null and setting
        /// null removes the variable again.
        /// </summary>
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly frmScan form;

        public PagesAndSaveTests()
        {
            // Points the configuration home into the test folder before the window is created, so
            // the settings it reads and writes stay inside that folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            form = new frmScan();
            form.globalSettings.TemporaryPath = Path.Combine(dir, "tmp");
            form.Show();
            // Runs the pending window messages so the shown form finishes its startup before a
            // test touches it.
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Close();
            // The window and the dialogs it showed (the program does not dispose them).
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            form.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
        }

        #region Helpers
        /// <summary>
        /// Finds a non-public instance method by name and runs it on the window. An unknown name
        /// makes GetMethod return null, and the call then fails. Exceptions thrown inside the
        /// method arrive wrapped in a TargetInvocationException.
        /// </summary>
        private object Call(string method, params object[] args)
        {
            return typeof(frmScan).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }

        private T Field<T>(string name)
        {
            return StartAndSettingsTests.Field<T>(form, name);
        }

        /// <summary>
        /// Read again on every use, so it always reflects the page manager the window holds at that
        /// moment.
        /// </summary>
        private PageManager Pages { get { return Field<PageManager>("pageManager"); } }

        /// <summary>
        /// Gives the width of each page's screen image, in page order. Each image is disposed at
        /// once because Image.FromFile keeps the file locked until then.
        /// </summary>
        private List<int> Widths()
        {
            return Pages.Pages.Select(p => { using (Image i = Image.FromFile(p.ImagePathes.ScreenImage)) return i.Width; }).ToList();
        }

        /// <summary>
        /// Writes a solid 60-pixel-high picture whose width is the only thing that identifies the
        /// page later.
        /// </summary>
        private string Picture(string name, int width, ImageFormat format)
        {
            string path = Path.Combine(dir, name);
            using (Bitmap b = new Bitmap(width, 60))
            {
                using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.SteelBlue);
                b.Save(path, format);
            }
            return path;
        }

        /// <summary>
        /// Makes one PNG per width (for example c140.png and c150.png for name "c"), then has
        /// DocumentGenerator combine them into name.tif in the test folder, one frame per width.
        /// </summary>
        private string Tiff(string name, params int[] widths)
        {
            List<PageObject> frames = new List<PageObject>();
            foreach (int w in widths)
            {
                PageObject p = new PageObject();
                p.ImagePathes.OriginalImage = Picture(name + w + ".png", w, ImageFormat.Png);
                frames.Add(p);
            }
            Assert.True(new DocumentGenerator().GenerateTif(frames, dir, name, new List<ResultDocument>()));
            return Path.Combine(dir, name + ".tif");
        }

        // Two pages: 1 x 0.5 inch and 0.5 x 1 inch (200 x 100 and 100 x 200 pixels at 200 DPI).
        private string Pdf(string name)
        {
            string path = Path.Combine(dir, name);
            using (PdfDocument doc = new PdfDocument())
            {
                // Each pair is width and height in points, at 72 points per inch.
                foreach (int[] size in new[] { new[] { 72, 36 }, new[] { 36, 72 } })
                {
                    PdfPage page = doc.AddPage();
                    page.Width = XUnit.FromPoint(size[0]);
                    page.Height = XUnit.FromPoint(size[1]);
                }
                doc.Save(path);
            }
            return path;
        }

        /// <summary>
        /// Polls for up to 30 seconds, running window messages and sleeping 20 ms between checks.
        /// The final assert checks the condition once more, so a timeout fails the test instead of
        /// hanging it.
        /// </summary>
        private void Until(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Open button after its dialog: ExternalLoadFiles, then the PDF hand-over is waited for.
        /// </summary>
        private void Open(params string[] files)
        {
            // The cast passes the string array as one argument, instead of letting params spread
            // it into separate arguments.
            Call("ExternalLoadFiles", (object)files);
            // Loading returns while PDFs are still being converted on the timer; checking pages
            // before the timer stops would miss the PDF pages.
            Until(() => !Field<Timer>("timerPDFConverter").Enabled);
        }

        /// <summary>
        /// Answers the next dialog that matches (a timer in the message loop of its ShowDialog). A
        /// failed answer, or none within 20 seconds, closes the dialogs, so no test is left waiting.
        /// </summary>
        private void Answer(Func<Form, bool> match, Action<Form> answer)
        {
            // The timer must be started before the call that opens the dialog. A Windows Forms
            // timer ticks inside whatever message loop is running, including the modal loop of
            // ShowDialog.
            DateTime end = DateTime.Now.AddSeconds(20);
            Timer t = new Timer();
            t.Interval = 100;
            t.Tick += (s, e) =>
            {
                // Takes the most recently opened visible form that matches, excluding the main
                // window.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x != form && x.Visible && match(x));
                // Keeps waiting until a match appears or the deadline passes. After the deadline f
                // is null, so the answer throws and the catch closes the dialogs.
                if (f == null && DateTime.Now < end) return;
                // Disposed before answering so the answer runs once, even if it opens another
                // message loop.
                t.Dispose();
                try
                {
                    answer(f);
                }
                catch
                {
                    foreach (Form x in Application.OpenForms.Cast<Form>().Where(x => x != form).ToList()) x.Close();
                }
            };
            t.Start();
        }

        /// <summary>
        /// Answers Mono's save dialog: the path into the file name box, then its button.
        /// </summary>
        private void AnswerFileDialog(string path, string button)
        {
            // Any modal form counts, so the first modal dialog to appear is treated as the save
            // dialog.
            Answer(f => f.Modal, f =>
            {
                List<Control> all = new List<Control>();
                Action<Control> walk = null;
                // The delegate is declared as null first so the lambda can call itself while
                // collecting every nested control.
                walk = c => { all.Add(c); foreach (Control k in c.Controls) walk(k); };
                walk(f);
                // The enabled, editable combo box is the file name box. If none is found, First
                // throws, and Answer closes the dialog.
                all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.Enabled).Text = path;
                all.OfType<Button>().First(b => b.Text.Contains(button)).PerformClick();
            });
        }

        private static int PdfPages(string path)
        {
            // Import mode is enough for counting pages, and the using block releases the file.
            using (PdfDocument doc = PdfReader.Open(path, PdfDocumentOpenMode.Import)) return doc.PageCount;
        }
        #endregion

        [Fact]
        public void Open_gives_one_page_per_image_TIFF_frame_and_PDF_page()
        {
            Open(Picture("a.jpg", 120, ImageFormat.Jpeg), Picture("b.png", 130, ImageFormat.Png),
                Tiff("c", 140, 150), Pdf("d.pdf"));

            // Pages follow argument order: the JPEG and PNG, both TIFF frames, then the two PDF
            // pages rendered at 200 DPI as 200 and 100 pixels wide.
            Assert.Equal(new List<int> { 120, 130, 140, 150, 200, 100 }, Widths());
            Assert.Equal(0, Pages.SelectedPage);
            Assert.Equal(120, Field<PictureBox>("mainPicture").Image.Width);
            Assert.NotEmpty(Field<FlowLayoutPanel>("panelPreview").Controls.OfType<PageThumbnail>());
        }

        [Fact]
        public void Drop_of_an_unsupported_file_is_refused_and_a_supported_one_is_loaded()
        {
            string png = Picture("a.png", 130, ImageFormat.Png);
            string txt = Path.Combine(dir, "notes.txt");
            File.WriteAllText(txt, "x");
            // The first drop mixes a PNG with a text file, and the second holds only the PNG. The
            // mixed drop must be refused as a whole, so the PNG is loaded once.
            foreach (string[] files in new[] { new[] { png, txt }, new[] { png } })
            {
                // No key state, position 0,0, copy allowed, and the effect starts as None so the
                // handlers have to set it.
                DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
                Call("panelPreview_DragEnter", null, e);
                Call("panel2_DragDrop", null, e);
                Assert.Equal(files.Length == 1 ? DragDropEffects.Copy : DragDropEffects.None, e.Effect);
            }
            Assert.Equal(new List<int> { 130 }, Widths());
        }

        [Fact]
        public void Arrange_select_zoom_rotate_move_and_delete()
        {
            Open(Picture("a.jpg", 120, ImageFormat.Jpeg), Picture("b.png", 130, ImageFormat.Png),
                Picture("c.gif", 140, ImageFormat.Gif), Picture("d.bmp", 150, ImageFormat.Bmp));
            PictureBox main = Field<PictureBox>("mainPicture");

            // Right, right, left moves the selection 0 → 1 → 2 → 1.
            Call("ribBtnRight_Click", null, null);
            Call("ribBtnRight_Click", null, null);
            Call("ribBtnLeft_Click", null, null);
            Assert.Equal(1, Pages.SelectedPage);
            Assert.Equal(130, main.Image.Width);

            NumericUpDown zoom = Field<NumericUpDown>("ribudZoom5");
            decimal before = zoom.Value;
            Call("ribBtnZoomIn_Click", null, null);
            Assert.True(zoom.Value > before);
            // The picture box width is the image width scaled by the zoom percentage and rounded,
            // for example 130 at 150 % gives 195.
            Assert.Equal((int)Math.Round(130 * (double)zoom.Value / 100), main.Width);

            Call("ribBtnRotate_Click", null, null);
            // Only the selected page is turned; the 130 x 60 page becomes 60 wide.
            Assert.Equal(new List<int> { 120, 60, 140, 150 }, Widths());
            Assert.Equal(60, main.Image.Width);

            // The context menu of the first thumbnail: move it last, then one up.
            ContextMenuStrip menu = Field<ContextMenuStrip>("mn0");
            // Selects page i and returns the thumbnail the page manager maps to that index.
            Func<int, PageThumbnail> thumb = i => { Pages.SelectedPage = i; return Field<FlowLayoutPanel>("panelPreview").Controls.OfType<PageThumbnail>().First(t => Pages.GetPageIndexOfThumbnail(t) == i); };
            Action<int, string> menuClick = (i, item) =>
            {
                // What a right click on the thumbnail does under Mono before the menu opens.
                typeof(ContextMenuStrip).GetMethod("SetSourceControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { thumb(i) });
                Field<ToolStripMenuItem>(item).PerformClick();
            };
            // Moving first to last turns 120,60,140,150 into 60,140,150,120; moving index 3 up
            // then gives 60,140,120,150.
            menuClick(0, "mnMoveLast");
            menuClick(3, "mnUp");
            Assert.Equal(new List<int> { 60, 140, 120, 150 }, Widths());

            Pages.SelectedPage = 1;
            // Deleting index 1 removes the 140 page; index 1 now holds 120, and the main picture
            // shows that page.
            Call("ribBtnDelete_Click", null, null);
            Assert.Equal(new List<int> { 60, 120, 150 }, Widths());
            Assert.Equal(120, main.Image.Width);

            // The page properties dialog of a thumbnail shows the page's properties.
            Pages.Pages[0].PropertiesCollection.Properties.Add(new ExternalProperty { Name = "Title", Value = "Offer" });
            int rows = -1;
            // The row count is read inside the answer, and the dialog is then closed so
            // PerformClick returns; one added property gives one row.
            Answer(f => f is frmPageProperties, f => { rows = StartAndSettingsTests.Field<DataGridView>(f, "gvProperties").Rows.Count; f.Close(); });
            StartAndSettingsTests.Field<Button>(thumb(0), "btnPageProperties").PerformClick();
            Assert.Equal(1, rows);

            // Delete all asks first; answered Yes.
            Answer(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = DialogResult.Yes);
            Call("ribBtnClear_Click", null, null);
            Assert.Equal(0, Pages.PagesCount);
            Assert.Null(main.Image);
        }

        [Fact]
        public void Save_writes_PDF_TIFF_selected_pages_and_one_file_per_page()
        {
            Open(Picture("a.jpg", 120, ImageFormat.Jpeg), Picture("b.png", 130, ImageFormat.Png), Tiff("c", 140, 150));
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);

            // The two flags work as selected pages only and one file per page, as the results
            // below show. The output format follows the file name extension.
            Call("SaveToFileSystem", false, false, Path.Combine(outDir, "all.pdf"));
            Assert.Equal(4, PdfPages(Path.Combine(outDir, "all.pdf")));

            Call("SaveToFileSystem", false, false, Path.Combine(outDir, "all.tif"));
            using (Image tif = Image.FromFile(Path.Combine(outDir, "all.tif")))
                Assert.Equal(4, tif.GetFrameCount(FrameDimension.Page));

            // With only the selected page saved, index 2 (the first TIFF frame) gives a one-page
            // PDF.
            Pages.SelectedPage = 2;
            Call("SaveToFileSystem", true, false, Path.Combine(outDir, "sel.pdf"));
            Assert.Equal(1, PdfPages(Path.Combine(outDir, "sel.pdf")));

            Call("SaveToFileSystem", false, true, Path.Combine(outDir, "page.pdf"));
            // A PNG save with both flags off still gives one numbered file per page.
            Call("SaveToFileSystem", false, false, Path.Combine(outDir, "img.png"));
            // Ordinal sort makes the order fixed, so it can be compared with the expected array.
            string[] names = Directory.GetFiles(outDir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            Assert.Equal(new[] { "all.pdf", "all.tif", "img_1.png", "img_2.png", "img_3.png", "img_4.png",
                "page_1.pdf", "page_2.pdf", "page_3.pdf", "page_4.pdf", "sel.pdf" }, names);
            Assert.Equal(1, PdfPages(Path.Combine(outDir, "page_4.pdf")));
            // The third page is the first TIFF frame, 140 pixels wide.
            using (Image img = Image.FromFile(Path.Combine(outDir, "img_3.png")))
                Assert.Equal(140, img.Width);

            // Every file made is a created document of the current call.
            Assert.Equal(names.Length, Field<ScanDefinition>("CurrentScanDefinition").ExternalCall.CreatedDocuments.Count);
        }

        [Fact]
        public void Save_button_asks_for_the_file_in_the_save_dialog()
        {
            Open(Picture("a.png", 130, ImageFormat.Png));
            // The dialog answer is scheduled before the click, because the button blocks in the
            // save dialog.
            string target = Path.Combine(dir, "button.pdf");
            AnswerFileDialog(target, "Save");
            Call("ribBtnSave_Click", null, null);
            Assert.Equal(1, PdfPages(target));
        }

        [Fact]
        public void External_save_writes_text_RTF_and_word_positions_from_OCR()
        {
            string page = Path.Combine(dir, "text.png");
            // Large black text on white, so OCR finds the words reliably.
            using (Bitmap b = new Bitmap(900, 200))
            {
                using (Graphics g = Graphics.FromImage(b))
                using (Font font = new Font("DejaVu Sans", 40))
                {
                    g.Clear(Color.White);
                    g.DrawString("INVOICE 4711", font, Brushes.Black, 40, 60);
                }
                b.Save(page, ImageFormat.Png);
            }
            Open(page);
            form.globalSettings.RunOCR = true;
            ExternalCallDefinitions ec = Field<ScanDefinition>("CurrentScanDefinition").ExternalCall;
            ec.Directory = dir;
            ec.FileName = "ext";
            ec.SaveFileMode = FileSaveMode.fsTextOnly;
            try
            {
                ec.SaveFileFormat = FileSaveFormat.ffText;
                // Each format writes FileName plus _0 and its own extension into the call's
                // directory.
                Assert.Equal(1, Call("SaveAsFileExternal"));
                Assert.Contains("INVOICE 4711", File.ReadAllText(Path.Combine(dir, "ext_0.txt")));
                ec.SaveFileFormat = FileSaveFormat.ffRTF;
                Call("SaveAsFileExternal");
                Assert.StartsWith("{\\rtf", File.ReadAllText(Path.Combine(dir, "ext_0.rtf")));
                ec.SaveFileFormat = FileSaveFormat.ffPositions;
                Call("SaveAsFileExternal");
                // In the first line, field 4 holds the word and the first four fields are checked
                // as two ordered pairs, 0 before 2 and 1 before 3.
                string[] word = File.ReadAllLines(Path.Combine(dir, "ext_0.pos"))[0].Split(';');
                Assert.Equal("INVOICE", word[4]);
                Assert.True(int.Parse(word[0]) < int.Parse(word[2]) && int.Parse(word[1]) < int.Parse(word[3]));
            }
            finally
            {
                // The OCR window is kept in a field of frmScan and is disposed here even when an
                // assert fails.
                Field<Form>("frmOCR").Dispose();
            }
        }

        [Fact]
        public void Names_of_more_than_nine_files_are_padded_and_an_empty_page_list_saves_nothing()
        {
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            // With no pages loaded, neither save call writes any file.
            Call("SaveToFileSystem", false, false, Path.Combine(outDir, "none.pdf"));
            Call("Save", false, false);
            Assert.Empty(Directory.GetFiles(outDir));

            // The same picture ten times gives ten 130-wide pages.
            Open(Enumerable.Repeat(Picture("a.png", 130, ImageFormat.Png), 10).ToArray());
            Call("SaveToFileSystem", false, true, Path.Combine(outDir, "n.tif"));
            string[] names = Directory.GetFiles(outDir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            // With ten files, the page numbers get two digits (n_01 … n_10), so the names sort in
            // page order.
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "n_" + i.ToString("00") + ".tif").ToArray(), names);
        }

        [Fact]
        public void GetPageSets_groups_by_separator_pages_and_barcodes()
        {
            // "S" is a separator page with no barcode, "-" is a regular page with no barcode, and
            // any other letter is a regular page with that barcode.
            Func<string, PageObject> page = b => new PageObject { Barcode = b == "S" || b == "-" ? "" : b, Separator = b == "S" ? SeparatorState.ssSeparator : SeparatorState.ssRegularPage };
            Func<string, bool, string, string> sets = (pages, perPage, ext) =>
            {
                List<PageObject> list = pages.Split(',').Select(page).ToList();
                List<List<PageObject>> res = (List<List<PageObject>>)Call("GetPageSets", list, ext, perPage);
                // Turns each set back into the same letters, with sets joined by "|".
                return string.Join("|", res.Select(s => string.Join(",", s.Select(p => p.Barcode == "" ? (p.Separator == SeparatorState.ssSeparator ? "S" : "-") : p.Barcode))));
            };
            csSettings settings = form.globalSettings;

            // With no splitting settings, a PDF keeps all pages in one set. A TIF with the
            // per-page flag gets one set per page. A JPG with the same flag stays a single set in
            // this expectation.
            Assert.Equal("A,S,B", sets("A,S,B", false, ".pdf"));
            Assert.Equal("A|S|B", sets("A,S,B", true, ".tif"));
            Assert.Equal("A,S,B", sets("A,S,B", true, ".jpg"));

            settings.RecognizeSeparator = true;
            // Recognized separators split the sets and are dropped themselves; a trailing
            // separator or two in a row make no empty set.
            Assert.Equal("A|B", sets("A,S,B,S", false, ".pdf"));
            Assert.Equal("A|B", sets("A,S,S,B", false, ".pdf"));
            settings.RecognizeSeparator = false;

            settings.BarcodeSeparator = true;
            // With barcode separation, the barcode change to B starts a new set. The page without
            // a barcode and the repeated A stay with the first A.
            Assert.Equal("A,-,A|B", sets("A,-,A,B", false, ".pdf"));
            settings.PageWithoutBarcode = ActionPageWithoutBarcode.apwbSaveSeparately;
            // Saving pages without a barcode separately puts that page in its own set, which also
            // splits the two A sets.
            Assert.Equal("A|-|A|B", sets("A,-,A,B", false, ".pdf"));
        }

        [Fact]
        public void Settings_dialog_OK_saves_and_the_window_applies_the_settings()
        {
            // The settings dialog is modal, so its answer is scheduled before the settings button
            // is pressed.
            Answer(f => f is FormSettings, f =>
            {
                StartAndSettingsTests.Field<ComboBox>(f, "cbFileFormat").SelectedItem = "png";
                StartAndSettingsTests.Field<TextBox>(f, "tbQuickPath").Text = "/tmp/quick";
                StartAndSettingsTests.Field<Button>(f, "btnOK").PerformClick();
            });
            Call("ribBtnSettings_Click", null, null);

            // png is the fourth of pdf, tif, jpg, png in the save dialog.
            Assert.Equal(4, Field<SaveFileDialog>("dlgSaveFile").FilterIndex);
            // Loading the settings file again shows the OK button wrote the values to disk, not
            // just to memory.
            csSettings saved = csSettings.LoadSettings(form.globalSettings.SettingsPath);
            Assert.Equal("png", saved.FileFormat);
            Assert.Equal("/tmp/quick", saved.QuickPath);
        }
    }
}
