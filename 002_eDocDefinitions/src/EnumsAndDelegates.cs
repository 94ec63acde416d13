/*
 * Declares shared enumerations and delegate signatures and holds no logic. Only ScanColor sets
 * explicit values, so every other member's underlying int is its position, counting from 0.
 */
using System;

namespace eDocDefinitions
{
    /// <summary>
    /// The members are numbered 0, 1 and 2 in order, so a default-initialised UIItemState is
    /// uiVisible.
    /// </summary>
    public enum UIItemState { uiVisible, uiHidden, uiDisabled }
    public enum AuthenticationType
    {
        atNoAuthentication, atClaimsAuthentication, atTemporaryUserCredentials, atDefaultCredentials, atUserCredentials, atFormsAuthentication
    }

    /// <summary>
    /// A handler of this type receives the AuthenticationType in use and must return a string.
    /// </summary>
    public delegate string AuthenticationCompleted(AuthenticationType authType);

    public delegate void DocumentSavedToSharePoint(Guid docId, string folderName, ExternalPropertiesCollection docProperties);

    public enum BarcodeAction { baNoAction, baSaveToSharePoint }

    /// <summary>
    /// Values follow declaration order, so wl_ENGLISH is 5. Inserting or reordering entries shifts
    /// the int value of every later member, so append new languages at the end if values are
    /// stored.
    /// </summary>
    public enum LorlevoLanguage
    {
        wl_CHINESE_SIMPLIFIED, wl_CHINESE_TRADITIONAL, wl_CZECH, wl_DANISH, wl_DUTCH,
        wl_ENGLISH, wl_FINNISH, wl_FRENCH, wl_GERMAN, wl_GREEK, wl_HUNGARIAN, wl_ITALIAN,
        wl_JAPANESE, wl_KOREAN, wl_NORWEGIAN, wl_POLISH, wl_PORTUGUESE, wl_RUSSIAN,
        wl_SPANISH, wl_SWEDISH, wl_TURKISH, wl_INDONESIAN, wl_ROMANIAN, wl_SLOVENIAN,
        wl_SERBIAN, wl_TAGALOG, wl_VIETNAMESE, wl_UKRAINIAN, wl_SLOVAKIAN, wl_BULGARIAN,
        wl_LATVIAN, wl_LITHUANIAN, wl_CATALAN, wl_HEBREW, wl_ARABIC, wl_AFRICAANS,
        wl_ALBANIAN, wl_AZERBAIJANI, wl_BASQUE, wl_BELARUSIAN, wl_BENGALI, wl_CHEROKEE,
        wl_CROATIAN, wl_ESPERANTO, wl_ESTONIAN,	wl_FRANKISH, wl_GALICIAN, wl_HINDI,
        wl_ICELANDIC, wl_KANNADA, wl_MACEDONIAN, wl_MALAY, wl_MALAYALAM, wl_MALTESE, wl_SWAHILI,
        wl_TAMIL, wl_TELUGU, wl_THAI, wl_PERSIAN, wl_BURMESE
    }

    public enum ZonalPropertiesSource { zpNone, zpSharePoint, zpCustom, zpCRM }

    public enum PropertyType { ptString, ptNumber, ptDate, ptURL, ptLookup, ptChoice, ptBool }

    public enum PropertyDestination { pdCommon, pdSharePoint, pdCRM, pdOutputOnly }

    public enum InvoiceTicketType { None, Invoice, Ticket }

    public enum ActionItemState { aiDefault, aiTrue, aiFalse }

    public enum CustomActionResType { rtOK, rtError, rtSaveToSP }

    /// <summary>
    /// A handler receives the sender plus a current value and a total, and works out any percentage
    /// itself.
    /// </summary>
    public delegate void EventProgress(object sender, int progressValue, int totalValue);

    public enum ZoneTemplateSource { UserSettings, SPSSettings, SiteSettings }

    public enum ZoneStateEnum { ZoneStateNormal, ZoneStateAnchor, ZoneStateMixed }

    public enum SeparatorState { ssUndefined, ssRegularPage, ssSeparator, CoverPage }

    public enum ScanSource { ssFlatbed, ssFeeder }

    /// <summary>
    /// The values are set explicitly and 3 is skipped, so BlackWhite is 4. Auto is 0 and is
    /// therefore the default value.
    /// </summary>
    public enum ScanColor { Auto = 0, Color = 1, Gray = 2, BlackWhite = 4 }

    public enum ScanProcessType { sptNew, sptAddPage }

    public enum ScanProtocolType { spTWAIN, spWIA }

    public enum ProcessSource { poScan, poFile }

    public enum ProcessLaunchMode { pcStandAlone, pcExternal }

    public enum SPNodeType { ntSite, ntLibrary, ntFolder, ntFavorite }
}
