/*
 * Collects grid and k-factor settings for an estimation run over a channel profile and checks them
 * before handing off. The constructor stores the profile page, its profile, level, surface
 * velocity, minimum y and plot offsets, then fills the form with defaults. The estimate handler
 * parses the three text boxes, rejects bad values with a message box, and only on success closes
 * this window and builds a kFactorEstimationWindow from the stored values plus the chosen material
 * index. The close handler closes this window and reactivates the main window, clearing its blur.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for kFactorEstimationInputParamsWindow.xaml
    /// </summary>
    public partial class kFactorEstimationInputParamsWindow : Window
    {
        private ChannelProfilePage ChannelProfilePage;
        private ChannelProfile ChannelProfile;
        private double Level;
        private double SurfaceVelocity;
        private double yMin;
        private double YOffset;
        private double XOffset;
        /// <summary>
        /// Read once when the window is created; serves as the owner and as the target of the blur
        /// effect.
        /// </summary>
        private MainWindow mw = (MainWindow)Application.Current.MainWindow;

        public kFactorEstimationInputParamsWindow(ChannelProfilePage channelProfilePage, double level, double surfaceVelocity, double minY, double yOffset, double xOffset)
        {
            InitializeComponent();
            this.Owner = mw;
            this.ChannelProfilePage = channelProfilePage;
            this.ChannelProfile = channelProfilePage.ChannelProfile;
            this.Level = level;
            this.SurfaceVelocity = surfaceVelocity;
            this.yMin = minY;
            this.YOffset = yOffset;
            this.XOffset = xOffset;

            // Item order fixes the material id passed on later: Concrete is 0, Gravel 1, Grass 2.
            this.combobox_material.Items.Add("Concrete");
            this.combobox_material.Items.Add("Gravel");
            this.combobox_material.Items.Add("Grass");
            this.combobox_material.SelectedIndex = 0;
            this.textbox_xAxisStep.Text = "100";
            this.textbox_yAxisStep.Text = "100";
            this.textbox_kFactors.Text = "15";
        }

        private void button_estimate_Clicked(object sender, RoutedEventArgs e)
        {
            // All three fields must parse as int; because of short-circuiting, a failure on the
            // first skips the rest and falls through to the else message.
            if (int.TryParse(textbox_xAxisStep.Text, out int xAxisStep) && int.TryParse(textbox_yAxisStep.Text, out int yAxisStep) && int.TryParse(textbox_kFactors.Text, out int kFactors))
            {
                // Checks run in order: positivity, then the 100 to 1000 range, then the k-factor
                // count. For example, x=100, y=100, k=15 passes, while k=150 fails the third check
                // because 150 > 100.
                if ((xAxisStep <= 0 || yAxisStep <= 0) || kFactors <= 0)
                {
                    // This window is blurred only while the message is shown and is cleared right
                    // after it.
                    this.Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() =>
                    {
                        MessageBoxWindow.Show("", "Number of points and k-factors must be a positive integer!", MessageBoxWindow.MessageBoxButton.OK);
                    });
                    mw.Effect = new BlurEffect();
                    this.Effect = null;
                    return;
                } else if (xAxisStep > 1000 || yAxisStep > 1000 || xAxisStep < 100 || yAxisStep < 100)
                {
                    this.Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() =>
                    {
                        MessageBoxWindow.Show("", "Number of points along x-axis and y-axis must be between 100 and 1000!", MessageBoxWindow.MessageBoxButton.OK);
                    });
                    mw.Effect = new BlurEffect();
                    this.Effect = null;
                    return;
                } else if (kFactors > yAxisStep)
                {
                    this.Effect = new BlurEffect();
                    this.Dispatcher.Invoke(() =>
                    {
                        MessageBoxWindow.Show("", "Number of k-factor values should be less than or equal to the number of points along y-axis!", MessageBoxWindow.MessageBoxButton.OK);
                    });
                    mw.Effect = new BlurEffect();
                    this.Effect = null;
                    return;
                }

                // The fields are still read after Close, since this instance keeps them.
                this.Close();

                // The index follows the item order set in the constructor.
                int materialId = combobox_material.SelectedIndex;

                kFactorEstimationWindow kfew = new kFactorEstimationWindow(this.ChannelProfilePage, this.Level, this.SurfaceVelocity, materialId, xAxisStep, yAxisStep, kFactors, this.yMin, this.YOffset, this.XOffset);

            }
            else
            {
                this.Effect = new BlurEffect();
                this.Dispatcher.Invoke(() =>
                {
                    MessageBoxWindow.Show("", "Number of points and k-factor values must be a positive integer!", MessageBoxWindow.MessageBoxButton.OK);
                });
                mw.Effect = new BlurEffect();
                this.Effect = null;
            }


        }

        void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Activate();
            mw.Effect = null;
        }
    }
}
