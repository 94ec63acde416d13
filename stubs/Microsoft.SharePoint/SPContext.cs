// Stand-in for SPContext of the SharePoint server object model (Microsoft.SharePoint), which SharePoint fills for
// every request. Here the site of the current request is the part of the request's path before "/_layouts/"
// ("/sites/a/_layouts/VelneTix/scan.aspx" -> site "/sites/a"; "/_layouts/..." -> the root site), read from the
// store folder of the SharePoint stand-in server (env var SPSTUB_STORE; URL path <-> folder <store>/<path>).

using System;
using System.Web;

namespace Microsoft.SharePoint
{
    public class SPContext
    {
        public static SPContext Current
        {
            get { return HttpContext.Current == null ? null : new SPContext(HttpContext.Current.Request.RawUrl); }
        }

        public SPWeb Web { get; private set; }

        private SPContext(string rawUrl)
        {
            var path = rawUrl.Split('?')[0];
            var i = path.IndexOf("/_layouts/", StringComparison.OrdinalIgnoreCase);
            Web = new SPWeb(i < 0 ? "" : path.Substring(0, i));
        }
    }
}
