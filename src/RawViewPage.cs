/*
 * Shows a device's raw serial traffic in a growing text box and lets the user send typed commands
 * to it. Start, Stop and Clear set ButtonClicked, and the display methods and the background
 * CheckFlags loop show data only while it is startClicked. For a SmartObserver, Start detaches the
 * serial interface's own data handler and timer so that CheckFlags can read the port itself and
 * turn the checked logger-flag boxes into "#debug_w=" commands. Stop attaches them again. Sending
 * a command also detaches them for the exchange and attaches them afterwards, so the port has one
 * reader at a time.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalveVio
{
    public partial class RawViewPage : Page
    {
        /// <summary>
        /// The last clicked button. Display methods show data only in startClicked, and Clear
        /// restores the running or stopped state afterwards.
        /// </summary>
        public enum buttonClicked
        {
            startClicked,
            stopClicked,
            clearClicked
        }

        App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;

        App_SerialInterface SerialInterface;

        /// <summary>
        /// Command history for Up/Down recall. CommandCnt matches its count, and
        /// CurrentCommandIndex is the recall position, where a value equal to the count means past
        /// the newest entry.
        /// </summary>
        List<string> PreviousCommands = new List<string>();
        public buttonClicked ButtonClicked = buttonClicked.clearClicked;

        int CommandCnt;
        int CurrentCommandIndex;

        MyDevice Device;

        /// <summary>
        /// Flag states sent on the last pass of CheckFlags and read on this pass. They are indexed
        /// like Flags and like the checkboxes in stackpanel_loggerFlags. All start false, so the
        /// first pass after Start sends an add for every box already checked.
        /// </summary>
        bool[] PreviousFlagConfig = new bool[9];
        bool[] CurrentFlagConfig = new bool[9];

        /// <summary>
        /// The flag letter for each checkbox position. Nine entries match the nine-element config
        /// arrays.
        /// </summary>
        char[] Flags = { 'S', 'B', 'Q', 'M', 'H', 'F', 'C', 'A', 'D' };

        List<char> FlagsToAdd = new List<char>();
        List<char> FlagsToRemove = new List<char>();

        public RawViewPage()
        {
            InitializeComponent();
        }

        public RawViewPage(MyDevice device, App_SerialInterface serialInterface)
        {
            InitializeComponent();

            SerialInterface = serialInterface;

            Device = device;

            // Only a SmartObserver gets the flag controls, the initial "#debug_w=off" write and
            // the CheckFlags loop. CheckFlags runs on a worker thread until the port closes.
            if (device.Name == "SmartObserver")
            {
                textblock_loggerFlags.Visibility = Visibility.Visible;
                stackpanel_loggerFlags.Visibility = Visibility.Visible;

                SerialInterface.SerialPort.Write("#debug_w=off\r\n");

                var itemsTask = Task.Factory.StartNew(() => CheckFlags());
            }
            else
            {
                textblock_loggerFlags.Visibility = Visibility.Collapsed;
                stackpanel_loggerFlags.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Finds the raw view of the tab page at index by casting that page to the tab type for the
        /// device name. It returns null when index is past the end of TabsPages or the name matches
        /// none of the cases. "LX-80" and "LX-80S" share LX_TabsPage.
        /// </summary>
        public static RawViewPage GetRawViewPage(string deviceName, int index)
        {
            App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;

            RawViewPage rawViewPage = null;

            if (mw.TabsPages.Count > index)
            {
                switch (deviceName)
                {
                    case "RSS-2-300 W":
                        rawViewPage = ((W_TabsPage)mw.TabsPages[index]).RawViewPage;
                        break;

                    case "LX-80":
                        rawViewPage = ((LX_TabsPage)mw.TabsPages[index]).RawViewPage;
                        break;

                    case "LX-80S":
                        rawViewPage = ((LX_TabsPage)mw.TabsPages[index]).RawViewPage;
                        break;

                    case "RSS-2-300 WL":
                        rawViewPage = ((WL_TabsPage)mw.TabsPages[index]).RawViewPage;
                        break;

                    case "SmartObserver":
                        rawViewPage = ((SmartObserver_TabsPage)mw.TabsPages[index]).RawViewPage;
                        break;

                    default:
                        break;
                }
            }
            return rawViewPage;
        }

        /// <summary>
        /// Displays the raw data recieved from RSLxx device in RS-232 mode in the textbox.
        /// </summary>
        /// <param name="d">The data recieved from the RSLxx device.</param>
        public void DisplayDataRS232(string d)
        {
            // Lines that arrive outside the running state are dropped, not buffered.
            if (ButtonClicked == buttonClicked.startClicked)
            {
                string toAppend = "";

                if (d.Contains("#LVL_DISCONNECTED"))
                {
                    toAppend = "#LVL_DISCONNECTED\n";
                }
                else
                {
                    // Keeps the text from the first '$' up to, but not including, the first
                    // newline. For example, "xx$ABC,1\n" appends "$ABC,1". If the newline comes
                    // before the '$', or either is missing, nothing is appended.
                    int indexOfDollar = d.IndexOf("$");
                    int indexOfEndOfCommand = d.IndexOf("\n");

                    if (indexOfDollar != -1 && indexOfEndOfCommand > indexOfDollar)
                        toAppend = d.Substring(indexOfDollar, indexOfEndOfCommand - indexOfDollar);
                }
                if (toAppend != "")
                {
                    // The box grows 15 units per shown line. Its own scrolling starts only once it
                    // is taller than the page, and the outer scroll viewer is kept at the bottom
                    // in either case.
                    textbox_rawView.Height += 15;
                    textbox_rawView.Text += toAppend + "\n";

                    if (textbox_rawView.Height > this.ActualHeight)
                    {
                        try
                        {
                            textbox_rawView.ScrollToEnd();
                        }
                        catch
                        {
                        }
                    }
                    scrolviewer_rawView.ScrollToBottom();
                }    
            }
        }

        /// <summary>
        /// Displays the raw data recieved from RSLxx device in RS-485 mode in the textbox.
        /// </summary>
        /// <param name="register">The register count.</param>
        /// <param name="value">The value recieved from the device.</param>
        public void DisplayDataRS485(int register, int value)
        {
            if (ButtonClicked == buttonClicked.startClicked)
            {
                // Registers are shown counted from 1. For example, register 0 with value 42
                // becomes "[1]: 42". Register 0 also starts a new block with a blank line, which
                // costs an extra 15 units of height.
                string toAppend = "[" + (register + 1).ToString() + "]: " + value.ToString();
                if (register == 0)
                {
                    toAppend = "\n" + toAppend;
                    textbox_rawView.Height += 15;
                }

                textbox_rawView.Height += 15;

                textbox_rawView.Text += toAppend + "\n";

                if (scrolviewer_rawView.Visibility == Visibility.Visible)
                {
                    try
                    {
                        textbox_rawView.ScrollToEnd();
                    }
                    catch
                    {
                    }
                }
                scrolviewer_rawView.ScrollToBottom();
            }
        }

        private void button_start_Clicked(object sender, RoutedEventArgs e)
        {
            // Running also lets CheckFlags act, because it polls this same state.
            ButtonClicked = buttonClicked.startClicked;

            if (Device.Name == "SmartObserver")
            {
                // While running, the normal data handler and scan timer are detached so that
                // CheckFlags reads the port itself. Stop attaches them again.
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            }
        }

        private void button_stop_Clicked(object sender, RoutedEventArgs e)
        {
            ButtonClicked = buttonClicked.stopClicked;

            if (Device.Name == "SmartObserver")
            {
                // Removed first, so a Stop without a Start before it does not attach them twice.
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            }
        }

        private void button_clear_Clicked(object sender, RoutedEventArgs e)
        {
            // Clearing empties the box and resets it to one line high. The state is then restored,
            // except that a prior clearClicked, the initial state, becomes stopClicked.
            buttonClicked prevState = ButtonClicked;
            ButtonClicked = buttonClicked.clearClicked;

            textbox_rawView.Height = 20;
            textbox_rawView.Text = "";

            if (prevState == buttonClicked.startClicked)
                ButtonClicked = buttonClicked.startClicked;
            else
                ButtonClicked = buttonClicked.stopClicked;
        }

        private void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (textbox_send.Text != "")
                {
                    // The bold font marks a command in progress. The UI thread is blocked for the
                    // whole exchange.
                    textbox_send.FontWeight = FontWeights.Bold;

                    buttonClicked state = ButtonClicked;
                    // Setting stopClicked makes the display methods and CheckFlags drop traffic
                    // while the command's reply is read here.
                    ButtonClicked = buttonClicked.stopClicked;
                    //wait for the scan to finish
                    SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                    SerialInterface.SerialPort.DataReceived -= SerialInterface.DataHandler;

                    // This waits 1.5 s for a running scan, throws away whatever it left in the
                    // input buffer, then waits another second before writing.
                    Thread.Sleep(1500);
                    SerialInterface.SerialPort.DiscardInBuffer();
                    Thread.Sleep(1000);

                    // A command is stored only if it differs from the newest entry. CommandCnt - 1
                    // is that entry's index because the count and CommandCnt grow together.
                    if (PreviousCommands.Count == 0 || PreviousCommands[CommandCnt - 1] != textbox_send.Text)
                    {
                        PreviousCommands.Add(textbox_send.Text);
                        CommandCnt++;
                    }
                    CurrentCommandIndex = CommandCnt;

                    string toWrite = textbox_send.Text + "\r\n";

                    SerialInterface.SerialPort.Write(toWrite);

                    string returnIfOK = "";

                    // Collects the reply for at most 20 passes of 100 ms, about two seconds.
                    int timer = 20;
                    while ((!returnIfOK.Contains(textbox_send.Text + ":OK") || !returnIfOK.Contains("#Error")) && timer > 0)
                    {
                        returnIfOK = returnIfOK + SerialInterface.SerialPort.ReadExisting();
                        Thread.Sleep(100);
                        timer--;
                    }



                    int k = 0;
                    string[] delimiters = new string[] { "\r\n" };
                    string[] allNewStrings = returnIfOK.Split(delimiters, StringSplitOptions.None);
                    int count = allNewStrings.Length;

                    // The piece after the last "\r\n" is skipped because it is either empty or a
                    // line that has not finished arriving. Only lines containing '#' are shown,
                    // and each adds 16 units of height.
                    for (int i = 0; i < count - 1; i++)
                    {
                        if (allNewStrings[i].Contains("#"))
                        {
                            textbox_rawView.Text += allNewStrings[i] + "\r\n";
                            k++;
                        }
                    }

                    textbox_rawView.Height += k * 16;
                    textbox_send.Text = "";
                    textbox_send.FontWeight = FontWeights.Normal;

                    // The state saved before the exchange is restored, so a running view keeps
                    // showing incoming data.
                    ButtonClicked = state;
                    // The handlers detached above are attached again, unless a running
                    // SmartObserver view had them off already (Start); an Enter in an empty send
                    // box detached nothing, so it attaches nothing.
                    if (Device.Name != "SmartObserver" || state != buttonClicked.startClicked)
                    {
                        SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                        SerialInterface.SerialPort.DataReceived += SerialInterface.DataHandler;
                    }
                }
                if (scrolviewer_rawView.Visibility == Visibility.Visible)
                {
                    scrolviewer_rawView.ScrollToEnd();
                }

                scrolviewer_rawView.ScrollToBottom();
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // An empty entry is appended for the moment, so that moving Down past the newest
                // command shows an empty box. For example, with history [a, b] and index 2, Up
                // shows "b" and a following Down shows "". The entry is removed again before
                // returning.
                PreviousCommands.Add("");

                if (e.Key == Key.Up)
                {
                    if (CurrentCommandIndex > 0)
                        CurrentCommandIndex--;
                }
                else
                {
                    if (CurrentCommandIndex < PreviousCommands.Count - 1)
                        CurrentCommandIndex++;
                }

                textbox_send.Text = PreviousCommands[CurrentCommandIndex];
                PreviousCommands.RemoveAt(PreviousCommands.Count - 1);
            }
        }

        /// <summary>
        /// Runs on a worker thread once per second until the port closes. When running, it sends
        /// flag changes and then shows everything waiting on the port. The two "OK" acknowledgement
        /// texts are removed first, and empty lines are dropped. UI access goes through the
        /// Dispatcher, and any exception while reading or showing is swallowed.
        /// </summary>
        private void CheckFlags()
        {
            while (SerialInterface.SerialPort.IsOpen)
            {
                if (ButtonClicked == buttonClicked.startClicked)
                {
                    CurrentFlagConfig = GetCurrentFlagConfig();

                    FlagsToAdd.Clear();
                    FlagsToRemove.Clear();

                    // Compares the flags box by box. For example, if only boxes 0 and 2 become
                    // checked, FlagsToAdd gets 'S' and 'Q' and FlagsToRemove stays empty.
                    for (int i = 0; i < PreviousFlagConfig.Length; i++)
                    {
                        if (PreviousFlagConfig[i] != CurrentFlagConfig[i])
                        {
                            if (CurrentFlagConfig[i] == true)
                            {
                                FlagsToAdd.Add(Flags[i]);
                            }
                            else
                            {
                                FlagsToRemove.Add(Flags[i]);
                            }
                        }
                    }

                    // This shares the array reference, which is safe because GetCurrentFlagConfig
                    // returns a new array on every call.
                    PreviousFlagConfig = CurrentFlagConfig;

                    if (FlagsToAdd.Count > 0) ChangeFlags(true);
                    if (FlagsToRemove.Count > 0) ChangeFlags(false);

                    this.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            string[] messages = SerialInterface.SerialPort.ReadExisting().Replace("#debug_w:OK", "").Replace("#prevent_sleep:OK", "").Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                            int count = messages.Length;

                            if (count > 0)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    textbox_rawView.Text += messages[i] + "\r\n";


                                    textbox_rawView.Height += 15;

                                    if (textbox_rawView.Height > this.ActualHeight)
                                    {
                                        try
                                        {
                                            textbox_rawView.ScrollToEnd();
                                        }
                                        catch
                                        {
                                        }

                                    }
                                    scrolviewer_rawView.ScrollToBottom();
                                }
                            }
                        }
                        catch
                        {
                        }
                    });
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Reads the checkboxes on the UI thread. It assumes every child of the panel is a CheckBox
        /// and that there are at most nine of them, because the cast and the array index depend on
        /// it. A box in the indeterminate state counts as false.
        /// </summary>
        private bool[] GetCurrentFlagConfig()
        {
            bool[] CurrnetConfig = new bool[9];

            this.Dispatcher.Invoke(() =>
            {
                for (int i = 0; i < stackpanel_loggerFlags.Children.Count; i++)
                {
                    if (((CheckBox)stackpanel_loggerFlags.Children[i]).IsChecked == true)
                    {
                        CurrnetConfig[i] = true;
                    }
                    else
                    {
                        CurrnetConfig[i] = false;
                    }
                }
            });

            return CurrnetConfig;
        }

        /// <summary>
        /// Builds one command for all pending additions or removals. For example, adding 'S' and
        /// 'Q' writes "#debug_w=+,S,Q\r\n", and removing 'D' writes "#debug_w=-,D\r\n". A bare
        /// "#debug_w=" line always follows it.
        /// </summary>
        private void ChangeFlags(bool add)
        {
            string toSend = "#debug_w=";

            if (add)
            {
                toSend += "+";
                for (int i = 0; i < FlagsToAdd.Count; i++)
                {
                    toSend += "," + FlagsToAdd[i];
                }
            }
            else
            {
                toSend += "-";
                for (int i = 0; i < FlagsToRemove.Count; i++)
                {
                    toSend += "," + FlagsToRemove[i];
                }
            }
            toSend += "\r\n";

            SerialInterface.SerialPort.Write(toSend);
            SerialInterface.SerialPort.Write("#debug_w=\r\n");
        }
    }
}
