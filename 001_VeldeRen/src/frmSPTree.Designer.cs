namespace VeldeRen
{
    partial class frmSPTree
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VeldeRen.frmSPTree));
            this.treeLibs = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.miRename = new System.Windows.Forms.ToolStripMenuItem();
            this.miFavorites = new System.Windows.Forms.ToolStripMenuItem();
            this.miDeleteFavorite = new System.Windows.Forms.ToolStripMenuItem();
            this.btnOk = new System.Windows.Forms.Button();
            this.pnlFileName = new System.Windows.Forms.Panel();
            this.cbPrefix = new System.Windows.Forms.ComboBox();
            this.lbPrefix = new System.Windows.Forms.Label();
            this.lngSelectFolder = new System.Windows.Forms.Label();
            this.cbExtension = new System.Windows.Forms.ComboBox();
            this.lbExtension = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbName = new System.Windows.Forms.TextBox();
            this.lngFolderNotExist = new System.Windows.Forms.Label();
            this.lngInvalidChars = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAddSite = new System.Windows.Forms.ToolStripButton();
            this.btnRefreshNode = new System.Windows.Forms.ToolStripButton();
            this.btnAddToFavorites = new System.Windows.Forms.ToolStripButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelSite = new System.Windows.Forms.Panel();
            this.lngFavoriteExists = new System.Windows.Forms.Label();
            this.btnSiteOk = new System.Windows.Forms.Button();
            this.btnSiteCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tbSiteURL = new System.Windows.Forms.TextBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lngSiteNotExists = new System.Windows.Forms.Label();
            this.pbWaitSite = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1.SuspendLayout();
            this.pnlFileName.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panelSite.SuspendLayout();
            this.panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWaitSite)).BeginInit();
            this.SuspendLayout();
            // 
            // treeLibs
            // 
            resources.ApplyResources(this.treeLibs, "treeLibs");
            this.treeLibs.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeLibs.HideSelection = false;
            this.treeLibs.ImageList = this.imageList1;
            this.treeLibs.Name = "treeLibs";
            this.treeLibs.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeLibs.Nodes")))});
            this.treeLibs.ShowNodeToolTips = true;
            this.treeLibs.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeLibs_DrawNode);
            this.treeLibs.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeLibs_AfterSelect);
            this.treeLibs.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeLibs_NodeMouseClick);
            this.treeLibs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeLibs_KeyDown);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "library");
            this.imageList1.Images.SetKeyName(1, "folder");
            this.imageList1.Images.SetKeyName(2, "site");
            this.imageList1.Images.SetKeyName(3, "favorites");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miRefresh,
            this.miRename,
            this.miFavorites,
            this.miDeleteFavorite});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // miRefresh
            // 
            this.miRefresh.Name = "miRefresh";
            resources.ApplyResources(this.miRefresh, "miRefresh");
            this.miRefresh.Click += new System.EventHandler(this.btnRefreshNode_Click);
            // 
            // miRename
            // 
            this.miRename.Name = "miRename";
            resources.ApplyResources(this.miRename, "miRename");
            this.miRename.Click += new System.EventHandler(this.miRename_Click);
            // 
            // miFavorites
            // 
            this.miFavorites.Name = "miFavorites";
            resources.ApplyResources(this.miFavorites, "miFavorites");
            this.miFavorites.Click += new System.EventHandler(this.btnAddToFavorites_Click);
            // 
            // miDeleteFavorite
            // 
            this.miDeleteFavorite.Name = "miDeleteFavorite";
            resources.ApplyResources(this.miDeleteFavorite, "miDeleteFavorite");
            this.miDeleteFavorite.Click += new System.EventHandler(this.miDeleteFavorite_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlFileName
            // 
            this.pnlFileName.Controls.Add(this.cbPrefix);
            this.pnlFileName.Controls.Add(this.lbPrefix);
            this.pnlFileName.Controls.Add(this.lngSelectFolder);
            this.pnlFileName.Controls.Add(this.cbExtension);
            this.pnlFileName.Controls.Add(this.lbExtension);
            this.pnlFileName.Controls.Add(this.label1);
            this.pnlFileName.Controls.Add(this.cbName);
            resources.ApplyResources(this.pnlFileName, "pnlFileName");
            this.pnlFileName.Name = "pnlFileName";
            // 
            // cbPrefix
            // 
            this.cbPrefix.FormattingEnabled = true;
            resources.ApplyResources(this.cbPrefix, "cbPrefix");
            this.cbPrefix.Name = "cbPrefix";
            // 
            // lbPrefix
            // 
            resources.ApplyResources(this.lbPrefix, "lbPrefix");
            this.lbPrefix.Name = "lbPrefix";
            // 
            // lngSelectFolder
            // 
            resources.ApplyResources(this.lngSelectFolder, "lngSelectFolder");
            this.lngSelectFolder.Name = "lngSelectFolder";
            // 
            // cbExtension
            // 
            this.cbExtension.FormattingEnabled = true;
            resources.ApplyResources(this.cbExtension, "cbExtension");
            this.cbExtension.Name = "cbExtension";
            // 
            // lbExtension
            // 
            resources.ApplyResources(this.lbExtension, "lbExtension");
            this.lbExtension.Name = "lbExtension";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbName
            // 
            resources.ApplyResources(this.cbName, "cbName");
            this.cbName.Name = "cbName";
            this.cbName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbName_KeyPress);
            // 
            // lngFolderNotExist
            // 
            resources.ApplyResources(this.lngFolderNotExist, "lngFolderNotExist");
            this.lngFolderNotExist.Name = "lngFolderNotExist";
            // 
            // lngInvalidChars
            // 
            resources.ApplyResources(this.lngInvalidChars, "lngInvalidChars");
            this.lngInvalidChars.Name = "lngInvalidChars";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddSite,
            this.btnRefreshNode,
            this.btnAddToFavorites});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnAddSite
            // 
            this.btnAddSite.Image = global::VeldeRen.Properties.Resources.sharepoint_offline_site;
            resources.ApplyResources(this.btnAddSite, "btnAddSite");
            this.btnAddSite.Name = "btnAddSite";
            this.btnAddSite.Click += new System.EventHandler(this.btnAddSite_Click);
            // 
            // btnRefreshNode
            // 
            resources.ApplyResources(this.btnRefreshNode, "btnRefreshNode");
            this.btnRefreshNode.Image = global::VeldeRen.Properties.Resources.refresh;
            this.btnRefreshNode.Name = "btnRefreshNode";
            this.btnRefreshNode.Click += new System.EventHandler(this.btnRefreshNode_Click);
            // 
            // btnAddToFavorites
            // 
            resources.ApplyResources(this.btnAddToFavorites, "btnAddToFavorites");
            this.btnAddToFavorites.Image = global::VeldeRen.Properties.Resources.Favorites;
            this.btnAddToFavorites.Name = "btnAddToFavorites";
            this.btnAddToFavorites.Click += new System.EventHandler(this.btnAddToFavorites_Click);
            // 
            // panelSite
            // 
            this.panelSite.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSite.Controls.Add(this.lngFavoriteExists);
            this.panelSite.Controls.Add(this.btnSiteOk);
            this.panelSite.Controls.Add(this.btnSiteCancel);
            this.panelSite.Controls.Add(this.label2);
            this.panelSite.Controls.Add(this.tbSiteURL);
            resources.ApplyResources(this.panelSite, "panelSite");
            this.panelSite.Name = "panelSite";
            // 
            // lngFavoriteExists
            // 
            resources.ApplyResources(this.lngFavoriteExists, "lngFavoriteExists");
            this.lngFavoriteExists.Name = "lngFavoriteExists";
            // 
            // btnSiteOk
            // 
            resources.ApplyResources(this.btnSiteOk, "btnSiteOk");
            this.btnSiteOk.Name = "btnSiteOk";
            this.btnSiteOk.UseVisualStyleBackColor = true;
            this.btnSiteOk.Click += new System.EventHandler(this.btnSiteOk_Click);
            // 
            // btnSiteCancel
            // 
            resources.ApplyResources(this.btnSiteCancel, "btnSiteCancel");
            this.btnSiteCancel.Name = "btnSiteCancel";
            this.btnSiteCancel.Tag = "0";
            this.btnSiteCancel.UseVisualStyleBackColor = true;
            this.btnSiteCancel.Click += new System.EventHandler(this.btnSiteCancel_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbSiteURL
            // 
            resources.ApplyResources(this.tbSiteURL, "tbSiteURL");
            this.tbSiteURL.Name = "tbSiteURL";
            this.tbSiteURL.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbSiteURL_KeyPress);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.lngSiteNotExists);
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Controls.Add(this.lngInvalidChars);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lngSiteNotExists
            // 
            resources.ApplyResources(this.lngSiteNotExists, "lngSiteNotExists");
            this.lngSiteNotExists.Name = "lngSiteNotExists";
            // 
            // pbWaitSite
            // 
            resources.ApplyResources(this.pbWaitSite, "pbWaitSite");
            this.pbWaitSite.Name = "pbWaitSite";
            this.pbWaitSite.TabStop = false;
            // 
            // frmSPTree
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.lngFolderNotExist);
            this.Controls.Add(this.pnlFileName);
            this.Controls.Add(this.pbWaitSite);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelSite);
            this.Controls.Add(this.treeLibs);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "frmSPTree";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSPTree_FormClosing);
            this.Load += new System.EventHandler(this.frmSPTree_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.pnlFileName.ResumeLayout(false);
            this.pnlFileName.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panelSite.ResumeLayout(false);
            this.panelSite.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWaitSite)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TreeView treeLibs;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlFileName;
        private System.Windows.Forms.Label lngInvalidChars;
        private System.Windows.Forms.ComboBox cbExtension;
        private System.Windows.Forms.Label lbExtension;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox cbName;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnAddSite;
        private System.Windows.Forms.ToolStripButton btnRefreshNode;
        private System.Windows.Forms.ToolStripButton btnAddToFavorites;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem miRefresh;
        private System.Windows.Forms.ToolStripMenuItem miRename;
        private System.Windows.Forms.ToolStripMenuItem miFavorites;
        private System.Windows.Forms.Panel panelSite;
        private System.Windows.Forms.Button btnSiteOk;
        private System.Windows.Forms.Button btnSiteCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbSiteURL;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Label lngSiteNotExists;
        private System.Windows.Forms.PictureBox pbWaitSite;
        private System.Windows.Forms.Label lngFolderNotExist;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lngSelectFolder;
        private System.Windows.Forms.Label lngFavoriteExists;
        private System.Windows.Forms.ToolStripMenuItem miDeleteFavorite;
        private System.Windows.Forms.ComboBox cbPrefix;
        private System.Windows.Forms.Label lbPrefix;
    }
}
