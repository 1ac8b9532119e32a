/*
 * Runs a repeating camera capture test over an RS232 link: Start asks for a file name, takes one
 * capture at once and then one per timer tick, and Stop or repeated snapshot or download failures
 * end the run. Each capture is a chain of three BackgroundWorker stages (snapshot, download,
 * save), and each completion handler either starts the next stage or waits and reruns the failed
 * one, with a separate consecutive-failure counter per stage. The stages pass data on through
 * fields: the capture time and Unix stamp, the downloaded bytes, and the chosen name and folder.
 * CycleRunning is raised when a snapshot starts and lowered when the cycle ends, so ticks that
 * arrive during a cycle are skipped. Progress goes to an on-screen text log through the
 * application dispatcher, and download failures and save outcomes are also written to a debug text
 * file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Timers;

namespace TalveVio
{
    public partial class HydroCam_TestCameraPage : Page
    {
        #region CLASS VARIABLES

        /// <summary>
        /// Holds the most recently decoded image; SaveImage replaces it with a frozen bitmap after
        /// each successful decode and encodes the file from it.
        /// </summary>
        private BitmapImage BitMapImage = new BitmapImage();

        /// <summary>
        /// Shared serial link; GetImage detaches its DataReceived and timer handlers during a
        /// download, and worker_image_RunWorkerCompleted attaches them again.
        /// </summary>
        private readonly App_SerialInterface SerialInterface;
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Seconds between captures, set by the interval box as minutes times 60, e.g. "5 min"
        /// gives 300; Start turns it into the timer interval in milliseconds.
        /// </summary>
        private int CountDown;

        //Timer to take snapshots at the selected interval
        System.Timers.Timer Timer;

        /// <summary>
        /// FileName is the name part of the chosen path and FilePath its folder; SaveImage builds
        /// each output name from them.
        /// </summary>
        private string FileName;
        private string FilePath;
        private string ImageName;
        /// <summary>
        /// Now and UnixTime are stamped when the camera accepts a snapshot, so they name the saved
        /// file and date the messages of that cycle, including later download or save retries.
        /// </summary>
        private DateTime Now;
        private string UnixTime;
        /// <summary>
        /// Set when the port shows a camera reset banner; it selects the reset wording of the final
        /// snapshot failure message and is cleared when the snapshot stage gives up.
        /// </summary>
        private bool cameraReset;

        /// <summary>
        /// Debug log writer opened in the constructor; because AutoFlush is set, each WriteLine
        /// reaches the file at once.
        /// </summary>
        private StreamWriter DebugFs;

        /// <summary>
        /// Consecutive snapshot failures; a successful snapshot resets it, and a value above 3 ends
        /// the run.
        /// </summary>
        private int TakeSnapshotErrCnt;
        public delegate void DisplayTextDelegate(string text);

        /// <summary>
        /// Byte count parsed from the READY status reply; it sizes ImageData and sets the chunk
        /// split.
        /// </summary>
        private int ImageSize;
        /// <summary>
        /// Counts the chunks for which both tries were used in one download; it is reset at the
        /// start of each download.
        /// </summary>
        private int WrongCrcCount;
        private int ImageProgress;
        /// <summary>
        /// Whole image as downloaded; GetChunk writes each chunk at its offset, and SaveImage
        /// decodes from it, with save retries reusing the same bytes.
        /// </summary>
        private byte[] ImageData;
        /// <summary>
        /// Consecutive failed downloads; a complete download resets it, and a value above 3 ends
        /// the run.
        /// </summary>
        private int GetImageErrCnt;

        /// <summary>
        /// Consecutive failed decodes or writes; a successful write resets it, and above 3 the
        /// image is given up.
        /// </summary>
        private int SaveImageErrCnt;

        // True from a snapshot until its image is saved or given up.
        private bool CycleRunning;

        #endregion

		#region INITIALIZATION

        /// <summary>
		/// HydroCam_TestCamera page Constructor.
		/// </summary>
		public HydroCam_TestCameraPage(App_SerialInterface serialInterface)
        {
            this.InitializeComponent();

            combobox_interval.SelectedIndex = 0;
            SerialInterface = serialInterface;

            // The test uses RS232 commands, so over Modbus only the warning is shown and Start
            // can never be pressed.
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                textblock_description.Visibility = Visibility.Visible;
                button_start.Visibility = Visibility.Visible;
                button_stop.Visibility = Visibility.Visible;
                textblock_interval.Visibility = Visibility.Visible;
                combobox_interval.Visibility = Visibility.Visible;
                scrollviewer_info.Visibility = Visibility.Visible;
                textblock_modbusWarning.Visibility = Visibility.Collapsed;
            }
            else
            {
                textblock_description.Visibility = Visibility.Collapsed;
                button_start.Visibility = Visibility.Collapsed;
                button_stop.Visibility = Visibility.Collapsed;
                textblock_interval.Visibility = Visibility.Collapsed;
                combobox_interval.Visibility = Visibility.Collapsed;
                scrollviewer_info.Visibility = Visibility.Collapsed;
                textblock_modbusWarning.Visibility = Visibility.Visible;
            }

            //Define Debug file
                DateTime localDate = DateTime.Now;

                // DateTime.ToString follows the current culture, so slashes, dots and colons are
                // turned into dashes to leave a usable file name; spaces stay as they are.
                String datefilename = localDate.ToString();
                datefilename = datefilename.Replace("/", "-");
                datefilename = datefilename.Replace(".", "-");
                datefilename = datefilename.Replace(":", "-");

                // The log goes in the user's Personal (Documents) folder, named CameraDebug_ plus
                // that stamp, so each page instance gets its own file.
                FileInfo DebugFile = new FileInfo(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\CameraDebug_" + datefilename + ".txt");

                // CreateText creates the file, or overwrites one with the same name.
                DebugFs = DebugFile.CreateText();
                DebugFs.AutoFlush = true;
        }

        # endregion

        #region EVENT HANDLERS

        private void button_start_Clicked(object sender, RoutedEventArgs e)
        {
            // Converts the interval to milliseconds, e.g. 300 s gives 300000; it must be above
            // zero, because System.Timers.Timer rejects an interval of zero.
            int CountDownMs = (CountDown * 1000);

            // A new timer is made on every Start; if the dialog is cancelled, that timer is never
            // started.
            Timer = new System.Timers.Timer(CountDownMs);
            Timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Kept off while the dialog is open, so no tick fires before a name is chosen.
            Timer.Enabled = false;

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "jpg";
            dlg.Filter = "JPG images (*.jpg)|*.jpg";

            // Show save file dialog box and get the user settings
            if (dlg.ShowDialog() == true)
            {
                // Save name
                FileName = System.IO.Path.GetFileName(dlg.FileName);
                // Only the name and folder are kept; SaveImage inserts the capture stamp before
                // the extension.
                FilePath = System.IO.Path.GetDirectoryName(dlg.FileName);

                // The completion handlers read this status before retrying, so Stop works by
                // changing it rather than by cancelling workers.
                SerialInterface.CameraStatus = App_SerialInterface.CameraContinuousModeStatus.ContinuousModeActive;

                //Take image
                TakeSnapshot();

                //Start check timer
                Timer.Start();
                // The first capture has already been started; the timer gives the later ones, one
                // interval apart, and its ticks arrive on pool threads and are skipped while a
                // cycle runs.
                Timer.Enabled = true;

                // Start and the interval box stay disabled during a run so that a second timer
                // cannot be made; Stop or an ended run enables them again.
                button_start.IsEnabled = false;
                combobox_interval.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs on a thread pool thread; a tick while an earlier cycle is still going is skipped.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // TakeSnapshot only starts a worker, so the tick returns at once; a worker started
            // from here reports completion on a pool thread, not the UI thread.
            if (!CycleRunning)
            {
                TakeSnapshot();
            }
        }

		private void button_stop_Clicked(object sender, RoutedEventArgs e)
		{
            // Workers in flight are not cancelled: each finishes its current step, and the failure
            // branches then see this status and stop retrying, while a successful step still goes
            // on to the next stage.
            SerialInterface.CameraStatus = App_SerialInterface.CameraContinuousModeStatus.ContinuousModeInactive;

            // Timer is null if Start was never confirmed in the dialog.
            if (Timer != null)
            {
                Timer.Stop();
                Timer.Enabled = false;
            }

            button_start.IsEnabled = true;
            combobox_interval.IsEnabled = true;
		}

        private void combobox_interval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Each entry is a ComboBoxItem whose text is a whole number followed by " min"; any
            // other text makes Convert.ToInt32 throw.
            string Interval = (comboBox.SelectedItem as ComboBoxItem).Content.ToString();

            Interval = Interval.Replace(" min", "");
            // Minutes to seconds, e.g. "10 min" gives 600.
            CountDown = Convert.ToInt32(Interval) * 60;
        }

        #endregion

        #region MISCELLANEOUS FUNCTIONS

        /// <summary>
        /// Touches UI elements, so it must run on the UI thread; the workers reach it through
        /// Dispatcher.BeginInvoke with DisplayTextDelegate.
        /// </summary>
        public void DisplayText(string text)
        {
            textblock_info.Text = textblock_info.Text + text;
            scrollviewer_info.ScrollToEnd();
        }

        #endregion

        #region GETTING IMAGE FUNCTIONS
		// USES RS232 COMMANDS: #take_snapshot, #get_status, #get_image
        private void TakeSnapshot()
        {
            // Raised before the worker starts, so timer ticks during the whole cycle are skipped;
            // only the completion handlers lower it when the cycle ends.
            CycleRunning = true;
            // Create a BackgroundWorker that will run as a separate thread
            BackgroundWorker worker_snapshot = new BackgroundWorker();
            worker_snapshot.RunWorkerCompleted += worker_snapshot_RunWorkerCompleted;

            worker_snapshot.DoWork += (s, bgw_e) =>
            {
                // Create a dispatcher and a delegate
                Dispatcher dispatcher = Application.Current.Dispatcher;
                DisplayTextDelegate DisplayDelegate = new DisplayTextDelegate(DisplayText);

                string command_string = "#take_snapshot" + "\r\n";
                string reply_pattern = "#take_snapshot:";
                // Defaults to failure, so any path that returns without setting it counts as a
                // failed snapshot.
                bgw_e.Result = false;

                SerialInterface.SendRS232Command(command_string, reply_pattern, 1);
                string cmdResponse = SerialInterface.GetRS232Response(reply_pattern, 5000);

                // Echoes the raw reply to the on-screen log before it is interpreted.
                dispatcher.BeginInvoke(DisplayDelegate, "<< " + reply_pattern + cmdResponse + "\n\n");

                // The reply checks run in this order, so a reply containing both OK and one of the
                // other words takes the OK branch.
                if (cmdResponse.Contains("OK"))
                {
                    // The capture is stamped here, once the camera accepts the snapshot, not when
                    // the file is saved.
                    Now = DateTime.Now;

                    DateTimeOffset time_offset = new DateTimeOffset(Now);
                    // Whole seconds since the Unix epoch, as text for the file name; two captures
                    // within one second get the same stamp.
                    UnixTime = time_offset.ToUnixTimeSeconds().ToString();

                    command_string = "#get_status" + "\r\n";
                    reply_pattern = "#get_status:";
                    //Check status
                    SerialInterface.SendRS232Command(command_string, reply_pattern, 1);
                    cmdResponse = SerialInterface.GetRS232Response(reply_pattern, 5000);

                    // Up to 25 more status polls, with a 1 s pause after each on top of each reply
                    // wait, before the snapshot counts as failed.
                    int count = 25;
                    while (!cmdResponse.Contains("READY") && count > 0)
                    {
                        SerialInterface.SendRS232Command(command_string, reply_pattern, 1);
                        cmdResponse = SerialInterface.GetRS232Response(reply_pattern, 5000);

                        count--;
                        System.Threading.Thread.Sleep(1000);
                    }

                    if (!cmdResponse.Contains("READY"))
                    {
                        bgw_e.Result = false;
                        TakeSnapshotErrCnt++;

                        return;
                    }
                    else
                    {
                        // READY: the counter restarts from zero, and the completion handler goes
                        // on to GetImage.
                        TakeSnapshotErrCnt = 0;
                        bgw_e.Result = true;

                        return;
                    }
                }
                else if (cmdResponse.Contains("BUSY"))
                {
                    dispatcher.BeginInvoke(DisplayDelegate, App_LocalizationProvider.GetLocalizedString("t_zoom_in_progress_capital") + "\n\n"); ;
                    TakeSnapshotErrCnt++;
                    bgw_e.Result = false;

                    return;
                }
                else if (cmdResponse.Contains("ERR"))
                {
                    dispatcher.BeginInvoke(DisplayDelegate, App_LocalizationProvider.GetLocalizedString("t_error_capital") + "\n\n");
                    TakeSnapshotErrCnt++;
                    bgw_e.Result = false;

                    return;
                }
                else if (cmdResponse.Contains("#no_response"))
                {
                    dispatcher.BeginInvoke(DisplayDelegate, App_LocalizationProvider.GetLocalizedString("t_no_response_capital") + "\n\n");
                    TakeSnapshotErrCnt++;
                    bgw_e.Result = false;

                    return;
                }
                else
                {
                    // Any other reply: the text waiting on the port is read and searched for a
                    // camera reset banner.
                    cmdResponse = SerialInterface.SerialPort.ReadExisting();

                    if (cmdResponse.Contains("HydroCam") && cmdResponse.Contains("Reset"))
                    {
                        dispatcher.BeginInvoke(DisplayDelegate, App_LocalizationProvider.GetLocalizedString("t_camera_reset_capital") + "\n\n");
                        cameraReset = true;
                        TakeSnapshotErrCnt++;
                        bgw_e.Result = false;
                        return;
                    }

                    // Neither word found: Result stays false from the default, but the failure
                    // counter is not raised, so this case retries without moving toward the stop
                    // limit.
                    return;
                }
            };
            // Returns at once; the outcome arrives in worker_snapshot_RunWorkerCompleted.
            worker_snapshot.RunWorkerAsync();
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread when the worker was started from Start or
        /// from a handler running there, and on a pool thread when it was started from a timer
        /// tick; UI updates therefore go through a dispatcher.
        /// </summary>
        private void worker_snapshot_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is tested first, because reading Result after the worker threw raises an
            // exception.
            if (e.Error == null && (bool)e.Result)
            {
                GetImage();
            }
            else
            {
                if (e.Error != null)
                {
                    // A worker that threw counts as a failed snapshot too.
                    TakeSnapshotErrCnt++;
                }
                // Stops after more than 3 failures in a row, which means the fourth retry failing,
                // or once Stop was pressed.
                if (TakeSnapshotErrCnt > 3 || SerialInterface.CameraStatus != App_SerialInterface.CameraContinuousModeStatus.ContinuousModeActive)
                {
                    CycleRunning = false;
                    TakeSnapshotErrCnt = 0;
                    string Text = "";

                    // cameraReset chooses which failure message is shown.
                    if (!cameraReset)
                    {
                        Text = App_LocalizationProvider.GetLocalizedString("t_take_snapshot_fail_capital") + "\n\n";
                    }
                    else
                    {
                        Text = App_LocalizationProvider.GetLocalizedString("t_take_snapshot_fail_reset_capital") + "\n\n";
                    }

                    Dispatcher dispatcher = Application.Current.Dispatcher;
                    DisplayTextDelegate DisplayDelegate = new DisplayTextDelegate(DisplayText);

                    dispatcher.BeginInvoke(DisplayDelegate, Text);

                    Timer.Stop();

                    // Cleared so that the next run starts without the reset wording.
                    cameraReset = false;
                    Timer.Enabled = false;

                    // Invoke runs the button updates on the page's UI thread, which is needed
                    // because this handler may run on a pool thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        button_start.IsEnabled = true;
                        combobox_interval.IsEnabled = true;
                    }));
                }
                else
                {
                    // Retry path: CycleRunning stays raised, so ticks keep being skipped until the
                    // cycle ends.
                    string Text = App_LocalizationProvider.GetLocalizedString("t_new_snapshot_attempt_capital") + "\n\n";

                    Dispatcher dispatcher = Application.Current.Dispatcher;
                    DisplayTextDelegate DisplayDelegate = new DisplayTextDelegate(DisplayText);
                    dispatcher.BeginInvoke(DisplayDelegate, Text);

                    // Stopping and restarting the timer around the 7.5 s pause restarts its
                    // interval count, so the next tick comes a full interval after the retry; the
                    // sleep blocks whichever thread runs this handler, the UI thread included.
                    Timer.Stop();
                    System.Threading.Thread.Sleep(7500);
                    Timer.Start();

                    TakeSnapshot();
		}
            }
        }

        /// <summary>
        /// Runs the download stage on a worker: it polls the status until READY, reads the image
        /// size, fetches the image chunk by chunk through GetChunk into ImageData, and reports true
        /// only if every chunk passed its CRC.
        /// </summary>
        private void GetImage()
        {
            // Create a BackgroundWorker that will run as a separate thread
            BackgroundWorker worker_image = new BackgroundWorker();
            worker_image.RunWorkerCompleted += worker_image_RunWorkerCompleted;

            worker_image.DoWork += (s, bgw_e) =>
            {
                // Create a dispatcher and a delegate
                Dispatcher dispatcher = Application.Current.Dispatcher;
                DisplayTextDelegate DisplayDelegate = new DisplayTextDelegate(DisplayText);
                ImageProgress = 0;

                string command_string = "#get_status" + "\r\n";
                string reply_pattern = "#get_status:";
                //Check status
                SerialInterface.SendRS232Command(command_string, reply_pattern, 1);
                string cmdResponse = SerialInterface.GetRS232Response(reply_pattern, 5000);

                // Only 5 extra polls here, against 25 in the snapshot stage.
                int count = 5;
                while (!cmdResponse.Contains("READY") && count > 0)
                {
                    SerialInterface.SendRS232Command(command_string, reply_pattern, 1);
                    cmdResponse = SerialInterface.GetRS232Response(reply_pattern, 5000);

                    ImageProgress++;
                    count--;
                    System.Threading.Thread.Sleep(1000);
                }

                //If ready, get image
                if (cmdResponse.Contains("READY"))
                {
                    // The interface's own timer and data handlers are detached so they do not
                    // consume the raw image bytes that GetChunk reads directly from the port.
                    SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                    SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;

                    //Determine Image size
                    reply_pattern = "READY,";
                    // The size is the text after "READY,", e.g. a reply ending in READY,10000
                    // gives 10000; Convert.ToInt32 accepts surrounding whitespace such as a line
                    // end, but other trailing text throws, which reaches the completion handler as
                    // e.Error.
                    int pFrom = cmdResponse.IndexOf(reply_pattern) + reply_pattern.Length;
                    string image_size_str = cmdResponse.Substring(pFrom);

                    ImageSize = Convert.ToInt32(image_size_str);
                    WrongCrcCount = 0;

                    // Sets a 1000 ms limit on blocking reads from the port.
                    SerialInterface.SerialPort.ReadTimeout = 1000;

                    // Example: 10000 bytes in 4096-byte chunks gives a = 2 full chunks, at offsets
                    // 0 and 4096, and b = 1808 bytes left for a last chunk at 8192.
                    int Chunk = 4096;

                    //Determine number of chunks
                    int a, b;
                    a = (int)(ImageSize / Chunk);
                    b = (int)(ImageSize % Chunk);

                    //Declare for full Image
                    ImageData = new byte[ImageSize];

                    //Loop to get each chunk
                    bool GetChunkBool = false;
                    // AggColor stays true only while every full chunk has passed its CRC; a failed
                    // chunk does not stop the loop, and the later chunks are still fetched.
                    bool AggColor = true;
                    bool GetChunkBool2 = false;

                    // Two tries per chunk; count1 and GetChunkBool are reset after each full
                    // chunk.
                    int count1 = 2;
                    int count2 = 2;

                    for (int i = 0; i < a; i++)
                    {
                        // This text is only shown on screen; GetChunk builds and sends the actual
                        // request.
                        string message = ">> #get_image=" + (i * Chunk).ToString() + "," + Chunk.ToString() + ",RAW" + "\n";
                        dispatcher.BeginInvoke(DisplayDelegate, message);

                        // Attempt get chunk
                        while (GetChunkBool == false && count1 > 0)
                        {
                            GetChunkBool = GetChunk(i * Chunk, Chunk);
                            count1--;
                        }

                        // count1 reaches 0 whenever both tries were used, whether or not the
                        // second one passed.
                        if (count1 == 0)
                        {
                            WrongCrcCount++;
                        }

                        AggColor = GetChunkBool && AggColor;

                        GetChunkBool = false;
                        count1 = 2;

                        dispatcher.BeginInvoke(DisplayDelegate, "<< " + i.ToString() + "/" + a.ToString() + "\n\n");

                        // 250 ms pause before the next chunk is requested.
                        Thread.Sleep(250);
                    }

                    //Get Uneven Chunk
                    if (b != 0)
                    {
                        // The last chunk asks for just the b remaining bytes.
                        string message = ">> #get_image=" + (a * Chunk).ToString() + "," + b.ToString() + ",RAW" + "\n";
                        dispatcher.BeginInvoke(DisplayDelegate, message);

                        while (GetChunkBool2 == false && count2 > 0)
                        {
                            // Attempt get chunk
                            GetChunkBool2 = GetChunk(a * Chunk, b);

                            count2--;
                        }

                        if (count2 == 0)
                        {
                            WrongCrcCount++;
                        }

                        // Shown as a/a, e.g. 2/2, after the 0/2 and 1/2 shown for the full chunks.
                        dispatcher.BeginInvoke(DisplayDelegate, "<< " + a.ToString() + "/" + a.ToString() + "\n\n");
                        ImageProgress++;
                    }

                    // A chunk that failed on both tries fails the download.
                    if (!AggColor || (b != 0 && !GetChunkBool2))
                    {
                        GetImageErrCnt++;
                        bgw_e.Result = false;
                        return;
                    }

                    // A full success restarts the download failure count.
                    GetImageErrCnt = 0;
                    bgw_e.Result = true;
                }
                else
                {
                    // The status never showed READY, so the serial handlers were not detached in
                    // this try.
                    dispatcher.BeginInvoke(DisplayDelegate, App_LocalizationProvider.GetLocalizedString("t_no_response_try_again_capital") + "\n\n");
                    GetImageErrCnt++;
                    bgw_e.Result = false;
                }
            };
            worker_image.RunWorkerAsync();
        }

        /// <summary>
        /// Requests length bytes from offset and reads the reply, which is two CRC bytes followed
        /// by the data; the data is copied both into a local buffer for the CRC check and into
        /// ImageData at the same offset, and the result is true only if the whole reply arrived and
        /// the CRC matches.
        /// </summary>
        private bool GetChunk(int offset, int length)
        {
            Dispatcher dispatcher = Application.Current.Dispatcher;

            // Drops any bytes already waiting, so they are not taken as this reply's CRC.
            SerialInterface.SerialPort.DiscardInBuffer();
            string image_request = "#get_image=" + offset.ToString() + "," + length.ToString() + ",RAW\r\n";
            SerialInterface.SerialPort.Write(image_request);
            // Gives the camera 500 ms to start sending before the first availability check.
            System.Threading.Thread.Sleep(500);

            byte[] crc_data = new byte[2];
            byte[] rawHexData = new byte[length];
            int byte_count = 0;
            int bytes = 0;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // byte_count counts reply bytes taken, the CRC included, so the loop needs length + 2
            // of them.
            while (byte_count < (length + 2) && SerialInterface.SerialPort.IsOpen)
            {
                // If a check finds no bytes waiting, the try fails at once, so the reply must keep
                // arriving within each 200 ms pause.
                if (SerialInterface.SerialPort.BytesToRead > 0)
                {
                    //If first read get CRC
                    if (byte_count == 0)
                    {
                        bytes = SerialInterface.SerialPort.BytesToRead;

                        byte[] byteArray = new byte[bytes];
                        SerialInterface.SerialPort.Read(byteArray, 0, bytes);

                        // The first two bytes of the reply are the CRC.
                        for (int j = 0; j < 2; j++)
                        {
                            crc_data[j] = byteArray[j];
                        }

                        // Example with length 4096 and a first read of 100 bytes: byteArray[2..99]
                        // go to rawHexData[0..97] and to ImageData[offset..offset+97], and
                        // byte_count then becomes 100.
                        byte_count = 2;
                        for (int j = byte_count; j < byte_count - 2 + bytes; j++)
                        {
                            if (j >= length + 2)
                                break;

                            rawHexData[j - 2] = byteArray[j - byte_count + 2];
                            try
                            {
                                ImageData[offset + j - 2] = rawHexData[j - 2];
                            }
                            catch
                            {
                            }
                                
                        }
                        // byte_count counts the reply bytes taken so far, the 2 CRC bytes
                        // included.
                        byte_count = bytes;

                        // Clamps when more bytes came than the reply holds; the extra bytes were
                        // not copied.
                        if (byte_count > (length + 2))
                        {
                            byte_count = length + 2;
                        }
                    }
                    //If not first read get byte array
                    else
                    {
                        bytes = SerialInterface.SerialPort.BytesToRead;

                        byte[] byteArray = new byte[bytes];
                        SerialInterface.SerialPort.Read(byteArray, 0, bytes);

                        // j is the position in the reply, so the data index is j - 2.
                        for (int j = byte_count; j < byte_count + bytes; j++)
                        {
                            if (j >= length + 2)
                                break;

                            // Continuing the example, a next read of 50 bytes fills
                            // rawHexData[98..147] from byteArray[0..49], and byte_count becomes
                            // 150.
                            rawHexData[j - 2] = byteArray[j - byte_count];
                            ImageData[offset + j - 2] = rawHexData[j - 2];
                        }

                        byte_count += bytes;

                        if (byte_count > (length + 2))
                        {
                            byte_count = length + 2;
                        }
                    }
                    // The 15 s limit is measured from the latest read.
                    stopWatch.Restart();
                }
                else
                {
                    return false;
                }

                Thread.Sleep(200);

                var elapsedTime = stopWatch.Elapsed;
                if (elapsedTime.TotalSeconds > 15)
                {
                    return false;
                }
            }

            //Convert CRC request to Hex
            string crcStr1 = Convert.ToString(crc_data[0], 2).PadLeft(8, '0');
            string crcStr2 = Convert.ToString(crc_data[1], 2).PadLeft(8, '0');
            // The joined bit strings form a 16-bit value with the first reply byte high: bytes
            // 0x12 and 0x34 give 0x1234.
            var requestedCRC = (ushort)Convert.ToInt64(crcStr1 + crcStr2, 2);

            //Compute CRC from data request
            var computedCRC = App_Crc16_FirmRevD.ComputeChecksum(rawHexData);

            // The checksum covers all length bytes of rawHexData; if the loop ended because the
            // port closed, the unfilled bytes are zero and still take part in the check.
            if (requestedCRC == computedCRC)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs after each download try and chooses between saving, retrying and ending the run,
        /// then puts the serial handlers back.
        /// </summary>
        private void worker_image_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dispatcher dispatcher = Application.Current.Dispatcher;
            DisplayTextDelegate DisplayDelegate = new DisplayTextDelegate(DisplayText);

            // If the worker threw, only the serial handlers are put back.
            CycleRunning = e.Error == null && e.Result != null;
            // A worker that threw gets no retry and no save; because the timer keeps running, a
            // later tick starts a new snapshot.
            if (e.Error == null && e.Result != null)
            {
                if ((bool)e.Result)
                {
                    SaveImage();
                }
                else
                {
                    // More than 3 failed downloads in a row, or Stop, end the run, and the time of
                    // the lost capture is logged.
                    if (GetImageErrCnt > 3 || SerialInterface.CameraStatus != App_SerialInterface.CameraContinuousModeStatus.ContinuousModeActive)
                    {
                        CycleRunning = false;
                        GetImageErrCnt = 0;
                        // Now is when the lost capture was taken, kept from the snapshot stage.
                        string Text = App_LocalizationProvider.GetLocalizedString("t_get_image_fail_taken_at_capital") + " " + Now.ToString() + ", " + App_LocalizationProvider.GetLocalizedString("t_click_start_to_try_again_capital") + "\n\n";

                        DebugFs.WriteLine("\n" + DateTime.Now.ToString() + " " + Text);

                        dispatcher.BeginInvoke(DisplayDelegate, Text);

                        Timer.Stop();
                        Timer.Enabled = false;

                        // Invoke runs the button updates on the page's UI thread, since this
                        // handler may run on a pool thread.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            button_start.IsEnabled = true;
                            combobox_interval.IsEnabled = true;
                        }));
                    }
                    else
                    {
                        // The retry reruns only the download, starting from the status poll,
                        // without taking a new snapshot.
                        string Text = App_LocalizationProvider.GetLocalizedString("t_new_image_attempt_capital") + "\n\n";
                        DebugFs.WriteLine("\n" + DateTime.Now.ToString() + " " + Text);

                        dispatcher.BeginInvoke(DisplayDelegate, Text);

                        // Same timer restart as the snapshot retry, with a 5 s pause that blocks
                        // the handler's thread.
                        Timer.Stop();
                        Thread.Sleep(5000);
                        Timer.Start();

                        GetImage();
                    }
                }
            }

            // Runs on every outcome, so the interface gets its handlers back after each download
            // try, once each, also when the status never said READY and they stayed attached.
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Decodes ImageData on a worker and writes it to FilePath, re-encoded with the PNG
        /// encoder, under the chosen base name plus an underscore, UnixTime and .jpg; the result
        /// reports whether both steps worked.
        /// </summary>
        private void SaveImage()
        {
            //Convert to image
            BackgroundWorker worker_save = new BackgroundWorker();
            worker_save.RunWorkerCompleted += worker_save_RunWorkerCompleted;

            worker_save.DoWork += (s, bgw_e) =>
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;

                using (MemoryStream memoryStream = new MemoryStream(ImageData))
                {
                    // Position 0 makes decoding start at the first byte of the image.
                    memoryStream.Position = 0;

                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memoryStream;
                    // OnLoad makes EndInit read the whole stream, so the bitmap stays usable after
                    // the using block disposes the stream.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;

                    Thread.Sleep(500);

                    try
                    {
                        bitmapImage.EndInit();
                        // Freezing lets the bitmap, made on this worker thread, be used from other
                        // threads.
                        bitmapImage.Freeze();
                    }
                    catch (Exception)
                    {
                        //Couldn't create image
                        SaveImageErrCnt++;
                        // Bytes that do not decode as an image count as a failed save.
                        bgw_e.Result = false;

                        return;
                    }

                    BitMapImage = bitmapImage;

                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(BitMapImage));

                    // Keeps the text before the first dot, e.g. shot.jpg with UnixTime 1234 gives
                    // shot_1234.jpg; for a.b.jpg only a is kept.
                    string[] Split = FileName.Split(new string[] { "." }, StringSplitOptions.None);
                    ImageName = Split[0] + "_" + UnixTime + ".jpg";

                    string FullPath = FilePath + "\\" + ImageName;
                    try
                    {
                        // FileMode.Create replaces an existing file of the same name, as happens
                        // for two captures stamped in the same second.
                        using (var fileStream = new System.IO.FileStream(FullPath, System.IO.FileMode.Create))
                        {
                            encoder.Save(fileStream);
                        }
                        SaveImageErrCnt = 0;
                        bgw_e.Result = true;
                    }
                    catch (Exception)
                    {
                        //Couldn't Save image 
                        SaveImageErrCnt++;
                        bgw_e.Result = false;

                        return;
                    }
                }
            };
            worker_save.RunWorkerAsync();
        }
        private void worker_save_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool res = (bool)e.Result;

            Dispatcher dispatcher = Application.Current.Dispatcher;
            DisplayTextDelegate DisplayDelegate = new DisplayTextDelegate(DisplayText);

            // A saved image ends the cycle so the next tick can start a snapshot; a failed save
            // keeps the cycle running while it retries.
            CycleRunning = !res;
            if (res)
            {
                string Text = App_LocalizationProvider.GetLocalizedString("t_save_image_success_capital") + " " + ImageName + " " + App_LocalizationProvider.GetLocalizedString("t_taken_at") + " " + Now.ToString() + "\n\n";
                DebugFs.WriteLine("\n" + DateTime.Now.ToString() + " " + Text);

                dispatcher.BeginInvoke(DisplayDelegate, Text);
            }
            else
            {
                // After more than 3 failed saves, or Stop, the image is given up, but the timer
                // keeps running for the next snapshot.
                if (SaveImageErrCnt > 3 || SerialInterface.CameraStatus != App_SerialInterface.CameraContinuousModeStatus.ContinuousModeActive)
                {
                    CycleRunning = false;
                    string Text = App_LocalizationProvider.GetLocalizedString("t_save_image_fail_capital") + " " + ImageName + " " + App_LocalizationProvider.GetLocalizedString("t_taken_at") + " " + Now.ToString() + "\n\n";
                    DebugFs.WriteLine("\n" + DateTime.Now.ToString() + " " + Text);

                    dispatcher.BeginInvoke(DisplayDelegate, Text);
                }
                else
                {
                    // Retries the decode and write from the same ImageData after a 5 s pause,
                    // restarting the timer interval as the other retries do.
                    string Text = App_LocalizationProvider.GetLocalizedString("t_new_save_image_attempt_capital") + "\n\n";
                    DebugFs.WriteLine("\n" + DateTime.Now.ToString() + " " + Text);

                    dispatcher.BeginInvoke(DisplayDelegate, Text);

                    Timer.Stop();
                    Thread.Sleep(5000);
                    Timer.Start();

                    SaveImage();
                }
            }
        }
		#endregion
	}
}
