/*
 * Shows what a serial-connected logger reports and lets the user query it. A background poll and
 * the check buttons each send one '#command' line, wait for the matching '#command=' reply and
 * split it on '&' and ':' style separators. They write the fields into a growing text box or into
 * the modem signal bar. The camera button instead downloads a base64 snapshot on a worker thread
 * and draws it on a canvas. Each command sent by the poll or a button first detaches
 * SerialInterface's timer handler OnTimedEvent and attaches it again when done; a download also
 * detaches the port's DataReceived handler and stops the raw view, restoring all three on every
 * way out. ImageStatus is the shared gate: while a download is active, the poll, reload, SMS and
 * most check buttons do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Application = System.Windows.Application;
using Image = System.Windows.Controls.Image;
using Clipboard = System.Windows.Clipboard;



namespace TalveVio
{
    public partial class SmartObserver_StatusPage : Page
    {

        #region Variable
        /// <summary>
        /// While true, the loop started by ReloadProgressBars keeps running; setting it false ends
        /// that loop after its current one-second sleep. It must already be true when
        /// ReloadProgressBars is called, or the loop ends at once.
        /// </summary>
        public bool StatusClicked;
        /// <summary>
        /// Shared serial wrapper: its timer's OnTimedEvent subscription is taken off for each
        /// command here and put back when the command ends, and its port's DataReceived handler is
        /// taken off during an image download.
        /// </summary>
        private App_SerialInterface SerialInterface;
        /// <summary>
        /// Captured in the constructor so the worker threads started here can queue control updates
        /// onto the UI thread.
        /// </summary>
        private Dispatcher MyDispatcher;
        /// <summary>
        /// Raw view page whose start and stop buttons are clicked in code to pause and resume it
        /// around an image download.
        /// </summary>
        private RawViewPage RawViewPage;
        /// <summary>
        /// Worker for the image download; a new one is created for every download that starts.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// Raw view button state read when a download starts; the raw view is started again
        /// afterwards only if this was startClicked.
        /// </summary>
        private RawViewPage.buttonClicked PreviousButtonState;
        /// <summary>
        /// Main window, read once when the page is built; used for the blur effect and to find the
        /// tabs page of the selected device.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Indexed by the numeric program_state value from the '#check_status' reply, so values 0
        /// to 15 are valid; for example 9 maps to "End of transmitting", which enables the camera
        /// button.
        /// </summary>
        private string[] LoggerProgramState = { "Read first measurements", "Initial", "Waiting samples primary", "Sampling primary",
            "Waiting samples secondary", "Sampling secondary", "Store data", "Transmitting", "Transmitting new data", "End of transmitting",
            "Blob initial", "Blob waiting", "Blob sampling", "uCAM init", "uCAM sampling", "Going to sleep" };
        /// <summary>
        /// Indexed from zero by the channel number in the device info and readings replies; channel
        /// 1 shows as "CAN2" and channel 3 as "Modbus RS485_2".
        /// </summary>
        private string[] LoggerChannel = { "CAN1", "CAN2", "Modbus RS485_1", "Modbus RS485_2", "SDI12", "Analog 4-20","Analog input 1", "Analog input 2","HS RS485_1","HS RS485_2" };
        /// <summary>
        /// Indexed from zero by the baud rate code the logger reports; code 0 shows "600" and code
        /// 4 shows "9600".
        /// </summary>
        private string[] LoggerBaudrate = { "600","1200","2400","4800","9600","14400","19200","28800","38400","56000","57600","115200","128000","256000" };
        /// <summary>
        /// Signal-strength bar, set in steps of 0 to 5 by ChangeModemSignalBar and placed in
        /// frame_progressbarModem by the constructor.
        /// </summary>
        private App_ProgressBarPage Progressbar_modem = new App_ProgressBarPage();
        private App_ProgressBarPage Progressbar_inputVoltage = new App_ProgressBarPage();
        private App_ProgressBarPage Progressbar_batteryVoltage = new App_ProgressBarPage();
        private App_ProgressBarPage Progressbar_chargingCurrent = new App_ProgressBarPage();
        /// <summary>
        /// Snapshot download bar; once a download starts, its maximum is replaced by the total
        /// length taken from the logger's header.
        /// </summary>
        private App_ProgressBarPage Progressbar_image = new App_ProgressBarPage();

        //Status = 0, active getting image
        //Status = 1, inactive getting image
        enum GettingImageStatus
        {
            GettingImageActive,
            GettingImageInactive
        };
        /// <summary>
        /// Gate shared by the UI thread and the download worker: set active when a download starts,
        /// and set back to inactive by the worker, or by the completion handler if the worker
        /// threw.
        /// </summary>
        private GettingImageStatus ImageStatus = GettingImageStatus.GettingImageInactive;

        /// <summary>
        /// Write-only shortcut to the image bar's value; it touches a control, so it must be set on
        /// the UI thread.
        /// </summary>
        public int ProgressValue
        {
            set
            {
                Progressbar_image.progressBar_progress.Value = value;
            }
        }
        #endregion

        /// <summary>
        /// Wires the page to the shared serial interface and raw view and places the modem and
        /// image bars in their frames; the poll itself is not started here.
        /// </summary>
        public SmartObserver_StatusPage(App_SerialInterface serialInterface, RawViewPage rawViewPage)
        {
            InitializeComponent();
            MyDispatcher = this.Dispatcher;
            SerialInterface = serialInterface;
            RawViewPage = rawViewPage;

            //Progressbar initialization part
            //Progressbar for modem status
            Progressbar_modem.Height = 30;
            Progressbar_modem.Width = 300;
            // Five steps match the maximum that ChangeModemSignalBar and the no-reply path pass.
            Progressbar_modem.progressBar_progress.Maximum = 5;
            // Shown until the first poll or reload replaces it.
            Progressbar_modem.textblock_percent.Text = App_LocalizationProvider.GetLocalizedString("t_reloading");

            //Progressbar for image
            Progressbar_image.Height = 30;
            Progressbar_image.Width = 605;
            Progressbar_image.Margin = new Thickness(0);
            Progressbar_image.progressBar_progress.Maximum = 5;
            // Left empty until a download writes progress or a message.
            Progressbar_image.textblock_percent.Text = "";

            //Add progressbars to frames
            frame_progressbarModem.Content = Progressbar_modem;
            frame_progressbarImage.Content = Progressbar_image;
            //Progressbar initialization part completed
        }

        /// <summary>
        /// Starts a worker that loops once a second while StatusClicked is true; counter starts at
        /// 0, so the first pass polls the modem at once. Each call starts its own worker and loop.
        /// </summary>
        public void ReloadProgressBars()
        {
            int counter = 0;
            BackgroundWorker worker = new BackgroundWorker();


            worker.DoWork += (s, args) =>
            {
                while (StatusClicked)
                {
                    // The modem is polled only on every tenth one-second pass, so about every 10
                    // seconds, and never while an image download owns the serial port. The poll
                    // runs on the UI thread, so it waits for a check button's command to end.
                    if ((counter % 10 == 0) && (ImageStatus == GettingImageStatus.GettingImageInactive))
                    {
                        // Invoke blocks the worker until the poll has run on the UI thread, so the
                        // next sleep starts only after the reply or its timeout.
                        MyDispatcher.Invoke(() =>
                        {
                            CheckModemStatus();
                            // Reattached inside the same Invoke, on the UI thread, before the
                            // worker sleeps; CheckModemStatus itself never restores it.
                            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                        });
                    }

                    Thread.Sleep(1000);
                    counter++;
                }
                return;
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Sends '#check_status', waits for its reply with a timeout of 5000, then sets the camera
        /// button and the signal bar from it. Both callers run it on the UI thread and reattach the
        /// timer handler afterwards.
        /// </summary>
        private void CheckModemStatus()
        {
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;

            EnableDisableButtonsDelegate enableCameraButton = new EnableDisableButtonsDelegate(EnableCameraButton);
            EnableDisableButtonsDelegate disableCameraButton = new EnableDisableButtonsDelegate(DisableCameraButton);

            string sendCommand = "#check_status\r\n";
            string checkCommand = "#check_status=";
            SerialInterface.SendRS232Command(sendCommand, checkCommand, 1);
            string response = SerialInterface.GetRS232Response(checkCommand, 5000);

            // On no reply the bar shows the no-confirmation text at 0 of 5, and the camera button
            // keeps its last state.
            if (response == "#no_response")
            {
                UpdateProgressDelegate update = new UpdateProgressDelegate(UpdateModemProgressBar);
                MyDispatcher.BeginInvoke(update, new object[] { App_LocalizationProvider.GetLocalizedString("t_no_confirmation"), 0, 5 });
                return;
            }

            string[] stingSeparatorWithValue;
            string[] stingSeparator = new string[] { "&", ":" };
            // Splitting on both '&' and ':' turns a reply such as "program_state:9&rssi:12" into
            // [program_state, 9, rssi, 12]; unless the first field is the literal program_state,
            // nothing is changed.
            stingSeparatorWithValue = response.Split(stingSeparator, StringSplitOptions.None);
            if (stingSeparatorWithValue.Length > 1 && stingSeparatorWithValue[0] == "program_state")
            {
                // Convert.ToInt32 throws on a non-numeric state, and the table index throws for
                // values outside 0 to 15.
                string programState = LoggerProgramState[Convert.ToInt32(stingSeparatorWithValue[1])];
                // Only these states enable the camera button and every other state disables it, so
                // the button follows the logger's state on each poll.
                if ((programState == "All states ended") || (programState == "End of transmitting"))
                {
                    MyDispatcher.BeginInvoke(enableCameraButton);
                    
                }
                else
                {
                    MyDispatcher.BeginInvoke(disableCameraButton);
                   
                }

                // The rssi pair is optional; with fewer than four fields the signal bar keeps its
                // previous value.
                if (stingSeparatorWithValue.Length > 3 && stingSeparatorWithValue[2] == "rssi")
                {
                    // With the example reply, 12 falls in the 10 to 14 band and the bar shows the
                    // good text at 3 of 5.
                    ChangeModemSignalBar(Convert.ToInt32(stingSeparatorWithValue[3]));
                }

            }
        }

        /// <summary>
        /// Reverses DisableButtons, including the settings and raw view buttons on the tabs page of
        /// the selected device; it touches controls, so worker code reaches it through the
        /// dispatcher.
        /// </summary>
        public void EnableButtons()
        {
            button_checkCameraPicture.IsEnabled = true;
            button_checkDeviceInfo.IsEnabled = true;
            button_checkDeviceReadings.IsEnabled = true;
            button_checkPowerStatus.IsEnabled = true;
            button_checkModemStatus.IsEnabled = true;
            button_reloadModem.IsEnabled = true;
            button_sendSms.IsEnabled = true;

            // Casts whatever page sits at the selected device index, so that entry must be a
            // SmartObserver_TabsPage or this throws.
            SmartObserver_TabsPage parent = (SmartObserver_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
            parent.button_settings.IsEnabled = true;
            parent.button_rawView.IsEnabled = true;
        }

        /// <summary>
        /// Queued by CheckModemStatus when the logger is in a state that allows a snapshot.
        /// </summary>
        public void EnableCameraButton()
        {
            button_checkCameraPicture.IsEnabled = true;
        }

        /// <summary>
        /// Locks this page's buttons and the tabs page's settings and raw view buttons while a
        /// snapshot downloads.
        /// </summary>
        public void DisableButtons()
        {
            button_checkCameraPicture.IsEnabled = false;
            button_checkDeviceInfo.IsEnabled = false;
            button_checkDeviceReadings.IsEnabled = false;
            button_checkPowerStatus.IsEnabled = false;
            button_checkModemStatus.IsEnabled = false;
            button_reloadModem.IsEnabled = false;
            button_sendSms.IsEnabled = false;

            SmartObserver_TabsPage parent = (SmartObserver_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
            parent.button_settings.IsEnabled = false;
            parent.button_rawView.IsEnabled = false;
        }

        public void DisableCameraButton()
        {
            button_checkCameraPicture.IsEnabled = false;
        }

        /// <summary>
        /// Raises a Click on the raw view's stop button, so that page runs its own stop handling as
        /// if the user had clicked.
        /// </summary>
        public void DisableRawDataView()
        {
            RawViewPage.button_stop.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Raises a Click on the raw view's start button; called only when the raw view was running
        /// before a download.
        /// </summary>
        public void EnableRawDataView()
        {
            RawViewPage.button_start.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Reached from other threads only through the dispatcher with UpdateProgressDelegate.
        /// </summary>
        public void UpdateModemProgressBar(string text, int value, int maxValue)
        {
            Progressbar_modem.progressBar_progress.Maximum = maxValue;
            Progressbar_modem.progressBar_progress.Value = value;
            Progressbar_modem.textblock_percent.Text = text;
        }

        /// <summary>
        /// Maps rssi to bar steps: 0 gives no signal at 0, below 6 (negatives included) very low at
        /// 1, 6 to 9 low at 2, 10 to 14 good at 3, 15 and up excellent at 4, and 99 the
        /// not-connected text at 0. Updates are queued with BeginInvoke, so it can run off the UI
        /// thread.
        /// </summary>
        private void ChangeModemSignalBar(int rssi)
        {
            UpdateProgressDelegate update = new UpdateProgressDelegate(UpdateModemProgressBar);
            if(rssi == 0)
            {
                MyDispatcher.BeginInvoke(update, new object[] { App_LocalizationProvider.GetLocalizedString("t_no_signal"), 0, 5 });
            }
            else if(rssi < 6)
            {
                MyDispatcher.BeginInvoke(update, new object[] { App_LocalizationProvider.GetLocalizedString("t_very_low"), 1, 5 });
            }
            else if (rssi < 10)
            {
                MyDispatcher.BeginInvoke(update, new object[] { App_LocalizationProvider.GetLocalizedString("t_low"), 2, 5 });
            }
            else if (rssi < 15)
            {
                MyDispatcher.BeginInvoke(update, new object[] { App_LocalizationProvider.GetLocalizedString("t_good"), 3, 5 });
            }
            else if ((rssi >= 15) && (rssi != 99))
            {
                MyDispatcher.BeginInvoke(update, new object[] { App_LocalizationProvider.GetLocalizedString("t_excellent"), 4, 5 });
            }
            else if (rssi == 99)
            {
                MyDispatcher.BeginInvoke(update, new object[] { App_LocalizationProvider.GetLocalizedString("t_modem_not_connected"), 0, 5 });
            }
        }

        #region button click events
        private void button_sendSms_Clicked(object sender, RoutedEventArgs e)
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SmartObserver_SMSWindow sw = new SmartObserver_SMSWindow(SerialInterface);
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                sw.Show();
            }
        }

        /// <summary>
        /// Resets the signal bar to its reloading text and runs one modem poll right away, outside
        /// the ten-second cycle.
        /// </summary>
        private void button_reloadModem_Clicked(object sender, RoutedEventArgs e)
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                InitProgressBar(Progressbar_modem);
                CheckModemStatus();
                // CheckModemStatus leaves the poll detached for its caller to attach again.
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            }
        }

        /// <summary>
        /// Resets a bar to 0 with the reloading text on the UI thread, where Invoke runs at once;
        /// DoEvents then processes pending window messages before the poll that follows. It always
        /// returns true.
        /// </summary>
        private bool InitProgressBar(App_ProgressBarPage progressBar)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                progressBar.progressBar_progress.Value = 0;
                progressBar.textblock_percent.Text = App_LocalizationProvider.GetLocalizedString("t_reloading");
                System.Windows.Forms.Application.DoEvents();
            }));
            return true;
        }

        /// <summary>
        /// Sends '#check_device_info' and writes the logger id, the device count and each device's
        /// id, baud rate, priority and channel into the text box, growing the box by 15 per line
        /// and 30 per device heading.
        /// </summary>
        private void button_checkDeviceInfo_Clicked(object sender, RoutedEventArgs e)
        {
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            string sendCommand = "#check_device_info\r\n";
            string checkCommand = "#check_device_info=";
            SerialInterface.SendRS232Command(sendCommand, checkCommand, 1);
            string response = SerialInterface.GetRS232Response(checkCommand, 5000);

            //Sample response
            //#check_device_info=logger_id:06&number_of_devices:5&DEVICE1&channel:1&id:27485&outputState:0&priority:0&boudrate:0&DEVICE2&channel:2&id:3032&outputState:0&priority:1&boudrate:0&DEVICE3&channel:3&id:3&outputState:3&priority:2&boudrate:4&DEVICE4&channel:5&id:1&outputState:0&priority:0&boudrate:0&DEVICE5&channel:6&id:2&outputState:0&priority:-1&boudrate:0

            if (response == "#no_response")
            {
                textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_no_confirmation") + "\r\n";
                textbox_check.Height += 15;
            }
            else
            {
                // An '#err' marker is dropped and the rest of the reply is still parsed.
                if (response.Contains("#err"))
                {
                    response = response.Replace("#err", "");
                }
                string[] stringSeparatorFinalLoggerProgramData = new string[] { "#check_device_info=", "&DEVICE", "\r\n" };
                string[] stringSeparatorMainLoggerProgramDataSingle = new string[] { "logger_id:", "&number_of_devices:" };
                string[] stringSeparatorDeviceParameters = new string[] { "&channel:", "&id:", "&outputState:", "&priority:", "&boudrate:" };
                // With the sample reply this gives "logger_id:06&number_of_devices:5" followed by
                // one part per device, such as
                // "1&channel:1&id:27485&outputState:0&priority:0&boudrate:0".
                string[] devicesInfo = response.Split(stringSeparatorFinalLoggerProgramData, StringSplitOptions.RemoveEmptyEntries);

                int index = 0;
                if (devicesInfo.Length == 0)
                {
                    // This early exit reattaches the timer handler itself, since the end of the
                    // method is not reached.
                    SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                    return;
                }

                // Keeps the last part that holds logger_id; if none does, index stays 0.
                for (int i = 0; i < devicesInfo.Length; i++)
                {
                    if (devicesInfo[i].Contains("logger_id"))
                    {
                        index = i;
                    }
                }
                // For the sample this yields [06, 5]; a missing field prints as empty text.
                string[] deviceParams = devicesInfo[index].Split(stringSeparatorMainLoggerProgramDataSingle, StringSplitOptions.RemoveEmptyEntries);
                textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_logger_id") + ": " + (deviceParams.Length > 0 ? deviceParams[0] : "") + "\r\n";
                textbox_check.Height += 15;
                textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_number_of_devices") + ": " + (deviceParams.Length > 1 ? deviceParams[1] : "") + "\r\n";
                textbox_check.Height += 15;

                // Starts at 1, so the part at position 0 is taken as the logger part and never
                // shown as a device.
                for (int i = 1; i < devicesInfo.Length; i++)
                {
                    // Each device splits into its number, channel, id, output state, priority and
                    // baud index.
                    string[] Device = devicesInfo[i].Split(stringSeparatorDeviceParameters, StringSplitOptions.RemoveEmptyEntries);
                    // A device that does not split into six fields ends the loop after the
                    // current pass is written.
                    if (Device.Length != 6)
                    {
                        i = devicesInfo.Length;
                    }
                    // The heading number is the loop position i, not a number read from the reply.
                    textbox_check.Text += "\r\n" + App_LocalizationProvider.GetLocalizedString("t_device") + " : " + i.ToString() + "\r\n";
                    textbox_check.Height += 30;
                    textbox_check.Text += " " + App_LocalizationProvider.GetLocalizedString("t_id") + ": " + Device[2] + "\r\n";
                    textbox_check.Height += 15;
                    // Device[5] is the baud code, so the sample's third device with boudrate:4
                    // shows 9600; Int32.Parse throws on a non-numeric code, and the table index
                    // throws on a code above 13.
                    textbox_check.Text += " " + App_LocalizationProvider.GetLocalizedString("t_baud_rate") + ": " + LoggerBaudrate[Int32.Parse(Device[5])] + "\r\n";
                    textbox_check.Height += 15;
                    // Priority is printed as sent, for example -1 for the sample's fifth device.
                    textbox_check.Text += " " + App_LocalizationProvider.GetLocalizedString("t_priority_level") + ": " + Device[4] + "\r\n";
                    textbox_check.Height += 15;
                    // Device[1] is the channel, so the sample's channel:3 shows as Modbus RS485_2.
                    textbox_check.Text += " " + App_LocalizationProvider.GetLocalizedString("t_channel") + ": " + LoggerChannel[Int32.Parse(Device[1])] + "\r\n";
                    textbox_check.Height += 15;

                }
                
            }
            // Each path that reaches here ends with a blank line, a scroll to the end and the
            // timer handler attached again.
            textbox_check.Text += "\r\n";
            textbox_check.Height += 15;

            GoToEndOfTextbox();
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Sends '#check_status_power' and prints input voltage, battery voltage and charging
        /// current, each parsed as a number by App_RegexFloatMatch.IsFloat.
        /// </summary>
        private void button_checkPowerStatus_Clicked(object sender, RoutedEventArgs e)
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                string sendCommand = "#check_status_power\r\n";
                string checkCommand = "#check_status_power=";
                SerialInterface.SendRS232Command(sendCommand, checkCommand, 1);
                string response = SerialInterface.GetRS232Response(checkCommand, 5000);

                //Sample response
                //#check_status_power=input_voltage:12&battery_voltage:11&charging_current:2000

                if (response == "#no_response")
                {
                    textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_no_confirmation") + "\r\n";
                    textbox_check.Height += 15;
                }
                else
                {
                    if (response.Contains("#err"))
                    {
                        response = response.Replace("#err", "");
                    }
                    // The separators leave input voltage, battery voltage and charging current in
                    // that order; a reply with fewer than three values is not shown.
                    string[] stringSeparatorFinalLoggerProgramData = new string[] { "#check_status_power=", "input_voltage:", "&battery_voltage:", "&charging_current:", "\r\n" };
                    // The sample reply splits into [12, 11, 2000].
                    string[] deviceParams = response.Split(stringSeparatorFinalLoggerProgramData, StringSplitOptions.RemoveEmptyEntries);

                    if (deviceParams.Length < 3)
                    {
                        SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                        return;
                    }


                    double input_voltage= 0;
                    double battery_voltage= 0;
                    double charging_current= 0;
                    // IsFloat's boolean result is not checked; the number it outputs is printed
                    // with double.ToString, which uses the current culture's decimal separator.
                    App_RegexFloatMatch.IsFloat(deviceParams[0], out input_voltage);
                    App_RegexFloatMatch.IsFloat(deviceParams[1], out battery_voltage);
                    App_RegexFloatMatch.IsFloat(deviceParams[2], out charging_current);

                    textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_input_voltage") + ": " + input_voltage.ToString() + "\r\n";
                    textbox_check.Height += 15;

                    textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_battery_voltage") + ": " + battery_voltage.ToString() + "\r\n";
                    textbox_check.Height += 15;

                    textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_charging_current") + ": " + charging_current.ToString() + "\r\n";
                    textbox_check.Height += 15;
                    textbox_check.Text += "\r\n";
                    textbox_check.Height += 15;
                }
                GoToEndOfTextbox();
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;

                
            }
        }

        /// <summary>
        /// Sends '#check_status_readings' and lists each device's id, channel name and number of
        /// measurements; a reply with no parts prints the no-readings text and returns early, with
        /// the timer handler attached again.
        /// </summary>
        private void button_checkDeviceReadings_Clicked(object sender, RoutedEventArgs e)
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                string sendCommand = "#check_status_readings\r\n";
                string checkCommand = "#check_status_readings=";
                SerialInterface.SendRS232Command(sendCommand, checkCommand, 1);

                string response = SerialInterface.GetRS232Response(checkCommand, 5000);

                if (response == "#no_response")
                {
                    textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_no_confirmation") + "\r\n";
                    textbox_check.Height += 15;
                }
                else
                {
                    if (response.Contains("#err"))
                    {
                        response = response.Replace("#err", "");
                    }
                    string[] stringSeparatorFinalLoggerProgramData = new string[] { "#check_status_readings=", "&DEVICE", "\r\n" };
                    string[] stringSeparatorMainLoggerProgramDataSingle = new string[] { "&channel:", "&id:", "&num_measure:" };
                    string[] devicesInfo = response.Split(stringSeparatorFinalLoggerProgramData, StringSplitOptions.RemoveEmptyEntries);
                    

                    if (devicesInfo.Length == 0)
                    {
                        textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_no_readings") + "\r\n\r\n";
                        textbox_check.Height += 30;
                        SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                        return;
                    }

                    for (int i = 0; i < devicesInfo.Length; i++)
                    {
                        // Each part must split into channel, id and measurement count, in that
                        // order; any other count ends the loop after this pass.
                        string[] deviceReaddings = devicesInfo[i].Split(stringSeparatorMainLoggerProgramDataSingle, StringSplitOptions.RemoveEmptyEntries);

                        if (deviceReaddings.Length != 3)
                        {
                            i = devicesInfo.Length;
                        }
                        // Devices are numbered by position, i + 1, not by a value from the reply.
                        textbox_check.Text += "\r\n" + App_LocalizationProvider.GetLocalizedString("t_device") + ": " + (i+1).ToString() + "\r\n";
                        textbox_check.Height += 30;
                        textbox_check.Text += " " + App_LocalizationProvider.GetLocalizedString("t_id") + ": " + deviceReaddings[1] + "\r\n";
                        textbox_check.Height += 15;
                        // The channel field indexes LoggerChannel, so 0 shows CAN1 and 5 shows
                        // Analog 4-20.
                        textbox_check.Text += " " +  App_LocalizationProvider.GetLocalizedString("t_channel") + ": " + LoggerChannel[Int32.Parse(deviceReaddings[0])] + "\r\n";
                        textbox_check.Height += 15;
                        textbox_check.Text += " " + App_LocalizationProvider.GetLocalizedString("t_number_of_measurements") + ": " + deviceReaddings[2] + "\r\n";
                        textbox_check.Height += 15;

                    }
                }
                textbox_check.Text += "\r\n";
                textbox_check.Height += 15;
                GoToEndOfTextbox();
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            }
        }

        /// <summary>
        /// Sends '#check_status_modem' and prints the modem's diagnostic text and, when present,
        /// its error text.
        /// </summary>
        private void button_checkModemStatus_Clicked(object sender, RoutedEventArgs e)
        {
            if (ImageStatus == GettingImageStatus.GettingImageInactive)
            {
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                string sendCommand = "#check_status_modem\r\n";
                string checkCommand = "#check_status_modem=";
                SerialInterface.SendRS232Command(sendCommand, checkCommand, 1);
                string response = SerialInterface.GetRS232Response(checkCommand, 5000);

                if (response == "#no_response")
                {
                    textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_no_confirmation") + "\r\n";
                    textbox_check.Height += 15;

                }
                else
                {
                    if (response.Contains("#err"))
                    {
                        response = response.Replace("#err", "");
                    }
                    string[] stringSeparatorFinalLoggerProgramData = new string[] { "#check_status_modem=", "&msg_diag:", "&msg_error:", "\r\n" };
                    // After the split, the first part is the diagnostic text and the second, if
                    // any, is the error text.
                    string[] deviceParams = response.Split(stringSeparatorFinalLoggerProgramData, StringSplitOptions.RemoveEmptyEntries);

                    if (deviceParams.Length == 0)
                    {
                        SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                        return;
                    }

                    // This literal is replaced by a localized message; any other text is printed
                    // as received.
                    if (deviceParams[0] == "skipping_communication")
                    {
                        textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_skipping_connectiong_to_server") + "\r\n";
                        textbox_check.Height += 15;
                    }
                    else
                    {
                        textbox_check.Text += deviceParams[0] + "\r\n";
                        textbox_check.Height += 15;
                        if (deviceParams.Length > 1)
                        {
                            // A lone '-' in the error slot is not printed.
                            if (deviceParams[1] != "-")
                            {
                                textbox_check.Text += App_LocalizationProvider.GetLocalizedString("t_error_info") + ": " + deviceParams[1] + "\r\n";
                                textbox_check.Height += 15;
                            }
                        }
                    }
                }
                textbox_check.Text += "\r\n";
                textbox_check.Height += 15;
                GoToEndOfTextbox();
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            }
        }

        /// <summary>
        /// Downloads one camera snapshot on a BackgroundWorker. It sends '#get_snapshot_photo',
        /// waits for a header carrying the total length, collects base64 text until the end marker,
        /// decodes it and hands the bytes to DisplayImage. While it runs, the buttons are locked,
        /// ImageStatus is active and the worker reads the port directly. A second click during a
        /// download does nothing.
        /// </summary>
        private void button_checkCameraPicture_Clicked(object sender, RoutedEventArgs e)
        {
            //Download image part
            #region DownloadImagePart

            if (ImageStatus != GettingImageStatus.GettingImageActive)
            {
                // Remembers whether the raw view was running so that it is restarted only when
                // it had been started before the download.
                // It is stopped before the handlers come off, since its Stop puts them back.
                PreviousButtonState = RawViewPage.ButtonClicked;
                if (PreviousButtonState == RawViewPage.buttonClicked.startClicked)
                {
                    DisableRawDataView();
                }
                // DataReceived is taken off so incoming bytes are left for the worker's
                // ReadExisting calls rather than the interface's handler.
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;
                // Set on the UI thread before the worker starts, so the poll and the gated buttons
                // are blocked from the first moment.
                ImageStatus = GettingImageStatus.GettingImageActive;
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;


                // Delegates are built on the UI thread and only queued by the worker through
                // BeginInvoke.
                UpdateImageProgressDelegate updateImageProgressDelegate = new UpdateImageProgressDelegate(UpdateImageProgressBar);
                EnableDisableButtonsDelegate enableButtonsDelegate = new EnableDisableButtonsDelegate(EnableButtons);
                EnableDisableButtonsDelegate disableButtonsDelegate = new EnableDisableButtonsDelegate(DisableButtons);
                EnableDisableRawDataViewDelegate enableRawDataViewDelegate = new EnableDisableRawDataViewDelegate(EnableRawDataView);
                Dispatcher dispatcher = this.Dispatcher;

                worker = new BackgroundWorker();
                worker.DoWork += (s, args) =>
                {
                    dispatcher.BeginInvoke(disableButtonsDelegate);
                    dispatcher.BeginInvoke(updateImageProgressDelegate, new object[] { App_LocalizationProvider.GetLocalizedString("t_preparing_to_get_image") + "...", 0, 100 });
                    // Header wait budget: up to 25 passes of one second each.
                    int counter = 25;
                    string response = "";
                    string message = "";

                    //#get_snapshot_photo:&total_length --> sending large amount of uart data
                    string command = "#get_snapshot_photo\r\n";

                    // Written and read straight on the port, bypassing SendRS232Command and
                    // GetRS232Response.
                    SerialInterface.SerialPort.Write(command);
                    message = SerialInterface.SerialPort.ReadExisting();

                    // Loops until the header text appears, spelled total_lenght to match the
                    // separators below, or about 25 seconds pass.
                    while ((message.Contains("#get_snapshot_photo:&total_lenght") == false)   && (counter > 0))
                    {
                        message += SerialInterface.SerialPort.ReadExisting();
                        Thread.Sleep(1000);
                        counter--;
                        message += SerialInterface.SerialPort.ReadExisting();
                    }

                    // Data wait budget: 1200 passes of 50 ms, about 60 seconds plus read time.
                    counter = 1200;
                    // Both the header and the start of data must have arrived; otherwise the
                    // no-confirmation message is shown.
                    if (message.Contains("#get_snapshot_photo:&total_lenght") && message.Contains("&data="))
                    {
                        //Collect the last responses

                        message += SerialInterface.SerialPort.ReadExisting();
                        string[] stringSeparator = new string[] { "#get_snapshot_photo:&total_lenght=", "&data=\r\n" };
                        // A message like
                        // "...#get_snapshot_photo:&total_lenght=12000&data=\r\n<base64>" splits
                        // into the text before the header, the total and the first base64 chunk;
                        // at least three parts are needed, so some text must precede the header.
                        string[] am = message.Split(stringSeparator, StringSplitOptions.RemoveEmptyEntries);
                        if (am.Length >= 3)
                        {
                            // The next-to-last part is the announced total, used as the bar
                            // maximum; the last part is the base64 received so far.
                            int max = Convert.ToInt32(am[am.Length - 2]);
                            response = am[am.Length - 1];

                            // Base64 carries 3 bytes in every 4 characters, so this estimates
                            // decoded bytes: 4000 characters received show as 3000 against the
                            // total.
                            int progress = response.Length * 3 / 4;

                            dispatcher.BeginInvoke(updateImageProgressDelegate, new object[] { "", progress, max });

                            // Each pass appends new text and queues a progress update, so the bar
                            // text reads like "3000/12000".
                            while ((response.Contains("#get_snapshot_photo:end") == false) && (counter > 0))
                            {
                                response += SerialInterface.SerialPort.ReadExisting();

                                progress = response.Length * 3 / 4;
                                Thread.Sleep(50);
                                counter--;
                                dispatcher.BeginInvoke(updateImageProgressDelegate, new object[] {"", progress, max });
                            }

                            if (response.Contains("#get_snapshot_photo:end"))
                            {
                                // Removes any '#prevent_sleep:OK' text mixed into the stream
                                // before decoding.
                                response = response.Replace("#prevent_sleep:OK", "");

                                string[] stringSeparatorImageCode = new string[] { "data=\r\n", "&#get_snapshot_photo:end" };
                                // The first part is the base64 up to "&#get_snapshot_photo:end";
                                // the "data=\r\n" separator trims a data header if one is still at
                                // the front.
                                response = response.Split(stringSeparatorImageCode, StringSplitOptions.RemoveEmptyEntries)[0];
                        
                                // The bar is set to full before decoding.
                                dispatcher.BeginInvoke(updateImageProgressDelegate, new object[] { "", max, max });
                                // FromBase64String throws on malformed input; the completion
                                // handler below then restores the buttons, timer and data handler.
                                byte[] imageBytes = Convert.FromBase64String(response);                            

                                // DisplayImage uses Dispatcher.Invoke, so the worker waits here
                                // until the picture is on the canvas or the load error has been
                                // shown.
                                DisplayImage(imageBytes);

                                // The success path restores the same state as each failure path
                                // below: buttons, ImageStatus, timer handler, DataReceived handler
                                // and, if it was running, the raw view.
                                dispatcher.BeginInvoke(enableButtonsDelegate);
                                ImageStatus = GettingImageStatus.GettingImageInactive;

                                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
                                if (PreviousButtonState == RawViewPage.buttonClicked.startClicked)
                                {
                                    dispatcher.BeginInvoke(enableRawDataViewDelegate);
                                }

                                return;
                            }
                            else {
                                // No end marker within the data budget: the failure text is shown
                                // with the bar full at max.
                                dispatcher.BeginInvoke(updateImageProgressDelegate, new object[] { App_LocalizationProvider.GetLocalizedString("t_failed_to_get_image_try_again"), max, max });
                                dispatcher.BeginInvoke(enableButtonsDelegate);
                                ImageStatus = GettingImageStatus.GettingImageInactive;

                                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
                                if (PreviousButtonState == RawViewPage.buttonClicked.startClicked)
                                {
                                    dispatcher.BeginInvoke(enableRawDataViewDelegate);
                                }
                                return;
                            }
                           

                        }
                        else
                        {
                            // Header seen, but too few parts after the split; the bar shows
                            // failure at 100 of 100.
                            dispatcher.BeginInvoke(updateImageProgressDelegate, new object[] { App_LocalizationProvider.GetLocalizedString("t_failed_to_get_image_try_again"), 100, 100 });
                            dispatcher.BeginInvoke(enableButtonsDelegate);
                            ImageStatus = GettingImageStatus.GettingImageInactive;

                            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
                            if (PreviousButtonState == RawViewPage.buttonClicked.startClicked)
                            {
                                dispatcher.BeginInvoke(enableRawDataViewDelegate);
                            }

                            return;
                        }
                    }
                    else
                    {
                        // No header within about 25 seconds, or no data marker.
                        dispatcher.BeginInvoke(updateImageProgressDelegate, new object[] { App_LocalizationProvider.GetLocalizedString("t_no_confirmation_try_again"), 100, 100 });
                        dispatcher.BeginInvoke(enableButtonsDelegate);
                        ImageStatus = GettingImageStatus.GettingImageInactive;

                        SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
                        if (PreviousButtonState == RawViewPage.buttonClicked.startClicked)
                        {
                            dispatcher.BeginInvoke(enableRawDataViewDelegate);
                        }
                        return;
                    }
                };
                // BackgroundWorker raises this on the thread that started it, here the UI thread,
                // so controls are set directly instead of through the dispatcher.
                worker.RunWorkerCompleted += (s, args) =>
                {
                    // An exception ended the worker before its own restore, so it is done here.
                    if (args.Error != null)
                    {
                        // Covers exceptions such as a non-numeric length or malformed base64,
                        // showing the failure text at 100 of 100.
                        UpdateImageProgressBar(App_LocalizationProvider.GetLocalizedString("t_failed_to_get_image_try_again"), 100, 100);
                        EnableButtons();
                        ImageStatus = GettingImageStatus.GettingImageInactive;

                        SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
                        if (PreviousButtonState == RawViewPage.buttonClicked.startClicked)
                        {
                            EnableRawDataView();
                        }
                    }
                };
                worker.RunWorkerAsync();
                #endregion
            }
        }

        /// <summary>
        /// Replaces maximum and value; an empty text shows the counts instead, such as
        /// "3000/12000", while any other text is shown as given.
        /// </summary>
        public void UpdateImageProgressBar(string text, int currentValue, int maxValue)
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

        /// <summary>
        /// Decodes the bytes into a frozen BitmapImage on the UI thread and shows it, centred, as
        /// the only child of canvas_image; Invoke makes the caller wait. A load failure shows a
        /// message box over a blurred main window and leaves the canvas as it was.
        /// </summary>
        private void DisplayImage(byte[] ImageData)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                Image imageResult = new Image();

                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(ImageData))
                {

                    ms.Position = 0;
                    BitmapImage image = new BitmapImage();

                    image.BeginInit();
                    image.StreamSource = ms;
                    // OnLoad makes EndInit read the whole stream, so the bitmap stays usable after
                    // the using block disposes the MemoryStream.
                    image.CacheOption = BitmapCacheOption.OnLoad;

                    // Holds the UI thread for 500 ms before decoding.
                    Thread.Sleep(500);

                    //Try to end init
                    try
                    {
                        // EndInit decodes here; bytes that are not a supported image format throw
                        // and land in the catch.
                        image.EndInit();
                        image.Freeze();
                    }
                    catch (Exception)
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_failed_to_get_image_try_again"), App_MessageBoxWindow.MessageBoxButton.OK);
                        mw.Effect = null;
                        return;
                    }


                    imageResult.Source = image;

                    ClearCanvas();

                    canvas_image.Children.Add(imageResult);

                    // Fixed size, whatever the picture's own size or the canvas size.
                    imageResult.Width = 1028;
                    imageResult.Height = 300;

                    double width = imageResult.Width;
                    double height = imageResult.Height;

                    double canvasWidth = canvas_image.ActualWidth;
                    double canvasHeight = canvas_image.ActualHeight;

                    // Centres by offsetting half the size: on a 400 by 800 canvas, Top is 200 -
                    // 150 = 50 and Left is 400 - 514 = -114, so on a canvas narrower than 1028 the
                    // image overhangs both sides equally.
                    Canvas.SetTop(imageResult, (canvasHeight / 2) - (height / 2));
                    Canvas.SetLeft(imageResult, (canvasWidth / 2) - (width / 2));
                }
            }));
        }

        /// <summary>
        /// Removes children from the front until none are left, so only the new image remains.
        /// </summary>
        private void ClearCanvas()
        {
            while (canvas_image.Children.Count > 0)
            {
                canvas_image.Children.RemoveAt(0);
            }
        }
        #endregion
        /// <summary>
        /// Scrolls the text box to its end only when its growing Height exceeds the page's height,
        /// then scrolls the outer scroll_check viewer to the bottom and matches the text box width
        /// to border_background.
        /// </summary>
        private void GoToEndOfTextbox()
        {
            //Go to end of textbox
            if (textbox_check.Height > this.ActualHeight)
            {
                // Any exception from ScrollToEnd is ignored.
                try
                {
                    textbox_check.ScrollToEnd();
                }
                catch { }
            }

            scroll_check.ScrollToBottom();
            textbox_check.Width = border_background.Width;

        }

        /// <summary>
        /// Sends a command and gathers raw port text until it holds checkCommand. The first round
        /// clears the input, writes once and reads up to 10 times at 500 ms. If that gave nothing
        /// or contained '#err', a second round rewrites the command before each of up to 10 reads.
        /// It returns whatever was gathered, possibly without checkCommand, and an empty string
        /// when the port is closed.
        /// </summary>
        private string getResponse(string sendCommand, string checkCommand)
        {
            string response = "";

            if (SerialInterface.SerialPort.IsOpen)
            {
                Thread.Sleep(500);
                int counter = 10;
                SerialInterface.SerialPort.DiscardInBuffer();
                SerialInterface.SerialPort.Write(sendCommand);
                while ((response.Contains(checkCommand) == false) && (counter > 0))
                {
                    response += SerialInterface.SerialPort.ReadExisting();
                    counter--;
                    Thread.Sleep(500);
                }

                if (response.Contains("#err") || response == "")
                {
                    counter = 10;
                    response = "";
                    SerialInterface.SerialPort.DiscardInBuffer();
                    Thread.Sleep(500);

                    while ((response.Contains(checkCommand) == false) && (counter > 0))
                    {
                        // The command is written again on every pass of this retry loop, not just
                        // once.
                        SerialInterface.SerialPort.Write(sendCommand);
                        response += SerialInterface.SerialPort.ReadExisting();
                        counter--;
                        Thread.Sleep(500);
                    }
                }
            }
            return response;


        }

        public delegate void GetResponseDelegate(string sendCommand, string checkCommand);
        /// <summary>
        /// Used with Dispatcher.BeginInvoke, whose object[] arguments must follow text, value,
        /// maxValue in that order.
        /// </summary>
        public delegate void UpdateProgressDelegate(string text, int value, int maxValue);
        /// <summary>
        /// Same shape as UpdateProgressDelegate, used for the image bar's UpdateImageProgressBar.
        /// </summary>
        public delegate void UpdateImageProgressDelegate(string text, int value, int maxValue);
        /// <summary>
        /// Parameterless delegates for the enable, disable and raw view methods, so they can be
        /// queued with BeginInvoke.
        /// </summary>
        public delegate void EnableDisableButtonsDelegate();
        public delegate void EnableDisableRawDataViewDelegate();




    }
}
