namespace TalveVio
{
    /// <summary>
    /// Holds the command-line arguments the program was started with; null when there were none.
    /// </summary>
    public static class WL_Console
    {
        public static string[] Parameters { get; set; }
    }
}
