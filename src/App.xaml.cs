/*
 * Stores the startup command-line arguments in WL_Console.Parameters when at least one is given;
 * with no arguments it stores null instead of an empty array.
 */
using System.Windows;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length < 1)
            {
                WL_Console.Parameters = null;
            }
            else
            {
                WL_Console.Parameters = e.Args;
            }
        }
    }
}
