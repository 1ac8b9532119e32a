/*
 * Hosts one device's five sub-pages (data, settings, wave parameters, echo curve and raw view) in
 * a single frame, and switches between them from a row of tab buttons. The full constructor adds
 * this page to the main window's TabsPages and a false flag to DataPageActive in the same step. It
 * then selects the data tab and starts a worker thread that later decides whether the wave
 * parameters tab is shown. Each click handler writes the "data page active" flag for
 * mw.SelectedDeviceIndex. All handlers except settings navigate and restyle only when
 * CheckAllSettings on the settings page's view model returns true. Restyling gives the chosen tab
 * white text, the gradient background and side borders, and gives the others dimmed text, a
 * transparent background and a bottom border.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static TalveVio.App_SerialInterface;

namespace TalveVio
{
    public partial class LX_TabsPage : Page
    {
        /// <summary>
        /// Field initializer, so it runs before either constructor body; it needs the application's
        /// main window to be an App_MainWindow, or the cast throws InvalidCastException.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;

        public LX_NewDataPage NewDataPage;
        public LX_NewSettingsPage NewSettingsPage;
        private LX_WaveParametersPage WaveParamsPage;
        private Radar_EchoCurvePage EchoPage;
        public RawViewPage RawViewPage;

        /// <summary>
        /// Kept only so SetVisibilityOfWaveParamsTab can look up the "# nmea_protocol_flags" entry
        /// on the worker thread.
        /// </summary>
        private List<DeviceProperty> Properties;

        private App_SerialInterface SerialInterface;
        public ConnectionType Connection;

        /// <summary>
        /// Text colour of unselected tabs: white with alpha 118 of 255, about 46% opaque.
        /// </summary>
        private SolidColorBrush brush = new SolidColorBrush();
        /// <summary>
        /// Fully opaque white, used for the selected tab's text.
        /// </summary>
        public SolidColorBrush selectedBrush = new SolidColorBrush();
        /// <summary>
        /// Alpha 0, so unselected tab borders show no fill.
        /// </summary>
        private SolidColorBrush transparentBrush = new SolidColorBrush();
        /// <summary>
        /// Background of the selected tab, filled in by the full constructor.
        /// </summary>
        private LinearGradientBrush gradientBrush = new LinearGradientBrush();

        /// <summary>
        /// Only builds the XAML tree; it leaves the sub-pages, properties and serial interface
        /// unset and does not register with the main window, so the handlers below depend on the
        /// other constructor.
        /// </summary>
        public LX_TabsPage()
        {
            InitializeComponent();
        }

        public LX_TabsPage(App_SerialInterface serialInterface, LX_NewDataPage newDataPage, LX_NewSettingsPage newSettingsPage, LX_WaveParametersPage waveParamsPage, Radar_EchoCurvePage echoCurvePage, RawViewPage rawViewPage, List<DeviceProperty> properties, bool IsSnow)
        {
            InitializeComponent();
            // Appends this page and its flag together, so the two lists in the main window grow in
            // step.
            mw.TabsPages.Add(this);
            mw.DataPageActive.Add(false);

            SerialInterface = serialInterface;
            this.Connection = serialInterface.Connection;

            NewDataPage = newDataPage;
            NewSettingsPage = newSettingsPage;
            EchoPage = echoCurvePage;
            WaveParamsPage = waveParamsPage;
            this.RawViewPage = rawViewPage;

            this.Properties = properties;

            // Relative coordinates running from the right edge (1,1) to the left edge (0,1) give a
            // horizontal gradient: offset 0, the lighter blue, sits on the right and the stops
            // darken toward the left.
            gradientBrush.StartPoint = new Point(1, 1);
            gradientBrush.EndPoint = new Point(0, 1);
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 58, 83, 125), 0.000));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 38, 60, 96), 0.43955));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 37, 67), 0.887147));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 66), 0.916562));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 0.946708));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 1.000));
            brush.Color = Color.FromArgb(118, 255, 255, 255);
            selectedBrush.Color = Color.FromArgb(255, 255, 255, 255);
            transparentBrush.Color = Color.FromArgb(000, 000, 0000, 000);

            // Raising Click runs the handler attached to button_data, which navigates only if the
            // settings check passes; the styling below is applied either way, so the data tab
            // always starts out looking selected.
            button_data.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            textblock_data.Foreground = selectedBrush;
            textblock_waveParams.Foreground = brush;
            textblock_settings.Foreground = brush;
            textblock_echoCurve.Foreground = brush;
            textblock_rawView.Foreground = brush;

            border_data.Background = gradientBrush;
            border_waveParams.Background = transparentBrush;
            border_settings.Background = transparentBrush;
            border_echoCurve.Background = transparentBrush;
            border_rawView.Background = transparentBrush;

            // Thickness is (left, top, right, bottom): the selected tab gets side lines and no
            // bottom line, while the others get only a bottom line, so the chosen tab looks open
            // toward the frame.
            border_data.BorderThickness = new Thickness(1, 0, 1, 0);
            border_waveParams.BorderThickness = new Thickness(0, 0, 0, 1);
            border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
            border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
            border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);

            // Runs off the UI thread so the 1.5 s wait inside SetVisibilityOfWaveParamsTab does
            // not freeze the window; a plain Thread is a foreground thread by default.
            System.Threading.Thread PlusTypeThread = new System.Threading.Thread(() =>
            {
                SetVisibilityOfWaveParamsTab(IsSnow, serialInterface);
            });
            PlusTypeThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread, so every visibility change goes through Dispatcher.Invoke,
        /// which blocks until the UI thread has applied it. The tab ends up visible only when
        /// IsSnow is false, Hz10 is true, the firmware number is at least 260, and the "#
        /// nmea_protocol_flags" value is "0" or "2".
        /// </summary>
        private void SetVisibilityOfWaveParamsTab(bool IsSnow, App_SerialInterface serialInterface)
        {
            // Waits 1.5 s before Hz10 and FWVersion are read.
            System.Threading.Thread.Sleep(1500);
            // Firmware is compared after its dots are removed: "2.6.0" becomes 260 and passes,
            // "2.5.9" becomes 259 and hides the tab, and "2.6.10" becomes 2610 and passes. Text
            // that still holds non-digits after that makes Convert.ToInt32 throw FormatException.
            if (!IsSnow && serialInterface.Hz10)
            {
                //Min. version with Wave parameters support
                if (Convert.ToInt32(serialInterface.FWVersion.Replace(".","")) >= 260)
                {
                    // If no property has that identification, the button keeps its XAML
                    // visibility; if several match, the last match decides.
                    foreach (DeviceProperty p in Properties)
                    {
                        // Exact, case-sensitive match that includes the "# " prefix.
                        if (p.GetIdentification() == "# nmea_protocol_flags")
                        {
                            string value = p.GetValueString();
                            // Only the exact strings "0" and "2" show the tab; any other value,
                            // including an empty one, hides it.
                            if (value == "0" || value == "2")
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    button_waveParams.Visibility = System.Windows.Visibility.Visible;
                                });
                            }
                            else
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    // Hidden, not Collapsed, so the button keeps its space in the
                                    // tab row and the other tabs do not shift.
                                    button_waveParams.Visibility = System.Windows.Visibility.Hidden;
                                });
                            }
                        }
                    }
                }
                else //Min. version without Wave parameters support
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        button_waveParams.Visibility = System.Windows.Visibility.Hidden;
                    });
                }
            }
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    button_waveParams.Visibility = System.Windows.Visibility.Hidden;
                });
            }
        }


        /// <summary>
        /// The flag is set to true before the settings check, so it stays true even when the check
        /// fails and no navigation happens.
        /// </summary>
        private void button_data_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = true;
            //Check settings on device
            bool readSettings = NewSettingsPage._viewModel.CheckAllSettings();
            // A false result leaves the frame and the tab styling exactly as they were.
            if (readSettings == true)
            {
                frame_settingsAndData.Navigate(NewDataPage);
                textblock_data.Foreground = selectedBrush;
                textblock_waveParams.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_rawView.Foreground = brush;
                border_data.Background = gradientBrush;
                border_waveParams.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_data.BorderThickness = new Thickness(1, 0, 1, 0);
                border_waveParams.BorderThickness = new Thickness(0, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
            }
        }

        /// <summary>
        /// Unlike the other tabs, settings is never gated by CheckAllSettings; it always refreshes
        /// the view model, then navigates.
        /// </summary>
        private void button_settings_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;

            //Check settings on device
            NewSettingsPage._viewModel.Refresh();
            frame_settingsAndData.Navigate(NewSettingsPage);
            textblock_settings.Foreground = selectedBrush;
            textblock_data.Foreground = brush;
            textblock_waveParams.Foreground = brush;
            textblock_echoCurve.Foreground = brush;
            textblock_rawView.Foreground = brush;
            border_settings.Background = gradientBrush;
            border_data.Background = transparentBrush;
            border_waveParams.Background = transparentBrush;
            border_echoCurve.Background = transparentBrush;
            border_rawView.Background = transparentBrush;
            border_settings.BorderThickness = new Thickness(1, 0, 1, 0);
            // When another tab is selected, the data tab keeps its left edge as well as a bottom
            // line, (1,0,0,1), closing the row's left end; the data handler restores (1,0,1,0).
            border_data.BorderThickness = new Thickness(1, 0, 0, 1);
            border_waveParams.BorderThickness = new Thickness(0, 0, 0, 1);
            border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
            border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// This tab and the data tab set the flag to true; settings, echo curve and raw view set it
        /// to false.
        /// </summary>
        private void button_waveParams_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = true;
            //Check settings on device
            bool readSettings = NewSettingsPage._viewModel.CheckAllSettings();
            if (readSettings == true)
            {
                frame_settingsAndData.Navigate(WaveParamsPage);
                textblock_waveParams.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                textblock_rawView.Foreground = brush;
                border_waveParams.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_waveParams.BorderThickness = new Thickness(1, 0, 1, 0);
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
            }
        }

        /// <summary>
        /// Same check, navigation and restyling as the data tab, with the echo curve page as target
        /// and the flag set to false.
        /// </summary>
        private void button_echoCurve_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;
            //Check settings on device
            bool readSettings = NewSettingsPage._viewModel.CheckAllSettings();
            if (readSettings == true)
            {
                frame_settingsAndData.Navigate(EchoPage);
                textblock_echoCurve.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_waveParams.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_rawView.Foreground = brush;
                border_echoCurve.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_waveParams.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_waveParams.BorderThickness = new Thickness(0, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_echoCurve.BorderThickness = new Thickness(1, 0, 1, 0);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
            }
        }

        /// <summary>
        /// Same pattern again, for the raw view page.
        /// </summary>
        private void button_rawView_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;
            //Check settings on device            
            bool readSettings = NewSettingsPage._viewModel.CheckAllSettings();
            if (readSettings == true)
            {
                frame_settingsAndData.Navigate(RawViewPage);
                textblock_rawView.Foreground = selectedBrush;
                textblock_data.Foreground = brush;
                textblock_waveParams.Foreground = brush;
                textblock_settings.Foreground = brush;
                textblock_echoCurve.Foreground = brush;
                border_rawView.Background = gradientBrush;
                border_data.Background = transparentBrush;
                border_waveParams.Background = transparentBrush;
                border_settings.Background = transparentBrush;
                border_echoCurve.Background = transparentBrush;
                border_data.BorderThickness = new Thickness(1, 0, 0, 1);
                border_waveParams.BorderThickness = new Thickness(0, 0, 0, 1);
                border_settings.BorderThickness = new Thickness(0, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(1, 0, 1, 0);
                border_echoCurve.BorderThickness = new Thickness(0, 0, 0, 1);
            }
        }
    }
}
