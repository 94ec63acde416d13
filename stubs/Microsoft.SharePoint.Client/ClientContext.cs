// Stand-in for the SharePoint client object model (Microsoft.SharePoint.Client.dll and
// Microsoft.SharePoint.Client.Runtime.dll): ClientContext queues loads and changes and runs them at
// ExecuteQuery against the SharePoint stand-in's store folder (SPSTUB_STORE; layout in SPStore.cs).
// A missing site, list, folder, file or item throws at ExecuteQuery, as the real one does; a site
// that requires a user throws (401) unless Credentials name a valid user.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using SharePointStandIn;

namespace Microsoft.SharePoint.Client
{
    public enum ClientAuthenticationMode { Default, FormsAuthentication, Anonymous }

    public class WebRequestExecutor
    {
        internal WebRequestExecutor(HttpWebRequest request) { WebRequest = request; }
        public HttpWebRequest WebRequest { get; private set; }
    }

    public class WebRequestEventArgs : EventArgs
    {
        internal WebRequestEventArgs(WebRequestExecutor executor) { WebRequestExecutor = executor; }
        public WebRequestExecutor WebRequestExecutor { get; private set; }
    }

    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    public abstract class ClientObject
    {
        internal ClientRuntimeContext Context;
        internal SPStore Store { get { return Context.Store; } }
        protected ClientObject(ClientRuntimeContext context) { Context = context; }
        /// <summary>Reads the object from the store; throws when it does not exist.</summary>
        internal abstract void Retrieve();
    }

    public abstract class ClientObjectCollection<T> : ClientObject, IEnumerable<T> where T : ClientObject
    {
        internal List<T> Items = new List<T>();
        protected ClientObjectCollection(ClientRuntimeContext context) : base(context) { }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ClientRuntimeContext : IDisposable
    {
        private List<Action> mPending = new List<Action>();
        internal SPStore Store;
        internal string ServerRelativeUrl;

        public ClientRuntimeContext(string webFullUrl)
        {
            Url = webFullUrl;
            ServerRelativeUrl = SPStore.Normalize(new Uri(webFullUrl).AbsolutePath);
            Store = SPStore.FromEnvironment();
        }

        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;
        public string Url { get; private set; }
        public ClientAuthenticationMode AuthenticationMode { get; set; }
        public ICredentials Credentials { get; set; }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            // The retrievals are ignored in this stub, which reads the whole object, unlike the
            // real Load, which fetches only the properties named.
            mPending.Add(clientObject.Retrieve);
        }

        public IEnumerable<T> LoadQuery<T>(IQueryable<T> clientObjects) where T : ClientObject
        {
            List<T> res = new List<T>();
            mPending.Add(() => res.AddRange(clientObjects));
            return res;
        }

        internal void Queue(Action action) { mPending.Add(action); }

        /// <summary>Runs the queued loads and changes in order; the first failure throws.</summary>
        public virtual void ExecuteQuery()
        {
            List<Action> actions = mPending;
            mPending = new List<Action>();
            // The request is built only to raise ExecutingWebRequest and is never sent in this
            // stub; the real ExecuteQuery sends it to the server.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            if (ExecutingWebRequest != null) ExecutingWebRequest(this, new WebRequestEventArgs(new WebRequestExecutor(request)));
            CheckAccess(ServerRelativeUrl);
            foreach (Action action in actions) action();
        }

        internal void CheckAccess(string url)
        {
            NetworkCredential cred = Credentials == null ? null : Credentials.GetCredential(new Uri(Url), "Basic");
            if (!Store.IsAuthorized(url, cred))
                throw new WebException("The remote server returned an error: (401) Unauthorized.", WebExceptionStatus.ProtocolError);
        }

        internal string Authority { get { return new Uri(Url).GetLeftPart(UriPartial.Authority); } }

        public void Dispose() { mPending.Clear(); }
    }

    public class ClientContext : ClientRuntimeContext
    {
        private Web mWeb;
        private Site mSite;

        public ClientContext(string webFullUrl) : base(webFullUrl) { }

        public Web Web
        {
            get { return mWeb ?? (mWeb = new Web(this, () => ContextSite())); }
        }

        public Site Site
        {
            get { return mSite ?? (mSite = new Site(this)); }
        }

        internal string ContextSite()
        {
            if (!Store.FolderExists(ServerRelativeUrl) || Store.FindSite(ServerRelativeUrl) == null)
                throw new WebException("The remote server returned an error: (404) Not Found.", WebExceptionStatus.ProtocolError);
            return Store.FindSite(ServerRelativeUrl);
        }
    }
}
