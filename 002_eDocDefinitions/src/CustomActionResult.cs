using System;

namespace eDocDefinitions
{
    /// <summary>
    /// Результат выполнения действия
    /// </summary>
    public class CustomActionResult
    {
        /// <summary>
        /// Fields start at their defaults: Result at its zero value, ErrorMessage null.
        /// </summary>
        public CustomActionResType Result;
        public String ErrorMessage;
    }


}
