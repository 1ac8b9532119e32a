using System;
using System.Collections.Generic;
using System.IO;

namespace TalveVio.Properties
{
    /// <summary>
    /// User settings that outlive the program: kept as "name=value" lines in a text file in the
    /// user's local application data folder, read on first use and written by Save.
    /// </summary>
    internal sealed class Settings
    {
        private static Settings defaultInstance;

        private readonly string FilePath;

        /// <summary>
        /// Name of the language chosen in the main window's combobox, e.g. "Deutsch".
        /// </summary>
        public string Language { get; set; } = "English";

        public static Settings Default
        {
            get
            {
                if (defaultInstance == null)
                {
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TalveVio");
                    defaultInstance = Load(Path.Combine(folder, "settings.txt"));
                }
                return defaultInstance;
            }
        }

        private Settings(string filePath)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// Reads the settings stored in filePath; a missing or unreadable file leaves the defaults.
        /// </summary>
        internal static Settings Load(string filePath)
        {
            Settings settings = new Settings(filePath);
            try
            {
                if (File.Exists(filePath))
                {
                    foreach (string line in File.ReadAllLines(filePath))
                    {
                        int separator = line.IndexOf('=');
                        if (separator > 0 && line.Substring(0, separator) == "Language")
                        {
                            settings.Language = line.Substring(separator + 1);
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return settings;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, new List<string> { "Language=" + Language });
        }
    }
}
