using System.Drawing;

namespace eDocDefinitions
{

    /// <summary>
    /// Якорные данные для реализазации плавающего окна зонального ОКР
    /// </summary>
    public class AnchorData
    {
        /// <summary>
        /// Anchor text
        /// </summary>
        public string Name;
        /// <summary>
        /// FullSentence and FirstWord start empty rather than null; Name starts null.
        /// </summary>
        public string FullSentence = "";   //Текст предложения, с описанием якоря
        public string FirstWord = "";      //Первое слово предложения-якоря
        public Rectangle WordsZone;        //Область якоря в словах
        public int DeltaX;                 //Смещение в X
        public int DeltaY;                 //Смещение в У
    }



    public class ZonalOCRElement
    {
        public ZoneStateEnum ZoneState;
        public PropertyType PropertyType;
        public string PropertyDisplayName;
        public string PropertyInnerName;
        public string PropertyValue;
        public int OcrX;
        public int OcrY;
        public int OcrWidth;
        public int OcrHeight;
        /// <summary>
        /// Null when the zone has no anchor; nothing here checks that the anchor fields are filled
        /// in when it is set.
        /// </summary>
        public AnchorData AData = null;     //Описатель якоря для зоны или null если зона не использует якорь

    }


    /// <summary>
    /// Структура, хранящая параметры шаблона для библиотеки зонального ОКР
    /// </summary>
    public static class ZonalOCRTemlateDef
    {
        public static string TemplateName;
        public static string TemplateFileName;
        public static ZoneTemplateSource Source;
        /// <summary>
        /// Static, so one template is current per process and every reader shares this XmlDocument,
        /// which is created empty when the type loads.
        /// </summary>
        public static System.Xml.XmlDocument CurrentZOCRTemplate = new System.Xml.XmlDocument();
    }
}
