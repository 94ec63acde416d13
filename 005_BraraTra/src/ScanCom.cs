/*
 * Runs scans in a VeldeRen.frmScan window and delivers the resulting files to a CRM entity (as
 * annotations or through its SharePoint location), to a SharePoint folder, or to a local folder,
 * and reports the outcome as a string: "OK", "NODISCOVERY" or an error message. Each scan method
 * resets mLastScanResult, gets a list of ResultDocument files from the form, disposes the form,
 * and uploads through CRMSPSHelper.SPSHelper or a CRMAnnotationCreator.dll loaded from this
 * assembly's own folder. Uploads show frmUploadProgress through the shared frmProgress field,
 * which sph_OnProgress updates, and the scanned files are deleted afterwards. The getResult_
 * overrides read the SPSResult of the last scan. The IObjectSafety declarations let a hosting
 * browser ask this ActiveX control which scripting safety options it claims.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

using JalmeNo;
using VeldeRen;
using eDocDefinitions;

namespace BraraTra
{
    #region Interface for ActiveX safety
    /// <summary>
    /// COM import of IObjectSafety under its interface ID; because it derives from IUnknown, the
    /// order of the two methods sets their vtable slots and must not change.
    /// </summary>
    [ComImport,
     Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig makes the HRESULT come back as the enum value itself instead of being turned
        /// into an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        IObjectSafetyRetVals GetInterfaceSafetyOptions(
            ref Guid riid,
            out IObjectSafetyOpts supportedOpts,
            out IObjectSafetyOpts enabledOpts);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        IObjectSafetyRetVals SetInterfaceSafetyOptions(
            ref Guid riid,
            IObjectSafetyOpts optsMask,
            IObjectSafetyOpts enabledOpts);
    }

    /// <summary>
    /// Codes for returning from the IObjectSafety
    /// methods
    /// </summary>
    public enum IObjectSafetyRetVals : uint
    {
        /// <summary>
        /// The enum's underlying type is uint because the failure codes have the top bit set and
        /// would not fit a signed int.
        /// </summary>
        S_OK = 0x00000000,
        E_NOINTERFACE = 0x80004002,
        E_FAIL = 0x80004005
    }

    /// <summary>
    /// Flags for making the ActiveX control marked 
    /// as safe for scripting
    /// </summary>
    [Flags]
    public enum IObjectSafetyOpts
    {
        /// <summary>
        /// Bit flags, combined with bitwise OR and tested with AND; SetInterfaceSafetyOptions below
        /// checks them this way.
        /// </summary>
        INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001,
        INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002,
        INTERFACE_USES_DISPEX = 0x00000004,
        INTERFACE_USES_SECURITY_MANAGER = 0x00000008,
    }
    #endregion

    /// <summary>
    /// Under code access security this link demand requires any directly linking caller to hold the
    /// unmanaged code permission.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public class ScanCom : ScanComBase, IObjectSafety
    {
        /// <summary>
        /// Shared by the upload methods and sph_OnProgress; it is assigned just before each upload
        /// so that progress events have a window to update.
        /// </summary>
        VeldeRen.frmUploadProgress frmProgress;
        /// <summary>
        /// Replaced with a new SPSResult at the start of each CRM or SharePoint scan and read by
        /// the getResult_ methods, which dereference it and so need a scan to have run first.
        /// </summary>
        protected SPSResult mLastScanResult;

        /// <summary>
        /// Set only by SetLogStatus; while false, WriteToLog returns at once.
        /// </summary>
        private bool mLog = false;
        /// <summary>
        /// Once set, ends with a backslash, so WriteToLog can append a bare file name to it.
        /// </summary>
        private string mLogPath = "";
        // Makes the main window that the SharePoint and CRM scans (ScanToCRM, ScanToCRMAnnotation) run in.
        private Func<VeldeRen.frmScan> mNewScanForm = () => new VeldeRen.frmScan();

        #region Constructor

        /// <summary>
        /// The only constructor work is deciding whether logging is on.
        /// </summary>
        public ScanCom()
        {
            SetLogStatus();
        }

        /// <summary>
        /// Logging is switched on only by a file named log.txt beside this assembly; logs then go
        /// to a log subfolder, created if missing. For an assembly in C:\App this checks
        /// C:\App\log.txt and writes into C:\App\log\. Any exception, such as failing to create the
        /// folder, leaves logging off.
        /// </summary>
        private void SetLogStatus()
        {
            try
            {
                // CodeBase is a file URI, so Uri.LocalPath turns it into a file system path before
                // its directory is taken.
                string path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                path = new Uri(path).LocalPath;
                path = System.IO.Path.GetDirectoryName(path);

                if (System.IO.File.Exists(path + "\\log.txt"))
                {
                    mLog = true;

                    path = path + "\\log\\";

                    if (!System.IO.Directory.Exists(path))
                        System.IO.Directory.CreateDirectory(path);

                    mLogPath = path;
                }
            }
            catch
            {
                mLog = false;
            }
        }
        #endregion

        /// <summary>
        /// These accessors pass on fields of the last SPSResult unchanged.
        /// </summary>
        protected override string getResult_ItemID()
        {
            return mLastScanResult.ItemID;
        }
        protected override string getResult_SiteURL()
        {
            return mLastScanResult.SiteURL;
        }
        protected override string getResult_RootSiteURL()
        {
            return mLastScanResult.RootSiteURL;
        }
        protected override string getResult_ListID()
        {
            return mLastScanResult.ListID;
        }
        /// <summary>
        /// Booleans go out as the strings "1" and "0", like the other string results.
        /// </summary>
        protected override string getResult_FileCheckedOut()
        {
            if (mLastScanResult.FileCheckedOut)
                return "1";
            else
                return "0";
        }
        protected override string getResult_ServerRelatedDocURL()
        {
            return mLastScanResult.ServerRelatedDocURL;
        }
        protected override string getResult_FilesWasCreated()
        {
            if (mLastScanResult.FilesWasCreated)
                return "1";
            else
                return "0";
        }
        protected override string getResult_MultipleFiles()
        {
            if (mLastScanResult.MultipleFiles)
                return "1";
            else
                return "0";
        }

        /// <summary>
        /// Delegates the check-in entirely to SPSHelper.
        /// </summary>
        public override bool CheckIn(string siteURL, string serverRelatedDocURL, bool useFormsAuth)
        {
            CRMSPSHelper.SPSHelper sph = new CRMSPSHelper.SPSHelper();
            return sph.CheckInItem(siteURL, serverRelatedDocURL, useFormsAuth);
        }

        /// <summary>
        /// Scans, attaches each file to the CRM entity entityID as an annotation, then writes the
        /// merged CRM properties to the entity. If an attach reports "cannot be activated", the
        /// discovery settings dialog is shown; when it returns true, the whole upload pass runs
        /// again from the first file. Returns "OK", the first error message, "NODISCOVERY" when
        /// there is no discovery URL, or the message of any exception.
        /// </summary>
        public override string ScanToCRMAnnotation(string type, string serverURL1, string serverURL2, string orgName, string entity, string entityID)
        {
            string res = "OK";

            string path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            path = new Uri(path).LocalPath;
            path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "CRMAnnotationCreator.dll");

            // This return happens before mLastScanResult is reset, so the getters still show the
            // previous scan.
            if (!System.IO.File.Exists(path))
                return "Cannot find CRMAnnotationCreator.dll";

            try
            {
                this.mLastScanResult = new SPSResult();

                VeldeRen.frmScan frm = mNewScanForm();

                CRMData crmData = new CRMData();
                crmData.serverURL1 = serverURL1;
                crmData.serverURL2 = serverURL2;
                crmData.entity = entity;
                crmData.entityID = entityID;
                crmData.orgName = orgName;
                frm.CRMSourceData = crmData;

                frm.PropertiesSource = ZonalPropertiesSource.zpCRM;

                // Multiple documents only when type is exactly "R" (case-sensitive); any other
                // value, including null, scans in single mode.
                bool multi = (type == "R");
                List<ResultDocument> resFiles = frm.ExternalScan(multi, false, true, "CRM", null, null);

                // The annotation creator is loaded by file path and created by its type name, then
                // used through the AnnotationBase type.
                System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFrom(path);
                CRMAnnotationBase.AnnotationBase crmcreator = (CRMAnnotationBase.AnnotationBase)asm.CreateInstance("CRMAnnotationCreator.AnnotationCreator");
                // Credentials the creator asks for are filled in by CRMHelper through
                // crmcreator_OnGetCRMCredentials.
                crmcreator.OnGetCRMCredentials += new CRMAnnotationBase.GetCRMCredentialsEvent(crmcreator_OnGetCRMCredentials);

                bool retry;
                ExternalPropertiesCollection entProps;
                do
                {
                    retry = false;

                    // Re-read on each pass, so for SPLA installs the discovery URL from the
                    // settings replaces the caller's serverURL1 on every retry.
                    if (frm.globalSettings.CRMType == CRMInstallationTypeEnum.SPLA)
                        serverURL1 = frm.globalSettings.CRMDiscoURL;

                    if (string.IsNullOrEmpty(serverURL1))
                    {
                        // Nothing is attached: the scanned files go, and so does the window.
                        foreach (ResultDocument resFile in resFiles)
                        {
                            try
                            {
                                System.IO.File.Delete(resFile.FilePath);
                            }
                            catch
                            {
                            }
                        }
                        frm.Dispose();
                        return "NODISCOVERY";
                    }


                    // A new progress window for each pass; the finally block below closes it even
                    // when an attach throws.
                    frmProgress = new frmUploadProgress();

                    try
                    {
                        frmProgress.Show();

                        foreach (ResultDocument rd in resFiles)
                        {
                            System.IO.FileInfo fi = new System.IO.FileInfo(rd.FilePath);
                            // The bar is scaled in whole kilobytes: a 5,000-byte file gives 5000 /
                            // 1024 = 4. It is set to empty before the attach and full after it,
                            // with no steps in between.
                            int progressMax = Convert.ToInt32(fi.Length / 1024);
                            frmProgress.ShowProgress(0, progressMax);
                            Application.DoEvents();

                            // res holds only the latest file's result; new Guid throws
                            // FormatException for an entityID that is not a GUID, and the outer
                            // catch returns that message.
                            res = crmcreator.CreateAnnotation(serverURL1, serverURL2, orgName, rd.FilePath, entity, new Guid(entityID));
                            // Matched as a substring of the creator's message. The break abandons
                            // the remaining files; if the dialog returns false the loop ends with
                            // this message still in res, and it becomes the result.
                            if (res.Contains("cannot be activated"))
                            {
                                retry = frm.ShowCRMDiscoverySettings();
                                break;
                            }
                            // A file that could not be attached is reported, even when later files are.
                            if (res != "OK")
                                mLastScanResult.ErrorMessage = res;

                            frmProgress.ShowProgress(progressMax, progressMax);
                            Application.DoEvents();
                        }
                    }
                    finally
                    {
                        frmProgress.Close();
                        frmProgress.Dispose();
                        Application.DoEvents();
                    }

                } while (retry);
                // The form stays alive through the loop because its settings and discovery dialog
                // are used on each pass.
                frm.Dispose();

                // One property set is built from all scanned files; see
                // NormalizeCRMEntityProperties for how names clash.
                entProps = this.NormalizeCRMEntityProperties(resFiles);
                // An earlier error (the discovery settings cancelled) is not replaced by this result.
                string propertiesResult = crmcreator.SetEntityProperties(serverURL1, serverURL2, orgName, entity, new Guid(entityID), entProps);
                if (res == "OK")
                    res = propertiesResult;

                // The temporary scan files are deleted whatever the outcome; a file that cannot be
                // deleted is left in place silently.
                foreach (ResultDocument resFile in resFiles)
                {
                    try
                    {
                        System.IO.File.Delete(resFile.FilePath);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }

            // Example: file A fails with "X" and file B returns "OK"; res ends as "OK",
            // ErrorMessage holds "X", and "X" is returned.
            if (res == "OK" && !string.IsNullOrEmpty(mLastScanResult.ErrorMessage))
                return mLastScanResult.ErrorMessage;
            else
                return res;
        }

        /// <summary>
        /// Raised by the annotation creator when it needs CRM credentials; CRMHelper fills udata in
        /// place.
        /// </summary>
        void crmcreator_OnGetCRMCredentials(CRMAnnotationBase.CRMAuthData udata)
        {
            CRMSPSHelper.CRMHelper crmh = new CRMSPSHelper.CRMHelper();
            crmh.FillCRMCredentials(udata);
        }

        /// <summary>
        /// Scans into a local folder. resultType and resultFormat are matched case-insensitively,
        /// and unrecognised values fall back to images and TIF; for example "TextImages" and "PDF"
        /// give fsTextImages and ffPDF. A null for either throws inside the try, and the exception
        /// message is returned. mLastScanResult is reset here but not filled, so the getters
        /// afterwards report a fresh SPSResult.
        /// </summary>
        public override string ScanToFiles(string callerID, string scanType, string filePath, string filePrefix, string resultType, string resultFormat, NameValueCollection additionalData = null, List<string> inputFiles = null)
        {
            this.mLastScanResult = new SPSResult();

            try
            {
                VeldeRen.frmScan frm = new VeldeRen.frmScan();

                FileSaveMode fsm;
                switch (resultType.ToLower())
                {
                    case "text": fsm = FileSaveMode.fsTextOnly;
                        break;
                    case "textimages": fsm = FileSaveMode.fsTextImages;
                        break;
                    default: fsm = FileSaveMode.fsImages;
                        break;
                }

                FileSaveFormat fsf;
                switch (resultFormat.ToLower())
                {
                    case "rtf":
                        fsf = FileSaveFormat.ffRTF;
                        break;
                    case "positions":
                        fsf = FileSaveFormat.ffPositions;
                        break;
                    case "pdf":
                        fsf = FileSaveFormat.ffPDF;
                        break;
                    default:
                        fsf = FileSaveFormat.ffTIF;
                        break;
                }

                // The first argument is true only when scanType is exactly "1"; the form's result
                // string is returned as is.
                string result = frm.ExternalScanToFile(scanType == "1", filePath, filePrefix, callerID, fsm, fsf, additionalData, inputFiles);
                frm.Dispose();
                return result;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Asks the annotation creator for the SharePoint location tied to the CRM entity, scans
        /// and uploads into that location with ScanToCRM, then writes the merged CRM properties to
        /// the entity. A location error containing "cannot be activated" becomes "NODISCOVERY", as
        /// does an empty discovery URL.
        /// </summary>
        public override string ScanToCRM2016(string type, string serverURL1, string serverURL2, string orgName, string entity, string entityID, string crmEntityURL)
        {
            string res = "OK";

            try
            {
                // DoEvents lets the wait window paint before the slow location lookup starts.
                frmWait fwait = new frmWait();
                fwait.Show();
                Application.DoEvents();

                CRMAnnotationBase.CRMSharePointLocation spLoc = null;
                try
                {
                    string path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                    path = new Uri(path).LocalPath;
                    path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "CRMAnnotationCreator.dll");

                    if (!System.IO.File.Exists(path))
                        return "Cannot find CRMAnnotationCreator.dll";

                    System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFrom(path);

                    VeldeRen.frmScan frmScanCRM = new VeldeRen.frmScan();
                    // SPLA installs use the discovery URL from the settings in place of the
                    // caller's; the form is created only to read these settings and is disposed
                    // straight after.
                    if (frmScanCRM.globalSettings.CRMType == CRMInstallationTypeEnum.SPLA)
                    {
                        serverURL1 = frmScanCRM.globalSettings.CRMDiscoURL;
                    }
                    if (string.IsNullOrEmpty(serverURL1))
                    {
                        frmScanCRM.Dispose();
                        return "NODISCOVERY";
                    }
                    try
                    {
                        frmScanCRM.Dispose();
                        frmScanCRM = null;
                    }
                    catch { }

                    CRMAnnotationBase.AnnotationBase crmcreator = (CRMAnnotationBase.AnnotationBase)asm.CreateInstance("CRMAnnotationCreator.AnnotationCreator");
                    crmcreator.OnGetCRMCredentials += new CRMAnnotationBase.GetCRMCredentialsEvent(crmcreator_OnGetCRMCredentials);
                    // The returned location holds either an ErrorMessage or the WebURL and
                    // FolderURL used for the upload.
                    spLoc = crmcreator.GetSharePointLocation(serverURL1, serverURL2, orgName, new Guid(entityID));
                }
                finally
                {
                    // This finally also runs on the early returns above, so the wait window closes
                    // on every path out of the lookup.
                    try
                    {
                        fwait.Close();
                    }
                    catch
                    {
                    }
                }

                if (!string.IsNullOrEmpty(spLoc.ErrorMessage))
                {
                    res = spLoc.ErrorMessage;
                    if (res.Contains("cannot be activated"))
                    {
                        res = "NODISCOVERY";
                    }
                }
                else
                {
                    List<ResultDocument> resFiles = null;
                    // ScanToCRM fills resFiles through the ref parameter; its files are already
                    // deleted from disk, but their property lists are still in memory for the
                    // merge below.
                    res = this.ScanToCRM(type, spLoc.WebURL, spLoc.FolderURL, entity, crmEntityURL, ref resFiles);

                    // The "CRM" link property that ScanToCRM adds has the SharePoint destination,
                    // so this merge leaves it out of the entity properties.
                    ExternalPropertiesCollection entProps = this.NormalizeCRMEntityProperties(resFiles);

                    string path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                    path = new Uri(path).LocalPath;
                    path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "CRMAnnotationCreator.dll");

                    if (!System.IO.File.Exists(path))
                        return "Cannot find CRMAnnotationCreator.dll";

                    System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFrom(path);
                    // A second creator instance is made here because the first went out of scope
                    // with the lookup block.
                    CRMAnnotationBase.AnnotationBase crmcreator = (CRMAnnotationBase.AnnotationBase)asm.CreateInstance("CRMAnnotationCreator.AnnotationCreator");
                    crmcreator.OnGetCRMCredentials += new CRMAnnotationBase.GetCRMCredentialsEvent(crmcreator_OnGetCRMCredentials);

                    // The upload's error is not replaced by this result.
                    string propertiesResult = crmcreator.SetEntityProperties(serverURL1, serverURL2, orgName, entity, new Guid(entityID), entProps);
                    if (res == "OK")
                        res = propertiesResult;
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }

            return res;
        }

        /// <summary>
        /// Merges the CRM and common properties of all files into one collection, keyed by
        /// case-sensitive Name. Properties with an empty or null value are skipped, and for a
        /// repeated name the first non-empty value is kept: Title "A" in file 1 and Title "B" in
        /// file 2 give "A". Common properties without an InnerName get their Name as InnerName,
        /// which changes the documents' own property objects; those same objects are added to the
        /// result.
        /// </summary>
        private ExternalPropertiesCollection NormalizeCRMEntityProperties(List<ResultDocument> resFiles)
        {
            ExternalPropertiesCollection enProps = new ExternalPropertiesCollection();
            foreach (ResultDocument rd in resFiles)
            {
                foreach (ExternalProperty rdProp in rd.PropertiesCollection.Properties)
                {
                    if (rdProp.Destination == PropertyDestination.pdCRM ||
                        rdProp.Destination == PropertyDestination.pdCommon)
                    {
                        if (!string.IsNullOrEmpty(rdProp.Value))
                        {
                            if (rdProp.Destination == PropertyDestination.pdCommon && string.IsNullOrEmpty(rdProp.InnerName))
                                rdProp.InnerName = rdProp.Name;

                            bool foundMatch = false;
                            foreach (ExternalProperty enProp in enProps.Properties)
                            {
                                if (enProp.Name == rdProp.Name)
                                {
                                    foundMatch = true;

                                    if (String.IsNullOrEmpty(enProp.Value))
                                    {
                                        enProp.Value = rdProp.Value;
                                    }

                                    break;
                                }
                            }
                            if (!foundMatch)
                                enProps.Properties.Add(rdProp);
                        }
                    }
                }
            }

            return enProps;
        }

        /// <summary>
        /// The scan form is created only to show its discovery settings dialog.
        /// </summary>
        public override void ShowCRMDiscoverySettings()
        {

            VeldeRen.frmScan frmScanCRM = new VeldeRen.frmScan();

            frmScanCRM.ShowCRMDiscoverySettings();
        }

        /// <summary>
        /// Scans with CRM as the property source, tags every file with a SharePoint URL property
        /// named "CRM" whose value is crmEntityURL, uploads the files to folderURL on siteURL, and
        /// deletes them. siteURL serves as both server and site URL. resFiles is returned to the
        /// caller through the ref parameter.
        /// </summary>
        public override string ScanToCRM(string type, string siteURL, string folderURL, string entity, string crmEntityURL, ref List<ResultDocument> resFiles)
        {
            string res = "OK";

            try
            {
                this.mLastScanResult = new SPSResult();

                VeldeRen.frmScan frm = mNewScanForm();

                CRMData crmData = new CRMData();
                crmData.entity = entity;
                crmData.entityURL = crmEntityURL;
                frm.CRMSourceData = crmData;

                frm.PropertiesSource = ZonalPropertiesSource.zpCRM;

                bool multi = (type == "R");
                resFiles = frm.ExternalScan(multi, false, true, "CRM", null, null);

                // Read before the form is disposed, because the upload happens after that.
                bool useFormsAuth = frm.globalSettings.UseFormsAuthentication;
                frm.Dispose();

                foreach (ResultDocument resFile in resFiles)
                {
                    ExternalProperty crmURL = new ExternalProperty();
                    crmURL.Destination = PropertyDestination.pdSharePoint;
                    crmURL.Name = "CRM";
                    crmURL.PropType = PropertyType.ptURL;
                    crmURL.URLDescription = "CRM";
                    crmURL.Value = crmEntityURL;
                    resFile.PropertiesCollection.Properties.Add(crmURL);
                }

                this.frmProgress = new frmUploadProgress();

                try
                {
                    this.frmProgress.Show();
                    Application.DoEvents();
                    CRMSPSHelper.SPSHelper sph = new CRMSPSHelper.SPSHelper();
                    sph.OnProgress += new EventProgress(sph_OnProgress);
                    // mLastScanResult is passed to the upload, and a non-empty ErrorMessage left
                    // in it replaces "OK" as the result below.
                    sph.UploadToSharePoint(resFiles, mLastScanResult, siteURL, siteURL, folderURL, useFormsAuth, true);
                }
                finally
                {
                    this.frmProgress.Close();
                    this.frmProgress.Dispose();
                    Application.DoEvents();
                }

                foreach (ResultDocument resFile in resFiles)
                {
                    try
                    {
                        System.IO.File.Delete(resFile.FilePath);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }

            if (res == "OK" && mLastScanResult.ErrorMessage != "")
                return mLastScanResult.ErrorMessage;
            else
                return res;
        }

        #region ScanToSharePoint
        /// <summary>
        /// Shared by both SharePoint entry points. Only the first character of ScanType is kept as
        /// the scan mode; a rest of "365" switches the file prefix to "SP365". "R365" gives mode
        /// "R" and prefix "SP365", "R" keeps "SP", and "S2" gives "S" with "SP". The trimming is
        /// written back into the caller's SharePointData. A null ScanType throws here, before the
        /// try, so that exception reaches the caller instead of being returned as a message.
        /// </summary>
        private string ScanToSharePointInternal(SharePointData spData)
        {
            string prefix = "SP";
            string user;
            string mainResult;

            if (spData.ScanType.Length > 1)
            {
                string ST365 = spData.ScanType.Substring(1);
                spData.ScanType = spData.ScanType.Substring(0, 1);

                if (ST365 == "365")
                    prefix = "SP365";
            }

            user = System.Security.Principal.WindowsIdentity.GetCurrent().Name;

            mainResult = "OK";
            try
            {
                this.mLastScanResult = new SPSResult();

                VeldeRen.frmScan frm = mNewScanForm();

                frm.SPData = spData;

                frm.PropertiesSource = ZonalPropertiesSource.zpSharePoint;

                bool multi = (spData.ScanType == "R");
                string RFileName = null;
                // A file name without a dot gets ".pdf": "invoice" becomes "invoice.pdf", while
                // "a.tif" stays unchanged. The third ExternalScan argument is true only when no
                // file name was given.
                if (!string.IsNullOrEmpty(spData.FileName))
                {
                    RFileName = spData.FileName;
                    if (RFileName.IndexOf(".") < 0)
                        RFileName += ".pdf";
                }
                List<ResultDocument> resFiles = frm.ExternalScan(multi, false, string.IsNullOrEmpty(RFileName), prefix, null, RFileName);

                if (spData.externalProperties != null)
                {
                    foreach (ResultDocument resFile in resFiles)
                    {
                        // Each key carries its type in its first character and the name from the
                        // third character on; the second character is dropped. So "s_Title" gives
                        // type "s" and name "Title". A letter not listed leaves PropType at its
                        // default, a key shorter than two characters throws and ends the scan with
                        // that message, and every file gets its own copy of each property.
                        foreach (string propName in spData.externalProperties.Keys)
                        {
                            string pName = propName.Substring(2);
                            string pType = propName.Substring(0, 1);

                            ExternalProperty rdProperty = new ExternalProperty();
                            rdProperty.Destination = PropertyDestination.pdSharePoint;
                            rdProperty.Name = pName;
                            rdProperty.Value = spData.externalProperties[propName];

                            switch (pType)
                            {
                                case "s":
                                    rdProperty.PropType = PropertyType.ptString;
                                    break;
                                case "u":
                                    rdProperty.PropType = PropertyType.ptURL;
                                    break;
                                case "n":
                                    rdProperty.PropType = PropertyType.ptNumber;
                                    break;
                                case "d":
                                    rdProperty.PropType = PropertyType.ptDate;
                                    break;
                                case "l":
                                    rdProperty.PropType = PropertyType.ptLookup;
                                    break;
                                case "c":
                                    rdProperty.PropType = PropertyType.ptChoice;
                                    break;
                            }

                            resFile.PropertiesCollection.Properties.Add(rdProperty);
                        }
                    }
                }

                bool useFormsAuth = frm.globalSettings.UseFormsAuthentication;

                frm.Dispose();
                GC.Collect();

                this.frmProgress = new frmUploadProgress();

                try
                {
                    this.frmProgress.Show();
                    Application.DoEvents();
                    CRMSPSHelper.SPSHelper sph = new CRMSPSHelper.SPSHelper();
                    sph.OnProgress += new EventProgress(sph_OnProgress);
                    // An empty ServerURL falls back to SiteURL.
                    string srvURL = spData.ServerURL;
                    if (string.IsNullOrEmpty(srvURL))
                        srvURL = spData.SiteURL;

                    sph.UploadToSharePoint(resFiles, mLastScanResult, srvURL, spData.SiteURL, spData.FolderURL, useFormsAuth, true);
                }
                finally
                {
                    this.frmProgress.Close();
                    this.frmProgress.Dispose();
                    Application.DoEvents();
                }

                foreach (ResultDocument resFile in resFiles)
                {
                    try
                    {
                        System.IO.File.Delete(resFile.FilePath);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception e)
            {
                // This is the only scan path that writes exceptions to the log.
                WriteToLog("Exception: " + e.Message);
                mainResult = e.Message;
            }

            // A non-empty ErrorMessage left by the upload replaces "OK", as in the CRM methods.
            if (mainResult == "OK" && mLastScanResult.ErrorMessage != "")
                mainResult = mLastScanResult.ErrorMessage;

            GC.Collect();

            return mainResult;
        }

        /// <summary>
        /// Simple entry point that takes four strings and sets every other scan option explicitly
        /// to null before running the shared SharePoint scan.
        /// </summary>
        public string ScanToSharePoint(string type, string siteURL, string folderURL, string listId)
        {
            SharePointData spData = new SharePointData();
            spData.ScanType = type;
            spData.SiteURL = siteURL;
            spData.FolderURL = folderURL;
            spData.ListId = listId;
            spData.Protocol = null;
            spData.ScanSource = null;
            spData.ColorScheme = null;
            spData.Resolution = null;
            spData.ResultFormat = null;
            spData.AutoName = null;
            spData.UILanguage = null;
            spData.SeparatorSheets = null;
            spData.BarcodeRecognition = null;
            spData.OCR = null;

            return ScanToSharePointInternal(spData);
        }

        /// <summary>
        /// The caller's object is used directly, so its ScanType is trimmed in place by the shared
        /// method.
        /// </summary>
        public override string ScanToSharePointExtended(SharePointData sData)
        {
            return ScanToSharePointInternal(sData);
        }
        #endregion

        #region Log operations

        /// <summary>
        /// Appends one line, prefixed with the local time and "ScanCom: ", to a daily file named
        /// from the current date as yyyyMMdd plus ".log" in mLogPath. FileMode.Append creates the
        /// file if it does not exist, and ReadWrite sharing lets other writers and readers open it
        /// at the same time. Any failure is ignored.
        /// </summary>
        public void WriteToLog(string info)
        {
            if (!this.mLog)
                return;

            try
            {
                DateTime dt = DateTime.Now;
                string filename = mLogPath + dt.ToString("yyyyMMdd") + ".log";

                System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);
                sw.WriteLine(DateTime.Now.ToString() + ":  ScanCom: " + info);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {
                return;
            }
        }

        #endregion

        public override List<SharePointData> DownloadFilesFromSP(string siteURL, Guid lstID, string destinationPath, List<string> allowedExtensions)
        {
            CRMSPSHelper.SPSHelper sph = new CRMSPSHelper.SPSHelper();
            // Delegates to DownloadDocuments with fixed final arguments false and 20, which the
            // caller cannot change.
            return sph.DownloadDocuments(siteURL, lstID, destinationPath, allowedExtensions, false, 20);
        }

        public override SharePointData DownloadFilesFromSPById(string siteURL, Guid lstID, string destinationPath, List<string> allowedExtensions, int itemId)
        {
            CRMSPSHelper.SPSHelper sph = new CRMSPSHelper.SPSHelper();
            return sph.DownloadDocumentById(siteURL, lstID, destinationPath, allowedExtensions, itemId);
        }

        public override void AutoUploadToSP(string sFilePath, SharePointData spdefs)
        {
            // Hands the file and its SharePoint settings to the form's QuiteUploadToSP without
            // showing the scan.
            VeldeRen.frmScan fScan = new VeldeRen.frmScan();
            fScan.QuiteUploadToSP(sFilePath, spdefs);
        }

        /// <summary>
        /// Raised by SPSHelper during an upload; it relies on frmProgress having been created just
        /// before the upload began.
        /// </summary>
        void sph_OnProgress(object sender, int progressValue, int totalValue)
        {
            this.frmProgress.ShowProgress(progressValue, totalValue);
        }

        #region IObjectSafety Members

        // The control downloads, uploads and writes files at paths its caller names, so it claims
        // no safety for untrusted callers or data: the browser's zone settings decide whether a
        // page may script it.
        public IObjectSafetyRetVals GetInterfaceSafetyOptions(ref Guid riid, out IObjectSafetyOpts supportedOpts, out IObjectSafetyOpts enabledOpts)
        {
            // Reports no supported and no enabled options, and returns S_OK for any interface ID.
            supportedOpts = 0;
            enabledOpts = 0;
            return IObjectSafetyRetVals.S_OK;
        }

        public IObjectSafetyRetVals SetInterfaceSafetyOptions(ref Guid riid, IObjectSafetyOpts optsMask, IObjectSafetyOpts enabledOpts)
        {
            // Accepts a request only if it enables no option. With mask 0x3 and enabled 0x1 the
            // AND gives 1, so the result is E_FAIL; with enabled 0 it is S_OK.
            return (optsMask & enabledOpts) == 0 ? IObjectSafetyRetVals.S_OK : IObjectSafetyRetVals.E_FAIL;
        }
        #endregion
    }
}
