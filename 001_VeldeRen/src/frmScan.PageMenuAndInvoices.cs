/*
 * Runs the page thumbnail context menu, a few ribbon controls, a one-shot quick-scan timer and an
 * invoice/ticket workflow. That workflow reads ticket and invoice numbers from a comma-separated
 * file, OCRs the loaded pages and matches each page to a number. It then relabels and reorders the
 * thumbnails, and once every page is matched it writes each page's image and OCR XML into an
 * intermediate folder. The steps share globalSettings (file path, folder, recognition regions),
 * pageManager.Pages (each page's CustomObject holds its InvoiceTicket) and
 * panelManualProperties.Tag (the thumbnail being fixed by hand). LoadTicketsOrInvoices must fill
 * CustomObject on every page before SortInvoiceOrTickets, AllInvoiceOrTicketRecognized or the
 * manual save handler cast it. A page left unrecognized is fixed through its thumbnail label and
 * the save button, which either saves all pages or sorts again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Web;
using System.Security.Principal;
using System.Security.AccessControl;
using System.ServiceModel;
using System.Diagnostics;
using System.Collections;

using NTwain;

using LorlevoWIAHelper;


using LorlevoPDFOCRZ;
using System.Net.Http;
using Configuration = System.Configuration.Configuration;

using System.Net.Http.Headers;

using System.Security.Cryptography;
using eDocDefinitions;
using System.Reflection;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;

namespace VeldeRen
{
    public partial class frmScan : Form
    {

        /// <summary>
        /// Opens the zone template picker in load mode. On OK it shows the wait form, loads the
        /// chosen template, detects separators across all pages, applies the template to all pages
        /// and refreshes the property icons, in that order.
        /// </summary>
        private void ribBtnOCRSeparator_Click(object sender, EventArgs e)
        {
            frmZoneTemplates frmSelectZone = new frmZoneTemplates(globalSettings);
            frmSelectZone.PropertiesSource = this.PropertiesSource;
            frmSelectZone.SPData = this.SPData;
            frmSelectZone.LoadMode = true;

            if (frmSelectZone.ShowDialog(this) == DialogResult.OK)
            {
                // The wait form is created on first use and reused by later OCR runs.
                if (frmOCR == null)
                    frmOCR = new frmWaitOCR();
                frmOCR.Show();
                // Pumps pending messages so the wait form paints before the long blocking work
                // starts.
                Application.DoEvents();

                LoadOCRZoneTemplate(frmSelectZone.SelectedSource, frmSelectZone.SelectedTemplate, frmSelectZone.TemplateFileName, null);

                // Sets the progress caption for the separator stage before detection starts.
                this.currentProgressLabel = lngSeparatorRecognition.Text;
                pageManager.DetectSeparators(pageManager.Pages);
                Application.DoEvents();

                AutoApplyOCRZoneTemplateToAllPages(true);

                pageManager.SetPropertiesIcons();
            }
            else
            {
                frmDocProperties.Close();
                frmDocProperties = null;
            }
        }
              

        #region "Page ContextMenu"

        /// <summary>
        /// SourceControl is the control the context menu was opened on, so the page manager gets
        /// the same sender as a direct click on that thumbnail.
        /// </summary>
        private void mnDelete_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnSource = sender as ToolStripMenuItem;
            ContextMenuStrip owner = mnSource.Owner as ContextMenuStrip;
            pageManager.pt_DeleteClick(owner.SourceControl, null);
        }

        /// <summary>
        /// Passes the thumbnail the menu was opened on to the page manager's move-up handler.
        /// </summary>
        private void mnUp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnSource = sender as ToolStripMenuItem;
            ContextMenuStrip owner = mnSource.Owner as ContextMenuStrip;
            pageManager.pt_UpClick(owner.SourceControl, null);
        }

        private void mn0_Opening(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// Passes the thumbnail the menu was opened on to the page manager's move-down handler.
        /// </summary>
        private void mnDown_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnSource = sender as ToolStripMenuItem;
            ContextMenuStrip owner = mnSource.Owner as ContextMenuStrip;
            pageManager.pt_DownClick(owner.SourceControl, null);
        }

       

        /// <summary>
        /// Passes the thumbnail the menu was opened on to the page manager's move-to-last handler.
        /// </summary>
        private void mnMoveLast_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnSource = sender as ToolStripMenuItem;
            ContextMenuStrip owner = mnSource.Owner as ContextMenuStrip;
            pageManager.pt_LastClick(owner.SourceControl, null);
        }

        /// <summary>
        /// Passes the thumbnail the menu was opened on to the page manager's move-to-first handler.
        /// </summary>
        private void mnMoveFirst_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnSource = sender as ToolStripMenuItem;
            ContextMenuStrip owner = mnSource.Owner as ContextMenuStrip;
            pageManager.pt_FirstClick(owner.SourceControl, null);
        }

        #endregion



        #region "Quick Scan To SharePoint"

        private void timerQuickScanToSP_Tick(object sender, EventArgs e)
        {
            // The timer is switched off before the save, so each Enabled = true gives exactly one
            // save.
            timerQuickScanToSP.Enabled = false;

            QuickScanSaveToSP();
        }

        #endregion

        /// <summary>
        /// Checked selects professional trial mode; unchecked selects standard.
        /// </summary>
        private void ribBtnTrialPro5_CheckedChanged(object sender, EventArgs e)
        {
            int i = 1;

            if (ribBtnTrialPro5.Checked)
                i = 1;
            else
                i = 0;

            if (i == 1)
            {
                SetTrialMode(ModeEnum.tmProfessional);
            }
            else
            {
                SetTrialMode(ModeEnum.tmStandard);
            }
        }

        private void ribudZoom5_ValueChanged(object sender, EventArgs e)
        {
            // The up-down control's decimal value is converted to double for Zoom.
            Zoom(Convert.ToDouble(ribudZoom5.Value));
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }


        #region "Invoice,ticket code"


        /// <summary>
        /// Pulls the page out and reinserts it, so iPosition counts positions after removal.
        /// Example: moving the page at index 0 to position 3 of [A,B,C,D,E] gives [B,C,D,A,E].
        /// </summary>
        void InsertInvoiceTicketPage(PageObject page, int iPosition)
        {
            pageManager.Pages.Remove(page);
            pageManager.Pages.Insert(iPosition, page);
        }

        /// <summary>
        /// Builds a ticket-to-invoice map from the file, using zero-based columns 2 and 3 split on
        /// plain commas with no quote handling. A line with fewer than four columns throws. Returns
        /// null if no valid file is set and the user cancels the picker.
        /// </summary>
        SortedList<string, string> ReadInvoicesCSVOld()
        {
            //if not correctly set, select csv
            if (string.IsNullOrEmpty(globalSettings.InvoiceTicketsCSV) || !File.Exists(globalSettings.InvoiceTicketsCSV))
            {
                // A file picked here is saved to the settings, so later reads do not ask again.
                if (dlgSelectCSV.ShowDialog() != DialogResult.OK) return null;
                globalSettings.InvoiceTicketsCSV = dlgSelectCSV.FileName;
                globalSettings.SaveSettings();
            }

            //start read
            SortedList<string, string> result = new SortedList<string, string>();
            using (StreamReader inputCSV = new StreamReader(globalSettings.InvoiceTicketsCSV))
            {
                while (!inputCSV.EndOfStream)
                {
                    string[] cols = inputCSV.ReadLine().Split(',');
                    string ticket = cols[2];
                    string invoice = cols[3];
                    if (!string.IsNullOrEmpty(invoice))
                    {
                        while (invoice.Length < 8) invoice = "0" + invoice;
                        // A repeated ticket makes Add throw, and the throw is swallowed, so the
                        // first line seen for that ticket is kept.
                        try
                        {
                            result.Add(ticket, invoice);
                        }
                        catch { }

                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Groups tickets under their invoice number: both columns are trimmed, lines missing
        /// either value are skipped, and invoices are padded to eight characters. Example: lines
        /// giving ticket T1 and T2 for invoice 77 yield "00000077" → [T1, T2].
        /// </summary>
        Dictionary<string, List<string>> ReadInvoicesCSV()
        {
            //if not correctly set, select csv
            if (string.IsNullOrEmpty(globalSettings.InvoiceTicketsCSV) || !File.Exists(globalSettings.InvoiceTicketsCSV))
            {
                if (dlgSelectCSV.ShowDialog() != DialogResult.OK) return null;
                globalSettings.InvoiceTicketsCSV = dlgSelectCSV.FileName;
                globalSettings.SaveSettings();
            }

            //start read
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
            using (StreamReader inputCSV = new StreamReader(globalSettings.InvoiceTicketsCSV))
            {
                while (!inputCSV.EndOfStream)
                {
                    string[] cols = inputCSV.ReadLine().Split(',');
                    string ticket = cols[2].Trim();
                    string invoice = cols[3].Trim();
               

                    if (!string.IsNullOrEmpty(invoice) && !string.IsNullOrEmpty(ticket))
                    {
                        while (invoice.Length < 8) invoice = "0" + invoice;

                        if (result.ContainsKey(invoice))
                            result[invoice].Add(ticket);
                        else
                        {
                            List<string> tickets = new List<string>();
                            tickets.Add(ticket);
                            result.Add(invoice, tickets);
                        }                    
                    }              
                }
            }

            return result;
        }



        /// <summary>
        /// Returns how many pages could not be matched and also stores that count in
        /// iNotRecognizedInvoices. Pages whose "Invoice No" property is set become invoices. File
        /// entries for invoices not found among them are dropped, and the remaining ticket numbers
        /// are searched in the other pages. Pages are then reordered: unrecognized first, then each
        /// invoice group in key order, with its invoice pages before its tickets.
        /// </summary>
        int SortInvoicesTickets(bool firstcall = false)
        {
            int lFailed = 0;

            SortedList<string, string> tickets = null;
            // A read error is reported and 0 is returned without touching any page.
            try
            {
                tickets = ReadInvoicesCSVOld();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot read csv: " + ex.Message, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iNotRecognizedInvoices = lFailed;
                return lFailed;
            }

            // Null means the user cancelled the file picker, so nothing is sorted and 0 is
            // returned.
            if (tickets == null)
            {
                iNotRecognizedInvoices = lFailed;
                return lFailed;
            }

            //remove non related
            List<string> lUsedInvoices = new List<string>();
            // First pass: gives every page an InvoiceTicket, which the later casts need. Pages
            // classified earlier keep their type.
            for (int i = 0; i < pageManager.PagesCount; i++)
            {
                InvoiceTicket invticket = null;
                if (pageManager.Pages[i].CustomObject == null)
                {
                    invticket = new InvoiceTicket();
                    pageManager.Pages[i].CustomObject = invticket;
                }
                else
                {
                    invticket = (InvoiceTicket)pageManager.Pages[i].CustomObject;
                }

                if (invticket.InstanceType == InvoiceTicketType.None)
                {
                    //check if invoice
                    // Invoice No
                    ExternalProperty prop = pageManager.Pages[i].PropertiesCollection.GetProperty("Invoice No");
                    // The result of GetProperty is read without a null check, so every page is
                    // expected to carry an "Invoice No" property.
                    if (!string.IsNullOrEmpty(prop.Value))
                    {
                        invticket.InstanceType = InvoiceTicketType.Invoice;
                        invticket.InvoiceTicketNumber = prop.Value;
                    }
                }

                if (invticket.InstanceType == InvoiceTicketType.Invoice)
                {
                    if (!lUsedInvoices.Contains(invticket.InvoiceTicketNumber))
                {
                        lUsedInvoices.Add(invticket.InvoiceTicketNumber);
                    }
                }
            }
            // Runs backwards so RemoveAt does not shift entries not yet visited.
            for(int i=tickets.Count-1; i>=0; i--)
            {
                if(!lUsedInvoices.Contains(tickets.Values[i]))
                {
                    tickets.RemoveAt(i);
                }
            }

            //categorize
            ZoneUtilities utilities = new ZoneUtilities();           
            List<PageObject> NotSortPages = new List<PageObject>();
            SortedList<string, InvoiceTicketCollection> SortedPages = new SortedList<string, InvoiceTicketCollection>();
            // Second pass: every page already has an InvoiceTicket from the first pass.
            for (int i=0; i<pageManager.PagesCount;i++)
            {
                InvoiceTicket invticket = pageManager.Pages[i].CustomObject as InvoiceTicket;
                if(invticket.InstanceType== InvoiceTicketType.None)
                {
                    string Invoice = "";

                    // Tickets are tried in key order and the first one found on the page decides
                    // its invoice.
                    foreach(KeyValuePair<string, string> ticket in tickets)
                    {                        
                        if(utilities.PageContainsText(pageManager.Pages[i], ticket.Key))
                        {
                            Invoice = ticket.Value;
                            break;
                        }
                    }

                    // Pages with no ticket found are set aside and stay in the None state.
                    if(Invoice == "")
                    {
                        NotSortPages.Add(pageManager.Pages[i]);
                        continue;

                    }
                    else
                    {
                        
                        invticket.InstanceType = InvoiceTicketType.Ticket;
                        invticket.InvoiceTicketNumber = Invoice;
                    }
                }
                // Collects pages by invoice number; SortedList enumerates those numbers in key
                // order when the pages are placed.
                InvoiceTicketCollection invoice_collection = null;
                if (SortedPages.ContainsKey(invticket.InvoiceTicketNumber))
                    invoice_collection = SortedPages[invticket.InvoiceTicketNumber];
                else
                {
                    invoice_collection = new InvoiceTicketCollection();
                    SortedPages.Add(invticket.InvoiceTicketNumber, invoice_collection);
                }

                if (invticket.InstanceType == InvoiceTicketType.Invoice)
                    invoice_collection.Invoices.Add(pageManager.Pages[i]);
                else
                    invoice_collection.Tickets.Add(pageManager.Pages[i]);                                
            }

            lFailed = NotSortPages.Count;

            // Each page is pulled out and reinserted at the next slot, so after both steps the
            // front of the list holds, in order, all unrecognized pages and then every group.
            int insert_position = 0;
            //first step move not sorted to begin            
            for (int i = 0; i < NotSortPages.Count; i++)
            {
                ThumnailLabel lbl = null;
                if (NotSortPages[i].OverlayLabel == null)
                    lbl = new ThumnailLabel();
                else
                    lbl = NotSortPages[i].OverlayLabel;
                lbl.Visible = true;
                NotSortPages[i].OverlayLabel = lbl;


                lbl.BackColor = Color.DarkRed;
                lbl.ForeColor = Color.White;
                lbl.Text = "Unrecognized";

                InsertInvoiceTicketPage(NotSortPages[i], insert_position);
                insert_position++;
            }

            //second step move invoice - ticket pair            
            foreach (KeyValuePair<string, InvoiceTicketCollection> documentpair in SortedPages)
            {
                foreach(PageObject invoice in documentpair.Value.Invoices)
                {
                    ThumnailLabel lbl = null;
                    if (invoice.OverlayLabel == null)
                        lbl = new ThumnailLabel();
                    else
                        lbl = invoice.OverlayLabel;
                    lbl.Visible = true;
                    invoice.OverlayLabel = lbl;


                    lbl.BackColor = Color.LawnGreen;
                    lbl.ForeColor = Color.Black;
                    lbl.Text = "Inv." + ((InvoiceTicket)invoice.CustomObject).InvoiceTicketNumber;
                    // Writes the number back into the page property so invoice pages carry the
                    // number shown on their label.
                    invoice.PropertiesCollection.GetProperty("Invoice No").Value = ((InvoiceTicket)invoice.CustomObject).InvoiceTicketNumber;                   

                    InsertInvoiceTicketPage(invoice, insert_position);
                    insert_position++;                    
                }
                foreach (PageObject ticket in documentpair.Value.Tickets)
                {
                    ThumnailLabel lbl = null;
                    if (ticket.OverlayLabel == null)
                        lbl = new ThumnailLabel();
                    else
                        lbl = ticket.OverlayLabel;
                    lbl.Visible = true;
                    ticket.OverlayLabel = lbl;
                    

                    lbl.BackColor = Color.PaleGreen;
                    lbl.ForeColor = Color.Black;
                    // Ticket pages get the invoice number they were matched to.
                    ticket.PropertiesCollection.GetProperty("Invoice No").Value = ((InvoiceTicket)ticket.CustomObject).InvoiceTicketNumber;
                    lbl.Text = "Tck." + ((InvoiceTicket)ticket.CustomObject).InvoiceTicketNumber;

                    InsertInvoiceTicketPage(ticket, insert_position);
                    insert_position++;
                }
            }

            // Rebuilds the thumbnails so they show the new order and labels.
            pageManager.ReloadThumbnails();
            Application.DoEvents();
            // With two bools, & gives the same result as &&. The hint appears only when firstcall
            // is set.
            if (NotSortPages.Count>0 & firstcall)
            {
                MessageBox.Show("Automatic recognition of some pages is impossible. Please click on thumbnails marked as 'Unrecognized' and fill properties manually", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            iNotRecognizedInvoices = lFailed;

            return lFailed;
        }

        /// <summary>
        /// Opens the manual entry panel only for pages still unrecognized. The thumbnail is stored
        /// in the panel Tag, where btnSaveInvTicketNumber_Click reads it back.
        /// </summary>
        void PageManager_ThumbnailLabelClick(object sender, EventArgs e)
        {
            PageThumbnail pt = sender as PageThumbnail;
            PageObject page = pt.Page;
            InvoiceTicket invticket = (InvoiceTicket)page.CustomObject;

            if (invticket.InstanceType != InvoiceTicketType.None)
                return;

            panelManualProperties.Visible = true;
            panelManualProperties.Tag = sender;


        }

        /// <summary>
        /// Picking a file saves it to the settings and enables the invoice/ticket action panel.
        /// </summary>
        private void btnSelectInvoiceCSV_Click(object sender, EventArgs e)
        {
            if (dlgSelectCSV.ShowDialog() == DialogResult.OK)
            {
                this.globalSettings.InvoiceTicketsCSV = dlgSelectCSV.FileName;
                this.globalSettings.SaveSettings();
                panelInvoiceTicketActions.Enabled = true;
            }
        }

        private void btnLoadTickets_Click(object sender, EventArgs e)
        {
            try
            {
                LoadTicketsOrInvoices(false);
            }
            catch (Exception ex)
            {
                // The load disabled the actions; they are given back so that it can be tried again.
                panelInvoiceTicketActions.Enabled = true;
                MessageBox.Show("Process failed. Error: " + ex.Message, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // The folder counters are refreshed whether the load succeeded or failed.
            CalcIntermediateLibraryDocsCount();
        }

        private void btnLoadInvoices_Click(object sender, EventArgs e)
        {
            try
            {
                LoadTicketsOrInvoices(true);
            }
            catch (Exception ex)
            {
                // The load may have disabled the action panel before failing, so it is re-enabled
                // here.
                panelInvoiceTicketActions.Enabled = true;
                MessageBox.Show("Process failed. Error: " + ex.Message, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // The folder counters are refreshed whether the load succeeded or failed.
            CalcIntermediateLibraryDocsCount();
        }

        /// <summary>
        /// Replaces letters with digits in the whole text: I, i and l become 1, O and o become 0, S
        /// and s become 5. Example: "S0l2" becomes "5012". Words that are not numbers change too.
        /// </summary>
        string NormalizeTicketInvoiceNumber(string sNumber)
        {
            string result = sNumber.Replace('I', '1').Replace('i', '1').Replace('O', '0').Replace('o', '0')
                .Replace('l', '1').Replace('S', '5').Replace('s', '5');

            return result;
        }

        /// <summary>
        /// Full workflow for one button. It reads the number list, makes sure the output folder
        /// exists and OCRs every page (optionally only a region). It normalizes the text, matches
        /// each page against the list, labels and reorders the pages, and saves everything when all
        /// pages match.
        /// </summary>
        void LoadTicketsOrInvoices(bool bInvoices)
        {

            
            // Returns before any file or folder prompt when no pages are loaded.
            if (pageManager.PagesCount == 0)
            {
                MessageBox.Show("Please scan or load at least one page", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            List<string> result = null;
            // Any exception while reading ends up as null and shows the same message as a
            // cancelled picker.
            try
            {
                result = ReadTicketOrInvoiceNumbersCSV(bInvoices);
            }
            catch { }

            if (result == null)
            {
                MessageBox.Show("Cannot read csv file", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            

            // The output folder must be known before OCR starts, because a full match saves pages
            // at once.
            if (!InvoiceTicketSelectIntermediateFolder())
                return;

            // The action panel stays disabled until every page is saved, either here or through
            // the manual entry path. The callers' catch blocks also re-enable it.
            panelInvoiceTicketActions.Enabled = false;

            if (bInvoices)
                lblInvoiceOrTicket.Text = "Invoice No";
            else
                lblInvoiceOrTicket.Text = "Ticket No";

            //recognize with custom settings
            string sPrefix;

            if (bInvoices)
                sPrefix = "inv_";
            else
                sPrefix = "tck_";


            if (frmOCR == null)
                frmOCR = new frmWaitOCR();
            frmOCR.Show();
            Application.DoEvents();

            Rectangle rect = Rectangle.Empty;

            // The stored region is converted using the width of the displayed image and the width
            // of the selected page's OCR image. That one conversion is used for all pages;
            // otherwise rect stays Empty.
            if (globalSettings.InvoiceTicketsUseRegion)
            {
                //get original image width
                int oriWidth = 0;
                using (System.Drawing.Image ori = System.Drawing.Image.FromFile(pageManager.Pages[pageManager.SelectedPage].ImagePathes.OcrImage))
                {
                    oriWidth = ori.Width;
                }

                LorlevoPDFOCRZ.ImageHelper imghelper = new LorlevoPDFOCRZ.ImageHelper();
                if (bInvoices)
                    rect = imghelper.ConvertRectResolution(globalSettings.InvoicesRecognitionRegion, mainPicture.Image.Width, oriWidth);
                else
                    rect = imghelper.ConvertRectResolution(globalSettings.TicketsRecognitionRegion, mainPicture.Image.Width, oriWidth);
            }

           string ocrResult = pageManager.OCRPages(pageManager.Pages, LorlevoPDFOCRZ.OcrType.ocrtWindowsWithLanguageFallback, globalSettings.OCRLanguageWL1, globalSettings.OCRLanguageWL2, rect);
            frmOCR.Hide();

            // An OCR failure is reported, but matching still runs on whatever OCR data the pages
            // have.
            if (ocrResult != "OK")
            {
                MessageBox.Show("OCR failed: " + ocrResult, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            ShowProgressPanel();
            try
            {
                Application.DoEvents();
                ZoneUtilities utilities = new ZoneUtilities();
                //loop backwards for possible remove
                for (int i = pageManager.PagesCount-1; i >=0 ; i--)
                {
                    // Only the full text is normalized when it is present; otherwise each OCR word
                    // is normalized instead.
                    if (!string.IsNullOrEmpty(pageManager.Pages[i].OCRData.Text))
                        pageManager.Pages[i].OCRData.Text = NormalizeTicketInvoiceNumber(pageManager.Pages[i].OCRData.Text);
                    else
                    {
                        foreach (eDocDefinitions.OCRWord word in pageManager.Pages[i].OCRData.words)
                        {
                            word.Text = NormalizeTicketInvoiceNumber(word.Text);
                        }
                    }



                    // Each page gets a new InvoiceTicket, which discards any earlier
                    // classification. The sorted list is tried in order and the first value found
                    // on the page wins.
                    InvoiceTicket invticket = new InvoiceTicket();
                    pageManager.Pages[i].CustomObject = invticket;
                    invticket.InstanceType = InvoiceTicketType.None;
                    foreach (string sTicketOrInvoice in result)
                    {
                        if(utilities.PageContainsText(pageManager.Pages[i], sTicketOrInvoice))
                        {
                            invticket.InvoiceTicketNumber = sTicketOrInvoice;
                            if (bInvoices)
                                invticket.InstanceType = InvoiceTicketType.Invoice;
                            else
                                invticket.InstanceType = InvoiceTicketType.Ticket;
                            break;
                        }
                    }

                    

                }

                // Labels every page and moves the unrecognized ones to the front.
                SortInvoiceOrTickets();
            }
            finally
            {
                // Hides the wait panel even when matching throws.
                pWait.Hide();
            }

            if (AllInvoiceOrTicketRecognized())
            {
                // The prefix is chosen again for each page from its own type before saving.
                foreach (PageObject page in pageManager.Pages)
                {
                    InvoiceTicket invticket = page.CustomObject as InvoiceTicket;
                    if (invticket.InstanceType == InvoiceTicketType.Invoice)
                        sPrefix = "inv_";
                    else
                        sPrefix = "tck_";

                    SaveInvoiceTicketPage(page, invticket.InvoiceTicketNumber, sPrefix);
                }

                //display message
                MessageBox.Show("Operation completed successfully. All documents have been successfully saved in the intermediate folder", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // After saving, the pages are removed and the UI is reset as for an empty
                // document.
                pageManager.DeleteAllPages();
                pageManager_OnPageChanged(null, null);
                SetButtonsState();
                panelInvoiceTicketActions.Enabled = true;
            }
            else
                MessageBox.Show("Automatic recognition of some pages is impossible. Please click on thumbnails marked as 'Unrecognized' and fill properties manually", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

        }

        /// <summary>
        /// Labels every page by its type and moves unrecognized pages to the front, keeping their
        /// relative order; recognized pages keep their order. Example: [T,N,I,N] gives [N,T,I,N] at
        /// i=1, then [N,N,T,I] at i=3. Each move shifts the visited pages up by one, so the page at
        /// i+1 has still not been visited.
        /// </summary>
        void SortInvoiceOrTickets()
        {
            int UnrecognizedCounter = 0;
            for (int i=0; i<pageManager.PagesCount;i++)
            {
                PageObject page = pageManager.Pages[i];

                //ensure label exist
                ThumnailLabel lbl = null;
                // A new label gets white text and is made visible; an existing label keeps its
                // earlier visibility and text colour.
                if (page.OverlayLabel == null)
                {
                    lbl = new ThumnailLabel();
                    lbl.Visible = true;
                    pageManager.Pages[i].OverlayLabel = lbl;

                    lbl.ForeColor = Color.White;
                }
                else
                    lbl = page.OverlayLabel;

                InvoiceTicket invticket = pageManager.Pages[i].CustomObject as InvoiceTicket;
                switch (invticket.InstanceType)
                {
                    case InvoiceTicketType.None:
                        lbl.Text = "Unrecognized";
                        lbl.BackColor = Color.DarkRed;
                        //move to beginning
                        if(i>0 && i!=UnrecognizedCounter)
                        {
                            InsertInvoiceTicketPage(page, UnrecognizedCounter);
                        }
                        UnrecognizedCounter++;

                        break;
                    case InvoiceTicketType.Invoice:
                        lbl.Text = "Inv." + invticket.InvoiceTicketNumber;
                        lbl.BackColor = Color.DarkGreen;

                        break;
                    case InvoiceTicketType.Ticket:
                        lbl.Text = "Tck." + invticket.InvoiceTicketNumber;
                        lbl.BackColor = Color.Green;
                        break;
                }
            }


            pageManager.ReloadThumbnails();
        }

        

        /// <summary>
        /// Saves one page under the name prefix + number + "_" + counter. The counter starts at the
        /// number of XML files matching prefix + number + "*" and rises until no file of any
        /// extension has that base name. Example: for ticket "123" with files tck_TC123_0.*
        /// present, the name becomes tck_TC123_1.
        /// </summary>
        void SaveInvoiceTicketPage(PageObject page, string invticketNumber, string prefix)
        {
            //find all using prefix
            //count existing files
            //default output
            int iCounter;
            // The wildcard also matches longer numbers ("123*" matches "1234"), so this count is
            // only a starting point; the loop below makes the name unique.
            string[] existing = Directory.GetFiles(globalSettings.InvoiceTicketsFolder, prefix + invticketNumber + "*.xml");
            iCounter = existing.Length;

            // Ticket names always get a "TC" prefix, but the count above searched the number
            // without it.
            if (prefix == "tck_")
            {
                if (!invticketNumber.StartsWith("TC"))
                    invticketNumber = "TC" + invticketNumber;
            }
            string sNewFileName = prefix + invticketNumber + "_" + iCounter;
            while ((Directory.GetFiles(globalSettings.InvoiceTicketsFolder, sNewFileName + ".*")).Length != 0)
            {
                iCounter++;
                sNewFileName = prefix + invticketNumber + "_" + iCounter;
            }



            //copy image
            string imgpath = Path.Combine(globalSettings.InvoiceTicketsFolder, sNewFileName + Path.GetExtension(page.ImagePathes.OriginalImage));
            // With optimization on, the image is re-encoded at the configured JPEG quality;
            // otherwise it is copied, replacing any file of that name.
            if (globalSettings.Optimization)
            {
                LorlevoPDFOCRZ.ImageHelper helper = new LorlevoPDFOCRZ.ImageHelper();
                helper.ChangeJPGQualityAdvanced(page.ImagePathes.OriginalImage, imgpath, globalSettings.OptimizationPercent, true);
            }
            else
                File.Copy(page.ImagePathes.OriginalImage, imgpath, true);

            //save xml
            eDocDefinitions.OCRResult res = page.OCRData;
            // The page's OCR data is serialized as it stands, including the text normalized during
            // matching.
            System.Xml.Serialization.XmlSerializer SerializerObj = new System.Xml.Serialization.XmlSerializer(typeof(eDocDefinitions.OCRResult));

            string xmloutput = Path.Combine(globalSettings.InvoiceTicketsFolder, sNewFileName + ".xml");
            if (File.Exists(xmloutput))
            {
                try
                {
                    File.Delete(xmloutput);
                }
                catch { }
            }

            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(xmloutput))
            {
                SerializerObj.Serialize(writer, res);
                writer.Flush();
                writer.Close();
            }


        }

        

        /// <summary>
        /// Returns the distinct values from column 3 (invoices, padded to eight digits) or column 2
        /// (tickets). The values are not trimmed and are returned in sorted order. The same values
        /// fill cbInvoiceNo for manual entry.
        /// </summary>
        List<string> ReadTicketOrInvoiceNumbersCSV(bool bInvoice)
        {
            

            if (string.IsNullOrEmpty(globalSettings.InvoiceTicketsCSV) || !File.Exists(globalSettings.InvoiceTicketsCSV))
            {
                if (dlgSelectCSV.ShowDialog() != DialogResult.OK) return null ;
                this.globalSettings.InvoiceTicketsCSV= dlgSelectCSV.FileName;
                this.globalSettings.SaveSettings();
            }

            // The combo is cleared first, so it lists only the numbers from this read.
            cbInvoiceNo.Items.Clear();
            List<string> result = new List<string>();
            using (StreamReader inputCSV = new StreamReader( globalSettings.InvoiceTicketsCSV))
            {
                while (!inputCSV.EndOfStream)
                {
                    string[] cols = inputCSV.ReadLine().Split(',');
                    string t = "";
                    if (bInvoice)
                        t = cols[3];
                    else
                        t = cols[2];


                    if (!string.IsNullOrEmpty(t))
                    {
                        if (bInvoice)
                        {
                            while (t.Length < 8) t = "0" + t;
                        }
                        else
                        {
                            // In region mode a leading "TC" is removed for matching, e.g. "TC4567"
                            // becomes "4567".
                            if (globalSettings.InvoiceTicketsUseRegion)
                            {
                                if (t.StartsWith("TC"))
                                    t = t.Substring(2);
                            }
                        }
                        if (!result.Contains(t))
                        {                       
                            result.Add(t);
                        }
                    }
                }
            }

            // Matching in LoadTicketsOrInvoices tries the numbers in this sorted order.
            result.Sort();

            foreach (string s in result)
            {
                // In region ticket mode the combo shows "TC" again, so a value picked by hand
                // keeps that prefix.
                if(!bInvoice && globalSettings.InvoiceTicketsUseRegion)
                    cbInvoiceNo.Items.Add("TC" + s);
                else
                    cbInvoiceNo.Items.Add(s);
            }

            return result;
        }

        /// <summary>
        /// Saves the chosen output folder to the settings; a cancelled dialog changes nothing.
        /// </summary>
        private void btnIntermediate_Click(object sender, EventArgs e)
        {
            if(dlgFolderInvTck.ShowDialog() ==DialogResult.OK)
            {
                globalSettings.InvoiceTicketsFolder = dlgFolderInvTck.SelectedPath;
                globalSettings.SaveSettings();
            }
        }

        /// <summary>
        /// Returns false only when the folder is missing or unset and the user cancels the picker.
        /// </summary>
        bool InvoiceTicketSelectIntermediateFolder()
        {
            if (string.IsNullOrEmpty(globalSettings.InvoiceTicketsFolder) || !Directory.Exists(globalSettings.InvoiceTicketsFolder))
            {
                if (dlgFolderInvTck.ShowDialog() != DialogResult.OK)
                    return false ;
                globalSettings.InvoiceTicketsFolder = dlgFolderInvTck.SelectedPath;
                globalSettings.SaveSettings();
            }
            return true;
        }


        /// <summary>
        /// Applies the number picked by hand to the page stored in panelManualProperties.Tag. Its
        /// type comes from the label text set by LoadTicketsOrInvoices. When no page is left
        /// unmatched, every page is saved as in the automatic path.
        /// </summary>
        private void btnSaveInvTicketNumber_Click(object sender, EventArgs e)
        {
            string sValue = "";

            if(this.cbInvoiceNo.SelectedItem==null)
            {
                MessageBox.Show("Please select value", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            else
            {
                sValue = this.cbInvoiceNo.SelectedItem.ToString();
            }

            PageObject page = (panelManualProperties.Tag as PageThumbnail).Page;
            InvoiceTicket invticket = page.CustomObject as InvoiceTicket;

            // Whether the page is a ticket or an invoice is decided from the label text alone.
            if (lblInvoiceOrTicket.Text.ToLower().Contains("ticket"))
            {
                invticket.InstanceType = InvoiceTicketType.Ticket;                
            }
            else
            {
                invticket.InstanceType = InvoiceTicketType.Invoice;
            }


            invticket.InvoiceTicketNumber = sValue;
            panelManualProperties.Visible = false;

            // The finish is the same as in LoadTicketsOrInvoices: save all pages, clear them and
            // re-enable the actions.
            if (AllInvoiceOrTicketRecognized())
            {
                string sPrefix;

                foreach (PageObject loopPage in pageManager.Pages)
                {
                    InvoiceTicket loopInvTicket = loopPage.CustomObject as InvoiceTicket;
                    if (loopInvTicket.InstanceType == InvoiceTicketType.Invoice)
                        sPrefix = "inv_";
                    else
                        sPrefix = "tck_";

                    SaveInvoiceTicketPage(loopPage, loopInvTicket.InvoiceTicketNumber, sPrefix);
                }

                //display message
                MessageBox.Show("Operation completed successfully. All documents have been successfully saved in the intermediate folder", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Information);

                pageManager.DeleteAllPages();
                pageManager_OnPageChanged(null, null);
                SetButtonsState();
                panelInvoiceTicketActions.Enabled = true;
            }
            else
                SortInvoiceOrTickets();
            CalcIntermediateLibraryDocsCount();
        }

        /// <summary>
        /// Returns true for an empty page list. Every page's CustomObject must be an InvoiceTicket,
        /// or the cast result is null.
        /// </summary>
        bool AllInvoiceOrTicketRecognized()
        {
            for(int i=0; i<pageManager.PagesCount;i++)
            {
                if ((pageManager.Pages[i].CustomObject as InvoiceTicket).InstanceType == InvoiceTicketType.None)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Counts the inv_ and tck_ XML files in the output folder and shows 0 for both when no
        /// usable folder is set.
        /// </summary>
        void CalcIntermediateLibraryDocsCount()
        {
            //ensure settings selected
            if (string.IsNullOrEmpty(this.globalSettings.InvoiceTicketsFolder) || !Directory.Exists(this.globalSettings.InvoiceTicketsFolder))
            {
                lblInvoiceCount.Text = "0";
                lblTicketsCount.Text = "0";
                return;
            }

            string[] Files = Directory.GetFiles(this.globalSettings.InvoiceTicketsFolder, "inv_*.xml");
            lblInvoiceCount.Text = Files.Length.ToString();

            Files = Directory.GetFiles(this.globalSettings.InvoiceTicketsFolder, "tck_*.xml");
            lblTicketsCount.Text = Files.Length.ToString();
        }
        #endregion



        

        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {            

            // The counts are refreshed each time the invoice/ticket tab is opened.
            if (this.tabControlMain.SelectedTab == this.tabInvoiceTickets)
            {
                CalcIntermediateLibraryDocsCount();
            }
        }
    }
}
