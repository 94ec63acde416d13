/*
 * Holds the program's settings as public fields that XmlSerializer writes to and reads from a
 * single XML file, beside run-time paths, version and licence state that are marked XmlIgnore and
 * never stored. LoadSettings is the entry point: it picks the folder, deserializes the file or
 * falls back to a fresh object, then sets the temporary folder and reads the licence, in that
 * order. SaveSettings writes the whole object back, and the recent templates travel inside it
 * through the RECENT element property. The remaining helpers build save-dialog filters, empty a
 * folder, re-apply a form's resources in a chosen UI language and turn the stored tenant and
 * client ids into SharePoint sign-in options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using eDocDefinitions;
using LorlevoServerUtilities;

namespace VeldeRen
{
  /// <summary>
  /// The program's settings, kept in one XML file (Settings.xml) under SettingsPath, and the
  /// licence state read at start.
  /// </summary>
  [XmlRoot("Settings")]
  public class csSettings
  {
    /// <summary>
    /// A const is not an instance member, so XmlSerializer never writes it into the file.
    /// </summary>
    public const string SettingsFileName = "Settings.xml";

    #region Settings kept in the settings file
    /// <summary>
    /// XmlSerializer builds the object with these initializers first, so any element missing from
    /// the file keeps the default shown here.
    /// </summary>
    public UILanguage CurrentLanguage = UILanguage.lngDefault;
    public ModeEnum Mode = ModeEnum.tmStandard;
    public bool TrialZoneEnabled;
    public bool DefineZones;

    public string FileFormat = "pdf";
    public string QuickPath = "";
    public string QuickScanPrefix = "Scan";
    public bool QuickScanPerPage;
    public bool QuickSaveToSp;
    public bool AutoName;

    public bool RunOCR;
    /// <summary>
    /// Computed on every construction, including the one the deserializer makes; a stored path in
    /// the file then replaces it.
    /// </summary>
    public string OCRDataPath = DefaultOCRDataPath();
    /// <summary>
    /// Stored as the enum value; OCRLanguage1 and OCRLanguage2 below only convert to and from
    /// names.
    /// </summary>
    public LorlevoLanguage OCRLanguageWL1 = LorlevoLanguage.wl_ENGLISH;
    public LorlevoLanguage OCRLanguageWL2 = LorlevoLanguage.wl_ENGLISH;
    public bool Optimization;
    public int OptimizationPercent = 50;
    public string DateOCRFormatInput = "dd.MM.yyyy";
    public string DateOCRFormatOutput = "yyyy-MM-dd";

    public bool DetectBarcode;
    public bool BarcodeSeparator;
    public bool RecognizeSeparator;
    public BarcodeAction BarcodeValueAction = BarcodeAction.baNoAction;
    public string BarcodeSharePointProperty = "";
    public ActionPageWithoutBarcode PageWithoutBarcode = ActionPageWithoutBarcode.apwbAddToPrevious;
    public List<Rectangle> BarcodeZones = new List<Rectangle>();

    public string InvoiceTicketsFolder = "";
    public string InvoiceTicketsCSV = "";
    public bool InvoiceTicketsUseRegion;
    public Rectangle InvoicesRecognitionRegion;
    public Rectangle TicketsRecognitionRegion;

    public bool UseFormsAuthentication;
    public CRMInstallationTypeEnum CRMType = CRMInstallationTypeEnum.OnPremises;
    public string CRMDiscoURL = "";
    public SharePointOnlineAuthenticationMode SharePointOnlineMode = SharePointOnlineAuthenticationMode.Modern;
    public string SharePointOnlineTenantId = "";
    public string SharePointOnlineClientId = "";

    public DriverSettings ScanDriverSettings = new DriverSettings();

    /// <summary>The recent zone templates (a RECENT element), kept in the settings file.</summary>
    [XmlElement("RECENT")]
    public XmlElement RecentTemplatesElement
    {
      // Returns the root of RecentTemplates, which is the empty RECENT element from
      // NewRecentTemplates when nothing was loaded, so there is always an element to write.
      get { return RecentTemplates.DocumentElement; }
      set
      {
        // Replaces the document made by the field initializer, so loaded templates do not pile
        // onto an earlier list.
        RecentTemplates = new XmlDocument();
        // The element handed in belongs to the deserializer's own document; ImportNode deep-copies
        // it, because XmlDocument refuses to append a node owned by another document.
        RecentTemplates.AppendChild(RecentTemplates.ImportNode(value, true));
      }
    }
    #endregion

    #region Not kept: paths, version and licence state
    /// <summary>
    /// These are filled by LoadSettings or at construction and are never read from the file.
    /// </summary>
    [XmlIgnore] public string SettingsPath;
    [XmlIgnore] public string TemporaryPath;
    /// <summary>
    /// Taken from the running assembly at construction, so it reflects the binary and not the
    /// settings file.
    /// </summary>
    [XmlIgnore] public string CurrentVersion = typeof(csSettings).Assembly.GetName().Version.ToString();
    [XmlIgnore] public XmlDocument RecentTemplates = NewRecentTemplates();
    [XmlIgnore] public List<string> SupportedSourceFormats = new List<string> { ".pdf", ".tif", ".tiff", ".jpg", ".jpeg", ".gif", ".bmp", ".png" };
    [XmlIgnore] public LicenseProduct Product = new LicenseProduct();
    /// <summary>
    /// Stays invalid until ReadLicense sets it during LoadSettings.
    /// </summary>
    [XmlIgnore] public LicState StateInfo = LicState.lsInvalid;
    [XmlIgnore] public bool IsSubscriptionLicenseAccessRestricted;
    [XmlIgnore] public string SubscriptionLicenseStatus = "";

    /// <summary>Name of the first OCR language (e.g. "ENGLISH"), kept as OCRLanguageWL1.</summary>
    [XmlIgnore]
    public string OCRLanguage1
    {
      // Only OCRLanguageWL1 reaches the file; this property converts through OCR.LanguageToString
      // and OCR.StringToLanguage.
      get { return OCR.LanguageToString(OCRLanguageWL1); }
      set { OCRLanguageWL1 = OCR.StringToLanguage(value); }
    }

    /// <summary>
    /// Same conversion for the second language, stored as OCRLanguageWL2.
    /// </summary>
    [XmlIgnore]
    public string OCRLanguage2
    {
      get { return OCR.LanguageToString(OCRLanguageWL2); }
      set { OCRLanguageWL2 = OCR.StringToLanguage(value); }
    }
    #endregion

    /// <summary>
    /// Reads the settings file of settingsPath (by default the "eDocStation" folder of the user's
    /// application data); without a readable file the defaults stay. The licence comes from the
    /// licence reader.
    /// </summary>
    public static csSettings LoadSettings(string settingsPath = null)
    {
      // Without a path, a folder under the user's application data is used.
      if (string.IsNullOrEmpty(settingsPath))
        settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "eDocStation");
      // CreateDirectory does nothing when the folder exists; it makes sure the licence reader and
      // later saves have a folder to work in.
      Directory.CreateDirectory(settingsPath);
      csSettings settings = null;
      string file = Path.Combine(settingsPath, SettingsFileName);
      if (File.Exists(file))
      {
        // XmlSerializer reports malformed or non-matching XML as InvalidOperationException;
        // catching it leaves settings null so the defaults are used, while other errors, such as a
        // locked file, reach the caller.
        try
        {
          using (FileStream fs = File.OpenRead(file))
            settings = (csSettings)new XmlSerializer(typeof(csSettings)).Deserialize(fs);
        }
        catch (InvalidOperationException)
        {
        }
      }
      // The paths are set after reading because they are XmlIgnore and would otherwise stay null.
      if (settings == null) settings = new csSettings();
      settings.SettingsPath = settingsPath;
      settings.TemporaryPath = Path.Combine(Path.GetTempPath(), "eDocStation");
      Directory.CreateDirectory(settings.TemporaryPath);
      // Runs last because the licence reader is given SettingsPath.
      settings.ReadLicense();
      return settings;
    }

    /// <summary>
    /// Checks in order: a passing product check gives active; otherwise a trial expiry date gives
    /// trial, or trial expired once that moment lies before the local time now; otherwise invalid.
    /// Product is replaced first so an earlier trial type does not linger.
    /// </summary>
    private void ReadLicense()
    {
      LicenseReader reader = new LicenseReader(SettingsPath);
      Product = new LicenseProduct();
      Product.AdditionalInfo = reader.AdditionalInfo ?? "";
      if (reader.Check("eDocStation"))
        StateInfo = LicState.lsVersionActive;
      else if (reader.TrialExpirationDate.HasValue)
      {
        Product.LicenseType = LorlevoLicType.wltTrial;
        Product.TrialExpirationDate = reader.TrialExpirationDate.Value;
        StateInfo = Product.TrialExpirationDate < DateTime.Now ? LicState.lsTrialExpired : LicState.lsTrial;
      }
      else
        StateInfo = LicState.lsInvalid;
    }

    /// <summary>
    /// Creates the folder again in case it was removed; File.Create truncates an existing file, and
    /// every field that is not XmlIgnore is written, RECENT included.
    /// </summary>
    public void SaveSettings()
    {
      Directory.CreateDirectory(SettingsPath);
      using (FileStream fs = File.Create(Path.Combine(SettingsPath, SettingsFileName)))
        new XmlSerializer(typeof(csSettings)).Serialize(fs, this);
    }

    /// <summary>The recent templates are part of the settings file.</summary>
    public void SaveRecentTemplates()
    {
      // Writes every setting, not only the templates, so other changed fields are saved too.
      SaveSettings();
    }

    private static XmlDocument NewRecentTemplates()
    {
      XmlDocument doc = new XmlDocument();
      doc.AppendChild(doc.CreateElement("RECENT"));
      return doc;
    }

    /// <summary>The tessdata folder of the installed tesseract, ending with a separator.</summary>
    private static string DefaultOCRDataPath()
    {
      // The environment variable is used unchanged when set. Otherwise the fallback is a tessdata
      // folder in the temp path, and each subfolder of the system tesseract folder that holds a
      // tessdata folder replaces it, so the last such folder listed wins.
      string path = Environment.GetEnvironmentVariable("TESSDATA_PREFIX");
      if (string.IsNullOrEmpty(path))
      {
        path = Path.Combine(Path.GetTempPath(), "tessdata");
        string root = "/usr/share/tesseract-ocr";
        if (Directory.Exists(root))
          foreach (string dir in Directory.GetDirectories(root))
            if (Directory.Exists(Path.Combine(dir, "tessdata")))
              path = Path.Combine(dir, "tessdata");
      }
      // Appends the platform separator only when it is missing, so "/x/tessdata" becomes
      // "/x/tessdata/" and "/x/tessdata/" stays as it is.
      return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
    }

    #region File formats
    /// <summary>The formats the program saves to, as file extensions without the dot.</summary>
    public List<string> GetAllFileFormats()
    {
      // A new list on each call, so a caller may change it freely.
      return new List<string> { "pdf", "tif", "jpg", "png" };
    }

    /// <summary>The save dialog's filter for one format, e.g. "PDF files (*.pdf)|*.pdf".</summary>
    public string FileFilterForFormatForSave(string format)
    {
      // The format is lowercased, so "PDF" matches the pdf case; an unknown "bmp" gives "BMP files
      // (*.bmp)|*.bmp".
      switch (format.ToLower())
      {
        case "pdf": return "PDF files (*.pdf)|*.pdf";
        case "tif": return "TIFF images (*.tif)|*.tif;*.tiff";
        case "jpg": return "JPEG images (*.jpg)|*.jpg;*.jpeg";
        case "png": return "PNG images (*.png)|*.png";
        default: return format.ToUpper() + " files (*." + format.ToLower() + ")|*." + format.ToLower();
      }
    }
    #endregion

    /// <summary>Deletes every file and folder inside path; files in use stay.</summary>
    public void ClearTemporaryFiles(string path)
    {
      // A null, empty or missing path does nothing.
      if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return;
      // Files are deleted first, then subfolders recursively. Lock and permission errors are
      // swallowed per entry, so one busy file does not stop the others from being removed.
      foreach (string file in Directory.GetFiles(path))
      {
        try { File.Delete(file); }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
      }
      foreach (string dir in Directory.GetDirectories(path))
      {
        try { Directory.Delete(dir, true); }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
      }
    }

    #region UI language
    /// <summary>
    /// Maps each language to a neutral culture; lngDefault and any unlisted value give the
    /// invariant culture, which uses the neutral resources.
    /// </summary>
    private static CultureInfo CultureOf(UILanguage lang)
    {
      switch (lang)
      {
        case UILanguage.lngArabic: return new CultureInfo("ar");
        case UILanguage.lngCzech: return new CultureInfo("cs");
        case UILanguage.lngEnglish: return new CultureInfo("en");
        case UILanguage.lngGerman: return new CultureInfo("de");
        case UILanguage.lngHebrew: return new CultureInfo("he");
        case UILanguage.lngRussian: return new CultureInfo("ru");
        default: return CultureInfo.InvariantCulture;
      }
    }

    /// <summary>
    /// Re-applies the resources of formType to form and all its controls in the language lang.
    /// Only the neutral resources ship, so every language falls back to them.
    /// </summary>
    public void SwitchUILanguage(Control form, Type formType, UILanguage lang)
    {
      // ApplyResources with no culture argument looks up CurrentUICulture, so the culture must be
      // set before the resources are applied.
      Thread.CurrentThread.CurrentUICulture = CultureOf(lang);
      ComponentResourceManager resources = new ComponentResourceManager(formType);
      // "$this" is the key the designer uses for the form's own properties.
      resources.ApplyResources(form, "$this");
      applyResources(resources, form.Controls);
    }

    /// <summary>
    /// Walks the control tree depth-first, using each control's Name as its resource key;
    /// properties without an entry are left unchanged.
    /// </summary>
    public void applyResources(ComponentResourceManager resources, Control.ControlCollection controls)
    {
      foreach (Control ctrl in controls)
      {
        resources.ApplyResources(ctrl, ctrl.Name);
        applyResources(resources, ctrl.Controls);
      }
    }
    #endregion

    public SharePointAuthenticationOptions CreateSharePointAuthenticationOptions(bool isSpOnline)
    {
      SharePointAuthenticationOptions options = new SharePointAuthenticationOptions();
      options.OnlineAuthenticationMode = SharePointOnlineMode;
      // An app registration counts as configured only when both the tenant id and the client id
      // are non-empty.
      options.CustomerAppRegistrationConfigured = !string.IsNullOrEmpty(SharePointOnlineTenantId) && !string.IsNullOrEmpty(SharePointOnlineClientId);
      options.CustomerAppRegistrationRequiredMessage = "SharePoint Online sign-in needs the Tenant ID and Client ID of your app registration in the settings.";
      return options;
    }
  }
}
