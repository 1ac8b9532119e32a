/*
 * Runs a continuous camera capture over a serial link: after Start and a file choice, a snapshot
 * is taken at once and then at each selected interval, the image is read back in CRC-checked
 * 4096-byte chunks, and the bytes are decoded and written to a file named after the chosen name
 * plus a Unix timestamp. Each stage runs in its own BackgroundWorker, and its completion handler
 * either starts the next stage (TakeSnapshot, then GetImage, then SaveImage) or retries the same
 * stage after a pause. Shared fields carry the state between stages: ImageData and ImageSize, Now
 * and UnixTime, and a consecutive-error counter per stage. SerialInterface.GetSpectrum is set
 * active while the camera is being talked to, so timer ticks skip starting another capture.
 * Results and raw exchanges go to a scrolling text block through the dispatcher, and some outcomes
 * also go to a debug log.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Timers;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for HydroCamTestCameraPage.xaml
    /// </summary>
    /// 

    public partial class HydroCamTestCameraPage : Page
    {
        #region Variables


        private SerialInterface SerialInterface;
        /// <summary>
        /// Capture interval in seconds. The combo box handler stores minutes times 60, and Start
        /// multiplies this by 1000 for the timer.
        /// </summary>
        private int CountDown;
        private System.Timers.Timer Timer;
        private String FileName;
        private String FilePath;
        private String ImageName;
        /// <summary>
        /// Local time at which the camera accepted the snapshot. It is used in the file name,
        /// through UnixTime, and in the result messages.
        /// </summary>
        private DateTime Now;
        private String UnixTime;
        /// <summary>
        /// Set when the snapshot reply shows a camera reset banner. It chooses the final failure
        /// message and is cleared when the timer is stopped.
        /// </summary>
        private bool cameraReset;
        /// <summary>
        /// Debug log opened in the constructor. The image completion handlers write timestamped
        /// result lines to it.
        /// </summary>
        private StreamWriter DebugFs;
        /// <summary>
        /// Counts consecutive snapshot failures. A successful snapshot resets it to zero.
        /// </summary>
        private int TakeSnapshotErrCnt;
        private BitmapImage BitMapImage = new BitmapImage();
        /// <summary>
        /// Byte count parsed from the status reply. It sizes ImageData and the chunk split.
        /// </summary>
        private int ImageSize;
        /// <summary>
        /// Incremented for every chunk whose retry counter ran down to zero.
        /// </summary>
        private int WrongCrcCount;
        private int ImageProgress;
        /// <summary>
        /// Whole image buffer. GetChunk writes each chunk into it at that chunk's offset, and
        /// SaveImage decodes it.
        /// </summary>
        private byte[] ImageData;
        private int GetImageErrCnt;
        private int SaveImageErrCnt;
        private MainWindow mw = (MainWindow)Application.Current.MainWindow;
        public delegate void DisplayTextDelegate(String text);
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor sets up the page for the selected connection and opens the debug log
        /// </summary>
        public HydroCamTestCameraPage(SerialInterface serialInterface)
        {
            InitializeComponent();
            // Selects the first interval entry so an interval is already chosen before Start is
            // pressed.
            combobox_interval.SelectedIndex = 0;
            SerialInterface = serialInterface;

            // The capture controls are shown only for a serial connection. Every stage writes text
            // commands straight to SerialInterface.SerialPort, so for Modbus only a warning is
            // shown.
            if (SerialInterface.Connection == SerialInterface.ConnectionMethod.Serial)
            {
                textblock_description.Visibility = Visibility.Visible;
                button_start.Visibility = Visibility.Visible;
                button_stop.Visibility = Visibility.Visible;
                textblock_interval.Visibility = Visibility.Visible;
                combobox_interval.Visibility = Visibility.Visible;
                scrollviewer_info.Visibility = Visibility.Visible;

                textblock_modbusWarning.Visibility = Visibility.Hidden;
            }
            else //modbus is selected
            {
                textblock_description.Visibility = Visibility.Hidden;
                button_start.Visibility = Visibility.Hidden;
                button_stop.Visibility = Visibility.Hidden;
                textblock_interval.Visibility = Visibility.Hidden;
                combobox_interval.Visibility = Visibility.Hidden;
                scrollviewer_info.Visibility = Visibility.Hidden;

                textblock_modbusWarning.Visibility = Visibility.Visible;
            }

            // The log name is built from the current local time, with any '/', '.' or ':' the
            // culture prints turned into '-' so the result can be used in a Windows file name.
            DateTime time1 = System.DateTime.Now;
            String name = time1.ToString().Replace("/", "-");
            name = name.Replace(".", "-");
            name = name.Replace(":", "-");

            // The file goes into the Personal special folder, and CreateText overwrites a file of
            // the same name.
            FileInfo dataFile = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\CameraDebug_" + name + ".txt");
            DebugFs = dataFile.CreateText();
            // AutoFlush pushes each written line to disk at once, so the log stays current even
            // though the writer is never closed here.
            DebugFs.AutoFlush = true;
        }
        #endregion

        #region Event Handling

        private void button_start_Clicked(object sender, RoutedEventArgs e)
        {
            // Converts seconds to milliseconds: with "5 min" selected, CountDown is 300 and the
            // timer gets 300000 ms.
            int time = CountDown * 1000;

            // A new timer is made on each click. It stays disabled until a file is chosen, so
            // cancelling the dialog leaves no capture running.
            Timer = new System.Timers.Timer(time);
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = false;

            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

            saveFileDialog.DefaultExt = "jpg";
            saveFileDialog.Filter = "JPG images (*.jpg)|*.jpg";

            bool? result = saveFileDialog.ShowDialog();

            if (result == true)
            {
                // The name and the folder are kept apart so SaveImage can insert the timestamp
                // before the extension and rebuild the path.
                FileName = System.IO.Path.GetFileName(saveFileDialog.FileName);
                FilePath = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);

                // The completion handlers compare against this status. While it is active they
                // retry failed stages, and once Stop clears it they give up at the next failure.
                SerialInterface.CameraStatus = SerialInterface.CameraContinuousModeStatus.ContinuousModeActive;
                
                // The first snapshot is taken at once instead of after the first full interval.
                TakeSnapshot();
                Timer.Start();
                Timer.Enabled = true;

                button_start.IsEnabled = false;
                combobox_interval.IsEnabled = false;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the whole chain can start
        /// off the UI thread. A tick is skipped while a stage holds GetSpectrum active, which keeps
        /// two captures from mixing their serial traffic.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            if (SerialInterface.GetSpectrum == SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive)
            {
                return;
            }
            TakeSnapshot();
        }

        private void button_stop_Clicked(object sender, RoutedEventArgs e)
        {
            // Only the status flag and the timer change here. A worker that is already running
            // finishes its stage, and its completion handler then sees the inactive status.
            SerialInterface.CameraStatus = SerialInterface.CameraContinuousModeStatus.ContinuousModeInactive;
            SerialInterface.timer.Elapsed += new ElapsedEventHandler(SerialInterface.OnTimedEvent);

            if (Timer != null)
            {
                Timer.Stop();
                Timer.Enabled = false;
            }
            button_start.IsEnabled = true;
            combobox_interval.IsEnabled = true;
        }

        /// <summary>
        /// Turns an entry such as "10 min" into 600 seconds by dropping " min" and multiplying by
        /// 60. Any other text format makes Convert.ToInt32 throw.
        /// </summary>
        private void combobox_interval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            String zeit = (comboBox.SelectedItem as ComboBoxItem).Content.ToString();
            zeit = zeit.Replace(" min", "");
            CountDown = Convert.ToInt32(zeit)*60;
        }

        /// <summary>
        /// Touches UI elements, so the workers call it through Dispatcher.BeginInvoke and not
        /// directly.
        /// </summary>
        public void DisplayText(String text)
        {
            textblock_info.Text += text;
            scrollviewer_info.ScrollToEnd();
        }

        #endregion

        private void TakeSnapshot()
        {
            BackgroundWorker worker_snapshot = new BackgroundWorker();

            worker_snapshot.RunWorkerCompleted += worker_snapshot_RunWorkerCompleted;
            worker_snapshot.DoWork += (s, bgw_e) =>
            {
                bgw_e.Result = false;
                System.Windows.Threading.Dispatcher mydispacher = System.Windows.Application.Current.Dispatcher;
                DisplayTextDelegate displayText = new DisplayTextDelegate(DisplayText);

                // Claims the serial port for the whole capture. On success GetImage releases it
                // only after the full download.
                SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive;

                String sendString = "#take_snapshot\r\n";
                String input = "";
                // Polls once a second for up to about three seconds, adding up the reply until the
                // command echo "take_snapshot" shows up.
                int tryCnt = 3;
                SerialInterface.SerialPort.Write(sendString);
                mydispacher.BeginInvoke(displayText, (">> " + sendString));
                while (!input.Contains("take_snapshot") && (tryCnt > 0))
                {
                    Thread.Sleep(1000);
                    input += SerialInterface.SerialPort.ReadExisting();
                    tryCnt--;
                }

                mydispacher.BeginInvoke(displayText, ("<< " + input + "\n\n"));

                // Replies are checked in this order: OK, then BUSY, ERR, the reset banner, and
                // finally no response. A reply containing OK counts as success even if it also
                // holds other words.
                if (input.Contains("OK"))
                {
                    Now = System.DateTime.Now;
                    System.DateTimeOffset dto = new System.DateTimeOffset(Now);
                    UnixTime = dto.ToUnixTimeSeconds().ToString();

                    // Then polls get_status up to 25 times, one second apart. Each poll throws
                    // away the previous reply, so READY has to arrive within a single read.
                    sendString = "#get_status\r\n";
                    input = "";
                    tryCnt = 25;

                    while (!input.Contains("#get_status:READY") && tryCnt > 0)
                    {
                        input = "";
                        SerialInterface.SerialPort.Write(sendString);
                        mydispacher.BeginInvoke(displayText, (">> " + sendString));
                        input += SerialInterface.SerialPort.ReadExisting();
                        mydispacher.BeginInvoke(displayText, ("<< " + input + "\n\n"));
                        tryCnt--;
                        Thread.Sleep(1000);
                    }

                    // Running out of polls counts as a failed snapshot, and the completion handler
                    // decides whether to retry.
                    if (tryCnt == 0)
                    {
                        bgw_e.Result = false;
                        TakeSnapshotErrCnt++;
                        return;
                    }

                    TakeSnapshotErrCnt = 0;
                    bgw_e.Result = true;
                    return;
                }
                else if (input.Contains("BUSY"))
                {
                    mydispacher.BeginInvoke(displayText, ("ZOOM OR AUTOFOCUS IN PROGRESS\n\n"));
                    TakeSnapshotErrCnt++;
                    bgw_e.Result = false;
                    return;
                }
                else if (input.Contains("ERR"))
                {
                    mydispacher.BeginInvoke(displayText, ("ERROR\n\n"));
                    TakeSnapshotErrCnt++;
                    bgw_e.Result = false;
                    return;
                }
                else if (input.Contains("HydroCam") && input.Contains("Reset"))
                {
                    mydispacher.BeginInvoke(displayText, ("CAMERA RESET"));
                    cameraReset = true;
                    TakeSnapshotErrCnt++;
                    bgw_e.Result = false;
                    return;
                }
                else
                {
                    mydispacher.BeginInvoke(displayText, ("NO RESPONSE\n\n"));
                    TakeSnapshotErrCnt++;
                    bgw_e.Result = false;
                    return;
                }
            };

            worker_snapshot.RunWorkerAsync();
        }

        /// <summary>
        /// When the chain was started from a timer tick, this can run off the UI thread. Button
        /// changes therefore go through Dispatcher.Invoke and text through BeginInvoke.
        /// </summary>
        private void worker_snapshot_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The check on e.Error comes first because reading e.Result after the worker threw
            // raises an exception.
            if (e.Error == null && (bool)e.Result)
            {
                GetImage();
                return;
            }
            else
            {
                if (e.Error != null)
                {
                    // An exception thrown in the worker skipped its own counter increment, so the
                    // failure is counted here.
                    TakeSnapshotErrCnt++;
                }
                // Only consecutive failures are counted, because a success resets the count. The
                // fourth failure in a row, or one after Stop, stops the timer and re-enables Start.
                if (TakeSnapshotErrCnt > 3 || SerialInterface.CameraStatus != SerialInterface.CameraContinuousModeStatus.ContinuousModeActive)
                {
                    // Releases the port claim so timer ticks can start captures again after a
                    // restart.
                    SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
                    TakeSnapshotErrCnt = 0;
                    String text = "";
                    if (!cameraReset)
                    {
                        text = "FAILED TO TAKE SNAPSHOT, PLEASE CLICK THE START BUTTON TO TRY AGAIN\n\n";
                    }
                    else
                    {
                        text = "FAILED TO TAKE SNAPSHOT BECAUSE A RESET OCCURED, PLEASE CLICK THE START BUTTON TO TRY AGAIN\n\n";
                    }
                    
                    System.Windows.Threading.Dispatcher mydispacher = System.Windows.Application.Current.Dispatcher;
                    DisplayTextDelegate displayText = new DisplayTextDelegate(DisplayText);
                    mydispacher.BeginInvoke(displayText, (text));

                    if (Timer != null)
                    {
                        Timer.Stop();
                        cameraReset = false;
                        Timer.Enabled = false;

                        this.Dispatcher.Invoke(() =>
                        {
                            button_start.IsEnabled = true;
                            combobox_interval.IsEnabled = true;
                        });
                    }
                    return;
                }

                String text1 = "ATTEMTPING TO TAKE A NEW SNAPSHOT...\n\n";

                System.Windows.Threading.Dispatcher mydispacher1 = System.Windows.Application.Current.Dispatcher;
                DisplayTextDelegate displayText1 = new DisplayTextDelegate(DisplayText);
                mydispacher1.BeginInvoke(displayText1, (text1));

                if (Timer != null)
                {
                    // For a retry, the timer is stopped, this thread sleeps 7.5 s, and the timer
                    // is started again, which restarts the interval count before the new snapshot.
                    Timer.Stop();
                    Thread.Sleep(7500);
                    Timer.Start();
                }

                TakeSnapshot();
            }
        }

        private void GetImage()
        {
            BackgroundWorker worker_image = new BackgroundWorker();

            worker_image.RunWorkerCompleted += worker_image_RunWorkerCompleted;
            worker_image.DoWork += (s, bgw_e) =>
            {
                System.Windows.Threading.Dispatcher mydispacher = System.Windows.Application.Current.Dispatcher;
                DisplayTextDelegate displayText = new DisplayTextDelegate(DisplayText);

                SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive;

                // Counts the status polls made here plus one for a downloaded remainder.
                ImageProgress = 0;
                String sendString = "#get_status\r\n";
                String input = "";
                int tryCnt = 3;

                // Up to three status polls, one second apart, waiting for the camera to report
                // READY.
                while (!input.Contains("#get_status:READY") && (tryCnt > 0))
                {
                    input = "";
                    SerialInterface.SerialPort.Write(sendString);
                    input += SerialInterface.SerialPort.ReadExisting();
                    ImageProgress++;
                    tryCnt--;
                    Thread.Sleep(1000);
                }

                if (input.Contains("#get_status:READY"))
                {
                    // Sends one more status request, this time to read the reply that carries the
                    // image size, in the form "#get_status:READY,<size>\r\n".
                    input = "";
                    SerialInterface.SerialPort.Write(sendString);

                    tryCnt = 3;
                    // Each read replaces input, and the loop stops as soon as either the READY
                    // prefix or a line end has been seen.
                    while (!input.Contains("#get_status:READY,") && !input.Contains("\r\n") && (tryCnt > 0))
                    {
                        input = SerialInterface.SerialPort.ReadExisting();
                        Thread.Sleep(1000);
                        tryCnt--;
                    }


                    if (!input.Contains("#get_status:READY,") && !input.Contains("\r\n"))
                    {
                        mydispacher.BeginInvoke(displayText, ("NO RESPONSE, PLEASE TRY AGAIN.\n\n"));
                        GetImageErrCnt++;
                        bgw_e.Result = false;
                        return;
                    }

                    // For "#get_status:READY,12345\r\n", startIndex is at the comma and endIndex
                    // at '\r'. The substring is "12345\r", and Convert.ToInt32 accepts the
                    // trailing whitespace, giving 12345.
                    int startIndex = input.IndexOf(",");
                    int endIndex = input.IndexOf("\r\n", startIndex);
                    String response = input.Substring(startIndex + 1, endIndex - startIndex);
                    ImageSize = Convert.ToInt32(response);
                    WrongCrcCount = 0;

                    SerialInterface.SerialPort.ReadTimeout = 1000;

                    // With 12345 bytes, this gives three full 4096-byte chunks covering 12288
                    // bytes and a remainder of 57.
                    int stepSize = 4096;
                    int chunkCnt = ImageSize / stepSize;
                    int remainderCnt = ImageSize % stepSize;

                    // The buffer is sized exactly to the image, so each chunk fills only its own
                    // range.
                    ImageData = new byte[ImageSize];

                    bool chunkSuccess = false;
                    bool imageSuccess = true;
                    bool remainderSuccess = false;
                    int tryCnt1 = 2;
                    int tryCnt2 = 2;

                    // Each chunk gets at most two attempts. imageSuccess ANDs every result, so a
                    // single failed chunk fails the whole image, but only after all chunks have
                    // been tried.
                    for (int i = 0; i < chunkCnt; i++)
                    {
                        // This text is only displayed. GetChunk builds and sends the real command,
                        // which ends in "\r\n".
                        String sendString1 = ">> #get_image=" + (i * stepSize).ToString() + "," + stepSize.ToString() + ",RAW\n";
                        mydispacher.BeginInvoke(displayText, (sendString1));

                        while (!chunkSuccess && (tryCnt1 > 0))
                        {
                            chunkSuccess = GetChunk(i * stepSize, stepSize);
                            tryCnt1--;
                        }

                        // tryCnt1 reaches zero only when both attempts were used, whether or not
                        // the second one passed.
                        if (tryCnt1 == 0)
                        {
                            WrongCrcCount++;
                        }



                        imageSuccess &= chunkSuccess;
                        // Resets the chunk result and the attempt count before the next chunk.
                        chunkSuccess = false;
                        tryCnt1 = 2;

                        mydispacher.BeginInvoke(displayText, ("<< " + i.ToString() + "/" + chunkCnt.ToString() + "\n\n"));
                        Thread.Sleep(250);
                    }

                    // The remainder is requested from the end of the last full chunk: with 12345
                    // bytes, that is offset 12288 and length 57.
                    if (remainderCnt != 0)
                    {
                        String sendString1 = ">> #get_image=" + ((chunkCnt) * stepSize).ToString() + "," + remainderCnt.ToString() + ",RAW\n";
                        mydispacher.BeginInvoke(displayText, (sendString1));

                        while (!remainderSuccess && (tryCnt2 > 0))
                        {
                            remainderSuccess = GetChunk((chunkCnt) * stepSize, remainderCnt);
                            tryCnt2--;
                        }

                        if (tryCnt2 == 0)
                        {
                            WrongCrcCount++;
                        }

                        
                        mydispacher.BeginInvoke(displayText, ("<< " + chunkCnt.ToString() + "/" + chunkCnt.ToString() + "\n\n"));

                        ImageProgress++;
                    }

                    // On failure GetSpectrum stays active. The completion handler then either
                    // retries or releases it.
                    if (!imageSuccess || (remainderCnt != 0 && !remainderSuccess))
                    {
                        GetImageErrCnt++;
                        bgw_e.Result = false;
                        return;
                    }

                    // Releases the port claim only after every chunk has passed its CRC check.
                    SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
                    GetImageErrCnt = 0;
                    bgw_e.Result = true;
                    return;
                }
                else
                {
                    mydispacher.BeginInvoke(displayText, ("NO RESPONSE, PLEASE TRY AGAIN.\n\n"));
                    GetImageErrCnt++;
                    bgw_e.Result = false;
                    return;
                }
            };

            worker_image.RunWorkerAsync();
        }

        /// <summary>
        /// Reads one chunk reply made of a 2-byte CRC followed by exactly length data bytes. It
        /// returns true only when the CRC computed over the data matches the received one.
        /// ImageData is written even when the check fails, and a retry overwrites the same range.
        /// </summary>
        private bool GetChunk(int offset, int length)
        {
            // Drops stale input so the first two bytes read are this reply's CRC.
            SerialInterface.SerialPort.DiscardInBuffer();

            String sendData = "#get_image=" + offset.ToString() + "," + length.ToString() + ",RAW\r\n";

            SerialInterface.SerialPort.Write(sendData);
            // The wait gives the camera time to start answering. If nothing is buffered at the
            // first check, the chunk fails at once.
            Thread.Sleep(500);


            byte[] crc = new byte[2];
            byte[] data = new byte[length];
            int byteCount = 0;
            int chunkSize = 0;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // byteCount counts the CRC bytes plus the data bytes, so the loop ends at length + 2.
            // Any pass that finds the buffer empty returns false, so a pause in the data longer
            // than the 200 ms sleep fails the chunk.
            while (byteCount < (length + 2) && (SerialInterface.SerialPort.IsOpen == true))
            {
                if (SerialInterface.SerialPort.BytesToRead > 0)
                {
                    // The first read must hold at least the two CRC bytes. Its remaining bytes are
                    // the start of the data.
                    if (byteCount == 0)
                    {
                        chunkSize = SerialInterface.SerialPort.BytesToRead;
                        byte[] temp = new byte[chunkSize];

                        SerialInterface.SerialPort.Read(temp, 0, chunkSize);

                        for (int i = 0; i < 2; i++)
                        {
                            crc[i] = temp[i];
                        }

                        byteCount = 2;

                        // Copies into the local data array, which is checked against the CRC, and
                        // into ImageData at the chunk's offset. Bytes beyond length + 2 are
                        // ignored.
                        for (int i = byteCount; i < (byteCount + chunkSize - 2); i++)
                        {
                            if (i >= (length + 2))
                            {
                                break;
                            }
                            data[i - 2] = temp[i - byteCount + 2];
                            try
                            {
                                ImageData[offset + i - 2] = data[i - 2];
                            }
                            catch
                            {

                            }
                        }

                        byteCount += chunkSize - 2;

                        // Clamped so extra bytes read past the reply cannot push the count past
                        // the expected total.
                        if (byteCount > (length + 2))
                        {
                            byteCount = length + 2;
                        }
                    }

                    else
                    {
                        chunkSize = SerialInterface.SerialPort.BytesToRead;
                        byte[] temp = new byte[chunkSize];

                        SerialInterface.SerialPort.Read(temp, 0, chunkSize);

                        for (int i = byteCount; i < (byteCount + chunkSize); i++)
                        {
                            if (i >= (length + 2))
                            {
                                break;
                            }
                            data[i - 2] = temp[i - byteCount];
                            ImageData[offset + i - 2] = data[i - 2];
                        }

                        byteCount += chunkSize;

                        if (byteCount > (length + 2))
                        {
                            byteCount = length + 2;
                        }
                    }

                    // The stopwatch restarts after every successful read, so the 15-second limit
                    // applies to a single pass and not to the whole chunk.
                    sw.Restart();
                }
                else
                {
                    return false;
                }

                Thread.Sleep(200);
                var ts = sw.Elapsed;
                if (ts.TotalSeconds > 15)
                {
                    return false;
                }
            }

            // The CRC arrives high byte first: bytes 0x12 and 0x34 give the bit strings "00010010"
            // and "00110100", which together read as 0x1234.
            String firstString = Convert.ToString(crc[0], 2).PadLeft(8, '0');
            String secondString = Convert.ToString(crc[1], 2).PadLeft(8, '0');

            ushort receivedCheckSum = (ushort)Convert.ToInt64(firstString + secondString, 2);

            // The checksum covers only the data bytes, not the two CRC bytes.
            ushort actualCheckSum = Crc16_FirmRevD.ComputeChecksum(data);

            if (receivedCheckSum == actualCheckSum)
            {
                return true;
            }
            return false;
        }

        private void worker_image_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When the worker neither threw nor set a result, nothing further happens.
            if (e.Error != null || e.Result != null)
            {
                if (e.Error == null && (bool)e.Result)
                {
                    SaveImage();
                    return;
                }
                else
                {
                    if (e.Error != null)
                    {
                        GetImageErrCnt++;
                    }
                    // Same rule as for snapshots: more than three consecutive failures, or any
                    // failure after Stop, ends the run and re-enables Start.
                    if (GetImageErrCnt > 3 || SerialInterface.CameraStatus != SerialInterface.CameraContinuousModeStatus.ContinuousModeActive)
                    {
                        SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
                        GetImageErrCnt = 0;
                        // Now still holds the time of the snapshot whose image could not be read.
                        String text = "FAILED TO GET IMAGE taken at " + Now.ToString() + ", PLEASE CLICK THE START BUTTON TO TRY AGAIN\n\n";
                        DebugFs.WriteLine("\n" + DateTime.Now + " " + text);

                        System.Windows.Threading.Dispatcher mydispacher = System.Windows.Application.Current.Dispatcher;
                        DisplayTextDelegate displayText = new DisplayTextDelegate(DisplayText);
                        mydispacher.BeginInvoke(displayText, (text));

                        if (Timer != null)
                        {
                            Timer.Stop();
                            Timer.Enabled = false;
                            
                            this.Dispatcher.Invoke(() =>
                            {
                                button_start.IsEnabled = true;
                                combobox_interval.IsEnabled = true;
                            });
                        }
                        return;
                    }
                    String text1 = "ATTEMTPING TO GET THE IMAGE AGAIN...\n\n";
                    DebugFs.WriteLine("\n" + DateTime.Now + " " + text1);

                    System.Windows.Threading.Dispatcher mydispacher1 = System.Windows.Application.Current.Dispatcher;
                    DisplayTextDelegate displayText1 = new DisplayTextDelegate(DisplayText);
                    mydispacher1.BeginInvoke(displayText1, (text1));

                    // The retry waits 5 s, restarts the interval, and downloads the same image
                    // again without taking a new snapshot.
                    if (Timer != null)
                    {
                        Timer.Stop();
                        Thread.Sleep(5000);
                        Timer.Start();
                    }
                    GetImage();
                }
            }
        }

        private void SaveImage()
        {
            BackgroundWorker worker_save = new BackgroundWorker();

            worker_save.RunWorkerCompleted += worker_save_RunWorkerCompleted;
            worker_save.DoWork += (s, bgw_e) =>
            {
                // The stream wraps the shared ImageData. BitmapCacheOption.OnLoad decodes
                // everything at EndInit, so the stream can be disposed afterwards.
                using (var stream = new MemoryStream(ImageData))
                {
                    stream.Position = 0;

                    var image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = stream;
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    System.Threading.Thread.Sleep(500);

                    try
                    {
                        // Freeze lets the bitmap built on this worker thread be used from other
                        // threads. Data that cannot be decoded counts as a save failure.
                        image.EndInit();
                        image.Freeze();
                    }
                    catch (Exception)
                    {
                        SaveImageErrCnt++;
                        bgw_e.Result = false;
                        return;
                    }

                    BitMapImage = image;

                    // The decoded frame is re-encoded with the PNG encoder before being written.
                    BitmapEncoder encoder1 = new PngBitmapEncoder();
                    encoder1.Frames.Add(BitmapFrame.Create(BitMapImage));

                    // Keeps only the text before the first dot: "shot.jpg" becomes
                    // "shot_<seconds>.jpg", and "a.b.jpg" becomes "a_<seconds>.jpg".
                    var newFile = FileName.Split(new string[] { "." }, StringSplitOptions.None);
                    ImageName = newFile[0] + "_" + UnixTime + ".jpg";

                    var fileName = FilePath + "\\" + ImageName;
                    try
                    {
                        // FileMode.Create replaces any file with the same name.
                        using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
                        {
                            encoder1.Save(file);
                            // A successful write resets the consecutive save failure count.
                            SaveImageErrCnt = 0;
                            bgw_e.Result = true;
                            return;
                        }
                    }
                    catch (Exception)
                    {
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
            // A success writes the saved name and the snapshot time to the log and the display.
            // The timer keeps running for the next capture.
            if((bool)e.Result)
            {
                String text = "SUCCESSFULLY SAVED IMAGE " + ImageName + " taken at " + Now.ToString() + "\n\n";
                DebugFs.WriteLine("\n" + DateTime.Now + " " + text);

                System.Windows.Threading.Dispatcher mydispacher = System.Windows.Application.Current.Dispatcher;
                DisplayTextDelegate displayText = new DisplayTextDelegate(DisplayText);
                mydispacher.BeginInvoke(displayText, (text));
                return;
            }
            else
            {
                // After more than three consecutive save failures, or one after Stop, the failure
                // is only logged. The timer keeps running, so later snapshots still happen.
                if(SaveImageErrCnt > 3 || SerialInterface.CameraStatus != SerialInterface.CameraContinuousModeStatus.ContinuousModeActive)
                {
                    SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
                    String text = "FAILED TO SAVE IMAGE " + ImageName + "taken at " + Now.ToString() + "\n\n" ;
                    DebugFs.WriteLine("\n" + DateTime.Now + " " + text);

                    System.Windows.Threading.Dispatcher mydispacher = System.Windows.Application.Current.Dispatcher;
                    DisplayTextDelegate displayText = new DisplayTextDelegate(DisplayText);
                    mydispacher.BeginInvoke(displayText, (text));
                    return;
                }

                // A retry decodes and writes the same ImageData again after a 5 s pause that also
                // restarts the interval.
                String text1 = "ATTEMTPING TO SAVE THE IMAGE AGAIN...\n\n";
                DebugFs.WriteLine("\n" + DateTime.Now + " " + text1);

                System.Windows.Threading.Dispatcher mydispacher1 = System.Windows.Application.Current.Dispatcher;
                DisplayTextDelegate displayText1 = new DisplayTextDelegate(DisplayText);
                mydispacher1.BeginInvoke(displayText1, (text1));

                if (Timer != null)
                {
                    Timer.Stop();
                    Thread.Sleep(5000);
                    Timer.Start();
                }
                SaveImage();
            }
        }
    }
}
