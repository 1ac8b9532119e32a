/*
 * Loads settings from a new random path in the temp folder, checks the English default, then saves
 * a changed language and reloads it from the same file.
 */
using System.IO;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class StartTests
    {
        [Fact]
        public void ChosenLanguageIsRememberedAcrossStarts()
        {
            // The random folder name keeps each run from reading a file left by an earlier run.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "settings.txt");
            Properties.Settings settings = Properties.Settings.Load(path);
            // Nothing saved yet: the program starts in English.
            Assert.Equal("English", settings.Language);

            settings.Language = "Deutsch";
            // Save writes to the path given to Load, so the second Load reads the stored language.
            settings.Save();
            Assert.Equal("Deutsch", Properties.Settings.Load(path).Language);
        }
    }
}
