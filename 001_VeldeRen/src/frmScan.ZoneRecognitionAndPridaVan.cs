/*
 * Lets the user mark recognition regions for invoices and tickets, combines invoices with their
 * tickets from the intermediate folder, and groups pages by a recognised number ("PridaVan") into
 * one PDF per number. The two region buttons share MarkRecognitionRegion: the first click lays a
 * zone, and the second click returns its bounds, which are then stored in globalSettings. Both
 * combine paths put an InvoiceTicket in each page's CustomObject and save through
 * SaveInvoiceRecognitionDocuments. That method copies each number into the page's Barcode and
 * switches InvoiceRecognitionMode on around CreateFiles. The PridaVan steps run in order:
 * recognise, correct single pages by hand, then combine and save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
    public partial class frmScan : Form
    {

        #region "Invoice,ticket combine and recognition regions"

        private void btnZoneRecognitionInvoices_Click(object sender, EventArgs e)
        {
            // The region is passed by ref and only written back and saved when
            // MarkRecognitionRegion returns true, that is, on the second click.
            Rectangle region = globalSettings.InvoicesRecognitionRegion;
            if (MarkRecognitionRegion(btnZoneRecognitionInvoices, ref region))
            {
                globalSettings.InvoicesRecognitionRegion = region;
                globalSettings.SaveSettings();
            }
        }

        private void btnZoneRecognition_Click(object sender, EventArgs e)
        {
            Rectangle region = globalSettings.TicketsRecognitionRegion;
            if (MarkRecognitionRegion(btnZoneRecognitionTickets, ref region))
            {
                globalSettings.TicketsRecognitionRegion = region;
                globalSettings.SaveSettings();
            }
        }

        /// <summary>
        /// The first click lays a zone over the current page (at the kept region, in pixels of the
        /// picture at 100%, as the barcode zones); the user moves and sizes it, and the second click
        /// of the same button takes its bounds as the region. Returns true when the region was taken.
        /// </summary>
        bool MarkRecognitionRegion(Button button, ref Rectangle region)
        {
            // A zone tagged with this button means this is the second click. Its bounds become the
            // region and the zone is removed.
            for (int i = mainPicture.Controls.Count - 1; i >= 0; i--)
            {
                ZoneControl marked = mainPicture.Controls[i] as ZoneControl;
                if (marked != null && marked.Tag == button)
                {
                    // The bounds are in mainPicture coordinates, which match image pixels because
                    // the first click set the zoom to 100% and sized the picture to the image.
                    region = new Rectangle(marked.Left, marked.Top, marked.Width, marked.Height);
                    mainPicture.Controls.Remove(marked);
                    return true;
                }
            }

            if (pageManager.PagesCount == 0)
            {
                MessageBox.Show("Please scan or load at least one page", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // Zoom 100% and a picture sized exactly to its image make zone coordinates equal to
            // image pixels, both when a kept region is restored and when it is read back.
            ribudZoom5.Value = 100;
            Zoom(100);
            mainPicture.Width = mainPicture.Image.Width;
            mainPicture.Height = mainPicture.Image.Height;
            ZoneControl zc = new ZoneControl();
            // The tag ties the zone to its button, so the invoice and ticket buttons each find
            // only their own zone.
            zc.Tag = button;
            // Without delete or test buttons, the zone leaves the picture only through the second
            // click.
            zc.btnDelete.Visible = false;
            zc.btnTest.Visible = false;
            mainPicture.Controls.Add(zc);
            // An empty region means nothing is kept yet, so the zone starts at 30,30 with its
            // default size.
            if (!region.IsEmpty)
                zc.Bounds = region;
            else
            {
                zc.Left = 30;
                zc.Top = 30;
            }
            zc.BringToFront();
            // These let the user size and move the zone before the second click.
            TCResize duper = new TCResize(zc);
            Helper.ControlMover.Init(zc);
            // The first click returns false so that the caller stores nothing yet.
            return false;
        }

        private void cbInvoiceUseDigitsRecognition_CheckStateChanged(object sender, EventArgs e)
        {
            // The setting is saved as soon as the check box changes.
            globalSettings.InvoiceTicketsUseRegion = cbInvoiceUseZoneRecognition.Checked;
            globalSettings.SaveSettings();
        }

        /// <summary>
        /// Takes the invoices and tickets saved in the intermediate folder as pages, pairs each
        /// invoice with its tickets (SortInvoicesTickets, by the CSV) and saves one PDF per invoice,
        /// named by the invoice number, into the same folder. The files of the saved pages leave the
        /// intermediate folder; tickets that were not paired stay there.
        /// </summary>
        private void btnInvTicketsCombineSave_Click(object sender, EventArgs e)
        {
            // Nothing is done if no intermediate folder is chosen.
            if (!InvoiceTicketSelectIntermediateFolder())
                return;

            CloseDocProperties();
            // The current pages are dropped, so the page list holds only the files loaded here.
            pageManager.DeleteAllPages();
            Dictionary<PageObject, string> intermediateNames = new Dictionary<PageObject, string>();
            System.Xml.Serialization.XmlSerializer SerializerObj = new System.Xml.Serialization.XmlSerializer(typeof(eDocDefinitions.OCRResult));
            // Invoice XML files are listed before ticket XML files, so invoice pages come first in
            // the page list.
            List<string> xmlFiles = new List<string>(Directory.GetFiles(globalSettings.InvoiceTicketsFolder, "inv_*.xml"));
            xmlFiles.AddRange(Directory.GetFiles(globalSettings.InvoiceTicketsFolder, "tck_*.xml"));
            foreach (string xml in xmlFiles)
            {
                string sName = Path.GetFileNameWithoutExtension(xml);
                // The pattern also matches the XML file itself, which is skipped. The first other
                // file with the same base name is the page image.
                foreach (string image in Directory.GetFiles(globalSettings.InvoiceTicketsFolder, sName + ".*"))
                {
                    if (image == xml)
                        continue;
                    pageManager.AddPagesFromImage(image, false, ProcessSource.poFile, false);
                    // The page just added is the last one in the list and receives the XML's OCR
                    // data.
                    PageObject page = pageManager.Pages[pageManager.PagesCount - 1];
                    using (StreamReader reader = new StreamReader(xml))
                    {
                        page.OCRData = (eDocDefinitions.OCRResult)SerializerObj.Deserialize(reader);
                    }
                    // An invoice is known by its file name ("inv_" number "_" counter); a ticket is
                    // paired by the ticket number on it.
                    if (sName.StartsWith("inv_"))
                    {
                        InvoiceTicket invticket = new InvoiceTicket();
                        invticket.InstanceType = InvoiceTicketType.Invoice;
                        // For example, "inv_1234_2": LastIndexOf('_') is 8, so Substring(4, 4)
                        // gives "1234". The counter after the last underscore is dropped.
                        invticket.InvoiceTicketNumber = sName.Substring(4, sName.LastIndexOf('_') - 4);
                        page.CustomObject = invticket;
                    }
                    // The base name is kept so that the page's image and XML can be deleted after
                    // a successful save.
                    intermediateNames.Add(page, sName);
                    // Only one image is taken per XML file.
                    break;
                }
            }

            if (pageManager.PagesCount == 0)
            {
                MessageBox.Show("Please scan or load at least one page", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            pageManager.DisplayThumbnails(0);

            // SortInvoicesTickets puts the pages it could not pair first.
            int lFailed = SortInvoicesTickets();
            // Without the CSV nothing was paired: the tickets are still without an InvoiceTicket.
            if (pageManager.Pages.Exists(p => p.CustomObject == null))
            {
                // If any page is still unpaired, all pages are dropped and nothing is saved or
                // deleted, so the folder stays as it was.
                pageManager.DeleteAllPages();
                pageManager_OnPageChanged(null, null);
                return;
            }
            // The first lFailed pages are the unpaired ones. They are removed and cleared, and
            // their files stay in the intermediate folder because the delete loop below covers
            // only the remaining pages.
            List<PageObject> notPaired = pageManager.Pages.GetRange(0, lFailed);
            pageManager.Pages.RemoveRange(0, lFailed);
            foreach (PageObject page in notPaired)
                page.Clear();

            List<ResultDocument> lst = new List<ResultDocument>();
            if (pageManager.PagesCount > 0)
            {
                ShowProgressPanel();
                try
                {
                    // Each PDF is named by its invoice number in invoice recognition mode.
                    // "ticket.pdf" only supplies the folder and base path to CreateFiles.
                    lst = SaveInvoiceRecognitionDocuments(globalSettings.InvoiceTicketsFolder, "ticket.pdf");
                }
                finally
                {
                    pWait.Hide();
                }
                foreach (PageObject page in pageManager.Pages)
                {
                    // Both the image and the XML of every saved page are deleted.
                    foreach (string sFile in Directory.GetFiles(globalSettings.InvoiceTicketsFolder, intermediateNames[page] + ".*"))
                        File.Delete(sFile);
                }
            }

            pageManager.DeleteAllPages();
            pageManager_OnPageChanged(null, null);
            SetButtonsState();
            CalcIntermediateLibraryDocsCount();

            // The icon changes to Asterisk when at least one page could not be paired.
            MessageBox.Show("Documents saved: " + lst.Count + ". Not recognized pages (left in the intermediate folder): " + iNotRecognizedInvoices,
                "eDocStation", MessageBoxButtons.OK, lFailed == 0 ? MessageBoxIcon.Information : MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Saves the pages in the invoice recognition mode of CreateFiles: each page carries the
        /// number of its document (InvoiceTicket) as its barcode, so the pages of one number make one
        /// PDF named by it in the folder.
        /// </summary>
        List<ResultDocument> SaveInvoiceRecognitionDocuments(string folder, string fileName)
        {
            // Every page must hold an InvoiceTicket here. Both callers make sure of it: the ticket
            // combine returns when any CustomObject is null, and the PridaVan combine fills in
            // empty ones.
            foreach (PageObject page in pageManager.Pages)
                page.Barcode = ((InvoiceTicket)page.CustomObject).InvoiceTicketNumber;

            // The flag is reset in finally so that a failing CreateFiles does not leave later
            // saves in invoice recognition mode.
            InvoiceRecognitionMode = true;
            try
            {
                return CreateFiles(Path.Combine(folder, fileName), false, false);
            }
            finally
            {
                InvoiceRecognitionMode = false;
            }
        }
        #endregion

        #region "PridaVan"

        /// <summary>
        /// Recognises the pages; the value of a page is the first number on it. The values found
        /// are offered in cbPridaVanValues for the pages without one.
        /// </summary>
        private void btnPridaVanRecognize_Click(object sender, EventArgs e)
        {
            if (pageManager.PagesCount == 0)
            {
                MessageBox.Show("Please scan or load at least one page", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The wait form is created on first use and reused afterwards.
            if (frmOCR == null)
                frmOCR = new frmWaitOCR();
            frmOCR.Show();
            Application.DoEvents();

            string ocrResult = pageManager.OCRPages(pageManager.Pages, LorlevoPDFOCRZ.OcrType.ocrtWindowsWithLanguageFallback, globalSettings.OCRLanguageWL1, globalSettings.OCRLanguageWL2);
            frmOCR.Hide();

            // A failed OCR is reported but not fatal. Pages without OCR words are simply marked as
            // unrecognised below.
            if (ocrResult != "OK")
            {
                MessageBox.Show("OCR failed: " + ocrResult, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            List<string> values = new List<string>();
            foreach (PageObject page in pageManager.Pages)
            {
                // Every page gets a fresh InvoiceTicket, which also replaces any value set by hand
                // earlier. A page where no number is found keeps this unset ticket.
                InvoiceTicket pageValue = new InvoiceTicket();
                page.CustomObject = pageValue;
                if (page.OCRData == null || page.OCRData.words == null)
                    continue;
                foreach (eDocDefinitions.OCRWord word in page.OCRData.words)
                {
                    // The first word made only of digits wins. For example, with the words "No.",
                    // "4711" and "12", the value is "4711"; "47-11" would be skipped.
                    if (IsPridaVanValue(word.Text))
                    {
                        pageValue.InstanceType = InvoiceTicketType.Invoice;
                        pageValue.InvoiceTicketNumber = word.Text;
                        if (!values.Contains(word.Text))
                            values.Add(word.Text);
                        break;
                    }
                }
            }

            // This is a string sort, not a numeric one: "10" comes before "9".
            values.Sort();
            cbPridaVanValues.Items.Clear();
            foreach (string s in values)
                cbPridaVanValues.Items.Add(s);

            WritePridaVanLabels();
            if (!AllInvoiceOrTicketRecognized())
                MessageBox.Show("Automatic recognition of some pages is impossible. Please select the pages marked as 'Unrecognized' and save their value", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Null or empty text is rejected. char.IsDigit accepts any Unicode decimal digit, not only
        /// 0 to 9.
        /// </summary>
        bool IsPridaVanValue(string sText)
        {
            if (string.IsNullOrEmpty(sText))
                return false;
            foreach (char c in sText)
            {
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }

        void WritePridaVanLabels()
        {
            foreach (PageObject page in pageManager.Pages)
            {
                // Pages without an InvoiceTicket get no label.
                InvoiceTicket pageValue = page.CustomObject as InvoiceTicket;
                if (pageValue == null)
                    continue;
                if (page.OverlayLabel == null)
                    page.OverlayLabel = new ThumnailLabel();
                page.OverlayLabel.Visible = true;
                page.OverlayLabel.ForeColor = Color.White;
                // An unset type (None) is shown in red as "Unrecognized"; any other type shows its
                // number in green.
                if (pageValue.InstanceType == InvoiceTicketType.None)
                {
                    page.OverlayLabel.Text = "Unrecognized";
                    page.OverlayLabel.BackColor = Color.DarkRed;
                }
                else
                {
                    page.OverlayLabel.Text = pageValue.InvoiceTicketNumber;
                    page.OverlayLabel.BackColor = Color.DarkGreen;
                }
            }
            // The thumbnails are reloaded so the new labels appear.
            pageManager.ReloadThumbnails();
        }

        private void btnSavePridaVanValue_Click(object sender, EventArgs e)
        {
            if (this.cbPridaVanValues.SelectedItem == null)
            {
                MessageBox.Show("Please select value", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Without a selected page nothing changes.
            if (pageManager.SelectedPage < 0)
                return;

            PageObject page = pageManager.Pages[pageManager.SelectedPage];
            InvoiceTicket pageValue = new InvoiceTicket();
            pageValue.InstanceType = InvoiceTicketType.Invoice;
            pageValue.InvoiceTicketNumber = this.cbPridaVanValues.SelectedItem.ToString();
            // Only the selected page's value is replaced. All labels are then redrawn.
            page.CustomObject = pageValue;

            WritePridaVanLabels();
        }

        /// <summary>
        /// Puts the pages of each value together (in the order the values first occur) and saves
        /// one PDF per value, named by it, into the intermediate folder; with cbPridaVanLog a log of
        /// the pages and files is written beside them.
        /// </summary>
        private void btnPridaVanCombineAndSave_Click(object sender, EventArgs e)
        {
            if (pageManager.PagesCount == 0)
            {
                MessageBox.Show("Please scan or load at least one page", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            foreach (PageObject page in pageManager.Pages)
            {
                // Pages never recognised get an empty InvoiceTicket, so the check below marks them
                // "Unrecognized" and the later cast cannot fail.
                if (!(page.CustomObject is InvoiceTicket))
                    page.CustomObject = new InvoiceTicket();
            }
            if (!AllInvoiceOrTicketRecognized())
            {
                WritePridaVanLabels();
                MessageBox.Show("Automatic recognition of some pages is impossible. Please select the pages marked as 'Unrecognized' and save their value", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (!InvoiceTicketSelectIntermediateFolder())
                return;

            List<string> log = new List<string>();
            List<string> values = new List<string>();
            Dictionary<string, List<PageObject>> valuePages = new Dictionary<string, List<PageObject>>();
            for (int i = 0; i < pageManager.PagesCount; i++)
            {
                PageObject page = pageManager.Pages[i];
                string sValue = ((InvoiceTicket)page.CustomObject).InvoiceTicketNumber;
                log.Add("Page " + (i + 1) + ": " + sValue);
                if (!valuePages.ContainsKey(sValue))
                {
                    values.Add(sValue);
                    valuePages.Add(sValue, new List<PageObject>());
                }
                valuePages[sValue].Add(page);
            }
            // The page list is rebuilt in place so that the pages of each value lie next to each
            // other before saving.
            pageManager.Pages.Clear();
            foreach (string sValue in values)
                pageManager.Pages.AddRange(valuePages[sValue]);

            List<ResultDocument> lst;
            ShowProgressPanel();
            try
            {
                lst = SaveInvoiceRecognitionDocuments(globalSettings.InvoiceTicketsFolder, "pridavan.pdf");
            }
            finally
            {
                pWait.Hide();
            }

            foreach (ResultDocument doc in lst)
                log.Add("Saved: " + doc.FilePath);
            // The log, which lists the page values and the saved files, is written only when
            // cbPridaVanLog is checked, with a time-stamped name.
            if (cbPridaVanLog.Checked)
                File.WriteAllLines(Path.Combine(globalSettings.InvoiceTicketsFolder, "pridavan_" + GetDateTimeStringForFileName() + ".log"), log.ToArray());

            MessageBox.Show("Operation completed successfully. Documents saved: " + lst.Count, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Information);

            // After saving, all pages are dropped and the view and buttons are refreshed.
            pageManager.DeleteAllPages();
            pageManager_OnPageChanged(null, null);
            SetButtonsState();
        }
        #endregion
    }
}
