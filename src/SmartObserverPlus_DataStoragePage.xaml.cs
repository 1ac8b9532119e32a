/*
 * Shows a logger's storage status in a WPF page, lets the user choose whether logs are saved to
 * USB or SD card, and downloads the internal data log. A one-second System.Timers.Timer, whose
 * Elapsed handler is attached on Load and removed on Unload, calls RefreshValues on a pool thread.
 * RefreshValues reads the non-setting entries of SettingsPage.Properties and pushes every text,
 * checkbox and title change to the UI through Dispatcher.BeginInvoke. Setting a USB or SD card
 * state title on the UI thread records whether that medium is "none" and then fills in its size,
 * used space and file system. Toggling a checkbox sends the new value on a new thread, and
 * DownloadStorage fetches the log in blocks on a BackgroundWorker; both detach this page's and the
 * serial interface's timer handlers while they work and attach them again afterwards.
 */
using LiveCharts.Wpf.Charts.Base;
using System;
using System.CodeDom;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SmartObserverPlus_DataStoragePage.xaml
    /// </summary>
    public partial class SmartObserverPlus_DataStoragePage : Page
    {
        /// <summary>
        /// Serial link used for the download commands; its timer handler is detached alongside this
        /// page's own while the line is busy.
        /// </summary>
        App_SerialInterface SerialInterface;
        /// <summary>
        /// Supplies the Properties list that RefreshValues and SetStorageParams scan, and the
        /// SendNewParameter call that writes a value back to the device.
        /// </summary>
        SmartObserverPlus_NewSettingsPage SettingsPage;

        /// <summary>
        /// Set by RefreshValues when it meets the "#save_usb:" and "#save_sd:" entries. The
        /// checkbox threads read these fields when they run, not when the box was toggled.
        /// </summary>
        DeviceProperty USBDP;
        DeviceProperty SDcardDP;

        /// <summary>
        /// Each checkbox toggle replaces this reference with a new thread; earlier threads are not
        /// joined and may still be running, but SendNewParameter lets them send one at a time.
        /// </summary>
        Thread SendParam;

        /// <summary>
        /// Held for the whole of SendNewParameter, so parameter sends from several checkbox threads
        /// run one after another.
        /// </summary>
        private readonly object SendParamLock = new object();

        /// <summary>
        /// Filled from the "#internal_storage:" value; each field keeps the last value that parsed
        /// as an int.
        /// </summary>
        public int FirstTimestamp;
        public int LastTimestamp;

        /// <summary>
        /// Replaced by a new window on every OpenProgressBar; UpdateProgressBar and
        /// CloseProgressBar act on whichever instance is current, so OpenProgressBar must have run
        /// first.
        /// </summary>
        private App_BytesTransferredProgressBar ProgressBar;

        /// <summary>
        /// Delegate types used with Dispatcher.BeginInvoke so the progress window is created,
        /// updated and closed on the UI thread.
        /// </summary>
        public delegate void UpdateProgressBarDelegate(string text, double value, double maxValue);
        public delegate void OpenCloseProgressBarDelegate();

        public void OpenProgressBar()
        {
            ProgressBar = new App_BytesTransferredProgressBar();
            ProgressBar.ShowDialog();
        }

        public void CloseProgressBar()
        {
            ProgressBar.Close();
        }

        /// <summary>
        /// Value and maxValue go straight to the bar, so the download's block index over block
        /// count fills it: block 3 of 10 shows it 30% full, while the text is shown as passed.
        /// </summary>
        public void UpdateProgressBar(string text, double value, double maxValue)
        {
            ProgressBar.progressBar_bytes.Maximum = maxValue;
            ProgressBar.progressBar_bytes.Value = value;
            ProgressBar.textblock_percent.Text = text;
        }

        /// <summary>
        /// Delegate types that let timer and worker threads queue text block changes onto the UI
        /// thread.
        /// </summary>
        public delegate void TextBlockContentIDDelegate(TextBlock textblock, string text);
        public delegate void TextBlockTextDelegate(TextBlock textblock, string text);
        public delegate void TextBlockVisibilityDelegate(TextBlock textblock, Visibility visibility);

        /// <summary>
        /// Shadows the inherited Dispatcher property with the application's dispatcher, taken when
        /// the page object is constructed.
        /// </summary>
        private System.Windows.Threading.Dispatcher Dispatcher = System.Windows.Application.Current.Dispatcher;

        /// <summary>
        /// Created in the two-argument constructor and passed to BeginInvoke; the parameterless
        /// constructor leaves them null.
        /// </summary>
        TextBlockContentIDDelegate contentID;
        TextBlockTextDelegate text;
        TextBlockVisibilityDelegate visibility;

        /// <summary>
        /// Set by TextBlockContentID when a state title's key is "t_ENUM_none"; while set,
        /// SetExternalStorageParams shows "-" for that medium instead of its figures.
        /// </summary>
        bool UsbNone;
        bool SdCardNone;

        /// <summary>
        /// Runs on the UI thread via the contentID delegate. It turns English text into a
        /// localization key and applies it; for the two state text blocks it also records the
        /// "none" flag and then refreshes that medium's details, so the details always follow the
        /// latest state title.
        /// </summary>
        public void TextBlockContentID(TextBlock textblock, string text)
        {
            string contentID = App_LocalizationProvider.GetLocalizationKeyFromEnglish(text);
            App_LocalizationProvider.SetContentID(textblock, contentID);
            // Reference comparison picks out the state text blocks; name text blocks only get
            // their content ID.
            if (textblock == textblock_usbState)
            {
                if (contentID == "t_ENUM_none")
                    UsbNone = true;
                else
                    UsbNone = false;
                // Called after the flag is set so the refreshed details already reflect the new
                // state.
                SetStorageParams("#usb_flash_info:");
                return;
            }
            if (textblock == textblock_sdCardState)
            {
                if (contentID == "t_ENUM_none")
                    SdCardNone = true;
                else
                    SdCardNone = false;
                SetStorageParams("#sdcard_info:");
                return;
            }
        }

        public void TextBlockText(TextBlock textblock, string text)
        {
            textblock.Text = text;
        }

        public void TextBlockVisibility(TextBlock textblock, Visibility visibility)
        {
            textblock.Visibility = visibility;
        }

        /// <summary>
        /// Raises Elapsed on a pool thread, which is why every UI change made from a tick goes
        /// through Dispatcher.
        /// </summary>
        private System.Timers.Timer Timer;

        /// <summary>
        /// Only loads the XAML; SerialInterface, SettingsPage, the delegates and Timer stay null,
        /// so OnLoad and refreshing need the other constructor.
        /// </summary>
        public SmartObserverPlus_DataStoragePage()
        {
            InitializeComponent();
        }

        public SmartObserverPlus_DataStoragePage(App_SerialInterface serialInterface, SmartObserverPlus_NewSettingsPage settingsPage)
        {
            InitializeComponent();

            this.SerialInterface = serialInterface;
            this.SettingsPage = settingsPage;

            contentID = new TextBlockContentIDDelegate(TextBlockContentID);
            text = new TextBlockTextDelegate(TextBlockText);
            visibility = new TextBlockVisibilityDelegate(TextBlockVisibility);

            // Ticks every 1000 ms and keeps ticking because of AutoReset; it starts here, but
            // ticks do nothing until OnLoad attaches the handler.
            this.Timer = new System.Timers.Timer(1000);
            this.Timer.AutoReset = true;
            this.Timer.Enabled = true;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            Timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
        }

        private void OnUnload(object sender, RoutedEventArgs e)
        {
            // Removal works with a new delegate because delegates compare equal when target and
            // method match.
            Timer.Elapsed -= new System.Timers.ElapsedEventHandler(OnTimedEvent);
        }

        /// <summary>
        /// Runs on a pool thread once per second while the handler is attached.
        /// </summary>
        private void OnTimedEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            RefreshValues();
        }

        public delegate void CheckCheckBoxDelegate(CheckBox checkbox, bool check);

        /// <summary>
        /// Walks every property marked NotASetting. The "#save_usb:" and "#save_sd:" strings drive
        /// the checkboxes, "#internal_storage:" the timestamps, and the "#usb:" and "#sdcard:"
        /// enums the state titles, which in turn trigger the size and file system refresh.
        /// </summary>
        public void RefreshValues()
        {
            CheckCheckBoxDelegate checkCheckBox = new CheckCheckBoxDelegate(CheckCheckBox);

            foreach (DeviceProperty dP in SettingsPage.Properties)
            {
                if (dP.GetSettingOrDataType() == SettingOrDataType.NotASetting)
                {
                    string identification = dP.GetIdentification();
                    string value = dP.GetValueString();

                    if (dP.GetType() == PropertyType.UserInputString)
                    {
                        switch (identification)
                        {
                            case "#internal_storage:":
                                SetInternalStorageParams(value);
                                break;
                            case "#save_usb:":
                                {
                                    // Kept for the checkbox threads; a value of "1" ticks the box
                                    // and any other value unticks it.
                                    USBDP = dP;
                                    if (dP.GetValueString() == "1")
                                        Dispatcher.BeginInvoke(checkCheckBox, this.checkbox_usb, true);
                                    else
                                        Dispatcher.BeginInvoke(checkCheckBox, this.checkbox_usb, false);
                                    break;
                                }
                            // Same handling as the USB entry, for the SD card checkbox.
                            case "#save_sd:":
                                {
                                    SDcardDP = dP;
                                    if (dP.GetValueString() == "1")
                                        Dispatcher.BeginInvoke(checkCheckBox, this.checkbox_sdCard, true);
                                    else
                                        Dispatcher.BeginInvoke(checkCheckBox, this.checkbox_sdCard, false);
                                    break;
                                }
                        }
                    }

                    if (dP.GetType() == PropertyType.UserInputString && identification == "#internal_storage:")
                    {
                        SetInternalStorageParams(value);
                    }
                    else if (dP.GetType() == PropertyType.UserConfigEnum)
                    {
                        // Maps the enum's current value to one of its possible descriptions for
                        // the state title.
                        if (identification == "#usb:" || identification == "#sdcard:")
                        {
                            string translation = "";
                            string translate = "";
                            dP.TryGetValueDescription(value, out translate);
                            string[] allNames;
                            // If this lookup fails, translation stays empty and SetTitles receives
                            // an empty state text.
                            if (dP.TryGetAllPosibleValuesDescription(value, out allNames))
                            {
                                int number = 0;
                                bool foundValue = false;
                                // Counts the names before the first one equal to the current
                                // description. With names "None","Mounted","Error" and description
                                // "Mounted", number ends at 1 and "Mounted" is used.
                                foreach (string name in allNames)
                                {
                                    if (name == translate)
                                    {
                                        foundValue = true;
                                        continue;
                                    }
                                    if (!foundValue)
                                        number++;
                                }

                                // A description not among the names, such as the empty string left
                                // by a failed lookup, falls back to the first name.
                                if (!foundValue)
                                    number = 0;

                                translation = allNames[number];
                            }

                            SetTitles(dP, translation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. The Checked and Unchecked handlers are removed while IsChecked is
        /// set, so a refresh does not start a thread that sends the value back to the device; the
        /// 100 ms sleep blocks the UI thread each time. Removing before adding keeps the
        /// subscription count unchanged even though this runs every second.
        /// </summary>
        public void CheckCheckBox(CheckBox checkbox, bool check)
        {
            checkbox.Checked -= checkbox_Checked;
            checkbox.Unchecked -= checkbox_Unchecked;
            Thread.Sleep(100);
            if (check)
                checkbox.IsChecked = true;
            else
                checkbox.IsChecked = false;
            checkbox.Checked += checkbox_Checked;
            checkbox.Unchecked += checkbox_Unchecked;
        }


        /// <summary>
        /// Any identification other than "#usb:" goes to the SD card text blocks; the name is
        /// queued before the state, and the state's TextBlockContentID then refreshes that medium's
        /// details.
        /// </summary>
        private void SetTitles(DeviceProperty dP, string value)
        {
            if (dP.GetIdentification() == "#usb:")
            {
                Dispatcher.BeginInvoke(contentID, this.textblock_usb, dP.GetName());
                Dispatcher.BeginInvoke(contentID, this.textblock_usbState, value);
            }
            else
            {
                Dispatcher.BeginInvoke(contentID, this.textblock_sdCard, dP.GetName());
                Dispatcher.BeginInvoke(contentID, this.textblock_sdCardState, value);
            }
        }

        /// <summary>
        /// Runs on the UI thread from TextBlockContentID; it finds the string property with the
        /// given identification and passes its "size,used,filesystem" value on. Both cases make the
        /// same call.
        /// </summary>
        private void SetStorageParams(string identification)
        {
            foreach (DeviceProperty dP in SettingsPage.Properties)
            {
                if (dP.GetType() == PropertyType.UserInputString && dP.GetIdentification() == identification)
                {
                    string value = dP.GetValueString();
                    switch (identification)
                    {
                        case "#usb_flash_info:":
                            {
                                SetExternalStorageParams(identification, value);
                                break;
                            }
                        case "#sdcard_info:":
                            {
                                SetExternalStorageParams(identification, value);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Expects "first,last" Unix seconds; any other number of comma-separated fields leaves the
        /// display and both fields unchanged. The dates are converted on the calling thread and
        /// only the text assignment is queued.
        /// </summary>
        private void SetInternalStorageParams(string value)
        {
            string[] values = value.Split(new string[] { "," }, StringSplitOptions.None);

            if (values.Length == 2)
            {
                Dispatcher.BeginInvoke(text, this.textblock_internalFirstTimestamp, DateFromUnixTimestamp(values[0]));
                Dispatcher.BeginInvoke(text, this.textblock_internalLastTimestamp, DateFromUnixTimestamp(values[1]));
                // An empty field, as before any log is stored, leaves the timestamp unchanged.
                int first, last;
                if (int.TryParse(values[0], out first))
                    FirstTimestamp = first;
                if (int.TryParse(values[1], out last))
                    LastTimestamp = last;
            }
        }

        /// <summary>
        /// Expects "size,used,filesystem". For "2048,1024,FAT32" the USB blocks show "2.05 KB",
        /// "1.02 KB" and "FAT32"; with the "none" flag set, or a field count other than three, all
        /// three show "-". Identifications containing "usb" go to the USB text blocks, all others
        /// to the SD card.
        /// </summary>
        private void SetExternalStorageParams(string identification, string value)
        {
            string[] values = value.Split(new string[] { "," }, StringSplitOptions.None);

            if (values.Length == 3)
            {
                if (identification.Contains("usb"))
                {
                    if (!UsbNone)
                    {
                        Dispatcher.BeginInvoke(text, this.textblock_usbSize, FormatBytes(values[0]));
                        Dispatcher.BeginInvoke(text, this.textblock_usbUsed, FormatBytes(values[1]));
                        Dispatcher.BeginInvoke(text, this.textblock_usbFileSystem, values[2]);
                    }
                    else
                    {
                        Dispatcher.BeginInvoke(text, this.textblock_usbSize, "-");
                        Dispatcher.BeginInvoke(text, this.textblock_usbUsed, "-");
                        Dispatcher.BeginInvoke(text, this.textblock_usbFileSystem, "-");
                    }
                }
                else
                {
                    if (!SdCardNone)
                    {
                        Dispatcher.BeginInvoke(text, this.textblock_sdCardSize, FormatBytes(values[0]));
                        Dispatcher.BeginInvoke(text, this.textblock_sdCardUsed, FormatBytes(values[1]));
                        Dispatcher.BeginInvoke(text, this.textblock_sdCardFileSystem, values[2]);
                    }
                    else
                    {
                        Dispatcher.BeginInvoke(text, this.textblock_sdCardSize, "-");
                        Dispatcher.BeginInvoke(text, this.textblock_sdCardUsed, "-");
                        Dispatcher.BeginInvoke(text, this.textblock_sdCardFileSystem, "-");
                    }
                }
            }
            else
            {
                if (identification.Contains("usb"))
                {
                    Dispatcher.BeginInvoke(text, this.textblock_usbSize, "-");
                    Dispatcher.BeginInvoke(text, this.textblock_usbUsed, "-");
                    Dispatcher.BeginInvoke(text, this.textblock_usbFileSystem, "-");
                }
                else
                {
                    Dispatcher.BeginInvoke(text, this.textblock_sdCardSize, "-");
                    Dispatcher.BeginInvoke(text, this.textblock_sdCardUsed, "-");
                    Dispatcher.BeginInvoke(text, this.textblock_sdCardFileSystem, "-");
                }
            }
        }

        /// <summary>
        /// An empty string gives an empty result; otherwise the seconds are read as a long, so
        /// non-numeric text makes Convert.ToInt64 throw. The UTC time is formatted with the current
        /// culture's default pattern.
        /// </summary>
        public string DateFromUnixTimestamp(string unix)
        {
            string dateFromUnix = "";
            if (unix != "")
            {
                dateFromUnix = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(unix)).UtcDateTime.ToString();
            }

            return dateFromUnix;
        }

        /// <summary>
        /// Formats to at most two decimals with a unit suffix, capped at "TB". Any exception
        /// returns the input followed by "bytes".
        /// </summary>
        private string FormatBytes(string bytes)
        {
            string retBytes = "";
            string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
            double dblSByte = 0;
            int i = 0;

            try
            {
                if (App_RegexFloatMatch.IsFloat(bytes, out dblSByte))
                {
                    // Steps up one suffix while the value is at least 1024, dividing by 1000 each
                    // step: 2048 becomes 2.048 with "KB", and 1000 stays at 1000 with "B".
                    for (i = 0; dblSByte >= 1024 && i < Suffix.Length - 1; i++, dblSByte = dblSByte / 1000)
                        ;
                }
                retBytes = string.Format("{0:0.##} {1}", dblSByte, Suffix[i]);
            }
            catch
            {
                retBytes = bytes + "bytes";
            }

            return retBytes;
        }

        private void button_downloadStorage_Clicked(object sender, RoutedEventArgs e)
        {
            // The range window is opened modeless and is handed this page.
            SmartObserverPlus_SelectDataLogRangeWindow selectDataLogRangeWindow = new SmartObserverPlus_SelectDataLogRangeWindow(this);
            selectDataLogRangeWindow.Show();
        }

        /// <summary>
        /// Reads the data log between two Unix timestamps from the logger and saves it to a file
        /// the user picks. "#get_data_log=start,end" answers "size,checksum"; the data then comes
        /// in base64 blocks of 256 bytes ("#get_data_log_block=offset,length") and must match the
        /// CRC16 checksum before it is saved.
        /// </summary>
        public void DownloadStorage(int startTimestamp, int endTimestamp)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            saveFileDialog.FileName = "datalog_" + startTimestamp + "_" + endTimestamp + ".csv";
            // Cancelling returns before the timer handlers are detached, so polling goes on
            // unchanged.
            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }
            string fileName = saveFileDialog.FileName;

            // Both periodic refreshes are detached so that their polling does not talk over the
            // serial line during the download; bgw_RunWorkerCompleted attaches them again.
            SerialInterface.timer.Elapsed -= new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
            this.Timer.Elapsed -= new System.Timers.ElapsedEventHandler(OnTimedEvent);

            System.ComponentModel.BackgroundWorker bgw = new System.ComponentModel.BackgroundWorker();
            bgw.RunWorkerCompleted += bgw_RunWorkerCompleted;
            // ShowDialog blocks inside OpenProgressBar, so the progress updates and the close
            // queued later are processed within its nested message loop.
            bgw.DoWork += delegate (object s, System.ComponentModel.DoWorkEventArgs e)
            {
                OpenCloseProgressBarDelegate method = new OpenCloseProgressBarDelegate(OpenProgressBar);
                UpdateProgressBarDelegate update = new UpdateProgressBarDelegate(UpdateProgressBar);
                // Both calls use the default Normal priority, so the dispatcher runs
                // OpenProgressBar first and ProgressBar exists before the first update.
                Dispatcher.BeginInvoke(method);
                Dispatcher.BeginInvoke(update, App_LocalizationProvider.GetLocalizedString("t_starting_download") + "...", (double)0, (double)10);

                // A non-null result means success; every failure path below resets it to null,
                // which bgw_RunWorkerCompleted reports as a failed download.
                e.Result = fileName;

                string cmd = "#get_data_log=" + startTimestamp + "," + endTimestamp + "\r\n";
                string resp = "#get_data_log: ";
                SerialInterface.SendRS232Command(cmd, resp, 1);
                string reply = SerialInterface.GetRS232Response(resp, 5000);
                string[] items = reply.Split(new[] { "," }, StringSplitOptions.None);
                // A reply of "600,4660" gives size 600. A size of 0 skips the block loop and
                // checks the checksum of an empty array.
                if (reply == "#no_response" || items.Length != 2 || !int.TryParse(items[0].Trim(), out int size))
                {
                    e.Result = null;
                    return;
                }

                int blockSize = 256;
                int blocks = size / blockSize;
                int remainder = size % blockSize;
                // For size 600: blocks 2, remainder 88, maxBlocks 3, so the requests are 256 bytes
                // at offset 0, 256 at 256 and 88 at 512.
                int maxBlocks = remainder != 0 ? blocks + 1 : blocks;

                byte[] data = new byte[size];
                int offset = 0;
                for (int blockIndex = 0; blockIndex < maxBlocks; blockIndex++)
                {
                    int length = blockIndex < blocks ? blockSize : remainder;
                    Dispatcher.BeginInvoke(update, App_LocalizationProvider.GetLocalizedString("t_downloading_storage") + "...", (double)blockIndex, (double)maxBlocks);

                    // Each block gets two attempts.
                    string block = "";
                    for (int tries = 2; block.Length == 0 && tries > 0; tries--)
                    {
                        // The loop stops as soon as a non-empty reply arrives, so a second request
                        // is made only after an empty one.
                        block = SmartObserverPlus_CborBlocks.GetBlock(SerialInterface, "#get_data_log_block", offset, length);
                    }
                    byte[] rawData;
                    try
                    {
                        // Spaces are removed before decoding; text that is not valid base64
                        // becomes an empty array and fails the length check below.
                        rawData = Convert.FromBase64String(block.Replace(" ", ""));
                    }
                    catch (FormatException)
                    {
                        rawData = new byte[0];
                    }
                    // A block that is missing or decodes to any length other than the one
                    // requested aborts the whole download, and nothing is written.
                    if (block.Length == 0 || rawData.Length != length)
                    {
                        e.Result = null;
                        return;
                    }
                    Array.Copy(rawData, 0, data, offset, length);
                    offset += length;
                }
                Dispatcher.BeginInvoke(update, App_LocalizationProvider.GetLocalizedString("t_downloading_storage") + "...", (double)maxBlocks, (double)maxBlocks);

                // The checksum is checked over the whole assembled buffer, only after every block
                // has arrived; a mismatch or an unparsable checksum means no file is written.
                if (!ushort.TryParse(items[1].Trim(), out ushort checksum) || App_Crc16_FirmRevD.ComputeChecksum(data) != checksum)
                {
                    e.Result = null;
                    return;
                }

                try
                {
                    // Creates the file or overwrites an existing one; any write error turns the
                    // result into a failure.
                    System.IO.File.WriteAllBytes(fileName, data);
                }
                catch (Exception)
                {
                    e.Result = null;
                }
            };
            // Returns at once; the download and the timer reattachment happen later on the worker
            // and in bgw_RunWorkerCompleted.
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Queues the progress window's close ahead of the message, so the dispatcher closes it
        /// before the message is shown. The timer handlers are attached again whether the download
        /// succeeded or failed.
        /// </summary>
        void bgw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            OpenCloseProgressBarDelegate method = new OpenCloseProgressBarDelegate(CloseProgressBar);
            Dispatcher.BeginInvoke(method);

            string fileName = e.Result as string;
            string message = fileName != null
                ? App_LocalizationProvider.GetLocalizedString("t_storage_downloaded") + " " + fileName
                : App_LocalizationProvider.GetLocalizedString("t_download_storage_fail");
            // The main window is blurred while the message is shown, then cleared and reactivated
            // once Show returns.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", message, App_MessageBoxWindow.MessageBoxButton.OK);
                mw.Effect = null;
                mw.Activate();
            }));

            SerialInterface.timer.Elapsed += new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
            this.Timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
        }

        /// <summary>
        /// Each toggle starts a new thread; any sender other than checkbox_usb is treated as the SD
        /// card box.
        /// </summary>
        private void checkbox_Checked(object sender, RoutedEventArgs e)
        {
            if ((CheckBox)sender == checkbox_usb)
            {
                SendParam = new Thread(() => SendNewParameter("1", USBDP));
                SendParam.Start();
            }
            else
            {
                SendParam = new Thread(() => SendNewParameter("1", SDcardDP));
                SendParam.Start();
            }
        }
        private void checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            if ((CheckBox)sender == checkbox_usb)
            {
                SendParam = new Thread(() => SendNewParameter("0", USBDP));
                SendParam.Start();
            }
            else
            {
                SendParam = new Thread(() => SendNewParameter("0", SDcardDP));
                SendParam.Start();
            }
        }

        /// <summary>
        /// Under the lock, keeps both timer handlers detached for the 100 ms wait, the send and the
        /// 1.5 s that follow, so polling resumes only after the new value has been sent.
        /// </summary>
        private void SendNewParameter(string param, DeviceProperty dP)
        {
            lock (SendParamLock)
            {
                SerialInterface.timer.Elapsed -= new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
                this.Timer.Elapsed -= new System.Timers.ElapsedEventHandler(OnTimedEvent);
                Thread.Sleep(100);
                SettingsPage.SendNewParameter(param, dP);
                Thread.Sleep(1500);
                SerialInterface.timer.Elapsed += new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);
                this.Timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            }
        }
    }
}
