/*
 * Tests of the VeldeRen desktop program. One test runs the program's whole entry point against a
 * settings file placed under a temporary XDG_CONFIG_HOME. An Application.Idle handler then reads
 * the opened main form and closes it. The other tests call csSettings directly: licence state from
 * an empty folder, a save-and-reload round trip, the save file filter for each format, and
 * clearing temporary files. The startup test changes process-wide state (an environment variable
 * and two Application events), and it restores all of them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using eDocDefinitions;
using VeldeRen;
using Xunit;

namespace eDocStation.Tests
{
    public class StartAndSettingsTests
    {
        /// <summary>
        /// Returns a new, empty directory under the temp path whose name is a fresh GUID in "N"
        /// form (32 hex digits, no dashes), so no two calls share a folder; nothing deletes it
        /// afterwards.
        /// </summary>
        internal static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "veldeRen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Reads an instance field by name, public or private, through reflection and casts it to
        /// T. An unknown name makes GetField return null, so the call throws
        /// NullReferenceException, and a wrong T throws InvalidCastException.
        /// </summary>
        internal static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        [Fact]
        public void Program_starts_the_main_window_with_the_settings_file_and_the_licence_state()
        {
            // The settings file of the user (application data = XDG_CONFIG_HOME under Mono).
            string config = NewFolder();
            // The settings file goes in a subfolder of the config root. It sets Professional mode,
            // tif format and OCR on, which are exactly the values the asserts check afterwards.
            Directory.CreateDirectory(Path.Combine(config, "eDocStation"));
            File.WriteAllText(Path.Combine(config, "eDocStation", csSettings.SettingsFileName),
                "<Settings><Mode>tmProfessional</Mode><FileFormat>tif</FileFormat><RunOCR>true</RunOCR></Settings>");
            // The previous value, possibly null, is kept so the finally block can restore it;
            // setting null removes the variable again.
            string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // Process-wide: every read of application data in this process sees the temp folder
            // until the finally block runs.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);

            string title = null;
            List<string> tabs = new List<string>();
            int filterIndex = -1;
            bool ocrChecked = false;
            Exception error = null;
            // Declared as null first so the lambda can refer to itself and unsubscribe.
            EventHandler idle = null;
            ThreadExceptionEventHandlerAdapter onError = new ThreadExceptionEventHandlerAdapter();
            // Runs on the UI thread once the message loop started by the entry point goes idle,
            // after the form has loaded and been shown. It copies the form state into locals, then
            // closes the form, which is what lets the entry point return.
            idle = (s, e) =>
            {
                // Unsubscribing first stops later idle events from reading a form that is already
                // closed.
                Application.Idle -= idle;
                // Last() takes the most recently opened frmScan and throws if none is open.
                frmScan form = Application.OpenForms.OfType<frmScan>().Last();
                title = form.Text;
                foreach (TabPage tab in Field<TabControl>(form, "tabControlMain").TabPages) tabs.Add(tab.Name);
                // SaveFileDialog.FilterIndex counts from 1, not 0.
                filterIndex = Field<SaveFileDialog>(form, "dlgSaveFile").FilterIndex;
                ocrChecked = Field<CheckBox>(form, "ribcbOCR5").Checked;
                form.Close();
            };
            Application.Idle += idle;
            // Unhandled exceptions on the UI thread reach the adapter instead of ending the
            // process; the adapter records the exception and closes the forms so the loop still
            // ends.
            Application.ThreadException += onError.Handler;
            try
            {
                // Program.Main: new frmScan() -> InitializeComponent -> frmScan_Load -> shown.
                typeof(frmScan).Assembly.EntryPoint.Invoke(null, null);
            }
            finally
            {
                // The handlers are removed even when Invoke throws, so later tests in the same
                // process see no leftover subscriptions or environment.
                Application.Idle -= idle;
                Application.ThreadException -= onError.Handler;
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            }
            // Read only after the message loop has ended, so any UI-thread exception has been
            // captured by then.
            error = onError.Error;

            Assert.Null(error);
            // The refusing licence reader: neither trial nor expired, so no trial tab and no
            // OCR zones tab; the zones tab only shows while zones are defined.
            Assert.StartsWith("The eDocStation v. ", title);
            Assert.DoesNotContain("Trial", title);
            // Assert.Equal on lists compares element by element, so the tab order matters as well
            // as the names.
            Assert.Equal(new List<string> { "tabHome5", "tabImages5", "tabInvoiceTickets", "tabPridaVan", "tabCustom" }, tabs);
            // Read from the file: the save format tif (second of pdf, tif, jpg, png) and OCR on
            // in Professional mode.
            Assert.Equal(2, filterIndex);
            Assert.True(ocrChecked);
        }

        /// <summary>
        /// Keeps the most recent UI-thread exception, overwriting any earlier one, and closes every
        /// open form so the test does not hang on a running message loop.
        /// </summary>
        private class ThreadExceptionEventHandlerAdapter
        {
            public Exception Error;
            public void Handler(object sender, System.Threading.ThreadExceptionEventArgs e)
            {
                Error = e.Exception;
                // OpenForms is copied into a list first, because closing a form removes it from
                // that collection and enumerating a collection that changes would throw.
                foreach (Form f in new List<Form>(GetForms())) f.Close();
            }
            /// <summary>
            /// Yields OpenForms lazily, which is why Handler copies the sequence before closing
            /// anything.
            /// </summary>
            private static IEnumerable<Form> GetForms()
            {
                foreach (Form f in Application.OpenForms) yield return f;
            }
        }

        [Fact]
        public void Licence_with_the_refusing_reader_is_invalid()
        {
            // A freshly made empty folder holds no saved settings. The asserts pin what loading
            // then yields: an invalid licence state, no licence type and an empty info string.
            csSettings settings = csSettings.LoadSettings(NewFolder());
            Assert.Equal(LicState.lsInvalid, settings.StateInfo);
            Assert.Equal(LorlevoLicType.wltNone, settings.Product.LicenseType);
            Assert.Equal("", settings.Product.AdditionalInfo);
        }

        [Fact]
        public void Settings_survive_SaveSettings_and_reload()
        {
            // The same folder is used for saving and for reloading.
            string dir = NewFolder();
            csSettings settings = csSettings.LoadSettings(dir);
            settings.CurrentLanguage = UILanguage.lngGerman;
            settings.QuickPath = "/tmp/quick";
            // The OCR language is set by name and read back through OCRLanguageWL1 as an enum
            // value, so the round trip also covers the name-to-enum mapping.
            settings.OCRLanguage1 = "GERMAN";
            settings.BarcodeValueAction = BarcodeAction.baSaveToSharePoint;
            settings.BarcodeZones.Add(new Rectangle(10, 20, 300, 40));
            settings.InvoicesRecognitionRegion = new Rectangle(1, 2, 3, 4);
            settings.ScanDriverSettings.Resolution = 200;
            // RecentTemplates is an XmlDocument; a TEMPLATE element is appended under its root,
            // and after the reload it is looked up as RECENT/TEMPLATE.
            settings.RecentTemplates.DocumentElement.AppendChild(settings.RecentTemplates.CreateElement("TEMPLATE")).InnerText = "invoice";
            settings.SaveSettings();

            // A second csSettings object is loaded from the same folder, so the asserts check what
            // SaveSettings wrote to disk.
            csSettings read = csSettings.LoadSettings(dir);
            Assert.Equal(UILanguage.lngGerman, read.CurrentLanguage);
            Assert.Equal("/tmp/quick", read.QuickPath);
            Assert.Equal(LorlevoLanguage.wl_GERMAN, read.OCRLanguageWL1);
            Assert.Equal(BarcodeAction.baSaveToSharePoint, read.BarcodeValueAction);
            // List equality compares the Rectangle values in order, so the zone must come back
            // with the same position and size.
            Assert.Equal(new List<Rectangle> { new Rectangle(10, 20, 300, 40) }, read.BarcodeZones);
            Assert.Equal(new Rectangle(1, 2, 3, 4), read.InvoicesRecognitionRegion);
            Assert.Equal(200, read.ScanDriverSettings.Resolution);
            Assert.Equal("invoice", read.RecentTemplates.SelectSingleNode("RECENT/TEMPLATE").InnerText);
        }

        /// <summary>
        /// xUnit runs this once for each InlineData pair.
        /// </summary>
        [Theory]
        [InlineData("pdf", "*.pdf")]
        [InlineData("tif", "*.tif")]
        [InlineData("jpg", "*.jpg")]
        [InlineData("png", "*.png")]
        public void Each_save_format_has_its_file_filter(string format, string pattern)
        {
            csSettings settings = new csSettings();
            Assert.Contains(format, settings.GetAllFileFormats());
            // The filter is expected as "description|patterns". Splitting on '|' must give exactly
            // two parts, and the second part, split on ';', must contain the pattern, for example
            // "*.tif".
            string[] parts = settings.FileFilterForFormatForSave(format).Split('|');
            Assert.Equal(2, parts.Length);
            Assert.Contains(pattern, parts[1].Split(';'));
        }

        [Fact]
        public void ClearTemporaryFiles_leaves_the_folder_empty()
        {
            string dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "page1.png"), "x");
            // A nested folder holding a file checks that removal reaches below the top level.
            Directory.CreateDirectory(Path.Combine(dir, "pdf", "sub"));
            File.WriteAllText(Path.Combine(dir, "pdf", "sub", "doc.pdf"), "x");

            new csSettings().ClearTemporaryFiles(dir);

            // The folder itself stays; only its contents are removed.
            Assert.True(Directory.Exists(dir));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
        }
    }
}
