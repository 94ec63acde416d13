/*
 * Declares the abstract interface that a COM host calls on the scanning component. It has
 * operations that scan or move documents to files, SharePoint or CRM, and read-only properties
 * that give the outcome of the last operation. Each public result property only forwards to a
 * matching protected abstract getter, so a derived class decides where results are kept and how
 * they are worked out. ComVisible(true) exposes the public members through COM. Because the class
 * is abstract, the host always works with a concrete subclass.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

using eDocDefinitions;

namespace JalmeNo
{
    /// <summary>
    /// Base of the ScanCom ActiveX object: the calls its host makes, and the results of the last scan
    /// </summary>
    [ComVisible(true)]
    public abstract class ScanComBase
    {
        #region Results of the last scan

        /// <summary>
        /// Every read of a result property calls into the subclass again; nothing is cached here,
        /// so two reads can differ if the subclass has changed its state in between.
        /// </summary>
        public string ItemID
        {
            get { return getResult_ItemID(); }
        }
        public string SiteURL
        {
            get { return getResult_SiteURL(); }
        }
        public string RootSiteURL
        {
            get { return getResult_RootSiteURL(); }
        }
        public string ListID
        {
            get { return getResult_ListID(); }
        }
        public string FileCheckedOut
        {
            get { return getResult_FileCheckedOut(); }
        }
        public string ServerRelatedDocURL
        {
            get { return getResult_ServerRelatedDocURL(); }
        }
        public string FilesWasCreated
        {
            get { return getResult_FilesWasCreated(); }
        }
        public string MultipleFiles
        {
            get { return getResult_MultipleFiles(); }
        }

        /// <summary>
        /// A subclass must implement each getter below. Each one is read by exactly one public
        /// property above, and whatever it returns, null included, reaches the caller unchanged.
        /// </summary>
        protected abstract string getResult_ItemID();
        protected abstract string getResult_SiteURL();
        protected abstract string getResult_RootSiteURL();
        protected abstract string getResult_ListID();
        protected abstract string getResult_FileCheckedOut();
        protected abstract string getResult_ServerRelatedDocURL();
        protected abstract string getResult_FilesWasCreated();
        protected abstract string getResult_MultipleFiles();

        #endregion

        public abstract bool CheckIn(string siteURL, string serverRelatedDocURL, bool useFormsAuth);
        public abstract string ScanToCRMAnnotation(string type, string serverURL1, string serverURL2, string orgName, string entity, string entityID);
        /// <summary>
        /// additionalData and inputFiles default to null, so an implementation has to handle a call
        /// that passes neither of them.
        /// </summary>
        public abstract string ScanToFiles(string callerID, string scanType, string filePath, string filePrefix, string resultType, string resultFormat,
            NameValueCollection additionalData = null, List<string> inputFiles = null);
        public abstract string ScanToCRM2016(string type, string serverURL1, string serverURL2, string orgName, string entity, string entityID, string crmEntityURL);
        public abstract void ShowCRMDiscoverySettings();
        /// <summary>
        /// resFiles is passed by ref, so an implementation may replace the caller's list object and
        /// not only add entries to it.
        /// </summary>
        public abstract string ScanToCRM(string type, string siteURL, string folderURL, string entity, string crmEntityURL, ref List<ResultDocument> resFiles);
        public abstract string ScanToSharePointExtended(SharePointData sData);
        public abstract List<SharePointData> DownloadFilesFromSP(string siteURL, Guid lstID, string destinationPath, List<string> allowedExtensions);
        public abstract SharePointData DownloadFilesFromSPById(string siteURL, Guid lstID, string destinationPath, List<string> allowedExtensions, int itemId);
        public abstract void AutoUploadToSP(string sFilePath, SharePointData spdefs);
    }
}
