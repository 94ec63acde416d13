/*
 * Renders a SharePoint scan page control that first settles a license state and then either shows
 * a red error label or builds the page's inputs and layout. CreateChildControls drives everything:
 * it calls CheckLicense first, because LicenseState starts as INVALID and is only set there.
 * CheckLicense caches the result in ViewState, so the license file is read only when no cached
 * value exists. On a valid license, values from the query string and the SharePoint context are
 * put into hidden inputs, and a table with error, progress, status and footer rows is built.
 * WriteToLog appends timestamped lines to a log file in a configured directory.
 */
#region "Using"

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using Lorlevo.Helper;
using Microsoft.SharePoint;
using LorlevoServerUtilities;
#endregion

namespace Lorlevo.SharePoint.Features
{
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:LorlevoScanControl runat=server></{0}:LorlevoScanControl>")]
    public class LorlevoScanControl : WebControl, INamingContainer
    {
        /// <summary>
        /// Default for any path that never assigns a state, such as an exception inside
        /// CheckLicense, which then leads to the invalid-license message.
        /// </summary>
        private LicState LicenseState = LicState.INVALID;

        #region "Declarations"

        protected Table mainTable, controlsTable;

        /// <summary>
        /// Raw key bytes that CheckLicense turns into an ASCII string and passes through Crypto
        /// before handing the result to LorlevoUtilities.SetCode.
        /// </summary>
        private byte[] ba;

        /// <summary>
        /// Each hidden input gets a fixed ID and a class attribute with the same text, so the
        /// rendered page can find it by either one.
        /// </summary>
        protected HtmlInputHidden tbSite = new HtmlInputHidden();
        protected HtmlInputHidden tbFolder = new HtmlInputHidden();
        protected HtmlInputHidden tbScanType = new HtmlInputHidden();
        protected HtmlInputHidden tbListId = new HtmlInputHidden();

        /// <summary>
        /// clStatus and clError are placed into rows of controlsTable by CreateChildControls; their
        /// IDs are fixed here.
        /// </summary>
        protected TableCell clStatus = new TableCell();
        protected TableCell clError = new TableCell();

        #endregion

        #region "Constructor"

        public LorlevoScanControl()
        {
            controlsTable = new Table();
            controlsTable.Width = Unit.Percentage(99);

            clStatus.ID = "tdStatus";
            clStatus.CssClass = "ms-sectionheader";

            mainTable = new Table();
            mainTable.Width = Unit.Percentage(100);
            mainTable.CssClass = "ms-authoringcontrols";

            tbSite.ID = "tbSite";
            tbSite.Attributes.Add("class", "tbSite");

            tbFolder.ID = "tbFolder";
            tbFolder.Attributes.Add("class", "tbFolder");

            tbListId.ID = "tbListId";
            tbListId.Attributes.Add("class", "tbListId");

            tbScanType.ID = "tbScanType";
            tbScanType.Attributes.Add("class", "tbScanType");

            clError.ID = "clError";

            ba = new byte[]
            {75, 69, 89, 95, 80, 76, 65, 67, 69, 72, 79, 76, 68, 69, 82};
        }

        #endregion

        #region "Methods"

        private void CheckLicense()
        {
            // A stored value wins, so later postbacks reuse the first outcome instead of reading
            // the license file again.
            if (ViewState["LICSTATE"] != null)
                LicenseState = (LicState) ViewState["LICSTATE"];
            else
            {
                try
                {
                    var productInfo = new ProductInfo();
                    productInfo.ProductID = "PSPS2016-130";
                    // The license data is read from a file in the images folder under the Common
                    // Program Files SharePoint 16 template path.
                    productInfo.Info = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) +
                                       @"\Microsoft Shared\Web Server Extensions\16\template\images\lgscan2016Pro.jpg";
                    var c = new Crypto();
                    var decOut = c.EncryptedString(Encoding.ASCII.GetString(ba));
                    var wu = new LorlevoUtilities();
                    wu.SetCode(decOut);
                    wu.Read(productInfo.Info, productInfo, true);
                    // License types map as follows: a bound trial becomes TRIAL, or TRIAL_EXPIRED
                    // once expired; both full types become REGISTERED; any other type becomes
                    // INVALID.
                    switch (productInfo.LicenseType)
                    {
                        case LorlevoLicType.LICENCE_TRIAL_BINDED:
                            if (productInfo.TrialExpired)
                                LicenseState = LicState.TRIAL_EXPIRED;
                            else LicenseState = LicState.TRIAL;
                            break;
                        case LorlevoLicType.LICENCE_FULL_PERMANENT:
                        case LorlevoLicType.LICENCE_FULL_SUBSCRIPTION:
                            LicenseState = LicState.REGISTERED;
                            break;
                        default:
                            LicenseState = LicState.INVALID;
                            break;
                    }
                }
                catch
                {
                }

                // Stored even when the try block threw, so an INVALID result is also reused on
                // later postbacks.
                ViewState["LICSTATE"] = LicenseState;
            }
        }

