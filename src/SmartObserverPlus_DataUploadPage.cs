/*
 * Reads a device's data upload configuration over a serial command protocol, shows it in form
 * controls, and writes edited settings back. OnLoad prepares the controls once and, until a load
 * has completed, starts GetConfiguration. GetConfiguration's worker asks for a size, fetches CBOR
 * bytes in base64 blocks of 256, joins them and decodes them into Config;
 * bgw_GetRunWorkerCompleted then fills the form or shows defaults or a failure state. Any edit
 * makes the save button visible, and that visibility is the unsaved-changes flag read by
 * CheckIfSaved. Saving encodes the controls as CBOR and sends it in 128-byte blocks between a
 * begin command and a done command carrying length and CRC16; both transfers detach the serial
 * timer handler until their completion handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Media;
using System.Timers;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Media.Effects;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Highlighting;
using TalveVio.Properties;
using Microsoft.Win32;

namespace TalveVio
{
    public partial class SmartObserverPlus_DataUploadPage : Page
    {
        /// <summary>
        /// Signatures for marshalling UI work from worker threads through Dispatcher.BeginInvoke;
        /// each matches one helper method near the end of the class, e.g. UpdateProgressDelegate
        /// matches UpdateProgressbar.
        /// </summary>
        public delegate void OpenCloseProgressBarDelegate();
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        public delegate void ShowMessageDelegate(string text);
        public delegate void ButtonVisibilityDelegate(Button button, Visibility visibility);
        public delegate void TextBlockVisibilityDelegate(TextBlock textblock, Visibility visibility);
        public delegate void TextBoxVisibilityDelegate(TextBox textbox, Visibility visibility);
        public delegate void StackPanelVisibilityDelegate(StackPanel panel, Visibility visibility);
        public delegate void ComboboBoxSelectedIndexDelegate(ComboBox combobox, int index);
        public delegate void TextBoxTextDelegate(TextBox textbox, string text);

        /// <summary>
        /// Main window, used to blur it behind dialogs and to clear the blur and reactivate it
        /// afterwards.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;
        private bool isMPY;
        private App_SerialInterface SerialInterface;
        private List<DeviceProperty> Properties;
        private App_BytesTransferredProgressBar ProgressBar;
        /// <summary>
        /// Set by both workers before they report failure; bgw_GetRunWorkerCompleted compares it to
        /// one exact string to tell "no configuration stored" from other load failures.
        /// </summary>
        private string UpdateFailed;
        /// <summary>
        /// Becomes true when a load attempt completes, successful or not. Until then the change
        /// handlers do not show the save button, and while it is true OnLoad does not fetch again.
        /// </summary>
        public bool ConfigLoaded = false;
        /// <summary>
        /// Written by the load worker from the decoded CBOR and read on the UI thread by
        /// LoadConfiguration.
        /// </summary>
        private DataUploadConfig Config;
        /// <summary>
        /// True only until the first OnLoad has run InitElements; InitElements also reads it to
        /// hide the form until the first load completes.
        /// </summary>
        private bool FirstLoad = true;
        /// <summary>
        /// Set by OnLoad just before it reassigns the password, so passwordbox_PasswordChanged can
        /// ignore the change event that this assignment raises.
        /// </summary>
        private bool Reloaded = false;
        private string Pass = "";

        public SmartObserverPlus_DataUploadPage(App_SerialInterface serialInterface, List<DeviceProperty> properties)
        {
            // Controls exist only after InitializeComponent, so the stored references and handlers
            // come after it.
            InitializeComponent();

            SerialInterface = serialInterface;
            Properties = properties;

            // Static, app-wide event; the handler only acts while the page is loaded.
            App_MainWindow.LanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// Load data upload configuration when user enters data upload page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // On the first load the controls are reset and filled. On later loads the field values
            // are kept, the last loaded or saved password is put back, and the save button is
            // hidden.
            if (FirstLoad)
            {
                InitElements();

                FirstLoad = false;
            }
            else
            {
                Reloaded = true;
                passwordbox_password.Password = Pass;
                button_saveUploadConfiguration.Visibility = Visibility.Collapsed;
            }

            // A completed load, successful or not, is not repeated on re-entry. CheckIfSaved
            // clears ConfigLoaded when the user leaves without saving, so the next visit fetches
            // again.
            if (!ConfigLoaded)
            {
                // Load configuration worker thread
                Thread SwitchBGW = new Thread(() =>
                {
                    GetConfiguration();
                });

                if (!SwitchBGW.IsAlive)
                {
                    SwitchBGW.Start();
                }
            }
        }

        private void OnUnload(object sender, RoutedEventArgs e)
        {
            // Save button visibility is the unsaved flag, so unloading the page drops any pending
            // unsaved state.
            button_saveUploadConfiguration.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// On language changed
        /// </summary>
        private void OnLanguageChanged()
        {
            // Only update if already loaded
            if (this.IsLoaded == true)
            {
                // FormatHelp only rebuilds the upload-name help, which is made of separate
                // TextBlocks and needs re-splitting in the new language.
                FormatHelp();
            }
        }

        public void GetConfiguration()
        {
            // Detaching OnTimedEvent keeps the interface timer's work from running while this
            // transfer uses the port. bgw_GetRunWorkerCompleted attaches it again, so each path
            // through the worker must end there.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;

            var bgw = new BackgroundWorker();

            bgw.RunWorkerCompleted += bgw_GetRunWorkerCompleted;

            bgw.DoWork += (s, args) =>
            {

                OpenCloseProgressBarDelegate OpenProgressBarDel = OpenProgressBar;
                UpdateProgressDelegate UpdateProgressBarDel = UpdateProgressbar;

                var UIDispatcher = Application.Current.Dispatcher;
                // OpenProgressBar calls ShowDialog, which runs a nested message loop. The later
                // queued UpdateProgressbar calls therefore still execute while the dialog is open.
                _ = UIDispatcher.BeginInvoke(OpenProgressBarDel);
                _ = UIDispatcher.BeginInvoke(UpdateProgressBarDel, new object[] { App_LocalizationProvider.GetLocalizedString("t_preparing_to_load_config"), (double)0, (double)10 });

                string cmd = "#get_data_upload_settings\r\n";
                string resp = "#get_data_upload_settings: ";

                // Sends the request and waits up to 5000 ms for a line with the given prefix.
                // "ERROR" and "#no_response" are the only failure replies checked here.
                SerialInterface.SendRS232Command(cmd, resp, 1);
                string val = SerialInterface.GetRS232Response(resp, 5_000);

                if (val == "ERROR" || val == "#no_response")
                {
                    if (val == "ERROR")
                    {
                        UpdateFailed = "#get_data_upload_settings: ERROR";
                    }
                    else
                    {
                        UpdateFailed = "#get_data_upload_settings failed";
                    }
                    args.Result = false;
                    return;
                }

                // Any reply that does not split into exactly two comma-separated items fails here
                // without setting UpdateFailed.
                string[] resp_items = val.Split(new[] { "," }, StringSplitOptions.None);

                if (resp_items.Length != 2)
                {
                    args.Result = false;
                    return;
                }

                // The reply has the form "size,checksum". A size of 0 means the device holds no
                // stored settings. This is then handled the same way as an ERROR reply.
                int resp_size = Convert.ToInt32(resp_items[0]);
                if (resp_size == 0)
                {
                    UpdateFailed = "#get_data_upload_settings: ERROR";
                    args.Result = false;
                    return;
                }

                string checksum = resp_items[1];

                // Split into 256 Byte blocks
                int blockSize = 256;
                // Example: size 600 gives 2 full blocks and a remainder of 88, so maxBlocks is 3.
                // Requests go to offsets 0 and 256 with length 256, then to offset 512 with length
                // 88.
                int blocks = resp_size / blockSize;
                int blocks_remainder = resp_size % blockSize;

                int maxBlocks = blocks;
                int totalTransferMaxBlocks = blocks;
                if (blocks_remainder != 0)
                {
                    maxBlocks += 1;
                    totalTransferMaxBlocks += 1;
                }

                string output = "";

                int requestOffset = 0;
                byte[] rawData;

                List<byte[]> setDataUploadSettingsValues = new List<byte[]>();

                // Allows two GetBlock attempts per block. An empty reply decrements tries from 2
                // to 1 and repeats; a second empty reply brings it to 0 and breaks. A non-empty
                // first reply leaves tries at 1 and ends the loop normally.
                int tries = 2;
                for (int blockIndex = 0; blockIndex < blocks; blockIndex++)
                {
                    UIDispatcher.BeginInvoke(UpdateProgressBarDel, new object[] { App_LocalizationProvider.GetLocalizedString("t_loading_config") + "...", (double)blockIndex, (double)maxBlocks });

                    while (output.Length == 0)
                    {
                        output = SmartObserverPlus_CborBlocks.GetBlock(SerialInterface, "#get_data_upload_settings_block", requestOffset, blockSize);

                        --tries;
                        if (tries == 0)
                        {
                            break;
                        }
                    }

                    // Still empty after both attempts, so the load stops. The message records the
                    // offset, the length and the block position.
                    if (output.Length == 0)
                    {
                        UpdateFailed = "#get_data_upload_settings_block=" + requestOffset + "," + blockSize + "failed, block " + blockIndex + "/" + maxBlocks;
                        args.Result = false;
                        return;
                    }

                    // Spaces are stripped before decoding, since FromBase64String would otherwise
                    // take them as part of the input.
                    if (output.Contains(" "))
                    {
                        output = output.Replace(" ", "");
                    }

                    // Malformed base64 throws FormatException; it is caught and reported as a
                    // plain failed load.
                    try
                    {
                        rawData = System.Convert.FromBase64String(output);
                    }
                    catch
                    {
                        args.Result = false;
                        return;
                    }
                    setDataUploadSettingsValues.Add(rawData);

                    // Resetting output is needed because the retry loop only calls GetBlock while
                    // output is empty. tries is restored for the next block, and the offset
                    // advances by one block.
                    output = "";
                    tries = 2;
                    requestOffset += blockSize;
                }

                // The short tail block, with length blocks_remainder, is fetched with the same
                // two-attempt rule and the offset left by the loop.
                if (blocks_remainder != 0)
                {
                    output = "";
                    tries = 2;

                    while (output.Length == 0)
                    {
                        output = SmartObserverPlus_CborBlocks.GetBlock(SerialInterface, "#get_data_upload_settings_block", requestOffset, blocks_remainder);

                        --tries;
                        if (tries == 0)
                        {
                            break;
                        }
                    }
                    if (output.Length == 0)
                    {
                        UpdateFailed = "#get_data_upload_settings_block=" + requestOffset + "," + blocks_remainder + "failed, last block";
                        args.Result = false;
                        return;
                    }

                    if (output.Contains(" "))
                    {
                        output = output.Replace(" ", "");
                    }

                    // A decode exception here is not caught; it ends DoWork with an error, which
                    // the completion handler also treats as failure.
                    rawData = System.Convert.FromBase64String(output);
                    setDataUploadSettingsValues.Add(rawData);
                }

                // Sets the bar to full, with current value equal to maxBlocks.
                UIDispatcher.BeginInvoke(UpdateProgressBarDel, new object[] { App_LocalizationProvider.GetLocalizedString("t_loading_config") + "...", (double)maxBlocks, (double)maxBlocks });

                // Two passes join the decoded blocks in request order: the first sums their
                // lengths, the second copies each block at the running offset. Example: blocks of
                // 192, 192 and 66 bytes give a 450-byte array with copies at 0, 192 and 384.
                int totalLength = 0;
                for (int index = 0; index < setDataUploadSettingsValues.Count; index++)
                {
                    byte[] array = setDataUploadSettingsValues[index];
                    totalLength += array.Length;
                }
                byte[] newArray = new byte[totalLength];

                int offset = 0;
                for (int index = 0; index < setDataUploadSettingsValues.Count; index++)
                {
                    byte[] array = setDataUploadSettingsValues[index];

                    Array.Copy(array, 0, newArray, offset, array.Length);
                    offset += array.Length;
                }

                // Decodes the joined bytes into the configuration object, which is read later on
                // the UI thread by LoadConfiguration.
                Config = DataUploadConfig.FromCBOR(newArray);


                args.Result = true;
                return;

            };
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Once getting data upload configuration bgw is complete, load the configuration settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgw_GetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The && short-circuits, so e.Result is never read when e.Error is set; reading Result
            // on a worker that threw would rethrow the exception.
            bool val = e.Error == null && (bool)e.Result;

            OpenCloseProgressBarDelegate CloseProgressBarDel = CloseProgressBar;
            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;
            StackPanelVisibilityDelegate StackPanelVisibilityDel = StackPanelVisibility;
            ComboboBoxSelectedIndexDelegate ComboboxSelectedIndexDel = ComboboxSelectedIndex;
            ShowMessageDelegate ShowMessageDel = ShowMessage;

            var UIDispatcher = Application.Current.Dispatcher;
            // Closing is queued first, so the dialog's nested loop ends before the later queued
            // updates run.
            _ = UIDispatcher.BeginInvoke(CloseProgressBarDel);

            string msg = "";

            if (val == false)
            {
                // This exact string is set when the device answers ERROR or reports size 0, which
                // is treated as "no configuration stored". The form is then shown with default
                // selections instead of hiding it.
                if (UpdateFailed == "#get_data_upload_settings: ERROR")
                {
                    msg = App_LocalizationProvider.GetLocalizedString("t_no_config_on_device2");

                    // Shows the form and clock-sync panel with first-entry defaults so the user
                    // can create a configuration; reload is hidden because there is nothing to
                    // reload.
                    _ = UIDispatcher.BeginInvoke(StackPanelVisibilityDel, new object[] { stackpanel_outer, Visibility.Visible });
                    _ = UIDispatcher.BeginInvoke(StackPanelVisibilityDel, new object[] { stackpanel_clockSync, Visibility.Visible });
                    _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_reloadConfiguration, Visibility.Collapsed });

                    _ = UIDispatcher.BeginInvoke(ComboboxSelectedIndexDel, new object[] { combobox_protocolType, 0 });
                    _ = UIDispatcher.BeginInvoke(ComboboxSelectedIndexDel, new object[] { combobox_requestType, 0 });
                    _ = UIDispatcher.BeginInvoke(ComboboxSelectedIndexDel, new object[] { combobox_httpDataFormat, 0 });
                    _ = UIDispatcher.BeginInvoke(ComboboxSelectedIndexDel, new object[] { combobox_httpDataFormat, 0 });
                    _ = UIDispatcher.BeginInvoke(ComboboxSelectedIndexDel, new object[] { combobox_ftpDataFormat, 0 });
                    _ = UIDispatcher.BeginInvoke(ComboboxSelectedIndexDel, new object[] { combobox_ftpDateTimeFormat, 0 });
                    _ = UIDispatcher.BeginInvoke(ComboboxSelectedIndexDel, new object[] { combobox_timeSource, 0 });
                }
                else
                {
                    // Any other failure hides the form and offers the reload button, which calls
                    // GetConfiguration again.
                    msg = App_LocalizationProvider.GetLocalizedString("t_load_config_fail");

                    _ = UIDispatcher.BeginInvoke(StackPanelVisibilityDel, new object[] { stackpanel_outer, Visibility.Collapsed });
                    _ = UIDispatcher.BeginInvoke(StackPanelVisibilityDel, new object[] { stackpanel_clockSync, Visibility.Collapsed });
                    _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_reloadConfiguration, Visibility.Visible });
                }
            }
            else
            {
                // LoadConfiguration touches controls and must run on the UI thread. Invoke waits
                // for it, so the form is filled before the visibility updates below are queued.
                this.Dispatcher.Invoke(() =>
                {
                    LoadConfiguration(Config);
                });

                msg = App_LocalizationProvider.GetLocalizedString("t_load_config_success");

                _ = UIDispatcher.BeginInvoke(StackPanelVisibilityDel, new object[] { stackpanel_outer, Visibility.Visible });
                _ = UIDispatcher.BeginInvoke(StackPanelVisibilityDel, new object[] { stackpanel_clockSync, Visibility.Visible });
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_reloadConfiguration, Visibility.Collapsed });
            }
            // Set on every outcome. From here on, control changes mark the form unsaved.
            ConfigLoaded = true;

            _ = UIDispatcher.BeginInvoke(ShowMessageDel, new object[] { msg });

            // Queued after the message, so the collapse follows the earlier queued updates.
            if (button_saveUploadConfiguration != null)
            {
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Collapsed });
            }
            // Re-attaches the timer handler that GetConfiguration detached.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Load configuration settings stored on device
        /// </summary>
        /// <param name="dataUploadConfig"></param>
        private void LoadConfiguration(DataUploadConfig dataUploadConfig)
        {
            // The handler is attached just before SelectedIndex is set, so a change of index runs
            // combobox_protocolType_SelectionChanged. That call switches panels, clears the text
            // fields through InitElements and rebuilds the time-source list. Every field below
            // must therefore be filled after this line.
            combobox_protocolType.SelectionChanged += combobox_protocolType_SelectionChanged;
            // The device's protocol number is mapped to a list position: 0 and 1 go to 0, 4 to 1,
            // 2 to 2 and 3 to 3; unknown numbers go to 0.
            combobox_protocolType.SelectedIndex = GetComboboxItemIndex((int)dataUploadConfig.Protocol);
            // The stored interface number is used directly as the position in the list that
            // InitElements built.
            combobox_defaultInterface.SelectedIndex = (int)dataUploadConfig.Interface;

            // Must follow the protocol selection, because the time-source items depend on the
            // protocol. The device number is looked up by content ID in the rebuilt list.
            combobox_timeSource.SelectedIndex = GetTimeSourceIndex((int)dataUploadConfig.TimeSource);

            // Protocol numbers 0 and 1 carry HTTP_Settings. The cast throws if Settings holds
            // another type.
            if ((int)dataUploadConfig.Protocol < 2)
            {
                HTTP_Settings settings = new HTTP_Settings();
                settings = (HTTP_Settings)dataUploadConfig.Settings;

                textbox_url.Text = settings.Url;

                // Setting the request type runs its SelectionChanged handler, which resets both
                // HTTP format combos to 0 for POST. The stored formats are therefore assigned
                // afterwards.
                combobox_requestType.SelectedIndex = (int)settings.RequestType;

                if (settings.RequestType == RequestType.TYPE_POST)
                {
                    POSTConfig postSettings = (POSTConfig)settings.RequestTypeConfig;

                    combobox_httpDateTimeFormat.SelectedIndex = (int)postSettings.Date;
                    combobox_httpDataFormat.SelectedIndex = (int)postSettings.Data;

                    // A custom data format carries a base64 script, decoded with the system
                    // default encoding to match button_importPythonScript_Clicked.
                    if (postSettings.Data == DataFormat.DATA_CUSTOM)
                    {
                        byte[] pythonCodeRaw = System.Convert.FromBase64String(postSettings.Python);
                        textbox_python.Text = System.Text.Encoding.Default.GetString(pythonCodeRaw);
                    }
                }
            }
            else if ((int)dataUploadConfig.Protocol == (int)ProtocolType.TYPE_HTTP_HYDROVIEW)
            {
                HTTP_HYDROVIEW_Settings settings = new HTTP_HYDROVIEW_Settings();
                settings = (HTTP_HYDROVIEW_Settings)dataUploadConfig.Settings;

                textbox_url.Text = settings.Url;
            }
            else
            {
                // Every protocol number other than 0, 1 and TYPE_HTTP_HYDROVIEW is read as
                // FTP_Settings.
                FTP_Settings settings = new FTP_Settings();
                settings = (FTP_Settings)dataUploadConfig.Settings;

                textbox_serverAddress.Text = settings.ServerAddress;
                textbox_serverPort.Text = settings.Port;
                textbox_username.Text = settings.Username;
                passwordbox_password.Password = settings.Password;
                // Pass keeps the loaded password, and after a save the saved one, so OnLoad can
                // put it back into the PasswordBox when the page is shown again.
                Pass = settings.Password;

                textbox_ftpUploadName.Text = settings.UploadName;

                // The FTP format combos are set after the protocol change above, which had reset
                // them to 0.
                combobox_ftpDateTimeFormat.SelectedIndex = (int)settings.Date;
                combobox_ftpDataFormat.SelectedIndex = (int)settings.Data;

                if (settings.Data == DataFormat.DATA_CUSTOM)
                {
                    byte[] pythonCodeRaw = System.Convert.FromBase64String(settings.Python);
                    textbox_python.Text = System.Text.Encoding.Default.GetString(pythonCodeRaw);
                }
            }
            // Written for every protocol. combobox_timeSource_SelectionChanged shows it only when
            // the NTP source is selected.
            textbox_ntpServerAddress.Text = dataUploadConfig.NTPServerAddress;
        }


        /// <summary>
        /// Resets the form to blank defaults. Besides OnLoad, it is called by the protocol handler
        /// on every protocol change and by CheckIfSaved when the user leaves unsaved.
        /// </summary>
        private void InitElements()
        {
            textblock_helpName.Text = "";
            textblock_helpText.Text = "";

            // Default upload name; the FTP branch of CheckTextBoxes will not accept it empty.
            textbox_ftpUploadName.Text = "data.csv";
            passwordbox_password.Password = "";
            // Pass follows the just-cleared PasswordBox, so a later OnLoad restores an empty
            // password until a load or save sets it again.
            Pass = passwordbox_password.Password;
            textbox_serverAddress.Text = "";
            textbox_serverPort.Text = "";
            textbox_url.Text = "";
            textbox_username.Text = "";

            textbox_python.TextArea.TextView.Margin = new Thickness(5, 0, 10, 0);
            stackpanel_python.Visibility = Visibility.Collapsed;

            // The highlighting definition is read from an embedded resource byte array; the using
            // block disposes the reader after loading.
            using (XmlTextReader reader = new XmlTextReader(new StreamReader(new MemoryStream(TalveVio.Properties.Resources.Python_Dark_Mode))))
            {
                textbox_python.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
            }

            button_saveUploadConfiguration.Visibility = Visibility.Collapsed;

            // init available interfaces
            if (combobox_defaultInterface.Items.Count == 0)
            {
                var ethernetPort = new ComboBoxItem();
                App_LocalizationProvider.SetContentID(ethernetPort, "t_ethernet_btn");
                combobox_defaultInterface.Items.Add(ethernetPort);

                foreach (DeviceProperty property in Properties)
                {
                    if (property.GetIdentification() == "#slot_a:" && property.GetValueString() != "none")
                    {
                        var slotA = new ComboBoxItem();
                        App_LocalizationProvider.SetContentID(slotA, "t_modem_a");
                        combobox_defaultInterface.Items.Add(slotA);
                    }
                    if (property.GetIdentification() == "#slot_b:" && property.GetValueString() != "none")
                    {
                        var slotB = new ComboBoxItem();
                        App_LocalizationProvider.SetContentID(slotB, "t_modem_b");
                        combobox_defaultInterface.Items.Add(slotB);
                    }
                }
            }

            // Rebuilt on every reset, because the available sources depend on the modules and the
            // selected protocol.
            FillTimeSourceCombobox();

            // FirstLoad is still true only during the first OnLoad call, so the form stays hidden
            // until the first load completes.
            if (FirstLoad)
            {
                stackpanel_outer.Visibility = Visibility.Collapsed;
                button_reloadConfiguration.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds the time-source list. The NTP item is always index 0; a GPS item follows when any
        /// slot holds a module; one extra item is added and selected depending on the protocol's
        /// content ID. Example: slot A fitted and the generic HTTP protocol selected gives NTP, GPS
        /// and HTTP date header, with index 2 selected.
        /// </summary>
        private void FillTimeSourceCombobox()
        {
            // Clearing raises SelectionChanged with no selected item;
            // combobox_timeSource_SelectionChanged handles that with its null check.
            combobox_timeSource.Items.Clear();

            var ntpInterface = new ComboBoxItem();
            App_LocalizationProvider.SetContentID(ntpInterface, "t_ntp_server");
            combobox_timeSource.Items.Add(ntpInterface);

            bool hasModule = false;
            foreach (DeviceProperty property in Properties)
            {
                if (property.GetIdentification() == "#slot_a:" && property.GetValueString() != "none")
                {
                    hasModule = true;
                }
                if (property.GetIdentification() == "#slot_b:" && property.GetValueString() != "none")
                {
                    hasModule = true;
                }
            }

            if(hasModule)
            {
                var gpsTime = new ComboBoxItem();
                App_LocalizationProvider.SetContentID(gpsTime, "t_gps_time");
                combobox_timeSource.Items.Add(gpsTime);
            }

            var protocolItem = (ComboBoxItem)combobox_protocolType.SelectedItem;
            // Selecting NTP first gives a selection when the protocol adds no extra item; the
            // branches below override it.
            combobox_timeSource.SelectedIndex = 0;

            if (protocolItem != null)
            {
                string protNo = App_LocalizationProvider.GetContentID(protocolItem);

                if (protNo == "t_http_hydroview")
                {
                    var hydroTime = new ComboBoxItem();
                    App_LocalizationProvider.SetContentID(hydroTime, "t_hydroview_server");
                    combobox_timeSource.Items.Add(hydroTime);

                    combobox_timeSource.SelectedItem = hydroTime;
                }
                if (protNo == "t_http_generic")
                {
                    var httpServerDateHeader = new ComboBoxItem();
                    App_LocalizationProvider.SetContentID(httpServerDateHeader, "t_http_server_date_header");
                    combobox_timeSource.Items.Add(httpServerDateHeader);

                    combobox_timeSource.SelectedItem = httpServerDateHeader;
                }
            }
        }

        /// <summary>
        /// Show more HTTP parameters if HTTP chosen as protocol type, also clear text box values if protocol type changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combobox_protocolType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The branch choice relies on the displayed item text: any text containing "HTTP"
            // selects the HTTP panels, and anything else selects the FTP panels.
            var item = (ComboBoxItem)((ComboBox)sender).SelectedItem;

            if (item.Content.ToString().Contains("HTTP"))
            {
                stackpanel_httpNames.Visibility = Visibility.Visible;
                stackpanel_httpValues.Visibility = Visibility.Visible;

                // This HTTP variant uses only the URL, so request type and both format rows are
                // hidden.
                if (item.Content.ToString().Contains("Hydroview"))
                {
                    textblock_requestType.Visibility = Visibility.Collapsed;
                    combobox_requestType.Visibility = Visibility.Collapsed;

                    textblock_httpDataFormat.Visibility = Visibility.Collapsed;
                    combobox_httpDataFormat.Visibility = Visibility.Collapsed;

                    textblock_httpDateTimeFormat.Visibility = Visibility.Collapsed;
                    combobox_httpDateTimeFormat.Visibility = Visibility.Collapsed;
                }
                else
                {
                    textblock_requestType.Visibility = Visibility.Visible;
                    combobox_requestType.Visibility = Visibility.Visible;

                    // Setting the request type runs its handler, which shows or hides the format
                    // rows to match.
                    combobox_requestType.SelectedIndex = 0;
                }
                stackpanel_ftpNames.Visibility = Visibility.Collapsed;
                stackpanel_ftpValues.Visibility = Visibility.Collapsed;

                textbox_python.Height = 250;
                // Clears the fields from the previous protocol; InitElements also collapses the
                // script editor panel.
                InitElements();
            }
            else
            {
                stackpanel_ftpNames.Visibility = Visibility.Visible;
                stackpanel_ftpValues.Visibility = Visibility.Visible;

                stackpanel_httpNames.Visibility = Visibility.Collapsed;
                stackpanel_httpValues.Visibility = Visibility.Collapsed;

                textbox_python.Height = 180;

                combobox_ftpDataFormat.SelectedIndex = 0;
                combobox_ftpDateTimeFormat.SelectedIndex = 0;

                // InitElements blanks the port, so the defaults are written after it: exact text
                // "FTP" gives "21" and "SFTP" gives "22", and any other text leaves the port
                // empty.
                InitElements();

                if (item.Content.ToString() == "FTP")
                {
                    textbox_serverPort.Text = "21";
                }
                else if (item.Content.ToString() == "SFTP")
                {
                    textbox_serverPort.Text = "22";
                }
            }

            // The time-source choices depend on the new protocol, so the list is rebuilt here.
            FillTimeSourceCombobox();

            var UIDispatcher = Application.Current.Dispatcher;
            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;

            if (button_saveUploadConfiguration != null && ConfigLoaded)
            {
                // Config now different from saved config, show save button
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Visible });
            }
        }

        private void combobox_defaultInterface_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var UIDispatcher = Application.Current.Dispatcher;
            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;

            if (button_saveUploadConfiguration != null && ConfigLoaded)
            {
                // Config now different from saved config, show save button
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Visible });
            }
        }

        private void combobox_timeSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var UIDispatcher = Application.Current.Dispatcher;
            TextBlockVisibilityDelegate TextBlockVisibilityDel = TextBlockVisibility;
            TextBoxVisibilityDelegate TextBoxVisibilityDel = TextBoxVisibility;

            var item = (ComboBoxItem)((ComboBox)sender).SelectedItem;
            // The list is cleared during FillTimeSourceCombobox, leaving no selected item, hence
            // the null check.
            if (item != null)
            {
                // The displayed text is mapped back to its localization key, so the comparison
                // holds in every language.
                if(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(item.Content.ToString()) == "t_ntp_server")
                {
                    _ = UIDispatcher.BeginInvoke(TextBlockVisibilityDel, new object[] { textblock_ntpServerAddress, Visibility.Visible });
                    _ = UIDispatcher.BeginInvoke(TextBoxVisibilityDel, new object[] { textbox_ntpServerAddress, Visibility.Visible });
                }
                else
                {
                    _ = UIDispatcher.BeginInvoke(TextBlockVisibilityDel, new object[] { textblock_ntpServerAddress, Visibility.Collapsed });
                    _ = UIDispatcher.BeginInvoke(TextBoxVisibilityDel, new object[] { textbox_ntpServerAddress, Visibility.Collapsed });
                }
            }

            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;

            if (button_saveUploadConfiguration != null && ConfigLoaded)
            {
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Visible });
            }
        }

        /// <summary>
        /// Handles enabling/disabling http option textblocks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combobox_requestType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = (ComboBoxItem)((ComboBox)sender).SelectedItem;
            var protocolType = (ComboBoxItem)combobox_protocolType.SelectedItem;

            // Compares the displayed text. Choosing POST resets both format combos to their first
            // entries; any other type also hides the script editor.
            if (item.Content.ToString() == "POST") // json variables should only be visible on POST content
            {
                textblock_httpDataFormat.Visibility = Visibility.Visible;
                combobox_httpDataFormat.Visibility = Visibility.Visible;

                textblock_httpDateTimeFormat.Visibility = Visibility.Visible;
                combobox_httpDateTimeFormat.Visibility = Visibility.Visible;

                combobox_httpDataFormat.SelectedIndex = 0;
                combobox_httpDateTimeFormat.SelectedIndex = 0;
            }
            else
            {
                textblock_httpDataFormat.Visibility = Visibility.Collapsed;
                combobox_httpDataFormat.Visibility = Visibility.Collapsed;

                textblock_httpDateTimeFormat.Visibility = Visibility.Collapsed;
                combobox_httpDateTimeFormat.Visibility = Visibility.Collapsed;
                stackpanel_python.Visibility = Visibility.Collapsed;
            }

            var UIDispatcher = Application.Current.Dispatcher;
            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;

            if (button_saveUploadConfiguration != null && ConfigLoaded)
            {
                // Config now different from saved config, show save button
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Visible });
            }
        }

        /// <summary>
        /// Show save button if unsaved changes are made to any textbox, if "empty" return to hidden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var UIDispatcher = Application.Current.Dispatcher;
            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;

            // Fires for any text edit, including programmatic ones. Once a load attempt has
            // completed, any such change marks the form unsaved.
            if (button_saveUploadConfiguration != null && ConfigLoaded)
            {
                // Config now different from saved config, show save button
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Visible });
            }
        }

        private void passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var UIDispatcher = Application.Current.Dispatcher;
            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;

            if (button_saveUploadConfiguration != null && ConfigLoaded)
            {
                // Config now different from saved config, show save button
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Visible });

                // The first event after OnLoad restores the password queues a show and then a
                // collapse, so the button ends hidden. Clearing Reloaded lets later edits count.
                // The flag stays set until an event arrives while ConfigLoaded is true.
                if (Reloaded) // setting pass word box again will invoke event, but not actual change
                {
                    _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Collapsed });
                    Reloaded = false;
                }
            }
        }
        /// <summary>
        /// Show regular text when password box shows hashed characters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_password_MouseDown(object sender, MouseEventArgs e)
        {
            // Copies the password into the plain text box only while the button is held. Edits
            // made in the text box are not copied back on release.
            textbox_password.Text = passwordbox_password.Password;

            passwordbox_password.Visibility = Visibility.Collapsed;
            textbox_password.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Vice versa of "button_Password_MouseDown"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_password_MouseUp(object sender, MouseEventArgs e)
        {
            passwordbox_password.Visibility = Visibility.Visible;
            textbox_password.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Show more data format parameters if python was selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combobox_dataFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = (ComboBoxItem)((ComboBox)sender).SelectedItem;

            // Compares the displayed text with the localized custom label, so it works in any
            // language. Showing the panel here does not fill the editor.
            if (item.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_custom"))
            {
                stackpanel_python.Visibility = Visibility.Visible;
            }
            else
            {
                stackpanel_python.Visibility = Visibility.Collapsed;
            }

            var UIDispatcher = Application.Current.Dispatcher;
            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;

            if (button_saveUploadConfiguration != null && ConfigLoaded)
            {
                // Config now different from saved config, show save button
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Visible });
            }
        }

        private void previewMouseDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The clicked element must sit inside a StackPanel that itself sits inside a
            // StackPanel; ShowHelp casts both parents.
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelp(element);
        }

        private void textblock_python_PreviewMouseDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            string title = App_LocalizationProvider.GetLocalizedString("t_custom_python_script");
            // Strips "# " and blank-line breaks from the localized title before showing it, then
            // binds both help blocks to their content IDs.
            textblock_helpName.Text = title.Replace("# ", "").Replace("\n\n", "");
            
            App_LocalizationProvider.SetContentID(textblock_helpName, "t_custom_python_script");
            App_LocalizationProvider.SetContentID(textblock_helpText, "t_custom_python_script_help");
        }

        private void button_importPythonScript_Clicked(object sender, RoutedEventArgs e)
        {
            byte[] byteArray = null;

            // Only .py and .mpy files are offered. A cancelled dialog leaves the editor unchanged.
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Filter = "Python Files (*.py;*.mpy)|*.py;*.mpy"
            };

            var fileDialogResult = fileDialog.ShowDialog();
            if (fileDialogResult == true)
            {
                byteArray = File.ReadAllBytes(fileDialog.FileName);
                // File bytes are decoded with the system default encoding. When saving,
                // GetDataUploadParams encodes with ASCII, which replaces any non-ASCII character
                // with '?'.
                textbox_python.Text = Encoding.Default.GetString(byteArray);
            }
        }

        public void OpenProgressBar()
        {
            // A new dialog is created per transfer, and CloseProgressBar closes only the latest
            // one. ShowDialog blocks inside its dispatcher operation until the dialog closes.
            ProgressBar = new App_BytesTransferredProgressBar();

            // The blur is not removed on close; ShowMessage clears it after the result message.
            mw.Effect = new BlurEffect();
            ProgressBar.ShowDialog();
        }
        public void CloseProgressBar()
        {
            ProgressBar.Close();
        }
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
        /// <summary>
        /// Small setters matching the delegate types above, so worker threads can queue control
        /// changes through BeginInvoke.
        /// </summary>
        public void ButtonVisibility(Button button, Visibility visibility)
        {
            button.Visibility = visibility;
        }
        public void TextBlockVisibility(TextBlock textblock, Visibility visibility)
        {
            textblock.Visibility = visibility;
        }
        public void TextBoxVisibility(TextBox textbox, Visibility visibility)
        {
            textbox.Visibility = visibility;
        }
        public void StackPanelVisibility(StackPanel panel, Visibility visibility)
        {
            panel.Visibility = visibility;
        }
        public void ComboboxSelectedIndex(ComboBox combobox, int index)
        {
            combobox.SelectedIndex = index;
        }
        public void TextBoxText(TextBox textbox, string text)
        {
            textbox.Text = text;
        }


        /// <summary>
        /// Check that all textbox fields were filled in, does not check contents
        /// </summary>
        /// <returns></returns>
        private bool CheckTextBoxes(int protocol)
        {
            // Takes the device protocol number, not the combo index. 0, 1 and 4 select the HTTP
            // value panel, and 2 and 3 the FTP panel. Any other value leaves an empty StackPanel,
            // so the check passes.
            var valid = true;

            StackPanel boxContent = new StackPanel();
            switch (protocol)
            {
                case 0:
                    boxContent = stackpanel_httpValues;
                    break;
                case 1:
                    boxContent = stackpanel_httpValues;
                    break;
                case 2:
                    boxContent = stackpanel_ftpValues;
                    break;
                case 3:
                    boxContent = stackpanel_ftpValues;
                    break;
                case 4:
                    boxContent = stackpanel_httpValues;
                    break;
            }

            // Only direct children whose type is exactly TextBox are checked, whether visible or
            // not. A PasswordBox is not a TextBox, so the password is not checked.
            foreach (FrameworkElement element in boxContent.Children)
            {
                if (element.GetType() == typeof(TextBox))
                {
                    TextBox field = (TextBox)element;

                    // The reveal text box is skipped because it only holds text while the reveal
                    // button is pressed.
                    if (field.Name != "textbox_password")
                    {
                        if (field.Text == "")
                        {
                            valid = false;
                            break;
                        }
                    }
                }
            }
            return valid;
        }

        private void button_saveUploadConfiguration_Clicked(object sender, RoutedEventArgs e)
        {
            // Every early return below must re-attach this handler; on the normal path
            // bgw_SetRunWorkerCompleted does it.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;

            // Set data upload configuration worker

            DataUploadConfig config = new DataUploadConfig();

            // Collects the current control values; config.Set turns them into the configuration
            // that is validated and encoded below.
            var cboxNums = GetDataUploadParams();

            config.Set(cboxNums);

            int protocol = (int)config.Protocol;

            if (!CheckTextBoxes(protocol))
            {
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_fill_in_all_fields"));
                mw.Effect = null;

                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                return;
            }

            // Only FTP protocol numbers 2 and 3 carry a port, and it must parse as int. Example:
            // "21a" is rejected, "2121" passes.
            if (protocol > 1 && protocol != 4)
            {
                if (!int.TryParse(textbox_serverPort.Text, out _))
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_server_port_must_be_number"));
                    mw.Effect = null;

                    SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                    return;
                }
            }

            byte[] configCbor = config.ToCBOR();

            // CRC16 over the whole encoded buffer, sent with its length in the final done command.
            ushort checksum = App_Crc16_FirmRevD.ComputeChecksum(configCbor);

            var bgw = new BackgroundWorker();

            bgw.RunWorkerCompleted += bgw_SetRunWorkerCompleted;

            bgw.DoWork += (s, args) =>
            {
                OpenCloseProgressBarDelegate OpenProgressBarDel = OpenProgressBar;
                UpdateProgressDelegate UpdateProgressBarDel = UpdateProgressbar;

                var UIDispatcher = Application.Current.Dispatcher;
                _ = UIDispatcher.BeginInvoke(OpenProgressBarDel);

                _ = UIDispatcher.BeginInvoke(UpdateProgressBarDel, new object[] { App_LocalizationProvider.GetLocalizedString("t_preparing_to_update_config") + "...", (double)0, (double)10 });

                // Split into 128 chunks
                int blockSize = 128;
                // Example: 300 bytes give 2 full blocks at offsets 0 and 128 and a 44-byte block
                // at 256, so the progress maximum is 3.
                int blocks = configCbor.Length / blockSize;
                int blocks_remainder = configCbor.Length % blockSize;

                int totalTransferMaxBlocks = blocks;
                if (blocks_remainder != 0)
                {
                    totalTransferMaxBlocks += 1;
                }

                byte[] rawData;

                string cmd = "#begin_set_data_upload_settings\r\n";
                string resp = "#begin_set_data_upload_settings: ";

                // Only a missing reply counts as failure for the begin command; any other reply
                // lets the block transfer start.
                SerialInterface.SendRS232Command(cmd, resp, 1);

                if (SerialInterface.GetRS232Response(resp, 5000) == "#no_response")
                {
                    UpdateFailed = "#begin_set_data_upload_settings failed";
                    args.Result = false;
                    return;
                }

                int requestOffset = 0;
                bool blockSuccess = false;
                int tries = 2;
                string dataAsString = "";

                for (int blockIndex = 0; blockIndex < blocks; blockIndex++)
                {
                    UIDispatcher.BeginInvoke(UpdateProgressBarDel, new object[] { App_LocalizationProvider.GetLocalizedString("t_updating_config") + "...", (double)blockIndex, (double)totalTransferMaxBlocks });

                    rawData = new byte[blockSize];
                    Array.Copy(configCbor, requestOffset, rawData, 0, blockSize);

                    dataAsString = System.Convert.ToBase64String(rawData);

                    // Two attempts per block. Each false result decrements tries, and reaching 0
                    // breaks out. Success on the second attempt leaves tries at 1, so the check
                    // below passes.
                    while (blockSuccess == false)
                    {
                        blockSuccess = SmartObserverPlus_CborBlocks.SendBlock(SerialInterface, "#set_data_upload_settings_block", requestOffset, blockSize, dataAsString);

                        if (blockSuccess == false)
                        {
                            --tries;
                            if (tries == 0)
                            {
                                break;
                            }
                        }

                    }

                    if (tries == 0)
                    {
                        UpdateFailed = "set idata_upload_settings block failed, block " + blockIndex + "/" + totalTransferMaxBlocks + "\n\n#set_data_upload_settings_block=" + requestOffset;
                        args.Result = false;
                        return;
                    }

                    // blockSuccess must be reset, or the retry loop would not send the next block.
                    blockSuccess = false;
                    tries = 2;
                    requestOffset += blockSize;

                }

                // The tail block has length blocks_remainder, is taken from the offset the loop
                // reached, and follows the same two-attempt rule.
                if (blocks_remainder != 0)
                {
                    blockSuccess = false;
                    tries = 2;

                    rawData = new byte[blocks_remainder];
                    Array.Copy(configCbor, requestOffset, rawData, 0, blocks_remainder);

                    dataAsString = System.Convert.ToBase64String(rawData);

                    while (blockSuccess == false)
                    {

                        blockSuccess = SmartObserverPlus_CborBlocks.SendBlock(SerialInterface, "#set_data_upload_settings_block", requestOffset, blocks_remainder, dataAsString);

                        if (blockSuccess == false)
                        {
                            --tries;
                            if (tries == 0)
                            {
                                break;
                            }
                        }
                    }

                    if (tries == 0)
                    {
                        UpdateFailed = "set data upload settigns block failed, last block\n\n#set_data_upload_settings_block=" + requestOffset + "," + blocks_remainder;
                        args.Result = false;
                        return;
                    }

                }

                UIDispatcher.BeginInvoke(UpdateProgressBarDel, new object[] { App_LocalizationProvider.GetLocalizedString("t_updating_config") + "...", (double)totalTransferMaxBlocks, (double)totalTransferMaxBlocks });

                // The done command carries the total byte length and the CRC16 computed before the
                // worker started. "ERROR" or no reply fails the save.
                cmd = "#set_data_upload_settings_done=" + configCbor.Length + "," + checksum + "\r\n";
                resp = "#set_data_upload_settings_done: ";
                SerialInterface.SendRS232Command(cmd, resp, 1);
                string doneVal = SerialInterface.GetRS232Response(resp, 5_000);
                if (doneVal == "#no_response" || doneVal == "ERROR")
                {
                    UpdateFailed = "#set_data_upload_settings_done=" + configCbor.Length + "," + checksum + "failed";
                    args.Result = false;
                    return;
                }

                args.Result = true;
                return;

            };
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// bgw that sends data upload settings configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgw_SetRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Short-circuits so e.Result is not read after the worker threw.
            bool val = e.Error == null && (bool)e.Result;

            OpenCloseProgressBarDelegate CloseProgressBarDel = CloseProgressBar;
            ShowMessageDelegate ShowMessageDel = ShowMessage;
            ButtonVisibilityDelegate ButtonVisibilityDel = ButtonVisibility;

            var UIDispatcher = Application.Current.Dispatcher;
            _ = UIDispatcher.BeginInvoke(CloseProgressBarDel);

            string msg = "";

            if (val == false)
            {
                // On failure the save button stays visible, so the changes still count as unsaved.
                msg = App_LocalizationProvider.GetLocalizedString("t_save_config_fail");
            }
            else
            {
                _ = UIDispatcher.BeginInvoke(ButtonVisibilityDel, new object[] { button_saveUploadConfiguration, Visibility.Collapsed });
                // Remembers the saved password so OnLoad can restore it on the next visit.
                Pass = passwordbox_password.Password;

                msg = App_LocalizationProvider.GetLocalizedString("t_save_config_success");
            }

            _ = UIDispatcher.BeginInvoke(ShowMessageDel, new object[] { msg });

            // Re-attaches the timer handler detached by button_saveUploadConfiguration_Clicked.
            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
        }

        private DataUploadParams GetDataUploadParams()
        {
            // Fields that do not apply to the chosen protocol are left as the new DataUploadParams
            // has them. Python is set to empty unless a script is taken.
            DataUploadParams cboxNumbers = new DataUploadParams();

            int protocol = combobox_protocolType.SelectedIndex;
            cboxNumbers.Python = "";

            // Combo positions 0 and 1 are HTTP. Position 1 stores only the URL; position 0 also
            // stores the request type, and its formats when the request type index is 1.
            if (protocol < 2) // is a HTTP option
            {
                cboxNumbers.Url = textbox_url.Text;

                if (protocol != 1)
                {
                    cboxNumbers.RequestType = combobox_requestType.SelectedIndex;
                    if (cboxNumbers.RequestType == 1)
                    {
                        cboxNumbers.UploadName = ""; // no upload name if using POST, as http upload name is just URL
                        cboxNumbers.Date = combobox_httpDateTimeFormat.SelectedIndex;
                        cboxNumbers.Data = combobox_httpDataFormat.SelectedIndex;

                        // Data format index 2 carries the script, stored as base64 of its ASCII
                        // bytes.
                        if (cboxNumbers.Data == 2)
                        {
                            string base64String = System.Convert.ToBase64String(Encoding.ASCII.GetBytes(textbox_python.Text));
                            cboxNumbers.Python = base64String;
                        }
                    }

                }
            }
            else   // ftp
            {
                cboxNumbers.ServerAddress = textbox_serverAddress.Text;
                cboxNumbers.Port = textbox_serverPort.Text;
                cboxNumbers.Username = textbox_username.Text;
                cboxNumbers.Password = passwordbox_password.Password;
                cboxNumbers.UploadName = textbox_ftpUploadName.Text;

                cboxNumbers.Date = combobox_ftpDateTimeFormat.SelectedIndex;
                cboxNumbers.Data = combobox_ftpDataFormat.SelectedIndex;

                if (cboxNumbers.Data == 2)
                {
                    string base64String = System.Convert.ToBase64String(Encoding.ASCII.GetBytes(textbox_python.Text));
                    cboxNumbers.Python = base64String;
                }
            }

            // The combo position is converted to the device's protocol number;
            // GetComboboxItemIndex does the reverse when loading.
            cboxNumbers.Protocol = GetProtocolNumber(protocol);
            cboxNumbers.Interface = combobox_defaultInterface.SelectedIndex;

            var timeSourceSelection = (ComboBoxItem)combobox_timeSource.SelectedItem;
            cboxNumbers.TimeSource = GetTimeSourceNumber(timeSourceSelection);

            // The NTP address is stored only for time source 0; other sources send an empty
            // address.
            if(cboxNumbers.TimeSource == 0)
            {
                cboxNumbers.NTPServerAddress = textbox_ntpServerAddress.Text;
            }
            else
            {
                cboxNumbers.NTPServerAddress = "";
            }

            return cboxNumbers;
        }

        /// <summary>
        /// Get time source number from the selected time source item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private int GetTimeSourceNumber(ComboBoxItem item)
        {
            // The content ID is used rather than the displayed text, so the mapping holds in any
            // language. An unrecognised ID gives 0, the NTP source.
            var contentID = App_LocalizationProvider.GetContentID(item);
            int result = 0;

            switch (contentID)
            {
                case "t_ntp_server":
                    result = 0;
                    break;
                case "t_gps_time":
                    result = 1;
                    break;
                case "t_hydroview_server":
                    result = 2;
                    break;
                case "t_http_server_date_header":
                    result = 3;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps combo position to device protocol number: 0 to 0, 1 to 4, 2 to 2, 3 to 3; any other
        /// position gives 0.
        /// </summary>
        private int GetProtocolNumber(int itemIndex)
        {
            int result = 0;
            switch (itemIndex)
            {
                case 0:
                    result = 0;
                    break;
                case 1:
                    result = 4;
                    break;
                case 2:
                    result = 2;
                    break;
                case 3:
                    result = 3;
                    break;
            }
            return result;
        }

        /// <summary>
        /// for reverting index
        /// </summary>
        /// <param name="protocolNum"></param>
        /// <returns></returns>
        private int GetComboboxItemIndex(int protocolNum)
        {
            int result = 0;
            switch (protocolNum)
            {
                case 0:
                    result = 0;
                    break;
                case 1:
                    result = 0;
                    break;
                case 2:
                    result = 2;
                    break;
                case 3:
                    result = 3;
                    break;
                case 4:
                    result = 1;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Turns a device time-source number into a position in the current list. Example: no
        /// module and the generic HTTP protocol give NTP then date header, so number 3 gives 1.
        /// Number 1 (GPS) is absent there and falls back to 0.
        /// </summary>
        private int GetTimeSourceIndex(int timesourceNum)
        {
            int result = 0;

            switch(timesourceNum)
            {
                case 0:
                    result = GetComboboxIndex("t_ntp_server");
                    break;
                case 1:
                    result = GetComboboxIndex("t_gps_time");
                    break;
                case 2:
                    result = GetComboboxIndex("t_hydroview_server");
                    break;
                case 3:
                    result = GetComboboxIndex("t_http_server_date_header");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the first item with the given content ID, or 0 when none matches.
        /// </summary>
        private int GetComboboxIndex(string searchKey)
        {
            int result = 0;

            for(int i =0; i < combobox_timeSource.Items.Count; i++)
            {
                if(App_LocalizationProvider.GetContentID((ComboBoxItem)combobox_timeSource.Items[i]) == searchKey)
                {
                    result = i;
                    break;
                }
            }

            return result;
        }

        private void ShowHelp(FrameworkElement element)
        {
            // Casts throw if either parent is not a StackPanel, so help-enabled elements must sit
            // in that two-level layout.
            StackPanel parent0 = (StackPanel)element.Parent; // gets stackpanel that contains element

            StackPanel parent1 = (StackPanel)parent0.Parent; // gets stackpanel that contains parent0

            int stackpanelIndex = -1;
            int elementIndex = -1;

            for (int i = 0; i < parent1.Children.Count; i++)
            {
                if ((StackPanel)(parent1.Children[i]) == parent0)
                {
                    stackpanelIndex = i;
                    break;
                }
            }

            for (int i = 0; i < parent0.Children.Count; i++)
            {
                if ((FrameworkElement)(parent0.Children[i]) == element)
                {
                    elementIndex = i;
                    break;
                }
            }
            // The two positions describe the clicked element; ShowHelpText reads it back through
            // them to get its Name.
            ShowHelpText(parent1, stackpanelIndex, elementIndex);
        }

        private void ShowHelpText(StackPanel parent, int stackpanelIndex, int elementIndex)
        {
            // Clears the line-by-line help left by FormatHelp and shows the plain text block
            // again. A Name without a case keeps the previous title and text.
            stackpanel_helpText.Children.Clear();
            textblock_helpText.Visibility = Visibility.Visible;

            string elementName = ((FrameworkElement)((StackPanel)parent.Children[stackpanelIndex]).Children[elementIndex]).Name;

            // A label and its input share one title and help pair, so a click on either shows the
            // same help.
            switch (elementName)
            {
                case "textblock_timeSource":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_time_source");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_time_source_help");
                    break;
                case "combobox_timeSource":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_time_source");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_time_source_help");
                    break;
                case "textblock_ntpServerAddress":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_ntp_server_address");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_ntp_server_address_help");
                    break;
                case "textbox_ntpServerAddress":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_ntp_server_address");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_ntp_server_address_help");
                    break;
                case "textblock_url":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_url");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_url_help");
                    break;
                case "textbox_url":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_url");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_url_help");
                    break;
                case "textblock_requestType":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_request_type");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_request_type_help");
                    break;
                case "combobox_requestType":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_request_type");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_request_type_help");
                    break;
                case "textblock_httpDateTimeFormat":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_date_time_format");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_date_time_format_help");
                    break;
                case "combobox_httpDateTimeFormat":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_date_time_format");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_date_time_format_help");
                    break;
                case "textblock_httpDataFormat":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_data_format");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_data_format_help");
                    break;
                case "combobox_httpDataFormat":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_data_format");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_data_format_help");
                    break;
                case "textblock_serverAddress":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_server_address");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_server_address_help");
                    break;
                case "textbox_serverAddress":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_server_address");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_server_address_help");
                    break;
                case "textblock_serverPort":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_server_port");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_server_port_help");
                    break;
                case "textbox_serverPort":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_server_port");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_server_port_help");
                    break;
                case "textblock_username":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_username");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_username_help");
                    break;
                case "textbox_username":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_username");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_username_help");
                    break;
                case "textblock_password":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_password");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_password_help");
                    break;
                case "passwordbox_password":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_password");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_password_help");
                    break;
                case "textblock_password_placeholder":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_password");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_password_help");
                    break;
                case "textbox_password":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_password");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_password_help");
                    break;
                case "textblock_ftpUploadName":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_upload_name");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_ftp_upload_name_help");
                    // The upload-name help is split into separate lines by FormatHelp, which
                    // replaces the plain text block.
                    FormatHelp();
                    break;
                case "textbox_ftpUploadName":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_upload_name");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_ftp_upload_name_help");
                    FormatHelp();
                    break;
                case "textblock_ftpDateTimeFormat":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_date_time_format");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_date_time_format_help");
                    break;
                case "combobox_ftpDateTimeFormat":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_date_time_format");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_date_time_format_help");
                    break;
                case "textblock_ftpDataFormat":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_data_format");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_data_format_help");
                    break;
                case "combobox_ftpDataFormat":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_data_format");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_data_format_help");
                    break;
                case "textblock_protocolType":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_protocol_type");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_protocol_type_help");
                    break;
                case "combobox_protocolType":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_protocol_type");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_protocol_type_help");
                    break;
                case "textblock_defaultInterface":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_default_interface");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_default_interface_help");
                    break;
                case "combobox_defaultInterface":
                    App_LocalizationProvider.SetContentID(textblock_helpName, "t_default_interface");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_default_interface_help");
                    break;
            }
        }

        private void FormatHelp()
        {
            // Checks the current help title's key rather than the text, so it also matches after a
            // language change.
            if (App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(textblock_helpName.Text) == "t_upload_name")
            {
                textblock_helpText.Visibility = Visibility.Collapsed;
                stackpanel_helpText.Children.Clear();

                // Splits on CRLF, CR or LF. Example: three lines with the middle one starting with
                // "{" give four TextBlocks, including a 2-point spacer after the middle line.
                string[] strings = App_LocalizationProvider.GetLocalizedString("t_ftp_upload_name_help").Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

                foreach (var item in strings)
                {
                    // Lines starting with "{" after leading spaces get each "CHAR(9)" replaced by
                    // a tab, and a small spacer below.
                    if (item.TrimStart().StartsWith("{"))
                    {
                        var textblock1 = new TextBlock()
                        {
                            Foreground = Brushes.White,
                            Text = item.Replace("CHAR(9)", "\t"),
                            FontSize = 16,
                            Margin = new Thickness(15, 0, 15, 0),
                            TextWrapping = TextWrapping.Wrap
                        };
                        stackpanel_helpText.Children.Add(textblock1);

                        var textblock2 = new TextBlock()
                        {
                            Text = " ",
                            FontSize = 2
                        };
                        stackpanel_helpText.Children.Add(textblock2);
                    }
                    else
                    {
                        var textblock1 = new TextBlock()
                        {
                            Foreground = Brushes.White,
                            Text = item,
                            FontSize = 16,
                            Margin = new Thickness(15, 0, 15, 0),
                            TextWrapping = TextWrapping.Wrap
                        };
                        stackpanel_helpText.Children.Add(textblock1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when nothing is unsaved, judged by the save button's visibility. On
        /// disconnect it returns false without asking. Otherwise the user is asked, and only Yes
        /// returns true.
        /// </summary>
        public bool CheckIfSaved(bool disconnectDeviceClicked)
        {
            var result = true;

            if (button_saveUploadConfiguration.Visibility == Visibility.Visible)
            {
                result = false;

                if (disconnectDeviceClicked == false)
                {
                    mw.Effect = new BlurEffect();
                    var leave = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_data_upload_settings_not_saved") + "\n\n" + App_LocalizationProvider.GetLocalizedString("t_leave_without_saving"), App_MessageBoxWindow.MessageBoxButton.YesNo);
                    mw.Effect = null;
                    mw.Activate();

                    if (leave == App_MessageBoxWindow.MessageBoxResult.Yes)
                    {
                        result = true;
                        // Leaving without saving resets the form. Clearing ConfigLoaded makes the
                        // next OnLoad fetch the device configuration again.
                        InitElements();
                        ConfigLoaded = false;
                    }
                }
            }
            return result;
        }

        private void button_reloadConfiguration_Clicked(object sender, RoutedEventArgs e)
        {
            // Called on the UI thread, so the worker's completion event returns to the UI thread;
            // the completion handler runs the same way either way.
            GetConfiguration();
        }
    }
}
