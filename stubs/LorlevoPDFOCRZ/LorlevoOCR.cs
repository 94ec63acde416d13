// Stand-in for LorlevoOCR and OcrType of the vendor OCR/PDF toolkit LorlevoPDFOCRZ: lists the OCR
// languages and recognises an image (or a rectangle of it) into eDocDefinitions OCR words by
// handing it to Debian's tesseract ("tesseract img stdout -l eng[+deu]" with TSV output).
//
// Recognition API (for the page manager's OCRPages):
//   OCRResult Recognize(string imagePath, OcrType type, LorlevoLanguage language1, LorlevoLanguage language2)
//   OCRResult Recognize(string imagePath, OcrType type, LorlevoLanguage language1, LorlevoLanguage language2, Rectangle rect)
// imagePath is the page's ImagePathes.OcrImage. The result has words (OCRWord, Left/Top/Right/Bottom in
// pixels of that whole image, also when only rect was read), Text (the words, a space between words and
// a line break between lines), Language1/Language2 and Confidence (mean word confidence, 0..100); it is
// meant for page.OCRData. rect == Rectangle.Empty reads the whole image; otherwise only that rectangle
// (in pixels of the image, clipped to it). The same language twice means one language. The language data
// (<code>.traineddata, code from eDocDefinitions.OCR.GetLanguageName) is read from DataPath; a missing
// data file or a tesseract failure throws an exception whose Message tells why. OcrType
// ocrtWindowsWithLanguageFallback drops a language whose data is missing (English when none is left)
// instead of throwing; the other types read the image the same way.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using eDocDefinitions;

namespace LorlevoPDFOCRZ
{
    /// <summary>
    /// Kind of recognition the caller asks for.
    /// </summary>
    public enum OcrType
    {
        OCRTypeHybridWIA,
        WordsAndZonesData,
        ocrtWindowsWithLanguageFallback,
        onMRZ
    }

    public class LorlevoOCR
    {
        /// <summary>
        /// Folder of the *.traineddata files: TESSDATA_PREFIX when set, otherwise the tessdata folder
        /// of Debian's tesseract-ocr. The program may point it at its own OCR data path.
        /// </summary>
        public static string DataPath = !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("TESSDATA_PREFIX"))
            ? Environment.GetEnvironmentVariable("TESSDATA_PREFIX")
            : "/usr/share/tesseract-ocr/5/tessdata/";

        /// <summary>
        /// Program that does the recognition.
        /// </summary>
        public static string TesseractPath = "tesseract";

