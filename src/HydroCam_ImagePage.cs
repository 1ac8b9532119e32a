/*
 * Drives the connected device's image page: it sends zoom and focus moves, asks the device for a
 * snapshot, downloads the stored picture over RS232 in CRC-checked chunks, shows and saves it, and
 * reads and writes privacy (blackout) regions and settings. The snapshot and the download each run
 * on a BackgroundWorker and send progress to the UI thread through Dispatcher.BeginInvoke. Each
 * button checks the TakingSnapshot and GettingImage flags so one job is not started while the
 * other runs. The usual order is take snapshot, then get image: the download polls #get_status
 * until READY and reads the image size from that reply. During the download the serial interface's
 * timer and DataReceived handlers are unhooked so GetChunk can read the port directly, and they
 * are hooked back when the image arrives. A 2-second timer refreshes the FTP status line and
 * reloads the privacy combo boxes from the settings page's properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Security.AccessControl;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using TalveVio;
using Microsoft.Win32;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for HydroCam_ImagePage.xaml
    /// </summary>
    public partial class HydroCam_ImagePage : Page
    {

        public delegate void ChangeButtonTextDelegate();
        /// <summary>
        /// Lets the background workers hand UI work to the dispatcher with BeginInvoke; the
        /// progress form takes the label text, the current step and the bar maximum, in that order.
        /// </summary>
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        public delegate void DisplayMessageDelegate(string text);

        /// <summary>
        /// Cast once when the page is built. Its Effect is set to a blur around each modal message
        /// box and cleared once the box closes, and it supplies the device list and ID map used for
        /// Modbus snapshots.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Shared port wrapper. Its Connection type chooses between the RS232 text commands and the
        /// Modbus register writes in the zoom, focus and snapshot actions.
        /// </summary>
        private App_SerialInterface SerialInterface;
        /// <summary>
        /// Holds the device's properties. The zoom position, FTP state and blackout mode and fill
        /// are read from it here rather than queried from the device.
        /// </summary>
        private HydroCam_NewSettingsPage SettingsPage;





        /// <summary>
        /// Two progress bar pages, placed in the snapshot and image frames by the constructor.
        /// Workers change them only through UpdateSnapshotProgressbar and UpdateImageProgressbar on
        /// the UI thread.
        /// </summary>
        private App_ProgressBarPage Progressbar_snapshot = new App_ProgressBarPage();
        private App_ProgressBarPage Progressbar_image = new App_ProgressBarPage();


        /// <summary>
        /// Maximum of the image bar. Each status poll and each downloaded chunk adds one step, and
        /// on success the bar is set straight to this value.
        /// </summary>
        private int ProgressBarImageMax = 75;
        private int ProgressBarSnapshotMax = 35; // 25 + 5 (for the #take_Snapshot) + 5 (extra steps for the sending the message)

        /// <summary>
        /// Byte count parsed from the READY reply of #get_status. It sizes ImageData and sets how
        /// the download is split into chunks.
        /// </summary>
        private int ImageSize;

        /// <summary>
        /// Busy flags read by both the snapshot and image buttons. TakingSnapshot stays InProgress
        /// through the wait in WaitForAutofocusToFinish.
        /// </summary>
        private TakingSnapshotStatus TakingSnapshot;
        private GettingImageStatus GettingImage;
        /// <summary>
        /// Step counters fed to the progress bars; each worker resets its counter to 0 when it
        /// starts.
        /// </summary>
        private int SnapshotProgress;
        private int ImageProgress;

        /// <summary>
        /// Chunks that still failed their CRC after their retries. When it is above 0, DisplayImage
        /// shows the failed-chunk text instead of finished.
        /// </summary>
        private int WrongCrcCount;

        /// <summary>
        /// The whole downloaded file. GetChunk fills it in place at each chunk's offset, and
        /// DisplayImage decodes it.
        /// </summary>
        private byte[] ImageData;
        /// <summary>
        /// Last image that decoded without error. It is the image that gets saved and the one
        /// handed to the blackout region window; a failed decode leaves the previous image here.
        /// </summary>
        private BitmapImage BitMapImage = new BitmapImage();


        /// <summary>
        /// Filled by GetPrivacyRegions from the device, and set to null when that query fails.
        /// </summary>
        public List<PrivacyRegion> PrivacyRegions = new List<PrivacyRegion>();

        /// <summary>
        /// Zoom and focus the device was last told to use. CheckZoomAndFocus puts the scrollbars
        /// back to these values when the user drops unsent changes.
        /// </summary>
        private int LastZoom;
        private int LastFocus;

        private DeviceProperty FTPstatus;
        /// <summary>
        /// Repeats every 2 seconds from construction on, refreshing the FTP line and the privacy
        /// combos.
        /// </summary>
        private System.Timers.Timer FTPStatusTimer;

        /// <summary>
        /// Set when #take_snapshot answers BUSY. It makes the snapshot completion start
        /// WaitForAutofocusToFinish instead of ending the snapshot, and it is cleared there.
        /// </summary>
        private bool AutofocusInProgress;

        public HydroCam_ImagePage(App_SerialInterface serialInterface, HydroCam_NewSettingsPage newSettingsPage)
        {

            InitializeComponent();

            this.SerialInterface = serialInterface;
            this.SettingsPage = newSettingsPage;

            Progressbar_snapshot.Height = 25;
            Progressbar_image.Height = 25;
            Progressbar_snapshot.Width = 475;
            Progressbar_image.Width = 475;
            Progressbar_snapshot.Margin = new Thickness(0);
            Progressbar_image.Margin = new Thickness(0);

            // A stored zoom of -1 or none gives 0 here. LastZoom and LastFocus are taken from
            // these same values just below, so nothing counts as changed at start.
            scrollbar_zoom.Value = GetCurrentZoomValue();
            scrollbar_focus.Value = 0;

            LastZoom = Convert.ToInt32(scrollbar_zoom.Value);
            LastFocus = Convert.ToInt32(scrollbar_focus.Value);

            // Setting the scrollbar values above raised ValueChanged, which shows the send
            // buttons, so hiding them must come after those assignments.
            button_zoom.Visibility = Visibility.Hidden;
            button_focus.Visibility = Visibility.Hidden;

            frame_takeSnapshot.Content = Progressbar_snapshot;
            frame_getImage.Content = Progressbar_image;

            textblock_ftpStatus.Visibility = Visibility.Collapsed;


            stackpanel_privacySettings.Visibility = Visibility.Collapsed;
            // Privacy regions are handled only by RS232 commands, so their toggle button is
            // removed on a Modbus connection.
            if(SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection) {
                button_privacySettings.Visibility = Visibility.Collapsed;
            }

            // Static event. OnLanguageChanged ignores calls that come while the page is not
            // loaded.
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            // The timer starts at once and repeats. Elapsed fires on a thread-pool thread, which
            // is why OnFTPTimedEvent goes through Dispatcher.Invoke.
            FTPStatusTimer = new System.Timers.Timer(2000);
            FTPStatusTimer.AutoReset = true;
            FTPStatusTimer.Enabled = true;
            FTPStatusTimer.Elapsed += OnFTPTimedEvent;

        }

        private void OnFTPTimedEvent(object sender, ElapsedEventArgs e)
        {
            // Invoke blocks the timer thread until the UI update is done, because GetFTPStatus
            // changes controls.
            this.Dispatcher.Invoke(() =>
            {
                GetFTPStatus();
            });
        }

        private void GetFTPStatus()
        {

            // The dots are removed before comparing, e.g. "2.0.7" becomes 207 and passes while
            // "2.0.6" becomes 206 and hides the line. The FTP line also needs an RS232 connection.
            if ((Convert.ToInt32(SerialInterface.FWVersion.Replace(".", "")) >= 207) && (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection))
            {
                if (SettingsPage.Props["#ftp_enabled"].GetValueString() == "on")
                {
                    // The status shown is the settings page's copy of the property, not a fresh
                    // query to the device.
                    FTPstatus = SettingsPage.Props["#ftp_last_transfer_status"];
                    textblock_ftpStatus.Text = GetFTPStatus(FTPstatus.GetValueString());
                    textblock_ftpStatus.Visibility = Visibility.Visible;
                }
                else
                {
                    textblock_ftpStatus.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                textblock_ftpStatus.Visibility = Visibility.Collapsed;
            }

            // Runs on every tick as well, so the privacy combos are reloaded from the settings
            // page's properties every 2 seconds.
            InitPrivacySettings();

        }

        private void OnLanguageChanged()
        {
            if (this.IsLoaded == true)
            {
                // Re-translates the FTP line only when it is already shown and FTP is still on.
                if (textblock_ftpStatus.Visibility == Visibility.Visible && SettingsPage.Props["#ftp_enabled"].GetValueString() == "on")
                {
                    FTPstatus = SettingsPage.Props["#ftp_last_transfer_status"];
                    textblock_ftpStatus.Text = GetFTPStatus(FTPstatus.GetValueString());
                }
            }
        }

        /// <summary>
        /// Maps the device's English status text to a localized one. An unmatched status leaves the
        /// translated part empty, e.g. "timeout" yields only the localized label followed by ": ".
        /// </summary>
        private string GetFTPStatus(string status)
        {
            string translatedStatus = "";
            switch (status)
            {
                case "the server does not exist":
                    translatedStatus = App_LocalizationProvider.GetLocalizedString("t_ftp_status_no_server");
                    break;
                case "username/password failed":
                    translatedStatus = App_LocalizationProvider.GetLocalizedString("t_ftp_status_login_failed");
                    break;
                case "the file does not exist":
                    translatedStatus = App_LocalizationProvider.GetLocalizedString("t_ftp_status_no_file");
                    break;
                case "no upload":
                    translatedStatus = App_LocalizationProvider.GetLocalizedString("t_ftp_status_no_upload");
                    break;
                case "success":
                    translatedStatus = App_LocalizationProvider.GetLocalizedString("t_ftp_status_success");
                    break;
                case "disabled":
                    translatedStatus = App_LocalizationProvider.GetLocalizedString("t_ftp_status_disabled");
                    break;
            }

            return App_LocalizationProvider.GetLocalizedString("t_cam_ftp_status_name") + ": " + translatedStatus;
        }
        private int GetCurrentZoomValue()
        {
            string zoom = "";
            // Every property is scanned; if several carry #zoom_position, the last one wins.
            foreach (DeviceProperty prop in SettingsPage.Properties)
            {

                if (prop.GetIdentification() == "#zoom_position")
                {
                    zoom = prop.GetValueString();

                }
            }

            // -1 or a missing property both become 0, so the scrollbar always gets a number it can
            // convert.
            if (zoom == "-1" || zoom == "")
            {
                zoom = "0";
            }
            return Convert.ToInt32(zoom);
        }
        private void ChangeValueInScrollbarTextblock(ScrollBar scrollbar, TextBlock textblock)
        {
            // Convert.ToInt32 rounds halves to even, e.g. 12.5 shows as 12 and 13.5 as 14.
            int value = Convert.ToInt32(scrollbar.Value);
            textblock.Text = value.ToString();
        }


        private void scrollbar_focus_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ChangeValueInScrollbarTextblock((ScrollBar)sender, textblock_focusCurrentValue);
            // Any move of the bar, including the ones made in code, reveals the send button;
            // button_focus_Clicked hides it again.
            button_focus.Visibility = Visibility.Visible;

        }

        private void scrollbar_zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ChangeValueInScrollbarTextblock((ScrollBar)sender, textblock_zoomCurrentValue);
            button_zoom.Visibility = Visibility.Visible;
        }
        public void button_zoom_Clicked(object sender, RoutedEventArgs e)
        {
            int zoom = (int)scrollbar_zoom.Value;

            // On RS232 the reply after "#move_zoom:" chooses the message: BUSY, no response and
            // any other non-OK text each have their own text, while OK shows nothing.
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                // E.g. a zoom of 120 sends "#move_zoom=120\r\n".
                string command = "#move_zoom=" + zoom.ToString() + "\r\n";
                string expectedResponse = "#move_zoom:";
                SerialInterface.SendRS232Command(command, expectedResponse, 1);
                string firstResponse = SerialInterface.GetRS232Response(expectedResponse, 5000);

                if (firstResponse == "BUSY")
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_zoom_in_progress_wait"));
                    mw.Effect = null;
                }
                else if (firstResponse == "#no_response")
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_response_try_again"));
                    mw.Effect = null;
                }
                else if (firstResponse != "OK")
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_error_moving_zoom")); ;
                    mw.Effect = null;
                }
            }
            else
            {
                // On Modbus the zoom is written to register 36, and no reply is checked.
                SerialInterface.ModbusWriteFunction((byte)SerialInterface.ModbusID, 36, (ushort)zoom);
            }
            // Reached on every outcome, so a rejected move still hides the button and LastZoom
            // takes the new value.
            button_zoom.Visibility = Visibility.Hidden;
            LastZoom = zoom;
        }
        public void button_focus_Clicked(object sender, RoutedEventArgs e)
        {

            int focus = (int)scrollbar_focus.Value;

            // Same flow as zoom, but without a BUSY case: any non-OK reply other than no response
            // gets the focus error text.
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                string command = "#move_focus=" + focus.ToString() + "\r\n";

                string expectedResponse = "#move_focus:";
                SerialInterface.SendRS232Command(command, expectedResponse, 1);
                string firstResponse = SerialInterface.GetRS232Response(expectedResponse, 5000);

                if (firstResponse == "#no_response")
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_response_try_again"));
                    mw.Effect = null;
                }
                else if (firstResponse != "OK")
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_error_moving_focus"));
                    mw.Effect = null;
                }
            }
            else
            {
                // On Modbus the focus goes to register 37, with no reply checked.
                SerialInterface.ModbusWriteFunction((byte)SerialInterface.ModbusID, 37, (ushort)focus);
            }
            // As for zoom, the button hides and LastFocus updates whatever the reply was.
            button_focus.Visibility = Visibility.Hidden;
            LastFocus = focus;
        }

        public void button_takeSnapshot_Clicked(object sender, RoutedEventArgs e)
        {
            // Unsent zoom or focus changes are settled first; answering No cancels the snapshot.
            if (CheckZoomAndFocus() == true)
            {
                if(SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                {
                    // On Modbus the snapshot is refused while the request queue still holds read
                    // requests for this device.
                    int reqCount = 0;
                    App_NewConnectedDevice_ViewModel newDevice = mw.ConnectedDevicesVM[mw.SelectedDeviceIndex];
                    // The port name is the text before " - ", e.g. "COM4 - Sensor" gives "COM4",
                    // which picks the device's Modbus ID from IDList.
                    int ind = newDevice.ComPortText.IndexOf(" - ");
                    string comport = newDevice.ComPortText.Substring(0, ind);

                    foreach (App_SerialInterface.ModbusRequest r in SerialInterface.newModbusRequests)
                    {
                        if((r.Request == App_SerialInterface.ModbusRequestType.ReadFunction) && 
                            (r.ModbusID == mw.IDList[comport]))
                        {
                            reqCount++;
                        }
                    }
                    if(reqCount > 0)
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("",
                            App_LocalizationProvider.GetLocalizedString("t_take_snapshot_wait"),
                            App_MessageBoxWindow.MessageBoxButton.OK);
                        mw.Effect = null;
                        return;
                    }
                }
                // A click while either job runs is ignored without a message.
                if (this.GettingImage != GettingImageStatus.InProgress && this.TakingSnapshot != TakingSnapshotStatus.InProgress)
                {
                    TakeSnapshot();
                }
            }
        }

        public void UpdateSnapshotProgressbar(string text, double currentValue, double maxValue)
        {
            // Must run on the UI thread; the workers reach it through dispatcher.BeginInvoke.
            this.Progressbar_snapshot.progressBar_progress.Maximum = maxValue;
            this.Progressbar_snapshot.progressBar_progress.Value = currentValue;
            this.Progressbar_snapshot.textblock_percent.Text = text;
        }

        public void UpdateImageProgressbar(string text, double currentValue, double maxValue)
        {
            this.Progressbar_image.progressBar_progress.Maximum = maxValue;
            this.Progressbar_image.progressBar_progress.Value = currentValue;
            this.Progressbar_image.textblock_percent.Text = text;
        }
        public void DisplayMessage(string text)
        {
            // Blurs the main window while the modal box is open, then clears the blur and brings
            // the main window back to the front.
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            App_MessageBoxWindow.MessageBoxResult result = App_MessageBoxWindow.Show("", text, App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            this.mw.Activate();
        }

        private void TakeSnapshot()
        {
            // A new worker for each snapshot. Its Result is a bool, read by
            // bgw_RunWorkerCompleted.
            BackgroundWorker bg_Snapshot = new BackgroundWorker();
            bg_Snapshot.RunWorkerCompleted += bgw_RunWorkerCompleted;

            bg_Snapshot.DoWork += (s, bgw_e) =>
            {

                // Set on the worker thread once the work starts.
                this.TakingSnapshot = TakingSnapshotStatus.InProgress;
                Dispatcher dispatcher = Application.Current.Dispatcher;
                UpdateProgressDelegate progressDelegate_snapshot = this.UpdateSnapshotProgressbar;
                UpdateProgressDelegate progressDelegate_image = this.UpdateImageProgressbar;
                DisplayMessageDelegate displayMessageDelegate = this.DisplayMessage;

                SnapshotProgress = 0;

                // BeginInvoke queues the update without waiting, so the worker keeps using the
                // port while the bar redraws.
                dispatcher.BeginInvoke(progressDelegate_snapshot,
                    App_LocalizationProvider.GetLocalizedString("t_busy"), SnapshotProgress, ProgressBarSnapshotMax);

                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
                {
                    // RS232 flow: send #take_snapshot, wait up to about 4 seconds for a reply
                    // naming take_snapshot, then on OK poll #get_status until READY. That is 1
                    // step for the send, up to 3 for the waits and up to 25 for the polls, at most
                    // 29 of the 35.
                    string command = "#take_snapshot\r\n";
                    string expectedResponse = "#take_snapshot:";
                    string response = "";

                    int take_snapshot_attempts = 3;


                    SerialInterface.SendRS232Command(command, expectedResponse, 1);
                    response = SerialInterface.GetRS232Response(expectedResponse, 5000);

                    SnapshotProgress++;
                    dispatcher.BeginInvoke(progressDelegate_snapshot,
                        App_LocalizationProvider.GetLocalizedString("t_busy"), SnapshotProgress,
                        ProgressBarSnapshotMax);

                    // Resets the image bar to empty at 0 while a new snapshot is under way.
                    dispatcher.BeginInvoke(progressDelegate_image,
                        "", 0, (ProgressBarImageMax));

                    //wait until response is coming in, but only for 3 seconds
                    Thread.Sleep(1000); //wait until the response comes
                    while (response.Contains("take_snapshot") == false && take_snapshot_attempts > 0)
                    {
                        Thread.Sleep(1000); //wait until the response comes
                        // Bytes already buffered on the port are appended, so a reply split across
                        // reads still matches. The loop ends on the first text that contains
                        // take_snapshot, or after 3 more seconds.
                        response = response +  SerialInterface.SerialPort.ReadExisting();
                        take_snapshot_attempts--;

                        SnapshotProgress++;
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString("t_busy"), SnapshotProgress,
                            ProgressBarSnapshotMax);

                    }


                    // Order matters: OK is tested first, then BUSY, then ERR; text that contains
                    // none of them is treated as no response.
                    if (response.Contains("OK"))
                    {
                        command = "#get_status\r\n";
                        expectedResponse = "#get_status:";

                        // The snapshot is ready when #get_status reports READY. Polling stops
                        // after 25 tries, and without READY the snapshot has failed.
                        int statusAttempts = 25;

                        // The first check runs on the #take_snapshot reply, so polling starts only
                        // if READY is not already in it.
                        while (response.Contains("READY") == false && statusAttempts > 0)
                        {
                            SerialInterface.SendRS232Command(command, expectedResponse, 1);
                            response = SerialInterface.GetRS232Response(expectedResponse, 5000);

                            SnapshotProgress++;
                            dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString("t_busy"), SnapshotProgress, ProgressBarSnapshotMax);

                            statusAttempts--;
                            Thread.Sleep(1000);
                        }


                        // With READY the bar jumps to full, 35 of 35; otherwise it drops to 0 with
                        // the failure text. Both cases end the snapshot here.
                        bool ready = response.Contains("READY");
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString(ready ? "t_snapshot_taken" : "t_failed_to_get_snapshot"),
                            ready ? ProgressBarSnapshotMax : 0, ProgressBarSnapshotMax);
                        this.TakingSnapshot = TakingSnapshotStatus.Finished;

                        bgw_e.Result = ready;
                    }
                    else if (response.Contains("BUSY"))
                    {
                        // BUSY: the bar shows the zoom-in-progress text and a message box is
                        // queued. TakingSnapshot is left InProgress and AutofocusInProgress is
                        // set, so the completion handler waits on the device instead of ending the
                        // snapshot.
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString("t_zoom_in_progress"), 0,
                            ProgressBarSnapshotMax);

                        dispatcher.BeginInvoke(progressDelegate_image,
                            "", 0, (ProgressBarImageMax));


                        dispatcher.BeginInvoke(displayMessageDelegate,
                            App_LocalizationProvider.GetLocalizedString("t_zoom_in_progress2"));

                        this.AutofocusInProgress = true;

                        bgw_e.Result = false;
                    }
                    else if (response.Contains("ERR"))
                    {
                        // ERR ends the snapshot at once with the failure text; no message box is
                        // shown.
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString("t_failed_to_get_snapshot"), 0,
                            ProgressBarSnapshotMax);

                        dispatcher.BeginInvoke(progressDelegate_image,
                            "", 0, (ProgressBarImageMax));
                        this.TakingSnapshot = TakingSnapshotStatus.Finished;
                        bgw_e.Result = false;

                    }
                    else
                    {
                        // No usable reply: both bars are cleared, the user is asked to try again,
                        // and the snapshot ends.
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString("t_no_response"), 0,
                            ProgressBarSnapshotMax);

                        dispatcher.BeginInvoke(progressDelegate_image,
                            "", 0, (ProgressBarImageMax));

                        dispatcher.BeginInvoke(displayMessageDelegate, 
                            App_LocalizationProvider.GetLocalizedString("t_no_response_try_again"));

                        this.TakingSnapshot = TakingSnapshotStatus.Finished;
                        bgw_e.Result = false;

                    }
                }
                else
                {
                    // Modbus flow: write 1 to register 35, wait 5 seconds, then read register 35
                    // once a second until it reads 0, for at most 30 tries. That is 5 plus up to
                    // 30 steps, which equals ProgressBarSnapshotMax.
                    SerialInterface.ModbusWriteFunction((byte)SerialInterface.ModbusID, 35, 1);
                    
                    int seconds = 5;
                    while(seconds > 0)
                    {
                        SnapshotProgress++;
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString("t_busy"), SnapshotProgress,
                            ProgressBarSnapshotMax);
                        Thread.Sleep(1000);
                        seconds--;
                    }
                    
                    int secondImageCapture = 1;
                    int attempts = 30;
                    while(secondImageCapture == 1 && attempts > 0)
                    {
                        // The port is opened again if it is closed, before each read.
                        if(SerialInterface.SerialPort.IsOpen == false)
                        {
                            SerialInterface.SerialPort.Open();
                        }
                        SerialInterface.ModbusReadFunction((byte)SerialInterface.ModbusID, 35, 1);
                        // A failed read keeps the previous value of 1, so it only uses up a try.
                        if(SerialInterface.modbusResponse.Response == App_SerialInterface.ModbusResponseType.ReadOK)
                        {
                            secondImageCapture = SerialInterface.modbusResponse.ValuesOut[0];

                        }
                        SnapshotProgress++;
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString("t_busy"), SnapshotProgress,
                            ProgressBarSnapshotMax);
                        Thread.Sleep(1000);
                        attempts--;
                    }

                    // 0 means the register was cleared; still 1 after 30 tries counts as a
                    // failure. TakingSnapshot is set to Finished later, in bgw_RunWorkerCompleted.
                    if(secondImageCapture == 0)
                    {
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                            App_LocalizationProvider.GetLocalizedString("t_snapshot_taken_swith_to_rs232"),
                            ProgressBarSnapshotMax, ProgressBarSnapshotMax);

                        bgw_e.Result = true;
                    }
                    else
                    {
                        dispatcher.BeginInvoke(progressDelegate_snapshot,
                        App_LocalizationProvider.GetLocalizedString("t_failed_to_get_snapshot"),
                        0, ProgressBarSnapshotMax);

                        bgw_e.Result = false;
                    }

                }

            };
            bg_Snapshot.RunWorkerAsync();
        }

        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A DoWork that threw, for example on a closed port, ends the snapshot too.
            if(e.Error == null && (bool)e.Result == false && AutofocusInProgress == true)
            {
                // A separate thread does the waiting so the UI stays free; TakingSnapshot stays
                // InProgress until that thread ends.
                Thread t = new Thread(() => WaitForAutofocusToFinish());
                t.Start();
            }
            else
            {
                // Every other outcome ends the snapshot here, whether it succeeded or failed.
                // e.Error is tested first because reading Result after a worker exception rethrows
                // it.
                this.TakingSnapshot = TakingSnapshotStatus.Finished;
            }
        }


        private void WaitForAutofocusToFinish()
        {
            string command = "#take_snapshot\r\n";
            string expectedResponse = "#take_snapshot:";

            SerialInterface.SendRS232Command(command, expectedResponse, 1);
            // Each retry sends #take_snapshot again and reads its reply.
            string response = SerialInterface.GetRS232Response(expectedResponse, 5000);


            int statusAttempts = 30;
            // Loops while the reply contains BUSY, once a second, for at most 30 retries; the loop
            // ends on the first reply without BUSY.
            while (response.Contains("BUSY") == true && statusAttempts > 0)
            {
                SerialInterface.SendRS232Command(command, expectedResponse, 1);
                response = SerialInterface.GetRS232Response(expectedResponse, 5000);
                Thread.Sleep(1000);
                statusAttempts--;
            }

            // The zoom-finished text is shown and both flags are cleared whatever the last reply
            // was.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.Progressbar_snapshot.textblock_percent.Text =
                    App_LocalizationProvider.GetLocalizedString("t_zoom_finished");
                this.TakingSnapshot = TakingSnapshotStatus.Finished;
                this.AutofocusInProgress = false;
            });


        }
        public void button_getImage_Clicked(object sender, RoutedEventArgs e)
        {
            // Refused silently while either job runs. RS485/Modbus gets a message, because the
            // download uses RS232 text commands only.
            if (GettingImage != GettingImageStatus.InProgress && this.TakingSnapshot != TakingSnapshotStatus.InProgress)
            {
                if(SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("",
                        App_LocalizationProvider.GetLocalizedString("t_image_not_available_on_rs485"),
                        App_MessageBoxWindow.MessageBoxButton.OK);
                    mw.Effect = null;
                }
                else
                {
                    BackgroundWorker bg_Image = new BackgroundWorker();
                    bg_Image.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_image_RunWorkerCompleted);

                    bg_Image.DoWork += (s, bgw_e) =>
                    {
                        // The download holds the port's set lock, so a setting sent meanwhile
                        // (App_Slot.SetNewProperty) waits and does not read off its chunks.
                        lock (SerialInterface.SetLock)
                        {
                            // Set inside the lock, so the flag turns InProgress only once the port
                            // is held.
                            GettingImage = GettingImageStatus.InProgress;

                            Dispatcher dispatcher = Application.Current.Dispatcher;
                            UpdateProgressDelegate progressDelegate_image = this.UpdateImageProgressbar;
                            DisplayMessageDelegate displayMessageDelegate = this.DisplayMessage;

                            ImageProgress = 0;
                            dispatcher.BeginInvoke(progressDelegate_image,
                                App_LocalizationProvider.GetLocalizedString("t_busy"), ImageProgress, ProgressBarImageMax);

                            string command = "#get_status\r\n";
                            string expectedResponse = "#get_status:";

                            // Polls #get_status every 100 ms, up to 30 more times, until READY;
                            // each poll adds one image bar step.
                            SerialInterface.SendRS232Command(command, expectedResponse, 1);
                            string response = SerialInterface.GetRS232Response(expectedResponse, 5000);
                            int statusAttempts = 30;
                            while (response.Contains("READY") == false && statusAttempts > 0)
                            {
                                SerialInterface.SendRS232Command(command, expectedResponse, 1);
                                response = SerialInterface.GetRS232Response(expectedResponse, 5000);

                                ImageProgress++;
                                dispatcher.BeginInvoke(progressDelegate_image,
                                    App_LocalizationProvider.GetLocalizedString("t_busy"), ImageProgress,
                                    ProgressBarImageMax);
                                statusAttempts--;
                                Thread.Sleep(100);
                            }

                            if (response.Contains("READY"))
                            {

                                string delimiter = ",";
                                // The size is the text after the first comma, e.g. "READY,10000"
                                // gives 10000.
                                int start_index = response.IndexOf(delimiter) + delimiter.Length;
                                string sub = response.Substring(start_index);
                                ImageSize = Convert.ToInt32(sub);

                                // The interface's periodic timer and DataReceived handler are
                                // unhooked so nothing else takes the incoming bytes while chunks
                                // are read.
                                SerialInterface.timer.Elapsed -= new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
                                SerialInterface.SerialPort.DataReceived -= new SerialDataReceivedEventHandler(SerialInterface.DataReceivedHandler);

                                WrongCrcCount = 0;

                                SerialInterface.SerialPort.ReadTimeout = 1000;

                                // E.g. 10000 bytes gives 2 full 4096-byte chunks at offsets 0 and
                                // 4096, then a remainder of 1808 bytes at offset 8192.
                                int bytesPerChunk = 4096;
                                int numberOfFullChunks = ImageSize / bytesPerChunk;
                                int missing = ImageSize % bytesPerChunk;

                                dispatcher.BeginInvoke(progressDelegate_image,
                                    App_LocalizationProvider.GetLocalizedString("t_busy"), ImageProgress,
                                    ProgressBarImageMax);

                                // A new buffer for each download; GetChunk writes straight into
                                // it.
                                ImageData = new byte[ImageSize];

                                bool chunkCrcCheck = false;
                                bool imageCrcCheck = true;

                                bool crcError = false;
                                // Each chunk gets at most 2 tries. The flag and the try counter
                                // are reset after each chunk, ready for the next one.
                                int chunkAttempts = 2;
                                int remainingDataAttempts = 2;

                                for (int i = 0; i < numberOfFullChunks; i++)
                                {
                                    while ((chunkCrcCheck == false) && (chunkAttempts > 0))
                                    {
                                        chunkCrcCheck = GetChunk(i * bytesPerChunk, bytesPerChunk);
                                        chunkAttempts--;
                                    }
                                    if (chunkCrcCheck == false)
                                    {
                                        WrongCrcCount++;
                                    }

                                    // imageCrcCheck stays false once any chunk fails. A failed
                                    // chunk does not stop the download; it only raises
                                    // WrongCrcCount.
                                    imageCrcCheck = chunkCrcCheck & imageCrcCheck;
                                    chunkCrcCheck = false;
                                    chunkAttempts = 2;
                                

                                    ImageProgress++;
                                    dispatcher.BeginInvoke(progressDelegate_image,
                                        App_LocalizationProvider.GetLocalizedString("t_busy"), ImageProgress,
                                        ProgressBarImageMax);
                                }
                                if (missing != 0)
                                {

                                    // Here crcError is true when the remainder passed its check,
                                    // so the loop tries again only after a false result.
                                    while (crcError == false && remainingDataAttempts > 0)
                                    {
                                        crcError = GetChunk(numberOfFullChunks * bytesPerChunk, missing);
                                        remainingDataAttempts--;
                                    }
                                    if (crcError == false)
                                    {
                                        WrongCrcCount++;
                                    }
                                    ImageProgress++;
                                    dispatcher.BeginInvoke(progressDelegate_image,
                                        App_LocalizationProvider.GetLocalizedString("t_busy"), ImageProgress,
                                        ProgressBarImageMax);
                                }

                                // The result is true even when chunks failed, so the image is
                                // still decoded and shown; DisplayImage then reports the failed
                                // chunks.
                                dispatcher.BeginInvoke(progressDelegate_image,
                                    App_LocalizationProvider.GetLocalizedString("t_finished"), ProgressBarImageMax,
                                    ProgressBarImageMax);

                                bgw_e.Result = true;

                            }
                            else if (response.Contains("NONE"))
                            {
                                // NONE: the bar is cleared and the user is asked, with the
                                // t_click_take_snapshot text, to take a snapshot first.
                                dispatcher.BeginInvoke(progressDelegate_image, "", 0, ProgressBarImageMax);

                                dispatcher.BeginInvoke(displayMessageDelegate,
                                    App_LocalizationProvider.GetLocalizedString("t_click_take_snapshot"));

                                bgw_e.Result = false;
                            }
                            else
                            {
                                // Neither READY nor NONE after all polls, so the reply is treated
                                // as no response.
                                dispatcher.BeginInvoke(progressDelegate_image, "", 0, ProgressBarImageMax);

                                dispatcher.BeginInvoke(displayMessageDelegate,
                                    App_LocalizationProvider.GetLocalizedString("t_no_response_try_again"));

                                bgw_e.Result = false;
                            }

                        }

                    };
                    bg_Image.RunWorkerAsync();
                }
                
            }
        }



        private void bgw_image_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is tested before Result, since reading Result after a worker exception
            // rethrows it.
            bool imageReceived = e.Error == null && (bool)e.Result;
            if (imageReceived)
                DisplayImage();
            GettingImage = GettingImageStatus.Finished;

            // Hooked back only on success; the NONE and no-response paths never unhooked them.
            if (imageReceived)
            {
                SerialInterface.timer.Elapsed += new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
                SerialInterface.SerialPort.DataReceived += new SerialDataReceivedEventHandler(SerialInterface.DataReceivedHandler);
            }
        }

        private bool GetChunk(int offset, int length)
        {
            // Input left over from earlier replies is dropped, so it is not taken as this chunk's
            // reply. The reply is 2 CRC bytes, high byte first, then length payload bytes.
            SerialInterface.SerialPort.DiscardInBuffer(); //discard previous responses

            // E.g. offset 8192 and length 1808 send "#get_image=8192,1808,RAW\r\n".
            string command = "#get_image=" + offset.ToString() + "," + length.ToString() + ",RAW\r\n";

            SerialInterface.SerialPort.Write(command);

            Thread.Sleep(500); //wait for response

            byte[] crc_rcv = new byte[2];
            byte[] chunkData = new byte[length];
            int totalBytesRead = 0; //the length should be the length of chunkData + 2, since the 2 first bytes are the CRC.

            int bytesPerRead;

            // The 15-second limit counts from the last read that returned data, because the
            // stopwatch restarts on each read.
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            while (totalBytesRead < (length + 2))
            {
                if (SerialInterface.SerialPort.BytesToRead > 0)
                {
                    // First read: its first two bytes are the CRC, and the rest is payload from
                    // index 0. E.g. with length 4096 and 1000 bytes in, payload 0..997 comes from
                    // data[2..999] and totalBytesRead becomes 1000.
                    if (totalBytesRead == 0)
                    {
                        bytesPerRead = SerialInterface.SerialPort.BytesToRead;
                        byte[] data = new byte[bytesPerRead];
                        SerialInterface.SerialPort.Read(data, 0, bytesPerRead);
                        stopWatch.Restart();
                        for (int i = 0; i < 2; i++)
                        {
                            crc_rcv[i] = data[i];
                        }

                        totalBytesRead = 2;
                        for (int i = totalBytesRead; i < totalBytesRead + bytesPerRead - 2; i++)
                        {
                            if (i >= (length + 2))
                                break;
                            chunkData[i - 2] = data[i - totalBytesRead + 2];
                            try
                            {
                                ImageData[offset + i - 2] = chunkData[i - 2];
                            }
                            catch
                            {
                                //nothing
                            }
                        }

                        // totalBytesRead counts the reply bytes taken so far, the 2 CRC bytes
                        // included.
                        totalBytesRead = bytesPerRead;

                        // Caps the count, so extra bytes past length + 2 end the loop instead of
                        // being stored.
                        if (totalBytesRead > (length + 2))
                        {
                            totalBytesRead = length + 2;
                        }
                    }
                    else
                    {
                        // Later reads continue the payload. With 1000 already read and 3098 more
                        // arriving, payload 998..4095 is filled and the total reaches 4098, which
                        // ends the loop.
                        bytesPerRead = SerialInterface.SerialPort.BytesToRead; //number of bytes available to read
                        byte[] data = new byte[bytesPerRead];
                        SerialInterface.SerialPort.Read(data, 0, bytesPerRead);
                        stopWatch.Restart();
                        // i is the position in the reply, so the payload index is i - 2.
                        for (int i = totalBytesRead; i < totalBytesRead + bytesPerRead; i++)
                        {
                            if (i >= (length + 2))
                                break;
                            chunkData[i - 2] = data[i - totalBytesRead];
                            ImageData[offset + i - 2] = chunkData[i - 2];
                        }

                        totalBytesRead = totalBytesRead + bytesPerRead;

                        if (totalBytesRead > (length + 2))
                        {
                            totalBytesRead = length + 2;
                        }
                    }
                }
                // Sleeps even after a read, so the port is checked at most every 200 ms.
                Thread.Sleep(200); //wait for more data to arrive through the serial port

                TimeSpan ts = stopWatch.Elapsed;
                if (ts.TotalSeconds > 15)
                {
                    return false;
                }
            }

            // Rebuilds the 16-bit CRC with byte 0 as the high byte, e.g. 0x12 then 0x34 gives
            // 0x1234 (4660).
            string crcBinary1 = Convert.ToString(crc_rcv[0], 2).PadLeft(8, '0');
            string crcBinary2 = Convert.ToString(crc_rcv[1], 2).PadLeft(8, '0');
            UInt16 crc_received = (UInt16)Convert.ToInt64(crcBinary1 + crcBinary2, 2);
            // The CRC is computed over the payload only, without the 2 CRC bytes. The payload is
            // already in ImageData whether or not the values match.
            UInt16 crc_calculated = App_Crc16_FirmRevD.ComputeChecksum(chunkData);

            if (crc_received == crc_calculated)
            {
                return true;
            }
            return false;

        }

        private void DisplayImage()
        {
            // Runs the body on the UI thread; when called from the completion handler, that is
            // already the calling thread.
            this.Dispatcher.Invoke(() =>
            {
                Image img = new Image();
                Image img_proc = new Image();

                using (MemoryStream memstr = new MemoryStream(ImageData))
                {
                    memstr.Position = 0;

                    BitmapImage bmpImage2 = new BitmapImage();
                    bmpImage2.BeginInit();
                    bmpImage2.StreamSource = memstr;
                    // OnLoad decodes all pixels at EndInit, so the MemoryStream can be disposed
                    // afterwards; Freeze then lets other threads use the bitmap.
                    bmpImage2.CacheOption = BitmapCacheOption.OnLoad;
                    Thread.Sleep(500);

                    // A decode failure, e.g. from broken chunk data, resets the image bar and
                    // leaves the canvas and BitMapImage as they were.
                    try
                    {
                        bmpImage2.EndInit();
                        bmpImage2.Freeze();
                    }
                    catch(Exception)
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_failed_to_get_image_try_again"),
                            App_MessageBoxWindow.MessageBoxButton.OK);
                        mw.Effect = null;
                        this.GettingImage = GettingImageStatus.Finished;
                        this.Progressbar_image.progressBar_progress.Value = 0;
                        this.Progressbar_image.textblock_percent.Text = App_LocalizationProvider.GetLocalizedString("t_failed_to_get_image");

                        return;
                    }

                    BitMapImage = bmpImage2;

                    img.Source = bmpImage2;
                    img_proc.Source = bmpImage2;

                    // The canvas holds only the newest image.
                    ClearCanvas();
                    canvas_image.Children.Add((Image)img);

                    // Laid out at a nominal 1371×400 and scaled to the viewbox. With 800×600
                    // available the factor is min(0.5835, 1.5) = 0.5835, which gives 1520×443.5
                    // after the 1.9 multiplier, placed at left -360 and top 78.25.
                    img.Width = 1371;
                    img.Height = 400;

                    double originalWidth = img.Width;
                    double originalHeight = img.Height;

                    double availableWidth = viewbox_image.ActualWidth;
                    double availableHeight = viewbox_image.ActualHeight;

                    canvas_image.Width = availableWidth;
                    canvas_image.Height = availableHeight;

                    double scaleFactor = Math.Min(availableWidth / originalWidth, availableHeight / originalHeight);
                    img.Width = originalWidth * scaleFactor * 1.9;
                    img.Height = originalHeight * scaleFactor * 1.9;

                    Canvas.SetTop(img, (availableHeight - img.Height) / 2);
                    Canvas.SetLeft(img, (availableWidth - img.Width) / 2);

                    // The settings page gets the same frozen bitmap for its own canvas.
                    SettingsPage.DisplayImageOnCanvas(bmpImage2);

                }

                GettingImage = GettingImageStatus.Finished;

                // The final bar state follows WrongCrcCount, so a download with a failed chunk
                // ends at 0 with the failed-chunk text even when it decoded.
                if (this.WrongCrcCount == 0)
                {
                    Progressbar_image.progressBar_progress.Value = Progressbar_image.progressBar_progress.Maximum;
                    Progressbar_image.textblock_percent.Text = App_LocalizationProvider.GetLocalizedString("t_finished");
                }
                else
                {
                    Progressbar_image.progressBar_progress.Value = 0;
                    Progressbar_image.textblock_percent.Text = App_LocalizationProvider.GetLocalizedString("t_failed_to_get_chunk");
                }
            });
        }

        private void ClearCanvas()
        {
            while (canvas_image.Children.Count > 0)
                canvas_image.Children.RemoveAt(0);
        }

        private void button_saveImage_Clicked(object sender, RoutedEventArgs e)
        {
            // Saving needs an image on the canvas, and the file is written from BitMapImage, the
            // last decoded image.
            if (canvas_image.Children.Count != 0)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = "jpg";
                saveFileDialog.Filter = "JPG images (*.jpg)|*.jpg";

                bool? result = saveFileDialog.ShowDialog();

                if (result == true)
                {
                    // The path is rebuilt from the dialog's folder and file name. Any exception
                    // while writing shows the failure message instead.
                    string filename = System.IO.Path.GetFileName(saveFileDialog.FileName);
                    string datapath = System.IO.Path.GetDirectoryName(saveFileDialog.FileName) + "\\" + filename;
                    BitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(BitMapImage));
                    try
                    {
                        using (FileStream file = new FileStream(datapath, FileMode.Create))
                        {
                            encoder.Save(file);
                        }
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_image_saved_success"),
                            App_MessageBoxWindow.MessageBoxButton.OK);
                        mw.Effect = null;

                    }
                    catch (Exception)
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_image_saved_fail"),
                            App_MessageBoxWindow.MessageBoxButton.OK);
                        mw.Effect = null;
                    }
                }


            }
            else
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_image_to_save"),
                    App_MessageBoxWindow.MessageBoxButton.OK);
                mw.Effect = null;
            }
        }

        public bool CheckZoomAndFocus()
        {
            // Returns true when nothing is pending or when the user agrees to drop the changes; No
            // returns false and the caller does nothing.
            if((this.button_zoom.Visibility == Visibility.Visible) || (this.button_focus.Visibility == Visibility.Visible))
            {
                App_MessageBoxWindow.MessageBoxResult _result = App_MessageBoxWindow.Show("",
                    App_LocalizationProvider.GetLocalizedString("t_zoom_or_focus_not_changed"),
                    App_MessageBoxWindow.MessageBoxButton.YesNo);
                if (_result == App_MessageBoxWindow.MessageBoxResult.Yes)
                {
                    // Setting each value raises ValueChanged, which shows its button again, so
                    // each button is hidden after its assignment.
                    this.scrollbar_zoom.Value = this.LastZoom;
                    this.button_zoom.Visibility = Visibility.Hidden;
                    this.scrollbar_focus.Value = this.LastFocus;
                    this.button_focus.Visibility = Visibility.Hidden;
                    Thread.Sleep(500);
                    return true;
                }
                return false;
            }
            return true;
        }

        private void InitPrivacySettings()
        {

            // Handlers are detached while SelectedIndex is set from the settings page, so loading
            // the combos sends no command; they are attached again at the end.
            this.combobox_privacyEnabled.SelectionChanged -= combobox_SelectionChanged;
            this.combobox_privacyPattern.SelectionChanged -= combobox_SelectionChanged;

            App_LocalizationProvider.SetContentID(
                this.textblock_privacyDescription,
                "t_privacy_settings_desc");


            foreach (DeviceProperty prop in SettingsPage.Properties)
            {
                if (prop.GetIdentification() == "#blackout_mode")
                {
                    // Mode "off" selects index 1, and any other value selects 0.
                    if(prop.GetValueString() == "off")
                    {
                        this.combobox_privacyEnabled.SelectedIndex = 1;
                    }
                    else
                    {
                        this.combobox_privacyEnabled.SelectedIndex = 0;
                    }
                }
                if (prop.GetIdentification() == "#blackout_fill")
                {
                    // Fill "pattern" selects index 1, and any other value selects 0.
                    if (prop.GetValueString() == "pattern")
                    {
                        this.combobox_privacyPattern.SelectedIndex = 1;
                    }
                    else
                    {
                        this.combobox_privacyPattern.SelectedIndex = 0;
                    }
                }
            }

            this.combobox_privacyEnabled.SelectionChanged += combobox_SelectionChanged;
            this.combobox_privacyPattern.SelectionChanged += combobox_SelectionChanged;

        }

        /// <summary>
        /// Queries the list of region names, then each region's descriptor, in the form
        /// "name;on|off;(x,y);(x,y)...". Returns null, and also sets PrivacyRegions to null, when
        /// the list query or a region's query gets no descriptor.
        /// </summary>
        private List<PrivacyRegion> GetPrivacyRegions()
        {

            PrivacyRegions = new List<PrivacyRegion>();

            SerialInterface.SendRS232Command("#all_blackouts\r\n", "#all_blackout_descriptors:", 1);
            string response = SerialInterface.GetRS232Response("#all_blackout_descriptors:", 5000);
            if(response != "#no_response")
            {
                // Region names come back separated by commas; empty entries, e.g. from a trailing
                // comma, are skipped.
                string[] regions = response.Split(new string[] { "," }, StringSplitOptions.None);
                foreach (string r in regions)
                {
                    if (r != "")
                    {
                        SerialInterface.SendRS232Command("#blackout_region(" + r + ")\r\n", "#blackout_region:", 1);
                        response = SerialInterface.GetRS232Response("#blackout_region:", 5000);
                        string[] options = response.Split(new string[] { ";" }, StringSplitOptions.None);
                        // A region that answers with no descriptor (no response or an error) fails the query.
                        if (options.Length < 2)
                        {
                            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_response_try_again"));
                            mw.Effect = null;
                            return PrivacyRegions = null;
                        }

                        PrivacyRegion region = new PrivacyRegion();
                        region.Name = options[0];
                        // Only the exact text "on" enables a region.
                        if (options[1] == "on")
                        {
                            region.Enabled = true;
                        }
                        else
                        {
                            region.Enabled = false;
                        }
                        region.Points = new List<Point>();
                        // The remaining fields are points, e.g. "(10,20)" is stripped to "10,20"
                        // and gives X 10, Y 20.
                        for (int i = 2; i < options.Length; i++)
                        {
                            string[] pointCoordinates = options[i].Replace("(", "").Replace(")", "").Split(new string[] { "," }, StringSplitOptions.None);
                            Point p = new Point();
                            p.X = Convert.ToDouble(pointCoordinates[0]);
                            p.Y = Convert.ToDouble(pointCoordinates[1]);
                            region.Points.Add(p);
                        }

                        // Regions are added in the order the name list gives them.
                        PrivacyRegions.Add(region);
                    }
                }
            }
            else
            {
                // With no reply to the name list, the field is set to null and null is returned,
                // which the add-region button checks for.
                PrivacyRegions = null;
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_response_try_again"));
                mw.Effect = null;
            }


            return PrivacyRegions;
        }

        public bool SetPrivacyRegions(List<PrivacyRegion> oldRegions, List<PrivacyRegion> newRegions)
        {
            // The non-short-circuit & makes the adding run even after a failed deletion; the
            // result is true only if both succeed.
            bool result1 = DeleteOldPrivacyRegions(oldRegions);
            bool result2 = AddNewPrivacyRegions(newRegions);
            return result1 & result2;
        }

        private bool AddNewPrivacyRegions(List<PrivacyRegion> regions)
        {
            // Each region takes two commands: first add it with its points, e.g.
            // "#add_blackout_region=R1,(10,20),(30,40)", then set its mode, e.g.
            // "#set_blackout_region_mode=R1,on".
            foreach (PrivacyRegion r in regions)
            {
                string command1 = "#add_blackout_region=";
                string command2 = "#set_blackout_region_mode=";

                command1 = command1 + r.Name;
                command2 = command2 + r.Name;
                if (r.Enabled == true)
                {
                    command2 = command2 + ",on";
                }
                else
                {
                    command2 = command2 + ",off";
                }

                foreach (Point p in r.Points)
                {
                    string x = p.X.ToString();
                    string y = p.Y.ToString();

                    command1 = command1 + "," + "(" + x + "," + y + ")";
                }

                command1 = command1 + "\r\n";
                command2 = command2 + "\r\n";


                SerialInterface.SendRS232Command(command1, "#add_blackout_region:", 1);
                // The first non-OK reply returns false at once; regions handled before it stay on
                // the device and later ones are not sent.
                if (SerialInterface.GetRS232Response("#add_blackout_region:", 5000) != "OK")
                {
                    return false;
                }

                SerialInterface.SendRS232Command(command2, "#set_blackout_region_mode:", 1);
                if (SerialInterface.GetRS232Response("#set_blackout_region_mode:", 5000) != "OK")
                {
                    return false;
                }
            }
            return true;
        }

        private bool DeleteOldPrivacyRegions(List<PrivacyRegion> regions)
        {
            // Removes regions by name, e.g. "#remove_blackout_region=R1", and stops at the first
            // non-OK reply, so later regions are not sent.
            foreach (PrivacyRegion r in regions)
            {
                string command = "#remove_blackout_region=";
                command = command + r.Name + "\r\n";
                SerialInterface.SendRS232Command(command, "#remove_blackout_region:", 1);
                if (SerialInterface.GetRS232Response("#remove_blackout_region:", 5000) != "OK")
                {
                    return false;
                }
            }
            return true;
        }

        private void button_privacySettings_Clicked(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            TextBlock textblock = (TextBlock)button.Template.FindName("textblock_direction", button);
            // The arrow glyph in the button's template also serves as the panel's open or closed
            // state.
            if (textblock.Text == "⮜")
            {
                textblock.Text = "⮞";
                stackpanel_privacySettings.Visibility = Visibility.Collapsed;
            }
            else
            {
                textblock.Text = "⮜";
                stackpanel_privacySettings.Visibility = Visibility.Visible;
            }
        }

        private void combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // The choice is taken by its index, in the XAML order that InitPrivacySettings also
            // uses (Enabled/Disabled, Black/Pattern), so it does not depend on the shown text.
            string command = "";
            string expectedResponse = "";
            // Index 0 means on and black, index 1 means off and pattern, matching the indexes
            // InitPrivacySettings sets.
            if (comboBox == combobox_privacyEnabled)
            {
                expectedResponse = "#set_blackout_mode:";
                if (comboBox.SelectedIndex == 0)
                {
                    command = "#set_blackout_mode=on"; 
                }
                else
                {
                    command = "#set_blackout_mode=off";
                }
            }
            else if (comboBox == combobox_privacyPattern)
            {
                expectedResponse = "#set_blackout_fill:";
                if (comboBox.SelectedIndex == 0)
                {
                    command = "#set_blackout_fill=black";
                }
                else
                {
                    command = "#set_blackout_fill=pattern";
                }
            }
            SerialInterface.SendRS232Command(command, expectedResponse, 1);
            // Only no response counts as failure; any other reply shows the success message. On
            // failure the combos are reloaded from the settings page, with their handlers detached
            // while that runs.
            if (SerialInterface.GetRS232Response(expectedResponse, 5000) == "#no_response")
            {
                InitPrivacySettings();
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_response_try_again"));
                mw.Effect = null;
            }
            else
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_privacy_setting_changed_success"));
                mw.Effect = null;
            }
        }

        private void button_addBlackoutRegion_Clicked(object sender, RoutedEventArgs e)
        {
            // Regions are read from the device each time before the window opens. On null the
            // error message has already been shown and no window opens.
            PrivacyRegions = GetPrivacyRegions();
            if(PrivacyRegions != null)
            {
                // The window gets the last decoded image, this page for writing changes back, and
                // the current region list.
                HydroCam_AddBlackoutRegionWindow w = new HydroCam_AddBlackoutRegionWindow(this.BitMapImage, this, PrivacyRegions);
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                w.Show();
            }
        }
    }
}
