// The stand-in scanner shared by the NTwain and LorlevoWIAHelper stand-ins (outside code; no real
// device here): the environment variable EDOC_SCANNER_FEEDER names one or more folders (separated
// by Path.PathSeparator, ':' on Linux, ';' on Windows); each folder is one scanner, named by the
// folder, and is its feeder: each image in it (.bmp .gif .jpg .jpeg .png .tif .tiff) is one page,
// in name order (ordinal); a flatbed scan (feeder off) takes only the first.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace StandInScanner
{
    internal static class Feeder
    {
        internal const string FeederVariable = "EDOC_SCANNER_FEEDER";
        private static readonly string[] ImageExtensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };

        /// <summary>The feeder folders the setting names, in setting order.</summary>
        internal static List<string> Folders()
        {
            var setting = Environment.GetEnvironmentVariable(FeederVariable);
            if (String.IsNullOrEmpty(setting))
                return new List<string>();
            return setting.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.TrimEnd('/', '\\')).ToList();
        }

        /// <summary>The page images of a feeder folder; an empty or missing folder gives none.</summary>
        internal static List<string> Pages(string folder, bool feeder)
        {
            var pages = new List<string>();
            if (Directory.Exists(folder))
            {
                pages = Directory.GetFiles(folder)
                    .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToList();
            }
            if (!feeder && pages.Count > 1)
                pages.RemoveRange(1, pages.Count - 1);
            return pages;
        }

        /// <summary>Redraws a feeder image as a scanned page.</summary>
        internal static Bitmap Draw(string file, bool gray, bool blackWhite, float xResolution, float yResolution)
        {
            Bitmap page;
            using (var paper = new Bitmap(file))
            {
                page = new Bitmap(paper.Width, paper.Height, PixelFormat.Format24bppRgb);
                using (var g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    g.DrawImage(paper, 0, 0, paper.Width, paper.Height);
                }
            }

            if (gray || blackWhite)
            {
                var rect = new Rectangle(0, 0, page.Width, page.Height);
                var data = page.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                var pixels = new byte[data.Stride * page.Height];
                Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                for (int y = 0; y < page.Height; y++)
                {
                    for (int x = 0; x < page.Width; x++)
                    {
                        int i = y * data.Stride + x * 3;
                        int level = (pixels[i] * 114 + pixels[i + 1] * 587 + pixels[i + 2] * 299) / 1000;
                        if (blackWhite)
                            level = level < 128 ? 0 : 255;
                        pixels[i] = pixels[i + 1] = pixels[i + 2] = (byte)level;
                    }
                }
                Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                page.UnlockBits(data);
            }

            if (xResolution > 0 && yResolution > 0)
                page.SetResolution(xResolution, yResolution);
            return page;
        }
    }
}
