// Part of the stand-in for the vendor OCR/PDF toolkit LorlevoPDFOCRZ: writes one page of a
// multi-page baseline TIFF (8-bit RGB, PackBits strips), since libgdiplus cannot add TIFF frames.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace LorlevoPDFOCRZ
{
    internal static class TiffWriter
    {
        internal const int TagCount = 13;
        private const int RowsPerStrip = 32;

        /// <summary>
        /// Appends the strips, values and IFD of a 24bpp bitmap at the end of the stream and
        /// returns the offset of the IFD; its next-IFD link (0) lies at offset + 2 + TagCount * 12.
        /// </summary>
        internal static long WritePage(BinaryWriter bw, Bitmap bmp)
        {
            Stream fs = bw.BaseStream;
            int width = bmp.Width, height = bmp.Height;
            int strips = (height + RowsPerStrip - 1) / RowsPerStrip;
            uint[] offsets = new uint[strips];
            uint[] counts = new uint[strips];

            BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                byte[] row = new byte[Math.Abs(data.Stride)];
                byte[] rgb = new byte[width * 3];
                for (int s = 0; s < strips; s++)
                {
                    offsets[s] = (uint)fs.Position;
                    for (int y = s * RowsPerStrip; y < Math.Min(height, (s + 1) * RowsPerStrip); y++)
                    {
                        Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, row.Length);
                        for (int x = 0; x < width; x++)
                        {
                            rgb[x * 3] = row[x * 3 + 2];
                            rgb[x * 3 + 1] = row[x * 3 + 1];
                            rgb[x * 3 + 2] = row[x * 3];
                        }
                        PackBits(bw, rgb);
                    }
                    counts[s] = (uint)(fs.Position - offsets[s]);
                }
            }
            finally
            {
                bmp.UnlockBits(data);
            }

            long bitsAt = fs.Position;
            bw.Write((ushort)8); bw.Write((ushort)8); bw.Write((ushort)8);
            long offsetsAt = fs.Position;
            foreach (uint o in offsets) bw.Write(o);
            long countsAt = fs.Position;
            foreach (uint c in counts) bw.Write(c);
            long resAt = fs.Position;
            uint dpiX = (uint)Math.Max(1, Math.Round(bmp.HorizontalResolution > 0 ? bmp.HorizontalResolution : 96));
            uint dpiY = (uint)Math.Max(1, Math.Round(bmp.VerticalResolution > 0 ? bmp.VerticalResolution : 96));
            bw.Write(dpiX); bw.Write(1u); bw.Write(dpiY); bw.Write(1u);
            if (fs.Position % 2 != 0) bw.Write((byte)0);

            long ifd = fs.Position;
            bw.Write((ushort)TagCount);
            Tag(bw, 256, 4, 1, (uint)width);                  // ImageWidth
            Tag(bw, 257, 4, 1, (uint)height);                 // ImageLength
            Tag(bw, 258, 3, 3, (uint)bitsAt);                 // BitsPerSample 8,8,8
            Tag(bw, 259, 3, 1, 32773);                        // Compression PackBits
            Tag(bw, 262, 3, 1, 2);                            // Photometric RGB
            Tag(bw, 273, 4, (uint)strips, strips == 1 ? offsets[0] : (uint)offsetsAt); // StripOffsets
            Tag(bw, 277, 3, 1, 3);                            // SamplesPerPixel
            Tag(bw, 278, 4, 1, RowsPerStrip);                 // RowsPerStrip
            Tag(bw, 279, 4, (uint)strips, strips == 1 ? counts[0] : (uint)countsAt); // StripByteCounts
            Tag(bw, 282, 5, 1, (uint)resAt);                  // XResolution
            Tag(bw, 283, 5, 1, (uint)resAt + 8);              // YResolution
            Tag(bw, 284, 3, 1, 1);                            // PlanarConfiguration chunky
            Tag(bw, 296, 3, 1, 2);                            // ResolutionUnit inch
            bw.Write(0u);
            return ifd;
        }

        private static void Tag(BinaryWriter bw, ushort tag, ushort type, uint count, uint value)
        {
            bw.Write(tag);
            bw.Write(type);
            bw.Write(count);
            if (type == 3 && count == 1)
            {
                bw.Write((ushort)value);
                bw.Write((ushort)0);
            }
            else
                bw.Write(value);
        }

        /// <summary>
        /// PackBits of one row: runs of 2..128 equal bytes as (1 - n, byte), others as literal
        /// blocks of up to 128 bytes (n - 1, bytes).
        /// </summary>
        private static void PackBits(BinaryWriter bw, byte[] src)
        {
            int i = 0, n = src.Length;
            while (i < n)
            {
                int run = 1;
                while (i + run < n && run < 128 && src[i + run] == src[i]) run++;
                if (run > 1)
                {
                    bw.Write((sbyte)(1 - run));
                    bw.Write(src[i]);
                    i += run;
                    continue;
                }
                int start = i;
                while (i < n && i - start < 128 && (i + 1 >= n || src[i + 1] != src[i])) i++;
                if (i == start) i++;
                bw.Write((sbyte)(i - start - 1));
                bw.Write(src, start, i - start);
            }
        }
    }
}
