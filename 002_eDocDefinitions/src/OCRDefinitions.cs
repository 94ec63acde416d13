/*
 * Defines serializable OCR word boxes, a holder for recognition results, and static converters
 * between the LorlevoLanguage enum, upper-case language names such as "RUSSIAN" and short
 * lowercase codes such as "rus". LanguageToString and StringToLanguage convert between the enum
 * and names. GetLanguageName turns the enum into a code, and FileNameToLanguage turns a file name
 * that starts with such a code back into a name. supportedLanguages lists the 60 names that
 * LanguageToString can return. Each converter falls back to English for input it does not
 * recognise, except FileNameToLanguage, which returns "UNKNOWN".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace eDocDefinitions
{
    /// <summary>
    /// Отдельное слово, выделенное при ОКР
    /// </summary>
    [DataContract]
    public class OCRWord
    {
        /// <summary>
        /// Same as old JSON-names
        /// </summary>
        [DataMember]
        public float Top;
        /// <summary>
        /// With [DataMember] and no Name given, the serialized key is the field name itself, so
        /// renaming Top, Bottom, Left, Right or Text changes the stored format and stops earlier
        /// serialized data from reading back into these fields.
        /// </summary>
        [DataMember]
        public float Bottom;
        /// <summary>
        /// No Order is set on these members, so DataContractSerializer writes them alphabetically
        /// (Bottom, Left, Right, Text, Top) rather than in declaration order.
        /// </summary>
        [DataMember]
        public float Left;
        /// <summary>
        /// The edges are plain floats with no unit or origin fixed in this class, so the writer and
        /// reader of the serialized data must agree on them.
        /// </summary>
        [DataMember]
        public float Right;
        /// <summary>
        /// If there are two languages
        /// </summary>
        [DataMember]
        public String Text;
    }

    /// <summary>
    /// Результат ОКР
    /// </summary>
    public class OCRResult
    {
        /// <summary>
        /// Основной язык распознавания
        /// </summary>
        public LorlevoLanguage Language1;
        /// <summary>
        /// Обычно не используется
        /// </summary>
        public LorlevoLanguage Language2;
        /// <summary>
        /// Распознанный текст
        /// </summary>
        public List<OCRWord> words = null;

        /// <summary>
        /// Распознанный текст второй
        /// </summary>
        public List<OCRWord> secondwords = null;
        /// <summary>
        /// Итоговый распознанный текст - отдельными словами
        /// </summary>
        public String Text = "";
        /// <summary>
        /// Уверенность компонента, к сожлению никак не используется
        /// </summary>
        public float Confidence = 0;
    }

    /// <summary>
    /// Класс для статических вспомогательных функций ОКР - перевод языка в строку
    /// </summary>
    public class OCR
    {
        /// <summary>
        /// Список поддерживаемых для распознавания языков
        /// </summary>
        public static string[] supportedLanguages = new string[]
        {
            "ENGLISH",
            "AFRICAANS",
            "ALBANIAN",
            "ARABIC",
            "AZERBAIJANI",
            "BASQUE",
            "BELARUSIAN",
            "BENGALI",
            "BULGARIAN",
            "BURMESE",
            "CATALAN",
            "CHEROKEE",
            "CHINESE_SIMPLIFIED",
            "CHINESE_TRADITIONAL",
            "CROATIAN",
            "CZECH",
            "DANISH",
            "DUTCH",
            "ESPERANTO",
            "ESTONIAN",
            "FINNISH",
            "FRANKISH",
            "FRENCH",
            "GALICIAN",
            "GERMAN",
            "GREEK",
            "HEBREW",
            "HINDI",
            "HUNGARIAN",
            "ICELANDIC",
            "INDONESIAN",
            "ITALIAN",
            "JAPANESE",
            "KANNADA",
            "KOREAN",
            "LATVIAN",
            "LITHUANIAN",
            "MACEDONIAN",
            "MALAY",
            "MALAYALAM",
            "MALTESE",
            "NORWEGIAN",
            "POLISH",
            "PORTUGUESE",
            "ROMANIAN",
            "RUSSIAN",
            "SERBIAN",
            "SLOVAKIAN",
            "SLOVENIAN",
            "SPANISH",
            "SWAHILI",
            "SWEDISH",
            "TAGALOG",
            "TAMIL",
            "TELUGU",
            "THAI",
            "TURKISH",
            "UKRAINIAN",
            "VIETNAMESE",
            "PERSIAN"
        };
        /// <summary>
        /// Maps an enum value to its upper-case name from supportedLanguages; the string is exactly
        /// what StringToLanguage expects, so StringToLanguage(LanguageToString(x)) returns x for
        /// each listed language and for wl_ENGLISH. A new LorlevoLanguage member needs a case here,
        /// in StringToLanguage, GetLanguageName and FileNameToLanguage, plus an entry in
        /// supportedLanguages; otherwise this method turns it into "ENGLISH".
        /// </summary>
        public static string LanguageToString(LorlevoLanguage lang)
        {
            // Case order carries no meaning in a switch and differs between the four converters
            // (HEBREW comes after HUNGARIAN here but after CATALAN in GetLanguageName), so compare
            // them by value, not by position.
            switch (lang)
            {
                // The two Chinese variants keep an underscore inside the name, and the same
                // spelling must appear in supportedLanguages and StringToLanguage for the round
                // trip to hold.
                case LorlevoLanguage.wl_CHINESE_SIMPLIFIED: return "CHINESE_SIMPLIFIED";
                case LorlevoLanguage.wl_CHINESE_TRADITIONAL: return "CHINESE_TRADITIONAL";
                case LorlevoLanguage.wl_CZECH: return "CZECH";
                case LorlevoLanguage.wl_DANISH: return "DANISH";
                case LorlevoLanguage.wl_DUTCH: return "DUTCH";
                case LorlevoLanguage.wl_FINNISH: return "FINNISH";
                case LorlevoLanguage.wl_FRENCH: return "FRENCH";
                case LorlevoLanguage.wl_GERMAN: return "GERMAN";
                case LorlevoLanguage.wl_GREEK: return "GREEK";
                case LorlevoLanguage.wl_HUNGARIAN: return "HUNGARIAN";
                case LorlevoLanguage.wl_HEBREW: return "HEBREW";
                case LorlevoLanguage.wl_ITALIAN: return "ITALIAN";
                case LorlevoLanguage.wl_JAPANESE: return "JAPANESE";
                case LorlevoLanguage.wl_KOREAN: return "KOREAN";
                case LorlevoLanguage.wl_NORWEGIAN: return "NORWEGIAN";
                case LorlevoLanguage.wl_POLISH: return "POLISH";
                case LorlevoLanguage.wl_PORTUGUESE: return "PORTUGUESE";
                case LorlevoLanguage.wl_RUSSIAN: return "RUSSIAN";
                case LorlevoLanguage.wl_SPANISH: return "SPANISH";
                case LorlevoLanguage.wl_SWEDISH: return "SWEDISH";
                case LorlevoLanguage.wl_TURKISH: return "TURKISH";
                case LorlevoLanguage.wl_INDONESIAN: return "INDONESIAN";
                case LorlevoLanguage.wl_ROMANIAN: return "ROMANIAN";
                case LorlevoLanguage.wl_SLOVENIAN: return "SLOVENIAN";
                case LorlevoLanguage.wl_SERBIAN: return "SERBIAN";
                case LorlevoLanguage.wl_TAGALOG: return "TAGALOG";
                case LorlevoLanguage.wl_VIETNAMESE: return "VIETNAMESE";
                case LorlevoLanguage.wl_UKRAINIAN: return "UKRAINIAN";
                // SLOVAKIAN is the spelling used in all three name tables; StringToLanguage
                // accepts only this form, so "SLOVAK" would fall to the English default.
                case LorlevoLanguage.wl_SLOVAKIAN: return "SLOVAKIAN";
                case LorlevoLanguage.wl_BULGARIAN: return "BULGARIAN";
                case LorlevoLanguage.wl_LATVIAN: return "LATVIAN";
                case LorlevoLanguage.wl_LITHUANIAN: return "LITHUANIAN";
                case LorlevoLanguage.wl_CATALAN: return "CATALAN";
                case LorlevoLanguage.wl_ARABIC: return "ARABIC";
                case LorlevoLanguage.wl_AFRICAANS: return "AFRICAANS";
                case LorlevoLanguage.wl_ALBANIAN: return "ALBANIAN";
                case LorlevoLanguage.wl_AZERBAIJANI: return "AZERBAIJANI";
                case LorlevoLanguage.wl_BASQUE: return "BASQUE";
                case LorlevoLanguage.wl_BELARUSIAN: return "BELARUSIAN";
                case LorlevoLanguage.wl_BENGALI: return "BENGALI";
                case LorlevoLanguage.wl_CHEROKEE: return "CHEROKEE";
                case LorlevoLanguage.wl_CROATIAN: return "CROATIAN";
                case LorlevoLanguage.wl_ESPERANTO: return "ESPERANTO";
                case LorlevoLanguage.wl_ESTONIAN: return "ESTONIAN";
                case LorlevoLanguage.wl_FRANKISH: return "FRANKISH";
                case LorlevoLanguage.wl_GALICIAN: return "GALICIAN";
                case LorlevoLanguage.wl_HINDI: return "HINDI";
                case LorlevoLanguage.wl_ICELANDIC: return "ICELANDIC";
                case LorlevoLanguage.wl_KANNADA: return "KANNADA";
                case LorlevoLanguage.wl_MACEDONIAN: return "MACEDONIAN";
                case LorlevoLanguage.wl_MALAY: return "MALAY";
                case LorlevoLanguage.wl_MALAYALAM: return "MALAYALAM";
                case LorlevoLanguage.wl_MALTESE: return "MALTESE";
                case LorlevoLanguage.wl_SWAHILI: return "SWAHILI";
                case LorlevoLanguage.wl_TAMIL: return "TAMIL";
                case LorlevoLanguage.wl_TELUGU: return "TELUGU";
                case LorlevoLanguage.wl_THAI: return "THAI";
                case LorlevoLanguage.wl_PERSIAN: return "PERSIAN";
                case LorlevoLanguage.wl_BURMESE: return "BURMESE";
                // wl_ENGLISH has no case of its own and lands here, as does any value outside the
                // listed members, such as an integer cast to LorlevoLanguage that names no member;
                // all of them yield "ENGLISH".
                default: return "ENGLISH";
            }
        }
        /// <summary>
        /// Converts a language name back to the enum. The input is upper-cased before matching, so
        /// "Russian" and "RUSSIAN" both give wl_RUSSIAN. A null langName throws
        /// NullReferenceException at ToUpper before any matching.
        /// </summary>
        public static LorlevoLanguage StringToLanguage(string langName)
        {
            // Only exact names match after upper-casing: surrounding spaces, or a short code such
            // as "rus", are not recognised and fall to the English default.
            switch (langName.ToUpper())
            {
                // Accepts the same spellings LanguageToString produces, underscore forms included,
                // so names read from supportedLanguages always resolve to their own member.
                case "CHINESE_SIMPLIFIED": return LorlevoLanguage.wl_CHINESE_SIMPLIFIED;
                case "CHINESE_TRADITIONAL": return LorlevoLanguage.wl_CHINESE_TRADITIONAL;
                case "CZECH": return LorlevoLanguage.wl_CZECH;
                case "DANISH": return LorlevoLanguage.wl_DANISH;
                case "DUTCH": return LorlevoLanguage.wl_DUTCH;
                case "FINNISH": return LorlevoLanguage.wl_FINNISH;
                case "FRENCH": return LorlevoLanguage.wl_FRENCH;
                case "GERMAN": return LorlevoLanguage.wl_GERMAN;
                case "GREEK": return LorlevoLanguage.wl_GREEK;
                case "HUNGARIAN": return LorlevoLanguage.wl_HUNGARIAN;
                case "HEBREW": return LorlevoLanguage.wl_HEBREW;
                case "ITALIAN": return LorlevoLanguage.wl_ITALIAN;
                case "JAPANESE": return LorlevoLanguage.wl_JAPANESE;
                case "KOREAN": return LorlevoLanguage.wl_KOREAN;
                case "NORWEGIAN": return LorlevoLanguage.wl_NORWEGIAN;
                case "POLISH": return LorlevoLanguage.wl_POLISH;
                case "PORTUGUESE": return LorlevoLanguage.wl_PORTUGUESE;
                case "RUSSIAN": return LorlevoLanguage.wl_RUSSIAN;
                case "SPANISH": return LorlevoLanguage.wl_SPANISH;
                case "SWEDISH": return LorlevoLanguage.wl_SWEDISH;
                case "TURKISH": return LorlevoLanguage.wl_TURKISH;
                case "INDONESIAN": return LorlevoLanguage.wl_INDONESIAN;
                case "ROMANIAN": return LorlevoLanguage.wl_ROMANIAN;
                case "SLOVENIAN": return LorlevoLanguage.wl_SLOVENIAN;
                case "SERBIAN": return LorlevoLanguage.wl_SERBIAN;
                case "TAGALOG": return LorlevoLanguage.wl_TAGALOG;
                case "VIETNAMESE": return LorlevoLanguage.wl_VIETNAMESE;
                case "UKRAINIAN": return LorlevoLanguage.wl_UKRAINIAN;
                case "SLOVAKIAN": return LorlevoLanguage.wl_SLOVAKIAN;
                case "BULGARIAN": return LorlevoLanguage.wl_BULGARIAN;
                case "LATVIAN": return LorlevoLanguage.wl_LATVIAN;
                case "LITHUANIAN": return LorlevoLanguage.wl_LITHUANIAN;
                case "CATALAN": return LorlevoLanguage.wl_CATALAN;
                case "ARABIC": return LorlevoLanguage.wl_ARABIC;
                case "AFRICAANS": return LorlevoLanguage.wl_AFRICAANS;
                case "ALBANIAN": return LorlevoLanguage.wl_ALBANIAN;
                case "AZERBAIJANI": return LorlevoLanguage.wl_AZERBAIJANI;
                case "BASQUE": return LorlevoLanguage.wl_BASQUE;
                case "BELARUSIAN": return LorlevoLanguage.wl_BELARUSIAN;
                case "BENGALI": return LorlevoLanguage.wl_BENGALI;
                case "CHEROKEE": return LorlevoLanguage.wl_CHEROKEE;
                case "CROATIAN": return LorlevoLanguage.wl_CROATIAN;
                case "ESPERANTO": return LorlevoLanguage.wl_ESPERANTO;
                case "ESTONIAN": return LorlevoLanguage.wl_ESTONIAN;
                case "FRANKISH": return LorlevoLanguage.wl_FRANKISH;
                case "GALICIAN": return LorlevoLanguage.wl_GALICIAN;
                case "HINDI": return LorlevoLanguage.wl_HINDI;
                case "ICELANDIC": return LorlevoLanguage.wl_ICELANDIC;
                case "KANNADA": return LorlevoLanguage.wl_KANNADA;
                case "MACEDONIAN": return LorlevoLanguage.wl_MACEDONIAN;
                case "MALAY": return LorlevoLanguage.wl_MALAY;
                case "MALAYALAM": return LorlevoLanguage.wl_MALAYALAM;
                case "MALTESE": return LorlevoLanguage.wl_MALTESE;
                case "SWAHILI": return LorlevoLanguage.wl_SWAHILI;
                case "TAMIL": return LorlevoLanguage.wl_TAMIL;
                case "TELUGU": return LorlevoLanguage.wl_TELUGU;
                case "THAI": return LorlevoLanguage.wl_THAI;
                case "PERSIAN": return LorlevoLanguage.wl_PERSIAN;
                case "BURMESE": return LorlevoLanguage.wl_BURMESE;
                // Anything unmatched, including "ENGLISH", an empty string and the "UNKNOWN" that
                // FileNameToLanguage returns, becomes wl_ENGLISH, so the result alone does not
                // tell an unknown name from English.
                default: return LorlevoLanguage.wl_ENGLISH;
            }

        }

        /// <summary>
        /// Derives a language name from a file name whose part before the first dot is a short
        /// code, e.g. "rus.dat" -&gt; "rus" -&gt; "RUSSIAN". It works on a bare file name: for
        /// C:\data\rus.dat the text before the dot is "c:\data\rus", which matches nothing and
        /// yields "UNKNOWN". A null argument throws at IndexOf.
        /// </summary>
        public static String FileNameToLanguage(string sFileName)
        {
            // IndexOf finds the first dot, so everything from it onward is dropped: "chi_sim.a.b"
            // keeps only "chi_sim".
            int dotpos = sFileName.IndexOf(".");
            // A dot at index 0 is not treated as a separator, so ".rus" stays whole and ends up
            // "UNKNOWN". A name with no dot (IndexOf gives -1) is used as is, so a plain "rus"
            // also works.
            if (dotpos > 0) 
                sFileName = sFileName.Substring(0, dotpos);
            // Lower-casing after the cut makes matching ignore case: "RUS.DAT" becomes "rus".
            sFileName = sFileName.ToLower();
            switch (sFileName)
            {
                // English needs its own case here because this method falls back to "UNKNOWN";
                // without it "eng" would not be recognised.
                case "eng": return "ENGLISH";
                // Codes containing an underscore match as a whole, since only the dot splits the
                // name.
                case "chi_tra":return "CHINESE_TRADITIONAL";
                case "chi_sim": return "CHINESE_SIMPLIFIED";
                case "ces": return "CZECH";
                case "dan": return "DANISH";
                case "nld": return "DUTCH";
                case "fin": return "FINNISH";
                case "fra": return "FRENCH";
                case "deu": return "GERMAN";
                case "ell": return "GREEK";
                case "hun": return "HUNGARIAN";
                case "ita": return "ITALIAN";
                case "jpn": return "JAPANESE";
                case "kor": return "KOREAN";
                case "nor": return "NORWEGIAN";
                case "pol": return "POLISH";
                case "por": return "PORTUGUESE";
                case "rus": return "RUSSIAN";
                case "spa": return "SPANISH";
                case "swe": return "SWEDISH";
                case "tur": return "TURKISH";
                case "ind": return "INDONESIAN";
                case "ron": return "ROMANIAN";
                case "slv": return "SLOVENIAN";
                case "srp": return "SERBIAN";
                case "tgl": return "TAGALOG";
                case "vie": return "VIETNAMESE";
                case "ukr": return "UKRAINIAN";
                case "slk": return "SLOVAKIAN";
                case "bul": return "BULGARIAN";
                case "lav": return "LATVIAN";
                case "lit": return "LITHUANIAN";
                case "cat": return "CATALAN";
                // The names returned are the same upper-case spellings LanguageToString uses, so
                // passing the result to StringToLanguage gives the enum: "heb" gives "HEBREW",
                // then wl_HEBREW.
                case "heb": return "HEBREW";
                case "ara": return "ARABIC";
                case "afr": return "AFRICAANS";
                case "sqi": return "ALBANIAN";
                case "aze": return "AZERBAIJANI";
                case "eus": return "BASQUE";
                case "bel": return "BELARUSIAN";
                case "ben": return "BENGALI";
                case "chr": return "CHEROKEE";
                case "hrv": return "CROATIAN";
                case "epo": return "ESPERANTO";
                case "est": return "ESTONIAN";
                case "frk": return "FRANKISH";
                case "glg": return "GALICIAN";
                case "hin": return "HINDI";
                case "isl": return "ICELANDIC";
                case "kan": return "KANNADA";
                case "mkd": return "MACEDONIAN";
                case "msa": return "MALAY";
                case "mal": return "MALAYALAM";
                case "mlt": return "MALTESE";
                case "swa": return "SWAHILI";
                case "tam": return "TAMIL";
                case "tel": return "TELUGU";
                case "tha": return "THAI";
                case "fas": return "PERSIAN";
                case "mya": return "BURMESE";
                // Unrecognised codes return "UNKNOWN", which is not one of the supportedLanguages
                // names; StringToLanguage maps it to wl_ENGLISH.
                default: return "UNKNOWN";
            }
        }

        /// <summary>
        /// Gives the short lowercase code for a language, reading FileNameToLanguage's table the
        /// other way. For every enum value, FileNameToLanguage(GetLanguageName(x)) equals
        /// LanguageToString(x), e.g. wl_GREEK -&gt; "ell" -&gt; "GREEK". English is covered through
        /// the two defaults, "eng" and "ENGLISH".
        /// </summary>
        public static String GetLanguageName(LorlevoLanguage lang)
        {
            switch (lang)
            {
                // Underscore codes are returned as single tokens, matching the whole-string cases
                // in FileNameToLanguage, which splits only at a dot.
                case LorlevoLanguage.wl_CHINESE_SIMPLIFIED: return "chi_sim";
                case LorlevoLanguage.wl_CHINESE_TRADITIONAL: return "chi_tra";
                case LorlevoLanguage.wl_CZECH: return "ces";
                case LorlevoLanguage.wl_DANISH: return "dan";
                case LorlevoLanguage.wl_DUTCH: return "nld";
                case LorlevoLanguage.wl_FINNISH: return "fin";
                case LorlevoLanguage.wl_FRENCH: return "fra";
                case LorlevoLanguage.wl_GERMAN: return "deu";
                case LorlevoLanguage.wl_GREEK: return "ell";
                case LorlevoLanguage.wl_HUNGARIAN: return "hun";
                case LorlevoLanguage.wl_ITALIAN: return "ita";
                case LorlevoLanguage.wl_JAPANESE: return "jpn";
                case LorlevoLanguage.wl_KOREAN: return "kor";
                case LorlevoLanguage.wl_NORWEGIAN: return "nor";
                case LorlevoLanguage.wl_POLISH: return "pol";
                case LorlevoLanguage.wl_PORTUGUESE: return "por";
                case LorlevoLanguage.wl_RUSSIAN: return "rus";
                case LorlevoLanguage.wl_SPANISH: return "spa";
                case LorlevoLanguage.wl_SWEDISH: return "swe";
                case LorlevoLanguage.wl_TURKISH: return "tur";
                case LorlevoLanguage.wl_INDONESIAN: return "ind";
                case LorlevoLanguage.wl_ROMANIAN: return "ron";
                case LorlevoLanguage.wl_SLOVENIAN: return "slv";
                case LorlevoLanguage.wl_SERBIAN: return "srp";
                case LorlevoLanguage.wl_TAGALOG: return "tgl";
                case LorlevoLanguage.wl_VIETNAMESE: return "vie";
                case LorlevoLanguage.wl_UKRAINIAN: return "ukr";
                case LorlevoLanguage.wl_SLOVAKIAN: return "slk";
                case LorlevoLanguage.wl_BULGARIAN: return "bul";
                case LorlevoLanguage.wl_LATVIAN: return "lav";
                case LorlevoLanguage.wl_LITHUANIAN: return "lit";
                case LorlevoLanguage.wl_CATALAN: return "cat";
                case LorlevoLanguage.wl_HEBREW: return "heb";
                case LorlevoLanguage.wl_ARABIC: return "ara";
                case LorlevoLanguage.wl_AFRICAANS: return "afr";
                case LorlevoLanguage.wl_ALBANIAN: return "sqi";
                case LorlevoLanguage.wl_AZERBAIJANI: return "aze";
                case LorlevoLanguage.wl_BASQUE: return "eus";
                case LorlevoLanguage.wl_BELARUSIAN: return "bel";
                case LorlevoLanguage.wl_BENGALI: return "ben";
                case LorlevoLanguage.wl_CHEROKEE: return "chr";
                case LorlevoLanguage.wl_CROATIAN: return "hrv";
                case LorlevoLanguage.wl_ESPERANTO: return "epo";
                case LorlevoLanguage.wl_ESTONIAN: return "est";
                case LorlevoLanguage.wl_FRANKISH: return "frk";
                case LorlevoLanguage.wl_GALICIAN: return "glg";
                case LorlevoLanguage.wl_HINDI: return "hin";
                case LorlevoLanguage.wl_ICELANDIC: return "isl";
                case LorlevoLanguage.wl_KANNADA: return "kan";
                case LorlevoLanguage.wl_MACEDONIAN: return "mkd";
                case LorlevoLanguage.wl_MALAY: return "msa";
                case LorlevoLanguage.wl_MALAYALAM: return "mal";
                case LorlevoLanguage.wl_MALTESE: return "mlt";
                case LorlevoLanguage.wl_SWAHILI: return "swa";
                case LorlevoLanguage.wl_TAMIL: return "tam";
                case LorlevoLanguage.wl_TELUGU: return "tel";
                case LorlevoLanguage.wl_THAI: return "tha";
                case LorlevoLanguage.wl_PERSIAN: return "fas";
                case LorlevoLanguage.wl_BURMESE: return "mya";
                // wl_ENGLISH and any unlisted value return "eng", which FileNameToLanguage maps
                // back to "ENGLISH", so the fallback keeps the round trip intact.
                default: return "eng";
            }
        }
    }

}
