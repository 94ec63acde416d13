/*
 * Manages the zone rectangles drawn on the main picture, fits the ribbon, tabs and panels to the
 * license and subscription state, and runs scans requested by outside callers. FillSettings is the
 * central refresh. If the subscription restriction applies it stops there. Otherwise it restores
 * the panels, applies license state, rebuilds the save dialog filter and OCR label, and finishes
 * with SetModeState, which turns off professional-only options outside Professional mode.
 * ExternalScanToFile and ExternalScan check the caller ID against the license, fill
 * CurrentScanDefinition and a new ExternalCallDefinitions, then either show the form modally or
 * scan and save with no UI. Barcode and OCR zones become child controls of mainPicture after
 * zooming to 100%, and saving turns them into rectangles in globalSettings.BarcodeZones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

using eDocDefinitions;
using LorlevoPDFOCRZ;
using LorlevoWIAHelper;
using System.Linq;
using System.Xml.Linq;
using LorlevoServerUtilities;
using System.Resources;
using Microsoft.Web.WebView2.Core;
using System.Collections.Specialized;

namespace VeldeRen
{
    public partial class frmScan : Form
    {
        /// <summary>
        /// Tests a single barcode zone. The clicked button's parent ZoneControl gives the
        /// rectangle, and only the selected page is passed to pageManager.ReadBarcodes. The outcome
        /// is then read back from that page's Barcode property.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            ZoneControl zc = (sender as Control).Parent as ZoneControl;
            Rectangle rect = new Rectangle(zc.Left, zc.Top, zc.Width, zc.Height);
            List<Rectangle> zones = new List<Rectangle>();
            zones.Add(rect);
            List<PageObject> pages = new List<PageObject>();
            PageObject page = pageManager.Pages[pageManager.SelectedPage];
            // Cleared first so that a value left by an earlier read is not reported as this zone's
            // result.
            page.Barcode = "";
            pages.Add(page);
            try
            {
                pageManager.ReadBarcodes(pages, zones, "");
                string barcode = page.Barcode;
                // The value is captured and then cleared again, so a test read leaves no barcode
                // on the page.
                page.Barcode = "";
                if (!String.IsNullOrEmpty(barcode))
                    MessageBox.Show(
                        String.Format(lngBarcodeValue.Text, barcode),
                        "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(
                        lngBarcodeNotFound.Text,
                        "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception err)
            {
                // A failed read is shown as a warning instead of propagating, so the form stays
                // usable.
                MessageBox.Show(err.Message, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The delete button sits inside the zone control, so its parent is the zone being
            // removed, and released.
            mainPicture.Controls.Remove((sender as Control).Parent);
            (sender as Control).Parent.Dispose();
        }

        /// <summary>
        /// Applies globalSettings.CurrentLanguage to the form and reapplies the PageThumbnail
        /// resources to each thumbnail in panelPreview.
        /// </summary>
        private void SetUILanguage()
        {
            // The method does nothing if either lastLang or the current language is Hebrew or
            // Arabic. For example, switching from lngHebrew to any other language leaves the form
            // as it is. lastLang is not updated here.
            if (lastLang != UILanguage.lngHebrew && globalSettings.CurrentLanguage != UILanguage.lngHebrew &&
                lastLang != UILanguage.lngArabic && globalSettings.CurrentLanguage != UILanguage.lngArabic)
            {
                globalSettings.SwitchUILanguage(this, typeof(frmScan), globalSettings.CurrentLanguage);
                SetButtonsState();
                // The resources come from the PageThumbnail type. "$this" applies them to the
                // thumbnail itself, and applyResources then covers its child controls.
                ComponentResourceManager resources = new ComponentResourceManager(typeof(PageThumbnail));
                foreach (Control ctrl in panelPreview.Controls)
                {
                    if (ctrl is PageThumbnail)
                    {
                        resources.ApplyResources(ctrl, "$this");
                        globalSettings.applyResources(resources, ctrl.Controls);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the window title from the version and license state, and decides which features the
        /// license allows.
        /// </summary>
        private void SetLicDependentState()
        {
            this.Text = "The eDocStation v. " + globalSettings.CurrentVersion;
            // In an external modal call these buttons keep whatever Enabled state they already
            // have.
            if (!ExternalModalCall)
            {
                ribBtnScan5.Enabled = true;
                ribBtnScan35.Enabled = true;
                ribBtnOpen5.Enabled = true;
                ribBtnOpen35.Enabled = true;
                ribBtnQuickScan5.Enabled = true;
                btnSaveSP.Enabled = true;
            }
            // In trial mode, SetTrialMode also runs SetModeState. The properties-recognition
            // checkbox works only in Professional mode. The OCR zones tab needs both Professional
            // mode and TrialZoneEnabled.
            if (globalSettings.StateInfo == LicState.lsTrial)
            {
                DisplayTab(tabTrial5, true);
                SetTrialMode(globalSettings.Mode);
                ribBtnTrialPro5.Checked = globalSettings.Mode == ModeEnum.tmProfessional ? true : false;
                ribBtnTrialStandard5.Checked = globalSettings.Mode == ModeEnum.tmStandard ? true : false;
                rbcbTrialPropertiesRecognition5.Enabled = globalSettings.Mode == ModeEnum.tmProfessional;
                rbcbTrialPropertiesRecognition5.Checked = globalSettings.TrialZoneEnabled;
                DisplayTab(tabOCRZones5,
                    globalSettings.Mode == ModeEnum.tmProfessional && globalSettings.TrialZoneEnabled);
            }
            else
                DisplayTab(tabTrial5, false);
            // An expired trial adds the title suffix, warns the user and calls SetDisabledState.
            // The checks here cover only the lsTrial and lsTrialExpired states.
            if (globalSettings.StateInfo == LicState.lsTrial)
                this.Text += " - Trial Version";
            else if (globalSettings.StateInfo == LicState.lsTrialExpired)
            {
                this.Text += " - Trial Expired";
                MessageBox.Show("Trial version expired", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SetDisabledState();
            }
            else
            {
                // For any other license, AdditionalInfo is tested as plain substrings. "STANDARD"
                // forces Standard mode and hides OCR zones. Otherwise the OCR zones tab follows
                // "ZONE", and save is enabled unless "SP" appears anywhere; for example, "SPALL"
                // also contains "SP".
                if (globalSettings.Product.AdditionalInfo.Contains("STANDARD"))
                {
                    globalSettings.Mode = ModeEnum.tmStandard;
                    DisplayTab(tabOCRZones5, false);
                    ribBtnSave5.Enabled = true;
                }
                else
                {
                    DisplayTab(tabOCRZones5, globalSettings.Product.AdditionalInfo.Contains("ZONE"));
                    if (!globalSettings.Product.AdditionalInfo.Contains("SP"))
                        ribBtnSave5.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Stores the mode and immediately reapplies the mode-dependent UI, so the settings and the
        /// ribbon do not drift apart.
        /// </summary>
        private void SetTrialMode(ModeEnum currentMode)
        {
            globalSettings.Mode = currentMode;
            SetModeState();
        }

        /// <summary>
        /// Called wherever a license or caller check fails. It only changes Enabled flags, and
        /// ribBtnOpen35 is set to true here.
        /// </summary>
        private void SetDisabledState()
        {
            ribBtnScan5.Enabled = false;
            ribBtnScan35.Enabled = false;
            ribBtnOpen5.Enabled = false;
            ribBtnOpen35.Enabled = true;
            ribBtnQuickScan5.Enabled = false;
            btnSaveSP.Enabled = false;
        }

        /// <summary>
        /// Returns false without touching the UI when no subscription restriction is set. Otherwise
        /// it narrows the form to the Home tab and returns true, which makes FillSettings skip the
        /// rest of its refresh.
        /// </summary>
        private bool ApplySubscriptionLicenseAccessRestriction()
        {
            if (!globalSettings.IsSubscriptionLicenseAccessRestricted)
                return false;

            tabControlMain.Enabled = true;
            panelQuickAccess.Enabled = false;

            DisplayTab(tabHome5, true);
            DisplayTab(tabImages5, false);
            DisplayTab(tabZones5, false);
            DisplayTab(tabOCRZones5, false);
            DisplayTab(tabTrial5, false);
            DisplayTab(tabInvoiceTickets, false);
            DisplayTab(tabKeyEnergy, false);
            DisplayTab(tabCustom, false);
            // Home is selected after the other tabs are hidden, so the selected tab is one that
            // stays visible.
            tabControlMain.SelectedTab = tabHome5;

            pnlSave5.Visible = false;
            pnlOkCancel5.Visible = false;
            pnlScan5.Visible = false;
            pnlFileSystem5.Visible = false;
            pnlOCR5.Visible = false;
            panel10.Visible = false;

            panel1.Visible = true;
            panel1.Enabled = true;
            pnlSave1.Enabled = false;
            pnlSave1.Visible = false;
            ribBtnSave35.Enabled = false;
            ribBtnScan35.Enabled = false;
            ribBtnOpen35.Enabled = false;
            btnSaveSP.Enabled = false;

            // Settings is explicitly kept enabled and visible while everything else on Home is
            // hidden or disabled.
            ribBtnSettings5.Enabled = true;
            ribBtnSettings5.Visible = true;

            // The flag makes the warning appear once per form instance, even though FillSettings
            // runs again, for example after the OCR language dialog closes.
            if (!subscriptionRestrictionMessageShown)
            {
                subscriptionRestrictionMessageShown = true;
                MessageBox.Show(GetSubscriptionRestrictionMessage(), "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return true;
        }

        /// <summary>
        /// Reverses the panel visibility set by the restriction. Tabs and the ribbon 35 buttons are
        /// not touched here; FillSettings calls SetLicDependentState straight after to handle those
        /// buttons.
        /// </summary>
        private void RestoreSubscriptionLicenseAccess()
        {
            tabControlMain.Enabled = true;
            panelQuickAccess.Enabled = true;

            pnlSave5.Visible = true;
            // The OK/Cancel panel and pnlSave1 are mutually exclusive. The first shows only in an
            // external modal call, the second only outside one.
            pnlOkCancel5.Visible = ExternalModalCall;
            pnlScan5.Enabled = true;
            pnlScan5.Visible = true;
            pnlFileSystem5.Enabled = true;
            pnlFileSystem5.Visible = true;
            pnlOCR5.Enabled = true;
            pnlOCR5.Visible = true;
            panel10.Visible = false;

            panel1.Visible = true;
            pnlSave1.Visible = !ExternalModalCall;
            
            ribBtnSettings5.Enabled = true;
            ribBtnSettings5.Visible = true;
        }

        /// <summary>
        /// Uses the stored status text when it has any non-blank characters, and otherwise a fixed
        /// fallback.
        /// </summary>
        private string GetSubscriptionRestrictionMessage()
        {
            if (!String.IsNullOrWhiteSpace(globalSettings.SubscriptionLicenseStatus))
                return globalSettings.SubscriptionLicenseStatus;

            return "Subscription license is not active.";
        }

        /// <summary>
        /// The order matters. The restriction check may end the refresh, restoring access must come
        /// before license state, and SetModeState runs after both so the mode limits have the last
        /// word.
        /// </summary>
        private void FillSettings()
        {
            if (ApplySubscriptionLicenseAccessRestriction())
                return;

            RestoreSubscriptionLicenseAccess();
            SetLicDependentState();
            
            // Each format's filter is joined with "|". fidx records the 1-based position of the
            // current FileFormat; for example, formats A, B, C with current B give fidx 2. If the
            // current format is not in the list, fidx stays 0.
            List<String> fileFormats = globalSettings.GetAllFileFormats();
            dlgSaveFile.Filter = "";
            int i = 1;
            int fidx = 0;
            foreach (String sff in fileFormats)
            {
                if (dlgSaveFile.Filter == "")
                    dlgSaveFile.Filter = globalSettings.FileFilterForFormatForSave(sff);
                else
                    dlgSaveFile.Filter += "|" + globalSettings.FileFilterForFormatForSave(sff);
                if (sff == globalSettings.FileFormat)
                    fidx = i;
                i++;
            }
            // remember index start from 1 (not 0!!)
            dlgSaveFile.FilterIndex = fidx;

            ribcbOCR5.Checked = globalSettings.RunOCR;
            LorlevoPDFOCRZ.LorlevoOCR ocrEngine = new LorlevoPDFOCRZ.LorlevoOCR();
            Dictionary<String, String> availOCRLanguages = ocrEngine.GetLanguages();
            String[] availLangs = Directory.GetFiles(globalSettings.OCRDataPath, "*.traineddata");
            // The label shows both OCR language names only when they differ; the same language
            // twice is shown once.
            rblblOCRLanguages5.Text = LorlevoPDFOCRZ.LorlevoOCR.LanguageFriendlyName(globalSettings.OCRLanguage1);
            if (globalSettings.OCRLanguage2 != globalSettings.OCRLanguage1)
                rblblOCRLanguages5.Text += ", " + LorlevoOCR.LanguageFriendlyName(globalSettings.OCRLanguage2);
            // The language picker can be used only while the OCR checkbox is ticked.
            ribOCRLanguage5.Enabled = ribcbOCR5.Checked;

            SetModeState();
            
            dlgFolderInvTck.SelectedPath = globalSettings.InvoiceTicketsFolder;
            dlgSelectCSV.FileName = globalSettings.InvoiceTicketsCSV;
            cbInvoiceUseZoneRecognition.Checked = globalSettings.InvoiceTicketsUseRegion;
        }

        private void SetModeState()
        {
            // The OCR panel needs Professional mode. In an external modal call it also needs
            // RunOCR, and it stays hidden when SPData.MenuType is "0". RunOCR is read here before
            // the lines below can clear it.
            pnlOCR5.Visible = globalSettings.Mode == ModeEnum.tmProfessional && (!ExternalModalCall || globalSettings.RunOCR) && (SPData == null || SPData.MenuType != "0");
            rbcbTrialPropertiesRecognition5.Enabled = globalSettings.Mode == ModeEnum.tmProfessional;
            // Outside Professional mode the zones tab is hidden, and TrialZoneEnabled is stored as
            // false through SaveSettings.
            if (globalSettings.Mode != ModeEnum.tmProfessional)
            {
                DisplayTab(tabOCRZones5, false);
                globalSettings.TrialZoneEnabled = false;
                globalSettings.SaveSettings();
                rbcbTrialPropertiesRecognition5.Checked = false;
            }
            // ANDing with the mode can only switch these four options off, never on. They change
            // in memory only, because the SaveSettings call above runs before them.
            globalSettings.RunOCR = globalSettings.RunOCR && globalSettings.Mode == ModeEnum.tmProfessional;
            globalSettings.BarcodeSeparator = globalSettings.BarcodeSeparator && globalSettings.Mode == ModeEnum.tmProfessional;
            globalSettings.DetectBarcode = globalSettings.DetectBarcode && globalSettings.Mode == ModeEnum.tmProfessional;
            globalSettings.RecognizeSeparator = globalSettings.RecognizeSeparator && globalSettings.Mode == ModeEnum.tmProfessional;
            // With CRMSourceData set, the OCR zones tab is hidden only when crmextensions.xml is
            // missing from SettingsPath. With neither CRM data nor SPData it is always hidden.
            // With SPData alone it is left as it was.
            if(CRMSourceData != null)
            {
                var crmextensionsSettingsFilePath = Path.Combine(globalSettings.SettingsPath, "crmextensions.xml");
                if (!File.Exists(crmextensionsSettingsFilePath))
                {
                    DisplayTab(tabOCRZones5, false);
                }
            }
            else if(SPData == null)
                DisplayTab(tabOCRZones5, false);
        }

        private void ShowProgressPanel()
        {
            // The image panel scrolls back to its top-left corner before pWait is shown.
            pnlMainImageParent.AutoScrollPosition = new Point(0, 0);
            pWait.Visible = true;
        }

        private void ribOCRLanguage_Click(object sender, EventArgs e)
        {
            // FillSettings runs only when the dialog returns OK, so it refreshes the label and the
            // OCR state from the new choice.
            using (frmOCRRLangSelector langSelect = new frmOCRRLangSelector(globalSettings))
                if (langSelect.ShowDialog() == DialogResult.OK)
                    FillSettings();
        }

        /// <summary>
        /// Adds a barcode zone, which needs a loaded page. Zooming to 100% and sizing mainPicture
        /// to the image first means the Left/Top/Width/Height that rbtnSaveZones reads are measured
        /// against the picture at its natural size.
        /// </summary>
        private void rbtnAddZone_Click(object sender, EventArgs e)
        {
            if (pageManager.PagesCount == 0)
            {
                MessageBox.Show(lngLoadBarcodePage.Text, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                ribudZoom5.Value = 100;
                Zoom(100);
                mainPicture.Width = mainPicture.Image.Width;
                mainPicture.Height = mainPicture.Image.Height;
                ZoneControl zc = new ZoneControl();
                mainPicture.Controls.Add(zc);
                zc.Left = 30;
                zc.Top = 30;
                // The delete and test handlers find their zone through the button's Parent, so the
                // buttons must stay direct children of the zone.
                zc.btnDelete.Click += btnDelete_Click;
                zc.btnTest.Click += btnTest_Click;
                // TCResize and ControlMover attach the resize and drag behaviour to the new zone.
                TCResize duper = new TCResize(zc);
                Helper.ControlMover.Init(zc);
            }
        }

        private void ribBtnScanPage_Click(object sender, EventArgs e)
        {
            // The scan starts on a timerScanLauncher tick after the definitions are set, not
            // inside this click handler.
            CloseDocProperties();
            CurrentScanDefinition.ResetDefinitions();
            CurrentScanDefinition.CurrentScanType = ScanProcessType.sptAddPage;
            CurrentScanDefinition.VisibleMode = true;
            timerScanLauncher.Enabled = true;
        }

        private void ribBtnQuickScan_Click(object sender, EventArgs e)
        {
            CloseDocProperties();
            // When quick scans go to btnSaveSP's target, a different timer takes over and nothing
            // below runs.
            if (globalSettings.QuickSaveToSp)
            {
                timerQuickScanToSP.Enabled = true;
            }
            else
            {
                // The else belongs to the inner MessageBox test. Answering No ends the method;
                // answering Yes opens Settings. Afterwards only an empty QuickPath stops the scan;
                // the folder is not checked for existence again.
                if (String.IsNullOrEmpty(globalSettings.QuickPath) || !Directory.Exists(globalSettings.QuickPath))
                    if (MessageBox.Show(lngQuickScanDir.Text, "The eDocStation", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                    else
                    {
                        ribBtnSettings_Click(null, null);
                        if (globalSettings.QuickPath == "")
                            return;
                    }
                // A new scan with AutoSaveAfterScan set, so the result is saved without a further
                // prompt.
                CurrentScanDefinition.ResetDefinitions();
                CurrentScanDefinition.CurrentScanType = ScanProcessType.sptNew;
                CurrentScanDefinition.AutoSaveAfterScan = true;
                CurrentScanDefinition.VisibleMode = true;
                timerScanLauncher.Enabled = true;
            }
        }

        /// <summary>
        /// Replaces globalSettings.BarcodeZones with the rectangle of every ZoneControl on the
        /// picture and then removes those controls. The loop runs backwards because each removal
        /// shifts later indices. As a result, the zones are stored in reverse control order.
        /// </summary>
        private void rbtnSaveZones_Click(object sender, EventArgs e)
        {
            globalSettings.BarcodeZones.Clear();
            for (int i = mainPicture.Controls.Count - 1; i >= 0; i--)
            {
                if (mainPicture.Controls[i] is ZoneControl)
                {
                    ZoneControl zc = mainPicture.Controls[i] as ZoneControl;
                    Rectangle rect = new Rectangle(zc.Left, zc.Top, zc.Width, zc.Height);
                    globalSettings.BarcodeZones.Add(rect);
                    mainPicture.Controls.Remove(zc);
                    zc.Dispose();
                }
            }
            globalSettings.SaveSettings();
            // Home is selected before the zones tab is removed: under Mono, removing the selected
            // tab while this button on it has the focus fails.
            tabControlMain.SelectedTab = tabHome5;
            DisplayTab(tabZones5, false);
            DisplayTab(tabImages5, true);
        }

        private void rbtnCancelZones_Click(object sender, EventArgs e)
        {
            // Same removal as saving, but BarcodeZones and the stored settings are left unchanged.
            for (int i = mainPicture.Controls.Count - 1; i >= 0; i--)
            {
                if (mainPicture.Controls[i] is ZoneControl)
                {
                    ZoneControl zc = mainPicture.Controls[i] as ZoneControl;
                    mainPicture.Controls.Remove(zc);
                    zc.Dispose();
                }
            }
            tabControlMain.SelectedTab = tabHome5;
            DisplayTab(tabZones5, false);
            DisplayTab(tabImages5, true);
        }

        private void ribbon1_ActiveTabChanged(object sender, EventArgs e)
        {
            // The save panel shows only on Home. The current-page panel is disabled while the
            // document properties window exists and is visible.
            pnlSave1.Visible = tabControlMain.SelectedTab == tabHome5;
            pnlCurrentPage5.Enabled = frmDocProperties == null || !frmDocProperties.Visible;
        }

        /// <summary>
        /// Returns a status string instead of throwing: "OK", or a description of the failure.
        /// </summary>
        public string ExternalScanToFile(bool visibleMode, string filePath, string filePrefix, string callerID,
            FileSaveMode fsMode, FileSaveFormat fsFormat, NameValueCollection additionalData = null, List<string> inputFiles = null)
        {
            // An empty caller ID is rejected before ExternalModalCall is set.
            if (String.IsNullOrEmpty(callerID))
            {
                SetDisabledState();
                return "Incorrect external call (empty call)";
            }
            // Set before the license check, so a call rejected below still leaves the form in
            // external mode.
            ExternalModalCall = true;
            // Expired and invalid licenses are refused. lsTester requires AdditionalInfo to
            // contain the caller ID in upper case; for example, "crm" is checked as "CRM". Other
            // states pass.
            switch (globalSettings.StateInfo)
            {
                case LicState.lsTrialExpired:
                case LicState.lsInvalid:
                    return "Trial period expired or invalid license";
                case LicState.lsTester:
                    if (!globalSettings.Product.AdditionalInfo.Contains(callerID.ToUpper()))
                    {
                        MessageBox.Show("License violation", "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        SetDisabledState();
                        return "License violation";
                    }
                    break;
            }
            // Reset comes first because the custom parameters and the loaded files write into
            // CurrentScanDefinition.
            CurrentScanDefinition.ResetDefinitions();

            if(additionalData != null)
                ReadExternalCustomParameters(additionalData);

            if (inputFiles != null && inputFiles.Count > 0)
                ExternalLoadFiles(inputFiles.ToArray());

            // When only one OCR language is given, the other copies it, so both end up set or both
            // stay empty. For example, ocrlang1=ENG on its own gives ENG twice.
            if (!String.IsNullOrEmpty(CurrentScanDefinition.CustomDefs.OCRLanguage1) &&
                String.IsNullOrEmpty(CurrentScanDefinition.CustomDefs.OCRLanguage2))
                CurrentScanDefinition.CustomDefs.OCRLanguage2 = CurrentScanDefinition.CustomDefs.OCRLanguage1;
            else if (!String.IsNullOrEmpty(CurrentScanDefinition.CustomDefs.OCRLanguage2) &&
                     String.IsNullOrEmpty(CurrentScanDefinition.CustomDefs.OCRLanguage1))
                CurrentScanDefinition.CustomDefs.OCRLanguage1 = CurrentScanDefinition.CustomDefs.OCRLanguage2;

            // Images mode turns OCR off. Every other save mode forces OCR on and locks the
            // checkbox. Both changes go into globalSettings itself.
            if (fsMode == FileSaveMode.fsImages)
                globalSettings.RunOCR = false;
            if (fsMode != FileSaveMode.fsImages)
            {
                globalSettings.RunOCR = true;
                ribcbOCR5.Checked = true;
                ribcbOCR5.Enabled = false;
            }
            CurrentScanDefinition.Launcher = ProcessLaunchMode.pcExternal;
            CurrentScanDefinition.VisibleMode = visibleMode;
            ExternalCallDefinitions ec = new ExternalCallDefinitions();
            CurrentScanDefinition.ExternalCall = ec;
            ec.AllowWindowsSaveDialog = false;
            ec.VisibleMode = visibleMode;
            ec.CallerID = callerID;
            ec.FileName = filePrefix;
            ec.AllowFileNameSelection = false;
            ec.Directory = filePath;
            ec.SaveFileFormat = fsFormat;
            ec.SaveFileMode = fsMode;
            try
            {
                // Only a tester license in invisible mode scans and saves without UI. Every other
                // case shows the form modally. "OK" is returned once the dialog closes, whatever
                // the user did in it.
                if (visibleMode || globalSettings.StateInfo != LicState.lsTester)
                {
                    ShowDialog();
                }
                else
                {
                    CurrentScanDefinition.AutoSaveAfterScan = true;
                    Scan();
                    Save(false, globalSettings.QuickScanPerPage);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the dialog, the scan or the save become the returned message.
                return "ExternalScan failed: " + e.Message;
            }
            return "OK";
        }

        /// <summary>
        /// Keys and values are lowercased, so matching ignores case. Keys it does not recognise are
        /// skipped. OCR language codes are stored in upper case.
        /// </summary>
        private void ReadExternalCustomParameters(System.Collections.Specialized.NameValueCollection additionalData)
        {
            foreach (string key in additionalData)
            {
                string param = additionalData[key].ToLower();
                switch (key.ToLower())
                {
                    case "uiscan":
                        SetUICustomDef(ref CurrentScanDefinition.CustomDefs.UIScan, param);
                        break;
                    case "uiopen":
                        SetUICustomDef(ref CurrentScanDefinition.CustomDefs.UIOpenFile, param);
                        break;
                    case "uisettings":
                        SetUICustomDef(ref CurrentScanDefinition.CustomDefs.UISettings, param);
                        break;
                    case "uiocr":
                        SetUICustomDef(ref CurrentScanDefinition.CustomDefs.UIOCR, param);
                        break;
                    case "ocrlang1":
                        CurrentScanDefinition.CustomDefs.OCRLanguage1 = param.ToUpper();
                        break;
                    case "ocrlang2":
                        CurrentScanDefinition.CustomDefs.OCRLanguage2 = param.ToUpper();
                        break;
                }
            }
        }

        /// <summary>
        /// Anything other than "hidden" or "disabled", including an empty string, gives uiVisible.
        /// Callers must pass lowercase text.
        /// </summary>
        private void SetUICustomDef(ref UIItemState param, string val)
        {
            switch (val)
            {
                case "hidden":
                    param = UIItemState.uiHidden;
                    break;
                case "disabled":
                    param = UIItemState.uiDisabled;
                    break;
                default:
                    param = UIItemState.uiVisible;
                    break;
            }
        }

        /// <summary>
        /// Only the exact lowercase "true" or "false" set an explicit state; any other value gives
        /// aiDefault.
        /// </summary>
        private void SetActionCustomDef(ref ActionItemState param, string val)
        {
            switch (val)
            {
                case "true":
                    param = ActionItemState.aiTrue;
                    break;
                case "false":
                    param = ActionItemState.aiFalse;
                    break;
                default:
                    param = ActionItemState.aiDefault;
                    break;
            }
        }

        /// <summary>
        /// Returns ec.CreatedDocuments after a run. Every rejection returns a new empty list
        /// instead.
        /// </summary>
        public List<ResultDocument> ExternalScan(bool visibleMode,
            bool allowFileSaveDialog, bool allowFileNameSelection,
            string callerID, string directoryToSave, string fileName)
        {
            // The timer starts before any check, so it runs even when the call is then rejected.
            timerBringToFront.Enabled = true;
            if (visibleMode)
            {
                if (SPData != null && String.IsNullOrEmpty(SPData.ListId))
                    DisplayTab(tabOCRZones5, false);
            }

            if(callerID == "SP")
            {
                btnSaveSP.Visible = false;
            }

            // Temporary files are cleared at the start of every external call, including calls
            // that are rejected later.
            globalSettings.ClearTemporaryFiles(globalSettings.TemporaryPath);

            List<ResultDocument> res = new List<ResultDocument>();
            if (String.IsNullOrEmpty(callerID))
            {
                MessageBox.Show(
                    "Incorrect external call (empty call). Please check your License or write to support@vendor.example",
                    "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SetDisabledState();
                return res;
            }
            LoadActions();
            // Unlike ExternalScanToFile, the caller checks here are case-sensitive. A license
            // holding "365" but not "SPALL" requires "365" inside callerID. Then, unless the
            // license has "SPALL", callerID must appear in AdditionalInfo.
            switch (globalSettings.StateInfo)
            {
                case LicState.lsTrialExpired:
                case LicState.lsInvalid:
                    return res;
                case LicState.lsTester:
                    if (!globalSettings.Product.AdditionalInfo.Contains("SPALL") && globalSettings.Product.AdditionalInfo.Contains("365") && !callerID.Contains("365"))
                    {
                        MessageBox.Show("License violation. You can use this program from SharePoint Online (Office 365) only.", "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        SetDisabledState();
                        return res;
                    }
                    else
                        DisplayTab(tabOCRZones5, globalSettings.Product.AdditionalInfo.Contains("ZONE"));

                    if (!globalSettings.Product.AdditionalInfo.Contains("SPALL")
                        && !globalSettings.Product.AdditionalInfo.Contains(callerID))
                    {
                        MessageBox.Show(
                            "Incorrect external call. Please check your License or write to support@vendor.example",
                            "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        SetDisabledState();
                        return res;
                    }
                    break;
            }
            CurrentScanDefinition.ResetDefinitions();
            CurrentScanDefinition.Launcher = ProcessLaunchMode.pcExternal;
            CurrentScanDefinition.VisibleMode = visibleMode;
            ExternalCallDefinitions ec = new ExternalCallDefinitions();
            CurrentScanDefinition.ExternalCall = ec;
            ec.AllowWindowsSaveDialog = allowFileSaveDialog;
            ec.VisibleMode = visibleMode;
            ec.CallerID = callerID;
            ec.FileName = fileName;
            ec.AllowFileNameSelection = allowFileNameSelection;
            ec.Directory = directoryToSave;
            // The form is marked as having unsaved pages before it is shown.
            bUnsavedPages = true;

            // SPData fields are strings. Empty leaves the global setting unchanged, and for yes/no
            // fields only "1" means true. These values overwrite globalSettings for this session.
            if (SPData != null)
            {
                ribBtnQuickScan5.Visible = false;
                btnSaveSP.Visible = false;
                if (!String.IsNullOrEmpty(SPData.UILanguage) && SPData.UILanguage != "0")
                {
                    // Empty and "0" are excluded above. Any text that does not parse leaves i at
                    // 0, which is cast to UILanguage.
                    int i = 0;
                    Int32.TryParse(SPData.UILanguage, out i);
                    globalSettings.CurrentLanguage = (UILanguage) i;
                    SetUILanguage();
                }
                if (!String.IsNullOrEmpty(SPData.AutoName))
                    globalSettings.AutoName = (SPData.AutoName == "1");
                if (!String.IsNullOrEmpty(SPData.AutoNamePrefix))
                    globalSettings.QuickScanPrefix = SPData.AutoNamePrefix;
                if (!String.IsNullOrEmpty(SPData.BarcodeRecognition))
                    globalSettings.BarcodeSeparator = (SPData.BarcodeRecognition == "1");
                // "0", "1" and "2" map to Auto, Color and BlackWhite. Any other value keeps the
                // current scheme.
                switch(SPData.ColorScheme)
                {
                    case "0":
                        globalSettings.ScanDriverSettings.ColorScheme = ScanColor.Auto;
                        break;
                    case "1":
                        globalSettings.ScanDriverSettings.ColorScheme = ScanColor.Color;
                        break;
                    case "2":
                        globalSettings.ScanDriverSettings.ColorScheme = ScanColor.BlackWhite;
                        break;
                }
                if (!String.IsNullOrEmpty(SPData.DisplayScanSettings))
                    globalSettings.ScanDriverSettings.ParametersDialog = (SPData.DisplayScanSettings == "1");
                if (!String.IsNullOrEmpty(SPData.Protocol))
                {
                    if (SPData.Protocol.ToUpper() == "WIA")
                        globalSettings.ScanDriverSettings.ScanProtocol = ScanProtocolType.spWIA;
                    else if (SPData.Protocol.ToUpper() == "TWAIN")
                        globalSettings.ScanDriverSettings.ScanProtocol = ScanProtocolType.spTWAIN;
                }
                if (!String.IsNullOrEmpty(SPData.Duplex))
                {
                    globalSettings.ScanDriverSettings.Duplex = SPData.Duplex;
                }
                if (!String.IsNullOrEmpty(SPData.Resolution))
                {
                    // A value that does not parse, such as "300dpi", throws and is ignored, so the
                    // previous resolution stays.
                    try
                    {
                        globalSettings.ScanDriverSettings.Resolution = Int32.Parse(SPData.Resolution);
                    }
                    catch { }
                }
                if (!String.IsNullOrEmpty(SPData.ResultFormat))
                    globalSettings.FileFormat = SPData.ResultFormat;
                if (!String.IsNullOrEmpty(SPData.ScannerID))
                    globalSettings.ScanDriverSettings.DeviceId = SPData.ScannerID;
                // "0" selects the feeder and "1" the flatbed; other values change nothing.
                if (!String.IsNullOrEmpty(SPData.ScanSource))
                {
                    if (SPData.ScanSource == "0")
                        globalSettings.ScanDriverSettings.PaperSource = ScanSource.ssFeeder;
                    else if (SPData.ScanSource == "1")
                        globalSettings.ScanDriverSettings.PaperSource = ScanSource.ssFlatbed;
                }
                if (!String.IsNullOrEmpty(SPData.SeparatorSheets))
                    globalSettings.RecognizeSeparator = (SPData.SeparatorSheets == "1");

                // MenuType "0" hides the OCR panel, Settings and the images and OCR zones tabs,
                // and SetModeState keeps the OCR panel hidden later too. "1" hides only Settings.
                if (!String.IsNullOrEmpty(SPData.MenuType))
                {
                    if (SPData.MenuType == "0")
                    {
                        pnlOCR5.Visible = false;
                        ribBtnSettings5.Visible = false;
                        DisplayTab(tabImages5, false);
                        DisplayTab(tabOCRZones5, false);
                    }                        
                    else if(SPData.MenuType == "1")
                    {
                        ribBtnSettings5.Visible = false;
                    }
                }

                if (!String.IsNullOrEmpty(SPData.OCR))
                    globalSettings.RunOCR = SPData.OCR == "1";
                if (!String.IsNullOrEmpty(SPData.OCRLang1))
                    globalSettings.OCRLanguage1 = SPData.OCRLang1;
                if (!String.IsNullOrEmpty(SPData.OCRLang2))
                    globalSettings.OCRLanguage2 = SPData.OCRLang2;
            }
            try
            {
                if (visibleMode)
                {
                    // For "SP" and "CRM" callers the quick scan and btnSaveSP buttons are hidden
                    // before the modal dialog opens.
                    if (callerID == "SP" || callerID == "CRM")
                    {
                        ribBtnQuickScan5.Visible = false;
                        btnSaveSP.Visible = false;
                    }
                        ShowDialog();
                }
                else
                {
                    CurrentScanDefinition.AutoSaveAfterScan = true;
                    Scan();
                    Save(false, globalSettings.QuickScanPerPage);
                }
            }
            catch (Exception e)
            {
                // Unlike ExternalScanToFile, a failure is shown to the user, and the method still
                // returns whatever documents were created.
                MessageBox.Show(
                    "ExternalScan failed. " + e.Message,
                    "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Pages are cleared after every run so the next external call starts empty. The
            // results come from ec.CreatedDocuments, not from the pages.
            pageManager.DeleteAllPages();
            
            return ec.CreatedDocuments;
        }

        /// <summary>
        /// Converts a screen point to a position on the scrolled image. For example, client point
        /// (50,40) with scroll values (200,100) gives (250,140).
        /// </summary>
        private Point ConvertScreenCoordsForOCRZone(Point pnt)
        {
            Point res = pnlMainImageParent.PointToClient(pnt);
            res.X = pnlMainImageParent.HorizontalScroll.Value + res.X;
            res.Y = pnlMainImageParent.VerticalScroll.Value + res.Y;
            return res;

        }

        private void AddOCRZone(int x, int y, PropertyControl cl)
        {
            // Passing -1 for width and height keeps the zone control's default size.
            AddOCRZone(x, y, -1, -1, cl);
        }

        private void AddOCRZone(int x, int y, int width, int height, PropertyControl cl)
        {
            // The zone is added only when PreparePageToZoneOCR succeeds.
            if (!PreparePageToZoneOCR())
                return;
            
            // Pending window messages are processed before and after the zoom change, then
            // mainPicture is sized to the image at 100%.
            Application.DoEvents();
            ribudZoom5.Value = 100;
            Zoom(100);
            mainPicture.Width = mainPicture.Image.Width;
            mainPicture.Height = mainPicture.Image.Height;
            Application.DoEvents();
            OCRZoneControl zc = new OCRZoneControl();
            // Without a PropertyControl the names are empty and ZoneState keeps the control's own
            // default.
            if(cl != null)
            {
                zc.PropertyName = cl.PropertyName;
                zc.PropertyInternalName = cl.PropertyInternalName;
            }
            else
            {
                zc.PropertyName = "";
                zc.PropertyInternalName = "";
            }
            if (cl != null)
                zc.ZoneState = cl.ZoneState;
            mainPicture.Controls.Add(zc);
            // Only x and y both -1 trigger placement 30 pixels into the visible area, measured
            // from the current scroll position; for example, scroll (0,400) gives (30,430). If
            // just one is -1, that -1 is used literally.
            if(x == -1 && y == -1)
            {
                zc.Left = pnlMainImageParent.HorizontalScroll.Value + 30;
                zc.Top = pnlMainImageParent.VerticalScroll.Value + 30;
            }
            else
            {
                zc.Left = x;
                zc.Top = y;
            }
            // A negative size keeps the default, while 0 is applied as given.
            if (width >= 0)
                zc.Width = width;
            if (height >= 0)
                zc.Height = height;
            // Read, delete and anchor events are routed to this form's handlers. Resizing and
            // dragging are attached the same way as for barcode zones.
            zc.OnReadClick += zc_OnReadClick;
            zc.OnDeleted += ZoneOCR_OnDeleted;
            zc.OnChangeAnchorState += zc_OnChangeAnchorState;
            zc.OnZoneChangeToAnchor += zc_OnZoneChangeToAnchor;
            TCResize duper = new TCResize(zc);
            Helper.ControlMover.Init(zc);

        }
    }
}
