using System;
using System.IO;
using System.Xml;

namespace CRMSPSHelper
{
    /// <summary>
    /// CRM side of the helper: the OCR property fields of a CRM entity, described in the settings
    /// folder's crmextensions.xml.
    /// </summary>
    public class CRMHelper
    {
        /// <summary>
        /// Returns the entity's fields in the FIELDS XML that SPSHelper.GetLibraryFields returns
        /// (ERROR first, then one FIELD with TITLE, INNERNAME and TYPE each). crmextensions.xml holds
        /// &lt;CRMEXTENSIONS&gt;&lt;ENTITY NAME="common"&gt;&lt;FIELD&gt;&lt;TITLE/&gt;&lt;INNERNAME/&gt;&lt;TYPE/&gt;&lt;/FIELD&gt;...
        /// A missing file or entity gives the reason in ERROR.
        /// </summary>
        public XmlDocument GetOCRFields(string entityName, string settingsPath)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.CreateElement("FIELDS");
            doc.AppendChild(root);
            XmlNode node = doc.CreateElement("ERROR");
            root.AppendChild(node);
            try
            {
                XmlDocument ext = new XmlDocument();
                ext.Load(Path.Combine(settingsPath, "crmextensions.xml"));
                XmlNode entity = null;
                foreach (XmlElement e in ext.DocumentElement.SelectNodes("ENTITY"))
                {
                    if (string.Equals(e.GetAttribute("NAME"), entityName, StringComparison.OrdinalIgnoreCase))
                    {
                        entity = e;
                        break;
                    }
                }
                if (entity == null)
                {
                    node.InnerText = "Entity " + entityName + " is not described in crmextensions.xml";
                    return doc;
                }
                foreach (XmlNode f in entity.SelectNodes("FIELD"))
                    root.AppendChild(doc.ImportNode(f, true));
            }
            catch (Exception e)
            {
                node.InnerText = e.Message;
            }
            return doc;
        }

        /// <summary>
        /// Fills the CRM plug-in's credentials with the ones saved for SharePoint; nothing is filled
        /// when none are saved.
        /// </summary>
        public void FillCRMCredentials(CRMAnnotationBase.CRMAuthData udata)
        {
            UserCredentials usrcred = new UserCredentialsManager("CRMSPSHelper").LoadUserCredentials();
            if (usrcred == null)
                return;
            udata.UserName = usrcred.UserName;
            udata.Password = usrcred.Password;
            udata.Domain = usrcred.Domain;
        }
    }
}
