/*
 * Shows a dialog listing OCR zone templates and returns the one the user picks or names. Templates
 * come from XML files in a per-user application-data folder and, when SharePoint is the properties
 * source and SPData is set, from the server. Load fills the storage combo and starts a timer. The
 * timer tick builds the template table and binds it to the grid. OK either copies the selected row
 * (LoadMode) or validates the typed name, storage and comment into fields that the caller reads
 * back through the properties. Callers set PropertiesSource, SPData, LoadMode and SetOriginalData
 * before showing the form, because Load and OK read them.
 */
namespace VeldeRen
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CRMSPSHelper;
using eDocDefinitions;

/// <summary>
/// Zone OCR Templates dialog.
/// </summary>
public class frmZoneTemplates : Form
{
      #region Private Fields

      private ZonalPropertiesSource mPropertiesSource;
      private ZoneTemplateSource    mSelectedSource = ZoneTemplateSource.UserSettings;
      private string                mSelectedTemplate;
      private string                mTemplateFileName;
      private string                mSelectedComment;
      /// <summary>
      /// Name the dialog opened with. In save mode it lets OK skip the duplicate-name check when
      /// neither the name nor the storage changed.
      /// </summary>
      private string                originalTemplateName = "";
      /// <summary>
      /// Storage the dialog opened with. If SetOriginalData is never called, this keeps the enum's
      /// default value.
      /// </summary>
      private ZoneTemplateSource    originalSource;
      private csSettings            globSettings;
      private string                mSelectedPrefix;

      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.DataGridView gridTemplates;
      private System.Windows.Forms.PictureBox imgWait;
      private System.Windows.Forms.Panel panelWait;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Timer timer1;
      private System.Windows.Forms.Button bCancel;
      private System.Windows.Forms.Button bOk;
      private System.Windows.Forms.Panel panelSave;
      private System.Windows.Forms.Label lblTemplateName;
      private System.Windows.Forms.TextBox tbName;
      private System.Windows.Forms.Panel panelLangs;
      private System.Windows.Forms.Label lbLangSiteCollection;
      private System.Windows.Forms.Label lbLangLibrary;
      private System.Windows.Forms.Label lbLangUser;
      private System.Windows.Forms.ComboBox cbStorage;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.TextBox tbComment;
      private System.Windows.Forms.Label lngErrorTemplateName;
      private System.Windows.Forms.Label lngErrorTemplateExists;
      private System.Windows.Forms.Panel panelTopMenu;
      private System.Windows.Forms.Panel panelGrid;
      private System.Windows.Forms.Button btnDelete;
      private System.Windows.Forms.Label lblLangErrorDelete;
      private System.Windows.Forms.Label lblLangDelete;
      private System.Windows.Forms.TextBox tbPrefix;
      private System.Windows.Forms.Label lblPrefix;

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets the properties source.
      /// </summary>
      public ZonalPropertiesSource PropertiesSource
      {
            get { return mPropertiesSource; }
            set { mPropertiesSource = value;}
      }

      /// <summary>
      /// Used for server listing and server deletes. When null, only personal templates are listed.
      /// </summary>
      public SharePointData SPData { set; get; }

      /// <summary>
      /// The setter also fills the name box. Typing in the box does not update the field until OK
      /// copies tbName.Text back.
      /// </summary>
      public string SelectedTemplate
      {
            get { return mSelectedTemplate; }
            set
            {
                  mSelectedTemplate = value;
                  tbName.Text = mSelectedTemplate;
            }
      }

      public string SelectedComment
      {
            get { return mSelectedComment; }
            set
            {
                  mSelectedComment = value;
                  tbComment.Text = mSelectedComment;
            }
      }

      /// <summary>
      /// Like SelectedTemplate, the setter also writes the hidden prefix box that OK reads in save
      /// mode.
      /// </summary>
      public string DocPrefix
      {
            get { return mSelectedPrefix; }
            set
            {
                  mSelectedPrefix = value;
                  tbPrefix.Text = value;
            }
      }

      /// <summary>
      /// Assigned only by OK in LoadMode, so in save mode it stays at whatever it held before.
      /// </summary>
      public string TemplateFileName
      {
            get { return mTemplateFileName; }
      }

