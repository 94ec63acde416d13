// Stand-in for SharePoint's content database: the store folder shared by the SharePoint stand-in
// server (stubs/SharePointServer) and the client object model stand-in (this library).
//
// Store layout (the server object model stand-in of part 006 reads the same sites and lists):
// - Root folder: environment variable SPSTUB_STORE (the server also takes it as an argument).
//   Port: SPSTUB_PORT (or argument). URLs are http://127.0.0.1:<port>/...
// - URL http://127.0.0.1:<port>/<path> <-> folder <store>/<path> (path segments URL-decoded).
// - A site is a folder holding `_site.xml`: <Site Title="..." Id="{guid}" RequireUser="false"/>;
//   the root site is the store root (with its own _site.xml). RequireUser="true" -> the server
//   answers 401 to requests without valid credentials.
// - A document library is a folder directly in a site folder holding `_list.xml`:
//   <List Id="{guid}" Title="Documents" BaseTemplate="101" Hidden="false"> with
//   <Field InternalName="..." Title="..." Type="Text|DateTime|Choice|Number|Currency|URL|Lookup|Boolean"
//   Hidden="false"/> children. Its RootFolder URL is its server-relative folder URL.
// - Folders are sub-folders; files are files. Names starting with "_" are the store's own data and
//   are never listed as sites/lists/folders/files.
// This part's own data, beside the layout above:
// - `<folder>/_item.<file name>.xml` beside each file: <Item Id="1" CheckOutType="None|Online">
//   <Value Name="InternalName">text</Value>...</Item>. Ids are unique within a library (highest + 1).
// - `<List ... ForceCheckout="true">`: files put into that library start checked out ("Online").
// - `<store>/_users.xml`: <Users><User Name="alice" Password="..."/></Users>, the valid credentials
//   for RequireUser sites (a "DOMAIN\" prefix of the user name is ignored).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;

namespace SharePointStandIn
{
    public class SPStore
    {
        public string Root { get; private set; }

        public SPStore(string root)
        {
            if (string.IsNullOrEmpty(root)) throw new InvalidOperationException("The SharePoint stand-in store is not set (SPSTUB_STORE).");
            Root = Path.GetFullPath(root);
        }

        public static SPStore FromEnvironment()
        {
            return new SPStore(Environment.GetEnvironmentVariable("SPSTUB_STORE"));
        }

        #region Paths
        /// <summary>"/sites/a/Shared%20Documents/" -> "/sites/a/Shared Documents"; "" or "/" -> "/".</summary>
        public static string Normalize(string serverRelativeUrl)
        {
            var segs = (serverRelativeUrl ?? "").Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => Uri.UnescapeDataString(s)).ToArray();
            return "/" + string.Join("/", segs);
        }

        public static string Parent(string url)
        {
            url = Normalize(url);
            int i = url.LastIndexOf('/');
            return i <= 0 ? "/" : url.Substring(0, i);
        }

        public static string Combine(string url, string name)
        {
            url = Normalize(url);
            return (url == "/" ? "" : url) + "/" + name;
        }

        public static string NameOf(string url)
        {
            url = Normalize(url);
            return url.Substring(url.LastIndexOf('/') + 1);
        }

        public string PathOf(string serverRelativeUrl)
        {
            string path = Root;
            foreach (string seg in Normalize(serverRelativeUrl).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (seg == ".." || seg == ".") throw new ArgumentException("Invalid URL: " + serverRelativeUrl);
                path = Path.Combine(path, seg);
            }
            return path;
        }

        /// <summary>True when a segment of the URL is store data (name starting with "_").</summary>
        public static bool IsHidden(string serverRelativeUrl)
        {
            return Normalize(serverRelativeUrl).Split('/').Any(s => s.StartsWith("_"));
        }

        public bool FolderExists(string url) { return !IsHidden(url) && Directory.Exists(PathOf(url)); }
        public bool FileExists(string url) { return !IsHidden(url) && File.Exists(PathOf(url)); }