        /// <summary>
        /// Friendly name ("German") of a language given as data file code ("deu"), upper-case name
        /// ("GERMAN") or enum member name ("wl_GERMAN").
        /// </summary>
        public static string LanguageFriendlyName(string language)
        {
            if (String.IsNullOrEmpty(language))
                return "";
            string name = language.Trim();
            if (name.StartsWith("wl_", StringComparison.OrdinalIgnoreCase))
                name = name.Substring(3);
            LorlevoLanguage lang;
            if (LanguagesByCode().TryGetValue(name.ToLowerInvariant(), out lang))
                name = OCR.LanguageToString(lang);
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name.Replace('_', ' ').ToLowerInvariant());
        }

        /// <summary>
        /// Every language the toolkit knows: data file code -> friendly name.
        /// </summary>
        public Dictionary<string, string> GetLanguages()
        {
            Dictionary<string, string> languages = new Dictionary<string, string>();
            foreach (KeyValuePair<string, LorlevoLanguage> item in LanguagesByCode())
                languages[item.Key] = LanguageFriendlyName(item.Key);
            return languages;
        }

        /// <summary>
        /// Languages whose data file lies in DataPath: friendly name -> language.
        /// </summary>
        public Dictionary<string, LorlevoLanguage> GetInstalledLanguages()
        {
            Dictionary<string, LorlevoLanguage> installed = new Dictionary<string, LorlevoLanguage>();
            Dictionary<string, LorlevoLanguage> byCode = LanguagesByCode();
            if (!Directory.Exists(DataPath))
                return installed;
            string[] files = Directory.GetFiles(DataPath, "*.traineddata");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string code = Path.GetFileNameWithoutExtension(file).ToLowerInvariant();
                LorlevoLanguage lang;
                if (byCode.TryGetValue(code, out lang))
                    installed[LanguageFriendlyName(code)] = lang;
            }
            return installed;
        }

        public OCRResult Recognize(string imagePath, OcrType type, LorlevoLanguage language1, LorlevoLanguage language2)
        {
            return Recognize(imagePath, type, language1, language2, Rectangle.Empty);
        }

        public OCRResult Recognize(string imagePath, OcrType type, LorlevoLanguage language1, LorlevoLanguage language2, Rectangle rect)
        {
            List<string> codes = new List<string>();
            foreach (LorlevoLanguage lang in new LorlevoLanguage[] { language1, language2 })
            {
                string code = OCR.GetLanguageName(lang);
                if (codes.Contains(code))
                    continue;
                if (!File.Exists(Path.Combine(DataPath, code + ".traineddata")))
                {
                    if (type == OcrType.ocrtWindowsWithLanguageFallback)
                        continue;
                    throw new FileNotFoundException("OCR language data not found: " + Path.Combine(DataPath, code + ".traineddata"));
                }
                codes.Add(code);
            }
            if (codes.Count == 0)
                codes.Add("eng");

            // The image is handed over as a PNG of the part to read, written by System.Drawing, so
            // every format the program loads (and paths only Mono maps) reach tesseract alike. The
            // PNG carries no resolution (libgdiplus keeps none), so tesseract estimates it.
            string tempImage = Path.Combine(Path.GetTempPath(), "lorlevoocr_" + Guid.NewGuid().ToString("N") + ".png");
            Point offset = Point.Empty;
            try
            {
                using (Image img = ImageHelper.Load(imagePath))
                {
                    Rectangle part = new Rectangle(0, 0, img.Width, img.Height);
                    if (rect != Rectangle.Empty)
                        part.Intersect(rect);
                    if (part.Width <= 0 || part.Height <= 0)
                        throw new ArgumentException("The OCR rectangle lies outside the image.");
                    offset = part.Location;
                    using (Bitmap bmp = new Bitmap(part.Width, part.Height, PixelFormat.Format24bppRgb))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            g.Clear(Color.White);
                            g.DrawImage(img, new Rectangle(0, 0, part.Width, part.Height), part, GraphicsUnit.Pixel);
                        }
                        bmp.Save(tempImage, ImageFormat.Png);
                    }
                }
                string tsv = RunTesseract(tempImage, String.Join("+", codes.ToArray()));
                OCRResult result = ParseTsv(tsv, offset);
                result.Language1 = language1;
                result.Language2 = language2;
                return result;
            }
            finally
            {
                if (File.Exists(tempImage))
                    File.Delete(tempImage);
            }
        }

        private static Dictionary<string, LorlevoLanguage> LanguagesByCode()
        {
            Dictionary<string, LorlevoLanguage> byCode = new Dictionary<string, LorlevoLanguage>();
            foreach (LorlevoLanguage lang in Enum.GetValues(typeof(LorlevoLanguage)))
            {
                string code = OCR.GetLanguageName(lang);
                // A member without a code of its own falls back to "eng"; English keeps that code.
                if (!byCode.ContainsKey(code) || lang == LorlevoLanguage.wl_ENGLISH)
                    byCode[code] = lang;
            }
            return byCode;
        }

        private static string RunTesseract(string imageFile, string languages)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = TesseractPath;
            psi.Arguments = "\"" + imageFile + "\" stdout --tessdata-dir \"" + DataPath.TrimEnd('/', '\\') + "\" -l " + languages + " -c tessedit_create_tsv=1 -c tessedit_create_txt=0";
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.StandardOutputEncoding = Encoding.UTF8;
            psi.EnvironmentVariables["OMP_THREAD_LIMIT"] = "1";
            using (Process p = Process.Start(psi))
            {
                System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("tesseract failed (" + p.ExitCode + "): " + err.Result.Trim());
                return output;
            }
        }

        /// <summary>
        /// Reads tesseract's TSV: level 5 rows are words with left, top, width, height, conf, text.
        /// </summary>
        private static OCRResult ParseTsv(string tsv, Point offset)
        {
            OCRResult result = new OCRResult();
            result.words = new List<OCRWord>();
            StringBuilder text = new StringBuilder();
            string lastLine = null;
            double confSum = 0;
            foreach (string row in tsv.Split('\n'))
            {
                string[] col = row.TrimEnd('\r').Split('\t');
                if (col.Length < 12 || col[0] != "5")
                    continue;
                string word = col[11].Trim();
                if (word.Length == 0)
                    continue;
                int left = Int32.Parse(col[6], CultureInfo.InvariantCulture) + offset.X;
                int top = Int32.Parse(col[7], CultureInfo.InvariantCulture) + offset.Y;
                int width = Int32.Parse(col[8], CultureInfo.InvariantCulture);
                int height = Int32.Parse(col[9], CultureInfo.InvariantCulture);

                OCRWord w = new OCRWord();
                w.Left = left;
                w.Top = top;
                w.Right = left + width;
                w.Bottom = top + height;
                w.Text = word;
                result.words.Add(w);
                confSum += Double.Parse(col[10], CultureInfo.InvariantCulture);

                // page, block, paragraph and line numbers name the line of the word
                string line = col[1] + "." + col[2] + "." + col[3] + "." + col[4];
                if (lastLine != null)
                    text.Append(line == lastLine ? " " : Environment.NewLine);
                text.Append(word);
                lastLine = line;
            }
            result.Text = text.ToString();
            if (result.words.Count > 0)
                result.Confidence = (float)(confSum / result.words.Count);
            return result;
        }
    }
}
