/*
 * Controls a camera over a serial line from a WPF page. The zoom and focus buttons send a move
 * command with the scrollbar value and wait up to three seconds for an OK reply. The snapshot and
 * image buttons run background tasks. A snapshot sends a capture command, repeats it while the
 * device answers busy, then polls status until ready and parses the image byte size from the
 * reply; the image is then pulled in 4096-byte chunks, each led by a two-byte CRC, into one shared
 * buffer and decoded onto the canvas. Two status fields keep runs from overlapping, and a separate
 * task mirrors snapshot progress into a bar.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Threading;
using System.IO;
using System.Windows.Controls.Primitives;


namespace TalveVio
{
    /// <summary>
    /// Page to move zoom and focus of the HydroCam and to get images from it
    /// </summary>
    public partial class HydroCamImagePage : Page
    {
        /// <summary>
        /// Main window captured when the page is created; its Effect is set to a blur while each
        /// message box shows and cleared after Show returns.
        /// </summary>
        private MainWindow mw = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Shared serial link; its GetSpectrum flag is set active around each exchange on this page
        /// and set back to inactive when the exchange ends.
        /// </summary>
        private SerialInterface SerialInterface;
        /// <summary>
        /// Read once per snapshot click for the resolution text that picks the snapshot bar
        /// maximum.
        /// </summary>
        private DeviceSettingsPage SettingsPage;

        /// <summary>
        /// Hosted in the snapshot frame; its Maximum is set per resolution and can grow while the
        /// device stays busy.
        /// </summary>
        private ProgressBarPage Progressbar_snapshot = new ProgressBarPage();
        /// <summary>
        /// Hosted in the image frame; its Maximum is the number of full chunks plus one.
        /// </summary>
        private ProgressBarPage Progressbar_image = new ProgressBarPage();

        /// <summary>
        /// Last bitmap that decoded; the save handler encodes it, and it is replaced only after a
        /// decode succeeds.
        /// </summary>
        private BitmapImage BitMapImage = new BitmapImage();

        /// <summary>
        /// Byte count parsed from the ready status reply; it sizes ImageData and the chunk split,
        /// and keeps its old value when a snapshot reply is neither ERR nor OK.
        /// </summary>
        private int ImageSize;

        /// <summary>
        /// Written by the UI thread and by background tasks; InProgress keeps the progress task
        /// looping, and Finished enables Get image.
        /// </summary>
        private TakingSnapshotStatus TakingSnapshot;
        /// <summary>
        /// InProgress blocks new snapshot and image runs; only DisplayImage sets it to Finished.
        /// </summary>
        private GettingImageStatus GettingImage;

        /// <summary>
        /// Set by the snapshot task and raised once per second of waiting in GetResponse; the
        /// progress task copies it into the bar.
        /// </summary>
        private int SnapshotProgress;
        /// <summary>
        /// Reset on each snapshot click and raised once per second of the progress loop.
        /// </summary>
        private int SnapshotCnt;

        /// <summary>
        /// Chunks that failed both attempts in the last download; nonzero makes DisplayImage report
        /// "Failed to get chunk".
        /// </summary>
        private int WrongCrcCount;

        /// <summary>
        /// Whole image buffer of ImageSize bytes, filled in place by GetChunk at each chunk's
        /// offset and decoded by DisplayImage.
        /// </summary>
        private byte[] ImageData;

        //*********************************************************************************************

        /// <summary>
        /// Class constructor. 
        /// </summary>
        /// <param name="serialInterface"> references serial interface used to communicate with the HydroCam </param>
        /// <param name="settingsPage"> references device settings page to get the selected resolution </param>
        public HydroCamImagePage(SerialInterface serialInterface, DeviceSettingsPage settingsPage)
        {
            InitializeComponent();

            SerialInterface = serialInterface;
            SettingsPage = settingsPage;

            Progressbar_snapshot.Height = 25;
            Progressbar_image.Height = 25;

            Progressbar_snapshot.Width = 360;
            Progressbar_image.Width = 360;

            scrollbar_zoom.Value = 0;
            scrollbar_focus.Value = 0;

            frame_takeSnapshot.Content = Progressbar_snapshot;
            frame_getImage.Content = Progressbar_image;
        }

        //*********************************************************************************************

        /// <summary>
        /// Set progress bar to respectiv maximum value
        /// </summary>
        /// <param name="resolution"></param>
        private void SetShapshotProgressBarMaximum(string resolution)
        {
            // The maximums rise with resolution; a string not listed leaves the previous Maximum
            // in place, as the switch has no default.
            switch (resolution)
            {
                case "160x120":     { Progressbar_snapshot.progressBar_progress.Maximum = 30; break; }
                case "320x240":     { Progressbar_snapshot.progressBar_progress.Maximum = 35; break; }
                case "640x480":     { Progressbar_snapshot.progressBar_progress.Maximum = 37; break; }
                case "800x600":     { Progressbar_snapshot.progressBar_progress.Maximum = 38; break; }
                case "1024x768":    { Progressbar_snapshot.progressBar_progress.Maximum = 38; break; } 
                case "1280x960":    { Progressbar_snapshot.progressBar_progress.Maximum = 38; break; }
                case "1600x1200":   { Progressbar_snapshot.progressBar_progress.Maximum = 41; break; }
                case "1920x1080":   { Progressbar_snapshot.progressBar_progress.Maximum = 41; break; }
                case "2048x1536":   { Progressbar_snapshot.progressBar_progress.Maximum = 44; break; }
                case "2592x1944":   { Progressbar_snapshot.progressBar_progress.Maximum = 46; break; }
            }
        }

        //*********************************************************************************************

        /// <summary>
        /// Show current value of scrollbar in scrollbarTextblock
        /// </summary>
        /// <param name="scrollbar"></param>
        /// <param name="textblock"></param>
        private void ChangeValueInScrollbarTextblock(ScrollBar scrollbar, TextBlock textblock)
        {
            // Convert.ToInt32 rounds halfway values to even, so 2.5 shows 2 and 3.5 shows 4.
            int cValue = Convert.ToInt32(scrollbar.Value);
            textblock.Text = cValue.ToString();
        }

        private void scrollbar_focus_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ChangeValueInScrollbarTextblock((ScrollBar)sender, textblock_focusCurrentValue);
        }


        private void scrollbar_zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ChangeValueInScrollbarTextblock((ScrollBar)sender, textblock_zoomCurrentValue);
        }

        //*********************************************************************************************

        /// <summary>
        /// Update value of zoom scrollbar in GUI and send Command to move 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_zoom_Clicked(object sender, RoutedEventArgs e)
        {
            // Runs on the UI thread, so the Thread.Sleep calls below freeze the page for up to
            // three seconds.
            SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive;

            // The cast truncates, so a value of 2.7 sends 2 while the text block, which rounds,
            // shows 3.
            int cValue = (int) scrollbar_zoom.Value;
            string writeString = "#move_zoom=" + cValue.ToString() + "\r\n";

            SerialInterface.SerialPort.Write(writeString);

            string respons = "";
            // Up to three reads one second apart, appended so a reply split across reads still
            // matches; the loop stops early once the text mentions move_zoom.
            for (int i = 3; ((respons.Contains("move_zoom") == false) && (i > 0)); i--)
            {
                Thread.Sleep(1000);
                respons += SerialInterface.SerialPort.ReadExisting();
            }

            // No reply and any reply other than move_zoom:OK both lead to the error message.
            if (respons.Contains("move_zoom:OK") == false)
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                MessageBoxWindow.Show("", "Error moving zoom, please try again.");

                mw.Effect = null;
            }

            // Reached on both paths, so the flag returns to inactive after an error too.
            SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;
        }

        //*********************************************************************************************

        /// <summary>
        /// Update value of focus scrollbar in GUI and send Command to move 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_focus_Clicked(object sender, RoutedEventArgs e)
        {
            // Same exchange as the zoom button with the move_focus command and reply text, also
            // blocking the UI thread for up to three seconds.
            SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive;

            int cValue = (int)scrollbar_focus.Value;
            string writeString = "#move_focus=" + cValue.ToString() + "\r\n";
            SerialInterface.SerialPort.Write(writeString);

            string respons = "";
            for (int i = 3; ((respons.Contains("move_focus") == false) && (i > 0)); i--)
            {
                Thread.Sleep(1000);
                respons += SerialInterface.SerialPort.ReadExisting();
            }

            if (respons.Contains("move_focus:OK") == false)
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();

                MessageBoxWindow.Show("", "Error moving focus, please try again.");

                mw.Effect = null;
            }

            SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;

        }

        //*********************************************************************************************

        /// <summary>
        /// Show progress and start tasks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_takeSnapshot_Clicked(object sender, RoutedEventArgs e)
        {
            // A click while a snapshot or a download is running does nothing.
            if ((TakingSnapshot != TakingSnapshotStatus.InProgress) && (GettingImage != GettingImageStatus.InProgress))
            {
                SnapshotCnt = 0;

                SetShapshotProgressBarMaximum(SettingsPage.HydroCamResolution);
                Progressbar_snapshot.progressBar_progress.Value = 0;
                Progressbar_snapshot.textblock_percent.Text = "";

                Progressbar_image.progressBar_progress.Value = 0;
                Progressbar_image.textblock_percent.Text = "";

                SnapshotProgress = 0;

                // Set before the tasks start, so the progress loop sees InProgress on its first
                // check.
                TakingSnapshot = TakingSnapshotStatus.InProgress;

                // Both run on the thread pool; the progress task ends on its own once TakeSnapshot
                // moves the status away from InProgress.
                Task task1 = new Task(UpdateSnapshotProgressBar);
                Task task2 = new Task(TakeSnapshot);

                task1.Start();
                task2.Start();
                // A snapshot that throws, for example on a closed port, ends the progress task too.
                task2.ContinueWith(t => TakingSnapshot = TakingSnapshotStatus.Init, TaskContinuationOptions.OnlyOnFaulted);
            }
        }
       

        //*********************************************************************************************
        /// <summary>
        /// Send get snapshot command until ready
        /// </summary>
        private void TakeSnapshot()
        {
            string writeString = "#take_snapshot\r\n";
            SerialInterface.SerialPort.Write(writeString);

            // Progress starts at 1 once the command is out; each second GetResponse waits adds one
            // more.
            SnapshotProgress = 1;

            string respons = GetResponse();
            // While busy, the command is resent after 100 ms, each send followed by up to three
            // seconds of reading; the number of busy rounds has no limit.
            while (respons.Contains("take_snapshot:BUSY"))
            {
                Thread.Sleep(100);
                SerialInterface.SerialPort.Write(writeString);
                respons = GetResponse();
            }

            if (respons.Contains("take_snapshot:ERR"))
            {
                // Leaving InProgress stops the progress task; Init makes Get image ask for a
                // snapshot first.
                TakingSnapshot = TakingSnapshotStatus.Init;

                this.Dispatcher.Invoke((Action)(() =>
                {
                    Progressbar_snapshot.progressBar_progress.Value = 0;
                    Progressbar_snapshot.textblock_percent.Text = "Failed to get snapshot";
                }));

                SnapshotProgress = 0;
                return;
            }
            else if (respons.Contains("take_snapshot:OK"))
            {
                writeString = "#get_status\r\n";

                // Polls up to 25 times, as the newer image page does, until a reply contains
                // "#get_status:READY"; without it the snapshot has failed.
                int statusAttempts = 25;
                // The OK reply has no READY text, so at least one status request goes out;
                // GetResponse ends early only on "#take_snapshot" text, so a status poll otherwise
                // lasts its full three seconds.
                while (respons.Contains("#get_status:READY") == false && statusAttempts > 0)
                {
                    SerialInterface.SerialPort.Write(writeString);
                    respons = GetResponse();
                    statusAttempts--;
                }
                if (respons.Contains("#get_status:READY") == false)
                {
                    TakingSnapshot = TakingSnapshotStatus.Init;
                    this.Dispatcher.Invoke((Action)(() => Progressbar_snapshot.textblock_percent.Text = "Failed to get snapshot"));
                    SnapshotProgress = 0;
                    return;
                }

                // The size lies between the first comma of the reply and the next CRLF; for
                // ",153600\r\n" the substring is "153600\r", and Int32 parsing accepts the
                // trailing carriage return as white space.
                int startOfSize = respons.IndexOf(",");
                int endOfSize = respons.IndexOf("\r\n", startOfSize);

                string strSize = respons.Substring(startOfSize+1, (endOfSize - startOfSize));
                ImageSize = Convert.ToInt32(strSize);
            }

            // Reached by the OK path and also by any reply holding neither ERR nor OK, including
            // an empty one.
            TakingSnapshot = TakingSnapshotStatus.Finished;

            this.Dispatcher.Invoke((Action)(() =>
            {
                Progressbar_snapshot.progressBar_progress.Value = Progressbar_snapshot.progressBar_progress.Maximum;
                Progressbar_snapshot.textblock_percent.Text = "Ready to get image";
            }));
        }

        //*********************************************************************************************

        private void UpdateSnapshotProgressBar()
        {
            while(TakingSnapshot == TakingSnapshotStatus.InProgress)
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Progressbar_snapshot.progressBar_progress.Value = SnapshotProgress;

                    // When progress meets the maximum, the maximum grows by one, so the bar never
                    // shows full until TakeSnapshot fills it; progress 30 with maximum 30 makes
                    // the maximum 31.
                    if(Progressbar_snapshot.progressBar_progress.Value == Progressbar_snapshot.progressBar_progress.Maximum)
                    {
                        Progressbar_snapshot.progressBar_progress.Maximum++;
                    }

                    Progressbar_snapshot.textblock_percent.Text = "Busy...";
                }));

                // One update per second; Dispatcher.Invoke waits for the UI thread each time.
                Thread.Sleep(1000);
                SnapshotCnt++;
            }
        }

        //*********************************************************************************************

        private string GetResponse()
        {
            // Set and cleared on each call, so the writes TakeSnapshot makes between calls happen
            // with the flag inactive.
            SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive;

            string respons = "";
            int i = 3;

            // Up to three one-second reads, appended and stopping once the text holds
            // "#take_snapshot"; each read adds one to SnapshotProgress, so a full wait adds three.
            while ((respons.Contains("#take_snapshot") == false) && (i > 0))
            {
                Thread.Sleep(1000);

                respons += SerialInterface.SerialPort.ReadExisting();
                i--;
                SnapshotProgress++;
            }

            SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;

            return respons;
        }

        //*********************************************************************************************

        /// <summary>
        /// Show progress and start tasks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_getImage_Clicked(object sender, RoutedEventArgs e)
        {
            // Needs a finished snapshot and no running download; while a snapshot is InProgress
            // neither branch matches and the click does nothing.
            if ((TakingSnapshot == TakingSnapshotStatus.Finished) && (GettingImage != GettingImageStatus.InProgress))
            {
                Progressbar_image.progressBar_progress.Value = 0;
                Progressbar_image.textblock_percent.Text = "";

                GettingImage = GettingImageStatus.InProgress;

                Task task = new Task(GetImage);

                task.Start();
            }
            else if(TakingSnapshot == TakingSnapshotStatus.Init)
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();

                MessageBoxWindow.Show("", "Please click the 'Take snapshot' button before clicking the 'Get image' button.", MessageBoxWindow.MessageBoxButton.OK);

                mw.Effect = null;
            }
        }

        //*********************************************************************************************

        /// <summary>
        /// Get the whole image from HydroCam
        /// </summary>
        private void GetImage()
        {
            // The flag stays active for the whole download and is cleared before DisplayImage.
            SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionActive;

            WrongCrcCount = 0;

            SerialInterface.SerialPort.ReadTimeout = 1000;

            int nChunkLength = 4096;
            // For ImageSize 10000: two full chunks at offsets 0 and 4096, then 1808 bytes at 8192,
            // with a bar maximum of 3. When the size is an exact multiple of 4096, the extra step
            // is never added and the bar fills only in DisplayImage.
            int nChunkSizedChunks = (int) ImageSize / nChunkLength;
            int modulo = (int) ImageSize % nChunkLength;

            this.Dispatcher.Invoke((Action)(() =>
            {
                Progressbar_image.progressBar_progress.Maximum = nChunkSizedChunks + 1;
                Progressbar_image.textblock_percent.Text = "Busy...";
            }));

            // A new buffer per download; a chunk that fails keeps whatever bytes arrived, and
            // DisplayImage still decodes them.
            ImageData = new byte[ImageSize];

            bool finishedChunk = false;
            bool imageFinished = true;

            bool lastChunkFinished = false;
            // Each chunk gets at most two requests; a retry rewrites the same range of ImageData.
            int maxAttempts = 2;
            int maxAttemptsLastChunk = 2;

            for (int n = 0; n < nChunkSizedChunks; n++)
            {
                while (!finishedChunk && maxAttempts>0)
                {
                    finishedChunk = GetChunk(n * nChunkLength, nChunkLength);
                    maxAttempts--;
                }

                // Counted once both attempts fail; the download still goes on to the next chunk.
                if(!finishedChunk)
                {
                    WrongCrcCount++;
                }

                imageFinished = finishedChunk && imageFinished;
                finishedChunk = false;
                maxAttempts = 2;

                this.Dispatcher.Invoke((Action)(() =>
                {
                    Progressbar_image.progressBar_progress.Value++;
                }));
            }

            if(modulo != 0)
            {
                while (!lastChunkFinished && maxAttemptsLastChunk > 0)
                {
                    lastChunkFinished = GetChunk(nChunkSizedChunks * nChunkLength, modulo);
                    maxAttemptsLastChunk--;
                }

                if (!lastChunkFinished)
                {
                    WrongCrcCount++;
                }

                this.Dispatcher.Invoke((Action)(() =>
                {
                    Progressbar_image.progressBar_progress.Value++;
                }));
            }

            SerialInterface.GetSpectrum = SerialInterface.SpectrumAqusitionStatus.SpectrumAqusitionInactive;

            // Called whatever the chunk results; the decode and WrongCrcCount decide what the page
            // reports.
            DisplayImage();
        }

        //*********************************************************************************************

        /// <summary>
        /// Get one chunk from HydroCam
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private bool GetChunk(int offset, int length)
        {
            // Dropping old input first keeps leftover bytes of an earlier reply from being read as
            // this chunk's CRC.
            SerialInterface.SerialPort.DiscardInBuffer();

            string writeString = "#get_image=" + offset.ToString() + "," + length.ToString() + ",RAW" + "\r\n";
            SerialInterface.SerialPort.Write(writeString);

            // A half-second pause before the first check for bytes.
            System.Threading.Thread.Sleep(500);

            byte[] tmpCrc = new byte[2];
            byte[] data = new byte[length];
            int cntBytes = 0;
            int cntBytesToRead = 0;
            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            // Waits for exactly length data bytes plus the two CRC bytes; bytes past length+2 in a
            // read are dropped.
            while (cntBytes < (length+2)) 
            {
                if (SerialInterface.SerialPort.BytesToRead > 0)
                {
                    // In the first batch the first two bytes are the CRC; with cntBytes at 2, i
                    // runs from 2 to cntBytesToRead-1 and copies raw[i] into data[i-2].
                    if(cntBytes == 0)
                    {
                        cntBytesToRead = SerialInterface.SerialPort.BytesToRead;

                        Byte[] rawImageData = new byte[cntBytesToRead];
                        SerialInterface.SerialPort.Read(rawImageData, 0, cntBytesToRead);

                        for(int i = 0; i < 2; i++)
                        {
                            tmpCrc[i] = rawImageData[i];
                        }

                        cntBytes = 2;
                        for (int i = cntBytes; i < (cntBytes + cntBytesToRead-2); i++)
                        {
                            if (i >= (length+2)) 
                            {
                                break; 
                            }

                            data[i - 2] = rawImageData[i - cntBytes + 2];

                            try
                            {
                                ImageData[offset + i - 2] = data[i - 2];
                            }
                            catch
                            {
                                
                            }

                        }

                        // After a first read of 1000 bytes, cntBytes is 2 + 998 = 1000, the total
                        // received including the CRC.
                        cntBytes += cntBytesToRead - 2;
                        if (cntBytes > (length + 2))
                        {
                            cntBytes = (length + 2);
                        }
                    }
                    else
                    {
                        // Later reads hold only data bytes. cntBytes still counts the two CRC
                        // bytes, so data[i - 2] is the data position.
                        cntBytesToRead = SerialInterface.SerialPort.BytesToRead;

                        Byte[] rawImageData = new byte[cntBytesToRead];
                        SerialInterface.SerialPort.Read(rawImageData, 0, cntBytesToRead);

                        for (int i = cntBytes; i < (cntBytes + cntBytesToRead); i++)
                        {
                            if (i >= (length + 2))
                            {
                                break;
                            }

                            data[i - 2] = rawImageData[i - cntBytes];
                            ImageData[offset + i - 2] = data[i - 2];
                        }

                        cntBytes += cntBytesToRead;
                        // In this branch the cap is also length+2, matching the outer loop
                        // condition.
                        if (cntBytes > (length + 2))
                        {
                            cntBytes = (length + 2);
                        }
                    }

                    // Restarted on each batch, so the 15-second limit measures time with no new
                    // bytes.
                    watch.Restart();
                }

                // Checks for bytes every 200 ms; 15 seconds of silence fails the chunk.
                System.Threading.Thread.Sleep(200);
                TimeSpan time = watch.Elapsed;
                if (time.TotalSeconds > 15)
                {
                    return false;
                }
            }

            // The first byte's bits come first in the joined string, so it becomes the high byte:
            // 0x12 then 0x34 gives 0x1234.
            string lowerByte = Convert.ToString(tmpCrc[0], 2).PadLeft(8, '0');
            string higherByte = Convert.ToString(tmpCrc[1], 2).PadLeft(8, '0');

            UInt16 recievedCRC = (UInt16) Convert.ToInt64(lowerByte + higherByte, 2);
            // Checksum over the whole data array of this chunk, compared with the received value.
            UInt16 computedCRC = Crc16_FirmRevD.ComputeChecksum(data);

            if(recievedCRC == computedCRC)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //*********************************************************************************************

        /// <summary>
        /// Display image on canvas
        /// </summary>
        private void DisplayImage()
        {
            // All of this runs on the UI thread through Invoke, while the download task waits for
            // it.
            this.Dispatcher.Invoke((Action)(() =>
            {
                Image image = new Image();

                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(ImageData))
                {
                    ms.Position = 0;

                    //load the file in a bitmapImage. 
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = ms;
                    // OnLoad makes EndInit read the whole stream, so the bitmap stays usable after
                    // the using block disposes the stream; Freeze lets it be shared across
                    // threads.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    // This pause also blocks the UI thread for half a second.
                    System.Threading.Thread.Sleep(500);

                    // Bytes that cannot be decoded, such as those left by a failed chunk, make
                    // EndInit throw; the catch returns before the canvas is touched, so the old
                    // image stays.
                    try
                    {
                        bitmapImage.EndInit();
                        bitmapImage.Freeze();

                    }
                    catch(Exception)
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();

                        MessageBoxWindow.Show("", "Failed to get image, please try again.", MessageBoxWindow.MessageBoxButton.OK);

                        mw.Effect = null;

                        GettingImage = GettingImageStatus.Finished;
                        Progressbar_image.progressBar_progress.Value = 0;
                        Progressbar_image.textblock_percent.Text = "Failed to get image";

                        return;
                    }

                    BitMapImage = bitmapImage;
                    image.Source = bitmapImage;

                    ClearCanvas();
                    canvas_image.Children.Add(image);
                    // Fixed display size whatever the decoded resolution; the default Uniform
                    // stretch keeps the aspect ratio inside that box.
                    image.Width = 1371;
                    image.Height = 400;

                    // calc position
                    double imgWidth = image.Width;
                    double imgHeight = image.Height;
                    double canvasWidth = canvas_image.ActualWidth;
                    double canvasHeight = canvas_image.ActualHeight;

                    // Centers the box; a 1500 by 500 canvas gives top 50 and left 64.5, and a
                    // smaller canvas gives negative offsets.
                    Canvas.SetTop(image, (canvasHeight / 2) - (imgHeight / 2));
                    Canvas.SetLeft(image, (canvasWidth / 2) - (imgWidth / 2));
                }

                GettingImage = GettingImageStatus.Finished;
                // The image is shown even when chunks failed; only the bar and its text differ.
                if (WrongCrcCount == 0)
                {
                    Progressbar_image.progressBar_progress.Value = Progressbar_image.progressBar_progress.Maximum;
                    Progressbar_image.textblock_percent.Text = "Finished";
                }
                else
                {
                    Progressbar_image.progressBar_progress.Value = 0;
                    Progressbar_image.textblock_percent.Text = "Failed to get chunk";
                }

            }));
        }

        //*********************************************************************************************

        /// <summary>
        /// Clear canvas
        /// </summary>
        private void ClearCanvas()
        {
            while (canvas_image.Children.Count > 0)
            {
                canvas_image.Children.RemoveAt(0);
            }
        }

        //*********************************************************************************************

        private void button_saveImage_Clicked(object sender, RoutedEventArgs e)
        {
            // Any child on the canvas counts as an image; only DisplayImage adds children.
            if(canvas_image.Children.Count != 0)
            {
                Microsoft.Win32.SaveFileDialog sfn = new Microsoft.Win32.SaveFileDialog();

                sfn.DefaultExt = "jpg";
                sfn.Filter = "JPG images (*.jpg)|*.jpg";

                Nullable<bool> result = sfn.ShowDialog();

                if (result == true)
                {
                    string filename = System.IO.Path.GetFileName(sfn.FileName);
                    // Rebuilds the chosen full path from its folder and file name.
                    string path = System.IO.Path.GetDirectoryName(sfn.FileName) + "\\" + filename;

                    // The decoded bitmap is encoded again as JPEG, not the raw bytes received from
                    // the device.
                    JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(BitMapImage));

                    // Errors opening the file or encoding it show their message in the message
                    // box.
                    try
                    {
                        using (var fileStream = new FileStream(path, FileMode.Create))
                        {
                            encoder.Save(fileStream);
                        }

                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();

                        MessageBoxWindow.Show("", "Image successfully saved.", MessageBoxWindow.MessageBoxButton.OK);

                        mw.Effect = null;
                    }
                    catch(Exception ex)
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();

                        MessageBoxWindow.Show("", ex.Message, MessageBoxWindow.MessageBoxButton.OK);

                        mw.Effect = null;
                    }
                }
            }
            else
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();

                MessageBoxWindow.Show("", "No image to save.\n\nClick the 'Take snapshot' and then the 'Get image' button to get an image.", MessageBoxWindow.MessageBoxButton.OK);

                mw.Effect = null;
            }
        }
    }

    //*********************************************************************************************

    public enum TakingSnapshotStatus
    {
        /// <summary>
        /// Init comes first, so status fields start at Init as their default value.
        /// </summary>
        Init,
        InProgress,
        Finished,
    }

    //*********************************************************************************************

    public enum GettingImageStatus
    {
        /// <summary>
        /// Init comes first, so GettingImage starts at Init and the first image request is not
        /// blocked.
        /// </summary>
        Init,
        InProgress,
        Finished,
    }
}
