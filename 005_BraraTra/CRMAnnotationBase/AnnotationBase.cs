using System;

using eDocDefinitions;

namespace CRMAnnotationBase
{
    /// <summary>
    /// Asks the host for the credentials the plug-in signs in to CRM with
    /// </summary>
    public delegate void GetCRMCredentialsEvent(CRMAuthData udata);

    /// <summary>
    /// Credentials for CRM, filled by the host
    /// </summary>
    public class CRMAuthData
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
    }

    /// <summary>
    /// The SharePoint site and folder that hold an entity record's documents
    /// </summary>
    public class CRMSharePointLocation
    {
        public string WebURL { get; set; }
        public string FolderURL { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Base of the CRM plug-in (CRMAnnotationCreator.AnnotationCreator) that ScanCom loads
    /// </summary>
    public abstract class AnnotationBase
    {
        public event GetCRMCredentialsEvent OnGetCRMCredentials;

        protected CRMAuthData GetCRMCredentials()
        {
            CRMAuthData udata = new CRMAuthData();
            if (OnGetCRMCredentials != null)
                OnGetCRMCredentials(udata);
            return udata;
        }

        /// <summary>
        /// Attaches the file to the entity record as a note; returns "OK" or the error text
        /// </summary>
        public abstract string CreateAnnotation(string serverURL1, string serverURL2, string orgName, string filePath, string entity, Guid entityID);

        /// <summary>
        /// Writes the properties to the entity record; returns "OK" or the error text
        /// </summary>
        public abstract string SetEntityProperties(string serverURL1, string serverURL2, string orgName, string entity, Guid entityID, ExternalPropertiesCollection props);

        /// <summary>
        /// The SharePoint location of the record's documents (ErrorMessage set on failure)
        /// </summary>
        public abstract CRMSharePointLocation GetSharePointLocation(string serverURL1, string serverURL2, string orgName, Guid entityID);
    }
}
