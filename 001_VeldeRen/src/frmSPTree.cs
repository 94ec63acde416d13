/*
 * Lets the user pick a SharePoint library or folder, and optionally a file name and extension,
 * from a tree of sites, libraries, folders and favourites that is kept in an XML file under the
 * user's application-data folder. Load reads that file, reselects and reveals the node saved as
 * selected, and opens the site panel when the tree has neither sites nor favourites. Adding a
 * site, selecting an unexplored library or folder, or refreshing starts a background load through
 * a delegate's BeginInvoke that fills lstLibs or spError. fillCallback then posts FillTreeNodes or
 * ShowSPError back to the UI thread, and FillTreeNodes adds the results under currentNode. Because
 * currentNode, lstLibs and spError are shared with the worker, the tree and toolbar stay disabled
 * while a load runs, and the tree is saved whenever the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using eDocDefinitions;
using System.Xml;
using System.IO;
using LorlevoServerUtilities;

namespace VeldeRen
{
    public partial class frmSPTree : Form
    {
        /// <summary>
        /// Assigned by btnOk_Click once the folder check passes, even if the name check then fails,
        /// so callers should read it only after the dialog returns DialogResult.OK.
        /// </summary>
        public SPNodeData SelectedLibrary
        {
            get { return mSelectedLibrary; }
        }

        csSettings mSettings;
        /// <summary>
        /// Read into cbName on Load as the proposed name, and replaced on OK with the helper's
        /// cleaned name plus "." and the chosen extension.
        /// </summary>
        public string FileName = "";
        /// <summary>
        /// The node that the pending background load fills; it is set on the UI thread before each
        /// BeginInvoke and read by FillTreeNodes.
        /// </summary>
        private TreeNode currentNode;
        private SPNodeData mSelectedLibrary;
        /// <summary>
        /// Inverse of the constructor's fileNameRequired flag: when true the name panel is hidden
        /// and OK rejects favourites instead of building a file name.
        /// </summary>
        private bool FileNameNotRequired;
        /// <summary>
        /// Written by the worker methods and read by fillCallback; an empty string means the load
        /// succeeded.
        /// </summary>
        public string spError = "";
        /// <summary>
        /// Filled by the helper on the worker thread; as a sorted dictionary it is enumerated in
        /// key order, so new child nodes appear in that order.
        /// </summary>
        private System.Collections.Generic.SortedDictionary<string, SPNodeData> lstLibs = new System.Collections.Generic.SortedDictionary<string, SPNodeData>();
        /// <summary>
        /// Set when Load finds no sites and no favourites, so cancelling the site panel closes the
        /// whole dialog, as nothing could be chosen.
        /// </summary>
        private bool NoSiteData = false;

        /// <summary>
        /// Signatures used both for the background loads started with BeginInvoke and for the
        /// UI-thread methods posted back by fillCallback.
        /// </summary>
        private delegate void FillLibs(SPNodeData siteData);
        private delegate void FillNodes();

        public frmSPTree(csSettings globalSettings, bool fileNameRequired)
        {
            InitializeComponent();
            // Mono's TreeNode serialization keeps no Name, so the designer's Favorites root read
            // from the resources is named here; Nodes.Find("Favorites") relies on it.
            treeLibs.Nodes[0].Name = "Favorites";
            mSettings = globalSettings;
            FileNameNotRequired = !fileNameRequired;
            if (FileNameNotRequired)
                pnlFileName.Visible = false;
        }

        /// <summary>
        /// LoadTree must run before GetSelectedTreeNode, because the Selected flags it searches for
        /// come from the saved XML.
        /// </summary>
        private void frmSPTree_Load(object sender, EventArgs e)
        {
            cbName.Text = FileName;
            List<string> lst = mSettings.GetAllFileFormats();
            foreach (string s in lst)
            {
                cbExtension.Items.Add(s);
            }
            cbExtension.SelectedItem = mSettings.FileFormat;
            LoadTree();
            TreeNode selectedTreeNode = GetSelectedTreeNode(null);
            if (selectedTreeNode != null)
            {
                // Setting SelectedNode raises AfterSelect, which moves the Selected flag and may
                // start a folder load if the node is still unexplored.
                treeLibs.SelectedNode = selectedTreeNode;
                TreeNode pNode = selectedTreeNode.Parent;
                // Every ancestor is expanded so the restored selection is visible when the form
                // opens.
                while (pNode != null)
                {
                    pNode.Expand();
                    pNode = pNode.Parent;
                }
            }
            // Fewer than two root nodes means only the Favorites root exists; if it has no
            // children either, the user must add a site before anything can be picked.
            if (treeLibs.Nodes.Count < 2)
            {
                TreeNode fNode = treeLibs.Nodes.Find("Favorites", false)[0];
                if (fNode.Nodes.Count == 0)
                {
                    NoSiteData = true;
                    ShowSitePanel();
                }
            }
            lbPrefix.Visible = false;
            cbPrefix.Visible = false;
        }

        /// <summary>
        /// Runs on a worker thread: it clears lstLibs, asks the helper for the libraries at the
        /// site's FullURL, and turns any exception into spError, prefixed with the site-not-found
        /// label text, for fillCallback to report.
        /// </summary>
        private void FillSiteLibraries(SPNodeData siteData)
        {
            lstLibs.Clear();
            CRMSPSHelper.SPSHelper sps = new CRMSPSHelper.SPSHelper();
            spError = "";
            try
            {
                // The license check is subscribed before the call so the helper can consult it
                // once it knows how it authenticated.
                sps.OnAuthenticationCompleted += new AuthenticationCompleted(hlp_OnAuthenticationCompleted);
                sps.GetSiteLibraries(siteData.FullURL, mSettings.UseFormsAuthentication,
                                    lstLibs, CreateSharePointAuthenticationOptions(siteData.FullURL));
            }
            catch (Exception E)
            {
                spError = lngSiteNotExists.Text + " " + E.Message;
            }

        }
        /// <summary>
        /// Returns "OK" or a message that refuses the connection. Enterprise licences always pass.
        /// Claims authentication needs "365" or "SPALL" in AdditionalInfo, while any other type
        /// needs "SP" and no "365". For example, "SPALL" passes both branches, and "SP365" passes
        /// claims but is refused otherwise because it contains "365".
        /// </summary>
        public string hlp_OnAuthenticationCompleted(AuthenticationType authType)
        {
            if (mSettings.Product.LicenseType == LorlevoLicType.Enterprise) return "OK";
            if (authType == AuthenticationType.atClaimsAuthentication)
            {
                if (!mSettings.Product.AdditionalInfo.Contains("365") &&
                    !mSettings.Product.AdditionalInfo.Contains("SPALL"))
                {
                    return "Your license does not cover SharePoint Online";
                }
            }
            else
            {
                if (!mSettings.Product.AdditionalInfo.Contains("SP") ||
                    mSettings.Product.AdditionalInfo.Contains("365"))
                    return "Your license does not cover SharePoint on-premises";
            }
            return "OK";
        }
        /// <summary>
        /// Same pattern as FillSiteLibraries, but it passes the whole node data to the helper,
        /// builds the options from SiteURL rather than FullURL, and prefixes errors with the
        /// folder-not-found label text.
        /// </summary>
        private void FillSubFolders(SPNodeData siteData)
        {
            lstLibs.Clear();
            CRMSPSHelper.SPSHelper sps = new CRMSPSHelper.SPSHelper();
            spError = "";
            try
            {
                sps.OnAuthenticationCompleted += new AuthenticationCompleted(hlp_OnAuthenticationCompleted);
                sps.GetSubFolders(siteData, mSettings.UseFormsAuthentication,
                                    lstLibs, CreateSharePointAuthenticationOptions(siteData.SiteURL));
            }
            catch (Exception E)
            {
                spError = lngFolderNotExist.Text + " " + E.Message;
            }
        }

        /// <summary>
        /// The options differ only by whether the URL is classed as SharePoint Online by
        /// IsSharePointOnlineUrl.
        /// </summary>
        private SharePointAuthenticationOptions CreateSharePointAuthenticationOptions(string siteUrl)
        {
            return mSettings.CreateSharePointAuthenticationOptions(IsSharePointOnlineUrl(siteUrl));
        }

        internal static bool IsSharePointOnlineUrl(string siteUrl)
        {
            Uri uri;
            if (!Uri.TryCreate(siteUrl, UriKind.Absolute, out uri))
                return false;

            string host = uri.Host.ToLowerInvariant();
            return host.EndsWith(".sharepoint.com") ||
                   host.EndsWith(".sharepoint-df.com") ||
                   host.Contains(".sharepoint.");
        }


        /// <summary>
        /// Writes TREE with a flat FAVORITES list and then the nested SITES hierarchy.
        /// FileMode.Create truncates any earlier file, so the saved tree always mirrors the current
        /// one. Favourites are always written with NODETYPE FAVORITE and EXPLORED 1.
        /// </summary>
        private void SaveTree()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "eDocStation");
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            FileStream stream = new FileStream(Path.Combine(path, "sptree.xml"), FileMode.Create, FileAccess.Write);
            XmlTextWriter tw = new XmlTextWriter(stream, Encoding.UTF8);
            tw.WriteStartDocument();
            tw.WriteStartElement("TREE");
            tw.WriteStartElement("FAVORITES");
            // Depends on the root name set in the constructor.
            TreeNode fNode = treeLibs.Nodes.Find("Favorites", false)[0];
            foreach (TreeNode subNode in fNode.Nodes)
            {
                SPNodeData data = (SPNodeData)subNode.Tag;
                tw.WriteStartElement("NODE");
                tw.WriteElementString("TITLE", data.Title);
                tw.WriteElementString("SERVERURL", data.ServerURL);
                tw.WriteElementString("SERVERRELATEDURL", data.ServerRelatedURL);
                tw.WriteElementString("SITEURL", data.SiteURL);
                tw.WriteElementString("FOLDERURL", data.FolderURL);
                tw.WriteElementString("NODETYPE", "FAVORITE");
                tw.WriteElementString("UNIQUEID", data.UniqID.ToString());
                if (data.Selected) tw.WriteElementString("SELECTED", "1"); else tw.WriteElementString("SELECTED", "0");
                tw.WriteElementString("EXPLORED", "1");
                tw.WriteEndElement();
            }
            tw.WriteEndElement();
            tw.WriteStartElement("SITES");
            SaveTreeSites(treeLibs.Nodes, tw);
            tw.WriteEndElement();
            tw.WriteEndElement();
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }

        /// <summary>
        /// Recursive: each NODE element holds its own fields followed by its children's NODE
        /// elements, which is the nesting LoadTreeSites reads back. The Favorites root is skipped
        /// here because SaveTree has already written its children.
        /// </summary>
        private void SaveTreeSites(TreeNodeCollection treeNodes, XmlTextWriter tw)
        {
            foreach (TreeNode secondNode in treeNodes)
            {
                if (secondNode.Name == "Favorites") continue;
                SPNodeData secondData = (SPNodeData)secondNode.Tag;
                tw.WriteStartElement("NODE");
                tw.WriteElementString("TITLE", secondData.Title);
                tw.WriteElementString("SITEURL", secondData.SiteURL);
                tw.WriteElementString("SERVERURL", secondData.ServerURL);
                tw.WriteElementString("FOLDERURL", secondData.FolderURL);
                tw.WriteElementString("SERVERRELATEDURL", secondData.ServerRelatedURL);
                // Favourites are only ever added under the Favorites root, which is skipped, so
                // the nodes reached here are folders, libraries or sites.
                switch (secondData.NodeType)
                {
                    case SPNodeType.ntFolder:
                        tw.WriteElementString("NODETYPE", "FOLDER");
                        break;
                    case SPNodeType.ntLibrary:
                        tw.WriteElementString("NODETYPE", "LIBRARY");
                        break;
                    case SPNodeType.ntSite:
                        tw.WriteElementString("NODETYPE", "SITE");
                        break;
                }
                tw.WriteElementString("UNIQUEID", secondData.UniqID.ToString());
                if (secondData.Explored) tw.WriteElementString("EXPLORED", "1"); else tw.WriteElementString("EXPLORED", "0");
                if (secondData.Selected) tw.WriteElementString("SELECTED", "1"); else tw.WriteElementString("SELECTED", "0");
                // Children are written before WriteEndElement so they nest inside this node's
                // element.
                SaveTreeSites(secondNode.Nodes, tw);
                tw.WriteEndElement();
            }
        }

        /// <summary>
        /// With no saved file the method returns and leaves only the designer's Favorites root.
        /// Favourites get their type and Explored flag forced, FOLDERURL is optional, and the sites
        /// are then rebuilt recursively with a null parent, which makes them root nodes.
        /// </summary>
        private void LoadTree()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "eDocStation", "sptree.xml");
            if (!File.Exists(path)) return;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNode rootNode = doc.SelectSingleNode("TREE");
            XmlNode favoritesNode = rootNode.SelectSingleNode("FAVORITES");
            XmlNodeList favoritesNodes = favoritesNode.SelectNodes("NODE");
            TreeNode fNode = treeLibs.Nodes.Find("Favorites", false)[0];
            foreach (XmlNode secondNode in favoritesNodes)
            {
                SPNodeData data = new SPNodeData();
                data.Title = secondNode.SelectSingleNode("TITLE").InnerText;
                data.ServerURL = secondNode.SelectSingleNode("SERVERURL").InnerText;
                data.ServerRelatedURL = secondNode.SelectSingleNode("SERVERRELATEDURL").InnerText;
                data.SiteURL = secondNode.SelectSingleNode("SITEURL").InnerText;
                data.NodeType = SPNodeType.ntFavorite;
                if(secondNode.SelectSingleNode("FOLDERURL")!=null)
                    data.FolderURL = secondNode.SelectSingleNode("FOLDERURL").InnerText;
                data.Selected = secondNode.SelectSingleNode("SELECTED").InnerText == "1";
                // The Guid constructor throws on text that is not a valid GUID, so a damaged file
                // stops Load here.
                data.UniqID = new Guid(secondNode.SelectSingleNode("UNIQUEID").InnerText);
                data.Explored = true;
                CreateNode(fNode, data);
            }
            XmlNode treeNodes;
            treeNodes = rootNode.SelectSingleNode("SITES");
            LoadTreeSites(treeNodes, null);
        }
        /// <summary>
        /// SelectNodes("NODE") returns only direct children, so each call reads one level and
        /// passes the new tree node as the parent of the next level.
        /// </summary>
        private void LoadTreeSites(XmlNode rootNode, TreeNode parentTreeNode)
        {
            XmlNodeList treeNodes = rootNode.SelectNodes("NODE");
            foreach (XmlNode secondNode in treeNodes)
            {
                SPNodeData data = new SPNodeData();
                data.Title = secondNode.SelectSingleNode("TITLE").InnerText;
                data.ServerURL = secondNode.SelectSingleNode("SERVERURL").InnerText;
                data.ServerRelatedURL = secondNode.SelectSingleNode("SERVERRELATEDURL").InnerText;
                data.SiteURL = secondNode.SelectSingleNode("SITEURL").InnerText;
                if(secondNode.SelectSingleNode("FOLDERURL")!=null)
                    data.FolderURL = secondNode.SelectSingleNode("FOLDERURL").InnerText;
                // An unknown NODETYPE text leaves NodeType at the value the new SPNodeData already
                // had.
                switch (secondNode.SelectSingleNode("NODETYPE").InnerText)
                {
                    case "SITE":
                        data.NodeType = SPNodeType.ntSite;
                        break;
                    case "LIBRARY":
                        data.NodeType = SPNodeType.ntLibrary;
                        break;
                    case "FOLDER":
                        data.NodeType = SPNodeType.ntFolder;
                        break;
                }
                data.UniqID = new Guid(secondNode.SelectSingleNode("UNIQUEID").InnerText);
                data.Explored = secondNode.SelectSingleNode("EXPLORED").InnerText == "1";
                data.Selected = secondNode.SelectSingleNode("SELECTED").InnerText == "1";
                TreeNode newNode = CreateNode(parentTreeNode, data);
                LoadTreeSites(secondNode, newNode);
            }
        }

        /// <summary>
        /// Runs on the UI thread once a load succeeds: it adds every lstLibs entry under
        /// currentNode and marks that node explored so selecting it again does not reload it.
        /// HideSitePanel then enables the tree, toolbar and buttons again.
        /// </summary>
        public void FillTreeNodes()
        {
            foreach (string key in lstLibs.Keys)
            {
                SPNodeData dt = lstLibs[key];
                CreateNode(currentNode, dt);
            }
            (currentNode.Tag as SPNodeData).Explored = true;
            pbWaitSite.Visible = false;
            HideSitePanel();
        }

        /// <summary>
        /// Builds a node whose tooltip is the full URL and whose Tag carries the data; a null
        /// parent adds it as a root node.
        /// </summary>
        private TreeNode CreateNode(TreeNode parentNode, SPNodeData dt)
        {
            TreeNode newNode = new TreeNode();
            newNode.Text = dt.Title;
            newNode.ContextMenuStrip = contextMenuStrip1;
            newNode.ToolTipText = dt.FullURL;
            newNode.Tag = dt;
            switch (dt.NodeType)
            {
                case SPNodeType.ntFavorite:
                    newNode.ImageKey = "favorites";
                    break;
                case SPNodeType.ntFolder:
                    newNode.ImageKey = "folder";
                    break;
                case SPNodeType.ntLibrary:
                    newNode.ImageKey = "library";
                    break;
                case SPNodeType.ntSite:
                    newNode.ImageKey = "site";
                    break;
            }
            // The selected image is the same as the normal one, so the icon does not change when
            // the node is selected.
            newNode.SelectedImageKey = newNode.ImageKey;
            if (parentNode == null) treeLibs.Nodes.Add(newNode);
            else parentNode.Nodes.Add(newNode);
            return newNode;
        }

        /// <summary>
        /// Runs on the UI thread after a failed load. The tree is enabled again only when the site
        /// panel is closed.
        /// </summary>
        public void ShowSPError()
        {
            pbWaitSite.Visible = false;
            // A folder load disabled the tree; the site panel keeps it disabled while it is shown.
            if (!panelSite.Visible) HideSitePanel();
            MessageBox.Show(spError, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Called on the worker's thread when the delegate finishes. treeLibs.BeginInvoke posts the
        /// chosen method to the UI thread, because controls may only be changed there. spError has
        /// already been written by the worker at this point.
        /// </summary>
        public void fillCallback(IAsyncResult obj)
        {
            FillNodes fDelegate;
            if (spError == "") fDelegate = FillTreeNodes;
            else fDelegate = ShowSPError;
            treeLibs.BeginInvoke(fDelegate);
        }

        /// <summary>
        /// The panel acts as a modal step inside the form: the tree, toolbar and OK/Cancel buttons
        /// stay disabled until HideSitePanel runs.
        /// </summary>
        private void ShowSitePanel()
        {
            panelSite.Visible = true;
            toolStrip1.Enabled = false;
            treeLibs.Enabled = false;
            panelButtons.Enabled = false;
        }

        private void HideSitePanel()
        {
            panelSite.Visible = false;
            toolStrip1.Enabled = true;
            treeLibs.Enabled = true;
            panelButtons.Enabled = true;
        }

        /// <summary>
        /// Order of checks: a tagged node is required and sites are refused; the Online
        /// configuration is checked; except in app-only Online mode, the folder's existence is
        /// verified synchronously. Only then is the selection recorded, its list id filled in, and
        /// the name or favourite rule applied before closing with OK.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (treeLibs.SelectedNode == null || 
                treeLibs.SelectedNode.Tag == null) return;
            SPNodeData sp = (SPNodeData)treeLibs.SelectedNode.Tag;
            if (sp.NodeType == SPNodeType.ntSite)
            {
                MessageBox.Show(lngSelectFolder.Text, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (ShowSharePointOnlineConfigurationErrorIfNeeded(sp.SiteURL)) return;
            if (!UseModernSharePointOnline(sp.SiteURL))
            {
                pbWaitSite.Visible = true;
                // DoEvents lets the wait picture paint before the blocking existence check.
                Application.DoEvents();
                try
                {
                    CRMSPSHelper.SPSHelper hHlpSP = new CRMSPSHelper.SPSHelper();
                    hHlpSP.OnAuthenticationCompleted += new AuthenticationCompleted(hlp_OnAuthenticationCompleted);
                    String sError = hHlpSP.FolderExists(sp, mSettings.UseFormsAuthentication,
                                                        CreateSharePointAuthenticationOptions(sp.SiteURL));
                    if (sError != "")
                    {
                        MessageBox.Show(lngFolderNotExist.Text + " " + sError, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                finally
                {
                    // Also runs on the early return inside try, so the wait picture never stays
                    // visible.
                    pbWaitSite.Visible = false;
                }
            }
            mSelectedLibrary = sp;
            // Runs before the name checks, so the selection carries a list id even when the user
            // then has to correct the name.
            EnsureSelectedLibraryListId();
            if (!FileNameNotRequired)
            {
                if (cbName.Text.Trim() == "")
                {
                    cbName.BackColor = Color.Red;
                    cbName.Focus();
                    return;
                }

                CRMSPSHelper.SPSNameHelper hlp = new CRMSPSHelper.SPSNameHelper();
                // An empty result means the text had nothing usable. For example, a result of
                // "Report" with "pdf" selected gives FileName "Report.pdf".
                FileName = hlp.GetSharePointFriendlyName(cbName.Text, 0);
                if (FileName == "")
                {
                    cbName.BackColor = Color.Red;
                    cbName.Focus();
                    MessageBox.Show(lngInvalidChars.Text, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                FileName = FileName + "." + cbExtension.SelectedItem.ToString();
            }
            else
            {
                // When only a default location is being chosen, favourites are refused.
                if (mSelectedLibrary.NodeType == SPNodeType.ntFavorite)
                {
                    MessageBox.Show("Do not use Favorites for default library/folder", "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// True only for an Online URL in app-only mode; OK then skips the synchronous existence
        /// check.
        /// </summary>
        private bool UseModernSharePointOnline(string siteUrl)
        {
            SharePointAuthenticationOptions options = CreateSharePointAuthenticationOptions(siteUrl);
            return IsSharePointOnlineUrl(siteUrl) &&
                   options.OnlineAuthenticationMode == SharePointOnlineAuthenticationMode.AppOnly;
        }

        /// <summary>
        /// Shows the configured message and returns true when an Online URL is in app-only mode
        /// without a customer app registration; every caller aborts on true.
        /// </summary>
        private bool ShowSharePointOnlineConfigurationErrorIfNeeded(string siteUrl)
        {
            SharePointAuthenticationOptions options = CreateSharePointAuthenticationOptions(siteUrl);
            if (IsSharePointOnlineUrl(siteUrl) &&
                options.OnlineAuthenticationMode == SharePointOnlineAuthenticationMode.AppOnly &&
                !options.CustomerAppRegistrationConfigured)
            {
                MessageBox.Show(options.CustomerAppRegistrationRequiredMessage,
                                "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }
            return false;
        }

        /// <summary>
        /// When the chosen node has no UniqID, the method walks up its ancestors and copies the
        /// first non-empty one. For example, a folder with an empty id under a library with an id
        /// takes the library's id. If no ancestor has an id, it stays empty. The copy changes the
        /// node's own data, so SaveTree writes it as well.
        /// </summary>
        private void EnsureSelectedLibraryListId()
        {
            if (mSelectedLibrary == null || mSelectedLibrary.UniqID != Guid.Empty) return;
            TreeNode parent = treeLibs.SelectedNode;
            while (parent != null && parent.Parent != null)
            {
                parent = parent.Parent;
                SPNodeData parentData = parent.Tag as SPNodeData;
                if (parentData != null && parentData.UniqID != Guid.Empty)
                {
                    mSelectedLibrary.UniqID = parentData.UniqID;
                    break;
                }
            }
        }

        private void treeLibs_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Owner-draw text mode is enabled, but every node is still drawn by the system.
            e.DrawDefault = true;
        }

        /// <summary>
        /// The old Selected flag is cleared before the new one is set, so only one node is saved as
        /// selected. Favourites can be renamed or deleted but not refreshed or re-added; sites can
        /// be refreshed and deleted; libraries and folders can be refreshed and added to
        /// favourites. Untagged nodes such as the Favorites root disable refresh and
        /// add-to-favourites.
        /// </summary>
        private void treeLibs_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SPNodeData selNode = GetSelectedSPNode(null);
            if (selNode != null) selNode.Selected = false;
            if (e.Node.Tag == null)
            {
                btnRefreshNode.Enabled = false;
                btnAddToFavorites.Enabled = false;
            }
            else
            {
                SPNodeData sp = (SPNodeData)e.Node.Tag;
                sp.Selected = true;
                btnAddToFavorites.Enabled = sp.NodeType != SPNodeType.ntFavorite && sp.NodeType != SPNodeType.ntSite;
                miFavorites.Visible = btnAddToFavorites.Enabled;
                btnRefreshNode.Enabled = sp.NodeType != SPNodeType.ntFavorite;
                miRefresh.Visible = btnRefreshNode.Enabled;
                miRename.Visible = sp.NodeType == SPNodeType.ntFavorite;
                miDeleteFavorite.Visible = sp.NodeType == SPNodeType.ntFavorite || sp.NodeType == SPNodeType.ntSite;
                if (sp.Explored) return; 
                if (sp.NodeType != SPNodeType.ntFolder && sp.NodeType != SPNodeType.ntLibrary) return; 
                currentNode = e.Node;
                pbWaitSite.Visible = true;
                // Set before the folders arrive, as for a new site: a second AfterSelect of the
                // same click (Mono raises one) does not start a second load.
                sp.Explored = true;
                // The load fills currentNode from lstLibs, so nothing else may be selected or
                // refreshed until it is done (FillTreeNodes or ShowSPError enable them again).
                treeLibs.Enabled = false;
                toolStrip1.Enabled = false;
                FillLibs fDelegate = new FillLibs(FillSubFolders);
                // The worker fills lstLibs, and fillCallback then fills currentNode on the UI
                // thread.
                fDelegate.BeginInvoke(sp, new AsyncCallback(fillCallback), null);
            }
        }

        private void btnAddSite_Click(object sender, EventArgs e)
        {
            ShowSitePanel();
        }

        /// <summary>
        /// With no sites or favourites, cancelling here closes the dialog, because the tree offers
        /// nothing to choose.
        /// </summary>
        private void btnSiteCancel_Click(object sender, EventArgs e)
        {
            if (NoSiteData)
            {
                this.DialogResult = DialogResult.Cancel;
                Close();
            }
            else
            {
                HideSitePanel();
            }

        }

        /// <summary>
        /// Accepts only absolute http or https URLs. On failure the box turns red, and typing
        /// resets it through tbSiteURL_KeyPress. The site data is fetched synchronously; on failure
        /// the panel stays open for another try.
        /// </summary>
        private void btnSiteOk_Click(object sender, EventArgs e)
        {
            string url = tbSiteURL.Text.Trim();
            Uri uri;
            bool isValidUrl = !string.IsNullOrEmpty(url) &&
                Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
            if (!isValidUrl)
            {
                tbSiteURL.BackColor = Color.Red;
                tbSiteURL.Focus();
                return;
            }
            if (ShowSharePointOnlineConfigurationErrorIfNeeded(url)) return;
            SPNodeData sp = new SPNodeData();
            CRMSPSHelper.SPSHelper sps = new CRMSPSHelper.SPSHelper();
            pbWaitSite.Visible = true;
            Application.DoEvents();
            sps.OnAuthenticationCompleted += new AuthenticationCompleted(hlp_OnAuthenticationCompleted);
            string s = sps.GetSiteData(url, mSettings.UseFormsAuthentication, sp,
                                        CreateSharePointAuthenticationOptions(url));
            // Sites are marked explored so they are saved with EXPLORED 1 and AfterSelect does not
            // try to load them.
            sp.Explored = true;
            if (s != "OK")
            {
                MessageBox.Show(lngSiteNotExists.Text + " " + s, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                pbWaitSite.Visible = false;
            }
            else
            {
                Application.DoEvents();
                // Only root nodes are compared by UniqID; a site already in the tree is selected
                // rather than added twice.
                foreach (TreeNode node in treeLibs.Nodes)
                {
                    if (node.Tag == null) continue;
                    SPNodeData st = (SPNodeData)node.Tag;
                    if (st.UniqID == sp.UniqID)
                    {
                        treeLibs.SelectedNode = node;
                        pbWaitSite.Visible = false;
                        return;
                    }
                }
                // The new site becomes the load target; FillTreeNodes later hides the site panel.
                currentNode = CreateNode(null, sp);
                FillLibs fs = new FillLibs(FillSiteLibraries);
                fs.BeginInvoke(sp, new AsyncCallback(fillCallback), null);
            }
        }

        private void tbSiteURL_KeyPress(object sender, KeyPressEventArgs e)
        {
            tbSiteURL.BackColor = SystemColors.Window;
        }

        private void frmSPTree_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The tree is saved on every close, whether the user chose OK or Cancel.
            SaveTree();
        }

        private void cbName_KeyPress(object sender, KeyPressEventArgs e)
        {
            cbName.BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Depth-first search in display order that returns the data of the first node flagged as
        /// selected, or null if none is flagged.
        /// </summary>
        private SPNodeData GetSelectedSPNode(TreeNode rootNode)
        {
            SPNodeData selectedNode = null;
            TreeNodeCollection nodes;
            if (rootNode == null) nodes = treeLibs.Nodes;
            else nodes = rootNode.Nodes;
            foreach (TreeNode node in nodes)
            {
                if (node.Tag != null)
                {
                    SPNodeData sp = (SPNodeData)node.Tag;
                    if (sp.Selected == true) return sp;
                }
                selectedNode = GetSelectedSPNode(node);
                if (selectedNode != null) break;
            }
            return selectedNode;
        }

        /// <summary>
        /// Same search as GetSelectedSPNode, but it returns the TreeNode so Load can select it and
        /// expand its ancestors.
        /// </summary>
        private TreeNode GetSelectedTreeNode(TreeNode rootNode)
        {
            TreeNode selectedNode = null;
            TreeNodeCollection nodes;
            if (rootNode == null) nodes = treeLibs.Nodes;
            else nodes = rootNode.Nodes;
            foreach (TreeNode node in nodes)
            {
                if (node.Tag != null)
                {
                    SPNodeData sp = (SPNodeData)node.Tag;
                    if (sp.Selected == true) return node;
                }
                selectedNode = GetSelectedTreeNode(node);
                if (selectedNode != null) break;
            }
            return selectedNode;
        }

        /// <summary>
        /// A right-click also selects the node, so context-menu actions, which act on SelectedNode,
        /// apply to the clicked node.
        /// </summary>
        private void treeLibs_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            ((TreeView) sender).SelectedNode = e.Node;
        }

        /// <summary>
        /// Shared by the toolbar button and the context menu. Children are removed from last to
        /// first, then reloaded as libraries for a site or as subfolders otherwise; the tree stays
        /// disabled until the callback.
        /// </summary>
        private void btnRefreshNode_Click(object sender, EventArgs e)
        {
            TreeNode curnode = treeLibs.SelectedNode;
            if (curnode == null || curnode.Tag == null) return;
            SPNodeData sp = (SPNodeData)curnode.Tag;
            pbWaitSite.Visible = true;
            Application.DoEvents();
            for (int j = curnode.Nodes.Count - 1; j >= 0; j--) curnode.Nodes.RemoveAt(j);
            currentNode = curnode;
            treeLibs.Enabled = false;
            toolStrip1.Enabled = false;
            FillLibs fd;
            if(sp.NodeType==SPNodeType.ntSite)
                fd = new FillLibs(FillSiteLibraries);
            else
                fd = new FillLibs(FillSubFolders);
            fd.BeginInvoke(sp, new AsyncCallback(fillCallback), null);
        }


        /// <summary>
        /// Duplicates are detected by a case-insensitive FullURL comparison. The favourite gets its
        /// own copy of the data, so renaming it later leaves the original node's title unchanged.
        /// </summary>
        private void btnAddToFavorites_Click(object sender, EventArgs e)
        {
            TreeNode fNode = treeLibs.Nodes.Find("Favorites", false)[0];
            TreeNode curnode = treeLibs.SelectedNode;
            SPNodeData nodeToAdd = (SPNodeData)curnode.Tag;
            foreach (TreeNode node in fNode.Nodes)
            {
                SPNodeData sp = (SPNodeData)node.Tag;
                if (String.Compare(sp.FullURL, nodeToAdd.FullURL, true)==0)
                {
                    MessageBox.Show(lngFavoriteExists.Text, "The eDocStation", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            }

            TreeNode newNode = new TreeNode();
            newNode.ImageKey = "favorites";
            newNode.SelectedImageKey = "favorites";
            newNode.ToolTipText = curnode.ToolTipText;
            newNode.Text = curnode.Text;
            newNode.ContextMenuStrip = contextMenuStrip1;

            SPNodeData sp2 = new SPNodeData();
            sp2.NodeType = SPNodeType.ntFavorite;
            sp2.Explored = true;
            sp2.Selected = false;
            sp2.ServerRelatedURL = nodeToAdd.ServerRelatedURL;
            sp2.FolderURL = nodeToAdd.FolderURL;
            sp2.ServerURL = nodeToAdd.ServerURL;
            sp2.SiteURL = nodeToAdd.SiteURL;
            sp2.Title = nodeToAdd.Title;
            sp2.UniqID = nodeToAdd.UniqID;
            newNode.Tag = sp2;
            fNode.Nodes.Add(newNode);

        }

        /// <summary>
        /// The Delete key removes favourites only; sites can be removed through the context menu.
        /// </summary>
        private void treeLibs_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete) return;
            TreeNode curnode = treeLibs.SelectedNode;
            if (curnode == null || curnode.Tag == null) return;
            SPNodeData sp = (SPNodeData)curnode.Tag;
            if (sp.NodeType == SPNodeType.ntFavorite)
            {
                curnode.Remove();
            }
        }

        /// <summary>
        /// Both the node text and Title are updated, because SaveTree writes Title.
        /// </summary>
        private void miRename_Click(object sender, EventArgs e)
        {
            TreeNode curnode = treeLibs.SelectedNode;
            if (curnode == null || curnode.Tag == null) return;
            SPNodeData sp = (SPNodeData)curnode.Tag;
            if (sp.NodeType != SPNodeType.ntFavorite) return;
            frmBookmark f = new frmBookmark();
            f.BookmarkName = sp.Title;
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                curnode.Text = f.BookmarkName;
                sp.Title = f.BookmarkName;
            }
        }

        /// <summary>
        /// Removes a favourite or a site together with its subtree; since the tree is saved on
        /// close, the removal is also dropped from the file.
        /// </summary>
        private void miDeleteFavorite_Click(object sender, EventArgs e)
        {
            TreeNode curnode = treeLibs.SelectedNode;
            if (curnode == null || curnode.Tag == null) return;
            SPNodeData sp = (SPNodeData)curnode.Tag;
            if(sp.NodeType != SPNodeType.ntFavorite && sp.NodeType != SPNodeType.ntSite) return;
            curnode.Remove();
        }
    }
}
