using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
    public partial class frmScan : Form
    {
        #region Save
        /// <summary>
        /// Saves all or the selected pages, in one file or one file per page. The file name comes
        /// from the caller of an external call, from the quick scan folder after a quick scan, or
        /// from the save dialog.
        /// </summary>
        private void Save(bool selectedOnly, bool separate)
        {
            if (pageManager.PagesCount == 0) return;
            string autoName = globalSettings.QuickScanPrefix + GetDateTimeStringForFileName() + "." + globalSettings.FileFormat;
            string fileName;
            ExternalCallDefinitions ec = CurrentScanDefinition.ExternalCall;
            if (CurrentScanDefinition.Launcher == ProcessLaunchMode.pcExternal && !ec.AllowWindowsSaveDialog)
            {
                // Like SaveAsFileExternal: without a directory from the caller the files go to the
                // pdf subfolder of the temporary path.
                string dir = ec.Directory;
                if (String.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(globalSettings.TemporaryPath, "pdf");
                    Directory.CreateDirectory(dir);
                }
                fileName = Path.Combine(dir, String.IsNullOrEmpty(ec.FileName) ? autoName : ec.FileName);
            }
            else if (CurrentScanDefinition.AutoSaveAfterScan)
                fileName = Path.Combine(globalSettings.QuickPath, autoName);
            else
            {
                dlgSaveFile.FileName = globalSettings.AutoName ? Path.GetFileNameWithoutExtension(autoName) : "";
                if (dlgSaveFile.ShowDialog() != DialogResult.OK) return;
                fileName = dlgSaveFile.FileName;
            }
            SaveToFileSystem(selectedOnly, separate, fileName);
        }

        /// <summary>
        /// Writes the files (CreateFiles) and adds them to the created documents of the current
        /// call, where external callers and the SharePoint upload read them.
        /// </summary>
        private void SaveToFileSystem(bool selectedOnly, bool separate, string fileName)
        {
            ShowProgressPanel();
            Application.DoEvents();
            try
            {
                List<ResultDocument> docs = CreateFiles(fileName, selectedOnly, separate);
                CurrentScanDefinition.ExternalCall.CreatedDocuments.AddRange(docs);
                if (docs.Count > 0) bUnsavedPages = false;
            }
            finally
            {
                pWait.Visible = false;
            }
        }

        private string GetDateTimeStringForFileName()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmmss");
        }
        #endregion

        #region PDF sources
        // The PDF files being rendered to page images, with their pdftoppm runs, and the whole list
        // of files that is handed over to sourcePDFConvertedAction when all are done.
        private List<ConversionItem> pdfConversions = new List<ConversionItem>();
        private List<Process> pdfConverters = new List<Process>();
        private string[] pdfConversionFiles;

        /// <summary>
        /// Renders the pages of every PDF in filePathes to PNG images (pdftoppm, 200 DPI) in the
        /// temporary folder. timerPDFConverter waits for them and passes the list, each PDF replaced
        /// by its page images, to sourcePDFConvertedAction.
        /// </summary>
        private void LoadPdfFiles(string[] filePathes)
        {
            ShowProgressPanel();
            lbSaveStatus.Text = lngLoad.Text;
            pdfConversionFiles = filePathes;
            pdfConversions = new List<ConversionItem>();
            pdfConverters = new List<Process>();
            foreach (string p in filePathes)
            {
                if (String.IsNullOrEmpty(p) || Path.GetExtension(p).ToLower() != ".pdf") continue;
                ConversionItem item = new ConversionItem();
                item.SourcePath = p;
                item.InternalPath = Path.Combine(globalSettings.TemporaryPath, "pdf" + Guid.NewGuid().ToString("N"));
                Process proc = null;
                try
                {
                    Directory.CreateDirectory(item.InternalPath);
                    ProcessStartInfo psi = new ProcessStartInfo("pdftoppm",
                        "-r 200 -png \"" + p + "\" \"" + Path.Combine(item.InternalPath, "page") + "\"");
                    psi.UseShellExecute = false;
                    psi.CreateNoWindow = true;
                    proc = Process.Start(psi);
                }
                catch (Exception)
                {
                    // A PDF that cannot be rendered gives no pages.
                    item.ResultImages = new string[0];
                    item.Completed = true;
                }
                pdfConversions.Add(item);
                pdfConverters.Add(proc);
            }
            timerPDFConverter.Enabled = true;
        }

        private void timerPDFConverter_Tick(object sender, EventArgs e)
        {
            for (int i = 0; i < pdfConversions.Count; i++)
            {
                ConversionItem item = pdfConversions[i];
                if (item.Completed) continue;
                if (!pdfConverters[i].HasExited) return;
                pdfConverters[i].Dispose();
                // pdftoppm names the pages page-1.png ... (zero-padded to the same width).
                item.ResultImages = Directory.GetFiles(item.InternalPath, "page-*.png");
                Array.Sort(item.ResultImages, StringComparer.Ordinal);
                item.Completed = true;
            }
            timerPDFConverter.Enabled = false;
            pWait.Visible = false;

            List<string> files = new List<string>();
            foreach (string p in pdfConversionFiles)
            {
                ConversionItem item = pdfConversions.Find(c => c.SourcePath == p);
                if (item == null) files.Add(p);
                else files.AddRange(item.ResultImages);
            }
            if (sourcePDFConvertedAction != null)
                sourcePDFConvertedAction(files.ToArray());
        }
        #endregion
    }
}
