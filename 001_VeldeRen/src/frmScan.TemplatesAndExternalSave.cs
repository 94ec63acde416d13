/*
 * Creates OCR zone templates, loads them back, and exports scanned pages. A template is built as
 * XML from the zone controls on the current page and saved to a folder under the user's
 * application data, to a given path, or to the server. Loading a template fills the shared
 * frmDocProperties window and keeps the recent-templates XML in globalSettings up to date. Other
 * handlers match zonal properties to SharePoint library fields, write pages as a PDF or as
 * per-page image, text, RTF or position files for an external caller, and upload to SharePoint.
 * The properties window must be open before a template is loaded into it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using LorlevoPDFOCRZ;
using LorlevoServerUtilities;
using eDocDefinitions;
namespace VeldeRen
{    
    public partial class frmScan : Form
    {
        /// <summary>
        /// Builds a TEMPLATE document holding NAME, COMMENTS and PREFIX, plus one FIELD under
        /// PROPERTIES for each zone control, then stores it. Returns the generated "ocrt" file
        /// name, or "" when there are no zones or when creating the folder or the first save fails.
        /// The returned name is the generated one even when the document was written to fullPath.
        /// </summary>
        private string SaveOCRTemplate(string templateName, string comment, string docPrefix, ZoneTemplateSource destination, string fullPath = null)
        {
            List<OCRZoneControl> lstZones = GetOCRZoneControls();
            // A template with no zones is refused before any file or server call is made.
            if (lstZones.Count == 0)
            {
                MessageBox.Show(lngErrorEmptyTemplate.Text,
                        "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return "";
            }
            int iBasePageWidth = 0;
            // The width of the selected page's OCR image is the target width for zone coordinates.
            // The using block disposes the image so the file is not kept locked.
            using (var imageSource = Image.FromFile(this.pageManager.Pages[this.pageManager.SelectedPage].ImagePathes.OcrImage))
            {
                iBasePageWidth = imageSource.Width;
            }

            ImageHelper ih = new ImageHelper();
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode xmlTemplate = xmlDoc.CreateElement("TEMPLATE");            
            xmlDoc.AppendChild(xmlTemplate);
            XmlNode xnd = xmlDoc.CreateElement("NAME");
            xnd.InnerText = templateName;
            xmlTemplate.AppendChild(xnd);
            xnd = xmlDoc.CreateElement("COMMENTS");
            xnd.InnerText = comment;
            xmlTemplate.AppendChild(xnd);
            xnd = xmlDoc.CreateElement("PREFIX");
            xnd.InnerText = docPrefix;
            xmlTemplate.AppendChild(xnd);
            XmlNode xmlProperties = xmlDoc.CreateElement("PROPERTIES");
            xmlTemplate.AppendChild(xmlProperties);
            
            foreach (OCRZoneControl ocr in lstZones)
            {
                // The zone is tied to its property by internal name. AnchorData is read for every
                // zone, because the WORD_* elements below are written whatever the zone state.
                PropertyControl pc = frmDocProperties.GetPropertyByInternalName(ocr.PropertyInternalName);
                eDocDefinitions.AnchorData anchorData = pc.OCRZoneData;

                XmlNode xmlNode = xmlDoc.CreateElement("FIELD");
                xmlProperties.AppendChild(xmlNode);

                xnd = xmlDoc.CreateElement("DISPLAYNAME");
                xnd.InnerText = ocr.PropertyName;
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("INNERNAME");
                xnd.InnerText = ocr.PropertyInternalName;
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("VALUETYPE");
                // Only URL, number and date get their own codes. ptString and any other type are
                // stored as STRING.
                switch (pc.PropertyValueType)
                {
                    case PropertyType.ptURL:
                        xnd.InnerText = "URL";
                        break;
                    case PropertyType.ptNumber:
                        xnd.InnerText = "NUM";
                        break;
                    case PropertyType.ptDate:
                        xnd.InnerText = "DATE";
                        break;
                    default:
                        xnd.InnerText = "STRING";
                        break;
                }
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("ZONESTATE");
                // A zone state other than these three leaves ZONESTATE empty, but the element is
                // still appended.
                switch (ocr.ZoneState)
                {
                    case eDocDefinitions.ZoneStateEnum.ZoneStateNormal:
                        xnd.InnerText = "FIELD";
                        break;
                    case eDocDefinitions.ZoneStateEnum.ZoneStateMixed:
                        xnd.InnerText = "MIXED";
                        break;
                    case eDocDefinitions.ZoneStateEnum.ZoneStateAnchor:
                        xnd.InnerText = "ANCHOR";
                        break;
                }
                xmlNode.AppendChild(xnd);

                // Anchor text and offsets are stored only for anchor and mixed zones. A normal
                // FIELD has no ANCHOR_* elements.
                if ((ocr.ZoneState == eDocDefinitions.ZoneStateEnum.ZoneStateAnchor) ||
                    (ocr.ZoneState == eDocDefinitions.ZoneStateEnum.ZoneStateMixed))
                {
                    xnd = xmlDoc.CreateElement("ANCHOR_TEXT");
                    xnd.InnerText = anchorData.FullSentence;
                    xmlNode.AppendChild(xnd);

                    xnd = xmlDoc.CreateElement("ANCHOR_FIRST_WORD");
                    xnd.InnerText = anchorData.FirstWord;
                    xmlNode.AppendChild(xnd);

                    xnd = xmlDoc.CreateElement("ANCHOR_DELTA_X");
                    xnd.InnerText = anchorData.DeltaX.ToString();
                    xmlNode.AppendChild(xnd);

                    xnd = xmlDoc.CreateElement("ANCHOR_DELTA_Y");
                    xnd.InnerText = anchorData.DeltaY.ToString();
                    xmlNode.AppendChild(xnd);
                }

                Rectangle r = new Rectangle(ocr.Left, ocr.Top, ocr.Width, ocr.Height);
                
                // The control's rectangle is given in the displayed picture's space.
                // ConvertRectResolution gets that width and the OCR page width, and X, Y, WIDTH
                // and HEIGHT store the rectangle it returns.
                r = ih.ConvertRectResolution(r, mainPicture.Image.Width, iBasePageWidth);

                xnd = xmlDoc.CreateElement("X");
                xnd.InnerText = r.Left.ToString();
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("Y");
                xnd.InnerText = r.Top.ToString();
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("WIDTH");
                xnd.InnerText = r.Width.ToString();
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("HEIGHT");
                xnd.InnerText = r.Height.ToString();
                xmlNode.AppendChild(xnd);

                // WordsZone is written exactly as AnchorData holds it, with no resolution
                // conversion, unlike the zone rectangle above.
                xnd = xmlDoc.CreateElement("WORD_X");
                xnd.InnerText = anchorData.WordsZone.X.ToString();
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("WORD_Y");
                xnd.InnerText = anchorData.WordsZone.Y.ToString();
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("WORD_WIDTH");
                xnd.InnerText = anchorData.WordsZone.Width.ToString();
                xmlNode.AppendChild(xnd);

                xnd = xmlDoc.CreateElement("WORD_HEIGHT");
                xnd.InnerText = anchorData.WordsZone.Height.ToString();
                xmlNode.AppendChild(xnd);
            }

            // The name comes from the current date and time, so each save gets a new file instead
            // of reusing the old one. Same-named templates are handled by the NAME lookup below.
            string fileName = "ocrt" +  GetDateTimeStringForFileName() + ".xml";

            // UserSettings saves go to a fixed folder under the roaming application-data
            // directory. Every other destination goes to the server helper.
            if (destination == ZoneTemplateSource.UserSettings)
            {
                string templatePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lorlevo OCR Templates");
                // Folder upkeep runs only when no explicit path is given. If the folder is
                // missing, it is created and the document saved. If it exists, the first XML file
                // whose NAME matches templateName ignoring case is deleted, so saving again
                // replaces a template of the same name.
                if (String.IsNullOrEmpty(fullPath))
                {
                    if (!Directory.Exists(templatePath))
                    {
                        try
                        {
                            Directory.CreateDirectory(templatePath);
                        }
                        catch
                        {
                            MessageBox.Show("Cannot create directory " + templatePath,
                                "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return "";
                        }
                        try
                        {
                            xmlDoc.Save(Path.Combine(templatePath, fileName));
                        }
                        catch
                        {
                            MessageBox.Show("Cannot save template file. Please check your permissions for directory  " + templatePath,
                                "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return "";
                        }
                    }
                    else
                    {
                        string[] resets = Directory.GetFiles(templatePath, "*.xml");
                        foreach (string f in resets)
                        {
                            try
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.Load(f);
                                // A file that fails to load or has no TEMPLATE/NAME throws here,
                                // and the empty catch just moves on to the next file.
                                string fileTemplate = doc.SelectSingleNode("TEMPLATE/NAME").InnerText;
                                if (String.Compare(templateName, fileTemplate, true) == 0)
                                {
                                    File.Delete(f);
                                    // The break stops after one match, so at most one older file
                                    // is removed per save.
                                    break;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // This save has no try block, so an I/O exception from it reaches the caller. With
                // fullPath set, the document goes only to that path.
                if (String.IsNullOrEmpty(fullPath)) xmlDoc.Save(Path.Combine(templatePath, fileName)); else xmlDoc.Save(fullPath);
                
            }
            else
            {
                CRMSPSHelper.SPSHelper helper = new CRMSPSHelper.SPSHelper();
                string listId = null;
                // A list id is sent only for SPSSettings. Other server destinations pass null, and
                // the XML goes as its serialized text along with the generated file name.
                if (destination == ZoneTemplateSource.SPSSettings) listId = SPData.ListId;
                helper.ServerTemplateSave(SPData.SiteURL, listId, templateName, comment, fileName, xmlDoc.InnerXml, globalSettings.UseFormsAuthentication);
            }
            return fileName;
                       
        }
        /// <summary>
        /// Loads the chosen template into the properties window. On failure it drops the template
        /// from the recent list. On success it records the template (if updateRecent), copies its
        /// metadata into the window and enables the ribbon actions that need a loaded template.
        /// frmDocProperties must already be open, since both paths use it.
        /// </summary>
        private void RealLoadTemplate(ZoneTemplateSource srcTemplate, string templateName, string templateFileName, string comment, string docPrefix, bool updateRecent)
        {
            XmlNode reNode = globalSettings.RecentTemplates.SelectSingleNode("RECENT");
            // Lets pending UI messages run before the load, which may take a while.
            Application.DoEvents();
            try
            {
                // The template is loaded first, then applied to the current page. An exception
                // from either step goes to the catch below.
                LoadOCRZoneTemplate(srcTemplate, templateName, templateFileName, null);

                LoadCurrentOCRZoneTemplate();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Cannot load template: " + exc.Message,
                    "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // The field is cleared after Close so later handlers, which test it for null, see
                // that no properties window is open.
                frmDocProperties.Close();
                frmDocProperties = null;
                
                // The template is found by comparing NAME's text, so any name, quotes included, works.
                XmlNode rn = reNode.SelectNodes("TEMPLATE").Cast<XmlNode>().FirstOrDefault(t => t["NAME"] != null && t["NAME"].InnerText == templateName);
                if (rn != null)
                {
                    reNode.RemoveChild(rn);
                    // The recent list is saved and the menu rebuilt only when an entry was really
                    // removed.
                    globalSettings.SaveRecentTemplates();
                    LoadRecentTemplates();
                }
                return;
            }

            if (updateRecent)
            { 
                // Names are compared exactly and with case. An existing entry is left as is, so
                // its SOURCE and FILENAME are not refreshed.
                XmlNode xmlNode = reNode.SelectNodes("TEMPLATE").Cast<XmlNode>().FirstOrDefault(t => t["NAME"] != null && t["NAME"].InnerText == templateName);
                if (xmlNode == null)
                {
                    xmlNode = globalSettings.RecentTemplates.CreateElement("TEMPLATE");
                    reNode.AppendChild(xmlNode);

                    XmlNode xnode = globalSettings.RecentTemplates.CreateElement("SOURCE");
                    // SOURCE stores the enum name in upper case, for example UserSettings becomes
                    // "USERSETTINGS".
                    xnode.InnerText = srcTemplate.ToString().ToUpper();
                    xmlNode.AppendChild(xnode);

                    xnode = globalSettings.RecentTemplates.CreateElement("NAME");
                    xnode.InnerText = templateName;
                    xmlNode.AppendChild(xnode);

                    xnode = globalSettings.RecentTemplates.CreateElement("FILENAME");
                    xnode.InnerText = templateFileName;
                    xmlNode.AppendChild(xnode);
                                       
                    globalSettings.SaveRecentTemplates();
                    LoadRecentTemplates();
                }
            }

            // The window keeps the template's identity and metadata so later save actions can
            // reuse them.
            frmDocProperties.TemplateName = templateName;
            frmDocProperties.TemplateSource = srcTemplate;
            frmDocProperties.TemplateFileName = templateFileName;
            frmDocProperties.TemplateComments = comment;
            frmDocProperties.TemplateDocPrefix = docPrefix;

            frmDocProperties.WaitVisible = false;
            // These buttons are enabled only after a load succeeds. The failure path returns
            // before reaching them.
            ribBtnSaveOCRTemplate5.Enabled = true;
            ribBtnSaveAsOCRTemplate5.Enabled = true;
            ribBtnOCRAnchor5.Enabled = true;
            ribBtnOCRExpandProperties5.Enabled = true;
        }

        private void ribBtnLoadOCRTemplate_Click(object sender, EventArgs e)
        {
            // A fresh properties window is needed before a template can be chosen. If it cannot be
            // opened, nothing else happens.
            if (!OpenNewDocPropertiesWindow()) return;
            frmZoneTemplates loadForm = new frmZoneTemplates(globalSettings);
            loadForm.PropertiesSource = this.PropertiesSource;
            loadForm.SPData = this.SPData;
            loadForm.LoadMode = true;
            if (loadForm.ShowDialog(this) != DialogResult.OK)
            {
                // On cancel, the properties window opened just above is closed and released.
                frmDocProperties.Close();
                frmDocProperties = null;
            }
            else
            {
                RealLoadTemplate(loadForm.SelectedSource, loadForm.SelectedTemplate, loadForm.TemplateFileName, loadForm.SelectedComment, loadForm.DocPrefix, true);
            }
        }
   
        private void LoadRecentTemplates()
        {

        }
        private void ribcbOCR_CheckBoxCheckChanged(object sender, EventArgs e)
        {
            // The language selector is usable only while OCR is on. RunOCR is changed in memory
            // and is not saved here.
            ribOCRLanguage5.Enabled = ribcbOCR5.Checked;
            globalSettings.RunOCR = ribcbOCR5.Checked;
        }

        /// <summary>
        /// Asks SharePoint for the library's fields and adds any that are missing as zonal
        /// properties. Existing non-anchor properties the library no longer reports are marked
        /// invalid. It does anything only when the properties window is visible, the source is
        /// SharePoint and SPData is set.
        /// </summary>
        private void ribBtnOCRExpandProperties_Click(object sender, EventArgs e)
        {
            if (frmDocProperties == null || !frmDocProperties.Visible) return;
            ribBtnOCRExpandProperties5.Enabled = false;
            frmDocProperties.WaitVisible = true;
            Application.DoEvents();
            if (this.PropertiesSource == ZonalPropertiesSource.zpSharePoint)
            {
                if (SPData != null)
                {
                    
                    CRMSPSHelper.SPSHelper helper = new CRMSPSHelper.SPSHelper();
                    // ListId must be a GUID string. new Guid throws a FormatException on any other
                    // text.
                    System.Xml.XmlDocument doc = helper.GetLibraryFields(SPData.SiteURL, new Guid(SPData.ListId), globalSettings.UseFormsAuthentication, CreateSharePointAuthenticationOptions(SPData.SiteURL));
                    XmlNode retXml = doc.SelectSingleNode("FIELDS");
                    // The reply must hold FIELDS/ERROR. Empty error text means success.
                    string serverErr = retXml.SelectSingleNode("ERROR").InnerText;
                    Application.DoEvents();
                    if (!String.IsNullOrEmpty(serverErr))
                    {
                        MessageBox.Show("Cannot retrieve properties: " + serverErr,
                          "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // On a server error the properties window is closed and the method returns
                        // without resetting WaitVisible.
                        frmDocProperties.Close();
                        return;
                    }
                    List<string> internalNames = new List<string>();
                    int iPropsAdded = 0;
                    XmlNodeList nodes = retXml.SelectNodes("FIELD");
                    foreach (XmlNode n in nodes)
                    {
                        Application.DoEvents();
                        eDocDefinitions.PropertyType propType;
                        switch (n.SelectSingleNode("TYPE").InnerText)
                        {
                            case "NUM":
                                // On a trial license, NUM and DATE fields are skipped before their
                                // names are recorded. An existing property of such a field is
                                // therefore marked invalid below.
                                if (globalSettings.Product.LicenseType == LorlevoLicType.wltTrial) continue;
                                propType = eDocDefinitions.PropertyType.ptNumber;
                                break;
                            case "DATE":
                                if (globalSettings.Product.LicenseType == LorlevoLicType.wltTrial) continue;
                                propType = eDocDefinitions.PropertyType.ptDate;
                                break;
                            default:
                                propType = eDocDefinitions.PropertyType.ptString;
                                break;
                        }
                        string innerPropName = n.SelectSingleNode("INNERNAME").InnerText;
                        // Every field reaching this point is recorded as valid, whether or not its
                        // property already exists. Only missing properties are added and counted.
                        internalNames.Add(innerPropName);
                        if (frmDocProperties.GetPropertyByInternalName(innerPropName) == null)
                        {
                            frmDocProperties.AddProperty(n.SelectSingleNode("TITLE").InnerText, innerPropName, propType, eDocDefinitions.ZoneStateEnum.ZoneStateNormal);
                            iPropsAdded++;
                        }
                        // A trial license stops after two new properties. Fields after the break
                        // are never recorded, so existing properties for them are marked invalid
                        // as well. For example, with fields A, B, C all new, A and B are added and
                        // C is not.
                        if (globalSettings.Product.LicenseType == LorlevoLicType.wltTrial && iPropsAdded == 2)
                        {
                            break;
                        }
                    }
                    List<PropertyControl> pcList = frmDocProperties.GetAllProperties();
                    foreach (PropertyControl pc in pcList)
                        if (pc.ZoneState != ZoneStateEnum.ZoneStateAnchor)
                            if (!internalNames.Contains(pc.PropertyInternalName)) pc.SetInvalidPropertyState();

                }
            }
            frmDocProperties.WaitVisible = false;
        }

        private void ribBtnOCRAnchor_Click(object sender, EventArgs e)
        {
            // At most two anchors are allowed. A third is refused with a message.
            if (!(frmDocProperties.GetAnchorsCount() < 2))
            {
                MessageBox.Show(lngAnchorsLimitExceeded.Text,
                        "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The GUID suffix gives each anchor a unique internal name. Zones and templates look
            // properties up by that name.
            PropertyControl pc = frmDocProperties.AddProperty("ANCHOR", "anchor_" + Guid.NewGuid().ToString(), PropertyType.ptString, ZoneStateEnum.ZoneStateAnchor);
            pc.ButtonMode = false;
            Application.DoEvents();
            AddOCRZone(-1, -1, pc);
        }

        /// <summary>
        /// Brings the form to the front on a timer tick. When iBringCounter is 0, the timer is
        /// restarted once and the counter raised to 1, so the form is activated twice and then the
        /// timer stays off.
        /// </summary>
        private void timerBringToFront_Tick(object sender, EventArgs e)
        {
          
            timerBringToFront.Enabled = false;
            Activate();
            if (iBringCounter == 0)
            {
                iBringCounter++;
                timerBringToFront.Enabled = true;
            }
        }

        private void ribbonButton2_Click(object sender, EventArgs e)
        {

        }

        private void rbcbTrialPropertiesRecognition_CheckBoxCheckChanged(object sender, EventArgs e)
        {
            // The setting is saved right away and controls whether the OCR zones tab is shown.
            globalSettings.TrialZoneEnabled = rbcbTrialPropertiesRecognition5.Checked;
            DisplayTab(tabOCRZones5, globalSettings.TrialZoneEnabled);
            globalSettings.SaveSettings();
        }

        private void frmScan_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Any exception while closing the properties window is swallowed so the form can
                // still close.
                CloseDocProperties();
            }
            catch
            {
            }
        }

        private void rbBtnOk_Click(object sender, EventArgs e)
        {
            // The file count goes to the external call before the dialog closes with OK. OK is
            // returned even when the count is 0.
            CurrentScanDefinition.ExternalCall.CreatedFilesCount = SaveAsFileExternal();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Writes the scanned pages for an external caller and returns how many files were created.
        /// A PDF request goes through CreateFiles. Any other format writes image copies and/or OCR
        /// output files per page, depending on SaveFileMode. Returns 0 when there are no pages or
        /// when OCR setup fails or is abandoned.
        /// </summary>
        private int SaveAsFileExternal()
        {
            if (pageManager.PagesCount == 0)
            {
                MessageBox.Show(lngNoPages.Text,
                        "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 0;
            }

            if (CurrentScanDefinition.ExternalCall.SaveFileFormat == FileSaveFormat.ffPDF)
            {
                ShowProgressPanel();
                Application.DoEvents();
                try
                {
                    string fullName = "";
                    string fname = "";
                    // Defaults are used only here in the PDF branch: the file is "external.pdf",
                    // and the folder is "pdf" under the temporary path, created if missing.
                    if (String.IsNullOrEmpty(CurrentScanDefinition.ExternalCall.FileName))
                        fname = "external.pdf";
                    else
                        fname = CurrentScanDefinition.ExternalCall.FileName;
                    if (String.IsNullOrEmpty(CurrentScanDefinition.ExternalCall.Directory))
                    {
                        fullName = Path.Combine(globalSettings.TemporaryPath, "pdf");
                        if (!Directory.Exists(fullName))
                        {
                            try
                            {
                                Directory.CreateDirectory(fullName);
                            }
                            catch
                            {
                                MessageBox.Show("Cannot create directory " + fullName,
                                    "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                // Returning from inside the try still runs the finally, so the
                                // wait panel is hidden on this early exit too.
                                return 0;
                            }
                        }
                        fullName = Path.Combine(fullName, fname);
                    } else        
                        fullName = Path.Combine(CurrentScanDefinition.ExternalCall.Directory, fname);
                    
                 
                    bool bSeparateFiles = cbSeparatePage.Checked;
                    // The third argument is the separate-page checkbox. The result counts the
                    // documents CreateFiles returns, and that count is the value handed back.
                    List<ResultDocument> lst = CreateFiles(fullName, false, bSeparateFiles);
                    for (int i = 0; i < pageManager.PagesCount; i++)
                    {
                        PageObject po = pageManager.Pages[i];
                        try
                        {
                            // Page data is cleared after the PDF is built. A page whose Clear
                            // fails is skipped silently so the rest are still cleared.
                            po.Clear();
                        }
                        catch
                        {
                        }
                    }
                    return lst.Count;
                }
                finally
                {
                    pWait.Visible = false;
                }
            }
            else
            {
                // OCR runs only when enabled. Without it, text, RTF and position output rely on
                // OCR data the pages already hold.
                if (globalSettings.RunOCR)
                {
                    if (frmOCR == null) frmOCR = new frmWaitOCR();                   
                    frmOCR.Show();
                    Application.DoEvents();
                    
                    currentProgressLabel = lngPreparePage.Text + " {0} " + lngFrom.Text + " {1}";
                    // The path is plain concatenation, so OCRDataPath must end with a directory
                    // separator. Both language data files must exist before OCR starts.
                    string l1 = globalSettings.OCRDataPath + eDocDefinitions.OCR.GetLanguageName(globalSettings.OCRLanguageWL1) + ".traineddata";
                    string l2 = globalSettings.OCRDataPath + eDocDefinitions.OCR.GetLanguageName(globalSettings.OCRLanguageWL2) + ".traineddata";
                    if (!File.Exists(l1) || !File.Exists(l2))
                    {
                        frmOCR.Hide();
                        MessageBox.Show(lngOCRFileNotExist.Text + " http://www.lorlevo.com.",
                            "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return 0;
                    }
                    // OCRPages returns "OK" on success. Any other text is shown, and the export
                    // goes on only if the user answers Yes.
                    string sErr = pageManager.OCRPages(pageManager.Pages, OcrType.WordsAndZonesData, globalSettings.OCRLanguageWL1, globalSettings.OCRLanguageWL2);
                    frmOCR.Hide();
                    if (sErr != "OK")
                    {
                        if (MessageBox.Show("OCR failed: " + sErr + ". Do you want to continue?", "eDocStation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                            return 0;
                    }
                }

                int j = 0;
                try
                {
                    for (int i = 0; i < pageManager.PagesCount; i++)
                    {
                        // No default folder or file name applies in this branch, so
                        // ExternalCall.Directory and FileName must both be set.
                        string externalPath = Path.Combine(CurrentScanDefinition.ExternalCall.Directory, CurrentScanDefinition.ExternalCall.FileName);
                        PageObject po = pageManager.Pages[i];

                        DisplayProgress(i + 1, pageManager.PagesCount);

                        // File names end in "_" plus the running file counter j, not the page
                        // index. With fsTextImages and ffText, two pages give base_0 and
                        // base_1.txt for page one and base_2 and base_3.txt for page two, where
                        // the images keep their original extension.
                        string origFileName = externalPath + "_" + j.ToString();
                        if (CurrentScanDefinition.ExternalCall.SaveFileMode == eDocDefinitions.FileSaveMode.fsImages ||
                            CurrentScanDefinition.ExternalCall.SaveFileMode == eDocDefinitions.FileSaveMode.fsTextImages)
                        {
                            try
                            {
                                // The original image is copied with overwrite allowed. A failed
                                // copy stops the export and returns the count so far.
                                File.Copy(po.ImagePathes.OriginalImage, origFileName + Path.GetExtension(po.ImagePathes.OriginalImage), true);
                                j++;
                            }
                            catch (Exception exc)
                            {
                                MessageBox.Show("Cannot copy " + po.ImagePathes.OriginalImage + " to " + origFileName + Path.GetExtension(po.ImagePathes.OriginalImage)
                                    + " : " + exc.Message,
                                    "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return j;
                            }
                        }
                        string ocrFileName = externalPath + "_" + j.ToString();
                        string ext = "";
                        if (CurrentScanDefinition.ExternalCall.SaveFileMode == eDocDefinitions.FileSaveMode.fsTextImages ||
                            CurrentScanDefinition.ExternalCall.SaveFileMode == eDocDefinitions.FileSaveMode.fsTextOnly)
                        {
                            try
                            {
                                // j goes up after this switch even when SaveFileFormat matches
                                // none of the three cases and no file is written.
                                switch (CurrentScanDefinition.ExternalCall.SaveFileFormat)
                                {
                                    case FileSaveFormat.ffRTF:
                                        ext = ".rtf";
                                        CreateRTFFileFromPage(po, ocrFileName + ext);
                                        break;
                                    case FileSaveFormat.ffText:
                                        ext = ".txt";
                                        CreateTextFileFromPage(po, ocrFileName + ext);
                                        break;
                                    case FileSaveFormat.ffPositions:
                                        ext = ".pos";
                                        CreatePositionFileFromPage(po, ocrFileName + ".pos");
                                        break;
                                }
                                j++;
                            }
                            catch (Exception exc)
                            {
                                MessageBox.Show("Cannot create " + ocrFileName + ext + " : " + exc.Message,
                                    "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return j;
                            }
                        }
                    }
                }
                finally
                {
                    pWait.Visible = false;
                }
                // The counter j advances once per file written, so it is the number of files created,
                // also on an early failure.
                return j;
            }
        }

        /// <summary>
        /// Writes one line per OCR word as "Left;Top;Right;Bottom;Text". FileMode.Create replaces
        /// any existing file.
        /// </summary>
        private void CreatePositionFileFromPage( PageObject po, string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    foreach (var ocrWord in po.OCRData.words)
                    {
                        sw.WriteLine(ocrWord.Left.ToString() + ";" + ocrWord.Top.ToString() + ";" + ocrWord.Right.ToString() + ";" + ocrWord.Bottom.ToString() + ";" + ocrWord.Text);
                    }
                    sw.Flush();
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Writes the page's whole OCR text unchanged. Any existing file is replaced.
        /// </summary>
        private void CreateTextFileFromPage(PageObject po, string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    sw.Write(po.OCRData.Text);
                    sw.Flush();
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// The hidden richTextBox1 control turns the plain OCR text into RTF markup. Because it
        /// uses a control, it has to run on the UI thread, and each call replaces the box's text.
        /// </summary>
        private void CreateRTFFileFromPage(PageObject po, string fileName)
        {
            richTextBox1.Text = po.OCRData.Text;
            richTextBox1.Invalidate();
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    sw.Write(richTextBox1.Rtf);
                    sw.Flush();
                    sw.Close();
                }
            }
        }
        private void rbBtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }


        /// <summary>
        /// Returns false if the discovery dialog is cancelled. Otherwise it opens settings with
        /// discovery shown on load and returns true, whatever that dialog returns.
        /// </summary>
        public bool ShowCRMDiscoverySettings()
        {
            CRMDiscoveryForm dlg = new CRMDiscoveryForm();
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;
            FormSettings formSettings = new FormSettings(globalSettings);
            formSettings.ShowCRMDiscoveryOnLoad = true;
            formSettings.ShowDialog();
            return true;
        }     

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // PageDown or Down moves to the next page, and PageUp or Up to the previous one.
            // Returning true consumes the key so focused controls do not see it.
            if (keyData == Keys.Next || keyData == Keys.Down) // PgDn
            {
                pageManager.SelectNext();
                return true;
            }
            else
            { 
                if (keyData == Keys.Prior || keyData == (Keys.Up)) // PgUp
                {
                    pageManager.SelectPrevious();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Uploads the pages to a SharePoint library chosen in a tree dialog. Returns false when
        /// there are no pages, the dialog is cancelled or sign-in fails or is cancelled. SPData is
        /// replaced with the chosen library, which later field lookups and template saves use.
        /// </summary>
        private bool SaveDocumentsToSharePoint()
        {
            
            if (pageManager.PagesCount == 0) return false;
            frmSPTree frm = new frmSPTree(globalSettings, !InvoiceRecognitionMode);
            if (frm.ShowDialog(this) != DialogResult.OK) return false;
            
            SPData = new SharePointData();
            SPData.ServerURL = frm.SelectedLibrary.ServerURL;
            SPData.SiteURL = frm.SelectedLibrary.SiteURL;
            SPData.FolderURL = frm.SelectedLibrary.FolderURL;
             
            SPData.ListId = frm.SelectedLibrary.UniqID.ToString();

            List<eDocDefinitions.ExternalProperty> externalProperties = new List<eDocDefinitions.ExternalProperty>();
            string fileName;
            // In invoice recognition mode a fixed file name is used instead of the one typed in
            // the dialog.
            if (!InvoiceRecognitionMode)
            {
                fileName = frm.FileName;
            }
            else
            {
                fileName = "ticket.pdf";
            }
            eDocDefinitions.ProcessLaunchMode lm = CurrentScanDefinition.Launcher;
            // The upload runs as a stand-alone launch. The finally restores the previous launcher
            // mode on every exit, including the early returns.
            CurrentScanDefinition.Launcher = eDocDefinitions.ProcessLaunchMode.pcStandAlone;
            try
            {
                eDocDefinitions.SharePointAuthenticationOptions authOptions = CreateSharePointAuthenticationOptions(SPData.SiteURL);
                // Interactive modern sign-in happens only for SharePoint Online URLs set to Modern
                // mode. It needs a customer app registration first.
                if (IsSharePointOnlineUrl(SPData.SiteURL) && authOptions.OnlineAuthenticationMode == eDocDefinitions.SharePointOnlineAuthenticationMode.Modern)
                {
                    if (!authOptions.CustomerAppRegistrationConfigured)
                    {
                        MessageBox.Show(authOptions.CustomerAppRegistrationRequiredMessage,
                            "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    if (!PrepareSharePointOnlineModernAuthenticationWithPrompt(authOptions)) return false;
                }
                ManualSaveToSP(cbSelectedPages.Checked, cbSeparatePage.Checked, fileName, externalProperties);
            }
            finally
            {
                CurrentScanDefinition.Launcher = lm;
            }
            return true;
        }

        /// <summary>
        /// Runs the modern sign-in on a background task while the UI thread pumps messages every 50
        /// ms, so the notice form stays responsive and can ask to cancel. Returns true only if the
        /// task ends without being cancelled or faulting. The notice form is closed on every exit.
        /// </summary>
        private bool PrepareSharePointOnlineModernAuthenticationWithPrompt(eDocDefinitions.SharePointAuthenticationOptions authOptions)
        {
            frmAutoCloseMessage msg = new frmAutoCloseMessage("Microsoft sign-in may open in your browser. Please complete authentication in the browser, then return to eDocStation.", 0, true);
            using (System.Threading.CancellationTokenSource cancellation = new System.Threading.CancellationTokenSource())
            {
                Exception authException = null;
                System.Threading.Tasks.Task authTask = null;
                try
                {
                    msg.Show(this);
                    msg.BringToFront();
                    Application.DoEvents();
                    authTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            CRMSPSHelper.SPSHelper helper = new CRMSPSHelper.SPSHelper();
                            helper.PrepareSharePointOnlineModernAuthentication(authOptions, cancellation.Token);
                        }
                        catch (Exception exc)
                        {
                            // The exception is kept for the message and rethrown so the task ends
                            // up Faulted.
                            authException = exc;
                            throw;
                        }
                    }, cancellation.Token);

                    while (!authTask.IsCompleted)
                    {
                        if (msg.CancelRequested)
                        {
                            cancellation.Cancel();
                            try
                            {
                                // After a cancel, the task gets up to 1.5 seconds to stop. Wait
                                // can throw an AggregateException for a cancelled or faulted task,
                                // and that is ignored because the result is false anyway.
                                authTask.Wait(1500);
                            }
                            catch
                            {
                            }
                            return false;
                        }
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }
                    if (authTask.IsCanceled) return false;
                    if (authTask.IsFaulted)
                    {
                        // If the task faulted before the delegate's catch could store the
                        // exception, the innermost exception from Task.Exception is used instead.
                        if (authException == null && authTask.Exception != null) authException = authTask.Exception.GetBaseException();
                        MessageBox.Show("SharePoint Online authentication failed: " + GetExceptionMessage(authException), "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    return true;
                }
                finally
                {
                    if (authTask != null && authTask.IsFaulted)
                    {
                        // Reading Exception marks a faulted task's exception as observed, so it is
                        // not reported as unobserved later.
                        AggregateException observed = authTask.Exception;
                    }
                    if (!msg.IsDisposed) msg.CloseProgrammatically();
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Returns "Unknown error" for null. An AggregateException is reduced to its innermost
        /// exception's message.
        /// </summary>
        private string GetExceptionMessage(Exception exc)
        {
            if (exc == null) return "Unknown error";
            AggregateException ae = exc as AggregateException;
            if (ae != null) return ae.GetBaseException().Message;
            return exc.Message;
        }

        private void ribBtnSaveToSP_Click(object sender, EventArgs e)
        {
            SaveDocumentsToSharePoint();
        }

        /// <summary>
        /// Loads a chosen template and applies it to every page, then refreshes the page property
        /// icons. Blocked under a trial license. When called from an frmSPS window, the template's
        /// document prefix becomes that window's file name.
        /// </summary>
        public void ribBtnOCRTemplateApplyToAll_Click(object sender, EventArgs e)
        {
            if (globalSettings.Product.LicenseType == LorlevoLicType.wltTrial)
            {
                MessageBox.Show("This option is available in the licensed version only",
                    "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            frmZoneTemplates loadForm = new frmZoneTemplates(globalSettings);
            loadForm.PropertiesSource = this.PropertiesSource;
            loadForm.SPData = this.SPData;
            loadForm.LoadMode = true;
            if (loadForm.ShowDialog(this) != DialogResult.OK)
            {
                // Cancel closes the properties window if one is open and clears the field in
                // either case.
                if (frmDocProperties != null)
                {
                    frmDocProperties.Close();
                }
                frmDocProperties = null;
            }
            else
            {
                if (frmOCR == null) frmOCR = new frmWaitOCR();
                frmOCR.Show();
                Application.DoEvents();
                // The prefix is read before loading so it can still be handed to the calling
                // window afterwards.
                string prefix = loadForm.DocPrefix;
                LoadOCRZoneTemplate(loadForm.SelectedSource, loadForm.SelectedTemplate, loadForm.TemplateFileName, null);
                AutoApplyOCRZoneTemplateToAllPages(false);
                if (sender is frmSPS)
                {
                    (sender as frmSPS).SetFileName(prefix);
                }
                pageManager.SetPropertiesIcons();
            }
        }
    }
}