        public IEnumerable<string> SubFolders(string url)
        {
            return Directory.GetDirectories(PathOf(url)).Select(Path.GetFileName).Where(n => !n.StartsWith("_"))
                .OrderBy(n => n, StringComparer.Ordinal).Select(n => Combine(url, n));
        }

        public IEnumerable<string> Files(string url)
        {
            return Directory.GetFiles(PathOf(url)).Select(Path.GetFileName).Where(n => !n.StartsWith("_"))
                .OrderBy(n => n, StringComparer.Ordinal).Select(n => Combine(url, n));
        }
        #endregion

        #region Sites and lists
        public XmlElement ReadInfo(string folderUrl, string file)
        {
            string p = Path.Combine(PathOf(folderUrl), file);
            if (!File.Exists(p)) return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(p);
            return doc.DocumentElement;
        }

        public bool IsSite(string url) { return FolderExists(url) && File.Exists(Path.Combine(PathOf(url), "_site.xml")); }
        public bool IsList(string url) { return FolderExists(url) && File.Exists(Path.Combine(PathOf(url), "_list.xml")); }

        /// <summary>The nearest site folder at or above url (server-relative), or null.</summary>
        public string FindSite(string url)
        {
            url = Normalize(url);
            while (true)
            {
                if (IsSite(url)) return url;
                if (url == "/") return null;
                url = Parent(url);
            }
        }

        /// <summary>The top site of the site collection: site folders chained up without a gap.</summary>
        public string SiteCollectionOf(string siteUrl)
        {
            string url = Normalize(siteUrl);
            while (url != "/" && IsSite(Parent(url))) url = Parent(url);
            return url;
        }

        /// <summary>The library folder holding url (at or above it), or null.</summary>
        public string FindList(string url)
        {
            url = Normalize(url);
            while (true)
            {
                if (IsList(url)) return url;
                if (url == "/") return null;
                url = Parent(url);
            }
        }

        public IEnumerable<string> ListsOf(string siteUrl)
        {
            return SubFolders(siteUrl).Where(IsList);
        }

        public void CreateList(string siteUrl, string title, int baseTemplate)
        {
            string url = Combine(siteUrl, title);
            if (IsList(url) || ListsOf(siteUrl).Any(l => ReadInfo(l, "_list.xml").GetAttribute("Title") == title))
                throw new InvalidOperationException("A list, survey, discussion board, or document library with the specified title already exists in this Web site.");
            Directory.CreateDirectory(PathOf(url));
            XmlDocument doc = new XmlDocument();
            XmlElement list = doc.CreateElement("List");
            list.SetAttribute("Id", Guid.NewGuid().ToString("B"));
            list.SetAttribute("Title", title);
            list.SetAttribute("BaseTemplate", baseTemplate.ToString());
            list.SetAttribute("Hidden", "false");
            doc.AppendChild(list);
            XmlElement field = doc.CreateElement("Field");
            field.SetAttribute("InternalName", "Title");
            field.SetAttribute("Title", "Title");
            field.SetAttribute("Type", "Text");
            field.SetAttribute("Hidden", "false");
            list.AppendChild(field);
            doc.Save(Path.Combine(PathOf(url), "_list.xml"));
        }

        public void AddField(string listUrl, string internalName, string title, string type)
        {
            string p = Path.Combine(PathOf(listUrl), "_list.xml");
            XmlDocument doc = new XmlDocument();
            doc.Load(p);
            foreach (XmlElement f in doc.DocumentElement.SelectNodes("Field"))
                if (f.GetAttribute("InternalName") == internalName)
                    throw new InvalidOperationException("A duplicate field name \"" + internalName + "\" was found.");
            XmlElement field = doc.CreateElement("Field");
            field.SetAttribute("InternalName", internalName);
            field.SetAttribute("Title", title);
            field.SetAttribute("Type", type);
            field.SetAttribute("Hidden", "false");
            doc.DocumentElement.AppendChild(field);
            doc.Save(p);
        }

        /// <summary>Field internal name -> Type attribute of the library.</summary>
        public Dictionary<string, string> FieldTypes(string listUrl)
        {
            var res = new Dictionary<string, string>();
            foreach (XmlElement f in ReadInfo(listUrl, "_list.xml").SelectNodes("Field"))
                res[f.GetAttribute("InternalName")] = f.GetAttribute("Type");
            return res;
        }
        #endregion

