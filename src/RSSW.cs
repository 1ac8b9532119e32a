/*
 * Describes one surface velocity radar model to the rest of the program: its name, its baud rate
 * lists, its Modbus register numbers, its get_info request and the tags that mark values in the
 * reply. SetMyDevice then fills a MyDevice with an RS-232 or a Modbus connection and adds every
 * measurement, device information and setting property. Each property carries both an RS-232
 * request or set command and a Modbus register, and the isRS232 and isModbus flags passed beside
 * them switch which of the two is used. The flow, coordinate, level, k-factor and profiler
 * register getters return empty arrays for this model.
 */
using System;
using System.Collections.Generic;
using static TalveVio.App_SerialInterface;

namespace TalveVio
{
    /// <summary>
    /// The surface velocity radar. Over RS-232 each value comes as "# name:value" in the get_info
    /// reply and the data lines, a velocity as an integer part and a decimal part that the data
    /// page merges again; over Modbus each value is one register.
    /// </summary>
    public class RSSW : RalsatraDevice
    {
        /// <summary>
        /// Model name; SetMyDevice passes it to SetInfo together with the description.
        /// </summary>
        public string GetName()
        {
            return "RSS-2-300 W";
        }

        /// <summary>
        /// Description that SetInfo receives beside the model name.
        /// </summary>
        public string GetDescription()
        {
            return "Surface Velocity Radar";
        }

