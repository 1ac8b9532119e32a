/*
 * Reads the logger's instrument list and virtual measurements over the RS-232 command channel,
 * shows them as nested panels, and writes both lists back on request. Reading and writing run in a
 * BackgroundWorker, which reaches the progress window and the messages through the UI dispatcher,
 * using the delegate types below. The serial interface's timer handler is detached when a transfer
 * starts and attached again in the matching completed handler. SOPInstruments and
 * VirtualMeasurements are the model, and the panels mirror them by position, so every edit changes
 * the list and the child at the same index together. Each local edit calls SetChanged, and
 * CheckIfSaved later reads that state back from the warning's visibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace TalveVio
{
    /// <summary>
    /// Lists the instruments connected to the logger with their measurements, and the virtual
    /// measurements. The configuration is read from the logger when the page is first shown and
    /// written back with the update button; every change made here only shows the warning until
    /// then.
    /// </summary>
    public partial class SmartObserverPlus_DevicesPage : Page
    {
        /// <summary>
        /// Delegate types let the worker pass these methods to Dispatcher.BeginInvoke together with
        /// their arguments. The calls are queued on the UI thread and the worker does not wait for
        /// them.
        /// </summary>
        public delegate void OpenCloseProgressBarDelegate();
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        public delegate void ShowMessageDelegate(string text);

        /// <summary>
        /// The cast runs when the page is constructed, so the application's main window must
        /// already be an App_MainWindow by then.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Only the constructor that takes the interface sets this field. Loading, uploading and
        /// the Python upload all use it, so the page must be built with that constructor for those
        /// features to work.
        /// </summary>
        private App_SerialInterface SerialInterface;
        /// <summary>
        /// Searched only by GetLoggerId, which uses it to name the exported configuration file.
        /// </summary>
        private List<DeviceProperty> Properties;
        /// <summary>
        /// Replaced by each OpenProgressBar call. UpdateProgressbar and CloseProgressBar always act
        /// on the most recently opened window.
        /// </summary>
        private App_BytesTransferredProgressBar ProgressBar;
        /// <summary>
        /// Cleared at the start of every read or write, then set to a description of the step that
        /// stopped the transfer.
        /// </summary>
        private string UpdateFailed = "";
        /// <summary>
        /// OnLoad starts a read only while this is false. It becomes true after a read has
        /// finished, whether or not it succeeded. It goes back to false when CheckIfSaved drops
        /// unsaved changes.
        /// </summary>
        public bool ConfigLoaded = false;

        /// <summary>
        /// The model lists. Child i of stackpanel_devices shows SOPInstruments[i], and child i + 1
        /// of stackpanel_virtualMsrs shows VirtualMeasurements[i].
        /// </summary>
        public List<SOPInstrument> SOPInstruments = new List<SOPInstrument>();
        public List<VirtualMeasurement> VirtualMeasurements = new List<VirtualMeasurement>();
        /// <summary>
        /// The instrument whose properties window is open; its values are kept when the window
        /// updates the instrument.
        /// </summary>
        public SOPInstrument CurrentSOPInstrument;

        /// <summary>
        /// Filled by the read worker. They are copied into the model lists on the UI thread only
        /// when the whole read succeeded, so a failed read leaves the shown lists as they were.
        /// </summary>
        private InstrumentsConfig LoadedInstruments;
        private VirtualMeasurementsConfig LoadedVirtualMeasurements;

        /// <summary>
        /// Fixed colours for the panels and buttons that are built in code instead of XAML.
        /// </summary>
        private readonly SolidColorBrush DeviceBrush = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93));
        private readonly SolidColorBrush ButtonBrush = new SolidColorBrush(Color.FromArgb(255, 84, 97, 119));

        // Commands of the logger's block transfer; "instruments" answers its blocks without the
        // "_block" suffix (see SmartObserverPlus_CborBlocks.GetBlock).
        private const string InstrumentsName = "instruments";
        private const string VirtualMeasurementsName = "virtual_measurements";
        /// <summary>
        /// Read blocks are 256 bytes and write blocks 128 bytes. For example, 600 bytes are read as
        /// 256 + 256 + 88 in three blocks, and written as four blocks of 128 plus one of 88.
        /// </summary>
        private const int ReadBlockSize = 256;
        private const int WriteBlockSize = 128;

        /// <summary>
        /// TypeNameHandling.Auto writes a type name wherever the runtime type differs from the
        /// declared one, for example a derived ValueDesc entry, so that import can rebuild the same
        /// types. Export and import must both use these settings.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented
        };

        /// <summary>
        /// Leaves SerialInterface and Properties unset, so this page can show its controls but
        /// cannot talk to a logger.
        /// </summary>
        public SmartObserverPlus_DevicesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The interface and the property list are kept as given; the lists themselves are not
        /// copied.
        /// </summary>
        public SmartObserverPlus_DevicesPage(App_SerialInterface serialInterface, List<DeviceProperty> properties)
        {
            InitializeComponent();

            SerialInterface = serialInterface;
            Properties = properties;
        }

        /// <summary>
        /// Loaded is raised each time the page is shown. ConfigLoaded limits the automatic read to
        /// the first showing, or to the next showing after unsaved changes have been dropped.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            if (!ConfigLoaded)
            {
                // GetConfiguration is started from a plain thread. A BackgroundWorker started
                // where no synchronisation context exists raises RunWorkerCompleted on a pool
                // thread, which is why the load completion handler reaches controls through
                // Dispatcher.Invoke.
                Thread loadThread = new Thread(() =>
                {
                    GetConfiguration();
                });
                loadThread.Start();
            }
        }

        #region Load and upload configuration

        /// <summary>
        /// Reads the instruments and the virtual measurements from the logger. The timer handler
        /// is detached for the transfer and attached again in bgw_GetRunWorkerCompleted.
        /// </summary>
        public void GetConfiguration()
        {
            // Stops the periodic timer handler so that it cannot send commands between the block
            // commands of this transfer.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            UpdateFailed = "";

            // The completed handler also runs when DoWork throws; e.Error is then set, so the
            // timer handler is attached again on every path.
            var bgw = new BackgroundWorker();
            bgw.RunWorkerCompleted += bgw_GetRunWorkerCompleted;
            bgw.DoWork += (s, args) =>
            {
                OpenCloseProgressBarDelegate openProgressBar = OpenProgressBar;
                UpdateProgressDelegate updateProgressBar = UpdateProgressbar;
                var dispatcher = Application.Current.Dispatcher;
                // The progress window opens with ShowDialog, which runs a nested dispatcher loop.
                // The updates queued after this call are therefore still processed while the
                // window is open.
                dispatcher.BeginInvoke(openProgressBar);
                // Starts the bar at 0 of 10 while the first answer is awaited. ReadConfiguration
                // then switches the maximum to its block count.
                dispatcher.BeginInvoke(updateProgressBar, App_LocalizationProvider.GetLocalizedString("t_preparing_to_load_config"), (double)0, (double)10);

                // The two lists are read one after the other. A failure in the first ends the work
                // without reading the second, and UpdateFailed keeps the failing step.
                byte[] instrumentsData = ReadConfiguration(InstrumentsName);
                if (instrumentsData == null)
                {
                    args.Result = false;
                    return;
                }
                // A null result means failure. An empty array is a valid answer and becomes an
                // empty configuration below.
                byte[] virtualData = ReadConfiguration(VirtualMeasurementsName);
                if (virtualData == null)
                {
                    args.Result = false;
                    return;
                }

                // A decoding error is caught here, so the partly read data is dropped and the
                // shown lists stay unchanged.
                try
                {
                    // An empty answer means nothing is stored on the logger for that list.
                    LoadedInstruments = instrumentsData.Length > 0 ? InstrumentsConfig.FromCBOR(instrumentsData) : new InstrumentsConfig();
                    LoadedVirtualMeasurements = virtualData.Length > 0 ? VirtualMeasurementsConfig.FromCBOR(virtualData) : new VirtualMeasurementsConfig();
                }
                catch (Exception ex)
                {
                    UpdateFailed = ex.Message;
                    args.Result = false;
                    return;
                }
                // Both lists decoded; the completed handler copies them into the model.
                args.Result = true;
            };
            // Returns at once; all further work happens in DoWork and bgw_GetRunWorkerCompleted.
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Asks "#get_NAME" for "size,checksum" and reads the data in blocks of ReadBlockSize.
        /// Returns null on failure and an empty array when the logger holds nothing.
        /// </summary>
        private byte[] ReadConfiguration(string name)
        {
            UpdateProgressDelegate updateProgressBar = UpdateProgressbar;
            var dispatcher = Application.Current.Dispatcher;

            // The reply is matched by this prefix; GetRS232Response returns the text after it.
            string cmd = "#get_" + name + "\r\n";
            string resp = "#get_" + name + ": ";
            // Sends the request and then waits for the reply with a limit of 5000. "#no_response"
            // is the value this code treats as a missing reply.
            SerialInterface.SendRS232Command(cmd, resp, 1);
            string val = SerialInterface.GetRS232Response(resp, 5000);

            if (val == "#no_response")
            {
                UpdateFailed = "#get_" + name + " failed";
                return null;
            }
            // A reply containing "ERROR" counts as an empty store rather than a failure, so the
            // page shows an empty configuration instead of the reload button.
            if (val.Contains("ERROR"))
            {
                return new byte[0];
            }

            // Only the first comma-separated field, the size, is used here. A reply without a
            // comma gives a single field that is parsed as the size.
            string[] items = val.Split(new[] { "," }, StringSplitOptions.None);
            int size = 0;
            if (items.Length < 1 || !int.TryParse(items[0].Trim(), out size))
            {
                UpdateFailed = "#get_" + name + ": " + val;
                return null;
            }
            // A size of zero also means an empty store. It returns before any block command is
            // sent.
            if (size == 0)
            {
                return new byte[0];
            }

            // Example: a size of 600 gives blocks = 2 and remainder = 88, so maxBlocks = 3 with
            // lengths 256, 256 and 88. A size of 512 gives exactly two full blocks and no short
            // one.
            int blocks = size / ReadBlockSize;
            int remainder = size % ReadBlockSize;
            int maxBlocks = remainder != 0 ? blocks + 1 : blocks;

            byte[] data = new byte[size];
            int offset = 0;
            for (int blockIndex = 0; blockIndex < maxBlocks; blockIndex++)
            {
                // Only the last block can be shorter, and only when the size is not a multiple of
                // ReadBlockSize.
                int length = (blockIndex < blocks) ? ReadBlockSize : remainder;
                // Queued on the UI thread, so the bar can lag behind the transfer; the worker does
                // not wait for it.
                dispatcher.BeginInvoke(updateProgressBar, App_LocalizationProvider.GetLocalizedString("t_loading_config") + "...", (double)blockIndex, (double)maxBlocks);

                // Each block gets two attempts.
                string output = "";
                // An empty string from GetBlock counts as a failed attempt. The loop stops at the
                // first non-empty answer or after the second try.
                for (int tries = 2; output.Length == 0 && tries > 0; tries--)
                {
                    output = SmartObserverPlus_CborBlocks.GetBlock(SerialInterface, "#get_" + name + "_block", offset, length);
                }
                if (output.Length == 0)
                {
                    UpdateFailed = "#get_" + name + "_block=" + offset + "," + length + " failed, block " + blockIndex + "/" + maxBlocks;
                    return null;
                }

                byte[] rawData;
                try
                {
                    // Spaces are removed before decoding. A block that is not valid base64 ends
                    // the read.
                    rawData = Convert.FromBase64String(output.Replace(" ", ""));
                }
                catch
                {
                    UpdateFailed = "#get_" + name + "_block=" + offset + "," + length + " is not base64";
                    return null;
                }
                // Prevents Array.Copy from writing past the end of data. A block shorter than
                // requested is accepted, and offset still advances by the requested length, not by
                // the bytes received.
                if (offset + rawData.Length > size)
                {
                    UpdateFailed = "#get_" + name + "_block=" + offset + "," + length + " returned too many bytes";
                    return null;
                }
                Array.Copy(rawData, 0, data, offset, rawData.Length);
                offset += length;
            }
            // Sets the bar to full once every block has arrived.
            dispatcher.BeginInvoke(updateProgressBar, App_LocalizationProvider.GetLocalizedString("t_loading_config") + "...", (double)maxBlocks, (double)maxBlocks);
            return data;
        }

        private void bgw_GetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The && short-circuit reads e.Result only when DoWork did not throw; reading Result
            // while Error is set would throw.
            bool result = e.Error == null && (bool)e.Result;

            OpenCloseProgressBarDelegate closeProgressBar = CloseProgressBar;
            ShowMessageDelegate showMessage = ShowMessage;
            var dispatcher = Application.Current.Dispatcher;
            // Queued first, so the progress window closes before the message window opens.
            dispatcher.BeginInvoke(closeProgressBar);

            string msg;
            if (result)
            {
                // Invoke runs the block synchronously on the UI thread. Control access must happen
                // there, because this handler may run on a pool thread.
                this.Dispatcher.Invoke(() =>
                {
                    // The decoded lists themselves become the model, so later edits change these
                    // instances.
                    SOPInstruments = LoadedInstruments.Instruments;
                    VirtualMeasurements = LoadedVirtualMeasurements.Measurements;
                    // Rebuilds both panel lists from the new model, so any earlier rows are
                    // discarded.
                    ResetInstrumentsList(SOPInstruments);
                    ResetVirtualMsrsList(VirtualMeasurements);
                    textblock_warning.Visibility = Visibility.Collapsed;
                    // A fresh read matches the logger, so there is nothing to upload and the
                    // reload button is hidden.
                    button_updateConfiguration.IsEnabled = false;
                    button_reloadConfiguration.Visibility = Visibility.Collapsed;
                });
                // Read after Invoke has returned, so the model lists have already been swapped.
                if (SOPInstruments.Count == 0 && VirtualMeasurements.Count == 0)
                {
                    msg = App_LocalizationProvider.GetLocalizedString("t_no_config_on_device");
                }
                else
                {
                    msg = App_LocalizationProvider.GetLocalizedString("t_configuration_loaded_from_device");
                }
            }
            else
            {
                // After a failed read the model and panels stay as they were, and the reload
                // button is shown for another try.
                msg = App_LocalizationProvider.GetLocalizedString("t_load_config_fail");
                this.Dispatcher.Invoke(() =>
                {
                    button_reloadConfiguration.Visibility = Visibility.Visible;
                });
            }
            // Set after a failed read too, so the reload button is the way to retry.
            ConfigLoaded = true;

            // The message is queued after the close call, so it appears once the progress window
            // is gone.
            dispatcher.BeginInvoke(showMessage, msg);
            // Attached again only after the transfer, so the timer handler can poll the logger
            // again.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Writes the instrument list and the virtual measurements to the logger as CBOR.
        /// </summary>
        private void button_updateConfiguration_Clicked(object sender, RoutedEventArgs e)
        {
            // Both lists are encoded on the UI thread before the worker starts, so the worker
            // sends fixed bytes even if the lists are edited during the upload.
            byte[] instrumentsCbor;
            byte[] virtualCbor;
            try
            {
                instrumentsCbor = new InstrumentsConfig() { Instruments = SOPInstruments }.ToCBOR();
                virtualCbor = new VirtualMeasurementsConfig() { Measurements = VirtualMeasurements }.ToCBOR();
            }
            catch (Exception ex)
            {
                // An encoding error is reported here directly. The timer handler is not touched
                // and no command is sent.
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_save_config_fail") + "\n\n" + ex.Message);
                return;
            }

            // Detached for the upload as for the read; bgw_SetRunWorkerCompleted attaches it
            // again.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            UpdateFailed = "";

            var bgw = new BackgroundWorker();
            bgw.RunWorkerCompleted += bgw_SetRunWorkerCompleted;
            bgw.DoWork += (s, args) =>
            {
                OpenCloseProgressBarDelegate openProgressBar = OpenProgressBar;
                UpdateProgressDelegate updateProgressBar = UpdateProgressbar;
                var dispatcher = Application.Current.Dispatcher;
                dispatcher.BeginInvoke(openProgressBar);
                dispatcher.BeginInvoke(updateProgressBar, App_LocalizationProvider.GetLocalizedString("t_preparing_to_update_config") + "...", (double)0, (double)10);

                // Because of &&, the virtual measurements are written only after the instruments
                // have been written successfully.
                args.Result = WriteConfiguration(InstrumentsName, instrumentsCbor) && WriteConfiguration(VirtualMeasurementsName, virtualCbor);
            };
            // Started from the button's handler on the UI thread, so bgw_SetRunWorkerCompleted
            // runs on the UI thread as well.
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// "#begin_set_NAME", then the data in base64 blocks of WriteBlockSize bytes with
        /// "#set_NAME_block", then "#set_NAME_done=length,crc16".
        /// </summary>
        private bool WriteConfiguration(string name, byte[] data)
        {
            UpdateProgressDelegate updateProgressBar = UpdateProgressbar;
            var dispatcher = Application.Current.Dispatcher;

            // Opens the write session. A missing reply, or any reply containing "ERR", stops
            // before any data is sent.
            string cmd = "#begin_set_" + name + "\r\n";
            string resp = "#begin_set_" + name + ": ";
            SerialInterface.SendRS232Command(cmd, resp, 1);
            string reply = SerialInterface.GetRS232Response(resp, 5000);
            // "ERR" also matches a reply containing "ERROR".
            if (reply == "#no_response" || reply.Contains("ERR"))
            {
                UpdateFailed = "#begin_set_" + name + " failed";
                return false;
            }

            // Example: 300 bytes give 2 blocks of 128 and a remainder of 44, so three blocks.
            // Empty data gives no blocks, and only the begin and done commands are sent, with
            // length 0.
            int blocks = data.Length / WriteBlockSize;
            int remainder = data.Length % WriteBlockSize;
            int maxBlocks = remainder != 0 ? blocks + 1 : blocks;

            int offset = 0;
            for (int blockIndex = 0; blockIndex < maxBlocks; blockIndex++)
            {
                int length = (blockIndex < blocks) ? WriteBlockSize : remainder;
                dispatcher.BeginInvoke(updateProgressBar, App_LocalizationProvider.GetLocalizedString("t_updating_config") + "...", (double)blockIndex, (double)maxBlocks);

                // Each block is base64-encoded on its own, so every block command carries a
                // complete base64 text.
                byte[] rawData = new byte[length];
                Array.Copy(data, offset, rawData, 0, length);
                string base64 = Convert.ToBase64String(rawData);

                bool sent = false;
                // Each block gets two attempts. If both fail, the session is left without a done
                // command and UpdateFailed names the block.
                for (int tries = 2; !sent && tries > 0; tries--)
                {
                    sent = SmartObserverPlus_CborBlocks.SendBlock(SerialInterface, "#set_" + name + "_block", offset, length, base64);
                }
                if (!sent)
                {
                    UpdateFailed = "#set_" + name + "_block=" + offset + "," + length + " failed, block " + blockIndex + "/" + maxBlocks;
                    return false;
                }
                // The next block starts right after this one; offset ends equal to data.Length.
                offset += length;
            }
            dispatcher.BeginInvoke(updateProgressBar, App_LocalizationProvider.GetLocalizedString("t_updating_config") + "...", (double)maxBlocks, (double)maxBlocks);

            // The CRC16 is computed over the whole data, not per block, and is sent with the total
            // length in the done command.
            ushort checksum = App_Crc16_FirmRevD.ComputeChecksum(data);
            cmd = "#set_" + name + "_done=" + data.Length + "," + checksum + "\r\n";
            resp = "#set_" + name + "_done: ";
            SerialInterface.SendRS232Command(cmd, resp, 1);
            reply = SerialInterface.GetRS232Response(resp, 5000);
            // A done command that gets no reply, or an error reply, fails the whole write even if
            // every block was sent.
            if (reply == "#no_response" || reply.Contains("ERR"))
            {
                UpdateFailed = "#set_" + name + "_done=" + data.Length + "," + checksum + " failed";
                return false;
            }
            return true;
        }

        private void bgw_SetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The && short-circuit reads e.Result only when DoWork did not throw.
            bool result = e.Error == null && (bool)e.Result;

            OpenCloseProgressBarDelegate closeProgressBar = CloseProgressBar;
            ShowMessageDelegate showMessage = ShowMessage;
            var dispatcher = Application.Current.Dispatcher;
            dispatcher.BeginInvoke(closeProgressBar);

            string msg;
            if (result)
            {
                // Controls are changed directly: the worker was started from a button click, so
                // this handler runs on the UI thread.
                textblock_warning.Visibility = Visibility.Collapsed;
                button_updateConfiguration.IsEnabled = false;
                msg = App_LocalizationProvider.GetLocalizedString("t_changes_saved_to_device");
            }
            else
            {
                // After a failed upload the warning and the update button stay as they were, so
                // the changes can be sent again.
                msg = App_LocalizationProvider.GetLocalizedString("t_config_saved_fail");
            }
            dispatcher.BeginInvoke(showMessage, msg);
            // The timer handler is attached again on success and on failure.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        private void button_reloadConfiguration_Clicked(object sender, RoutedEventArgs e)
        {
            // Reloading replaces the model with the logger's lists, so unsaved changes are first
            // confirmed or dropped.
            if (CheckIfSaved(false))
            {
                GetConfiguration();
            }
        }

        /// <summary>
        /// The visible warning marks changes that are not yet on the logger. When disconnecting,
        /// the result is false without asking.
        /// </summary>
        public bool CheckIfSaved(bool disconnectDeviceClicked)
        {
            bool result = true;
            // The warning's visibility is the only record of unsaved changes. SetChanged shows it,
            // and a successful load or upload hides it.
            if (textblock_warning.Visibility == Visibility.Visible)
            {
                result = false;
                if (!disconnectDeviceClicked)
                {
                    mw.Effect = new BlurEffect();
                    // Yes means leave, which drops the changes; No keeps them and the result stays
                    // false.
                    var leave = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_instrument_settings_not_saved") + "\n\n" + App_LocalizationProvider.GetLocalizedString("t_leave_without_uploading"), App_MessageBoxWindow.MessageBoxButton.YesNo);
                    mw.Effect = null;
                    // Returns focus to the main window after the modal message.
                    mw.Activate();

                    if (leave == App_MessageBoxWindow.MessageBoxResult.Yes)
                    {
                        result = true;
                        // The changes are dropped: the next visit reads the logger again.
                        textblock_warning.Visibility = Visibility.Collapsed;
                        button_updateConfiguration.IsEnabled = false;
                        ConfigLoaded = false;
                    }
                }
            }
            return result;
        }

        #endregion

        #region Instruments

        /// <summary>
        /// Rebuilds the whole instrument list from instruments.
        /// </summary>
        public void ResetInstrumentsList(List<SOPInstrument> instruments)
        {
            // Clearing first keeps child i aligned with instruments[i] even when the list gets
            // shorter.
            stackpanel_devices.Children.Clear();
            foreach (SOPInstrument instrument in instruments)
            {
                // Appends each panel. Because each instrument's index is looked up in
                // SOPInstruments, instruments must be the same list as SOPInstruments, or its
                // measurement rows are not added.
                AddDeviceToStackPanel(instrument, -1);
            }
        }

        /// <summary>
        /// Builds the panel of one instrument: [0] its name, [1] its buttons, [2] its measurements.
        /// insertAt -1 appends the panel, any other index replaces the panel there.
        /// </summary>
        public void AddDeviceToStackPanel(SOPInstrument instrument, int insertAt)
        {
            StackPanel device = new StackPanel();
            device.Orientation = Orientation.Vertical;
            device.Background = DeviceBrush;
            device.Margin = new Thickness(0, 0, 15, 10);
            // Every part of the panel carries the instrument, so the click handlers can find their
            // model object without keeping their own index.
            device.Tag = instrument;

            Button header = new Button();
            // The header text has the form "type - description   (interface)", where the interface
            // text comes from GetInterfaceText.
            header.Content = instrument.Type + " - " + instrument.Description + "   (" + GetInterfaceText(instrument) + ")";
            header.HorizontalContentAlignment = HorizontalAlignment.Left;
            header.Foreground = Brushes.White;
            header.Background = Brushes.Transparent;
            header.BorderThickness = new Thickness(0);
            header.FontSize = 16;
            header.Height = 35;
            header.Padding = new Thickness(8, 0, 0, 0);
            header.Tag = instrument;
            // Clicking the header opens the instrument in the add window for viewing and editing.
            header.Click += button_viewInstrument_Clicked;
            device.Children.Add(header);

            WrapPanel buttons = new WrapPanel();
            buttons.Margin = new Thickness(8, 0, 0, 5);
            // CreateButton sets the button's Tag to the instrument, and the three handlers read it
            // from there.
            buttons.Children.Add(CreateButton("t_add_measurement", instrument, button_addMeasurement_Clicked));
            buttons.Children.Add(CreateButton("t_export", instrument, button_exportInstrument_Clicked));
            buttons.Children.Add(CreateButton("t_delete_instrument", instrument, button_deleteInstrument_Clicked));
            device.Children.Add(buttons);

            StackPanel measurements = new StackPanel();
            measurements.Margin = new Thickness(20, 0, 0, 5);
            // The measurement handlers go from a row up to this panel and read the instrument from
            // its Tag.
            measurements.Tag = instrument;
            device.Children.Add(measurements);

            // An index at or past the end appends, so an index that is too large never throws.
            if (insertAt == -1 || insertAt >= stackpanel_devices.Children.Count)
            {
                stackpanel_devices.Children.Add(device);
            }
            else
            {
                // The old panel is removed and the new one takes its place, so both the panel
                // count and the order stay the same.
                stackpanel_devices.Children.RemoveAt(insertAt);
                stackpanel_devices.Children.Insert(insertAt, device);
            }

            // The rows are added only after the panel is in place. AddMeasurementToStackPanel
            // finds the panel by the instrument's index in SOPInstruments, so that index must
            // match the panel's position.
            for (int i = 0; i < instrument.Values.Count; i++)
            {
                AddMeasurementToStackPanel(instrument, -1, i);
            }
        }

        private Button CreateButton(string contentKey, object tag, RoutedEventHandler handler)
        {
            Button button = new Button();
            // Sets the button text from the localisation key instead of fixed text.
            App_LocalizationProvider.SetContentID(button, contentKey);
            button.Foreground = Brushes.White;
            button.Background = ButtonBrush;
            button.BorderThickness = new Thickness(0);
            button.Height = 26;
            button.Padding = new Thickness(8, 0, 8, 0);
            button.Margin = new Thickness(0, 0, 8, 0);
            button.Tag = tag;
            button.Click += handler;
            return button;
        }

        /// <summary>
        /// Shows the measurement valueIndex of instrument. insertAt -1 appends the row, any other
        /// index replaces the row there.
        /// </summary>
        public void AddMeasurementToStackPanel(SOPInstrument instrument, int insertAt, int valueIndex)
        {
            // The panel is found by list index. An instrument that is not in SOPInstruments, or
            // has no panel yet, adds no row and raises no error.
            int deviceIndex = SOPInstruments.IndexOf(instrument);
            if (deviceIndex == -1 || deviceIndex >= stackpanel_devices.Children.Count)
            {
                return;
            }
            StackPanel device = (StackPanel)stackpanel_devices.Children[deviceIndex];
            // Child 2 is the measurements panel that AddDeviceToStackPanel creates.
            StackPanel measurements = (StackPanel)device.Children[2];

            StackPanel row = NewMeasurementRow(GetValueNameAndUnit(instrument.Values[valueIndex]), button_viewMeasurement_Clicked, button_deleteMeasurement_Clicked);

            // As with instrument panels, -1 or an index past the end appends and any other index
            // replaces, so row i keeps showing Values[i].
            if (insertAt == -1 || insertAt >= measurements.Children.Count)
            {
                measurements.Children.Add(row);
            }
            else
            {
                measurements.Children.RemoveAt(insertAt);
                measurements.Children.Insert(insertAt, row);
            }
        }

        /// <summary>
        /// A measurement row: its name button opens it (view), the ✕ button removes it (delete).
        /// </summary>
        private StackPanel NewMeasurementRow(string text, RoutedEventHandler view, RoutedEventHandler delete)
        {
            StackPanel row = new StackPanel();
            row.Orientation = Orientation.Horizontal;
            row.Margin = new Thickness(0, 0, 0, 4);

            Button msrButton = new Button();
            msrButton.Content = text;
            msrButton.Foreground = Brushes.White;
            msrButton.Background = Brushes.Transparent;
            msrButton.BorderThickness = new Thickness(0);
            msrButton.HorizontalContentAlignment = HorizontalAlignment.Left;
            msrButton.MinWidth = 250;
            // The handlers find the row through the button's Parent, so both buttons must stay
            // direct children of the row.
            msrButton.Click += view;
            row.Children.Add(msrButton);

            Button deleteButton = new Button();
            deleteButton.Content = "✕";
            deleteButton.Foreground = Brushes.White;
            deleteButton.Background = Brushes.Transparent;
            deleteButton.BorderThickness = new Thickness(0);
            deleteButton.Width = 26;
            deleteButton.Click += delete;
            row.Children.Add(deleteButton);
            return row;
        }

        /// <summary>
        /// "name [unit]", as the measurement windows show a measurement.
        /// </summary>
        private string GetValueNameAndUnit(ValueDesc value)
        {
            string name = "";
            string unit = "";
            // Only named values carry a name and unit; any other ValueDesc is shown as " []".
            if (value is ValueDescNamed v)
            {
                name = v.Name; unit = v.Unit;
            }
            return name + " [" + unit + "]";
        }

        /// <summary>
        /// Port and address of the instrument as the add window names them.
        /// </summary>
        private string GetInterfaceText(SOPInstrument instrument)
        {
            // An instrument without an interface or configuration gets no interface text, and its
            // header ends in "()".
            if (instrument.InstrumentInterface == null || instrument.InstrumentInterface.Config == null)
            {
                return "";
            }
            switch (instrument.InstrumentInterface.Type)
            {
                case InterfaceType.SDI_12:
                    // The configuration is cast to the type that matches Type, so the two must
                    // agree or the cast throws.
                    ConfigSdi12 sdi12 = (ConfigSdi12)instrument.InstrumentInterface.Config;
                    return GetPortName((int)sdi12.Port, false) + ", " + App_LocalizationProvider.GetLocalizedString("t_sdi_12_address") + " " + sdi12.Address;
                case InterfaceType.MODBUS:
                    ConfigModbus modbus = (ConfigModbus)instrument.InstrumentInterface.Config;
                    return GetPortName((int)modbus.Port, true) + ", " + App_LocalizationProvider.GetLocalizedString("t_modbus_address") + " " + modbus.Address;
                case InterfaceType.ANALOG_IN:
                    // Ports are counted from zero and shown from one: port 0 shows as "Analog IN
                    // 1".
                    return "Analog IN " + ((int)((ConfigAnalogIn)instrument.InstrumentInterface.Config).Port + 1);
                case InterfaceType.DIGITAL_IN:
                    return "Digital IN " + ((int)((ConfigDigitalIn)instrument.InstrumentInterface.Config).Port + 1);
                case InterfaceType.RS_232:
                    return "RS-232 " + ((int)((ConfigRS232)instrument.InstrumentInterface.Config).Port + 1);
                case InterfaceType.PROPRIETARY:
                    // A proprietary interface is shown by its identifier alone.
                    return ((ConfigProprietary)instrument.InstrumentInterface.Config).Identifier;
            }
            return "";
        }

        /// <summary>
        /// The port as the add window lists it: "SDI-12 1", "SDI-12 2" for SDI-12, "RS-485 1" to
        /// "RS-485 3" and then "RS-232 1", "RS-232 2" for Modbus (see PortModbus).
        /// </summary>
        public string GetPortName(int port, bool isModbus)
        {
            if (isModbus)
            {
                // Modbus ports up to PORT_MODBUS_3 are RS-485 ports numbered from one; port 0
                // gives "RS-485 1".
                if (port <= (int)PortModbus.PORT_MODBUS_3)
                {
                    return "RS-485 " + (port + 1);
                }
                // Later Modbus ports are counted from PORT_MODBUS_RS232_1, which itself gives
                // "RS-232 1".
                return "RS-232 " + (port - (int)PortModbus.PORT_MODBUS_RS232_1 + 1);
            }
            return "SDI-12 " + (port + 1);
        }

        /// <summary>
        /// False when another instrument on the same SDI-12 or Modbus port has the same address.
        /// </summary>
        public bool CheckInstrumentAddresses(SOPInstrument instrument)
        {
            InterfaceType type = instrument.InstrumentInterface.Type;
            if (type != InterfaceType.SDI_12 && type != InterfaceType.MODBUS)
            {
                // Only SDI-12 and Modbus instruments have a bus address, so any other interface
                // always passes.
                return true;
            }
            bool isModbus = type == InterfaceType.MODBUS;
            // Ports are compared by their shown name and addresses as exact text, so two
            // instruments clash only when both strings are equal.
            string port = GetInstrumentPortName(instrument);
            string address = GetInstrumentAddress(instrument);

            foreach (SOPInstrument other in SOPInstruments)
            {
                // Reference inequality skips the instrument itself while it is being edited. The
                // type check comes first so that the casts in the two helpers always match the
                // other instrument's configuration.
                if (other != instrument && other.InstrumentInterface.Type == type &&
                    GetInstrumentPortName(other) == port && GetInstrumentAddress(other) == address)
                {
                    return false;
                }
            }
            return true;
        }

        private string GetInstrumentPortName(SOPInstrument instrument)
        {
            // Any non-Modbus instrument is read as SDI-12. CheckInstrumentAddresses calls this
            // only for those two types.
            if (instrument.InstrumentInterface.Type == InterfaceType.MODBUS)
            {
                return GetPortName((int)((ConfigModbus)instrument.InstrumentInterface.Config).Port, true);
            }
            return GetPortName((int)((ConfigSdi12)instrument.InstrumentInterface.Config).Port, false);
        }

        private string GetInstrumentAddress(SOPInstrument instrument)
        {
            if (instrument.InstrumentInterface.Type == InterfaceType.MODBUS)
            {
                return ((ConfigModbus)instrument.InstrumentInterface.Config).Address;
            }
            return ((ConfigSdi12)instrument.InstrumentInterface.Config).Address;
        }

        /// <summary>
        /// Marks the page as changed: the configuration has to be sent to the logger.
        /// </summary>
        private void SetChanged()
        {
            // Called after every local edit. The warning stays visible until an upload succeeds, a
            // load replaces the lists, or CheckIfSaved drops the changes.
            textblock_warning.Visibility = Visibility.Visible;
            button_updateConfiguration.IsEnabled = true;
        }

        private void button_addInstrument_Clicked(object sender, RoutedEventArgs e)
        {
            // A null current instrument tells the windows that no existing instrument is being
            // edited.
            CurrentSOPInstrument = null;
            // Index -1 marks a new instrument that is not yet in the list. The last argument is
            // false here and true only for an import.
            SmartObserverPlus_AddDeviceWindow addDeviceWindow = new SmartObserverPlus_AddDeviceWindow(this, new SOPInstrument(), -1, false);
            addDeviceWindow.ShowDialog();
        }

        private void button_viewInstrument_Clicked(object sender, RoutedEventArgs e)
        {
            SOPInstrument instrument = (SOPInstrument)((FrameworkElement)sender).Tag;
            CurrentSOPInstrument = instrument;
            // The instrument's list index matches the position of its panel in stackpanel_devices.
            SmartObserverPlus_AddDeviceWindow addDeviceWindow = new SmartObserverPlus_AddDeviceWindow(this, instrument, SOPInstruments.IndexOf(instrument), false);
            addDeviceWindow.ShowDialog();
        }

        private void button_deleteInstrument_Clicked(object sender, RoutedEventArgs e)
        {
            SOPInstrument instrument = (SOPInstrument)((FrameworkElement)sender).Tag;
            mw.Effect = new BlurEffect();
            var res = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_delete_instrument_confirm") + "\n\n" + instrument.Type + " - " + instrument.Description, App_MessageBoxWindow.MessageBoxButton.YesNo);
            mw.Effect = null;
            mw.Activate();
            if (res == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                // The same index is removed from the list and from the panels, which keeps the two
                // aligned.
                int index = SOPInstruments.IndexOf(instrument);
                SOPInstruments.RemoveAt(index);
                stackpanel_devices.Children.RemoveAt(index);
                SetChanged();
            }
        }

        private void button_addMeasurement_Clicked(object sender, RoutedEventArgs e)
        {
            SOPInstrument instrument = (SOPInstrument)((FrameworkElement)sender).Tag;
            mw.Effect = new BlurEffect();
            SmartObserverPlus_AddMeasurementWindow addMeasurementWindow = new SmartObserverPlus_AddMeasurementWindow(this, instrument, -1);
            addMeasurementWindow.ShowDialog();
        }

        private void button_viewMeasurement_Clicked(object sender, RoutedEventArgs e)
        {
            // The row's position in the measurements panel equals its index in instrument.Values,
            // because rows are built and removed alongside that list.
            StackPanel row = (StackPanel)((Button)sender).Parent;
            StackPanel measurements = (StackPanel)row.Parent;
            SOPInstrument instrument = (SOPInstrument)measurements.Tag;
            int valueIndex = measurements.Children.IndexOf(row);

            mw.Effect = new BlurEffect();
            SmartObserverPlus_AddMeasurementWindow addMeasurementWindow = new SmartObserverPlus_AddMeasurementWindow(this, instrument, valueIndex);
            addMeasurementWindow.ShowDialog();
        }

        private void button_deleteMeasurement_Clicked(object sender, RoutedEventArgs e)
        {
            StackPanel row = (StackPanel)((Button)sender).Parent;
            StackPanel measurements = (StackPanel)row.Parent;
            SOPInstrument instrument = (SOPInstrument)measurements.Tag;
            int valueIndex = measurements.Children.IndexOf(row);

            // The value and its row are removed at the same index, so the remaining rows still
            // match their values.
            instrument.Values.RemoveAt(valueIndex);
            measurements.Children.RemoveAt(valueIndex);
            SetChanged();
        }

        private void button_viewDiagram_Clicked(object sender, RoutedEventArgs e)
        {
            // The diagram window gets the current model list, including changes not yet uploaded.
            SmartObserverPlus_DevicesDiagramWindow diagramWindow = new SmartObserverPlus_DevicesDiagramWindow(SOPInstruments);
            diagramWindow.ShowDialog();
        }

        private void button_exportInstrument_Clicked(object sender, RoutedEventArgs e)
        {
            SOPInstrument instrument = (SOPInstrument)((FrameworkElement)sender).Tag;
            // The suggested file name is the instrument type with a .json ending.
            ExportJson(instrument, instrument.Type + ".json", "t_instrument_exported_to", "t_failed_to_export_instrument_to");
        }

        /// <summary>
        /// An imported instrument whose address is taken asks for a new address; otherwise it
        /// opens in the add window with its settings preloaded.
        /// </summary>
        private void button_importInstrument_Clicked(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog returns quietly. A file that is not valid JSON for the type gives
            // null and the format message.
            if (!TryImportJson(out SOPInstrument instrument, out string fileName))
            {
                return;
            }
            // An instrument without an interface or configuration is refused before the address
            // check, because that check reads both.
            if (instrument == null || instrument.InstrumentInterface == null || instrument.InstrumentInterface.Config == null)
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_file_not_in_correct_format_for_import"));
                return;
            }

            if (!CheckInstrumentAddresses(instrument))
            {
                // The message names the bus and the address that is already in use.
                bool isModbus = instrument.InstrumentInterface.Type == InterfaceType.MODBUS;
                string text = App_LocalizationProvider.GetLocalizedString(isModbus ? "t_instrument_with_same_modbus_address" : "t_instrument_with_same_sdi12_address") +
                    " (" + GetInstrumentAddress(instrument) + ") " + App_LocalizationProvider.GetLocalizedString("t_already_exists") +
                    "\n\n" + App_LocalizationProvider.GetLocalizedString("t_choose_another_address");
                mw.Effect = new BlurEffect();
                // The instrument and its file name go to the address window instead of being added
                // here.
                SmartObserverPlus_SelectNewAddressWindow selectNewAddressWindow = new SmartObserverPlus_SelectNewAddressWindow(text, isModbus, this, instrument, fileName);
                selectNewAddressWindow.ShowDialog();
                mw.Effect = null;
            }
            else
            {
                CurrentSOPInstrument = instrument;
                // Index -1 as for a new instrument, and true marks the call as an import.
                SmartObserverPlus_AddDeviceWindow addDeviceWindow = new SmartObserverPlus_AddDeviceWindow(this, instrument, -1, true);
                addDeviceWindow.ShowDialog();
            }
        }

        private void button_exportConfig_Clicked(object sender, RoutedEventArgs e)
        {
            // The logger id from the property list names the file; without it the suggested name
            // is "config_.json".
            InstrumentsAndVirtual config = new InstrumentsAndVirtual()
            {
                LoggerId = GetLoggerId(),
                Instruments = SOPInstruments,
                Measurement = VirtualMeasurements
            };
            ExportJson(config, "config_" + config.LoggerId + ".json", "t_config_exported_to", "t_failed_to_export_config_to");
        }

        /// <summary>
        /// Replaces the instruments and virtual measurements shown with the ones in the file.
        /// </summary>
        private void button_importConfig_Clicked(object sender, RoutedEventArgs e)
        {
            if (!TryImportJson(out InstrumentsAndVirtual config, out string fileName))
            {
                return;
            }
            // Instruments are required, while a missing list of virtual measurements is replaced
            // below by an empty one.
            if (config == null || config.Instruments == null)
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_file_not_in_correct_format_for_import"));
                return;
            }

            // The imported lists replace the model as a whole. Nothing is merged with what was
            // shown before.
            SOPInstruments = config.Instruments;
            VirtualMeasurements = config.Measurement ?? new List<VirtualMeasurement>();
            ResetInstrumentsList(SOPInstruments);
            ResetVirtualMsrsList(VirtualMeasurements);
            // The imported configuration exists only in the application until it is uploaded.
            SetChanged();
            mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_config_imported_from") + " " + fileName);
        }

        private void button_clearConfig_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new BlurEffect();
            var res = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_delete_config_confirm"), App_MessageBoxWindow.MessageBoxButton.YesNo);
            mw.Effect = null;
            mw.Activate();
            if (res == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                // Clearing only empties the local lists; the logger keeps its configuration until
                // an upload.
                SOPInstruments = new List<SOPInstrument>();
                VirtualMeasurements = new List<VirtualMeasurement>();
                ResetInstrumentsList(SOPInstruments);
                ResetVirtualMsrsList(VirtualMeasurements);
                SetChanged();
            }
        }

        private string GetLoggerId()
        {
            if (Properties != null)
            {
                foreach (DeviceProperty p in Properties)
                {
                    // The identification must match exactly, including the colon. The first
                    // matching property wins.
                    if (p.GetIdentification() == "#logger_id:")
                    {
                        return p.GetValueString();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Uploads a python script for firmware that has no custom script page.
        /// </summary>
        private void button_uploadPythonScript_Clicked(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Python Files (*.py;*.mpy)|*.py;*.mpy";
            // A cancelled file dialog ends the upload before the confirmation is asked.
            if (ofd.ShowDialog() != true)
            {
                return;
            }
            mw.Effect = new BlurEffect();
            var res = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_python_script_upload_confirm"), App_MessageBoxWindow.MessageBoxButton.YesNo);
            mw.Effect = null;
            mw.Activate();
            if (res == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                // The whole file is read into memory before the transfer.
                byte[] bytesPython = File.ReadAllBytes(ofd.FileName);
                // The extension check ignores case, so ".MPY" also counts as a compiled script.
                bool isMPY = Path.GetExtension(ofd.FileName).ToLower() == ".mpy";
                SmartObserverPlus_UploadPythonScript upload = new SmartObserverPlus_UploadPythonScript();
                // The script goes through its own upload object, not through the configuration
                // update and its warning.
                upload.UploadScript(SerialInterface, bytesPython, isMPY);
            }
        }

        #endregion

        #region Virtual measurements

        private void ResetVirtualMsrsList(List<VirtualMeasurement> virtualMeasurements)
        {
            // Child 0 holds the buttons of the section and stays.
            while (stackpanel_virtualMsrs.Children.Count > 1)
            {
                // Always removes index 1 until only child 0 is left.
                stackpanel_virtualMsrs.Children.RemoveAt(1);
            }
            foreach (VirtualMeasurement virtualMsr in virtualMeasurements)
            {
                // Rows are built with fromDevice true, so rebuilding does not mark the page as
                // changed; callers that need the mark call SetChanged themselves.
                AddVirtualMsrToStackPanel(virtualMsr, true);
            }
        }

        /// <summary>
        /// Appends one virtual measurement row after the section buttons, so list index N is child
        /// N + 1. fromDevice false marks the page as changed.
        /// </summary>
        public void AddVirtualMsrToStackPanel(VirtualMeasurement virtualMsr, bool fromDevice)
        {
            // Row text has the form " ⮜  name[unit]", with no space before the bracket.
            StackPanel row = NewMeasurementRow(" ⮜  " + virtualMsr.Name + "[" + virtualMsr.Unit + "]", button_viewVirtualMsr_Clicked, button_deleteVirtualMsr_Clicked);

            stackpanel_virtualMsrs.Children.Add(row);

            if (!fromDevice)
            {
                SetChanged();
            }
        }

        private void button_addVirtualMsr_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new BlurEffect();
            SmartObserverPlus_AddVirtualMeasurementWindow window = new SmartObserverPlus_AddVirtualMeasurementWindow(this, -1);
            window.ShowDialog();
        }

        private void button_viewVirtualMsr_Clicked(object sender, RoutedEventArgs e)
        {
            StackPanel row = (StackPanel)((Button)sender).Parent;
            // Subtracting one skips child 0, the section buttons.
            int index = stackpanel_virtualMsrs.Children.IndexOf(row) - 1;
            // A JSON snapshot from before the dialog lets the page see whether the window changed
            // the entry.
            string before = JsonConvert.SerializeObject(VirtualMeasurements[index]);

            mw.Effect = new BlurEffect();
            SmartObserverPlus_AddVirtualMeasurementWindow window = new SmartObserverPlus_AddVirtualMeasurementWindow(this, index);
            window.ShowDialog();

            // The window writes an update straight into the list.
            if (JsonConvert.SerializeObject(VirtualMeasurements[index]) != before)
            {
                SetChanged();
            }
        }

        private void button_deleteVirtualMsr_Clicked(object sender, RoutedEventArgs e)
        {
            StackPanel row = (StackPanel)((Button)sender).Parent;
            int index = stackpanel_virtualMsrs.Children.IndexOf(row) - 1;
            // List and row are removed together, keeping list index N at child N + 1.
            VirtualMeasurements.RemoveAt(index);
            stackpanel_virtualMsrs.Children.Remove(row);
            SetChanged();
        }

        private void button_exportVirtualMsrs_Clicked(object sender, RoutedEventArgs e)
        {
            // No file name is suggested for this export.
            ExportJson(VirtualMeasurements, "", "t_virtual_msrs_exported_to", "t_virtual_msrs_exported_to_fail");
        }

        /// <summary>
        /// The imported virtual measurements are appended to the ones shown.
        /// </summary>
        private void button_importVirtualMsrs_Clicked(object sender, RoutedEventArgs e)
        {
            if (!TryImportJson(out List<VirtualMeasurement> imported, out string fileName))
            {
                return;
            }
            if (imported == null)
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_file_not_in_correct_format_for_import"));
                return;
            }
            // Each imported entry is added to the model and gets a row, and each row addition
            // marks the page as changed.
            foreach (VirtualMeasurement virtualMsr in imported)
            {
                VirtualMeasurements.Add(virtualMsr);
                AddVirtualMsrToStackPanel(virtualMsr, false);
            }
            mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_virtual_msr_imported_from") + " " + fileName);
        }

        /// <summary>
        /// Asks for a JSON file and writes value to it; the message names the file, whether the
        /// write worked (okKey) or not (failKey).
        /// </summary>
        private void ExportJson(object value, string fileName, string okKey, string failKey)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "JSON files (*.json)|*.json";
            sfd.FileName = fileName;
            // A cancelled dialog writes nothing and shows no message.
            if (sfd.ShowDialog() == true)
            {
                string msg;
                try
                {
                    // Written with the same settings that the imports use, so type names
                    // round-trip.
                    File.WriteAllText(sfd.FileName, JsonConvert.SerializeObject(value, JsonSettings));
                    msg = App_LocalizationProvider.GetLocalizedString(okKey) + " " + sfd.FileName;
                }
                catch (Exception)
                {
                    // The exception text is dropped; the message names only the file.
                    msg = App_LocalizationProvider.GetLocalizedString(failKey) + " " + sfd.FileName;
                }
                mw.ShowMessage(msg);
            }
        }

        /// <summary>
        /// Asks for a JSON file and reads value from it. False when the dialog is cancelled; a
        /// file that cannot be read as T gives a null value.
        /// </summary>
        private bool TryImportJson<T>(out T value, out string fileName) where T : class
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "JSON files (*.json)|*.json";
            // Both out values are set before the dialog, so every return path has assigned them.
            value = null;
            fileName = "";
            if (ofd.ShowDialog() != true)
            {
                return false;
            }
            fileName = ofd.FileName;
            try
            {
                // A read or parse error is caught, and content that deserialises to null also
                // leaves value null. Callers check for null.
                value = JsonConvert.DeserializeObject<T>(File.ReadAllText(ofd.FileName), JsonSettings);
            }
            catch (Exception)
            {
                value = null;
            }
            return true;
        }

        #endregion

        #region Progress bar and messages

        public void OpenProgressBar()
        {
            // A new window every time, since a closed WPF window cannot be shown again.
            ProgressBar = new App_BytesTransferredProgressBar();
            // The blur stays after CloseProgressBar; ShowMessage, which follows every transfer,
            // removes it.
            mw.Effect = new BlurEffect();
            // ShowDialog blocks only the queued dispatcher call that opened the window. The worker
            // runs on, and CloseProgressBar ends the dialog.
            ProgressBar.ShowDialog();
        }

        public void CloseProgressBar()
        {
            ProgressBar.Close();
        }

        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            // The maximum is set before the value, so the value is not limited by the maximum of
            // the previous call.
            ProgressBar.progressBar_bytes.Maximum = maxValue;
            ProgressBar.progressBar_bytes.Value = currentValue;
            ProgressBar.textblock_percent.Text = text;
        }

        public void ShowMessage(string text)
        {
            // The message is modal. The blur is removed and the main window reactivated only after
            // it is closed.
            App_MessageBoxWindow.Show("", text, App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            mw.Activate();
        }

        #endregion
    }
}
