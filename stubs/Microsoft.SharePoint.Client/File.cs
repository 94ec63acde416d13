// Stand-in for the SharePoint client object model: folders, files, list items (field values and
// check-out state kept beside each file) and CAML queries, over the SharePoint stand-in's store
// folder (layout in SPStore.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using SharePointStandIn;

namespace Microsoft.SharePoint.Client
{
    public enum CheckOutType { Online = 0, Offline = 1, None = 2 }
    public enum CheckinType { MinorCheckIn = 0, MajorCheckIn = 1, OverwriteCheckIn = 2 }

    public class Folder : ClientObject
    {
        private Func<string> mLocate;
        private FolderCollection mFolders;
        internal Folder(ClientRuntimeContext context, Func<string> locate) : base(context) { mLocate = locate; }

        internal string Locate()
        {
            string url = mLocate();
            if (!Store.FolderExists(url)) throw new FileNotFoundException("File Not Found.", url);
            return url;
        }

        public string Name { get; private set; }
        public string ServerRelativeUrl { get; private set; }
        public FolderCollection Folders { get { return mFolders ?? (mFolders = new FolderCollection(Context, this)); } }

        internal override void Retrieve()
        {
            ServerRelativeUrl = Locate();
            Name = SPStore.NameOf(ServerRelativeUrl);
        }
    }

    public class FolderCollection : ClientObjectCollection<Folder>
    {
        private Folder mParent;
        internal FolderCollection(ClientRuntimeContext context, Folder parent) : base(context) { mParent = parent; }

        internal override void Retrieve()
        {
            Items = Store.SubFolders(mParent.Locate()).Select(u => new Folder(Context, () => u)).ToList();
        }
    }

    public class FileInformation
    {
        internal FileInformation(Stream stream) { Stream = stream; }
        public Stream Stream { get; private set; }
    }

    public class File : ClientObject
    {
        private Func<string> mLocate;
        private ListItem mItem;
        internal File(ClientRuntimeContext context, Func<string> locate) : base(context) { mLocate = locate; }

        internal string Locate()
        {
            string url = mLocate();
            if (!Store.FileExists(url)) throw new FileNotFoundException("File Not Found.", url);
            return url;
        }

        public string ServerRelativeUrl { get; private set; }
        public CheckOutType CheckOutType { get; private set; }
        public ListItem ListItemAllFields { get { return mItem ?? (mItem = new ListItem(Context, Locate)); } }

        internal override void Retrieve()
        {
            ServerRelativeUrl = Locate();
            XmlDocument item = Store.ReadItem(ServerRelativeUrl);
            CheckOutType = item != null && item.DocumentElement.GetAttribute("CheckOutType") == "Online" ? CheckOutType.Online : CheckOutType.None;
        }

        /// <summary>Queued: fails at ExecuteQuery when the file is not checked out.</summary>
        public void CheckIn(string comment, CheckinType checkInType)
        {
            // The comment and check-in type are ignored, and the file only goes back to not
            // checked out. SharePoint stores the comment and creates a minor, major or overwritten
            // version according to the type.
            Context.Queue(() =>
            {
                string url = Locate();
                XmlDocument item = Store.ReadItem(url);
                if (item == null || item.DocumentElement.GetAttribute("CheckOutType") != "Online")
                    throw new InvalidOperationException("The file \"" + url + "\" is not checked out.");
                item.DocumentElement.SetAttribute("CheckOutType", "None");
                Store.WriteItem(url, item);
                CheckOutType = CheckOutType.None;
            });
        }

        public ClientResult<Stream> OpenBinaryStream()
        {
            ClientResult<Stream> res = new ClientResult<Stream>();
            Context.Queue(() => res.Value = new MemoryStream(System.IO.File.ReadAllBytes(Store.PathOf(Locate()))));
            return res;
        }

