/*
 * Lets the user choose a firmware-upgrade baud rate and hands the result to the shared
 * App_SerialInterface through FWBaudRate, BaudRateStatus and BaudRateSelectionOpen. The
 * constructor blurs the main window and marks the selection Open. OK stores the chosen rate and
 * Close stores 0. Both then set the status to BaudRateAcquired and the selection to Closed before
 * closing. Window_Closed then sees Closed and does nothing, so it acts only when the window is
 * shut some other way.
 */
using System;
using System.Windows;
using System.Windows.Media.Effects;
using System.Security.Policy;
using System.Runtime.ExceptionServices;
using System.CodeDom.Compiler;

using Microsoft.Win32;

namespace TalveVio
{
    public partial class FWUpgradeBaudrateWindow : Window
    {
        /// <summary>
        /// The cast throws InvalidCastException if the application's main window is not an
        /// App_MainWindow.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        private App_SerialInterface SerialInterface;

        public FWUpgradeBaudrateWindow(App_SerialInterface serialInterface)
        {
            InitializeComponent();
            Owner = mw;
            // The blur stays until the window closes.
            mw.Effect = new BlurEffect();

            SerialInterface = serialInterface;
            SerialInterface.BaudRateSelectionOpen = TalveVio.App_SerialInterface.FWBaudRateSelectionOpen.Open;
        }

        private void button_ok_Clicked(object sender, RoutedEventArgs e)
        {
            // The rate comes from the selected item's text, for example "115200" parses to 115200.
            string selected_baudrate = ((System.Windows.Controls.ComboBoxItem)combobox_baudrate.SelectedItem).Content.ToString();

            SerialInterface.FWBaudRate = Convert.ToInt32(selected_baudrate);
            SerialInterface.BaudRateStatus = TalveVio.App_SerialInterface.FWBaudRateStatus.BaudRateAcquired;
            // This must be set to Closed before Close(), or Window_Closed would overwrite
            // FWBaudRate with 0.
            SerialInterface.BaudRateSelectionOpen = TalveVio.App_SerialInterface.FWBaudRateSelectionOpen.Closed;

            Close();
            mw.Activate();
            mw.Effect = null;
            mw.Activate();
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            // Cancelling also reports BaudRateAcquired, so the rate of 0 is what tells it apart
            // from OK.
            SerialInterface.FWBaudRate = 0;
            SerialInterface.BaudRateStatus = TalveVio.App_SerialInterface.FWBaudRateStatus.BaudRateAcquired;
            SerialInterface.BaudRateSelectionOpen = TalveVio.App_SerialInterface.FWBaudRateSelectionOpen.Closed;

            Close();
            mw.Activate();
            mw.Effect = null;
            mw.Activate();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Closed without a button, for example by Alt+F4: it counts as Close.
            if (SerialInterface.BaudRateSelectionOpen == TalveVio.App_SerialInterface.FWBaudRateSelectionOpen.Open)
            {
                SerialInterface.FWBaudRate = 0;
                SerialInterface.BaudRateStatus = TalveVio.App_SerialInterface.FWBaudRateStatus.BaudRateAcquired;
                SerialInterface.BaudRateSelectionOpen = TalveVio.App_SerialInterface.FWBaudRateSelectionOpen.Closed;
                mw.Effect = null;
                mw.Activate();
            }
        }

        private void EnterPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter goes through the OK handler, so both paths store the rate the same way.
            if (e.Key == System.Windows.Input.Key.Enter)
                button_ok.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

    }
}
