// Stand-in for DocumentGenerator of the vendor OCR/PDF toolkit LorlevoPDFOCRZ: writes pages as PDF
// (PDFsharp; optional watermark and invisible OCR text layer), multi-page TIFF or single images
// (System.Drawing).
using System;
using System.Collections.Generic;
using eDocDefinitions;

namespace LorlevoPDFOCRZ
{
    public class DocumentGenerator
    {
        public event EventProgress OnProgress;

        public string GenerationError { get; set; }

        public bool GeneratePDF(List<PageObject> pages, string directoryName, string fileName, string watermarkText, string watermarkFontName, bool ocr, List<ResultDocument> results, bool optimize, int optimizationPercent)
        {
            throw new NotImplementedException();
        }

        public bool GenerateTif(List<PageObject> pages, string directoryName, string fileName, List<ResultDocument> results)
        {
            throw new NotImplementedException();
        }

        public bool GenerateSimpleImages(List<PageObject> pages, string directoryName, string fileName, string extension, List<ResultDocument> results)
        {
            throw new NotImplementedException();
        }
    }
}
