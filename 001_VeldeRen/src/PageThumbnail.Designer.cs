namespace VeldeRen
{
    partial class PageThumbnail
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageThumbnail));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPageProperties = new System.Windows.Forms.Button();
            this.cbSelected = new System.Windows.Forms.CheckBox();
            this.bDown = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.bUp = new System.Windows.Forms.Button();
            this.bDelete = new System.Windows.Forms.Button();
            this.lblThumbPage = new System.Windows.Forms.Label();
            this.lbPageNumber = new System.Windows.Forms.Label();
            this.toolTipPageThumb = new System.Windows.Forms.ToolTip(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.pict = new System.Windows.Forms.PictureBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pict)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(227, 239, 255);
            this.panel1.Controls.Add(this.btnPageProperties);
            this.panel1.Controls.Add(this.cbSelected);
            this.panel1.Controls.Add(this.bDown);
            this.panel1.Controls.Add(this.bUp);
            this.panel1.Controls.Add(this.bDelete);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnPageProperties
            // 
            this.btnPageProperties.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnPageProperties, "btnPageProperties");
            this.btnPageProperties.Image = global::VeldeRen.Properties.Resources.props16;
            this.btnPageProperties.Name = "btnPageProperties";
            this.toolTipPageThumb.SetToolTip(this.btnPageProperties, resources.GetString("btnPageProperties.ToolTip"));
            this.btnPageProperties.UseVisualStyleBackColor = true;
            this.btnPageProperties.Click += new System.EventHandler(this.btnPageProperties_Click);
            // 
            // cbSelected
            // 
            resources.ApplyResources(this.cbSelected, "cbSelected");
            this.cbSelected.Name = "cbSelected";
            this.cbSelected.UseVisualStyleBackColor = true;
            this.cbSelected.CheckedChanged += new System.EventHandler(this.cbSelected_CheckedChanged);
            // 
            // bDown
            // 
            this.bDown.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.bDown, "bDown");
            this.bDown.ImageList = this.imageList1;
            this.bDown.Name = "bDown";
            this.toolTipPageThumb.SetToolTip(this.bDown, resources.GetString("bDown.ToolTip"));
            this.bDown.UseVisualStyleBackColor = true;
            this.bDown.Click += new System.EventHandler(this.bDown_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "downarrow.png");
            this.imageList1.Images.SetKeyName(1, "uparrow.png");
            this.imageList1.Images.SetKeyName(2, "edit_delete_mail.png");
            // 
            // bUp
            // 
            this.bUp.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.bUp, "bUp");
            this.bUp.ImageList = this.imageList1;
            this.bUp.Name = "bUp";
            this.toolTipPageThumb.SetToolTip(this.bUp, resources.GetString("bUp.ToolTip"));
            this.bUp.UseVisualStyleBackColor = true;
            this.bUp.Click += new System.EventHandler(this.bUp_Click);
            // 
            // bDelete
            // 
            this.bDelete.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.bDelete, "bDelete");
            this.bDelete.ImageList = this.imageList1;
            this.bDelete.Name = "bDelete";
            this.toolTipPageThumb.SetToolTip(this.bDelete, resources.GetString("bDelete.ToolTip"));
            this.bDelete.UseVisualStyleBackColor = true;
            this.bDelete.Click += new System.EventHandler(this.bDelete_Click);
            // 
            // lblThumbPage
            // 
            resources.ApplyResources(this.lblThumbPage, "lblThumbPage");
            this.lblThumbPage.Name = "lblThumbPage";
            // 
            // lbPageNumber
            // 
            resources.ApplyResources(this.lbPageNumber, "lbPageNumber");
            this.lbPageNumber.Name = "lbPageNumber";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(227, 239, 255);
            this.panel2.Controls.Add(this.lbPageNumber);
            this.panel2.Controls.Add(this.lblThumbPage);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // pict
            // 
            resources.ApplyResources(this.pict, "pict");
            this.pict.BackColor = System.Drawing.SystemColors.Control;
            this.pict.Name = "pict";
            this.pict.TabStop = false;
            this.pict.Click += new System.EventHandler(this.pict_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.BackColor = System.Drawing.Color.PaleGreen;
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.ForeColor = System.Drawing.Color.Black;
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Click += new System.EventHandler(this.lblInfo_Click);
            // 
            // PageThumbnail
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pict);
            this.Name = "PageThumbnail";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pict)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button bDown;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip toolTipPageThumb;
        private System.Windows.Forms.Button bUp;
        private System.Windows.Forms.Button bDelete;
        private System.Windows.Forms.Label lblThumbPage;
        private System.Windows.Forms.Label lbPageNumber;
        private System.Windows.Forms.PictureBox pict;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox cbSelected;
        private System.Windows.Forms.Button btnPageProperties;
        private System.Windows.Forms.Label lblInfo;
    }
}
