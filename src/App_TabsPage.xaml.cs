/*
 * A page that exposes a settable Frame property and has no other behavior.
 */
using System.Windows.Controls;

namespace TalveVio
{
    public class App_TabsPage : Page
    {
        public App_TabsPage()
        {
        }
        public Frame frame_settingsAndData { get; set; }
    }
}
