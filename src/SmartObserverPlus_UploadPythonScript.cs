/*
 * Uploads a script payload to a device over a serial port using a line-based text protocol,
 * running the transfer on a BackgroundWorker while a modal progress dialog is shown through the
 * application dispatcher. UploadScript detaches the serial interface's usual receive handler and
 * timer and computes a CRC16 over the whole payload. The worker then sends a begin command, the
 * payload as 2000-byte Base64 blocks through SendBlock, and a done command with length and
 * checksum, each step polling the port until the matching OK reply appears. The completion handler
 * closes the dialog, reports success or failure, and reattaches the handler and timer.
 */
using System;
using System.Linq;
using System.Windows.Media.Effects;
using System.Windows;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
namespace TalveVio
{
    class SmartObserverPlus_UploadPythonScript
    {
        private App_SerialInterface SerialInterface;

        private App_BytesTransferredProgressBar ProgressBar;
        public delegate void OpenCloseProgressBarDelegate();
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        public delegate void ShowMessageDelegate(string text);
        
        private App_MainWindow mw;
        /// <summary>
        /// Called through the dispatcher; ShowDialog blocks this call until the dialog closes, but
        /// WPF keeps pumping the dispatcher meanwhile, so later queued progress updates and the
        /// close still run.
        /// </summary>
        public void OpenProgressBar()
        {
            ProgressBar = new App_BytesTransferredProgressBar();
            (this.mw).Effect = new BlurEffect();
            ProgressBar.ShowDialog();
        }
        public void CloseProgressBar()
        {
            ProgressBar.Close();
        }
        /// <summary>
        /// Must run on the UI thread after OpenProgressBar has created the dialog, which is why the
        /// worker queues it through the dispatcher.
        /// </summary>
        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            ProgressBar.progressBar_bytes.Maximum = maxValue;
            ProgressBar.progressBar_bytes.Value = currentValue;
            ProgressBar.textblock_percent.Text = text;
        }
        public void ShowMessage(string text)
        {
            App_MessageBoxWindow.Show("", text, App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            mw.Activate();
        }
        public void UploadScript(App_SerialInterface serialInterface, byte[] bytesPython, bool isMPY)
        {
            this.SerialInterface = serialInterface;
            mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
            BackgroundWorker bgw = new BackgroundWorker();

            // The worker reads the port directly with ReadExisting, so the normal data handler and
            // timer are unhooked to keep them from consuming or interfering with the replies;
            // bgw_SetRunWorkerCompleted hooks them back.
            this.SerialInterface.SerialPort.DataReceived -= this.SerialInterface.DataHandler;
            this.SerialInterface.timer.Elapsed -= this.SerialInterface.OnTimedEvent;

            // The CRC covers the full payload and is only sent at the end, in the done command, so
            // the device can check the reassembled script.
            ushort checksum = App_Crc16_FirmRevD.ComputeChecksum(bytesPython);
            string format = "PY";
            if(isMPY)
            {
                format = "MPY";
            }

            bgw.RunWorkerCompleted += bgw_SetRunWorkerCompleted;
            bgw.DoWork += (s, args) =>
            {
                OpenCloseProgressBarDelegate openCloseProgressBar = OpenProgressBar;
                UpdateProgressDelegate updateProgress = UpdateProgressbar;
                Dispatcher dis = Application.Current.Dispatcher;
                dis.BeginInvoke(openCloseProgressBar);
                // A placeholder progress of 0 of 10 until the block count is known.
                dis.BeginInvoke(updateProgress, $"{App_LocalizationProvider.GetLocalizedString("t_preparing_to_upload")}...", 0, 10);

                string command = $"#begin_send_script={format}\r\n";
                string response = "";

                // With the 10 ms sleep per pass, 1100 polls give roughly an eleven-second wait for
                // each reply.
                int retry = 1100;
                System.IO.Ports.SerialPort serial_port = this.SerialInterface.SerialPort;

                // Clears stale input so that earlier bytes cannot be mixed into the reply being
                // matched.
                serial_port.DiscardInBuffer();
                serial_port.Write(command);
                for( ; !response.Contains("#begin_send_script: OK") && retry > 0; retry--)
                {
                    response += serial_port.ReadExisting();
                    Thread.Sleep(10);
                }
                if(retry == 0)
                {
                    UpdateFailed = $"#begin_send_script failed";
                    args.Result = false;
                    return;
                }

                int offset = 0;
                int length = 2000;
                // For a 4500-byte payload: blocks is 2, xBytesRemaining is 500 and total_blocks is
                // 3, so the blocks go at offsets 0 and 2000 with length 2000, then at offset 4000
                // with length 500.
                int blocks = bytesPython.Length / length;
                int total_blocks = blocks;
                int xBytesRemaining = bytesPython.Length % length;
                if(xBytesRemaining != 0)
                {
                    total_blocks += 1;
                }
                byte[] block;

                bool sent = false;
                int retryMax = 2;
                string base64Block = "";
                for(int i = 0; i < blocks; i++)
                {
                    dis.BeginInvoke(updateProgress, $"{App_LocalizationProvider.GetLocalizedString("t_uploading")}...", i, total_blocks);

                    block = new byte[length];
                    Array.Copy(bytesPython, offset, block, 0, length);
                    base64Block = Convert.ToBase64String(block);
                    // Allows at most two SendBlock attempts per block; sent and retryMax are reset
                    // after each successful block.
                    for( ; !sent && retryMax > 0; retryMax--)
                    {
                        sent = SendBlock(offset, length, base64Block);
                    }
                    if(!sent)
                    {
                        UpdateFailed = $"send script block failed, block {i}/{total_blocks}\n\n#send_script_block={offset},{length},{base64Block}";
                        args.Result = false;
                        return;
                    }

                    sent = false;
                    retryMax = 2;
                    // Offset counts raw payload bytes, not Base64 characters, and is what the
                    // device receives as the block position.
                    offset += length;
                }
                // The short final block is sent only when the length is not a multiple of 2000; an
                // empty payload sends no blocks at all.
                if(xBytesRemaining != 0)
                {
                    sent = false;
                    retryMax = 2;

                    block = new byte[xBytesRemaining];
                    Array.Copy(bytesPython, offset, block, 0, xBytesRemaining);
                    base64Block = Convert.ToBase64String(block);
                    for(; !sent && retryMax > 0; retryMax--)
                    {
                        sent = SendBlock(offset, xBytesRemaining, base64Block);
                    }
                    if(!sent)
                    {
                        UpdateFailed = $"send script block failed, last block\n\n#send_script_block={offset},{xBytesRemaining},{base64Block}";
                        args.Result = false;
                        return;
                    }
                }

                // Shows the bar as full once every block has been acknowledged.
                dis.BeginInvoke(updateProgress, $"{App_LocalizationProvider.GetLocalizedString("t_uploading")}...", total_blocks, total_blocks);

                //send finish
                response = "";
                // Length and checksum are sent as decimal text.
                string command_done = $"#send_script_done={bytesPython.Length},{checksum}\r\n";

                serial_port.Write(command_done);

                retry = 1100;
                for( ; !response.Contains("#send_script_done: OK") && retry > 0; retry--)
                {
                    response += serial_port.ReadExisting();
                    // An ERR reply to the done command ends the worker at once instead of waiting
                    // out the polls.
                    if (response.Contains("#send_script_done: ERR"))
                    {
                        UpdateFailed = $"#send_script_done={bytesPython.Length},{checksum}failed";
                        args.Result = false;
                        return;
                    }
                    Thread.Sleep(10);
                }
                if(retry == 0)
                {
                    args.Result = false;
                    return;
                }

                args.Result = true;
                return;
            };

            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Sends one block command and polls for the reply; it returns false on an ERR reply or
        /// when every poll passes without OK, and otherwise true.
        /// </summary>
        private bool SendBlock(int offset, int length, string base64data)
        {
            //OK: "#send_script_block: OK"
            //ERR: "#send_script_block: ERR"

            bool success = true;
            string response = "";
            int retry = 1100;
            string cmd = $"#send_script_block={offset},{length},{base64data}\r\n";

            System.IO.Ports.SerialPort serial_port = this.SerialInterface.SerialPort;

            // A write that takes longer than 1500 ms throws, which ends the worker with an error
            // that the completion handler treats as a failure.
            serial_port.WriteTimeout = 1500;
            serial_port.Write(cmd);
            for(; !response.Contains("#send_script_block: OK") && retry > 0; retry--)
            {
                response += serial_port.ReadExisting();
                if(response.Contains("#send_script_block: ERR"))
                {
                    success = false;
                    break;
                }
                Thread.Sleep(10);
            }
            if(retry == 0)
            {
                success = false;
            }
            return success;
        }

        private string UpdateFailed = "";
        /// <summary>
        /// Runs once the worker finishes, whether it returned true, returned false early, or threw.
        /// </summary>
        private void bgw_SetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that threw, for example on a serial write, counts as a failure.
            bool uploadResult = e.Error == null && (bool)e.Result;
            OpenCloseProgressBarDelegate closeProgressBar = CloseProgressBar;
            ShowMessageDelegate showMessageDelegate = ShowMessage;

            Dispatcher dis = Application.Current.Dispatcher;
            // Close and message are queued to the dispatcher so they run on the UI thread in that
            // order.
            dis.BeginInvoke(closeProgressBar);
            Thread.Sleep(50);
            string message = "";
            if(!uploadResult)
            {
                message = App_LocalizationProvider.GetLocalizedString("t_upload_script_fail");
            }
            else
            {
                message = App_LocalizationProvider.GetLocalizedString("t_upload_script_success");
            }
            dis.BeginInvoke(showMessageDelegate, message);

            // Restores normal serial handling whatever the outcome, undoing the detach done at the
            // start of UploadScript.
            this.SerialInterface.SerialPort.DataReceived += this.SerialInterface.DataHandler;
            this.SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
        }
    }
}
