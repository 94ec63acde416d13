using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CRMSPSHelper;
using eDocDefinitions;

namespace VeldeRen
{
    public partial class frmScan : Form
    {
        #region SharePoint
        private SharePointAuthenticationOptions CreateSharePointAuthenticationOptions(string siteUrl)
        {
            return globalSettings.CreateSharePointAuthenticationOptions(IsSharePointOnlineUrl(siteUrl));
        }

        private bool IsSharePointOnlineUrl(string siteUrl)
        {
            return frmSPTree.IsSharePointOnlineUrl(siteUrl);
        }

        /// <summary>
        /// Makes the files in the temporary folder, uploads them with their properties to the
        /// library folder in SPData and deletes them. An empty fileName is made from the quick-scan
        /// prefix when AutoName is set, otherwise asked for (frmSPS).
        /// </summary>
        private void ManualSaveToSP(bool selectedOnly, bool separate, string fileName, List<ExternalProperty> properties)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                if (globalSettings.AutoName)
                    fileName = globalSettings.QuickScanPrefix + "_" + GetDateTimeStringForFileName();
                else
                {
                    frmSPS dlg = new frmSPS(this);
                    if (dlg.ShowDialog(this) != DialogResult.OK) return;
                    fileName = dlg.FileName;
                }
            }
            if (!Path.HasExtension(fileName)) fileName = fileName + "." + globalSettings.FileFormat;

            List<PageObject> pages = selectedOnly ? pageManager.GetSelectedPages() : pageManager.Pages;
            List<ResultDocument> docs;
            SPSHelper SPS = new SPSHelper();
            SPSResult result = new SPSResult();
            // Dialogs (overwrite question, document properties) only when the run is visible.
            result.NoQuestions = !CurrentScanDefinition.VisibleMode;
            result.ListID = SPData.ListId;
            ShowProgressPanel();
            try
            {
                docs = CreateFiles(Path.Combine(globalSettings.TemporaryPath, fileName), selectedOnly, separate);
                if (docs.Count == 0) return;
                // One file per page: each file takes its own page's properties; otherwise those of
                // all its pages.
                for (int i = 0; i < docs.Count; i++)
                {
                    List<PageObject> docPages = (separate && docs.Count == pages.Count) ? pages.GetRange(i, 1) : pages;
                    AddSharePointProperties(docs[i], docPages, properties);
                }

                currentProgressLabel = lngSavingFiles.Text;
                SPS.OnProgress += new EventProgress(pageManager_OnProgress);
                SPS.UploadToSharePoint(docs, result, SPData.ServerURL, SPData.SiteURL, SPData.FolderURL, globalSettings.UseFormsAuthentication, true,
                    CreateSharePointAuthenticationOptions(SPData.SiteURL));
            }
            finally
            {
                pWait.Visible = false;
            }

            foreach (ResultDocument doc in docs)
            {
                try
                {
                    File.Delete(doc.FilePath);
                }
                catch
                {
                }
            }

            if (!string.IsNullOrEmpty(result.ErrorMessage))
            {
                MessageBox.Show("SharePoint returned error: " + result.ErrorMessage, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!result.FilesWasCreated) return;
            bUnsavedPages = false;
            if (!result.NoQuestions && !string.IsNullOrEmpty(result.DefaultEditURL))
            {
                frmSPDocProperties frmProps = new frmSPDocProperties(result, SPS);
                frmProps.ShowDialog(this);
            }
            // A library that forces check-out leaves every new file checked out to this user. The
            // result names the last file only; the others lie beside it under their own names.
            if (result.FileCheckedOut)
            {
                string folder = result.ServerRelatedDocURL.Substring(0, result.ServerRelatedDocURL.LastIndexOf('/') + 1);
                foreach (ResultDocument doc in docs)
                    SPS.CheckInItem(result.SiteURL, folder + new SPSNameHelper().GetSharePointFriendlyName(Path.GetFileNameWithoutExtension(doc.FilePath)) + Path.GetExtension(doc.FilePath), globalSettings.UseFormsAuthentication);
            }
        }

        /// <summary>
        /// The document's properties: the given list first, then the properties panel's values, then
        /// the zone values kept on its pages; a name already taken is not added again.
        /// </summary>
        private void AddSharePointProperties(ResultDocument doc, List<PageObject> pages, List<ExternalProperty> properties)
        {
            List<ExternalProperty> res = doc.PropertiesCollection.Properties;
            if (properties != null) res.AddRange(properties);
            if (frmDocProperties != null)
            {
                PropertyDestination dest = GetPropertyDestination();
                foreach (PropertyControl pc in frmDocProperties.GetAllProperties())
                {
                    if (pc.ZoneState == ZoneStateEnum.ZoneStateAnchor || string.IsNullOrEmpty(pc.PropertyValue)) continue;
                    if (res.Exists(p => p.Name == pc.PropertyName)) continue;
                    ExternalProperty prop = new ExternalProperty();
                    prop.Destination = dest;
                    prop.Name = pc.PropertyName;
                    prop.InnerName = pc.PropertyInternalName;
                    prop.PropType = pc.PropertyValueType;
                    prop.Value = pc.PropertyValue;
                    res.Add(prop);
                }
            }
            foreach (PageObject page in pages)
                foreach (ExternalProperty prop in page.PropertiesCollection.Properties)
                    if (!res.Exists(p => p.Name == prop.Name)) res.Add(prop);
        }

        /// <summary>
        /// Quick scan to SharePoint: scans, then saves all pages (one file per page when the quick
        /// scan says so) to the library folder chosen in the tree, which keeps the last choice.
        /// </summary>
        private void QuickScanSaveToSP()
        {
            CurrentScanDefinition.ResetDefinitions();
            CurrentScanDefinition.CurrentScanType = ScanProcessType.sptNew;
            CurrentScanDefinition.VisibleMode = true;
            Scan();
            if (pageManager.PagesCount == 0) return;
            frmSPTree frm = new frmSPTree(globalSettings, false);
            if (frm.ShowDialog(this) != DialogResult.OK) return;
            SPData = new SharePointData();
            SPData.ServerURL = frm.SelectedLibrary.ServerURL;
            SPData.SiteURL = frm.SelectedLibrary.SiteURL;
            SPData.FolderURL = frm.SelectedLibrary.FolderURL;
            SPData.ListId = frm.SelectedLibrary.UniqID.ToString();
            SharePointAuthenticationOptions authOptions = CreateSharePointAuthenticationOptions(SPData.SiteURL);
            if (IsSharePointOnlineUrl(SPData.SiteURL) && authOptions.OnlineAuthenticationMode == SharePointOnlineAuthenticationMode.Modern)
            {
                if (!authOptions.CustomerAppRegistrationConfigured)
                {
                    MessageBox.Show(authOptions.CustomerAppRegistrationRequiredMessage,
                        "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                if (!PrepareSharePointOnlineModernAuthenticationWithPrompt(authOptions)) return;
            }
            ManualSaveToSP(false, globalSettings.QuickScanPerPage, "", new List<ExternalProperty>());
        }

        /// <summary>
        /// The SharePoint button beside the AI choice: saves the pages to SharePoint as the main
        /// SharePoint button does.
        /// </summary>
        private void btnCustomSP_Click(object sender, EventArgs e)
        {
            SaveDocumentsToSharePoint();
        }
        #endregion
    }
}
