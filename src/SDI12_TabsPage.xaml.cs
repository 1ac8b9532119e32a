/*
 * Hosts two tabs that swap a frame between a settings page and a console page, restyling the tab
 * headers to show which one is selected. The constructor adds this page to the main window's
 * TabsPages list and a false entry to its DataPageActive list. It then builds the brushes and
 * simulates a settings click, so settings is shown first. Each click handler navigates the frame,
 * pumps pending messages, then sets text colour, background and border thickness for both tabs.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace TalveVio
{
    public partial class SDI12_TabsPage : Page
    {
        /// <summary>
        /// The application's main window must be an App_MainWindow when this page is constructed,
        /// or this cast throws.
        /// </summary>
        App_MainWindow mw = ((App_MainWindow)System.Windows.Application.Current.MainWindow);
        private SolidColorBrush brush = new SolidColorBrush();
        private SolidColorBrush selectedBrush = new SolidColorBrush();
        private SolidColorBrush transparentBrush = new SolidColorBrush();

        private SDI12SettingsPage SettingsPage = null;
        private SDI12_ConsolePage ConsolePage = null;

        private LinearGradientBrush gradientBrush = new LinearGradientBrush();

        public SDI12_TabsPage(SDI12SettingsPage settingsPage, SDI12_ConsolePage consolePage)
        {
            InitializeComponent();
            // Each page adds one entry to TabsPages and one to DataPageActive.
            mw.TabsPages.Add(this);
            mw.DataPageActive.Add(false);
            SettingsPage = settingsPage;
            ConsolePage = consolePage;

            // Start (1,1) to end (0,1) runs the gradient horizontally, right to left.
            gradientBrush.StartPoint = new Point(1, 1);
            gradientBrush.EndPoint = new Point(0, 1);
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb((byte)255, (byte)58, (byte)83, (byte)125), 0));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb((byte)255, (byte)38, (byte)60, (byte)96), 0.43955));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb((byte)255, (byte)19, (byte)37, (byte)67), 0.887147));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb((byte)255, (byte)18, (byte)36, (byte)66), 0.916562));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb((byte)255, (byte)18, (byte)36, (byte)65), 0.946708));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb((byte)255, (byte)18, (byte)36, (byte)65), 1));

            // Unselected tab text is white at alpha 118 of 255 (about 46%); selected text is
            // opaque white.
            brush.Color = Color.FromArgb((byte)118, (byte)255, (byte)255, (byte)255);
            selectedBrush.Color = Color.FromArgb((byte)255, (byte)255, (byte)255, (byte)255);
            transparentBrush.Color = Color.FromArgb((byte)0, (byte)0, (byte)0, (byte)0);

            // The raised click routes to button_settings_clicked, which applies the brushes, so
            // they must be set up before this line.
            button_settings.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void button_settings_clicked(object sender, RoutedEventArgs e)
        {
            frame_devicesAndSettings.Navigate(SettingsPage);
            // This runs on every switch to the settings tab, not only the first one.
            SettingsPage.FillCombobox(true);
            System.Windows.Forms.Application.DoEvents();

            textblock_settings.Foreground = selectedBrush;
            textblock_communication.Foreground = brush;

            border_settings.Background = gradientBrush;
            border_communication.Background = transparentBrush;

            // The selected tab gets side borders and no bottom line, while the unselected tab
            // keeps only a bottom line.
            border_settings.BorderThickness = new Thickness(1, 0, 1, 0);
            border_communication.BorderThickness = new Thickness(0, 0, 0, 1);
        }

        private void button_communication_clicked(object sender, RoutedEventArgs e)
        {
            frame_devicesAndSettings.Navigate(ConsolePage);
            System.Windows.Forms.Application.DoEvents();

            textblock_communication.Foreground = selectedBrush;
            textblock_settings.Foreground = brush;

            border_communication.Background = gradientBrush;
            border_settings.Background = transparentBrush;

            border_communication.BorderThickness = new Thickness(1, 0, 1, 0);
            // Unlike the unselected communication tab (0,0,0,1), the settings tab keeps its left
            // edge when unselected.
            border_settings.BorderThickness = new Thickness(1, 0, 0, 1);
        }
    }
}
