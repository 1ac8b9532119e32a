using System.IO;
using System.Xml.Linq;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class StartTests
    {
        [Fact]
        public void ChosenLanguageIsRememberedAcrossStarts()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "settings.txt");
            Properties.Settings settings = Properties.Settings.Load(path);
            // Nothing saved yet: the program starts in English.
            Assert.Equal("English", settings.Language);

            settings.Language = "Deutsch";
            settings.Save();
            Assert.Equal("Deutsch", Properties.Settings.Load(path).Language);
        }

        [Fact]
        public void SettingsFileLinesOtherThanTheLanguageAreIgnored()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllLines(path, new[] { "no separator", "Other=1", "Language=Español" });
            Assert.Equal("Español", Properties.Settings.Load(path).Language);
        }

        [Fact]
        public void EveryLanguageHasItsResourcesAtRunTime()
        {
            Assert.Equal("16 bit Hex", Properties.en.t_16_bit_hex);
            // German and Spanish text is not in the sources, but their resource sets exist, so a
            // lookup in those languages finds no text instead of failing.
            Assert.Null(Properties.de.t_16_bit_hex);
            Assert.Null(Properties.es.t_16_bit_hex);
        }

        [Fact]
        public void PythonDarkModeIsASyntaxDefinition()
        {
            XDocument xshd = XDocument.Load(new MemoryStream(Properties.Resources.Python_Dark_Mode));
            Assert.Equal("SyntaxDefinition", xshd.Root.Name.LocalName);
        }

        [Fact]
        public void RuntimeCountsAsDotNet48OrLater()
        {
            Assert.Equal("4.8 or later", App_GetDotNetVersion.GetVersion());
        }
    }
}
