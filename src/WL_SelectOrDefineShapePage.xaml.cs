/*
 * Offers three actions for a channel profile: define it manually, pick a predefined shape, or
 * reload it. The constructor keeps the channel profile page and a firmware version string, and
 * sets the localized labels. Define puts a new empty profile into the channel page and shows that
 * page in the current tab. Select opens the shape picker only when the firmware is new enough.
 * Reload resets the profile state and replays the tab's profile button click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;


namespace TalveVio
{
    public partial class WL_SelectOrDefineShapePage : Page
    {
        private WL_ChannelProfilePage WL_ChannelProfilePage;
        public WL_LoadingProfileProgressBarWindow ProgressBar;
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        private string FW;
        public WL_SelectOrDefineShapePage(WL_ChannelProfilePage channelProfilePage, string fw)
        {
            InitializeComponent();
            WL_ChannelProfilePage = channelProfilePage;
            FW = fw;
            button_define.Content = App_LocalizationProvider.GetLocalizedString("t_define_manually");
            button_select.Content = App_LocalizationProvider.GetLocalizedString("t_select_profile_shape");
            textblock_selectOrDefine.Text = App_LocalizationProvider.GetLocalizedString("t_select_or_define_profile");
            textblock_errorLoading.Text = App_LocalizationProvider.GetLocalizedString("t_error_loading_profile");
            button_reload.Content = App_LocalizationProvider.GetLocalizedString("t_reload_profile");
        }

        private void button_define_Clicked(object sender, RoutedEventArgs e)
        {
            WL_TabsPage WL_TabsPage_current = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
            WL_TabsPage_current.ResetCanvas();
            ChannelProfile free_profile = new ChannelProfile();
            free_profile.shapeNumber = 0;
            WL_ChannelProfilePage.InitializeChannelProfilePage(free_profile);
            WL_TabsPage_current.frame_settingsAndData.Content = WL_ChannelProfilePage;
        }
        private void button_select_Clicked(object sender, RoutedEventArgs e)
        {
            // Dots are stripped and the digits read as one number; for example, "6.4.0" becomes
            // 640 and opens the picker, while "6.3.9" becomes 639 and shows the message. The field
            // keeps the stripped value, and a string with non-digits makes Convert.ToInt32 throw
            // FormatException.
            FW = FW.Replace(".", "");
            if (Convert.ToInt32(FW) >= 640)
            {
                WL_ProfileShapesWindow WL_ProfileShapesWindow = new WL_ProfileShapesWindow(WL_ChannelProfilePage);
                mw.Effect = new BlurEffect();
                WL_ProfileShapesWindow.Show();
            }
            else
            {
                mw.Effect = new BlurEffect();
                // The message box is modal, so the blur is cleared only after the user closes it.
                App_MessageBoxWindow.Show(
                    "", App_LocalizationProvider.GetLocalizedString("t_shape_selection_not_available"));
                mw.Effect = null;
                mw.Activate();
            }

        }
        private void button_reload_Clicked(object sender, RoutedEventArgs e)
        {
            WL_ChannelProfilePage.ProfileDefinedStatus = WL_ChannelProfilePage.ProfileDefined.Init;
            WL_TabsPage WL_TabsPage_current = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
            WL_TabsPage_current.profileButtonFirstClick = true;
            // Raising Click on the tab's profile button runs its click handlers again, now with
            // firstClick set to true and the status set to Init.
            WL_TabsPage_current.button_profile.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

    }
}
