/*
 * Holds one device's typed properties and routes incoming readings into them. Modbus register
 * values arrive through PutDataModbus. RS-232 text lines arrive through PutDataRS232, which first
 * tries the configured NMEA sentence commands and otherwise looks for each property's
 * identification string in the line. AddProperty hands out 1-based IDs, and the NMEA mapping uses
 * them as positions in Properties, so ID n is Properties[n - 1]. A connection is set once through
 * either SetupConnection overload and then locked; when a WPF application is running, raw data,
 * checksum results and a Modbus completion flag are pushed to the main window through the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.IO.Ports;
using System.Globalization;
using System.Windows.Threading;

namespace TalveVio
{
    public class MyDevice
    {
        public string DeviceKey { get; } = "";
        /// <summary>
        /// Set by whichever SetupConnection overload runs first; after that both overloads return
        /// at once, so SetupConnection assigns at most one of ConnectionRS232 and ConnectionRS485.
        /// </summary>
        private bool LockConnection = false;
        public string Description { get; private set; } = "";
        public string Name { get; private set; } = "";
        public string Interface { get; private set; } = "";

        public bool DeviceIdentified = false;

        /// <summary>
        /// Position matters: PutDataRS232 reads ID n at index n - 1, and PutDataModbus walks the
        /// list in order. IDs match positions only while each AddProperty call appends exactly one
        /// entry.
        /// </summary>
        public List<DeviceProperty> Properties = new List<DeviceProperty>(0);
        public MyDeviceInterfaces Interfaces = new MyDeviceInterfaces();

        public RS232ConnectionType ConnectionRS232 = null;
        public RS485ConnectionType ConnectionRS485 = null;

        public int Version = 0;

        /// <summary>
        /// Last ID handed out by AddProperty. It is raised before the type check, so the first ID
        /// is 1, and a call that throws or adds nothing still uses up an ID.
        /// </summary>
        private int PropertyIDCnt = 0;

        /// <summary>
        /// Counts Modbus values stored, one per matching property per call, and is never reset in
        /// this class. PutDataModbus raises the all-values notice when it equals Properties.Count -
        /// 1, which can happen at most once per object; for example, with 6 properties the notice
        /// comes on the 5th stored value.
        /// </summary>
        private int SetValuesCnt = 0;

        public string RawData = "";

        //checksum control
        private int checksumCnt = 0;

        private bool checksum = true;
        /// <summary>
        /// The integer key is kept only as its decimal text, e.g. 7 becomes "7".
        /// </summary>
        public MyDevice(int devKey)
        {
            DeviceKey = devKey.ToString();
        }
        /// <summary>
        /// Stores a copy made by the copy constructor, which shares the baud-rate array, then
        /// locks, so a second call of either overload is ignored.
        /// </summary>
        public void SetupConnection(RS232ConnectionType connection)
        {
            if(LockConnection)
            {
                return;
            }

            this.ConnectionRS232 = new RS232ConnectionType(connection);
            LockConnection = true;
        }

        /// <summary>
        /// Same lock as the RS-232 overload. Because a copy is stored, later ModbusID changes on
        /// the caller's object are not seen here.
        /// </summary>
        public void SetupConnection(RS485ConnectionType connection)
        {
            if (LockConnection)
            {
                return;
            }

            this.ConnectionRS485 = new RS485ConnectionType(connection);
            LockConnection = true;
        }

        public void RemoveAllEvents()
        {
            for (int i = 0; i < Properties.Count; i++)
            {
                Properties[i].RemovePropertyEvents();
            }
        }

        public void SetInfo(string description, string name, string interFace)
        {
            this.Description = description;
            this.Name = name;
            this.Interface = interFace;
        }


        /// <summary>
        /// Checks that value type T and bound type B are a permitted pair before adding: int takes
        /// List&lt;int&gt; or CustomEnumClass; double takes List&lt;double&gt;, string or
        /// CustomEnumClass; string takes CustomEnumClass or string; Version takes any B. A rejected
        /// pair throws InvalidOperationException, and any other T adds nothing. The returned value
        /// is the new ID, e.g. 3 for the third call.
        /// </summary>
        public int AddProperty <T,B> (string nameString, string identification, string descriptionString, B bound, BoundriesList boundrytype, PropertyType propertyType, SettingOrDataType settingOrDataType, UnitDisplayed unitDisplayed, string getRS232 = "", bool activeGetRS232 = false, string setRS232 = "", bool activeSetRS232 = false, int getRS485 = 0, bool activeGetRS485 = false, int setRS485 = 0, bool activeSetRS485 = false)
        {   
            this.PropertyIDCnt++;
            Type boundType = typeof(B);
            Type valType = typeof(T);

            if (valType == typeof(int))
            {
                if (boundType == typeof(List<int>) || boundType == typeof(CustomEnumClass))
                {
                    this.Properties.Add(new DeviceProperty<T, B>(this.PropertyIDCnt, nameString, identification, descriptionString, bound, boundrytype, propertyType, settingOrDataType, unitDisplayed, getRS232, activeGetRS232, setRS232, activeSetRS232, getRS485, activeGetRS485, setRS485, activeSetRS485));
                }
                else
                {
                    throw new InvalidOperationException("Wrong type eception");
                }
            }

            else if (valType == typeof(double))
            {
                if (boundType == typeof(List<double>) || boundType == typeof(string) || boundType == typeof(CustomEnumClass))
                {
                    this.Properties.Add(new DeviceProperty<T, B>(this.PropertyIDCnt, nameString, identification, descriptionString, bound, boundrytype, propertyType, settingOrDataType, unitDisplayed, getRS232, activeGetRS232, setRS232, activeSetRS232, getRS485, activeGetRS485, setRS485, activeSetRS485));
                }
                else
                {
                    throw new InvalidOperationException("Wrong type eception");
                }
            }

            else if (valType == typeof(string))
            {
                if (boundType == typeof(CustomEnumClass) || boundType == typeof(string))
                {
                    // T is known to be string in this branch, so this is the same type as
                    // DeviceProperty<T, B>.
                    this.Properties.Add(new DeviceProperty<string, B>(this.PropertyIDCnt, nameString, identification, descriptionString, bound, boundrytype, propertyType, settingOrDataType, unitDisplayed, getRS232, activeGetRS232, setRS232, activeSetRS232, getRS485, activeGetRS485, setRS485, activeSetRS485));
                }
                else
                {
                    throw new InvalidOperationException("Wrong type eception");
                }
            }

            else if (valType == typeof(Version))
            {
                this.Properties.Add(new DeviceProperty<Version, B>(this.PropertyIDCnt, nameString, identification, descriptionString, bound, boundrytype, propertyType, settingOrDataType, unitDisplayed, getRS232, activeGetRS232, setRS232, activeSetRS232, getRS485, activeGetRS485, setRS485, activeSetRS485));
            }


            return this.PropertyIDCnt;
        }

        /// <summary>
        /// Stores a register value into every property that can take a value and whose Modbus get
        /// register equals register, so several properties sharing a register all receive it. For
        /// any device not named "HydroCam", the value is read as 16-bit two's complement and stored
        /// as a double: 65535 becomes -1.0 and 300 stays 300.0. For HydroCam the raw int is stored
        /// unchanged.
        /// </summary>
        public void PutDataModbus(int register, int value, string deviceName, string comport)
        {
            // foreach gives no index, so i follows prop's position and Properties[i] is prop
            // itself.
            int i = 0;
            foreach (DeviceProperty prop in Properties)
            {
                if(prop.CanIGetValue())
                {
                    if (prop.GetModbusGetRegister() == register)
                    {
                        if (deviceName != "HydroCam")
                        {
                            char[] bits = new char[16];

                            // Convert.ToString(value, 2) drops leading zeros, e.g. 5 gives "101",
                            // and the conversion pads the result back to 16 bits. Values from 0 to
                            // 65535 fit the 16 bits that are examined.
                            bits = Convert.ToString(Convert.ToInt32(value), 2).ToCharArray();
                            int valueI = binTwosComplementToSignedDecimal(bits, 16);

                            if (IsUiRunning())
                            {
                                this.DisplayRawDataRS485(register, valueI, deviceName, comport);
                            }

                            double doubleVal = Convert.ToDouble(valueI);

                            Properties[i].SetValue(doubleVal);
                        }

                        else
                        {
                            Properties[i].SetValue(value);
                        }

                        this.SetValuesCnt++;
                        // Both tests must hold at the moment the count reaches Properties.Count -
                        // 1. If the UI is absent at that moment, the notice is not sent.
                        if (this.SetValuesCnt == this.Properties.Count - 1 && IsUiRunning())
                        {
                            NotifyGotAllModbusValues();
                        }
                    }
                }


                i++;
            }
        }

        #region BinTwosComplement
        /// <summary>
        /// Reads the first significantBits characters as a two's complement number: the leading bit
        /// weighs -2^(n-1) and each later '1' adds its positive weight. Input shorter than 16
        /// characters is first left-padded with '0' to 16, and longer input is read from its left
        /// end. With 16 bits, "1000000000000010" gives -32768 + 2 = -32766, and "111" pads to a
        /// positive 7.
        /// </summary>
        int binTwosComplementToSignedDecimal(char [] binary, int significantBits)
        {
            // Starts at the sign bit's weight, 32768 for 16 bits, and halves after each bit.
            int place = Convert.ToInt32(Math.Pow(2, significantBits - 1));
            int sum = 0;
            char[] bits = new char[16];


            if (binary.Length < 16)
            {
                string str = new string(binary);
                bits = str.PadLeft(16, '0').ToCharArray();
            }

            else
            {
                bits = binary;
            }

            for (int i = 0; i < significantBits; i++)
            {
                // The sign bit is the first one read and sum is still 0 at that point, so
                // assigning its negative weight is the same as adding it.
                if (i == 0 && bits[i] != '0')
                {
                    sum = place * -1;
                }

                else if ((bits[i] - '0') != 0)
                {
                    sum = sum + ((bits[i] - '0') * place);
                }
                place = place / 2;

            }

            return sum;
        }
        #endregion

        /// <summary>
        /// Samples the checksum of an NMEA sentence into the main window's per-device window of 10
        /// sentences and sets the connection colour from it.
        /// </summary>
        void SampleChecksum(int fWVersion, string d, string comPort)
        {
            // Invoke runs the block synchronously on the UI thread, because it reads and writes
            // the main window's lists.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

                // Sentences from firmware below 237 are not sampled at all.
                if(fWVersion >= 237)
                { 
                    // The counters belong to main-window device slots and are indexed by the
                    // currently selected device, whichever device object calls this.
                    if (mw.SelectedDeviceIndex != -1 && mw.SelectedDeviceIndex < mw.ChecksumCnt.Count)
                    {
                        // While the slot's count is below 10, each sentence's checksum is ANDed
                        // into the slot's flag, so one bad sentence makes it false. The next call
                        // reports the result and resets the count without checking its own
                        // sentence; starting from 0, that gives one report per 11 sentences.
                        if (mw.ChecksumCnt[mw.SelectedDeviceIndex] < 10)
                        {
                            mw.CheckChecksum[mw.SelectedDeviceIndex] = mw.CheckChecksum[mw.SelectedDeviceIndex] && IsChecksumValid(d);
                            mw.ChecksumCnt[mw.SelectedDeviceIndex]++;
                        }

                        else
                        {
                            mw.ChecksumCnt[mw.SelectedDeviceIndex] = 0;

                            if (!mw.CheckChecksum[mw.SelectedDeviceIndex])
                            {
                                App_SerialInterface.DeviceConnectionColor(false, comPort);
                                // Only a failed window resets the flag to true, because a passing
                                // window has left it true already.
                                mw.CheckChecksum[mw.SelectedDeviceIndex] = true;
                            }

                            else
                            {
                                App_SerialInterface.DeviceConnectionColor(true, comPort);
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// The window notifications need the running WPF application. Without it (a host with no
        /// WPF, such as the tests) the values are still parsed and stored, and nothing is shown.
        /// </summary>
        private static bool IsUiRunning()
        {
            // FileNotFoundException comes from the runtime failing to load the WPF assembly when
            // UiApplicationExists is compiled.
            try
            {
                return UiApplicationExists();
            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// NoInlining keeps the Application reference in its own method. The assembly load
        /// therefore happens at the call inside IsUiRunning's try, not when IsUiRunning itself is
        /// compiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool UiApplicationExists()
        {
            return Application.Current != null;
        }

        /// <summary>
        /// Sets the main window's flag on the UI thread. The main window is cast, so a main window
        /// of any other type throws InvalidCastException.
        /// </summary>
        void NotifyGotAllModbusValues()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
                mw.GotAllModbusValues = true;
            }));
        }

        void DisplayRawDataRS485(int register, int value, string name, string comport)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

                for (int i = 0; i < mw.ConnectedDevicesVM.Count; i++)
                {
                    var device = mw.ConnectedDevicesVM[i];
                    // This is a substring test, so "COM1" also matches an entry whose port text
                    // contains "COM10". Each matching slot index i selects its own raw view page.
                    if (device.ComPortText != null && device.ComPortText.Contains(comport))
                    {
                        RawViewPage rawPage = RawViewPage.GetRawViewPage(name, i);
                        if (rawPage != null)
                        {
                            rawPage.DisplayDataRS485(register, value);
                        }
                    }
                }
            }));   
        }

        /// <summary>
        /// Echoes the line to the UI, then parses it. If the NMEA interface is active, each command
        /// is tried in order and every match maps its fields onto properties; if any command
        /// matched, the method stops there. Otherwise each property's identification string is
        /// looked for in the line, and the text after it is stored as a string.
        /// </summary>
        public void PutDataRS232(int fWVersion, string d, string deviceName, string comPort)
        {
            if (IsUiRunning())
            {
                DisplayRawDataRS232(deviceName, d + "\n", comPort);
            }

            string terminator = this.ConnectionRS232.Terminator;
            int i = 0;
            bool gotData = false;

            // i counts commands, so Commands[i] pairs with the ID list at the same index in
            // PropertyIDs or PropertyIds.
            if (Interfaces.NMEA.Active == true)
            {
                foreach (var command in Interfaces.NMEA.Commands)
                {
                    string comm = command;
                    string outString = "";

                    // d and comm are passed by ref, but GetDataFromString only writes outString.
                    if (GetDataFromString(ref d, ref comm, ref outString))
                    {
                        gotData = true;

                        if (IsUiRunning())
                        {
                            SampleChecksum(fWVersion, d, comPort);
                        }


                        // Splitting on both ',' and '*' makes the checksum its own last field. For
                        // example, command "$XYZ" and line "$XYZ,12.5,3.1*4F" give outString
                        // "12.5,3.1*4F" and fields ["12.5", "3.1", "4F"]. IDs [2, 5] then set
                        // property 2 to 12.5 and property 5 to 3.1.
                        string[] valuesArr = outString.Split(',', '*');

                        if (Interfaces.NMEA.TypeOfData == typeof(List<List<int>>))
                        {
                            List<int> IDs = Interfaces.NMEA.PropertyIDs[i];

                            // Fields map to IDs by position, and the ID list is used only if there
                            // are at least as many fields as IDs, so a short sentence sets
                            // nothing. An empty field fails to parse and leaves its property
                            // unchanged.
                            if (IDs.Count <= valuesArr.Length)
                            {
                                int k = 0;
                                int valueI = 0;

                                foreach (int id in IDs)
                                {
                                    // Only properties whose value type is int are set here. An ID
                                    // that points at another type is skipped but still uses up its
                                    // field.
                                    if (Properties[id - 1].GetValueType() == typeof(int))
                                    {
                                        if (int.TryParse(valuesArr[k], out valueI))
                                        {
                                            Properties[id - 1].SetValue(valueI);
                                        }
                                    }

                                    k++;
                                }
                            }
                        }

                        else if (Interfaces.NMEA.TypeOfData == typeof(List<List<double>>))
                        {
                            // This double-typed list also holds IDs, and each is cast to int, so
                            // 3.0 addresses Properties[2]. Numbers parse with the invariant
                            // culture, so '.' is the decimal separator whatever the system locale.
                            List<double> IDs = Interfaces.NMEA.PropertyIds[i];

                            if (IDs.Count <= valuesArr.Length)
                            {
                                int k = 0;
                                double valueI = 0;

                                foreach (double id in IDs)
                                {
                                    int location = (int)id;

                                    if (Properties[location - 1].GetValueType() == typeof(double))
                                    {
                                        if (double.TryParse(valuesArr[k], NumberStyles.Any, CultureInfo.InvariantCulture, out valueI))
                                        {
                                            Properties[location - 1].SetValue(valueI);
                                        }
                                    }

                                    k++;
                                }
                            }
                        }
                    }

                    i++;
                }
            }

            i = 0;

            // gotData is set by any command match, even when no value parsed, and then the
            // identification pass is skipped.
            if (gotData)
            {
                return;
            }

            i = 0;

            if (gotData)
            {
                return;
            }

            // A property matches only when its identification is non-empty, appears in the line,
            // and starts with the line's first character. The text after the identification, minus
            // one separator character, is stored as a string; for example, identification "T" on
            // line "T:21.5" stores "21.5".
            foreach (var prop in Properties)
            {
                string identificString = prop.GetIdentification();
                string outString = "";
                char[] identificChar = identificString.ToCharArray();

                // An exception for one property is swallowed, so the remaining properties are
                // still tried. One such exception is the Substring past the end that occurs when
                // the identification ends the line.
                try
                {
                    if (identificString != "" && d.Contains(identificString) && d.StartsWith(identificChar[0].ToString()))
                    {
                        if (GetDataFromString(ref d, ref identificString, ref outString))
                        {
                            Properties[i].SetValue(outString);
                        }
                    }
                }
                catch (Exception)
                {

                }

                // i tracks prop's index, so Properties[i] is prop.
                i++;
            }
        }

        /// <summary>
        /// XORs every character strictly between the first '$' and the first '*' and returns the
        /// result as two uppercase hex digits. For example, "$AB*" gives 0x41 ^ 0x42 = 0x03, so
        /// "03". Convert.ToByte throws OverflowException for a character above 255.
        /// </summary>
        private static string getChecksum(string sentence)
        {
            int checksum = Convert.ToByte(sentence[sentence.IndexOf('$') + 1]);
            for (int i = sentence.IndexOf('$') + 2; i < sentence.IndexOf('*'); i++)
            {
                checksum ^= Convert.ToByte(sentence[i]);
            }
            return checksum.ToString("X2");
        }

        /// <summary>
        /// Compares all text after the first '*' with the computed value, exactly and
        /// case-sensitively, so lowercase hex or trailing characters make the result false. With no
        /// '*', the whole sentence is compared.
        /// </summary>
        public bool IsChecksumValid(string sentence) 
        {
            return sentence.Substring(sentence.IndexOf("*") + 1) == getChecksum(sentence);
        }

        /// <summary>
        /// Sends the line to the raw view page of every connected-device slot whose port text
        /// contains comport. For a device named "SmartObserverPlus", the line goes to that slot's
        /// tabs page log instead.
        /// </summary>
        void DisplayRawDataRS232(string name, string d, string comport)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

                for (int i = 0; i < mw.ConnectedDevicesVM.Count; i++)
                {
                    var device = mw.ConnectedDevicesVM[i];
                    if (device.ComPortText != null && device.ComPortText.Contains(comport))
                    {
                        if(name != "SmartObserverPlus")
                        {
                            RawViewPage rawPage = RawViewPage.GetRawViewPage(name, i);
                            if (rawPage != null)
                            {
                                rawPage.DisplayDataRS232(d);
                            }
                        }

                        else
                        {
                            SmartObserverPlus_TabsPage sopTabsPage = SmartObserverPlus_TabsPage.GetSOPTabsPage(i);
                            if (sopTabsPage != null)
                            {
                                sopTabsPage.WriteLog(d);
                            }                         
                        }
                    }
                }
                      

            }));

        }

        /// <summary>
        /// Finds the first occurrence of command in input and returns what follows it through
        /// output. For a command containing '$', the first comma at or after the match must come
        /// right after the command, and output is everything after that comma: "$XYZ,1,2*7A" with
        /// "$XYZ" gives "1,2*7A", while "$XYZW,1" fails. Any other command skips one character
        /// after itself, so "TEMP=21.5" with "TEMP" gives "21.5". An empty command returns false.
        /// </summary>
        private bool GetDataFromString(ref string input, ref string command, ref string output)
        {
            if (input.Contains(command))
            {
                int strIndex = input.IndexOf(command);
                int nextCharIndex = strIndex + command.Length;


                int nextCommaIndex = input.IndexOf(",", strIndex);

                if (strIndex != -1 && nextCharIndex > strIndex)
                {
                    // Shifting all three indexes by one keeps their differences, so the '$' check
                    // still tests that the comma directly follows the command; a missing comma
                    // (-1) becomes 0 and fails that check. After the shift, nextCommaIndex points
                    // past the comma and nextCharIndex past the one separator character.
                    strIndex++;
                    nextCharIndex++;
                    nextCommaIndex++;

                    if(command.Contains("$"))
                    {
                        if(nextCommaIndex - strIndex == command.Length)
                        {
                            output = input.Substring(nextCommaIndex, input.Length - nextCommaIndex);
                            return true;
                        }

                    }

                    else
                    {
                        //others
                        output = input.Substring(nextCharIndex, input.Length - nextCharIndex);
                        return true;
                    }
                }
            }

            return false;
        }


    }

    /// <summary>
    /// Both interfaces are created in the constructor, so PutDataRS232 can read
    /// Interfaces.NMEA.Active without a null check.
    /// </summary>
    public class MyDeviceInterfaces
    {

        public NMEAInterface NMEA;
        public SpectrumInterface Spectrum;

        public MyDeviceInterfaces()
        {
            NMEA = new NMEAInterface();
            Spectrum = new SpectrumInterface();
        }

        /// <summary>
        /// Each SetUp overload stores the commands and one kind of ID list, marks the interface
        /// active, and records in TypeOfData which list PutDataRS232 reads. The lists are kept by
        /// reference. Until SetUp runs, Commands and both ID lists are null and Active is false.
        /// </summary>
        public class NMEAInterface
        {
            public bool Active { get; set; }
            public List<string> Commands { get; set; }
            /// <summary>
            /// PropertyIDs and PropertyIds differ only in letter case: the first holds int IDs and
            /// the second double IDs.
            /// </summary>
            public List<List<int>> PropertyIDs { get; set; }
            public List<List<double>> PropertyIds { get; set; }
            public Type TypeOfData { get; set; }

            public NMEAInterface()
            {
                Active = false;
            }

            public void SetUp(List<string> commands, List<List<int>> propertyID)
            {
                // Commands[i] is paired with propertyID[i]. Each inner list gives, by 1-based ID,
                // the properties that receive the sentence's fields in order.
                this.Commands = commands;
                this.PropertyIDs = propertyID;
                this.Active = true;
                TypeOfData = typeof(List<List<int>>);
            }

            public void SetUp(List<string> commands, List<List<double>> propertyID)
            {
                this.Commands = commands;
                this.PropertyIds = propertyID;
                this.Active = true;
                TypeOfData = typeof(List<List<double>>);
            }

        }

        public class SpectrumInterface
        {
            public bool Active { get; set; }

            public SpectrumInterface()
            {
            }

            public void SetUp()
            {
            }
        }

    }


}
