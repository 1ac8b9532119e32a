/*
 * Shows connection progress in a window owned by the application's main window; OnProgressChanged
 * runs each update through the application dispatcher, so callers on any thread can set the
 * progress bar value.
 */
using System;
using System.Windows;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for ConnectingProgressBarWindow.xaml
    /// </summary>
    public partial class ConnectingProgressBarWindow : Window
    {
        public event Action<int> ProgressChanged;
        public ConnectingProgressBarWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }
        public void OnProgressChanged(double progress)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.progressBar_connect.Value = progress;
            });
        }
    }
}
