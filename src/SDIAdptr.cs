/*
 * Describes the SDI-12 adapter to the rest of the program: its names, the RS-232 and RS-485
 * baud-rate lists, the Modbus registers and text tags used to read it, and which measurement
 * features it lacks. SetMyDevice ties these together by filling a MyDevice. It sets a firmware
 * number from the first version, then an RS-232 text connection or, for any other connection type,
 * a Modbus connection. It adds eight properties whose Modbus registers are exactly the ones listed
 * for that Modbus connection.
 */
using System;
using System.Collections.Generic;
using static TalveVio.App_SerialInterface;

namespace TalveVio
{
    /// <summary>
    /// The SDI-12 adapter, which reads up to eight Modbus instruments and answers for them on an
    /// SDI-12 line. Its device list is read and written by SDI12Communication; the device itself
    /// holds only the adapter's own information and settings.
    /// </summary>
    public class SDIAdptr : RalsatraDevice
    {
        /// <summary>
        /// SetMyDevice passes this name, with the description and the connection label, to SetInfo.
        /// </summary>
        public string GetName()
        {
            return "SDI-12 Adapter";
        }

        public string GetDescription()
        {
            return "SDI-12 adapter";
        }

        /// <summary>
        /// SetMyDevice gives this list to the RS-232 connection. MostLikelyRS232BaudRateFirst
        /// reorders it around a known rate.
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
            // Example: 19200 gives {19200, 115200, 9600, 38400, 57600}. An unlisted 4800 gives
            // {4800, 115200, 9600, 19200, 38400}, so 57600 is dropped.
            return RalsatraDeviceBaudRates.MostLikelyFirst(GetRS232Baudrate(), baudrate);
        }

        public int[] GetRequestModbusFirmwareVersionRegister()
        {
            // Same register as the "Firmware version" property in SetMyDevice.
            return new int[] { 23 };
        }

        /// <summary>
        /// This and the register getters below return empty arrays: the adapter has none of these
        /// flow, coordinate, level or profiler values.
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
            return 0;
        }

        public int GetDeviceTypeRegister()
        {
            // Matches the "Device type" property's register and the first entry of the RS-485
            // register list.
            return 9;
        }

        public string[] GetRequestStrings()
        {
            // SetMyDevice sends the same request text for every property.
            return new string[] { "\r\n#get_info\r\n" };
        }

        public string[] GetReceiveStrings()
        {
            // "firmware" is also the reply text handed to the RS-232 connection.
            return new string[] { "firmware", "# num_devices" };
        }

        public string[] GetFirmwareVersionTags()
        {
            return new string[] { "firmware:", "\r\n", "", "\r\n" };
        }

        public string[] GetSerialNumberTags()
        {
            return new string[] { "serial_number:", "\r\n" };
        }

        /// <summary>
        /// The adapter reports no measurement frequency or range, so both tag lists are empty.
        /// </summary>
        public string[] GetMeasurementFrequencyTags()
        {
            return new string[] { };
        }

        public string[] GetRangeTags()
        {
            return new string[] { };
        }

        public void SetMyDevice(ref MyDevice device, Version[] versions, App_SerialInterface.ConnectionType connectionType, bool second420, string specialType, bool hz10, int modbusID = 1)
        {
            string request = "\r\n#get_info\r\n";
            string communication_type = "";
            bool isRS232 = false;
            bool isModbus = false;
            // Only the first version is read, so the array must hold at least one entry.
            Version ver = versions[0];
            // The parts are joined as digits without separators: version 1.2.3 gives 123 and
            // 1.10.3 gives 1103.
            int firmwareNumber = Convert.ToInt32(ver.Major.ToString() + ver.Minor.ToString() + ver.Build.ToString());
            device.Version = firmwareNumber;
            // Any connection type other than RS232 takes the Modbus branch.
            if (connectionType == ConnectionType.RS232)
            {
                RS232ConnectionType rect = new RS232ConnectionType(5, GetRS232Baudrate(), request, "firmware", "\r\n");
                device.SetupConnection(rect);
                communication_type = "RS 232";
                isRS232 = true;
            }
            else
            {
                // These eight registers are the ones given to the eight properties below.
                RS485ConnectionType rect = new RS485ConnectionType(5, modbusID, new int[] { 9, 10, 11, 12, 20, 21, 22, 23 });
                device.SetupConnection(rect);
                communication_type = "Modbus";
                isModbus = true;
            }
            device.SetInfo(GetDescription(), GetName(), communication_type);
            // The device counts as identified as soon as its info is set; nothing here reads from
            // it first.
            device.DeviceIdentified = true;

            // The settings page finds firmware, baud rate and the device count by these names.
            device.AddProperty<string, string>("Firmware version", "# firmware", "The current firmware version on the instrument.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 23, isModbus, 0, false);
            // With the Modbus flag set, the serial number comes from register 20. Its two further
            // parts come from registers 21 and 22.
            device.AddProperty<int, List<int>>("Serial number", "# serial_number", "This is the unique serial number of the device. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 20, isModbus, 0, false);
            // Unlike the other properties, this one and the next pass false as the RS-232 flag, so
            // only their Modbus register is marked.
            device.AddProperty<int, List<int>>("Serial number1", "# serial_number1", "This is the unique serial number of the device. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 21, isModbus, 0, false);
            device.AddProperty<int, List<int>>("Serial number2", "# serial_number2", "This is the unique serial number of the device. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 22, isModbus, 0, false);
            device.AddProperty<int, List<int>>("Device type", "# device_type", "Device type", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 9, isModbus, 0, false);
            // The list {0, 8} holds the count's limits, matching the adapter's eight instruments
            // at most.
            device.AddProperty<int, List<int>>("Number of devices", "# num_devices", "The number of Modbus instruments the adapter reads and offers on its SDI-12 line.", new List<int> { 0, 8 }, BoundriesList.MergedBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 10, isModbus, 0, false);
            // This property and the next are the only settings. They carry an RS-232 set command
            // and repeat their register with the Modbus flag for writing. The read-only ones pass
            // 0 and false there.
            device.AddProperty<string, CustomEnumClass>("Baud rate", "# baud_rate", "Configures the baud rate (bits per second) for serial communication on the RS-232 data line.", new CustomEnumClass<LX_RS232BaudRateEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_baud_rate=", isRS232, 11, isModbus, 11, isModbus);
            device.AddProperty<string, CustomEnumClass>("Power management", "# sdi_sleep", "Switching the adapter between operational mode and sleep mode.", new CustomEnumClass<SDI12ADPTR_PowerManagementEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_sdi_sleep=", isRS232, 12, isModbus, 12, isModbus);
        }
    }
}
