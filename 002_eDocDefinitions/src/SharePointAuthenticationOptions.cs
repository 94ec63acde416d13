using System;

namespace eDocDefinitions
{
    /// <summary>
    /// How the program signs in to SharePoint Online: interactively through the Microsoft sign-in
    /// (Modern) or with the customer's own app registration (AppOnly).
    /// </summary>
    public enum SharePointOnlineAuthenticationMode { Modern, AppOnly }

    /// <summary>
    /// Sign-in options passed with each SharePoint request. They only matter for SharePoint Online;
    /// on-premises sites use the detected sign-in method.
    /// </summary>
    public class SharePointAuthenticationOptions
    {
        public SharePointOnlineAuthenticationMode OnlineAuthenticationMode { get; set; }
        public bool CustomerAppRegistrationConfigured { get; set; }
        public string CustomerAppRegistrationRequiredMessage { get; set; }
    }
}
