// Stand-in for a SharePoint server: listens on http://127.0.0.1:<port>/ and serves one store folder
// (layout in stubs/Microsoft.SharePoint.Client/SPStore.cs) the way SPSHelper talks to SharePoint
// over plain HTTP:
// - GET/HEAD of a site, folder or file URL: 200 (a plain page, or the file's bytes); 404 when missing.
// - GET of <library>/Forms/EditForm.aspx: 200 with a plain edit-form page.
// - PUT of a document: writes the file into its library folder (item data beside it); the
//   "Overwrite: F" header refuses to replace an existing file (412); 409 when the target is a
//   folder or not inside a library folder.
// - A site with RequireUser="true" answers 401 (Basic challenge) unless the request carries a user
//   and password listed in <store>/_users.xml.
// Usage: SharePointServer.exe [store folder] [port]; defaults from SPSTUB_STORE and SPSTUB_PORT.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace SharePointStandIn
{
    class Program
    {
        static SPStore store;

        static int Main(string[] args)
        {
            string root = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SPSTUB_STORE");
            string port = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("SPSTUB_PORT");
            if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(port))
            {
                Console.Error.WriteLine("Usage: SharePointServer.exe <store folder> <port> (or set SPSTUB_STORE and SPSTUB_PORT)");
                return 2;
            }
            store = new SPStore(root);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(port) + "/");
            listener.Start();
            Console.WriteLine("SharePoint stand-in listening on http://127.0.0.1:" + port + "/ store " + store.Root);
            while (listener.IsListening)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
            return 0;
        }

        static NetworkCredential BasicCredential(HttpListenerRequest request)
        {
            string auth = request.Headers["Authorization"];
            if (auth == null || !auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
            string text = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
            int i = text.IndexOf(':');
            return i < 0 ? null : new NetworkCredential(text.Substring(0, i), text.Substring(i + 1));
        }

        static void Handle(HttpListenerContext ctx)
        {
            HttpListenerResponse response = ctx.Response;
            try
            {
                string url = SPStore.Normalize(ctx.Request.Url.AbsolutePath);
                if (!store.IsAuthorized(url, BasicCredential(ctx.Request)))
                {
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"SharePoint stand-in\"");
                    Answer(response, 401, "Unauthorized");
                    return;
                }
                switch (ctx.Request.HttpMethod)
                {
                    case "GET":
                    case "HEAD":
                        Get(response, url, ctx.Request.HttpMethod == "HEAD");
                        break;
                    case "PUT":
                        Put(ctx, url);
                        break;
                    default:
                        // Any method other than GET, HEAD and PUT gets 405 here, whereas
                        // SharePoint also answers others, such as POST for its web services and
                        // REST calls.
                        Answer(response, 405, "Method not allowed");
                        break;
                }
            }
            catch (Exception e)
            {
                try { Answer(response, 500, e.Message); } catch { }
            }
            Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + response.StatusCode);
        }

        static void Get(HttpListenerResponse response, string url, bool head)
        {
            if (SPStore.NameOf(url) == "EditForm.aspx" && SPStore.NameOf(SPStore.Parent(url)) == "Forms" && store.IsList(SPStore.Parent(SPStore.Parent(url))))
            {
                string list = SPStore.Parent(SPStore.Parent(url));
                Answer(response, 200, "<html><body><h1>Edit form: " + WebUtility.HtmlEncode(store.ReadInfo(list, "_list.xml").GetAttribute("Title")) + "</h1></body></html>", head);
            }
            else if (store.FolderExists(url))
            {
                string site = store.FindSite(url);
                Answer(response, 200, "<html><body><h1>" + WebUtility.HtmlEncode(store.ReadInfo(site, "_site.xml").GetAttribute("Title")) + "</h1><p>" + WebUtility.HtmlEncode(url) + "</p></body></html>", head);
            }
            else if (store.FileExists(url))
            {
                byte[] data = File.ReadAllBytes(store.PathOf(url));
                response.StatusCode = 200;
                // Every file is sent as application/octet-stream whatever its extension, where
                // SharePoint gives a content type that follows the file's type.
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = data.Length;
                if (!head) response.OutputStream.Write(data, 0, data.Length);
                response.Close();
            }
            else
                Answer(response, 404, "Not found", head);
        }

        static void Put(HttpListenerContext ctx, string url)
        {
            MemoryStream ms = new MemoryStream();
            ctx.Request.InputStream.CopyTo(ms);
            bool overwrite = !string.Equals(ctx.Request.Headers["Overwrite"], "F", StringComparison.OrdinalIgnoreCase);
            bool existed = store.FileExists(url);
            if (existed && !overwrite)
            {
                Answer(ctx.Response, 412, "The file exists and Overwrite is F");
                return;
            }
            try
            {
                store.PutFile(url, ms.ToArray(), overwrite);
            }
            catch (IOException e)
            {
                Answer(ctx.Response, 409, e.Message);
                return;
            }
            Answer(ctx.Response, existed ? 200 : 201, existed ? "Replaced" : "Created");
        }

        static void Answer(HttpListenerResponse response, int status, string text, bool head = false)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "text/html; charset=utf-8";
            response.ContentLength64 = data.Length;
            if (!head) response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }
    }
}
