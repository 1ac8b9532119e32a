/*
 * Exchanges base64-encoded attribute blocks with the device over the serial interface, and
 * forwards device log lines to the UI. Each exchange sends a text command of the form
 * "name=offset,size[,data]\r\n" and then waits up to 5000 ms for a reply tagged "name: ". A
 * timeout comes back as "#no_response". The log parser keeps only lines beginning with "$" and
 * writes them to the tabs page of the selected device on the UI thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;

namespace TalveVio
{
	class SmartObserverPlus_CborBlocks
	{
        private Dispatcher dispatcher = Application.Current.Dispatcher;
        /// <summary>
        /// Example: getStr "#x_block", offset 0 and blockSize 256 send "#x_block=0,256\r\n" and
        /// wait for "#x_block: ". A timeout returns "", the same value an empty reply would give.
        /// </summary>
        public static string GetBlock(App_SerialInterface serialInterface, string getStr, int offset, int blockSize)
        {
            string output = "";
            string response = "";

            //Only one block is sent
            string command = getStr + "=" + offset + "," + blockSize + "\r\n";
            string response_msg = getStr + ": ";
            //The '#instruments' block response comes without the '_block' suffix
            if (getStr.Contains("instruments"))
            {
                // For example, "#instruments_block: " becomes "#instruments: ", so the wait
                // matches the reply's actual tag.
                response_msg = response_msg.Replace("_block", "");
            }

            serialInterface.SendRS232Command(command, response_msg, 1);
            response = serialInterface.GetRS232Response(response_msg, 5000);
            if (response == "#no_response")
            {
                output = "";
            }
            else
            {
                output = response;
            }
            return output;
        }

        /// <summary>
        /// Example: offset 0, length 3 and data "QUJD" send "name=0,3,QUJD\r\n". The method returns
        /// false only on a timeout or a reply containing "ERR".
        /// </summary>
        public static bool SendBlock(App_SerialInterface serialInterface, string setString, int offset, int length, string base64data)
        {
            bool acknowledge = true;

            //Writes attributes as binary blobs in base64 encoding to the device
            string command = setString + "=" + offset + "," + length + "," + base64data + "\r\n";
            // Reuses the parameter as the reply tag awaited below.
            setString = setString + ": ";

            serialInterface.SendRS232Command(command, setString, 1);
            string response = serialInterface.GetRS232Response(setString, 5000);
            // The block counts as written unless there is a timeout or an error ("ERR..."); any
            // other reply counts as success.
            if (response == "#no_response" || response.Contains("ERR"))
            {
                acknowledge = false;
            }
            return acknowledge;
        }

        /// <summary>
        /// Splits only on "\r\n", so lines separated by a lone "\n" stay joined and pass the "$"
        /// test only if the joined text starts with "$". Matches keep their order and are written
        /// one by one with "\r\n" added back.
        /// </summary>
        public static void GetLogMsgs( string data)
        {
            //Parse log
            List<string> LogMsgs = new List<string>();
            string[] lines = data.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (string s in lines)
            {
                if (s.StartsWith("$"))
                {
                    LogMsgs.Add(s);
                    System.Threading.Thread.Sleep(1);
                }
            }

            //Display Log
            Application.Current.Dispatcher.Invoke(() =>
            {
                App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;
                // Skips output when no device is selected (-1) or the index is past the end of
                // TabsPages; the cast below assumes the page at that index is a
                // SmartObserverPlus_TabsPage and throws otherwise.
                if (mw.SelectedDeviceIndex != -1 && mw.TabsPages.Count > mw.SelectedDeviceIndex)
                {
                    SmartObserverPlus_TabsPage tabsPage = (SmartObserverPlus_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                    
                    foreach(string str in LogMsgs)
                    {
                        tabsPage.WriteLog(str + "\r\n");
                    }
                }
            });
        }
    }
}
