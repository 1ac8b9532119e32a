/*
 * Lets the user pick one of nine predefined profile shapes. Each shape button passes its number, 1
 * to 9, to buttonClicked. That method clears the selected device's tab canvas and opens a profile
 * wizard window whose first page is the geometry page for that shape. It then closes this picker.
 * The close button instead clears the main window's blur and closes without opening anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;


namespace TalveVio
{
    public partial class WL_ProfileShapesWindow : Window
    {
        /// <summary>
        /// Read once when the window is created; later tab lookups use this reference.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        private WL_ChannelProfilePage WL_ChannelProfilePage;
        public WL_ProfileShapesWindow(WL_ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();
            WL_ChannelProfilePage = channelProfilePage;
            Owner = Application.Current.MainWindow;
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
            // The main window's TabsPages list is indexed by the selected device. The cast throws
            // InvalidCastException if that entry is not a WL_TabsPage.
            WL_TabsPage WL_TabsPage_current = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
            WL_TabsPage_current.ResetCanvas();
            WL_ProfileWizardWindow WL_ProfileWizardWindow = new WL_ProfileWizardWindow();
            WL_ProfileWizardGeometryPage WL_ProfileWizardGeometryPage = new WL_ProfileWizardGeometryPage(shapeNumber, null, WL_ProfileWizardWindow, WL_ChannelProfilePage);
            WL_ProfileWizardWindow.frame_wizard.Content = WL_ProfileWizardGeometryPage;
            // Show is not modal, so this method goes on at once, brings the main window forward
            // and closes the picker while the wizard stays open.
            WL_ProfileWizardWindow.Show();
            mw.Activate();
            Close();
        }
        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Activate();
            // Clears the blur that the opening page put on the main window before showing this
            // picker.
            mw.Effect = null;
            Close();
        }
    }
}
