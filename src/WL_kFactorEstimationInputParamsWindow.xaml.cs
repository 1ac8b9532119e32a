/*
 * Collects the grid and k-factor settings for a k-factor estimation on a channel profile page,
 * checks them, and opens the estimation window with them. The constructor stores the page, level,
 * surface velocity, minimum y and offsets, fills the material list and sets default entries. The
 * estimate button parses three integers and runs them through ordered checks. Any failed check
 * blurs this window, shows a localized message, then blurs the main window and clears its own
 * blur. On success the dialog closes and passes everything to WL_kFactorEstimationWindow.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace TalveVio
{
    public partial class WL_kFactorEstimationInputParamsWindow : Window
    {
        /// <summary>
        /// The main window is this dialog's owner and also gets its blur effect set and cleared
        /// here.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        private WL_ChannelProfilePage WL_ChannelProfilePage;
        private ChannelProfile ChannelProfile;
        /// <summary>
        /// Level, surface velocity, minimum y and both offsets are only passed on, unchanged, to
        /// the estimation window.
        /// </summary>
        private double Level;
        private double SurfaceVelocity;
        private double yMin;

        private double YOffset;
        private double XOffset;

        public WL_kFactorEstimationInputParamsWindow(WL_ChannelProfilePage channelProfilePage, double level, double surfaceVelocity, double minY, double yOffset, double xOffset)
        {
            InitializeComponent();
            Owner = mw;
            this.WL_ChannelProfilePage = channelProfilePage;
            this.ChannelProfile = channelProfilePage.ChannelProfile;

            Level = level;
            SurfaceVelocity = surfaceVelocity;
            yMin = minY;

            YOffset = yOffset;
            XOffset = xOffset;                                    

            // The order of these adds sets the index passed on as materialIndex: 0 concrete, 1
            // gravel, 2 grass.
            combobox_material.Items.Add(App_LocalizationProvider.GetLocalizedString("t_concrete"));
            combobox_material.Items.Add(App_LocalizationProvider.GetLocalizedString("t_gravel"));
            combobox_material.Items.Add(App_LocalizationProvider.GetLocalizedString("t_grass"));

            combobox_material.SelectedIndex = 0;
            // These defaults pass every check: both step counts are within 100 to 1000, and 15 is
            // not above 100.
            textbox_xAxisStep.Text = "100";
            textbox_yAxisStep.Text = "100";
            textbox_kFactors.Text = "15";
        }

        private void button_estimate_Clicked(object sender, RoutedEventArgs e)
        {
            // Text that is not an integer, such as "1.5" or an empty box, fails here and shows the
            // positive-integer message.
            if (int.TryParse(textbox_xAxisStep.Text, out int xAxisNumSteps) && int.TryParse(textbox_yAxisStep.Text, out int yAxisNumSteps) && int.TryParse(textbox_kFactors.Text, out int kFactorPoints))
            {

                // This check comes first, so a zero or negative k-factor count gets this message.
                // A positive axis value below 100, such as 50, goes on to the range message.
                if (xAxisNumSteps <= 0 || yAxisNumSteps <= 0 || kFactorPoints <= 0)
                {
                    Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() => {
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_num_k_factors_positive_int"), App_MessageBoxWindow.MessageBoxButton.OK);
                    });
                    // The main window is blurred after the message returns and stays blurred until
                    // the close button clears it.
                    mw.Effect = new BlurEffect();
                    Effect = null;
                } else if (xAxisNumSteps > 1000 || yAxisNumSteps > 1000 || xAxisNumSteps < 100 || yAxisNumSteps < 100)
                {
                    Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() => {
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_axis_num_points_range"), App_MessageBoxWindow.MessageBoxButton.OK);
                    });
                    mw.Effect = new BlurEffect();
                    Effect = null;
                } else if (kFactorPoints > yAxisNumSteps)
                {
                    // The k-factor count may not be above the y step count. For example, y = 100
                    // with k = 150 is rejected, while k = 100 passes.
                    Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() => {
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_num_k_factors_warning"), App_MessageBoxWindow.MessageBoxButton.OK);
                    });
                    mw.Effect = new BlurEffect();
                    Effect = null;
                } else
                {
                    Close();
                    int materialIndex = combobox_material.SelectedIndex;
                    new WL_kFactorEstimationWindow(WL_ChannelProfilePage, Level, SurfaceVelocity, materialIndex, xAxisNumSteps, yAxisNumSteps, kFactorPoints, yMin, YOffset, XOffset);
                }
            }
            else
            {
                Effect = new BlurEffect();
                this.Dispatcher.Invoke(() => {
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_num_k_factors_positive_int"), App_MessageBoxWindow.MessageBoxButton.OK);
                });
                mw.Effect = new BlurEffect();
                Effect = null;
            }
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            // Closing alone leaves the main window blurred, so it is also activated and its effect
            // cleared.
            Close();
            mw.Activate();
            mw.Effect = null;
        }
    }
}
