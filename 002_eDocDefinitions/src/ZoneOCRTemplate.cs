using System.Collections.Generic;

namespace eDocDefinitions
{
    /// <summary>
    /// Определяет свойства каждого отдельного шаблона
    /// </summary>
    public class TemplateDefinition
    {
        /// <summary>
        /// Отображаемое имя шаблона
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Описание шаблона
        /// </summary>
        public string Comment { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Repeats the category of the containing ZoneOCRTemplates; nothing here keeps the two in
        /// step.
        /// </summary>
        public ZoneTemplateSource Category { get; set; }
    }
    /// <summary>
    /// Совокупность ZoneOCR шаблонов, отнесенных к одной категории доверия
    /// </summary>
    public class ZoneOCRTemplates
    {
        public ZoneTemplateSource Category { get; set; }
        /// <summary>
        /// Created empty for each instance, but the public field can be replaced or set to null.
        /// </summary>
        public List<TemplateDefinition> Templates = new List<TemplateDefinition>();
    }
}
