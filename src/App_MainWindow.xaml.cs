/*
 * Runs the main window of a device configurator. The constructor shows the window, restores the
 * saved language, can open a timestamped debug log with global exception hooks, sets number
 * formatting to a '.' decimal point, checks for a newer version on a background task and fills
 * static unit tables. GetUnitRatio reads those tables with the key (target unit − 1) × unit count
 * + source unit, and the two format methods render levels in the selected device's length unit.
 * The custom title bar routes minimize, maximize, restore and drag through ChangeWindowState,
 * which keeps its own WinState. Closing saves settings, closes the child windows and disconnects
 * the devices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.IO.Ports;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;


namespace TalveVio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class App_MainWindow : Window
    {
        public App_MainWindowModel Model = new App_MainWindowModel();
        /// <summary>
        /// Serial interface handed to every devices window that button_AddDevice_Clicked creates.
        /// </summary>
        private App_SerialInterface Interface = new App_SerialInterface();

        public List<Page> TabsPages = new List<Page>();
        public bool WLEnabled = true;
        /// <summary>
        /// Must stay a three-digit number: the constructor turns it digit by digit into the display
        /// string (237 becomes "2.3.7"), and the update check compares it against the server's
        /// version with its dots removed.
        /// </summary>
        public int CurrentAppVersion = 237; // is always app version+1 (because before deploy, version is updated)
        public string nmeaBaudrate = "";

        /// <summary>
        /// Dotted form of CurrentAppVersion, written into each debug log entry header.
        /// </summary>
        private string CurrentAppVersionString;
        /// <summary>
        /// Culture code set by ChangeLanguage for the chosen language ("en", "de-DE" or "es").
        /// </summary>
        private string PreviousCulture = "en";
        /// <summary>
        /// Size the window returns to when ChangeWindowState switches to Normal; the restore also
        /// centres the window with these values.
        /// </summary>
        private double WindowHeight = 750, WindowWidth = 1400;
        private bool DebugOn;
        /// <summary>
        /// The window's own record of its state, kept apart from WPF's WindowState because Normal
        /// and Maximized are done by setting position and size by hand.
        /// </summary>
        private StateOfWindow WinState;

        public Dictionary<string, App_Slot> slots = new Dictionary<string, App_Slot>(0);
        public Dictionary<string, string> slotKeys = new Dictionary<string, string>(0);
        public Dictionary<string, int> ModbusDevices = new Dictionary<string, int>(0);
        public Dictionary<string, RalsatraDevice> Devices = new Dictionary<string, RalsatraDevice>(0);
        public Dictionary<string, int> IDList = new Dictionary<string, int>(0);

        public List<string> FlowDirection = new List<string>(0);
        public List<bool> DataPageActive = new List<bool>();
        public List<string> DirectionFilters = new List<string>(0);
        public List<RalsatraDevice> ConnectedDevices = new List<RalsatraDevice>();
        public List<SDI12Device> SDI12Devices = new List<SDI12Device>();
        public List<int> ChecksumCnt = new List<int>();
        public List<bool> CheckChecksum = new List<bool>();
        public List<double> MaxVelocities = new List<double>();
        public List<bool> Timeout = new List<bool>();
        public List<bool> WLUpdateClicked = new List<bool>();
        public List<bool> WLDFPExported = new List<bool>();

        private List<Language> Languages = new List<Language>();
        public ObservableCollection<App_NewConnectedDevice_ViewModel> ConnectedDevicesVM { get; } = new ObservableCollection<App_NewConnectedDevice_ViewModel>();
        private enum StateOfWindow { Normal, Minimized, Maximized };

        Dictionary<string, FrameworkElement> PropElements = new Dictionary<string, FrameworkElement>();

        /// <summary>
        /// Index of the selected device in the per-device lists such as LXunits; -1 means no device
        /// is selected, and the format methods then return an empty string.
        /// </summary>
        public int SelectedDeviceIndex = -1;

        public int DeviceCnt;
        public bool ModbusDeviceConnected;
        public bool ProgressBarOpen;
        public bool buttonDisconnectDeviceClicked;

        /// <summary>
        /// Length unit name per device, indexed by SelectedDeviceIndex; the format methods compare
        /// it with "m", "ft", "cm" and "in".
        /// </summary>
        public List<string> LXunits = new List<string>(0);
        public List<string> Wunits = new List<string>(0);
        public List<string> WLDischargeUnits = new List<string>(0);
        public List<string> WLTotalizerUnits = new List<string>(0);
        public List<string> WLAreaUnits = new List<string>(0);
        /// <summary>
        /// The unit-name and ratio tables are static and filled with Add in the constructor, so
        /// they hold one set of entries per process; a second fill would throw on the duplicate
        /// keys.
        /// </summary>
        public static Dictionary<int, string> WUnitsDictionary = new Dictionary<int, string>();
        public static Dictionary<int, double> WUnitsRatioDictionary = new Dictionary<int, double>();
        public static Dictionary<int, string> LXUnitsDictionary = new Dictionary<int, string>();
        public static Dictionary<int, double> LXUnitsRatioDictionary = new Dictionary<int, double>();
        public static Dictionary<int, string> DischargeUnitsDictionary = new Dictionary<int, string>();
        public static Dictionary<int, double> DischargeUnitsRatioDictionary = new Dictionary<int, double>();
        public List<int> TiltAngle = new List<int>(0);
        public List<int> DeviceRange = new List<int>(0);
        public List<int> DeviceRangeInMetres = new List<int>(0);
        public List<int> MeasurementFrequency = new List<int>(0);

        public static Dictionary<int, double> MaxVelocityDictionary = new Dictionary<int, double>();

        public List<string> SerialNumber = new List<string>(0);

        /// <summary>
        /// Debug log writer, opened only when DebugOn is true in the constructor.
        /// </summary>
        private StreamWriter DebugFs;

        /// <summary>
        /// Serialises log writes, because the exception hooks that call WriteToDebugFile can fire
        /// on any thread.
        /// </summary>
        private static readonly object _debugFileLock = new object();

        // Events.
        public delegate void ChangeLanguageDelegate(string language);
        /// <summary>
        /// Raised by ChangeLanguage after the model has switched language, so other views can
        /// refresh their text.
        /// </summary>
        public static event Action LanguageChanged;

        public App_DevicesWindow OpenDevices;
        public App_SetConnectionWindow OpenSetConnection;

        public bool preventSleep;
        public bool GotAllModbusValues;
        public bool WizardGeometryDefined;
        public bool CameraDisconnected, CameraConnected;

        public Storyboard ChristmasStoryboard;

        public bool App_DevicesWindowOpened;
        public bool SetConnectionWindowOpened;
        public bool BaudrateChanged;
        public bool WindowCloseButtonClicked;

        public App_MainWindow()
        {
            InitializeComponent();
            // The window is shown before the rest of setup, so message boxes raised further down
            // (debug file errors, .NET warning) can appear over it.
            this.Show();

            DataContext = this;
            FillLanguageCombobox();
            ChristmasEgg();

            // Debug logging and the global exception hooks are set up only when DebugOn is true;
            // otherwise DebugFs stays unopened.
            if (DebugOn)
            {
                // HIER MAKE FILE FOR DEBUGGING
                string docPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                // One timestamp is used both for the file name and as the reference for the age
                // check on older logs.
                DateTime currentTime = DateTime.Now;
                // Characters such as '/' and ':' from the date and time text cannot appear in a
                // Windows file name, so '/', '.' and ':' are all turned into '-'.
                string sCurrentTime = currentTime.ToString().Replace("/", "-");
                sCurrentTime = sCurrentTime.Replace(".", "-");
                sCurrentTime = sCurrentTime.Replace(":", "-");
                // The log goes into the user's documents folder, one new file per start.
                FileInfo DebugFile = new FileInfo(docPath + "\\RalsatraInstrumentConfiguratorDebug_" + sCurrentTime + ".txt");
                try
                {
                    // CreateText creates the file, or empties it if the same name already exists,
                    // and holds it open for writing until the process ends.
                    DebugFs = DebugFile.CreateText();

                    // Delete debug files older than 7 days
                    string[] fileNames = Directory.GetFiles(docPath);
                    foreach (var fileName in fileNames)
                    {
                        // The match is on the full path containing the prefix, so the file just
                        // created is checked too; it is seconds old and is therefore kept.
                        if (fileName.Contains("RalsatraInstrumentConfiguratorDebug"))
                        {
                            FileInfo f = new FileInfo(fileName);
                            DateTime creationTime = f.CreationTime;
                            // 604800 seconds is 7 × 24 × 3600, i.e. seven days measured from the
                            // file's creation time.
                            if ((currentTime - creationTime).TotalSeconds > 604800)
                            {
                                try
                                {
                                    f.Delete();
                                }
                                catch (Exception ex)
                                {
                                    // The window is blurred while the message box is open and
                                    // unblurred once it returns.
                                    Effect = new BlurEffect();
                                    App_MessageBoxWindow.Show("", "Delete old debug files error: " + ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);
                                    Effect = null;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", "Create debug file error: " + ex.Message.ToString(), App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                }

                // Catch unhandled UI thread exceptions
                Application.Current.DispatcherUnhandledException += (sender, args) =>
                {
                    // Logs both the exception and the stack at the handler. Setting Handled below
                    // keeps the dispatcher running, so the app continues after the message.
                    WriteToDebugFile("DispatcherUnhandledException: " + args.Exception.ToString());
                    WriteToDebugFile(CurrentStackDefaultLog());

                    // Prevent the app from crashing.
                    args.Handled = true;

                    // Show a general error message.
                    App_MessageBoxWindow.Show("", "An unexpected error occurred. Check debug log.");
                };

                // Catch unhandled exceptions on other threads
                AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
                {
                    // ExceptionObject is typed as object and need not be an Exception, hence the
                    // cast with a fallback text. The runtime still ends the process after this
                    // handler runs.
                    WriteToDebugFile("UnhandledException: " + ((args.ExceptionObject as Exception)?.ToString() ?? "Unknown exception"));
                    WriteToDebugFile(CurrentStackDefaultLog());

                    // Show a general error message.
                    App_MessageBoxWindow.Show("", "A fatal error occurred. Check debug log. The app will now close.");
                };

                // Catch first-chance exceptions
                AppDomain.CurrentDomain.FirstChanceException += (sender, args) =>
                {
                    // First-chance notifications arrive for every thrown exception, including ones
                    // the code catches and ignores (for example the empty catch blocks in this
                    // window), so the log also records failures that never reach the user.
                    WriteToDebugFile("FirstChanceException: " + args.Exception.ToString());
                    WriteToDebugFile(CurrentStackDefaultLog());
                };
            }

            // CHECK .NET VERSION
            if (App_GetDotNetVersion.GetVersion() != "4.8 or later")
            {
                // The window stays blurred while the warning is shown. The browser is then opened
                // on the download page, and any failure to launch it is ignored.
                Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_dot_net_version_warning"), App_MessageBoxWindow.MessageBoxButton.OK);
                Effect = null;

                // DOWNLOAD FROM:   https://dotnet.microsoft.com/en-us/download/dotnet-framework/net48
                try
                {
                    Process.Start(new ProcessStartInfo("https://dotnet.microsoft.com/en-us/download/dotnet-framework/net48") { UseShellExecute = true });
                }
                catch { }
            }

            // Builds the display version from the first three digits, e.g. 237 gives "2", "3", "7"
            // and so "2.3.7"; any digits after the third are ignored.
            var cnt = CurrentAppVersion.ToString();
            CurrentAppVersionString = cnt.Substring(0, 1) + "." + cnt.Substring(1, 1) + "." + cnt.Substring(2, 1);

            // Sets en-US as the default culture for app threads, with '.' as decimal point and no
            // group separator, so 1234.5 formats as "1234.5" whatever the system's regional
            // settings are.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            CultureInfo.DefaultThreadCurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            CultureInfo.DefaultThreadCurrentCulture.NumberFormat.NumberGroupSeparator = "";//Do not add group separator, only comma

            //BLUE-ISH GRADIENT COLORS IN HEX
            string[] GradientHexValues = "b7d2e5#b3d0e5#afcee5#abcce5#a8cbe5#a4c9e5#a0c7e5#9cc5e5#98c3e5#94c1e5#91bfe5#8dbde5#89bbe4#85b9e4#81b7e4#7db5e4#7ab4e4#76b2e4#72b0e4#6eaee4#6aace4#66aae4#62a8e4#5ea5e4#5aa3e4#56a1e4#529fe4#4e9de4#4a9be4#4599e4#4197e4#3c95e4#3793e3#3291e3#2d8fe3#278de3#208ae3#1988e3#0f86e2#0084e2".Split(new string[] { "#" }, StringSplitOptions.None);

            // CONVERT ARRAY ABOVE TO XAML GRADIENT STRING
            string gradientXmlString = "";
            // Offsets count down from 1.00 by 0.01 per entry, so the first colour sits at 1.00,
            // the second at 0.99 and so on; the "0.00" format hides the drift from repeated
            // subtraction.
            double gradientOffset = 1;
            for (int i = 0; i < GradientHexValues.Count(); i++)
            {
                gradientXmlString = gradientXmlString + "<GradientStop Color = \"#" + GradientHexValues[i] + "\" Offset = \"" + gradientOffset.ToString("0.00") + "\"/>\r\n";
                gradientOffset -= 0.01;
            }

            //RUN IN TASK-THREAD TO NOT STALL INTERFACE INIT
            Task.Factory.StartNew(() => CheckForNewAppVersion());

            // Hides the frame's built-in back/forward bar, so pages shown in frame_Setting carry
            // no navigation buttons.
            frame_Setting.NavigationUIVisibility = NavigationUIVisibility.Hidden;

            //LIST FOR ALL UNITS
            WUnits();
            // Each ratio table is built right after its name table, because the ratio keys are
            // computed from the name table's Count.
            WUnitsRatio();
            LXUnits();
            LXUnitsRatio();
            DischargeUnits();
            DischargeUnitsRatio();
        }

        /// <summary>
        /// Shows the falling-snowflake animation from 17 to 31 December; on other days the
        /// storyboard is only looked up, not started.
        /// </summary>
        public void ChristmasEgg()
        {
            DateTime theDateNow = DateTime.Now;
            int day = Convert.ToInt32(theDateNow.Day.ToString());
            int month = Convert.ToInt32(theDateNow.Month.ToString());

            // The storyboard is stored even when it is not started, so StopChristmasEgg can rely
            // on it being set once the constructor has run.
            ChristmasStoryboard = (this.Resources["SnowflakeStoryBoardDown"] as Storyboard);
            if (day >= 17 && day <= 31 && month == 12)
            {
                snowflake.Visibility = Visibility.Visible;
                ChristmasStoryboard.Begin();
            }
        }

        /// <summary>
        /// Stops the snowflake animation and hides it; it relies on ChristmasEgg having stored the
        /// storyboard first.
        /// </summary>
        public void StopChristmasEgg()
        {
            ChristmasStoryboard.Stop();
            snowflake.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Fills the language list and selects the saved language, falling back to English. Setting
        /// SelectedIndex raises combobox_language_SelectionChanged, which applies that language and
        /// writes it back to the settings.
        /// </summary>
        private void FillLanguageCombobox()
        {
            Languages.Add(new Language() { LangName = "Deutsch", FlagPath = "pack://application:,,,/Flags/de.png" });
            Languages.Add(new Language() { LangName = "English", FlagPath = "pack://application:,,,/Flags/gb.png" });
            Languages.Add(new Language() { LangName = "Español", FlagPath = "pack://application:,,,/Flags/es.png" });
            combobox_language.ItemsSource = Languages;

            // Have English selected by default.
            int indexOfLanguageToSelect = GetIndexOfEnglishLanguage();

            // Find the currently selected language in settings.
            string currentLanguage = Properties.Settings.Default.Language;
            for (int i = 0; i < combobox_language.Items.Count; i++)
            {
                // Exact string match against the saved name; a saved value that is empty or not in
                // the list keeps the English index.
                if (((Language)combobox_language.Items[i]).LangName == currentLanguage)
                {
                    indexOfLanguageToSelect = i;
                    break;
                }
            }
            combobox_language.SelectedIndex = indexOfLanguageToSelect;
        }

        /// <summary>
        /// Returns the position of "English" in the combobox, or 0 if it is missing.
        /// </summary>
        private int GetIndexOfEnglishLanguage()
        {
            int indexOfEnglish = 0;
            for (int i = 0; i < combobox_language.Items.Count; i++)
            {
                if (((Language)combobox_language.Items[i]).LangName == "English")
                {
                    indexOfEnglish = i;
                    break;
                }
            }
            return indexOfEnglish;
        }

        /// <summary>
        /// Appends a header with time and version, then the message one line at a time. Any message
        /// containing that SetValue frame text is dropped entirely, header included.
        /// </summary>
        private void WriteToDebugFile(string str)
        {
            if (!str.Contains("TalveVio.DeviceProperty`2.SetValue(Object value)"))
            {
                // The header and all lines of a message are written under one lock, so entries
                // from different threads do not interleave.
                lock (_debugFileLock)
                {
                    try
                    {
                        // Flushing after each line puts the text on disk right away, so the log is
                        // still complete if the process ends abruptly.
                        DebugFs.WriteLine("\n" + DateTime.Now.ToString() + ", App version: " + CurrentAppVersionString);
                        DebugFs.Flush();
                    }
                    catch { }

                    // Splitting each line to write one at a time.
                    var lines = str.Split(new string[] { "\r\n" }, StringSplitOptions.None);

                    for (int i = 0; i < lines.Length; i++)
                    {
                        try
                        {
                            DebugFs.WriteLine(lines[i]);
                            DebugFs.Flush();
                        }
                        catch (Exception)
                        {
                            // GOT IO EXCEPTION HERE SO TRYCATCH
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Captures the stack of the calling thread with file and line data where available, for
        /// the exception hooks to log next to the exception itself.
        /// </summary>
        public string CurrentStackDefaultLog()
        {
            StackTrace st = null;
            try
            {
                st = new StackTrace(true);
            }
            catch { }
            return (st.ToString());
        }

        /// <summary>
        /// Runs on a background task. It downloads a version list, takes its last line
        /// ("version;download URL"), and if that version is newer, asks the user on the UI thread
        /// and opens the link. Any failure (network, parsing, missing field) is swallowed, so the
        /// check never interrupts startup.
        /// </summary>
        private void CheckForNewAppVersion()
        {
            App_MessageBoxWindow.MessageBoxResult result;
            try
            {
                //COMPARE LATEST APP VERSION IN TEXT FILE FROM SERVER WITH OWN VERSION
                WebClient wc = new WebClient();
                var url = "https://app.configurator-updates.example/configapp.txt";
                // Splitting on "\n" leaves an empty last element when the text ends with a
                // newline; that case is handled below.
                var appVersions = wc.DownloadString(url).Split(new string[] { "\n" }, StringSplitOptions.None);
                var latestAppVersionNumber = appVersions.Length - 1;
                var latestAppVersion = "";

                // A single element (one line and no newline) gives index 0, and nothing is
                // compared.
                if (latestAppVersionNumber != 0)
                {
                    // Trailing newline: the real last line is the element before the empty one.
                    if (appVersions[latestAppVersionNumber] == "")
                    {
                        latestAppVersion = appVersions[latestAppVersionNumber - 1];
                    }
                    else
                    {
                        latestAppVersion = appVersions[latestAppVersionNumber];
                    }
                    var appArray = latestAppVersion.Split(new string[] { ";" }, StringSplitOptions.None);
                    // The dots are removed and the rest is read as a number, e.g. "2.3.8" becomes
                    // 238, which is greater than 237 and so triggers the prompt; "2.3.7" gives
                    // 237, which is not greater, so there is no prompt.
                    if (Convert.ToInt32(appArray[0].Replace(".", string.Empty)) > CurrentAppVersion)
                    {
                        result = App_MessageBoxWindow.MessageBoxResult.None;
                        // The message box must run on the UI thread; Invoke blocks this task until
                        // the user answers, so result is set before it is read below.
                        this.Dispatcher.Invoke(() =>
                        {
                            Effect = new BlurEffect();
                            result = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_app_version_warning"), App_MessageBoxWindow.MessageBoxButton.YesNo);
                        });
                        if (result == App_MessageBoxWindow.MessageBoxResult.Yes)
                        {
                            Uri downloadUri;
                            // Only an absolute http or https address from the second field is
                            // opened; anything else is skipped without notice.
                            if (Uri.TryCreate(appArray[1].Trim(), UriKind.Absolute, out downloadUri)
                                && (downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
                            {
                                Process.Start(new ProcessStartInfo(downloadUri.AbsoluteUri) { UseShellExecute = true });
                            }
                            // The blur is removed in both branches, whether or not a link was
                            // opened.
                            this.Dispatcher.Invoke(() => { Effect = null; });
                        }
                        else
                            this.Dispatcher.Invoke(() => { Effect = null; });
                    }
                }
            }
            catch { }
        }

        // MAKE SURE ALL OPEN WINDOWS STAY CENTERED
        private void App_MainWindow_OnLocationChanged(object sender, EventArgs e)
        {
            // Runs on every move of the main window, so dialogs it owns follow it.
            CenterOwnedWindows(this);
        }

        /// <summary>
        /// Centres each owned window on its owner, then repeats this for windows owned by that
        /// window. Example: owner Top 100 and ActualHeight 750 with a child 350 high gives child
        /// Top 100 + (750 − 350) / 2 = 300.
        /// </summary>
        private void CenterOwnedWindows(Window owner)
        {
            foreach (Window window in owner.OwnedWindows)
            {
                window.Top = owner.Top + (owner.ActualHeight - window.ActualHeight) / 2;
                window.Left = owner.Left + (owner.ActualWidth - window.ActualWidth) / 2;

                // Center window recursively for grandchildren.
                if (window.OwnedWindows.Count > 0)
                {
                    CenterOwnedWindows(window);
                }
            }
        }

        // save the settings when exiting the App window
        private void App_MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Saves the settings, including the language chosen in the combobox, which is
            // otherwise held only in memory.
            Properties.Settings.Default.Save();

            if(OpenDevices != null)
            {
                OpenDevices.Close();
            }
            if(OpenSetConnection != null)
            {
                OpenSetConnection.Close();
            }
            DisconnectAllDevices();

            // After the child windows are closed and the devices disconnected, shutting down the
            // application ends the process.
            this.Dispatcher.Invoke(() => { Application.Current.Shutdown(); });
        }

        /// <summary>
        /// Maps the display name to a model language and culture code. A name not listed leaves
        /// both unchanged but still raises LanguageChanged.
        /// </summary>
        private void ChangeLanguage(string language)
        {
            switch (language)
            {
                case "English":
                    Model.SetLanguageToEnglish();
                    PreviousCulture = "en";
                    break;
                case "Deutsch":
                    Model.SetLanguageToGerman();
                    PreviousCulture = "de-DE";
                    break;
                case "Español":
                    Model.SetLanguageToSpanish();
                    PreviousCulture = "es";
                    break;
            }

            // Tell all listeners that the language has been changed.
            LanguageChanged?.Invoke();
        }

        private void combobox_language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboboxItemValue = ((Language)((ComboBox)sender).SelectedItem).LangName;
            Dispatcher dp = Application.Current.Dispatcher;
            ChangeLanguageDelegate cld = new ChangeLanguageDelegate(ChangeLanguage);
            // BeginInvoke queues the switch on the dispatcher instead of running it inside the
            // selection event; the setting below is assigned at once.
            dp.BeginInvoke(cld, new string[] { comboboxItemValue });

            // Save language to settings so we can remember the user's language forever.
            Properties.Settings.Default.Language = comboboxItemValue;
        }

        private void button_AddDevice_Clicked(object sender, RoutedEventArgs e)
        {
            // Blurs the main window while the devices window is open. Each click creates a new
            // window and replaces the OpenDevices reference.
            Effect = new BlurEffect();
            OpenDevices = new App_DevicesWindow(Interface);
            OpenDevices.Show();
        }

        /// <summary>
        /// Closes the devices or connection window, whichever is flagged open, and removes the
        /// blur; both flags are set elsewhere.
        /// </summary>
        private void CloseApp_DevicesWindow(object sender, MouseButtonEventArgs e)
        {
            if (App_DevicesWindowOpened)
            {
                App_DevicesWindowOpened = false;
                this.Effect = null;
                OpenDevices.Close();
            }
            if (SetConnectionWindowOpened)
            {
                SetConnectionWindowOpened = false;
                this.Effect = null;
                OpenSetConnection.Close();
            }
        }

        /// <summary>
        /// Keys 1 to 5 are the length unit positions used by LXUnitsRatio and GetUnitRatio.
        /// </summary>
        void LXUnits()
        {
            LXUnitsDictionary.Add(1, "mm");
            LXUnitsDictionary.Add(2, "cm");
            LXUnitsDictionary.Add(3, "m");
            LXUnitsDictionary.Add(4, "in");
            LXUnitsDictionary.Add(5, "ft");
        }

        /// <summary>
        /// Key = (row − 1) × 5 + column, where row is the target unit and column the source unit,
        /// matching GetUnitRatio. Example: row 1 (mm), column 4 (in) gives key 4 and ratio 25.4, so
        /// 2 in × 25.4 = 50.8 mm.
        /// </summary>
        void LXUnitsRatio()
        {
            LXUnitsRatioDictionary.Add((1 - 1) * LXUnitsDictionary.Count + 1, 1);
            LXUnitsRatioDictionary.Add((1 - 1) * LXUnitsDictionary.Count + 2, 10);
            LXUnitsRatioDictionary.Add((1 - 1) * LXUnitsDictionary.Count + 3, 1000);
            LXUnitsRatioDictionary.Add((1 - 1) * LXUnitsDictionary.Count + 4, 25.4);
            LXUnitsRatioDictionary.Add((1 - 1) * LXUnitsDictionary.Count + 5, 304.8);

            LXUnitsRatioDictionary.Add(((2 - 1) * LXUnitsDictionary.Count + 1), 0.1);
            LXUnitsRatioDictionary.Add(((2 - 1) * LXUnitsDictionary.Count + 2), 1);
            LXUnitsRatioDictionary.Add(((2 - 1) * LXUnitsDictionary.Count + 3), 100);
            LXUnitsRatioDictionary.Add(((2 - 1) * LXUnitsDictionary.Count + 4), 2.54);
            LXUnitsRatioDictionary.Add(((2 - 1) * LXUnitsDictionary.Count + 5), 30.48);

            LXUnitsRatioDictionary.Add(((3 - 1) * LXUnitsDictionary.Count + 1), 0.001);
            LXUnitsRatioDictionary.Add(((3 - 1) * LXUnitsDictionary.Count + 2), 0.01);
            LXUnitsRatioDictionary.Add(((3 - 1) * LXUnitsDictionary.Count + 3), 1);
            LXUnitsRatioDictionary.Add(((3 - 1) * LXUnitsDictionary.Count + 4), 0.0254);
            LXUnitsRatioDictionary.Add(((3 - 1) * LXUnitsDictionary.Count + 5), 0.3048);

            LXUnitsRatioDictionary.Add(((4 - 1) * LXUnitsDictionary.Count + 1), 0.03937);
            LXUnitsRatioDictionary.Add(((4 - 1) * LXUnitsDictionary.Count + 2), 0.3937);
            LXUnitsRatioDictionary.Add(((4 - 1) * LXUnitsDictionary.Count + 3), 39.37);
            LXUnitsRatioDictionary.Add(((4 - 1) * LXUnitsDictionary.Count + 4), 1);
            LXUnitsRatioDictionary.Add(((4 - 1) * LXUnitsDictionary.Count + 5), 12);

            LXUnitsRatioDictionary.Add(((5 - 1) * LXUnitsDictionary.Count + 1), 0.00328);
            LXUnitsRatioDictionary.Add(((5 - 1) * LXUnitsDictionary.Count + 2), 0.0328);
            LXUnitsRatioDictionary.Add(((5 - 1) * LXUnitsDictionary.Count + 3), 3.28);
            LXUnitsRatioDictionary.Add(((5 - 1) * LXUnitsDictionary.Count + 4), 0.0833);
            LXUnitsRatioDictionary.Add(((5 - 1) * LXUnitsDictionary.Count + 5), 1);

        }

        /// <summary>
        /// Keys 1 to 7 are the velocity unit positions; WUnitsRatio computes its keys from this
        /// count.
        /// </summary>
        void WUnits()
        {
            WUnitsDictionary.Add(1, "mph");
            WUnitsDictionary.Add(2, "km/h");
            WUnitsDictionary.Add(3, "fps");
            WUnitsDictionary.Add(4, "fpm");
            WUnitsDictionary.Add(5, "m/s");
            WUnitsDictionary.Add(6, "mm/s");
            WUnitsDictionary.Add(7, "cm/s");
        }

        /// <summary>
        /// Same layout as the length table with 7 units: row = target, column = source. Example:
        /// target mph (1), source m/s (5) gives key 5 and 2.23694, so 10 m/s is 22.3694 mph.
        /// </summary>
        void WUnitsRatio()
        {
            WUnitsRatioDictionary.Add((1 - 1) * WUnitsDictionary.Count + 1, 1);
            WUnitsRatioDictionary.Add((1 - 1) * WUnitsDictionary.Count + 2, 0.621371);
            WUnitsRatioDictionary.Add((1 - 1) * WUnitsDictionary.Count + 3, 0.681818);
            WUnitsRatioDictionary.Add((1 - 1) * WUnitsDictionary.Count + 4, 0.011364);
            WUnitsRatioDictionary.Add((1 - 1) * WUnitsDictionary.Count + 5, 2.23694);
            WUnitsRatioDictionary.Add((1 - 1) * WUnitsDictionary.Count + 6, 0.00223694);
            WUnitsRatioDictionary.Add((1 - 1) * WUnitsDictionary.Count + 7, 0.0223694);

            WUnitsRatioDictionary.Add((2 - 1) * WUnitsDictionary.Count + 1, 1.60934);
            WUnitsRatioDictionary.Add((2 - 1) * WUnitsDictionary.Count + 2, 1);
            WUnitsRatioDictionary.Add((2 - 1) * WUnitsDictionary.Count + 3, 1.09728);
            WUnitsRatioDictionary.Add((2 - 1) * WUnitsDictionary.Count + 4, 0.018288);
            WUnitsRatioDictionary.Add((2 - 1) * WUnitsDictionary.Count + 5, 3.6);
            WUnitsRatioDictionary.Add((2 - 1) * WUnitsDictionary.Count + 6, 0.0036);
            WUnitsRatioDictionary.Add((2 - 1) * WUnitsDictionary.Count + 7, 0.036);

            WUnitsRatioDictionary.Add((3 - 1) * WUnitsDictionary.Count + 1, 1.4667);
            WUnitsRatioDictionary.Add((3 - 1) * WUnitsDictionary.Count + 2, 0.911344);
            WUnitsRatioDictionary.Add((3 - 1) * WUnitsDictionary.Count + 3, 1);
            WUnitsRatioDictionary.Add((3 - 1) * WUnitsDictionary.Count + 4, 0.0166667);
            WUnitsRatioDictionary.Add((3 - 1) * WUnitsDictionary.Count + 5, 3.28084);
            WUnitsRatioDictionary.Add((3 - 1) * WUnitsDictionary.Count + 6, 0.00328084);
            WUnitsRatioDictionary.Add((3 - 1) * WUnitsDictionary.Count + 7, 0.0328084);

            WUnitsRatioDictionary.Add((4 - 1) * WUnitsDictionary.Count + 1, 88);
            WUnitsRatioDictionary.Add((4 - 1) * WUnitsDictionary.Count + 2, 54.6807);
            WUnitsRatioDictionary.Add((4 - 1) * WUnitsDictionary.Count + 3, 60);
            WUnitsRatioDictionary.Add((4 - 1) * WUnitsDictionary.Count + 4, 1);
            WUnitsRatioDictionary.Add((4 - 1) * WUnitsDictionary.Count + 5, 196.85);
            WUnitsRatioDictionary.Add((4 - 1) * WUnitsDictionary.Count + 6, 0.19685);
            WUnitsRatioDictionary.Add((4 - 1) * WUnitsDictionary.Count + 7, 1.9685);

            WUnitsRatioDictionary.Add((5 - 1) * WUnitsDictionary.Count + 1, 0.44704); // 447.04 --> its different to the other app but more like the EXCEL
            WUnitsRatioDictionary.Add((5 - 1) * WUnitsDictionary.Count + 2, 0.277778); // 277.778 --> its different to the other app but more like the EXCEL
            WUnitsRatioDictionary.Add((5 - 1) * WUnitsDictionary.Count + 3, 0.3048);
            WUnitsRatioDictionary.Add((5 - 1) * WUnitsDictionary.Count + 4, 0.00508);
            WUnitsRatioDictionary.Add((5 - 1) * WUnitsDictionary.Count + 5, 1);
            WUnitsRatioDictionary.Add((5 - 1) * WUnitsDictionary.Count + 6, 0.001);
            WUnitsRatioDictionary.Add((5 - 1) * WUnitsDictionary.Count + 7, 0.01);

            WUnitsRatioDictionary.Add((6 - 1) * WUnitsDictionary.Count + 1, 447.04);// 447.04 --> its different to the other app but more like the EXCEL
            WUnitsRatioDictionary.Add((6 - 1) * WUnitsDictionary.Count + 2, 277.778); // 277.778 --> its different to the other app but more like the EXCEL
            WUnitsRatioDictionary.Add((6 - 1) * WUnitsDictionary.Count + 3, 304.8);
            WUnitsRatioDictionary.Add((6 - 1) * WUnitsDictionary.Count + 4, 5.08);
            WUnitsRatioDictionary.Add((6 - 1) * WUnitsDictionary.Count + 5, 1000);
            WUnitsRatioDictionary.Add((6 - 1) * WUnitsDictionary.Count + 6, 1);
            WUnitsRatioDictionary.Add((6 - 1) * WUnitsDictionary.Count + 7, 10);

            WUnitsRatioDictionary.Add((7 - 1) * WUnitsDictionary.Count + 1, 44.704);
            WUnitsRatioDictionary.Add((7 - 1) * WUnitsDictionary.Count + 2, 27.7778);
            WUnitsRatioDictionary.Add((7 - 1) * WUnitsDictionary.Count + 3, 30.48);
            WUnitsRatioDictionary.Add((7 - 1) * WUnitsDictionary.Count + 4, 0.508);
            WUnitsRatioDictionary.Add((7 - 1) * WUnitsDictionary.Count + 5, 100);
            WUnitsRatioDictionary.Add((7 - 1) * WUnitsDictionary.Count + 6, 0.1);
            WUnitsRatioDictionary.Add((7 - 1) * WUnitsDictionary.Count + 7, 1);
        }

        /// <summary>
        /// Keys 1 to 4 are the discharge unit positions; the names keep "^3", which Superscript can
        /// turn into a superscript digit for display.
        /// </summary>
        void DischargeUnits()
        {
            DischargeUnitsDictionary.Add(1, "L/s");
            DischargeUnitsDictionary.Add(2, "m^3/s");
            DischargeUnitsDictionary.Add(3, "ft^3/s");
            DischargeUnitsDictionary.Add(4, "L/h");
        }

        /// <summary>
        /// Key = (target − 1) × 4 + source. Example: target L/s (1), source ft^3/s (3) gives key 3
        /// and ratio 28.3168, so 2 ft³/s = 56.6336 L/s.
        /// </summary>
        void DischargeUnitsRatio()
        {
            // L/s
            DischargeUnitsRatioDictionary.Add((1 - 1) * DischargeUnitsDictionary.Count + 1, 1);
            DischargeUnitsRatioDictionary.Add((1 - 1) * DischargeUnitsDictionary.Count + 2, 1000);
            DischargeUnitsRatioDictionary.Add((1 - 1) * DischargeUnitsDictionary.Count + 3, 28.3168);
            DischargeUnitsRatioDictionary.Add((1 - 1) * DischargeUnitsDictionary.Count + 4, 0.000277778);

            // m^3/s
            DischargeUnitsRatioDictionary.Add((2 - 1) * DischargeUnitsDictionary.Count + 1, 0.001);
            DischargeUnitsRatioDictionary.Add((2 - 1) * DischargeUnitsDictionary.Count + 2, 1);
            DischargeUnitsRatioDictionary.Add((2 - 1) * DischargeUnitsDictionary.Count + 3, 0.0283168);
            DischargeUnitsRatioDictionary.Add((2 - 1) * DischargeUnitsDictionary.Count + 4, 2.7778E-07);

            // ft^3/s
            DischargeUnitsRatioDictionary.Add((3 - 1) * DischargeUnitsDictionary.Count + 1, 0.0353147);
            DischargeUnitsRatioDictionary.Add((3 - 1) * DischargeUnitsDictionary.Count + 2, 35.3147);
            DischargeUnitsRatioDictionary.Add((3 - 1) * DischargeUnitsDictionary.Count + 3, 1);
            DischargeUnitsRatioDictionary.Add((3 - 1) * DischargeUnitsDictionary.Count + 4, 9.80963E-06);

            // l/h
            DischargeUnitsRatioDictionary.Add((4 - 1) * DischargeUnitsDictionary.Count + 1, 3600);
            DischargeUnitsRatioDictionary.Add((4 - 1) * DischargeUnitsDictionary.Count + 2, 3600000);
            DischargeUnitsRatioDictionary.Add((4 - 1) * DischargeUnitsDictionary.Count + 3, 101941);
            DischargeUnitsRatioDictionary.Add((4 - 1) * DischargeUnitsDictionary.Count + 4, 1);
        }

        /// <summary>
        /// Returns the factor that converts a value in fromUnit into toUnit, by looking up both
        /// positions in the name table and reading the ratio table at (to − 1) × count + from.
        /// Empty or null unit names give 1, and so does a computed key that is not in the table.
        /// </summary>
        public double GetUnitRatio(string fromUnit, string toUnit, Dictionary<int, string> unitDictionary, Dictionary<int, double> unitRatioDictionary)
        {
            int fromUnitInIndex = 0, toUnitInIndex = 0;
            double ratio = 1;

            if (fromUnit != "" && toUnit != "" && fromUnit != null && toUnit != null)
            {
                // Units are matched by exact name; a name not found keeps position 0.
                foreach (KeyValuePair<int, string> item in unitDictionary)
                {
                    if (item.Value == fromUnit) { fromUnitInIndex = item.Key; }
                    if (item.Value == toUnit) { toUnitInIndex = item.Key; }
                }

                // Example with the length tables: from "cm" (2) to "m" (3) gives (3 − 1) × 5 + 2 =
                // 12, whose ratio is 0.01.
                var ratioIndex = ((toUnitInIndex - 1) * unitDictionary.Count) + fromUnitInIndex;

                try
                {
                    // A missing key throws KeyNotFoundException, which is caught so the default
                    // ratio of 1 is returned.
                    ratio = unitRatioDictionary[ratioIndex];
                }
                catch
                { }
            }
            return ratio;
        }

        private void button_minimize_clicked(object sender, RoutedEventArgs e)
        {
            // Minimizing uses WPF's own WindowState; the Top of the window is not touched in that
            // branch.
            ChangeWindowState(StateOfWindow.Minimized, true);
        }

        private void button_maximize_clicked(object sender, RoutedEventArgs e)
        {
            AdjustWindowSize();
        }

        private void button_close_clicked(object sender, RoutedEventArgs e)
        {
            if (OpenDevices != null)
            {
                OpenDevices.Close();
            }
            if (OpenSetConnection != null)
            {
                OpenSetConnection.Close();
            }
            DisconnectAllDevices();

            // Closes the child windows and disconnects devices in the same order as the Closing
            // handler before shutting down.
            this.Dispatcher.Invoke(() => { Application.Current.Shutdown(); });
        }

        /// <summary>
        /// Toggles between maximized and normal size based on the tracked WinState, not on WPF's
        /// WindowState.
        /// </summary>
        private void AdjustWindowSize()
        {
            if (WinState == StateOfWindow.Maximized)
            {
                ChangeWindowState(StateOfWindow.Normal, true);
            }
            else
            {
                ChangeWindowState(StateOfWindow.Maximized, true);
            }
        }

        private void border_titleBar_mouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click toggles maximize. A single press on a maximized window first restores
            // it to normal size without moving its Top, so the window stays under the cursor, and
            // then starts the drag.
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                    AdjustWindowSize();
                else
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if (WinState == StateOfWindow.Maximized)
                        {
                            ChangeWindowState(StateOfWindow.Normal, false);
                        }
                        // ResizeMode is set to NoResize and back with a layout pass in between,
                        // right before DragMove; the mouse-up handler restores CanResizeWithGrip
                        // if it is still NoResize.
                        if (ResizeMode != ResizeMode.NoResize) //dirty hack
                        {
                            ResizeMode = ResizeMode.NoResize;
                            UpdateLayout();
                            ResizeMode = ResizeMode.CanResizeWithGrip;
                        }
                    }
                    Application.Current.MainWindow.DragMove();
                }
            }
        }

        /// <summary>
        /// After a title-bar click, restores the resize grip and sets the blur again: blurred while
        /// any window owned by this one is open, otherwise clear.
        /// </summary>
        private void border_title_mouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ResizeMode == ResizeMode.NoResize) //dirty hack
            {
                ResizeMode = ResizeMode.CanResizeWithGrip;
                UpdateLayout();
            }
            bool IsAnyWindowOpened = false;
            foreach (Window w in Application.Current.Windows)
            {
                if (w.Owner == this)
                {
                    IsAnyWindowOpened = true;
                }
            }

            if (IsAnyWindowOpened)
            {
                this.Effect = new BlurEffect();
                return;
            }
            this.Effect = null;
        }

        /// <summary>
        /// Sets position and size by hand for Normal and Maximized, converting the screens'
        /// physical-pixel working areas to WPF units. All errors inside the switch are swallowed,
        /// so a failure leaves the window as it is.
        /// </summary>
        private void ChangeWindowState(StateOfWindow state, bool moveTopOfWindow)
        {
            Point p = new Point();
            p.X = Left;
            p.Y = Top;

            Screen[] screens = Screen.AllScreens;
            Screen currentScreen = null;
            Screen primaryScreen = null;
            foreach (Screen s in screens)
            {
                if (s == Screen.PrimaryScreen)
                {
                    primaryScreen = s;
                }
            }
            double monitorWidth = SystemParameters.PrimaryScreenWidth;
            double monitorHeight = SystemParameters.PrimaryScreenHeight;

            // Ratio of WPF units to physical pixels on the primary screen. Example: 1920 px at 150
            // % scaling reports 1280 units, so 0.667, and a working area 1920 px wide becomes 1280
            // units. Every screen is scaled by this one ratio.
            var scalingOfMonitorWidth = monitorWidth / primaryScreen.Bounds.Width;
            var scalingOfMonitorHeight = monitorHeight / primaryScreen.Bounds.Height;

            try
            {
                switch (state)
                {
                    case StateOfWindow.Normal:

                        Width = WindowWidth;
                        Height = WindowHeight;

                        foreach (Screen s in screens)
                        {
                            var scaledTopOfScreen = s.WorkingArea.Top * scalingOfMonitorHeight;
                            var scaledLeftOfScreen = s.WorkingArea.Left * scalingOfMonitorWidth;
                            // Exact match: a screen is found only when the window's corner sits on
                            // that screen's working-area corner, as it does after a maximize.
                            if (Top == scaledTopOfScreen && Left == scaledLeftOfScreen)
                            {
                                currentScreen = s;
                            }
                        }

                        // We also allow current screen to be null if there is only one screen here
                        if (screens.Length == 1)
                        {
                            currentScreen = screens[0];
                        }

                        // If no screen matched and there are several screens, the size still
                        // changes to the stored size, but the position and WinState are left
                        // unchanged.
                        if (currentScreen != null)
                        {
                            var newWidth = currentScreen.WorkingArea.Width * scalingOfMonitorWidth;
                            var newHeight = currentScreen.WorkingArea.Height * scalingOfMonitorHeight;
                            // The window starts at the screen's left edge, so adding half the
                            // working width minus half the window width centres it. Example: width
                            // 1920 units gives Left + 960 − 700 = Left + 260.
                            Left += newWidth / 2 - WindowWidth / 2;
                            if (moveTopOfWindow)
                            {
                                Top += newHeight / 2 - WindowHeight / 2;
                            }

                            WinState = StateOfWindow.Normal;
                            button_maximize.Content = this.Resources["canvas_maximize1"];
                        }
                        break;
                    case StateOfWindow.Minimized:
                        WindowState = WindowState.Minimized;
                        WinState = StateOfWindow.Minimized;
                        break;
                    case StateOfWindow.Maximized:

                        foreach (Screen s in screens)
                        {
                            var scaledTopOfScreen = s.WorkingArea.Top * scalingOfMonitorHeight;
                            var scaledLeftOfScreen = s.WorkingArea.Left * scalingOfMonitorWidth;
                            var scaledBottomOfScreen = s.WorkingArea.Bottom * scalingOfMonitorHeight;
                            var scaledRightOfScreen = s.WorkingArea.Right * scalingOfMonitorWidth;

                            // Picks the screen whose scaled working area contains the window's
                            // top-left corner; with overlapping matches, the last screen in the
                            // list wins.
                            if ((Top >= scaledTopOfScreen && Top <= scaledBottomOfScreen) && (Left >= scaledLeftOfScreen && Left <= scaledRightOfScreen))
                            {
                                currentScreen = s;
                            }
                        }
                        // Currentscreen is null if rhere are more than one monitors
                        if (screens.Length == 1)
                        {
                            currentScreen = screens[0];
                        }

                        // Fallback when the corner lies outside every screen horizontally: match
                        // on Top alone.
                        if (currentScreen == null)
                        {
                            foreach (Screen s in screens)
                            {
                                var scaledTopOfScreen = s.WorkingArea.Top * scalingOfMonitorHeight;
                                var scaledBottomOfScreen = s.WorkingArea.Bottom * scalingOfMonitorHeight;

                                if (Top >= scaledTopOfScreen && Top <= scaledBottomOfScreen)
                                {
                                    currentScreen = s;
                                }
                            }
                        }
                        if (currentScreen != null)
                        {
                            // Fills the chosen screen's working area, so the taskbar stays
                            // visible, and marks the window as maximized.
                            Top = currentScreen.WorkingArea.Top * scalingOfMonitorHeight;
                            Left = currentScreen.WorkingArea.Left * scalingOfMonitorWidth;
                            Width = currentScreen.WorkingArea.Width * scalingOfMonitorWidth;
                            Height = currentScreen.WorkingArea.Height * scalingOfMonitorHeight;

                            WinState = StateOfWindow.Maximized;
                            button_maximize.Content = this.Resources["canvas_maximize2"];
                        }
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Replaces only the first kind of marker found, checked in the order ^9, ^2, ^3. Example:
        /// "m^3/s" becomes "m³/s", while a string with both ^2 and ^3 gets only its ^2 replaced.
        /// </summary>
        public static string Superscript(string str)
        {
            var ret = "";
            if (str.Contains("^9"))
            {
                ret = str.Replace("^9", "\u2079");
            }
            else if (str.Contains("^2"))
            {
                ret = str.Replace("^2", "\u00B2");
            }
            else if (str.Contains("^3"))
            {
                ret = str.Replace("^3", "\u00B3");
            }
            else
                ret = str;

            return ret;
        }

        /// <summary>
        /// Level text for the channel profile: two decimals for m and ft (1.234 gives "1.23"), one
        /// for in, and a whole number for the other units. Returns "" when no device is selected or
        /// the index is beyond LXunits.
        /// </summary>
        public string formatLevelStringForChannelProfile(double str)
        {
            var ret = "";

            if (SelectedDeviceIndex != -1 && LXunits.Count > SelectedDeviceIndex)
            { 
                if(LXunits[SelectedDeviceIndex] == "m")
                {
                    ret = str.ToString("0.00");
                }
                else if (LXunits[SelectedDeviceIndex] == "ft")
                {
                    ret = str.ToString("0.00");
                }
                else if (LXunits[SelectedDeviceIndex] == "in")
                {
                    ret = str.ToString("0.0");
                }
                else
                {
                    // Convert.ToInt32 rounds half to even, so 12.5 becomes "12" and 13.5 becomes
                    // "14".
                    ret = Convert.ToInt32(str).ToString();
                }
            }

            return ret;
        }
        /// <summary>
        /// Level text for the data and settings views, with finer steps than the profile: three
        /// decimals for m, two for ft, one for cm and in, and a whole number otherwise (mm, for
        /// example).
        /// </summary>
        public string formatLevelStringForDataAndSettings(double str)
        {
            var ret = "";

            if (SelectedDeviceIndex != -1 && LXunits.Count > SelectedDeviceIndex)
            {
                if (LXunits[SelectedDeviceIndex] == "m")
                {
                    ret = str.ToString("0.000");
                }
                else if (LXunits[SelectedDeviceIndex] == "ft")
                {
                    ret = str.ToString("0.00");
                }
                else if (LXunits[SelectedDeviceIndex] == "cm" || LXunits[SelectedDeviceIndex] == "in")
                {
                    ret = str.ToString("0.0");
                }
                else
                {
                    // Same half-to-even rounding as in the profile format; only units not listed
                    // above reach this branch.
                    ret = Convert.ToInt32(str).ToString();
                }
            }

            return ret;
        }
    }
}
