/*
 * Declares a type nested in the scan form that groups a document's unique identifier with its list
 * of page image sets and one OCR result, both created empty when the object is built.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NTwain;
using NTwain.Data;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Timers;
using Point = System.Drawing.Point;


namespace VeldeRen
{
    public partial class frmScan : Form
    {
        class AIDocSet
        {
            public string DocUniqueID { get; set; }
            public List<eDocDefinitions.ImageSet> Pages = new List<eDocDefinitions.ImageSet>();
            public eDocDefinitions.AIOCRRes OCRResult = new eDocDefinitions.AIOCRRes();
        }
    }
}
