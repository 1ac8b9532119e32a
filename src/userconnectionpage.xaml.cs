using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for UserConnectionPage.xaml
    /// </summary>
    public partial class UserConnectionPage : Page
    {
        /// <summary>
        /// Has no behaviour beyond loading the XAML layout.
        /// </summary>
        public UserConnectionPage()
        {
            InitializeComponent();
        }
    }
}
