/*
 * Drives an SDI-12 adapter over a serial interface with text commands that start with '#', and
 * turns its replies into SDI12Device entries in the main window's SDI12Devices collection. Reads
 * that must see the adapter's replies take the interface's timed poll off with PausePolling and
 * put it back with ResumePolling. Replies are gathered by repeated ReadExisting calls with sleeps
 * between them, up to a fixed attempt count, so the querying methods block the calling thread for
 * up to several seconds. GetDevices clears the collection, asks for the device count through
 * GetNewDeviceNum, requests the list, checks that it arrived whole and parses each entry with
 * ParseDevice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows;

namespace TalveVio
{
    public class SDI12Communication
    {
        /// <summary>
        /// Sends #get_device for one Modbus id and keeps appending text until "# SDI-12" appears or
        /// 25 reads at 100 ms have passed; the reply is returned as collected, marker and all.
        /// </summary>
        public static string GetDevice(int modbusId, App_SerialInterface serialInterface)
        {
            string response = "";
            string command = "#get_device=" + modbusId + "\r\n";

            PausePolling(serialInterface);

            int maxConnectionAttemps = 25;

            serialInterface.SDI12SendData(command);
            response += serialInterface.SerialPort.ReadExisting();

            while (!response.Contains("# SDI-12") && maxConnectionAttemps > 0)
            {
                response += serialInterface.SerialPort.ReadExisting();
                System.Threading.Thread.Sleep(100);
                maxConnectionAttemps--;
            }

            // The #get_info fallback runs only when nothing came back at all, and it shares the
            // attempt budget with the first loop, so if all 25 attempts are used up only the
            // single read right after the send is added.
            if (response == "")
            {
                command = "#get_info" + "\r\n";
                serialInterface.SDI12SendData(command);
                response += serialInterface.SerialPort.ReadExisting();

                while (!response.Contains("# SDI-12") && maxConnectionAttemps > 0)
                {
                    response += serialInterface.SerialPort.ReadExisting();
                    System.Threading.Thread.Sleep(100);
                    maxConnectionAttemps--;
                }
            }

            ResumePolling(serialInterface);

            return response;
        }

        /// <summary>
        /// Returns false and shows a warning when the entry for the last index is missing (and no
        /// no-devices reply came) or the last entry has no CR LF; the collection stays empty in
        /// that case.
        /// </summary>
        public static bool GetDevices(SDI12SettingsPage page, App_SerialInterface serialInterface)
        {
            ClearDevices();

            System.Threading.Thread.Sleep(1000);
            PausePolling(serialInterface);

            page.NumDevices = SDI12Communication.GetNewDeviceNum(serialInterface);

            System.Threading.Thread.Sleep(500);

            string allDevices = "";

            int maxConnectionAttemps = 10;

            serialInterface.SDI12SendData("#get_devices\r\n");
            allDevices = serialInterface.SerialPort.ReadExisting();

            // The request is resent on each pass, up to 10 times one second apart, until a device
            // entry or the no-devices reply has been seen.
            while (!allDevices.Contains("# dev") && !allDevices.Contains("#get_devices_no_dev") && maxConnectionAttemps > 0)
            {
                serialInterface.SDI12SendData("#get_devices\r\n");
                allDevices += serialInterface.SerialPort.ReadExisting();
                System.Threading.Thread.Sleep(1000);

                maxConnectionAttemps--;
            }

            int maxLineEndAttempts = 10;

            // The reply can stop in the middle of an entry, so reads go on for up to about a
            // second until the last "# dev" entry ends with CR LF, which ParseDevice needs to find
            // the end of each entry.
            while (!LastEntryComplete(allDevices) && maxLineEndAttempts > 0)
            {
                allDevices += serialInterface.SerialPort.ReadExisting();
                System.Threading.Thread.Sleep(100);
                maxLineEndAttempts--;
            }

            // Example: with NumDevices 3 the text must contain "# dev2", the entry for the highest
            // index.
            if ((!allDevices.Contains("# dev" + (page.NumDevices - 1)) && !allDevices.Contains("#get_devices_no_dev")) || !LastEntryComplete(allDevices))
            {
                App_MessageBoxWindow.Show("", "Warning: Please check if the device is connected properly.", App_MessageBoxWindow.MessageBoxButton.OK);

                ResumePolling(serialInterface);
                return false;
            }

            ResumePolling(serialInterface);

            // Entries are parsed only after polling is back on; a count of 0 or less adds nothing.
            for (int i = 0; i < page.NumDevices; i++)
            {
                SDI12Device device = ParseDevice(allDevices, i);

                ((App_MainWindow)Application.Current.MainWindow).SDI12Devices.Add(device);
            }

            return true;
        }

        /// <summary>
        /// Takes the entry "# dev&lt;i&gt;,..." out of the #get_devices reply and splits it into the
        /// fields of one SDI-12 device.
        /// </summary>
        public static SDI12Device ParseDevice(string allDevices, int i)
        {
            // The trailing comma keeps index 1 from matching "# dev10,".
            int index = allDevices.IndexOf("# dev" + i + ",");
            int endOfLine = allDevices.IndexOf("\r\n", index);
            // Example: "# dev1,Pump,5,2,9600,1,60" splits into seven fields; values[0] is the "#
            // dev1" tag and is skipped, giving Name "Pump", ModbusId 5, SDI12Id 2, ModbusBaudRate
            // 9600, Priority 1 and ReadoutTime 60.
            string[] values = allDevices.Substring(index, endOfLine - index).Split(new string[] { "," }, StringSplitOptions.None);

            SDI12Device device = new SDI12Device();

            device.DeviceIndex = i;
            device.Name = values[1];
            device.ModbusId = Convert.ToInt32(values[2]);
            device.SDI12Id = Convert.ToInt32(values[3]);
            device.ModbusBaudRate = Convert.ToInt32(values[4]);
            device.Priority = Convert.ToInt32(values[5]);
            device.ReadoutTime = Convert.ToInt32(values[6]);

            return device;
        }

        /// <summary>
        /// Takes the interface's periodic poll off its timer, so the SDI-12 replies are read here
        /// only.
        /// </summary>
        public static void PausePolling(App_SerialInterface serialInterface)
        {
            serialInterface.timer.Elapsed -= serialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Puts the periodic poll back on the timer. It is taken off first, so nested pause/resume
        /// pairs leave it attached exactly once.
        /// </summary>
        public static void ResumePolling(App_SerialInterface serialInterface)
        {
            serialInterface.timer.Elapsed -= serialInterface.OnTimedEvent;
            serialInterface.timer.Elapsed += serialInterface.OnTimedEvent;
        }

        private static bool LastEntryComplete(string allDevices)
        {
            // True when no entry exists yet or a CR LF follows the last one; "...# dev2,Pump,5"
            // stays false until "\r\n" arrives.
            int last = allDevices.LastIndexOf("# dev");
            return last < 0 || allDevices.IndexOf("\r\n", last) >= 0;
        }

        public static void ClearDevices()
        {
            App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

            while (mw.SDI12Devices.Count > 0)
            {
                mw.SDI12Devices.RemoveAt(0);
            }
        }

        /// <summary>
        /// Reads the count from the property named "Number of devices", polling its value up to 20
        /// times at 100 ms, and asks the adapter through GetNewDeviceNum if it stays empty. Without
        /// such a property 0 is returned; if several share the name, the last one decides.
        /// </summary>
        public static int GetNumDevices(List<DeviceProperty> Properties, App_SerialInterface serialInterface)
        {
            System.Threading.Thread.Sleep(2000);
            int NumDevices = 0;

            foreach (DeviceProperty p in Properties)
            {
                if (p.GetName() == "Number of devices")
                {
                    String numString = p.GetValueString();

                    int maxConnectionAttempts = 20;

                    while (numString == "" && maxConnectionAttempts > 0)
                    {
                        numString = p.GetValueString();
                        System.Threading.Thread.Sleep(100);

                        maxConnectionAttempts--;
                    }

                    if (numString == "")
                    {
                        NumDevices = GetNewDeviceNum(serialInterface);
                    }
                    else
                    {
                        NumDevices = Convert.ToInt32(numString);
                    }
                }
            }

            return NumDevices;
        }

        /// <summary>
        /// The adapter holds an SDI-12 address as a number: a digit as itself, a letter as its
        /// character code, e.g. "A" is 65.
        /// </summary>
        public static int AddressToNumber(string address)
        {
            return char.IsLetter(address[0]) ? address[0] : Convert.ToInt32(address);
        }

        /// <summary>
        /// Inverse of AddressToNumber: 0 to 9 become digit strings and larger numbers become the
        /// character with that code, so 65 gives "A".
        /// </summary>
        public static string NumberToAddress(int number)
        {
            return number > 9 ? ((char)number).ToString() : number.ToString();
        }

        public static void AddDevice(string name, int modbusId, int sdi12Id, int modbusBaudRate, int priority, int readoutTime, App_SerialInterface serialInterface)
        {
            string command = "#new_device=";
            // Fields go out comma-separated in the same order ParseDevice reads them back from the
            // device list.
            command += name + "," + modbusId + "," + sdi12Id + "," + modbusBaudRate + "," + priority + "," + readoutTime + "\r\n";
            serialInterface.SDI12SendData(command);
            // No reply is read; the one-second wait only spaces this command from the next one.
            System.Threading.Thread.Sleep(1000);
        }

        public static int GetNewDeviceNum(App_SerialInterface serialInterface)
        {
            System.Threading.Thread.Sleep(1000);

            serialInterface.SDI12SendData("#get_info");

            System.Threading.Thread.Sleep(1000);
            string serialString = serialInterface.SerialPort.ReadExisting();
            // Extra reads, up to 5 at 500 ms, happen only while nothing has arrived; once any text
            // is there the loop stops, even if the count has not come yet.
            int maxReadAttempts = 5;

            while (serialString == "" && maxReadAttempts > 0)
            {
                serialString += serialInterface.SerialPort.ReadExisting();
                maxReadAttempts--;
                System.Threading.Thread.Sleep(500);
            }

            string numDevicesIndicator = "# num_devices:";

            int indexOfNumDevices = serialString.IndexOf(numDevicesIndicator);

            // The count is read as all digits after the marker; if the marker or the count is
            // absent, -1 is returned.
            if (indexOfNumDevices < 0)
            {
                return -1;
            }

            // Example: in "# num_devices:3\r\n" start points at '3', end stops at '\r', and 3 is
            // returned.
            int start = indexOfNumDevices + numDevicesIndicator.Length;
            int end = start;
            while (end < serialString.Length && char.IsDigit(serialString[end]))
            {
                end++;
            }

            if (end == start)
            {
                return -1;
            }

            return Convert.ToInt32(serialString.Substring(start, end - start));
        }

        /// <summary>
        /// Removes the i-th listed device by name and confirms it by checking that the adapter's
        /// count fell by exactly one. The page is updated through Dispatcher.Invoke, which blocks
        /// until the lambda has run on the UI thread. With an empty collection nothing is sent and
        /// true is returned.
        /// </summary>
        public static bool RemoveDevice(int i, SDI12SettingsPage page, App_SerialInterface serialInterface)
        {
            App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

            if (mw.SDI12Devices.Count > 0)
            {
                int currentDevices = page.NumDevices;

                //Remove device
                RemoveDevice(mw.SDI12Devices[i].Name, serialInterface);
                System.Threading.Thread.Sleep(1000);
                int devNum = SDI12Communication.GetNewDeviceNum(serialInterface);

                Dispatcher dispatcher = Application.Current.Dispatcher;

                // Example: with NumDevices 3 the removal counts as done only if the adapter now
                // reports 2; a failed count read gives -1 and leads to the failure message.
                if (devNum == currentDevices - 1)
                {
                    dispatcher.Invoke(() =>
                    {
                        mw.Effect = new BlurEffect();
                        // Reloads the list from the adapter, which also resets page.NumDevices
                        // from the adapter's reply.
                        SDI12Communication.GetDevices(page, serialInterface);

                        App_MessageBoxWindow.Show("", "Device removed!", App_MessageBoxWindow.MessageBoxButton.OK);
                        // After the last device is gone, the page shows its no-devices text and
                        // hides the selection and removal controls.
                        if (devNum == 0)
                        {
                            page.textblock_noDevices.Visibility = Visibility.Visible;
                            page.stackpanel_selectDevice.Visibility = Visibility.Hidden;
                            page.button_removeDevice.Visibility = Visibility.Hidden;
                            page.button_clearDevices.Visibility = Visibility.Hidden;
                        }

                        page.FillCombobox(false);
                        mw.Effect = null;
                        mw.Activate();
                        page.NumDevices = devNum;
                    });

                    return true;
                }
                else
                {
                    dispatcher.Invoke(() =>
                    {
                        mw.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", "Failed to remove device!\n\nPlease try again.", App_MessageBoxWindow.MessageBoxButton.OK);
                        mw.Effect = null;

                        mw.Activate();
                    });

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only sends; nothing is awaited or read, so the overload above confirms the result by
        /// asking for the count again.
        /// </summary>
        public static void RemoveDevice(string name, App_SerialInterface serialInterface)
        {
            string command = "#remove_device=" + name + "\r\n";
            serialInterface.SDI12SendData(command);
        }

        public static void RemoveValue(string modbusId, string regType, string regAddress, App_SerialInterface serialInterface)
        {
            // "Holding" is sent as type 3 and any other value, null included, as type 4.
            string type;
            if (regType == "Holding")
            {
                type = "3";
            }
            else
            {
                type = "4";
            }

            string command = "#remove_value=" + modbusId + "," + type + "," + regAddress + "\r\n";

            // Polling is paused around the send, so the interface's own requests stay off the
            // port meanwhile.
            PausePolling(serialInterface);

            System.Threading.Thread.Sleep(500);
            serialInterface.SDI12SendData(command);

            ResumePolling(serialInterface);
        }
    }
}
