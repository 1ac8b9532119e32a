/*
 * A WPF page that hosts one device's content frame and its strip of tab buttons, switching the
 * frame between the settings, data, echo curve, raw view and channel profile pages. Each tab
 * handler first records this page as the main window's selected page for the current device index.
 * It then runs the settings-panel checks and/or the profile-table checks, and only if they pass
 * does it navigate and restyle the strip. The profile tab blurs the main window, may refuse on an
 * RS-485 Modbus link with old firmware, and on its first click asks the device whether a profile
 * exists and loads it. ResetCanvas returns the channel profile page to its blank layout before
 * each load attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using CsvHelper;

namespace TalveVio
{
    public partial class SettingsAndDataPage : Page
    {
        /// <summary>
        /// Stays true until a profile check returns Success or Fail, so every profile click
        /// re-queries the device while the device reports no profile; after that, clicks go
        /// straight to the already loaded ChannelProfilePage.
        /// </summary>
        public bool profileButtonFirstClick = true;
        /// <summary>
        /// The cast runs when the field is initialized, so Application.Current.MainWindow must
        /// already be a MainWindow when this page is created; any other window type makes the cast
        /// throw.
        /// </summary>
        MainWindow mw = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Result of CheckProfileStatus: Success when the device reports a defined profile, Empty
        /// when it reports none, Fail for any other outcome.
        /// </summary>
        public enum ProfileStatus
        {
            Empty, Fail, Success
        }
        /// <summary>
        /// brush is white at alpha 118 for unselected tab text, selectedBrush is opaque white for
        /// the selected tab's text, and transparentBrush clears inactive tab backgrounds;
        /// gradientBrush fills the selected tab.
        /// </summary>
        SolidColorBrush brush = new SolidColorBrush();
        SolidColorBrush selectedBrush = new SolidColorBrush();
        SolidColorBrush transparentBrush = new SolidColorBrush();
        LinearGradientBrush gradientBrush = new LinearGradientBrush();

        /// <summary>
        /// Set to true while NavigateToPage fetches a profile and false once the fetch succeeds or
        /// fails; it starts as true and stays true until a fetch finishes.
        /// </summary>
        public bool LoadingProfile = true;

        /// <summary>
        /// Copied from the serial interface at construction; it chooses between the RS-232 and the
        /// Modbus variants of every profile call below.
        /// </summary>
        public SerialInterface.ConnectionType Connection;
        public DeviceSettingsPage SettingsPage;
        DeviceDataPage DataPage;
        EchoCurvePage EchoPage;
        public RawViewPage RawViewPage;
        SelectOrDefineShapePage SelectOrDefinePage;
        List<DeviceProperty> Properties;
        SerialInterface SerialInterface;

        ChannelProfilePage ChannelProfilePage;


        /// <summary>
        /// Holds the last value computed by CheckProfileStatus.
        /// </summary>
        ProfileStatus status;
        /// <summary>
        /// Only builds the XAML tree; the page references used by the click handlers are assigned
        /// by the other constructor.
        /// </summary>
        public SettingsAndDataPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wires the shared sub-pages, builds the brushes, resets the settings values and then
        /// simulates a click on the data tab.
        /// </summary>
        public SettingsAndDataPage(SerialInterface serialInterface, DeviceSettingsPage pageSettings, DeviceDataPage pageData, EchoCurvePage pageEchoCurve, RawViewPage rawViewPage, SelectOrDefineShapePage pageSelectOrDefine, List<DeviceProperty> properties, string deviceName, ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();

            // One page and one data-active flag are appended per construction, so later lookups by
            // mw.SelectedDeviceIndex assume that this page's position in both lists matches its
            // device index.
            mw.SelectedSettingsAndDataPage.Add(this);
            mw.DataPageActive.Add(false);

            SerialInterface = serialInterface;
            Connection = serialInterface.Connection;
            SettingsPage = pageSettings;
            DataPage = pageData;
            EchoPage = pageEchoCurve;
            RawViewPage = rawViewPage;
            SelectOrDefinePage = pageSelectOrDefine;
            Properties = properties;
            ChannelProfilePage = channelProfilePage;

            // The gradient runs horizontally from the right edge (1,1) to the left edge (0,1),
            // through six dark blue stops.
            gradientBrush.StartPoint = new System.Windows.Point(1, 1);
            gradientBrush.EndPoint = new System.Windows.Point(0, 1);

            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 58, 83, 125), 0.000));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 38, 60, 96), 0.43955));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 37, 67), 0.887147));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 66), 0.916562));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 0.946708));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 1.000));

            brush.Color = Color.FromArgb(118, 255, 255, 255);
            selectedBrush.Color = Color.FromArgb(255, 255, 255, 255);
            transparentBrush.Color = Color.FromArgb(0, 0, 0, 0);

            SettingsPage.ResetAllValues();

            // Blocks the UI thread for half a second before the simulated click.
            System.Threading.Thread.Sleep(500);

            // RaiseEvent delivers the click synchronously to button_data_clicked, which marks the
            // data page active and navigates to DataPage only if all settings and profile checks
            // pass.
            button_data.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

            mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex] = this;

            // This styling is applied unconditionally, so the data tab looks selected even when
            // the simulated click's checks failed and the frame did not navigate.
            textblock_data.Foreground = selectedBrush;
            textblock_settings.Foreground = brush;
            textblock_echoCurve.Foreground = brush;
            textblock_rawView.Foreground = brush;
            textblock_profile.Foreground = brush;

            border_data.Background = gradientBrush;
            border_settings.Background = transparentBrush;
            border_echoCurve.Background = transparentBrush;
            border_rawView.Background = transparentBrush;
            border_profile.Background = transparentBrush;
            // The selected tab gets left and right edges with no bottom edge, while each of the
            // other tabs gets only a bottom line.
            border_data.BorderThickness = new Thickness(1, 0, 1, 0);
            border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
            border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
            border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
            border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
            // The profile tab is visible only for this one exact device name; any other name,
            // including a different spelling or casing, collapses it.
            if (deviceName != "RSS-2-300 WL")
            {
                button_profile.Visibility = Visibility.Collapsed;
            }
            else
            {
                button_profile.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Marks the data page active for the current device, then switches to DataPage if all
        /// three settings panels and the profile checks return true.
        /// </summary>
        private void button_data_clicked(object sender, RoutedEventArgs e)
        {
            mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex] = this;
            // The flags are updated before the checks, so they keep these values even when the
            // navigation below is refused.
            mw.DataPageActive[mw.SelectedDeviceIndex] = true;

            bool Interfaces_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_interfaces);
            bool Processing_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_processing);
            bool Measurements_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_measurement);
            // The && chain short-circuits: CheckIfSaved runs only if both the coordinates table
            // and the k-factor table pass CheckIfSet.
            bool ProfileStatus = ChannelProfilePage.CheckIfSet(ChannelProfilePage.stackpanel_coordinates) && ChannelProfilePage.CheckIfSet(ChannelProfilePage.stackpanel_kFactor) && ChannelProfilePage.CheckIfSaved();
            if (Interfaces_settingsChanged && Processing_settingsChanged && Measurements_settingsChanged && ProfileStatus)
            {
                frame_settingsAndData.Navigate(DataPage);
                // The WinForms message pump processes pending messages at this point, so the
                // navigation and the layout work are handled before the restyling continues.
                System.Windows.Forms.Application.DoEvents();
                textblock_data.Foreground = selectedBrush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_rawView.Foreground = brush;
                textblock_profile.Foreground = brush;

                border_data.Background = gradientBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_profile.Background = transparentBrush;

                border_data.BorderThickness = new Thickness(1, 0, 1, 0);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);

                // Leaving the profile view through this tab marks profile definition as inactive.
                ChannelProfilePage.DefiningProfile = TalveVio.ChannelProfilePage.DefinigProfileStatus.Inactive;
            }
        }

        /// <summary>
        /// Unlike the other content tabs, this one requires only the profile checks and not the
        /// settings-panel checks.
        /// </summary>
        private void button_settings_clicked(object sender, RoutedEventArgs e)
        {
            mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex] = this;
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;
            bool ProfileStatus = ChannelProfilePage.CheckIfSet(ChannelProfilePage.stackpanel_coordinates) && ChannelProfilePage.CheckIfSet(ChannelProfilePage.stackpanel_kFactor) && ChannelProfilePage.CheckIfSaved();
            if (ProfileStatus)
            {
                // The values are reset each time before the settings page is shown again.
                SettingsPage.ResetAllValues();
                frame_settingsAndData.Navigate(SettingsPage);
                System.Windows.Forms.Application.DoEvents();
                textblock_settings.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_rawView.Foreground = brush;
                textblock_profile.Foreground = brush;

                border_settings.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_profile.Background = transparentBrush;

                border_settings.BorderThickness = new Thickness(1, 0, 1, 0);
                // Here the data tab keeps a left edge together with its bottom line, while the
                // other unselected tabs get only the bottom line.
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);

                ChannelProfilePage.DefiningProfile = TalveVio.ChannelProfilePage.DefinigProfileStatus.Inactive;

            }
        }

        /// <summary>
        /// Uses the same gating as the data tab (three settings panels plus the profile checks) but
        /// navigates to EchoPage without pumping messages.
        /// </summary>
        private void button_echoCurve_clicked(object sender, RoutedEventArgs e)
        {
            mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex] = this;
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;

            bool Interfaces_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_interfaces);
            bool Processing_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_processing);
            bool Measurements_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_measurement);
            bool ProfileStatus = ChannelProfilePage.CheckIfSet(ChannelProfilePage.stackpanel_coordinates) && ChannelProfilePage.CheckIfSet(ChannelProfilePage.stackpanel_kFactor) && ChannelProfilePage.CheckIfSaved();
            if (Interfaces_settingsChanged && Processing_settingsChanged && Measurements_settingsChanged && ProfileStatus)
            {
                frame_settingsAndData.Navigate(EchoPage);
                textblock_echoCurve.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_rawView.Foreground = brush;
                textblock_profile.Foreground = brush;

                border_echoCurve.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_profile.Background = transparentBrush;

                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(1, 0, 1, 0);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
                ChannelProfilePage.DefiningProfile = TalveVio.ChannelProfilePage.DefinigProfileStatus.Inactive;
            }
        }

        /// <summary>
        /// Uses the same gating and restyling pattern as the echo curve tab, with RawViewPage as
        /// the target.
        /// </summary>
        private void button_rawView_clicked(object sender, RoutedEventArgs e)
        {
            mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex] = this;
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;

            bool Interfaces_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_interfaces);
            bool Processing_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_processing);
            bool Measurements_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_measurement);
            bool ProfileStatus = ChannelProfilePage.CheckIfSet(ChannelProfilePage.stackpanel_coordinates) && ChannelProfilePage.CheckIfSet(ChannelProfilePage.stackpanel_kFactor) && ChannelProfilePage.CheckIfSaved();
            if (Interfaces_settingsChanged && Processing_settingsChanged && Measurements_settingsChanged && ProfileStatus)
            {
                frame_settingsAndData.Navigate(RawViewPage);
                textblock_rawView.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_profile.Foreground = brush;

                border_rawView.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_profile.Background = transparentBrush;

                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(1, 0, 1, 0);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_profile.BorderThickness = new Thickness(0, 0, 0, 1);
                ChannelProfilePage.DefiningProfile = TalveVio.ChannelProfilePage.DefinigProfileStatus.Inactive;
            }
        }

        /// <summary>
        /// Blurs the main window while the profile is prepared; the blur is removed and the window
        /// reactivated on every path, including the early firmware refusal.
        /// </summary>
        private void button_profile_clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new BlurEffect();
            System.Windows.Forms.Application.DoEvents();
            if(Connection == SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                // The dots are stripped from the firmware string before parsing, e.g. "6.4.0"
                // becomes 640 and is refused, while "6.4.1" becomes 641 and passes; a string with
                // other non-digit characters makes Convert.ToInt32 throw.
                if (Convert.ToInt32(SettingsPage.FW.Replace(".", "")) < 641)
                {
                    mw.Effect = new BlurEffect();
                    MessageBoxWindow.Show("", "Channel profile definition not possible on RS-485 interface for devices with firmware versions up to 6.4.0.\n\nPlease connect via RS-232 interface to define the channel profile or update firmware.");
                    mw.Effect = null;
                    mw.Activate();
                    return;
                }
            }
            
            // Only the settings panels are checked here, not the profile tables, since the profile
            // is the thing being defined.
            mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex] = this;

            bool Interfaces_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_interfaces);
            bool Processing_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_processing);
            bool Measurements_settingsChanged = SettingsPage.CheckSettings(SettingsPage.stackpanel_measurement);

            // Blocks the UI thread for 1.5 seconds while the window is blurred.
            Thread.Sleep(1500);

            if (Interfaces_settingsChanged && Processing_settingsChanged && Measurements_settingsChanged)
            {
                SerialInterface.ProfileStatus = SerialInterface.ProfileDefinitionStatus.ProfileDefinitionActive;

                mw.DataPageActive[mw.SelectedDeviceIndex] = false;
                // The frame shows a blank page first and keeps it until one of the branches below
                // navigates again.
                EmptyPage newPage = new EmptyPage();
                frame_settingsAndData.Navigate(newPage);
                SettingsPage.ResetAllValues();
                // Stays Active after the first-click branch, while the else branch sets it back to
                // Inactive.
                ChannelProfilePage.DefiningProfile = TalveVio.ChannelProfilePage.DefinigProfileStatus.Active;
                textblock_profile.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_rawView.Foreground = brush;

                border_profile.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_profile.BorderThickness = new Thickness(1, 0, 1, 0);
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);

                // An Empty result leaves the flag true, so the next click asks the device again; a
                // Success or Fail result stops future queries.
                if (profileButtonFirstClick)
                {
                    status = CheckProfileStatus();
                    NavigateToPage(status);
                    if (status != ProfileStatus.Empty)
                        profileButtonFirstClick = false;

                }
                else
                {
                    // Later clicks reuse the loaded page without reading the profile from the
                    // device again.
                    frame_settingsAndData.Navigate(ChannelProfilePage);
                    ChannelProfilePage.DefiningProfile = TalveVio.ChannelProfilePage.DefinigProfileStatus.Inactive;
                }
            }
            // Runs even when the settings checks failed and no navigation happened.
            mw.Effect = null;
            mw.Activate();
            SerialInterface.ProfileStatus = SerialInterface.ProfileDefinitionStatus.ProfileDefinitionInactive;
        }

        /// <summary>
        /// Empty shows the select/define panel, Success loads the profile with up to three
        /// attempts, and any other status shows the loading-error panel.
        /// </summary>
        public void NavigateToPage(ProfileStatus status)
        {
            if (status == ProfileStatus.Empty)
            {
                SelectOrDefinePage.stackpanel_selectOrDefine.Visibility = System.Windows.Visibility.Visible;
                SelectOrDefinePage.stackpanel_errorLoading.Visibility = System.Windows.Visibility.Hidden;
                frame_settingsAndData.Navigate(SelectOrDefinePage);
            }
            else if (status == ProfileStatus.Success)
            {
                ChannelProfile channelProfile = new ChannelProfile();
                bool getProfileSuccess = false;
                LoadingProfile = true;

                // Each attempt clears the canvas and then fetches. The Modbus path waits 2 seconds
                // before every attempt, so three Modbus failures block for at least 6 seconds. For
                // example, two failures followed by a success leave tries at 0 and
                // getProfileSuccess true.
                int tries = 3;
                while ((!getProfileSuccess) && (tries > 0))
                {
                    if (Connection == SerialInterface.ConnectionType.RS232SerialConnection)
                    {
                        ResetCanvas();
                        getProfileSuccess = ChannelProfilePage.GetFlowParams(channelProfile);
                        tries -= 1;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(2000);
                        ResetCanvas();
                        getProfileSuccess = ChannelProfilePage.GetModbusFlowParams(channelProfile);
                        tries -= 1;
                    }
                }
                if (getProfileSuccess)
                {
                    frame_settingsAndData.Navigate(ChannelProfilePage);

                    LoadingProfile = false;
                }
                else
                {
                    // Reached only after all three attempts fail, and the loading-error panel is
                    // shown in place of the selection panel.
                    SelectOrDefinePage.stackpanel_selectOrDefine.Visibility = System.Windows.Visibility.Hidden;
                    SelectOrDefinePage.stackpanel_errorLoading.Visibility = System.Windows.Visibility.Visible;
                    frame_settingsAndData.Navigate(SelectOrDefinePage);
                    LoadingProfile = false;
                }
            }
            else
            {
                SelectOrDefinePage.stackpanel_selectOrDefine.Visibility = System.Windows.Visibility.Hidden;
                SelectOrDefinePage.stackpanel_errorLoading.Visibility = System.Windows.Visibility.Visible;
                frame_settingsAndData.Navigate(SelectOrDefinePage);
            }

        }

        /// <summary>
        /// Repeats the existence query with no delay or limit until the result is something other
        /// than InProcess, then maps Defined to Success, NotDefined to Empty and anything else to
        /// Fail, storing the result in the status field as well.
        /// </summary>
        ProfileStatus CheckProfileStatus()
        {
            while (ChannelProfilePage.ProfileDefinedStatus == ChannelProfilePage.ProfileDefined.InProcess)
            {
                if (Connection == SerialInterface.ConnectionType.RS232SerialConnection)
                    ChannelProfilePage.ProfileDefinedStatus = ChannelProfilePage.IfExistsProfile();
                else
                    ChannelProfilePage.ProfileDefinedStatus = ChannelProfilePage.IfExistsModbusProfile();
            }


            if (ChannelProfilePage.ProfileDefinedStatus == ChannelProfilePage.ProfileDefined.Defined)
                status = ProfileStatus.Success;
            else if (ChannelProfilePage.ProfileDefinedStatus == ChannelProfilePage.ProfileDefined.NotDefined)
                status = ProfileStatus.Empty;
            else
                status = ProfileStatus.Fail;
            return status;
        }

        /// <summary>
        /// Empties both tables, hides the geometry view and the save/discard buttons, restores the
        /// default marker positions, colours and unit labels, clears the drawn paths and zeroes the
        /// four extreme values.
        /// </summary>
        public void ResetCanvas()
        {
            DrawChannelProfile draw = ChannelProfilePage.Draw;
            ChannelProfilePage.EmptyTable(ChannelProfilePage.stackpanel_kFactor);
            ChannelProfilePage.EmptyTable(ChannelProfilePage.stackpanel_coordinates);

            // Reset scroll viewer
            ChannelProfilePage.scrollviewer_channelGeometry.Visibility = System.Windows.Visibility.Hidden;
            ChannelProfilePage.wrappanel_channelGeometry.Visibility = System.Windows.Visibility.Hidden;
            // Reset text boxes and buttons
            ChannelProfilePage.textbox_xOffset.Text = "";
            ChannelProfilePage.textbox_yOffset.Text = "";

            // Reset unit strings
            string yAxisUnit = "";
            // The unit is taken from mw.LXunits only when the device index is not 1 and lies
            // within the list; otherwise it stays empty and the labels read like "x []". For
            // example, index 0 with LXunits[0] = "m" gives "x [m]".
            if ((mw.SelectedDeviceIndex != 1))
            {
                if (mw.SelectedDeviceIndex < mw.LXunits.Count)
                {
                    yAxisUnit = mw.LXunits[mw.SelectedDeviceIndex];
                }
            }
            ChannelProfilePage.textblock_xOffsetUnit.Text = yAxisUnit;
            ChannelProfilePage.textblock_yOffsetUnit.Text = yAxisUnit;
            ChannelProfilePage.textblock_x.Text = "x [" + yAxisUnit + "]";
            ChannelProfilePage.textblock_y.Text = "y [" + yAxisUnit + "]";
            ChannelProfilePage.textblock_kLevel.Text = "Level [" + yAxisUnit + "]";
            ChannelProfilePage.textblock_xAxisUnit.Text = "x [" + yAxisUnit + "]";
            ChannelProfilePage.textblock_yAxisUnit.Text = "y [" + yAxisUnit + "]";
            ChannelProfilePage.button_setXOffset.Visibility = System.Windows.Visibility.Hidden;
            ChannelProfilePage.button_setYOffset.Visibility = System.Windows.Visibility.Hidden;
            ChannelProfilePage.textblock_sensorHeightWarning.Visibility = System.Windows.Visibility.Hidden;
            ChannelProfilePage.textblock_warning.Text = "";
            ChannelProfilePage.textblock_area.Text = "";
            ChannelProfilePage.canvas_level.Visibility = System.Windows.Visibility.Hidden;

            // redraw
            draw.ClearCanvas(ChannelProfilePage.canvas_kFactor, true);
            draw.ClearCanvas(ChannelProfilePage.canvas_profileLine, true);
            draw.ClearAxes();

            // clear leftover data
            ChannelProfilePage.path_profileLine.Data = null;
            ChannelProfilePage.path_kFactor.Data = null;

            // distance line and arrow
            ChannelProfilePage.textblock_distance.Text = "distance";
            // These are fixed default coordinates: the distance line starts at top 50 and is 650
            // tall, so it ends at 700, where the end line is placed, and the arrow sits 10 above
            // that at 690.
            Canvas.SetTop(ChannelProfilePage.textblock_distance, 414);
            ChannelProfilePage.textblock_distanceUnit.Text = "";
            Canvas.SetTop(ChannelProfilePage.textblock_distanceUnit, 260);
            ChannelProfilePage.line_distance.Height = 650;
            Canvas.SetTop(ChannelProfilePage.line_distance, 50);
            Canvas.SetTop(ChannelProfilePage.path_distanceEndLine, 700);
            Canvas.SetTop(ChannelProfilePage.path_distanceArrow, 690);
            // x offset line and arrow
            ChannelProfilePage.textblock_xOffset.Text = "x offset";
            Canvas.SetLeft(ChannelProfilePage.textblock_xOffset, 116);
            ChannelProfilePage.textblock_xOffsetUnit2.Text = "";
            Canvas.SetLeft(ChannelProfilePage.textblock_xOffsetUnit2, 186);
            // The x offset line is 293 wide, matching the sensor canvas left position of 293, and
            // the right arrow sits 10 before it at 283.
            ChannelProfilePage.line_xOffset.Width = 293;
            Canvas.SetLeft(ChannelProfilePage.path_rightArrow, 283);
            Canvas.SetLeft(ChannelProfilePage.canvas_sensor, 293);

            // reset colours
            ChannelProfilePage.rectangle_sensor1.Fill = new SolidColorBrush(Color.FromArgb(255, 80, 92, 114));
            ChannelProfilePage.rectangle_sensor2.Fill = new SolidColorBrush(Color.FromArgb(255, 80, 92, 114));
            // dashed line for x offset
            ChannelProfilePage.canvas_xOffsetDashed.Width = 335;
            Canvas.SetLeft(ChannelProfilePage.canvas_xOffsetDashed, 333);
            Canvas.SetLeft(ChannelProfilePage.line_xOffsetDashed, 0);
            ChannelProfilePage.line_xOffsetDashed.Width = 330;

            // discard and save changes buttons and scaling
            ChannelProfilePage.button_SaveChanges.Visibility = System.Windows.Visibility.Hidden;
            ChannelProfilePage.button_DiscardChanges.Visibility = System.Windows.Visibility.Hidden;
            // All four extreme values are zeroed so that nothing from a previous profile remains
            // when the next load runs.
            ChannelProfilePage.xHigh = 0;
            ChannelProfilePage.xLow = 0;
            ChannelProfilePage.yHigh = 0;
            ChannelProfilePage.yLow = 0;
        }

    }
}
