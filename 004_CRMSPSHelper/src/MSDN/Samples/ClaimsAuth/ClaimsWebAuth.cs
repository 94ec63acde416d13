using System;
using System.Net;
using System.Windows.Forms;

namespace MSDN.Samples.ClaimsAuth
{
    /// <summary>
    /// The sign-in pop-up: a browser window opened on the target site. The user signs in through
    /// whatever login pages the site redirects to; once the browser is back on the target site the
    /// window closes and the cookies the browser session holds for the site are returned.
    /// </summary>
    public class ClaimsWebAuth : IDisposable
    {
        private Uri mTargetSiteUrl;
        private Form mDisplayLoginForm;
        private WebBrowser mWebBrowser;
        private CookieCollection mCookies;

        public ClaimsWebAuth(string targetSiteUrl, int popUpWidth, int popUpHeight)
        {
            mTargetSiteUrl = new Uri(targetSiteUrl);
            mDisplayLoginForm = new Form();
            mDisplayLoginForm.Text = targetSiteUrl;
            // A size of 0 leaves the window at its default size.
            if (popUpWidth > 0 && popUpHeight > 0)
                mDisplayLoginForm.ClientSize = new System.Drawing.Size(popUpWidth, popUpHeight);
            mDisplayLoginForm.StartPosition = FormStartPosition.CenterScreen;
            mWebBrowser = new WebBrowser();
            mWebBrowser.Dock = DockStyle.Fill;
            mWebBrowser.ScriptErrorsSuppressed = true;
            mWebBrowser.Navigated += ClaimsWebBrowser_Navigated;
            mDisplayLoginForm.Controls.Add(mWebBrowser);
        }

        /// <summary>
        /// Shows the pop-up modally and returns the site's cookies, or null when the window was
        /// closed before the browser got back to the site.
        /// </summary>
        public CookieCollection Show()
        {
            mWebBrowser.Navigate(mTargetSiteUrl);
            mDisplayLoginForm.ShowDialog();
            return mCookies;
        }

        private void ClaimsWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Pages of the login host pass by; the sign-in is over when the browser is back on the
            // target host.
            if (e.Url == null || !string.Equals(e.Url.Host, mTargetSiteUrl.Host, StringComparison.OrdinalIgnoreCase)) return;
            string cookieData = CookieReader.GetCookie(mTargetSiteUrl.ToString());
            if (string.IsNullOrEmpty(cookieData)) return;
            CookieCollection cookies = new CookieCollection();
            foreach (string part in cookieData.Split(';'))
            {
                int idx = part.IndexOf('=');
                if (idx <= 0) continue;
                cookies.Add(new Cookie(part.Substring(0, idx).Trim(), part.Substring(idx + 1).Trim(), "/", mTargetSiteUrl.Host));
            }
            mCookies = cookies;
            mDisplayLoginForm.Close();
        }

        public void Dispose()
        {
            if (mWebBrowser != null) mWebBrowser.Dispose();
            if (mDisplayLoginForm != null) mDisplayLoginForm.Dispose();
        }
    }
}
