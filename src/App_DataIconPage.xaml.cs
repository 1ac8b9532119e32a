using System.Windows;


namespace TalveVio
{  
    /// <summary>
    /// Interaction logic for App_DataIconPage.xaml
    /// </summary>
    public partial class App_DataIconPage
    {
       
    }   
}
