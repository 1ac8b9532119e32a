/*
 * Hosts three tabbed pages (settings, image, test camera) in one frame and lets the user switch
 * between them only when validation passes. Leaving for settings requires the image page's zoom
 * and focus check, leaving for image requires the settings view model's full check, and the test
 * camera tab requires both. Each successful switch navigates the frame and restyles all three tab
 * headers with the shared brushes built in the constructor. The constructor registers the page
 * with the main window and then raises the settings button's Click event.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.IO.Ports;

namespace TalveVio
{
	/// <summary>
	/// Named polygon, given as a list of points, with an on/off flag.
	/// </summary>
	public class PrivacyRegion
	{
		public string Name { get; set; }
		public List<Point> Points { get; set; }
		public bool Enabled { get; set; }
	}

	public partial class HydroCam_TabsPage : Page
	{
		/// <summary>
		/// Field initializers run before the constructor body, so the main window must already
		/// exist and be an App_MainWindow, or the cast throws.
		/// </summary>
		App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
		SolidColorBrush brush = new SolidColorBrush();
		SolidColorBrush selectedBrush = new SolidColorBrush();
		SolidColorBrush transparentBrush = new SolidColorBrush();
		LinearGradientBrush gradientBrush = new LinearGradientBrush();

		public HydroCam_TabsPage(App_SerialInterface serialInterface, HydroCam_NewSettingsPage newSettingsPage, HydroCam_ImagePage imagePage, HydroCam_TestCameraPage testCameraPage)
		{
			InitializeComponent();

			mw.TabsPages.Add(this);
			// Adds a false flag for this page alongside the entry added to TabsPages.
			mw.DataPageActive.Add(false);
			this.SerialInterface = serialInterface;
			this.NewSettingsPage = newSettingsPage;
			this.ImagePage = imagePage;
			this.TestCameraPage = testCameraPage;

			// Start and end share y, so the gradient runs horizontally from the right edge (first
			// stop) to the left edge (last stop).
			gradientBrush.StartPoint = new Point(1d, 1d);
			gradientBrush.EndPoint = new Point(0d, 1d);
			gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 58, 83, 125), 0d));
			gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 38, 60, 96), 0.43955d));
			gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 37, 67), 0.887147d));
			gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 66), 0.916562d));
			gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 0.946708d));
			gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 1d));

			brush.Color = Color.FromArgb(118, 255, 255, 255);
			selectedBrush.Color = Color.FromArgb(255, 255, 255, 255);
			transparentBrush.Color = Color.FromArgb(0, 0, 0, 0);

			// The brushes above must be set up first, because the tab styling applied after a
			// click assigns them to the headers.
			button_settings.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private App_SerialInterface SerialInterface;
		private HydroCam_NewSettingsPage NewSettingsPage;
		private HydroCam_ImagePage ImagePage;
		private HydroCam_TestCameraPage TestCameraPage;

		private void OnLoad(object sender, RoutedEventArgs e)
		{ }

		private void button_settings_clicked(object sender, RoutedEventArgs e)
		{
			if(ImagePage.CheckZoomAndFocus())
			{
				NewSettingsPage._viewModel.Refresh();
				frame_settingsAndImage.Navigate(NewSettingsPage);
				textblock_settings.Foreground = selectedBrush;
				textblock_image.Foreground = brush;
				textblock_testCamera.Foreground = brush;
				border_settings.Background = gradientBrush;
				border_image.Background = transparentBrush;
				border_testCamera.Background = transparentBrush;
				// The selected tab gets side borders and no bottom line, so it reads as open onto
				// the frame below, while the other tabs keep a bottom line.
				border_settings.BorderThickness = new Thickness(1d, 0d, 1d, 0d);
				border_image.BorderThickness = new Thickness(0d, 0d, 0d, 1d);
				border_testCamera.BorderThickness = new Thickness(0d, 0d, 0d, 1d);
			}
		}

		private void button_image_clicked(object sender, RoutedEventArgs e)
		{
			if (NewSettingsPage._viewModel.CheckAllSettings())
			{
				frame_settingsAndImage.Navigate(ImagePage);
				textblock_image.Foreground = selectedBrush;
				textblock_settings.Foreground = brush;
				textblock_testCamera.Foreground = brush;
				border_image.Background = gradientBrush;
				border_settings.Background = transparentBrush;
				border_testCamera.Background = transparentBrush;
				border_image.BorderThickness = new Thickness(1d, 0d, 1d, 0d);
				border_settings.BorderThickness = new Thickness(1d, 0d, 0d, 1d);
				border_testCamera.BorderThickness = new Thickness(0d, 0d, 0d, 1d);
			}
		}

		private void button_testCamera_clicked(object sender, RoutedEventArgs e)
		{
			// Both checks are stored before the test, so each one runs on every click even when
			// the first fails.
			bool allSettingsCheck = NewSettingsPage._viewModel.CheckAllSettings();
			bool zoomAndFocusCheck = ImagePage.CheckZoomAndFocus();
			if (allSettingsCheck && zoomAndFocusCheck)
			{
				frame_settingsAndImage.Navigate(TestCameraPage);
				textblock_testCamera.Foreground = selectedBrush;
				textblock_image.Foreground = brush;
				textblock_settings.Foreground = brush;
				border_testCamera.Background = gradientBrush;
				border_settings.Background = transparentBrush;
				border_image.Background = transparentBrush;
				border_testCamera.BorderThickness = new Thickness(1d, 0d, 1d, 0d);
				border_settings.BorderThickness = new Thickness(1d, 0d, 0d, 1d);
				border_image.BorderThickness = new Thickness(0d, 0d, 0d, 1d);
			}
		}

	}
}
