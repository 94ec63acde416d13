/*
 * Unit tests of the shared definitions: the OCR language mappings between enum values, names and
 * file names, including their fall-backs. They also cover case-insensitive lookup-or-add in
 * ExternalPropertiesCollection, URL joining in SPNodeData.FullURL, and deletion of a page's image
 * files by PageObject.Clear.
 */
using System;
using System.IO;
using eDocDefinitions;
using Xunit;

namespace eDocStation.Tests
{
    public class DefinitionsTests
    {
        [Fact]
        public void LanguageMappingsRoundTripAndFallBack()
        {
            // For every enum value, name → enum → name must give the same name, and so must
            // language → file name → name.
            foreach (LorlevoLanguage lang in Enum.GetValues(typeof(LorlevoLanguage)))
            {
                string name = OCR.LanguageToString(lang);
                Assert.Equal(name, OCR.LanguageToString(OCR.StringToLanguage(name)));
                Assert.Equal(name, OCR.FileNameToLanguage(OCR.GetLanguageName(lang)));
            }
            // Lower-case input is accepted when converting a name to the enum.
            Assert.Equal(LorlevoLanguage.wl_RUSSIAN, OCR.StringToLanguage("russian"));
            Assert.Equal("GERMAN", OCR.FileNameToLanguage("DEU.traineddata"));
            // An unknown code and a file name with nothing before the dot both give UNKNOWN, and
            // UNKNOWN converts to English, so an unrecognised file ends up as English.
            Assert.Equal("UNKNOWN", OCR.FileNameToLanguage("xyz.traineddata"));
            Assert.Equal("UNKNOWN", OCR.FileNameToLanguage(".eng"));
            Assert.Equal(LorlevoLanguage.wl_ENGLISH, OCR.StringToLanguage("UNKNOWN"));
            // Every listed language maps to its own value.
            foreach (string name in OCR.supportedLanguages)
                Assert.Equal(name, OCR.LanguageToString(OCR.StringToLanguage(name)));
        }

        [Fact]
        public void GetPropertyFindsIgnoringCaseOrAddsMissing()
        {
            var props = new ExternalPropertiesCollection();
            // GetProperty adds a new property when no entry has that name.
            ExternalProperty title = props.GetProperty("Title");
            title.Value = "a";
            // A lookup with different case returns the same instance and adds no second entry.
            Assert.Same(title, props.GetProperty("TITLE"));
            Assert.Single(props.Properties);
            ExternalProperty missing = props.GetProperty("Other");
            Assert.Equal("Other", missing.Name);
            Assert.Equal(2, props.Properties.Count);
        }

        [Fact]
        public void FullUrlJoinsWithOneSlash()
        {
            // Three cases: no slash on either side, a slash only on the relative part, and a slash
            // only on the server part; each must give exactly one slash between them.
            Assert.Equal("http://srv/sites/a", new SPNodeData { ServerURL = "http://srv", ServerRelatedURL = "sites/a" }.FullURL);
            Assert.Equal("http://srv/sites/a", new SPNodeData { ServerURL = "http://srv", ServerRelatedURL = "/sites/a" }.FullURL);
            Assert.Equal("http://srv/sites/a", new SPNodeData { ServerURL = "http://srv/", ServerRelatedURL = "sites/a" }.FullURL);
        }

        [Fact]
        public void ClearDeletesImageFilesAndToleratesMissingOnes()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var page = new PageObject();
            page.ImagePathes.OriginalImage = Path.Combine(dir, "o.png");
            page.ImagePathes.ScreenImage = Path.Combine(dir, "s.png");
            // This path is never created, so Clear must skip files that are missing.
            page.ImagePathes.OcrImage = Path.Combine(dir, "missing.png");
            File.WriteAllText(page.ImagePathes.OriginalImage, "x");
            File.WriteAllText(page.ImagePathes.ScreenImage, "x");
            page.Clear();
            Assert.Empty(Directory.GetFiles(dir));
            // Clear sets ImagePathes to null, so the second Clear must cope with the null paths
            // object without throwing.
            Assert.Null(page.ImagePathes);
            page.Clear();
            // Non-recursive Directory.Delete throws on a folder that is not empty, so this line
            // also confirms that Clear left no files.
            Directory.Delete(dir);
        }
    }
}
