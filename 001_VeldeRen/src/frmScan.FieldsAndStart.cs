/*
 * Holds the main scan window's fields, its constructor, its load handler and its page handling.
 * The constructor loads the settings and builds the page manager around the preview controls,
 * hooking its page-change, progress and thumbnail-label events. Load hides the zones tab, applies
 * a non-default UI language, fills the settings and refreshes the page line once. Opening files
 * first closes the properties panel, then loads the chosen files, sending the whole set through
 * PDF conversion when any of them is a PDF.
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
        #region Fields
        public csSettings globalSettings;
        private PageManager pageManager;
        private ScanDefinition CurrentScanDefinition;
        public CRMData CRMSourceData;
        private bool InvoiceRecognitionMode;
        public ZonalPropertiesSource PropertiesSource = ZonalPropertiesSource.zpNone;
        private TabPage tabKeyEnergy;
        public SharePointData SPData;
        private frmProperties frmDocProperties;
        private frmWaitOCR frmOCR;
        private string currentProgressLabel = "";
        private bool ExternalModalCall;
        private Action<string[]> sourcePDFConvertedAction;
        private int iNotRecognizedInvoices;
        private Point currentDragPoint;
        private string CurrentQuiteFile;
        private bool subscriptionRestrictionMessageShown;
        private UILanguage lastLang;
        private int iBringCounter;
        private bool bUnsavedPages;
        #endregion

        /// <summary>
        /// Settings, scan definition and page manager are made here, not in Load: the external
        /// calls (ExternalScan, QuiteUploadToSP, ...) use them on a form that is not shown yet.
        /// </summary>
        public frmScan()
        {
            InitializeComponent();
            globalSettings = csSettings.LoadSettings();
            lastLang = globalSettings.CurrentLanguage;
            CurrentScanDefinition = new ScanDefinition();
            // Built after the settings because it takes them.
            pageManager = new PageManager(globalSettings, panelPreview, mainPicture, mn0);
            pageManager.OnPageChanged += pageManager_OnPageChanged;
            pageManager.OnProgress += pageManager_OnProgress;
            pageManager.ThumbnailLabelClick += PageManager_ThumbnailLabelClick;
        }

        private void frmScan_Load(object sender, EventArgs e)
        {
            // The zones tab is only shown while barcode zones are being defined.
            DisplayTab(tabZones5, false);
            // With lngDefault the designer texts stay as they are.
            if (globalSettings.CurrentLanguage != UILanguage.lngDefault)
                SetUILanguage();
            FillSettings();
            // Called with nulls to set the page line and buttons for the start state.
            pageManager_OnPageChanged(null, null);
        }

        #region Pages
        private void pageManager_OnPageChanged(object sender, EventArgs e)
        {
            if (pageManager.SelectedPage >= 0)
            {
                // Index 2 of 5 pages shows the texts of lngPage and lngOf around 3 and 5, so the
                // line follows the current UI language. Zoom is re-applied from the zoom control
                // for the new page.
                lbPageNum.Text = lngPage.Text + " " + (pageManager.SelectedPage + 1) + " " + lngOf.Text + " " + pageManager.PagesCount;
                Zoom(Convert.ToDouble(ribudZoom5.Value));
            }
            else
                lbPageNum.Text = "";
            // Runs with or without a selected page, so buttons are updated even when no pages
            // remain.
            SetButtonsState();
        }

        private void pageManager_OnProgress(object sender, int progressValue, int totalValue)
        {
            DisplayProgress(progressValue, totalValue);
        }

        /// <summary>
        /// Shows the current step (currentProgressLabel, with {0} and {1} for the step and the total)
        /// in the wait panel.
        /// </summary>
        private void DisplayProgress(int cur, int total)
        {
            try
            {
                // With a label such as "Saving {0} of {1}", the values 2 and 5 give "Saving 2 of
                // 5"; a label with broken braces throws FormatException and is shown as it is.
                lbSaveStatus.Text = string.Format(currentProgressLabel, cur, total);
            }
            catch (FormatException)
            {
                lbSaveStatus.Text = currentProgressLabel;
            }
            // Lets the label repaint while long work runs on the UI thread; other queued input is
            // handled here as well.
            Application.DoEvents();
        }

        private void CloseDocProperties()
        {
            if (frmDocProperties != null)
            {
                frmDocProperties.Close();
                // Cleared after Close, so the panel's closing handler still finds the field set.
                frmDocProperties = null;
            }
        }

        private void ribBtnOpen_Click(object sender, EventArgs e)
        {
            CloseDocProperties();
            if (dlgOpenFile.ShowDialog() != DialogResult.OK) return;
            ExternalLoadFiles(dlgOpenFile.FileNames);
        }

        /// <summary>
        /// Loads the files as pages; PDF files go through the PDF conversion first.
        /// </summary>
        private void ExternalLoadFiles(string[] filePathes)
        {
            foreach (string p in filePathes)
            {
                // The extension is lowercased, so ".PDF" counts. A single PDF sends the whole
                // list, images included, to LoadPdfFiles, with LoadPane2DroppedFiles stored as the
                // follow-up action.
                if (Path.GetExtension(p).ToLower() == ".pdf")
                {
                    sourcePDFConvertedAction = new Action<string[]>(LoadPane2DroppedFiles);
                    LoadPdfFiles(filePathes);
                    return;
                }
            }
            // With no PDF among the files, they are loaded directly.
            LoadPane2DroppedFiles(filePathes);
        }
        #endregion

        #region Actions
        private void LoadActions()
        {
        }
        #endregion
    }
}
