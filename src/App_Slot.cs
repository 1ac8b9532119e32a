/*
 * Manages one connection slot: a serial interface plus the devices found on it, keyed by string.
 * TryConnect starts a background thread that probes the port over RS232 or RS485 Modbus. On
 * success, SetNewDevice registers the device and sets up the interface's keep-alive or register
 * polling. Each outcome goes through ChangeStatus, which raises OnNewStatus with the matching
 * device attached. Data the interface receives arrives in SerialInterface_OnDataEnd and is routed
 * to devices by Modbus ID or, over RS232, either to the devices or to a pending request's response
 * buffer. SetNewProperty writes a setting, and CloseSlot interrupts a running attempt, unhooks the
 * interface events and closes the port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using LiveCharts;
using System.Runtime.Serialization.Formatters.Binary;

namespace TalveVio
{
    /// <summary>
    /// Each slot owns one serial interface, created in the constructor. Connection type, device
    /// list and status reporting are all per slot.
    /// </summary>
    public class App_Slot
    {
        /// <summary>
        /// Numeric form of SlotKey; SetNewDevice adds the running device count to it to number each
        /// device.
        /// </summary>
        private int SlotKeyInt;
        /// <summary>
        /// Shared by all instances. The constructor hands out its current value and then adds 100,
        /// so slot bases are 1500, 1600, 1700 and so on.
        /// </summary>
        private static int SlotKeysStatic = 1500;
        /// <summary>
        /// Main window, read only for its NMEA baud rate text in ConnectionAttempt.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// True while ConnectionFunction runs; TryConnect refuses to start another attempt while it
        /// is set.
        /// </summary>
        private bool SemaphoreLock;
        public string DebugFileName = "debugChangeUnit.txt";
        /// <summary>
        /// Devices on this slot, keyed by DeviceKey. Over RS232 the lookups in this class use the
        /// first or last entry, while Modbus lookups match on the device's ID.
        /// </summary>
        public Dictionary<string, MyDevice> Devices = new Dictionary<string, MyDevice>();
        public string SlotKey { get; } = "";
        public App_SerialInterface Serial;
        /// <summary>
        /// Counts devices ever added to this slot; removal never lowers it, so device numbers are
        /// not reused.
        /// </summary>
        private int DeviceCnt = 0;
        /// <summary>
        /// Thread of the latest connection attempt; it stays null until TryConnect has run once.
        /// </summary>
        public Thread ConnectionThread;
        /// <summary>
        /// Set by TryConnect. It decides how GetDeviceKey, SetNewProperty, RemoveDeviceAnyLeft and
        /// ChangeStatus find a device.
        /// </summary>
        private App_SerialInterface.ConnectionType TypeConnection { get; set; }
        public delegate void NewSlotConnectionStatusHandler(object myObject, NewSlotConnectionStatusArgs e);
        public event NewSlotConnectionStatusHandler OnNewStatus;
        public App_SerialInterface serial
        {
            get { return Serial; }
            set { Serial = value; }
        }

        /// <summary>
        /// Both interface events are hooked before anything else; CloseSlot removes the same two
        /// handlers.
        /// </summary>
        public App_Slot()
        {
            Serial = new App_SerialInterface();

            Serial.OnNewStatus += new App_SerialInterface.NewConnectionStatusHandler(this.SerialInterface_OnNewStatus);
            Serial.OnDataEnd += new App_SerialInterface.NewReceivedDataHandler(this.SerialInterface_OnDataEnd);
            // The key is taken before the counter steps, so the first slot made is 1500 and its
            // first device gets 1501.
            this.SlotKey = SlotKeysStatic.ToString();
            SlotKeyInt = SlotKeysStatic;
            SlotKeysStatic += 100;
        }

        /// <summary>
        /// The order matters. First the attempt thread is interrupted. Then the handlers are
        /// removed so late data and status events no longer reach this slot. Pending messages are
        /// pumped and a second passes before the port closes. Last, every device drops its events.
        /// </summary>
        public void CloseSlot()
        {
            if (ConnectionThread.IsAlive)
            {
                // Thread.Abort is not supported on .NET; the attempt ends at its next wait.
                ConnectionThread.Interrupt();
            }
            Serial.OnNewStatus -= SerialInterface_OnNewStatus;
            Serial.OnDataEnd -= SerialInterface_OnDataEnd;

            // Processes queued Windows Forms messages on the calling thread before the one-second
            // blocking wait.
            System.Windows.Forms.Application.DoEvents();
            Task.Delay(1000).Wait(); //pocaka da se dokonca data
            Serial.CloseInterface();

            foreach (MyDevice dev in Devices.Values)
            {
                dev.RemoveAllEvents();
            }
        }

        /// <summary>
        /// Over RS232 the modbusID argument is ignored and the first key is returned. Over Modbus
        /// the first device with that ID wins. An empty string means no device matched or the slot
        /// has no connection type set.
        /// </summary>
        public string GetDeviceKey(int modbusID)
        {
            if (this.TypeConnection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                if (this.Devices.Count > 0)
                {
                    return this.Devices.Keys.First();
                }
            }
            else if (this.TypeConnection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                foreach (MyDevice dev in this.Devices.Values)
                {
                    if (dev.ConnectionRS485.ModbusID == modbusID)
                    {
                        return dev.DeviceKey;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Keys come in the dictionary's enumeration order; an empty slot gives an empty array.
        /// </summary>
        public string[] GetAllKeysFromDevices()
        {
            string[] keys = new string[this.Devices.Count];
            int cnt = 0;
            foreach (MyDevice dev in this.Devices.Values)
            {
                keys[cnt] = dev.DeviceKey;
                cnt++;
            }
            return keys;
        }

        /// <summary>
        /// Returns null for an unknown key, so callers must check before iterating.
        /// </summary>
        public List<DeviceProperty> GetProperties(string deviceKey)
        {
            if (this.Devices.ContainsKey(deviceKey))
            {
                return this.Devices[deviceKey].Properties;
            }
            return null;
        }

        /// <summary>
        /// Finds the property by ID and stops at the first match, whether or not anything was sent;
        /// unknown keys or IDs do nothing. Over RS232 the value is printed as text after the set
        /// string and the reply is read back. Over Modbus one of three write request types is
        /// chosen from the property's identification.
        /// </summary>
        public void SetNewProperty(string deviceKey, int propertyID, object newProperty)
        {
            if (this.Devices.ContainsKey(deviceKey))
            {
                foreach (DeviceProperty prop in this.Devices[deviceKey].Properties)
                {
                    if (prop.GetPropertyId() == propertyID)
                    {
                        if (this.TypeConnection == App_SerialInterface.ConnectionType.RS232Connection)
                        {
                            if (prop.CanISetValue() && prop.GetValueForRS232Print(newProperty, out string print))
                            {
                                // Sets on this port go one at a time, each reading its own reply,
                                // and none during a HydroCam picture download.
                                lock (this.Serial.SetLock)
                                {
                                    // Waits 750 ms before sending; with the second wait below,
                                    // every RS232 set holds the lock for at least 1.5 s.
                                    Thread.Sleep(750);
                                    // The expected acknowledgement is the set string without '='
                                    // plus ':OK'; a set string of "abc=" expects "abc:OK".
                                    string responseIfOk = prop.GetRS232SetString().Replace("=", "") + ":OK";
                                    string responseIfError = "#Error";
                                    // The data handler stays on the port and leaves the reply to
                                    // ReadExisting until the flag is cleared, also after a throw; a
                                    // handler that a page has taken off (a running raw view) stays off.
                                    string response;
                                    this.Serial.ReadingOwnReply = true;
                                    try
                                    {
                                        // Drops bytes already buffered, so the ReadExisting below
                                        // sees only what came after this set.
                                        this.Serial.SerialPort.DiscardInBuffer();
                                        this.Serial.SendString(prop.GetRS232SetString() + print);
                                        if (prop.GetIdentification() == "# baud_rate")
                                            this.Serial.BaudrateSent.Set();
                                        Thread.Sleep(750);
                                        // Takes whatever arrived during the 750 ms wait, without
                                        // looking for a terminator.
                                        response = this.Serial.SerialPort.ReadExisting();
                                    }
                                    finally
                                    {
                                        this.Serial.ReadingOwnReply = false;
                                    }
                                    // The settings shown are read again (a new unit changes other
                                    // values too) with the info request the link already sends.
                                    if (response.Contains(responseIfOk))
                                    {
                                        // Sent only when the OK text is in the reply; an error or
                                        // no reply leaves the shown values as they were.
                                        this.Serial.SendString(this.Serial.AliveRequest);
                                    }
                                    // Applies only to the two device names checked here, one of
                                    // them only from version 240 on.
                                    bool isForceDisconnect = (Devices[deviceKey].Name.Contains("RSS-2-300 W") || (Devices[deviceKey].Name == "LX-80" && Devices[deviceKey].Version >= 240));
                                    // Besides excluding baud rate, ID and unit settings, this also
                                    // needs a reply holding neither the OK text nor the error
                                    // text, for example an empty read.
                                    bool isNotBaudrate = (!prop.GetIdentification().Contains("baud_rate") &&
                                                            !prop.GetIdentification().Contains("_baudrate") &&
                                                            !prop.GetIdentification().Contains("_id") && !prop.GetIdentification().Contains("_unit") &&
                                                            !response.Contains(responseIfOk) && !response.Contains(responseIfError));
                                    // A listed device that gives no recognised answer to an
                                    // ordinary setting is reported as disconnected on the receive
                                    // side.
                                    if (isForceDisconnect && isNotBaudrate)
                                    {
                                        this.ChangeStatus(SlotStatus.RxDisconnected, this.Serial.COMPort);
                                    }
                                }
                            }
                        }
                        else if (this.TypeConnection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                        {
                            // Settings that change the link itself, matched by the identification
                            // texts listed here, and the reset are sent with their own request
                            // types. Every other setting is a plain register write.
                            if (!prop.GetIdentification().Contains("baud_rate") &&
                                !prop.GetIdentification().Contains("_baudrate") &&
                                prop.GetIdentification() != "#hydrocam_reset" &&
                                !prop.GetIdentification().Contains("modbus") &&
                                !prop.GetIdentification().Contains("485") && 
                                prop.GetIdentification() != "# can_id")
                            {
                                // A value that CanISetValue refuses, or that cannot be turned into
                                // register data, is dropped without any message.
                                if (prop.CanISetValue() && prop.GetValueForRS485ModbusSet(newProperty, out int data))
                                {

                                    this.Serial.SendModbusRequest(App_SerialInterface.ModbusRequestType.WriteRequest,
                                        this.Devices[deviceKey].ConnectionRS485.ModbusID, prop.GetModbusSetRegister(), data);
                                }
                            }
                            else
                            {
                                // The reset gets its own request type; the remaining link settings
                                // use the Modbus setting request type below.
                                if (prop.GetIdentification() == "#hydrocam_reset")
                                {
                                    if (prop.CanISetValue() && prop.GetValueForRS485ModbusSet(newProperty, out int data))
                                    {
                                        this.Serial.SendModbusRequest(App_SerialInterface.ModbusRequestType.WriteResetRequest,
                                            this.Devices[deviceKey].ConnectionRS485.ModbusID, prop.GetModbusSetRegister(), data);
                                    }
                                }
                                else
                                {
                                    if (prop.CanISetValue() && prop.GetValueForRS485ModbusSet(newProperty, out int data))
                                    {
                                        this.Serial.SendModbusRequest(App_SerialInterface.ModbusRequestType.WriteModbusSettingRequest,
                                            this.Devices[deviceKey].ConnectionRS485.ModbusID, prop.GetModbusSetRegister(), data);
                                    }
                                }
                            }
                        }
                        // Ends the search at the first property with this ID, even when no write
                        // was sent.
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Returns at once. The probe runs on a background thread, and its result arrives later
        /// through OnNewStatus. A call made while an attempt is running only shows a message box.
        /// </summary>
        public void TryConnect(string comPort, RalsatraDevice ralsatraDevice, App_SerialInterface.ConnectionType connectionType,
                                    App_SerialInterface serialInterface, Parity parity, StopBits stopBits, int modbusId = 1, int baudrate = 9600)
        {
            if (SemaphoreLock)
            {
                MessageBox.Show("semaphoreLock");
                return;
            }

            // Set before the thread starts, so statuses raised during the attempt already look
            // devices up the right way.
            this.TypeConnection = connectionType;

            if (ralsatraDevice.GetName() == "SmartObserverPlus")
            {
                // Polls every 2000 ms for this device name; the detection in ConnectionAttempt may
                // lower it to 1000 ms.
                Serial.ChangeTimerInterval(2000);
            }

            // Note the order: the thread passes baudrate before modbusId, matching
            // ConnectionFunction rather than this method.
            ConnectionThread = new Thread(() => this.ConnectionFunction(comPort, ralsatraDevice, connectionType, serialInterface,
                                                                            parity, stopBits, baudrate, modbusId))
            {
                IsBackground = true
            };

            ConnectionThread.IsBackground = true;
            ConnectionThread.Start();
        }

        /// <summary>
        /// Probes another Modbus ID on the slot's current COM port. The true result means only that
        /// the attempt was started, and the outcome comes through OnNewStatus.
        /// </summary>
        public bool AddNewModbusDevice(RalsatraDevice ralsatraDevice, App_SerialInterface serialInterface, Parity parity, StopBits stopBits,
                                            int modbusId, int baudrate, Thread checkForNmea)
        {
                TryConnect(this.Serial.COMPort, ralsatraDevice, App_SerialInterface.ConnectionType.RS485ModbusConnection, serialInterface,
                                       parity, stopBits, modbusId, baudrate);
            return true;
        }

        /// <summary>
        /// True means the slot has nothing left to keep. Over Modbus the device also leaves the
        /// interface's polling, and the result is true only when it was the last one. Over RS232
        /// the key is always removed and the result is true.
        /// </summary>
        public bool RemoveDeviceAnyLeft(string deviceKey)
        {
            if (TypeConnection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                if (this.Devices.ContainsKey(deviceKey))
                {
                    this.Serial.RemoveModbusDevice(this.Devices[deviceKey].ConnectionRS485.ModbusID);
                    this.Devices[deviceKey].RemoveAllEvents();
                    this.Devices.Remove(deviceKey);
                    if (this.Devices.Count == 0)
                    {
                        return true;
                    }
                }
            }
            // Also reached over Modbus when no devices remain, so an unknown key on an empty
            // Modbus slot returns true. Remove on a missing key just returns false.
            if (TypeConnection == App_SerialInterface.ConnectionType.RS232Connection || this.Devices.Count == 0)
            {
                if (this.Devices.Count > 0 && this.Devices.ContainsKey(deviceKey))
                {
                    this.Devices[deviceKey].RemoveAllEvents();
                }
                this.Devices.Remove(deviceKey);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Numbers the device from the slot base plus the running count and lets the device
        /// description fill it in. It then gives the interface either the RS232 keep-alive request,
        /// reply and terminator, or the Modbus registers and ID. Finally it stores the device;
        /// Dictionary.Add throws on a key already present.
        /// </summary>
        public void SetNewDevice(RalsatraDevice ralsatraDevice, System.Version[] versions, App_SerialInterface.ConnectionType connection_type,
                                        bool second420, string specialType, bool hz10, int modbusId = 1)
        {
            DeviceCnt = DeviceCnt + 1;
            // The first device on the first slot is count 1 plus base 1500, which gives 1501.
            MyDevice dev = new MyDevice(DeviceCnt + SlotKeyInt);
            // The device is passed by ref, so the description may replace the instance; its key is
            // read only after this call.
            ralsatraDevice.SetMyDevice(ref dev, versions, connection_type, second420, specialType, hz10, modbusId);

            if (connection_type == App_SerialInterface.ConnectionType.RS232Connection)
            {
                this.Serial.SetupConnectionRS232(dev.ConnectionRS232.AliveRequest, dev.ConnectionRS232.AliveRespond, dev.ConnectionRS232.Terminator);
            }
            else if (connection_type == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                this.Serial.SetupConnectionRS485(dev.ConnectionRS485.RequestRegisters, dev.ConnectionRS485.ModbusID);
            }
            this.Devices.Add(dev.DeviceKey, dev);
        }

        /// <summary>
        /// Over RS232 each frame goes to every device. With no request pending, the frame is parsed
        /// as device data and marks a response received. With a request pending, a frame containing
        /// the search string fills the single response or the response list. Frames starting with
        /// '$' for the one device name checked go to GetLogMsgs in either case.
        /// </summary>
        public void SerialInterface_OnDataEnd(object myObject, App_SerialInterface.SerialInterfaceNewDataArgs e)
        {
            if (e.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                if (this.Devices.Count() > 0)
                {
                    // The catch is outside the loop, so an exception while parsing for one device
                    // ends the frame for the devices after it.
                    try
                    {
                        foreach (MyDevice dev in this.Devices.Values)
                        {
                            if (this.Serial.RS232DataStatus == App_SerialInterface.GotRS232DataStatus.NotSendRequest)
                            {
                                if (dev.Name == "SmartObserverPlus" && e.DataRS232.StartsWith("$"))
                                {
                                    SmartObserverPlus_CborBlocks.GetLogMsgs(e.DataRS232);
                                }
                                else
                                {
                                    dev.PutDataRS232(dev.Version, e.DataRS232, dev.Name, this.Serial.COMPort);
                                    this.Serial.RS232ResponseStatus = App_SerialInterface.GotRS232ResponseStatus.GotResponse;
                                }
                            }
                            else
                            {
                                if (dev.Name == "SmartObserverPlus" && e.DataRS232.StartsWith("$"))
                                {
                                    SmartObserverPlus_CborBlocks.GetLogMsgs(e.DataRS232);
                                }
                                else if (this.Serial.NumOfRS232Responses == 1 && e.DataRS232.Contains(this.Serial.RS232SearchString))
                                {
                                    // With one expected response the first matching frame is kept
                                    // on its own and the list is not used.
                                    this.Serial.RS232Response = e.DataRS232;
                                    this.Serial.RS232ResponseStatus = App_SerialInterface.GotRS232ResponseStatus.GotResponse;
                                }
                                else if (e.DataRS232.Contains(this.Serial.RS232SearchString))
                                {
                                    this.Serial.RS232Responses.Add(e.DataRS232);
                                    // GotResponse is set once the list reaches
                                    // NumOfRS232Responses; with 3 expected, the third matching
                                    // frame sets it.
                                    if (this.Serial.RS232Responses.Count == this.Serial.NumOfRS232Responses)
                                    {
                                        this.Serial.RS232ResponseStatus = App_SerialInterface.GotRS232ResponseStatus.GotResponse;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message);
                    }
                }
            }
            else if (e.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                // A Modbus reply goes to every device with the reply's ID; both parts of the data
                // pair are passed on unchanged.
                foreach (MyDevice dev in this.Devices.Values)
                {
                    if (dev.ConnectionRS485.ModbusID == e.ModbusID)
                    {
                        dev.PutDataModbus(e.DataModbus.Item1, e.DataModbus.Item2, dev.Name, this.Serial.COMPort);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards only events from this slot's own interface, and drops every status while it is
        /// reconnecting. Interface statuses map one to one onto slot statuses, except two: a Modbus
        /// connection error without a device ID (-1) is dropped, and LvlDisconnected is ignored.
        /// </summary>
        public void SerialInterface_OnNewStatus(object myObject, App_SerialInterface.SerialInterfaceNewStatusArgs e)
        {
            if ((App_SerialInterface)myObject == Serial && Serial.ReconnectingStatus == App_SerialInterface.ReconnectStatus.NotReconnecting)
            {
                if (e.Status == App_SerialInterface.InterfaceStatus.Free)
                {
                    this.ChangeStatus(SlotStatus.Free, e.Comport, modbusID: e.ModbusID);
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.ErrorConnecting)
                {

                    if (this.Serial.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
                    {
                        if (e.ModbusID != -1) { this.ChangeStatus(SlotStatus.ErrorWithCOMPORT, e.Comport, modbusID: e.ModbusID); }
                    }
                    else
                    {
                        this.ChangeStatus(SlotStatus.ErrorWithCOMPORT, e.Comport, modbusID: e.ModbusID);
                    }
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.FindingDevice)
                {
                    this.ChangeStatus(SlotStatus.InUseFindingDevice, e.Comport, modbusID: e.ModbusID);
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.Connected)
                {
                    this.ChangeStatus(SlotStatus.InUseAndConnected, e.Comport, modbusID: e.ModbusID);
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.InUseAndTimeout)
                {
                    this.ChangeStatus(SlotStatus.InUseAndTimeout, e.Comport, modbusID: e.ModbusID);
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.Disconnected)
                {
                    this.ChangeStatus(SlotStatus.InUseButDisconnected, e.Comport, modbusID: e.ModbusID);
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.DeviceNotSupported)
                {
                    this.ChangeStatus(SlotStatus.DeviceNotSupported, e.Comport, modbusID: e.ModbusID);
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.CameraInBootMode)
                {
                    this.ChangeStatus(SlotStatus.CameraInBootMode, e.Comport, modbusID: e.ModbusID);
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.CameraReset)
                {
                    this.ChangeStatus(SlotStatus.CameraReset, e.Comport, modbusID: e.ModbusID);
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.LvlDisconnected)
                {
                    //LVL is set so its changed after the device connects
                }
                else if (e.Status == App_SerialInterface.InterfaceStatus.ForceDisconnect)
                {
                    this.ChangeStatus(SlotStatus.ForceDisconnect, e.Comport, modbusID: e.ModbusID);
                }
            }
        }

        /// <summary>
        /// With no match, the key is empty and the device is null, and listeners still receive the
        /// event.
        /// </summary>
        public void ChangeStatus(SlotStatus stat, string comPort, int modbusID = -1)
        {
            string key = "";
            MyDevice dev = null;
            if (this.TypeConnection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                // There is no break, so if two devices share an ID the last one enumerated is
                // attached.
                foreach (MyDevice dev1 in Devices.Values)
                {
                    if (dev1.ConnectionRS485.ModbusID == modbusID)
                    {
                        key = dev1.DeviceKey;
                        dev = dev1;
                    }
                }
            }
            else
            {
                // Ignores modbusID and keeps the last device enumerated, which on a single-device
                // RS232 slot is that device.
                foreach (MyDevice dev2 in Devices.Values)
                {
                    key = dev2.DeviceKey;
                    dev = dev2;
                }
            }
            NewSlotConnectionStatusArgs args = new NewSlotConnectionStatusArgs()
            {
                Status = stat,
                DeviceKey = key,
                ModbusID = modbusID,
                SlotKey = SlotKey,
                Device = dev,
                Comport = comPort,
            };

            // Raised on the calling thread, which during an attempt is the background connection
            // thread. Handlers that touch WPF controls must therefore dispatch to the UI thread.
            OnNewStatus?.Invoke(this, args);
        }

        /// <summary>
        /// Body of the attempt thread; it holds SemaphoreLock for the whole attempt, including the
        /// status events it raises.
        /// </summary>
        private void ConnectionFunction(string comPort, RalsatraDevice ralsatraDevice,
                                    App_SerialInterface.ConnectionType connectionType, App_SerialInterface serialInterface,
                                    Parity parity, StopBits stopBits, int baudrate, int modbusId)
        {
            SemaphoreLock = true;
            try
            {
                ConnectionAttempt(comPort, ralsatraDevice, connectionType, serialInterface, parity, stopBits, baudrate, modbusId);
            }
            catch (ThreadInterruptedException)
            {
                // CloseSlot stopped the attempt.
            }
            // Cleared only after the attempt has reported, so a listener that calls TryConnect
            // from within OnNewStatus is refused.
            SemaphoreLock = false;
        }

        /// <summary>
        /// The device at oldId answers to newId now, so its data is routed by the new ID.
        /// </summary>
        public void ChangeModbusId(int oldId, int newId)
        {
            // Devices without an RS485 connection are skipped; every device that had oldId is
            // moved to newId.
            foreach (MyDevice dev in Devices.Values)
            {
                if (dev.ConnectionRS485 != null && dev.ConnectionRS485.ModbusID == oldId)
                {
                    dev.ConnectionRS485.ModbusID = newId;
                }
            }
        }

        /// <summary>
        /// Probes the port with the device description's request and reply data, maps the result to
        /// a slot status and, on success, registers the device. Over RS232 the baud rates are tried
        /// in the description's order, with the main window's NMEA baud rate moved first when set.
        /// Over Modbus the first device uses the full connect call with parity and stop bits; later
        /// IDs use a probe that takes neither.
        /// </summary>
        private void ConnectionAttempt(string comPort, RalsatraDevice ralsatraDevice,
                                    App_SerialInterface.ConnectionType connectionType, App_SerialInterface serialInterface,
                                    Parity parity, StopBits stopBits, int baudrate, int modbusId)
        {
            // Stays ErrorConnecting when the connection type is neither, which ends as a COM port
            // error report.
            App_SerialInterface.TryConnectionStatus connectionStatus = App_SerialInterface.TryConnectionStatus.ErrorConnecting;

            if (connectionType == App_SerialInterface.ConnectionType.RS232Connection)
            {
                if(ralsatraDevice.GetName() == "SmartObserverPlus")
                {
                    // Replaces the description with the one detected on the port before any
                    // probing.
                    ralsatraDevice = CheckIfSmartObserver(comPort);
                }

                int[] RS232Baudrates = ralsatraDevice.GetRS232Baudrate();

                if(mw.nmeaBaudrate != "")
                {
                    // Convert.ToInt32 throws on text that is not a number.
                    RS232Baudrates = ralsatraDevice.MostLikelyRS232BaudRateFirst(Convert.ToInt32(mw.nmeaBaudrate));
                }
                Thread.Sleep(1000);
                connectionStatus = this.Serial.TryConnectToSlotRS232(comPort, parity, stopBits, ralsatraDevice,
                                      RS232Baudrates, ralsatraDevice.GetRequestStrings(), ralsatraDevice.GetReceiveStrings(),
                                      ralsatraDevice.GetFirmwareVersionTags(), ralsatraDevice.GetSerialNumberTags(), ralsatraDevice.GetMeasurementFrequencyTags(),
                                      ralsatraDevice.GetRangeTags());

            }
            else if (connectionType == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                if (Devices.Count == 0)   //prvi device
                {
                    connectionStatus = this.Serial.TryConnectToSlotRS485(comPort, parity, stopBits, baudrate, modbusId,
                                                    ralsatraDevice.GetRequestModbusFirmwareVersionRegister(),
                                                    ralsatraDevice.GetDeviceTypeRegister(),
                                                    ralsatraDevice.GetFreqAndRangeRegister(), serialInterface, ralsatraDevice.GetReceiveStrings());
                }
                else    //ostali
                {
                    connectionStatus = this.Serial.TryNewDeviceRS485(comPort, baudrate, modbusId, ralsatraDevice.GetRequestModbusFirmwareVersionRegister(),
                           ralsatraDevice.GetDeviceTypeRegister(), ralsatraDevice.GetFreqAndRangeRegister(), serialInterface, ralsatraDevice.GetReceiveStrings());
                }
            }

            // The LX-80 choice also finds an LX-80S: its reply or its device type register names
            // the other device type, and the attempt is made again for that one.
            if (connectionStatus == App_SerialInterface.TryConnectionStatus.DeviceNotSupported && ralsatraDevice.GetName() == "LX-80")
            {
                // The retry reports its own status, so this call returns without reporting
                // DeviceNotSupported.
                ConnectionAttempt(comPort, new RalsatraFactory().GetDevice(RalsatraType.LX80S), connectionType, serialInterface, parity, stopBits, baudrate, modbusId);
                return;
            }

            switch (connectionStatus)
            {
                case App_SerialInterface.TryConnectionStatus.InInitialDeviceFound:
                case App_SerialInterface.TryConnectionStatus.InUseDeviceFound:
                    // The device is registered from the version and flags the interface recorded
                    // during the probe. SetNewDevice runs first so that ChangeStatus can attach
                    // the new device.
                    this.SetNewDevice(ralsatraDevice, Serial.GetLastConnectedSensorVersion(), connectionType, Serial.Second420, Serial.SpecialType, Serial.Hz10, modbusId);
                    this.ChangeStatus(SlotStatus.WantedDeviceFound, comPort, modbusID: modbusId);
                    break;
                case App_SerialInterface.TryConnectionStatus.InInitialDeviceNotFound:
                    this.ChangeStatus(SlotStatus.DeviceNotFoundDelete, comPort, modbusID: modbusId);
                    break;
                case App_SerialInterface.TryConnectionStatus.LvlDisconnected:
                    // Reported before the device is added, so on a first connection this event
                    // carries no device; the normal found sequence then follows.
                    this.ChangeStatus(SlotStatus.LvlDisconnected, comPort, modbusID: modbusId);
                    this.SetNewDevice(ralsatraDevice, Serial.GetLastConnectedSensorVersion(), connectionType, Serial.Second420, Serial.SpecialType, Serial.Hz10, modbusId);
                    this.ChangeStatus(SlotStatus.WantedDeviceFound, comPort, modbusID: modbusId);
                    break;
                case App_SerialInterface.TryConnectionStatus.InUseDeviceNotFound:
                    this.ChangeStatus(SlotStatus.DeviceNotFoundDelete, comPort, modbusID: modbusId);
                    break;
                case App_SerialInterface.TryConnectionStatus.ErrorConnecting:
                    // Waits a second before reporting the port error.
                    Thread.Sleep(1000);
                    this.ChangeStatus(SlotStatus.ErrorWithCOMPORT, comPort, modbusID: modbusId);
                    break;
                case App_SerialInterface.TryConnectionStatus.DeviceNotSupported:
                    this.ChangeStatus(SlotStatus.DeviceNotSupported, comPort, modbusID: modbusId);
                    break;
                case App_SerialInterface.TryConnectionStatus.CameraInBootMode:
                    this.ChangeStatus(SlotStatus.CameraInBootMode, comPort, modbusID: modbusId);
                    break;
                case App_SerialInterface.TryConnectionStatus.LoggerInBootMode:
                    this.ChangeStatus(SlotStatus.LoggerInBootMode, comPort, modbusID: modbusId);
                    break;
            }

        }


        /// <summary>
        /// Opens its own port at 115200 baud, one stop bit and no parity. Once a second, up to 30
        /// times, it reads and then sends the info request, stopping early when either tag checked
        /// appears. After a final one-second wait it reads again, which can take about 31 s in all.
        /// </summary>
        private RalsatraDevice CheckIfSmartObserver(string comport)
        {
            // Starts from the first description; it is returned unless the final read lacks both
            // tags.
            RalsatraType type = (RalsatraType)Enum.Parse(typeof(RalsatraType), "SmartObserverPlus");
            RalsatraFactory factory = new RalsatraFactory();
            RalsatraDevice device = factory.GetDevice(type);
            SerialPort serial = new SerialPort();
            serial.PortName = comport;
            serial.BaudRate = 115200;
            serial.StopBits = StopBits.One;
            serial.Parity = Parity.None;
            try
            {
                serial.Open();
                Thread.Sleep(10);
                int cnt = 30;
                string response = "";
                while ((response == "" || (!response.Contains("#slot_a") && !response.Contains("#firmware:bootloader"))) && cnt > 0)
                {
                    response = serial.ReadExisting();
                    Thread.Sleep(1000);
                    serial.Write("#get_info\r\n");
                    cnt--;
                }
                Thread.Sleep(1000);
                response = serial.ReadExisting();
                // The choice rests only on this last read, which holds the answer to the last
                // request sent.
                if (!(response.Contains("#slot_a")|| response.Contains("#firmware:bootloader")))
                {
                    type = (RalsatraType)Enum.Parse(typeof(RalsatraType), "SmartObserver");
                    device = factory.GetDevice(type);
                    // Lowers the interface poll interval that TryConnect set to 2000 ms for this
                    // name.
                    Serial.ChangeTimerInterval(1000);
                }
                if (serial.IsOpen)
                {
                    serial.Close();
                }
                return device;
            }
            catch
            {
                return device;
            }
        }


    }

    /// <summary>
    /// Payload of OnNewStatus. DeviceKey is empty and Device null when ChangeStatus matched no
    /// device; ModbusID is -1 when the caller gave none.
    /// </summary>
    public class NewSlotConnectionStatusArgs : EventArgs
    {
        public SlotStatus Status { get; set; }
        public string DeviceKey { get; set; }
        public string SlotKey { get; set; }
        public int ModbusID { get; set; }
        public string Comport { get; set; }
        public MyDevice Device { get; set; }
    }
}
