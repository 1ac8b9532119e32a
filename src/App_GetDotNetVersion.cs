using System;

namespace TalveVio
{
    /// <summary>
    /// Tells whether the runtime the program runs on is at least the version it was written for:
    /// .NET Framework 4.8. Every .NET 5 or later runtime comes after it.
    /// </summary>
    public static class App_GetDotNetVersion
    {
        public static string GetVersion()
        {
            Version version = Environment.Version;
            if (version.Major >= 5)
            {
                return "4.8 or later";
            }
            return version.ToString();
        }
    }
}
