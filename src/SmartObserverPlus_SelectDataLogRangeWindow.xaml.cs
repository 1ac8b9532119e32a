/*
 * Lets the user pick a start and an end Unix timestamp within a data storage page's recorded
 * range, using two scrollbars that each show their minimum, maximum and current value as dates. It
 * then asks that page to download storage between the two timestamps. The page supplies both the
 * range bounds and the date formatting, so only the constructor that takes the page gives a
 * working window. Download and Cancel both close the window, then clear the main window's Effect
 * and reactivate it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SmartObserverPlus_SelectDataLogRangeWindow.xaml
    /// </summary>
    public partial class SmartObserverPlus_SelectDataLogRangeWindow : Window
    {
        /// <summary>
        /// Read once, when the window is constructed; the close paths use it to clear the main
        /// window's Effect and give it focus again.
        /// </summary>
        App_MainWindow? mw = (App_MainWindow?)Application.Current.MainWindow;
        private SmartObserverPlus_DataStoragePage? DataStoragePage;
        private int FirstTimestamp;
        private int LastTimestamp;

        public SmartObserverPlus_SelectDataLogRangeWindow()
        {
            InitializeComponent();
        }

        /// <param name="dataStoragePage"></param>
        public SmartObserverPlus_SelectDataLogRangeWindow(SmartObserverPlus_DataStoragePage dataStoragePage)
        {
            InitializeComponent();
            Owner = mw;

            // Assigned before the scrollbar ranges are set, because changing Minimum or Maximum
            // can coerce Value and raise ValueChanged, and those handlers dereference this page.
            DataStoragePage = dataStoragePage;

            FirstTimestamp = dataStoragePage.FirstTimestamp;
            LastTimestamp = dataStoragePage.LastTimestamp;

            scrollbar_start.Minimum = FirstTimestamp;
            scrollbar_start.Maximum = LastTimestamp;
            scrollbar_end.Minimum = FirstTimestamp;
            scrollbar_end.Maximum = LastTimestamp;

            textblock_startMin.Text = dataStoragePage.DateFromUnixTimestamp(FirstTimestamp.ToString());
            textblock_startCurrent.Text = dataStoragePage.DateFromUnixTimestamp(FirstTimestamp.ToString());
            textblock_startMax.Text = dataStoragePage.DateFromUnixTimestamp(LastTimestamp.ToString());
            textblock_endMin.Text = dataStoragePage.DateFromUnixTimestamp(FirstTimestamp.ToString());
            // The end's current label also starts at the first timestamp, not the last.
            textblock_endCurrent.Text = dataStoragePage.DateFromUnixTimestamp(FirstTimestamp.ToString());
            textblock_endMax.Text = dataStoragePage.DateFromUnixTimestamp(LastTimestamp.ToString());
        }

        void OnLoad(object sender, RoutedEventArgs e)
        {
            SetWindowSize();
        }

        /// <summary>
        /// Widens both labels to the wider of the two so the scrollbars line up; widths of 120 and
        /// 90 both become 120. The window width is then that width plus the label's right margin,
        /// the scrollbar width and 20. It needs measured ActualWidth values, which is why it runs
        /// from Loaded.
        /// </summary>
        void SetWindowSize()
        {
            double tb1 = textblock_start.ActualWidth;
            double tb2 = textblock_end.ActualWidth;

            double max = 0;
            if (tb1 > tb2)
            {
                max = tb1;
            }
            else
            {
                max = tb2;
            }
            textblock_start.Width = max;
            textblock_end.Width = max;

            Width = max + textblock_start.Margin.Right + scrollbar_start.Width + 20;
        }

        private void scrollbar_start_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int thumb = Convert.ToInt32(((ScrollBar)sender).Value);

            textblock_startCurrent.Text = DataStoragePage!.DateFromUnixTimestamp(thumb.ToString());
        }

        private void scrollbar_end_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int thumb = Convert.ToInt32(((ScrollBar)sender).Value);

            textblock_endCurrent.Text = DataStoragePage!.DateFromUnixTimestamp(thumb.ToString());
        }

        private void button_download_Clicked(object sender, RoutedEventArgs e)
        {
            // Equal values are rejected as well. The window stays open, and its blur is removed
            // once the message box call returns.
            if (scrollbar_start.Value >= scrollbar_end.Value)
            {
                this.Effect = new BlurEffect();

                App_MessageBoxWindow.Show("", "The end timestamp must be greater than the start timestamp.");

                this.Effect = null;

                return;
            }

            Close();

            mw!.Effect = null;
            mw.Activate();

            // Convert.ToInt32 rounds each value to a whole timestamp, with halves going to even,
            // so 2.5 becomes 2.
            DataStoragePage!.DownloadStorage(Convert.ToInt32(scrollbar_start.Value), Convert.ToInt32(scrollbar_end.Value));
        }

        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            Close();

            mw!.Effect = null;
            mw.Activate();
        }
    }
}
