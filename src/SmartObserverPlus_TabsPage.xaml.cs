/*
 * Drives one device's tabbed page. Five tab buttons switch a frame between the settings,
 * data-storage, devices, data-upload and custom-script pages, and a switch happens only when the
 * other pages report no unsaved changes and, except for settings, the settings validate. Incoming
 * text lines go through WriteLog: script output goes to the log box, '#cycle:' lines set a status
 * message and a run/stop button state, and '#sleeping:' second counts become a countdown. Control
 * updates from WriteLog are queued on the application dispatcher through typed delegates, and the
 * start/stop button is redrawn only when the reported cycle state changes. Pressing that button
 * writes a run or stop command to the serial port and disables the button until a different state
 * arrives.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Win32;
using System.Timers;

namespace TalveVio
{
    public partial class SmartObserverPlus_TabsPage : Page
    {
        /// <summary>
        /// Which face the play button should show. It is Stop while a cycle runs, Run while
        /// sleeping or stopped, and Disabled while stopping. WriteLog sets it and StartStopButton
        /// applies it.
        /// </summary>
        private enum CycleButtonStateEnum
        {
            Run,
            Stop,
            Disabled
        }

        /// <summary>
        /// These delegate types let Dispatcher.BeginInvoke take a method plus its arguments.
        /// WriteLog uses them to queue control updates on the UI thread.
        /// </summary>
        private delegate void WriteToLogDelegate(TextBox textbox, string text);

        private delegate void DeleteFromLogDelegate(TextBox texbox);

        private delegate void SetContentIdDelegate(TextBlock textblock, string text);

        private delegate void TextBlockTextDelegate(TextBlock textblock, string text);

        private delegate void StartStopDelegate(TextBlock textblock, Button button);

        /// <summary>
        /// Main window captured at construction. It holds the shared TabsPages and DataPageActive
        /// lists that this page adds itself to.
        /// </summary>
        private readonly App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Half-transparent white (alpha 118) for the labels of tabs that are not selected.
        /// </summary>
        private readonly SolidColorBrush brush = new SolidColorBrush();

        /// <summary>
        /// Opaque white for the selected tab's label.
        /// </summary>
        private readonly SolidColorBrush selectedBrush = new SolidColorBrush();

        /// <summary>
        /// Fully transparent background for the borders of unselected tabs.
        /// </summary>
        private readonly SolidColorBrush transparentBrush = new SolidColorBrush();

        /// <summary>
        /// Background of the selected tab. The constructor fills in its stops.
        /// </summary>
        private readonly LinearGradientBrush gradientBrush = new LinearGradientBrush();

        /// <summary>
        /// This field hides the inherited Dispatcher property of the page. It is the application's
        /// dispatcher, so calls queued on it run on the main UI thread.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher Dispatcher = System.Windows.Application.Current.Dispatcher;

        private CycleButtonStateEnum CycleButtonState = CycleButtonStateEnum.Disabled;

        private CycleButtonStateEnum CycleButtonPreviousState = CycleButtonStateEnum.Disabled;

        /// <summary>
        /// Last state parsed from a '#cycle:' line. PreviousCycle holds the state StartStopButton
        /// last applied, or the one that was current when the play button was pressed. Both start
        /// empty, so the first cycle line always differs and updates the button.
        /// </summary>
        private string CurrentCycle = "";

        private string PreviousCycle = "";

        private App_SerialInterface SerialInterface;

        private SmartObserverPlus_NewSettingsPage NewSettingsPage;

        private SmartObserverPlus_DataStoragePage DataStoragePage;

        public SmartObserverPlus_DataUploadPage DataUploadPage;

        public SmartObserverPlus_DevicesPage DevicesPage;

        public SmartObserverPlus_CustomScriptPage CustomScripPage;

        /// <summary>
        /// These are assigned at the end of the constructor and used only by WriteLog's dispatcher
        /// calls.
        /// </summary>
        private WriteToLogDelegate Write;

        private WriteToLogDelegate Append;

        private DeleteFromLogDelegate Delete;

        private SetContentIdDelegate SetContent;

        private TextBlockTextDelegate Text;

        private StartStopDelegate StartStop;

        /// <summary>
        /// True only while the last cycle state was 'sleeping'. It decides whether '#sleeping:'
        /// lines show a countdown or clear it.
        /// </summary>
        private bool Sleeping;

        /// <summary>
        /// Five-second interval. System.Timers.Timer raises Elapsed on a thread-pool thread when no
        /// SynchronizingObject is set, so its handler runs off the UI thread.
        /// </summary>
        private System.Timers.Timer Timer1 = new System.Timers.Timer(5000);

        /// <summary>
        /// One-second interval, the step by which OnTimedEvent2 raises its '#sleeping:' count.
        /// </summary>
        private System.Timers.Timer Timer2 = new System.Timers.Timer(1000);

        /// <summary>
        /// Step counters for the two timed handlers. Each handler increments only its own counter.
        /// </summary>
        private int counter1 = 0;

        private int counter2 = 0;

        /// <summary>
        /// Only builds the XAML. The page fields stay null, and the tab handlers and WriteLog
        /// dereference them.
        /// </summary>
        public SmartObserverPlus_TabsPage()
        {
            InitializeComponent();
        }

        public SmartObserverPlus_TabsPage(App_SerialInterface serialInterface, SmartObserverPlus_NewSettingsPage newSettingsPage, SmartObserverPlus_DevicesPage smartObserverPlusDevicesPage, SmartObserverPlus_DataUploadPage smartObserverPlusDataUploadPage, SmartObserverPlus_DataStoragePage dataStoragePage, SmartObserverPlus_CustomScriptPage customScripPage)
        {
            InitializeComponent();
            // The page and its false DataPageActive flag are appended together, so this page sits
            // at the same index in both lists.
            mw.TabsPages.Add(this);
            mw.DataPageActive.Add(false);
            // The page references must be set before the settings click raised below. That handler
            // calls CheckIfSaved on the devices, data-upload and custom-script pages.
            this.SerialInterface = serialInterface;
            this.NewSettingsPage = newSettingsPage;
            this.DataUploadPage = smartObserverPlusDataUploadPage;
            this.DataStoragePage = dataStoragePage;
            this.DevicesPage = smartObserverPlusDevicesPage;
            this.CustomScripPage = customScripPage;

            // The relative points (1,1) to (0,1) run the gradient horizontally from the right edge
            // to the left. It goes from the lighter blue at offset 0 to the darkest blue at the
            // left.
            gradientBrush.StartPoint = new Point(1, 1);
            gradientBrush.EndPoint = new Point(0, 1);
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 58, 83, 125), 0.0));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 38, 60, 96), 0.43955));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 37, 67), 0.887147));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 66), 0.916562));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 0.946708));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 18, 36, 65), 1.0));

            brush.Color = System.Windows.Media.Color.FromArgb(118, 255, 255, 255);
            selectedBrush.Color = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
            transparentBrush.Color = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);

            // Raising Click runs button_settings_clicked, so the page opens on the settings tab
            // with its styling applied. That handler navigates only if the other pages report no
            // unsaved changes.
            button_settings.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

            // Starts with the log column at width zero and the show-log button visible.
            this.ShowLog(Visibility.Visible, new GridLength(0));

            // The firmware version is compared as a version, so 1.0.12 is older than 1.1.2. A version
            // that cannot be parsed leaves null, which skips both version checks and falls into the
            // newer-firmware layout.
            Version.TryParse(SerialInterface.FWVersion, out Version FWVersionValue);

            // For firmware at or below 1.1.0, the show-log button is collapsed as well.
            if (FWVersionValue != null && FWVersionValue <= new Version(1, 1, 0))
            {
                this.ShowLog(Visibility.Collapsed, new GridLength(0));
            }
            // change button to upload python script/change to custom script based on firmware version
            if (FWVersionValue != null && FWVersionValue < new Version(1, 1, 2))
            {
                // Example: firmware 1.1.1 shows the Python upload button on the devices page and
                // hides the custom-script tab. Firmware 1.1.2, anything newer, or an unparseable
                // version does the reverse.
                DevicesPage.button_uploadPythonScript.Visibility = Visibility.Visible;
                button_customScript.Visibility = Visibility.Collapsed;
            }
            else
            {
                DevicesPage.button_uploadPythonScript.Visibility = Visibility.Collapsed;
                button_customScript.Visibility = Visibility.Visible;
            }
            // The delegates are bound here, after the firmware checks, for WriteLog's dispatcher
            // calls.
            this.Write = new WriteToLogDelegate(WriteToLog);
            this.Append = new WriteToLogDelegate(AppendToLog);
            this.Delete = new DeleteFromLogDelegate(DeleteFromLog);
            this.SetContent = new SetContentIdDelegate(SetContentId);
            this.Text = new TextBlockTextDelegate(TextBlockText);
            this.StartStop = new StartStopDelegate(StartStopButton);
        }

        /// <summary>
        /// Feeds WriteLog a '#cycle:' line, stepping through the five states by counter1 modulo 5.
        /// For example, counter1 7 gives 7 % 5 = 2, which is 'sleeping'. The line goes through the
        /// same parser as device output.
        /// </summary>
        private void OnTimedEvent1(Object sender, ElapsedEventArgs e)
        {
            switch (this.counter1 % 5)
            {
                case 0:
                    WriteLog("#cycle: running\r\n");
                    break;
                case 1:
                    WriteLog("#cycle: running_custom\r\n");
                    break;
                case 2:
                    WriteLog("#cycle: sleeping\r\n");
                    break;
                case 3:
                    WriteLog("#cycle: stopping\r\n");
                    break;
                case 4:
                    WriteLog("#cycle: stopped\r\n");
                    break;
            }
            counter1++;
        }

        /// <summary>
        /// Feeds WriteLog a '#sleeping:' line with a rising second count. The line changes the
        /// countdown only while Sleeping is true.
        /// </summary>
        private void OnTimedEvent2(Object sender, ElapsedEventArgs e)
        {
            WriteLog("#sleeping: " + counter2.ToString() + "\r\n");
            counter2++;
        }

        /// <summary>
        /// Returns the tabs page at the main window's selected device index, cast from the shared
        /// list.
        /// </summary>
        public SmartObserverPlus_TabsPage GetCurrentTabsPage()
        {
            return (SmartObserverPlus_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the settings tab only when the devices, data-upload and custom-script pages all
        /// report saved. Unlike the other tabs, it does not call CheckAllSettings, so invalid
        /// settings do not block this tab.
        /// </summary>
        private void button_settings_clicked(object sender, RoutedEventArgs e)
        {
            // All three checks run before the test, so each page's CheckIfSaved is called even
            // when an earlier one has already returned false.
            bool saved = DevicesPage.CheckIfSaved(false);
            bool savedDataUpload = DataUploadPage.CheckIfSaved(false);
            bool savedCustomScript = CustomScripPage.CheckIfSaved(false);
            if (saved && savedDataUpload && savedCustomScript)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    // Refresh is called each time this tab is chosen, before Navigate.
                    NewSettingsPage._viewModel.Refresh();
                    frame_settingsAndImage.Navigate(NewSettingsPage);
                    // Styling pattern shared by all five tab handlers. The chosen tab gets opaque
                    // white text, the gradient and side borders (1,0,1,0). The other tabs get
                    // dimmed text, a transparent background and only a bottom border.
                    textblock_settings.Foreground = selectedBrush;
                    textblock_dataStorage.Foreground = brush;
                    textblock_devices.Foreground = brush;
                    textblock_dataUpload.Foreground = brush;
                    textblock_customScript.Foreground = brush;
                    border_settings.Background = gradientBrush;
                    border_dataStorage.Background = transparentBrush;
                    border_devices.Background = transparentBrush;
                    border_dataUpload.Background = transparentBrush;
                    border_customScript.Background = transparentBrush;


                    border_settings.BorderThickness = new Thickness(1, 0, 1, 0);
                    border_dataStorage.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_devices.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_dataUpload.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_customScript.BorderThickness = new Thickness(0, 0, 0, 1);
                }));
            }
        }

        private void button_dataStorage_clicked(object sender, RoutedEventArgs e)
        {
            // Data storage is the only tab that requires every check: valid settings, plus saved
            // devices, data-upload and custom-script pages.
            bool check = NewSettingsPage._viewModel.CheckAllSettings();
            bool saved = DevicesPage.CheckIfSaved(false);
            bool dataUploadSaved = DataUploadPage.CheckIfSaved(false);
            bool savedCustomScript = CustomScripPage.CheckIfSaved(false);
            if (check && saved && dataUploadSaved && savedCustomScript)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    frame_settingsAndImage.Navigate(DataStoragePage);

                    textblock_dataStorage.Foreground = selectedBrush;
                    textblock_settings.Foreground = brush;
                    textblock_devices.Foreground = brush;
                    textblock_dataUpload.Foreground = brush;
                    textblock_customScript.Foreground = brush;

                    border_dataStorage.Background = gradientBrush;
                    border_settings.Background = transparentBrush;
                    border_devices.Background = transparentBrush;
                    border_dataUpload.Background = transparentBrush;
                    border_customScript.Background = transparentBrush;

                    border_dataStorage.BorderThickness = new Thickness(1, 0, 1, 0);
                    // When another tab is selected, the settings border keeps its left edge as
                    // well as the bottom one, (1,0,0,1).
                    border_settings.BorderThickness = new Thickness(1, 0, 0, 1);
                    border_devices.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_dataUpload.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_customScript.BorderThickness = new Thickness(0, 0, 0, 1);
                }));
            }
        }

        private void button_dataUpload_clicked(object sender, RoutedEventArgs e)
        {
            // The data-upload page's own saved state is not checked when opening it. Only the
            // settings and the devices and custom-script pages gate this tab.
            bool check = NewSettingsPage._viewModel.CheckAllSettings();
            bool saved = DevicesPage.CheckIfSaved(false);
            bool savedCustomScript = CustomScripPage.CheckIfSaved(false);
            if (check && saved && savedCustomScript)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    frame_settingsAndImage.Navigate(DataUploadPage);
                    textblock_dataUpload.Foreground = selectedBrush;
                    textblock_settings.Foreground = brush;
                    textblock_dataStorage.Foreground = brush;
                    textblock_devices.Foreground = brush;
                    textblock_customScript.Foreground = brush;
                    border_dataUpload.Background = gradientBrush;
                    border_settings.Background = transparentBrush;
                    border_dataStorage.Background = transparentBrush;
                    border_devices.Background = transparentBrush;
                    border_customScript.Background = transparentBrush;

                    border_dataUpload.BorderThickness = new Thickness(1, 0, 1, 0);
                    border_settings.BorderThickness = new Thickness(1, 0, 0, 1);
                    border_dataStorage.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_devices.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_customScript.BorderThickness = new Thickness(0, 0, 0, 1);
                }));
            }
        }

        private void button_devices_clicked(object sender, RoutedEventArgs e)
        {
            // The devices page's own state is not checked here. The settings must validate, and
            // the data-upload and custom-script pages must be saved.
            bool check = NewSettingsPage._viewModel.CheckAllSettings();
            bool saved = DataUploadPage.CheckIfSaved(false);
            bool savedCustomScript = CustomScripPage.CheckIfSaved(false);
            if (check && saved && savedCustomScript)
            {
                // BeginInvoke queues the restyle and returns at once. The settings, data-storage
                // and data-upload handlers use Invoke and wait for it.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    frame_settingsAndImage.Navigate(DevicesPage);
                    textblock_devices.Foreground = selectedBrush;
                    textblock_settings.Foreground = brush;
                    textblock_dataStorage.Foreground = brush;
                    textblock_dataUpload.Foreground = brush;
                    textblock_customScript.Foreground = brush;
                    border_devices.Background = gradientBrush;
                    border_settings.Background = transparentBrush;
                    border_dataStorage.Background = transparentBrush;
                    border_dataUpload.Background = transparentBrush;
                    border_customScript.Background = transparentBrush;

                    border_devices.BorderThickness = new Thickness(1, 0, 1, 0);
                    border_settings.BorderThickness = new Thickness(1, 0, 0, 1);
                    border_dataStorage.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_dataUpload.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_customScript.BorderThickness = new Thickness(0, 0, 0, 1);
                }));
            }
        }

        private void button_customScript_clicked(object sender, RoutedEventArgs e)
        {
            // Gated by valid settings and saved devices and data-upload pages. The custom-script
            // page's own state is not checked.
            bool check = NewSettingsPage._viewModel.CheckAllSettings();
            bool saved = DevicesPage.CheckIfSaved(false);
            bool savedDataUploadSettings = DataUploadPage.CheckIfSaved(false);
            if (check && saved && savedDataUploadSettings)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    frame_settingsAndImage.Navigate(CustomScripPage);
                    textblock_customScript.Foreground = selectedBrush;
                    textblock_devices.Foreground = brush;
                    textblock_settings.Foreground = brush;
                    textblock_dataStorage.Foreground = brush;
                    textblock_dataUpload.Foreground = brush;
                    border_customScript.Background = gradientBrush;
                    border_devices.Background = transparentBrush;
                    border_settings.Background = transparentBrush;
                    border_dataStorage.Background = transparentBrush;
                    border_dataUpload.Background = transparentBrush;

                    border_customScript.BorderThickness = new Thickness(1, 0, 1, 0);
                    border_devices.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_settings.BorderThickness = new Thickness(1, 0, 0, 1);
                    border_dataStorage.BorderThickness = new Thickness(0, 0, 0, 1);
                    border_dataUpload.BorderThickness = new Thickness(0, 0, 0, 1);
                }));
            }
        }

        /// <summary>
        /// Replaces the whole log text, whereas AppendToLog below adds to it.
        /// </summary>
        private void WriteToLog(TextBox textbox, string text)
        {
            textbox.Text = text;
        }

        private void AppendToLog(TextBox textbox, string text)
        {
            textbox.Text += text;
        }

        /// <summary>
        /// Drops the last five '\n'-separated pieces of the log, or clears it when there are five
        /// or fewer. Example: 'a\nb\nc\nd\ne\nf\ng' splits into 7 pieces, so 'a\nb' remains. A
        /// trailing newline counts as one empty piece.
        /// </summary>
        private void DeleteFromLog(TextBox textbox)
        {
            int NumberOfLinesToDelete = 5;
            var lines = textbox.Text.Split(new string[] { "\n" }, StringSplitOptions.None);
            if (lines.Length > NumberOfLinesToDelete)
            {
                string text = String.Join("\n", lines.Take(lines.Length - NumberOfLinesToDelete));
                textbox.Text = text;
            }
            else
            {
                textbox.Clear();
            }
        }

        /// <summary>
        /// Sets a localized text by resource id rather than a literal string.
        /// </summary>
        private void SetContentId(TextBlock textblock, string text)
        {
            App_LocalizationProvider.SetContentID(textblock, text);
        }

        private void TextBlockText(TextBlock textblock, string text)
        {
            textblock.Text = text;
        }

        /// <summary>
        /// Applies CycleButtonState only when CurrentCycle differs from PreviousCycle, then records
        /// it, so repeated identical '#cycle:' lines leave the button alone. The textblock argument
        /// gets the label. button_play and the settings view model's StartStopContent and
        /// StartStopEnabled are set directly, which keeps both start/stop controls in step.
        /// </summary>
        private void StartStopButton(TextBlock textblock, Button button)
        {
            switch (CycleButtonState)
            {
                case CycleButtonStateEnum.Stop:
                    if (CurrentCycle != PreviousCycle)
                    {
                        App_LocalizationProvider.SetContentID(textblock, "t_stop_cycle");
                        button_play.Content = this.Resources["canvas_stop"];
                        NewSettingsPage._viewModel.StartStopContent = NewSettingsPage.GetContent(false);
                        button_play.IsEnabled = true;
                        NewSettingsPage._viewModel.StartStopEnabled = true;
                        PreviousCycle = CurrentCycle;
                    }
                    break;
                case CycleButtonStateEnum.Run:
                    if (PreviousCycle != CurrentCycle)
                    {
                        App_LocalizationProvider.SetContentID(textblock, "t_run_cycle");
                        button_play.Content = this.Resources["canvas_play"];
                        NewSettingsPage._viewModel.StartStopContent = NewSettingsPage.GetContent(true);
                        button_play.IsEnabled = true;
                        NewSettingsPage._viewModel.StartStopEnabled = true;
                        PreviousCycle = CurrentCycle;
                    }
                    break;
                // Disabled shows the stop face but disables both controls, for example while the
                // device reports 'stopping'.
                case CycleButtonStateEnum.Disabled:
                    if (PreviousCycle != CurrentCycle)
                    {
                        App_LocalizationProvider.SetContentID(textblock, "t_stop_cycle");
                        button_play.Content = this.Resources["canvas_stop"];
                        NewSettingsPage._viewModel.StartStopContent = NewSettingsPage.GetContent(false);

                        button_play.IsEnabled = false;
                        NewSettingsPage._viewModel.StartStopEnabled = false;

                        PreviousCycle = CurrentCycle;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Parses one incoming line, and only the first matching form is handled: '$' script output
        /// anywhere in the line, else a leading '#cycle:' or '#sleeping:'. Lines of any other form
        /// change nothing. Control updates are queued with BeginInvoke, while view-model properties
        /// are set on the caller's thread.
        /// </summary>
        public void WriteLog(string line)
        {
            // check if the serial read string contains output from the python script
            if (line.Contains("$"))
            {
                // The line is read by offset from the first '$'. The character three positions
                // after it picks the mode, and the text starts five positions after it. Example:
                // in '$ab_ hello' the '$' is at 0, the mode is '_' at 3, and the text is 'hello'
                // from 5. The line needs at least four characters after the '$', or Substring
                // throws here, outside the try.
                int start = line.IndexOf("$");
                string context = line.Substring(start + 3, 1);
                string text = line.Substring(start + 5);
                try
                {
                    // Mode '_' appends the text on a new line. Any other mode appends it as is,
                    // unless it starts with 'SystemExit:', which instead removes the last five log
                    // lines.
                    if (context == "_")
                        Dispatcher.BeginInvoke(Append, textbox_log, "\r\n" + text);
                    else
                    {
                        if (text.StartsWith("SystemExit:"))
                        {
                            Dispatcher.BeginInvoke(Delete, textbox_log);
                        }
                        else
                        {
                            Dispatcher.BeginInvoke(Append, textbox_log, text);
                        }
                    }
                }
                catch
                {

                }
            }
            else if (line.StartsWith("#cycle:"))
            {
                // Expects the state as the second space-separated word. For example, '#cycle:
                // sleeping\r\n' gives 'sleeping' once the line breaks are stripped. A line with no
                // space has no words[1] and throws outside the try.
                string[] words = line.Split(new string[] { " " }, StringSplitOptions.None);
                string content = "";
                string state = words[1].Replace("\r", "").Replace("\n", "");
                // CurrentCycle is set even for an unknown state. That still differs from the
                // previous state, so StartStopButton reapplies the unchanged CycleButtonState.
                CurrentCycle = state;
                switch (state)
                {
                    case "running":
                        content = "t_cycle_running";
                        Sleeping = false;
                        CycleButtonState = CycleButtonStateEnum.Stop;
                        break;
                    case "running_custom":
                        content = "t_cycle_running_custom";
                        Sleeping = false;
                        CycleButtonState = CycleButtonStateEnum.Stop;
                        break;
                    case "sleeping":
                        content = "t_cycle_sleeping";
                        Sleeping = true;
                        CycleButtonState = CycleButtonStateEnum.Run;
                        break;
                    case "stopping":
                        content = "t_cycle_stopping";
                        Sleeping = false;
                        CycleButtonState = CycleButtonStateEnum.Disabled;
                        break;
                    case "stopped":
                        content = "t_cycle_stopped";
                        Sleeping = false;
                        CycleButtonState = CycleButtonStateEnum.Run;
                        break;
                    // An unknown state clears the message id and the Sleeping flag but keeps the
                    // button state.
                    default:
                        content = "";
                        Sleeping = false;
                        break;
                }
                try
                {
                    // The status text and button are queued for the UI thread. LogText on the view
                    // model is set at once, with the localized string of the same id.
                    Dispatcher.BeginInvoke(SetContent, textblock_msg, content);
                    Dispatcher.BeginInvoke(StartStop, textblock_startStop, button_play);
                    this.NewSettingsPage._viewModel.LogText = App_LocalizationProvider.GetLocalizedString(content);
                }
                catch
                {

                }
            }
            else if (line.StartsWith("#sleeping:"))
            {
                string[] timewords = line.Split(new string[] { " " }, StringSplitOptions.None);
                int time = 0;
                // A count that does not parse leaves 0, which shows as ': 0:00' while sleeping.
                Int32.TryParse(timewords[1].Replace("\r", "").Replace("\n", ""), out time);
                // The countdown appears only while the last cycle state was 'sleeping'. Otherwise
                // both the text block and the view model's LogTime are emptied.
                if (Sleeping)
                {
                    string content = FormatTime(time);
                    try
                    {
                        Dispatcher.BeginInvoke(Text, textblock_time, content);

                        NewSettingsPage._viewModel.LogTime = content;
                    }
                    catch
                    {

                    }
                }
                else
                {
                    try
                    {
                        Dispatcher.BeginInvoke(Text, textblock_time, "");
                        NewSettingsPage._viewModel.LogTime = "";
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Turns seconds into ': m:ss'. Example: 125 gives min 2 and sec 5, and 5 / 10 is 0, so a
        /// zero is padded in, giving ': 2:05'. 75 gives ': 1:15'. Minutes are not carried into
        /// hours, so 3600 gives ': 60:00'.
        /// </summary>
        private string FormatTime(int time)
        {
            string text = "";
            int min = time / 60;
            int sec = time % 60;
            if (sec / 10 == 0)
            {
                text = ": " + min.ToString() + ":0" + sec.ToString();
            }
            else
            {
                text = ": " + min.ToString() + ":" + sec.ToString();
            }
            return text;
        }

        private void button_clearLog_Clicked(object sender, RoutedEventArgs e)
        {
            textbox_log.Text = "";
        }

        private void button_saveLog_Clicked(object sender, RoutedEventArgs e)
        {
            // The filter offers .txt first and all files second.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";

            if (sfd.ShowDialog() == true)
            {
                // get the file name and path
                string fileName = System.IO.Path.GetFileName(sfd.FileName);
                // Rejoins the directory and the name with a backslash, which gives back the chosen
                // path for an ordinary file name.
                string saveFilePath = System.IO.Path.GetDirectoryName(sfd.FileName) + "\\" + fileName;

                try
                {
                    // The main window is blurred only while the result message is shown, and the
                    // blur is cleared once Show returns. Any exception in this block shows the
                    // failure message instead.
                    System.IO.File.WriteAllText(saveFilePath, textbox_log.Text);
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_log_saved_to") + " " + saveFilePath);
                    mw.Effect = null;
                }
                catch (Exception)
                {
                    App_MainWindow app_mainwindow = (App_MainWindow)Application.Current.MainWindow;
                    app_mainwindow.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_save_log_fail"), App_MessageBoxWindow.MessageBoxButton.OK);
                    app_mainwindow.Effect = null;
                }
            }
        }

        /// <summary>
        /// Records the current state as already applied, so StartStopButton skips further lines
        /// with that same state, and disables the button until a different state arrives. Example:
        /// while 'running', a press sends '#stop_cycle\r\n'. Another 'running' line then changes
        /// nothing, 'stopping' keeps the button disabled, and 'stopped' re-enables it with the play
        /// face.
        /// </summary>
        private void button_play_Clicked(object sender, RoutedEventArgs e)
        {
            PreviousCycle = CurrentCycle;
            System.Windows.Controls.Canvas current_canvas = (System.Windows.Controls.Canvas)button_play.Content;
            button_play.IsEnabled = false;
            // A reference comparison with the resource object decides the command. The play canvas
            // sends run, and any other content sends stop.
            if ((object)current_canvas == this.Resources["canvas_play"])
            {
                SerialInterface.SerialPort.Write("#run_cycle\r\n");
            }
            else
            {
                SerialInterface.SerialPort.Write("#stop_cycle\r\n");
            }
        }

        /// <summary>
        /// Hiding sets the log column to zero and shows the show-log button again. The view model's
        /// LogVisibility is set to Visible, the opposite of this page's log.
        /// </summary>
        private void button_hideLog_Clicked(object sender, RoutedEventArgs e)
        {
            ShowLog(Visibility.Visible, new GridLength(0));
            NewSettingsPage._viewModel.LogVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Showing opens the log column at width 375 and collapses this button. The view model's
        /// LogVisibility becomes Hidden.
        /// </summary>
        private void button_showLog_Clicked(object sender, RoutedEventArgs e)
        {
            this.ShowLog(Visibility.Collapsed, new GridLength(375));
            NewSettingsPage._viewModel.LogVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Sets the show-log button's visibility and the log column's width together. The
        /// constructor and both log buttons call it.
        /// </summary>
        public void ShowLog(Visibility visibility, GridLength gridLength)
        {
            button_showLog.Visibility = visibility;
            lastColumn.Width = gridLength;
        }

        /// <summary>
        /// Starts on. The log follows its end until the user scrolls away from the bottom.
        /// </summary>
        bool autoScroll = true;

        /// <summary>
        /// A user scroll back to the bottom turns following on again. Any other user scroll turns
        /// it off, and later text growth then leaves the position alone.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange == 0)
            {   // Content unchanged : user scroll event
                if (scrollviewer_log.VerticalOffset == scrollviewer_log.ScrollableHeight)
                {   // Scroll bar is in bottom
                    // Set auto scroll mode
                    autoScroll = true;
                }
                else
                { // Scroll bar isn't in bottom
                    // Unset auto scroll mode
                    autoScroll = false;
                }
            }

            // Content scroll event : auto scroll eventuelly
            if (autoScroll && e.ExtentHeightChange != 0)
            {   // Content changed and auto scroll mode set
                // Autoscroll
                scrollviewer_log.ScrollToVerticalOffset(scrollviewer_log.ExtentHeight);
            }
        }

        /// <summary>
        /// Static lookup by index in the main window's TabsPages. It returns null when the index is
        /// not below Count, instead of throwing.
        /// </summary>
        public static SmartObserverPlus_TabsPage GetSOPTabsPage(int index)
        {
            App_MainWindow mainwindow = (App_MainWindow)Application.Current.MainWindow;
            SmartObserverPlus_TabsPage tabsPage = null;
            if (mainwindow.TabsPages.Count > index)
            {
                tabsPage = (SmartObserverPlus_TabsPage)mainwindow.TabsPages[index];
            }
            return tabsPage;
        }
    }
}
