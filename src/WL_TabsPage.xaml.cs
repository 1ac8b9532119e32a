/*
 * Runs the tab strip for one device: six tab handlers switch a single frame between the data,
 * settings, echo curve, raw view, channel profile and flow profiler pages passed to the
 * constructor. Most handlers switch only when the settings view model reports every setting
 * present and the profile page reports its coordinate and k-factor tables set and saved. They then
 * restyle all tabs so the chosen one has white text, a gradient fill and side borders. The profile
 * tab first asks the device whether a profile exists, then loads it in up to three attempts
 * through the text or Modbus calls. ResetCanvas wipes the profile page before each load. The main
 * window holds one entry per tabs page in TabsPages and DataPageActive, and the handlers index
 * DataPageActive by the main window's selected device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_TabsPage.xaml
    /// </summary>
    public partial class WL_TabsPage : Page
    {
        /// <summary>
        /// Read from the application's main window when the page object is created. The constructor
        /// relies on it to register the page.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// After construction it is used only to read the firmware version in the profile handler.
        /// </summary>
        private App_SerialInterface SerialInterface;
        /// <summary>
        /// A copy of the interface's connection type taken in the constructor. Enums are values, so
        /// a later change on the interface is not seen here, and every handler branches on this
        /// copy.
        /// </summary>
        public App_SerialInterface.ConnectionType Connection;
        public WL_NewDataPage NewDataPage;
        public WL_NewSettingsPage NewSettingsPage;
        private Radar_EchoCurvePage EchoPage;
        public RawViewPage RawViewPage;
        public WL_ChannelProfilePage WL_ChannelProfilePage;
        private WL_SelectOrDefineShapePage SelectOrDefinePage;
        public WL_DFPPage WL_DFPPage;
        private List<DeviceProperty> Properties;
        /// <summary>
        /// True only after the profile button is clicked. Each other tab handler resets it at its
        /// start, even when its checks then refuse to navigate.
        /// </summary>
        public bool ProfilePageActive = false;

        /// <summary>
        /// Text colour for unselected tabs: white at alpha 118 of 255, about 46 percent opaque.
        /// Selected tabs use opaque white.
        /// </summary>
        private SolidColorBrush brush = new SolidColorBrush();
        public SolidColorBrush selectedBrush = new SolidColorBrush();
        private SolidColorBrush transparentBrush = new SolidColorBrush();
        private LinearGradientBrush gradientBrush = new LinearGradientBrush();
        /// <summary>
        /// Stays true until a profile-tab check returns anything but Empty, or until the flow
        /// profiler tab is opened. While it is true, the profile button asks the device again.
        /// </summary>
        public bool profileButtonFirstClick = true;
        /// <summary>
        /// True from construction and set again when a Success-status load begins. NavigateToPage
        /// clears it when that branch ends, whether or not the load worked.
        /// </summary>
        public bool LoadingProfile = true;


        /// <summary>
        /// Only builds the XAML. The page references stay null and the page is not added to the
        /// main window's lists, so the click handlers would hit null references.
        /// </summary>
        public WL_TabsPage()
        {
            InitializeComponent();
        }


        public WL_TabsPage(
            App_SerialInterface serialInterface, 
            WL_NewDataPage newDataPage, 
            WL_NewSettingsPage newSettingsPage,
            WL_ChannelProfilePage channelProfilePage,
            WL_DFPPage dynamicFlowProfilerPage,
            Radar_EchoCurvePage pageEchoCurve,
            RawViewPage rawViewPage,
            WL_SelectOrDefineShapePage pageSelectOrDefine,
            List<DeviceProperty> properties)
        {
            // Appends this page and a matching false flag, so both main-window lists grow by one
            // together.
            InitializeComponent();
            mw.TabsPages.Add(this);
            mw.DataPageActive.Add(false);

            // The page references must be stored before the simulated click below, because the
            // data handler reads the settings and profile pages.
            SerialInterface = serialInterface;
            Connection = serialInterface.Connection;
            NewDataPage = newDataPage;
            NewSettingsPage = newSettingsPage;
            EchoPage = pageEchoCurve;
            RawViewPage = rawViewPage;
            SelectOrDefinePage = pageSelectOrDefine;
            Properties = properties;
            WL_ChannelProfilePage = channelProfilePage;
            WL_DFPPage = dynamicFlowProfilerPage;

            // A start of (1,1) and an end of (0,1) in relative coordinates give a horizontal
            // gradient from the right edge to the left. The stops run from a lighter blue at the
            // right to an almost constant dark blue beyond 0.88 of the way.
            gradientBrush.StartPoint = new Point(1, 1);
            gradientBrush.EndPoint = new Point(0, 1);
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 58, 83, 125), 0.0));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 38, 60, 96), 0.43955));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 37, 67), 0.887147));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 66), 0.916562));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 0.946708));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 1.0));
            // The brushes are filled in before the click below because the handlers assign them.
            brush.Color = System.Windows.Media.Color.FromArgb(118, 255, 255, 255);
            selectedBrush.Color = Color.FromArgb(255, 255, 255, 255);
            transparentBrush.Color = Color.FromArgb(0, 0, 0, 0);

            // Raises Click on the data button so its handlers run at once. The styling that
            // follows is applied regardless of their outcome, so the data tab looks selected even
            // if no navigation happened.
            button_data.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            textblock_data.Foreground = selectedBrush;
            textblock_settings.Foreground = brush;
            textblock_echoCurve.Foreground = brush;
            textblock_rawView.Foreground = brush;
            textblock_profile.Foreground = brush;
            // != on brushes compares references. The flow profiler label keeps its colour and
            // weight only when it holds the shared Brushes.Red instance; any other red brush is
            // overwritten.
            if (textblock_dfp.Foreground != Brushes.Red)
            {
                textblock_dfp.Foreground = brush;
                textblock_dfp.FontWeight = FontWeights.Normal;
            }

            border_data.Background = gradientBrush;
            border_settings.Background = transparentBrush;
            border_echoCurve.Background = transparentBrush;
            border_rawView.Background = transparentBrush;
            border_profile.Background = transparentBrush;
            border_dfp.Background = transparentBrush;
            // The selected tab draws its left and right edges and no bottom line; unselected tabs
            // draw only a bottom line.
            border_data.BorderThickness = new Thickness(1, 0, 1, 0);
            border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
            border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
            border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
            border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
            border_dfp.BorderThickness = new Thickness(0, 0, 0, 1);

            button_profile.Visibility = Visibility.Visible;
            // The flow profiler tab shows only while the flow profiler is enabled.
            NewSettingsPage._viewModel.SetDependentRows();
        }


        private void OnLoad(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Navigates to NewDataPage when data button is clicked
        /// </summary>
        private void button_data_clicked(object sender, RoutedEventArgs e)
        {
            // Both flags are set before the checks, so they change even when the checks fail and
            // the frame stays on its current page. SelectedDeviceIndex must be a valid index into
            // DataPageActive, or this line throws.
            ProfilePageActive = false;
            mw.DataPageActive[mw.SelectedDeviceIndex] = true;

            // Settings are checked first. The profile check short-circuits, so CheckIfSaved runs
            // only when both the coordinate and k-factor tables pass CheckIfSet.
            bool allSettingsSet = NewSettingsPage._viewModel.CheckAllSettings();
            bool profileSaved = WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_coordinates) 
                && WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_kFactor) 
                && WL_ChannelProfilePage.CheckIfSaved();

            if (allSettingsSet && profileSaved)
            {
                frame_settingsAndData.Navigate(NewDataPage);
                textblock_data.Foreground = selectedBrush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_rawView.Foreground = brush;
                textblock_profile.Foreground = brush;
                if (textblock_dfp.Foreground != Brushes.Red)
                {
                    textblock_dfp.Foreground = brush;
                    textblock_dfp.FontWeight = FontWeights.Normal;
                }

                border_data.Background = gradientBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_profile.Background = transparentBrush;
                border_dfp.Background = transparentBrush;
                border_data.BorderThickness = new Thickness(1, 0, 1, 0);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
                border_dfp.BorderThickness = new Thickness(0, 0, 0, 1);

                // Marks profile definition inactive, as every other successful tab switch does
                // too.
                WL_ChannelProfilePage.DefiningProfile = WL_ChannelProfilePage.DefinigProfileStatus.Inactive;
            }

        }


        /// <summary>
        /// Navigates to NewSettingsPage when settings button is clicked
        /// </summary>
        private void button_settings_clicked(object sender, RoutedEventArgs e)
        {
            ProfilePageActive = false;
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;
            // Unlike the data tab, reaching settings needs only the saved profile, not
            // CheckAllSettings.
            bool profileSaved = WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_coordinates) 
                && WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_kFactor) 
                && WL_ChannelProfilePage.CheckIfSaved();

            if (profileSaved)
            {
                NewSettingsPage._viewModel.Refresh();
                frame_settingsAndData.Navigate(NewSettingsPage);
                textblock_settings.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_rawView.Foreground = brush;
                textblock_profile.Foreground = brush;
                if (textblock_dfp.Foreground != Brushes.Red)
                {
                    textblock_dfp.Foreground = brush;
                    textblock_dfp.FontWeight = FontWeights.Normal;
                }

                border_settings.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_profile.Background = transparentBrush;
                border_dfp.Background = transparentBrush;
                border_settings.BorderThickness = new Thickness(1, 0, 1, 0);
                // In every handler except the data tab's own, an unselected data tab gets a left
                // edge as well as the bottom line.
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
                border_dfp.BorderThickness = new Thickness(0, 0, 0, 1);
                
                WL_ChannelProfilePage.DefiningProfile = WL_ChannelProfilePage.DefinigProfileStatus.Inactive;
            }

        }


        /// <summary>
        /// Navigates to ProfilePage when profile button is clicked
        /// </summary>
        private void button_profile_clicked(object sender, RoutedEventArgs e)
        {
            // The flag and the blur are set first. Both the early return and the normal end clear
            // the blur and reactivate the main window.
            ProfilePageActive = true;
            mw.Effect = new BlurEffect();

            // Only Modbus links check firmware. The dots are removed and the rest is read as one
            // integer: "6.4.0" gives 640 and is refused, "6.4.1" gives 641 and passes, and
            // "6.10.0" gives 6100 and also passes. Convert.ToInt32 throws FormatException for text
            // that is not a plain integer once the dots are gone.
            if (Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection
                && Convert.ToInt32(SerialInterface.FWVersion.Replace(".", "")) < 641)
            {
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_update_to_define_profile"));
                mw.Effect = null;
                mw.Activate();
                return;
            }

            // If settings are incomplete, nothing below navigates; the handler only clears the
            // blur and leaves ProfilePageActive true.
            bool allSettingsSet = NewSettingsPage._viewModel.CheckAllSettings();

            if (allSettingsSet)
            {
                // This handler runs on the UI thread, where Invoke executes the block
                // synchronously. The frame first shows a blank page, with the profile tab styled
                // as selected, while the profile is looked up.
                this.Dispatcher.Invoke(() =>
                {
                    App_EmptyPage emptyPage = new App_EmptyPage();
                    frame_settingsAndData.Navigate(emptyPage);
                    textblock_profile.Foreground = selectedBrush;
                    textblock_data.Foreground = brush;
                    textblock_settings.Foreground = brush;
                    textblock_echoCurve.Foreground = brush;
                    textblock_rawView.Foreground = brush;
                    if (textblock_dfp.Foreground != Brushes.Red)
                    {
                        textblock_dfp.Foreground = brush;
                        textblock_dfp.FontWeight = FontWeights.Normal;
                    }

                    border_profile.Background = gradientBrush;
                    border_data.Background = transparentBrush;
                    border_settings.Background = transparentBrush;
                    border_echoCurve.Background = transparentBrush;
                    border_rawView.Background = transparentBrush;
                    border_dfp.Background = transparentBrush;
                    border_profile.BorderThickness = new Thickness(1, 0, 1, 0);
                    border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                    border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_dfp.BorderThickness = new Thickness(0, 0, 0, 1);
                });
            }

            if (allSettingsSet)
            {
                // Set to Active here. Only the later-click branch sets it back to Inactive, so
                // after a first click it stays Active.
                WL_ChannelProfilePage.DefiningProfile = WL_ChannelProfilePage.DefinigProfileStatus.Active;
                mw.DataPageActive[mw.SelectedDeviceIndex] = false;

                // On the first click, and again after any click whose check found no profile, the
                // device is asked whether a profile exists and the matching page is shown.
                if (profileButtonFirstClick)
                {
                    ProfileStatus type = CheckProfileStatus();
                    NavigateToPage(type);

                    // When a profile exists or the check failed, missing k-factors open the
                    // geometry view if the x coordinates are missing too, and otherwise the
                    // discharge parameters view. The flag then goes false even if the check
                    // failed.
                    if (type != ProfileStatus.Empty)
                    {
                        if (WL_ChannelProfilePage.ChannelProfile.kFactors == null)
                        {
                            if (WL_ChannelProfilePage.ChannelProfile.xCoordinates == null)
                            {
                                WL_ChannelProfilePage.button_channelGeometry.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                            }
                            else
                            {
                                WL_ChannelProfilePage.button_dischargeParametres.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                            }
                        }
                        profileButtonFirstClick = false;
                    }
                }
                else
                {
                    // Later clicks skip the device query and reuse whatever ChannelProfile holds,
                    // choosing the sub-view the same way as the first click before navigating.
                    if (WL_ChannelProfilePage.ChannelProfile.kFactors == null)
                    {
                        if (WL_ChannelProfilePage.ChannelProfile.xCoordinates == null)
                        {
                            WL_ChannelProfilePage.button_channelGeometry.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                        }
                        else
                        {
                            WL_ChannelProfilePage.button_dischargeParametres.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                        }
                    }
                    
                    frame_settingsAndData.Navigate(WL_ChannelProfilePage);
                    WL_ChannelProfilePage.DefiningProfile = WL_ChannelProfilePage.DefinigProfileStatus.Inactive;
                }
            }

            mw.Effect = null;
            mw.Activate();
        }


        /// <summary>
        /// Navigates to DynamicFlowProfilerPage when DFP button is clicked
        /// </summary>
        private void button_dfp_clicked(object sender, RoutedEventArgs e)
        {
            ProfilePageActive = false;
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;

            bool profileSaved = WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_coordinates) 
                && WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_kFactor) 
                && WL_ChannelProfilePage.CheckIfSaved();
            bool allSettingsSet = NewSettingsPage._viewModel.CheckAllSettings();

            // Both checks must pass; otherwise nothing changes except the two flags above.
            if (profileSaved && allSettingsSet)
            {
                // Whether usable flow parameters are available; passed to the flow profiler page
                // below.
                bool g = false;
                // The profile is reloaded from the device when the page holds no geometry or the
                // profile tab has never loaded one. Reloading makes up to three attempts and stops
                // at the first success.
                if (!WL_ChannelProfilePage.ChannelProfile.HasGeometry() || profileButtonFirstClick)
                {
                    int h = 3;
                    while (!g && h > 0)
                    {
                        if (Connection == App_SerialInterface.ConnectionType.BasicConnection)
                        {
                            ResetCanvas();
                            g = WL_ChannelProfilePage.GetFlowParams(false);
                            h--;
                        }
                        else
                        {
                            // On Modbus, every attempt, the first included, waits 2 seconds on the
                            // calling thread, so three failed attempts block it for about 6
                            // seconds. Text links retry at once.
                            Thread.Sleep(2000);
                            ResetCanvas();
                            g = WL_ChannelProfilePage.GetModbusFlowParams(false);
                            h--;
                        }
                    }
                    // The flow profiler table is cleared only after a reload, whatever the
                    // reload's result.
                    WL_DFPPage.ClearStackpanel();
                }
                else
                {
                    g = true;
                }

                // Set false whether or not the reload worked, so the next profile-tab click takes
                // the later-click branch without asking the device.
                profileButtonFirstClick = false;
                // When geometry is already present and the profile has loaded before, this gets
                // true without any reload.
                WL_DFPPage.CheckNumberOfCoefs(g);

                frame_settingsAndData.Navigate(WL_DFPPage);
                // A red label stays red at its current weight; otherwise it turns white like the
                // other selected tabs.
                if (textblock_dfp.Foreground != Brushes.Red)
                {
                    textblock_dfp.Foreground = selectedBrush;
                    textblock_dfp.FontWeight = FontWeights.Normal;
                }
                textblock_data.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_rawView.Foreground = brush;
                textblock_profile.Foreground = brush;

                border_dfp.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_profile.Background = transparentBrush;
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
                border_dfp.BorderThickness = new Thickness(1, 0, 1, 0);

                WL_ChannelProfilePage.DefiningProfile = WL_ChannelProfilePage.DefinigProfileStatus.Inactive;
            }
        }


        /// <summary>
        /// Navigates to EchoCurvePage when echo curve button is clicked
        /// </summary>
        private void button_echoCurve_clicked(object sender, RoutedEventArgs e)
        {
            ProfilePageActive = false;
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;
            bool profileSaved = WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_coordinates) 
                && WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_kFactor) 
                && WL_ChannelProfilePage.CheckIfSaved();
            bool allSettingsSet = NewSettingsPage._viewModel.CheckAllSettings();

            // Uses the same gates and styling scheme as the data tab, with the echo curve tab
            // selected. The flags above change even when the gates fail.
            if (profileSaved && allSettingsSet)
            {
                frame_settingsAndData.Navigate(EchoPage);
                textblock_echoCurve.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_rawView.Foreground = brush;
                textblock_profile.Foreground = brush;
                if (textblock_dfp.Foreground != Brushes.Red)
                {
                    textblock_dfp.Foreground = brush;
                    textblock_dfp.FontWeight = FontWeights.Normal;
                }

                border_echoCurve.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_profile.Background = transparentBrush;
                border_dfp.Background = transparentBrush;
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(1, 0, 1, 0);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
                border_dfp.BorderThickness = new Thickness(0, 0, 0, 1);
                
                WL_ChannelProfilePage.DefiningProfile = WL_ChannelProfilePage.DefinigProfileStatus.Inactive;
            }
        }


        /// <summary>
        /// Navigates to RawViewPage when raw view button is clicked
        /// </summary>
        private void button_rawView_clicked(object sender, RoutedEventArgs e)
        {
            ProfilePageActive = false;
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;
            bool profileSaved = WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_coordinates) 
                && WL_ChannelProfilePage.CheckIfSet(WL_ChannelProfilePage.stackpanel_kFactor) 
                && WL_ChannelProfilePage.CheckIfSaved();
            bool allSettingsSet = NewSettingsPage._viewModel.CheckAllSettings();

            // Uses the same gates and styling scheme as the echo curve tab, with the raw view tab
            // selected instead.
            if (profileSaved && allSettingsSet)
            {
                frame_settingsAndData.Navigate(RawViewPage);
                textblock_rawView.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_profile.Foreground = brush;
                if (textblock_dfp.Foreground != Brushes.Red)
                {
                    textblock_dfp.Foreground = brush;
                    textblock_dfp.FontWeight = FontWeights.Normal;
                }

                border_rawView.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_profile.Background = transparentBrush;
                border_dfp.Background = transparentBrush;
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(1, 0, 1, 0);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
                border_dfp.BorderThickness = new Thickness(0, 0, 0, 1);

                WL_ChannelProfilePage.DefiningProfile = WL_ChannelProfilePage.DefinigProfileStatus.Inactive;
            }
        }


        /// <summary>
        /// Shows the profile area for a status from CheckProfileStatus. Empty opens the
        /// select-or-define page with its choice panel, and Success loads the profile into the
        /// channel profile page. Fail opens the same select-or-define page with its error panel.
        /// </summary>
        public void NavigateToPage(ProfileStatus status)
        {
            if (status == ProfileStatus.Empty)
            {
                SelectOrDefinePage.stackpanel_selectOrDefine.Visibility = Visibility.Visible;
                SelectOrDefinePage.stackpanel_errorLoading.Visibility = Visibility.Hidden;

                frame_settingsAndData.Navigate(SelectOrDefinePage);
                // Only the Empty branch sets the loaded config file name, to the literal "empty".
                WL_ChannelProfilePage.loadedConfigFileName = "empty";
            }
            else if (status == ProfileStatus.Success)
            {
                bool profile = false;
                LoadingProfile = true;
                // Up to three loads, each preceded by ResetCanvas so every attempt starts from a
                // cleared page. For example, fail, fail, success ends with attempts at 0 and
                // profile true.
                int attempts = 3;

                while (!profile && attempts > 0)
                {
                    if (Connection == App_SerialInterface.ConnectionType.BasicConnection)
                    {
                        ResetCanvas();
                        // Text links pass true here, while the flow profiler handler passes false
                        // for the same call.
                        profile = WL_ChannelProfilePage.GetFlowParams(true);
                        attempts--;
                    }
                    else
                    {
                        // Modbus attempts wait 2 seconds first, as in the flow profiler handler.
                        System.Threading.Thread.Sleep(2000);
                        ResetCanvas();
                        profile = WL_ChannelProfilePage.GetModbusFlowParams(true);
                        attempts--;
                    }
                }

                // LoadingProfile ends false on both outcomes; a failed load shows the error panel
                // instead of the profile.
                if (profile)
                {
                    frame_settingsAndData.Navigate(WL_ChannelProfilePage);
                    LoadingProfile = false;
                }
                else
                {
                    SelectOrDefinePage.stackpanel_selectOrDefine.Visibility = Visibility.Hidden;
                    SelectOrDefinePage.stackpanel_errorLoading.Visibility = Visibility.Visible;

                    frame_settingsAndData.Navigate(SelectOrDefinePage);
                    LoadingProfile = false;
                }
            }
            else
            {
                // The Fail branch leaves LoadingProfile as it was.
                SelectOrDefinePage.stackpanel_selectOrDefine.Visibility = Visibility.Hidden;
                SelectOrDefinePage.stackpanel_errorLoading.Visibility = Visibility.Visible;

                frame_settingsAndData.Navigate(SelectOrDefinePage);
            }
        }

        /// <summary>
        /// Holds the last result of CheckProfileStatus, which is the only method here that writes
        /// it.
        /// </summary>
        private ProfileStatus status;

        /// <summary>
        /// Polls while the profile page's status reads ProcessRunning, querying the device with the
        /// text or Modbus check and storing each answer back. If the status already differs on
        /// entry, the device is not queried at all. There is no attempt limit or delay, so the
        /// caller waits until the status changes. Defined maps to Success, NotDefined to Empty, and
        /// any other status to Fail.
        /// </summary>
        private ProfileStatus CheckProfileStatus()
        {
            while (this.WL_ChannelProfilePage.ProfileDefinedStatus == WL_ChannelProfilePage.ProfileDefined.ProcessRunning)
            {
                if (Connection == App_SerialInterface.ConnectionType.BasicConnection)
                {
                    this.WL_ChannelProfilePage.ProfileDefinedStatus = this.WL_ChannelProfilePage.IfExistsProfile(true);
                }
                else
                {
                    this.WL_ChannelProfilePage.ProfileDefinedStatus = this.WL_ChannelProfilePage.IfExistsModbusProfile();
                }
            }

            if (this.WL_ChannelProfilePage.ProfileDefinedStatus == WL_ChannelProfilePage.ProfileDefined.Defined)
            {
                this.status = ProfileStatus.Success;
            }
            else if (this.WL_ChannelProfilePage.ProfileDefinedStatus == WL_ChannelProfilePage.ProfileDefined.NotDefined)
            {
                this.status = ProfileStatus.Empty;
            }
            else
            {
                this.status = ProfileStatus.Fail;
            }

            return this.status;
        }


        /// <summary>
        /// Returns the channel profile page to a blank state. It empties both tables, hides the
        /// geometry views, and clears offsets, warnings and drawings. It also relabels the headers
        /// with the selected device's entry from LXunits and puts the dimension graphics back at
        /// fixed canvas positions.
        /// </summary>
        public void ResetCanvas()
        {
            WL_DrawChannelProfile DrawForm = this.WL_ChannelProfilePage.Draw;
            this.WL_ChannelProfilePage.EmptyTable(this.WL_ChannelProfilePage.stackpanel_kFactor);
            this.WL_ChannelProfilePage.EmptyTable(this.WL_ChannelProfilePage.stackpanel_coordinates);

            this.WL_ChannelProfilePage.scrollviewer_channelGeometry.Visibility = Visibility.Hidden;
            this.WL_ChannelProfilePage.wrappanel_channelGeometry.Visibility = Visibility.Hidden;
            this.WL_ChannelProfilePage.textbox_xOffset.Text = "";
            this.WL_ChannelProfilePage.textbox_yOffset.Text = "";

            string unit = "";

            // Falls back to an empty unit when no device is selected (-1) or the index is outside
            // LXunits, so headers read "x []" instead of throwing.
            if (mw.SelectedDeviceIndex != -1 && mw.SelectedDeviceIndex < mw.LXunits.Count)
            {
                unit = mw.LXunits[mw.SelectedDeviceIndex];
            }

            this.WL_ChannelProfilePage.textblock_xOffsetUnit.Text = unit;
            this.WL_ChannelProfilePage.textblock_yOffsetUnit.Text = unit;
            // For a unit "m", the headers read "x [m]", "y [m]" and "Level [m]".
            this.WL_ChannelProfilePage.textblock_x.Text = "x [" + unit + "]";
            this.WL_ChannelProfilePage.textblock_y.Text = "y [" + unit + "]";
            this.WL_ChannelProfilePage.textblock_kLevel.Text = "Level [" + unit + "]";
            this.WL_ChannelProfilePage.textblock_xAxisUnit.Text = "x [" + unit + "]";
            this.WL_ChannelProfilePage.textblock_yAxisUnit.Text = "y [" + unit + "]";

            this.WL_ChannelProfilePage.button_setXOffset.Visibility = Visibility.Hidden;
            this.WL_ChannelProfilePage.button_setYOffset.Visibility = Visibility.Hidden;
            this.WL_ChannelProfilePage.textblock_warning.Text = "";
            this.WL_ChannelProfilePage.textblock_area.Text = "";
            this.WL_ChannelProfilePage.canvas_level.Visibility = Visibility.Hidden;

            DrawForm.ClearCanvas(this.WL_ChannelProfilePage.canvas_kFactor, true);
            DrawForm.ClearCanvas(this.WL_ChannelProfilePage.canvas_profileLine, true);
            DrawForm.ClearAxes();
            this.WL_ChannelProfilePage.path_profileLine.Data = null;
            this.WL_ChannelProfilePage.path_kFactor.Data = null;

            // The distance line starts at top 50 and is 650 tall, so it ends at 700, where its end
            // line sits; the arrow is 10 above at 690.
            this.WL_ChannelProfilePage.textblock_distance.Text = "distance";
            Canvas.SetTop(this.WL_ChannelProfilePage.textblock_distance, 414);
            this.WL_ChannelProfilePage.textblock_distanceUnit.Text = "";
            Canvas.SetTop(this.WL_ChannelProfilePage.textblock_distanceUnit, 260);
            this.WL_ChannelProfilePage.line_distance.Height = 650;
            Canvas.SetTop(this.WL_ChannelProfilePage.line_distance, 50);
            Canvas.SetTop(this.WL_ChannelProfilePage.path_distanceEndLine, 700);
            Canvas.SetTop(this.WL_ChannelProfilePage.path_distanceArrow, 690);

            // The x-offset line is 293 wide, matching the sensor canvas's left position of 293;
            // the right arrow sits 10 before it at 283.
            this.WL_ChannelProfilePage.textblock_xOffset.Text = "x offset";
            Canvas.SetLeft(this.WL_ChannelProfilePage.textblock_xOffset, 116);
            this.WL_ChannelProfilePage.textblock_xOffsetUnit2.Text = "";
            Canvas.SetLeft(this.WL_ChannelProfilePage.textblock_xOffsetUnit2, 186);
            this.WL_ChannelProfilePage.line_xOffset.Width = 293;
            Canvas.SetLeft(this.WL_ChannelProfilePage.path_rightArrow, 283);
            Canvas.SetLeft(this.WL_ChannelProfilePage.canvas_sensor, 293);
            this.WL_ChannelProfilePage.rectangle_sensor1.Fill = new SolidColorBrush(Color.FromArgb(255, 80, 92, 114));
            this.WL_ChannelProfilePage.rectangle_sensor2.Fill = new SolidColorBrush(Color.FromArgb(255, 80, 92, 114));

            this.WL_ChannelProfilePage.canvas_xOffsetDashed.Width = 335;
            Canvas.SetLeft(this.WL_ChannelProfilePage.canvas_xOffsetDashed, 333);
            Canvas.SetLeft(this.WL_ChannelProfilePage.line_xOffsetDashed, 0);
            this.WL_ChannelProfilePage.line_xOffsetDashed.Width = 330;

            this.WL_ChannelProfilePage.button_SaveChanges.Visibility = Visibility.Hidden;
            this.WL_ChannelProfilePage.button_DiscardChanges.Visibility = Visibility.Hidden;

            // Zeroed so values from a previous profile do not carry into the next load.
            this.WL_ChannelProfilePage.xHigh = 0;
            this.WL_ChannelProfilePage.xLow = 0;
            this.WL_ChannelProfilePage.yHigh = 0;
            this.WL_ChannelProfilePage.yLow = 0;
        }


        /// <summary>
        /// The result type of CheckProfileStatus; its values are 0, 1 and 2 in declaration order.
        /// </summary>
        public enum ProfileStatus
        {
            Empty,
            Fail,
            Success
        };

    }
}
