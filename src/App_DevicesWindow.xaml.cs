/*
 * Lets the user pick one of six device types, then polls the serial interface for COM port names,
 * sorts them by number and opens App_SetConnectionWindow with that list, or reports that none were
 * found. Each device button only passes a fixed name to SetConnection, which closes this window
 * first. While the window is open, mw.App_DevicesWindowOpened stays true, and the closing paths
 * clear the main window's Effect.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media.Effects;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace TalveVio
{   
    public partial class App_DevicesWindow : Window
    {
        public bool comPortsDetected = false;

        public App_SerialInterface SerialInterface;

        /// <summary>
        /// Read once when the window is created, so it refers to whatever main window existed at
        /// that moment.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        public App_DevicesWindow(App_SerialInterface serialInterface)
        {
            InitializeComponent();
            
            Owner = Application.Current.MainWindow;
            // Without WL support the window is narrowed to a width of 375.
            if(!mw.WLEnabled)
            {
                this.Width = 375;
            }
            mw.App_DevicesWindowOpened = true;
            // The flag is reset from the Closed event so it clears on every way the window closes,
            // including the Close call in SetConnection.
            Closed += (sender, e) => { mw.App_DevicesWindowOpened = false; };
            SerialInterface = serialInterface;
        }

        private void button_SelectDevice1_Clicked(object sender, RoutedEventArgs e)
        {
            string deviceName = "RSS-2-300 W";
            SetConnection(deviceName);
        }

        private void button_SelectDevice2_Clicked(object sender, RoutedEventArgs e)
        {
            string deviceName = "LX-80";
            SetConnection(deviceName);
        }

        private void button_SelectDevice3_Clicked(object sender, RoutedEventArgs e)
        {
            string deviceName = "RSS-2-300 WL";
            SetConnection(deviceName);
        }

        private void button_SelectDevice4_Clicked(object sender, RoutedEventArgs e)
        {
            string deviceName = "SDI-12 Adapter";
            SetConnection(deviceName);
        }

        private void button_SelectDevice5_Clicked(object sender, RoutedEventArgs e)
        {
            string deviceName = "HydroCam";
            SetConnection(deviceName);
        }

        private void button_SelectDevice6_Clicked(object sender, RoutedEventArgs e)
        {
            string deviceName = "SmartObserver";
            SetConnection(deviceName);
        }

        private void SetConnection(string deviceName)
        {           
            this.Close();
            mw.Activate();
            //The mw effect is cleared if MessageBox opened on dispatcher thread
            string[] comPorts = null;
            int time = 5;
            bool devices = true;

            // GetCOMPorts is polled five times, and only a null fifth result marks no devices and
            // leaves the loop. Otherwise the loop runs once more with time at 0, so the list
            // passed on comes from a sixth poll.
            while (time >= 0)
            {
                comPorts = SerialInterface.GetCOMPorts();
                time--;

                if (time == 0 && comPorts == null)
                {
                    Thread.Sleep(1000);
                    devices = false;
                    break;
                }
            }
            if (devices)
            {
                comPorts = SortCOMPorts(comPorts);

                App_SetConnectionWindow setConnectionWindow = new App_SetConnectionWindow(deviceName, SerialInterface, comPorts);
                setConnectionWindow.Show();
            }
            else
            {
                Thread.Sleep(500);
                // Shows the notice through this window's Dispatcher, then removes the main
                // window's effect and brings it to the front.
                this.Dispatcher.Invoke(() =>
                {
                    App_MessageBoxWindow.Show("", "No COM ports detected!", App_MessageBoxWindow.MessageBoxButton.OK);
                    mw.Effect = null;
                    mw.Activate();
                });
            }
        }
        /// <summary>
        /// Orders port names by their number, not as text. For example, {"COM10","COM3"} gives the
        /// values {10,3}, the bubble sort turns them into {3,10}, and the names are rebuilt as
        /// {"COM3","COM10"}. The input array is overwritten and returned. Every name must be "COM"
        /// followed by an integer, or Convert.ToInt32 throws.
        /// </summary>
        private string[] SortCOMPorts(string[] comports)
        {
            int[] comportsValues = new int[comports.Length];
            
            for(int i = 0; i < comports.Length; i++)
            {
                int val = Convert.ToInt32(comports[i].Replace("COM", ""));
                comportsValues[i] = val;
            }

            for (int i = 0; i < comports.Length - 1; i++)
            {
                for (int j = 0; j < comports.Length - i - 1; j++)
                {
                    if (comportsValues[j] > comportsValues[j + 1])
                    {
                        int temp = comportsValues[j];
                        comportsValues[j] = comportsValues[j + 1];
                        comportsValues[j + 1] = temp;
                    }
                }
            }

            for(int i = 0; i < comports.Length; i++)
            {
                comports[i] = "COM" + comportsValues[i];
            }

            return comports;
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Activate();
            mw.Effect = null;
            mw.Activate();
        }
    }
}
