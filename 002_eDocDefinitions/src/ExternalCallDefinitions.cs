using System;
using System.Collections.Generic;

namespace eDocDefinitions
{
    /// <summary>
    /// Параметры вызова приложения eDocument через COM-объект
    /// </summary>
    public class ExternalCallDefinitions
    {
        /// <summary>
        /// Визуальный режим выполнения или же в фоне
        /// </summary>
        public bool VisibleMode { get; set; }
        /// <summary>
        /// Разрешено использование стандартного диалогового окна выбора конечного файла
        /// </summary>
        public bool AllowWindowsSaveDialog { get; set; }
        /// <summary>
        /// Разрешено переопределение имени файла из окна сохранения
        /// </summary>
        public bool AllowFileNameSelection { get; set; }
        /// <summary>
        /// Идентификатор вызывающей программы
        /// </summary>
        public String CallerID { get; set; }
        /// <summary>
        /// Конечный каталог без имени файла
        /// </summary>
        public String Directory { get; set; }
        /// <summary>
        /// Конечный путь к файлу с именем
        /// </summary>
        public String FileName { get; set; }
        /// <summary>
        /// Список созданных файлов (задается вызываемой программой)
        /// </summary>
        public List<ResultDocument> CreatedDocuments
        {
            // Getter only, so the list is never null: callers add to it rather than replace it.
            get { return mCreatedDocuments; }
        }
        /// <summary>
        /// One list per instance, created empty. CreatedFilesCount is a separate property and is
        /// not kept in step with this list's Count.
        /// </summary>
        private List<ResultDocument> mCreatedDocuments = new List<ResultDocument>();

        /// <summary>
        /// Способ сохранения множественного файла
        /// </summary>
        public FileSaveMode SaveFileMode { get; set; }
        /// <summary>
        ///  Формат освобождаемого файла
        /// </summary>
        public FileSaveFormat SaveFileFormat { get; set; }
        /// <summary>
        /// Число созданных страниц
        /// </summary>
        public int CreatedFilesCount { get; set; }
    }
}
