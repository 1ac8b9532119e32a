/*
 * Hosts a two-tab view that swaps a frame between an injected device settings page and a HydroCam
 * image page, styling the tab headers to mark which one is active. The constructor appends one
 * entry to each of two parallel main-window lists, stores the pages, builds the brushes that both
 * click handlers share, then opens the settings tab by raising its button's Click event. The image
 * tab opens only after the settings page accepts the camera parameters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalveVio.Utilities;

namespace TalveVio
{
    /// <summary>
    /// TalveVio/HydroCamPage.xaml
    /// </summary>
    public partial class HydroCamPage : Page
    {
        MainWindow mw = (MainWindow)Application.Current.MainWindow;

        private DeviceSettingsPage SettingsPage;
        private HydroCamImagePage ImagePage;

        // initialize brushes for menu clicks
        SolidColorBrush brush = new SolidColorBrush();
        SolidColorBrush selectedBrush = new SolidColorBrush();
        SolidColorBrush transparentBrush = new SolidColorBrush();
        LinearGradientBrush gradientBrush = new LinearGradientBrush();

        /// <summary>
        /// initialize HydroCam page and load default HydroCam settings page
        /// </summary>
        public HydroCamPage(DeviceSettingsPage settingsPage, HydroCamImagePage imagePage)
        {
            InitializeComponent();

            // Both lists are appended together, so they stay the same length and this page's
            // entries share one index.
            mw.SelectedSettingsAndDataPage.Add(new SettingsAndDataPage());
            mw.DataPageActive.Add(false);

            SettingsPage = settingsPage;
            ImagePage = imagePage;

            // button gradient
            gradientBrush.StartPoint = new Point(1, 1);
            gradientBrush.EndPoint = new Point(0, 1);

            // The stops darken from a lighter blue at offset 0 to near-navy from about 0.89
            // onward; the last two stops are identical, so the final stretch is flat.
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 58, 83, 125), 0.0));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 38, 60, 96), 0.43955));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 37, 67), 0.887147));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 66), 0.916562));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 0.946708));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 1));

            // slightly visible white brush for menu button
            brush.Color = Color.FromArgb(118, 255, 255, 255);
            selectedBrush.Color = Color.FromArgb(255, 255, 255, 255);

            transparentBrush.Color = Color.FromArgb(0, 0, 0, 0);

            // Because the settings click handler also resets, the values are reset twice during
            // construction.
            SettingsPage.ResetAllValues();

            // Blocks the constructing thread for one second before the initial tab is opened.
            System.Threading.Thread.Sleep(1000);
            // Raising Click on the settings button selects the default tab through the same
            // handler a user click would trigger.
            button_settings.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        #region ######### CLICK EVENTS #########

        /// <summary>
        /// click event to navigate to HydroCam settings page
        /// </summary>
        private void button_settings_clicked(object sender, RoutedEventArgs e)
        {
            // Values are reset every time the settings tab is opened, not only on first load.
            SettingsPage.ResetAllValues();
            // DoEvents processes the Windows messages currently queued on this thread; here it
            // runs after both the reset and the navigation.
            System.Windows.Forms.Application.DoEvents();
            frame_settingsAndImage.Navigate(SettingsPage);
            System.Windows.Forms.Application.DoEvents();
            textblock_settings.Foreground = selectedBrush;
            textblock_image.Foreground = brush;
            
            border_settings.Background = gradientBrush;
            border_image.Background = transparentBrush;
            // The active tab gets left and right edges, and the inactive tab only a bottom edge.
            border_settings.BorderThickness = new Thickness(1, 0, 1, 0);
            border_image.BorderThickness = new Thickness(0, 0, 0, 1);
            
            
        }

        /// <summary>
        /// click event to navigate to HydroCam image page
        /// </summary>
        private void button_image_clicked(object sender, RoutedEventArgs e)
        {
            // If the check returns false, nothing changes: the frame, text colours and borders
            // keep their current state.
            if (SettingsPage.CheckSettings(SettingsPage.stackpanel_cameraParameters))
            {
                frame_settingsAndImage.Navigate(ImagePage);
                System.Windows.Forms.Application.DoEvents();
                textblock_image.Foreground = selectedBrush;
                textblock_settings.Foreground = brush;

                border_image.Background = gradientBrush;
                border_settings.Background = transparentBrush;
                border_image.BorderThickness = new Thickness(1, 0, 1, 0);
                // The inactive settings tab keeps a left edge as well as the bottom one.
                border_settings.BorderThickness = new Thickness(1, 0, 0, 1);
            }
        }
        #endregion
    }
}
