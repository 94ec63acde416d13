/*
 * Shows one page as a scaled thumbnail with a page number, an overlay label and buttons, and
 * passes user actions on to the owner through events. Assigning Page loads the page's screen image
 * from disk, shrinks it to fit the picture box and refreshes the overlay label. Rotate turns the
 * page's screen, original and OCR image files a quarter turn in place, then reloads the thumbnail.
 * Selection is kept in a field that the checkbox and the back color mirror, and a change made
 * through the Selected property does not raise CheckboxClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
    public partial class PageThumbnail : UserControl
    {
        int mPageNumber = 0;

        /// <summary>
        /// Each event is raised with this control as sender, so one handler shared by many
        /// thumbnails can tell which page was acted on.
        /// </summary>
        public event EventHandler ImageClick;
        public event EventHandler UpClick;
        public event EventHandler DownClick;
        public event EventHandler DeleteClick;
        public event EventHandler CheckboxClick;
        public event EventHandler LabelClick;

        public PageThumbnail()
        {
            InitializeComponent();
        }

        // Property used to set the page number.
        //
        public int PageNumber
        {
            get
            {
                return mPageNumber;
            }
            set
            {
                mPageNumber = value;
                lbPageNumber.Text = value.ToString();
            }
        }

        /// <summary>
        /// Always returns false, so thumbnail generation is never cut short.
        /// </summary>
        private bool ThumbnailCallback()
        {
            return false;
        }

        eDocDefinitions.PageObject mPageObject = null;
        /// <summary>
        /// The setter stores nothing itself; ShowThumbnail saves the page and at once reads its
        /// screen image path, so the value must not be null.
        /// </summary>
        public eDocDefinitions.PageObject Page
        {
            set
            {
                ShowThumbnail(value);
            }
            get
            {
                return mPageObject;
            }
        }

        /// <summary>
        /// When the page has no overlay label, the info label is left as it was; colors and text
        /// are copied only while the label is shown.
        /// </summary>
        public void OverlayLabelRefresh()
        {
            if (Page.OverlayLabel != null)
            {
                lblInfo.Visible = Page.OverlayLabel.Visible;
                if (lblInfo.Visible)
                {
                    lblInfo.BackColor = Page.OverlayLabel.BackColor;
                    lblInfo.ForeColor = Page.OverlayLabel.ForeColor;
                    lblInfo.Text = Page.OverlayLabel.Text;
                }
            }
        }
        /// <summary>
        /// The thumbnail is a new image separate from the loaded file, so the source can be
        /// disposed at the end of the using block.
        /// </summary>
        private void ShowThumbnail(eDocDefinitions.PageObject value)
        {
            mPageObject = value;
            string screenImage = mPageObject.ImagePathes.ScreenImage;
            using (Image image = Image.FromFile(screenImage))
            {
                Size thumbSize = GetThumbnailSize(image);
                Image.GetThumbnailImageAbort myCallback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
                pict.Image = image.GetThumbnailImage(thumbSize.Width, thumbSize.Height, myCallback, new IntPtr());
            }

            OverlayLabelRefresh();
        }

        public Image Thumbnail
        {
            get 
            {
                return pict.Image;
            }
        }

        bool mSelected = false;
        public bool Selected
        {
            get 
            {
                return mSelected;
            }
            set
            {
                // The field is set before Checked so that the CheckedChanged handler sees Selected
                // already equal to the checkbox and does nothing.
                mSelected = value;

                if (mSelected)
                    BackColor = Color.FromArgb(11, 99, 189);
                else
                    BackColor = SystemColors.Control;

                cbSelected.Checked = value;
            }
        }

        public bool EnabledUp
        {
            get { return bUp.Enabled; }
            set { bUp.Enabled = value; }
        }
        public bool EnabledDown
        {
            get { return bDown.Enabled; }
            set { bDown.Enabled = value; }
        }


        public bool CheckBoxSelected
        {
            get { return cbSelected.Checked; }
        }

        public bool PropertiesIconVisible
        {
            set
            {
                btnPageProperties.Visible = value;
            }
            get
            {
                return btnPageProperties.Visible;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Reading Handle forces the window handle to exist, which BeginInvoke needs before it
            // can post a call.
            IntPtr ptrDummy = this.Handle;
            // The base resize handling is queued to run later on the UI thread, after the current
            // resize has finished.
            this.BeginInvoke(new EventHandler(this.HandleOnSizeChanged), this, e);
        }

        private void HandleOnSizeChanged(object sender, EventArgs e)
        {
            base.OnSizeChanged(e);        
        }


        #region Private

        /// <summary>
        /// Scales by the longer side of the image to the matching side of the picture box. For
        /// example, with an 800x600 image and a 120x100 box, 120/800 = 0.15 gives 120x90; a 600x800
        /// image uses 100/800 = 0.125 and gives 75x100.
        /// </summary>
        private Size GetThumbnailSize(Image original)
        {
            // Width and height.
            int originalWidth = original.Width;
            int originalHeight = original.Height;

            // Calculate new dimensions based on the picture box size.
            double percentage;
            if (originalWidth > originalHeight)
            {
                //Sets width of image to panel width and calculates scale to shrink height
                percentage = (double)pict.ClientRectangle.Width / originalWidth;
            }
            else
            {
                // Sets height of image to height of panel and calculates scale to shrink width
                percentage = (double)pict.ClientRectangle.Height / originalHeight;
            }

            return new Size((int)(originalWidth * percentage), 
                            (int)(originalHeight * percentage));
        }

        #endregion

        #region Control events
        private void pict_Click(object sender, System.EventArgs e)
        {
            if (ImageClick != null)
                ImageClick(this, e);
        }

        /// <summary>
        /// Rotates by 90 degrees clockwise. The current thumbnail is disposed because ShowThumbnail
        /// replaces it with one built from the rotated screen file.
        /// </summary>
        public void Rotate()
        {
            pict.Image.Dispose();

            // Rotate the screen image
            RotateImage(mPageObject.ImagePathes.ScreenImage);

            // Rotate the ORIGINAL image:
            RotateImage(mPageObject.ImagePathes.OriginalImage);

            // Rotate the OCR image
            RotateImage(mPageObject.ImagePathes.OcrImage);

            ShowThumbnail(mPageObject);
            pict.Invalidate();
        }

        /// <summary>
        /// Overwrites the file in place. A null or empty path is skipped. The image is read from a
        /// copy of the file's bytes, so the file itself is not held open while it is saved over.
        /// </summary>
        private void RotateImage(string sPath)
        {
            if (!string.IsNullOrEmpty(sPath))
            {
                using (Image imageOcr = Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(sPath))))
                {
                    imageOcr.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    imageOcr.Save(sPath);
                }
            }
        }

        private void bUp_Click(object sender, System.EventArgs e)
        {
            if (UpClick != null)
                UpClick(this, e);
        }

        private void bDown_Click(object sender, System.EventArgs e)
        {
            if (DownClick != null)
                DownClick(this, e);
        }

        private void bDelete_Click(object sender, System.EventArgs e)
        {
            if (DeleteClick != null)
                DeleteClick(this, e);
        }


        private void cbSelected_CheckedChanged(object sender, EventArgs e)
        {
            // This check stops the loop that Selected's setter would start by setting Checked, so
            // CheckboxClick fires only when the user clicks the checkbox. The event is raised with
            // null event args.
            if (Selected != cbSelected.Checked)
            {
                Selected = cbSelected.Checked;

                if (CheckboxClick != null)
                    CheckboxClick(this, null);
            }
        }

        private void btnPageProperties_Click(object sender, EventArgs e)
        {
            // Opens a modal dialog for the current page, owned by this control, and disposes the
            // dialog once it closes.
            using (frmPageProperties frm = new frmPageProperties(Page))
                frm.ShowDialog(this);
        }

        /// <summary>
        /// A click on the overlay label first acts like a click on the image, then raises
        /// LabelClick with null event args.
        /// </summary>
        private void lblInfo_Click(object sender, EventArgs e)
        {
            if (ImageClick != null)
                ImageClick(this, e);

            if (LabelClick != null)
                LabelClick(this, null);
        }
        #endregion
    }
}
