/*
 * Describes one radar model that measures surface velocity and water level, and turns them into
 * discharge. Most of the class are getters that return fixed data: baud rate lists, blocks of
 * Modbus registers for the flow parameters, the profile points, the level and k-factor table and
 * the profiler results, and the markers used to find values in an RS-232 get_info reply.
 * SetMyDevice is the main path. It turns the first reported version into a number, sets up either
 * an RS-232 or a Modbus connection, labels the device and then registers each measurement and
 * setting. Each entry gets either its RS-232 name and set command or its Modbus registers,
 * depending on the link. Register numbers in the getters, such as 21 and 9, are the same ones
 * given to properties there, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TalveVio.App_SerialInterface;

namespace TalveVio
{
    /// <summary>
    /// The level and flow radar: the velocity radar with a level radar, the channel profile that
    /// turns level and velocity into discharge, and the dynamic flow profiler. Values come as in
    /// RSSW: "# name:value" over RS-232, one register each over Modbus.
    /// </summary>
    public class RSSWL : RalsatraDevice
    {
        /// <summary>
        /// Returns a fixed model name, which SetMyDevice passes to device.SetInfo together with the
        /// description and the link label.
        /// </summary>
        public string GetName()
        {
            return "RSS-2-300 WL";
        }

        /// <summary>
        /// Fixed text, passed to SetInfo as the first argument in SetMyDevice.
        /// </summary>
        public string GetDescription()
        {
            return "Level and Flow Radar";
        }

        public int[] GetRS232Baudrate()
        {
            // A new array is built on every call, so a caller that reorders or edits the result
            // does not change what later calls return. 115200 comes first and the other rates
            // follow in ascending order. The order matters because MostLikelyRS232BaudRateFirst
            // and the RS-232 connection in SetMyDevice both take this list.
            int[] baudrates =
            {
                115200,
                9600,
                19200,
                38400,
                57600
            };
            return baudrates;
        }

        public int[] GetRS485Baudrate()
        {
            // Unlike the RS-232 list, this one ascends strictly from 9600, with 115200 last; both
            // lists hold the same five rates in a different order.
            int[] baudrates =
            {
                9600,
                19200,
                38400,
                57600,
                115200
            };
            return baudrates;
        }

        /// <summary>
        /// The given rate first, then the other RS-232 rates in list order. The given rate has to
        /// be one of the listed rates.
        /// </summary>
        public int[] MostLikelyRS232BaudRateFirst(int baudrate)
        {
            // Under the rule above, 38400 gives 38400, 115200, 9600, 19200, 57600. Any change to
            // the order in GetRS232Baudrate changes this result too.
            return RalsatraDeviceBaudRates.MostLikelyFirst(GetRS232Baudrate(), baudrate);
        }

        public int[] GetRequestModbusFirmwareVersionRegister()
        {
            // Register 21 is the same register the Firmware version property reads over Modbus in
            // SetMyDevice, and it is in the polled list there. If one moves, the other must move
            // with it.
            return new int[] { 21 };
        }

        /// <summary>
        /// The flow parameter block: shape number, point count, level/k-factor pair count, x and
        /// y offset, then up to seven shape parameters.
        /// </summary>
        public int[] GetFlowParamsRegisters()
        {
            // Twelve consecutive registers: the five named values take 2048 to 2052 and the seven
            // shape parameters take 2053 to 2059. The block ends before the profiler level
            // register 2144 named further down.
            return new int[] { 2048, 2049, 2050, 2051, 2052, 2053, 2054, 2055, 2056, 2057, 2058, 2059 };
        }

        /// <summary>
        /// Returns 2200 to 2327. The Y block starts at 2328, right after the last X register, so a
        /// larger count here would overlap it unless every later start moves as well.
        /// </summary>
        public int[] GetXCoordinatesRegisters()
        {
            // Up to 128 profile points (a CSV import may bring that many), after the profiler block.
            return Enumerable.Range(2200, 128).ToArray();
        }

        public int[] GetYCoordinatesRegisters()
        {
            // 2328 is 2200 + 128; this block runs to 2455, and the level table starts at 2456
            // directly after it.
            return Enumerable.Range(2328, 128).ToArray();
        }

        /// <summary>
        /// Returns 2456 to 3455. The k-factor block that follows starts at 3456, exactly 1000
        /// later, so both tables have room for the same number of entries.
        /// </summary>
        public int[] GetLevelRegisters()
        {
            // Up to 1000 level and k-factor pairs, as many as the profile page can make: the
            // estimation gives up to one per y axis step (at most 1000), Expand up to 100. The flow
            // profiler needs at least 15.
            return Enumerable.Range(2456, 1000).ToArray();
        }

        public int[] GetKFactorRegisters()
        {
            // Runs 3456 to 4455, the highest register this class names. Level i at 2456 + i lies
            // exactly 1000 registers below k-factor i at 3456 + i: for example, level 0 is at 2456
            // and its k-factor at 3456.
            return Enumerable.Range(3456, 1000).ToArray();
        }

        /// <summary>
        /// The profiler's answers to a level written to register 2144: nine status values, then
        /// five for incoming and five for outgoing flow.
        /// </summary>
        public int[] GetDynamicFlowProfilerStatusRegisters()
        {
            // Nine registers, 2145 to 2153, directly after the level register 2144; the incoming
            // block follows at 2154 with no gap.
            return new int[] { 2145, 2146, 2147, 2148, 2149, 2150, 2151, 2152, 2153 };
        }

        public int[] GetDynamicFlowProfilerIncomingRegisters()
        {
            // Five registers, 2154 to 2158; the outgoing block starts at 2159, right after them.
            return new int[] { 2154, 2155, 2156, 2157, 2158 };
        }

        public int[] GetDynamicFlowProfilerOutgoingRegisters()
        {
            // Five registers, 2159 to 2163, ending the profiler block; the X coordinates start
            // later, at 2200.
            return new int[] { 2159, 2160, 2161, 2162, 2163 };
        }

        public int GetFreqAndRangeRegister()
        {
            return 7;
        }

        public int GetDeviceTypeRegister()
        {
            // Register 9 is also the Modbus get register of the Device type property in
            // SetMyDevice.
            return 9;
        }

        public string[] GetRequestStrings()
        {
            // Same text as the request string SetMyDevice builds for the RS-232 connection and its
            // properties, so both must stay identical.
            return new string[] { "\r\n#get_info\r\n" };
        }

        /// <summary>
        /// '# lvl_sensor_height' is the RS-232 name of the Sensor height property registered in
        /// SetMyDevice, and 'firmware' is also the reply marker given to the RS-232 connection
        /// there.
        /// </summary>
        public string[] GetReceiveStrings()
        {
            // The level radar's settings mark this model's get_info reply.
            return new string[] { "firmware", "# lvl_sensor_height" };
        }

        public string[] GetFirmwareVersionTags()
        {
            // The first tag is the firmware key with its colon, since a reply line reads '#
            // firmware:value'.
            return new string[] { "firmware:", "\r\n", "", "\r\n" };
        }

        public string[] GetSerialNumberTags()
        {
            // In a reply line '# serial:value', the value lies between 'serial:' and the CRLF that
            // ends the line.
            return new string[] { "serial:", "\r\n" };
        }

        public string[] GetMeasurementFrequencyTags()
        {
            // Same start-and-end pair as the serial tags, with the key measurement_frequency.
            return new string[] { "measurement_frequency:", "\r\n" };
        }

        public string[] GetRangeTags()
        {
            // Neither level_range nor measurement_frequency is registered as a property in
            // SetMyDevice, so these tags are the only place this class names them.
            return new string[] { "level_range:", "\r\n" };
        }

        /// <summary>
        /// Fills the given device in a fixed order: firmware number, connection, labels, the
        /// identified flag, then every property. Only versions[0] is read, so an empty array throws
        /// IndexOutOfRangeException before anything on the device is set.
        /// </summary>
        public void SetMyDevice(ref MyDevice device, Version[] versions, App_SerialInterface.ConnectionType connectionType, bool second420, string specialType, bool hz10, int modbusID = 1)
        {
            // The RS-232 connection uses this as its request, and each setting and information
            // property below gets it as its get request. Measurements pass an empty request
            // instead.
            string request = "\r\n#get_info\r\n";
            string communication_type = "";
            // Both flags start false and the branch below sets exactly one of them. Each
            // AddProperty flag argument that uses them therefore turns on one link only.
            bool isRS232 = false;
            bool isModbus = false;
            // A null array throws here as well, before device.Version is assigned.
            Version ver = versions[0];
            // The digits of Major, Minor and Build joined, as for the other radars: 2.3.7 is 237.
            int firmwareNumber = Convert.ToInt32(ver.Major.ToString() + ver.Minor.ToString() + ver.Build.ToString());
            // For example, 2.10.1 gives "2101". Version.Build is -1 when a version has only major
            // and minor parts; the text then reads like "23-1", and Convert.ToInt32 above throws
            // FormatException, so this assignment is never reached.
            device.Version = firmwareNumber;
            // Only RS232 takes this branch. Every other connection type falls through to the
            // Modbus setup over RS-485.
            if (connectionType == ConnectionType.RS232)
            {
                // Takes the RS-232 baud list with 115200 first. The request and the 'firmware'
                // marker are the same texts that GetRequestStrings and GetReceiveStrings return.
                RS232ConnectionType rect = new RS232ConnectionType(5, GetRS232Baudrate(), request, "firmware", "\r\n");
                device.SetupConnection(rect);
                communication_type = "RS 232";
                isRS232 = true;
            }
            else
            {
                // The polled registers cover every get register used below.
                RS485ConnectionType rect = new RS485ConnectionType(5, modbusID, new int[] { 0, 1, 2, 3, 4, 5, 6, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72 });
                // modbusID defaults to 1, which is inside the 1 to 247 range the Modbus ID
                // property allows. The polled list above holds 62 registers: 7 from 0 to 6, 22
                // from 9 to 30 and 33 from 40 to 72.
                device.SetupConnection(rect);
                communication_type = "Modbus";
                isModbus = true;
            }
            // Runs after the connection is set up, with the fixed description, the model name and
            // the link label chosen above, either 'RS 232' or 'Modbus'.
            device.SetInfo(GetDescription(), GetName(), communication_type);
            // Set here, before any property is registered; everything after this only adds
            // properties.
            device.DeviceIdentified = true;

            // Measurements. Over RS-232 a velocity comes as an integer part and a decimal part,
            // which the data page merges; over Modbus one register holds the whole velocity.
            device.AddProperty<double, List<double>>("Average velocity", "# average_velocity", "Average surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.VelocityUnitDisplayed, "", false, "", false, 0, isModbus, 0, false);
            // Like Average velocity, this passes false for RS-232 and register 1 for Modbus, so
            // over RS-232 only the integer and decimal parts below are read.
            device.AddProperty<double, List<double>>("Current velocity", "# current_velocity", "Current surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.VelocityUnitDisplayed, "", false, "", false, 1, isModbus, 0, false);
            // These parts reuse the description text of the combined entries. They pass isRS232
            // with the name and false with Modbus register 0, the reverse of the two combined
            // entries above.
            device.AddProperty<double, List<double>>("Average velocity integer part", "# average_velocity_int_part", "Average surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.VelocityUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Average velocity decimal part", "# average_velocity_dec_part", "Average surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.VelocityUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Current velocity integer part", "# current_velocity_int_part", "Current surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.VelocityUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Current velocity decimal part", "# current_velocity_dec_part", "Current surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.VelocityUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            // Over Modbus an SNR register holds 256 times the value in dB.
            device.AddProperty<double, List<double>>("Average velocity SNR", "# average_velocity_snr", "Average SNR of the velocity measurement in dB", new List<double> { -20_000, 20_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 2, isModbus, 0, false);
            // A Modbus reading of 5120 stands for 5120 / 256 = 20 dB. The same ±20 000 bounds are
            // given for both links.
            device.AddProperty<double, List<double>>("Current velocity SNR", "# current_velocity_snr", "Current SNR of the velocity measurement in dB", new List<double> { -20_000, 20_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 3, isModbus, 0, false);
            // Bounded to −1 and 1; over Modbus the direction arrives in register 4.
            device.AddProperty<double, List<double>>("Flow direction", "# flow_direction", "Direction of the measured flow", new List<double> { -1, 1 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 4, isModbus, 0, false);
            // Over Modbus both quality values come in one register, as two 2-bit fields.
            device.AddProperty<double, List<double>>("Angle quality", "# qos_angle", "Quality of the measurement with respect to the mounting angle", new List<double> { 0, 15 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 5, isModbus, 0, false);
            // Uses the same register 5 as Angle quality. A 2-bit field holds only 0 to 3, inside
            // the 0 to 15 bounds given to both entries.
            device.AddProperty<double, List<double>>("Signal quality", "# qos_signal", "Quality of the measurement with respect to the received signal", new List<double> { 0, 15 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 5, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Signal level", "# signal_level", "Level of the received signal", new List<double> { 0, 100 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 6, isModbus, 0, false);
            // Tilt, temperature and gain sit at registers 20, 24 and 25, outside the 0 to 6 block
            // of the other measurements.
            device.AddProperty<double, List<double>>("Tilt angle", "# tilt_angle", "Vertical tilt angle of the device in degrees", new List<double> { -180, 180 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 20, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Device temperature", "# device_temp", "Device temeprature in °C", new List<double> { -100, 255 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 24, isModbus, 0, false);
            // 0 to 255 is the range of one unsigned byte; the temperature above uses −100 to 255
            // °C.
            device.AddProperty<double, List<double>>("PGA gain", "# pga_gain", "Gain of the receiver amplifier", new List<double> { 0, 255 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 25, isModbus, 0, false);

            // Device information. Over Modbus the serial number is read from registers 22 and 23.
            device.AddProperty<string, string>("Firmware version", "# firmware", "The current firmware version on the instrument.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 21, isModbus, 0, false);
            // All three information entries pass an empty bounds list. Over RS-232 only this entry
            // is read, because Serial number1 passes false there.
            device.AddProperty<int, List<int>>("Serial number", "# serial", "This is the unique serial number of the device. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 22, isModbus, 0, false);
            device.AddProperty<int, List<int>>("Serial number1", "# serial1", "This is the unique serial number of the device. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 23, isModbus, 0, false);
            // Register 9 matches GetDeviceTypeRegister.
            device.AddProperty<int, List<int>>("Device type", "# device_type", "Device type", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 9, isModbus, 0, false);

            // Measurement and processing settings
            device.AddProperty<string, CustomEnumClass>("Velocity unit", "# units", "The unit in which the velocity is measured and reported on every interface.", new CustomEnumClass<WL_velocityUnitEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_units=", isRS232, 10, isModbus, 10, isModbus);
            // Each setting passes its register twice, once as the get register and once as the set
            // register, each with isModbus. Its RS-232 name and '#set_...=' command both go with
            // isRS232.
            device.AddProperty<string, CustomEnumClass>("Direction filter", "# direction", "Selects which flow direction is measured: toward the instrument, away from it, or both.", new CustomEnumClass<DirectionFilterEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_direction=", isRS232, 11, isModbus, 11, isModbus);
            // The device keeps the SNR threshold in 1/256 dB (0 to 100 dB); the settings show dB.
            device.AddProperty<int, List<int>>("SNR threshold", "# thld_snr", "Velocities measured with a signal-to-noise ratio below this threshold are discarded.", new List<int> { 0, 25_600 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_thld_snr=", isRS232, 12, isModbus, 12, isModbus);
            // The lowest bound is 1, so the averaging length can never be set to zero readings;
            // the level filter length later uses the same 1 to 300.
            device.AddProperty<int, List<int>>("Filter length", "# filter_len", "The length of the averaging filter, in number of readings, used to smooth the measured velocity.", new List<int> { 1, 300 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_filter_len=", isRS232, 13, isModbus, 13, isModbus);
            // Minimum and maximum velocity share the bounds 0 to 30 000 and are shown in the
            // velocity unit chosen through register 10.
            device.AddProperty<double, List<double>>("Minimum velocity", "# min_velocity", "Velocities below this value are discarded.", new List<double> { 0, 30_000 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_min_velocity=", isRS232, 14, isModbus, 14, isModbus);
            device.AddProperty<double, List<double>>("Maximum velocity", "# max_velocity", "Velocities above this value are discarded.", new List<double> { 0, 30_000 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_max_velocity=", isRS232, 15, isModbus, 15, isModbus);
            device.AddProperty<string, CustomEnumClass>("Sensitivity", "# sensitivity", "Gain setting of the receiver amplifier.", new CustomEnumClass<PGASensitivityEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_sensitivity=", isRS232, 16, isModbus, 16, isModbus);
            device.AddProperty<string, CustomEnumClass>("Peak width", "# peak_width", "Width of the spectral peak that is accepted as the surface velocity.", new CustomEnumClass<W_PeakWidthEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_peak_width=", isRS232, 17, isModbus, 17, isModbus);
            // Written as '#set_power_save=' over RS-232 and to register 18 over Modbus.
            device.AddProperty<string, CustomEnumClass>("Operation mode", "# power_save", "Switching the device from operating mode to standby mode and back.", new CustomEnumClass<WL_OperationMode>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_power_save=", isRS232, 18, isModbus, 18, isModbus);

            // Interfaces. The limits of a 4-20 mA output are in the unit of what it gives; the second
            // output is listed only by instruments that have it, over RS-232.
            device.AddProperty<string, CustomEnumClass>("4-20 mA output", "# an420_type", "Selects what the 4-20 mA analog output gives: the velocity, the level, the discharge or nothing.", new CustomEnumClass<WL_OutputType420Enum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_an420_type=", isRS232, 30, isModbus, 30, isModbus);
            device.AddProperty<double, List<double>>("4-20 mA min.", "# an420_min", "The value which corresponds to 4 mA analog output.", new List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_an420_min=", isRS232, 27, isModbus, 27, isModbus);
            device.AddProperty<double, List<double>>("4-20 mA max.", "# an420_max", "The value which corresponds to 20 mA analog output.", new List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_an420_max=", isRS232, 28, isModbus, 28, isModbus);
            // The caller decides second420. When it is false, the three second-output entries are
            // not registered for either link.
            if (second420)
            {
                // All three pass 0 and false for both registers, so they exist on the RS-232 side
                // only.
                device.AddProperty<string, CustomEnumClass>("Second 4-20 mA output", "# an420Sec_type", "Selects what the second 4-20 mA analog output gives: the velocity, the level, the discharge or nothing.", new CustomEnumClass<WL_OutputType420Enum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_an420Sec_type=", isRS232, 0, false, 0, false);
                device.AddProperty<double, List<double>>("Second 4-20 mA min.", "# an420Sec_min", "The value which corresponds to 4 mA on the second analog output.", new List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_an420Sec_min=", isRS232, 0, false, 0, false);
                device.AddProperty<double, List<double>>("Second 4-20 mA max.", "# an420Sec_max", "The value which corresponds to 20 mA on the second analog output.", new List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_an420Sec_max=", isRS232, 0, false, 0, false);
            }
            // Over Modbus, register 19 is used both to read and to write the RS-232 baud rate.
            device.AddProperty<string, CustomEnumClass>("RS-232 baud rate", "# baud_rate", "Configures the baud rate (bits per second) for serial communication on the RS-232 data line.", new CustomEnumClass<W_baudRateEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_baud_rate=", isRS232, 19, isModbus, 19, isModbus);
            // The RS-232 protocol, the RS-485 protocol and the CAN ID pass 0 and false for both
            // registers, which leaves them RS-232 only.
            device.AddProperty<string, CustomEnumClass>("RS-232 protocol", "# proto", "Protocol used on the RS-232 data line.", new CustomEnumClass<R232ProtocolEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_proto=", isRS232, 0, false, 0, false);
            device.AddProperty<string, CustomEnumClass>("RS-485 protocol", "# 485_proto", "Protocol used on the RS-485 data line.", new CustomEnumClass<RS485ProtocolEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_485_proto=", isRS232, 0, false, 0, false);
            // Register 26. The Modbus ID follows at 29 with the bounds 1 to 247, the range of
            // Modbus RTU slave addresses.
            device.AddProperty<string, CustomEnumClass>("Modbus settings", "# 485_modbus_type", "Parity and stop bits of the Modbus RTU line.", new CustomEnumClass<W_ModbusSettingsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_485_modbus_type=", isRS232, 26, isModbus, 26, isModbus);
            device.AddProperty<int, List<int>>("Modbus ID", "# modbus_id", "Configures the device (slave) ID used for the Modbus RTU protocol.", new List<int> { 1, 247 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_id=", isRS232, 29, isModbus, 29, isModbus);
            // 0 to 127 is the range of a 7-bit number.
            device.AddProperty<int, List<int>>("CAN ID", "# can_id", "Configures the device ID used on the CAN interface.", new List<int> { 0, 127 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_can_id=", isRS232, 0, false, 0, false);

            // Level, distance, discharge and area: as the velocity, integer and decimal parts over
            // RS-232 and one register each over Modbus.
            device.AddProperty<double, List<double>>("Average level", "# average_level", "Average water level", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.LevelUnitDisplayed, "", false, "", false, 40, isModbus, 0, false);
            // The combined Average level above uses register 40 with RS-232 off. These parts are
            // the RS-232 side only, as with the velocity.
            device.AddProperty<double, List<double>>("Average level integer part", "# average_level_int_part", "Average water level", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Average level decimal part", "# average_level_dec_part", "Average water level", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            // Registers 40 to 45 hold average and current level, average and current distance,
            // discharge and cross section area, in that order.
            device.AddProperty<double, List<double>>("Current level", "# current_level", "Current water level", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.LevelUnitDisplayed, "", false, "", false, 41, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Current level integer part", "# current_level_int_part", "Current water level", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Current level decimal part", "# current_level_dec_part", "Current water level", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            // Distance is shown in the level unit, the same as the level.
            device.AddProperty<double, List<double>>("Average distance", "# average_distance", "Average distance from sensor to water", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.LevelUnitDisplayed, "", false, "", false, 42, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Average distance integer part", "# average_distance_int_part", "Average distance from sensor to water", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Average distance decimal part", "# average_distance_dec_part", "Average distance from sensor to water", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Current distance", "# current_distance", "Current distance from sensor to water", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.LevelUnitDisplayed, "", false, "", false, 43, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Current distance integer part", "# current_distance_int_part", "Current distance from sensor to water", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Current distance decimal part", "# current_distance_dec_part", "Current distance from sensor to water", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            // Discharge is shown with VariableUnitDisplayed and the area with AreaUnitDisplayed;
            // their units are set through registers 52 and 53.
            device.AddProperty<double, List<double>>("Discharge", "# discharge", "Discharge through the channel profile", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.VariableUnitDisplayed, "", false, "", false, 44, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Discharge integer part", "# discharge_int_part", "Discharge through the channel profile", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.VariableUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Discharge decimal part", "# discharge_dec_part", "Discharge through the channel profile", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.VariableUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Cross section area", "# cross_section_area", "Wetted cross section area of the channel profile", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.AreaUnitDisplayed, "", false, "", false, 45, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Cross section area integer part", "# cross_section_area_int_part", "Wetted cross section area of the channel profile", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.AreaUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Cross section area decimal part", "# cross_section_area_dec_part", "Wetted cross section area of the channel profile", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.AreaUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            // Unlike its neighbours, Level SNR is read whole on both links: by its name with
            // isRS232 and from register 46 with isModbus.
            device.AddProperty<double, List<double>>("Level SNR", "# level_snr", "SNR of the level measurement in dB", new List<double> { -20_000, 20_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 46, isModbus, 0, false);
            // The total volume comes whole over RS-232 and as four 16-bit words over Modbus,
            // "# total_volume1" the least significant.
            device.AddProperty<double, List<double>>("Total volume", "# total_volume", "Volume that has flowed through the profile", new List<double> { 0, 1E20 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.TotalizerUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            // Word 1 is the least significant, so the words 1, 2, 0, 0 make 2 × 65 536 + 1 = 131
            // 073. The bounds of −32 768 to 65 535 admit a word whether it is read as signed or
            // unsigned.
            device.AddProperty<double, List<double>>("Total volume 1", "# total_volume1", "Volume that has flowed through the profile", new List<double> { -32_768, 65_535 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.TotalizerUnitDisplayed, "", false, "", false, 47, isModbus, 0, false);
            // Words 2 to 4 are DataNotShown, so word 1 is the only one of the four that appears
            // among the data rows.
            device.AddProperty<double, List<double>>("Total volume 2", "# total_volume2", "Volume that has flowed through the profile", new List<double> { -32_768, 65_535 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.TotalizerUnitDisplayed, "", false, "", false, 48, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Total volume 3", "# total_volume3", "Volume that has flowed through the profile", new List<double> { -32_768, 65_535 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.TotalizerUnitDisplayed, "", false, "", false, 49, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Total volume 4", "# total_volume4", "Volume that has flowed through the profile", new List<double> { -32_768, 65_535 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.TotalizerUnitDisplayed, "", false, "", false, 50, isModbus, 0, false);

            // Level radar and unit settings
            device.AddProperty<string, CustomEnumClass>("Level unit", "# lvl_units", "The unit in which level and distance are measured and reported.", new CustomEnumClass<WL_levelUnitEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_lvl_units=", isRS232, 51, isModbus, 51, isModbus);
            device.AddProperty<string, CustomEnumClass>("Discharge unit", "# discharge_units", "The unit in which the discharge is reported.", new CustomEnumClass<WL_dischargeUnitEnumLph>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_discharge_units=", isRS232, 52, isModbus, 52, isModbus);
            device.AddProperty<string, CustomEnumClass>("Area unit", "# area_units", "The unit in which the cross section area is reported.", new CustomEnumClass<WL_areaUnitEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_area_units=", isRS232, 53, isModbus, 53, isModbus);
            device.AddProperty<string, CustomEnumClass>("Totalizer unit", "# totalizer_units", "The unit in which the total volume is reported.", new CustomEnumClass<WL_totalizerUnitEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_totalizer_units=", isRS232, 54, isModbus, 54, isModbus);
            // This name also serves as the model marker in GetReceiveStrings, so renaming it here
            // affects how a reply is recognised.
            device.AddProperty<double, List<double>>("Sensor height", "# lvl_sensor_height", "The height of the instrument above the water zero-level (gauge-zero).", new List<double> { 0, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_lvl_sensor_height=", isRS232, 55, isModbus, 55, isModbus);
            // Over Modbus this value can be written to register 56 but has no register to read
            // from. Its bounds of 0 to 200 000 are wider than those of the sensor height.
            device.AddProperty<double, List<double>>("Staff gauge", "# staff_gauge", "Sets the sensor height from the current staff gauge reading.", new List<double> { 0, 200_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.StaffGaugeSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_staff_gauge=", isRS232, 0, false, 56, isModbus);
            device.AddProperty<int, List<int>>("Level filter length", "# lvl_filter_len", "The length of the averaging filter of the level, in number of readings.", new List<int> { 1, 300 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_lvl_filter_len=", isRS232, 57, isModbus, 57, isModbus);
            // Both active zone limits share the bounds 0 to 30 000 in the level unit, using
            // registers 58 and 59.
            device.AddProperty<double, List<double>>("Active zone min.", "# lvl_deadzone_min", "The level radar detects the water only beyond this distance.", new List<double> { 0, 30_000 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_lvl_deadzone_min=", isRS232, 58, isModbus, 58, isModbus);
            device.AddProperty<double, List<double>>("Active zone max.", "# lvl_deadzone_max", "The level radar detects the water only within this distance.", new List<double> { 0, 30_000 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_lvl_deadzone_max=", isRS232, 59, isModbus, 59, isModbus);
            device.AddProperty<int, List<int>>("Amplitude threshold", "# lvl_amplitude_threshold", "Echoes weaker than this threshold are not taken as the water surface.", new List<int> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_lvl_amplitude_threshold=", isRS232, 60, isModbus, 60, isModbus);
            // These are separate from the 4-20 mA min. and max. at registers 27 and 28: they use
            // 61 and 62 and are shown in the level unit.
            device.AddProperty<double, List<double>>("Level 4-20 mA min.", "# lvl_420_min", "The level which corresponds to 4 mA analog output.", new List<double> { 0, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_lvl_420_min=", isRS232, 61, isModbus, 61, isModbus);
            device.AddProperty<double, List<double>>("Level 4-20 mA max.", "# lvl_420_max", "The level which corresponds to 20 mA analog output.", new List<double> { 0, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_lvl_420_max=", isRS232, 62, isModbus, 62, isModbus);
            // Over Modbus, register 63 is used both to read and to write this switch.
            device.AddProperty<string, CustomEnumClass>("Totalizer", "# totalizer_calc", "Switches the calculation of the total volume on or off.", new CustomEnumClass<WL_TotalizerCalculationEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_totalizer_calc=", isRS232, 63, isModbus, 63, isModbus);

            // Dynamic flow profiler
            device.AddProperty<string, CustomEnumClass>("Dynamic flow profiler", "# dfp_en", "Switches the dynamic flow profiler on or off.", new CustomEnumClass<WL_DynamicFlowProfilerEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_en=", isRS232, 64, isModbus, 64, isModbus);
            // Shown in the settings only while the profiler is on (WL_NewSettingsPage_ViewModel.SetDependentRows).
            device.AddProperty<string, CustomEnumClass>("Main output value", "# dfp_use_as_main", "Chooses which velocity the instrument gives as its main value: the average velocity or the dynamic flow profiler velocity.", new CustomEnumClass<WL_DynamicFlowProfilerMainOutputValueEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_use_as_main=", isRS232, 72, isModbus, 72, isModbus);
            // Given in millimetres whatever level unit is chosen, and bounded to 0 to 65 535, the
            // range of one unsigned 16-bit register.
            device.AddProperty<double, List<double>>("DFP min. level", "# dfp_lvl_min_mm", "Smallest distance to the water used by the dynamic flow profiler, in millimetres.", new List<double> { 0, 65_535 }, BoundriesList.MergedBoundry, PropertyType.DynamicFlowProfilerParameter, SettingOrDataType.DynamicFlowProfilerParameter, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_lvl_min_mm=", isRS232, 65, isModbus, 65, isModbus);
            device.AddProperty<double, List<double>>("DFP max. level", "# dfp_lvl_max_mm", "Largest distance to the water used by the dynamic flow profiler, in millimetres.", new List<double> { 0, 65_535 }, BoundriesList.MergedBoundry, PropertyType.DynamicFlowProfilerParameter, SettingOrDataType.DynamicFlowProfilerParameter, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_lvl_max_mm=", isRS232, 66, isModbus, 66, isModbus);
            device.AddProperty<int, CustomEnumClass>("DFP ratio filter", "# dfp_ratio_fil_en", "Filters the ratio of profiler velocity and average velocity.", new CustomEnumClass<WL_ratioFilterEnum>(), BoundriesList.ArrayBoundry, PropertyType.DynamicFlowProfilerParameter, SettingOrDataType.DynamicFlowProfilerParameter, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_ratio_fil_en=", isRS232, 67, isModbus, 67, isModbus);
            // Registers 65 to 71 hold the profiler parameters in the order listed. The main output
            // value sits apart at 72, the last register in the polled list.
            device.AddProperty<double, List<double>>("DFP ratio", "# dfp_ratio", "Ratio of profiler velocity and average velocity.", new List<double> { 0, 65_535 }, BoundriesList.NoBoundry, PropertyType.DynamicFlowProfilerParameter, SettingOrDataType.DynamicFlowProfilerParameter, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_ratio=", isRS232, 68, isModbus, 68, isModbus);
            // Both profiler thresholds are bounded to 0 to 100, unlike the 0 to 25 600 of the SNR
            // threshold among the processing settings.
            device.AddProperty<double, List<double>>("DFP level SNR threshold", "# dfp_lvl_snr_thr", "Level readings below this SNR are not used by the profiler.", new List<double> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.DynamicFlowProfilerParameter, SettingOrDataType.DynamicFlowProfilerParameter, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_lvl_snr_thr=", isRS232, 69, isModbus, 69, isModbus);
            device.AddProperty<double, List<double>>("DFP velocity SNR threshold", "# dfp_vel_snr_thr", "Velocity readings below this SNR are not used by the profiler.", new List<double> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.DynamicFlowProfilerParameter, SettingOrDataType.DynamicFlowProfilerParameter, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_vel_snr_thr=", isRS232, 70, isModbus, 70, isModbus);
            // The last property registered; nothing is added to the device after it.
            device.AddProperty<int, CustomEnumClass>("DFP low velocity as main", "# dfp_low_vel_as_main", "Uses the profiler velocity as the main value at low velocities.", new CustomEnumClass<WL_DynamicFlowProfilerMinVelEnum>(), BoundriesList.ArrayBoundry, PropertyType.DynamicFlowProfilerParameter, SettingOrDataType.DynamicFlowProfilerParameter, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dfp_low_vel_as_main=", isRS232, 71, isModbus, 71, isModbus);
        }
    }
}
