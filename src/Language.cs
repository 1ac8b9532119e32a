namespace TalveVio
{
    /// <summary>
    /// One entry of the language combobox: the name shown and the flag image beside it.
    /// </summary>
    public class Language
    {
        public string LangName { get; set; }
        public string FlagPath { get; set; }
    }
}