        public static void SaveBinaryDirect(ClientContext context, string serverRelativeUrl, Stream stream, bool overwriteIfExists)
        {
            context.CheckAccess(serverRelativeUrl);
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            context.Store.PutFile(serverRelativeUrl, ms.ToArray(), overwriteIfExists);
        }

        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl)
        {
            context.CheckAccess(serverRelativeUrl);
            string url = new File(context, () => SPStore.Normalize(serverRelativeUrl)).Locate();
            return new FileInformation(new MemoryStream(System.IO.File.ReadAllBytes(context.Store.PathOf(url))));
        }
    }

    public class FieldUrlValue
    {
        public string Url { get; set; }
        public string Description { get; set; }
    }

    public class FieldLookupValue
    {
        public int LookupId { get; set; }
    }

    public class ListItem : ClientObject
    {
        private Func<string> mLocate;
        private Dictionary<string, object> mValues = new Dictionary<string, object>();
        private Dictionary<string, object> mChanged = new Dictionary<string, object>();
        private List mParentList;
        private Folder mFolder;
        private File mFile;
        internal ListItem(ClientRuntimeContext context, Func<string> locate) : base(context) { mLocate = locate; }

        private string Locate()
        {
            string url = mLocate();
            // Here a missing item raises ArgumentException. SharePoint instead reports it at
            // ExecuteQuery as a ServerException carrying this message.
            if (!Store.FileExists(url) || Store.ReadItem(url) == null) throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
            return url;
        }

        private string ListOf(string url)
        {
            string list = Store.FindList(url);
            if (list == null) throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
            return list;
        }

        public int Id { get; private set; }
        public List ParentList { get { return mParentList ?? (mParentList = new List(Context, () => ListOf(Locate()))); } }
        public Folder Folder { get { return mFolder ?? (mFolder = new Folder(Context, () => SPStore.Parent(Locate()))); } }
        public File File { get { return mFile ?? (mFile = new File(Context, Locate)); } }

        public object this[string fieldName]
        {
            get
            {
                object v;
                return mValues.TryGetValue(fieldName, out v) ? v : null;
            }
            set
            {
                mValues[fieldName] = value;
                mChanged[fieldName] = value;
            }
        }

        internal override void Retrieve()
        {
            string url = Locate();
            XmlElement item = Store.ReadItem(url).DocumentElement;
            Dictionary<string, string> types = Store.FieldTypes(ListOf(url));
            Id = int.Parse(item.GetAttribute("Id"));
            mValues.Clear();
            foreach (XmlElement v in item.SelectNodes("Value"))
            {
                string type;
                types.TryGetValue(v.GetAttribute("Name"), out type);
                mValues[v.GetAttribute("Name")] = FromStore(v.InnerText, type);
            }
            mValues["ID"] = Id;
            mValues["FileLeafRef"] = SPStore.NameOf(url);
            mValues["FileRef"] = url;
        }

        internal static string StoreText(ListItem item, string name)
        {
            object v = item[name];
            return v == null ? null : ToStore(v);
        }

        private static object FromStore(string text, string type)
        {
            switch (type)
            {
                case "Boolean": return text == "1";
                case "Number":
                case "Currency": return double.Parse(text, CultureInfo.InvariantCulture);
                case "DateTime": return DateTime.Parse(text, CultureInfo.InvariantCulture);
                case "Lookup": return new FieldLookupValue { LookupId = int.Parse(text) };
                case "URL":
                    {
                        int i = text.IndexOf(", ");
                        return i < 0 ? new FieldUrlValue { Url = text } : new FieldUrlValue { Url = text.Substring(0, i), Description = text.Substring(i + 2) };
                    }
                default: return text;
            }
        }

        private static string ToStore(object value)
        {
            if (value is bool) return (bool)value ? "1" : "0";
            if (value is FieldUrlValue) return ((FieldUrlValue)value).Url + ", " + ((FieldUrlValue)value).Description;
            if (value is FieldLookupValue) return ((FieldLookupValue)value).LookupId.ToString();
            if (value is DateTime) return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Checks a value against the field type the way the server does.</summary>
        private static string Validate(string name, object value, string type)
        {
            string text = ToStore(value);
            double d;
            DateTime dt;
            int id;
            switch (type)
            {
                case "Number":
                case "Currency":
                    if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) &&
                        !double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                        throw new FormatException("Invalid number value for field '" + name + "'.");
                    return d.ToString(CultureInfo.InvariantCulture);
                case "DateTime":
                    if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt) &&
                        !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        throw new FormatException("Invalid date/time value for field '" + name + "'.");
                    return dt.ToString("s", CultureInfo.InvariantCulture);
                case "Lookup":
                    if (!int.TryParse(text, out id)) throw new FormatException("Invalid lookup value for field '" + name + "'.");
                    return text;
                case "Boolean":
                    return text == "1" || text.ToLower() == "true" ? "1" : "0";
                default:
                    return text;
            }
        }

        private void Save()
        {
            Dictionary<string, object> changed = new Dictionary<string, object>(mChanged);
            mChanged.Clear();
            Context.Queue(() =>
            {
                string url = Locate();
                Dictionary<string, string> types = Store.FieldTypes(ListOf(url));
                XmlDocument doc = Store.ReadItem(url);
                foreach (KeyValuePair<string, object> kv in changed)
                {
                    string type;
                    if (!types.TryGetValue(kv.Key, out type))
                        throw new ArgumentException("Column '" + kv.Key + "' does not exist. It may have been deleted by another user.");
                    XmlElement v = doc.DocumentElement.SelectNodes("Value").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("Name") == kv.Key);
                    if (v == null)
                    {
                        v = doc.CreateElement("Value");
                        v.SetAttribute("Name", kv.Key);
                        doc.DocumentElement.AppendChild(v);
                    }
                    v.InnerText = kv.Value == null ? "" : Validate(kv.Key, kv.Value, type);
                }
                Store.WriteItem(url, doc);
            });
        }

        public void Update() { Save(); }
        /// <summary>
        /// SystemUpdate saves exactly like Update in this stub. In SharePoint it saves without
        /// changing Modified or Editor and without creating a new version.
        /// </summary>
        public void SystemUpdate() { Save(); }

        public void DeleteObject()
        {
            Context.Queue(() => Store.DeleteFile(Locate()));
        }
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
    }

    public class ListItemCollection : ClientObjectCollection<ListItem>
    {
        private List mList;
        private CamlQuery mQuery;
        internal ListItemCollection(ClientRuntimeContext context, List list, CamlQuery query) : base(context)
        {
            mList = list;
            mQuery = query;
        }

        public int Count { get { return Items.Count; } }
        public ListItem this[int index] { get { return Items[index]; } }

        /// <summary>
        /// Runs the view: files of the library's root folder (all folders with Scope "Recursive" or
        /// "RecursiveAll"), filtered by the Where clause (Eq, IsNull), sorted by OrderBy and
        /// cut at RowLimit.
        /// </summary>
        internal override void Retrieve()
        {
            string list = mList.Locate();
            XmlDocument view = new XmlDocument();
            view.LoadXml(string.IsNullOrEmpty(mQuery.ViewXml) ? "<View/>" : mQuery.ViewXml);
            XmlElement root = view.DocumentElement;
            // RecursiveAll acts like Recursive and yields files only. In SharePoint, RecursiveAll
            // also returns the folders as list items.
            bool recursive = root.GetAttribute("Scope").StartsWith("Recursive");
            List<ListItem> items = new List<ListItem>();
            foreach (string f in Store.ItemFiles(list, recursive))
            {
                string url = f;
                ListItem item = new ListItem(Context, () => url);
                item.Retrieve();
                items.Add(item);
            }
            XmlNode where = root.SelectSingleNode("Query/Where");
            if (where != null && where.FirstChild != null)
                items = items.Where(i => Matches(i, (XmlElement)where.FirstChild)).ToList();
            XmlNode orderBy = root.SelectSingleNode("Query/OrderBy");
            if (orderBy != null)
            {
                IOrderedEnumerable<ListItem> sorted = null;
                foreach (XmlElement fr in orderBy.SelectNodes("FieldRef"))
                {
                    string name = fr.GetAttribute("Name");
                    bool desc = fr.GetAttribute("Ascending").ToUpper() == "FALSE";
                    Func<ListItem, object> key = i => i[name] is string ? (object)((string)i[name]).ToLowerInvariant() : i[name];
                    if (sorted == null)
                        sorted = desc ? items.OrderByDescending(key) : items.OrderBy(key);
                    else
                        sorted = desc ? sorted.ThenByDescending(key) : sorted.ThenBy(key);
                }
                if (sorted != null) items = sorted.ToList();
            }
            XmlNode rowLimit = root.SelectSingleNode("RowLimit");
            if (rowLimit != null) items = items.Take(int.Parse(rowLimit.InnerText.Trim())).ToList();
            Items = items;
        }

        private static bool Matches(ListItem item, XmlElement cond)
        {
            switch (cond.Name)
            {
                case "IsNull": return string.IsNullOrEmpty(ListItem.StoreText(item, FieldOf(cond)));
                case "Eq":
                    {
                        XmlNode value = cond.SelectSingleNode("Value");
                        return ListItem.StoreText(item, FieldOf(cond)) == (value == null ? null : value.InnerText);
                    }
                // Only Eq and IsNull are evaluated. Any other CAML element, such as And, Or or
                // Neq, throws here, while SharePoint evaluates it.
                default: throw new NotSupportedException("CAML element " + cond.Name + " is not supported by the stand-in.");
            }
        }

        private static string FieldOf(XmlElement cond)
        {
            return ((XmlElement)cond.SelectSingleNode("FieldRef")).GetAttribute("Name");
        }
    }
}
