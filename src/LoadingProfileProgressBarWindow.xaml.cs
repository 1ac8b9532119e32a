/*
 * Shows a progress window owned by the main window; callers on any thread report progress through
 * OnProgressChanged, which sets the bar's value on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalveVio
{
    public partial class LoadingProfileProgressBarWindow : Window
    {
        public LoadingProfileProgressBarWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }

        public event Action<int> ProgressChanged;

        public void OnProgressChanged(double progress)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.progressBar_load.Value = progress;
            });
        }
    }
}
