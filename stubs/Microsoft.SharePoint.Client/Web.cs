// Stand-in for the SharePoint client object model: sites, webs, lists and fields over the
// SharePoint stand-in's store folder (layout in SPStore.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using SharePointStandIn;

namespace Microsoft.SharePoint.Client
{
    /// <summary>
    /// Each web, list and item resolves its store folder only when its locate function runs, and
    /// Retrieve fills its properties from _site.xml or _list.xml. ListCollection.Add and
    /// FieldCollection.AddFieldAsXml do not change the store at once; they pass their change to
    /// Context.Queue.
    /// </summary>
    public enum ListTemplateType { DocumentLibrary = 101 }
    public enum AddFieldOptions { DefaultValue = 0 }
    /// <summary>
    /// The numbers differ from SharePoint's FieldType, which also has Integer and Counter and gives
    /// Text the value 2. Only the names match here.
    /// </summary>
    public enum FieldType { Invalid, Text, Note, DateTime, Choice, Lookup, Boolean, Number, Currency, URL }

    public class Site : ClientObject
    {
        private Web mRootWeb;
        internal Site(ClientContext context) : base(context) { }
        public string Url { get; private set; }

        public Web RootWeb
        {
            get { return mRootWeb ?? (mRootWeb = new Web(Context, () => Store.SiteCollectionOf(((ClientContext)Context).ContextSite()))); }
        }

        internal override void Retrieve()
        {
            string collection = Store.SiteCollectionOf(((ClientContext)Context).ContextSite());
            Url = Context.Authority + (collection == "/" ? "" : collection);
        }
    }

    public class Web : ClientObject
    {
        private Func<string> mLocate;
        private ListCollection mLists;
        internal Web(ClientRuntimeContext context, Func<string> locate) : base(context) { mLocate = locate; }
        internal string Locate() { return mLocate(); }

        public Guid Id { get; private set; }
        public string Title { get; private set; }
        public string ServerRelativeUrl { get; private set; }

        public ListCollection Lists { get { return mLists ?? (mLists = new ListCollection(Context, this)); } }

        public File GetFileByServerRelativeUrl(string serverRelativeUrl)
        {
            return new File(Context, () => SPStore.Normalize(serverRelativeUrl));
        }

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            return new Folder(Context, () => SPStore.Normalize(serverRelativeUrl));
        }

