// Stand-in for ImageHelper of the vendor OCR/PDF toolkit LorlevoPDFOCRZ: scales rectangles between
// image widths and re-encodes JPEG files, through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LorlevoPDFOCRZ
{
    public class ImageHelper
    {
        /// <summary>
        /// Scales a rectangle given on an image fromWidth pixels wide to the same place on the image
        /// toWidth pixels wide (e.g. 1000 -> 2500 turns Left 100 into 250).
        /// </summary>
        public Rectangle ConvertRectResolution(Rectangle rect, int fromWidth, int toWidth)
        {
            if (fromWidth <= 0)
                return rect;
            double k = (double)toWidth / fromWidth;
            return new Rectangle((int)Math.Round(rect.X * k), (int)Math.Round(rect.Y * k),
                (int)Math.Round(rect.Width * k), (int)Math.Round(rect.Height * k));
        }

        /// <summary>
        /// Writes the image of sourceFile to destinationFile as JPEG at qualityPercent (0..100).
        /// An existing destination is replaced only when overwrite is true.
        /// </summary>
        public void ChangeJPGQualityAdvanced(string sourceFile, string destinationFile, int qualityPercent, bool overwrite)
        {
            if (!overwrite && File.Exists(destinationFile))
                throw new IOException("The file already exists: " + destinationFile);
            // Read into memory first, so the source may also be the destination.
            using (Image src = Load(sourceFile))
            using (Bitmap bmp = new Bitmap(src.Width, src.Height, PixelFormat.Format24bppRgb))
            {
                if (src.HorizontalResolution > 0 && src.VerticalResolution > 0)
                    bmp.SetResolution(src.HorizontalResolution, src.VerticalResolution);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.DrawImage(src, 0, 0, src.Width, src.Height);
                }
                using (FileStream fs = new FileStream(destinationFile, FileMode.Create, FileAccess.Write))
                    SaveJpeg(bmp, fs, qualityPercent);
            }
        }

        /// <summary>
        /// Opens an image from a copy in memory: the file stays unlocked and may be overwritten.
        /// </summary>
        internal static Image Load(string fileName)
        {
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName)));
        }

        internal static void SaveJpeg(Image img, Stream stream, int qualityPercent)
        {
            ImageCodecInfo jpeg = null;
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                if (codec.FormatID == ImageFormat.Jpeg.Guid)
                    jpeg = codec;
            using (EncoderParameters ps = new EncoderParameters(1))
            {
                ps.Param[0] = new EncoderParameter(Encoder.Quality, (long)Math.Max(0, Math.Min(100, qualityPercent)));
                img.Save(stream, jpeg, ps);
            }
        }
    }
}
