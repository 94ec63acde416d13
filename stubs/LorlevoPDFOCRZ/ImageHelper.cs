// Stand-in for ImageHelper of the vendor OCR/PDF toolkit LorlevoPDFOCRZ: scales rectangles between
// image widths and re-encodes JPEG files, through System.Drawing.
using System;
using System.Drawing;

namespace LorlevoPDFOCRZ
{
    public class ImageHelper
    {
        public Rectangle ConvertRectResolution(Rectangle rect, int fromWidth, int toWidth)
        {
            throw new NotImplementedException();
        }

        public void ChangeJPGQualityAdvanced(string sourceFile, string destinationFile, int qualityPercent, bool overwrite)
        {
            throw new NotImplementedException();
        }
    }
}
