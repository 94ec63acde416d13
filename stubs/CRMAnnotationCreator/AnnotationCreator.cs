// Stand-in for the CRM plug-in CRMAnnotationCreator.dll that ScanCom (005) loads. The real plug-in talks
// to Dynamics CRM, a server that cannot be had here; this one keeps the CRM records in a folder named by
// the environment variable EDOC_CRM_STORE:
//   <store>/<orgName>/<entity>/<entityID>/              an entity record (it exists when its folder does)
//   <store>/<orgName>/<entity>/<entityID>/notes/<id>/    a note: the attached file and note.txt
//   <store>/<orgName>/<entity>/<entityID>/properties.txt the record's properties, one "name=value" a line
//   <store>/<orgName>/<entity>/<entityID>/sharepoint.txt its SharePoint location: WebURL=..., FolderURL=...
using System;
using System.Collections.Generic;
using System.IO;

using CRMAnnotationBase;
using eDocDefinitions;

namespace CRMAnnotationCreator
{
    public class AnnotationCreator : AnnotationBase
    {
        public override string CreateAnnotation(string serverURL1, string serverURL2, string orgName, string filePath, string entity, Guid entityID)
        {
            try
            {
                string record = FindRecord(orgName, entity, entityID);
                if (record == null)
                    return NoRecord(entity, entityID);

                CRMAuthData udata = GetCRMCredentials();
                string note = Path.Combine(record, "notes", Guid.NewGuid().ToString());
                Directory.CreateDirectory(note);
                File.Copy(filePath, Path.Combine(note, Path.GetFileName(filePath)));
                File.WriteAllLines(Path.Combine(note, "note.txt"), new string[] {
                    "filename=" + Path.GetFileName(filePath),
                    "createdby=" + (string.IsNullOrEmpty(udata.Domain) ? "" : udata.Domain + "\\") + udata.UserName,
                    "createdon=" + DateTime.Now.ToString("s") });
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public override string SetEntityProperties(string serverURL1, string serverURL2, string orgName, string entity, Guid entityID, ExternalPropertiesCollection props)
        {
            try
            {
                string record = FindRecord(orgName, entity, entityID);
                if (record == null)
                    return NoRecord(entity, entityID);

                GetCRMCredentials();
                string file = Path.Combine(record, "properties.txt");
                Dictionary<string, string> values = ReadValues(file);
                foreach (ExternalProperty prop in props.Properties)
                    values[string.IsNullOrEmpty(prop.InnerName) ? prop.Name : prop.InnerName] = prop.Value;

                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> kv in values)
                    lines.Add(kv.Key + "=" + kv.Value);
                File.WriteAllLines(file, lines.ToArray());
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public override CRMSharePointLocation GetSharePointLocation(string serverURL1, string serverURL2, string orgName, Guid entityID)
        {
            CRMSharePointLocation loc = new CRMSharePointLocation();
            try
            {
                string record = FindRecord(orgName, null, entityID);
                if (record == null)
                {
                    loc.ErrorMessage = NoRecord("record", entityID);
                    return loc;
                }

                GetCRMCredentials();
                Dictionary<string, string> values = ReadValues(Path.Combine(record, "sharepoint.txt"));
                string webURL, folderURL;
                if (!values.TryGetValue("WebURL", out webURL) || !values.TryGetValue("FolderURL", out folderURL))
                {
                    loc.ErrorMessage = "No SharePoint location is set for the record " + entityID;
                    return loc;
                }
                loc.WebURL = webURL;
                loc.FolderURL = folderURL;
            }
            catch (Exception ex)
            {
                loc.ErrorMessage = ex.Message;
            }
            return loc;
        }

        /// <summary>
        /// The record's folder, or null; entity null looks through every entity of the organization
        /// </summary>
        private static string FindRecord(string orgName, string entity, Guid entityID)
        {
            string store = Environment.GetEnvironmentVariable("EDOC_CRM_STORE");
            if (string.IsNullOrEmpty(store))
                throw new InvalidOperationException("The CRM store is not set (EDOC_CRM_STORE)");

            string org = Path.Combine(store, orgName ?? "");
            if (!Directory.Exists(org))
                return null;

            foreach (string ent in Directory.GetDirectories(org))
            {
                if (entity != null && !string.Equals(Path.GetFileName(ent), entity, StringComparison.OrdinalIgnoreCase))
                    continue;
                string record = Path.Combine(ent, entityID.ToString());
                if (Directory.Exists(record))
                    return record;
            }
            return null;
        }

        private static string NoRecord(string entity, Guid entityID)
        {
            return "The " + entity + " with id " + entityID + " does not exist";
        }

        private static Dictionary<string, string> ReadValues(string file)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
            return values;
        }
    }
}
