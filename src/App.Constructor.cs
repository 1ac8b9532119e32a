/*
 * Declares an empty public parameterless constructor for the WPF application class.
 */
using System.Windows;

namespace TalveVio
{
    public partial class App : Application
    {
        public App()
        {
        }
    }
}
