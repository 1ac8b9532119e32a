/*
 * Transfers a Python script between the application and a device over a serial link, in either
 * direction, while a modal progress dialog is shown. DownloadScript and UploadScript each store
 * the serial interface and page, detach the interface's timer handler, and run the transfer on a
 * BackgroundWorker that posts progress updates to the WPF dispatcher. A download asks for the
 * script size, pulls 256-byte blocks as Base64 text, joins them and decodes them as UTF-8. An
 * upload sends 2000-byte Base64 blocks and then a done command carrying the total length and a
 * CRC16 checksum. The matching completion handler closes the dialog, fills the page, shows a
 * message and reattaches the timer handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Xml.Serialization;
using System.Windows.Threading;

namespace TalveVio
{
    /// <summary>
    /// Holds the state of one transfer in fields that the worker writes and the completion handler
    /// reads, so a second transfer started on the same instance before the first completes would
    /// overwrite them.
    /// </summary>
    class SmartObserverPlus_CustomPythonScript
    {
        /// <summary>
        /// Set by each entry method; the completion handlers use it again to reattach the timer
        /// handler.
        /// </summary>
        private App_SerialInterface SerialInterface;
        private SmartObserverPlus_CustomScriptPage CustomScriptPage;
        private App_BytesTransferredProgressBar ProgressBar;
        /// <summary>
        /// Main window, blurred while the progress dialog opens and unblurred and reactivated in
        /// ShowMessage.
        /// </summary>
        private App_MainWindow mw;
        /// <summary>
        /// Only chooses between the "upload" and "clear" wording in the upload progress texts and
        /// result messages.
        /// </summary>
        private bool IsScriptEmpty;

        /// <summary>
        /// Diagnostic text written by a failing worker; the download completion handler compares it
        /// with "#get_script: ERROR" to tell "no script on device" apart from other failures.
        /// </summary>
        private string UpdateFailed = "";
        /// <summary>
        /// After a download, the decoded script text; during an upload, the UTF-8 text of the bytes
        /// being sent, copied into the page only on success.
        /// </summary>
        private string Script = "";

        /// <summary>
        /// Delegate types that let these instance methods be queued from the worker thread with
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void OpenCloseProgressBarDelegate();
        public delegate void ShowMessageDelegate(string text);
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);

        /// <summary>
        /// Creates a fresh dialog each time, so CloseProgressBar closes the most recent one;
        /// ShowDialog runs a nested message loop, so updates queued afterwards are still processed
        /// while it is open.
        /// </summary>
        public void OpenProgressBar()
        {
            ProgressBar = new App_BytesTransferredProgressBar();
            mw.Effect = new BlurEffect();
            ProgressBar.ShowDialog();
        }

        public void CloseProgressBar()
        {
            ProgressBar.Close();
        }

        /// <summary>
        /// Maximum is assigned before Value because a WPF ProgressBar clamps Value to the current
        /// range, so the reverse order could cut the value to the old maximum.
        /// </summary>
        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            ProgressBar.progressBar_bytes.Maximum = maxValue;
            ProgressBar.progressBar_bytes.Value = currentValue;
            ProgressBar.textblock_percent.Text = text;
        }

        /// <summary>
        /// The only place the blur set in OpenProgressBar is cleared, so every transfer path has to
        /// end with this call.
        /// </summary>
        public void ShowMessage(string text)
        {
            App_MessageBoxWindow.Show("", text, App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            mw.Activate();
        }

        public void DownloadScript(App_SerialInterface serialInterface, SmartObserverPlus_CustomScriptPage customScriptPage)
        {
            SerialInterface = serialInterface;
            CustomScriptPage = customScriptPage;

            // Needed so OpenProgressBar can blur the main window.
            mw = (App_MainWindow)Application.Current.MainWindow;

            // Cleared first so a zero-byte reply leaves Script empty and the completion handler
            // shows the "no script" text.
            Script = "";

            // Removed for the duration of the transfer; both completion handlers add it back, so
            // each started transfer removes and restores it exactly once.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;

            BackgroundWorker bgw_GetScript = new BackgroundWorker();
            bgw_GetScript.RunWorkerCompleted += bgw_GetRunWorkerCompleted;
            bgw_GetScript.DoWork += (s, args) =>
            {
                OpenCloseProgressBarDelegate OpenProgressBarDelegate = this.OpenProgressBar;
                UpdateProgressDelegate UpdateProgressbarDelegate = this.UpdateProgressbar;
                Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;

                // Both calls are queued in order, so the dialog exists before the first update (0
                // of 10) reaches it.
                dispatcher.BeginInvoke(OpenProgressBarDelegate);
                dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_preparing_to_load_script"), 0, 10);
                string command = "#get_script\r\n";
                string replymatch = "#get_script:";
                SerialInterface.SendRS232Command(command, replymatch, 1);
                string sbyte_str = SerialInterface.GetRS232Response(replymatch, 5000);

                // Any reply containing "ERROR", or "#no_response", fails the download; only a
                // reply of exactly "ERROR" gets the marker that the completion handler shows as
                // "no script on device".
                if (sbyte_str.Contains("ERROR") || sbyte_str == "#no_response")
                {
                    if (sbyte_str == "ERROR")
                    {
                        UpdateFailed = "#get_script: ERROR";
                    }
                    else
                    {
                        UpdateFailed = "#get_script failed";
                    }
                    args.Result = false;
                    return;
                }

                // The reply must split into exactly three comma-separated fields, the second being
                // the byte count; a non-numeric count makes Convert.ToInt32 throw, which the
                // worker reports through e.Error and the completion handler treats as failure.
                string[] strArr = sbyte_str.Split(new[] { "," }, StringSplitOptions.None);
                if (strArr.Length != 3)
                {
                    args.Result = false;
                    return;
                }

                string code = strArr[0];
                int numberOfBytes = Convert.ToInt32(strArr[1]);

                // A size of zero counts as success with Script still empty.
                if (numberOfBytes == 0)
                {
                    args.Result = true;
                    return;
                }

                string numberOfBytesString = strArr[1];

                // Example: 600 bytes gives num_blk 2 and remainder_blk 88, so iterations is 3:
                // blocks at offsets 0 and 256 with length 256, then offset 512 with length 88.
                int length = 256;
                int num_blk = numberOfBytes / length;
                int remainder_blk = numberOfBytes % length;

                int iterations = num_blk;
                int totalIterations = num_blk;
                if (remainder_blk != 0)
                {
                    iterations++;
                    totalIterations++;
                }

                string Base64Message = "";

                int offset = 0;
                byte[] ByteArray;
                List<byte[]> ByteArrayList = new List<byte[]>();

                // Each block gets at most two GetBlock attempts; an empty string from GetBlock
                // counts as a failed attempt.
                int retry_codeBase64 = 2;

                for (int i = 0; i < num_blk; i++)
                {
                    // Progress is reported before the block is fetched, so the bar shows i
                    // completed blocks out of iterations.
                    dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_loading_script") + "...", i, iterations);

                    while ((Base64Message.Length == 0) && (retry_codeBase64 > 0))
                    {
                        Base64Message = SmartObserverPlus_CborBlocks.GetBlock(SerialInterface, "#get_script_block", offset, length);
                        retry_codeBase64--;
                    }
                    if (Base64Message.Length == 0)
                    {
                        UpdateFailed = "#get_script_block=" + offset.ToString() + "," + length.ToString() + "failed, block " + i.ToString() + "/" + iterations.ToString();
                        args.Result = false;
                        return;
                    }
                    if (Base64Message.Contains(" "))
                    {
                        Base64Message = Base64Message.Replace(" ", "");
                    }

                    // Text that is not valid Base64 fails the whole download rather than skipping
                    // the block.
                    try
                    {
                        ByteArray = Convert.FromBase64String(Base64Message);
                    }
                    catch
                    {
                        args.Result = false;
                        return;
                    }


                    ByteArrayList.Add(ByteArray);

                    // Emptying the message is what lets the retry loop run again for the next
                    // block.
                    Base64Message = "";
                    retry_codeBase64 = 2;
                    offset += length;
                }

                //last incomplete block
                if (remainder_blk != 0)
                {
                    // Reset because the loop above may have run zero times, when the size is under
                    // 256 bytes.
                    Base64Message = "";
                    retry_codeBase64 = 2;

                    while ((Base64Message.Length == 0) && (retry_codeBase64 > 0))
                    {
                        Base64Message = SmartObserverPlus_CborBlocks.GetBlock(SerialInterface, "#get_script_block", offset, remainder_blk);
                        retry_codeBase64--;
                    }
                    if (Base64Message.Length == 0)
                    {
                        UpdateFailed = "#get_script_block=" + offset.ToString() + "," + remainder_blk.ToString() + "failed, last block";
                        args.Result = false;
                        return;
                    }

                    if (Base64Message.Contains(" "))
                    {
                        Base64Message = Base64Message.Replace(" ", "");
                    }

                    // This decode is not wrapped in try, so invalid Base64 here throws, reaches
                    // the completion handler as e.Error and is treated as failure.
                    ByteArray = Convert.FromBase64String(Base64Message);

                    ByteArrayList.Add(ByteArray);
                }
                // Sets the bar to full once every block has arrived.
                dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_loading_script") + "...", iterations, iterations);

                //join the byte arrays in ByteArrayList into one byte array

                int outputLength = 0;

                // First pass sums the block lengths so the output array can be sized once; the
                // second pass copies the blocks in list order, which keeps the device's byte
                // order.
                for (int i = 0; i < ByteArrayList.Count; i++)
                {
                    byte[] tempArr = ByteArrayList[i];
                    outputLength += tempArr.Length;
                }

                byte[] combinedByteArray = new byte[outputLength];
                int currentIndex = 0;

                for (int i = 0; i < ByteArrayList.Count; i++)
                {
                    byte[] tempArr = ByteArrayList[i];
                    Array.Copy(tempArr, 0, combinedByteArray, currentIndex, tempArr.Length);
                    currentIndex += tempArr.Length;
                }

                //convert bytes to UTF8 to string
                Script = Encoding.UTF8.GetString(combinedByteArray);

                //script loaded
                args.Result = true;
            };
            // Returns at once; the result arrives later in bgw_GetRunWorkerCompleted.
            bgw_GetScript.RunWorkerAsync();
        }

        /// <summary>
        /// bytesPython is sent as is; isMPY only picks the "MPY" format tag over "PY" in the begin
        /// command, and isScriptEmpty only changes the wording.
        /// </summary>
        public void UploadScript(App_SerialInterface serialInterface, SmartObserverPlus_CustomScriptPage customScriptPage, byte[] bytesPython, bool isMPY, bool isScriptEmpty)
        {
            // Kept as text so the completion handler can show exactly what was sent once the
            // device accepts it.
            Script = Encoding.UTF8.GetString(bytesPython);

            IsScriptEmpty = isScriptEmpty;
            SerialInterface = serialInterface;
            CustomScriptPage = customScriptPage;

            mw = (App_MainWindow)Application.Current.MainWindow;

            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;

            // Computed over the whole byte array before any block is sent and sent with the total
            // length in the final command.
            UInt16 checksum = App_Crc16_FirmRevD.ComputeChecksum(bytesPython);

            string FormatString = "PY";

            if (isMPY)
            {
                FormatString = "MPY";
            }

            BackgroundWorker bgw_SetScript = new BackgroundWorker();
            bgw_SetScript.RunWorkerCompleted += bgw_SetRunWorkerCompleted;

            bgw_SetScript.DoWork += (s, args) =>
            {
                OpenCloseProgressBarDelegate OpenProgressBarDelegate = this.OpenProgressBar;
                UpdateProgressDelegate UpdateProgressbarDelegate = this.UpdateProgressbar;
                Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;

                dispatcher.BeginInvoke(OpenProgressBarDelegate);

                if (!isScriptEmpty)
                {
                    dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_preparing_to_upload_script") + "...", 0, 10);
                }
                else
                {
                    dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_preparing_to_clear_script") + "...", 0, 10);
                }

                // Only "#no_response" aborts here; an empty reply is logged and the upload
                // continues, and other replies are not inspected.
                string command = "#begin_send_script=" + FormatString + "\r\n";
                string replymatch = "#begin_send_script: ";
                SerialInterface.SendRS232Command(command, replymatch, 1);
                string reply = SerialInterface.GetRS232Response(replymatch, 5000);

                if (reply == "#no_response")
                {
                    UpdateFailed = "#begin_send_script failed";
                    args.Result = false;
                    return;
                }

                if (reply == "")
                {
                    Console.WriteLine("EMPTY RESPONSE");
                }

                // Example: 4500 bytes gives num_blk 2 and remainder_blk 500, so iterations is 3:
                // blocks at offsets 0 and 2000 with length 2000, then offset 4000 with length 500.
                int offset = 0;
                int length = 2000;

                int num_blk = bytesPython.Length / length;
                int iterations = num_blk;
                int remainder_blk = bytesPython.Length % length;
                if (remainder_blk != 0)
                {
                    iterations++;
                }

                byte[] code;

                bool getResponse = false;
                // Each block gets at most two SendBlock attempts; getResponse stays false until
                // one succeeds.
                int retury = 2;

                string Base64Message = "";
                //Regular bytes to send (2,000 bytes per block)
                for (int i = 0; i < num_blk; i++)
                {
                    if (!isScriptEmpty)
                    {
                        dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_uploading_script") + "...", i, iterations);
                    }
                    else
                    {
                        dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_clearing_script") + "...", i, iterations);
                    }
                    // A new array per block holds exactly length bytes copied from offset, which
                    // are then Base64-encoded for the block command.
                    code = new byte[length];
                    Array.Copy(bytesPython, offset, code, 0, length);
                    Base64Message = Convert.ToBase64String(code);

                    while ((getResponse == false) && (retury > 0))
                    {
                        getResponse = SmartObserverPlus_CborBlocks.SendBlock(SerialInterface, "#send_script_block", offset, length, Base64Message);
                        retury--;
                    }
                    if (getResponse == false)
                    {
                        // The failure text records the block index, offset, length and payload of
                        // the rejected block.
                        UpdateFailed = "send script block failed, block " + i.ToString() + "/" + iterations.ToString() + "\n\n#send_script_block=" + offset.ToString() + "," + length.ToString() + "," + Base64Message;
                        args.Result = false;
                        return;
                    }
                    // Both values are reset so the next block starts with a full set of attempts.
                    getResponse = false;
                    retury = 2;
                    offset += length;
                }

                //Irregular bytes to send (< 2,000 bytes)
                if (remainder_blk != 0)
                {
                    // Reset here too because the loop above may not have run, when the script is
                    // under 2000 bytes.
                    getResponse = false;
                    retury = 2;

                    code = new byte[remainder_blk];
                    Array.Copy(bytesPython, offset, code, 0, remainder_blk);
                    Base64Message = Convert.ToBase64String(code);

                    while ((getResponse == false) && (retury > 0))
                    {
                        getResponse = SmartObserverPlus_CborBlocks.SendBlock(SerialInterface, "#send_script_block", offset, remainder_blk, Base64Message);
                        retury--;
                    }
                    if (getResponse == false)
                    {

                        UpdateFailed = "send script block failed, last block\n\n#send_script_block=" + offset.ToString() + "," + remainder_blk.ToString() + "," + Base64Message;
                        args.Result = false;
                        return;
                    }
                }

                //All bytes send, issue command to end the sequence, #send_script_done=
                if (!isScriptEmpty)
                {
                    dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_uploading_script") + "...", iterations, iterations);
                }
                else
                {
                    dispatcher.BeginInvoke(UpdateProgressbarDelegate, App_LocalizationProvider.GetLocalizedString("t_clearing_script") + "...", iterations, iterations);
                }

                // Ends the sequence with the total byte count and checksum; "#no_response" or any
                // reply containing "ERR" fails the upload.
                command = "#send_script_done=" + bytesPython.Length.ToString() + "," + checksum.ToString() + "\r\n";
                replymatch = "#send_script_done: ";
                SerialInterface.SendRS232Command(command, replymatch, 1);
                reply = SerialInterface.GetRS232Response(replymatch, 5000);

                //check if the reply is okay
                if (reply == "#no_response" || reply.Contains("ERR"))
                {
                    UpdateFailed = "#send_script_done=" + bytesPython.Length.ToString() + "," + checksum.ToString() + "failed";
                    args.Result = false;
                    return;
                }
                args.Result = true;
                return;
            };
            bgw_SetScript.RunWorkerAsync();
        }

        /// <summary>
        /// Reading e.Result after the worker threw would itself throw, so the e.Error check comes
        /// first and a thrown exception counts as failure.
        /// </summary>
        private void bgw_SetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool result = e.Error == null && (bool)e.Result;

            OpenCloseProgressBarDelegate CloseProgressBarDelegate = this.CloseProgressBar;
            ShowMessageDelegate ShowMessageBox = this.ShowMessage;

            Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
            // Queued before the message box, so at the same priority the dialog closes before the
            // message appears.
            dispatcher.BeginInvoke(CloseProgressBarDelegate);

            string messageString = "";
            if (result == false)
            {
                if (!IsScriptEmpty)
                {
                    messageString = App_LocalizationProvider.GetLocalizedString("t_upload_script_fail");
                }
                else
                {
                    messageString = App_LocalizationProvider.GetLocalizedString("t_clear_script_fail");
                }
            }
            else
            {
                if (!IsScriptEmpty)
                {
                    messageString = App_LocalizationProvider.GetLocalizedString("t_upload_script_success");
                }
                else
                {
                    messageString = App_LocalizationProvider.GetLocalizedString("t_clear_script_success");
                }

                // Only on success does the page get the uploaded text, as both the editor content
                // and ScriptOnDevice.
                CustomScriptPage.textbox_python.Text = Script;
                CustomScriptPage.ScriptOnDevice = Script;
            }
            dispatcher.BeginInvoke(ShowMessageBox, messageString);
            // Restores the handler removed in UploadScript, on success and failure alike.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Has four outcomes: the ERROR marker and an empty successful download both show
        /// placeholder comment lines and hide the reload button; other failures clear the editor
        /// and show the reload button; a non-empty script is shown as loaded.
        /// </summary>
        private void bgw_GetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool result = e.Error == null && (bool)e.Result;

            OpenCloseProgressBarDelegate CloseProgressBarDelegate = this.CloseProgressBar;
            ShowMessageDelegate ShowMessageBox = this.ShowMessage;

            Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
            dispatcher.BeginInvoke(CloseProgressBarDelegate);

            string messageString = "";
            if (result == false)
            {
                // This marker is set only when the device replied exactly "ERROR" to the script
                // request.
                if (UpdateFailed == "#get_script: ERROR")
                {
                    CustomScriptPage.textbox_python.Text = "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_1") + "\n" + "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_2") + "\n" + "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_3");
                    // The placeholder is also recorded as ScriptOnDevice, the same as in the
                    // empty-success branch below.
                    CustomScriptPage.ScriptOnDevice = CustomScriptPage.textbox_python.Text;
                    CustomScriptPage.button_reloadScript.Visibility = Visibility.Hidden;
                    messageString = App_LocalizationProvider.GetLocalizedString("t_no_script_on_device");
                }
                else
                {
                    CustomScriptPage.textbox_python.Text = "";
                    messageString = App_LocalizationProvider.GetLocalizedString("t_load_script_fail");
                    // Reload is offered only for this general failure case; every other outcome
                    // hides the button.
                    CustomScriptPage.button_reloadScript.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Script is empty here only after a zero-byte size reply, because the field is
                // cleared at the start of DownloadScript.
                if (Script == "")
                {
                    CustomScriptPage.textbox_python.Text = "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_1") + "\n" + "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_2") + "\n" + "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_3");
                    CustomScriptPage.ScriptOnDevice = CustomScriptPage.textbox_python.Text;
                    CustomScriptPage.button_reloadScript.Visibility = Visibility.Hidden;
                    messageString = App_LocalizationProvider.GetLocalizedString("t_no_script_on_device");
                }
                else
                {
                    CustomScriptPage.textbox_python.Text = Script;
                    CustomScriptPage.ScriptOnDevice = Script;
                    CustomScriptPage.button_reloadScript.Visibility = Visibility.Hidden;
                    messageString = App_LocalizationProvider.GetLocalizedString("t_load_script_success");
                }
            }
            dispatcher.BeginInvoke(ShowMessageBox, messageString);
            // Restores the handler removed in DownloadScript, on success and failure alike.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }
    }
}
