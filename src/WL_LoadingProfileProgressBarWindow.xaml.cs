/*
 * Shows a progress bar window, owned by the application's main window, whose bar value is set
 * through OnProgressChanged from any thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// WL_LoadingProfileProgressBarWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WL_LoadingProfileProgressBarWindow : Window
    {
        public event Action<int> ProgressChanged;
        public WL_LoadingProfileProgressBarWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }
        public void OnProgressChanged(double progress)
        {
            // Invoke runs the update on the UI thread and blocks the caller until the bar's value
            // is set.
            Application.Current.Dispatcher.Invoke(() => progressBar_load.Value = progress);
        }
    }
}
