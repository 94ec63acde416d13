using System;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Contexts;
using System.Security.Policy;
using Microsoft.SharePoint.Client;
using System.Threading;
using System.Windows.Forms;

namespace MSDN.Samples.ClaimsAuth
{
    /// <summary>
    /// Provides SharePoint online client context using Tenant credentials.
    /// </summary>
    public static class ClaimClientContext
    {
        /// <summary>
        /// Returns authentication cookies.
        /// </summary>
        /// <param name="targetSiteUrl">Url for SharePointOnline site or web.</param>
        /// <returns>Authentication cookies or NULL.</returns>
        public static CookieCollection GetAuthenticatedCookies(string targetSiteUrl, int popUpWidth, int popUpHeight)
        {
            // Written by the worker thread and read only after Join returns.
            CookieCollection authCookie = null;

            // The sign-in window runs on its own STA thread because the Windows Forms browser
            // control needs one. The caller blocks in Join until the sign-in finishes.
            Thread t = new Thread(delegate ()
            {
                using (ClaimsWebAuth wa = new ClaimsWebAuth(targetSiteUrl, popUpWidth, popUpHeight))
                {
                    try
                    {
                        // Any sign-in failure leaves authCookie null, and that null is what the
                        // caller gets.
                        authCookie = wa.Show();
                    }
                    catch { /* could not login break silently*/ }
                }

            });
            // The apartment state must be set before Start.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();

            return authCookie;
        }

        /// <summary>
        /// Returns a context to the specified site or NULL.
        /// </summary>
        /// <param name="targetSiteUrl">Url to target site or web.</param>
        /// <returns>Authenticated SharePoint client context.</returns>
        public static ClientContext GetAuthenticatedContext(String targetSiteUrl)
        {
            return GetAuthenticatedContext(targetSiteUrl, 0, 0);
        }

        /// <summary>
        /// Returns cookie container object to be passed on to a WebRequest.
        /// </summary>
        /// <param name="targetSiteUrl">Target Url to get the cookies for.</param>
        /// <returns>Cookie container.</returns>
        public static CookieContainer GetAuthenticationCookiesContainer(String targetSiteUrl)
        {
            CookieCollection authCookies = null;

            // Each call builds a new ClaimsWebAuth and goes through sign-in again; nothing is
            // cached.
            authCookies = GetAuthenticatedCookies(targetSiteUrl, 0, 0);

            if (authCookies == null)
                return null;

            CookieContainer container = new CookieContainer();

            foreach (Cookie cookie in authCookies)
            {
                container.Add(cookie);
            }

            return container;
        }


        /// <summary>
        /// Returns a context to the specified site or NULL.
        /// </summary>
        /// <param name="targetSiteUrl">Url to target site or web.</param>
        /// <returns>Authenticated SharePoint client context.</returns>
        public static ClientContext GetAuthenticatedContext(String targetSiteUrl, int popUpWidth, int popUpHeight)
        {
            CookieCollection cookies = null;
            cookies = GetAuthenticatedCookies(targetSiteUrl, popUpWidth, popUpHeight);

            if (cookies == null)
                return null;

            // The caller owns the returned context and must dispose it.
            ClientContext CC = new ClientContext(targetSiteUrl);
            try
            {
                // Runs before every request and gives each one a new container filled with the
                // cookies captured at sign-in. Getting fresh cookies needs a new context.
                CC.ExecutingWebRequest += (sender, e) =>
                {
                    e.WebRequestExecutor.WebRequest.CookieContainer = new CookieContainer();
                    foreach (Cookie cookie in cookies)
                    {
                        e.WebRequestExecutor.WebRequest.CookieContainer.Add(cookie);
                    }
                };
            }
            catch
            {
                CC?.Dispose();
                throw;
            }

            return CC;
        }
    }

}
