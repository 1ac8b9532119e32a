/*
 * Describes the SmartObserverPlus data logger: a fixed name and description, a single RS232 rate
 * of 115200, and empty or zero answers to every register query, while its settings are exchanged
 * as '#' text commands. SetMyDevice fills a caller's MyDevice in one pass. It joins the first
 * supplied Version into an integer, builds an RS232 connection only when that type is chosen,
 * records name and interface, marks the device identified, and then adds each property in a fixed
 * order. A property pairs a '#key:' tag from the get_info reply with a '#set_...=' command when it
 * is writable. Five readings are added only for firmware 1.1.2 or later.
 */
using static TalveVio.App_SerialInterface;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Every array getter builds a new array on each call, so a caller may change a returned array
    /// without affecting later calls.
    /// </summary>
    public class SmartObserverPlus : RalsatraDevice
    {
        public string GetName()
        {
            return "SmartObserverPlus";
        }

        public string GetDescription()
        {
            return "Data logger";
        }

        /// <summary>
        /// The only RS232 rate offered is 115200, and SetMyDevice passes this same array to the
        /// RS232 connection it creates.
        /// </summary>
        public int[] GetRS232Baudrate()
        {
            return new int[] { 115200 };
        }

        /// <summary>
        /// An empty array: no RS485 rate is offered for this logger.
        /// </summary>
        public int[] GetRS485Baudrate()
        {
            return new int[] { };
        }

        /// <summary>
        /// Puts the given rate first, then fills the remaining slots with the other supported rates
        /// in their listed order. The result has exactly as many entries as the supported list, so
        /// a requested rate that is not in that list pushes the last supported rate out.
        /// </summary>
        public int[] MostLikelyRS232BaudRateFirst(int baudrate)
        {
            int[] rs232BaudRates = GetRS232Baudrate();
            int[] baudRatesOptions = new int[rs232BaudRates.Length];

            // With the single supported rate 115200 the array has one slot. Asking for 115200 or
            // for 9600 returns just that rate, because the loop below finds no free slot to fill.
            baudRatesOptions[0] = baudrate;
            int mostlikelyIndex = 1;
            for (int i = 0; i < rs232BaudRates.Length; i++)
            {
                if (rs232BaudRates[i] != baudrate)
                {
                    // For a longer list such as {9600, 19200, 115200} and a requested 19200, the
                    // result is {19200, 9600, 115200}; this guard stops filling at the array
                    // length.
                    if (mostlikelyIndex < baudRatesOptions.Length)
                    {
                        baudRatesOptions[mostlikelyIndex] = rs232BaudRates[i];
                        mostlikelyIndex++;
                    }
                }
            }
            return baudRatesOptions;
        }

        /// <summary>
        /// This getter and the other register getters through
        /// GetDynamicFlowProfilerOutgoingRegisters all return empty arrays, and
        /// GetFreqAndRangeRegister returns 0; SetMyDevice reads this logger through text keys
        /// instead.
        /// </summary>
        public int[] GetRequestModbusFirmwareVersionRegister()
        {
            return new int[] { };
        }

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

        /// <summary>
        /// The command that asks the logger to report its settings, framed by line breaks on both
        /// sides. SetMyDevice repeats this literal as the request string for the connection and for
        /// every property.
        /// </summary>
        public string[] GetRequestStrings()
        {
            return new string[] { "\r\n#get_info\r\n" };
        }

        /// <summary>
        /// "firmware" is also the text SetMyDevice hands to the RS232 connection, together with a
        /// line ending.
        /// </summary>
        public string[] GetReceiveStrings()
        {
            return new string[] { "firmware", "logger_id" };
        }

        /// <summary>
        /// Both tag lists start with the key text of the reply, 'firmware:' or 'logger_id:',
        /// followed by a line ending; the firmware list adds an empty entry and a second line
        /// ending.
        /// </summary>
        public string[] GetFirmwareVersionTags()
        {
            return new string[] { "firmware:", "\r\n", "", "\r\n" };
        }

        public string[] GetSerialNumberTags()
        {
            return new string[] { "logger_id:", "\r\n" };
        }

        /// <summary>
        /// No measurement frequency or range tags are given; both lists are empty for this logger.
        /// </summary>
        public string[] GetMeasurementFrequencyTags()
        {
            return new string[] { };
        }

        public string[] GetRangeTags()
        {
            return new string[] { };
        }

        /// <summary>
        /// Zero, as in GetFreqAndRangeRegister; SetMyDevice instead adds the device type as the
        /// '#device_type:' text property.
        /// </summary>
        public int GetDeviceTypeRegister()
        {
            return 0;
        }

        //This has to be called after device identifier name was received
        public void SetMyDevice(ref MyDevice device, System.Version[] versions, ConnectionType connectionType, bool second420, string specialType, bool hz10, int modbusID = 1)
        {
            // The connection and every property below receive this same request string.
            string req = "\r\n#get_info\r\n";
            // Both keep these defaults unless the RS232 branch runs; with another connection type
            // the interface label stays empty and every property gets false for its flags.
            string interface_type = "";
            bool rs232_flag = false;
            // Only the first version is used; an empty array throws IndexOutOfRangeException here,
            // and a null array throws NullReferenceException.
            Version ver = versions[0];
            // The version parts are joined as digits, not weighted: 1.1.2 becomes "112", i.e. 112,
            // and 1.12.0 becomes 1120. A two-part version has Build -1, which is joined as 0.
            int ver_int = Convert.ToInt32(ver.Major.ToString() + ver.Minor.ToString() + Math.Max(ver.Build, 0).ToString());
            // The joined integer goes to the device, while the firmware check below compares the
            // Version object itself, so 1.12.0 (joined 1120) and 2.0.0 (joined 200) still order
            // correctly there.
            device.Version = ver_int;
            if (connectionType == ConnectionType.RS232)
            {
                // The connection gets the count 5, the supported rate list, the request string,
                // "firmware" and a line ending.
                RS232ConnectionType conn = new RS232ConnectionType(5, GetRS232Baudrate(), req, "firmware", "\r\n");
                device.SetupConnection(conn);
                interface_type = "RS 232";
                rs232_flag = true;
            }

            // The name and description come from this class's own getters, so renaming the device
            // means changing GetName and GetDescription.
            device.SetInfo(GetDescription(), GetName(), interface_type);
            // Set before any property is added, and set for every connection type, including those
            // for which no connection was set up above.
            device.DeviceIdentified = true;

            //fw version
            device.AddProperty<string, string>("Firmware version", "#firmware:", "Firmware version of device", "", BoundriesList.NoBoundry,
                PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag);

            // The logger ID gets its own LoggerID category instead of DeviceOperationSetting, and
            // it is writable through '#set_logger_id='.
            device.AddProperty<string, string>("Logger ID", "#logger_id:", "This is a unique numeric identifier of the data logger. The data logger uses this identifier when sending the data to the server. The server uses the logger ID to map the measurements with the corresponding monitoring site. If two data loggers have the same logger ID, it will cause data loss or data corruption on the server.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.LoggerID, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_logger_id=", rs232_flag);

            // Typed Administrator like the firmware version, yet unlike that entry it carries a
            // set command.
            device.AddProperty<string, string>("Device type", "#device_type:", "", "", BoundriesList.NoBoundry,
                PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_device_type=", rs232_flag);

            // The only property that uses the SystemTime type; its write command is '#set_time='.
            device.AddProperty<string, string>("System time", "#time:", "Displays the current time from the data logger's internal clock. By clicking the 'Set to computer time' button the data logger time will immediately be changed to the current computer time. The data logger keeps time in UTC, but for convenience, the displayed time is converted to the local time based on your computer settings.", "", BoundriesList.NoBoundry,
                PropertyType.SystemTime, SettingOrDataType.DeviceOperationSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_time=", rs232_flag);

            // The list {1, 1440} gives the lower and upper limits under MergedBoundry. 1440 is the
            // number of minutes in a day, so scan intervals of 0 or 1441 fall outside.
            device.AddProperty<int, List<int>>("Scan interval", "#scan_interval_min:", "The Scan Interval parameter defines how often the datalogger will perform measurements, specified in minutes. For example, setting the Scan Interval to 30 means the datalogger will take a measurement every 30 minutes.\n\nBetween measurements, the datalogger enters a low-power mode to conserve energy. The Scan Interval works in conjunction with the Accumulation Period to determine how measurements are transmitted to the remote system. If the Accumulation Period is greater than the Scan Interval, the datalogger will store multiple measurements internally before transmitting them as a batch, which can help save battery power by reducing the frequency of telemetry transmissions.\n\nValid values for the Scan Interval range from 1 to 1440 minutes (1 day).", new List<int>() { 1, 1440 }, BoundriesList.MergedBoundry,
                PropertyType.UserInputNumber, SettingOrDataType.DeviceOperationSetting, UnitDisplayed.MinutesDisplayed, req, rs232_flag, "#set_scan_interval_min=", rs232_flag);

            // Unlike the scan interval, this range starts at 0, so an accumulation period of 0
            // lies within {0, 1440}.
            device.AddProperty<int, List<int>>("Accumulation period", "#accumulation_period_min:", "The Accumulation Period parameter defines how long the datalogger will internally accumulate measurements before sending them to the remote system. This parameter is specified in minutes and should be set as a multiple of the Scan Interval. For example:\n\nIf the Scan Interval is 30 minutes and the Accumulation Period is 120 minutes, the datalogger will take 4 measurements (at 30, 60, 90, and 120 minutes) and send all 4 measurements together at the 120-minute mark.\n\nIf the Accumulation Period is less or equal to the Scan Interval, the data is sent immediately after each measurement.\n\nA longer Accumulation Period reduces the frequency of data transmissions, which can significantly conserve battery life, especially in remote deployments. However, longer periods also mean there is a delay in receiving the data on the remote system.", new List<int>() { 0, 1440 }, BoundriesList.MergedBoundry,
                PropertyType.UserInputNumber, SettingOrDataType.DeviceOperationSetting, UnitDisplayed.MinutesDisplayed, req, rs232_flag, "#set_accumulation_period_min=", rs232_flag);

            // These readings are only listed for firmware whose version is at least 1.1.2: 1.1.2
            // qualifies, 1.1.1 does not, and 2.0.0 does.
            if (ver >= new Version(1, 1, 2))
            {
                device.AddProperty<int, List<int>>("Input voltage", "#bq_in_vlt(mV):", "Input voltage", new List<int>() { 0, 65535 }, BoundriesList.NoBoundry,
                   PropertyType.UserInputNumber, SettingOrDataType.DeviceOperationSetting, UnitDisplayed.VoltageUnitDisplayed, req, rs232_flag, "");

                device.AddProperty<int, List<int>>("Battery voltage", "#bq_bat_vlt(mV):", "Battery voltage", new List<int>() { 0, 65535 }, BoundriesList.NoBoundry,
                   PropertyType.UserInputNumber, SettingOrDataType.DeviceOperationSetting, UnitDisplayed.VoltageUnitDisplayed, req, rs232_flag, "=");

                // The key text names the unit: (mV) for the two voltages, (C) for temperature and
                // (%) for humidity. The temperature uses double limits of -15000 to 15000 with
                // NoBoundry.
                device.AddProperty<double, List<double>>("Datalogger temperature", "#hygro_t(C):", "Datalogger temperature", new List<double>() { -15000, 15000 }, BoundriesList.NoBoundry,
                   PropertyType.UserInputNumber, SettingOrDataType.DeviceOperationSetting, UnitDisplayed.TemperatureUnitDisplayed, req, rs232_flag, "");

                device.AddProperty<double, List<double>>("Relative humidity", "#hygro_h(%):", "Relative humidity", new List<double>() { 0, 100 }, BoundriesList.NoBoundry,
                   PropertyType.UserInputNumber, SettingOrDataType.DeviceOperationSetting, UnitDisplayed.PercentageDisplayed, req, rs232_flag, "");

                // Battery charge current has no unit marker in its key and shares the {0, 100}
                // limits used for humidity.
                device.AddProperty<double, List<double>>("Battery charge current", "#bat_gauge_current:", "Battery charge current", new List<double>() { 0, 100 }, BoundriesList.NoBoundry,
                   PropertyType.UserInputNumber, SettingOrDataType.DeviceOperationSetting, UnitDisplayed.CurrentUnitDisplayed, req, rs232_flag, "");
            }

            // All slot A entries share the SlotASetting category and the '#slot_a' key prefix; the
            // modem choices come from SmartObserverPlus_SlotEnum.
            device.AddProperty<string, CustomEnumClass>("Modem A", "#slot_a:", "Add description", new CustomEnumClass<SmartObserverPlus_SlotEnum>(), BoundriesList.NoBoundry,
                PropertyType.UserConfigEnum, SettingOrDataType.SlotASetting, UnitDisplayed.NotDisplayed,
                req, rs232_flag, "#set_xxx_slot_a=", rs232_flag);

            // APN, username, password and DNS are free text (UserInputString) with an empty
            // default, and each has its own '#set_slot_a_gprs_...=' command.
            device.AddProperty<string, string>("APN", "#slot_a_gprs_apn:", "GPRS APN is defined by the mobile operator that provided the SIM card for the data logger. Make sure that the correct APN, as provided by the operator, is entered. If APN is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.SlotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_slot_a_gprs_apn=", rs232_flag);

            device.AddProperty<string, string>("Username", "#slot_a_gprs_username:", "The username for the GPRS connection that is defined by the mobile operator. Make sure that the correct username, as provided by the operator, is entered. If the username is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.SlotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_slot_a_gprs_username=", rs232_flag);

            device.AddProperty<string, string>("Password", "#slot_a_gprs_password:", "The password for the GPRS connection that is defined by the mobile operator. Make sure that the correct password, as provided by the operator, is entered. If the password is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.SlotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_slot_a_gprs_password=", rs232_flag);

            device.AddProperty<string, string>("DNS", "#slot_a_gprs_dns:", "The IP address for the DNS server. It is typically provided by the mobile operator. If the mobile operator does not specify the DNS, you can use any of the public DNS servers (8.8.8.8, 8.8.4.4, or 1.1.1.1). On some networks, public DNS servers will not work, so make sure that you check this setting with the mobile operator.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.SlotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_slot_a_gprs_dns=", rs232_flag);

            // The operator lock reuses the SmartObserver_MobileOperatorLockEnum choices; the
            // charge, USB and SD card enums below also come from SmartObserver types.
            device.AddProperty<string, CustomEnumClass>("Mobile operator lock", "#slot_a_mob_operator_lock:", "Defines the GPRS modem behavior when the home mobile network is not available. The 'Default' setting will allow the modem to connect to any available network, provided that it is supported by the SIM card. The 'Disable roaming' setting will disable roaming and ensure that no roaming costs will be charged. The 'Lock to operator' setting is the most restrictive and will allow the modem to connect only to the home network.", new CustomEnumClass<SmartObserver_MobileOperatorLockEnum>(), BoundriesList.NoBoundry,
                PropertyType.UserConfigEnum, SettingOrDataType.SlotASetting, UnitDisplayed.NotDisplayed,
                req, rs232_flag, "#set_slot_a_mob_operator_lock=", rs232_flag);

            // Status and RSSI pass an empty string where writable entries pass a set command, and
            // they pass no second flag.
            device.AddProperty<string, string>("Modem status", "#slot_a_status:", "", "", BoundriesList.NoBoundry,
                PropertyType.Administrator, SettingOrDataType.SlotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "");

            device.AddProperty<string, string>("RSSI", "#slot_a_rssi:", "", "", BoundriesList.NoBoundry,
                PropertyType.Administrator, SettingOrDataType.SlotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "");

            // Slot B repeats the slot A block under the same display names. Only the '#slot_b'
            // keys, the set commands and the SlotBSetting category tell the two apart, so a change
            // to one slot's entries has a counterpart in the other.
            device.AddProperty<string, CustomEnumClass>("Modem B", "#slot_b:", "Add description", new CustomEnumClass<SmartObserverPlus_SlotEnum>(), BoundriesList.NoBoundry,
                PropertyType.UserConfigEnum, SettingOrDataType.SlotBSetting, UnitDisplayed.NotDisplayed,
                req, rs232_flag, "#set_xxx_slot_b=", rs232_flag);

            device.AddProperty<string, string>("APN", "#slot_b_gprs_apn:", "GPRS APN is defined by the mobile operator that provided the SIM card for the data logger. Make sure that the correct APN, as provided by the operator, is entered. If APN is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.SlotBSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_slot_b_gprs_apn=", rs232_flag);

            device.AddProperty<string, string>("Username", "#slot_b_gprs_username:", "The username for the GPRS connection that is defined by the mobile operator. Make sure that the correct username, as provided by the operator, is entered. If the username is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.SlotBSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_slot_b_gprs_username=", rs232_flag);

            device.AddProperty<string, string>("Password", "#slot_b_gprs_password:", "The password for the GPRS connection that is defined by the mobile operator. Make sure that the correct password, as provided by the operator, is entered. If the password is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.SlotBSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_slot_b_gprs_password=", rs232_flag);

            device.AddProperty<string, string>("DNS", "#slot_b_gprs_dns:", "The IP address for the DNS server. It is typically provided by the mobile operator. If the mobile operator does not specify the DNS, you can use any of the public DNS servers (8.8.8.8, 8.8.4.4, or 1.1.1.1). On some networks, public DNS servers will not work, so make sure that you check this setting with the mobile operator.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.SlotBSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_slot_b_gprs_dns=", rs232_flag);

            device.AddProperty<string, CustomEnumClass>("Mobile operator lock", "#slot_b_mob_operator_lock:", "Defines the GPRS modem behavior when the home mobile network is not available. The 'Default' setting will allow the modem to connect to any available network, provided that it is supported by the SIM card. The 'Disable roaming' setting will disable roaming and ensure that no roaming costs will be charged. The 'Lock to operator' setting is the most restrictive and will allow the modem to connect only to the home network.", new CustomEnumClass<SmartObserver_MobileOperatorLockEnum>(), BoundriesList.NoBoundry,
                PropertyType.UserConfigEnum, SettingOrDataType.SlotBSetting, UnitDisplayed.NotDisplayed,
                req, rs232_flag, "#set_slot_b_mob_operator_lock=", rs232_flag);

            device.AddProperty<string, string>("Modem status", "#slot_b_status:", "", "", BoundriesList.NoBoundry,
                PropertyType.Administrator, SettingOrDataType.SlotBSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "");

            device.AddProperty<string, string>("RSSI", "#slot_b_rssi:", "", "", BoundriesList.NoBoundry,
                PropertyType.Administrator, SettingOrDataType.SlotBSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "");

            // Battery settings use {0, 65535}, the range of an unsigned 16-bit value, with
            // NoBoundry; the unit shown comes from UnitDisplayed and not from the key.
            device.AddProperty<int, List<int>>("Charge current", "#charge_current:", "The maximum charging current for the battery. Check the battery datasheet and ensure that this parameter is not larger than the maximum charging current specified in the battery datasheet. It is recommended to set this parameter to a value that is 10 percent lower than the maximum allowed charging current.", new List<int>() { 0, 65535 }, BoundriesList.NoBoundry,
                PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.CurrentUnitDisplayed, req, rs232_flag, "#set_charge_current=", rs232_flag);

            // Max. charge voltage and MPPT voltage share the voltage unit and the full 0 to 65535
            // range; only the key and the set command differ.
            device.AddProperty<int, List<int>>("Max. charge voltage", "#max_charge_voltage:", "This is the maximum charging voltage for the battery. Check the battery datasheet and enter the specified value.", new List<int>() { 0, 65535 }, BoundriesList.NoBoundry,
                PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.VoltageUnitDisplayed, req, rs232_flag, "#set_max_charge_voltage=", rs232_flag);

            device.AddProperty<int, List<int>>("MPPT voltage", "#mppt_voltage:", "This is the voltage specified in the solar panel datasheet. It is the voltage level at which the charging of the battery will start.", new List<int>() { 0, 65535 }, BoundriesList.NoBoundry,
                PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.VoltageUnitDisplayed, req, rs232_flag, "#set_mppt_voltage=", rs232_flag);

            // The only battery setting with MergedBoundry. Its limits are -40 and 85 degrees, so
            // the typical -10 to -30 range in the description fits inside.
            device.AddProperty<int, List<int>>("No-charge temp.", "#no_charge_temperature:", "This is the minimum temperature for charging the battery. When the environment temperature is lower, the battery will not be charged in order to prevent battery damage. Typically, this value should be between -10 °C and -30 °C, depending on the battery type. Please check the battery datasheet to configure the correct value.", new List<int>() { -40, 85 }, BoundriesList.MergedBoundry,
                PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.TemperatureUnitDisplayed, req, rs232_flag, "#set_no_charge_temperature=", rs232_flag);

            // Full charge capacity uses its own battery charge unit but the same 0 to 65535 limits
            // as the other battery entries.
            device.AddProperty<int, List<int>>("Full charge capacity", "#battery_full_charge_capacity:", "Specify the total capacity of the connected battery when fully charged. While this value does not influence the datalogger's operation (and can be left unchanged), it assists in monitoring the battery's remaining power.", new List<int>() { 0, 65535 }, BoundriesList.NoBoundry,
                PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.BatteryChargeUnitDisplayed, req, rs232_flag, "#set_battery_full_charge_capacity=", rs232_flag);

            // Charging on or off is a choice from SmartObserver_EnableChargeEnum, written with
            // '#set_enable_charge='.
            device.AddProperty<string, CustomEnumClass>("Enable charge", "#enable_charge:", "Enable or disable battery charging. In normal operation mode, this parameter should be set to 'Enable'.", new CustomEnumClass<SmartObserver_EnableChargeEnum>(), BoundriesList.NoBoundry,
                PropertyType.UserConfigEnum, SettingOrDataType.BatterySetting, UnitDisplayed.NotDisplayed,
                req, rs232_flag, "#set_enable_charge=", rs232_flag);

            // The Ethernet entries share CommunicationInterfacesSetting. The address assignment
            // choice comes from SmartObserverPlus_DHCPEnum, and the four static address fields
            // after it are writable.
            device.AddProperty<string, CustomEnumClass>("Address assignment", "#eth_dhcp:", "Choose how the datalogger's IP address will be assigned. If using DHCP, the datalogger will connect to a router and receive an IP address automatically. If using a Static IP, you will need to manually enter the IP address details.", new CustomEnumClass<SmartObserverPlus_DHCPEnum>(), BoundriesList.NoBoundry,
                PropertyType.UserConfigEnum, SettingOrDataType.CommunicationInterfacesSetting, UnitDisplayed.NotDisplayed,
                req, rs232_flag, "#set_eth_dhcp=", rs232_flag);

            // IP address, subnet mask, gateway and DNS addresses are plain strings with an empty
            // default; no format check is made on them in this class.
            device.AddProperty<string, string>("IP address", "#eth_ip_address:", "Manually enter the IP address for the datalogger when using Static IP configuration.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.CommunicationInterfacesSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_eth_ip_address=", rs232_flag);

            device.AddProperty<string, string>("Subnet mask", "#eth_subnet_mask:", "Enter the subnet mask for the network to define the network segment for the datalogger.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.CommunicationInterfacesSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_eth_subnet_mask=", rs232_flag);

            device.AddProperty<string, string>("Gateway address", "#eth_gateway_address:", "Enter the IP address of the network gateway, which allows the datalogger to communicate with devices outside its local network.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.CommunicationInterfacesSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_eth_gateway_address=", rs232_flag);

            device.AddProperty<string, string>("DNS addresses", "#eth_dns:", "Enter one or more DNS server addresses. You can use public DNS servers like 8.8.8.8 or 1.1.1.1 if needed.", "", BoundriesList.NoBoundry,
                PropertyType.UserInputString, SettingOrDataType.CommunicationInterfacesSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_eth_dns=", rs232_flag);

            // The DHCP-assigned address is added with no set command, while the MAC address below
            // has '#set_eth_mac='.
            device.AddProperty<string, string>("DHCP IP address", "#eth_dhcp_ip_address:", "This is the IP address assigned to the datalogger by the network router. To set a fixed IP address, change the 'Address assignment' setting from 'Automatic (DHCP)' to 'Manual'.", "", BoundriesList.NoBoundry,
               PropertyType.UserInputString, SettingOrDataType.CommunicationInterfacesSetting, UnitDisplayed.NotDisplayed, req, rs232_flag);

            device.AddProperty<string, string>("MAC address", "#eth_mac:", "This is the hardware MAC address of the data logger, the value is assigned at the factory and cannot be changed.", "", BoundriesList.NoBoundry,
               PropertyType.UserInputString, SettingOrDataType.CommunicationInterfacesSetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#set_eth_mac=", rs232_flag);

            // The storage entries are all NotASetting. Internal storage, USB, SD card and the two
            // info entries have no set command.
            device.AddProperty<string, string>("Internal storage", "#internal_storage:", "", "", BoundriesList.NoBoundry,
               PropertyType.UserInputString, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag);

            device.AddProperty<string, CustomEnumClass>("USB", "#usb:", "", new CustomEnumClass<SmartObserver_USBEnum>(), BoundriesList.NoBoundry,
                PropertyType.UserConfigEnum, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed,
                req, rs232_flag);

            device.AddProperty<string, CustomEnumClass>("SD card", "#sdcard:", "", new CustomEnumClass<SmartObserver_SDCardEnum>(), BoundriesList.NoBoundry,
                PropertyType.UserConfigEnum, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed,
                req, rs232_flag);

            // The info entries are strings read from '#usb_flash_info:' and '#sdcard_info:', with
            // no set command.
            device.AddProperty<string, string>("USB flash info", "#usb_flash_info:", "", "", BoundriesList.NoBoundry,
               PropertyType.UserInputString, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag);

            device.AddProperty<string, string>("SD card info", "#sdcard_info:", "", "", BoundriesList.NoBoundry,
               PropertyType.UserInputString, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag);

            // The two store entries write with '#save_usb=' and '#save_sd=', the only write
            // commands here without the 'set_' prefix.
            device.AddProperty<string, string>("USB store", "#save_usb:", "", "", BoundriesList.NoBoundry,
               PropertyType.UserInputString, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#save_usb=", rs232_flag);

            device.AddProperty<string, string>("SD card store", "#save_sd:", "", "", BoundriesList.NoBoundry,
               PropertyType.UserInputString, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, req, rs232_flag, "#save_sd=", rs232_flag);
        }
    }
}
