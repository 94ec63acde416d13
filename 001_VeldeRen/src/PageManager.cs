// PageManager: the pages of frmScan (eDocDefinitions.PageObject), their thumbnails in the preview
// panel and the selected page in the main picture.
// Constructor: new PageManager(csSettings settings, FlowLayoutPanel previewPanel, PictureBox mainPicture,
//                              ContextMenuStrip thumbnailMenu)
//   frmScan_Load: pageManager = new PageManager(globalSettings, panelPreview, mainPicture, mn0);
//                 pageManager.OnPageChanged += pageManager_OnPageChanged;
//                 pageManager.OnProgress += pageManager_OnProgress;
//                 pageManager.ThumbnailLabelClick += PageManager_ThumbnailLabelClick;
// settings.TemporaryPath is the folder of the page images (created when missing). The thumbnail menu
// is set on every thumbnail, so the menu items pass it on as owner.SourceControl to pt_*Click.
// AddPagesFromImage(path, sourceIsTemporary, source, [insertAt,] displayThumbnails) returns the number
// of pages added and throws when the file cannot be read. sourceIsTemporary: the file (a scanner
// transfer) belongs to the pages and is deleted with them; otherwise the user's file is only read.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using eDocDefinitions;
using LorlevoPDFOCRZ;

namespace VeldeRen
{
    public class PageManager
    {
        #region Fields
        private csSettings mSettings;
        private FlowLayoutPanel mPreviewPanel;
        private PictureBox mMainPicture;
        private ContextMenuStrip mThumbnailMenu;

        private List<PageObject> mPages = new List<PageObject>();
        // The page shown in the main picture; kept as an object, so it survives reordering of Pages.
        private PageObject mCurrentPage = null;
        // Pages checked or clicked in the thumbnails (the current page among them after a click).
        private List<PageObject> mSelectedPages = new List<PageObject>();
        // Thumbnails shown now, by page.
        private Dictionary<PageObject, PageThumbnail> mThumbnails = new Dictionary<PageObject, PageThumbnail>();
        // Index of the first page shown in the preview panel and how many are shown.
        private int mFirstThumbnail = 0;
        private int mShownThumbnails = 0;
        #endregion

        #region Events
        /// <summary>
        /// The selected page, or the order of the pages, has changed.
        /// </summary>
        public event EventHandler OnPageChanged;
        /// <summary>
        /// Progress of OCR and barcode recognition: page n of total.
        /// </summary>
        public event EventProgress OnProgress;
        /// <summary>
        /// The label over a thumbnail was clicked; the sender is the PageThumbnail.
        /// </summary>
        public event EventHandler ThumbnailLabelClick;
        #endregion

        public PageManager(csSettings settings, FlowLayoutPanel previewPanel, PictureBox mainPicture, ContextMenuStrip thumbnailMenu)
        {
            mSettings = settings;
            mPreviewPanel = previewPanel;
            mMainPicture = mainPicture;
            mThumbnailMenu = thumbnailMenu;
            // The number of thumbnails that fit follows the height of the panel.
            mPreviewPanel.Resize += new EventHandler(previewPanel_Resize);
        }

        #region Properties
        public List<PageObject> Pages
        {
            get { return mPages; }
        }

        public int PagesCount
        {
            get { return mPages.Count; }
        }

        /// <summary>
        /// Index of the page shown in the main picture, -1 when none. Setting it selects that page
        /// alone, shows it and its thumbnail and raises OnPageChanged.
        /// </summary>
        public int SelectedPage
        {
            get
            {
                if (mCurrentPage == null) return -1;
                return mPages.IndexOf(mCurrentPage);
            }
            set
            {
                mSelectedPages.Clear();
                if (value >= 0 && value < mPages.Count)
                {
                    mCurrentPage = mPages[value];
                    mSelectedPages.Add(mCurrentPage);
                }
                else
                    mCurrentPage = null;
                EnsureVisible(value);
                ShowCurrentPage();
            }
        }
        #endregion

        #region Loading
        /// <summary>
        /// Starts loading a batch of files: makes sure the temporary folder exists.
        /// </summary>
        public void BeginPagesLoad()
        {
            if (!Directory.Exists(mSettings.TemporaryPath))
                Directory.CreateDirectory(mSettings.TemporaryPath);
        }

