// Stand-in for DocumentGenerator of the vendor OCR/PDF toolkit LorlevoPDFOCRZ: writes pages as PDF
// (PDFsharp; optional watermark and invisible OCR text layer), multi-page TIFF or single images
// (System.Drawing). Each page is written from its ImagePathes.OriginalImage; the OCR words
// (page.OCRData.words) are in pixels of ImagePathes.OcrImage and are scaled to the page. Every file
// written is added to the results list as a ResultDocument; on failure a method returns false and
// GenerationError tells why.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using eDocDefinitions;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace LorlevoPDFOCRZ
{
    public class DocumentGenerator
    {
        public event EventProgress OnProgress;

        public string GenerationError { get; set; }

        /// <summary>
        /// Writes directoryName\fileName.pdf with one page per PageObject, sized from the image and
        /// its resolution. watermarkText and the second text (watermarkFontName, which the program
        /// fills with a line of text) are drawn across each page when given. With ocr, the page's OCR
        /// words are laid over the image as transparent text, so the PDF can be searched. With
        /// optimize, images are stored as JPEG at optimizationPercent quality.
        /// </summary>
        public bool GeneratePDF(List<PageObject> pages, string directoryName, string fileName, string watermarkText, string watermarkFontName, bool ocr, List<ResultDocument> results, bool optimize, int optimizationPercent)
        {
            GenerationError = "";
            List<IDisposable> keep = new List<IDisposable>();
            try
            {
                FontResolver.Register();
                string path = Path.Combine(directoryName, fileName + ".pdf");
                using (PdfDocument doc = new PdfDocument())
                {
                    XPdfFontOptions fontOptions = new XPdfFontOptions(PdfFontEncoding.Unicode);
                    for (int i = 0; i < pages.Count; i++)
                    {
                        PageObject po = pages[i];
                        string imagePath = po.ImagePathes.OriginalImage;
                        MemoryStream ms;
                        int pxWidth, pxHeight;
                        double dpiX, dpiY;
                        using (Image img = ImageHelper.Load(imagePath))
                        {
                            pxWidth = img.Width;
                            pxHeight = img.Height;
                            dpiX = po.ImagePathes.HResolution > 0 ? po.ImagePathes.HResolution : (img.HorizontalResolution > 1 ? img.HorizontalResolution : 96);
                            dpiY = po.ImagePathes.VResolution > 0 ? po.ImagePathes.VResolution : (img.VerticalResolution > 1 ? img.VerticalResolution : dpiX);
                            ms = new MemoryStream();
                            if (optimize)
                            {
                                using (Bitmap bmp = To24bpp(img))
                                    ImageHelper.SaveJpeg(bmp, ms, optimizationPercent);
                            }
                            else if (img.RawFormat.Guid == ImageFormat.Jpeg.Guid)
                            {
                                byte[] bytes = File.ReadAllBytes(imagePath);
                                ms.Write(bytes, 0, bytes.Length);
                            }
                            else
                            {
                                using (Bitmap bmp = To24bpp(img))
                                    bmp.Save(ms, ImageFormat.Png);
                            }
                        }
                        ms.Position = 0;
                        keep.Add(ms);
                        XImage ximg = XImage.FromStream(ms);
                        keep.Add(ximg);

                        PdfPage page = doc.AddPage();
                        page.Width = XUnit.FromPoint(pxWidth * 72.0 / dpiX);
                        page.Height = XUnit.FromPoint(pxHeight * 72.0 / dpiY);
                        double w = page.Width.Point, h = page.Height.Point;
                        using (XGraphics gfx = XGraphics.FromPdfPage(page))
                        {
                            gfx.DrawImage(ximg, 0, 0, w, h);

                            if (ocr && po.OCRData != null && po.OCRData.words != null && po.OCRData.words.Count > 0)
                                DrawTextLayer(gfx, po, pxWidth, pxHeight, w, h, fontOptions);

                            if (!String.IsNullOrEmpty(watermarkText) || !String.IsNullOrEmpty(watermarkFontName))
                                DrawWatermark(gfx, w, h, watermarkText, watermarkFontName, fontOptions);
                        }
                        RaiseProgress(i + 1, pages.Count);
                    }
                    doc.Save(path);
                }
                results.Add(new ResultDocument { FilePath = path });
                return true;
            }
            catch (Exception ex)
            {
                GenerationError = ex.Message;
                return false;
            }
            finally
            {
                foreach (IDisposable d in keep)
                    d.Dispose();
            }
        }

        /// <summary>
        /// Writes directoryName\fileName.tif, one frame per page (RGB, PackBits; libgdiplus cannot
        /// add frames to a TIFF, so the file is written here).
        /// </summary>
        public bool GenerateTif(List<PageObject> pages, string directoryName, string fileName, List<ResultDocument> results)
        {
            GenerationError = "";
            try
            {
                string path = Path.Combine(directoryName, fileName + ".tif");
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
                    long nextIfdLink = fs.Position;
                    bw.Write(0u);
                    for (int i = 0; i < pages.Count; i++)
                    {
                        ImageSet set = pages[i].ImagePathes;
                        using (Image img = ImageHelper.Load(set.OriginalImage))
                        using (Bitmap bmp = To24bpp(img))
                        {
                            if (set.HResolution > 0 && set.VResolution > 0)
                                bmp.SetResolution(set.HResolution, set.VResolution);
                            long ifd = TiffWriter.WritePage(bw, bmp);
                            fs.Position = nextIfdLink;
                            bw.Write((uint)ifd);
                            fs.Position = fs.Length;
                            nextIfdLink = ifd + 2 + TiffWriter.TagCount * 12;
                        }
                        RaiseProgress(i + 1, pages.Count);
                    }
                }
                results.Add(new ResultDocument { FilePath = path });
                return true;
            }
            catch (Exception ex)
            {
                GenerationError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes each page as its own image of the format of extension (".jpg", ".png", ".bmp",
        /// ".gif", ".tif"): one page as fileName + extension, several as fileName_1, fileName_2, ...
        /// Files are written through managed streams, so a Windows-style path reaches the file
        /// system the way MONO_IOMAP maps it.
        /// </summary>
        public bool GenerateSimpleImages(List<PageObject> pages, string directoryName, string fileName, string extension, List<ResultDocument> results)
        {
            GenerationError = "";
            try
            {
                ImageFormat format;
                switch (extension.ToLowerInvariant())
                {
                    case ".jpg":
                    case ".jpeg": format = ImageFormat.Jpeg; break;
                    case ".png": format = ImageFormat.Png; break;
                    case ".bmp": format = ImageFormat.Bmp; break;
                    case ".gif": format = ImageFormat.Gif; break;
                    case ".tif":
                    case ".tiff": format = ImageFormat.Tiff; break;
                    default: throw new NotSupportedException("Unsupported image format: " + extension);
                }
                for (int i = 0; i < pages.Count; i++)
                {
                    string name = pages.Count == 1 ? fileName : fileName + "_" + (i + 1);
                    string path = Path.Combine(directoryName, name + extension);
                    string source = pages[i].ImagePathes.OriginalImage;
                    using (Image img = ImageHelper.Load(source))
                    {
                        if (img.RawFormat.Guid == format.Guid)
                            File.Copy(source, path, true);
                        else
                        {
                            using (Bitmap bmp = To24bpp(img))
                            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                                bmp.Save(fs, format);
                        }
                    }
                    results.Add(new ResultDocument { FilePath = path });
                    RaiseProgress(i + 1, pages.Count);
                }
                return true;
            }
            catch (Exception ex)
            {
                GenerationError = ex.Message;
                return false;
            }
        }

        private void RaiseProgress(int current, int total)
        {
            if (OnProgress != null)
                OnProgress(this, current, total);
        }

        /// <summary>
        /// Lays each OCR word as transparent text over its place on the page, stretched to the
        /// word's width.
        /// </summary>
        private static void DrawTextLayer(XGraphics gfx, PageObject po, int pxWidth, int pxHeight, double w, double h, XPdfFontOptions fontOptions)
        {
            int ocrWidth = pxWidth, ocrHeight = pxHeight;
            string ocrImage = po.ImagePathes.OcrImage;
            if (!String.IsNullOrEmpty(ocrImage) && File.Exists(ocrImage))
            {
                using (Image oi = ImageHelper.Load(ocrImage))
                {
                    ocrWidth = oi.Width;
                    ocrHeight = oi.Height;
                }
            }
            double kx = w / ocrWidth, ky = h / ocrHeight;
            XBrush invisible = new XSolidBrush(XColor.FromArgb(0, 0, 0, 0));
            foreach (OCRWord word in po.OCRData.words)
            {
                if (String.IsNullOrEmpty(word.Text))
                    continue;
                double x = word.Left * kx, y = word.Top * ky;
                double ww = (word.Right - word.Left) * kx, wh = (word.Bottom - word.Top) * ky;
                if (ww <= 0 || wh <= 0)
                    continue;
                XFont font = new XFont("DejaVu Sans", wh, XFontStyleEx.Regular, fontOptions);
                double measured = gfx.MeasureString(word.Text, font).Width;
                XGraphicsState state = gfx.Save();
                gfx.TranslateTransform(x, y);
                if (measured > 0)
                    gfx.ScaleTransform(ww / measured, 1);
                gfx.DrawString(word.Text, font, invisible, 0, 0, XStringFormats.TopLeft);
                gfx.Restore(state);
            }
        }

        /// <summary>
        /// Draws the watermark lines in half-transparent grey across the middle of the page.
        /// </summary>
        private static void DrawWatermark(XGraphics gfx, double w, double h, string line1, string line2, XPdfFontOptions fontOptions)
        {
            XBrush brush = new XSolidBrush(XColor.FromArgb(110, 128, 128, 128));
            double y = h / 2;
            foreach (string line in new string[] { line1, line2 })
            {
                if (String.IsNullOrEmpty(line))
                    continue;
                XFont probe = new XFont("DejaVu Sans", 10, XFontStyleEx.Bold, fontOptions);
                double size = Math.Min(10 * w * 0.8 / gfx.MeasureString(line, probe).Width, h / 10);
                if (line != line1)
                    size = size * 0.6;
                XFont font = new XFont("DejaVu Sans", size, XFontStyleEx.Bold, fontOptions);
                gfx.DrawString(line, font, brush, new XRect(0, y - size, w, size * 1.2), XStringFormats.Center);
                y += size * 1.4;
            }
        }

        private static Bitmap To24bpp(Image img)
        {
            Bitmap bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb);
            if (img.HorizontalResolution > 0 && img.VerticalResolution > 0)
                bmp.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawImage(img, 0, 0, img.Width, img.Height);
            }
            return bmp;
        }

        private static ImageCodecInfo Codec(ImageFormat format)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                if (codec.FormatID == format.Guid)
                    return codec;
            return null;
        }
    }
}
