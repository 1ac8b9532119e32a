/*
 * Sends an SMS request over the shared serial port and waits for the device's confirmation. While
 * the exchange runs, the interface's DataReceived handler and timer callback are detached, so only
 * this method reads the reply. Both are attached again afterwards, and the window closes and
 * clears the main window's blur.
 */
using System;
using System.Windows;
using System.Windows.Media.Effects;

namespace TalveVio
{   
    public partial class SmartObserver_SMSWindow : Window
    {
        private App_SerialInterface SerialInterface;
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
        public SmartObserver_SMSWindow(App_SerialInterface serialInterface)
        {
            InitializeComponent();
            Owner = mw;
            SerialInterface = serialInterface;
        }
        private void button_send_Clicked(object sender, RoutedEventArgs e)
        {
            // The matching += lines come after the reply is handled. Each handler is removed once
            // and added once, so it is not registered twice.
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;
            // The command is "#send_sms=" followed by the number, a comma, the text and CR LF.
            string message = "#send_sms=" + textbox_number.Text + "," + textbox_sms.Text + "\r\n";
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            System.Threading.Thread.Sleep(500);
            // Drops any input received before the command, so only bytes that arrive after the
            // write are checked.
            SerialInterface.SerialPort.DiscardInBuffer();
            string serialResponse = "";
            // Five reads spaced 500 ms apart give the device about 2.5 seconds to answer.
            int i = 5;
            SerialInterface.SerialPort.Write(message);
            // Each ReadExisting call returns only the new chunk, so the chunks are accumulated
            // and a confirmation split across two reads is still matched.
            while (!serialResponse.Contains("#send_sms:OK") && i > 0)
            {
                serialResponse += SerialInterface.SerialPort.ReadExisting();
                System.Threading.Thread.Sleep(500);                
                i--;
            }
            this.Effect = new BlurEffect();
            if (serialResponse.Contains("#send_sms:OK"))
            {
                App_MessageBoxWindow.Show("", "Message sent!");
            }
            else
            {
                App_MessageBoxWindow.Show("", "No confirmation.");
            }
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }

        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }
    }
}
