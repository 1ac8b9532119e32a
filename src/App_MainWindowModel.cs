namespace TalveVio
{
    /// <summary>
    /// Switches the application language: App_LocalizationProvider reads AppLanguage to choose the
    /// resource set, and every registered control is refreshed from it.
    /// </summary>
    public class App_MainWindowModel
    {
        public void SetLanguageToEnglish()
        {
            SetLanguage("English");
        }

        public void SetLanguageToGerman()
        {
            SetLanguage("German");
        }

        public void SetLanguageToSpanish()
        {
            SetLanguage("Spanish");
        }

        private void SetLanguage(string language)
        {
            App_TranslateSettings.AppLanguage = language;
            App_LocalizationProvider.UpdateAllObjects();
        }
    }
}
