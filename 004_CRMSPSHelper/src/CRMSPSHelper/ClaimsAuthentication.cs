using System;
using System.Net;
using MSDN.Samples.ClaimsAuth;

namespace CRMSPSHelper
{
    /// <summary>
    /// Claims (and forms) sign-in: the cookies a site accepts, either already held by the system
    /// browser session or obtained through the interactive sign-in pop-up.
    /// </summary>
    public static class ClaimsAuthentication
    {
        /// <summary>
        /// Returns the cookies the system browser session holds for url, or null when there are
        /// none or they cannot be read.
        /// </summary>
        public static CookieContainer ExtractAuthCookiesFromUrl(string url)
        {
            try
            {
                string cookieData = CookieReader.GetCookie(url);
                if (string.IsNullOrEmpty(cookieData)) return null;
                Uri uri = new Uri(url);
                CookieContainer container = new CookieContainer();
                // The data comes as "name=value; name2=value2".
                foreach (string part in cookieData.Split(';'))
                {
                    int idx = part.IndexOf('=');
                    if (idx <= 0) continue;
                    container.Add(new Cookie(part.Substring(0, idx).Trim(), part.Substring(idx + 1).Trim(), "/", uri.Host));
                }
                return container.Count > 0 ? container : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the interactive sign-in pop-up for url and returns its cookies, or null when the
        /// sign-in gave none.
        /// </summary>
        public static CookieContainer ClaimAuthorize(string url)
        {
            CookieCollection cookies = ClaimClientContext.GetAuthenticatedCookies(url, 800, 600);
            if (cookies == null || cookies.Count == 0) return null;
            CookieContainer container = new CookieContainer();
            container.Add(cookies);
            return container;
        }
    }
}
