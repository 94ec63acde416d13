/*
 * Exercises OCR, barcode zones, blank separator pages and OCR zone templates of frmScan on pages
 * drawn by Page. Each test opens a Session: a shown frmScan whose settings live under a fresh
 * XDG_CONFIG_HOME and whose licence fields are set so that zone features are on; the variable is
 * restored on dispose. Handlers and dialog buttons are reached by reflection through Call and
 * Field, wrapped in Dialogs or NoMessages, whose timer answers the message boxes and modal forms
 * they open; Templates builds that answer for the zone templates dialog. Outcomes are checked on
 * the page list, on settings loaded back from disk and on written files through pdfinfo and
 * pdftotext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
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
    /// OCR, barcode zones, separators and zone templates of the main window, on pages drawn here.
    /// Each test starts behind the licence check: its own frmScan gets an active Professional
    /// licence with zones.
    /// </summary>
    public class OcrZonesTests
    {
        /// <summary>
        /// Instance members of any visibility; static members are not found with these flags.
        /// </summary>
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// The method is looked up on the runtime type of o, so this works on the main window and
        /// on dialogs alike; a missing name gives null and a NullReferenceException, an overloaded
        /// one an AmbiguousMatchException, and args must match the parameters in number, as in
        /// Call(f, "btnOk_Click", null, EventArgs.Empty).
        /// </summary>
        private static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, All).Invoke(o, args);
        }

        private static T Field<T>(object o, string name)
        {
            return StartAndSettingsTests.Field<T>(o, name);
        }

        /// <summary>
        /// A white page with texts drawn at their places (and an image, e.g. a barcode).
        /// </summary>
        private static string Page(string dir, params object[] items)
        {
            // A GUID name lets one folder hold any number of pages; items alternate a string or
            // Image with its Point, and no items at all give a blank white page.
            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bmp = new Bitmap(1240, 800))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font("DejaVu Sans", 24))
            {
                g.Clear(Color.White);
                for (int i = 0; i < items.Length; i += 2)
                {
                    // Every item needs a Point after it; an Image is drawn with its top left
                    // corner at that point, a string in the 24-point font.
                    Point p = (Point)items[i + 1];
                    if (items[i] is Image) g.DrawImage((Image)items[i], p);
                    else g.DrawString((string)items[i], font, Brushes.Black, p);
                }
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Runs act while a timer answers the dialogs it opens: message boxes are answered Yes and
        /// their texts returned; any other form goes to answer (after a minute it is closed).
        /// </summary>
        private static List<string> Dialogs(Action act, Action<Form> answer = null)
        {
            // The timer is made and disposed in here, so it ticks only while act runs and pumps
            // messages, as a modal dialog or DoEvents does.
            List<string> messages = new List<string>();
            // ticks counts 100 ms steps: from 600, one minute, dialogs are closed instead of
            // answered, so that a test whose dialog is never answered still ends.
            int ticks = 0;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    ticks++;
                    // Copied to a list because closing forms changes Application.OpenForms during
                    // the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Any form with a msgbox_text field is taken for a message box.
                        FieldInfo text = f.GetType().GetField("msgbox_text", All);
                        if (text != null && f.Visible)
                        {
                            messages.Add((string)text.GetValue(f));
                            // The first button: OK, or Yes of Yes/No.
                            if (ticks < 600) ((Button[])f.GetType().GetField("buttons", All).GetValue(f))[0].PerformClick();
                            else f.Close();
                        }
                        else if (f.Visible && f.Modal && f.DialogResult == DialogResult.None)
                        {
                            // A visible modal form that has no DialogResult yet is given to answer
                            // on every tick until it gets one; after a minute it is closed and
                            // recorded as "unanswered: " with its title, which makes NoMessages
                            // fail.
                            if (answer != null && ticks < 600) answer(f);
                            else if (ticks >= 600) { messages.Add("unanswered: " + f.Text); f.Close(); }
                        }
                    }
                };
                timer.Start();
                act();
            }
            return messages;
        }

        private static void NoMessages(Action act, Action<Form> answer = null)
        {
            // Fails the test if act shows any message box, or leaves a modal form unanswered for a
            // minute.
            Assert.Empty(Dialogs(act, answer));
        }

        /// <summary>
        /// Answers the zone templates dialog once its list is loaded: in save mode with the name and
        /// storage, in load mode with the template named load (the first one without), with del
        /// it deletes that template and cancels.
        /// </summary>
        private static Action<Form> Templates(string saveAs, ZoneTemplateSource storage = ZoneTemplateSource.UserSettings, string load = null, bool del = false)
        {
            // done makes the answer run once, since Dialogs offers the still-open dialog again on
            // each tick.
            bool done = false;
            return f =>
            {
                // Other forms, and this dialog while panelWait is visible and its list still
                // loads, are passed over until a later tick.
                if (done || !(f is frmZoneTemplates) || Field<Panel>(f, "panelWait").Visible) return;
                done = true;
                DataGridView grid = Field<DataGridView>(f, "gridTemplates");
                if (saveAs != null)
                {
                    Field<TextBox>(f, "tbName").Text = saveAs;
                    // The storage is chosen by using its enum value as the combo box index, so the
                    // two must be in the same order.
                    Field<ComboBox>(f, "cbStorage").SelectedIndex = (int)storage;
                }
                else
                    grid.Rows.Cast<DataGridViewRow>().First(r => load == null || (string)r.Cells[0].Value == load).Selected = true;
                // Posted, so that the timer answers the message boxes the button opens.
                f.BeginInvoke(new Action(() =>
                {
                    // Deleting and then setting DialogResult to Cancel closes the modal dialog
                    // without loading anything; the message box the delete shows is answered by
                    // the timer with its first button.
                    if (del)
                    {
                        Call(f, "btnDelete_Click", null, EventArgs.Empty);
                        f.DialogResult = DialogResult.Cancel;
                    }
                    else
                        Call(f, "bOk_Click", null, EventArgs.Empty);
                }));
            };
        }

        /// <summary>
        /// A main window of its own (settings and templates in a new application data folder) with
        /// an active Professional licence with zones, shown.
        /// </summary>
        private class Session : IDisposable
        {
            /// <summary>
            /// The folder is created here; the config folder under it is only named by the
            /// constructor.
            /// </summary>
            public readonly string Dir = StartAndSettingsTests.NewFolder();
            public readonly frmScan Form;
            public readonly PageManager Pages;
            /// <summary>
            /// Read in the initialiser, before the constructor changes the variable, so that
            /// Dispose can put back the old value, null when it was unset.
            /// </summary>
            private readonly string mOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

            public Session()
            {
                // Set before frmScan is created, so that the new form takes its settings and
                // templates from under this test's folder.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Dir, "config"));
                Form = new frmScan();
                Form.globalSettings.StateInfo = LicState.lsVersionActive;
                Form.globalSettings.Product.AdditionalInfo = "ZONE";
                Form.globalSettings.Mode = ModeEnum.tmProfessional;
                // Shown and pumped once so that the window's handles exist and pending messages
                // have run before any handler is called.
                Form.Show();
                Application.DoEvents();
                Pages = Field<PageManager>(Form, "pageManager");
            }

            public void Add(string image)
            {
                Pages.AddPagesFromImage(image, false, ProcessSource.poFile, true);
            }

            public string Text(string label)
            {
                // Labels of the form hold the message texts, such as lngOCRFileNotExist, that the
                // asserts compare against.
                return Field<Label>(Form, label).Text;
            }

            /// <summary>
            /// Saves all pages as the file's format (CreateFiles of Save); message boxes shown are
            /// answered and given back in messages.
            /// </summary>
            public List<ResultDocument> Save(string name, List<string> messages = null)
            {
                // Filled inside the lambda, because Dialogs returns the message texts and not the
                // result of the call.
                List<ResultDocument> results = null;
                List<string> shown = Dialogs(() => results = (List<ResultDocument>)Call(Form, "CreateFiles", Path.Combine(Dir, name), false, false));
                // Without a list to collect them, any message box shown by the save fails the
                // test.
                if (messages != null) messages.AddRange(shown);
                else Assert.Empty(shown);
                return results;
            }

            public void Dispose()
            {
                // Pages are deleted while the form is still open; the variable is restored last,
                // once the form is gone.
                Pages.DeleteAllPages();
                Form.Close();
                Form.Dispose();
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", mOldConfig);
            }
        }

        /// <summary>
        /// All output is read before WaitForExit, so a child that fills the pipe cannot block
        /// waiting for a reader while the test waits for it to exit.
        /// </summary>
        private static string Run(string file, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void Ocr_finds_the_words_and_a_saved_pdf_is_searchable()
        {
            using (Session s = new Session())
            {
                s.Add(Page(s.Dir, "INVOICE 4711", new Point(100, 120), "PAYABLE WITHIN THIRTY DAYS", new Point(100, 400)));
                // OCR runs as part of the save, which fills the page's OCRData.
                s.Form.globalSettings.RunOCR = true;

                List<ResultDocument> results = s.Save("ocr.pdf");

                List<OCRWord> words = s.Pages.Pages[0].OCRData.words;
                // Single fails if the word is missing or was read twice.
                OCRWord invoice = words.Single(w => w.Text == "INVOICE");
                OCRWord number = words.Single(w => w.Text == "4711");
                // INVOICE was drawn with its origin at (100, 120); the ranges allow for the space
                // between that origin and the ink, and put 4711 5 to 40 pixels right of INVOICE's
                // right edge.
                Assert.InRange(invoice.Left, 100, 115);
                Assert.InRange(number.Left, invoice.Right + 5, invoice.Right + 40);
                Assert.InRange(number.Top, 115, 140);
                Assert.Single(results);
                string pdf = Directory.GetFiles(s.Dir, "*.pdf").Single();
                // pdftotext with - as output writes the PDF's text to standard output, so finding
                // the words there shows that the saved PDF carries text.
                string text = Run("pdftotext", "\"" + pdf + "\" -");
                Assert.Contains("INVOICE 4711", text);
                Assert.Contains("THIRTY DAYS", text);
            }
        }

        [Fact]
        public void Missing_traineddata_shows_the_message_and_writes_no_file()
        {
            using (Session s = new Session())
            {
                s.Add(Page(s.Dir, "INVOICE 4711", new Point(100, 120)));
                s.Form.globalSettings.RunOCR = true;
                // A new folder holds no language data; the trailing slash counts because file
                // names are appended to this path as it stands.
                s.Form.globalSettings.OCRDataPath = StartAndSettingsTests.NewFolder() + "/";

                List<string> messages = new List<string>();
                List<ResultDocument> results = s.Save("ocr.pdf", messages);

                // The message is the label text, a space and a web address; comparing whole lists
                // also proves it came once and alone.
                Assert.Equal(new List<string> { s.Text("lngOCRFileNotExist") + " http://www.docvendor.example." }, messages);
                Assert.Empty(results);
                Assert.Empty(Directory.GetFiles(s.Dir, "*.pdf"));

                // Only the second language's file is missing: an external text save says so too.
                File.WriteAllText(s.Form.globalSettings.OCRDataPath + "eng.traineddata", "");
                // With an eng.traineddata file present, only the second language, German, lacks
                // its file.
                s.Form.globalSettings.OCRLanguageWL2 = LorlevoLanguage.wl_GERMAN;
                ExternalCallDefinitions ec = Field<ScanDefinition>(s.Form, "CurrentScanDefinition").ExternalCall;
                ec.Directory = s.Dir;
                ec.FileName = "ext";
                // The external call writes text only, in text format, into Dir under the name ext.
                ec.SaveFileMode = FileSaveMode.fsTextOnly;
                ec.SaveFileFormat = FileSaveFormat.ffText;
                // SaveAsFileExternal is expected to return 0 and to show the missing-file message
                // once.
                Assert.Equal(new List<string> { s.Text("lngOCRFileNotExist") + " http://www.lorlevo.com." },
                    Dialogs(() => Assert.Equal(0, Call(s.Form, "SaveAsFileExternal"))));
                Assert.Empty(Directory.GetFiles(s.Dir, "ext*"));
                // Session.Dispose does not touch frmOCR, so it is disposed here.
                Field<Form>(s.Form, "frmOCR").Dispose();
            }
        }

        [Fact]
        public void Language_dialog_lists_the_data_files_of_the_OCR_folder_and_saves_the_choice()
        {
            using (Session s = new Session())
            {
                // The dialog's list is expected to follow the .traineddata files found in this
                // folder: eng and deu.
                string data = StartAndSettingsTests.NewFolder();
                File.WriteAllText(Path.Combine(data, "eng.traineddata"), "");
                File.WriteAllText(Path.Combine(data, "deu.traineddata"), "");
                s.Form.globalSettings.OCRDataPath = data + "/";
                List<string> listed = null;

                // The dialog is answered in one go: its second box's items are read, the second
                // language is switched on, German is picked and OK is pressed.
                NoMessages(() => Call(s.Form, "ribOCRLanguage_Click", null, EventArgs.Empty), f =>
                {
                    ComboBox second = Field<ComboBox>(f, "cbLanguage2");
                    listed = second.Items.Cast<KeyValuePair<string, LorlevoLanguage>>().Select(i => i.Key).ToList();
                    Field<CheckBox>(f, "cbUseSecond").Checked = true;
                    second.SelectedIndex = listed.IndexOf("German");
                    Call(f, "btnOk_Click", null, EventArgs.Empty);
                });

                // The expected order puts German before English.
                Assert.Equal(new List<string> { "German", "English" }, listed);
                // The first language is left as it was, English.
                Assert.Equal(LorlevoLanguage.wl_ENGLISH, s.Form.globalSettings.OCRLanguageWL1);
                Assert.Equal(LorlevoLanguage.wl_GERMAN, csSettings.LoadSettings(s.Form.globalSettings.SettingsPath).OCRLanguageWL2);
                // The ribbon label names the first language, then the second.
                Assert.Equal("English, German", s.Text("rblblOCRLanguages5"));

                // A saved language that is no longer installed leaves its box empty; OK keeps it.
                s.Form.globalSettings.OCRLanguageWL1 = LorlevoLanguage.wl_FRENCH;
                // French has no data file in the folder, so its box opens empty.
                NoMessages(() => Call(s.Form, "ribOCRLanguage_Click", null, EventArgs.Empty), f => Call(f, "btnOk_Click", null, EventArgs.Empty));
                // After OK the saved first language is still French, not overwritten by the empty
                // box.
                Assert.Equal(LorlevoLanguage.wl_FRENCH, csSettings.LoadSettings(s.Form.globalSettings.SettingsPath).OCRLanguageWL1);
            }
        }

        [Fact]
        public void Barcode_zone_test_shows_the_value_and_saved_zones_put_it_into_the_property()
        {
            using (Session s = new Session())
            {
                // ZXing draws a CODE_128 barcode of 400 x 120 pixels for ABC-12345, placed at
                // (600, 500) on the page.
                ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter
                {
                    Format = ZXing.BarcodeFormat.CODE_128,
                    Options = new ZXing.Common.EncodingOptions { Width = 400, Height = 120 }
                };
                using (Bitmap code = writer.Write("ABC-12345"))
                    s.Add(Page(s.Dir, code, new Point(600, 500), "COVER", new Point(100, 100)));

                NoMessages(() => Call(s.Form, "rbtnAddZone_Click", null, EventArgs.Empty));
                // Adding a zone puts exactly one ZoneControl on mainPicture.
                ZoneControl zone = Field<PictureBox>(s.Form, "mainPicture").Controls.OfType<ZoneControl>().Single();
                // At its first bounds the zone holds no barcode, so the test reports it as not
                // found.
                List<string> notFound = Dialogs(() => zone.btnTest.PerformClick());
                // 580 to 1040 by 480 to 650 encloses the barcode's 600 to 1000 by 500 to 620.
                zone.Bounds = new Rectangle(580, 480, 460, 170);
                List<string> found = Dialogs(() => zone.btnTest.PerformClick());
                // Saving zones stores their bounds in BarcodeZones.
                Call(s.Form, "rbtnSaveZones_Click", null, EventArgs.Empty);

                Assert.Equal(new List<string> { s.Text("lngBarcodeNotFound") }, notFound);
                // lngBarcodeValue is a format string whose {0} receives the value read.
                Assert.Equal(new List<string> { string.Format(s.Text("lngBarcodeValue"), "ABC-12345") }, found);
                Assert.Equal(new List<Rectangle> { new Rectangle(580, 480, 460, 170) }, s.Form.globalSettings.BarcodeZones);

                // On save the barcode of the saved zone goes to the page and its property.
                s.Form.globalSettings.DetectBarcode = true;
                // The value is to be saved to SharePoint under the property DocId, where the
                // asserts then find it on the page.
                s.Form.globalSettings.BarcodeValueAction = BarcodeAction.baSaveToSharePoint;
                s.Form.globalSettings.BarcodeSharePointProperty = "DocId";
                // No messages list is given, so any message box during this save fails the test.
                s.Save("barcode.tif");
                Assert.Equal("ABC-12345", s.Pages.Pages[0].Barcode);
                Assert.Equal("ABC-12345", s.Pages.Pages[0].PropertiesCollection.GetProperty("DocId").Value);
            }
        }

        [Fact]
        public void Save_zones_and_Cancel_leave_the_barcode_zones_tab_for_Home()
        {
            using (Session s = new Session())
            {
                s.Add(Page(s.Dir, "PAGE", new Point(100, 100)));
                TabControl tabs = Field<TabControl>(s.Form, "tabControlMain");
                // Each pass opens the zones tab anew: the first leaves it by saving, the second by
                // cancelling.
                foreach (string leave in new[] { "rbtnSaveZones5", "rbtnCancelZones5" })
                {
                    // Settings > Define barcode zones, one zone added, then the button.
                    NoMessages(() => Call(s.Form, "ribBtnSettings_Click", null, EventArgs.Empty), f =>
                    {
                        Field<CheckBox>(f, "cbDefineZones").Checked = true;
                        Field<Button>(f, "btnOK").PerformClick();
                    });
                    // Pumped before the selected tab is checked.
                    Application.DoEvents();
                    Assert.Same(Field<TabPage>(s.Form, "tabZones5"), tabs.SelectedTab);
                    NoMessages(() => Call(s.Form, "rbtnAddZone_Click", null, EventArgs.Empty));
                    // A click gives the button, which lies on the zones tab, the focus first.
                    Button button = Field<Button>(s.Form, leave);
                    button.Focus();
                    Application.DoEvents();
                    button.PerformClick();
                    Application.DoEvents();
                    Assert.Same(Field<TabPage>(s.Form, "tabHome5"), tabs.SelectedTab);
                    // Leaving removes the zones tab from the tab control; the next pass gets it
                    // back through the settings dialog.
                    Assert.DoesNotContain(Field<TabPage>(s.Form, "tabZones5"), tabs.TabPages.Cast<TabPage>());
                }
                // One zone: the save kept the first pass's zone, and the cancel dropped the
                // second.
                Assert.Single(s.Form.globalSettings.BarcodeZones);
            }
        }

        [Fact]
        public void Separator_pages_split_five_pages_into_two_documents_on_save()
        {
            using (Session s = new Session())
            {
                // null gives a blank third page; the other pages carry two lines of text so that
                // they are not blank.
                foreach (string text in new[] { "FIRST", "SECOND", null, "FOURTH", "FIFTH" })
                    s.Add(text == null ? Page(s.Dir) : Page(s.Dir, "THE " + text + " PAGE OF THE BATCH", new Point(100, 100), "IS NOT A BLANK SEPARATOR", new Point(100, 200)));
                s.Form.globalSettings.RecognizeSeparator = true;

                List<ResultDocument> results = s.Save("batch.pdf");

                // Pages 1 and 2 and pages 4 and 5 become two documents; the blank page splits them
                // and lies in neither.
                Assert.Equal(2, results.Count);
                Assert.Equal(SeparatorState.ssSeparator, s.Pages.Pages[2].Separator);
                // pdfinfo pads the count after "Pages:", so this exact spacing has to match its
                // output.
                foreach (string name in new[] { "batch_1.pdf", "batch_2.pdf" })
                    Assert.Contains("Pages:           2", Run("pdfinfo", "\"" + Path.Combine(s.Dir, name) + "\""));
            }
        }

        [Fact]
        public void Template_with_anchor_and_two_zones_saves_loads_back_and_fills_all_pages()
        {
            using (Session s = new Session())
            {
                // crmextensions.xml in the settings folder gives two fields, Customer as text and
                // Number as a number, which become the properties.
                File.WriteAllText(Path.Combine(s.Form.globalSettings.SettingsPath, "crmextensions.xml"),
                    "<CRMEXTENSIONS><ENTITY NAME=\"common\">" +
                    "<FIELD><TITLE>Customer</TITLE><INNERNAME>customer</INNERNAME><TYPE>TEXT</TYPE></FIELD>" +
                    "<FIELD><TITLE>Number</TITLE><INNERNAME>number</INNERNAME><TYPE>NUM</TYPE></FIELD></ENTITY></CRMEXTENSIONS>");
                // Page 2 is shifted against page 1 (the anchor finds it); page 3 has no anchor.
                s.Add(Page(s.Dir, "REFERENCE CODE", new Point(100, 100), "ALPHA", new Point(700, 100), "1111", new Point(700, 300)));
                // Page 2 is moved 80 pixels right and 50 down against page 1.
                s.Add(Page(s.Dir, "REFERENCE CODE", new Point(180, 150), "BRAVO", new Point(780, 150), "2222", new Point(780, 350)));
                s.Add(Page(s.Dir, "ALPHA", new Point(700, 100), "3333", new Point(700, 300)));
                s.Pages.SelectedPage = 0;

                // Properties from the CRM fields, a zone on each and an anchor, read from page 1.
                NoMessages(() => Call(s.Form, "ribBtnOCRTemplates_Click", null, EventArgs.Empty));
                frmProperties props = Field<frmProperties>(s.Form, "frmDocProperties");
                PictureBox picture = Field<PictureBox>(s.Form, "mainPicture");
                // The first call opens the properties window with the CRM fields, the second adds
                // the ANCHOR property.
                NoMessages(() => Call(s.Form, "ribBtnOCRAnchor_Click", null, EventArgs.Empty));
                // Each rectangle encloses a drawn text with a margin: ALPHA at (700, 100), 1111 at
                // (700, 300), REFERENCE CODE at (100, 100).
                Rectangle[] rects = { new Rectangle(690, 85, 300, 70), new Rectangle(690, 285, 300, 70), new Rectangle(85, 85, 420, 70) };
                List<PropertyControl> pcs = props.GetAllProperties();
                Assert.Equal(new[] { "Customer", "Number", "ANCHOR" }, pcs.Select(p => p.PropertyName));
                for (int i = 0; i < 3; i++)
                {
                    // Properties in button mode get their zone from btnZone; the others already
                    // have one on the picture, or Single would fail.
                    if (pcs[i].ButtonMode) NoMessages(() => Field<Button>(pcs[i], "btnZone").PerformClick());
                    OCRZoneControl zc = picture.Controls.OfType<OCRZoneControl>().Single(z => z.PropertyInternalName == pcs[i].PropertyInternalName);
                    zc.Bounds = rects[i];
                    NoMessages(() => Field<Button>(zc, "btnRead").PerformClick());
                }
                // Each zone read its text from page 1.
                Assert.Equal(new[] { "ALPHA", "1111", "REFERENCE CODE" }, pcs.Select(p => p.PropertyValue));

                // The sender is the Save As button; Templates answers with the name Orders and the
                // user settings storage.
                NoMessages(() => Call(s.Form, "ribBtnSaveOCRTemplate_Click", Field<Button>(s.Form, "ribBtnSaveAsOCRTemplate5"), EventArgs.Empty), Templates("Orders"));
                Call(s.Form, "CloseDocProperties");
                // Closing the properties window removes the zones from the picture.
                Assert.Empty(picture.Controls.OfType<OCRZoneControl>());

                // Loaded back into the editor: the same zones, and the template is recent.
                NoMessages(() => Call(s.Form, "ribBtnLoadOCRTemplate_Click", null, EventArgs.Empty), Templates(null));
                props = Field<frmProperties>(s.Form, "frmDocProperties");
                Assert.Equal("Orders", props.TemplateName);
                // Sorted with ANCHOR last and the others by Top, the loaded bounds equal rects in
                // order.
                Assert.Equal(rects, picture.Controls.OfType<OCRZoneControl>().OrderBy(z => z.PropertyName == "ANCHOR").ThenBy(z => z.Top).Select(z => z.Bounds));
                Assert.Equal("Orders", s.Form.globalSettings.RecentTemplates.SelectSingleNode("RECENT/TEMPLATE/NAME").InnerText);
                Call(s.Form, "CloseDocProperties");

                // Applied to all pages.
                NoMessages(() => s.Form.ribBtnOCRTemplateApplyToAll_Click(null, EventArgs.Empty), Templates(null));
                // The template applied to all pages is the first row of the list, Orders.
                Func<int, string> values = i => string.Join(",", s.Pages.Pages[i].PropertiesCollection.Properties.Select(p => p.Name + "=" + p.Value));
                // Page 1 is read at the saved places and page 2 at places moved by the anchor's
                // shift of (80, 50), where BRAVO and 2222 lie; page 3, without the anchor, gets no
                // properties.
                Assert.Equal("Customer=ALPHA,Number=1111", values(0));
                Assert.Equal("Customer=BRAVO,Number=2222", values(1));
                Assert.Equal("", values(2));
            }
        }

        [Fact]
        public void Zone_templates_in_the_SharePoint_library_and_site_list_load_and_delete()
        {
            using (SharePointFixture sp = new SharePointFixture())
            using (Session s = new Session())
            {
                // The site URL ends with a slash and the list id is the documents library's GUID
                // written in braces (format B).
                s.Form.SPData = new SharePointData { SiteURL = sp.BaseUrl + "/", ListId = sp.DocumentsId.ToString("B") };
                // Zone properties now come from SharePoint, so the library's fields, Customer
                // among them, are offered.
                typeof(frmScan).GetField("PropertiesSource", All).SetValue(s.Form, ZonalPropertiesSource.zpSharePoint);
                s.Add(Page(s.Dir, "ALPHA", new Point(700, 100)));

                // A zone on the library's field Customer, saved to the library and to the site.
                NoMessages(() => Call(s.Form, "ribBtnOCRTemplates_Click", null, EventArgs.Empty));
                frmProperties props = Field<frmProperties>(s.Form, "frmDocProperties");
                PropertyControl customer = props.GetPropertyByInternalName("Customer");
                NoMessages(() => Field<Button>(customer, "btnZone").PerformClick());
                OCRZoneControl zone = Field<PictureBox>(s.Form, "mainPicture").Controls.OfType<OCRZoneControl>().Single();
                zone.Bounds = new Rectangle(690, 85, 300, 70);
                NoMessages(() => Field<Button>(zone, "btnRead").PerformClick());
                Button saveAs = Field<Button>(s.Form, "ribBtnSaveAsOCRTemplate5");
                NoMessages(() => Call(s.Form, "ribBtnSaveOCRTemplate_Click", saveAs, EventArgs.Empty), Templates("Library orders", ZoneTemplateSource.SPSSettings));
                // Template files are named after the time to the second.
                System.Threading.Thread.Sleep(1100);
                // Without the pause, both saves could fall in the same second and get one name.
                NoMessages(() => Call(s.Form, "ribBtnSaveOCRTemplate_Click", saveAs, EventArgs.Empty), Templates("Site orders", ZoneTemplateSource.SiteSettings));
                Call(s.Form, "CloseDocProperties");

                // Listed with their storages; the site one loads back, the library one is deleted.
                DataTable listed = null;
                // A dialog made directly lists the templates without being shown.
                frmZoneTemplates dialog = new frmZoneTemplates(s.Form.globalSettings) { PropertiesSource = ZonalPropertiesSource.zpSharePoint, SPData = s.Form.SPData };
                using (dialog)
                    listed = (DataTable)Call(dialog, "GetOCRTemplates");
                // Sorted because the order of the rows is not asserted.
                Assert.Equal(new[] { "Library orders|Document Library", "Site orders|Site Collection" },
                    listed.Rows.Cast<DataRow>().Select(r => r["Name"] + "|" + r["Source"]).OrderBy(n => n));
                NoMessages(() => Call(s.Form, "ribBtnLoadOCRTemplate_Click", null, EventArgs.Empty), Templates(null, load: "Site orders"));
                props = Field<frmProperties>(s.Form, "frmDocProperties");
                Assert.Equal(ZoneTemplateSource.SiteSettings, props.TemplateSource);
                Assert.Equal(new Rectangle(690, 85, 300, 70), Field<PictureBox>(s.Form, "mainPicture").Controls.OfType<OCRZoneControl>().Single().Bounds);
                Call(s.Form, "CloseDocProperties");
                // The one message expected is the box shown by the delete, answered by its first
                // button.
                List<string> asked = Dialogs(() => Call(s.Form, "ribBtnLoadOCRTemplate_Click", null, EventArgs.Empty), Templates(null, load: "Library orders", del: true));
                Assert.Single(asked);
                // Checked on the server through SPSHelper: the library template is gone and the
                // site one is still there.
                Assert.False(new CRMSPSHelper.SPSHelper().ServerTemplateExists(sp.BaseUrl + "/", "Library orders", false));
                Assert.True(new CRMSPSHelper.SPSHelper().ServerTemplateExists(sp.BaseUrl + "/", "Site orders", false));
            }
        }
    }
}
