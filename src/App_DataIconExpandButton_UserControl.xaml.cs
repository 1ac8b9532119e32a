using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Button at the end of the data icons; its DataContext is an App_DataIconExpandButton_ViewModel.
    /// </summary>
    public partial class App_DataIconExpandButton_UserControl : UserControl
    {
        public App_DataIconExpandButton_UserControl()
        {
            InitializeComponent();
        }
    }
}
