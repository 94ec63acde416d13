/*
 * Defines a SharePoint layouts page that holds a scan control field and has an empty Page_Load.
 */
#region Using

using System;
using Lorlevo.SharePoint.Features;

#endregion

namespace VelneTix.Layouts.VelneTix
{
    public partial class scan : Microsoft.SharePoint.WebControls.LayoutsPageBase
    {
        protected LorlevoScanControl LorlevoScanControl111;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