        public int AddPagesFromImage(string sFilePath, bool sourceIsTemporary, ProcessSource source, bool displayThumbnails)
        {
            return AddPagesFromImage(sFilePath, sourceIsTemporary, source, mPages.Count, displayThumbnails);
        }

        /// <summary>
        /// Adds one page per image (JPG, PNG, BMP, GIF) or per TIFF frame at insertAt. Each page gets
        /// its own copies in the temporary folder: OriginalImage (the file itself, or the frame as
        /// TIFF), ScreenImage and OcrImage (PNG, same pixels on white), and the resolution.
        /// </summary>
        public int AddPagesFromImage(string sFilePath, bool sourceIsTemporary, ProcessSource source, int insertAt, bool displayThumbnails)
        {
            BeginPagesLoad();
            if (insertAt < 0 || insertAt > mPages.Count) insertAt = mPages.Count;
            List<PageObject> added = new List<PageObject>();
            try
            {
                using (Image img = LoadImage(sFilePath))
                {
                    bool isTiff = img.RawFormat.Equals(ImageFormat.Tiff);
                    FrameDimension fd = new FrameDimension(img.FrameDimensionsList[0]);
                    int frames = isTiff ? img.GetFrameCount(fd) : 1;
                    for (int f = 0; f < frames; f++)
                    {
                        if (isTiff) img.SelectActiveFrame(fd, f);
                        string sBase = Path.Combine(mSettings.TemporaryPath, Guid.NewGuid().ToString("N"));
                        PageObject page = new PageObject();
                        page.ImageSource = source;
                        if (sourceIsTemporary) page.ImagePathes.SourceFile = sFilePath;
                        added.Add(page);

                        // A file that names no resolution counts as 96 DPI.
                        float hRes = img.HorizontalResolution > 0 ? img.HorizontalResolution : 96;
                        float vRes = img.VerticalResolution > 0 ? img.VerticalResolution : hRes;
                        page.ImagePathes.HResolution = (int)Math.Round(hRes);
                        page.ImagePathes.VResolution = (int)Math.Round(vRes);
                        using (Bitmap screen = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb))
                        {
                            screen.SetResolution(hRes, vRes);
                            using (Graphics g = Graphics.FromImage(screen))
                            {
                                g.Clear(Color.White);
                                g.DrawImage(img, 0, 0, img.Width, img.Height);
                            }
                            if (isTiff)
                            {
                                page.ImagePathes.OriginalImage = sBase + "_o.tif";
                                screen.Save(page.ImagePathes.OriginalImage, ImageFormat.Tiff);
                            }
                            else
                            {
                                page.ImagePathes.OriginalImage = sBase + "_o" + Path.GetExtension(sFilePath).ToLower();
                                File.Copy(sFilePath, page.ImagePathes.OriginalImage, true);
                            }
                            page.ImagePathes.ScreenImage = sBase + "_s.png";
                            screen.Save(page.ImagePathes.ScreenImage, ImageFormat.Png);
                            page.ImagePathes.OcrImage = sBase + "_ocr.png";
                            screen.Save(page.ImagePathes.OcrImage, ImageFormat.Png);
                        }
                    }
                }
            }
            catch
            {
                // Nothing of a file that cannot be read is kept.
                foreach (PageObject p in added)
                {
                    p.ImagePathes.SourceFile = null;
                    p.Clear();
                }
                throw;
            }
            mPages.InsertRange(insertAt, added);
            if (displayThumbnails) DisplayThumbnails(insertAt);
            return added.Count;
        }

        /// <summary>
        /// Shows the thumbnails from where they are shown now.
        /// </summary>
        public void DisplayThumbnails()
        {
            DisplayThumbnails(mFirstThumbnail);
        }

        /// <summary>
        /// Shows the thumbnails from the page firstPage on. With no page selected yet the first
        /// page shown is selected.
        /// </summary>
        public void DisplayThumbnails(int firstPage)
        {
            mFirstThumbnail = Math.Max(0, Math.Min(firstPage, mPages.Count - 1));
            if (mCurrentPage == null && mPages.Count > 0)
                SelectedPage = mFirstThumbnail;
            else
                RenderThumbnails();
        }

