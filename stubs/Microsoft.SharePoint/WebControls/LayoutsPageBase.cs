// Stand-in for Microsoft.SharePoint.WebControls.LayoutsPageBase, the base of SharePoint's application pages
// under /_layouts/: here a plain ASP.NET page.

using System.Web.UI;

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : Page
    {
    }
}
