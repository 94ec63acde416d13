// Stand-in for Microsoft's WebView2 WinForms control (outside code: an embedded Edge browser).
// No browser runs here. The control shows the URL it was sent to as text. Setting Source once the
// core exists (EnsureCoreWebView2Async) raises NavigationStarting, shows the URL and raises
// NavigationCompleted; a Source set before that (e.g. by InitializeComponent) is navigated to
// when the core is created, as the real control does.
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control, ISupportInitialize
    {
        private Uri mSource;
        private Color mDefaultBackgroundColor = Color.White;

        public WebView2()
        {
            BackColor = mDefaultBackgroundColor;
        }

        public CoreWebView2 CoreWebView2 { get; private set; }

        public bool AllowExternalDrop { get; set; }

        /// <summary>Browser creation settings; the stand-in has none to apply.</summary>
        public object CreationProperties { get; set; }

        public Color DefaultBackgroundColor
        {
            get { return mDefaultBackgroundColor; }
            set
            {
                mDefaultBackgroundColor = value;
                BackColor = value;
            }
        }

        public double ZoomFactor { get; set; } = 1D;

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public Uri Source
        {
            get { return mSource; }
            set
            {
                mSource = value;
                if (CoreWebView2 != null && value != null)
                    Navigate(value);
            }
        }

        public Task EnsureCoreWebView2Async()
        {
            if (CoreWebView2 == null)
            {
                CoreWebView2 = new CoreWebView2();
                if (mSource != null)
                    Navigate(mSource);
            }
            return Task.FromResult(0);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void Navigate(Uri uri)
        {
            NavigationStarting?.Invoke(this, new CoreWebView2NavigationStartingEventArgs(uri.ToString()));
            Text = uri.ToString();
            Invalidate();
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.WordBreak | TextFormatFlags.Left | TextFormatFlags.Top);
        }
    }
}
