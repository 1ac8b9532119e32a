/*
 * Displays a progress bar with a percent label. The OnProgressChanged overloads push new values
 * onto the UI thread through the application dispatcher, so worker threads can call them.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    public partial class App_ProgressBarPage : Page
    {
        public App_ProgressBarPage()
        {
            InitializeComponent();
        }
        public event System.Action<int> ProgressChanged;
        public void OnProgressChanged(double progress, string progressPercent)
        {
            // Invoke is synchronous, so the caller waits until the UI thread has applied both
            // values.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                
                progressBar_progress.Value = progress;
                textblock_percent.Text = progressPercent;
            }));

        }
        public void OnProgressChanged(int progress)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {

                progressBar_progress.Value = progress;
            }));

        }

    }
}
