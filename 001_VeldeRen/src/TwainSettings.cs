/*
 * Keeps the TWAIN source settings in an XML file: Load reads the file, or falls back to defaults,
 * and records its path on the result, so that Save writes the fields back there.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace VeldeRen
{
  /// <summary>
  /// The TWAIN source's own settings as last used, kept in the XML file FilePath.
  /// </summary>
  public class TwainSettings
  {
    public bool ShowParametersDialog;
    public int Dpi;
    public bool Duplex;
    public int ColorMode;
    public bool Feeder;

    /// <summary>
    /// Left out of the XML and set by Load, so Save needs it set first.
    /// </summary>
    [XmlIgnore]
    public string FilePath;

    public static TwainSettings Load(string filePath)
    {
      TwainSettings settings = null;
      if (File.Exists(filePath))
      {
        try
        {
          using (FileStream fs = File.OpenRead(filePath))
            settings = (TwainSettings)new XmlSerializer(typeof(TwainSettings)).Deserialize(fs);
        }
        catch (InvalidOperationException)
        {
        }
      }
      // A missing file or XML the serializer rejects gives defaults (false, zero) instead of an
      // error.
      if (settings == null) settings = new TwainSettings();
      settings.FilePath = filePath;
      return settings;
    }

    public void Save()
    {
      using (FileStream fs = File.Create(FilePath))
        new XmlSerializer(typeof(TwainSettings)).Serialize(fs, this);
    }
  }
}
