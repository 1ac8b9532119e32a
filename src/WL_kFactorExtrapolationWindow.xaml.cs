/*
 * Lets the user resample the k-factor table of a channel profile page to an evenly spaced set of
 * heights. A scrollbar picks the row count. Expand reads the page's height/factor rows and builds
 * kFactorNum heights from yHigh down to yLow. It fills each height's factor by linear
 * interpolation, then rewrites the page table and reveals its save and discard buttons. Cancel
 * closes without touching the page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Xml.Linq;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_kFactorExtrapolationWindow.xaml
    /// </summary>
    public partial class WL_kFactorExtrapolationWindow : Window
    {
        /// <summary>
        /// The cast assumes the application's main window is an App_MainWindow.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        WL_ChannelProfilePage WL_ChannelProfilePage;
        /// <summary>
        /// Number of rows to generate; the scrollbar replaces it with five times its value.
        /// </summary>
        int kFactorNum = 15;

        public WL_kFactorExtrapolationWindow(
            WL_ChannelProfilePage channelProfilePage
            )
        {
            this.InitializeComponent();
            this.WL_ChannelProfilePage = channelProfilePage;
            // Owning the window keeps it above the main window.
            Owner = mw;
            Activate();
        }
        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Clears any effect on the main window after closing.
            this.mw.Effect = null;
            this.mw.Activate();
        }
        private void button_expand_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                GetExtrapolatedFactors();
            }
            catch (System.Exception ex) when (ex is System.FormatException || ex is System.OverflowException)
            {
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_wrong_input_format_warning"));
                return;
            }

            // Reached only after a successful rewrite.
            this.WL_ChannelProfilePage.button_SaveChanges.Visibility = Visibility.Visible;
            this.WL_ChannelProfilePage.button_DiscardChanges.Visibility = Visibility.Visible;
            this.Close();
            this.mw.Effect = null;
            this.mw.Activate();
        }
        private void scrollbar_expand_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Scrollbar value 3 gives 15 rows; Convert.ToInt32 rounds any fraction.
            var newValue = ((ScrollBar)sender).Value * 5;
            this.kFactorNum = System.Convert.ToInt32(newValue);
            // This may run while the XAML is still loading, before the text block exists.
            if(this.textblock_expandCurrentValue != null)
            {
                this.textblock_expandCurrentValue.Text = System.Convert.ToInt32(newValue).ToString();
            }
        }
        void GetExtrapolatedFactors()
        {
            PointCollection kpoints = new PointCollection();
            // Example: yLow 0, yHigh 10 and 3 rows give a step of 5.
            double stepSize = (this.WL_ChannelProfilePage.yHigh - this.WL_ChannelProfilePage.yLow) / (this.kFactorNum - 1);
            double[] extrapolatedHeightList = new double[this.kFactorNum];
            double[] extrapolatedFactorList = new double[this.kFactorNum];

            // Reads rows from index 1 and leaves FixedTableFieldsNum children out of the count.
            for (int i = 1; i < this.WL_ChannelProfilePage.stackpanel_kFactor.Children.Count - this.WL_ChannelProfilePage.FixedTableFieldsNum + 1; i++)
            {
                StackPanel sp = (StackPanel)this.WL_ChannelProfilePage.stackpanel_kFactor.Children[i];
                TextBox tbox_height = (TextBox)sp.Children[0];
                TextBox tbox_factor = (TextBox)sp.Children[1];

                // X holds the factor and Y the height.
                kpoints.Add(
                    new Point(
                        System.Convert.ToDouble(tbox_factor.Text),
                        System.Convert.ToDouble(tbox_height.Text)
                        )
                    );
            }

            for (int i = 0; i < kFactorNum; i++)
            {
                // Fills from the end, so index 0 is yHigh. Heights 0, 5, 10 are stored as [10, 5,
                // 0].
                extrapolatedHeightList[(kFactorNum - 1) - i] = this.WL_ChannelProfilePage.yLow + i * stepSize;
            }

            for (int i = 0; i < extrapolatedHeightList.Length; i++)
            {
                // Heights outside the table's range take the first or last row's factor unchanged,
                // which assumes the rows run from high to low.
                if (extrapolatedHeightList[i] >= kpoints[0].Y)
                {
                    extrapolatedFactorList[i] = kpoints[0].X;
                    continue;
                }
                else if (extrapolatedHeightList[i] <= kpoints[kpoints.Count - 1].Y)
                {
                    extrapolatedFactorList[i] = kpoints[kpoints.Count - 1].X;
                    continue;
                }

                // Finds the pair whose heights bracket this height; only the upper bound is
                // inclusive.
                for (int j = 0; j < kpoints.Count - 1; j++)
                {
                    if (extrapolatedHeightList[i] <= kpoints[j].Y && extrapolatedHeightList[i] > kpoints[j + 1].Y)
                    {
                        extrapolatedFactorList[i] = getXCoordinate(kpoints[j], kpoints[j + 1], extrapolatedHeightList[i]);
                        break;
                    }
                }
            }
            
            // The generated rows replace the page's existing table.
            this.WL_ChannelProfilePage.EmptyTable(this.WL_ChannelProfilePage.stackpanel_kFactor);
            this.WL_ChannelProfilePage.CreateAndFillTables((extrapolatedHeightList, extrapolatedFactorList), this.WL_ChannelProfilePage.stackpanel_kFactor);
        }
        private double getXCoordinate(Point p1, Point p2, double y)
        {
            // Example: p1 (1, 10), p2 (2, 0), y 5 gives 1 + 1·(−5)/(−10) = 1.5.
            return p1.X + (p2.X - p1.X) * (y - p1.Y) / (p2.Y - p1.Y);
        }
    }
}
