/*
 * Describes one snow detection radar model to the host application and registers everything it can
 * read or set on a MyDevice instance. The short getters give fixed identity data: the name, the
 * description, the baud rate lists, register numbers, and the request, reply and tag strings used
 * when talking to the instrument as plain text. SetMyDevice does the real work. It stores a number
 * built from the first version, and it picks a text-command setup for RS-232 or a register setup
 * for Modbus. It then adds measurement, information and setting properties. It also wires the
 * measurement values into two NMEA sentences. Several properties are added only on one link, so
 * the property set differs between RS-232 and Modbus sessions.
 */
using System;
using System.Collections.Generic;

namespace TalveVio
{
    /// <summary>
    /// Holds no state of its own. Every member returns constant data or fills in the device object
    /// it is given, so one instance can serve any number of connections.
    /// </summary>
    public class LX80S : RalsatraDevice
    {
        /// <summary>
        /// Returns the fixed model label, which SetMyDevice passes to SetInfo as the device's
        /// display name.
        /// </summary>
        public string GetName()
        {
            return "LX-80S";
        }
        /// <summary>
        /// Returns the fixed description, which SetMyDevice passes to SetInfo next to the name.
        /// </summary>
        public string GetDescription()
        {
            return "Snow Detection Radar";
        }
        /// <summary>
        /// RS-232 rates in the order they are tried. 115200 comes first, which matches the default
        /// rate given in the RS-232 baud rate property text. RS232ConnectionType in SetMyDevice
        /// receives this same array.
        /// </summary>
        public int[] GetRS232Baudrate() { return new int[] { 115200, 9600, 19200, 38400, 57600 }; }
        /// <summary>
        /// RS-485 rates in ascending order. This list is not reordered by
        /// MostLikelyRS232BaudRateFirst, which only works on the RS-232 list.
        /// </summary>
        public int[] GetRS485Baudrate() { return new int[] { 1200, 9600, 19200, 38400, 57600, 115200 }; }
        /// <summary>
        /// Returns the RS-232 rate list with the given rate moved to the front and the rest kept in
        /// their original order. The result always has as many entries as the RS-232 list. For
        /// example, 19200 gives {19200, 115200, 9600, 38400, 57600}.
        /// </summary>
        public int[] MostLikelyRS232BaudRateFirst(int baudrate)
        {
            // Fetches a fresh array on each call, so the default list is never changed by the
            // reordering.
            var rs232 = GetRS232Baudrate();
            // The result is sized to the RS-232 list, not to the list plus one. The caller's rate
            // then takes a slot that would otherwise hold one of the defaults.
            int[] baudrates = new int[rs232.Length];
            // The caller's rate is placed first even if it is not one of the supported rates. No
            // check is made that it is in the list.
            baudrates[0] = baudrate;
            int index = 1;
            // Copies every other rate in list order, skipping entries equal to the caller's rate,
            // so a listed rate never appears twice.
            for (int i = 0; i < rs232.Length; i++)
            {
                // The index guard matters when the rate is not in the list. For 4800, all five
                // defaults pass the first test but only four slots remain, so the loop yields
                // {4800, 115200, 9600, 19200, 38400} and 57600 is dropped.
                if (rs232[i] != baudrate && index < baudrates.Length)
                {
                    baudrates[index] = rs232[i];
                    index++;
                }
            }
            // When the rate is in the list, exactly one entry is skipped, so every slot is filled
            // and the result holds each supported rate once.
            return baudrates;
        }
        /// <summary>
        /// Register 23 is the same number the Firmware version property passes as its read register
        /// in SetMyDevice.
        /// </summary>
        public int[] GetRequestModbusFirmwareVersionRegister() { return new int[] { 23 }; }
        /// <summary>
        /// This model has no flow, coordinate, level, K-factor or profiler registers. These getters
        /// return empty arrays rather than null, so callers can loop over them without a null
        /// check.
        /// </summary>
        public int[] GetFlowParamsRegisters() { return new int[] { }; }
        public int[] GetXCoordinatesRegisters() { return new int[] { }; }
        public int[] GetYCoordinatesRegisters() { return new int[] { }; }
        public int[] GetLevelRegisters() { return new int[] { }; }
        public int[] GetKFactorRegisters() { return new int[] { }; }
        public int[] GetDynamicFlowProfilerStatusRegisters() { return new int[] { }; }
        public int[] GetDynamicFlowProfilerIncomingRegisters() { return new int[] { }; }
        public int[] GetDynamicFlowProfilerOutgoingRegisters() { return new int[] { }; }
        public int GetFreqAndRangeRegister() { return 7; }
        /// <summary>
        /// Register 9 matches the number used by the Device type property added in SetMyDevice.
        /// Keep the two in step if either changes.
        /// </summary>
        public int GetDeviceTypeRegister() { return 9; }
        /// <summary>
        /// This request text is identical to the local request string in SetMyDevice, which is
        /// passed to the RS-232 connection and to most properties. Change both together.
        /// </summary>
        public string[] GetRequestStrings() { return new string[] { "\r\n#get_info\r\n" }; }
        /// <summary>
        /// Texts looked for in the reply to the request above. "firmware" is also the reply marker
        /// given to RS232ConnectionType in SetMyDevice.
        /// </summary>
        public string[] GetReceiveStrings() { return new string[] { "# device_type:995", "firmware" }; }
        /// <summary>
        /// Each tag array starts with the label that precedes a value in the text reply, followed
        /// by the line break that ends it. The firmware array carries a second pair after these
        /// two.
        /// </summary>
        public string[] GetFirmwareVersionTags() { return new string[] { "firmware:", "\r\n", "", "\r\n" }; }
        /// <summary>
        /// The labels here and in the next two getters correspond to the Serial number, Measurement
        /// frequency and Device range properties that SetMyDevice adds only for RS-232.
        /// </summary>
        public string[] GetSerialNumberTags() { return new string[] { "serial_number:", "\r\n" }; }
        public string[] GetMeasurementFrequencyTags() { return new string[] { "measurement_frequency:", "\r\n" }; }
        public string[] GetRangeTags() { return new string[] { "level_range:", "\r\n" }; }
        /// <summary>
        /// Configures the passed device in place. It fills in the version, connection setup and
        /// identity, then adds every property, in that order. versions must hold at least one
        /// element, or versions[0] throws. Any connection type other than RS232 is treated as
        /// Modbus over RS-485. modbusID is used only on that Modbus path.
        /// </summary>
        public void SetMyDevice(ref MyDevice device, Version[] versions, App_SerialInterface.ConnectionType connectionType, bool second420, string specialType, bool hz10, int modbusID = 1)
        {
            // The same text as GetRequestStrings. It is passed both to the RS-232 connection setup
            // and as the request argument of almost every property below.
            string request = "\r\n#get_info\r\n";
            string connection = "";
            bool RS232 = false;
            bool RS485 = false;

            // Only the first version entry is used. Later entries in versions are ignored.
            Version Version0 = versions[0];
            // Joins the major, minor and build numbers as text and parses the result. Version
            // 1.2.3 becomes "123", which gives 123, and 1.12.0 gives 1120. Build must be present:
            // a Version built from only major and minor reports Build as -1, giving text such as
            // "12-1", which Convert.ToInt32 rejects with a FormatException.
            int version = Convert.ToInt32(Version0.Major.ToString() + Version0.Minor.ToString() + Version0.Build.ToString());
            device.Version = version;

            // The RS232 and RS485 flags set in this branch decide, for each property below, which
            // link it is offered on. Exactly one of them ends up true.
            if (connectionType == App_SerialInterface.ConnectionType.RS232)
            {
                // Uses the full RS-232 rate list rather than a reordered one, together with the
                // request text, the "firmware" reply marker and a line break as terminator.
                var connectionSettings = new RS232ConnectionType(5, GetRS232Baudrate(), request, "firmware", "\r\n");
                device.SetupConnection(connectionSettings);
                connection = "RS 232";
                RS232 = true;
            }
            else
            {
                // For Modbus, the setup takes the slave ID and a fixed list of register numbers.
                // The list includes the registers named by the properties below, for example 0, 1,
                // 25, 26, 31 and 32 for measurements, 20 to 22 for the serial number parts, and 40
                // to 42 for deviation and tilt. A register added to a property may also need to be
                // added here.
                var connectionSettings = new RS485ConnectionType(5, modbusID, new int[] { 0, 1, 2, 3, 4, 5, 6, 9, 10, 11, 12, 13, 14, 15, 16, 17, 20, 21, 22, 23, 25, 26, 27, 29, 30, 31, 32, 33, 35, 36, 39, 40, 41, 42, 43, 44, 45, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61 });
                device.SetupConnection(connectionSettings);
                connection = "Modbus";
                RS485 = true;
            }
            // The connection label is "RS 232" or "Modbus", as set in the branch above. The name
            // and description come from this class's own getters.
            device.SetInfo(GetDescription(), GetName(), connection);
            // The device is marked identified before any property is added, so the flag does not
            // depend on the properties below succeeding.
            device.DeviceIdentified = true;

            //Data and measurement
            double level_avg1 = device.AddProperty<double, List<double>>("Average level", "# average_level", "Average relative detected level", new List<double> { -30000, 30000 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", RS232, "", false, 32, RS485, 0, false);
            // Each measurement's value returned by AddProperty is kept in a local because the NMEA
            // setup after the tilt angles refers to these variables. The numbers 32, 31, 26, 25, 1
            // and 0 passed beside the RS485 flag appear in the Modbus register list above. The
            // two-element lists give a lower and upper value, such as -30000 to 30000.
            double level_now1 = device.AddProperty<double, List<double>>("Current level", "# current_level", "Current relative detected level", new List<double> { -30000, 30000 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", RS232, "", false, 31, RS485, 0, false);
            double snr1 = device.AddProperty<double, List<double>>("SNR", "# snr", "Measurement SNR in dBm", new List<double> { -20000, 20000 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", RS232, "", false, 26, RS485, 0, false);
            // Temperature has a narrower range of -100 to 255 than the distance and level values.
            // Like the others it uses MergedBoundry.
            double temp1 = device.AddProperty<double, List<double>>("Device temperature", "# device_temp", "Device temeprature in °C", new List<double> { -100, 255 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", RS232, "", false, 25, RS485, 0, false);
            double distance_avg1 = device.AddProperty<double, List<double>>("Average distance", "# average_distance", "Average distance from sensor to snow", new List<double> { -30000, 30000 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", RS232, "", false, 1, RS485, 0, false);
            // Current distance uses NoBoundry while its average counterpart uses MergedBoundry,
            // even though both pass the same -30000 to 30000 list.
            double distance_now1 = device.AddProperty<double, List<double>>("Current distance", "# current_distance", "Current distance from sensor to snow", new List<double> { -30000, 30000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", RS232, "", false, 0, RS485, 0, false);

            //Additional measurement
            double std_dev = 0;
            // These start at 0 and are overwritten by the AddProperty results just below. They
            // must be assigned before the NMEA setup reads them.
            double x_tilt_angle = 0;
            double y_tilt_angle = 0;

            // Standard deviation passes false where the other measurements pass RS485, so it is
            // marked only for the RS-232 side. Register 40 is still given, and it is also in the
            // Modbus register list.
            std_dev = device.AddProperty<double, List<double>>("Standard deviation", "# std_dev", "Standard deviation", new List<double> { -200000, 200000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", RS232, "", false, 40, false, 0, false);
            x_tilt_angle = device.AddProperty<double, List<double>>("X tilt angle", "# x_tilt_angle", "Angle of radar in x direction.", new List<double> { -360, 360 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", RS232, "", false, 41, RS485, 0, false);
            // After this line, the NMEA interface is given two sentence headers. "$LVX" carries
            // current distance, average distance, temperature, current level, average level, SNR
            // and standard deviation, in that order. "$ANG" carries the X and Y tilt angles.
            // Reordering those lists changes the field order of each sentence.
            y_tilt_angle = device.AddProperty<double, List<double>>("Y tilt angle", "# y_tilt_angle", "Angle of radar in y direction.", new List<double> { -360, 360 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", RS232, "", false, 42, RS485, 0, false);

            //NMEA interface
            device.Interfaces.NMEA.SetUp(new List<string> { "$LVX", "$ANG" }, new List<List<double>> { new List<double> { distance_now1, distance_avg1, temp1, level_now1, level_avg1, snr1, std_dev }, new List<double> { x_tilt_angle, y_tilt_angle } });

            //Information and settings
            if (RS232)
            {
                // Information block for RS-232 only. These values are text read from the reply to
                // the request string, and only Serial number gets a set command. Firmware version
                // also passes register 23, but with RS485 false in this branch.
                device.AddProperty<string, string>("Firmware version", "# firmware", "The current firmware version on the instrument.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, RS232, "", false, 23, RS485, 0, false);
                // The only information property with a write command, "#set_serial_number=". The
                // flag after it is false, and no register is given.
                device.AddProperty<string, string>("Serial number", "# serial_number", "This is the unique serial number of the device, which is made up of up to six printable characters. Use this serial number when reporting any problems back to the manufacturer.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_serial_number=", false, 0, false, 0, false);
                device.AddProperty<string, string>("Device range", "# level_range", "Device range", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, RS232, "", false, 0, false, 0, false);
                device.AddProperty<string, string>("Measurement frequency", "# measurement_frequency", "Measurement frequency", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, RS232, "", false, 0, false, 0, false);
            }
            else
            {
                // Over Modbus the serial number is read as three integer properties from registers
                // 20, 21 and 22. RS232 is passed as false, and none has a set command. The empty
                // lists mean no range is given, matching NoBoundry.
                device.AddProperty<int, List<int>>("Serial number", "# serial_number", "This is the unique serial number of the device, which is made up of up to six printable characters. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 20, RS485, 0, false);
                device.AddProperty<int, List<int>>("Serial number1", "# serial_number1", "This is the unique serial number of the device, which is made up of up to six printable characters. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 21, RS485, 0, false);
                device.AddProperty<int, List<int>>("Serial number2", "# serial_number2", "This is the unique serial number of the device, which is made up of up to six printable characters. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 22, RS485, 0, false);
            }
            // From here, settings are usually offered on both links. There is a text set command
            // and a true RS232 flag for RS-232, and a register number (here 30) used twice with
            // the RS485 flag for Modbus. Only one of the two flags is true in any session.
            device.AddProperty<string, CustomEnumClass>("Level unit", "# unit_type", "The measurement unit used to report the measured level value. The default measurement unit is millimetres. When changing the measurement unit, make sure that other parameters which depend on the measurement unit (such as active zone parameters) are also changed to the new unit.", new CustomEnumClass<LX_levelUnitEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_unit=", RS232, 30, RS485, 30, RS485);
            // The RS-232 rate setting uses register 2 on Modbus and "#set_baud_rate=" on RS-232.
            // Its choices come from LX_RS232BaudRateEnum, not from GetRS232Baudrate.
            device.AddProperty<string, CustomEnumClass>("RS-232 baud rate", "# baud_rate", "Configures the baud rate (bits per second) for serial communication on RS-232 data line. This setting controls how many bits are sent on the communication line in one second. The available values are standardized. Using higher baud rates over longer lines may introduce errors in transferred data. The default instrument RS-232 baud rate is 115200 bps.", new CustomEnumClass<LX_RS232BaudRateEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_baud_rate=", RS232, 2, RS485, 2, RS485);
            // Changes the RS-485 rate through the "#set_modbus_baud_rate=" command on RS-232 or
            // register 4 on Modbus.
            device.AddProperty<string, CustomEnumClass>("RS-485 baud rate", "# rs485_baud_rate", "Configures the baud rate (bits per second) for serial communication on RS-485 data line. This setting controls how many bits are sent on the communication line in one second. The available values are standardized. Using higher baud rates over longer lines may introduce errors in transferred data. The default instrument RS-485 baud rate is 9600 bps.", new CustomEnumClass<LX_RS485BaudRateEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_modbus_baud_rate=", RS232, 4, RS485, 4, RS485);
            // The ID is limited to 1 to 247 with MergedBoundry. It uses register 3 on Modbus and
            // "#set_modbus_id=" on RS-232.
            device.AddProperty<int, List<int>>("Modbus ID", "# modbus_id", "Configures the device (slave) ID to be used for Modbus RTU protocol. Modbus RTU uses request/response format and allows multiple instruments to be connected on the same bus. When a remote master transmits the request message, it will use the device ID as a device address. All instruments will receive the request, but only the instrument with a matching device ID will answer to the received request.", new List<int> { 1, 247 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_modbus_id=", RS232, 3, RS485, 3, RS485);
            // A read-only status value from 0 to 255 with an empty description and no set command.
            // It passes 29 with RS485 and 41 with false.
            device.AddProperty<int, List<int>>("IWR status", "# iwr_status", "", new List<int> { 0, 255 }, BoundriesList.MergedBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, RS232, "", false, 29, RS485, 41, false);
            if (RS232)
            {
                // On RS-232, parity and stop bits are separate settings with their own set
                // commands. Both pass false and register 0 for the Modbus side.
                device.AddProperty<string, CustomEnumClass>("Modbus parity", "# rs485_parity", "Parity is used in serial communication for basic error detection. When parity is set to 'None', no parity is used, and no error detection is possible on bit level. When parity is set to 'Odd parity', an additional bit is added to the communication that will be set to 1 when there is an odd number of bits with value 1 in the 8-bit payload byte. Similarly, when parity is set to 'Even parity', an additional bit is added to the communication that will be set to 1 when there is an even number of bits with value 1 in the 8-bit payload byte. Generally, all bytes on the receiver side where the parity bit is not matching the message will be discarded. Default setting on most devices that use Modbus is even parity.", new CustomEnumClass<ModbusParityEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_modbus_parity=", RS232, 0, false, 0, false);
                device.AddProperty<string, CustomEnumClass>("Modbus stop bits", "# rs485_stopbits", "Stop bits are added to the end of each data byte transferred over serial communication, to allow pause between two bytes. One or two bits may be used. The default setting on most Modbus RTU devices is one stop bit, but some data loggers may require that the instrument is configured to use two stop bits.", new CustomEnumClass<ModbusStopbitsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_modbus_stopbits=", RS232, 0, false, 0, false);
            }
            else
            {
                // On Modbus, parity and stop bits are one combined enum at register 5. Its key is
                // empty and it has no RS-232 command, and its description joins both RS-232 texts.
                device.AddProperty<string, CustomEnumClass>("Modbus settings", "", "Parity is used in serial communication for basic error detection. When parity is set to 'None', no parity is used, and no error detection is possible on bit level. When parity is set to 'Odd parity', an additional bit is added to the communication that will be set to 1 when there is an odd number of bits with value 1 in the 8-bit payload byte. Similarly, when parity is set to 'Even parity', an additional bit is added to the communication that will be set to 1 when there is an even number of bits with value 1 in the 8-bit payload byte. Generally, all bytes on the receiver side where the parity bit is not matching the message will be discarded. Default setting on most devices that use Modbus is even parity.\n\nStop bits are added to the end of each data byte transferred over serial communication, to allow pause between two bytes. One or two bits may be used. The default setting on most Modbus RTU devices is one stop bit, but some data loggers may require that the instrument is configured to use two stop bits.", new CustomEnumClass<ModbusParityAndStopbitsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, false, "", false, 5, RS485, 5, RS485);
            }
            // The allowed ID range passed here is 0 to 61, applied with MergedBoundry. It uses
            // register 6 or "#set_sdi_id=".
            device.AddProperty<int, List<int>>("SDI-12 ID", "# sdi12_id", "Configures the SDI-12 device ID to be used on SDI-12 interface. In SDI-12 request/response protocol, this ID will be used to define the instrument address, and the instrument will respond only to requests with a matching ID.", new List<int> { 0, 61 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_sdi_id=", RS232, 6, RS485, 6, RS485);
            device.AddProperty<string, CustomEnumClass>("Filter type", "# filter_type", "Changing the type of filter used for smoothing measured data. For most applications, it is recommended to use moving average filter or standard deviation filter.\n\nNo filter - No filtering is used and raw measurements are reported.\n\nMoving average - The moving average filter calculates the average value of a number of raw measurements. The length for the moving average filter is configured separately through the 'Filter length' parameter.\n\nMedian - The median filter finds the median value from a number of raw measurements. The length for the median filter is configured separately through the 'Filter length' parameter.\n\nStandard deviation - This type of filter is similar to the moving average filter. It takes a number of raw measurements (as defined by the 'Filter length' parameter), then removes 20% of outliers, and calculates the average of the remaining 80% of values. This type of filter gives best results.", new CustomEnumClass<FilterTypeEnum233_640>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_filter_type=", RS232, 27, RS485, 27, RS485);
            // The text's example of 50 readings at 10 per second gives 5 seconds. Values are kept
            // within 1 to 300 by MergedBoundry.
            device.AddProperty<int, List<int>>("Filter length", "# averaging_frame_number", "The length of the averaging filter, in number of readings, to smooth the measured values. The instrument performs 10 readings per second, so a filter length value of 50 will result in 5 second integration time. When using longer filter lengths, more measured values are used for filtering, and the resulting data will be smoother. However, when the snow level changes, it will take more time for the new measurement to be reported. Typically, this parameter should be set to a value between 10 and 50.", new List<int> { 1, 300 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_frame_number=", RS232, 10, RS485, 10, RS485);
            // Register 9 here matches GetDeviceTypeRegister. It is read-only, with no set command,
            // and the empty list means no range.
            device.AddProperty<int, List<int>>("Device type", "# device_type", "Device type", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, RS232, "", RS232, 9, RS485, 0, false);
            // Min and max both allow 0 to 15000 but use NoBoundry, and they are shown in the
            // configured level unit. No check ties min to be below max.
            device.AddProperty<double, List<double>>("Active zone min.", "# deadzone_min", "This parameter limits the operational range of the instrument. The instrument will detect snow level only within the range set by the 'Active zone min.' and 'Active zone max.' parameters. This parameter is the best way to filter unwanted radar reflections from other structures and objects that are present on the monitoring site, that could cause false instrument readings. It is strongly recommended to set the 'Active zone min.' value to the minimum possible distance between the snow and the instrument at the specific monitoring site.", new List<double> { 0, 15000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, RS232, "#set_deadzone_min=", RS232, 12, RS485, 12, RS485);
            device.AddProperty<double, List<double>>("Active zone max.", "# deadzone_max", "This parameter limits the operational range of the instrument. The instrument will detect snow level only within the range set by the 'Active zone min.' and 'Active zone max.' parameters. This parameter is the best way to filter unwanted radar reflections from other structures and objects that are present on the monitoring site, that could cause false instrument readings. It is strongly recommended to set the 'Active zone max.' value to the maximum possible distance between the snow and the instrument at the specific monitoring site. Typically, this is the distance between the instrument and the ground.", new List<double> { 0, 15000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, RS232, "#set_deadzone_max=", RS232, 13, RS485, 13, RS485);
            // The analogue output range uses registers 14 and 15 and is shown in the level unit.
            // Both ends accept 0 to 30000.
            device.AddProperty<double, List<double>>("4-20 mA min.", "# analog_output_min", "To configure the 4-20 mA output range, the minimum measured value which will correspond to 4 mA analog output needs to be set. The value is set in the currently configured measurement unit.\n\nExample: if values measured by the instrument are expected to be within the range of 700 mm up to 5000 mm, it is recommended to configure the minimum value to slightly below 700 mm (for example 500 mm). Alternatively, if the resolution is not critical, then the minimum value for 4-20 mA output can be left to the instrument minimum of 0 mm.", new List<double> { 0, 30000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.LevelUnitDisplayed, request, RS232, "#set_analog_min=", RS232, 14, RS485, 14, RS485);
            device.AddProperty<double, List<double>>("4-20 mA max.", "# analog_output_max", "To configure the 4-20 mA output range, the maximum measured value which will correspond to 20 mA analog output needs to be set. The value is set in the currently configured measurement unit.\n\nExample: if values measured by the instrument are expected to be within the range of 700 mm up to 5000 mm, it is recommended to configure the maximum value to slightly above 5000 mm (for example 6000 mm). Alternatively, if the resolution is not critical, then the maximum value for 4-20 mA output can be left to the instrument maximum.", new List<double> { 0, 30000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.LevelUnitDisplayed, request, RS232, "#set_analog_max=", RS232, 15, RS485, 15, RS485);
            // The text's example: mounted 5 m above gauge-zero with 4 m measured distance, the
            // reported level is 5 minus 4, which is 1 m.
            device.AddProperty<double, List<double>>("Sensor height", "# sensor_height", "The height of the instrument needs to be set above the snow zero-level (gauge-zero). The instrument will output relative measurement of the actual snow level based on its height above the snow zero-level.\n\nExample: if the instrument is mounted exactly 5 metres above the gauge-zero level, then this parameter should be set to 5 metres. Then, if the instrument measures that the distance between the instrument and the snow is 4 metres, it will report that the snow level is 1 metre, because the snow is 1 metre above the gauge-zero level.", new List<double> { 0, 30000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, RS232, "#set_sensor_height=", RS232, 33, RS485, 33, RS485);
            // Unlike the settings above, it is read on neither link: register 0 with false. It is
            // written with "#set_staff_gauge=" on RS-232 or register 34 on Modbus, and it is
            // marked NotASetting.
            device.AddProperty<double, List<double>>("Staff gauge", "# staff_gauge", "Setting the sensor height relative to the measurement is done using staff gauge. The sensor will output relative measurements of the actual snow depth based on its height above the ground.", new List<double> { 0, 200000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.NotASetting, UnitDisplayed.LevelUnitDisplayed, request, RS232, "#set_staff_gauge=", RS232, 0, false, 34, RS485);
            // Per its own text, choosing SDI-12 mode puts the device to sleep. Modbus and RS-232
            // access is then lost until a power cycle and a connection within one minute.
            device.AddProperty<string, CustomEnumClass>("Power management", "# sdi_sleep", "Switching the device between continuous scanning mode and SDI-12 mode.\n\nIn continuous scanning mode the device constantly performs measurements, which are transmitted over RS-232 interface and made available over Modbus and SDI-12 interfaces. The device is always available over RS-232 and Modbus interfaces.\n\nIn SDI-12 mode, the device remains in sleep mode until SDI-12 Measure (aM!) command is received. While in sleep mode, the device will not be able to connect to Modbus or RS-232 interface. For the reconfiguration of the device which is set to operate in SDI-12 mode, it's necessary to power-cycle the device, and then use this application to connect to the device within 1 minute after power-up. If there is no attempt to connect to the device over RS-232 within one minute, the device will automatically go back to the sleep mode. While the device is in sleep mode, it consumes only 0,03 W.", new CustomEnumClass<LX_PowerManagementEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_sdi_sleep=", RS232, 35, RS485, 35, RS485);
            // Switches the device between operating and standby mode, using register 36 or
            // "#set_power_save=".
            device.AddProperty<string, CustomEnumClass>("Operation mode", "# power_save", "Switching the device from operating mode to standby mode and back. While the device is in standby mode, it will communicate through communication interfaces, but no measurements will be made. In operating mode, the device continuously performs measurements. In standby mode, the power consumption is reduced by 50%.", new CustomEnumClass<LX_OperationModeEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_power_save=", RS232, 36, RS485, 36, RS485);
            device.AddProperty<string, CustomEnumClass>("Peak detector type", "# peak_detector", "Configuring the type of algorithm which is used to detect the peaks in the radar echo curve. The default setting should be 'Maximum peak'. In specific cases, such as when the snow level needs to be measured, but there is a lot of vegetation protruding from the snow, 'Last peak' detector type should be used.", new CustomEnumClass<PeakDetectionEnum241>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, RS232, "#set_peak_detector=", RS232, 39, RS485, 39, RS485);
            // The RS-232 command here is "#force_calibration=", without the "set_" prefix used by
            // the other settings. It uses register 45 on Modbus.
            device.AddProperty<string, CustomEnumClass>("Continuous calibration", "# force_calibration", "The radar level sensor needs to be periodically recalibrated. Under normal operation, the radar recalibrates itself every time after it is powered-up, and every minute while it is operating. If force continuous calibration is turned on, the radar will recalibrate itself every second. Under normal conditions, it is not required to force continuous calibration but if the radar measurements are not accurate turning on continuous calibration will improve the radar accuracy. When continuous calibration is turned on, the radar power consumption will increase by approximately 20%.", new CustomEnumClass<LX_ForceCalibrationEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, RS232, "#force_calibration=", RS232, 45, RS485, 45, RS485);
        }
    }
}
