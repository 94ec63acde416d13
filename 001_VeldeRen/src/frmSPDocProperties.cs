/*
 * Shows a document's edit-form page in a WebView2 browser and closes the window once a save
 * appears to have happened. The constructor takes the edit URL and derives the lowercased folder
 * path in front of "/forms". Load starts the browser runtime, wires the events and navigates
 * there. After each page loads, an injected script reports clicks on save-like elements and every
 * form submit, which sets the save flag. With that flag set, the window closes on a page close
 * request or on a later same-host navigation into the folder outside "/forms/". Closes with no
 * reason and no detected save are cancelled, and the timer brings the window back.
 */
using CRMSPSHelper;
using eDocDefinitions;
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
    public class frmSPDocProperties : Form
    {
        /// <summary>
        /// WinForms timer, so ticks run on the UI thread. Stop then Start restarts the 100 ms wait,
        /// so repeated requests lead to one restore.
        /// </summary>
        System.Windows.Forms.Timer mRestoreTimer;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView;
        System.Uri mOriginalURL = null;
        /// <summary>
        /// Lowercased local path before the first "/forms". For example,
        /// "/sites/a/Docs/Forms/EditForm.aspx" gives "/sites/a/docs".
        /// </summary>
        String etalonURL = "";
        bool mOriginalDocumentLoaded = false;
        /// <summary>
        /// Set by the page script's message and never reset, so one save click counts for the rest
        /// of the window's life.
        /// </summary>
        bool mSharePointSaveClicked = false;
        bool mAllowCloseAfterSave = false;
        private System.ComponentModel.IContainer components = null;

        public frmSPDocProperties(eDocDefinitions.SPSResult spdata,  CRMSPSHelper.SPSHelper hlp)
        {
            InitializeComponent();
            mRestoreTimer = new System.Windows.Forms.Timer();
            mRestoreTimer.Interval = 100;
            mRestoreTimer.Tick += mRestoreTimer_Tick;
            try
            {
                String str = spdata.DefaultEditURL;
                mOriginalURL = new System.Uri(str);
                int pos = mOriginalURL.LocalPath.ToLower().IndexOf("/forms");
                if (pos < 0)
                {
                    // If the path has no "/forms", etalonURL stays empty, and every path then
                    // passes the StartsWith test in NavigationStarting.
                    System.Windows.Forms.MessageBox.Show("Please send screenshot to support@lorlevo.com. URL: " + str);
                }
                else
                {
                    etalonURL = mOriginalURL.LocalPath.ToLower().Substring(0, pos);

                }
            }
            catch (System.Exception ex)
            {
                // Any failure here, such as a null or malformed URL, reaches the caller as an
                // ApplicationException that carries only the message.
                throw new System.ApplicationException(ex.Message);
            }
        }

        private async void frmSPDocProperties_Load(object sender, System.EventArgs e)
        {
            try
            {
                await this.webView.EnsureCoreWebView2Async();
            }
            catch (Exception ex)
            {
                // Without the browser runtime there is nothing to show.
                MessageBox.Show(ex.Message, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            // CoreWebView2 exists only after the await above, so these handlers can only be
            // attached here.
            this.webView.CoreWebView2.WebMessageReceived += this.CoreWebView2_WebMessageReceived;
            this.webView.CoreWebView2.WindowCloseRequested += this.CoreWebView2_WindowCloseRequested;
            this.webView.NavigationCompleted += this.webView_NavigationCompleted;
            this.webView.Source = this.mOriginalURL;
        }

        /// <summary>
        /// Handles the page's own window.close(). Before a save it only restarts the timer, which
        /// re-shows and activates the window.
        /// </summary>
        private void CoreWebView2_WindowCloseRequested(object sender, object e)
        {
            if (this.mSharePointSaveClicked)
            {
                this.mAllowCloseAfterSave = true;
                this.Close();
                return;
            }

            this.mRestoreTimer.Stop();
            this.mRestoreTimer.Start();
        }

        private void CoreWebView2_WebMessageReceived(object sender, Microsoft.Web.WebView2.Core.CoreWebView2WebMessageReceivedEventArgs e)
        {
            string message = e.TryGetWebMessageAsString();
            // Only this exact string, which the injected script sends, counts as a save.
            if (message == "edocstation-save-clicked")
            {
                this.mSharePointSaveClicked = true;
            }
        }

        private async void webView_NavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                // Each new document has a fresh window object, so the script runs after every
                // navigation. The __edocStationSaveHooked flag keeps it from hooking the same
                // document twice. The listeners use the capture phase, so they run before the
                // page's own handlers. Any form submit counts as a save, whatever the button.
                await this.webView.CoreWebView2.ExecuteScriptAsync(@"
                    (function() {
                        if (window.__edocStationSaveHooked) return;
                        window.__edocStationSaveHooked = true;

                        function isSaveElement(el) {
                            while (el && el !== document) {
                                // Only a control or a leaf element is read for its text: a container's
                                // text holds every label inside it, the Save button's too.
                                var control = /^(BUTTON|A|INPUT)$/.test(el.tagName) || el.getAttribute('role') === 'button' || !el.children.length;
                                var text = control ? ((el.innerText || el.value || el.getAttribute('aria-label') || el.title || '') + '').toLowerCase() : '';
                                var id = ((el.id || '') + '').toLowerCase();
                                var name = ((el.name || '') + '').toLowerCase();
                                if (text.indexOf('save') >= 0 || id.indexOf('save') >= 0 || name.indexOf('save') >= 0 || id.indexOf('diidiosaveitem') >= 0) {
                                    return true;
                                }
                                el = el.parentElement;
                            }
                            return false;
                        }

                        document.addEventListener('click', function(e) {
                            if (isSaveElement(e.target)) {
                                chrome.webview.postMessage('edocstation-save-clicked');
                            }
                        }, true);

                        document.addEventListener('submit', function() {
                            chrome.webview.postMessage('edocstation-save-clicked');
                        }, true);
                    })();
                ");
            }
            catch (System.Exception)
            {
            }
        }


        private void webBrowser1_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
          
        }

        private void webView_NavigationStarting(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
        {
            // Fires for every navigation. Other hosts and paths containing "iframe"
            // (case-sensitive) are ignored.
            System.Uri link = new Uri(e.Uri);
            if (String.Compare(mOriginalURL.Host, link.Host, true) != 0) return;
            if (link.LocalPath.Contains("iframe")) return;
            // LocalPath excludes the query string, so reloads of the edit page with other
            // parameters also count as the original page.
            if (String.Compare(mOriginalURL.LocalPath, link.LocalPath, true) == 0)
            {
                mOriginalDocumentLoaded = true;
            }
            else
            {
                string path = link.LocalPath.ToLower();
                // Close only after the original page was seen and a save click came in. The target
                // must lie inside the folder but not under "/forms/". For example,
                // "/sites/a/docs/sub" closes, while "/sites/a/docs/forms/allitems.aspx" does not.
                if (mSharePointSaveClicked
                    && mOriginalDocumentLoaded
                    && !path.Contains("/forms/")
                    && path.StartsWith(etalonURL))
                {
                    mAllowCloseAfterSave = true;
                    // The navigation itself is not cancelled; the form closes while it proceeds.
                    this.Close();
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A close with no reason (not the user's, nor Windows', the owner's or the
            // application's) is allowed through only after a detected save. It is cancelled
            // otherwise, and the timer shows the window again 100 ms later.
            if (!mAllowCloseAfterSave && e.CloseReason == CloseReason.None)
            {
                e.Cancel = true;
                mRestoreTimer.Stop();
                mRestoreTimer.Start();
                return;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// One-shot: the timer is stopped before the restore, so it fires once per Start.
        /// </summary>
        private void mRestoreTimer_Tick(object sender, EventArgs e)
        {
            mRestoreTimer.Stop();
            RestoreAfterCancelledClose();
        }

        private void RestoreAfterCancelledClose()
        {
            try
            {
                // Each step covers a different way the window may have been hidden or minimized.
                // Exceptions are swallowed, for example if the form is already being disposed.
                if (!this.Visible)
                    this.Visible = true;
                if (this.WindowState == FormWindowState.Minimized)
                    this.WindowState = FormWindowState.Normal;
                this.Show();
                this.BringToFront();
                this.Activate();
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The fixed Source set here is replaced in Load by the document's URL once the runtime is
        /// ready.
        /// </summary>
        private void InitializeComponent()
        {
            this.webView = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)(this.webView)).BeginInit();
            this.SuspendLayout();
            // 
            // webView
            // 
            this.webView.AllowExternalDrop = true;
            this.webView.CreationProperties = null;
            this.webView.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView.Location = new System.Drawing.Point(0, 0);
            this.webView.Name = "webView";
            this.webView.Size = new System.Drawing.Size(952, 471);
            this.webView.Source = new System.Uri("https://www.lorlevo.com", System.UriKind.Absolute);
            this.webView.TabIndex = 2;
            this.webView.ZoomFactor = 1D;
            this.webView.NavigationStarting += new System.EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs>(this.webView_NavigationStarting);
            // 
            // frmSPDocProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(952, 471);
            this.Controls.Add(this.webView);
            this.Name = "frmSPDocProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Document properties";
            this.Load += new System.EventHandler(this.frmSPDocProperties_Load);
            ((System.ComponentModel.ISupportInitialize)(this.webView)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
