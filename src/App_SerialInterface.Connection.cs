using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;

namespace TalveVio
{
    /// <summary>
    /// Port, poll timer and connection part of the serial interface: opening the port for an
    /// RS232 device or a Modbus RS485 bus, finding the device, watching the link and reporting
    /// its status and data through OnNewStatus and OnDataEnd.
    /// </summary>
    public partial class App_SerialInterface
    {
        #region Types

        public enum InterfaceStatus
        {
            Free,
            FindingDevice,
            Connected,
            InUseAndTimeout,
            Disconnected,
            ErrorConnecting,
            DeviceNotSupported,
            CameraInBootMode,
            CameraReset,
            LvlDisconnected,
            ForceDisconnect
        }

        public enum TryConnectionStatus
        {
            InInitialDeviceFound,
            InInitialDeviceNotFound,
            InUseDeviceFound,
            InUseDeviceNotFound,
            ErrorConnecting,
            DeviceNotSupported,
            CameraInBootMode,
            LoggerInBootMode,
            LvlDisconnected
        }

        public enum GotRS232DataStatus
        {
            NotSendRequest,
            SendRequest
        }

        public enum GotRS232ResponseStatus
        {
            NotGotResponse,
            GotResponse
        }

        public enum ReconnectStatus
        {
            NotReconnecting,
            Reconnecting
        }

        public enum UpgradeStatus
        {
            UpgraderInactive,
            UpgraderStarted
        }

        public enum FWBaudRateSelectionOpen
        {
            Closed,
            Open
        }

        public enum FWBaudRateStatus
        {
            BaudRateNotAcquired,
            BaudRateAcquired
        }

        public enum CameraContinuousModeStatus
        {
            ContinuousModeInactive,
            ContinuousModeActive
        }

        public class SerialInterfaceNewDataArgs : EventArgs
        {
            public ConnectionType Connection { get; set; }
            public string DataRS232 { get; set; } = "";
            /// <summary>
            /// Register and its value.
            /// </summary>
            public Tuple<int, int> DataModbus { get; set; }
            public int ModbusID { get; set; } = -1;
        }

        public class SerialInterfaceNewStatusArgs : EventArgs
        {
            public InterfaceStatus Status { get; set; }
            public string Comport { get; set; } = "";
            public int ModbusID { get; set; } = -1;
        }

        public delegate void NewConnectionStatusHandler(object myObject, SerialInterfaceNewStatusArgs e);
        public delegate void NewReceivedDataHandler(object myObject, SerialInterfaceNewDataArgs e);
        public event NewConnectionStatusHandler OnNewStatus;
        public event NewReceivedDataHandler OnDataEnd;

        #endregion

        #region Fields

        public string COMPort = "";
        public int Baudrate;
        public int ModbusID = 1;
        /// <summary>
        /// Name of the device found by the last RS232 connect.
        /// </summary>
        public string Device = "";
        public string DeviceRange = "";
        public string MeasurementFrequency = "";
        public bool Hz10;
        public bool Second420;
        public string SpecialType = "";
        private Version[] LastVersions = new Version[0];

        public System.Timers.Timer timer = new System.Timers.Timer(1000);
        private bool TimerAttached;
        private readonly object PollLock = new object();

        private SerialDataReceivedEventHandler dataHandler;
        /// <summary>
        /// DataReceivedHandler as one delegate, so pages can take it off the port and put it back.
        /// </summary>
        public SerialDataReceivedEventHandler DataHandler
        {
            get { return dataHandler ?? (dataHandler = new SerialDataReceivedEventHandler(DataReceivedHandler)); }
        }

        public ReconnectStatus ReconnectingStatus = ReconnectStatus.NotReconnecting;
        public UpgradeStatus UpgraderStatus = UpgradeStatus.UpgraderInactive;
        public FWBaudRateSelectionOpen BaudRateSelectionOpen = FWBaudRateSelectionOpen.Closed;
        public FWBaudRateStatus BaudRateStatus = FWBaudRateStatus.BaudRateNotAcquired;
        // Baud rate chosen in FWUpgradeBaudrateWindow for a firmware upgrade; 0 when it was closed.
        public int FWBaudRate = 0;
        public CameraContinuousModeStatus CameraStatus = CameraContinuousModeStatus.ContinuousModeInactive;

