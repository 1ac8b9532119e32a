/*
 * Holds the application language name, which defaults to "English".
 */
namespace TalveVio
{
    public static class App_TranslateSettings
    {
        public static string AppLanguage { get; set; } = "English";
    }
}
