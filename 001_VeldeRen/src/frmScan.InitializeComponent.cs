/*
 * Builds the form's nested panels, tabs, dialogs, timers and context menu, applying resource-file
 * settings and wiring event handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
    public partial class frmScan : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmScan));
            this.panelGlobal = new System.Windows.Forms.Panel();
            this.panelView = new System.Windows.Forms.Panel();
            this.pnlMainImageParent = new System.Windows.Forms.Panel();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.lngAnchorsLimitExceeded = new System.Windows.Forms.Label();
            this.pWait = new System.Windows.Forms.Panel();
            this.lblUploadProgress = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lbSaveStatus = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lngOperationSuccess = new System.Windows.Forms.Label();
            this.lngUnsavedWarning = new System.Windows.Forms.Label();
            this.lngNoPages = new System.Windows.Forms.Label();
            this.lblNoFrontalix = new System.Windows.Forms.Label();
            this.lngErrorEmptyTemplate = new System.Windows.Forms.Label();
            this.lngLoadZonePage = new System.Windows.Forms.Label();
            this.lngBarcodeNotFound = new System.Windows.Forms.Label();
            this.lngBarcodeValue = new System.Windows.Forms.Label();
            this.lngLoadBarcodePage = new System.Windows.Forms.Label();
            this.lngPageFrom = new System.Windows.Forms.Label();
            this.lngSeparatorRecognition = new System.Windows.Forms.Label();
            this.lngSavingFiles = new System.Windows.Forms.Label();
            this.lngBarcodeRecognition = new System.Windows.Forms.Label();
            this.lngApplicationNotFound = new System.Windows.Forms.Label();
            this.lngOpenFile = new System.Windows.Forms.Label();
            this.lngOf = new System.Windows.Forms.Label();
            this.lngPage = new System.Windows.Forms.Label();
            this.lngDeletePage = new System.Windows.Forms.Label();
            this.lngQuickScanDir = new System.Windows.Forms.Label();
            this.lngFileNotAdded = new System.Windows.Forms.Label();
            this.lngLoad = new System.Windows.Forms.Label();
            this.lngOCRFileNotExist = new System.Windows.Forms.Label();
            this.lngRemovePage = new System.Windows.Forms.Label();
            this.lngFrom = new System.Windows.Forms.Label();
            this.lngPreparePage = new System.Windows.Forms.Label();
            this.lngDocNotCreated = new System.Windows.Forms.Label();
            this.lngOpen = new System.Windows.Forms.Label();
            this.lngDocument = new System.Windows.Forms.Label();
            this.lngDocsSaved = new System.Windows.Forms.Label();
            this.lngribBtnSavePerPage2 = new System.Windows.Forms.Label();
            this.lngribBtnSave2 = new System.Windows.Forms.Label();
            this.lngribBtnQuickScan2 = new System.Windows.Forms.Label();
            this.lngribBtnScanPage2 = new System.Windows.Forms.Label();
            this.lngribBtnScan2 = new System.Windows.Forms.Label();
            this.lngOrbMenu = new System.Windows.Forms.Label();
            this.mainPicture = new System.Windows.Forms.PictureBox();
            this.lbPageNum = new System.Windows.Forms.Label();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelPreview = new System.Windows.Forms.FlowLayoutPanel();
            this.btnNextThumbnails = new System.Windows.Forms.Button();
            this.btnPreviousThumbnails = new System.Windows.Forms.Button();
            this.timerScanLauncher = new System.Windows.Forms.Timer(this.components);
            this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
            this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
            this.pnlSave1 = new System.Windows.Forms.Panel();
            this.lblSaveSeparate = new System.Windows.Forms.Label();
            this.lblSaveSelected = new System.Windows.Forms.Label();
            this.cbSelectedPages = new System.Windows.Forms.CheckBox();
            this.cbSeparatePage = new System.Windows.Forms.CheckBox();
            this.lblSaveOptions = new System.Windows.Forms.Label();
            this.timerBringToFront = new System.Windows.Forms.Timer(this.components);
            this.timerPDFConverter = new System.Windows.Forms.Timer(this.components);
            this.mn0 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnMoveFirst = new System.Windows.Forms.ToolStripMenuItem();
            this.mnUp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnDown = new System.Windows.Forms.ToolStripMenuItem();
            this.mnMoveLast = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.timerQuickScanToSP = new System.Windows.Forms.Timer(this.components);
            this.pnlSave5 = new System.Windows.Forms.Panel();
            this.btnSaveSP = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ribBtnSave5 = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlOkCancel5 = new System.Windows.Forms.Panel();
            this.rbBtnCancel5 = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.rbBtnOk5 = new System.Windows.Forms.Button();
            this.pnlScan5 = new System.Windows.Forms.Panel();
            this.ribBtnQuickScan5 = new System.Windows.Forms.Button();
            this.ribBtnScanPage5 = new System.Windows.Forms.Button();
            this.ribBtnScan5 = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.pnlFileSystem5 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.ribBtnOpen5 = new System.Windows.Forms.Button();
            this.pnlOCR5 = new System.Windows.Forms.Panel();
            this.ribOCRLanguage5 = new System.Windows.Forms.Button();
            this.rblblOCRLanguages5 = new System.Windows.Forms.Label();
            this.ribcbOCR5 = new System.Windows.Forms.CheckBox();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.rbAISummary = new System.Windows.Forms.RadioButton();
            this.rbAIContent = new System.Windows.Forms.RadioButton();
            this.btnCustomSP = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.ribBtnSettings5 = new System.Windows.Forms.Button();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabHome5 = new System.Windows.Forms.TabPage();
            this.tabImages5 = new System.Windows.Forms.TabPage();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlNavigation5 = new System.Windows.Forms.Panel();
            this.ribBtnRight5 = new System.Windows.Forms.Button();
            this.panel9 = new System.Windows.Forms.Panel();
            this.ribBtnLeft5 = new System.Windows.Forms.Button();
            this.panelDeleteAll = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.ribBtnClear5 = new System.Windows.Forms.Button();
            this.pnlCurrentPage5 = new System.Windows.Forms.Panel();
            this.ribBtnZoomOut5 = new System.Windows.Forms.Button();
            this.ribBtnZoomIn5 = new System.Windows.Forms.Button();
            this.panel12 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.ribudZoom5 = new System.Windows.Forms.NumericUpDown();
            this.ribBtnDelete5 = new System.Windows.Forms.Button();
            this.ribBtnRotate5 = new System.Windows.Forms.Button();
            this.panel13 = new System.Windows.Forms.Panel();
            this.panel14 = new System.Windows.Forms.Panel();
            this.panel15 = new System.Windows.Forms.Panel();
            this.panel18 = new System.Windows.Forms.Panel();
            this.panel19 = new System.Windows.Forms.Panel();
            this.tabZones5 = new System.Windows.Forms.TabPage();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel20 = new System.Windows.Forms.Panel();
            this.panel21 = new System.Windows.Forms.Panel();
            this.rbPanelBarcodeZones5 = new System.Windows.Forms.Panel();
            this.rbtnSaveZones5 = new System.Windows.Forms.Button();
            this.rbtnCancelZones5 = new System.Windows.Forms.Button();
            this.rbtnAddZone5 = new System.Windows.Forms.Button();
            this.panel25 = new System.Windows.Forms.Panel();
            this.panel26 = new System.Windows.Forms.Panel();
            this.panel27 = new System.Windows.Forms.Panel();
            this.panel28 = new System.Windows.Forms.Panel();
            this.panel29 = new System.Windows.Forms.Panel();
            this.tabOCRZones5 = new System.Windows.Forms.TabPage();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel16 = new System.Windows.Forms.Panel();
            this.panel17 = new System.Windows.Forms.Panel();
            this.rbPanelOCRZones5 = new System.Windows.Forms.Panel();
            this.ribBtnSaveAsOCRTemplate5 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ribBtnLoadOCRTemplate5 = new System.Windows.Forms.Button();
            this.ribBtnSaveOCRTemplate5 = new System.Windows.Forms.Button();
            this.ribBtnOCRTemplates5 = new System.Windows.Forms.Button();
            this.panel23 = new System.Windows.Forms.Panel();
            this.rbPanelOCRControls5 = new System.Windows.Forms.Panel();
            this.ribBtnOCRSeparator5 = new System.Windows.Forms.Button();
            this.ribBtnOCRTemplateApplyToAll5 = new System.Windows.Forms.Button();
            this.panel34 = new System.Windows.Forms.Panel();
            this.panel24 = new System.Windows.Forms.Panel();
            this.panel30 = new System.Windows.Forms.Panel();
            this.panel31 = new System.Windows.Forms.Panel();
            this.panel32 = new System.Windows.Forms.Panel();
            this.panel35 = new System.Windows.Forms.Panel();
            this.ribBtnOCRAnchor5 = new System.Windows.Forms.Button();
            this.ribBtnOCRExpandProperties5 = new System.Windows.Forms.Button();
            this.panel36 = new System.Windows.Forms.Panel();
            this.tabTrial5 = new System.Windows.Forms.TabPage();
            this.rbcbTrialPropertiesRecognition5 = new System.Windows.Forms.CheckBox();
            this.ribBtnTrialStandard5 = new System.Windows.Forms.RadioButton();
            this.ribBtnTrialPro5 = new System.Windows.Forms.RadioButton();
            this.tabInvoiceTickets = new System.Windows.Forms.TabPage();
            this.panel106 = new System.Windows.Forms.Panel();
            this.panel39 = new System.Windows.Forms.Panel();
            this.panel47 = new System.Windows.Forms.Panel();
            this.panel48 = new System.Windows.Forms.Panel();
            this.btnZoneRecognitionInvoices = new System.Windows.Forms.Button();
            this.btnZoneRecognitionTickets = new System.Windows.Forms.Button();
            this.btnIntermediate = new System.Windows.Forms.Button();
            this.btnSelectInvoiceCSV = new System.Windows.Forms.Button();
            this.panel50 = new System.Windows.Forms.Panel();
            this.panel51 = new System.Windows.Forms.Panel();
            this.panel52 = new System.Windows.Forms.Panel();
            this.panel53 = new System.Windows.Forms.Panel();
            this.panelInvoiceTicketActions = new System.Windows.Forms.Panel();
            this.btnInvTicketsCombineSave = new System.Windows.Forms.Button();
            this.btnLoadInvoices = new System.Windows.Forms.Button();
            this.btnLoadTickets = new System.Windows.Forms.Button();
            this.panel55 = new System.Windows.Forms.Panel();
            this.panelManualProperties = new System.Windows.Forms.Panel();
            this.btnSaveInvTicketNumber = new System.Windows.Forms.Button();
            this.cbInvoiceNo = new System.Windows.Forms.ComboBox();
            this.lblInvoiceOrTicket = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panelIntermediateStatus = new System.Windows.Forms.Panel();
            this.cbTwoTickets = new System.Windows.Forms.CheckBox();
            this.cbInvoiceUseZoneRecognition = new System.Windows.Forms.CheckBox();
            this.lblInvoiceCount = new System.Windows.Forms.Label();
            this.lblTicketsCount = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tabPridaVan = new System.Windows.Forms.TabPage();
            this.panelPridaVanProperties = new System.Windows.Forms.Panel();
            this.btnSavePridaVanValue = new System.Windows.Forms.Button();
            this.cbPridaVanValues = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.pnlPridaVanActions = new System.Windows.Forms.Panel();
            this.cbPridaVanLog = new System.Windows.Forms.CheckBox();
            this.btnPridaVanCombineAndSave = new System.Windows.Forms.Button();
            this.btnPridaVanRecognize = new System.Windows.Forms.Button();
            this.panel56 = new System.Windows.Forms.Panel();
            this.tabCustom = new System.Windows.Forms.TabPage();
            this.flowPanelCustom = new System.Windows.Forms.FlowLayoutPanel();
            this.panel45 = new System.Windows.Forms.Panel();
            this.panel46 = new System.Windows.Forms.Panel();
            this.panelQuickAccess = new System.Windows.Forms.Panel();
            this.ribBtnOpen35 = new System.Windows.Forms.Button();
            this.ribBtnScan35 = new System.Windows.Forms.Button();
            this.ribBtnSave35 = new System.Windows.Forms.Button();
            this.toolTipQuickAccess = new System.Windows.Forms.ToolTip(this.components);
            this.panelTabs = new System.Windows.Forms.Panel();
            this.dlgSelectCSV = new System.Windows.Forms.OpenFileDialog();
            this.dlgFolderInvTck = new System.Windows.Forms.FolderBrowserDialog();
            this.panelGlobal.SuspendLayout();
            this.panelView.SuspendLayout();
            this.pnlMainImageParent.SuspendLayout();
            this.pWait.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainPicture)).BeginInit();
            this.panelLeft.SuspendLayout();
            this.pnlSave1.SuspendLayout();
            this.mn0.SuspendLayout();
            this.pnlSave5.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlOkCancel5.SuspendLayout();
            this.pnlScan5.SuspendLayout();
            this.pnlFileSystem5.SuspendLayout();
            this.pnlOCR5.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.tabHome5.SuspendLayout();
            this.tabImages5.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.pnlNavigation5.SuspendLayout();
            this.panelDeleteAll.SuspendLayout();
            this.pnlCurrentPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribudZoom5)).BeginInit();
            this.panel14.SuspendLayout();
            this.panel18.SuspendLayout();
            this.tabZones5.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.panel20.SuspendLayout();
            this.rbPanelBarcodeZones5.SuspendLayout();
            this.panel26.SuspendLayout();
            this.panel28.SuspendLayout();
            this.tabOCRZones5.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.panel16.SuspendLayout();
            this.rbPanelOCRZones5.SuspendLayout();
            this.rbPanelOCRControls5.SuspendLayout();
            this.panel24.SuspendLayout();
            this.panel31.SuspendLayout();
            this.panel35.SuspendLayout();
            this.tabTrial5.SuspendLayout();
            this.tabInvoiceTickets.SuspendLayout();
            this.panel106.SuspendLayout();
            this.panel39.SuspendLayout();
            this.panel48.SuspendLayout();
            this.panel50.SuspendLayout();
            this.panel52.SuspendLayout();
            this.panelInvoiceTicketActions.SuspendLayout();
            this.panelManualProperties.SuspendLayout();
            this.panelIntermediateStatus.SuspendLayout();
            this.tabPridaVan.SuspendLayout();
            this.panelPridaVanProperties.SuspendLayout();
            this.pnlPridaVanActions.SuspendLayout();
            this.tabCustom.SuspendLayout();
            this.flowPanelCustom.SuspendLayout();
            this.panel45.SuspendLayout();
            this.panelQuickAccess.SuspendLayout();
            this.panelTabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelGlobal
            // 
            resources.ApplyResources(this.panelGlobal, "panelGlobal");
            this.panelGlobal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.panelGlobal.Controls.Add(this.panelView);
            this.panelGlobal.Controls.Add(this.panelLeft);
            this.panelGlobal.Name = "panelGlobal";
            // 
            // panelView
            // 
            resources.ApplyResources(this.panelView, "panelView");
            this.panelView.BackColor = System.Drawing.SystemColors.Window;
            this.panelView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelView.Controls.Add(this.pnlMainImageParent);
            this.panelView.Controls.Add(this.lbPageNum);
            this.panelView.Name = "panelView";
            // 
            // pnlMainImageParent
            // 
            this.pnlMainImageParent.AllowDrop = true;
            resources.ApplyResources(this.pnlMainImageParent, "pnlMainImageParent");
            this.pnlMainImageParent.BackColor = System.Drawing.Color.Transparent;
            this.pnlMainImageParent.Controls.Add(this.richTextBox1);
            this.pnlMainImageParent.Controls.Add(this.lngAnchorsLimitExceeded);
            this.pnlMainImageParent.Controls.Add(this.pWait);
            this.pnlMainImageParent.Controls.Add(this.groupBox1);
            this.pnlMainImageParent.Controls.Add(this.mainPicture);
            this.pnlMainImageParent.Name = "pnlMainImageParent";
            this.pnlMainImageParent.DragDrop += new System.Windows.Forms.DragEventHandler(this.panel2_DragDrop);
            this.pnlMainImageParent.DragEnter += new System.Windows.Forms.DragEventHandler(this.panelPreview_DragEnter);
            // 
            // richTextBox1
            // 
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            // 
            // lngAnchorsLimitExceeded
            // 
            resources.ApplyResources(this.lngAnchorsLimitExceeded, "lngAnchorsLimitExceeded");
            this.lngAnchorsLimitExceeded.Name = "lngAnchorsLimitExceeded";
            // 
            // pWait
            // 
            this.pWait.BackColor = System.Drawing.Color.White;
            this.pWait.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pWait.Controls.Add(this.lblUploadProgress);
            this.pWait.Controls.Add(this.pictureBox2);
            this.pWait.Controls.Add(this.lbSaveStatus);
            this.pWait.Controls.Add(this.label3);
            this.pWait.ForeColor = System.Drawing.Color.Teal;
            resources.ApplyResources(this.pWait, "pWait");
            this.pWait.Name = "pWait";
            // 
            // lblUploadProgress
            // 
            resources.ApplyResources(this.lblUploadProgress, "lblUploadProgress");
            this.lblUploadProgress.Name = "lblUploadProgress";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // lbSaveStatus
            // 
            resources.ApplyResources(this.lbSaveStatus, "lbSaveStatus");
            this.lbSaveStatus.ForeColor = System.Drawing.Color.Teal;
            this.lbSaveStatus.Name = "lbSaveStatus";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Teal;
            this.label3.Name = "label3";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lngOperationSuccess);
            this.groupBox1.Controls.Add(this.lngUnsavedWarning);
            this.groupBox1.Controls.Add(this.lngNoPages);
            this.groupBox1.Controls.Add(this.lblNoFrontalix);
            this.groupBox1.Controls.Add(this.lngErrorEmptyTemplate);
            this.groupBox1.Controls.Add(this.lngLoadZonePage);
            this.groupBox1.Controls.Add(this.lngBarcodeNotFound);
            this.groupBox1.Controls.Add(this.lngBarcodeValue);
            this.groupBox1.Controls.Add(this.lngLoadBarcodePage);
            this.groupBox1.Controls.Add(this.lngPageFrom);
            this.groupBox1.Controls.Add(this.lngSeparatorRecognition);
            this.groupBox1.Controls.Add(this.lngSavingFiles);
            this.groupBox1.Controls.Add(this.lngBarcodeRecognition);
            this.groupBox1.Controls.Add(this.lngApplicationNotFound);
            this.groupBox1.Controls.Add(this.lngOpenFile);
            this.groupBox1.Controls.Add(this.lngOf);
            this.groupBox1.Controls.Add(this.lngPage);
            this.groupBox1.Controls.Add(this.lngDeletePage);
            this.groupBox1.Controls.Add(this.lngQuickScanDir);
            this.groupBox1.Controls.Add(this.lngFileNotAdded);
            this.groupBox1.Controls.Add(this.lngLoad);
            this.groupBox1.Controls.Add(this.lngOCRFileNotExist);
            this.groupBox1.Controls.Add(this.lngRemovePage);
            this.groupBox1.Controls.Add(this.lngFrom);
            this.groupBox1.Controls.Add(this.lngPreparePage);
            this.groupBox1.Controls.Add(this.lngDocNotCreated);
            this.groupBox1.Controls.Add(this.lngOpen);
            this.groupBox1.Controls.Add(this.lngDocument);
            this.groupBox1.Controls.Add(this.lngDocsSaved);
            this.groupBox1.Controls.Add(this.lngribBtnSavePerPage2);
            this.groupBox1.Controls.Add(this.lngribBtnSave2);
            this.groupBox1.Controls.Add(this.lngribBtnQuickScan2);
            this.groupBox1.Controls.Add(this.lngribBtnScanPage2);
            this.groupBox1.Controls.Add(this.lngribBtnScan2);
            this.groupBox1.Controls.Add(this.lngOrbMenu);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lngOperationSuccess
            // 
            resources.ApplyResources(this.lngOperationSuccess, "lngOperationSuccess");
            this.lngOperationSuccess.Name = "lngOperationSuccess";
            // 
            // lngUnsavedWarning
            // 
            resources.ApplyResources(this.lngUnsavedWarning, "lngUnsavedWarning");
            this.lngUnsavedWarning.Name = "lngUnsavedWarning";
            // 
            // lngNoPages
            // 
            resources.ApplyResources(this.lngNoPages, "lngNoPages");
            this.lngNoPages.Name = "lngNoPages";
            // 
            // lblNoFrontalix
            // 
            resources.ApplyResources(this.lblNoFrontalix, "lblNoFrontalix");
            this.lblNoFrontalix.Name = "lblNoFrontalix";
            // 
            // lngErrorEmptyTemplate
            // 
            resources.ApplyResources(this.lngErrorEmptyTemplate, "lngErrorEmptyTemplate");
            this.lngErrorEmptyTemplate.Name = "lngErrorEmptyTemplate";
            // 
            // lngLoadZonePage
            // 
            resources.ApplyResources(this.lngLoadZonePage, "lngLoadZonePage");
            this.lngLoadZonePage.Name = "lngLoadZonePage";
            // 
            // lngBarcodeNotFound
            // 
            resources.ApplyResources(this.lngBarcodeNotFound, "lngBarcodeNotFound");
            this.lngBarcodeNotFound.Name = "lngBarcodeNotFound";
            // 
            // lngBarcodeValue
            // 
            resources.ApplyResources(this.lngBarcodeValue, "lngBarcodeValue");
            this.lngBarcodeValue.Name = "lngBarcodeValue";
            // 
            // lngLoadBarcodePage
            // 
            resources.ApplyResources(this.lngLoadBarcodePage, "lngLoadBarcodePage");
            this.lngLoadBarcodePage.Name = "lngLoadBarcodePage";
            // 
            // lngPageFrom
            // 
            resources.ApplyResources(this.lngPageFrom, "lngPageFrom");
            this.lngPageFrom.Name = "lngPageFrom";
            // 
            // lngSeparatorRecognition
            // 
            resources.ApplyResources(this.lngSeparatorRecognition, "lngSeparatorRecognition");
            this.lngSeparatorRecognition.Name = "lngSeparatorRecognition";
            // 
            // lngSavingFiles
            // 
            resources.ApplyResources(this.lngSavingFiles, "lngSavingFiles");
            this.lngSavingFiles.Name = "lngSavingFiles";
            // 
            // lngBarcodeRecognition
            // 
            resources.ApplyResources(this.lngBarcodeRecognition, "lngBarcodeRecognition");
            this.lngBarcodeRecognition.Name = "lngBarcodeRecognition";
            // 
            // lngApplicationNotFound
            // 
            resources.ApplyResources(this.lngApplicationNotFound, "lngApplicationNotFound");
            this.lngApplicationNotFound.Name = "lngApplicationNotFound";
            // 
            // lngOpenFile
            // 
            resources.ApplyResources(this.lngOpenFile, "lngOpenFile");
            this.lngOpenFile.Name = "lngOpenFile";
            // 
            // lngOf
            // 
            resources.ApplyResources(this.lngOf, "lngOf");
            this.lngOf.Name = "lngOf";
            // 
            // lngPage
            // 
            resources.ApplyResources(this.lngPage, "lngPage");
            this.lngPage.Name = "lngPage";
            // 
            // lngDeletePage
            // 
            resources.ApplyResources(this.lngDeletePage, "lngDeletePage");
            this.lngDeletePage.Name = "lngDeletePage";
            // 
            // lngQuickScanDir
            // 
            resources.ApplyResources(this.lngQuickScanDir, "lngQuickScanDir");
            this.lngQuickScanDir.Name = "lngQuickScanDir";
            // 
            // lngFileNotAdded
            // 
            resources.ApplyResources(this.lngFileNotAdded, "lngFileNotAdded");
            this.lngFileNotAdded.Name = "lngFileNotAdded";
            // 
            // lngLoad
            // 
            resources.ApplyResources(this.lngLoad, "lngLoad");
            this.lngLoad.Name = "lngLoad";
            // 
            // lngOCRFileNotExist
            // 
            resources.ApplyResources(this.lngOCRFileNotExist, "lngOCRFileNotExist");
            this.lngOCRFileNotExist.Name = "lngOCRFileNotExist";
            // 
            // lngRemovePage
            // 
            resources.ApplyResources(this.lngRemovePage, "lngRemovePage");
            this.lngRemovePage.Name = "lngRemovePage";
            // 
            // lngFrom
            // 
            resources.ApplyResources(this.lngFrom, "lngFrom");
            this.lngFrom.Name = "lngFrom";
            // 
            // lngPreparePage
            // 
            resources.ApplyResources(this.lngPreparePage, "lngPreparePage");
            this.lngPreparePage.Name = "lngPreparePage";
            // 
            // lngDocNotCreated
            // 
            resources.ApplyResources(this.lngDocNotCreated, "lngDocNotCreated");
            this.lngDocNotCreated.Name = "lngDocNotCreated";
            // 
            // lngOpen
            // 
            resources.ApplyResources(this.lngOpen, "lngOpen");
            this.lngOpen.Name = "lngOpen";
            // 
            // lngDocument
            // 
            resources.ApplyResources(this.lngDocument, "lngDocument");
            this.lngDocument.Name = "lngDocument";
            // 
            // lngDocsSaved
            // 
            resources.ApplyResources(this.lngDocsSaved, "lngDocsSaved");
            this.lngDocsSaved.Name = "lngDocsSaved";
            // 
            // lngribBtnSavePerPage2
            // 
            resources.ApplyResources(this.lngribBtnSavePerPage2, "lngribBtnSavePerPage2");
            this.lngribBtnSavePerPage2.Name = "lngribBtnSavePerPage2";
            // 
            // lngribBtnSave2
            // 
            resources.ApplyResources(this.lngribBtnSave2, "lngribBtnSave2");
            this.lngribBtnSave2.Name = "lngribBtnSave2";
            // 
            // lngribBtnQuickScan2
            // 
            resources.ApplyResources(this.lngribBtnQuickScan2, "lngribBtnQuickScan2");
            this.lngribBtnQuickScan2.Name = "lngribBtnQuickScan2";
            // 
            // lngribBtnScanPage2
            // 
            resources.ApplyResources(this.lngribBtnScanPage2, "lngribBtnScanPage2");
            this.lngribBtnScanPage2.Name = "lngribBtnScanPage2";
            // 
            // lngribBtnScan2
            // 
            resources.ApplyResources(this.lngribBtnScan2, "lngribBtnScan2");
            this.lngribBtnScan2.Name = "lngribBtnScan2";
            // 
            // lngOrbMenu
            // 
            resources.ApplyResources(this.lngOrbMenu, "lngOrbMenu");
            this.lngOrbMenu.Name = "lngOrbMenu";
            // 
            // mainPicture
            // 
            this.mainPicture.BackColor = System.Drawing.Color.Transparent;
            this.mainPicture.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.mainPicture, "mainPicture");
            this.mainPicture.Name = "mainPicture";
            this.mainPicture.TabStop = false;
            this.mainPicture.Click += new System.EventHandler(this.mainPicture_Click);
            // 
            // lbPageNum
            // 
            this.lbPageNum.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.lbPageNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lbPageNum, "lbPageNum");
            this.lbPageNum.Name = "lbPageNum";
            // 
            // panelLeft
            // 
            this.panelLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLeft.Controls.Add(this.panelPreview);
            this.panelLeft.Controls.Add(this.btnNextThumbnails);
            this.panelLeft.Controls.Add(this.btnPreviousThumbnails);
            resources.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Paint += new System.Windows.Forms.PaintEventHandler(this.panelLeft_Paint);
            // 
            // panelPreview
            // 
            this.panelPreview.AllowDrop = true;
            resources.ApplyResources(this.panelPreview, "panelPreview");
            this.panelPreview.BackColor = System.Drawing.SystemColors.Window;
            this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPreview.Name = "panelPreview";
            this.panelPreview.TabStop = true;
            this.panelPreview.DragDrop += new System.Windows.Forms.DragEventHandler(this.panelPreview_DragDrop);
            this.panelPreview.DragEnter += new System.Windows.Forms.DragEventHandler(this.panelPreview_DragEnter);
            // 
            // btnNextThumbnails
            // 
            resources.ApplyResources(this.btnNextThumbnails, "btnNextThumbnails");
            this.btnNextThumbnails.FlatAppearance.BorderSize = 0;
            this.btnNextThumbnails.Name = "btnNextThumbnails";
            this.btnNextThumbnails.UseVisualStyleBackColor = true;
            this.btnNextThumbnails.Click += new System.EventHandler(this.btnNextThumbnails_Click);
            // 
            // btnPreviousThumbnails
            // 
            resources.ApplyResources(this.btnPreviousThumbnails, "btnPreviousThumbnails");
            this.btnPreviousThumbnails.FlatAppearance.BorderSize = 0;
            this.btnPreviousThumbnails.Name = "btnPreviousThumbnails";
            this.btnPreviousThumbnails.UseVisualStyleBackColor = true;
            this.btnPreviousThumbnails.Click += new System.EventHandler(this.btnPreviousThumbnails_Click);
            // 
            // timerScanLauncher
            // 
            this.timerScanLauncher.Interval = 300;
            this.timerScanLauncher.Tick += new System.EventHandler(this.timerScanLauncher_Tick);
            // 
            // dlgOpenFile
            // 
            resources.ApplyResources(this.dlgOpenFile, "dlgOpenFile");
            this.dlgOpenFile.Multiselect = true;
            // 
            // dlgSaveFile
            // 
            this.dlgSaveFile.DefaultExt = "pdf";
            resources.ApplyResources(this.dlgSaveFile, "dlgSaveFile");
            // 
            // pnlSave1
            // 
            this.pnlSave1.Controls.Add(this.lblSaveSeparate);
            this.pnlSave1.Controls.Add(this.lblSaveSelected);
            this.pnlSave1.Controls.Add(this.cbSelectedPages);
            this.pnlSave1.Controls.Add(this.cbSeparatePage);
            this.pnlSave1.Controls.Add(this.lblSaveOptions);
            resources.ApplyResources(this.pnlSave1, "pnlSave1");
            this.pnlSave1.Name = "pnlSave1";
            // 
            // lblSaveSeparate
            // 
            resources.ApplyResources(this.lblSaveSeparate, "lblSaveSeparate");
            this.lblSaveSeparate.Name = "lblSaveSeparate";
            // 
            // lblSaveSelected
            // 
            resources.ApplyResources(this.lblSaveSelected, "lblSaveSelected");
            this.lblSaveSelected.Name = "lblSaveSelected";
            // 
            // cbSelectedPages
            // 
            resources.ApplyResources(this.cbSelectedPages, "cbSelectedPages");
            this.cbSelectedPages.Name = "cbSelectedPages";
            this.cbSelectedPages.UseVisualStyleBackColor = true;
            // 
            // cbSeparatePage
            // 
            resources.ApplyResources(this.cbSeparatePage, "cbSeparatePage");
            this.cbSeparatePage.Name = "cbSeparatePage";
            this.cbSeparatePage.UseVisualStyleBackColor = true;
            // 
            // lblSaveOptions
            // 
            resources.ApplyResources(this.lblSaveOptions, "lblSaveOptions");
            this.lblSaveOptions.Name = "lblSaveOptions";
            // 
            // timerBringToFront
            // 
            this.timerBringToFront.Interval = 500;
            this.timerBringToFront.Tick += new System.EventHandler(this.timerBringToFront_Tick);
            // 
            // timerPDFConverter
            // 
            this.timerPDFConverter.Interval = 500;
            this.timerPDFConverter.Tick += new System.EventHandler(this.timerPDFConverter_Tick);
            // 
            // mn0
            // 
            this.mn0.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mn0.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnMoveFirst,
            this.mnUp,
            this.mnDown,
            this.mnMoveLast,
            this.toolStripSeparator1,
            this.mnDelete});
            this.mn0.Name = "mn0";
            resources.ApplyResources(this.mn0, "mn0");
            this.mn0.Opening += new System.ComponentModel.CancelEventHandler(this.mn0_Opening);
            // 
            // mnMoveFirst
            // 
            this.mnMoveFirst.Name = "mnMoveFirst";
            resources.ApplyResources(this.mnMoveFirst, "mnMoveFirst");
            this.mnMoveFirst.Click += new System.EventHandler(this.mnMoveFirst_Click);
            // 
            // mnUp
            // 
            this.mnUp.Name = "mnUp";
            resources.ApplyResources(this.mnUp, "mnUp");
            this.mnUp.Click += new System.EventHandler(this.mnUp_Click);
            // 
            // mnDown
            // 
            this.mnDown.Name = "mnDown";
            resources.ApplyResources(this.mnDown, "mnDown");
            this.mnDown.Click += new System.EventHandler(this.mnDown_Click);
            // 
            // mnMoveLast
            // 
            this.mnMoveLast.Name = "mnMoveLast";
            resources.ApplyResources(this.mnMoveLast, "mnMoveLast");
            this.mnMoveLast.Click += new System.EventHandler(this.mnMoveLast_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mnDelete
            // 
            this.mnDelete.Name = "mnDelete";
            resources.ApplyResources(this.mnDelete, "mnDelete");
            this.mnDelete.Click += new System.EventHandler(this.mnDelete_Click);
            // 
            // timerQuickScanToSP
            // 
            this.timerQuickScanToSP.Tick += new System.EventHandler(this.timerQuickScanToSP_Tick);
            // 
            // pnlSave5
            // 
            resources.ApplyResources(this.pnlSave5, "pnlSave5");
            this.pnlSave5.Controls.Add(this.btnSaveSP);
            this.pnlSave5.Controls.Add(this.panel2);
            this.pnlSave5.Controls.Add(this.ribBtnSave5);
            this.pnlSave5.Name = "pnlSave5";
            // 
            // btnSaveSP
            // 
            this.btnSaveSP.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnSaveSP, "btnSaveSP");
            this.btnSaveSP.Image = global::VeldeRen.Properties.Resources.sp32;
            this.btnSaveSP.Name = "btnSaveSP";
            this.btnSaveSP.UseVisualStyleBackColor = true;
            this.btnSaveSP.Click += new System.EventHandler(this.ribBtnSaveToSP_Click);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // ribBtnSave5
            // 
            this.ribBtnSave5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnSave5, "ribBtnSave5");
            this.ribBtnSave5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ribBtnSave5.Image = global::VeldeRen.Properties.Resources.save321;
            this.ribBtnSave5.Name = "ribBtnSave5";
            this.ribBtnSave5.Tag = "";
            this.toolTipQuickAccess.SetToolTip(this.ribBtnSave5, resources.GetString("ribBtnSave5.ToolTip"));
            this.ribBtnSave5.UseVisualStyleBackColor = false;
            this.ribBtnSave5.Click += new System.EventHandler(this.ribBtnSave_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.pnlSave5);
            this.flowLayoutPanel1.Controls.Add(this.pnlOkCancel5);
            this.flowLayoutPanel1.Controls.Add(this.pnlScan5);
            this.flowLayoutPanel1.Controls.Add(this.pnlFileSystem5);
            this.flowLayoutPanel1.Controls.Add(this.pnlOCR5);
            this.flowLayoutPanel1.Controls.Add(this.panel10);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // pnlOkCancel5
            // 
            resources.ApplyResources(this.pnlOkCancel5, "pnlOkCancel5");
            this.pnlOkCancel5.Controls.Add(this.rbBtnCancel5);
            this.pnlOkCancel5.Controls.Add(this.panel3);
            this.pnlOkCancel5.Controls.Add(this.rbBtnOk5);
            this.pnlOkCancel5.Name = "pnlOkCancel5";
            // 
            // rbBtnCancel5
            // 
            this.rbBtnCancel5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.rbBtnCancel5, "rbBtnCancel5");
            this.rbBtnCancel5.Image = global::VeldeRen.Properties.Resources.cancel32;
            this.rbBtnCancel5.Name = "rbBtnCancel5";
            this.rbBtnCancel5.UseVisualStyleBackColor = true;
            this.rbBtnCancel5.Click += new System.EventHandler(this.rbBtnCancel_Click);
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // rbBtnOk5
            // 
            resources.ApplyResources(this.rbBtnOk5, "rbBtnOk5");
            this.rbBtnOk5.FlatAppearance.BorderSize = 0;
            this.rbBtnOk5.Image = global::VeldeRen.Properties.Resources.ok32;
            this.rbBtnOk5.Name = "rbBtnOk5";
            this.rbBtnOk5.Tag = "";
            this.rbBtnOk5.UseVisualStyleBackColor = true;
            this.rbBtnOk5.Click += new System.EventHandler(this.rbBtnOk_Click);
            // 
            // pnlScan5
            // 
            resources.ApplyResources(this.pnlScan5, "pnlScan5");
            this.pnlScan5.Controls.Add(this.ribBtnQuickScan5);
            this.pnlScan5.Controls.Add(this.ribBtnScanPage5);
            this.pnlScan5.Controls.Add(this.ribBtnScan5);
            this.pnlScan5.Controls.Add(this.panel4);
            this.pnlScan5.Name = "pnlScan5";
            // 
            // ribBtnQuickScan5
            // 
            this.ribBtnQuickScan5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnQuickScan5, "ribBtnQuickScan5");
            this.ribBtnQuickScan5.Image = global::VeldeRen.Properties.Resources.quicksave322;
            this.ribBtnQuickScan5.Name = "ribBtnQuickScan5";
            this.ribBtnQuickScan5.UseVisualStyleBackColor = true;
            this.ribBtnQuickScan5.Click += new System.EventHandler(this.ribBtnQuickScan_Click);
            // 
            // ribBtnScanPage5
            // 
            resources.ApplyResources(this.ribBtnScanPage5, "ribBtnScanPage5");
            this.ribBtnScanPage5.FlatAppearance.BorderSize = 0;
            this.ribBtnScanPage5.Image = global::VeldeRen.Properties.Resources.scan322;
            this.ribBtnScanPage5.Name = "ribBtnScanPage5";
            this.ribBtnScanPage5.UseVisualStyleBackColor = true;
            this.ribBtnScanPage5.Click += new System.EventHandler(this.ribBtnScanPage_Click);
            // 
            // ribBtnScan5
            // 
            this.ribBtnScan5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnScan5, "ribBtnScan5");
            this.ribBtnScan5.Image = global::VeldeRen.Properties.Resources.scan321;
            this.ribBtnScan5.Name = "ribBtnScan5";
            this.ribBtnScan5.UseVisualStyleBackColor = true;
            this.ribBtnScan5.Click += new System.EventHandler(this.ribBtnScan_Click);
            // 
            // panel4
            // 
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // pnlFileSystem5
            // 
            resources.ApplyResources(this.pnlFileSystem5, "pnlFileSystem5");
            this.pnlFileSystem5.Controls.Add(this.panel6);
            this.pnlFileSystem5.Controls.Add(this.ribBtnOpen5);
            this.pnlFileSystem5.Name = "pnlFileSystem5";
            // 
            // panel6
            // 
            this.panel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // ribBtnOpen5
            // 
            this.ribBtnOpen5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnOpen5, "ribBtnOpen5");
            this.ribBtnOpen5.Image = global::VeldeRen.Properties.Resources.load321;
            this.ribBtnOpen5.Name = "ribBtnOpen5";
            this.ribBtnOpen5.Tag = "";
            this.ribBtnOpen5.UseVisualStyleBackColor = true;
            this.ribBtnOpen5.Click += new System.EventHandler(this.ribBtnOpen_Click);
            // 
            // pnlOCR5
            // 
            resources.ApplyResources(this.pnlOCR5, "pnlOCR5");
            this.pnlOCR5.Controls.Add(this.ribOCRLanguage5);
            this.pnlOCR5.Controls.Add(this.rblblOCRLanguages5);
            this.pnlOCR5.Controls.Add(this.ribcbOCR5);
            this.pnlOCR5.Controls.Add(this.panel8);
            this.pnlOCR5.Name = "pnlOCR5";
            // 
            // ribOCRLanguage5
            // 
            this.ribOCRLanguage5.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.ribOCRLanguage5, "ribOCRLanguage5");
            this.ribOCRLanguage5.Image = global::VeldeRen.Properties.Resources.newfont;
            this.ribOCRLanguage5.Name = "ribOCRLanguage5";
            this.ribOCRLanguage5.Tag = "";
            this.ribOCRLanguage5.UseVisualStyleBackColor = true;
            this.ribOCRLanguage5.Click += new System.EventHandler(this.ribOCRLanguage_Click);
            // 
            // rblblOCRLanguages5
            // 
            resources.ApplyResources(this.rblblOCRLanguages5, "rblblOCRLanguages5");
            this.rblblOCRLanguages5.Name = "rblblOCRLanguages5";
            // 
            // ribcbOCR5
            // 
            resources.ApplyResources(this.ribcbOCR5, "ribcbOCR5");
            this.ribcbOCR5.Name = "ribcbOCR5";
            this.ribcbOCR5.UseVisualStyleBackColor = true;
            this.ribcbOCR5.CheckedChanged += new System.EventHandler(this.ribcbOCR_CheckBoxCheckChanged);
            // 
            // panel8
            // 
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.rbAISummary);
            this.panel10.Controls.Add(this.rbAIContent);
            this.panel10.Controls.Add(this.btnCustomSP);
            resources.ApplyResources(this.panel10, "panel10");
            this.panel10.Name = "panel10";
            this.panel10.Visible = false;
            // 
            // rbAISummary
            // 
            resources.ApplyResources(this.rbAISummary, "rbAISummary");
            this.rbAISummary.Checked = true;
            this.rbAISummary.Name = "rbAISummary";
            this.rbAISummary.TabStop = true;
            this.rbAISummary.Tag = "rbAI";
            this.rbAISummary.UseVisualStyleBackColor = true;
            // 
            // rbAIContent
            // 
            resources.ApplyResources(this.rbAIContent, "rbAIContent");
            this.rbAIContent.Name = "rbAIContent";
            this.rbAIContent.TabStop = true;
            this.rbAIContent.Tag = "rbAI";
            this.rbAIContent.UseVisualStyleBackColor = true;
            // 
            // btnCustomSP
            // 
            this.btnCustomSP.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnCustomSP, "btnCustomSP");
            this.btnCustomSP.Image = global::VeldeRen.Properties.Resources.spcontent3;
            this.btnCustomSP.Name = "btnCustomSP";
            this.btnCustomSP.Tag = "";
            this.btnCustomSP.UseVisualStyleBackColor = true;
            this.btnCustomSP.Click += new System.EventHandler(this.btnCustomSP_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.panel5);
            this.panel1.Controls.Add(this.ribBtnSettings5);
            this.panel1.Name = "panel1";
            // 
            // panel5
            // 
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // ribBtnSettings5
            // 
            this.ribBtnSettings5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnSettings5, "ribBtnSettings5");
            this.ribBtnSettings5.Image = global::VeldeRen.Properties.Resources.settings321;
            this.ribBtnSettings5.Name = "ribBtnSettings5";
            this.ribBtnSettings5.Tag = "";
            this.ribBtnSettings5.UseVisualStyleBackColor = true;
            this.ribBtnSettings5.Click += new System.EventHandler(this.ribBtnSettings_Click);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabHome5);
            this.tabControlMain.Controls.Add(this.tabImages5);
            this.tabControlMain.Controls.Add(this.tabZones5);
            this.tabControlMain.Controls.Add(this.tabOCRZones5);
            this.tabControlMain.Controls.Add(this.tabTrial5);
            this.tabControlMain.Controls.Add(this.tabInvoiceTickets);
            this.tabControlMain.Controls.Add(this.tabPridaVan);
            this.tabControlMain.Controls.Add(this.tabCustom);
            resources.ApplyResources(this.tabControlMain, "tabControlMain");
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.tabControlMain_SelectedIndexChanged);
            // 
            // tabHome5
            // 
            this.tabHome5.BackColor = System.Drawing.SystemColors.Window;
            this.tabHome5.Controls.Add(this.flowLayoutPanel1);
            resources.ApplyResources(this.tabHome5, "tabHome5");
            this.tabHome5.Name = "tabHome5";
            // 
            // tabImages5
            // 
            this.tabImages5.BackColor = System.Drawing.SystemColors.Window;
            this.tabImages5.Controls.Add(this.flowLayoutPanel2);
            resources.ApplyResources(this.tabImages5, "tabImages5");
            this.tabImages5.Name = "tabImages5";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel2.Controls.Add(this.pnlNavigation5);
            this.flowLayoutPanel2.Controls.Add(this.panelDeleteAll);
            this.flowLayoutPanel2.Controls.Add(this.pnlCurrentPage5);
            this.flowLayoutPanel2.Controls.Add(this.panel14);
            this.flowLayoutPanel2.Controls.Add(this.panel18);
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // pnlNavigation5
            // 
            resources.ApplyResources(this.pnlNavigation5, "pnlNavigation5");
            this.pnlNavigation5.Controls.Add(this.ribBtnRight5);
            this.pnlNavigation5.Controls.Add(this.panel9);
            this.pnlNavigation5.Controls.Add(this.ribBtnLeft5);
            this.pnlNavigation5.Name = "pnlNavigation5";
            // 
            // ribBtnRight5
            // 
            resources.ApplyResources(this.ribBtnRight5, "ribBtnRight5");
            this.ribBtnRight5.FlatAppearance.BorderSize = 0;
            this.ribBtnRight5.Name = "ribBtnRight5";
            this.ribBtnRight5.UseVisualStyleBackColor = true;
            this.ribBtnRight5.Click += new System.EventHandler(this.ribBtnRight_Click);
            // 
            // panel9
            // 
            this.panel9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // ribBtnLeft5
            // 
            resources.ApplyResources(this.ribBtnLeft5, "ribBtnLeft5");
            this.ribBtnLeft5.FlatAppearance.BorderSize = 0;
            this.ribBtnLeft5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ribBtnLeft5.Name = "ribBtnLeft5";
            this.ribBtnLeft5.Tag = "";
            this.ribBtnLeft5.UseVisualStyleBackColor = false;
            this.ribBtnLeft5.Click += new System.EventHandler(this.ribBtnLeft_Click);
            // 
            // panelDeleteAll
            // 
            resources.ApplyResources(this.panelDeleteAll, "panelDeleteAll");
            this.panelDeleteAll.Controls.Add(this.panel11);
            this.panelDeleteAll.Controls.Add(this.ribBtnClear5);
            this.panelDeleteAll.Name = "panelDeleteAll";
            // 
            // panel11
            // 
            this.panel11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel11, "panel11");
            this.panel11.Name = "panel11";
            // 
            // ribBtnClear5
            // 
            resources.ApplyResources(this.ribBtnClear5, "ribBtnClear5");
            this.ribBtnClear5.FlatAppearance.BorderSize = 0;
            this.ribBtnClear5.Image = global::VeldeRen.Properties.Resources.delall;
            this.ribBtnClear5.Name = "ribBtnClear5";
            this.ribBtnClear5.Tag = "";
            this.ribBtnClear5.UseVisualStyleBackColor = true;
            this.ribBtnClear5.Click += new System.EventHandler(this.ribBtnClear_Click);
            // 
            // pnlCurrentPage5
            // 
            resources.ApplyResources(this.pnlCurrentPage5, "pnlCurrentPage5");
            this.pnlCurrentPage5.Controls.Add(this.ribBtnZoomOut5);
            this.pnlCurrentPage5.Controls.Add(this.ribBtnZoomIn5);
            this.pnlCurrentPage5.Controls.Add(this.panel12);
            this.pnlCurrentPage5.Controls.Add(this.panel7);
            this.pnlCurrentPage5.Controls.Add(this.ribudZoom5);
            this.pnlCurrentPage5.Controls.Add(this.ribBtnDelete5);
            this.pnlCurrentPage5.Controls.Add(this.ribBtnRotate5);
            this.pnlCurrentPage5.Controls.Add(this.panel13);
            this.pnlCurrentPage5.Name = "pnlCurrentPage5";
            // 
            // ribBtnZoomOut5
            // 
            resources.ApplyResources(this.ribBtnZoomOut5, "ribBtnZoomOut5");
            this.ribBtnZoomOut5.FlatAppearance.BorderSize = 0;
            this.ribBtnZoomOut5.Image = global::VeldeRen.Properties.Resources.zoomout24;
            this.ribBtnZoomOut5.Name = "ribBtnZoomOut5";
            this.ribBtnZoomOut5.Tag = "";
            this.ribBtnZoomOut5.UseVisualStyleBackColor = true;
            this.ribBtnZoomOut5.Click += new System.EventHandler(this.ribBtnZoomOut_Click);
            // 
            // ribBtnZoomIn5
            // 
            resources.ApplyResources(this.ribBtnZoomIn5, "ribBtnZoomIn5");
            this.ribBtnZoomIn5.FlatAppearance.BorderSize = 0;
            this.ribBtnZoomIn5.Image = global::VeldeRen.Properties.Resources.zoomin24;
            this.ribBtnZoomIn5.Name = "ribBtnZoomIn5";
            this.ribBtnZoomIn5.Tag = "";
            this.ribBtnZoomIn5.UseVisualStyleBackColor = true;
            this.ribBtnZoomIn5.Click += new System.EventHandler(this.ribBtnZoomIn_Click);
            // 
            // panel12
            // 
            this.panel12.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel12, "panel12");
            this.panel12.Name = "panel12";
            // 
            // panel7
            // 
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // ribudZoom5
            // 
            this.ribudZoom5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.ribudZoom5, "ribudZoom5");
            this.ribudZoom5.Increment = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.ribudZoom5.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.ribudZoom5.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.ribudZoom5.Name = "ribudZoom5";
            this.ribudZoom5.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.ribudZoom5.ValueChanged += new System.EventHandler(this.ribudZoom5_ValueChanged);
            // 
            // ribBtnDelete5
            // 
            resources.ApplyResources(this.ribBtnDelete5, "ribBtnDelete5");
            this.ribBtnDelete5.FlatAppearance.BorderSize = 0;
            this.ribBtnDelete5.Image = global::VeldeRen.Properties.Resources.delpage;
            this.ribBtnDelete5.Name = "ribBtnDelete5";
            this.ribBtnDelete5.UseVisualStyleBackColor = true;
            this.ribBtnDelete5.Click += new System.EventHandler(this.ribBtnDelete_Click);
            // 
            // ribBtnRotate5
            // 
            resources.ApplyResources(this.ribBtnRotate5, "ribBtnRotate5");
            this.ribBtnRotate5.FlatAppearance.BorderSize = 0;
            this.ribBtnRotate5.Image = global::VeldeRen.Properties.Resources.rotate;
            this.ribBtnRotate5.Name = "ribBtnRotate5";
            this.ribBtnRotate5.UseVisualStyleBackColor = true;
            this.ribBtnRotate5.Click += new System.EventHandler(this.ribBtnRotate_Click);
            // 
            // panel13
            // 
            this.panel13.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel13, "panel13");
            this.panel13.Name = "panel13";
            // 
            // panel14
            // 
            resources.ApplyResources(this.panel14, "panel14");
            this.panel14.Controls.Add(this.panel15);
            this.panel14.Name = "panel14";
            // 
            // panel15
            // 
            this.panel15.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel15, "panel15");
            this.panel15.Name = "panel15";
            // 
            // panel18
            // 
            resources.ApplyResources(this.panel18, "panel18");
            this.panel18.Controls.Add(this.panel19);
            this.panel18.Name = "panel18";
            // 
            // panel19
            // 
            this.panel19.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel19, "panel19");
            this.panel19.Name = "panel19";
            // 
            // tabZones5
            // 
            this.tabZones5.BackColor = System.Drawing.SystemColors.Window;
            this.tabZones5.Controls.Add(this.flowLayoutPanel3);
            resources.ApplyResources(this.tabZones5, "tabZones5");
            this.tabZones5.Name = "tabZones5";
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.panel20);
            this.flowLayoutPanel3.Controls.Add(this.rbPanelBarcodeZones5);
            this.flowLayoutPanel3.Controls.Add(this.panel26);
            this.flowLayoutPanel3.Controls.Add(this.panel28);
            resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            // 
            // panel20
            // 
            resources.ApplyResources(this.panel20, "panel20");
            this.panel20.Controls.Add(this.panel21);
            this.panel20.Name = "panel20";
            // 
            // panel21
            // 
            this.panel21.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel21, "panel21");
            this.panel21.Name = "panel21";
            // 
            // rbPanelBarcodeZones5
            // 
            resources.ApplyResources(this.rbPanelBarcodeZones5, "rbPanelBarcodeZones5");
            this.rbPanelBarcodeZones5.Controls.Add(this.rbtnSaveZones5);
            this.rbPanelBarcodeZones5.Controls.Add(this.rbtnCancelZones5);
            this.rbPanelBarcodeZones5.Controls.Add(this.rbtnAddZone5);
            this.rbPanelBarcodeZones5.Controls.Add(this.panel25);
            this.rbPanelBarcodeZones5.Name = "rbPanelBarcodeZones5";
            // 
            // rbtnSaveZones5
            // 
            this.rbtnSaveZones5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.rbtnSaveZones5, "rbtnSaveZones5");
            this.rbtnSaveZones5.Image = global::VeldeRen.Properties.Resources.savebarcode;
            this.rbtnSaveZones5.Name = "rbtnSaveZones5";
            this.rbtnSaveZones5.UseVisualStyleBackColor = true;
            this.rbtnSaveZones5.Click += new System.EventHandler(this.rbtnSaveZones_Click);
            // 
            // rbtnCancelZones5
            // 
            this.rbtnCancelZones5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.rbtnCancelZones5, "rbtnCancelZones5");
            this.rbtnCancelZones5.Image = global::VeldeRen.Properties.Resources.cancel321;
            this.rbtnCancelZones5.Name = "rbtnCancelZones5";
            this.rbtnCancelZones5.UseVisualStyleBackColor = true;
            this.rbtnCancelZones5.Click += new System.EventHandler(this.rbtnCancelZones_Click);
            // 
            // rbtnAddZone5
            // 
            this.rbtnAddZone5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.rbtnAddZone5, "rbtnAddZone5");
            this.rbtnAddZone5.Image = global::VeldeRen.Properties.Resources.barcodezone;
            this.rbtnAddZone5.Name = "rbtnAddZone5";
            this.rbtnAddZone5.UseVisualStyleBackColor = true;
            this.rbtnAddZone5.Click += new System.EventHandler(this.rbtnAddZone_Click);
            // 
            // panel25
            // 
            this.panel25.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel25, "panel25");
            this.panel25.Name = "panel25";
            // 
            // panel26
            // 
            resources.ApplyResources(this.panel26, "panel26");
            this.panel26.Controls.Add(this.panel27);
            this.panel26.Name = "panel26";
            // 
            // panel27
            // 
            this.panel27.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel27, "panel27");
            this.panel27.Name = "panel27";
            // 
            // panel28
            // 
            resources.ApplyResources(this.panel28, "panel28");
            this.panel28.Controls.Add(this.panel29);
            this.panel28.Name = "panel28";
            // 
            // panel29
            // 
            this.panel29.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel29, "panel29");
            this.panel29.Name = "panel29";
            // 
            // tabOCRZones5
            // 
            this.tabOCRZones5.BackColor = System.Drawing.SystemColors.Window;
            this.tabOCRZones5.Controls.Add(this.flowLayoutPanel4);
            resources.ApplyResources(this.tabOCRZones5, "tabOCRZones5");
            this.tabOCRZones5.Name = "tabOCRZones5";
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.Controls.Add(this.panel16);
            this.flowLayoutPanel4.Controls.Add(this.rbPanelOCRZones5);
            this.flowLayoutPanel4.Controls.Add(this.rbPanelOCRControls5);
            this.flowLayoutPanel4.Controls.Add(this.panel24);
            this.flowLayoutPanel4.Controls.Add(this.panel31);
            this.flowLayoutPanel4.Controls.Add(this.panel35);
            resources.ApplyResources(this.flowLayoutPanel4, "flowLayoutPanel4");
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            // 
            // panel16
            // 
            resources.ApplyResources(this.panel16, "panel16");
            this.panel16.Controls.Add(this.panel17);
            this.panel16.Name = "panel16";
            // 
            // panel17
            // 
            this.panel17.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel17, "panel17");
            this.panel17.Name = "panel17";
            // 
            // rbPanelOCRZones5
            // 
            resources.ApplyResources(this.rbPanelOCRZones5, "rbPanelOCRZones5");
            this.rbPanelOCRZones5.Controls.Add(this.ribBtnSaveAsOCRTemplate5);
            this.rbPanelOCRZones5.Controls.Add(this.label1);
            this.rbPanelOCRZones5.Controls.Add(this.ribBtnLoadOCRTemplate5);
            this.rbPanelOCRZones5.Controls.Add(this.ribBtnSaveOCRTemplate5);
            this.rbPanelOCRZones5.Controls.Add(this.ribBtnOCRTemplates5);
            this.rbPanelOCRZones5.Controls.Add(this.panel23);
            this.rbPanelOCRZones5.Name = "rbPanelOCRZones5";
            // 
            // ribBtnSaveAsOCRTemplate5
            // 
            resources.ApplyResources(this.ribBtnSaveAsOCRTemplate5, "ribBtnSaveAsOCRTemplate5");
            this.ribBtnSaveAsOCRTemplate5.FlatAppearance.BorderSize = 0;
            this.ribBtnSaveAsOCRTemplate5.Image = global::VeldeRen.Properties.Resources.ocrsaveas;
            this.ribBtnSaveAsOCRTemplate5.Name = "ribBtnSaveAsOCRTemplate5";
            this.ribBtnSaveAsOCRTemplate5.UseVisualStyleBackColor = true;
            this.ribBtnSaveAsOCRTemplate5.Click += new System.EventHandler(this.ribBtnSaveOCRTemplate_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label1.Name = "label1";
            // 
            // ribBtnLoadOCRTemplate5
            // 
            this.ribBtnLoadOCRTemplate5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnLoadOCRTemplate5, "ribBtnLoadOCRTemplate5");
            this.ribBtnLoadOCRTemplate5.Image = global::VeldeRen.Properties.Resources.ocrload;
            this.ribBtnLoadOCRTemplate5.Name = "ribBtnLoadOCRTemplate5";
            this.ribBtnLoadOCRTemplate5.UseVisualStyleBackColor = true;
            this.ribBtnLoadOCRTemplate5.Click += new System.EventHandler(this.ribBtnLoadOCRTemplate_Click);
            // 
            // ribBtnSaveOCRTemplate5
            // 
            resources.ApplyResources(this.ribBtnSaveOCRTemplate5, "ribBtnSaveOCRTemplate5");
            this.ribBtnSaveOCRTemplate5.FlatAppearance.BorderSize = 0;
            this.ribBtnSaveOCRTemplate5.Image = global::VeldeRen.Properties.Resources.ocrsave;
            this.ribBtnSaveOCRTemplate5.Name = "ribBtnSaveOCRTemplate5";
            this.ribBtnSaveOCRTemplate5.UseVisualStyleBackColor = true;
            this.ribBtnSaveOCRTemplate5.Click += new System.EventHandler(this.ribBtnSaveOCRTemplate_Click);
            // 
            // ribBtnOCRTemplates5
            // 
            this.ribBtnOCRTemplates5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnOCRTemplates5, "ribBtnOCRTemplates5");
            this.ribBtnOCRTemplates5.Image = global::VeldeRen.Properties.Resources.ocrzones;
            this.ribBtnOCRTemplates5.Name = "ribBtnOCRTemplates5";
            this.ribBtnOCRTemplates5.UseVisualStyleBackColor = true;
            this.ribBtnOCRTemplates5.Click += new System.EventHandler(this.ribBtnOCRTemplates_Click);
            // 
            // panel23
            // 
            this.panel23.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel23, "panel23");
            this.panel23.Name = "panel23";
            // 
            // rbPanelOCRControls5
            // 
            resources.ApplyResources(this.rbPanelOCRControls5, "rbPanelOCRControls5");
            this.rbPanelOCRControls5.Controls.Add(this.ribBtnOCRSeparator5);
            this.rbPanelOCRControls5.Controls.Add(this.ribBtnOCRTemplateApplyToAll5);
            this.rbPanelOCRControls5.Controls.Add(this.panel34);
            this.rbPanelOCRControls5.Name = "rbPanelOCRControls5";
            // 
            // ribBtnOCRSeparator5
            // 
            this.ribBtnOCRSeparator5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnOCRSeparator5, "ribBtnOCRSeparator5");
            this.ribBtnOCRSeparator5.Image = global::VeldeRen.Properties.Resources.ocrseparators;
            this.ribBtnOCRSeparator5.Name = "ribBtnOCRSeparator5";
            this.ribBtnOCRSeparator5.UseVisualStyleBackColor = true;
            this.ribBtnOCRSeparator5.Click += new System.EventHandler(this.ribBtnOCRSeparator_Click);
            // 
            // ribBtnOCRTemplateApplyToAll5
            // 
            this.ribBtnOCRTemplateApplyToAll5.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.ribBtnOCRTemplateApplyToAll5, "ribBtnOCRTemplateApplyToAll5");
            this.ribBtnOCRTemplateApplyToAll5.Image = global::VeldeRen.Properties.Resources.ocrapply;
            this.ribBtnOCRTemplateApplyToAll5.Name = "ribBtnOCRTemplateApplyToAll5";
            this.ribBtnOCRTemplateApplyToAll5.UseVisualStyleBackColor = true;
            this.ribBtnOCRTemplateApplyToAll5.Click += new System.EventHandler(this.ribBtnOCRTemplateApplyToAll_Click);
            // 
            // panel34
            // 
            this.panel34.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel34, "panel34");
            this.panel34.Name = "panel34";
            // 
            // panel24
            // 
            resources.ApplyResources(this.panel24, "panel24");
            this.panel24.Controls.Add(this.panel30);
            this.panel24.Name = "panel24";
            // 
            // panel30
            // 
            this.panel30.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel30, "panel30");
            this.panel30.Name = "panel30";
            // 
            // panel31
            // 
            resources.ApplyResources(this.panel31, "panel31");
            this.panel31.Controls.Add(this.panel32);
            this.panel31.Name = "panel31";
            // 
            // panel32
            // 
            this.panel32.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel32, "panel32");
            this.panel32.Name = "panel32";
            // 
            // panel35
            // 
            resources.ApplyResources(this.panel35, "panel35");
            this.panel35.Controls.Add(this.ribBtnOCRAnchor5);
            this.panel35.Controls.Add(this.ribBtnOCRExpandProperties5);
            this.panel35.Controls.Add(this.panel36);
            this.panel35.Name = "panel35";
            // 
            // ribBtnOCRAnchor5
            // 
            resources.ApplyResources(this.ribBtnOCRAnchor5, "ribBtnOCRAnchor5");
            this.ribBtnOCRAnchor5.FlatAppearance.BorderSize = 0;
            this.ribBtnOCRAnchor5.Image = global::VeldeRen.Properties.Resources.anchor32;
            this.ribBtnOCRAnchor5.Name = "ribBtnOCRAnchor5";
            this.ribBtnOCRAnchor5.UseVisualStyleBackColor = true;
            this.ribBtnOCRAnchor5.Click += new System.EventHandler(this.ribBtnOCRAnchor_Click);
            // 
            // ribBtnOCRExpandProperties5
            // 
            resources.ApplyResources(this.ribBtnOCRExpandProperties5, "ribBtnOCRExpandProperties5");
            this.ribBtnOCRExpandProperties5.FlatAppearance.BorderSize = 0;
            this.ribBtnOCRExpandProperties5.Image = global::VeldeRen.Properties.Resources.properties32;
            this.ribBtnOCRExpandProperties5.Name = "ribBtnOCRExpandProperties5";
            this.ribBtnOCRExpandProperties5.UseVisualStyleBackColor = true;
            this.ribBtnOCRExpandProperties5.Click += new System.EventHandler(this.ribBtnOCRExpandProperties_Click);
            // 
            // panel36
            // 
            this.panel36.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel36, "panel36");
            this.panel36.Name = "panel36";
            // 
            // tabTrial5
            // 
            this.tabTrial5.BackColor = System.Drawing.SystemColors.Window;
            this.tabTrial5.Controls.Add(this.rbcbTrialPropertiesRecognition5);
            this.tabTrial5.Controls.Add(this.ribBtnTrialStandard5);
            this.tabTrial5.Controls.Add(this.ribBtnTrialPro5);
            resources.ApplyResources(this.tabTrial5, "tabTrial5");
            this.tabTrial5.Name = "tabTrial5";
            // 
            // rbcbTrialPropertiesRecognition5
            // 
            resources.ApplyResources(this.rbcbTrialPropertiesRecognition5, "rbcbTrialPropertiesRecognition5");
            this.rbcbTrialPropertiesRecognition5.Name = "rbcbTrialPropertiesRecognition5";
            this.rbcbTrialPropertiesRecognition5.UseVisualStyleBackColor = true;
            this.rbcbTrialPropertiesRecognition5.CheckedChanged += new System.EventHandler(this.rbcbTrialPropertiesRecognition_CheckBoxCheckChanged);
            // 
            // ribBtnTrialStandard5
            // 
            resources.ApplyResources(this.ribBtnTrialStandard5, "ribBtnTrialStandard5");
            this.ribBtnTrialStandard5.Name = "ribBtnTrialStandard5";
            this.ribBtnTrialStandard5.Tag = "tmode";
            this.ribBtnTrialStandard5.UseVisualStyleBackColor = true;
            this.ribBtnTrialStandard5.CheckedChanged += new System.EventHandler(this.ribBtnTrialPro5_CheckedChanged);
            // 
            // ribBtnTrialPro5
            // 
            resources.ApplyResources(this.ribBtnTrialPro5, "ribBtnTrialPro5");
            this.ribBtnTrialPro5.Checked = true;
            this.ribBtnTrialPro5.Name = "ribBtnTrialPro5";
            this.ribBtnTrialPro5.TabStop = true;
            this.ribBtnTrialPro5.Tag = "tmode";
            this.ribBtnTrialPro5.UseVisualStyleBackColor = true;
            this.ribBtnTrialPro5.CheckedChanged += new System.EventHandler(this.ribBtnTrialPro5_CheckedChanged);
            // 
            // tabInvoiceTickets
            // 
            this.tabInvoiceTickets.Controls.Add(this.panel106);
            resources.ApplyResources(this.tabInvoiceTickets, "tabInvoiceTickets");
            this.tabInvoiceTickets.Name = "tabInvoiceTickets";
            this.tabInvoiceTickets.UseVisualStyleBackColor = true;
            // 
            // panel106
            // 
            this.panel106.Controls.Add(this.panel39);
            this.panel106.Controls.Add(this.panel48);
            this.panel106.Controls.Add(this.panel50);
            this.panel106.Controls.Add(this.panel52);
            this.panel106.Controls.Add(this.panelInvoiceTicketActions);
            this.panel106.Controls.Add(this.panelManualProperties);
            this.panel106.Controls.Add(this.panelIntermediateStatus);
            resources.ApplyResources(this.panel106, "panel106");
            this.panel106.Name = "panel106";
            // 
            // panel39
            // 
            resources.ApplyResources(this.panel39, "panel39");
            this.panel39.Controls.Add(this.panel47);
            this.panel39.Name = "panel39";
            // 
            // panel47
            // 
            this.panel47.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel47, "panel47");
            this.panel47.Name = "panel47";
            // 
            // panel48
            // 
            resources.ApplyResources(this.panel48, "panel48");
            this.panel48.Controls.Add(this.btnZoneRecognitionInvoices);
            this.panel48.Controls.Add(this.btnZoneRecognitionTickets);
            this.panel48.Controls.Add(this.btnIntermediate);
            this.panel48.Controls.Add(this.btnSelectInvoiceCSV);
            this.panel48.Name = "panel48";
            // 
            // btnZoneRecognitionInvoices
            // 
            resources.ApplyResources(this.btnZoneRecognitionInvoices, "btnZoneRecognitionInvoices");
            this.btnZoneRecognitionInvoices.FlatAppearance.BorderSize = 0;
            this.btnZoneRecognitionInvoices.Image = global::VeldeRen.Properties.Resources.zonerecognitioninv;
            this.btnZoneRecognitionInvoices.Name = "btnZoneRecognitionInvoices";
            this.btnZoneRecognitionInvoices.UseVisualStyleBackColor = true;
            this.btnZoneRecognitionInvoices.Click += new System.EventHandler(this.btnZoneRecognitionInvoices_Click);
            // 
            // btnZoneRecognitionTickets
            // 
            resources.ApplyResources(this.btnZoneRecognitionTickets, "btnZoneRecognitionTickets");
            this.btnZoneRecognitionTickets.FlatAppearance.BorderSize = 0;
            this.btnZoneRecognitionTickets.Image = global::VeldeRen.Properties.Resources.zonerecognition;
            this.btnZoneRecognitionTickets.Name = "btnZoneRecognitionTickets";
            this.btnZoneRecognitionTickets.UseVisualStyleBackColor = true;
            this.btnZoneRecognitionTickets.Click += new System.EventHandler(this.btnZoneRecognition_Click);
            // 
            // btnIntermediate
            // 
            this.btnIntermediate.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnIntermediate, "btnIntermediate");
            this.btnIntermediate.Image = global::VeldeRen.Properties.Resources.scan322;
            this.btnIntermediate.Name = "btnIntermediate";
            this.btnIntermediate.UseVisualStyleBackColor = true;
            this.btnIntermediate.Click += new System.EventHandler(this.btnIntermediate_Click);
            // 
            // btnSelectInvoiceCSV
            // 
            this.btnSelectInvoiceCSV.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnSelectInvoiceCSV, "btnSelectInvoiceCSV");
            this.btnSelectInvoiceCSV.Image = global::VeldeRen.Properties.Resources.load321;
            this.btnSelectInvoiceCSV.Name = "btnSelectInvoiceCSV";
            this.btnSelectInvoiceCSV.UseVisualStyleBackColor = true;
            this.btnSelectInvoiceCSV.Click += new System.EventHandler(this.btnSelectInvoiceCSV_Click);
            // 
            // panel50
            // 
            resources.ApplyResources(this.panel50, "panel50");
            this.panel50.Controls.Add(this.panel51);
            this.panel50.Name = "panel50";
            // 
            // panel51
            // 
            this.panel51.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel51, "panel51");
            this.panel51.Name = "panel51";
            // 
            // panel52
            // 
            resources.ApplyResources(this.panel52, "panel52");
            this.panel52.Controls.Add(this.panel53);
            this.panel52.Name = "panel52";
            // 
            // panel53
            // 
            this.panel53.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel53, "panel53");
            this.panel53.Name = "panel53";
            // 
            // panelInvoiceTicketActions
            // 
            resources.ApplyResources(this.panelInvoiceTicketActions, "panelInvoiceTicketActions");
            this.panelInvoiceTicketActions.Controls.Add(this.btnInvTicketsCombineSave);
            this.panelInvoiceTicketActions.Controls.Add(this.btnLoadInvoices);
            this.panelInvoiceTicketActions.Controls.Add(this.btnLoadTickets);
            this.panelInvoiceTicketActions.Controls.Add(this.panel55);
            this.panelInvoiceTicketActions.Name = "panelInvoiceTicketActions";
            // 
            // btnInvTicketsCombineSave
            // 
            this.btnInvTicketsCombineSave.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnInvTicketsCombineSave, "btnInvTicketsCombineSave");
            this.btnInvTicketsCombineSave.Image = global::VeldeRen.Properties.Resources.invticketsave;
            this.btnInvTicketsCombineSave.Name = "btnInvTicketsCombineSave";
            this.btnInvTicketsCombineSave.UseVisualStyleBackColor = true;
            this.btnInvTicketsCombineSave.Click += new System.EventHandler(this.btnInvTicketsCombineSave_Click);
            // 
            // btnLoadInvoices
            // 
            this.btnLoadInvoices.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnLoadInvoices, "btnLoadInvoices");
            this.btnLoadInvoices.Image = global::VeldeRen.Properties.Resources.invoices;
            this.btnLoadInvoices.Name = "btnLoadInvoices";
            this.btnLoadInvoices.UseVisualStyleBackColor = true;
            this.btnLoadInvoices.Click += new System.EventHandler(this.btnLoadInvoices_Click);
            // 
            // btnLoadTickets
            // 
            this.btnLoadTickets.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnLoadTickets, "btnLoadTickets");
            this.btnLoadTickets.Image = global::VeldeRen.Properties.Resources.tickets;
            this.btnLoadTickets.Name = "btnLoadTickets";
            this.btnLoadTickets.UseVisualStyleBackColor = true;
            this.btnLoadTickets.Click += new System.EventHandler(this.btnLoadTickets_Click);
            // 
            // panel55
            // 
            this.panel55.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel55, "panel55");
            this.panel55.Name = "panel55";
            // 
            // panelManualProperties
            // 
            this.panelManualProperties.Controls.Add(this.btnSaveInvTicketNumber);
            this.panelManualProperties.Controls.Add(this.cbInvoiceNo);
            this.panelManualProperties.Controls.Add(this.lblInvoiceOrTicket);
            this.panelManualProperties.Controls.Add(this.label7);
            resources.ApplyResources(this.panelManualProperties, "panelManualProperties");
            this.panelManualProperties.Name = "panelManualProperties";
            // 
            // btnSaveInvTicketNumber
            // 
            this.btnSaveInvTicketNumber.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnSaveInvTicketNumber, "btnSaveInvTicketNumber");
            this.btnSaveInvTicketNumber.Image = global::VeldeRen.Properties.Resources.ok32;
            this.btnSaveInvTicketNumber.Name = "btnSaveInvTicketNumber";
            this.btnSaveInvTicketNumber.UseVisualStyleBackColor = true;
            this.btnSaveInvTicketNumber.Click += new System.EventHandler(this.btnSaveInvTicketNumber_Click);
            // 
            // cbInvoiceNo
            // 
            this.cbInvoiceNo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cbInvoiceNo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbInvoiceNo.FormattingEnabled = true;
            resources.ApplyResources(this.cbInvoiceNo, "cbInvoiceNo");
            this.cbInvoiceNo.Name = "cbInvoiceNo";
            // 
            // lblInvoiceOrTicket
            // 
            resources.ApplyResources(this.lblInvoiceOrTicket, "lblInvoiceOrTicket");
            this.lblInvoiceOrTicket.Name = "lblInvoiceOrTicket";
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.DarkRed;
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Name = "label7";
            // 
            // panelIntermediateStatus
            // 
            this.panelIntermediateStatus.Controls.Add(this.cbTwoTickets);
            this.panelIntermediateStatus.Controls.Add(this.cbInvoiceUseZoneRecognition);
            this.panelIntermediateStatus.Controls.Add(this.lblInvoiceCount);
            this.panelIntermediateStatus.Controls.Add(this.lblTicketsCount);
            this.panelIntermediateStatus.Controls.Add(this.label9);
            this.panelIntermediateStatus.Controls.Add(this.label8);
            this.panelIntermediateStatus.Controls.Add(this.label6);
            resources.ApplyResources(this.panelIntermediateStatus, "panelIntermediateStatus");
            this.panelIntermediateStatus.Name = "panelIntermediateStatus";
            // 
            // cbTwoTickets
            // 
            resources.ApplyResources(this.cbTwoTickets, "cbTwoTickets");
            this.cbTwoTickets.Checked = true;
            this.cbTwoTickets.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTwoTickets.Name = "cbTwoTickets";
            this.cbTwoTickets.UseVisualStyleBackColor = true;
            // 
            // cbInvoiceUseZoneRecognition
            // 
            resources.ApplyResources(this.cbInvoiceUseZoneRecognition, "cbInvoiceUseZoneRecognition");
            this.cbInvoiceUseZoneRecognition.Name = "cbInvoiceUseZoneRecognition";
            this.cbInvoiceUseZoneRecognition.UseVisualStyleBackColor = true;
            this.cbInvoiceUseZoneRecognition.CheckStateChanged += new System.EventHandler(this.cbInvoiceUseDigitsRecognition_CheckStateChanged);
            // 
            // lblInvoiceCount
            // 
            resources.ApplyResources(this.lblInvoiceCount, "lblInvoiceCount");
            this.lblInvoiceCount.Name = "lblInvoiceCount";
            // 
            // lblTicketsCount
            // 
            resources.ApplyResources(this.lblTicketsCount, "lblTicketsCount");
            this.lblTicketsCount.Name = "lblTicketsCount";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tabPridaVan
            // 
            this.tabPridaVan.Controls.Add(this.panelPridaVanProperties);
            this.tabPridaVan.Controls.Add(this.pnlPridaVanActions);
            resources.ApplyResources(this.tabPridaVan, "tabPridaVan");
            this.tabPridaVan.Name = "tabPridaVan";
            this.tabPridaVan.UseVisualStyleBackColor = true;
            // 
            // panelPridaVanProperties
            // 
            this.panelPridaVanProperties.Controls.Add(this.btnSavePridaVanValue);
            this.panelPridaVanProperties.Controls.Add(this.cbPridaVanValues);
            this.panelPridaVanProperties.Controls.Add(this.label10);
            this.panelPridaVanProperties.Controls.Add(this.label11);
            resources.ApplyResources(this.panelPridaVanProperties, "panelPridaVanProperties");
            this.panelPridaVanProperties.Name = "panelPridaVanProperties";
            // 
            // btnSavePridaVanValue
            // 
            this.btnSavePridaVanValue.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnSavePridaVanValue, "btnSavePridaVanValue");
            this.btnSavePridaVanValue.Image = global::VeldeRen.Properties.Resources.ok32;
            this.btnSavePridaVanValue.Name = "btnSavePridaVanValue";
            this.btnSavePridaVanValue.UseVisualStyleBackColor = true;
            this.btnSavePridaVanValue.Click += new System.EventHandler(this.btnSavePridaVanValue_Click);
            // 
            // cbPridaVanValues
            // 
            this.cbPridaVanValues.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cbPridaVanValues.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbPridaVanValues.FormattingEnabled = true;
            resources.ApplyResources(this.cbPridaVanValues, "cbPridaVanValues");
            this.cbPridaVanValues.Name = "cbPridaVanValues";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            this.label11.BackColor = System.Drawing.Color.DarkRed;
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.White;
            this.label11.Name = "label11";
            // 
            // pnlPridaVanActions
            // 
            resources.ApplyResources(this.pnlPridaVanActions, "pnlPridaVanActions");
            this.pnlPridaVanActions.Controls.Add(this.cbPridaVanLog);
            this.pnlPridaVanActions.Controls.Add(this.btnPridaVanCombineAndSave);
            this.pnlPridaVanActions.Controls.Add(this.btnPridaVanRecognize);
            this.pnlPridaVanActions.Controls.Add(this.panel56);
            this.pnlPridaVanActions.Name = "pnlPridaVanActions";
            // 
            // cbPridaVanLog
            // 
            resources.ApplyResources(this.cbPridaVanLog, "cbPridaVanLog");
            this.cbPridaVanLog.Name = "cbPridaVanLog";
            this.cbPridaVanLog.UseVisualStyleBackColor = true;
            // 
            // btnPridaVanCombineAndSave
            // 
            this.btnPridaVanCombineAndSave.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnPridaVanCombineAndSave, "btnPridaVanCombineAndSave");
            this.btnPridaVanCombineAndSave.Image = global::VeldeRen.Properties.Resources.invticketsave;
            this.btnPridaVanCombineAndSave.Name = "btnPridaVanCombineAndSave";
            this.btnPridaVanCombineAndSave.UseVisualStyleBackColor = true;
            this.btnPridaVanCombineAndSave.Click += new System.EventHandler(this.btnPridaVanCombineAndSave_Click);
            // 
            // btnPridaVanRecognize
            // 
            this.btnPridaVanRecognize.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnPridaVanRecognize, "btnPridaVanRecognize");
            this.btnPridaVanRecognize.Image = global::VeldeRen.Properties.Resources.tickets;
            this.btnPridaVanRecognize.Name = "btnPridaVanRecognize";
            this.btnPridaVanRecognize.UseVisualStyleBackColor = true;
            this.btnPridaVanRecognize.Click += new System.EventHandler(this.btnPridaVanRecognize_Click);
            // 
            // panel56
            // 
            this.panel56.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel56, "panel56");
            this.panel56.Name = "panel56";
            // 
            // tabCustom
            // 
            this.tabCustom.Controls.Add(this.flowPanelCustom);
            resources.ApplyResources(this.tabCustom, "tabCustom");
            this.tabCustom.Name = "tabCustom";
            this.tabCustom.UseVisualStyleBackColor = true;
            // 
            // flowPanelCustom
            // 
            this.flowPanelCustom.BackColor = System.Drawing.Color.Transparent;
            this.flowPanelCustom.Controls.Add(this.panel45);
            resources.ApplyResources(this.flowPanelCustom, "flowPanelCustom");
            this.flowPanelCustom.Name = "flowPanelCustom";
            // 
            // panel45
            // 
            resources.ApplyResources(this.panel45, "panel45");
            this.panel45.Controls.Add(this.panel46);
            this.panel45.Name = "panel45";
            // 
            // panel46
            // 
            this.panel46.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel46, "panel46");
            this.panel46.Name = "panel46";
            // 
            // panelQuickAccess
            // 
            this.panelQuickAccess.Controls.Add(this.ribBtnOpen35);
            this.panelQuickAccess.Controls.Add(this.ribBtnScan35);
            this.panelQuickAccess.Controls.Add(this.ribBtnSave35);
            resources.ApplyResources(this.panelQuickAccess, "panelQuickAccess");
            this.panelQuickAccess.Name = "panelQuickAccess";
            // 
            // ribBtnOpen35
            // 
            resources.ApplyResources(this.ribBtnOpen35, "ribBtnOpen35");
            this.ribBtnOpen35.FlatAppearance.BorderSize = 0;
            this.ribBtnOpen35.Image = global::VeldeRen.Properties.Resources.load20;
            this.ribBtnOpen35.Name = "ribBtnOpen35";
            this.toolTipQuickAccess.SetToolTip(this.ribBtnOpen35, resources.GetString("ribBtnOpen35.ToolTip"));
            this.ribBtnOpen35.UseVisualStyleBackColor = true;
            this.ribBtnOpen35.Click += new System.EventHandler(this.ribBtnOpen_Click);
            // 
            // ribBtnScan35
            // 
            resources.ApplyResources(this.ribBtnScan35, "ribBtnScan35");
            this.ribBtnScan35.FlatAppearance.BorderSize = 0;
            this.ribBtnScan35.Image = global::VeldeRen.Properties.Resources.scan20;
            this.ribBtnScan35.Name = "ribBtnScan35";
            this.toolTipQuickAccess.SetToolTip(this.ribBtnScan35, resources.GetString("ribBtnScan35.ToolTip"));
            this.ribBtnScan35.UseVisualStyleBackColor = true;
            this.ribBtnScan35.Click += new System.EventHandler(this.ribBtnScan_Click);
            // 
            // ribBtnSave35
            // 
            resources.ApplyResources(this.ribBtnSave35, "ribBtnSave35");
            this.ribBtnSave35.FlatAppearance.BorderSize = 0;
            this.ribBtnSave35.Image = global::VeldeRen.Properties.Resources.save16;
            this.ribBtnSave35.Name = "ribBtnSave35";
            this.toolTipQuickAccess.SetToolTip(this.ribBtnSave35, resources.GetString("ribBtnSave35.ToolTip"));
            this.ribBtnSave35.UseVisualStyleBackColor = true;
            this.ribBtnSave35.Click += new System.EventHandler(this.ribBtnSave_Click);
            // 
            // panelTabs
            // 
            this.panelTabs.Controls.Add(this.tabControlMain);
            this.panelTabs.Controls.Add(this.pnlSave1);
            resources.ApplyResources(this.panelTabs, "panelTabs");
            this.panelTabs.Name = "panelTabs";
            // 
            // dlgSelectCSV
            // 
            resources.ApplyResources(this.dlgSelectCSV, "dlgSelectCSV");
            // 
            // dlgFolderInvTck
            // 
            resources.ApplyResources(this.dlgFolderInvTck, "dlgFolderInvTck");
            // 
            // frmScan
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panelTabs);
            this.Controls.Add(this.panelQuickAccess);
            this.Controls.Add(this.panelGlobal);
            this.KeyPreview = true;
            this.Name = "frmScan";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmScan_FormClosing);
            this.Load += new System.EventHandler(this.frmScan_Load);
            this.panelGlobal.ResumeLayout(false);
            this.panelView.ResumeLayout(false);
            this.pnlMainImageParent.ResumeLayout(false);
            this.pnlMainImageParent.PerformLayout();
            this.pWait.ResumeLayout(false);
            this.pWait.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainPicture)).EndInit();
            this.panelLeft.ResumeLayout(false);
            this.pnlSave1.ResumeLayout(false);
            this.pnlSave1.PerformLayout();
            this.mn0.ResumeLayout(false);
            this.pnlSave5.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnlOkCancel5.ResumeLayout(false);
            this.pnlScan5.ResumeLayout(false);
            this.pnlFileSystem5.ResumeLayout(false);
            this.pnlOCR5.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.tabControlMain.ResumeLayout(false);
            this.tabHome5.ResumeLayout(false);
            this.tabImages5.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.pnlNavigation5.ResumeLayout(false);
            this.panelDeleteAll.ResumeLayout(false);
            this.pnlCurrentPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ribudZoom5)).EndInit();
            this.panel14.ResumeLayout(false);
            this.panel18.ResumeLayout(false);
            this.tabZones5.ResumeLayout(false);
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.panel20.ResumeLayout(false);
            this.rbPanelBarcodeZones5.ResumeLayout(false);
            this.panel26.ResumeLayout(false);
            this.panel28.ResumeLayout(false);
            this.tabOCRZones5.ResumeLayout(false);
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.panel16.ResumeLayout(false);
            this.rbPanelOCRZones5.ResumeLayout(false);
            this.rbPanelOCRControls5.ResumeLayout(false);
            this.panel24.ResumeLayout(false);
            this.panel31.ResumeLayout(false);
            this.panel35.ResumeLayout(false);
            this.tabTrial5.ResumeLayout(false);
            this.tabTrial5.PerformLayout();
            this.tabInvoiceTickets.ResumeLayout(false);
            this.panel106.ResumeLayout(false);
            this.panel106.PerformLayout();
            this.panel39.ResumeLayout(false);
            this.panel48.ResumeLayout(false);
            this.panel50.ResumeLayout(false);
            this.panel52.ResumeLayout(false);
            this.panelInvoiceTicketActions.ResumeLayout(false);
            this.panelManualProperties.ResumeLayout(false);
            this.panelManualProperties.PerformLayout();
            this.panelIntermediateStatus.ResumeLayout(false);
            this.panelIntermediateStatus.PerformLayout();
            this.tabPridaVan.ResumeLayout(false);
            this.panelPridaVanProperties.ResumeLayout(false);
            this.panelPridaVanProperties.PerformLayout();
            this.pnlPridaVanActions.ResumeLayout(false);
            this.pnlPridaVanActions.PerformLayout();
            this.tabCustom.ResumeLayout(false);
            this.flowPanelCustom.ResumeLayout(false);
            this.flowPanelCustom.PerformLayout();
            this.panel45.ResumeLayout(false);
            this.panelQuickAccess.ResumeLayout(false);
            this.panelTabs.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
