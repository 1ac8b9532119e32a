/*
 * Polls a device over a shared serial port for its status report, decodes it and shows it in a
 * text box, and can append each shown report to a text file. A timer tick starts a background
 * thread that detaches the serial interface's own timer and receive handler, asks for the report
 * length, fetches the report in 256-byte base64 blocks, joins and decodes them from CBOR, and then
 * re-attaches those handlers. The decoded config is rendered by queuing text updates onto the UI
 * dispatcher. The last queued update writes the finished text to the record file when recording is
 * on. The record button first creates the file, then switches between pausing and resuming.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.Windows.Threading;

using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Timers;

using Newtonsoft.Json;


namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SmartObserverPlus_StatusReportPage.xaml
    /// </summary>
    public partial class SmartObserverPlus_StatusReportPage : Page
    {
        /// <summary>
        /// Only the second constructor sets this. While it is null, OnTimedEvent returns at once,
        /// so no fetch runs.
        /// </summary>
        private App_SerialInterface SerialInterface;
        private System.Timers.Timer timer;
        /// <summary>
        /// GetConfig sets this when the device reports a length of zero. FillTextBox reads it and
        /// clears it to choose between "No status to report." and "Failed to get status."
        /// </summary>
        private bool NoStatus;
        /// <summary>
        /// Holds the application's dispatcher. FillTextBox runs on the background fetch thread, and
        /// it uses this dispatcher to queue every text box update onto the UI thread.
        /// </summary>
        private Dispatcher Dispatcher;
        
        public delegate void TextBoxTextDelegate(TextBox textbox, string text);
        /// <summary>
        /// Dispatcher.BeginInvoke takes a Delegate, so each UI action is kept in a typed delegate
        /// field. This one replaces the text box content, and AppendText adds to it.
        /// </summary>
        private TextBoxTextDelegate Text;
        private void TextBoxText(TextBox textbox, string text)
        {
            textbox.Text = text;
        }

        public delegate void TextBoxAppendTextDelegate(TextBox textbox, string text);
        private TextBoxAppendTextDelegate AppendText;
        private void TextBoxAppendText(TextBox textbox, string text)
        {
            textbox.Text += text;
        }

        public delegate void RecordStatusDelegate(TextBox textbox);
        /// <summary>
        /// Queued after the report text so it runs once the text box holds the whole report.
        /// </summary>
        private RecordStatusDelegate Record;
        private FileInfo SaveFileInfo;
        /// <summary>
        /// Opened by the record button with AutoFlush on. It stays null until a file has been
        /// chosen, and RecordStatus then does nothing.
        /// </summary>
        private StreamWriter SaveFile;
        /// <summary>
        /// The thread of the current fetch. It is checked so that ticks never start a second fetch
        /// while one is alive, and OnUnload waits on it.
        /// </summary>
        private Thread StatusThread;
        
        /// <summary>
        /// Init means no file is open yet. After a file is created, the state toggles between
        /// Recording and NotRecording.
        /// </summary>
        public enum ButtonRecordStatus
        {
            Init,
            Recording,
            NotRecording
        }
        private ButtonRecordStatus ButtonRecord;
        /// <summary>
        /// Runs on the UI thread through the dispatcher. It writes the text box content to the
        /// file, followed by a separator that carries the current local time, but only while a file
        /// is open and the state is Recording.
        /// </summary>
        private void RecordStatus(TextBox textbox)
        {
            if (SaveFile != null)
            {
                if (ButtonRecord == ButtonRecordStatus.Recording)
                {
                    try
                    {
                        DateTime now = DateTime.Now;
                        SaveFile.Write(textbox.Text);
                        SaveFile.WriteLine("\n-------------" + now.ToString() + "-------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------\n");
                    }
                    catch (Exception ex)
                    {
                        // A write failure is shown in the app's message box, with the main window
                        // blurred while the box is open and unblurred afterwards.
                        App_MainWindow wnd = (App_MainWindow)System.Windows.Application.Current.MainWindow;
                        wnd.Effect = new BlurEffect();

                        App_MessageBoxWindow.Show("", ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);

                        wnd.Effect = null;
                    }
                }
            }
        }
        

        /// <summary>
        /// Holds the last decoded report. GetConfig assigns it directly, and it is null after a
        /// failed fetch.
        /// </summary>
        private SmartObserverPlus_StatusReportConfig Config = new SmartObserverPlus_StatusReportConfig();

        /// <summary>
        /// SerialInterface is never assigned here, so Config becomes null and FillTextBox queues
        /// "Failed to get status." straight away.
        /// </summary>
        public SmartObserverPlus_StatusReportPage()
        {
            InitializeComponent();

            // Without a serial interface nothing is fetched, here or on the 5-second ticks.
            timer = new System.Timers.Timer(5000);
            timer.AutoReset = true;
            timer.Enabled = true;
            timer.Elapsed += OnTimedEvent;

            Dispatcher = System.Windows.Application.Current.Dispatcher;
            Text = TextBoxText;
            AppendText = TextBoxAppendText;
            Record = RecordStatus;

            Config = SerialInterface != null ? GetConfig() : null;
            FillTextBox(Config);
        }

        /// <summary>
        /// Get status report
        /// </summary>
        /// 
        public SmartObserverPlus_StatusReportPage(App_SerialInterface serialInterface)
        {
            InitializeComponent();

            this.SerialInterface = serialInterface;

            Dispatcher = System.Windows.Application.Current.Dispatcher;
            Text = TextBoxText;
            AppendText = TextBoxAppendText;
            Record = RecordStatus;

            // This timer's Elapsed handler is attached only in OnLoad, so ticks do nothing until
            // the page has loaded.
            timer = new System.Timers.Timer(10000);
            timer.AutoReset = true;
            timer.Enabled = true;
        }

        /// <summary>
        /// Blocking fetch that runs on the background thread. It returns null on an ERROR reply, a
        /// timeout, a malformed header, a zero length or a block that cannot be read or decoded. It
        /// leaves the serial interface's handlers detached, because GetStatusReport re-attaches
        /// them whatever the result.
        /// </summary>
        private SmartObserverPlus_StatusReportConfig GetConfig()
        {
            // disable timers and events
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            // The page reads the port directly while polling, so the serial interface's own timer
            // and receive handler are detached here and re-attached only after the fetch,
            // in GetStatusReport, which OnUnload waits for.
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;

            // get status length
            string cmdStr = "#get_status\r\n";
            string response = "";
            // Up to 50 polls of 100 ms each, so the header reply is awaited for about five
            // seconds.
            int count = 50;

            // Stale bytes are dropped before sending so that an earlier reply cannot satisfy the
            // "#get_status:" match.
            SerialInterface.SerialPort.DiscardInBuffer();
            SerialInterface.SerialPort.Write(cmdStr);

            while ((!response.Contains("#get_status:")) && (count > 0))
            {
                response += SerialInterface.SerialPort.ReadExisting();
                Thread.Sleep(100);
                count--;

                // The check runs after each read, so an ERROR reply ends the wait early with null.
                if (response.Contains("ERROR"))
                {
                    return null;
                }
            }

            if (count == 0)
            {
                return null;
            }

            response += SerialInterface.SerialPort.ReadExisting();
            // For a reply such as "#get_status: 600,<digest>\r\n", the text between the tag and
            // the line end is "600,<digest>". If no line end has arrived yet, the text runs to the
            // end of the buffer.
            var startIndex = response.IndexOf("#get_status: ") + "#get_status: ".Length;
            var endIndex = response.IndexOf("\r\n", startIndex);

            if (endIndex == -1)
            {
                endIndex = response.Length;
            }

            // Exactly two comma-separated fields are required: the total byte length and a second
            // value. Any other count gives null.
            string[] status = response.Substring(startIndex, endIndex - startIndex).Split(new string[] { "," }, StringSplitOptions.None);

            if (status.Length != 2)
            {
                return null;
            }

            int length = Convert.ToInt32(status[0]);

            // A zero length is a valid "nothing to report" answer and is kept apart from failure
            // through NoStatus.
            if (length == 0)
            {
                NoStatus = true;
                return null;
            }

            string digest = status[1];
            // The report is requested in full blocks of 256 bytes, then one short block if needed.
            // For example, a length of 600 gives 2 full blocks at offsets 0 and 256, plus a
            // remainder of 88 bytes at offset 512.
            int size = 0x100;
            int blocks = length / size;
            int remainderSize = length % size;
            int totalBlocks = blocks;

            if (remainderSize != 0)
            {
                totalBlocks++;
            }

            string block = "";
            int offset = 0;
            int tryCount;

            List<byte[]> list = new List<byte[]>();

            // Each block gets at most two requests. GetBlock returns an empty string on timeout,
            // and that is what triggers the retry.
            tryCount = 2;

            for (int b = 0; b < blocks; b++)
            {
                while ((block.Length == 0) && (tryCount > 0))
                {
                    block = GetBlock("#get_status_block", offset, size);
                    tryCount--;
                }

                if (block.Length == 0)
                {
                    return null;
                }

                // GetBlock's text starts at the space after the reply tag, so at least that
                // leading space has to be removed before base64 decoding.
                if (block.Contains(" "))
                {
                    block = block.Replace(" ", "");
                }

                byte[] blockdata;

                try
                {
                    blockdata = Convert.FromBase64String(block);
                }
                catch
                {
                    return null;
                }

                list.Add(blockdata);

                // Resetting the block and the retry count is what makes the while loop request the
                // next block. Otherwise the non-empty block would skip the request.
                block = "";
                tryCount = 2;
                offset += size;
            }

            // The final partial block follows the same retry, strip and decode steps, using the
            // remainder as its size.
            if (remainderSize != 0)
            {
                block = "";
                tryCount = 2;

                while ((block.Length == 0) && (tryCount > 0))
                {
                    block = GetBlock("#get_status_block", offset, remainderSize);
                    tryCount--;
                }

                if (block.Length == 0)
                {
                    return null;
                }

                if (block.Contains(" "))
                {
                    block = block.Replace(" ", "");
                }

                byte[] blockdata;

                try
                {
                    blockdata = Convert.FromBase64String(block);
                }
                catch
                {
                    return null;
                }

                list.Add(blockdata);
            }
            
            // The decoded blocks are joined in request order into one buffer, whose size is the
            // sum of the decoded lengths rather than the announced length.
            int totalLength = 0;

            for(int i = 0; i < list.Count; i++)
            {
                byte[] bytes = (byte[])list[i];
                totalLength += bytes.Length;
            }

            byte[] contents = new byte[totalLength];
            int startpoint = 0;

            for (int i = 0; i < list.Count; i++)
            {
                byte[] bytes = (byte[])list[i];

                Array.Copy(bytes, 0, contents, startpoint, bytes.Length);

                startpoint += bytes.Length;
            }

            // Stores the decoded report in the Config field as well as returning it.
            return Config = SmartObserverPlus_StatusReportConfig.FromCBOR(contents);
        }

        /// <summary>
        /// Thread body for one tick. It fetches and renders the report, then restores the serial
        /// interface's timer handler and receive handler, which GetConfig detached. It does this
        /// even when the fetch failed.
        /// </summary>
        private void GetStatusReport()
        {
            Config = GetConfig();
            FillTextBox(Config);

            // enable timers and events
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
        }

        /// <summary>
        /// Sends one block request and polls until the reply holds both the "&lt;cmd&gt;: " tag and
        /// a line end. It returns the text from the first space up to that line end, or an empty
        /// string after about ten seconds (400 polls of 25 ms).
        /// </summary>
        private string GetBlock(string cmdString, int offset, int size)
        {
            string block = "";
            string response = "";
            // For example, the second full block is requested as "#get_status_block=256,256\r\n".
            string getStr = cmdString + "=" + offset.ToString() + "," + size.ToString() + "\r\n";
            string match = cmdString + ": ";
            int count = 400;

            bool containsMatch;
            bool containsEOL;

            // Clearing the input first keeps a late reply to an earlier request from being taken
            // as this block.
            SerialInterface.SerialPort.DiscardInBuffer();
            SerialInterface.SerialPort.Write(getStr);

            containsMatch = response.Contains(match);
            containsEOL = response.Contains("\r\n");

            while ((!(containsMatch && containsEOL)) && (count > 0))
            {
                try
                {
                    response += SerialInterface.SerialPort.ReadExisting();
                }
                catch 
                {
                    System.Windows.MessageBox.Show("read timeout");
                }

                containsMatch = response.Contains(match);
                containsEOL = response.Contains("\r\n");
                count--;
                Thread.Sleep(25);
            }

            // The loop ran out of polls, and the empty result tells GetConfig to retry or give up.
            if (count == 0)
            {
                block = "";
            }
            else
            {
                // The start is the first space in the reply, which follows the tag. The returned
                // text therefore keeps that space, and the caller strips it.
                var startIndex = response.IndexOf(" ");
                var endIndex = response.IndexOf("\r\n", startIndex);

                if (endIndex == -1)
                {
                    endIndex = response.Length;
                }

                block = response.Substring(startIndex, endIndex - startIndex);
            }

            return block;
        }

        /// <summary>
        /// Shows a "getting status" text until the first fetch finishes, and only from here does
        /// this page's timer start triggering fetches.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            textbox_status.Text = App_LocalizationProvider.GetLocalizedString("t_getting_status_report");

            timer.Elapsed += OnTimedEvent;
        }

        /// <summary>
        /// Detaches the tick handler first, so no new fetch can start while the page waits for a
        /// running one.
        /// </summary>
        private void OnUnload(object sender, RoutedEventArgs e)
        {
            timer.Elapsed -= OnTimedEvent;

            // If a fetch is still running, it is let finish (threads cannot be aborted on this
            // runtime); GetStatusReport then re-attaches the serial interface's handlers itself.
            if (StatusThread != null && StatusThread.IsAlive)
            {
                StatusThread.Join();

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Each tick starts a new thread, unless a fetch is still running, so the blocking serial
        /// reads and sleeps stay off the UI thread.
        /// </summary>
        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            if (SerialInterface == null || (StatusThread != null && StatusThread.IsAlive))
            {
                return;
            }

            // Each fetch gets its own thread, which keeps the blocking serial reads and sleeps off
            // both the timer's pool thread and the UI thread.
            StatusThread = new System.Threading.Thread(() =>
            {
                GetStatusReport();
            });

            StatusThread.Start();
        }

        /// <summary>
        /// Called on the fetch thread. Every text change is queued through BeginInvoke, and the
        /// queued calls run on the UI thread in the order they were queued. The first call replaces
        /// the old text, and all later ones append, so one report is built up section by section.
        /// </summary>
        private void FillTextBox(SmartObserverPlus_StatusReportConfig config)
        {
            if (config != null)
            {
                // Sections are Internal status, Instruments (each instrument, then each
                // measurement, then each measurement status), Data connection and Other.
                Dispatcher.BeginInvoke(Text, textbox_status, "Internal status:\n\n");

                for (int i = 0; i < config.Internal.Count; i++)
                {
                    InternalStatus status = (InternalStatus)config.Internal[i];
                    Dispatcher.BeginInvoke(AppendText, textbox_status, "\t" + status.MsrName + " " + status.MsrValue + "\n");
                }
                
                Dispatcher.BeginInvoke(AppendText, textbox_status, "\n\n");
                Dispatcher.BeginInvoke(AppendText, textbox_status, "Instruments:\n\n");

                for (int i = 0; i < config.Instruments.Count; i++)
                {
                    Instrument instrument = (Instrument)config.Instruments[i];
                    Dispatcher.BeginInvoke(AppendText, textbox_status, "\t" + instrument.Name + ":\n");

                    for (int ii = 0; ii < instrument.Measurements.Count; ii++)
                    {
                        Measurement measurement = (Measurement)instrument.Measurements[ii];
                        Dispatcher.BeginInvoke(AppendText, textbox_status, "\t\t" + ((Measurement)measurement).MsrName + ":\n");

                        for (int iii = 0; iii < measurement.MsrStatuses.Count; iii++)
                        {
                            MeasurementStatus msrstatus = (MeasurementStatus)measurement.MsrStatuses[iii];
                            Dispatcher.BeginInvoke(AppendText, textbox_status, "\t\t\t" + DateFromUnixTimestamp(msrstatus.Timestamp.ToString()) + " " + GetResultFromCode(msrstatus.ResultCode) + " " + msrstatus.Result + "\n");
                        }
                    }

                    Dispatcher.BeginInvoke(AppendText, textbox_status, "\n");
                }

                // With no instruments, an extra blank line is added, keeping roughly the same
                // spacing before the next section.
                if (config.Instruments.Count == 0)
                {
                    Dispatcher.BeginInvoke(AppendText, textbox_status, "\n");
                }

                Dispatcher.BeginInvoke(AppendText, textbox_status, "\n");
                Dispatcher.BeginInvoke(AppendText, textbox_status, "Data connection:\n\n");

                for (int i = 0; i < config.DataConnection.Count; i++)
                {
                    DataConnectionStatus dcstatus = (DataConnectionStatus)config.DataConnection[i];

                    // Plain connection entries are shown as they are. An entry that begins with
                    // the modem report prefix carries JSON after that prefix, and it is shown
                    // formatted only if every string field in it is filled.
                    if (!dcstatus.Status.StartsWith("Modem full report: "))
                    {
                        Dispatcher.BeginInvoke(AppendText, textbox_status, "\t" + DateFromUnixTimestamp(dcstatus.Timestamp.ToString()) + " " + dcstatus.Status + "\n");
                    }
                    else
                    {
                        // The element at index 1 is the text after the first occurrence of the
                        // prefix, which is the JSON body.
                        string dcjson = dcstatus.Status.Split(new string[] { "Modem full report: " }, StringSplitOptions.None)[1];
                        ModemFullReport report = JsonConvert.DeserializeObject<ModemFullReport>(dcjson);

                        // A modem report with an empty or missing text field is not shown at all.
                        if (IsModemReportFull(report))
                        {
                            string formatted = GetFormattedModemReport(report);
                            Dispatcher.BeginInvoke(AppendText, textbox_status, "\t" + DateFromUnixTimestamp(dcstatus.Timestamp.ToString()) + " " + formatted + "\n");
                        }
                    }
                }

                Dispatcher.BeginInvoke(AppendText, textbox_status, "\n\n");
                Dispatcher.BeginInvoke(AppendText, textbox_status, "Other:\n\n");

                for (int i = 0; i < config.Other.Count; i++)
                {
                    OtherStatus ostatus = (OtherStatus)config.Other[i];

                    Dispatcher.BeginInvoke(AppendText, textbox_status, "\t" + DateFromUnixTimestamp(ostatus.Timestamp.ToString()) + " " + ostatus.Status + "\n");
                }

                // Queued last so that RecordStatus writes the complete report, not a partly built
                // one.
                if (Record != null)
                {
                    Dispatcher.BeginInvoke(Record, textbox_status);
                }
            }
            else
            {
                // Both outcomes replace the old report text with a single message, and that
                // message is recorded too when recording is on.
                if (NoStatus)
                {
                    Dispatcher.BeginInvoke(Text, textbox_status, "No status to report.");
                    NoStatus = false;

                    if (Record != null)
                    {
                        Dispatcher.BeginInvoke(Record, textbox_status);
                    }
                }
                else
                {
                    Dispatcher.BeginInvoke(Text, textbox_status, "Failed to get status.");
                    
                    if (Record != null)
                    {
                        Dispatcher.BeginInvoke(Record, textbox_status);
                    }
                }
            }
        }

        /// <summary>
        /// An empty string gives an empty date. Any other value is parsed as seconds since the Unix
        /// epoch and shown as UTC clock time in the current culture's format.
        /// </summary>
        private string DateFromUnixTimestamp(string unix)
        {
            string dte = "";

            if (unix != "")
            {
                dte = (DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(unix))).DateTime.ToString();
            }

            return dte;
        }

        /// <summary>
        /// Only codes 0 and 1 have text, and any other code is shown as an empty string.
        /// </summary>
        private string GetResultFromCode(int code)
        {
            string str = "";

            switch (code)
            {
                case 0:
                    {
                        str = "Modbus Exception";
                        break;
                    }
                case 1:
                    {
                        str = "Success";
                        break;
                    }
            }

            return str;
        }

        private bool IsModemReportFull(ModemFullReport report)
        {
            bool fullreport = true;

            // A string property that is empty or missing makes the report count as not full.
            foreach (System.Reflection.PropertyInfo p in typeof(ModemFullReport).GetProperties())
            {
                // Convert.ToString turns a null value into an empty string, so a string property
                // missing from the JSON fails this check just as an empty one does.
                if ((p.PropertyType == typeof(string)) && Convert.ToString((((ModemFullReport)report).GetType().GetProperty(p.Name)).GetValue(report)) == "")
                {
                    fullreport = false;
                    break;
                }
                else if (p.PropertyType == typeof(Int32))
                {
                    Int32? num = Convert.ToInt32((((ModemFullReport)report).GetType().GetProperty(p.Name)).GetValue(report));

                    if (num == null)
                    {
                        fullreport = false;
                        break;
                    }
                }
            }

            return fullreport;
        }

        /// <summary>
        /// Lays the modem fields out one per line, indented under the timestamped entry, with
        /// single quotes removed from text fields. The Replace calls need those fields to be
        /// non-null, which IsModemReportFull has already checked.
        /// </summary>
        private string GetFormattedModemReport(ModemFullReport report)
        {
            string formatted = "Modem full report: \n" +
                "\t\t\t\t\t\t\tmodem_name: " + ((ModemFullReport)report).modem_name.Replace("'", "") + "\n" +
                "\t\t\t\t\t\t\ttac: " + ((ModemFullReport)report).tac + "\n" +
                "\t\t\t\t\t\t\tmcc: " + ((ModemFullReport)report).mcc + "\n" +
                "\t\t\t\t\t\t\tmodem_status: " + ((ModemFullReport)report).modem_status.Replace("'", "") + "\n" +
                "\t\t\t\t\t\t\tmnc: " + ((ModemFullReport)report).mnc + "\n" +
                "\t\t\t\t\t\t\tnetwork_type: " + ((ModemFullReport)report).network_type.Replace("'", "") + "\n" +
                "\t\t\t\t\t\t\ts_cell_id: " + ((ModemFullReport)report).s_cell_id + "\n" +
                "\t\t\t\t\t\t\tp_cell_id: " + ((ModemFullReport)report).p_cell_id + "\n" +
                "\t\t\t\t\t\t\timsi: " + ((ModemFullReport)report).imsi.Replace("'", "") + "\n" +
                "\t\t\t\t\t\t\tip_address: " + ((ModemFullReport)report).ip_address.Replace("'", "") + "\n" +
                "\t\t\t\t\t\t\tchannel_name: " + ((ModemFullReport)report).channel_name.Replace("'", "") + "\n" +
                "\t\t\t\t\t\t\trssi: " + ((ModemFullReport)report).rssi + "\n" +
                "\t\t\t\t\t\t\timei: " + ((ModemFullReport)report).imei.Replace("'", "") + "\n" +
                "\t\t\t\t\t\t\tnetwork_status: " + ((ModemFullReport)report).network_status.Replace("'", "") + "\n" +
                "\t\t\t\t\t\t\tnetwork_mode: " + ((ModemFullReport)report).network_mode.Replace("'", "") + "\n";

            return formatted;
        }

        /// <summary>
        /// First click: choose and create a record file, then start recording. Later clicks switch
        /// between stopping and resuming writes to that same file.
        /// </summary>
        private void button_recordStatus_Clicked(object sender, RoutedEventArgs e)
        {
            App_MainWindow wnd = (App_MainWindow)System.Windows.Application.Current.MainWindow;

            if (ButtonRecord == ButtonRecordStatus.Init)
            {
                //create file
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";

                bool? result = dlg.ShowDialog();

                if (result == true)  // Test result
                {
                    // The chosen path is split and rejoined, which gives the same file location.
                    String file = System.IO.Path.GetFileName(dlg.FileName);
                    String dir = System.IO.Path.GetDirectoryName(dlg.FileName);
                    String path = dir + "\\" + file;

                    SaveFileInfo = new FileInfo(path);

                    // An existing file is deleted so each recording starts empty. If the deletion
                    // fails, a message is shown and the state stays Init, so the next click opens
                    // the dialog again.
                    if (SaveFileInfo.Exists)
                    {
                        try
                        {
                            SaveFileInfo.Delete();
                        }
                        catch
                        {
                            wnd.Effect = new BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_the_file") + " " + file + " " + App_LocalizationProvider.GetLocalizedString("t_is_in_use_restart"));
                            wnd.Effect = null;
                            return;
                        }
                    }

                    // AutoFlush pushes each report to disk as it is written.
                    SaveFile = SaveFileInfo.CreateText();
                    SaveFile.AutoFlush = true;

                    ButtonRecord = ButtonRecordStatus.Recording;

                    App_LocalizationProvider.SetContentID(button_recordStatus, "t_stop_recording_data");
                    
                    // Records the text box content at once, so the report already on screen is the
                    // first entry in the file.
                    Dispatcher.BeginInvoke(Record, textbox_status);
                }
            }
            else
            {
                // After Init, only the two states alternate, and the open file is kept for the
                // life of the page.
                if (ButtonRecord == ButtonRecordStatus.Recording)
                {
                    ButtonRecord = ButtonRecordStatus.NotRecording;

                    App_LocalizationProvider.SetContentID(button_recordStatus, "t_resume_recording_data");
                }
                else if (ButtonRecord == ButtonRecordStatus.NotRecording)
                {
                    ButtonRecord = ButtonRecordStatus.Recording;

                    App_LocalizationProvider.SetContentID(button_recordStatus, "t_stop_recording_data");
                }
            }
        }

    }
}
