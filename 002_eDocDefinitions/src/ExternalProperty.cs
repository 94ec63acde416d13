using System;
using System.Collections.Generic;

namespace eDocDefinitions
{
    /// <summary>
    /// Одно свойство обрабатываемого документа
    /// </summary>
    public class ExternalProperty
    {
        /// <summary>
        /// Назначение свойства - общее, страница, документ
        /// </summary>
        public PropertyDestination Destination
        {
            get { return mDestination; }
            set { mDestination = value; }
        }
        /// <summary>
        /// Человекопонятное имя свойства
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// Программное имя свойства
        /// </summary>
        public String InnerName { get; set; }

        public string URLDescription { get; set; }
        /// <summary>
        /// Значение свойства
        /// </summary>
        public String Value { get; set; }
        /// <summary>
        /// Тип свойства
        /// </summary>
        public PropertyType PropType
        {
            get { return mPropType; }
            set { mPropType = value; }
        }

        /// <summary>
        /// Defaults are a common destination and a string type until set otherwise.
        /// </summary>
        private PropertyDestination mDestination = PropertyDestination.pdCommon;
        private PropertyType mPropType = PropertyType.ptString;
    }
    /// <summary>
    /// Совокупность свойств
    /// </summary>
    public class ExternalPropertiesCollection
    {
        /// <summary>
        /// Список свойств
        /// </summary>
        public List<ExternalProperty> Properties
        {
            get { return mProperties; }
        }

        private List<ExternalProperty> mProperties = new List<ExternalProperty>();


        /// <summary>
        /// Получить свойство по его имени (или создать новое)
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public ExternalProperty GetProperty(String propertyName)
        {
            ExternalProperty prop = null;
            // Ищем среди уже существующих
            for (int i = 0; i < mProperties.Count; i++)
            {
                // Matches on Name, not InnerName, ignoring case under the current culture. If the
                // list holds duplicates, the first match wins. A null propertyName matches an
                // entry whose Name is null.
                if (String.Compare(mProperties[i].Name, propertyName, true) == 0)
                {
                    prop = mProperties[i];
                    break;
                }
            }
            // Не нашли - создаем новое с таким именем
            if (prop == null)
            {
                // A lookup never returns null. An unknown name appends a new string property with
                // that name, so reading a missing property grows the list.
                prop = new ExternalProperty();
                prop.Name = propertyName;
                mProperties.Add(prop);
            }
            return prop;
        }
    }
}
