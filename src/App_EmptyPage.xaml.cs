using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for App_EmptyPage.xaml
    /// </summary>
    public partial class App_EmptyPage : Page
    {
        /// <summary>
        /// The XAML holds only an empty Grid, so this page shows nothing.
        /// </summary>
        public App_EmptyPage()
        {
            InitializeComponent();
        }
    }
}
