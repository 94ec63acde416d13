/*
 * UI language choices; lngDefault is zero, so an unset value means default.
 */
namespace VeldeRen
{
    public enum UILanguage
    {
      lngDefault,
      lngArabic,
      lngCzech,
      lngEnglish,
      lngGerman,
      lngHebrew,
      lngRussian,
    }
}
