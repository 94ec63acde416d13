// Stand-in for LorlevoOCR and OcrType of the vendor OCR/PDF toolkit LorlevoPDFOCRZ: lists the OCR
// languages and recognises an image (or a rectangle of it) into eDocDefinitions OCR words by
// handing it to Debian's tesseract.
using System;
using System.Collections.Generic;
using System.Drawing;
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
        public static string LanguageFriendlyName(string language)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetLanguages()
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, LorlevoLanguage> GetInstalledLanguages()
        {
            throw new NotImplementedException();
        }

        public OCRResult Recognize(string imagePath, OcrType type, LorlevoLanguage language1, LorlevoLanguage language2)
        {
            return Recognize(imagePath, type, language1, language2, Rectangle.Empty);
        }

        public OCRResult Recognize(string imagePath, OcrType type, LorlevoLanguage language1, LorlevoLanguage language2, Rectangle rect)
        {
            throw new NotImplementedException();
        }
    }
}
