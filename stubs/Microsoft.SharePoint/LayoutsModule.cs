// Stand-in for SharePoint's own handling of "/_layouts/" requests: SharePoint serves its layouts folder
// (TEMPLATE\LAYOUTS) below every site, so "<site>/_layouts/<rest>" is the file <rest> of that folder. The host's
// web.config registers this module and names the folder in the appSetting "SPLayoutsFolder" ("~/..."); the site
// stays readable from Request.RawUrl (see SPContext).

using System;
using System.Web;
using System.Web.Configuration;

namespace Microsoft.SharePoint
{
    public class LayoutsModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.BeginRequest += (sender, e) =>
            {
                var ctx = ((HttpApplication) sender).Context;
                var path = ctx.Request.Path;
                var i = path.IndexOf("/_layouts/", StringComparison.OrdinalIgnoreCase);
                if (i >= 0)
                    ctx.RewritePath(WebConfigurationManager.AppSettings["SPLayoutsFolder"] + path.Substring(i + 9), "",
                        ctx.Request.Url.Query.TrimStart('?'));
            };
        }

        public void Dispose()
        {
        }
    }
}
