// Stand-in for Microsoft's WebView2 core (outside code: the browser behind the WinForms control).
// No browser runs here: ExecuteScriptAsync returns a task that fails with NotSupportedException.
// Page messages and window close requests come only from the host, through
// RaiseWebMessageReceived and RaiseWindowCloseRequested (members of the stand-in only).
using System;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        internal CoreWebView2()
        {
        }

        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;
        public event EventHandler<object> WindowCloseRequested;

        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            var result = new TaskCompletionSource<string>();
            result.SetException(new NotSupportedException("The WebView2 stand-in has no browser and cannot run script."));
            return result.Task;
        }

        /// <summary>Stand-in only: acts as if the page posted this string message.</summary>
        public void RaiseWebMessageReceived(string message)
        {
            WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs(message));
        }

        /// <summary>Stand-in only: acts as if the page asked to close its window.</summary>
        public void RaiseWindowCloseRequested()
        {
            WindowCloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        private readonly string mMessage;

        internal CoreWebView2WebMessageReceivedEventArgs(string message)
        {
            mMessage = message;
        }

        public string TryGetWebMessageAsString()
        {
            return mMessage;
        }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        internal CoreWebView2NavigationStartingEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2NavigationCompletedEventArgs()
        {
        }
    }
}
