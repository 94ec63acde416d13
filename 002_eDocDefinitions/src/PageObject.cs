using System;
using System.Drawing;
using System.IO;

namespace eDocDefinitions
{
    /// <summary>
    /// Однастраничный документ
    /// </summary>
    public class PageObject : IDisposable
    {
        private ImageSet mImagePathes;
        /// <summary>
        /// Источник документа
        /// </summary>
        public ProcessSource ImageSource { get; set; }
        /// <summary>
        /// Связанные с объектом файлы с изображениями
        /// </summary>
        public ImageSet ImagePathes
        {
            // Null after Clear or Dispose, since Clear drops the set, so callers must check before
            // reading paths.
            get { return mImagePathes; }
        }

        /// <summary>
        /// Очистить объекты страницы - в том числе удалить лежащие на диске файлы
        /// </summary>
        public void Clear()
        {
            // Deletes the four files from disk, then drops the set, so a second Clear does
            // nothing. Any other object holding the same paths loses those files too.
            if (mImagePathes != null)
            {
                DeleteFile(mImagePathes.OcrImage);
                DeleteFile(mImagePathes.OriginalImage);
                DeleteFile(mImagePathes.ScreenImage);
                DeleteFile(mImagePathes.SourceFile);
                mImagePathes = null;
            }
        }

        /// <summary>
        /// Удаляет заданный файл без предупреждения об ошибке
        /// </summary>
        /// <param name="sFilePath"></param>
        private void DeleteFile(String sFilePath)
        {
            if (!String.IsNullOrEmpty(sFilePath))
            {
                if (File.Exists(sFilePath))
                {
                    // Every delete error is swallowed, so a locked or read-only file stays on disk
                    // with no sign. The Exists check only skips paths that are already missing.
                    try
                    {
                        File.Delete(sFilePath);
                    }
                    catch { }
                }
            }
        }

        public object CustomObject { get; set; }
        /// <summary>
        /// Задать штрихкод обнаруженный в документе
        /// </summary>
        public string Barcode { get; set;}

        /// <summary>
        /// Задать Enum-style - фактура, билет, отчет, квитанция.
        /// </summary>
        public ThumnailLabel OverlayLabel { get; set; }


        /// <summary>
        /// Отделяющий документ
        /// </summary>
        public SeparatorState Separator
        { 
            get { return mSeparator; }
            set { mSeparator = value; }
        }
        /// <summary>
        /// Pages start visible.
        /// </summary>
        private bool mVisible = true;

        /// <summary>
        /// Результаты ОКР
        /// </summary>
        public OCRResult OCRData { get; set; }
        
        /// <summary>
        /// Список настраиваемых свойств файла - для MSAC и MSESP
        /// </summary>
        public ExternalPropertiesCollection PropertiesCollection
        {
            get { return mPropertiesList; }
        }

        /// <summary>
        /// Проверка на пустую страницу выполнена
        /// </summary>
        public Boolean BlankDetectionExecuted { get; set; }
        
        private ExternalPropertiesCollection mPropertiesList = new ExternalPropertiesCollection();

        /// <summary>
        /// Страница будет видима при отображении
        /// </summary>
        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; }
        }

        public PageObject()
        {
            // Every page starts with an empty ImageSet whose paths are null, so Clear before any
            // file is set deletes nothing.
            mImagePathes = new ImageSet();
        }

        /// <summary>
        /// Separator starts as ssUndefined until set.
        /// </summary>
        private SeparatorState mSeparator = SeparatorState.ssUndefined;

        /// <summary>
        /// The finalizer also calls Clear, so a page that is never disposed still deletes its image
        /// files when collected. Keep a reference to the page while its files are needed.
        /// </summary>
        ~PageObject()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// disposing is ignored, and both paths only call Clear. Dispose does not suppress
        /// finalization, so the finalizer still runs later and finds nothing left to delete.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Clear();
        }
    }

    /// <summary>
    /// Текст иконки и свойства метки
    /// </summary>
    public class ThumnailLabel
    {
        public bool Visible { get; set; }
        public String Text { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
    }

    /// <summary>
    /// Результат сканирования SharePoint (при Result = true) - необходим для запуска MSESP
    /// </summary>
    public class SPSResult
    {
        /// <summary>
        /// Сообщение об ошибке в случае неудачно выполнения SPS - бывает при ответе SPS "Не удалось завершить сохранение - не поддерживаемый тип файла"
        /// DS сообщает об этом пользователю - и эта ошибка не должна нарушать работу компонентов
        /// </summary>
        public String ErrorMessage { get; set; }
        /// <summary>
        /// Итем сохраненного файла
        /// </summary>
        public string ItemID {
            get { return mItemID; }
            set { mItemID = value; }
        }
        /// <summary>
        /// Starts empty rather than null, unlike the other string properties here.
        /// </summary>
        private string mItemID = "";
        public bool NoQuestions { get; set; }
        /// <summary>
        /// Корневой сервер SharePoint
        /// </summary>
        public String ServerURL { get; set; }
        /// <summary>
        /// Абсолютный URL рабочего сайта
        /// </summary>
        public String SiteURL { get; set; }

        private String mRootSiteURL;
        /// <summary>
        /// URL c отсылкой к корневому сайту
        /// </summary>
        public String RootSiteURL
        {
            get { return mRootSiteURL; }
            set{ mRootSiteURL = value;}
        }

        private string mListID;
        /// <summary>
        /// ID списка на SharePoint
        /// </summary>
        public String ListID
        {
            get { return mListID; }
            set { mListID = value;}
        }
        private bool mFileCheckedOut;
        /// <summary>
        /// Файл, полученный по URL, запертый на редактирование
        /// </summary>
        public bool FileCheckedOut
        {
            get { return mFileCheckedOut; }
            set { mFileCheckedOut = value;}
        }
        /// <summary>
        /// Адрес на редактирование по умолчанию
        /// </summary>
        public String DefaultEditURL { get; set; }
        
        /// <summary>
        /// Адрес документа с сервером
        /// </summary>
        private String mServerRelatedDocURL;
        public String ServerRelatedDocURL
        {
            get { return mServerRelatedDocURL; }
            set { mServerRelatedDocURL = value;}
        }

        /// <summary>
        /// Файлы были созданы
        /// </summary>
        public Boolean FilesWasCreated { get; set; }
        public Boolean MultipleFiles { get; set; }
    }
}