        /// <summary>
        /// Builds every thumbnail anew from Pages (after the list or the page labels were changed
        /// from outside).
        /// </summary>
        public void ReloadThumbnails()
        {
            mSelectedPages.RemoveAll(p => !mPages.Contains(p));
            if (mCurrentPage != null && !mPages.Contains(mCurrentPage)) mCurrentPage = null;
            foreach (PageThumbnail pt in mThumbnails.Values)
                DisposeThumbnail(pt);
            mThumbnails.Clear();
            DisplayThumbnails();
        }

        public int GetPageIndexOfThumbnail(PageThumbnail thumbnail)
        {
            if (thumbnail == null) return -1;
            return mPages.IndexOf(thumbnail.Page);
        }

        /// <summary>
        /// The checked pages in page order; the shown page when none is checked.
        /// </summary>
        public List<PageObject> GetSelectedPages()
        {
            List<PageObject> res = new List<PageObject>();
            foreach (PageObject p in mPages)
                if (mSelectedPages.Contains(p)) res.Add(p);
            if (res.Count == 0 && mCurrentPage != null) res.Add(mCurrentPage);
            return res;
        }
        #endregion

        #region Arranging
        public void SelectNext()
        {
            int i = SelectedPage;
            if (i < mPages.Count - 1) SelectedPage = i + 1;
        }

        public void SelectPrevious()
        {
            int i = SelectedPage;
            if (i > 0) SelectedPage = i - 1;
        }

        public void ShowNextThumbnails()
        {
            if (mFirstThumbnail + mShownThumbnails < mPages.Count)
            {
                mFirstThumbnail += Math.Max(1, mShownThumbnails);
                RenderThumbnails();
            }
        }

        public void ShowPreviousThumbnails()
        {
            if (mFirstThumbnail > 0)
            {
                mFirstThumbnail = Math.Max(0, mFirstThumbnail - Math.Max(1, mShownThumbnails));
                RenderThumbnails();
            }
        }

        /// <summary>
        /// Turns the images of the selected pages 90 degrees clockwise.
        /// </summary>
        public void RotateImages()
        {
            List<PageObject> pages = GetSelectedPages();
            foreach (PageObject page in pages)
            {
                PageThumbnail pt;
                if (mThumbnails.TryGetValue(page, out pt))
                    pt.Rotate();
                else
                {
                    RotateImageFile(page.ImagePathes.ScreenImage);
                    RotateImageFile(page.ImagePathes.OriginalImage);
                    RotateImageFile(page.ImagePathes.OcrImage);
                }
                int h = page.ImagePathes.HResolution;
                page.ImagePathes.HResolution = page.ImagePathes.VResolution;
                page.ImagePathes.VResolution = h;
                // Words found before no longer lie where they were.
                page.OCRData = null;
            }
            if (mCurrentPage != null && pages.Contains(mCurrentPage))
                ShowCurrentPage();
        }

        public void DeleteSelected()
        {
            DeletePages(GetSelectedPages());
        }

        public void DeleteAllPages()
        {
            foreach (PageThumbnail pt in mThumbnails.Values)
                DisposeThumbnail(pt);
            mThumbnails.Clear();
            mPreviewPanel.Controls.Clear();
            foreach (PageObject p in mPages)
                p.Clear();
            mPages.Clear();
            mSelectedPages.Clear();
            mCurrentPage = null;
            mFirstThumbnail = 0;
            mShownThumbnails = 0;
            SetMainImage(null);
        }

        public void pt_DeleteClick(object sender, EventArgs e)
        {
            PageThumbnail pt = FindThumbnail(sender);
            if (pt == null) return;
            DeletePages(new List<PageObject>() { pt.Page });
        }

        public void pt_UpClick(object sender, EventArgs e)
        {
            PageThumbnail pt = FindThumbnail(sender);
            if (pt == null) return;
            MovePage(pt.Page, mPages.IndexOf(pt.Page) - 1);
        }

        public void pt_DownClick(object sender, EventArgs e)
        {
            PageThumbnail pt = FindThumbnail(sender);
            if (pt == null) return;
            MovePage(pt.Page, mPages.IndexOf(pt.Page) + 1);
        }

        public void pt_FirstClick(object sender, EventArgs e)
        {
            PageThumbnail pt = FindThumbnail(sender);
            if (pt == null) return;
            MovePage(pt.Page, 0);
        }

        public void pt_LastClick(object sender, EventArgs e)
        {
            PageThumbnail pt = FindThumbnail(sender);
            if (pt == null) return;
            MovePage(pt.Page, mPages.Count - 1);
        }