        // RS232 text link
        public string AliveRequest = "";
        public string AliveRespond = "";
        public string Terminator = "\r\n";
        private string RS232Buffer = "";
        private DateTime LastRS232DataTime = DateTime.Now;
        private DateTime LastAliveRequestTime = DateTime.MinValue;
        private DateTime SDI12SentTime = DateTime.MinValue;
        public int SDI12ReplyWindowMs = 2000;
        /// <summary>
        /// Set while a settings write reads its own reply off the port (App_Slot.SetNewProperty):
        /// the data handler stays on the port but leaves received text there meanwhile.
        /// </summary>
        public bool ReadingOwnReply;
        /// <summary>
        /// Held by a settings write (App_Slot.SetNewProperty) and by a picture download
        /// (HydroCam_ImagePage), so the exchanges that read the port themselves go one at a time.
        /// </summary>
        public readonly object SetLock = new object();
        /// <summary>
        /// Set once an RS232 baud rate command has gone out (App_Slot.SetNewProperty); the local
        /// port follows the new rate only then.
        /// </summary>
        public readonly ManualResetEventSlim BaudrateSent = new ManualResetEventSlim();
        private InterfaceStatus RS232LinkStatus = InterfaceStatus.Connected;
        /// <summary>
        /// Seconds without data before the alive request is sent; the same default as
        /// RS232ConnectionType.TimeoutSec.
        /// </summary>
        public int RS232TimeoutSec = 5;

        public GotRS232DataStatus RS232DataStatus = GotRS232DataStatus.NotSendRequest;
        public GotRS232ResponseStatus RS232ResponseStatus = GotRS232ResponseStatus.NotGotResponse;
        public string RS232Response = "";
        public List<string> RS232Responses = new List<string>();
        public string RS232SearchString = "";
        public int NumOfRS232Responses = 1;

        // RS485 Modbus bus: registers polled per device and unanswered polls per device
        private readonly Dictionary<int, int[]> PollDevices = new Dictionary<int, int[]>();
        private readonly Dictionary<int, int> ModbusFailures = new Dictionary<int, int>();
        /// <summary>
        /// Unanswered polls after which a Modbus device is reported disconnected.
        /// </summary>
        public int ModbusFailuresToDisconnect = 5;
        /// <summary>
        /// Time the connect probe waits for an RS232 reply at each baud rate.
        /// </summary>
        public int RS232ProbeWaitMs = 2000;

        #endregion

        #region Status and data events

        private void RaiseStatus(InterfaceStatus status, int modbusId)
        {
            OnNewStatus?.Invoke(this, new SerialInterfaceNewStatusArgs()
            {
                Status = status,
                Comport = COMPort,
                ModbusID = modbusId
            });
        }