      public ZoneTemplateSource SelectedSource
      {
            get { return mSelectedSource; }
            set {mSelectedSource = value; }
      }

      /// <summary>
      /// True hides the save panel and keeps OK disabled until a grid row is clicked.
      /// </summary>
      public bool LoadMode { get; set; }

      #endregion

      public frmZoneTemplates(csSettings settings)
      {
            globSettings = settings;
            InitializeComponent();
      }

      /// <summary>
      /// Stores the starting values in the visible fields and remembers name and source separately.
      /// The grid can then tell a real rename or move from an unchanged save.
      /// </summary>
      public void SetOriginalData(string templateName, ZoneTemplateSource templateOrigin, string templateComment, string docPrefix)
      {
            SelectedTemplate = templateName;
            SelectedSource = templateOrigin;
            SelectedComment = templateComment;
            DocPrefix = docPrefix;

            originalTemplateName = templateName;
            originalSource = templateOrigin;
      }

      #region Private Methods

      /// <summary>
      /// Builds one row per template. The column order is relied on by index elsewhere: 0 Name, 1
      /// Source label, 2 Comments, 3 SourceInt, 4 FileName, 5 Prefix. The grid sizing and OK, click
      /// and delete handlers all read cells by these positions.
      /// </summary>
      private DataTable GetOCRTemplates()
      {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Source");
            dt.Columns.Add("Comments");
            dt.Columns.Add("SourceInt");
            dt.Columns.Add("FileName");
            dt.Columns.Add("Prefix");

            // Personal templates
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lorlevo OCR Templates");

            if (Directory.Exists(dir))
            {
                  // Only top-level *.xml files are read. Subfolders are ignored.
                  string[] files = Directory.GetFiles(dir, "*.xml");
                  foreach (string fileName in files)
                  {
                        try
                        {
                              XmlDocument doc = new XmlDocument();
                              doc.Load(fileName);
                              // Takes the document's root element only if it is named TEMPLATE. A
                              // file without it, or without NAME or COMMENTS, throws, and the
                              // empty catch skips that file.
                              XmlNode node = doc.SelectSingleNode("TEMPLATE");
                              
                              var newRow = dt.NewRow();
                              newRow["Name"] = node.SelectSingleNode("NAME").InnerText;
                              newRow["Source"] = TemplateSourceToString(ZoneTemplateSource.UserSettings);
                              newRow["Comments"] = node.SelectSingleNode("COMMENTS").InnerText;
                              newRow["SourceInt"] = (int) ZoneTemplateSource.UserSettings;
                              // Keeps just the file name. Delete recombines it with the same
                              // folder.
                              newRow["FileName"] = Path.GetFileName(fileName);

                              // PREFIX is optional. Rows without it keep DBNull, which ToString
                              // turns into an empty prefix in OK.
                              XmlNode xmlPrefix = node.SelectSingleNode("PREFIX");
                              if (xmlPrefix != null)
                                    newRow["Prefix"] = xmlPrefix.InnerText;

                              dt.Rows.Add(newRow);
                        }
                        catch
                        {
                        }
                  }
            }

            // Server OCR templates
            if (PropertiesSource == ZonalPropertiesSource.zpSharePoint && SPData != null)
            {
                  // The helper fills the passed list in place with categories, each holding its
                  // own templates. Server rows never get a Prefix value.
                  SPSHelper helper = new SPSHelper();
                  List<ZoneOCRTemplates> templates = new List<ZoneOCRTemplates>();
                  helper.ServerTemplatesGet(SPData.SiteURL, SPData.ListId, templates, globSettings.UseFormsAuthentication);

                  foreach (ZoneOCRTemplates ocrCategory in templates)
                  {
                        foreach (TemplateDefinition templateDef in ocrCategory.Templates)
                        {
                              var newRow = dt.NewRow();
                              newRow["Name"] = templateDef.Title;
                              // The server row's source comes from the template's Category, so it
                              // may be library or site-collection storage.
                              newRow["Source"] = TemplateSourceToString(templateDef.Category);
                              newRow["SourceInt"] = (int) templateDef.Category;
                              newRow["Comments"] = templateDef.Comment;
                              newRow["FileName"] = templateDef.FileName;

                              dt.Rows.Add(newRow);
                        }
                  }
            }

            return dt;
      }