        /// <summary>
        /// The properties button of a thumbnail is shown when its page has properties.
        /// </summary>
        public void SetPropertiesIcons()
        {
            foreach (PageThumbnail pt in mThumbnails.Values)
                pt.PropertiesIconVisible = pt.Page.PropertiesCollection.Properties.Count > 0;
        }
        #endregion

        #region OCR and barcodes
        public string OCRPages(List<PageObject> pages, OcrType ocrType, LorlevoLanguage language1, LorlevoLanguage language2)
        {
            return OCRPages(pages, ocrType, language1, language2, Rectangle.Empty);
        }

        /// <summary>
        /// Recognises the OCR image of each page (only the rectangle, in OCR image pixels, when it is
        /// not empty) into page.OCRData. Returns "OK" or the error.
        /// </summary>
        public string OCRPages(List<PageObject> pages, OcrType ocrType, LorlevoLanguage language1, LorlevoLanguage language2, Rectangle rect)
        {
            try
            {
                // The language data lies in the program's OCR data folder.
                if (!string.IsNullOrEmpty(mSettings.OCRDataPath)) LorlevoOCR.DataPath = mSettings.OCRDataPath;
                LorlevoOCR ocr = new LorlevoOCR();
                for (int i = 0; i < pages.Count; i++)
                {
                    if (OnProgress != null) OnProgress(this, i + 1, pages.Count);
                    pages[i].OCRData = ocr.Recognize(pages[i].ImagePathes.OcrImage, ocrType, language1, language2, rect);
                }
                return "OK";
            }
            catch (Exception exc)
            {
                return exc.Message;
            }
        }

