/*
 * Provides a console page where a typed SDI-12 command is wrapped as "#cmd=...\r\n", sent over the
 * serial interface, and shown with its reply in a growing text box. While a command runs, the
 * interface's ConnectingStatus is set active and the input buffer is cleared, then set inactive
 * again. Up and Down walk a history of earlier commands that skips repeats of the latest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SDI12ConsolePage.xaml
    /// </summary>
    public partial class SDI12ConsolePage : Page
    {
        /// <summary>
        /// History of sent commands; CommandCnt tracks its length and CurrentCommandIndex the entry
        /// that Up/Down shows, where CommandCnt stands for the empty line after the newest one.
        /// </summary>
        List<string> PreviousCommands = new List<string>();
        SerialInterface SerialInterface;

        int CommandCnt;
        int UpCnt;
        int DownCnt;
        int CurrentCommandIndex;

        public SDI12ConsolePage(SerialInterface serialInterface)
        {
            InitializeComponent();

            this.SerialInterface = serialInterface;

            textbox_send.Focus();
            Keyboard.Focus(textbox_send);
        }

        private void button_clear_Clicked(object sender, RoutedEventArgs e)
        {
            textbox_display.Text = "";
            // Height is reset to one line here and grows by 15 per sent line and 32 per reply
            // below.
            textbox_display.Height = 20;
        }

        private void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (textbox_send.Text != "")
                {
                    // A command equal to the previous one is not stored again, so pressing Enter
                    // twice on "0M!" keeps one entry.
                    if (PreviousCommands.Count == 0 || PreviousCommands[CommandCnt - 1] != textbox_send.Text)
                    {
                        PreviousCommands.Add(textbox_send.Text);
                        CommandCnt++;
                    }
                    CurrentCommandIndex = CommandCnt;


                    textbox_display.Text += "\r\n" + ">> " + textbox_send.Text;
                    textbox_display.Height += 15;


                    this.SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;
                    System.Threading.Thread.Sleep(50);
                    // Stale bytes are dropped so the reply read below belongs to this command.
                    this.SerialInterface.SerialPort.DiscardInBuffer();

                    int maxAttempts = 5;

                    string command = "#cmd=" + textbox_send.Text + "\r\n";
                    // The first character sets how the reply is matched: '?' accepts any line, and
                    // any other character needs a reply starting with it, so "0M!" waits for a
                    // line starting with '0'.
                    string indicator = textbox_send.Text.ToCharArray()[0].ToString();

                    this.SerialInterface.SDI12SendData(command);
                    string response = this.SerialInterface.SerialPort.ReadExisting();

                    if (indicator == "?")
                    {
                        // The command is resent on each pass, up to 5 times one second apart,
                        // until a CR LF has arrived.
                        while (!response.Contains("\r\n") && maxAttempts > 0)
                        {
                            this.SerialInterface.SDI12SendData(command);
                            response += this.SerialInterface.SerialPort.ReadExisting();
                            System.Threading.Thread.Sleep(1000);
                            maxAttempts--;
                        }
                    }
                    else
                    {
                        while ((!response.StartsWith(indicator) || !response.Contains("\r\n")) && maxAttempts > 0)
                        {
                            this.SerialInterface.SDI12SendData(command);
                            response += this.SerialInterface.SerialPort.ReadExisting();
                            System.Threading.Thread.Sleep(1000);
                            maxAttempts--;
                        }

                        // A reply not starting with the indicator is dropped; otherwise it is cut
                        // to its first line and given a CR LF.
                        if (!response.StartsWith(indicator))
                        {
                            response = "";
                        }
                        else
                        {
                            int indexOfStart = response.IndexOf(indicator);
                            int indexOfEnd = response.IndexOf("\r\n", indexOfStart);

                            if (indexOfEnd < 0)
                            {
                                indexOfEnd = response.Length;
                            }

                            response = response.Substring(indexOfStart, indexOfEnd - indexOfStart) + "\r\n";
                        }
                    }

                    if (response == "")
                    {
                        response = "No reposnse\r\n";
                    }

                    textbox_display.Text += "\r\n" + "<< " + response;
                    textbox_display.Height += 32;

                    textbox_send.Text = "";

                    this.SerialInterface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;

                }
                if (scrolviewer_display.Visibility == Visibility.Visible)
                {
                    textbox_display.ScrollToEnd();
                }
                scrolviewer_display.ScrollToBottom();
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // An empty entry is appended only for this key press so that Down past the newest
                // command shows an empty box; it is removed again below. Example: with history [A,
                // B] and index 2, Up gives index 1 and B, and Down from 1 gives 2, the empty
                // entry.
                PreviousCommands.Add("");

                if (e.Key == Key.Up)
                {
                    if (CurrentCommandIndex > 0)
                    {
                        CurrentCommandIndex--;
                    }
                }
                else
                {
                    if (CurrentCommandIndex < PreviousCommands.Count - 1)
                    {
                        CurrentCommandIndex++;
                    }
                }

                textbox_send.Text = PreviousCommands[CurrentCommandIndex];
                PreviousCommands.RemoveAt(PreviousCommands.Count - 1);
            }
        }
    }
}
