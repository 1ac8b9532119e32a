/*
 * Shows a device's settings, status and raw view pages in one frame under three tab buttons. Each
 * button navigates to its page and restyles the headers so the active tab is opaque white on a
 * gradient and the others half transparent. The pages come from the caller. Construction registers
 * the tab page with the main window and opens the settings tab by raising its click. Leaving
 * settings requires the view model's CheckAllSettings to pass, and StatusClicked is true only
 * while the status tab is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TalveVio
{
    public partial class SmartObserver_TabsPage : Page
    {
        /// <summary>
        /// Main window whose TabsPages and DataPageActive lists the constructor appends to.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        SolidColorBrush brush = new SolidColorBrush();
        SolidColorBrush selectedBrush = new SolidColorBrush();
        SolidColorBrush transparentBrush = new SolidColorBrush();
        LinearGradientBrush gradientBrush = new LinearGradientBrush();

        SmartObserver_NewSettingsPage NewSettingsPage;
        SmartObserver_StatusPage StatusPage;
        public RawViewPage RawViewPage;

        public SmartObserver_TabsPage()
        {
            InitializeComponent();
        }

        public SmartObserver_TabsPage(SmartObserver_NewSettingsPage newSettingsPage, SmartObserver_StatusPage statusPage, RawViewPage rawViewPage)
        {
            InitializeComponent();
            // Appends this page and a false flag to the two main-window lists in the same step.
            mw.TabsPages.Add(this);
            mw.DataPageActive.Add(false);
            NewSettingsPage = newSettingsPage;
            StatusPage = statusPage;
            this.RawViewPage = rawViewPage;
            StatusPage.StatusClicked = false;

            // A horizontal gradient running from a lighter blue at the right to a darker one at
            // the left, used behind the selected tab.
            gradientBrush.StartPoint = new Point(1, 1);
            gradientBrush.EndPoint = new Point(0, 1);
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 58, 83, 125), 0));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 38, 60, 96), 0.43955));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 37, 67), 0.887147));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 66), 0.916562));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 0.946708));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 1));

            // Unselected text is white at alpha 118 of 255, about 46% opacity.
            brush.Color = Color.FromArgb(118, 255, 255, 255);
            selectedBrush.Color = Color.FromArgb(255, 255, 255, 255);
            transparentBrush.Color = Color.FromArgb(0, 0, 0, 0);
            // Raising the click runs button_settings_clicked, so the pages and brushes must
            // already be set; the page opens on settings.
            button_settings.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));

        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
        }

        private void button_settings_clicked(object sender, RoutedEventArgs e)
        {
            // Refreshes the settings view model on every click, even when settings is already
            // shown.
            StatusPage.StatusClicked = false;
            NewSettingsPage._viewModel.Refresh();
            frame_settingsAndImage.Navigate(NewSettingsPage);
            textblock_settings.Foreground = selectedBrush;
            textblock_status.Foreground = brush;
            textblock_rawView.Foreground = brush;
            border_settings.Background = gradientBrush;
            border_status.Background = transparentBrush;
            border_rawView.Background = transparentBrush;
            border_settings.BorderThickness = new Thickness(1, 0, 1, 0);
            border_status.BorderThickness = new Thickness(0, 0, 0, 1);
            border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
        }

        private void button_status_clicked(object sender, RoutedEventArgs e)
        {
            // If CheckAllSettings fails, the current page and all tab styles stay unchanged.
            if (NewSettingsPage._viewModel.CheckAllSettings())
            {
                frame_settingsAndImage.Navigate(StatusPage);
                textblock_status.Foreground = selectedBrush;
                textblock_settings.Foreground = brush;
                textblock_rawView.Foreground = brush;
                border_status.Background = gradientBrush;
                border_settings.Background = transparentBrush;
                border_rawView.Background = transparentBrush;
                border_status.BorderThickness = new Thickness(1, 0, 1, 0);
                border_settings.BorderThickness = new Thickness(1, 0, 0, 1);
                border_rawView.BorderThickness = new Thickness(0, 0, 0, 1);
                // Set after navigating and before the progress bars reload; the other two tabs
                // clear it.
                StatusPage.StatusClicked = true;
                StatusPage.ReloadProgressBars();
            }
        }

        private void button_rawView_clicked(object sender, RoutedEventArgs e)
        {
            if (NewSettingsPage._viewModel.CheckAllSettings())
            {
                StatusPage.StatusClicked = false;
                frame_settingsAndImage.Navigate(RawViewPage);
                textblock_rawView.Foreground = selectedBrush;
                textblock_settings.Foreground = brush;
                textblock_status.Foreground = brush;
                border_rawView.Background = gradientBrush;
                border_settings.Background = transparentBrush;
                border_status.Background = transparentBrush;
                border_rawView.BorderThickness = new Thickness(1, 0, 1, 0);
                border_settings.BorderThickness = new Thickness(1, 0, 0, 1);
                border_status.BorderThickness = new Thickness(0, 0, 0, 1);
            }
        }

    }
}