        /// <summary>
        /// Colours the connection text of every connected device on the port: red when the data
        /// checks fail, as the device list shows it otherwise when they pass.
        /// </summary>
        public static void DeviceConnectionColor(bool ok, string comPort)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
                for (int i = 0; i < mw.ConnectedDevicesVM.Count; i++)
                {
                    App_NewConnectedDevice_ViewModel device = mw.ConnectedDevicesVM[i];
                    if (device.ComPortText != null && device.ComPortText.Contains(comPort))
                    {
                        SolidColorBrush brush;
                        if (!ok)
                        {
                            brush = Brushes.Red;
                        }
                        else if (i == mw.SelectedDeviceIndex)
                        {
                            brush = Brushes.White;
                        }
                        else
                        {
                            brush = new SolidColorBrush(Color.FromArgb(118, 255, 255, 255));
                        }
                        device.ConnectionForeground = brush;
                        device.ComPortForeground = brush;
                    }
                }
            }));
        }

        #endregion

        #region Port

        public string[] GetCOMPorts()
        {
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            if (ports.Length == 0)
            {
                return null;
            }
            return ports;
        }

        /// <summary>
        /// Opens the port with 8 data bits; false when it is missing or in use.
        /// </summary>
        private bool OpenPort(string comPort, int baudrate, Parity parity, StopBits stopBits)
        {
            lock (BusLock)
            {
                try
                {
                    if (SerialPort.IsOpen)
                    {
                        SerialPort.Close();
                    }
                    SerialPort.PortName = comPort;
                    SerialPort.BaudRate = baudrate;
                    SerialPort.Parity = parity;
                    SerialPort.StopBits = stopBits;
                    SerialPort.DataBits = 8;
                    SerialPort.ReadTimeout = 500;
                    SerialPort.WriteTimeout = 500;
                    SerialPort.Open();
                    COMPort = comPort;
                    Baudrate = baudrate;
                    return true;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is InvalidOperationException)
                {
                    Console.WriteLine(ex.Message);
                    return false;
                }
            }
        }

        private void ClosePort()
        {
            lock (BusLock)
            {
                try
                {
                    if (SerialPort.IsOpen)
                    {
                        SerialPort.Close();
                    }
                }
                catch (IOException ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private void StartTimer()
        {
            if (!TimerAttached)
            {
                timer.Elapsed += OnTimedEvent;
                TimerAttached = true;
            }
            timer.Start();
        }

        public void ChangeTimerInterval(double intervalMs)
        {
            timer.Interval = intervalMs;
        }

        /// <summary>
        /// Stops polling, closes the port and drops the devices of the bus.
        /// </summary>
        public void CloseInterface()
        {
            timer.Stop();
            timer.Elapsed -= OnTimedEvent;
            TimerAttached = false;
            SerialPort.DataReceived -= DataHandler;
            ClosePort();
            lock (ModbusRequestsLock)
            {
                ModbusRequests.Clear();
            }
            lock (PollDevices)
            {
                PollDevices.Clear();
                ModbusFailures.Clear();
            }
            IsConnected = false;
            RaiseStatus(InterfaceStatus.Free, ModbusID);
        }

        /// <summary>
        /// Reopens the port at the new baud rate, parity and stop bits after the device was told
        /// to change them. Status events are held back meanwhile.
        /// </summary>
        public void ChangeBaudrate(int baudrate, string comPort, bool isModbus, Parity parity, StopBits stopBits, string deviceName = "")
        {
            ReconnectingStatus = ReconnectStatus.Reconnecting;
            bool opened = OpenPort(comPort, baudrate, parity, stopBits);
            Connection = isModbus ? ConnectionType.RS485ModbusConnection : ConnectionType.RS232Connection;
            RS232Buffer = "";
            LastRS232DataTime = DateTime.Now;
            ReconnectingStatus = ReconnectStatus.NotReconnecting;
            if (!opened)
            {
                RaiseStatus(InterfaceStatus.ErrorConnecting, ModbusID);
            }
        }

        /// <summary>
        /// The device now answers to a new Modbus ID: its polling, its count of unanswered polls
        /// and its waiting requests move to it.
        /// </summary>
        public void ChangeModbusId(string comPort, int modbusId, string deviceName = "")
        {
            if (comPort != COMPort)
            {
                return;
            }
            int oldId = ModbusID;
            lock (PollDevices)
            {
                if (PollDevices.ContainsKey(oldId) && oldId != modbusId)
                {
                    PollDevices[modbusId] = PollDevices[oldId];
                    PollDevices.Remove(oldId);
                    ModbusFailures[modbusId] = ModbusFailures[oldId];
                    ModbusFailures.Remove(oldId);
                }
            }
            lock (ModbusRequestsLock)
            {
                foreach (ModbusRequest r in ModbusRequests.Where(r => r.ModbusID == oldId && r.Request == ModbusRequestType.ReadFunction))
                {
                    r.ModbusID = modbusId;
                }
            }
            ModbusID = modbusId;
            // The main window's list and the slot's device follow, so its data is still routed.
            Application.Current?.Dispatcher.Invoke(() => (Application.Current.MainWindow as App_MainWindow)?.ModbusIdChanged(comPort, oldId, modbusId));
        }

        public void RemoveModbusDevice(int modbusId)
        {
            lock (PollDevices)
            {
                PollDevices.Remove(modbusId);
                ModbusFailures.Remove(modbusId);
            }
            RemoveModbusRequests(modbusId);
        }

        public Version[] GetLastConnectedSensorVersion()
        {
            return LastVersions;
        }

        #endregion

        #region Connecting

        /// <summary>
        /// Finds an RS232 device: at each baud rate the requests are sent and the reply must hold
        /// every receive string. A reply with only some of them is another model (not supported),
        /// one from a bootloader is a device in boot mode. The port stays open when found.
        /// </summary>
        public TryConnectionStatus TryConnectToSlotRS232(string comPort, Parity parity, StopBits stopBits, RalsatraDevice ralsatraDevice,
            int[] baudrates, string[] requestStrings, string[] receiveStrings, string[] firmwareVersionTags, string[] serialNumberTags,
            string[] measurementFrequencyTags, string[] rangeTags)
        {
            COMPort = comPort;
            Connection = ConnectionType.RS232Connection;
            RaiseStatus(InterfaceStatus.FindingDevice, ModbusID);
            bool otherModel = false;

            foreach (int baudrate in baudrates)
            {
                if (!OpenPort(comPort, baudrate, parity, stopBits))
                {
                    return TryConnectionStatus.ErrorConnecting;
                }
                string reply = "";
                try
                {
                    foreach (string request in requestStrings)
                    {
                        SerialPort.DiscardInBuffer();
                        SerialPort.Write(request);
                        DateTime deadline = DateTime.Now.AddMilliseconds(RS232ProbeWaitMs);
                        while (DateTime.Now < deadline && !receiveStrings.All(r => reply.Contains(r)))
                        {
                            Thread.Sleep(100);
                            reply += SerialPort.ReadExisting();
                        }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is TimeoutException)
                {
                    Console.WriteLine(ex.Message);
                    ClosePort();
                    return TryConnectionStatus.ErrorConnecting;
                }

                if (reply.Contains("bootloader"))
                {
                    ClosePort();
                    return ralsatraDevice.GetName() == "HydroCam" ? TryConnectionStatus.CameraInBootMode : TryConnectionStatus.LoggerInBootMode;
                }
                if (receiveStrings.All(r => reply.Contains(r)))
                {
                    Version[] versions = ParseVersions(reply, firmwareVersionTags);
                    if (versions.Length == 0)
                    {
                        otherModel = true;
                        continue;
                    }
                    LastVersions = versions;
                    FWVersion = versions[0].ToString(3);
                    Device = ralsatraDevice.GetName();
                    VersionDictionary["firmware"] = FWVersion;
                    if (serialNumberTags.Length > 0)
                    {
                        VersionDictionary[serialNumberTags[0].TrimEnd(':')] = GetTaggedValue(reply, serialNumberTags);
                    }
                    MeasurementFrequency = GetTaggedValue(reply, measurementFrequencyTags);
                    DeviceRange = GetTaggedValue(reply, rangeTags);
                    App_RegexFloatMatch.IsFloat(MeasurementFrequency, out double frequency);
                    Hz10 = frequency == 10;
                    // Only instruments with the second 4-20 mA output list its type in the info.
                    Second420 = reply.Contains("an420Sec");
                    IsConnected = true;
                    // A level and flow radar whose level sensor is unplugged says so in its reply;
                    // the slot reports that and still adds the device.
                    return reply.Contains("#LVL_DISCONNECTED") ? TryConnectionStatus.LvlDisconnected : TryConnectionStatus.InInitialDeviceFound;
                }
                if (receiveStrings.Any(r => reply.Contains(r)))
                {
                    otherModel = true;
                }
            }
            ClosePort();
            return otherModel ? TryConnectionStatus.DeviceNotSupported : TryConnectionStatus.InInitialDeviceNotFound;
        }

        /// <summary>
        /// Opens the bus for the first device on it and probes that device. If another interface
        /// still holds the same port, it lets go of it first.
        /// </summary>
        public TryConnectionStatus TryConnectToSlotRS485(string comPort, Parity parity, StopBits stopBits, int baudrate, int modbusId,
            int[] firmwareVersionRegisters, int deviceTypeRegister, int freqAndRangeRegister, App_SerialInterface serialInterface, string[] receiveStrings)
        {
            COMPort = comPort;
            Connection = ConnectionType.RS485ModbusConnection;
            RaiseStatus(InterfaceStatus.FindingDevice, modbusId);
            if (serialInterface != null && serialInterface != this && serialInterface.COMPort == comPort && serialInterface.SerialPort.IsOpen)
            {
                serialInterface.ClosePort();
            }
            if (!OpenPort(comPort, baudrate, parity, stopBits))
            {
                return TryConnectionStatus.ErrorConnecting;
            }
            TryConnectionStatus status = ProbeModbusDevice(modbusId, firmwareVersionRegisters, deviceTypeRegister, freqAndRangeRegister, receiveStrings,
                TryConnectionStatus.InInitialDeviceFound, TryConnectionStatus.InInitialDeviceNotFound);
            if (status != TryConnectionStatus.InInitialDeviceFound)
            {
                ClosePort();
            }
            return status;
        }

        /// <summary>
        /// Probes one more device on a bus this interface already has open; polling of the other
        /// devices waits meanwhile. The bus keeps its baud rate.
        /// </summary>
        public TryConnectionStatus TryNewDeviceRS485(string comPort, int baudrate, int modbusId, int[] firmwareVersionRegisters,
            int deviceTypeRegister, int freqAndRangeRegister, App_SerialInterface serialInterface, string[] receiveStrings)
        {
            if (!SerialPort.IsOpen || comPort != COMPort)
            {
                return TryConnectionStatus.ErrorConnecting;
            }
            RaiseStatus(InterfaceStatus.FindingDevice, modbusId);
            lock (PollLock)
            {
                return ProbeModbusDevice(modbusId, firmwareVersionRegisters, deviceTypeRegister, freqAndRangeRegister, receiveStrings,
                    TryConnectionStatus.InUseDeviceFound, TryConnectionStatus.InUseDeviceNotFound);
            }
        }

        /// <summary>
        /// Reads the firmware version, device type and the frequency and range registers (the
        /// frequency register followed by the range register) of one Modbus device. As on RS232,
        /// a model whose receive strings name its device type ("# device_type:997") is not
        /// supported when the device reports another one.
        /// </summary>
        private TryConnectionStatus ProbeModbusDevice(int modbusId, int[] firmwareVersionRegisters, int deviceTypeRegister,
            int freqAndRangeRegister, string[] receiveStrings, TryConnectionStatus found, TryConnectionStatus notFound)
        {
            if (firmwareVersionRegisters.Length == 0)
            {
                return TryConnectionStatus.DeviceNotSupported;
            }
            ushort[] versionValues = new ushort[firmwareVersionRegisters.Length];
            for (int i = 0; i < firmwareVersionRegisters.Length; i++)
            {
                ModbusResponse response = ReadWithRetries((byte)modbusId, (ushort)firmwareVersionRegisters[i], 1);
                if (response.Response == ModbusResponseType.ExceptionResponse)
                {
                    return TryConnectionStatus.DeviceNotSupported;
                }
                if (response.Response != ModbusResponseType.ReadOK)
                {
                    return notFound;
                }
                versionValues[i] = response.ValuesOut[0];
            }
            LastVersions = new Version[] { VersionFromModbusRegisters(versionValues) };
            FWVersion = LastVersions[0].ToString(3);
            VersionDictionary["firmware"] = FWVersion;

            if (deviceTypeRegister > 0)
            {
                ModbusResponse type = ReadWithRetries((byte)modbusId, (ushort)deviceTypeRegister, 1);
                if (type.Response == ModbusResponseType.ReadOK)
                {
                    VersionDictionary["device_type"] = type.ValuesOut[0].ToString();
                    string typeTag = receiveStrings.FirstOrDefault(r => r.StartsWith("# device_type:", StringComparison.Ordinal));
                    if (typeTag != null && typeTag != "# device_type:" + type.ValuesOut[0])
                    {
                        return TryConnectionStatus.DeviceNotSupported;
                    }
                }
            }
            if (freqAndRangeRegister > 0)
            {
                ModbusResponse freqAndRange = ReadWithRetries((byte)modbusId, (ushort)freqAndRangeRegister, 2);
                if (freqAndRange.Response == ModbusResponseType.ReadOK)
                {
                    MeasurementFrequency = freqAndRange.ValuesOut[0].ToString();
                    DeviceRange = freqAndRange.ValuesOut[1].ToString();
                    Hz10 = freqAndRange.ValuesOut[0] == 10;
                }
            }
            ModbusID = modbusId;
            IsConnected = true;
            return found;
        }

        private ModbusResponse ReadWithRetries(byte modbusId, ushort register, ushort count)
        {
            ModbusResponse response = new ModbusResponse();
            for (int attempt = 0; attempt < 3 && response.Response != ModbusResponseType.ReadOK && response.Response != ModbusResponseType.ExceptionResponse; attempt++)
            {
                response = ModbusReadFunction(modbusId, register, count);
            }
            return response;
        }

        /// <summary>
        /// Starts the RS232 link for the device found: received lines go out through OnDataEnd,
        /// the alive request is sent once and the timer checks the link.
        /// </summary>
        public void SetupConnectionRS232(string aliveRequest, string aliveRespond, string terminator)
        {
            AliveRequest = aliveRequest;
            AliveRespond = aliveRespond;
            Terminator = terminator;
            Connection = ConnectionType.RS232Connection;
            RS232Buffer = "";
            LastRS232DataTime = DateTime.Now;
            RS232LinkStatus = InterfaceStatus.Connected;
            SerialPort.DataReceived -= DataHandler;
            SerialPort.DataReceived += DataHandler;
            // The alive request is the info request too: its reply fills the device's values.
            if (AliveRequest != "")
            {
                LastAliveRequestTime = DateTime.Now;
                SendString(AliveRequest);
            }
            StartTimer();
        }

        /// <summary>
        /// Adds a device to the bus polling: the timer reads its registers every tick.
        /// </summary>
        public void SetupConnectionRS485(int[] requestRegisters, int modbusId)
        {
            Connection = ConnectionType.RS485ModbusConnection;
            lock (PollDevices)
            {
                PollDevices[modbusId] = requestRegisters;
                ModbusFailures[modbusId] = 0;
            }
            StartTimer();
        }

        #endregion

        #region Timer

        /// <summary>
        /// One poll: on Modbus every device's registers are queued and the queue is worked
        /// through; on RS232 the link is checked. A tick that comes while the last one still
        /// runs is skipped.
        /// </summary>
        public void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            if (!Monitor.TryEnter(PollLock))
            {
                return;
            }
            try
            {
                // While the firmware upgrader has the port the poll stays off it.
                if (!SerialPort.IsOpen || UpgraderStatus == UpgradeStatus.UpgraderStarted)
                {
                    return;
                }
                if (Connection == ConnectionType.RS485ModbusConnection)
                {
                    List<KeyValuePair<int, int[]>> devices;
                    lock (PollDevices)
                    {
                        devices = PollDevices.ToList();
                    }
                    foreach (KeyValuePair<int, int[]> device in devices)
                    {
                        QueueModbusPoll(device.Key, device.Value);
                    }
                    ProcessModbusRequests();
                }
                else
                {
                    CheckRS232Link();
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is UnauthorizedAccessException)
            {
                // The port went away (e.g. the USB adapter was pulled).
                Console.WriteLine(ex.Message);
                RaiseStatus(System.IO.Ports.SerialPort.GetPortNames().Contains(COMPort) ? InterfaceStatus.ErrorConnecting : InterfaceStatus.ForceDisconnect, ModbusID);
            }
            finally
            {
                Monitor.Exit(PollLock);
            }
        }

        /// <summary>
        /// After RS232TimeoutSec without data the alive request is sent (at most once per
        /// RS232TimeoutSec); after twice that the link is reported as timed out and after four
        /// times as disconnected.
        /// </summary>
        private void CheckRS232Link()
        {
            // A camera in continuous mode is busy with its snapshots: no alive request goes
            // between them and the quiet time does not count.
            if (CameraStatus == CameraContinuousModeStatus.ContinuousModeActive)
            {
                LastRS232DataTime = DateTime.Now;
                return;
            }
            double idle = (DateTime.Now - LastRS232DataTime).TotalSeconds;
            if (idle >= RS232TimeoutSec && AliveRequest != "" && RS232DataStatus == GotRS232DataStatus.NotSendRequest &&
                (DateTime.Now - LastAliveRequestTime).TotalSeconds >= RS232TimeoutSec)
            {
                LastAliveRequestTime = DateTime.Now;
                SendString(AliveRequest);
            }
            InterfaceStatus status = RS232LinkStatus;
            if (idle >= 4 * RS232TimeoutSec)
            {
                status = InterfaceStatus.Disconnected;
            }
            else if (idle >= 2 * RS232TimeoutSec)
            {
                status = InterfaceStatus.InUseAndTimeout;
            }
            if (status != RS232LinkStatus)
            {
                RS232LinkStatus = status;
                RaiseStatus(status, ModbusID);
            }
        }

        /// <summary>
        /// Counts unanswered polls of a Modbus device and reports when it times out, is lost and
        /// answers again.
        /// </summary>
        private void ModbusDeviceAnswered(int modbusId, bool answered)
        {
            InterfaceStatus? status = null;
            lock (PollDevices)
            {
                if (!ModbusFailures.ContainsKey(modbusId))
                {
                    return;
                }
                int failures = ModbusFailures[modbusId];
                if (answered)
                {
                    if (failures > 0)
                    {
                        status = InterfaceStatus.Connected;
                    }
                    ModbusFailures[modbusId] = 0;
                }
                else
                {
                    failures++;
                    ModbusFailures[modbusId] = failures;
                    if (failures == 1)
                    {
                        status = InterfaceStatus.InUseAndTimeout;
                    }
                    else if (failures == ModbusFailuresToDisconnect)
                    {
                        status = InterfaceStatus.Disconnected;
                    }
                }
            }
            if (status != null)
            {
                RaiseStatus(status.Value, modbusId);
            }
        }

        #endregion

        #region RS232 text

        /// <summary>
        /// Reads what came in, cuts it into lines at the terminator and hands each line on; a
        /// Modbus bus is read by its transactions instead, and the reply to an SDI-12 command or
        /// to a settings write by its sender.
        /// </summary>
        public void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            if (Connection == ConnectionType.RS485ModbusConnection || ReadingOwnReply ||
                (DateTime.Now - SDI12SentTime).TotalMilliseconds < SDI12ReplyWindowMs)
            {
                return;
            }
            string text;
            try
            {
                text = SerialPort.ReadExisting();
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is TimeoutException)
            {
                Console.WriteLine(ex.Message);
                return;
            }
            List<string> lines = SplitRS232Lines(ref RS232Buffer, text, Terminator);
            if (lines.Count == 0)
            {
                return;
            }
            LastRS232DataTime = DateTime.Now;
            if (RS232LinkStatus != InterfaceStatus.Connected)
            {
                RS232LinkStatus = InterfaceStatus.Connected;
                RaiseStatus(InterfaceStatus.Connected, ModbusID);
            }
            foreach (string line in lines)
            {
                ProcessRS232Line(line);
                OnDataEnd?.Invoke(this, new SerialInterfaceNewDataArgs()
                {
                    Connection = ConnectionType.RS232Connection,
                    DataRS232 = line,
                    ModbusID = ModbusID
                });
            }
        }

        /// <summary>
        /// Adds the new text to what is left from before and returns the complete lines, without
        /// empty ones; an unfinished line stays in the buffer.
        /// </summary>
        public static List<string> SplitRS232Lines(ref string buffer, string text, string terminator)
        {
            buffer += text;
            List<string> lines = new List<string>();
            if (string.IsNullOrEmpty(terminator))
            {
                return lines;
            }
            int index;
            while ((index = buffer.IndexOf(terminator, StringComparison.Ordinal)) >= 0)
            {
                string line = buffer.Substring(0, index);
                buffer = buffer.Substring(index + terminator.Length);
                if (line != "")
                {
                    lines.Add(line);
                }
            }
            return lines;
        }

        /// <summary>
        /// Sends one command line: the device acts on a line only at its terminator, so a command
        /// without it (a set string and its value, e.g. "#set_deadzone_min=500") gets it added.
        /// </summary>
        public void SendString(string text)
        {
            if (!string.IsNullOrEmpty(Terminator) && !text.EndsWith(Terminator, StringComparison.Ordinal))
            {
                text += Terminator;
            }
            try
            {
                SerialPort.Write(text);
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is TimeoutException)
            {
                Console.WriteLine(ex.Message);
                RaiseStatus(InterfaceStatus.ErrorConnecting, ModbusID);
            }
        }

        /// <summary>
        /// Sends an SDI-12 adapter command whose reply the caller reads off the port itself: for
        /// SDI12ReplyWindowMs after the send the data handler leaves received text on the port.
        /// </summary>
        public void SDI12SendData(string data)
        {
            SDI12SentTime = DateTime.Now;
            SendString(data);
        }

        /// <summary>
        /// Sends a command whose reply is picked out of the data by searchString; the slot stores
        /// the matching lines until numOfResponses came. GetRS232Response waits for them.
        /// </summary>
        public void SendRS232Command(string command, string searchString, int numOfResponses)
        {
            RS232SearchString = searchString;
            NumOfRS232Responses = numOfResponses;
            RS232Responses.Clear();
            RS232Response = "";
            RS232ResponseStatus = GotRS232ResponseStatus.NotGotResponse;
            RS232DataStatus = GotRS232DataStatus.SendRequest;
            SendString(command);
        }

        /// <summary>
        /// Waits up to timeoutMs for the reply to SendRS232Command and returns what follows the
        /// search string in it (several replies one per line), or "#no_response".
        /// </summary>
        public string GetRS232Response(string searchString, int timeoutMs)
        {
            DateTime deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            while (RS232ResponseStatus != GotRS232ResponseStatus.GotResponse && DateTime.Now < deadline)
            {
                Thread.Sleep(10);
            }
            string result = "#no_response";
            if (RS232ResponseStatus == GotRS232ResponseStatus.GotResponse)
            {
                if (NumOfRS232Responses <= 1)
                {
                    result = GetRS232ReplyValue(RS232Response, searchString);
                }
                else
                {
                    result = string.Join("\r\n", RS232Responses.Select(r => GetRS232ReplyValue(r, searchString)));
                }
            }
            RS232DataStatus = GotRS232DataStatus.NotSendRequest;
            return result;
        }

        /// <summary>
        /// The part of a reply line after the search string without the spaces around it, e.g.
        /// "OK" from "#move_zoom:OK" and "ERROR" from "#get_script: ERROR".
        /// </summary>
        public static string GetRS232ReplyValue(string line, string searchString)
        {
            int index = line.IndexOf(searchString, StringComparison.Ordinal);
            if (index < 0)
            {
                return line.Trim();
            }
            return line.Substring(index + searchString.Length).Trim();
        }

        /// <summary>
        /// The text between a start tag and the end tag after it, e.g. "ABC123" from
        /// "# serial_number:ABC123\r\n" with tags "serial_number:", "\r\n"; "" when absent.
        /// </summary>
        public static string GetTaggedValue(string reply, string[] tags)
        {
            if (tags.Length < 2 || tags[0] == "")
            {
                return "";
            }
            int start = reply.IndexOf(tags[0], StringComparison.Ordinal);
            if (start < 0)
            {
                return "";
            }
            start += tags[0].Length;
            int end = reply.IndexOf(tags[1], start, StringComparison.Ordinal);
            if (end < 0)
            {
                end = reply.Length;
            }
            return reply.Substring(start, end - start).Trim();
        }

        /// <summary>
        /// Versions from the info reply, one per start/end tag pair; an empty start tag means the
        /// value follows the previous one. Parts that are no version are left out, and a version
        /// always has three parts (2.3 becomes 2.3.0).
        /// </summary>
        public static Version[] ParseVersions(string reply, string[] tags)
        {
            List<Version> versions = new List<Version>();
            int position = 0;
            for (int i = 0; i + 1 < tags.Length; i += 2)
            {
                int start;
                if (tags[i] == "")
                {
                    start = position;
                }
                else
                {
                    start = reply.IndexOf(tags[i], StringComparison.Ordinal);
                    if (start < 0)
                    {
                        continue;
                    }
                    start += tags[i].Length;
                }
                if (start >= reply.Length)
                {
                    break;
                }
                int end = reply.IndexOf(tags[i + 1], start, StringComparison.Ordinal);
                if (end < 0)
                {
                    end = reply.Length;
                }
                position = end + tags[i + 1].Length;
                Match match = Regex.Match(reply.Substring(start, end - start).Trim(), @"^v?(\d+)\.(\d+)(?:\.(\d+))?");
                if (match.Success)
                {
                    int build = match.Groups[3].Success ? Convert.ToInt32(match.Groups[3].Value) : 0;
                    versions.Add(new Version(Convert.ToInt32(match.Groups[1].Value), Convert.ToInt32(match.Groups[2].Value), build));
                }
            }
            return versions.ToArray();
        }

        /// <summary>
        /// A version read from Modbus: one register holds its digits (237 is 2.3.7), several
        /// registers hold major, minor and build in turn.
        /// </summary>
        public static Version VersionFromModbusRegisters(ushort[] values)
        {
            if (values.Length == 1)
            {
                return new Version(values[0] / 100, values[0] / 10 % 10, values[0] % 10);
            }
            return new Version(values[0], values[1], values.Length > 2 ? values[2] : 0);
        }

        #endregion
    }
}
