// Part of the stand-in for the vendor OCR/PDF toolkit LorlevoPDFOCRZ: PDFsharp on Linux finds no
// fonts by itself, so every font the generator asks for is served from Debian's DejaVu Sans files.
using System;
using System.IO;
using PdfSharp.Fonts;

namespace LorlevoPDFOCRZ
{
    internal class FontResolver : IFontResolver
    {
        internal static string FontFolder = "/usr/share/fonts/truetype/dejavu/";
        private static readonly object sync = new object();

        /// <summary>
        /// Sets this resolver as PDFsharp's font resolver unless one is set already.
        /// </summary>
        internal static void Register()
        {
            lock (sync)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new FontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            string face = "DejaVuSans" + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : "");
            if (!File.Exists(Path.Combine(FontFolder, face + ".ttf")))
                face = "DejaVuSans";
            return new FontResolverInfo(face);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Path.Combine(FontFolder, faceName + ".ttf"));
        }
    }
}
