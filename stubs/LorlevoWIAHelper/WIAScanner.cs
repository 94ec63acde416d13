// Stand-in for the vendor WIA scanning helper LorlevoWIAHelper (outside code), over the same
// stand-in scanners as the NTwain stand-in.
//
// Devices: the environment variable EDOC_SCANNER_FEEDER names one or more folders (separated by
// Path.PathSeparator, ':' on Linux, ';' on Windows); each folder is one device, whose id is the
// folder's name, and is that device's feeder.
//
// API:
//   List<string> WIAScanner.Scan(string deviceId, int colorIntent, int resolution, bool feeder,
//                                bool duplex, string destinationFolder)
//       scans from the device (a null or empty id means the first) and returns the full paths of
//       the page files written to destinationFolder, in page order, named
//       WIA_<ticks>_<0001...>.png so no earlier file is overwritten.
//       - feeder true: each image of the feeder folder (.bmp .gif .jpg .jpeg .png .tif .tiff) is
//         one page, in name order (ordinal); feeder false (flatbed): only the first image.
//         An empty feeder gives an empty list.
//       - colorIntent as WIA's intents (and eDocDefinitions.ScanColor's numbers): 1 colour,
//         2 grey, 4 black and white; any other value keeps the image's colours.
//       - resolution (DPI) is set on each page image (Bitmap.SetResolution; Mono's libgdiplus
//         writes no resolution into PNG files); the pixels are the feeder image's.
//       - duplex is accepted for the settings' sake: each feeder image already is one side.
//       Throws InvalidOperationException when no device is set up or the id is unknown, and
//       DirectoryNotFoundException when destinationFolder does not exist.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using StandInScanner;

namespace LorlevoWIAHelper
{
    public static class WIAScanner
    {
        public const string FeederVariable = Feeder.FeederVariable;

        public static List<string> Scan(string deviceId, int colorIntent, int resolution, bool feeder, bool duplex, string destinationFolder)
        {
            var folders = FeederFolders();
            var folder = String.IsNullOrEmpty(deviceId)
                ? folders.FirstOrDefault()
                : folders.FirstOrDefault(f => String.Compare(Path.GetFileName(f), deviceId, true) == 0);
            if (folder == null)
                throw new InvalidOperationException(folders.Count == 0
                    ? "No WIA scanner found (" + FeederVariable + " names no feeder folder)."
                    : "WIA scanner not found: " + deviceId);
            if (!Directory.Exists(destinationFolder))
                throw new DirectoryNotFoundException("Destination folder doesn't exist: " + destinationFolder);

            var pages = Feeder.Pages(folder, feeder);

            var stem = "WIA_" + DateTime.Now.Ticks + "_";
            var written = new List<string>();
            for (int i = 0; i < pages.Count; i++)
            {
                var target = Path.Combine(destinationFolder, stem + (i + 1).ToString("0000") + ".png");
                using (var page = Feeder.Draw(pages[i], colorIntent == 2, colorIntent == 4, resolution, resolution))
                    page.Save(target, ImageFormat.Png);
                written.Add(target);
            }
            return written;
        }

        private static List<string> FeederFolders()
        {
            return Feeder.Folders();
        }
    }
}
