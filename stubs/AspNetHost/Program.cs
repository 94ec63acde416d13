// Stand-in for the web server (IIS) that SharePoint's pages run in: serves the ASP.NET application in the folder
// <app> at http://127.0.0.1:<port>/ (GET requests) through System.Web's hosting API. Debian's mono-xsp4 (4.2) would
// be the plain choice, but it cannot start under Debian's Mono 6.8 (TypeLoadException: its TLS types are gone from
// Mono.Security). Usage: mono AspNetHost.exe <app> <port>

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace AspNetHost
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var app = Path.GetFullPath(args[0]);
            // ASP.NET loads the host's own type from the application's bin folder
            File.Copy(typeof(Program).Assembly.Location, Path.Combine(app, "bin", "AspNetHost.exe"), true);
            var host = (Host) ApplicationHost.CreateApplicationHost(typeof(Host), "/", app);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[1] + "/");
            listener.Start();
            Console.WriteLine("Serving " + app + " at http://127.0.0.1:" + args[1] + "/");
            while (true)
            {
                var ctx = listener.GetContext();
                int status;
                string contentType;
                var body = host.Process(ctx.Request.Url.AbsolutePath.TrimStart('/'), ctx.Request.Url.Query.TrimStart('?'),
                    out status, out contentType);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = contentType;
                var bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }

    // Runs in the application's domain: one request through the ASP.NET pipeline.
    public class Host : MarshalByRefObject
    {
        public string Process(string page, string query, out int status, out string contentType)
        {
            var output = new StringWriter();
            var request = new Request(page, query, output);
            HttpRuntime.ProcessRequest(request);
            status = request.Status;
            contentType = request.ContentType;
            return output.ToString();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    // A GET request for the application-relative path "page" (SimpleWorkerRequest alone would take the part after
    // its first "/" as path info).
    public class Request : SimpleWorkerRequest
    {
        public int Status = 200;
        public string ContentType = "text/html";
        private readonly string path;
        private readonly string query;

        public Request(string page, string query, TextWriter output) : base(page, query, output)
        {
            path = "/" + page;
            this.query = query;
        }

        public override string GetUriPath()
        {
            return path;
        }

        public override string GetFilePath()
        {
            return path;
        }

        public override string GetPathInfo()
        {
            return "";
        }

        public override string GetRawUrl()
        {
            return string.IsNullOrEmpty(query) ? path : path + "?" + query;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Status = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            if (index == HeaderContentType) ContentType = value;
        }
    }
}