        /// <summary>
        /// Appends one line of the form "time     :     text" to websioscan.log in the directory
        /// named by the LorlevoScanLog app setting. It returns without writing when the setting is
        /// empty or the directory does not exist, and any I/O exception is swallowed.
        /// </summary>
        private void WriteToLog(string sInfo)
        {
            try
            {
                var sPath = "";

                try
                {
                    sPath = WebConfigurationManager.AppSettings["LorlevoScanLog"];
                }
                catch
                {
                }

                if (string.IsNullOrEmpty(sPath)) return;
                if (!Directory.Exists(sPath)) return;
                // For example, a setting of C:\Logs becomes C:\Logs\websioscan.log; a value that
                // already ends in a backslash gets no second one.
                if (!sPath.EndsWith(@"\")) sPath += @"\";
                sPath += "websioscan.log";
                // Append mode creates the file if it is missing. FileShare.ReadWrite lets other
                // handles keep the file open for reading or writing at the same time.
                var fs = new FileStream(sPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                var sw = new StreamWriter(fs);
                sw.WriteLine(DateTime.Now + "     :     " + sInfo);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {
            }
        }

        #endregion

        #region "Protected Methods"

        protected override void CreateChildControls()
        {
            try
            {
                CheckLicense();


                // Only REGISTERED and TRIAL continue. The early return means no hidden inputs or
                // table are added for an expired trial or an invalid license.
                if (LicenseState != LicState.REGISTERED && LicenseState != LicState.TRIAL)
                {
                    var lblError = new Label();
                    lblError.ForeColor = Color.Red;
                    if (LicenseState == LicState.TRIAL_EXPIRED)
                        lblError.Text =
                            "Trial period expired. To purchase this component please follow instructions on <a href='http://www.vendor.example'>our site</a>";
                    else
                        lblError.Text =
                            "Invalid license. To purchase this component please follow instructions on <a href='http://www.vendor.example'>our site</a>";
                    Controls.Add(lblError);
                    return;
                }

                // When rootfolder is absent, ListId must be a GUID string; otherwise the Guid
                // constructor throws and the catch below shows its message.
                var ssRootFolder = Page.Request.QueryString["rootfolder"];
                tbListId.Value = Page.Request.QueryString["ListId"];
                tbSite.Value = SPContext.Current.Web.Url;
                if (string.IsNullOrEmpty(ssRootFolder))
                    ssRootFolder = SPContext.Current.Web.Lists[new Guid(tbListId.Value)].RootFolder.Url;
                else
                {
                    // The cast requires the path to resolve to a folder; anything else throws and
                    // ends up in the catch below.
                    var fo = (SPFolder) SPContext.Current.Web.GetFileOrFolderObject(ssRootFolder);
                    ssRootFolder = fo.Url;
                }

                // Stored URL-encoded; for example, Shared Documents becomes Shared+Documents.
                tbFolder.Value = HttpUtility.UrlEncode(ssRootFolder);
                tbScanType.Value = Page.Request.QueryString["type"];
                Controls.Add(tbFolder);
                Controls.Add(tbSite);
                Controls.Add(tbListId);
                Controls.Add(tbScanType);
                Controls.Add(controlsTable);

                TableRow row;
                TableCell cell;

                // First row: the error cell spans both columns of the two-column layout.
                row = new TableRow();
                controlsTable.Rows.Add(row);
                clError.ColumnSpan = 2;
                clError.CssClass = "ms-descriptiontext";
                clError.ForeColor = Color.Red;
                row.Cells.Add(clError);

                // The process row starts hidden through an inline display:none style; its header
                // cell reads TRIAL VERSION only under a trial license.
                row = new TableRow();
                row.ID = "trProcess";
                row.Style.Add(HtmlTextWriterStyle.Display, "none");

                cell = new TableCell();
                cell.CssClass = "ms-sectionheader";
                cell.ColumnSpan = 2;
                if (LicenseState == LicState.TRIAL)
                    cell.Text = "TRIAL VERSION";
                controlsTable.Rows.Add(row);
                row.Cells.Add(cell);

                cell = new TableCell();
                cell.CssClass = "ms-authoringcontrols ms-inputformcontrols";
                row.Cells.Add(cell);

                // Empty 40-pixel description row used as spacing.
                row = new TableRow();
                controlsTable.Rows.Add(row);

                cell = new TableCell();
                cell.ColumnSpan = 2;
                cell.CssClass = "ms-descriptiontext";
                cell.Height = Unit.Pixel(40);
                row.Cells.Add(cell);

                // Status row; clStatus is top-aligned so content of varying height starts at the
                // top.
                row = new TableRow();
                controlsTable.Rows.Add(row);

                clStatus.ColumnSpan = 2;
                clStatus.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
                row.Cells.Add(clStatus);

                // Separator row styled as a section line.
                row = new TableRow();
                controlsTable.Rows.Add(row);

                cell = new TableCell();
                cell.ColumnSpan = 2;
                cell.CssClass = "ms-sectionline";
                row.Cells.Add(cell);

                row = new TableRow();
                controlsTable.Rows.Add(row);
                cell = new TableCell();
                cell.CssClass = "ms-descriptiontext";
                cell.ColumnSpan = 2;
                row.Cells.Add(cell);
                cell.Text =
                    "&#169; Copyright 2018 <a href='http://www.vendor.example'>Example Vendor Ltd.</a> Version P.2018.1.0";
            }
            catch (Exception ex)
            {
                // Any failure while building replaces the rest of the output with the exception
                // message, but controls already added stay in place.
                var lblE = new Label();
                lblE.Text = ex.Message;
                Controls.Add(lblE);
            }
        }

        #endregion
    }
}
