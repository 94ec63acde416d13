/*
 * Uploads single files to SharePoint without showing the form, and runs the interactive page
 * workspace: loading or dropping image and PDF files as pages, navigation and zoom, splitting
 * pages into documents and writing PDF, TIFF or image files. QuiteUploadToSP chooses a path by
 * file extension. PDFs that already contain text, and unknown formats, are uploaded unchanged with
 * an OCR property. Images and image-only PDFs are loaded as pages, saved as one PDF under the
 * temporary path and uploaded with retries. On every PDF path the method that should receive the
 * files is first stored in sourcePDFConvertedAction, then LoadPdfFiles is called; SPData,
 * CurrentScanDefinition, CurrentQuiteFile and pageManager carry state between these steps.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using eDocDefinitions;
using CRMSPSHelper;
using LorlevoPDFOCRZ;


namespace VeldeRen

{
    public partial class frmScan : Form

    {

        /// <summary>
        /// Uploads the file unchanged in a single attempt, tagged with an output-only string
        /// property "OCR" set to "1". It shows a message box and returns false when SharePoint
        /// reports an error, and otherwise returns result.FilesWasCreated; QuiteUploadToSP ignores
        /// this return value.
        /// </summary>
        private bool QuiteSaveToSpNoOCR(string filePath)
        {
            // Marks the run as an invisible external call from caller "SP"; a new definition
            // object replaces any earlier one.
            CurrentScanDefinition.ExternalCall = new ExternalCallDefinitions();
            CurrentScanDefinition.ExternalCall.CallerID = "SP";
            CurrentScanDefinition.ExternalCall.VisibleMode = false;

            List<ResultDocument> res = new List<ResultDocument>();
            ResultDocument doc = new ResultDocument();

            ExternalProperty prop = new ExternalProperty();
            prop.Destination = PropertyDestination.pdOutputOnly;
            prop.InnerName = "OCR";
            prop.Name = "OCR";
            prop.PropType = PropertyType.ptString;
            prop.Value = "1";
            doc.PropertiesCollection.Properties.Add(prop);

            doc.FilePath = filePath;
            res.Add(doc);

            SPSHelper SPS = new SPSHelper();
            SPSResult result = new SPSResult();
            result.NoQuestions = true;
            if (SPData != null) result.ListID = SPData.ListId;
            // The file goes up as a one-element list. Forms authentication comes from the global
            // settings, and the authentication options are built for the target site URL.
            SPS.UploadToSharePoint(res, result, SPData.ServerURL, SPData.SiteURL, SPData.FolderURL, globalSettings.UseFormsAuthentication, false,
    CreateSharePointAuthenticationOptions(SPData.SiteURL));

            // SharePoint failures come back in result.ErrorMessage rather than as exceptions, so
            // an empty message is the success test.
            if (!string.IsNullOrEmpty(result.ErrorMessage))
            {
                MessageBox.Show("SharePoint returned error: " + result.ErrorMessage, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else
            {
                // The source file is deleted after a successful upload only when Custom1 holds
                // exactly "Yes". A failed delete is swallowed, so the upload still counts as done.
                if (SPData.Custom1 == "Yes")
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                    }
                }
                // An AutoUploadTask held in CustomData is flagged Completed only on this success
                // path.
                if (SPData.CustomData != null && SPData.CustomData is AutoUploadTask)
                    (SPData.CustomData as AutoUploadTask).Completed = true;
                return result.FilesWasCreated;
            }
        }


        /// <summary>
        /// Loads the files silently as pages, saves them as one PDF named SPData.FileName in the
        /// temporary folder, and uploads the documents listed in CreatedDocuments with up to five
        /// attempts. It then deletes the temporary files, optionally the source, and closes the
        /// form. It runs directly for images and is the stored continuation for image-only PDFs.
        /// </summary>
        private void QuiteLoadPagesFromFilesSaveToSp(string[] filePathes)
        {
            pageManager.BeginPagesLoad();
            foreach (string p in filePathes)
            {
                // Empty paths are skipped, and a file that throws while loading is skipped
                // silently.
                if (!string.IsNullOrEmpty(p))
                {

                    try
                    {
                        pageManager.AddPagesFromImage(p, false, ProcessSource.poFile, false);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            // When nothing could be loaded the form closes without an upload, and any
            // AutoUploadTask is left not completed.
            if (pageManager.PagesCount == 0)
            {
                Close();
                return;
            }

            bUnsavedPages = false;
            // QuiteUploadToSPSupportedFile sets FileName to the source name with ".pdf"; for
            // example C:\scans\invoice.tif becomes TemporaryPath\invoice.pdf.
            string sFileName = Path.Combine(globalSettings.TemporaryPath, SPData.FileName);

            // A fresh ExternalCall is created just before the save; the documents uploaded below
            // are read from its CreatedDocuments.
            CurrentScanDefinition.ExternalCall = new ExternalCallDefinitions();
            CurrentScanDefinition.ExternalCall.CallerID = "SP";
            CurrentScanDefinition.ExternalCall.VisibleMode = false;

            SaveToFileSystem(false, false, sFileName);


            bool AuthFormsWebRequest = globalSettings.UseFormsAuthentication;
            SPSResult result = new SPSResult();
            result.NoQuestions = true;
            if (SPData != null) result.ListID = SPData.ListId;
            // One property instance is built and added to every created document.
            ExternalProperty prop = new ExternalProperty();
            prop.Destination = PropertyDestination.pdOutputOnly;
            prop.InnerName = "OCR";
            prop.Name = "OCR";
            prop.PropType = PropertyType.ptString;
            prop.Value = "1";
            foreach (ResultDocument doc in CurrentScanDefinition.ExternalCall.CreatedDocuments)
            {
                doc.PropertiesCollection.Properties.Add(prop);
            }
            SPSHelper SPS = new SPSHelper();


            // The counter is declared outside the loop so its final value can still be read after
            // the loop ends.
            int i;
            // The same result object is reused for each attempt, and its ErrorMessage is checked
            // after every call.
            for (i = 0; i < 5; i++)
            {
                SPS.UploadToSharePoint(CurrentScanDefinition.ExternalCall.CreatedDocuments, result, SPData.ServerURL, SPData.SiteURL, SPData.FolderURL, AuthFormsWebRequest, false, CreateSharePointAuthenticationOptions(SPData.SiteURL));

                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    // Errors that mention Tenant ID or Client ID end the retries at once instead
                    // of waiting and trying again.
                    if (result.ErrorMessage.Contains("Tenant ID") || result.ErrorMessage.Contains("Client ID"))
                    {
                        break;
                    }
                    else
                    {
                        // Sleep blocks the UI thread for one second. DoEvents then lets waiting
                        // window messages run before the next attempt.
                        System.Threading.Thread.Sleep(1000);
                        Application.DoEvents();
                    }
                }
                else
                {
                    break;
                }
            }

            // A non-empty message here means the last attempt failed or the retries were stopped.
            // The form closes, the temporary and source files stay in place, and the task is not
            // marked completed.
            if (!string.IsNullOrEmpty(result.ErrorMessage))
            {
                MessageBox.Show("SharePoint returned error: " + result.ErrorMessage, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
            else
            {
                if (i == 5)
                {
                    (SPData.CustomData as AutoUploadTask).Completed = true;
                    Close();
                    return;
                }

                // The upload is always a PDF named after the source file. For a source that is not
                // a PDF, the OCR property is set on that uploaded PDF.
                string ext = Path.GetExtension(CurrentQuiteFile);
                if (ext != ".pdf")
                {
                    SPS.SetDocumentOCRProperty(result, AuthFormsWebRequest);
                }

                // The temporary PDFs are removed after a successful upload; files that cannot be
                // deleted are left without an error.
                foreach (ResultDocument doc in CurrentScanDefinition.ExternalCall.CreatedDocuments)
                {
                    try
                    {
                        File.Delete(doc.FilePath);
                    }
                    catch
                    {
                    }
                }
                // Same source-deletion rule as the no-OCR path, applied to the file recorded in
                // CurrentQuiteFile.
                if (SPData.Custom1 == "Yes")
                {
                    try
                    {
                        File.Delete(CurrentQuiteFile);
                    }
                    catch
                    {
                    }
                }
                if (SPData.CustomData != null && SPData.CustomData is AutoUploadTask)
                    (SPData.CustomData as AutoUploadTask).Completed = true;
                GC.Collect();
                Close();
            }
        }


        /// <summary>
        /// Public entry point for a silent upload. It returns "OK" even when an inner upload failed
        /// and showed a message box. Only an exception that escapes a branch comes back as its
        /// message text, and the supported-file branch catches its own exceptions.
        /// </summary>
        public string QuiteUploadToSP(string sFilePath, eDocDefinitions.SharePointData spdefs)
        {
            // Reduces to: skip the upload when the state is lsVersionActive and the product info
            // lacks "UPLOAD", or when the state is lsTrialWork. In both cases the caller still
            // gets "OK", and an AutoUploadTask is marked completed.
            if (!(globalSettings.StateInfo != LicState.lsVersionActive || globalSettings.Product.AdditionalInfo.Contains("UPLOAD"))
                            || globalSettings.StateInfo == LicState.lsTrialWork)
            {
                if (spdefs.CustomData != null && spdefs.CustomData is AutoUploadTask)
                    (spdefs.CustomData as AutoUploadTask).Completed = true;
                return "OK";
            }
            try
            {
                // Kept in a field because the helper methods, including a PDF continuation that
                // runs later, read the SharePoint target from SPData.
                SPData = spdefs;

                // Sets the run up as external and invisible, with the form closing after the scan.
                CurrentScanDefinition.Launcher = eDocDefinitions.ProcessLaunchMode.pcExternal;
                CurrentScanDefinition.VisibleMode = false;
                CurrentScanDefinition.CloseAfterScan = true;

                switch (Path.GetExtension(sFilePath).ToLower())
                {
                    case ".pdf":
                        // If the parser throws, ContainsText stays false, so the PDF takes the
                        // load-and-resave path.
                        bool ContainsText = false;
                        try
                        {
                            PDFParser p = new PDFParser();
                            ContainsText = p.ContainsText(sFilePath);
                        }
                        catch
                        {
                        }
                        // A PDF that already has text is uploaded as is. An image-only PDF is
                        // loaded as pages and saved again before upload.
                        if (ContainsText)
                            QuiteSaveToSpNoOCR(sFilePath);
                        else
                            QuiteUploadToSPSupportedFile(sFilePath);
                        break;
                    case ".tif":
                    case ".tiff":
                    case ".jpg":
                    case ".jpeg":
                    case ".gif":
                    case ".bmp":
                    case ".png":
                        QuiteUploadToSPSupportedFile(sFilePath);
                        break;
                    // Any other extension, such as a Word document, is uploaded unchanged with the
                    // OCR property.
                    default:
                        QuiteSaveToSpNoOCR(sFilePath);
                        break;
                }


                return "OK";
            }
            catch (Exception exc)
            {
                return exc.Message;
            }
        }




        /// <summary>
        /// Records the source in CurrentQuiteFile, which the loader later reads for its extension
        /// check and deletion. It then sets the output name and either hands a PDF to LoadPdfFiles
        /// or loads the file directly. Its returned message is discarded by QuiteUploadToSP.
        /// </summary>
        private string QuiteUploadToSPSupportedFile(string sFilePath)
        {
            try
            {
                CurrentQuiteFile = sFilePath;
                string[] filesPathes = new string[1] { sFilePath };
                // For example "report.png" becomes "report.pdf"; a PDF source keeps its own name.
                SPData.FileName = Path.GetFileNameWithoutExtension(sFilePath) + ".pdf";

                if (Path.GetExtension(sFilePath).ToLower() == ".pdf")
                {
                    // The continuation is stored before LoadPdfFiles is called.
                    sourcePDFConvertedAction = new Action<string[]>(QuiteLoadPagesFromFilesSaveToSp);
                    LoadPdfFiles(filesPathes);
                }
                else
                    QuiteLoadPagesFromFilesSaveToSp(filesPathes);



                return "OK";
            }
            catch (Exception exc)
            {
                return exc.Message;
            }
        }


        /// <summary>
        /// Appends pages from the files to the current list while showing the wait panel and load
        /// status, then selects the first new page. Files that fail to load are skipped without a
        /// message.
        /// </summary>
        private void LoadPagesFromFiles(string[] filePathes)
        {
            ShowProgressPanel();
            // The count before loading marks where the new pages begin.
            int CurrentPageCount = pageManager.PagesCount;
            pageManager.BeginPagesLoad();

            // The previous status text is restored in finally, so an exception still returns the
            // status and wait panel to normal.
            string status = lbSaveStatus.Text;
            lbSaveStatus.Text = lngLoad.Text;
            Application.DoEvents();
            try
            {
                foreach (string p in filePathes)
                {

                    if (!string.IsNullOrEmpty(p))
                    {
                        Application.DoEvents();
                        try
                        {
                            pageManager.AddPagesFromImage(p, false, ProcessSource.poFile, false);

                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                pageManager.DisplayThumbnails();
            }
            finally
            {
                lbSaveStatus.Text = status;
                pWait.Visible = false;
            }

            // With 3 pages before and 2 added, PagesCount is 5 and index 3, the first new page, is
            // selected. If nothing was added, the last old page, index 2, is selected, and an
            // empty list gives -1.
            if (CurrentPageCount < pageManager.PagesCount)
                pageManager.SelectedPage = CurrentPageCount;
            else
                pageManager.SelectedPage = CurrentPageCount - 1;
        }









        private void panelLeft_Paint(object sender, PaintEventArgs e)
        {

        }

        private void btnPreviousThumbnails_Click(object sender, EventArgs e)
        {
            pageManager.ShowPreviousThumbnails();
        }

        private void btnNextThumbnails_Click(object sender, EventArgs e)
        {
            pageManager.ShowNextThumbnails();
        }




        /// <summary>
        /// Save, scan, OK and clear are enabled only when pages exist, while navigation and the
        /// image toolbar also need a selected page. With 4 pages and page 3 selected, Left is on
        /// and Right is off.
        /// </summary>
        private void SetButtonsState()
        {
            if (pageManager.PagesCount > 0)
            {
                pnlSave5.Enabled = true;
                pnlSave1.Enabled = true;
                ribBtnSave35.Enabled = true;
                rbBtnOk5.Enabled = true;
                ribBtnScanPage5.Enabled = true;

                pnlNavigation5.Enabled = true;
                ribBtnClear5.Enabled = true;
                // A negative SelectedPage means no page is selected.
                if (pageManager.SelectedPage >= 0)
                {
                    if (pageManager.PagesCount == 1)
                    {
                        ribBtnRight5.Enabled = false;
                        ribBtnLeft5.Enabled = false;
                    }
                    else
                    {
                        ribBtnLeft5.Enabled = (pageManager.SelectedPage > 0);
                        ribBtnRight5.Enabled = (pageManager.SelectedPage < pageManager.PagesCount - 1);
                    }
                    EnableImageToolBar(true);
                }
                else
                {
                    pnlNavigation5.Enabled = false;
                    EnableImageToolBar(false);
                }
            }
            else
            {
                pnlNavigation5.Enabled = false;
                EnableImageToolBar(false);
                pnlSave5.Enabled = false;
                pnlSave1.Enabled = false;
                ribBtnSave35.Enabled = false;
                rbBtnOk5.Enabled = false;
                ribBtnScanPage5.Enabled = false;
                ribBtnClear5.Enabled = false;
            }
        }


        /// <summary>
        /// Rotate, zoom in, zoom out, zoom value and delete are switched together.
        /// </summary>
        private void EnableImageToolBar(bool enabled)
        {
            ribBtnRotate5.Enabled = enabled;
            ribBtnZoomIn5.Enabled = enabled;
            ribBtnZoomOut5.Enabled = enabled;
            ribudZoom5.Enabled = enabled;
            ribBtnDelete5.Enabled = enabled;
        }


        /// <summary>
        /// Steps up only when a full increment fits, so the value never exceeds Maximum; with
        /// Maximum 400 and Increment 25, a value of 390 stays at 390.
        /// </summary>
        private void ribBtnZoomIn_Click(object sender, EventArgs e)
        {
            if (ribudZoom5.Value <= ribudZoom5.Maximum - ribudZoom5.Increment)
                ribudZoom5.Value += ribudZoom5.Increment;
        }

        /// <summary>
        /// Mirror of zoom in: the value never drops below Minimum.
        /// </summary>
        private void ribBtnZoomOut_Click(object sender, EventArgs e)
        {
            if (ribudZoom5.Value >= ribudZoom5.Minimum + ribudZoom5.Increment)
                ribudZoom5.Value -= ribudZoom5.Increment;
        }

        /// <summary>
        /// Sizes the picture box to zoomValue percent of the image; for example a 2000×1000 image
        /// at 50 becomes 1000×500. Docking is turned off first so the explicit size is not
        /// overridden by the parent.
        /// </summary>
        private void Zoom(double zoomValue)
        {
            if (mainPicture.Image == null) return;
            mainPicture.Dock = DockStyle.None;
            double newWidth = mainPicture.Image.Width * zoomValue / 100;
            mainPicture.Width = Convert.ToInt32(Math.Round(newWidth, 0));
            newWidth = mainPicture.Image.Height * zoomValue / 100;
            mainPicture.Height = Convert.ToInt32(Math.Round(newWidth, 0));
        }

        /// <summary>
        /// Returns true when each non-empty path has a lowercased extension equal to an entry of
        /// SupportedSourceFormats, compared with the leading dot. Empty entries are ignored, so an
        /// empty array returns true.
        /// </summary>
        private bool FilesPathesContainsSupportedFormatsOnly(string[] filesPathes)
        {
            foreach (string p in filesPathes)
            {
                if (!string.IsNullOrEmpty(p))
                {
                    string ext = Path.GetExtension(p).ToLower();
                    bool ok = false;
                    foreach (string s in globalSettings.SupportedSourceFormats)
                    {
                        if (ext == s)
                        {
                            ok = true;
                            break;
                        }
                    }
                    if (!ok) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Offers a copy for file lists of supported formats only and for any text data; text is
        /// used for dragged property names.
        /// </summary>
        private void panelPreview_DragEnter(object sender, DragEventArgs e)
        {
            bool containsSupportedFilesPathes = false;
            DataObject dataObject = e.Data as DataObject;
            if (dataObject.ContainsFileDropList())
            {
                containsSupportedFilesPathes = FilesPathesContainsSupportedFormatsOnly((string[])e.Data.GetData(DataFormats.FileDrop));
            }
            if (containsSupportedFilesPathes || dataObject.GetDataPresent(DataFormats.Text))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }



        /// <summary>
        /// Maps a screen point to a thumbnail index. X is fixed at 80 in panel coordinates and Y is
        /// probed upward in 10-pixel steps until a PageThumbnail is hit; a drop at Y 235 probes
        /// 235, 225 and so on down to 5. Returns -1 when no thumbnail lies at or above the point.
        /// </summary>
        private int GetPageFromPoint(int screenX, int screenY)
        {
            Point ScreenPoint = new Point(screenX, screenY);
            Point ClientPoint = panelPreview.PointToClient(ScreenPoint);
            ClientPoint.X = 80;
            Control ctrl = null;
            for (int i = ClientPoint.Y; i > 0; i -= 10)
            {
                Point tmp = new Point(ClientPoint.X, i);
                ctrl = panelPreview.GetChildAtPoint(tmp);
                if (ctrl != null && ctrl is PageThumbnail)
                {
                    break;
                }
                else
                    ctrl = null;
            }
            if (ctrl == null)
                return -1;
            return pageManager.GetPageIndexOfThumbnail(ctrl as PageThumbnail);
        }

        /// <summary>
        /// Inserts dropped files after the thumbnail found under currentDragPoint, or appends them
        /// when none is found, in add-page visible mode. DragDrop saves the point beforehand
        /// because the PDF route calls this method later.
        /// </summary>
        private void InsertDraggedFiles(string[] filesPathes)
        {
            CurrentScanDefinition.ResetDefinitions();
            CurrentScanDefinition.CurrentScanType = ScanProcessType.sptAddPage;
            CurrentScanDefinition.VisibleMode = true;
            int posPage = GetPageFromPoint(currentDragPoint.X, currentDragPoint.Y);
            if (posPage < 0)
            {
                LoadPagesFromFiles(filesPathes);
            }
            else
            {
                string status = lbSaveStatus.Text;
                ShowProgressPanel();
                lbSaveStatus.Text = lngLoad.Text;
                // The insert position starts after the found page and moves on by each file's page
                // count, so order is kept. A drop on index 2 with a 3-page file then a 1-page file
                // inserts at 3 and then at 6.
                int InsertedPagesFrom = posPage + 1;
                Application.DoEvents();
                try
                {
                    pageManager.BeginPagesLoad();

                    foreach (string p in filesPathes)
                    {

                        if (!string.IsNullOrEmpty(p))
                        {
                            try
                            {
                                int pCount = pageManager.AddPagesFromImage(p, false, ProcessSource.poFile, InsertedPagesFrom, false);
                                InsertedPagesFrom += pCount;
                            }
                            catch
                            {
                                // Unlike the append path, each file that fails here is reported by
                                // name.
                                MessageBox.Show(lngFileNotAdded.Text + " " + p, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                    // Thumbnails are redrawn starting from the first inserted position.
                    pageManager.DisplayThumbnails(posPage + 1);
                }
                finally
                {
                    lbSaveStatus.Text = status;
                    pWait.Visible = false;
                }
            }
        }

        /// <summary>
        /// Accepts only lists where all files are supported. If any file is a PDF, the whole list
        /// goes through LoadPdfFiles with InsertDraggedFiles as the continuation.
        /// </summary>
        private void panelPreview_DragDrop(object sender, DragEventArgs e)
        {
            DataObject dataObject = e.Data as DataObject;
            if (dataObject.ContainsFileDropList())
            {
                string[] filesPathes = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (FilesPathesContainsSupportedFormatsOnly(filesPathes))
                {
                    // The drop point is saved before any PDF conversion so the later insertion
                    // still knows where the files were dropped.
                    currentDragPoint = new Point(e.X, e.Y);
                    foreach (string p in filesPathes)
                    {
                        if (Path.GetExtension(p).ToLower() == ".pdf")
                        {
                            sourcePDFConvertedAction = new Action<string[]>(InsertDraggedFiles);
                            LoadPdfFiles(filesPathes);
                            return;
                        }
                    }
                    InsertDraggedFiles(filesPathes);

                }
            }
        }

        private void LoadPane2DroppedFiles(string[] filePathes)
        {
            CurrentScanDefinition.ResetDefinitions();
            CurrentScanDefinition.CurrentScanType = ScanProcessType.sptAddPage;
            CurrentScanDefinition.VisibleMode = true;
            LoadPagesFromFiles(filePathes);
        }

        /// <summary>
        /// Dropped files are handled as in the preview panel but are always appended. Text of the
        /// form "prop:Name" is split on ':', so "prop:InvoiceNo" looks up "InvoiceNo" and adds an
        /// OCR zone at the drop point; the zone is created even when no property is found.
        /// </summary>
        private void panel2_DragDrop(object sender, DragEventArgs e)
        {
            DataObject dataObject = e.Data as DataObject;
            if (dataObject.ContainsFileDropList())
            {
                string[] filesPathes = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (FilesPathesContainsSupportedFormatsOnly(filesPathes))
                {
                    foreach (string p in filesPathes)
                    {
                        if (Path.GetExtension(p).ToLower() == ".pdf")
                        {
                            sourcePDFConvertedAction = new Action<string[]>(LoadPane2DroppedFiles);
                            LoadPdfFiles(filesPathes);
                            return;
                        }
                    }
                    LoadPane2DroppedFiles(filesPathes);
                }
            }
            else if (dataObject.GetDataPresent(DataFormats.Text))
            {
                string str = e.Data.GetData(DataFormats.StringFormat).ToString();
                if (str.StartsWith("prop:"))
                {
                    string[] strings = str.Split(':');
                    PropertyControl prop = frmDocProperties.GetPropertyByInternalName(strings[1]);
                    // Button mode is switched off only when the property exists.
                    if (prop != null) prop.ButtonMode = false;
                    Point p = ConvertScreenCoordsForOCRZone(new Point(e.X, e.Y));
                    AddOCRZone(p.X, p.Y, prop);
                }
            }
        }

        /// <summary>
        /// After the confirmed delete, the page-changed handler is called with nulls and the button
        /// states are recomputed, so the view and the controls match an empty list.
        /// </summary>
        private void ribBtnClear_Click(object sender, EventArgs e)
        {
            CloseDocProperties();
            if (MessageBox.Show(lngDeletePage.Text, "The eDocStation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            pageManager.DeleteAllPages();
            pageManager_OnPageChanged(null, null);
            SetButtonsState();
        }

        private void ribBtnRotate_Click(object sender, EventArgs e)
        {
            CloseDocProperties();
            pageManager.RotateImages();
        }

        private void ribBtnLeft_Click(object sender, EventArgs e)
        {
            pageManager.SelectPrevious();
        }

        /// <summary>
        /// Switches to the images tab only when an image is shown, the zones tab is absent and the
        /// OCR zones tab is not selected.
        /// </summary>
        private void mainPicture_Click(object sender, EventArgs e)
        {
            if (mainPicture.Image != null && !tabControlMain.TabPages.Contains(tabZones5) && tabControlMain.SelectedTab != tabOCRZones5)
                tabControlMain.SelectedTab = tabImages5;
        }

        private void ribBtnRight_Click(object sender, EventArgs e)
        {
            pageManager.SelectNext();
        }



        private void ribBtnDelete_Click(object sender, EventArgs e)
        {
            CloseDocProperties();
            pageManager.DeleteSelected();
        }


        /// <summary>
        /// The checkboxes decide whether only the selected pages are saved and whether each page
        /// becomes its own file.
        /// </summary>
        private void ribBtnSave_Click(object sender, EventArgs e)
        {
            Save(cbSelectedPages.Checked, cbSeparatePage.Checked);
        }


        /// <summary>
        /// Builds the output documents from all pages or only the selected pages. In order it runs
        /// optional OCR for PDF output, barcode detection, separator detection, splitting by
        /// GetPageSets and generation of each set. It returns the documents collected by the
        /// generator, or an empty list when there are no pages or the OCR data files are missing.
        /// </summary>
        private List<ResultDocument> CreateFiles(string fullFileName, bool bSelectedPagesOnly, bool savePerPage)
        {

            string sExt = Path.GetExtension(fullFileName).ToLower();
            // Mapping .jpeg and .tiff to one spelling lets the .pdf and .tif checks here and in
            // GetPageSets see one form per format.
            if (sExt == ".jpeg") sExt = ".jpg";
            else if (sExt == ".tiff") sExt = ".tif";
            string directoryName = Path.GetDirectoryName(fullFileName);
            // Ensures the directory string handed to the generator ends with a separator.
            if (!directoryName.EndsWith("\\")) directoryName += "\\";
            string filename = Path.GetFileNameWithoutExtension(fullFileName);

            List<ResultDocument> results = new List<ResultDocument>();
            if (pageManager.PagesCount == 0)
            {
                return results;
            }

            List<PageObject> bp;

            if (bSelectedPagesOnly) bp = pageManager.GetSelectedPages(); else bp = pageManager.Pages;




            // OCR runs only for PDF output. Each data file name is the language name plus
            // ".traineddata" appended directly to OCRDataPath, and both language files must exist.
            if (globalSettings.RunOCR && sExt == ".pdf")
            {
                currentProgressLabel = lngPreparePage.Text + " {0} " + lngFrom.Text + " {1}";
                string sFileNameDefault = globalSettings.OCRDataPath + OCR.GetLanguageName(globalSettings.OCRLanguageWL1) + ".traineddata";
                string sFileNameAdditional = globalSettings.OCRDataPath + OCR.GetLanguageName(globalSettings.OCRLanguageWL2) + ".traineddata";
                if (!File.Exists(sFileNameDefault) || !File.Exists(sFileNameAdditional))
                {
                    System.Windows.Forms.MessageBox.Show(lngOCRFileNotExist.Text + " http://www.docvendor.example.", "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return results;
                }
                string s = pageManager.OCRPages(bp, OcrType.onMRZ, globalSettings.OCRLanguageWL1, globalSettings.OCRLanguageWL2);
                // A failed OCR only shows a warning; generation continues without it.
                if (s != "OK")
                {
                    MessageBox.Show("OCR failed: " + s, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            // Barcode detection is skipped in invoice mode. The SharePoint property name is passed
            // only when the barcode action is to save to SharePoint, and an empty string
            // otherwise.
            if (globalSettings.DetectBarcode && !InvoiceRecognitionMode)
            {
                currentProgressLabel = lngBarcodeRecognition.Text;
                string sPropitem = "";
                if (globalSettings.BarcodeValueAction == BarcodeAction.baSaveToSharePoint) sPropitem = globalSettings.BarcodeSharePointProperty;
                pageManager.DetectBarcode(globalSettings.BarcodeZones, bSelectedPagesOnly, sPropitem);
            }

            // Separator detection is skipped when each page is saved separately; otherwise it sets
            // the Separator state that GetPageSets reads.
            if (globalSettings.RecognizeSeparator && !savePerPage)
            {
                currentProgressLabel = lngSeparatorRecognition.Text;
                pageManager.DetectSeparators(bp);
            }





            List<List<PageObject>> pageSet = GetPageSets(bp, sExt, savePerPage);





            DocumentGenerator dg = new DocumentGenerator();
            dg.OnProgress += new EventProgress(pageManager_OnProgress);
            int setsCount = pageSet.Count;

            // The digit count pads set numbers to a common width: 12 sets give 2 digits and names
            // "_01" to "_12". More than 9999 sets still use 4 digits.
            int numDigits;
            if (setsCount > 999) numDigits = 4;
            else if (setsCount > 99) numDigits = 3;
            else if (setsCount > 9) numDigits = 2;
            else numDigits = 1;

            for (int i = 0; i < setsCount; i++)
            {
                currentProgressLabel = string.Format(lngSavingFiles.Text, i + 1, setsCount) + ". " + lngPageFrom.Text;
                DisplayProgress(i + 1, setsCount);
                List<PageObject> p = pageSet[i];
                string newName = filename;

                // Invoice mode names each file after the barcode of its first page, or "undefined"
                // when it has none, so sets with the same barcode get the same name.
                if (InvoiceRecognitionMode)
                {
                    newName = p[0].Barcode;
                    if (string.IsNullOrEmpty(newName)) newName = "undefined";
                }
                else if (setsCount > 1)
                {
                    // Padding must be added
                    string num = Convert.ToString(i + 1);
                    while (num.Length < numDigits) num = "0" + num;

                    newName = newName + "_" + num;
                }


                bool docGenerated = false;
                string watermarkText = "";
                string watermarkFontName = "";

                // A trial licence with fewer than 25 days left before expiry, or already past it,
                // passes watermark strings to the PDF generator only.
                if (globalSettings.Product.LicenseType == LorlevoLicType.wltTrial)
                {
                    if ((globalSettings.Product.TrialExpirationDate - DateTime.Now).TotalDays < 25)
                    {
                        watermarkText = "Created by Trial Version of the The eDocStation";
                        watermarkFontName = "Please purchase license on our site: http://www.docvendor.example ";
                    }

                }

                switch (sExt)
                {
                    case ".pdf":
                        docGenerated = dg.GeneratePDF(p, directoryName, newName, watermarkText, watermarkFontName, globalSettings.RunOCR, results, globalSettings.Optimization, globalSettings.OptimizationPercent);
                        break;
                    case ".tif":
                        docGenerated = dg.GenerateTif(p, directoryName, newName, results);
                        break;
                    default:
                        // Simple images use the base file name, not newName; GetPageSets returns a
                        // single set for these formats.
                        docGenerated = dg.GenerateSimpleImages(p, directoryName, filename, sExt, results);
                        break;
                }

                // A failed set is reported, and the loop goes on with the next set.
                if (!docGenerated)
                    MessageBox.Show(lngDocNotCreated.Text + " " + dg.GenerationError, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);




            }

            return results;
        }







        /// <summary>
        /// Splits pages into document sets. Formats other than TIFF and PDF always give one set.
        /// Otherwise the first matching mode applies: one page per set, invoice barcode changes,
        /// separator pages, barcode separation, or all pages in one set.
        /// </summary>
        private List<List<PageObject>> GetPageSets(List<PageObject> pages, string sExt, bool savePerPage)
        {
            List<List<PageObject>> res = new List<List<PageObject>>();

            if (sExt != ".tif" && sExt != ".pdf")
            {
                // posto probrojavanje moze da se radi samo nad .tif i .pdf formatima
                res.Add(pages);
                return res;
            }

            List<PageObject> l = new List<PageObject>();
            res.Add(l);

            // Three pages give [p0], [p1], [p2]. A new list is opened only between pages, so no
            // empty set is left at the end.
            if (savePerPage)
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    l.Add(pages[i]);
                    if (i != pages.Count - 1)
                    {
                        l = new List<PageObject>();
                        res.Add(l);
                    }
                }
            }
            else if (InvoiceRecognitionMode)
            {
                // A new set starts when a page has a non-empty barcode different from the current
                // one, and pages without a barcode join the previous set. Barcodes A, none, A, B,
                // none give [A, none, A] and [B, none].
                string b = pages[0].Barcode;
                l.Add(pages[0]);
                for (int i = 1; i < pages.Count; i++)
                {
                    if (!string.IsNullOrEmpty(pages[i].Barcode) && pages[i].Barcode != b)
                    {
                        l = new List<PageObject>();
                        res.Add(l);
                        b = pages[i].Barcode;
                    }
                    l.Add(pages[i]);
                }
            }			
			else if (globalSettings.RecognizeSeparator)
            {
                // Separator pages are dropped. A separator opens a new set only when the current
                // set has pages and it is not the last page. P,S,P,P,S,P gives [P],[P,P],[P], and
                // P,S,S,P gives [P],[P].
                for (int i = 0; i < pages.Count; i++)
                {
                    PageObject p = pages[i];
                    if (p.Separator == SeparatorState.ssSeparator)
                    {
                        if (l.Count > 0 && i != pages.Count - 1)
                        {
                            l = new List<PageObject>();
                            res.Add(l);
                        }
                    }
                    else
                        l.Add(p);
                }

            }
            else if (globalSettings.BarcodeSeparator)
            {
                // The first page always opens the first set, whether or not it has a barcode.
                string b = pages[0].Barcode;
                l.Add(pages[0]);
                bool addSeparatly = false;
                for (int i = 1; i < pages.Count; i++)
                {

                    // Add-to-previous mode follows the same rule as invoice mode.
                    if (globalSettings.PageWithoutBarcode == ActionPageWithoutBarcode.apwbAddToPrevious)
                    {
                        if (!string.IsNullOrEmpty(pages[i].Barcode) && pages[i].Barcode != b)
                        {
                            l = new List<PageObject>();
                            res.Add(l);
                            b = pages[i].Barcode;
                        }
                        l.Add(pages[i]);
                    }
                    else
                    {
                        // In the other mode each page without a barcode becomes a document of its
                        // own, so a barcoded page after such a page always starts a new set.
                        if (String.IsNullOrEmpty(pages[i].Barcode))
                        {
                            // Each page without a barcode gets its own set, and b is not changed
                            // by such a page. Barcodes A, none, none, A give
                            // [A],[none],[none],[A].
                            if (l.Count > 0)
                            {
                                l = new List<PageObject>();
                                res.Add(l);
                            }
                            l.Add(pages[i]);
                            addSeparatly = true;
                        }
                        else
                        {
                            if (pages[i].Barcode != b || addSeparatly)
                            {
                                l = new List<PageObject>();
                                res.Add(l);
                                b = pages[i].Barcode;
                                addSeparatly = false;
                            }
                            l.Add(pages[i]);
                        }

                    }
                }

            }
            else
            {
                // With no split mode, all pages form one set.
                foreach (PageObject p in pages)
                {
                    l.Add(p);
                }
            }

            return res;

        }



        /// <summary>
        /// Shows the settings dialog; on OK it reloads the settings and applies a changed UI
        /// language. A DefineZones request is cleared and opens the zone editor, and otherwise the
        /// zones tab is hidden.
        /// </summary>
        private void ribBtnSettings_Click(object sender, EventArgs e)
        {
            CloseDocProperties();
            UILanguage originLanng = globalSettings.CurrentLanguage;
            lastLang = globalSettings.CurrentLanguage;
            FormSettings frmSet = new FormSettings(globalSettings);
            if (frmSet.ShowDialog() == DialogResult.OK)
            {
                FillSettings();
                if (globalSettings.CurrentLanguage != originLanng) SetUILanguage();
                if (globalSettings.DefineZones)
                {
                    globalSettings.DefineZones = false;
                    FillZones();
                }
                else
                {
                    DisplayTab(tabZones5, false);
                }
            }
        }

        /// <summary>
        /// Adding or removing a tab that is already present or absent does nothing, so repeated
        /// calls are harmless.
        /// </summary>
        private void DisplayTab(TabPage tab, bool visible)
        {
            if (visible)
            {
                if (!tabControlMain.TabPages.Contains(tab)) tabControlMain.TabPages.Add(tab);
            }
            else
            {
                if (tabControlMain.TabPages.Contains(tab)) tabControlMain.TabPages.Remove(tab);
            }

        }

        private bool IsTabVisible(TabPage tab)
        {
            return tabControlMain.TabPages.Contains(tab);
        }

        /// <summary>
        /// Opens the barcode zone editor on the current page and shows the zones tab in place of
        /// the images tab. It resets zoom to 100 so zone rectangles in image pixels line up with
        /// the controls, and scrolls to the origin. It then places one ZoneControl per saved
        /// rectangle, wired to the delete and test handlers.
        /// </summary>
        private void FillZones()
        {
            if (pageManager.PagesCount == 0)
            {
                System.Windows.Forms.MessageBox.Show(lngLoadBarcodePage.Text, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            mainPicture.Height = mainPicture.Image.Height;
            DisplayTab(tabZones5, true);
            DisplayTab(tabImages5, false);
            tabControlMain.SelectedTab = tabZones5;
            ribudZoom5.Value = 100;
            Zoom(100);
            mainPicture.Width = mainPicture.Image.Width;
            // DoEvents lets the new size and layout take effect before the scroll position is
            // reset.
            Application.DoEvents();
            pnlMainImageParent.AutoScrollPosition = new Point(0, 0);
            for (int i = 0; i < globalSettings.BarcodeZones.Count; i++)
            {
                Rectangle rect = globalSettings.BarcodeZones[i];
                ZoneControl zone = new ZoneControl();
                mainPicture.Controls.Add(zone);
                zone.btnDelete.Click += new EventHandler(btnDelete_Click);
                zone.btnTest.Click += new EventHandler(btnTest_Click);
                zone.Left = rect.Left;
                zone.Top = rect.Top;
                zone.Width = rect.Width;
                zone.Height = rect.Height;
                zone.BringToFront();
                TCResize t = new TCResize(zone);
                Helper.ControlMover.Init(zone);
            }
        }
    }
}
