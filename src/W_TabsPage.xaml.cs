using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for W_TabsPage.xaml: the tabs of the RSS-2-300 W velocity radar (data,
    /// settings, echo curve and raw view).
    /// </summary>
    public partial class W_TabsPage : Page
    {
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        public W_NewDataPage NewDataPage;
        public W_NewSettingsPage NewSettingsPage;
        private Radar_EchoCurvePage EchoPage;
        public RawViewPage RawViewPage;

        private SolidColorBrush brush = new SolidColorBrush();
        public SolidColorBrush selectedBrush = new SolidColorBrush();
        private SolidColorBrush transparentBrush = new SolidColorBrush();
        private LinearGradientBrush gradientBrush = new LinearGradientBrush();

        public W_TabsPage()
        {
            InitializeComponent();
        }

        public W_TabsPage(W_NewDataPage newDataPage, W_NewSettingsPage newSettingsPage, Radar_EchoCurvePage echoCurvePage, RawViewPage rawViewPage)
        {
            InitializeComponent();
            // TabsPages and DataPageActive are appended together so both lists share one index per
            // device; the click handlers index DataPageActive by SelectedDeviceIndex.
            mw.TabsPages.Add(this);
            mw.DataPageActive.Add(false);

            NewDataPage = newDataPage;
            NewSettingsPage = newSettingsPage;
            EchoPage = echoCurvePage;
            RawViewPage = rawViewPage;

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
            transparentBrush.Color = Color.FromArgb(0, 0, 0, 0);

            // Raising Click runs button_data_clicked, which navigates the frame to the data page.
            // The styling is repeated so the data tab looks selected even when CheckAllSettings
            // returns false and the handler skips its own styling.
            button_data.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            SelectTab(textblock_data, border_data);
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Highlights the given tab and dims the others. The data border keeps a left edge while
        /// another tab is selected, because it is the leftmost tab.
        /// </summary>
        private void SelectTab(TextBlock selectedText, Border selectedBorder)
        {
            TextBlock[] texts = { textblock_data, textblock_settings, textblock_echoCurve, textblock_rawView };
            Border[] borders = { border_data, border_settings, border_echoCurve, border_rawView };

            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].Foreground = texts[i] == selectedText ? selectedBrush : brush;
                borders[i].Background = borders[i] == selectedBorder ? (Brush)gradientBrush : transparentBrush;
                borders[i].BorderThickness = new Thickness(0, 0, 0, 1);
            }
            border_data.BorderThickness = new Thickness(1, 0, 0, 1);
            selectedBorder.BorderThickness = new Thickness(1, 0, 1, 0);
        }

        private void button_data_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = true;
            //Check settings on device
            bool readSettings = NewSettingsPage._viewModel.CheckAllSettings();
            if (readSettings == true)
            {
                frame_settingsAndData.Navigate(NewDataPage);
                SelectTab(textblock_data, border_data);
            }
        }

        private void button_settings_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;

            // Refreshed before navigating so the page shows the current device values.
            NewSettingsPage._viewModel.Refresh();
            frame_settingsAndData.Navigate(NewSettingsPage);
            SelectTab(textblock_settings, border_settings);
        }

        private void button_echoCurve_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;
            //Check settings on device
            bool readSettings = NewSettingsPage._viewModel.CheckAllSettings();
            if (readSettings == true)
            {
                frame_settingsAndData.Navigate(EchoPage);
                SelectTab(textblock_echoCurve, border_echoCurve);
            }
        }

        private void button_rawView_clicked(object sender, RoutedEventArgs e)
        {
            mw.DataPageActive[mw.SelectedDeviceIndex] = false;
            //Check settings on device
            bool readSettings = NewSettingsPage._viewModel.CheckAllSettings();
            if (readSettings == true)
            {
                frame_settingsAndData.Navigate(RawViewPage);
                SelectTab(textblock_rawView, border_rawView);
            }
        }
    }
}