        /// <summary>
        /// RS-232 rates with 115200 first. This order is the one MostLikelyRS232BaudRateFirst keeps
        /// for the rates after the given one, and SetMyDevice hands the same array to the RS-232
        /// connection.
        /// </summary>
        public int[] GetRS232Baudrate()
        {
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

        /// <summary>
        /// RS-485 rates in ascending order, starting at 9600; they are listed in a different order
        /// from the RS-232 rates.
        /// </summary>
        public int[] GetRS485Baudrate()
        {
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
            // Following the order described above, 38400 gives 38400, 115200, 9600, 19200, 57600.
            return RalsatraDeviceBaudRates.MostLikelyFirst(GetRS232Baudrate(), baudrate);
        }

        /// <summary>
        /// Register 21 is also the read register of the "# firmware" property in SetMyDevice and is
        /// one of the polled registers.
        /// </summary>
        public int[] GetRequestModbusFirmwareVersionRegister()
        {
            return new int[] { 21 };
        }

        /// <summary>
        /// This model has none of the flow, coordinate, level, k-factor or profiler registers: this
        /// getter and the next seven return empty arrays.
        /// </summary>
        public int[] GetFlowParamsRegisters()
        {
            return new int[] { };
        }

        public int[] GetXCoordinatesRegisters()
        {
            return new int[] { };
        }

        public int[] GetYCoordinatesRegisters()
        {
            return new int[] { };
        }

        public int[] GetLevelRegisters()
        {
            return new int[] { };
        }

        public int[] GetKFactorRegisters()
        {
            return new int[] { };
        }

        public int[] GetDynamicFlowProfilerStatusRegisters()
        {
            return new int[] { };
        }

        public int[] GetDynamicFlowProfilerIncomingRegisters()
        {
            return new int[] { };
        }

        public int[] GetDynamicFlowProfilerOutgoingRegisters()
        {
            return new int[] { };
        }

        public int GetFreqAndRangeRegister()
        {
            return 7;
        }

        /// <summary>
        /// Register 9 is the same one the "# device_type" property reads over Modbus.
        /// </summary>
        public int GetDeviceTypeRegister()
        {
            return 9;
        }

        /// <summary>
        /// A single request, identical to the get_info request that SetMyDevice gives every
        /// property readable over RS-232.
        /// </summary>
        public string[] GetRequestStrings()
        {
            return new string[] { "\r\n#get_info\r\n" };
        }

        public string[] GetReceiveStrings()
        {
            // The velocity range marks this model's get_info reply; the WL reports a level range.
            return new string[] { "firmware", "velocity_range:" };
        }

        public string[] GetFirmwareVersionTags()
        {
            return new string[] { "firmware:", "\r\n", "", "\r\n" };
        }

        /// <summary>
        /// Start and end tag around the serial number in the get_info reply, following the "#
        /// name:value" line form.
        /// </summary>
        public string[] GetSerialNumberTags()
        {
            return new string[] { "serial:", "\r\n" };
        }

        public string[] GetMeasurementFrequencyTags()
        {
            return new string[] { "measurement_frequency:", "\r\n" };
        }

        /// <summary>
        /// The range starts after "velocity_range:", the same text GetReceiveStrings uses to tell
        /// this model's reply apart from the level radar's.
        /// </summary>
        public string[] GetRangeTags()
        {
            return new string[] { "velocity_range:", "\r\n" };
        }

        /// <summary>
        /// Sets the firmware number, the connection and the device information, marks the device as
        /// identified and adds its properties. second420 adds the second analog output, and
        /// modbusID is the address the Modbus connection polls.
        /// </summary>
        public void SetMyDevice(ref MyDevice device, Version[] versions, App_SerialInterface.ConnectionType connectionType, bool second420, string specialType, bool hz10, int modbusID = 1)
        {
            // Stored as the get request of every property that is readable over RS-232, and also
            // used by the RS-232 connection.
            string request = "\r\n#get_info\r\n";
            // Filled with "RS 232" or "Modbus" and passed to SetInfo.
            string communication_type = "";
            // Exactly one of the two flags becomes true. Each property takes them as the switches
            // for its RS-232 access and its Modbus access.
            bool isRS232 = false;
            bool isModbus = false;
            // Only the first entry of versions is read.
            Version ver = versions[0];
            // The digits of Major, Minor and Build joined, as for the other radars: 2.3.7 is 237.
            int firmwareNumber = Convert.ToInt32(ver.Major.ToString() + ver.Minor.ToString() + ver.Build.ToString());
            device.Version = firmwareNumber;
            // Any connection type other than RS232 takes the Modbus branch.
            if (connectionType == ConnectionType.RS232)
            {
                // The connection gets the RS-232 rate list and the get_info request. It also gets
                // "firmware", the same text that opens GetReceiveStrings.
                RS232ConnectionType rect = new RS232ConnectionType(5, GetRS232Baudrate(), request, "firmware", "\r\n");
                device.SetupConnection(rect);
                communication_type = "RS 232";
                isRS232 = true;
            }
            else
            {
                // The polled registers cover every get register used below.
                RS485ConnectionType rect = new RS485ConnectionType(5, modbusID, new int[] { 0, 1, 2, 3, 4, 5, 6, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30 });
                device.SetupConnection(rect);
                communication_type = "Modbus";
                isModbus = true;
            }
            // The device keeps the description, the model name and the interface text set just
            // above.
            device.SetInfo(GetDescription(), GetName(), communication_type);
            // The device is marked as identified before any property is added.
            device.DeviceIdentified = true;

            // Measurements. Over RS-232 a velocity comes as an integer part and a decimal part,
            // which the data page merges; over Modbus one register holds the whole velocity.
            device.AddProperty<double, List<double>>("Average velocity", "# average_velocity", "Average surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.VelocityUnitDisplayed, "", false, "", false, 0, isModbus, 0, false);
            // As with the average velocity, this property is read only over Modbus (register 1)
            // and has no RS-232 request flag. All four velocity properties share the range of plus
            // or minus 100000.
            device.AddProperty<double, List<double>>("Current velocity", "# current_velocity", "Current surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.VelocityUnitDisplayed, "", false, "", false, 1, isModbus, 0, false);
            // The part properties are read only over RS-232 and have no register. Each integer
            // part keeps the display state of its whole velocity (visible or collapsed), while the
            // decimal parts are DataNotShown.
            device.AddProperty<double, List<double>>("Average velocity integer part", "# average_velocity_int_part", "Average surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.VelocityUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Average velocity decimal part", "# average_velocity_dec_part", "Average surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.VelocityUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Current velocity integer part", "# current_velocity_int_part", "Current surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.VelocityUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            device.AddProperty<double, List<double>>("Current velocity decimal part", "# current_velocity_dec_part", "Current surface velocity", new List<double> { -100_000, 100_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.VelocityUnitDisplayed, "", isRS232, "", false, 0, false, 0, false);
            // Over Modbus an SNR register holds 256 times the value in dB.
            device.AddProperty<double, List<double>>("Average SNR", "# average_snr", "Average SNR of the velocity measurement in dB", new List<double> { -20_000, 20_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 2, isModbus, 0, false);
            // Register 3, which follows the average SNR in register 2.
            device.AddProperty<double, List<double>>("Current SNR", "# current_snr", "Current SNR of the velocity measurement in dB", new List<double> { -20_000, 20_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 3, isModbus, 0, false);
            // The direction spans -1 to 1 and is read from register 4.
            device.AddProperty<double, List<double>>("Flow direction", "# flow_direction", "Direction of the measured flow", new List<double> { -1, 1 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 4, isModbus, 0, false);
            // Over Modbus both quality values come in one register, as two 2-bit fields.
            device.AddProperty<double, List<double>>("Angle quality", "# qos_angle", "Quality of the measurement with respect to the mounting angle", new List<double> { 0, 15 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 5, isModbus, 0, false);
            device.AddProperty<double, List<double>>("Signal quality", "# qos_signal", "Quality of the measurement with respect to the received signal", new List<double> { 0, 15 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 5, isModbus, 0, false);
            // Register 6 ends the first block of measurement registers. Registers 7 and 8 carry no
            // property, and the next measurements sit at 20, 24 and 25.
            device.AddProperty<double, List<double>>("Signal level", "# signal_level", "Level of the received signal", new List<double> { 0, 100 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 6, isModbus, 0, false);
            // Tilt in degrees from -180 to 180, read from register 20.
            device.AddProperty<double, List<double>>("Tilt angle", "# tilt_angle", "Vertical tilt angle of the device in degrees", new List<double> { -180, 180 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 20, isModbus, 0, false);
            // The temperature range runs from -100 to 255 °C, read from register 24.
            device.AddProperty<double, List<double>>("Device temperature", "# device_temp", "Device temeprature in °C", new List<double> { -100, 255 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 24, isModbus, 0, false);
            // This is the measured gain, read from register 25. The Sensitivity setting below, in
            // register 16, chooses the gain from a list instead.
            device.AddProperty<double, List<double>>("PGA gain", "# pga_gain", "Gain of the receiver amplifier", new List<double> { 0, 255 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 25, isModbus, 0, false);

            // Device information. Over Modbus the serial number is read from registers 22 and 23.
            device.AddProperty<string, string>("Firmware version", "# firmware", "The current firmware version on the instrument.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 21, isModbus, 0, false);
            // Over RS-232 the serial number comes from the get_info reply. Over Modbus it is the
            // first of the two registers, 22.
            device.AddProperty<int, List<int>>("Serial number", "# serial", "This is the unique serial number of the device. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 22, isModbus, 0, false);
            // The RS-232 flag is false, so this property is read only over Modbus, from register
            // 23. Over RS-232 only "# serial" is filled.
            device.AddProperty<int, List<int>>("Serial number1", "# serial1", "This is the unique serial number of the device. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 23, isModbus, 0, false);
            // Register 9, the number GetDeviceTypeRegister returns.
            device.AddProperty<int, List<int>>("Device type", "# device_type", "Device type", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 9, isModbus, 0, false);

            // Measurement and processing settings
            device.AddProperty<string, CustomEnumClass>("Velocity unit", "# units", "The unit in which the velocity is measured and reported on every interface.", new CustomEnumClass<W_velocityUnitEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_units=", isRS232, 10, isModbus, 10, isModbus);
            // Every setting from here on has a "#set_<name>=" command for RS-232 and the same
            // Modbus register for reading and writing. The choice settings take their choices from
            // a CustomEnumClass with ArrayBoundry. The direction filter uses register 11.
            device.AddProperty<string, CustomEnumClass>("Direction filter", "# direction", "Selects which flow direction is measured: toward the instrument, away from it, or both.", new CustomEnumClass<DirectionFilterEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_direction=", isRS232, 11, isModbus, 11, isModbus);
            // The device keeps the SNR threshold in 1/256 dB (0 to 100 dB); the settings show dB.
            device.AddProperty<int, List<int>>("SNR threshold", "# thld_snr", "Velocities measured with a signal-to-noise ratio below this threshold are discarded.", new List<int> { 0, 25_600 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_thld_snr=", isRS232, 12, isModbus, 12, isModbus);
            // The filter length is a count of readings from 1 to 300, in register 13.
            device.AddProperty<int, List<int>>("Filter length", "# filter_len", "The length of the averaging filter, in number of readings, used to smooth the measured velocity.", new List<int> { 1, 300 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_filter_len=", isRS232, 13, isModbus, 13, isModbus);
            // Both velocity limits span 0 to 30000 in the chosen velocity unit and use registers
            // 14 and 15.
            device.AddProperty<double, List<double>>("Minimum velocity", "# min_velocity", "Velocities below this value are discarded.", new List<double> { 0, 30_000 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_min_velocity=", isRS232, 14, isModbus, 14, isModbus);
            device.AddProperty<double, List<double>>("Maximum velocity", "# max_velocity", "Velocities above this value are discarded.", new List<double> { 0, 30_000 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_max_velocity=", isRS232, 15, isModbus, 15, isModbus);
            // This is the chosen gain setting in register 16, set apart from the measured PGA gain
            // in register 25.
            device.AddProperty<string, CustomEnumClass>("Sensitivity", "# sensitivity", "Gain setting of the receiver amplifier.", new CustomEnumClass<PGASensitivityEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_sensitivity=", isRS232, 16, isModbus, 16, isModbus);
            device.AddProperty<string, CustomEnumClass>("Peak width", "# peak_width", "Width of the spectral peak that is accepted as the surface velocity.", new CustomEnumClass<W_PeakWidthEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_peak_width=", isRS232, 17, isModbus, 17, isModbus);
            // The standby switch is a choice setting in register 18.
            device.AddProperty<string, CustomEnumClass>("Operation mode", "# power_save", "Switching the device from operating mode to standby mode and back.", new CustomEnumClass<W_OperationModeEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_power_save=", isRS232, 18, isModbus, 18, isModbus);

            // Interfaces. The second 4-20 mA output is listed only by instruments that have it, over
            // RS-232.
            device.AddProperty<string, CustomEnumClass>("4-20 mA output", "# an420_type", "Selects whether the 4-20 mA analog output gives the velocity or nothing.", new CustomEnumClass<W_OutputType420Enum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_an420_type=", isRS232, 30, isModbus, 30, isModbus);
            // The 4-20 mA limits span -30000 to 30000, so negative velocities can be mapped. They
            // use registers 27 and 28, while the output type sits in register 30.
            device.AddProperty<double, List<double>>("4-20 mA min.", "# an420_min", "The velocity which corresponds to 4 mA analog output.", new List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_an420_min=", isRS232, 27, isModbus, 27, isModbus);
            device.AddProperty<double, List<double>>("4-20 mA max.", "# an420_max", "The velocity which corresponds to 20 mA analog output.", new List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_an420_max=", isRS232, 28, isModbus, 28, isModbus);
            // With second420, three more interface settings are added. Their registers are 0 and
            // both Modbus flags are false, so they are read and set only over RS-232.
            if (second420)
            {
                device.AddProperty<string, CustomEnumClass>("Second 4-20 mA output", "# an420Sec_type", "Selects whether the second 4-20 mA analog output gives the velocity or nothing.", new CustomEnumClass<W_OutputType420Enum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_an420Sec_type=", isRS232, 0, false, 0, false);
                device.AddProperty<double, List<double>>("Second 4-20 mA min.", "# an420Sec_min", "The velocity which corresponds to 4 mA on the second analog output.", new List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_an420Sec_min=", isRS232, 0, false, 0, false);
                device.AddProperty<double, List<double>>("Second 4-20 mA max.", "# an420Sec_max", "The velocity which corresponds to 20 mA on the second analog output.", new List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.VelocityUnitDisplayed, request, isRS232, "#set_an420Sec_max=", isRS232, 0, false, 0, false);
            }
            // The RS-232 baud rate can also be read and written over Modbus, in register 19.
            device.AddProperty<string, CustomEnumClass>("RS-232 baud rate", "# baud_rate", "Configures the baud rate (bits per second) for serial communication on the RS-232 data line.", new CustomEnumClass<W_baudRateEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_baud_rate=", isRS232, 19, isModbus, 19, isModbus);
            // The RS-232 and RS-485 protocol settings have no register and false Modbus flags, so
            // they exist only over RS-232.
            device.AddProperty<string, CustomEnumClass>("RS-232 protocol", "# proto", "Protocol used on the RS-232 data line.", new CustomEnumClass<R232ProtocolEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_proto=", isRS232, 0, false, 0, false);
            device.AddProperty<string, CustomEnumClass>("RS-485 protocol", "# 485_proto", "Protocol used on the RS-485 data line.", new CustomEnumClass<RS485ProtocolEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_485_proto=", isRS232, 0, false, 0, false);
            // Parity and stop bits share one choice, kept in register 26.
            device.AddProperty<string, CustomEnumClass>("Modbus settings", "# rs485_settings", "Parity and stop bits of the Modbus RTU line.", new CustomEnumClass<W_ModbusSettingsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_rs485_settings=", isRS232, 26, isModbus, 26, isModbus);
            // The limits 1 to 247 are the Modbus RTU slave address range. The ID is kept in
            // register 29.
            device.AddProperty<int, List<int>>("Modbus ID", "# modbus_id", "Configures the device (slave) ID used for the Modbus RTU protocol.", new List<int> { 1, 247 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_id=", isRS232, 29, isModbus, 29, isModbus);
            // The CAN ID spans 0 to 127 and, like the protocols, is reachable only over RS-232.
            device.AddProperty<int, List<int>>("CAN ID", "# can_id", "Configures the device ID used on the CAN interface.", new List<int> { 0, 127 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_can_id=", isRS232, 0, false, 0, false);
        }
    }
}
