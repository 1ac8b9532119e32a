/*
 * Lets the user pick one of nine profile shapes for a channel profile page. Each shape button
 * passes its number, 1 to 9, to buttonClicked. buttonClicked clears the selected device's canvas,
 * opens a profile wizard on the geometry page for that shape, then closes this window. The close
 * button only clears the main window's blur and closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for ProfileShapesWindow.xaml
    /// </summary>
    public partial class ProfileShapesWindow : Window
    {
        ChannelProfilePage ChannelProfilePage;
        /// <summary>
        /// Read once, when the window is built; the cast requires the application's main window to
        /// be a MainWindow.
        /// </summary>
        MainWindow mw = (MainWindow)App.Current.MainWindow;
        public ProfileShapesWindow(ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();
            ChannelProfilePage = channelProfilePage;
            this.Owner = App.Current.MainWindow;
           
        }
        private void button_shape1_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(1);
        }

        private void button_shape2_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(2);

        }

        private void button_shape3_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(3);
        }

        private void button_shape4_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(4);
        }

        private void button_shape5_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(5);
        }

        private void button_shape6_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(6);
        }

        private void button_shape7_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(7);
        }

        private void button_shape8_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(8);
        }

        private void button_shape9_Clicked(object sender, RoutedEventArgs e)
        {
            buttonClicked(9);
        }

        public void buttonClicked(int shapeNumber)
        {
            // SelectedDeviceIndex must be a valid index into SelectedSettingsAndDataPage, or this
            // lookup fails before anything opens.
            SettingsAndDataPage settingsAndDataPage = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex];
            settingsAndDataPage.ResetCanvas();

            ProfileWizardWindow profileWizardWindow = new ProfileWizardWindow();
            // The geometry page gets the chosen shape number, the wizard window that hosts it, and
            // the channel profile page it works on.
            ProfileWizardGeometryPage profileWizardGeometryPage = 
                new ProfileWizardGeometryPage(shapeNumber, null, profileWizardWindow, ChannelProfilePage);
            profileWizardWindow.frame_wizard.Content = profileWizardGeometryPage;
            // Show does not block, so the wizard stays open while this window closes below.
            profileWizardWindow.Show();

            mw.Activate();
            Close();
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Activate();
            // Removes the blur that was set before this window was shown.
            mw.Effect = null;
            Close();
        }
    }
}
