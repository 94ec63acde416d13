using System;

namespace eDocDefinitions
{
    /// <summary>
    /// Набор изображений, ассоциированных с данной страницей
    /// </summary>
    public class ImageSet
    {

        /// <summary>
        /// Файл, содержащий оригинал изображения (хранится полученный файл-результат сканирования, файл прилоенный к страницы и пр.)
        /// Файл создается ProcessSource - только этот компонент имеет право удалять этот файл
        /// </summary>
        public String SourceFile { get; set; }


        /// <summary>
        /// Изображение в оригинальном виде
        /// </summary>
        public String OriginalImage { get; set; }

        /// <summary>
        /// Изображение, попадающее в просмотрщик, при редактировании
        /// </summary>
        public String ScreenImage { get; set; }

        /// <summary>
        /// Изображение ОКР, хранится в глубину 1 для экономии места на диске 
        /// </summary>
        public String OcrImage { get; set; }

        /// <summary>
        /// Горизонтальное разрешение
        /// </summary>
        public int HResolution { get; set; }
        /// <summary>
        /// Вертикальное разрешение
        /// </summary>
        public int VResolution { get; set; }

    }
}
