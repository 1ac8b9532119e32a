/*
 * Gives the user two ways to set up a channel profile. Define manually puts a fresh profile, with
 * shape number 0, into the channel profile page and shows that page in the device's settings
 * frame. Select opens the shape window, but only when the firmware string is at least 640 once its
 * dots are removed. Reload resets the profile status and raises the profile button's Click event
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using LiveCharts.Wpf;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SelectOrDefineShapePage.xaml
    /// </summary>
    public partial class SelectOrDefineShapePage : Page
    {
        ChannelProfilePage ChannelProfilePage;
        public LoadingProfileProgressBarWindow ProgressBar;
        private string FW;
        MainWindow mw = (MainWindow)Application.Current.MainWindow;

        public SelectOrDefineShapePage(ChannelProfilePage channelProfilePage, string fw)
        {
            InitializeComponent();
            this.ChannelProfilePage = channelProfilePage;
            this.FW = fw;

            button_define.Content = "Define manually";
            button_select.Content = "Select profile shape";
        }

        private void button_define_Clicked(object sender, RoutedEventArgs e)
        {
            var settingsAndDataPage = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex];
            settingsAndDataPage.ResetCanvas();

            ChannelProfile channelProfile = new ChannelProfile();
            // 0 lies outside the 1 to 9 that the shape window's buttons pass on.
            channelProfile.shapeNumber = 0;
            ChannelProfilePage.InitializeChannelProfilePage(channelProfile);
            settingsAndDataPage.frame_settingsAndData.Content = ChannelProfilePage;
        }

        private void button_select_Clicked(object sender, RoutedEventArgs e)
        {
            // "6.4.0" becomes 640 and opens the shape window; "6.3.9" becomes 639 and shows the
            // message. A string that still has non-digits after the dots are removed makes ToInt32
            // throw.
            var modifiedFirmwareNumber = FW.Replace(".", "");
            if (System.Convert.ToInt32(modifiedFirmwareNumber) >= 640)
            {
                ProfileShapesWindow profileShapesWindow = new ProfileShapesWindow(ChannelProfilePage);
                // The shape window's close button clears this blur.
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                profileShapesWindow.Show();
            }
            else
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                // The box is modal with only OK, so the lines below run after it is dismissed.
                MessageBoxWindow.Show("", "Profile shape selection is not available for" +
                    " instruments with firmware versions up to 6.4.0.\n\nPlease update firmware" +
                    " or define the profile manually.");

                mw.Effect = null;
                mw.Activate();
            }
           
        }

        private void button_reload_Clicked(object sender, RoutedEventArgs e)
        {
            
            // The status and the first-click flag are reset before the Click event is raised, so
            // the profile button's handler sees them in that state.
            ChannelProfilePage.ProfileDefinedStatus = ChannelProfilePage.ProfileDefined.Init;
            var settingsAndDataPage = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex];
            settingsAndDataPage.profileButtonFirstClick = true;
            settingsAndDataPage.button_profile.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
