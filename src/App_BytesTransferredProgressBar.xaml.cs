/*
 * Shows transfer progress in a window owned by the main window, updating a bar and a percentage
 * label from any thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace TalveVio
{
    public partial class App_BytesTransferredProgressBar : Window
    {
        public bool FakingProgress;

        public event Action<int> ProgressChanged;

        public App_BytesTransferredProgressBar()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        public void OnProgressChanged(double progress, string progressPercent)
        {
            // Invoke runs the update on the UI thread and blocks the caller until it finishes, so
            // background transfer code can call this directly.
            Application.Current.Dispatcher.Invoke(() =>
            {
                progressBar_bytes.Value = progress;
                textblock_percent.Text = progressPercent;
            });
        }
    }
}
