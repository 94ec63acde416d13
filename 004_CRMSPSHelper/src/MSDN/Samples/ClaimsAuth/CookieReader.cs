/*
 * Reads the cookies that WinInet holds for a URL through InternetGetCookieEx, including HttpOnly
 * ones, and returns them as one string or null. GetCookie first tries a 512-character buffer and,
 * when that call fails, retries once with the size the first call reported.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MSDN.Samples.ClaimsAuth
{
    /// <summary>
    /// Provides support for WinInet cookie access and modification
    /// </summary>
    internal static class CookieReader
    {
        const int INTERNET_COOKIE_HTTPONLY = 0x00002000;
        [DllImport("wininet.dll", SetLastError = true)]
        static extern bool InternetGetCookieEx(
            string url,
            string cookieName,
            StringBuilder cookieData,
            ref int size,
            Int32 flags,
            IntPtr pReserved);

        /// <summary>
        /// Gets the cookie data stored for the URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>The cookie data or NULL.</returns>
        public static string GetCookie(String url)
        {
            // datasize goes in and comes back: the call writes the needed size into it, and that
            // value sizes the retry buffer below.
            int datasize = 512;
            StringBuilder cookieData = new StringBuilder(datasize);
            if (!InternetGetCookieEx(url, null, cookieData, ref datasize, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
            {
                // A negative size means no usable length came back, so there is nothing to retry
                // with.
                if (datasize < 0)
                {
                    return null;
                }
                cookieData = new StringBuilder(datasize);
                if (!InternetGetCookieEx(
                    url,
                    null,
                    cookieData,
                    ref datasize,
                    INTERNET_COOKIE_HTTPONLY,
                    IntPtr.Zero))
                {
                    return null;
                }
            }
            return (cookieData.ToString());
        }
    }
}
