using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SDI12_ConsolePage.xaml
    /// </summary>
    public partial class SDI12_ConsolePage : Page {

        private App_SerialInterface SerialInterface;

        /// <summary>
        /// CommandCnt always equals PreviousCommands.Count. UpCnt and DownCnt are never read or
        /// written.
        /// </summary>
        private int CommandCnt, UpCnt, DownCnt;

        private int CurrentCommandIndex;

        private List<String> PreviousCommands = new List<string>();

        public SDI12_ConsolePage(App_SerialInterface serialInterface) {

            InitializeComponent();

            this.SerialInterface = serialInterface;

            textbox_send.Focus();

            Keyboard.Focus(textbox_send);
        }

        private void button_clear_Clicked(object sender, RoutedEventArgs e) {
            textbox_display.Text = "";
            textbox_display.Height = 20;
        }

        // KeyDown event handler
        private void KeyDown(object sender, KeyEventArgs e) {

            if (e.Key == Key.Return) {

                if (textbox_send.Text != "") {

                    // Save the text to the previous commands list if not already existing
                    if (PreviousCommands.Count == 0 || PreviousCommands[CommandCnt - 1] != textbox_send.Text) {
                        PreviousCommands.Add(textbox_send.Text);
                        CommandCnt++;
                    }

                    // Points one past the newest command, so the first Up press recalls it.
                    CurrentCommandIndex = CommandCnt;

                    // Display text
                    textbox_display.Text = textbox_display.Text + "\r\n>> " + textbox_send.Text;
                    // The display box has a fixed height that grows by hand for each line. The
                    // Clear button resets it to 20.
                    textbox_display.Height += 15.0;

                    // *** SDI-12 communication section

                    // Disable auto check
                    SerialInterface.timer.Elapsed -= new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);

                    // Wait for last timer event to complete
                    Thread.Sleep(50);

                    // Clear buffer
                    SerialInterface.SerialPort.DiscardInBuffer();

                    // Up to five extra sends after the first one, each followed by a one second
                    // wait, so an unanswered command blocks the UI thread for about five seconds.
                    int numOfAtt = 5;

                    string forSend = "#cmd=" + textbox_send.Text + "\r\n";
                    // Index 0 is always present because empty input is filtered out above. A
                    // normal reply is expected to start with the same character as the command.
                    string firstChar = textbox_send.Text.ToCharArray()[0].ToString();

                    SerialInterface.SDI12SendData(forSend);
                    // This read comes straight after sending, so it usually holds little or
                    // nothing. The loops below append later reads to it.
                    string receivedData = SerialInterface.SerialPort.ReadExisting();

                    // If the command is not a help command
                    if (firstChar != "?") {

                        // Until the response starts with the first character of the command and holds a full line, or the attempts run out
                        while ((!receivedData.StartsWith(firstChar) || !receivedData.Contains("\r\n")) && numOfAtt > 0) {
                            SerialInterface.SDI12SendData(forSend);
                            receivedData += SerialInterface.SerialPort.ReadExisting();
                            Thread.Sleep(1000);
                            numOfAtt--;
                        }

                        // If the response does not start with the command's first character
                        if (!receivedData.StartsWith(firstChar)) {
                            receivedData = "";

                            // if the response starts with the command's first character
                        } else {
                            // When this runs, the reply starts with firstChar, so start is 0.
                            int start = receivedData.IndexOf(firstChar);
                            // If the reply holds no "\r\n" after five attempts, it is kept to its
                            // end.
                            int end = receivedData.IndexOf("\r\n", start);
                            if (end < 0) {
                                end = receivedData.Length;
                            }
                            // Keeps the text up to the first line break and drops anything read
                            // after it, such as echoes of the repeated sends.
                            receivedData = receivedData.Substring(start, end - start) + "\r\n";
                        }

                    // If the command is a help command
                    } else {

                        // Until the response is not received or is not less attempts than number of attempts
                        while (!receivedData.Contains("\r\n") && numOfAtt > 0) {
                            SerialInterface.SDI12SendData(forSend);
                            receivedData += SerialInterface.SerialPort.ReadExisting();
                            Thread.Sleep(1000);
                            numOfAtt--;
                        }
                    }

                    if (receivedData == "") {
                        receivedData = "No reposnse\r\n";
                    }

                    textbox_display.Text = textbox_display.Text + "\r\n<< " + receivedData;
                    textbox_display.Height += 32.0;

                    textbox_send.Text = "";

                    // Enable auto check
                    SerialInterface.timer.Elapsed += new System.Timers.ElapsedEventHandler(SerialInterface.OnTimedEvent);

                    // *** End of SDI-12 communication section
                }

                // Scroll down
                if (scrolviewer_display.Visibility == Visibility.Visible) {
                    textbox_display.ScrollToEnd();
                }

                scrolviewer_display.ScrollToBottom();

            // Up and Down arrows - previous entries
            } else if (e.Key == Key.Up || e.Key == Key.Down) {

                // A blank entry is appended so the index can move one past the last command, which
                // lets Down end on an empty input line. It is removed again below.
                PreviousCommands.Add("");

                if (e.Key == Key.Up) {
                    if (CurrentCommandIndex > 0) {
                        CurrentCommandIndex--;
                    }
                } else {
                    if (CurrentCommandIndex < PreviousCommands.Count - 1) {
                        CurrentCommandIndex++;
                    }
                }

                textbox_send.Text = PreviousCommands[CurrentCommandIndex];

                PreviousCommands.RemoveAt(PreviousCommands.Count - 1);
            }
        }
    }
}