      /// <summary>
      /// Maps a storage kind to the text of a hidden label, so the Source column follows the form's
      /// labels. An unrecognised value yields an empty string.
      /// </summary>
      private object TemplateSourceToString(ZoneTemplateSource zoneTemplateSource)
      {
            switch (zoneTemplateSource)
            {
                  case ZoneTemplateSource.UserSettings:
                        return lbLangUser.Text;

                  case ZoneTemplateSource.SPSSettings:
                        return lbLangLibrary.Text;

                  case ZoneTemplateSource.SiteSettings:
                        return lbLangSiteCollection.Text;
            }

            return "";
      }

      #endregion

      #region Event Handling

      private void frmZoneTemplates_Load(object sender, EventArgs e)
      {
            // The combo's selected index is cast to and from ZoneTemplateSource in this form. The
            // add order therefore has to match the enum's numbering: index 0 personal, 1 library,
            // 2 site collection.
            cbStorage.Items.Add(lbLangUser.Text);
            cbStorage.Items.Add(lbLangLibrary.Text);
            cbStorage.Items.Add(lbLangSiteCollection.Text);
            // An existing name restores its saved storage. A new template defaults to index 1, the
            // library entry.
            if (tbName.Text != "")
                  cbStorage.SelectedIndex = (int) mSelectedSource;
            else
                  cbStorage.SelectedIndex = 1;
            panelSave.Visible = !LoadMode;

            bOk.Enabled = !LoadMode;

            // Loading is deferred to the timer so the form and its wait panel are shown before the
            // blocking read of files and server.
            timer1.Enabled = true;
      }

      private void timer1_Tick(object sender, EventArgs e)
      {
            // Stopping the timer first makes the tick run once.
            timer1.Enabled = false;

            // Processes pending messages so the wait panel paints before the load blocks the UI
            // thread.
            Application.DoEvents();
            DataTable otpl = GetOCRTemplates();
            this.gridTemplates.DataSource = otpl;

            // Positions follow the DataTable columns. Columns 3 (SourceInt) and 4 (FileName) are
            // hidden data used by the handlers.
            gridTemplates.Columns[0].Width = 200;
            gridTemplates.Columns[1].Width = 100;
            gridTemplates.Columns[2].Width = 250;
            gridTemplates.Columns[3].Visible = false;
            gridTemplates.Columns[4].Visible = false;
            gridTemplates.Columns[5].Width = 100;

            // Once the wait panel is hidden, the grid panel is moved up to fill the space down to
            // two pixels above the save panel.
            panelGrid.Top = 0;
            panelGrid.Height = panelSave.Top - 2;
            // Clearing the initial selection means OK and Delete act only after the user clicks a
            // row.
            gridTemplates.ClearSelection();
            panelWait.Visible = false;
      }