        internal override void Retrieve()
        {
            string url = mLocate();
            XmlElement info = Store.ReadInfo(url, "_site.xml");
            Id = new Guid(info.GetAttribute("Id"));
            Title = info.GetAttribute("Title");
            ServerRelativeUrl = url;
        }
    }

    public class ListCreationInformation
    {
        public string Title { get; set; }
        public int TemplateType { get; set; }
    }

    public class ListCollection : ClientObjectCollection<List>, IQueryable<List>
    {
        private Web mWeb;
        private IQueryable<List> mQuery;
        internal ListCollection(ClientRuntimeContext context, Web web) : base(context)
        {
            mWeb = web;
            mQuery = AllLists().AsQueryable();
        }

        /// <summary>Every library of the web, read when the query is run.</summary>
        private IEnumerable<List> AllLists()
        {
            foreach (string url in Store.ListsOf(mWeb.Locate()))
            {
                string u = url;
                List list = new List(Context, () => u);
                list.Retrieve();
                yield return list;
            }
        }

        public List GetById(Guid id)
        {
            return new List(Context, () => Find(l => new Guid(Store.ReadInfo(l, "_list.xml").GetAttribute("Id")) == id, id.ToString()));
        }

        public List GetByTitle(string title)
        {
            return new List(Context, () => Find(l => Store.ReadInfo(l, "_list.xml").GetAttribute("Title") == title, title));
        }

        private string Find(Func<string, bool> match, string what)
        {
            string url = Store.ListsOf(mWeb.Locate()).FirstOrDefault(match);
            if (url == null) throw new ArgumentException("List '" + what + "' does not exist at site with URL '" + Context.Url + "'.");
            return url;
        }

        public List Add(ListCreationInformation parameters)
        {
            string title = parameters.Title;
            int template = parameters.TemplateType;
            Context.Queue(() => Store.CreateList(mWeb.Locate(), title, template));
            return GetByTitle(title);
        }

        internal override void Retrieve()
        {
            Items = AllLists().ToList();
        }

        Type IQueryable.ElementType { get { return typeof(List); } }
        Expression IQueryable.Expression { get { return mQuery.Expression; } }
        IQueryProvider IQueryable.Provider { get { return mQuery.Provider; } }
    }

    public class List : ClientObject
    {
        private Func<string> mLocate;
        private FieldCollection mFields;
        private Folder mRootFolder;
        internal List(ClientRuntimeContext context, Func<string> locate) : base(context) { mLocate = locate; }
        internal string Locate() { return mLocate(); }

        public Guid Id { get; private set; }
        public string Title { get; private set; }
        public bool Hidden { get; private set; }
        public bool IsApplicationList { get; private set; }
        public int BaseTemplate { get; private set; }
        public string DefaultEditFormUrl { get; private set; }

        public FieldCollection Fields { get { return mFields ?? (mFields = new FieldCollection(Context, this)); } }
        public Folder RootFolder { get { return mRootFolder ?? (mRootFolder = new Folder(Context, mLocate)); } }

        public ListItemCollection GetItems(CamlQuery query)
        {
            return new ListItemCollection(Context, this, query);
        }

        public ListItem GetItemById(int id)
        {
            return new ListItem(Context, () =>
            {
                string file = Store.FindItemById(mLocate(), id);
                if (file == null) throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
                return file;
            });
        }

        internal override void Retrieve()
        {
            string url = mLocate();
            XmlElement info = Store.ReadInfo(url, "_list.xml");
            Id = new Guid(info.GetAttribute("Id"));
            Title = info.GetAttribute("Title");
            Hidden = info.GetAttribute("Hidden") == "true";
            BaseTemplate = int.Parse(info.GetAttribute("BaseTemplate"));
            // This stub always sets false, whereas SharePoint reports the list's own setting.
            IsApplicationList = false;
            DefaultEditFormUrl = SPStore.Combine(url, "Forms/EditForm.aspx");
        }
    }

    public class Field : ClientObject
    {
        internal Field(ClientRuntimeContext context, XmlElement info) : base(context) { Read(info); }

        public string InternalName { get; private set; }
        public string Title { get; private set; }
        public bool Hidden { get; private set; }
        public FieldType FieldTypeKind { get; private set; }

        internal void Read(XmlElement info)
        {
            if (info == null) return;
            InternalName = info.GetAttribute("InternalName");
            Title = info.GetAttribute("Title");
            Hidden = info.GetAttribute("Hidden") == "true";
            FieldType t;
            FieldTypeKind = Enum.TryParse(info.GetAttribute("Type"), out t) ? t : FieldType.Invalid;
        }

        /// <summary>
        /// This body is empty, so loading a Field changes nothing, unlike SharePoint, which fetches
        /// its properties from the server.
        /// </summary>
        internal override void Retrieve() { }
    }

    public class FieldCollection : ClientObjectCollection<Field>
    {
        private List mList;
        internal FieldCollection(ClientRuntimeContext context, List list) : base(context) { mList = list; }

        /// <summary>
        /// Adds the field the schema XML describes (DisplayName, Type, optional Name) to the library;
        /// the internal name is Name, else the display name.
        /// </summary>
        public Field AddFieldAsXml(string schemaXml, bool addToDefaultView, AddFieldOptions options)
        {
            // This stub ignores addToDefaultView and options, whereas SharePoint adds the field to
            // the default view when addToDefaultView is true.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(schemaXml);
            XmlElement e = doc.DocumentElement;
            string title = e.GetAttribute("DisplayName");
            string name = e.HasAttribute("Name") ? e.GetAttribute("Name") : title;
            string type = e.GetAttribute("Type");
            Field field = new Field(Context, null);
            Context.Queue(() =>
            {
                string list = mList.Locate();
                Store.AddField(list, name, title, type);
                field.Read(Store.ReadInfo(list, "_list.xml").SelectNodes("Field").Cast<XmlElement>().Last());
            });
            return field;
        }

        internal override void Retrieve()
        {
            Items = Store.ReadInfo(mList.Locate(), "_list.xml").SelectNodes("Field").Cast<XmlElement>()
                .Select(f => new Field(Context, f)).ToList();
        }
    }
}
