// Stand-in for SPWeb, SPListCollection, SPList and SPFolder of the SharePoint server object model
// (Microsoft.SharePoint) over the store folder of the SharePoint stand-in server: env var SPSTUB_STORE is the root
// site's folder, a site is a folder with "_site.xml", a document library a folder directly in its site's folder with
// "_list.xml" (<List Id="{guid}" .../>), folders are sub-folders. Site URLs are http://127.0.0.1:<SPSTUB_PORT>/<path>;
// folder URLs are site-relative ("Documents/Sub" in the site "/sites/a").

using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public class SPWeb
    {
        private readonly string rawPath;
        private readonly string serverRelativeUrl;

        // rawPath: the site's URL path as requested ("" for the root site, "/sites/a", segments URL-encoded)
        internal SPWeb(string rawPath)
        {
            this.rawPath = rawPath.TrimEnd('/');
            serverRelativeUrl = Uri.UnescapeDataString(this.rawPath);
            if (!File.Exists(Path.Combine(FolderOf(serverRelativeUrl), "_site.xml")))
                throw new FileNotFoundException("There is no site at '" + serverRelativeUrl + "/'.");
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + Environment.GetEnvironmentVariable("SPSTUB_PORT") + rawPath; }
        }

        public SPListCollection Lists
        {
            get { return new SPListCollection(serverRelativeUrl); }
        }

        // strUrl: absolute, server-relative or site-relative URL of a folder
        public object GetFileOrFolderObject(string strUrl)
        {
            var url = strUrl;
            Uri abs;
            if (Uri.TryCreate(url, UriKind.Absolute, out abs) && abs.Scheme.StartsWith("http"))
                url = Uri.UnescapeDataString(abs.AbsolutePath);
            if (!url.StartsWith("/"))
                url = serverRelativeUrl + "/" + url;
            url = url.TrimEnd('/');
            if (!Directory.Exists(FolderOf(url)))
                throw new FileNotFoundException("There is no folder at '" + url + "'.");
            return new SPFolder(url.Substring(serverRelativeUrl.Length).TrimStart('/'));
        }

        internal static string FolderOf(string serverRelativeUrl)
        {
            return Path.Combine(new[] { Environment.GetEnvironmentVariable("SPSTUB_STORE") }
                .Concat(serverRelativeUrl.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }
    }

    public class SPListCollection
    {
        private readonly string webUrl;

        internal SPListCollection(string webUrl)
        {
            this.webUrl = webUrl;
        }

        public SPList this[Guid id]
        {
            get
            {
                foreach (var dir in Directory.GetDirectories(SPWeb.FolderOf(webUrl)))
                {
                    var file = Path.Combine(dir, "_list.xml");
                    if (File.Exists(file) && new Guid((string) XElement.Load(file).Attribute("Id")) == id)
                        return new SPList(new SPFolder(Path.GetFileName(dir)));
                }
                throw new ArgumentException("List does not exist: " + id);
            }
        }
    }

    public class SPList
    {
        internal SPList(SPFolder rootFolder)
        {
            RootFolder = rootFolder;
        }

        public SPFolder RootFolder { get; private set; }
    }

    public class SPFolder
    {
        internal SPFolder(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