      private void bOk_Click(object sender, EventArgs e)
      {
            if (LoadMode)
            {
                  if (gridTemplates.SelectedRows.Count == 0)
                        return;
                  // Reads the chosen row by column position. Cell 3 is the numeric source, cast
                  // back to the enum.
                  mSelectedTemplate = gridTemplates.SelectedRows[0].Cells[0].Value.ToString();
                  mSelectedSource = (ZoneTemplateSource)Convert.ToInt32(gridTemplates.SelectedRows[0].Cells[3].Value);
                  mSelectedComment = gridTemplates.SelectedRows[0].Cells[2].Value.ToString();
                  mTemplateFileName = gridTemplates.SelectedRows[0].Cells[4].Value.ToString();
                  mSelectedPrefix = gridTemplates.SelectedRows[0].Cells[5].Value.ToString();
            }
            else
            {
                  // The length is checked after trimming, so " abc " (3 characters) is rejected.
                  // The stored name is the untrimmed text.
                  if (tbName.Text.Trim().Length < 4)
                  {
                        MessageBox.Show(lngErrorTemplateName.Text, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                  }

                  // Names are compared case-insensitively, so "Invoice" and "invoice" count as the
                  // same name.
                  bool templateNameChanged = (string.Compare(tbName.Text, originalTemplateName, true) != 0);
                  // The check runs when the name changed or, with the same name, when the chosen
                  // storage differs from originalSource. Saving an unchanged template in place
                  // skips it.
                  if (templateNameChanged || (!templateNameChanged && (cbStorage.SelectedIndex != (int)originalSource)))
                  {
                        // Check if a template with this name exists in another storage
                        foreach (DataGridViewRow row in gridTemplates.Rows)
                        {
                              if (string.Compare(tbName.Text, row.Cells[0].Value.ToString(), true) == 0)
                              {
                                    ZoneTemplateSource sourceId = (ZoneTemplateSource)Convert.ToInt32(row.Cells[3].Value);
                                    if (sourceId != (ZoneTemplateSource)cbStorage.SelectedIndex)
                                    {
                                          MessageBox.Show(lngErrorTemplateExists.Text, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                          return;
                                    }
                                    break;
                              }
                        }
                  }

                  mSelectedTemplate = tbName.Text;
                  // The combo index becomes the storage kind directly, relying on the item order
                  // set in Load.
                  mSelectedSource = (ZoneTemplateSource) cbStorage.SelectedIndex;
                  mSelectedComment = tbComment.Text;
                  mSelectedPrefix = tbPrefix.Text;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
      }

      /// <summary>
      /// Copies the clicked row's name and storage into the save fields and enables OK. In
      /// LoadMode, OK stays disabled until this runs.
      /// </summary>
      private void gridTemplates_MouseClick(object sender, MouseEventArgs e)
      {
            if (gridTemplates.SelectedRows.Count == 0)
                  return;
            tbName.Text = gridTemplates.SelectedRows[0].Cells[0].Value.ToString();
            cbStorage.SelectedIndex = Convert.ToInt32(gridTemplates.SelectedRows[0].Cells[3].Value);
            bOk.Enabled = true;
      }

      private void bCancel_Click(object sender, EventArgs e)
      {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
      }

      private void btnDelete_Click(object sender, EventArgs e)
      {
            if (gridTemplates.SelectedRows.Count == 0)
                  return;

            if (MessageBox.Show(lblLangDelete.Text, "The eDocStation", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                  return;

            string tplName = gridTemplates.SelectedRows[0].Cells[0].Value.ToString();
            ZoneTemplateSource tplType;
            // The deleted row's source is also stored in mSelectedSource.
            mSelectedSource = tplType = (ZoneTemplateSource)Convert.ToInt32(gridTemplates.SelectedRows[0].Cells[3].Value);
            string tplFileName = gridTemplates.SelectedRows[0].Cells[4].Value.ToString();

            try
            {
                  if (tplType == ZoneTemplateSource.UserSettings)
                  {
                        // Personal templates are files in the same folder GetOCRTemplates reads. A
                        // missing file is skipped silently.
                        string docPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lorlevo OCR Templates");
                        string tplPath = Path.Combine(docPath, tplFileName);
                        if (File.Exists(tplPath))
                              File.Delete(tplPath);
                  }
                  else
                  {
                        // Both library and site-collection templates are deleted on the server by
                        // title, using only the site URL.
                        SPSHelper helper = new SPSHelper();
                        helper.ServerTemplateDelete(SPData.SiteURL, tplName, globSettings.UseFormsAuthentication);
                  }

                  // The grid row is removed only after the delete call returns. Any exception
                  // shows the error text and leaves the row in place.
                  gridTemplates.Rows.RemoveAt(gridTemplates.SelectedRows[0].Index);
            }
            catch
            {
                  MessageBox.Show(lblLangErrorDelete.Text, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
      }

      private void cbStorage_SelectedIndexChanged(object sender, EventArgs e)
      {
      }
      #endregion

      #region Windows Form Designer generated code

      protected override void Dispose(bool disposing)
      {
            if (disposing && (components != null))
            {
                  components.Dispose();
            }
            base.Dispose(disposing);
      }

      /// <summary>
      /// Designer layout. The hidden labels (storage names, error, confirm and delete texts) carry
      /// strings the code reads as combo items and message-box text, so their Text values appear to
      /// the user.
      /// </summary>
      private void InitializeComponent()
      {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmZoneTemplates));
            this.gridTemplates = new System.Windows.Forms.DataGridView();
            this.panelWait = new System.Windows.Forms.Panel();
            this.panelLangs = new System.Windows.Forms.Panel();
            this.lbLangSiteCollection = new System.Windows.Forms.Label();
            this.lbLangLibrary = new System.Windows.Forms.Label();
            this.lbLangUser = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.imgWait = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.bCancel = new System.Windows.Forms.Button();
            this.bOk = new System.Windows.Forms.Button();
            this.panelSave = new System.Windows.Forms.Panel();
            this.tbPrefix = new System.Windows.Forms.TextBox();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbComment = new System.Windows.Forms.TextBox();
            this.cbStorage = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblTemplateName = new System.Windows.Forms.Label();
            this.lngErrorTemplateName = new System.Windows.Forms.Label();
            this.lngErrorTemplateExists = new System.Windows.Forms.Label();
            this.panelTopMenu = new System.Windows.Forms.Panel();
            this.lblLangDelete = new System.Windows.Forms.Label();
            this.lblLangErrorDelete = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.panelGrid = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.gridTemplates)).BeginInit();
            this.panelWait.SuspendLayout();
            this.panelLangs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).BeginInit();
            this.panelSave.SuspendLayout();
            this.panelTopMenu.SuspendLayout();
            this.panelGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridTemplates
            // 
            this.gridTemplates.AllowUserToAddRows = false;
            this.gridTemplates.AllowUserToDeleteRows = false;
            this.gridTemplates.BackgroundColor = System.Drawing.Color.White;
            this.gridTemplates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridTemplates.Location = new System.Drawing.Point(0, 34);
            this.gridTemplates.Name = "gridTemplates";
            this.gridTemplates.ReadOnly = true;
            this.gridTemplates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridTemplates.Size = new System.Drawing.Size(633, 209);
            this.gridTemplates.TabIndex = 0;
            this.gridTemplates.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridTemplates_MouseClick);
            // 
            // panelWait
            // 
            this.panelWait.Controls.Add(this.panelLangs);
            this.panelWait.Controls.Add(this.label1);
            this.panelWait.Controls.Add(this.imgWait);
            this.panelWait.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelWait.Location = new System.Drawing.Point(0, 0);
            this.panelWait.Name = "panelWait";
            this.panelWait.Size = new System.Drawing.Size(633, 87);
            this.panelWait.TabIndex = 2;
            // 
            // panelLangs
            // 
            this.panelLangs.Controls.Add(this.lbLangSiteCollection);
            this.panelLangs.Controls.Add(this.lbLangLibrary);
            this.panelLangs.Controls.Add(this.lbLangUser);
            this.panelLangs.Location = new System.Drawing.Point(7, 12);
            this.panelLangs.Name = "panelLangs";
            this.panelLangs.Size = new System.Drawing.Size(200, 69);
            this.panelLangs.TabIndex = 8;
            this.panelLangs.Visible = false;
            // 
            // lbLangSiteCollection
            // 
            this.lbLangSiteCollection.AutoSize = true;
            this.lbLangSiteCollection.Location = new System.Drawing.Point(15, 36);
            this.lbLangSiteCollection.Name = "lbLangSiteCollection";
            this.lbLangSiteCollection.Size = new System.Drawing.Size(74, 13);
            this.lbLangSiteCollection.TabIndex = 10;
            this.lbLangSiteCollection.Text = "Site Collection";
            // 
            // lbLangLibrary
            // 
            this.lbLangLibrary.AutoSize = true;
            this.lbLangLibrary.Location = new System.Drawing.Point(15, 20);
            this.lbLangLibrary.Name = "lbLangLibrary";
            this.lbLangLibrary.Size = new System.Drawing.Size(90, 13);
            this.lbLangLibrary.TabIndex = 9;
            this.lbLangLibrary.Text = "Document Library";
            // 
            // lbLangUser
            // 
            this.lbLangUser.AutoSize = true;
            this.lbLangUser.Location = new System.Drawing.Point(15, 7);
            this.lbLangUser.Name = "lbLangUser";
            this.lbLangUser.Size = new System.Drawing.Size(48, 13);
            this.lbLangUser.TabIndex = 8;
            this.lbLangUser.Text = "Personal";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.label1.ForeColor = System.Drawing.Color.Teal;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(200, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 23);
            this.label1.TabIndex = 6;
            this.label1.Text = "Please wait";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgWait
            // 
            this.imgWait.Image = global::VeldeRen.Properties.Resources.progress_bar;
            this.imgWait.Location = new System.Drawing.Point(213, 48);
            this.imgWait.Name = "imgWait";
            this.imgWait.Size = new System.Drawing.Size(196, 20);
            this.imgWait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgWait.TabIndex = 1;
            this.imgWait.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.bCancel.Location = new System.Drawing.Point(546, 394);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 6;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // bOk
            // 
            this.bOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.bOk.Location = new System.Drawing.Point(465, 394);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(75, 23);
            this.bOk.TabIndex = 5;
            this.bOk.Text = "OK";
            this.bOk.UseVisualStyleBackColor = true;
            this.bOk.Click += new System.EventHandler(this.bOk_Click);
            // 
            // panelSave
            // 
            this.panelSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panelSave.Controls.Add(this.label3);
            this.panelSave.Controls.Add(this.tbComment);
            this.panelSave.Controls.Add(this.cbStorage);
            this.panelSave.Controls.Add(this.label2);
            this.panelSave.Controls.Add(this.tbName);
            this.panelSave.Controls.Add(this.lblTemplateName);
            this.panelSave.Location = new System.Drawing.Point(0, 342);
            this.panelSave.Name = "panelSave";
            this.panelSave.Size = new System.Drawing.Size(459, 86);
            this.panelSave.TabIndex = 7;
            // 
            // tbPrefix
            // 
            this.tbPrefix.Location = new System.Drawing.Point(465, 365);
            this.tbPrefix.Name = "tbPrefix";
            this.tbPrefix.Size = new System.Drawing.Size(169, 20);
            this.tbPrefix.TabIndex = 7;
            this.tbPrefix.Visible = false;
            // 
            // lblPrefix
            // 
            this.lblPrefix.AutoSize = true;
            this.lblPrefix.Location = new System.Drawing.Point(496, 349);
            this.lblPrefix.Name = "lblPrefix";
            this.lblPrefix.Size = new System.Drawing.Size(85, 13);
            this.lblPrefix.TabIndex = 6;
            this.lblPrefix.Text = "Document Prefix";
            this.lblPrefix.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Comment";
            // 
            // tbComment
            // 
            this.tbComment.Location = new System.Drawing.Point(15, 63);
            this.tbComment.Name = "tbComment";
            this.tbComment.Size = new System.Drawing.Size(250, 20);
            this.tbComment.TabIndex = 4;
            // 
            // cbStorage
            // 
            this.cbStorage.FormattingEnabled = true;
            this.cbStorage.Location = new System.Drawing.Point(271, 23);
            this.cbStorage.Name = "cbStorage";
            this.cbStorage.Size = new System.Drawing.Size(172, 21);
            this.cbStorage.TabIndex = 3;
            this.cbStorage.SelectedIndexChanged += new System.EventHandler(this.cbStorage_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(271, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Templates Storage";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(15, 23);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(250, 20);
            this.tbName.TabIndex = 1;
            // 
            // lblTemplateName
            // 
            this.lblTemplateName.AutoSize = true;
            this.lblTemplateName.Location = new System.Drawing.Point(12, 7);
            this.lblTemplateName.Name = "lblTemplateName";
            this.lblTemplateName.Size = new System.Drawing.Size(82, 13);
            this.lblTemplateName.TabIndex = 0;
            this.lblTemplateName.Text = "Template Name";
            // 
            // lngErrorTemplateName
            // 
            this.lngErrorTemplateName.AutoSize = true;
            this.lngErrorTemplateName.Location = new System.Drawing.Point(372, 224);
            this.lngErrorTemplateName.Name = "lngErrorTemplateName";
            this.lngErrorTemplateName.Size = new System.Drawing.Size(242, 13);
            this.lngErrorTemplateName.TabIndex = 8;
            this.lngErrorTemplateName.Text = "Template name must be at least 4 characters long";
            this.lngErrorTemplateName.Visible = false;
            // 
            // lngErrorTemplateExists
            // 
            this.lngErrorTemplateExists.AutoSize = true;
            this.lngErrorTemplateExists.Location = new System.Drawing.Point(126, 261);
            this.lngErrorTemplateExists.Name = "lngErrorTemplateExists";
            this.lngErrorTemplateExists.Size = new System.Drawing.Size(495, 13);
            this.lngErrorTemplateExists.TabIndex = 9;
            this.lngErrorTemplateExists.Text = "Template with the same name already exists. Please select the same storage or delete existing template.";
            this.lngErrorTemplateExists.Visible = false;
            // 
            // panelTopMenu
            // 
            this.panelTopMenu.Controls.Add(this.lblLangDelete);
            this.panelTopMenu.Controls.Add(this.lblLangErrorDelete);
            this.panelTopMenu.Controls.Add(this.btnDelete);
            this.panelTopMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTopMenu.Location = new System.Drawing.Point(0, 0);
            this.panelTopMenu.Name = "panelTopMenu";
            this.panelTopMenu.Size = new System.Drawing.Size(633, 34);
            this.panelTopMenu.TabIndex = 10;
            // 
            // lblLangDelete
            // 
            this.lblLangDelete.AutoSize = true;
            this.lblLangDelete.Location = new System.Drawing.Point(379, 10);
            this.lblLangDelete.Name = "lblLangDelete";
            this.lblLangDelete.Size = new System.Drawing.Size(248, 13);
            this.lblLangDelete.TabIndex = 6;
            this.lblLangDelete.Text = "Are you sure you want to delete selected template?";
            this.lblLangDelete.Visible = false;
            // 
            // lblLangErrorDelete
            // 
            this.lblLangErrorDelete.AutoSize = true;
            this.lblLangErrorDelete.Location = new System.Drawing.Point(87, 10);
            this.lblLangErrorDelete.Name = "lblLangErrorDelete";
            this.lblLangErrorDelete.Size = new System.Drawing.Size(447, 13);
            this.lblLangErrorDelete.TabIndex = 5;
            this.lblLangErrorDelete.Text = "The template cannot be deleted. Probably you have not enough permissions for this operation";
            this.lblLangErrorDelete.Visible = false;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDelete.Image = global::VeldeRen.Properties.Resources.cancel16;
            this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.Location = new System.Drawing.Point(3, 5);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(78, 23);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Text = "Delete";
            this.btnDelete.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // panelGrid
            // 
            this.panelGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelGrid.Controls.Add(this.gridTemplates);
            this.panelGrid.Controls.Add(this.panelTopMenu);
            this.panelGrid.Location = new System.Drawing.Point(0, 93);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(633, 243);
            this.panelGrid.TabIndex = 11;
            // 
            // frmZoneTemplates
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(633, 429);
            this.Controls.Add(this.tbPrefix);
            this.Controls.Add(this.panelGrid);
            this.Controls.Add(this.lblPrefix);
            this.Controls.Add(this.lngErrorTemplateExists);
            this.Controls.Add(this.lngErrorTemplateName);
            this.Controls.Add(this.panelSave);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.panelWait);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmZoneTemplates";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "OCR Templates";
            this.Load += new System.EventHandler(this.frmZoneTemplates_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridTemplates)).EndInit();
            this.panelWait.ResumeLayout(false);
            this.panelWait.PerformLayout();
            this.panelLangs.ResumeLayout(false);
            this.panelLangs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).EndInit();
            this.panelSave.ResumeLayout(false);
            this.panelSave.PerformLayout();
            this.panelTopMenu.ResumeLayout(false);
            this.panelTopMenu.PerformLayout();
            this.panelGrid.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
      }

      #endregion
}
}
