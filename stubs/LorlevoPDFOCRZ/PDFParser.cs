// Stand-in for PDFParser of the vendor OCR/PDF toolkit LorlevoPDFOCRZ: tells, through PDFsharp,
// whether a PDF file shows any text.
using System;

namespace LorlevoPDFOCRZ
{
    public class PDFParser
    {
        public bool ContainsText(string filePath)
        {
            throw new NotImplementedException();
        }
    }
}
