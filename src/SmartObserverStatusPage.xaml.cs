/*
 * Shows a data logger's status on a page and queries the logger over a shared serial port with
 * text commands such as "#check_status". Each command is sent by getResponse, which polls
 * ReadExisting until the echoed command tag appears. Every query handler first removes
 * SerialInterface.DataHandler from DataReceived and sets ConnectingStatus to active, then restores
 * both when it is done, so the port's normal handler does not take the reply. ReloadProgressBars
 * runs a background loop that refreshes the modem signal bar every ten ticks while StatusClicked
 * is true. The camera button runs a long image transfer on a BackgroundWorker that disables the
 * page's buttons, pauses the raw data view and sets ImageStatus to active, which makes the
 * periodic check and most handlers skip their work until the transfer ends. Replies are split on
 * "&", ":" and command-specific separators, and numeric fields index into the lookup arrays below.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Threading;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Media.Animation;

namespace TalveVio
{
    public partial class SmartObserverStatusPage : Page
    {
        /// <summary>
        /// Write-only. Sets the image progress bar's current value against whatever Maximum the
        /// constructor or UpdateImageProgressBar last set.
        /// </summary>
        public int ProgressValue { set { Progressbar_image.progressBar_progress.Value = value; } }
        /// <summary>
        /// While this is GettingImageActive, the periodic modem check and most button handlers do
        /// nothing, so no other command is written into the serial stream in the middle of an image
        /// transfer.
        /// </summary>
        private enum GettingImageStatus { GettingImageActive, GettingImageInactive };
        /// <summary>
        /// The main window, read once when the page is built. EnableButtons and DisableButtons use
        /// its SelectedDeviceIndex to reach the matching SettingsAndDataPage, and its Effect is set
        /// to a blur while dialogs are shown.
        /// </summary>
        private MainWindow mw = (MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// Indexed by the numeric program_state value in the "#check_status" reply, e.g.
        /// "program_state:7" maps to "Transmitting". A value outside 0 to 15 makes the lookup in
        /// CheckModemStatus throw IndexOutOfRangeException.
        /// </summary>
        private string[] LoggerProgramState = { "Read first measurements", "Initial", "Waiting samples primary", "Sampling primary", "Waiting samples secondary", "Sampling secondary", "Store data",
                                      "Transmitting", "Transmitting new data", "End of transmitting", "Blob initial", "Blob waiting", "Blob sampling", "uCAM init", "uCAM sampling", "Going to sleep" };
        /// <summary>
        /// Indexed by the numeric channel field of device info and readings replies, e.g. "0" shows
        /// as "CAN1" and "9" shows as "HS RS485_2".
        /// </summary>
        private string[] LoggerChannel = { "CAN1", "CAN2", "Modbus RS485_1", "Modbus RS485_2", "SDI12", "Analog 4-20", "Analog input 1", "Analog input 2", "HS RS485_1", "HS RS485_2" };
        /// <summary>
        /// Indexed by the numeric baud field of device info replies, e.g. "4" shows as "4800".
        /// </summary>
        private string[] LoggerBaudrate = { "600", "1200", "2400", "4800", "9600", "14400", "19200", "28800", "38400", "56000", "57600", "115200", "128000", "256000" };

        /// <summary>
        /// ReloadProgressBars keeps polling while this is true. Its loop stops on the first
        /// one-second tick after the flag turns false.
        /// </summary>
        public bool StatusClicked;
        private SerialInterface SerialInterface;
        private Dispatcher MyDispatcher;
        private RawViewPage RawViewPage;
        /// <summary>
        /// Holds the most recent image transfer worker. A new one is created on every camera click
        /// that starts a transfer.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// The modem signal bar, on a scale of five: level 0 means no signal or no modem, and level
        /// 4 means excellent. It is set through UpdateModemProgressBar.
        /// </summary>
        private ProgressBarPage Progressbar_modem = new ProgressBarPage();
        private ProgressBarPage Progressbar_inputVoltage = new ProgressBarPage();
        private ProgressBarPage Progressbar_batteryVoltage = new ProgressBarPage();
        private ProgressBarPage Progressbar_chargingCurrent = new ProgressBarPage();
        /// <summary>
        /// The image transfer bar. During a transfer its maximum becomes the byte count that the
        /// device announces.
        /// </summary>
        private ProgressBarPage Progressbar_image = new ProgressBarPage();
        private GettingImageStatus ImageStatus = GettingImageStatus.GettingImageInactive;
        /// <summary>
        /// RawViewPage's button state, captured when an image transfer starts, so that every exit
        /// path restarts the raw view only if it was running before.
        /// </summary>
        private RawViewPage.buttonClicked PreviousButtonState;
        /// <summary>
        /// These delegate types pass UI methods to Dispatcher.BeginInvoke from worker code. The two
        /// progress delegates have the same shape but point at different bars.
        /// </summary>
        public delegate void UpdateProgressDelegate(string text, int value, int maxValue);
        public delegate void UpdateImageProgressDelegate(string text, int value, int maxValue);
        public delegate void EnableDisableRawDataViewDelegate();
        public delegate void EnableDisableButtonsDelegate();
        public delegate void GetResponseDelegate(string sendCommand, string checkCommand);

        /// <summary>
        /// Takes the shared serial interface, whose port and DataHandler every query temporarily
        /// takes over, and the raw view page, whose start and stop buttons the image transfer
        /// clicks in code.
        /// </summary>
        public SmartObserverStatusPage(SerialInterface serialInterface, RawViewPage rawViewPage)
        {
            InitializeComponent();

            // Kept so that code in CheckModemStatus and ChangeModemSignalBar can queue UI updates
            // through BeginInvoke.
            MyDispatcher = this.Dispatcher;
            this.SerialInterface = serialInterface;
            this.RawViewPage = rawViewPage;

            Progressbar_modem.Height = 30;
            Progressbar_modem.Width = 300;
            // A maximum of 5 matches the scale used by ChangeModemSignalBar. The text stays
            // "Reloading..." until the first status reply is shown.
            Progressbar_modem.progressBar_progress.Maximum = 5;
            Progressbar_modem.textblock_percent.Text = "Reloading...";

            Progressbar_image.Height = 30;
            Progressbar_image.Width = 605;
            Progressbar_image.Margin = new Thickness(0);
            // Only a starting value. Each transfer replaces it with the byte count the device
            // announces.
            Progressbar_image.progressBar_progress.Maximum = 5;
            Progressbar_image.textblock_percent.Text = "";

            frame_progressbarModem.Content = Progressbar_modem;
            frame_progressbarImage.Content = Progressbar_image;
        }

        public void ReloadProgressBars()                                                                            //Function executed when user click on the page. Function is not ticking on this page.
        {
            // Counts one-second ticks. Because the count starts at 0, the first check runs at
            // once, and later checks run every tenth tick, about every ten seconds. Each call to
            // this method starts another independent loop with its own counter.
            int cnt = 0;
            
            BackgroundWorker b = new BackgroundWorker();

            b.DoWork += delegate (object s, DoWorkEventArgs args)
            {
                // StatusClicked is read from the worker thread on each tick.
                while (StatusClicked)
                {
                    // Skipped while an image is being fetched, because the status command would
                    // otherwise be written into the stream mid-transfer. The tick still counts, so
                    // the next check waits for the next multiple of ten.
                    if (cnt % 10 == 0 && ImageStatus== GettingImageStatus.GettingImageInactive)
                    {                                                                                               //Check connection state every 10
                        // Invoke blocks this worker until the check finishes on the UI thread, so
                        // checks from one loop never overlap. ConnectingStatus is reset to
                        // inactive afterwards because CheckModemStatus sets it active and leaves
                        // it that way.
                        this.Dispatcher.Invoke(() =>
                        {
                            CheckModemStatus();
                            SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;
                        });
                    }
                    Thread.Sleep(1000);
                    cnt++;
                }
            };

            b.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread, through Dispatcher.Invoke from ReloadProgressBars and directly from
        /// the Reload button. All UI updates go through MyDispatcher, so it works from either thread.
        /// </summary>
        private void CheckModemStatus()                                                                             //Checking modem status
        {
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;                                 //Unsubscribe event, because checker have own subscription
            SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;          //Set connecting status to prevent freeze of UI
            // The camera button follows the logger's program state. Enabling or disabling it is
            // queued with BeginInvoke, so it takes effect after this method returns.
            EnableDisableButtonsDelegate EnableCamera = new EnableDisableButtonsDelegate(EnableCameraButton);
            EnableDisableButtonsDelegate DisableCamera =new EnableDisableButtonsDelegate(DisableCameraButton);

            String recstring = "";

            // Processes pending Windows Forms messages before the blocking serial wait that
            // follows.
            System.Windows.Forms.Application.DoEvents();

            string sendCommand = "#check_status\r\n";
            string checkCommand = "#check_status";

            // This method already runs on the UI thread, so Invoke runs getResponse synchronously.
            // The UI stays blocked for about five seconds on a silent device, and for about as
            // long again if getResponse retries.
            this.Dispatcher.Invoke(() =>
            {                                                                                               
                recstring = getResponse(sendCommand, checkCommand);
            });

            // A reply without the tag means the wait timed out, or the port was closed, in which
            // case getResponse returns "".
            if (recstring.Contains(checkCommand))
            {
                string[] stringSeparators = new string[] { "&", ":" };
                // Splitting on both "&" and ":" turns key:value pairs into alternating elements.
                // For example, "...&program_state:7&rssi:18\r\n" gives [..., "program_state", "7",
                // "rssi", "18\r\n"], so each value sits right after its key.
                string[] result = recstring.Split(stringSeparators, StringSplitOptions.None);

                // The loop stops one element short of the end, so result[i + 1] is always in
                // range.
                for (int i = 0; i < result.Length - 1; i++)
                {
                    if (result[i].Contains("program_state"))                                                        //Updates program state
                    {
                        // Convert.ToInt32 throws on non-numeric text, and the number must be a
                        // valid LoggerProgramState index.
                        string program_state = LoggerProgramState[Convert.ToInt32(result[i + 1])];

                        // Only the states named here enable the camera button. Every other state
                        // disables it.
                        if (program_state == "All states ended" || program_state == "End of transmitting")
                        {
                            MyDispatcher.BeginInvoke(EnableCamera);
                        }
                        else
                        {
                            MyDispatcher.BeginInvoke(DisableCamera);
                        }
                        // rssi is read only when it directly follows the program_state value. The
                        // value must still carry the line ending, which is cut off before parsing,
                        // e.g. "18\r\n" becomes 18.
                        if (i + 3 < result.Length && result[i + 2] == "rssi" && result[i + 3].Contains("\r\n"))    //Updates signal strenght level
                        {
                            ChangeModemSignalBar(Convert.ToInt32(result[i + 3].Substring(0, result[i + 3].IndexOf("\r\n"))));
                        }
                    }
                }
            }
            else
            {
                // When the reply never carried "#check_status", the bar drops to level 0 of 5 with
                // this text.
                UpdateProgressDelegate update = new UpdateProgressDelegate(UpdateModemProgressBar);
                MyDispatcher.BeginInvoke(update, "No confirmation", 0, 5);
            }
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                                 //Subscribe DataHandler again
        }
        public void EnableButtons()                                                                                 //Enabling clickable buttons on page
        {
            button_checkCameraPicture.IsEnabled = true;
            button_checkDeviceInfo.IsEnabled = true;
            button_checkDeviceReadings.IsEnabled = true;
            button_checkPowerStatus.IsEnabled = true;
            button_checkModemStatus.IsEnabled = true;
            button_reloadModem.IsEnabled = true;
            button_sendSms.IsEnabled = true;

            // Also re-enables the settings and raw view buttons on the selected device's
            // SettingsAndDataPage, so SelectedDeviceIndex must be a valid index into
            // SelectedSettingsAndDataPage.
            SettingsAndDataPage page = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex];

            page.button_settings.IsEnabled = true;                                                                  //Only on SettingsAndDataPage
            page.button_rawView.IsEnabled = true;                                                                   //Only on SettingsAndDataPage
        }
        public void EnableCameraButton()                                                                            //Enabling button to get image from camera
        {
            button_checkCameraPicture.IsEnabled = true;
        }
        public void DisableButtons()                                                                                //Disabling clickable buttons on page
        {
            button_checkCameraPicture.IsEnabled = false;
            button_checkDeviceInfo.IsEnabled= false;
            button_checkDeviceReadings.IsEnabled= false;
            button_checkPowerStatus.IsEnabled= false;
            button_checkModemStatus.IsEnabled= false;
            button_reloadModem.IsEnabled= false;
            button_sendSms.IsEnabled= false;

            // Disables the same two SettingsAndDataPage buttons that EnableButtons turns back on,
            // for the currently selected device.
            SettingsAndDataPage page = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex];
            page.button_settings.IsEnabled = false;                                                                 //  Only on SettingsAndDataPage
            page.button_rawView.IsEnabled = false;                                                                  //  Only on SettingsAndDataPage
        }
        public void DisableCameraButton()                                                                           //Disabling button to get image from camera
        {
            button_checkCameraPicture.IsEnabled = false;
        }
        public void DisableRawDataView()                                                                            //Stop data recording from raw data view
        {
            // Runs on the UI thread, either queued by the image worker through BeginInvoke or
            // called directly from RunWorkerCompleted.
            RawViewPage.button_stop.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));                             //Same event function as clicking real button to record data in RawViewPage
        }
        public void EnableRawDataView()                                                                             //Enable raw data view
        {
            RawViewPage.button_start.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));                           //Same event function as clicking real button to record data in RawViewPage
        }
        /// <summary>
        /// Called through BeginInvoke from ChangeModemSignalBar and CheckModemStatus. The text it
        /// sets replaces the "Reloading..." shown by InitProgressBar.
        /// </summary>
        public void UpdateModemProgressBar(string text, int value, int maxValue)                                    //Updating progress bar on modem signal bar
        {
            Progressbar_modem.progressBar_progress.Maximum = maxValue;
            Progressbar_modem.progressBar_progress.Value = value;
            Progressbar_modem.textblock_percent.Text = text;
        }
        private void ChangeModemSignalBar(int rssi)                                                                 //Updating modem signal bar
        {
            // The tests run in order: 0 gives "No signal"; below 6, including negative values,
            // gives "Very low"; 6 to 9 gives "Low"; 10 to 14 gives "Good"; 15 and above except 99
            // gives "Excellent" at level 4; and 99 gives "Modem not connected" at level 0.
            UpdateProgressDelegate update = new UpdateProgressDelegate(UpdateModemProgressBar);

            if (rssi == 0)                                                                                          //No signla
            {
                MyDispatcher.BeginInvoke(update, "No signal", 0, 5);
            }
            else if (rssi < 6)                                                                                      //Very low signal
            {
                MyDispatcher.BeginInvoke(update, "Very low", 1, 5);
            }
            else if (rssi < 10)                                                                                     //Low signal 
            {
                MyDispatcher.BeginInvoke(update, "Low", 2, 5);
            }
            else if (rssi < 15)                                                                                     //Good signal
            {
                MyDispatcher.BeginInvoke(update, "Good", 3, 5);
            }
            else if (rssi >= 15 && rssi != 99)                                                                      //Excellent
            {
                MyDispatcher.BeginInvoke(update, "Excellent", 4, 5);
            }
            else if (rssi == 99)
            {
                MyDispatcher.BeginInvoke(update, "Modem not connected", 0, 5);                                      //Modem not connected or has no signla at all
            }
        }

        private void button_sendSms_Clicked(object sender, RoutedEventArgs e)                                       //Send sms to the device
        {
            // Does nothing while an image transfer holds the port. The SMS window receives the
            // same serial interface.
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SMSWindow sms = new SMSWindow(SerialInterface);
                // The blur is applied here and is not removed by this method.
                mw.Effect = new BlurEffect();
                sms.Show();
            }
        }
        private void button_reloadModem_Clicked(object sender, RoutedEventArgs e)                                   //Reload initial data from the device
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;                             //Unsubscribe event, because checker have own subscription
                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;      //Set connecting status to prevent freeze of UI

                // Resets the bar to 0 with "Reloading..." and pauses half a second before the
                // status query.
                InitProgressBar(Progressbar_modem);
                // CheckModemStatus subscribes DataHandler at its end. The remove-then-add pair
                // below therefore leaves exactly one subscription rather than two.
                CheckModemStatus();

                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;                             //Remove the subscription added inside CheckModemStatus
                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                             //Subscribe DataHandler again
                // The check leaves ConnectingStatus active, so it is reset here.
                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;    //Set connecting status
            }
        }
        /// <summary>
        /// The bar reset runs on the UI thread through Invoke, then the calling thread sleeps 500
        /// ms. Called from the UI thread, as the reload button does, this blocks the UI for that
        /// half second. The method always returns true.
        /// </summary>
        private Boolean InitProgressBar(ProgressBarPage progressBar)                                                //Reseting progress bar
        {
            this.Dispatcher.Invoke(() =>
            {
                progressBar.progressBar_progress.Value = 0;
                progressBar.textblock_percent.Text = "Reloading...";

                // Processes pending Windows Forms messages while still inside the Invoke.
                System.Windows.Forms.Application.DoEvents();
            });
            Thread.Sleep(500);
            return true;
        }
        private void button_checkDeviceInfo_Clicked(object sender, RoutedEventArgs e)                               //Get device info
        {
            // Unlike the other query handlers, this one has no ImageStatus check. During a
            // transfer the button is disabled by DisableButtons instead.
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;                                 //Unsubscribe event, because checker have own subscription
            SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;          //Set connecting status to prevent freeze of UI
            Thread.Sleep(500);                                                                                      //Sleeping for sync

            string sendCommand = "#check_device_info\r\n";                                                          //Command to get device info
            string checkCommand = "#check_device_info";
            // Blocks the UI thread while waiting for the reply. It gets "" back if the port is
            // closed.
            string recstring = getResponse(sendCommand, checkCommand);

            if (recstring.Contains(checkCommand))
            {
                if (recstring.Contains("#err"))                                                                     //Remove #err sign if exist. Data are readable even with this sign.
                {
                    recstring = recstring.Replace("#err", "");
                }

                string[] deviceSeparators = new string[] { "#check_device_info=", "&DEVICE", "\r\n" };              //Separate whole string data to each device
                string[] infoSeparators = new string[] { "logger_id:", "&number_of_devices:" };
                string[] deviceInfoSeparators = new string[] { "&channel:", "&id:", "&baud:", "&priority:" };

                // Splitting on the reply tag, "&DEVICE" and line endings, with empty entries
                // removed, yields the header "logger_id:...&number_of_devices:..." as one entry
                // and one entry for each device.
                string[] deviceResult = recstring.Split(deviceSeparators, StringSplitOptions.RemoveEmptyEntries);
                int headerIndex = 0;

                // With no entries, the port handler is restored and the method returns without
                // adding text or scrolling.
                if (deviceResult.Length==0)
                {
                    SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                         //Subscribe DataHandler again
                    SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;//Set connecting status
                    return;
                }

                // If several entries contain "logger_id", the last one wins. If none does, entry 0
                // is used.
                for (int i = 0; i < deviceResult.Length; i++)                                                       //Looking for index of header information of logger
                {
                    if (deviceResult[i].Contains("logger_id"))
                    {
                        headerIndex = i;
                    }
                }

                // The header splits into ID and device count. Either value may be missing, in
                // which case an empty value is printed instead of an exception being thrown.
                string[] info = deviceResult[headerIndex].Split(infoSeparators, StringSplitOptions.RemoveEmptyEntries);    //Divide header informations to its classification
                textbox_check.Text += "Logger ID: " + (info.Length > 0 ? info[0] : "") + "\r\n";                            //Display logger id, which is used for mobile apps
                // The text box grows by 15 units for each added line, or 30 for a line preceded by
                // a blank line. GoToEndOfTextbox compares this running height with the page height
                // to decide whether to scroll.
                textbox_check.Height += 15;
                textbox_check.Text += "Number of devices: " + (info.Length > 1 ? info[1] : "") + "\r\n";                    //Display number of devices
                textbox_check.Height += 15;

                // The loop starts at 1, treating entry 0 as the header, so device numbers shown
                // start at 1.
                for (int i = 1; i < deviceResult.Length; i++)                                                       //Looking for data for each device
                {
                    // A well-formed entry yields exactly four values in the order channel, id,
                    // baud, priority. For example, "&channel:2&id:17&baud:4&priority:1" gives
                    // ["2", "17", "4", "1"], shown as Modbus RS485_1, ID 17, baud 4800, priority
                    // 1.
                    string[] deviceInfo = deviceResult[i].Split(deviceInfoSeparators, StringSplitOptions.RemoveEmptyEntries);   //Divide data for each device to its classification

                    // The first malformed entry ends the listing, so any devices after it are not
                    // shown.
                    if (deviceInfo.Length != 4)                                                                     //Fault info about device, check data
                    {
                        break;
                    }
                    textbox_check.Text += "\r\nDevice : " + i.ToString() + "\r\n";
                    textbox_check.Height += 30;
                    textbox_check.Text += " ID: " + deviceInfo[1] + "\r\n";
                    textbox_check.Height += 15;
                    // Int32.Parse throws on non-numeric text, and the number must be a valid
                    // LoggerBaudrate index.
                    textbox_check.Text += " Baud rate: " + LoggerBaudrate[Int32.Parse(deviceInfo[2])] + "\r\n";         //Display baudrate
                    textbox_check.Height += 15;
                    textbox_check.Text += " Priority level: " + deviceInfo[3] + "\r\n";                                 //Display device priority level
                    textbox_check.Height += 15;
                    textbox_check.Text += " Channel: " + LoggerChannel[Int32.Parse(deviceInfo[0])] + "\r\n";            //Display channel
                    textbox_check.Height += 15;
                }
                    
            }
            else
            {                                                                                                       //Status of connection
                textbox_check.Text += "No confirmation\r\n";
                textbox_check.Height += 15;
            }
            // A blank line separates this block from the output of the next query.
            textbox_check.Text += "\r\n";
            textbox_check.Height += 15;
            GoToEndOfTextbox();                                                                                     //Scrolldown in textbox

            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                                 //Subscribe DataHandler again
            SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;        //Set connecting status
        }

        private void button_checkPowerStatus_Clicked(object sender, RoutedEventArgs e)                              //Get power status information
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;                             //Unsubscribe event, because checker have own subscription
                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;      //Set connecting status to prevent freeze of UI
                Thread.Sleep(500);                                                                                  //Sleeping for sync

                string sendCommand = "#check_status_power\r\n";                                                     //Command to get power status
                string checkCommand = "#check_status_power";
                // These three values are filled by RegexFloatMatch.IsFloat from the reply fields
                // below.
                double input_voltage = 0;
                double battery_voltage = 0;
                double charging_current = 0;
                string recstring = getResponse(sendCommand, checkCommand);

                if (recstring.Contains(checkCommand))
                {
                    if (recstring.Contains("#err"))                                                                 //Remove #err sign if exist. Data are readable even with this sign.
                    {
                        recstring = recstring.Replace("#err", "");
                    }
                    // The separators strip the tag and the field names. A reply of
                    // "#check_status_power=&input_voltage:12.1&battery_voltage:3.9&charging_current:0.2\r\n"
                    // becomes ["12.1", "3.9", "0.2"].
                    string[] stringSeparators = new string[] { "#check_status_power=", "&input_voltage:", "&battery_voltage:", "&charging_current:", "\r\n" };

                    string[] result = recstring.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                    // With fewer than three values, the method restores the port handler and
                    // returns without writing to the text box or scrolling.
                    if (result.Length < 3)
                    {
                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                     //Subscribe DataHandler again
                        SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;//Set connecting status
                        return;
                    }

                    // Values are read by position, so the device must send them in this order.
                    RegexFloatMatch.IsFloat(result[0], out input_voltage);                                          //Regex match for string to double
                    RegexFloatMatch.IsFloat(result[1], out battery_voltage);                                        //Regex match for string to double
                    RegexFloatMatch.IsFloat(result[2], out charging_current);                                       //Regex match for string to double

                    // double.ToString uses the current culture, so the decimal separator shown
                    // depends on system settings.
                    textbox_check.Text += "Input voltage: " + input_voltage.ToString() + "\r\n";
                    textbox_check.Height += 15;
                    textbox_check.Text += "Battery voltage: " + battery_voltage.ToString() + "\r\n";
                    textbox_check.Height += 15;
                    textbox_check.Text += "Charging current: " + charging_current.ToString() + "\r\n\r\n";
                    textbox_check.Height += 30;
                }
                else
                {                                                                                                   //Status of connection
                    textbox_check.Text += "No confirmation\r\n";
                    textbox_check.Height += 15;
                }
                GoToEndOfTextbox();                                                                                 //Scrolldown in textbox

                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                             //Subscribe DataHandler again
                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;    //Set connecting status
            }
        }
        private void button_checkDeviceReadings_Clicked(object sender, RoutedEventArgs e)                           //Get device readings
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;                             //Unsubscribe event, because checker have own subscription
                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;      //Set connecting status to prevent freeze of UI
                Thread.Sleep(500);                                                                                  //Sleeping for sync

                string sendCommand = "#check_status_readings\r\n";                                                  //Command to get device readings
                string checkCommand = "#check_status_readings";
                string recstring = getResponse(sendCommand, checkCommand);

                if (recstring.Contains(checkCommand))
                {
                    if (recstring.Contains("#err"))                                                                 //Remove #err sign if exist. Data are readable even with this sign.
                    {
                        recstring = recstring.Replace("#err", "");
                    }
                    string[] deviceSeparators = new string[] { "#check_status_readings=", "&DEVICE", "\r\n" };      //Separate whole string data to each device
                    // Each device entry yields channel, id and number of measurements, in that
                    // order. For example, "&channel:4&id:3&num_measure:12" gives ["4", "3", "12"],
                    // shown as SDI12, ID 3, 12 measurements.
                    string[] deviceInfo = new string[] { "&channel:", "&id:", "&num_measure:" };

                    string[] result = recstring.Split(deviceSeparators, StringSplitOptions.RemoveEmptyEntries);
                    // Reached when the reply held only the tag and line endings.
                    if (result.Length == 0)                                                                         //If there are no informations about device
                    {
                        textbox_check.Text += "No readings\r\n\r\n";
                        textbox_check.Height += 30;
                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                     //Subscribe DataHandler again
                        SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;//Set connecting status
                        return;
                    }

                    // There is no header entry in this reply, so entry 0 is the first device and
                    // is shown as device 1.
                    for (int i = 0; i < result.Length; i++)                                                         //Looking for data for each device
                    {
                        string[] deviceProperties = result[i].Split(deviceInfo, StringSplitOptions.RemoveEmptyEntries);     //Divide device data to its classification
                        // The first entry without exactly three values ends the listing.
                        if (deviceProperties.Length != 3)                                                                   //Fault info about device, check data
                        {
                            break;
                        }
                        textbox_check.Text += "\r\nDevice: " + (i + 1).ToString() + "\r\n";
                        textbox_check.Height += 30;

                        textbox_check.Text += " ID: " + deviceProperties[1] + "\r\n";
                        textbox_check.Height += 15;

                        // Int32.Parse throws on non-numeric text, and the number must be a valid
                        // LoggerChannel index.
                        textbox_check.Text += " Channel: " + LoggerChannel[Int32.Parse(deviceProperties[0])] + "\r\n";      //Display channel
                        textbox_check.Height += 15;

                        textbox_check.Text += " Number of measurements: " + deviceProperties[2] + "\r\n";                   //Display number of measurements
                        textbox_check.Height += 15;
                    }
                }
                else
                {                                                                                                   //Status of connection
                    textbox_check.Text += "No confirmation\r\n";
                    textbox_check.Height += 15;
                }
                textbox_check.Text += "\r\n";
                textbox_check.Height += 15;
                GoToEndOfTextbox();                                                                                 //Scrolldown in textbox

                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                             //Subscribe DataHandler again
                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;    //Set connecting status
            }
        }
        private void button_checkModemStatus_Clicked(object sender, RoutedEventArgs e)                              //Get modem status
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;                         //Unsubscribe event, because checker have own subscription
                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;  //Set connecting status to prevent freeze of UI
                Thread.Sleep(500);                                                                              //Sleeping for sync

                string sendCommand = "#check_status_modem\r\n";                                                 //Command to get modem status
                string checkCommand = "#check_status_modem";
                string recstring = getResponse(sendCommand, checkCommand);

                if (recstring.Contains(checkCommand))
                {
                    if (recstring.Contains("#err"))                                                             //Remove #err sign if exist. Data are readable even with this sign.
                    {
                        recstring = recstring.Replace("#err", "");
                    }
                    // A reply of "#check_status_modem=&msg_diag:TEXT&msg_error:-\r\n" becomes
                    // ["TEXT", "-"]: piece 0 is the diagnostic text and piece 1 the error text,
                    // and an error text of "-" is not shown.
                    string[] stringSeparators = new string[] { "#check_status_modem=", "&msg_diag:", "&msg_error:", "\r\n" };

                    string[] result = recstring.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                    // With nothing left after splitting, the method restores the port state and
                    // returns without writing or scrolling.
                    if (result.Length == 0)
                    {
                        SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;//Set connecting status
                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                     //Subscribe DataHandler again
                        return;
                    }
                    // This one diagnostic value is replaced by a readable message. Any other value
                    // is printed as received.
                    if (result[0] == "skipping_communication")
                    {
                        textbox_check.Text += "Skipping connecting to the server\r\n";
                        textbox_check.Height += 15;                                                             //Intermittent connection
                    }
                    else
                    {
                        textbox_check.Text += result[0] + "\r\n";
                        textbox_check.Height += 15;
                        if (result.Length > 1 && result[1] != "-")                                              //There are data for error
                        {
                            textbox_check.Text += "Error info: " + result[1] + "\r\n";
                            textbox_check.Height += 15;
                        }
                    }
                }
                else
                {                                                                                               //Status of connection
                    textbox_check.Text += "No confirmation\r\n";
                    textbox_check.Height += 15;
                }
                textbox_check.Text += "\r\n";
                textbox_check.Height += 15;
                GoToEndOfTextbox();                                                                             //Scrolldown in textbox

                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;//Set connecting status
                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                         //Subscribe DataHandler again
            }
        }

        private void button_checkCameraPicture_Clicked(object sender, RoutedEventArgs e)                            //Get image from camera
        {
            // Only one transfer runs at a time. ImageStatus is set active here, on the UI thread,
            // before the worker starts, so a second click that arrives before the worker runs is
            // rejected too.
            if (ImageStatus != GettingImageStatus.GettingImageActive)
            {
                // DataHandler stays unsubscribed for the whole transfer. Each path out of the
                // worker subscribes it again, and RunWorkerCompleted does so when the worker
                // throws.
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;                             //Unsubscribe event, because this event have own subscription

                ImageStatus = GettingImageStatus.GettingImageActive;
                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;      //Set connecting status to prevent freeze of UI

                UpdateImageProgressDelegate update = new UpdateImageProgressDelegate(UpdateImageProgressBar);

                EnableDisableButtonsDelegate enableButtons = new EnableDisableButtonsDelegate(EnableButtons);
                EnableDisableButtonsDelegate disableButtons = new EnableDisableButtonsDelegate(DisableButtons);
                EnableDisableRawDataViewDelegate enableRawDataView = new EnableDisableRawDataViewDelegate(EnableRawDataView);
                EnableDisableRawDataViewDelegate disableRawDataView = new EnableDisableRawDataViewDelegate(DisableRawDataView);

                // Captured so the worker, which runs off the UI thread, can queue UI work through
                // it.
                Dispatcher dispatcher = this.Dispatcher;

                worker = new BackgroundWorker();
             
                worker.DoWork += delegate (object s, DoWorkEventArgs args)
                {
                    PreviousButtonState = RawViewPage.ButtonClicked;                                                        //Check button clicked state

                    if (PreviousButtonState == RawViewPage.buttonClicked.Start)                                             //If user clicked on start, stop image recording from rawviewpage to avoid overcoupling of #get_measurements and #get_snapshot
                        dispatcher.BeginInvoke(disableRawDataView);

                    // Queued rather than run directly, so the buttons turn off shortly after the
                    // worker starts, not at once.
                    dispatcher.BeginInvoke(disableButtons);                                                                 //Disable user clickable elements
                    dispatcher.BeginInvoke(update, "Preparing to get image...", 0, 100);                                    //Setting up the progress bar for image

                    int timeoutCounter;

                    // 25 passes with one-second sleeps allow about 25 seconds for the header that
                    // announces the size.
                    timeoutCounter = 25;
                    string measurementResponse = "";
                    string imageBase64encoded = "";
                    string getSnapshotPhoto = "#get_snapshot_photo\r\n";                                                    //Command to get image

                    // Unlike getResponse, no DiscardInBuffer comes first, so bytes already waiting
                    // in the buffer are read along with the reply.
                    SerialInterface.SerialPort.Write(getSnapshotPhoto);
                    measurementResponse = SerialInterface.SerialPort.ReadExisting();

                    while (!measurementResponse.Contains("#get_snapshot_photo:&total_lenght") && timeoutCounter > 0)
                    {
                        measurementResponse += SerialInterface.SerialPort.ReadExisting();
                        Thread.Sleep(1000);
                        timeoutCounter -= 1;
                        measurementResponse += SerialInterface.SerialPort.ReadExisting();                                   //Wait until device send character string with informations about base64 string       
                    }
                    // Both the size header and the "&data=" start marker must have arrived.
                    // Otherwise the device is treated as not responding.
                    if (measurementResponse.Contains("#get_snapshot_photo:&total_lenght") && measurementResponse.Contains("&data="))
                    {
                        // Waits one more second to collect the first part of the data after the
                        // start marker.
                        Thread.Sleep(1000);
                        measurementResponse += SerialInterface.SerialPort.ReadExisting();

                        string stringSeperator = "#get_snapshot_photo:&total_lenght=";
                        string stringSeperator2 = "&data=\r\n";

                        // Splitting on the header and "&data=\r\n", with empties removed, leaves
                        // the size as the second-to-last piece and the start of the Base64 text as
                        // the last. For example,
                        // "x#get_snapshot_photo:&total_lenght=45000&data=\r\nABCD" gives ["x",
                        // "45000", "ABCD"].
                        string[] result = measurementResponse.Split(new string[] { stringSeperator, stringSeperator2 }, StringSplitOptions.RemoveEmptyEntries);

                        // The check asks for at least three pieces, so some text must also come
                        // before the header in the buffer.
                        if (result.Length >= 3)                                                                         //Checking some data for imagedata are in received
                        {
                            // Convert.ToInt32 throws on a non-numeric size. That ends the worker
                            // with an error, which RunWorkerCompleted handles.
                            int stringSizeReceived = Convert.ToInt32(result[result.Length - 2]);                        //Getting from message total size of base64 string, which to be receiveda
                            imageBase64encoded = result[result.Length - 1];

                            int val = stringSizeReceived;

                            // Every four Base64 characters encode three bytes, so the character
                            // count times 3/4 estimates the bytes received. For example, 8000
                            // characters count as 6000 of an announced 45000.
                            int val2 = imageBase64encoded.Length * 3 / 4;                                               //Recalculating to progress bar
                            dispatcher.BeginInvoke(update, "", val2, val);

                            // 1200 passes with 50 ms sleeps give the 60 seconds.
                            timeoutCounter = 1200;                                                                      //Timeout for 60 seconds

                            while (!imageBase64encoded.Contains("#get_snapshot_photo:end") && timeoutCounter > 0)       //Wait until device finish to send image data
                            {
                                // Any marker or other message text read here also counts toward
                                // the byte estimate.
                                imageBase64encoded += SerialInterface.SerialPort.ReadExisting();                        //Reading remaining image bytes

                                val2 = imageBase64encoded.Length * 3 / 4;                                               //Recalculating from base64 to to Bytes and update progress bar
                                Thread.Sleep(50);
                                timeoutCounter -= 1;
                                dispatcher.BeginInvoke(update, "", val2, val);
                            }
                            if (imageBase64encoded.Contains("#get_snapshot_photo:end"))                                 //Entire base64 is available
                            {
                                // A "#prevent_sleep:OK" reply mixed into the stream is removed
                                // before decoding.
                                imageBase64encoded = imageBase64encoded.Replace("#prevent_sleep:OK", "");

                                string stringSeperator3 = "data=\r\n";                                                  //Remove masking from string
                                string stringSeperator4 = "&#get_snapshot_photo:end";

                                // The leading "&data=\r\n" was already consumed by the first
                                // split, so piece 0 is the Base64 text before
                                // "&#get_snapshot_photo:end".
                                string[] receivedData = imageBase64encoded.Split(new string[] { stringSeperator3, stringSeperator4 }, StringSplitOptions.RemoveEmptyEntries);

                                imageBase64encoded = receivedData[0];

                                // The bar is filled completely before decoding starts.
                                dispatcher.BeginInvoke(update, "", val, val);
                                // Convert.FromBase64String throws FormatException on text that is
                                // not valid Base64. The exception reaches RunWorkerCompleted,
                                // which restores the page.
                                byte[] ImageData = Convert.FromBase64String(imageBase64encoded);
                                // DisplayImage uses Invoke, so this worker waits until the image
                                // is on the canvas or the error box is closed.
                                DisplayImage(ImageData);                                                                //Function to convert byte data to image and put it into canvas

                                dispatcher.BeginInvoke(enableButtons);                                                  //Enable user clickable elements
                                // ImageStatus is written here on the worker thread. The other
                                // handlers read it on the UI thread.
                                ImageStatus = GettingImageStatus.GettingImageInactive;

                                if (PreviousButtonState == RawViewPage.buttonClicked.Start)                             //If user before clicked on start, return start state of image and data recording
                                    dispatcher.BeginInvoke(enableRawDataView);

                                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;

                                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                 //Subscribe DataHandler again
                            }
                            else//If the image was received in some way partially or is wrong
                            {
                                // The end marker never came within 60 seconds. The bar is left
                                // full with an error message, and the same cleanup as on success
                                // runs without decoding.
                                dispatcher.BeginInvoke(update, "Failed to get image. Please try again.", val, val);
                                dispatcher.BeginInvoke(enableButtons);
                                ImageStatus = GettingImageStatus.GettingImageInactive;

                                if (PreviousButtonState == RawViewPage.buttonClicked.Start)
                                    dispatcher.BeginInvoke(enableRawDataView);

                                SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;

                                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                 //Subscribe DataHandler again
                            }
                        }
                        else   //If the image was received in some way partially or is wrong
                        {
                            // Fewer than three pieces were found after the header arrived. The
                            // cleanup is the same as for a timeout.
                            dispatcher.BeginInvoke(update, "Failed to get image. Please try again.", 100, 100);
                            dispatcher.BeginInvoke(enableButtons);
                            ImageStatus = GettingImageStatus.GettingImageInactive;

                            if (PreviousButtonState == RawViewPage.buttonClicked.Start)
                                dispatcher.BeginInvoke(enableRawDataView);

                            SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;

                            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                     //Subscribe DataHandler again
                        }
                    }
                    else//Device not respond
                    {
                        // No header or start marker arrived within about 25 seconds.
                        dispatcher.BeginInvoke(update, "No confirmation, please try again.", 100, 100);
                        dispatcher.BeginInvoke(enableButtons);
                        ImageStatus = GettingImageStatus.GettingImageInactive;

                        if (PreviousButtonState == RawViewPage.buttonClicked.Start)
                            dispatcher.BeginInvoke(enableRawDataView);

                        SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;

                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                         //Subscribe DataHandler again
                    }
                };
                // The worker was started from the UI thread, so this handler runs on the UI thread
                // and calls the UI methods directly. It acts only when DoWork threw, because
                // normal exits already ran their cleanup inside DoWork.
                worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
                {
                    if (args.Error != null)                                                                                 //Restore state when the transfer ended with an exception
                    {
                        UpdateImageProgressBar("Failed to get image. Please try again.", 100, 100);
                        EnableButtons();
                        ImageStatus = GettingImageStatus.GettingImageInactive;

                        if (PreviousButtonState == RawViewPage.buttonClicked.Start)
                            EnableRawDataView();

                        SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;

                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;                             //Subscribe DataHandler again
                    }
                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Empty text shows the count instead, e.g. a value of 6000 with a maximum of 45000 shows
        /// "6000/45000".
        /// </summary>
        public void UpdateImageProgressBar(string text, int currentValue, int maxValue)                                 //Updating progress bar for image
        {
            Progressbar_image.progressBar_progress.Maximum = maxValue;
            Progressbar_image.progressBar_progress.Value = currentValue;
            if (text != "")
            {
                Progressbar_image.textblock_percent.Text = text;
            }
            else
            {
                Progressbar_image.textblock_percent.Text = currentValue.ToString() + "/" + maxValue.ToString();
            }
        }
        private void DisplayImage(byte[] ImageData)                                                                     //Convert byte data to image and put it into canvas
        {
            // Runs synchronously on the UI thread, so the calling worker waits for it.
            this.Dispatcher.Invoke(() =>
            {
                Image image = new Image();
                using (MemoryStream mem = new MemoryStream(ImageData))
                {
                    mem.Position = 0;
                    BitmapImage bitmap = new BitmapImage();
                    
                    bitmap.BeginInit();
                    bitmap.StreamSource = mem;
                    // OnLoad makes the bitmap read the whole stream during EndInit, so the stream
                    // can be disposed when the using block ends. Freeze then makes the bitmap
                    // immutable.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;

                    // This sleep runs inside the Invoke, so it blocks the UI thread for half a
                    // second.
                    Thread.Sleep(500);

                    try
                    {
                        bitmap.EndInit();
                        bitmap.Freeze();
                    }
                    catch (Exception)
                    {
                        // Undecodable data shows a message box and returns before ClearCanvas, so
                        // the previous canvas content stays in place.
                        mw.Effect = new BlurEffect();
                        MessageBoxWindow.Show("", "Failed to get image, please try again.", MessageBoxWindow.MessageBoxButton.OK);
                        mw.Effect = null;
                        return;
                    }

                    image.Source = bitmap;
                    ClearCanvas();
                    canvas_image.Children.Add(image);

                    // The image has a fixed size of 1028 by 300 and is centred. On a 1200 by 400
                    // canvas it lands at left 86 and top 50; on a smaller canvas the offsets go
                    // negative.
                    image.Width = 1028;
                    image.Height = 300;

                    double imageWidth = image.Width;
                    double imageHeight = image.Height;
                    double windowWidth = canvas_image.ActualWidth;
                    double windowHeight = canvas_image.ActualHeight;

                    Canvas.SetTop(image, windowHeight / 2 - imageHeight / 2);
                    Canvas.SetLeft(image, windowWidth / 2 - imageWidth / 2);
                }
            });
        }
        private void ClearCanvas()                                                                                      //Clear canvas from image or other elements
        {
            // Removes the first child repeatedly until the canvas is empty.
            while (canvas_image.Children.Count > 0)
            {
                canvas_image.Children.RemoveAt(0);
            }
        }
        
        private void GoToEndOfTextbox()                                                                                 //Scrolldown memthod in textboxes
        {
            // Height is the running total added by the query handlers. Only when it exceeds the
            // page's actual height does the text box scroll itself; the outer scroll viewer always
            // goes to the bottom.
            if (textbox_check.Height > this.ActualHeight)                                                               //If textbox are too high
            {
                try
                {
                    textbox_check.ScrollToEnd();                                                                        //Scrolldown when window size is small
                }
                catch
                {
                    //Failed to scroll to end
                }
            }
            scroll_check.ScrollToBottom();
            // Uses the border's Width property, not its rendered ActualWidth.
            textbox_check.Width = border_background.Width;
        }

        private string getResponse(string sendCommand, string checkCommand)                                             //Get response from modem                   
        {
            // Sends a command and collects text until checkCommand appears, e.g.
            // "#check_status_power\r\n" is checked against "#check_status_power". If the port is
            // closed, it writes nothing and returns "".
            string recstring = "";
            if (SerialInterface.SerialPort.IsOpen)
            {
                Thread.Sleep(500);
                int Timeout = 10;
                // Stale input is discarded so that an earlier reply is not taken for this one.
                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write(sendCommand);

                // Ten reads 500 ms apart, about five seconds in all. ReadExisting returns whatever
                // has arrived without waiting for more.
                while (!recstring.Contains(checkCommand) && Timeout > 0)                                                //Waiting until device send informations
                {
                    recstring = recstring + SerialInterface.SerialPort.ReadExisting();
                    Thread.Sleep(500);
                    Timeout -= 1;
                }

                // A reply containing "#err", or no text at all, triggers one retry round that
                // discards the earlier text. A retry reply containing both "#err" and the tag is
                // returned as it is, and callers strip "#err".
                if (recstring.Contains("#err") || recstring == "")
                {
                    Timeout = 10;
                    recstring = "";
                    SerialInterface.SerialPort.DiscardInBuffer();
                    Thread.Sleep(500);
                    while (!recstring.Contains(checkCommand) && Timeout > 0)
                    {
                        // During the retry the command is written again on every pass until the
                        // tag appears, up to ten times.
                        SerialInterface.SerialPort.Write(sendCommand);
                        recstring += SerialInterface.SerialPort.ReadExisting();
                        Thread.Sleep(500);
                        Timeout -= 1;
                    }
                }
            }

            // After a timeout the text may lack the tag, so each caller checks for the tag itself.
            return recstring;
        }
    }
}
