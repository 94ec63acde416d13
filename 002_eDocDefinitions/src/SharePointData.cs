using System;
using System.Collections.Generic;

namespace eDocDefinitions
{
    /// <summary>
    /// Параметры, которые можно передать в компонент SharePoint
    /// </summary>
    public class SharePointData
    {
        /// <summary>
        /// Тип сканирования
        /// SPS
        /// CRM
        /// </summary>
        public String ScanType = "";

        /// <summary>
        /// Корневой URL SharePoint-сервера
        /// </summary>
        public String ServerURL = "";    //mServerURL
        /// <summary>
        /// URL рабочего сайта
        /// или 
        /// /Subsite_Name - относительный путь к рабочему сайту
        /// или можно обратиться как SiteName@rootsite
        /// </summary>
        public String SiteURL = "";      //mSiteURL    -- относительный или полный путь к рабочему сайту
        /// <summary>
        /// URL папки на рабочем сайте куда будет выполняться сохранение
        /// или 
        /// Docs или /Docs - относительный путь от рабочего сайта
        /// </summary>
        public String FolderURL = "";    //mFolderURL
        /// <summary>
        /// Every setting in this class is a string. Nothing here parses or range-checks them, so a
        /// bad code travels unchanged to whatever reads it.
        /// </summary>
        public String ListId = "";       //mListId
        /// <summary>
        /// Имя файла в наличии если введено, то оно основное, если нет, то берется случайное или результат ОКР
        /// </summary>
        public String FileName = "";     //mFileName

        /// <summary>
        /// Протокол сканирования (только WIA)
        /// </summary>
        public String Protocol = "WIA";
        /// <summary>
        /// Показать диалог настройки сканирования при открытии
        /// </summary>
        public String DisplayScanSettings = "";  // mDisplayScanSetting
        /// <summary>
        /// ID сканера
        /// </summary>
        public String ScannerID = "";         //mScannerID
        /// <summary>
        /// Источник бумаги - 0 feeder, 1 flatbed
        /// </summary>
        public String ScanSource = "0";        //mScanSource 0 - Feeder, 1 - Flat
        /// <summary>
        /// Цвет сканирования - 0 Хадавый, 1 - Оттенки серого
        /// </summary>
        public String ColorScheme = "1";       // mColorScheme 0 - Bw 1 - Gray 
        /// <summary>
        /// Разрешение сканирования в DPI
        /// </summary>
        public String Resolution = "300";      // mResolution  DPI
        /// <summary>
        /// Дуплекс - пустая строка если выключен или отсутствует, или "1" - ЕСЛИ ВКЛЮЧЕНЕ
        /// </summary>
        public String Duplex = "";          //mDuplex

        /// <summary>
        /// Результирующий формат файла - TIF, PDF - 
        /// </summary>
        public String ResultFormat = "PDF"; //mResultFormat

        /// <summary>
        /// Автоматический выбор имени файла
        /// </summary>
        public string AutoName = "0";       //mAutoName 0 - Manual, 1 - Random, 2 - OCR  
        /// <summary>
        /// Префикс автоматического записи
        /// </summary>
        public string AutoNamePrefix = "";   //mAutoNamePrefix
        /// <summary>
        /// При выполнении действия показывается одно окно - или сразу несколько
        /// </summary>
        public string MenuType = ""; //mMenuType

        /// <summary>
        /// Язык пользовательского интерфейса
        /// </summary>
        public string UILanguage = "0";              //mUILanguage   0 - EN   1 - RU
        //======================== Блок OCR ================
        /// <summary>
        /// Вставлять служебные страницы
        /// </summary>
        public string SeparatorSheets = "0";  //mSeparatorSheets 0 - NONE 1 - Barcode (не используется) 
        /// <summary>
        /// Распознавание штриход в документе
        /// </summary>
        public string BarcodeRecognition = "0"; //mBarcodeRecognition 1 - Yes  0 - No
        public string OCR = "1"; //mOCR  да или нет, если нет - то другие настройки игнорируются
        public string OCRLang1 = ""; //mOCRLang1
        public string OCRLang2 = ""; //mOCRLang2

        // CUSTOM - стоит отсылать как есть
        public string Custom1 = ""; //mCustom1 
        /// <summary>
        /// Дополнительные пользовательские данные
        /// </summary>
        public object CustomData = null;

        /// <summary>
        /// Starts empty for each new instance, but it is shared with every copy made by Clone.
        /// </summary>
        public Dictionary<String, String> externalProperties = new Dictionary<string, string>();

        /// <summary>
        /// Shallow copy. The strings are immutable, so copying them is harmless, but
        /// externalProperties and CustomData are the same objects in both copies, so a change made
        /// through one shows in the other.
        /// </summary>
        public SharePointData Clone()
        {
            return (SharePointData)this.MemberwiseClone();
        }
    }
    /// <summary>
    /// Параметры, переданные при сканировании для дальнейшей передачи на CRM
    /// </summary>
    public class CRMData
    {
        public String orgName;
        public String entity;
        /// <summary>
        /// URL корневого сервера
        /// </summary>
        public String serverURL1;
        /// <summary>
        ///  Строчечный URL на организацию (полный)
        /// </summary>
        public String serverURL2;
        public String entityID;
        /// <summary>
        /// Строчечный URL на сущность(полный)
        /// </summary>
        public String entityURL;
        /// <summary>
        /// scanType starts empty; the other CRMData fields start null.
        /// </summary>
        public String scanType = "";

    }
    /// <summary>
    /// Состояние дерева SP
    /// </summary>
    public class SPNodeData
    {
        public string Title;
        /// <summary>
        /// Корневой сервер SharePoint
        /// </summary>
        public string ServerURL;
        /// <summary>
        /// Абсолютный URL рабочего сайта
        /// </summary>
        public string SiteURL;
        /// <summary>
        /// Относительный путь к рабочему сайту относительно корня
        /// </summary>
        public string ServerRelatedURL;
        /// <summary>
        /// Относительный путь к папке или списку на рабочем сайте
        /// </summary>
        public string FolderURL;
        public Guid UniqID;
        /// <summary>
        /// Nodes start neither explored nor selected; UniqID is Guid.Empty until assigned.
        /// </summary>
        public bool Explored = false;
        public bool Selected = false;
        public SPNodeType NodeType;

        public string FullURL
        {
            get
            {
                // Inserts exactly one slash when neither side has one, e.g. "srv" and "sites/a"
                // give "srv/sites/a". Both ServerURL and ServerRelatedURL must be non-null, or
                // reading this property throws.
                if ((!ServerURL.EndsWith("/")) && (!ServerRelatedURL.StartsWith("/")))
                    return ServerURL + "/" + ServerRelatedURL;
                else
                    return ServerURL + ServerRelatedURL;

            }
        }
    }
}
