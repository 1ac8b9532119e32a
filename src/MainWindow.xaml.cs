/*
 * Main application window that sets up logging, checks for a newer version and builds the static
 * unit tables when it is constructed, then runs the custom window chrome and shutdown. The
 * constructor opens a per-run debug log in the user's documents folder, deletes week-old logs, and
 * hooks the exception events that write to that log through WriteToDebugFile. It also starts a
 * background version check, fixes the default number format and fills the unit-name and ratio
 * tables. GetUnitRatio and MaxVelocity later read those tables. Closing, from the close button or
 * the Closing event, closes child windows, disconnects each connected-device page in turn, then
 * shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.ComponentModel;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public bool WLEnabled = true;
        /// <summary>
        /// Three-digit build number; the constructor turns it into "2.2.1" for log headers, and
        /// CheckForNewAppVersion compares it with the server's dotted version after stripping the
        /// dots.
        /// </summary>
        public int CurrentAppVersion = 221;
        string CurrentAppVersionString;
        /// <summary>
        /// Size that ChangeWindowState applies when returning to the Normal state.
        /// </summary>
        double WindowHeight = 650;
        double WindowWidth = 1155;

        /// <summary>
        /// Paired with slotKeys; both start empty here and nothing in this class fills them.
        /// </summary>
        public Dictionary<string, Slot> slots = new Dictionary<string, Slot> { };
        public Dictionary<string, string> slotKeys = new Dictionary<string, string> { };

        public Dictionary<string, int> ModbusDevices = new Dictionary<string, int> { };
        public Dictionary<string, RalsatraDevice> Devices = new Dictionary<string, RalsatraDevice> { };
        public Dictionary<string, int> IDList = new Dictionary<string, int> { };

        public List<string> FlowDirection = new List<string> { };
        public List<SettingsAndDataPage> SelectedSettingsAndDataPage = new List<SettingsAndDataPage> { };
        public List<bool> DataPageActive = new List<bool> { };
        public List<string> DirectionFilters = new List<string>() { };

        /// <summary>
        /// Starts empty and is not filled by anything in this class.
        /// </summary>
        public List<RalsatraDevice> ConnectedDevices = new List<RalsatraDevice>(); //Ralsatra devices connected to PC

        public List<SDI12Device> SDI12Devices = new List<SDI12Device>(); //SDI12 devices connected to PC

        //STATE OF WINDOW
        StateOfWindow WinState;

        /// <summary>
        /// One serial interface created with the window and handed to each DevicesWindow opened by
        /// button_AddDevice_Clicked, so every device window works through the same instance.
        /// </summary>
        SerialInterface Interface = new SerialInterface();

        /// <summary>
        /// Base velocity in mm/s that the constructor passes to MaxVelocity to fill
        /// MaxVelocityDictionary.
        /// </summary>
        public double mmsVelocity = 2500.0;

        public int DeviceCnt;
        public bool ModbusDeviceConnected;

        public ConnectedDevicesPage MWpage = new ConnectedDevicesPage();

        public int SelectedDeviceIndex = -1;

        /// <summary>
        /// Static unit tables shared by the whole process. Name tables map keys 1..n to unit
        /// labels; the matching ratio tables hold n×n entries laid out as the grid that
        /// GetUnitRatio indexes.
        /// </summary>
        public static Dictionary<int, string> WUnitsDictionary = new Dictionary<int, string>();
        public static Dictionary<int, double> WUnitsRatioDictionary = new Dictionary<int, double>();

        public static Dictionary<int, string> LXUnitsDictionary = new Dictionary<int, string>();
        public static Dictionary<int, double> LXUnitsRatioDictionary = new Dictionary<int, double>();

        public static Dictionary<int, string> DischargeUnitsDictionary = new Dictionary<int, string>();
        public static Dictionary<int, double> DischargeUnitsRatioDictionary = new Dictionary<int, double>();

        public static Dictionary<int, double> MaxVelocityDictionary = new Dictionary<int, double>();

        public List<string> LXunits = new List<string> { };
        public List<string> Wunits = new List<string> { };
        public List<string> WLDischargeUnits = new List<string> { };
        public List<string> WLTotalizerUnits = new List<string> { };
        public List<string> WLAreaUnits = new List<string> { };

        public List<int> TiltAngle = new List<int> { };

        public List<int> DeviceRange = new List<int> { };
        public List<int> DeviceRangeInMetres = new List<int> { };
        public List<int> MeasurementFrequency = new List<int> { };

        public List<string> SerialNumber = new List<string>();

        /// <summary>
        /// Log writer created in the constructor with AutoFlush on, so each line written by
        /// WriteToDebugFile reaches disk at once.
        /// </summary>
        StreamWriter DebugFs;

        public bool ProgressBarOpen = false;

        public DevicesWindow OpenDevices;
        public SetConnectionWindow OpenSetConnection;

        public bool preventSleep = false;
        public bool DevicesWindowOpened = false;
        public bool SetConnectionWindowOpened = false;

        public bool BaudrateChanged = false;

        public bool WindowCloseButtonClicked = false;

        public bool buttonDisconnectDeviceClicked = false;

        public bool WizardGeometryDefined = false;
        /// <summary>
        /// The window is shown before the setup below, so the runtime and update prompts can blur
        /// it while it is on screen.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            this.Show();

            // Both handlers log the exception message and the stack of the handler itself, not the
            // exception's own stack.
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            string myDocPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            DateTime dt = DateTime.Now;
            // The local date/time string becomes part of the file name; "/", "." and ":" are
            // replaced with "-" because "/" and ":" cannot appear in a Windows file name.
            string saveFileName = dt.ToString().Replace("/", "-");
            saveFileName = saveFileName.Replace(".", "-");
            saveFileName = saveFileName.Replace(":", "-");

            FileInfo f = new FileInfo(myDocPath + "\\RalsatraInstrumentConfiguratorDebug_" + saveFileName + ".txt");
            DebugFs = f.CreateText();
            DebugFs.AutoFlush = true;

            // Removes debug logs older than 7 days (604800 seconds by creation time); the file
            // just created also matches the name test but is new, and a file that cannot be
            // deleted is skipped silently.
            foreach (string file in Directory.GetFiles(myDocPath))
            {
                if (file.Contains("RalsatraInstrumentConfiguratorDebug"))
                {
                    FileInfo file_2 = new FileInfo(file);
                    DateTime fileCreationTime = file_2.CreationTime;

                    if ((dt - fileCreationTime).TotalSeconds > 7 * 24 * 60 * 60)
                    {
                        try
                        {
                            file_2.Delete();
                        }
                        catch { }
                    }
                }
            }

            // If the helper does not report the expected runtime string, the window is blurred
            // while the notice is shown, then the runtime download page is opened in the default
            // browser; a failure to launch it is ignored.
            if (GetDotNetVersion.GetVersion() != "4.8 or later")
            {
                this.Effect = new BlurEffect();
                MessageBoxWindow.Show("", "Ralsatra Instrument Configurator requires .NET Framework 4.8 Runtime which was not found on this PC." +
                    "\n\nPlease download and install .NET Framework 4.8 Runtime from the link you will now be redirected to.", MessageBoxWindow.MessageBoxButton.OK);
                this.Effect = null;

                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://dotnet.microsoft.com/en-us/download/dotnet-framework/net48") { UseShellExecute = true });
                }
                catch { }
            }


            string appVersion = CurrentAppVersion.ToString();
            // Takes the first three digits as the version parts, e.g. 221 → "2.2.1"; the number
            // needs at least three digits for these Substring calls.
            CurrentAppVersionString = appVersion.Substring(0, 1) + "." + appVersion.Substring(1, 1) + "." + appVersion.Substring(2, 1);

            // Logs every first-chance exception, including ones caught and handled later, followed
            // by the stack at the moment it was raised; CurrentAppVersionString is set above so
            // each entry header carries the version.
            AppDomain.CurrentDomain.FirstChanceException += (sender, eventArgs) =>
            {
                WriteToDebugFile(eventArgs.Exception.ToString());

                string stackTrace = CurrentStackDefaultLog();
                WriteToDebugFile(stackTrace);
            };

            // Threads with no culture of their own format and parse numbers as en-US with "." as
            // the decimal point and no grouping, e.g. 1234.5 formats as "1234.5", not "1,234.5".
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture.NumberFormat.NumberGroupSeparator = "";

            // The update check runs on a worker thread so the network call does not block the UI;
            // it reaches the window only through Dispatcher.Invoke.
            Task.Factory.StartNew(() =>
            {
                CheckForNewAppVersion();
            });

            frame_Setting.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;

            // Each unit table is filled with Dictionary.Add on a static field, which throws on a
            // duplicate key, so these calls can succeed only once per process.
            WUnits();
            WUnitsRatio();

            LXUnits();
            LXUnitsRatio();

            DischargeUnits();
            DischargeUnitsRatio();

            // Must run after the unit setup above because its keys follow WUnitsDictionary; with
            // 2500 mm/s, key 5 (m/s) gets 2.5.
            MaxVelocity(MaxVelocityDictionary, mmsVelocity);
        }

        /// <summary>
        /// Writes a header line with the time and app version, then the text one line at a time
        /// after splitting on CRLF. Any text containing the DeviceProperty SetValue frame is
        /// dropped in full. A failed line write shows a message box and moves on to the next line.
        /// </summary>
        private void WriteToDebugFile(string str)
        {
            if (!str.Contains("TalveVio.DeviceProperty`2.SetValue(Object value)"))
            {
                DebugFs.WriteLine("\n" + DateTime.Now.ToString() + ", App version: " + CurrentAppVersionString);

                string[] stackArray = str.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int i = 0; i < stackArray.Length; i++)
                {
                    try
                    {
                        DebugFs.WriteLine(stackArray[i]);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.ToString());
                    }
                }
            }
        }

        public string CurrentStackDefaultLog()
        {
            // Captures the stack at the point of this call, with file and line data where symbols
            // are available.
            string trace = new StackTrace(true).ToString();
            return trace;
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            WriteToDebugFile(e.Exception.Message);

            string stackTrace = CurrentStackDefaultLog();
            WriteToDebugFile(stackTrace);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            WriteToDebugFile((e.ExceptionObject as Exception).Message);

            string stackTrace = CurrentStackDefaultLog();
            WriteToDebugFile(stackTrace);
        }

        /// <summary>
        /// Reads the server's version list and offers a download when the newest entry is higher
        /// than CurrentAppVersion. Every failure, including network errors and bad lines, is
        /// swallowed, so the check ends silently.
        /// </summary>
        private void CheckForNewAppVersion()
        {
            try
            {
                WebClient wc = new WebClient();
                string date = "https://app.updates.example/configapp.txt";

                // Each line is expected as "version;link"; only the last line is used.
                string[] wcLines = wc.DownloadString(date).Split(new string[] { "\n" }, StringSplitOptions.None);

                int checkLastLine = wcLines.Length - 1;
                string lastLine = "";
                // A reply with no "\n" gives a single element and is ignored; a trailing newline
                // leaves an empty last element, so the line before it is used.
                if (checkLastLine != 0)
                {
                    if (wcLines[checkLastLine] == "")
                    {
                        lastLine = wcLines[checkLastLine - 1];
                    }
                    else
                    {
                        lastLine = wcLines[checkLastLine];
                    }

                    string[] lastLineArray = lastLine.Split(new string[] { ";" }, StringSplitOptions.None);

                    // Dots are removed before parsing, e.g. "2.3.0" → 230, which beats 221 and
                    // triggers the prompt.
                    int serverAppVersion = Convert.ToInt32(lastLineArray[0].Replace(".", String.Empty));

                    if (serverAppVersion > CurrentAppVersion)
                    {
                        MessageBoxWindow.MessageBoxResult result = MessageBoxWindow.MessageBoxResult.None;
                        // Invoke runs synchronously on the UI thread, so result holds the user's
                        // choice when the check below runs.
                        this.Dispatcher.Invoke((Action)delegate
                        {
                            this.Effect = new BlurEffect();
                            result = MessageBoxWindow.Show("", "You are not using the latest version of Ralsatra Instrument Configurator!" +
                            "\n\nDo you want to download the latest version?", MessageBoxWindow.MessageBoxButton.YesNo);
                        });

                        if (result == MessageBoxWindow.MessageBoxResult.Yes)
                        {
                            Uri downloadUri;
                            // Only an absolute http or https link is opened; anything else is
                            // skipped, and the blur is cleared either way.
                            if (Uri.TryCreate(lastLineArray[1].Trim(), UriKind.Absolute, out downloadUri) &&
                                (downloadUri.Scheme == Uri.UriSchemeHttps || downloadUri.Scheme == Uri.UriSchemeHttp))
                            {
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(downloadUri.AbsoluteUri) { UseShellExecute = true });
                            }

                            this.Dispatcher.Invoke((Action)delegate { this.Effect = null; });
                        }
                        else
                        {
                            this.Dispatcher.Invoke((Action)delegate { this.Effect = null; });
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Keeps each owned window centred on the main window as it moves, e.g. Left 100, main
        /// width 1155, owned width 400 → owned Left 477.5.
        /// </summary>
        private void MainWindow_OnLocationChanged(object sender, EventArgs e)
        {
            foreach (Window ow in OwnedWindows)
            {
                ow.Top = Top + (this.ActualHeight - ow.ActualHeight) / 2;
                ow.Left = Left + (this.ActualWidth - ow.ActualWidth) / 2;
            }
        }

        private void button_AddDevice_Clicked(object sender, RoutedEventArgs e)
        {
            // The blur stays on the main window until CloseDevicesWindow removes it.
            this.Effect = new BlurEffect();

            OpenDevices = new DevicesWindow(this.Interface);
            OpenDevices.Show();
        }

        /// <summary>
        /// Closes whichever child window its flag marks as open and clears the blur; both can be
        /// handled in one call.
        /// </summary>
        private void CloseDevicesWindow(object sender, MouseButtonEventArgs e)
        {
            if (DevicesWindowOpened)
            {
                DevicesWindowOpened = false;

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
        /// Same shutdown sequence as button_close_clicked, run when the window closes by other
        /// means.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (OpenDevices != null)
            {
                OpenDevices.Close();
            }

            if (OpenSetConnection != null)
            {
                OpenSetConnection.Close();
            }

            // Disconnects devices through each page's own disconnect button. The loop always takes
            // the first child and ends only when the raised click removes that frame from the
            // panel.
            while (stackpanel_ConnectedDevices.Children.Count > 0)
            {
                ConnectedDevicesPage connectedDevicesPage = (ConnectedDevicesPage)((Frame)stackpanel_ConnectedDevices.Children[0]).Content;

                //Disconnect device
                WindowCloseButtonClicked = true;
                connectedDevicesPage.button_DisconnectDevice.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

            this.Dispatcher.Invoke((Action)delegate
            {
                Application.Current.Shutdown();
            });
        }

        /// <summary>
        /// Keys 1..5 here are the row and column numbers that GetUnitRatio uses for the 25-entry
        /// LXUnitsRatioDictionary.
        /// </summary>
        private void LXUnits()
        {
            LXUnitsDictionary.Add(1, "mm");
            LXUnitsDictionary.Add(2, "cm");
            LXUnitsDictionary.Add(3, "m");
            LXUnitsDictionary.Add(4, "in");
            LXUnitsDictionary.Add(5, "ft");
        }

        /// <summary>
        /// Entry (c-1)*5+p converts from unit p to unit c; e.g. key 2 (p=cm, c=mm) is 10.0 and key
        /// 6 (p=mm, c=cm) is 0.1.
        /// </summary>
        private void LXUnitsRatio()
        {
            LXUnitsRatioDictionary.Add(1, 1.0);
            LXUnitsRatioDictionary.Add(2, 10.0);
            LXUnitsRatioDictionary.Add(3, 1000.0);
            LXUnitsRatioDictionary.Add(4, 25.4);
            LXUnitsRatioDictionary.Add(5, 304.8);
            LXUnitsRatioDictionary.Add(6, 0.1);
            LXUnitsRatioDictionary.Add(7, 1.0);
            LXUnitsRatioDictionary.Add(8, 100.0);
            LXUnitsRatioDictionary.Add(9, 2.54);
            LXUnitsRatioDictionary.Add(10, 30.48);
            LXUnitsRatioDictionary.Add(11, 0.001);
            LXUnitsRatioDictionary.Add(12, 0.01);
            LXUnitsRatioDictionary.Add(13, 1.0);
            LXUnitsRatioDictionary.Add(14, 0.0254);
            LXUnitsRatioDictionary.Add(15, 0.3048);
            LXUnitsRatioDictionary.Add(16, 0.03937);
            LXUnitsRatioDictionary.Add(17, 0.3937);
            LXUnitsRatioDictionary.Add(18, 39.37);
            LXUnitsRatioDictionary.Add(19, 1.0);
            LXUnitsRatioDictionary.Add(20, 12.0);
            LXUnitsRatioDictionary.Add(21, 0.00328);
            LXUnitsRatioDictionary.Add(22, 0.0328);
            LXUnitsRatioDictionary.Add(23, 3.28);
            LXUnitsRatioDictionary.Add(24, 0.0833);
            LXUnitsRatioDictionary.Add(25, 1.0);
        }

        private void WUnits()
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
        /// A 7×7 grid over WUnitsDictionary, read the same way: key 8 (p=mph, c=km/h) is 1.60934,
        /// and each diagonal key (1, 9, 17, …, 49) is 1.0.
        /// </summary>
        private void WUnitsRatio()
        {
            WUnitsRatioDictionary.Add(1, 1.0);
            WUnitsRatioDictionary.Add(2, 0.621371);
            WUnitsRatioDictionary.Add(3, 0.681818);
            WUnitsRatioDictionary.Add(4, 0.011364);
            WUnitsRatioDictionary.Add(5, 2.23694);
            WUnitsRatioDictionary.Add(6, 0.00223694);
            WUnitsRatioDictionary.Add(7, 0.0223694);
            WUnitsRatioDictionary.Add(8, 1.60934);
            WUnitsRatioDictionary.Add(9, 1.0);
            WUnitsRatioDictionary.Add(10, 1.09728);
            WUnitsRatioDictionary.Add(11, 0.018288);
            WUnitsRatioDictionary.Add(12, 3.6);
            WUnitsRatioDictionary.Add(13, 0.0036);
            WUnitsRatioDictionary.Add(14, 0.036);
            WUnitsRatioDictionary.Add(15, 1.4667);
            WUnitsRatioDictionary.Add(16, 0.911344);
            WUnitsRatioDictionary.Add(17, 1.0);
            WUnitsRatioDictionary.Add(18, 0.0166667);
            WUnitsRatioDictionary.Add(19, 3.28084);
            WUnitsRatioDictionary.Add(20, 0.00328084);
            WUnitsRatioDictionary.Add(21, 0.0328084);
            WUnitsRatioDictionary.Add(22, 88.0);
            WUnitsRatioDictionary.Add(23, 54.6807);
            WUnitsRatioDictionary.Add(24, 60.0);
            WUnitsRatioDictionary.Add(25, 1.0);
            WUnitsRatioDictionary.Add(26, 196.85);
            WUnitsRatioDictionary.Add(27, 0.19685);
            WUnitsRatioDictionary.Add(28, 1.9685);
            WUnitsRatioDictionary.Add(29, 0.44704);
            WUnitsRatioDictionary.Add(30, 0.277778);
            WUnitsRatioDictionary.Add(31, 0.3048);
            WUnitsRatioDictionary.Add(32, 0.00508);
            WUnitsRatioDictionary.Add(33, 1.0);
            WUnitsRatioDictionary.Add(34, 0.001);
            WUnitsRatioDictionary.Add(35, 0.01);
            WUnitsRatioDictionary.Add(36, 447.04);
            WUnitsRatioDictionary.Add(37, 277.778);
            WUnitsRatioDictionary.Add(38, 304.8);
            WUnitsRatioDictionary.Add(39, 5.08);
            WUnitsRatioDictionary.Add(40, 1000.0);
            WUnitsRatioDictionary.Add(41, 1.0);
            WUnitsRatioDictionary.Add(42, 10.0);
            WUnitsRatioDictionary.Add(43, 44.704);
            WUnitsRatioDictionary.Add(44, 27.7778);
            WUnitsRatioDictionary.Add(45, 30.48);
            WUnitsRatioDictionary.Add(46, 0.508);
            WUnitsRatioDictionary.Add(47, 100.0);
            WUnitsRatioDictionary.Add(48, 0.1);
            WUnitsRatioDictionary.Add(49, 1.0);
        }

        private void DischargeUnits()
        {
            DischargeUnitsDictionary.Add(1, "L/s");
            DischargeUnitsDictionary.Add(2, "m^3/s");
            DischargeUnitsDictionary.Add(3, "ft^3/s");
            DischargeUnitsDictionary.Add(4, "L/h");
        }

        /// <summary>
        /// A 4×4 grid over DischargeUnitsDictionary: key 2 (p=m^3/s, c=L/s) is 1000.0 and key 5
        /// (p=L/s, c=m^3/s) is 0.001.
        /// </summary>
        private void DischargeUnitsRatio()
        {
            DischargeUnitsRatioDictionary.Add(1, 1.0);
            DischargeUnitsRatioDictionary.Add(2, 1000.0);
            DischargeUnitsRatioDictionary.Add(3, 28.3168);
            DischargeUnitsRatioDictionary.Add(4, 0.000277778);
            DischargeUnitsRatioDictionary.Add(5, 0.001);
            DischargeUnitsRatioDictionary.Add(6, 1.0);
            DischargeUnitsRatioDictionary.Add(7, 0.0283168);
            DischargeUnitsRatioDictionary.Add(8, 0.000000277780);
            DischargeUnitsRatioDictionary.Add(9, 0.0353147);
            DischargeUnitsRatioDictionary.Add(10, 35.3147);
            DischargeUnitsRatioDictionary.Add(11, 1.0);
            DischargeUnitsRatioDictionary.Add(12, 0.00000980963);
            DischargeUnitsRatioDictionary.Add(13, 3600.0);
            DischargeUnitsRatioDictionary.Add(14, 3600000.0);
            DischargeUnitsRatioDictionary.Add(15, 101941.0);
            DischargeUnitsRatioDictionary.Add(16, 1.0);
        }

        /// <summary>
        /// Returns the factor that converts a value in pastUnits into currentUnits. If either name
        /// is null or empty, it returns 1.0 without a lookup.
        /// </summary>
        public double GetUnitRatio(string pastUnits, string currentUnits, Dictionary<int, string> unitDictionary, Dictionary<int, double> unitRatioDictionary)
        {
            int pastUnitKey = 0;
            int currentUnitKey = 0;
            double unitRatio = 1.0;

            if (pastUnits != "" && currentUnits != "" && pastUnits != null && currentUnits != null)
            {
                // Finds each name's key by value; a name that is not in unitDictionary leaves its
                // key at 0.
                foreach (KeyValuePair<int, string> unit in unitDictionary)
                {
                    if (unit.Value == pastUnits)
                    {
                        pastUnitKey = unit.Key;
                    }

                    if (unit.Value == currentUnits)
                    {
                        currentUnitKey = unit.Key;
                    }
                }

                // Row = current unit, column = past unit, e.g. LX units past "cm" (2), current
                // "mm" (1): (0×5)+2 = 2 → 10.0.
                int unitRatioKey = ((currentUnitKey - 1) * unitDictionary.Count) + pastUnitKey;
                unitRatio = unitRatioDictionary[unitRatioKey];
            }

            return unitRatio;
        }

        /// <summary>
        /// Each key matches WUnitsDictionary and holds velocity (in mm/s) converted to that unit,
        /// e.g. key 1 is 0.00223694×2500 ≈ 5.59 mph. Because it uses Add, the dictionary must be
        /// empty.
        /// </summary>
        public void MaxVelocity(Dictionary<int, double> dictionary, double velocity)
        {
            dictionary.Add(1, 0.00223694 * velocity);
            dictionary.Add(2, (0.0036) * velocity);
            dictionary.Add(3, (0.00328084) * velocity);
            dictionary.Add(4, (0.19685) * velocity);
            dictionary.Add(5, (0.001) * velocity);
            dictionary.Add(6, (1.0) * velocity);
            dictionary.Add(7, (0.1) * velocity);
        }

        private void button_minimize_clicked(object sender, RoutedEventArgs e)
        {
            ChangeWindowState(StateOfWindow.Minimized);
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

            while (stackpanel_ConnectedDevices.Children.Count > 0)
            {
              ConnectedDevicesPage connectedDevicesPage = (ConnectedDevicesPage)((Frame)stackpanel_ConnectedDevices.Children[0]).Content;

              //Disconnect device
              WindowCloseButtonClicked = true;
              connectedDevicesPage.button_DisconnectDevice.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

            this.Dispatcher.Invoke((Action)delegate
            {
                Application.Current.Shutdown();
            });
        }

        /// <summary>
        /// Toggles between Maximized and Normal based on WinState, not the WPF WindowState.
        /// WinState defaults to Normal, so the first toggle maximizes. The button icon is swapped
        /// to match.
        /// </summary>
        private void AdjustWindowSize()
        {
            if (WinState == StateOfWindow.Maximized)
            {
                ChangeWindowState(StateOfWindow.Normal);
                button_maximize.Content = this.Resources["canvas_maximize1"];
            }
            else
            {
                ChangeWindowState(StateOfWindow.Maximized);
                button_maximize.Content = this.Resources["canvas_maximize2"];
            }
        }

        /// <summary>
        /// A double left-click toggles the size and returns before DragMove; a single left press
        /// drags the window by the custom title bar.
        /// </summary>
        private void border_titleBar_mouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    AdjustWindowSize();
                    return;
                }

                Application.Current.MainWindow.DragMove();
            }
        }

        /// <summary>
        /// Window state tracked by this class itself, because maximizing is done by resizing rather
        /// than through WindowState.
        /// </summary>
        private enum StateOfWindow //ENUM to define and access state of window easier
        {
            Normal,
            Minimized,
            Maximized
        }

        /// <summary>
        /// Finds the monitor containing the window's top-left corner and sizes the window against
        /// that monitor's working area. Where several working areas match, the last one wins.
        /// </summary>
        private void ChangeWindowState(StateOfWindow state)
        {
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            System.Windows.Forms.Screen currentScreen = null;

            double windowTop = this.Top;
            double windowLeft = this.Left;

            double screenTop, screenBottom, screenLeft, screenRight;

            foreach (System.Windows.Forms.Screen screen in screens)
            {
                screenTop = screen.WorkingArea.Top;
                screenLeft = screen.WorkingArea.Left;
                screenBottom = screen.WorkingArea.Bottom;
                screenRight = screen.WorkingArea.Right;

                if (windowTop >= screenTop && windowTop <= screenBottom && windowLeft >= screenLeft && windowLeft <= screenRight)
                {
                    currentScreen = screen;
                }
            }

            double screenHeight, screenWidth, screenY, screenX; // screenX and screenY represent edge of monitor

            screenHeight = 0;
            screenWidth = 0;
            screenY = 0;
            screenX = 0;

            // If no monitor matched, currentScreen is null, the exception is swallowed, and all
            // four values stay 0.
            try
            {
                screenHeight = currentScreen.WorkingArea.Height;
                screenWidth = currentScreen.WorkingArea.Width;
                screenY = currentScreen.WorkingArea.Top;
                screenX = currentScreen.WorkingArea.Left;
            }
            catch
            {

            }

            switch (state)
            {
                default:
                    return;
                // Centres the fixed 1155×650 size in the working area, e.g. a 1920×1040 area at
                // 0,0 gives Left 382.5, Top 195.
                case StateOfWindow.Normal:
                    this.Width = WindowWidth;
                    this.Height = WindowHeight;
                    this.Left = screenX + (screenWidth / 2 - WindowWidth / 2);
                    this.Top = screenY + (screenHeight / 2 - WindowHeight / 2);
                    WinState = StateOfWindow.Normal;
                    break;
                case StateOfWindow.Minimized:
                    this.WindowState = WindowState.Minimized;
                    WinState = StateOfWindow.Minimized;
                    break;
                // Fills the working area by setting position and size directly, so the taskbar
                // stays visible; WPF WindowState is left unchanged.
                case StateOfWindow.Maximized:
                    this.Left = screenX;
                    this.Top = screenY;
                    this.Height = screenHeight;
                    this.Width = screenWidth;
                    WinState = StateOfWindow.Maximized;

                    break;
            }
        }

        /// <summary>
        /// Replaces one caret exponent with its superscript digit, e.g. "m^3/s" → "m³/s". Only the
        /// first matching pattern is replaced, checked in the order ^9, ^2, ^3. A string with none
        /// of them is returned unchanged.
        /// </summary>
        public static string Superscript(string str)
        {
            string superStr = "";

            if (str.Contains("^9"))
            {
                superStr = str.Replace("^9", "⁹");
            }
            else if (str.Contains("^2"))
            {
                superStr = str.Replace("^2", "²");
            }
            else if (str.Contains("^3"))
            {
                superStr = str.Replace("^3", "³");
            }
            else
            {
                superStr = str;
            }

            return superStr;
        }
    }
}
