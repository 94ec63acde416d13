// Stand-in for PDFParser of the vendor OCR/PDF toolkit LorlevoPDFOCRZ: tells, through PDFsharp,
// whether a PDF file shows any text (a text-showing operator Tj, TJ, ' or " in the content of a page
// or of a form drawn on it; invisible OCR text counts too).
using System;
using System.Collections.Generic;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;

namespace LorlevoPDFOCRZ
{
    public class PDFParser
    {
        public bool ContainsText(string filePath)
        {
            using (PdfDocument doc = PdfReader.Open(filePath, PdfDocumentOpenMode.Import))
            {
                HashSet<PdfDictionary> seen = new HashSet<PdfDictionary>();
                foreach (PdfPage page in doc.Pages)
                {
                    if (ShowsText(ContentReader.ReadContent(page)) || FormsShowText(page.Elements.GetDictionary("/Resources"), seen))
                        return true;
                }
            }
            return false;
        }

        private static bool ShowsText(CSequence content)
        {
            foreach (CObject obj in content)
            {
                COperator op = obj as COperator;
                if (op != null)
                {
                    switch (op.OpCode.OpCodeName)
                    {
                        case OpCodeName.Tj:
                        case OpCodeName.TJ:
                        case OpCodeName.QuoteSingle:
                        case OpCodeName.QuoteDouble:
                            return true;
                    }
                }
                else if (obj is CSequence && ShowsText((CSequence)obj))
                    return true;
            }
            return false;
        }

        private static bool FormsShowText(PdfDictionary resources, HashSet<PdfDictionary> seen)
        {
            PdfDictionary xobjects = resources == null ? null : resources.Elements.GetDictionary("/XObject");
            if (xobjects == null)
                return false;
            foreach (string key in xobjects.Elements.Keys)
            {
                PdfDictionary form = xobjects.Elements.GetDictionary(key);
                if (form == null || form.Stream == null || form.Elements.GetName("/Subtype") != "/Form" || !seen.Add(form))
                    continue;
                if (ShowsText(ContentReader.ReadContent(form.Stream.UnfilteredValue)) || FormsShowText(form.Elements.GetDictionary("/Resources"), seen))
                    return true;
            }
            return false;
        }
    }
}
