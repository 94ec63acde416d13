using System;

namespace eDocDefinitions
{
    /// <summary>
    /// Документ, созданный в результате работы программы
    /// </summary>
    public class ResultDocument
    {
        /// <summary>
        /// Путь к созданному файлу
        /// </summary>
        public String FilePath { get; set; }

        /// <summary>
        /// One collection per document, created with it. The property is getter-only, so callers
        /// fill it rather than swap it.
        /// </summary>
        private ExternalPropertiesCollection mPropertiesCollection = new ExternalPropertiesCollection();

        /// <summary>
        /// Коллекция свойств документа, созданных программой (передается обратно в виде результата)
        /// </summary>
        public ExternalPropertiesCollection PropertiesCollection
        {
            get { return mPropertiesCollection; }
        }
    }
}