        /// <summary>
        /// Reads the first barcode found in the zones (screen image pixels; the whole page with no
        /// zones) into page.Barcode, and into the property named prop when prop is not empty. A page
        /// without a barcode keeps its value.
        /// </summary>
        public void ReadBarcodes(List<PageObject> pages, List<Rectangle> zones, string prop)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                if (OnProgress != null) OnProgress(this, i + 1, pages.Count);
                string barcode = ReadPageBarcode(pages[i], zones);
                if (string.IsNullOrEmpty(barcode)) continue;
                pages[i].Barcode = barcode;
                if (!string.IsNullOrEmpty(prop))
                {
                    ExternalProperty p = pages[i].PropertiesCollection.GetProperty(prop);
                    if (string.IsNullOrEmpty(p.InnerName)) p.InnerName = prop;
                    p.Value = barcode;
                }
            }
        }

        /// <summary>
        /// Reads the barcodes of the selected or of all pages anew.
        /// </summary>
        public void DetectBarcode(List<Rectangle> zones, bool selectedOnly, string prop)
        {
            List<PageObject> pages = selectedOnly ? GetSelectedPages() : mPages;
            foreach (PageObject p in pages)
                p.Barcode = "";
            ReadBarcodes(pages, zones, prop);
            SetPropertiesIcons();
        }

        /// <summary>
        /// Marks each page: a blank page is a separator sheet, a page that carries a barcode (read
        /// before, or found now anywhere on it) is a cover page, any other page is a regular page.
        /// </summary>
        public void DetectSeparators(List<PageObject> pages)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                PageObject page = pages[i];
                if (OnProgress != null) OnProgress(this, i + 1, pages.Count);
                if (IsBlankPage(page.ImagePathes.ScreenImage))
                    page.Separator = SeparatorState.ssSeparator;
                else if (!string.IsNullOrEmpty(page.Barcode) || !string.IsNullOrEmpty(ReadPageBarcode(page, null)))
                    page.Separator = SeparatorState.CoverPage;
                else
                    page.Separator = SeparatorState.ssRegularPage;
                page.BlankDetectionExecuted = true;
            }
        }
        #endregion

        #region Private
        private void previewPanel_Resize(object sender, EventArgs e)
        {
            if (mPages.Count > 0) RenderThumbnails();
        }

        /// <summary>
        /// Reads an image into memory, so its file stays free to be rotated or deleted.
        /// </summary>
        private static Image LoadImage(string sPath)
        {
            MemoryStream ms = new MemoryStream(File.ReadAllBytes(sPath));
            return Image.FromStream(ms);
        }

        private static void RotateImageFile(string sPath)
        {
            if (string.IsNullOrEmpty(sPath)) return;
            using (Image img = LoadImage(sPath))
            {
                ImageFormat format = img.RawFormat;
                img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                img.Save(sPath, format);
            }
        }

        /// <summary>
        /// Shows the current page in the main picture and raises OnPageChanged.
        /// </summary>
        private void ShowCurrentPage()
        {
            if (mCurrentPage == null)
                SetMainImage(null);
            else
            {
                using (Image img = LoadImage(mCurrentPage.ImagePathes.ScreenImage))
                    SetMainImage(new Bitmap(img));
            }
            RenderThumbnails();
            if (OnPageChanged != null) OnPageChanged(this, EventArgs.Empty);
        }

        private void SetMainImage(Image img)
        {
            Image old = mMainPicture.Image;
            mMainPicture.Image = img;
            if (old != null) old.Dispose();
        }

        private void EnsureVisible(int index)
        {
            if (index < 0) return;
            if (index < mFirstThumbnail)
                mFirstThumbnail = index;
            else if (index >= mFirstThumbnail + Math.Max(1, mShownThumbnails))
                mFirstThumbnail = Math.Max(0, index - Math.Max(1, mShownThumbnails) + 1);
        }

        /// <summary>
        /// Fills the preview panel with the thumbnails that fit from mFirstThumbnail on (one at
        /// least); thumbnails of pages no longer shown are disposed.
        /// </summary>
        private void RenderThumbnails()
        {
            if (mFirstThumbnail > mPages.Count - 1) mFirstThumbnail = Math.Max(0, mPages.Count - 1);
            mPreviewPanel.SuspendLayout();
            mPreviewPanel.Controls.Clear();
            Dictionary<PageObject, PageThumbnail> shown = new Dictionary<PageObject, PageThumbnail>();
            int used = 0;
            int i = mFirstThumbnail;
            while (i < mPages.Count)
            {
                PageObject page = mPages[i];
                PageThumbnail pt;
                if (!mThumbnails.TryGetValue(page, out pt))
                    pt = CreateThumbnail(page);
                int step = pt.Height + pt.Margin.Vertical;
                if (shown.Count > 0 && used + step > mPreviewPanel.ClientSize.Height)
                {
                    if (!mThumbnails.ContainsKey(page)) DisposeThumbnail(pt);
                    break;
                }
                pt.PageNumber = i + 1;
                pt.Selected = mSelectedPages.Contains(page);
                pt.EnabledUp = i > 0;
                pt.EnabledDown = i < mPages.Count - 1;
                pt.PropertiesIconVisible = page.PropertiesCollection.Properties.Count > 0;
                mPreviewPanel.Controls.Add(pt);
                shown.Add(page, pt);
                used += step;
                i++;
            }
            foreach (KeyValuePair<PageObject, PageThumbnail> kv in mThumbnails)
                if (!shown.ContainsKey(kv.Key)) DisposeThumbnail(kv.Value);
            mThumbnails = shown;
            mShownThumbnails = shown.Count;
            mPreviewPanel.ResumeLayout();
        }

        private PageThumbnail CreateThumbnail(PageObject page)
        {
            PageThumbnail pt = new PageThumbnail();
            pt.Page = page;
            SetContextMenu(pt);
            pt.ImageClick += new EventHandler(pt_ImageClick);
            pt.CheckboxClick += new EventHandler(pt_CheckboxClick);
            pt.UpClick += new EventHandler(pt_UpClick);
            pt.DownClick += new EventHandler(pt_DownClick);
            pt.DeleteClick += new EventHandler(pt_DeleteClick);
            pt.LabelClick += new EventHandler(pt_LabelClick);
            return pt;
        }

        private void SetContextMenu(Control ctrl)
        {
            ctrl.ContextMenuStrip = mThumbnailMenu;
            foreach (Control c in ctrl.Controls)
                SetContextMenu(c);
        }

        private void DisposeThumbnail(PageThumbnail pt)
        {
            if (pt.Thumbnail != null) pt.Thumbnail.Dispose();
            pt.Dispose();
        }

        /// <summary>
        /// The thumbnail of a click or of the control a menu was opened on.
        /// </summary>
        private PageThumbnail FindThumbnail(object sender)
        {
            Control c = sender as Control;
            while (c != null && !(c is PageThumbnail))
                c = c.Parent;
            return c as PageThumbnail;
        }

        private void pt_ImageClick(object sender, EventArgs e)
        {
            int i = GetPageIndexOfThumbnail(sender as PageThumbnail);
            if (i >= 0) SelectedPage = i;
        }

        private void pt_LabelClick(object sender, EventArgs e)
        {
            if (ThumbnailLabelClick != null) ThumbnailLabelClick(sender, e);
        }

        /// <summary>
        /// A checked page joins the selection and is shown; an unchecked one leaves it.
        /// </summary>
        private void pt_CheckboxClick(object sender, EventArgs e)
        {
            PageThumbnail pt = sender as PageThumbnail;
            if (pt == null) return;
            if (pt.Selected)
            {
                if (!mSelectedPages.Contains(pt.Page)) mSelectedPages.Add(pt.Page);
                mCurrentPage = pt.Page;
                ShowCurrentPage();
            }
            else
                mSelectedPages.Remove(pt.Page);
        }

        private void MovePage(PageObject page, int newIndex)
        {
            int i = mPages.IndexOf(page);
            if (i < 0 || newIndex < 0 || newIndex >= mPages.Count || newIndex == i) return;
            mPages.RemoveAt(i);
            mPages.Insert(newIndex, page);
            RenderThumbnails();
            if (OnPageChanged != null) OnPageChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes the pages with their image files; the page that takes the place of the first one
        /// removed is shown.
        /// </summary>
        private void DeletePages(List<PageObject> pages)
        {
            if (pages.Count == 0) return;
            int first = mPages.Count;
            foreach (PageObject p in pages)
            {
                int i = mPages.IndexOf(p);
                if (i >= 0 && i < first) first = i;
            }
            foreach (PageObject p in pages)
            {
                mPages.Remove(p);
                mSelectedPages.Remove(p);
                PageThumbnail pt;
                if (mThumbnails.TryGetValue(p, out pt))
                {
                    mPreviewPanel.Controls.Remove(pt);
                    DisposeThumbnail(pt);
                    mThumbnails.Remove(p);
                }
                p.Clear();
            }
            if (mCurrentPage != null && !mPages.Contains(mCurrentPage))
                SelectedPage = Math.Min(first, mPages.Count - 1);
            else
            {
                RenderThumbnails();
                if (OnPageChanged != null) OnPageChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// First barcode found in the zones of the screen image, or null.
        /// </summary>
        private string ReadPageBarcode(PageObject page, List<Rectangle> zones)
        {
            ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
            reader.Options.TryHarder = true;
            reader.AutoRotate = true;
            using (Image img = LoadImage(page.ImagePathes.ScreenImage))
            using (Bitmap bmp = new Bitmap(img))
            {
                Rectangle bounds = new Rectangle(0, 0, bmp.Width, bmp.Height);
                List<Rectangle> rects = new List<Rectangle>();
                if (zones == null || zones.Count == 0) rects.Add(bounds);
                else rects.AddRange(zones);
                foreach (Rectangle zone in rects)
                {
                    Rectangle r = Rectangle.Intersect(zone, bounds);
                    if (r.Width <= 0 || r.Height <= 0) continue;
                    using (Bitmap part = bmp.Clone(r, PixelFormat.Format24bppRgb))
                    {
                        ZXing.Result res = reader.Decode(part);
                        if (res != null && !string.IsNullOrEmpty(res.Text)) return res.Text;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A page is blank when under 0.1% of its pixels, away from a 5% margin, are dark.
        /// </summary>
        private static bool IsBlankPage(string sPath)
        {
            using (Image img = LoadImage(sPath))
            using (Bitmap bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.DrawImage(img, 0, 0, img.Width, img.Height);
                int mx = bmp.Width / 20, my = bmp.Height / 20;
                Rectangle r = new Rectangle(mx, my, bmp.Width - 2 * mx, bmp.Height - 2 * my);
                BitmapData data = bmp.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try
                {
                    byte[] row = new byte[data.Stride];
                    long dark = 0;
                    for (int y = 0; y < r.Height; y++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, data.Stride);
                        for (int x = 0; x < r.Width; x++)
                        {
                            int lum = (row[x * 3] * 11 + row[x * 3 + 1] * 59 + row[x * 3 + 2] * 30) / 100;
                            if (lum < 128) dark++;
                        }
                    }
                    return dark * 1000 < (long)r.Width * r.Height;
                }
                finally
                {
                    bmp.UnlockBits(data);
                }
            }
        }
        #endregion
    }
}