        #region Items
        private string ItemPath(string fileUrl)
        {
            return Path.Combine(PathOf(Parent(fileUrl)), "_item." + NameOf(fileUrl) + ".xml");
        }

        /// <summary>The item data of a file, or null when the file has none.</summary>
        public XmlDocument ReadItem(string fileUrl)
        {
            string p = ItemPath(fileUrl);
            if (!File.Exists(p)) return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(p);
            return doc;
        }

        public void WriteItem(string fileUrl, XmlDocument item)
        {
            item.Save(ItemPath(fileUrl));
        }

        /// <summary>All files of a library (recursively) that carry item data.</summary>
        public IEnumerable<string> ItemFiles(string folderUrl, bool recursive)
        {
            foreach (string f in Files(folderUrl))
                if (File.Exists(ItemPath(f))) yield return f;
            if (recursive)
                foreach (string d in SubFolders(folderUrl))
                    foreach (string f in ItemFiles(d, true)) yield return f;
        }

        public string FindItemById(string listUrl, int id)
        {
            foreach (string f in ItemFiles(listUrl, true))
                if (ReadItem(f).DocumentElement.GetAttribute("Id") == id.ToString()) return f;
            return null;
        }

        /// <summary>
        /// Writes a file into a library folder, giving it item data (a new id, and the checked-out
        /// state when the library forces check-out) when it has none. Throws when the target is not
        /// inside an existing library folder, is a folder, or exists and overwrite is false.
        /// </summary>
        public void PutFile(string fileUrl, byte[] data, bool overwrite)
        {
            fileUrl = Normalize(fileUrl);
            string parent = Parent(fileUrl);
            string list = FindList(parent);
            if (IsHidden(fileUrl) || list == null || !FolderExists(parent))
                throw new DirectoryNotFoundException("The folder \"" + parent + "\" is not a document library folder.");
            if (Directory.Exists(PathOf(fileUrl)))
                throw new IOException("A folder named \"" + fileUrl + "\" already exists.");
            if (File.Exists(PathOf(fileUrl)) && !overwrite)
                throw new IOException("A file named \"" + fileUrl + "\" already exists.");
            File.WriteAllBytes(PathOf(fileUrl), data);
            if (ReadItem(fileUrl) != null) return;
            int id = ItemFiles(list, true).Select(f => int.Parse(ReadItem(f).DocumentElement.GetAttribute("Id"))).DefaultIfEmpty(0).Max() + 1;
            XmlDocument item = new XmlDocument();
            XmlElement e = item.CreateElement("Item");
            e.SetAttribute("Id", id.ToString());
            e.SetAttribute("CheckOutType", ReadInfo(list, "_list.xml").GetAttribute("ForceCheckout") == "true" ? "Online" : "None");
            item.AppendChild(e);
            WriteItem(fileUrl, item);
        }

        public void DeleteFile(string fileUrl)
        {
            File.Delete(PathOf(fileUrl));
            File.Delete(ItemPath(fileUrl));
        }
        #endregion

        #region Users
        /// <summary>
        /// True when the site holding url does not require a user, or the credential names a user
        /// of _users.xml with the right password.
        /// </summary>
        public bool IsAuthorized(string url, NetworkCredential credential)
        {
            string site = FindSite(url);
            if (site == null) return true;
            if (ReadInfo(site, "_site.xml").GetAttribute("RequireUser") != "true") return true;
            if (credential == null || string.IsNullOrEmpty(credential.UserName)) return false;
            string user = credential.UserName.Substring(credential.UserName.IndexOf('\\') + 1);
            XmlElement users = ReadInfo("/", "_users.xml");
            if (users == null) return false;
            foreach (XmlElement u in users.SelectNodes("User"))
                if (string.Equals(u.GetAttribute("Name"), user, StringComparison.OrdinalIgnoreCase) && u.GetAttribute("Password") == credential.Password)
                    return true;
            return false;
        }
        #endregion
    }
}
