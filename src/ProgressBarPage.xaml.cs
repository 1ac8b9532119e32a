using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for ProgressBarPage.xaml
    /// </summary>
    public partial class ProgressBarPage : Page
    {
        public event Action<int> ProgressChanged;

        public ProgressBarPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Invoke runs synchronously on the UI thread. A worker-thread caller waits until the bar
        /// and text are updated. The bar's range is 0 to 100, so progress is expected as a
        /// percentage.
        /// </summary>
        public void OnProgressChanged(double progress, string progressPercent)
        {
            //Dispatcher in order to be able to update the progressbar from outside of the window
            Application.Current.Dispatcher.Invoke(() =>
            {
                progressBar_progress.Value = progress;
                textblock_percent.Text = progressPercent;
            });
        }

        /// <summary>
        /// This overload updates only the bar and leaves the percent text as it was.
        /// </summary>
        public void OnProgressChanged(int progress)
        {
            //Dispatcher in order to be able to update the progressbar from outside of the window
            Application.Current.Dispatcher.Invoke(() =>
            {
                progressBar_progress.Value = progress;
            });
        }
    }
}
