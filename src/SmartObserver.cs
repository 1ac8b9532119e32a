/*
 * Describes a SmartObserver data logger to the host application. The get methods return fixed
 * answers: one RS232 rate of 115200, no RS485 rates, a single "#get_info" request with the words
 * its reply should contain, and empty register arrays or zero for every Modbus register query.
 * SetMyDevice fills the caller's MyDevice: it encodes the firmware version as an integer, sets up
 * an RS232 connection when that is the connection type, marks the device identified and registers
 * each readable and configurable property. Every property is read with the same "#get_info"
 * request, and each one except the firmware version also gets its own "#set_...=" command.
 */
namespace TalveVio
{
    public class SmartObserver : RalsatraDevice
    {
        public string GetName() { return "SmartObserver"; }
        public string GetDescription() { return "Data logger"; }
        /// <summary>
        /// The only RS232 rate is 115200, and the RS485 list on the next line is empty.
        /// </summary>
        public int[] GetRS232Baudrate() { return new int[] { 115200 }; }
        public int[] GetRS485Baudrate() { return new int[] { }; }
        /// <summary>
        /// Builds an array with the requested rate first, followed by the other supported rates in
        /// their listed order, and skips the entry equal to the requested rate. The result has the
        /// same length as the supported list. With the single-entry list, passing 115200 sets
        /// result[0] to 115200, and the loop then skips the only entry because it is equal, so the
        /// result is {115200}.
        /// </summary>
        public int[] MostLikelyRS232BaudRateFirst(int baudrate)
        {
            int[] baudrates = GetRS232Baudrate();
            int[] result = new int[baudrates.Length];
            result[0] = baudrate;
            int index = 1;
            for (int i = 0; i < baudrates.Length; i++)
            {
                if (baudrates[i] != baudrate)
                {
                    result[index] = baudrates[i];
                    index++;
                }
            }
            return result;
        }
        /// <summary>
        /// These register getters and the two below return empty arrays or 0 because the device is
        /// configured through text commands rather than Modbus registers.
        /// </summary>
        public int[] GetRequestModbusFirmwareVersionRegister() { return new int[] { }; }
        public int[] GetFlowParamsRegisters() { return new int[] { }; }
        public int[] GetXCoordinatesRegisters() { return new int[] { }; }
        public int[] GetYCoordinatesRegisters() { return new int[] { }; }
        public int[] GetLevelRegisters() { return new int[] { }; }
        public int[] GetKFactorRegisters() { return new int[] { }; }
        public int[] GetDynamicFlowProfilerStatusRegisters() { return new int[] { }; }
        public int[] GetDynamicFlowProfilerIncomingRegisters() { return new int[] { }; }
        public int[] GetDynamicFlowProfilerOutgoingRegisters() { return new int[] { }; }
        public int GetFreqAndRangeRegister() { return 0; }
        /// <summary>
        /// The request is wrapped in CR LF on both sides. SetMyDevice repeats the same text as its
        /// requestString.
        /// </summary>
        public string[] GetRequestStrings() { return new string[] { "\r\n#get_info\r\n" }; }
        /// <summary>
        /// These are the words expected in the reply to "#get_info". They match the keys of the
        /// firmware and logger ID properties.
        /// </summary>
        public string[] GetReceiveStrings() { return new string[] { "firmware", "logger_id" }; }
        public string[] GetFirmwareVersionTags() { return new string[] { "firmware:", "\r\n", "", "\r\n" }; }
        /// <summary>
        /// The serial number is bracketed by the "logger_id:" key and a line ending. The same key
        /// identifies the Logger ID property.
        /// </summary>
        public string[] GetSerialNumberTags() { return new string[] { "logger_id:", "\r\n" }; }
        public string[] GetMeasurementFrequencyTags() { return new string[] { }; }
        public string[] GetRangeTags() { return new string[] { }; }
        public int GetDeviceTypeRegister() { return 0; }
        /// <summary>
        /// The ref device is changed in place. Only versions[0] is read from the versions array.
        /// </summary>
        public void SetMyDevice(ref MyDevice device, System.Version[] versions, App_SerialInterface.ConnectionType connectionType, bool second420, string specialType, bool hz10, int modbusID = 1)
        {
            string requestString = "\r\n#get_info\r\n";
            string text = "";
            // Stays false unless the connection is RS232. It is passed to every property below,
            // once next to the request and, for writable properties, again next to the set
            // command.
            bool rs232 = false;
            System.Version version = versions[0];
            int temp;
            // Joins the Major, Minor and Build numbers as decimal text without padding and parses
            // the result. For example, version 1.2.3 gives "123", stored as 123, and 1.12.3 gives
            // 1123.
            temp = System.Convert.ToInt32(version.Major.ToString() + version.Minor.ToString() + version.Build.ToString());
            device.Version = temp;
            // Only an RS232 connection gets a connection object and a label. For any other
            // connection type, no connection is set up, the label stays empty and rs232 stays
            // false.
            if (connectionType == App_SerialInterface.ConnectionType.RS232)
            {
                RS232ConnectionType connection;
                // Uses the full supported baud rate list, the "#get_info" request, "firmware" as
                // the expected reply word and CR LF as the terminator.
                connection = new RS232ConnectionType(5, GetRS232Baudrate(), requestString, "firmware", "\r\n");
                device.SetupConnection(connection);
                text = "RS 232";
                rs232 = true;
            }
            // Description, name and the connection label ("RS 232" or empty) are stored on the
            // device.
            device.SetInfo(GetDescription(), GetName(), text);
            device.DeviceIdentified = true;
            // The firmware version is read-only. It gets an empty set command and false in the
            // flag after it, unlike the properties below, which get a "#set_...=" prefix and
            // rs232. It is marked as an Administrator property that is not a setting.
            device.AddProperty<string, string>("Firmware version", "firmware", "Firmware version of device", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, requestString, rs232, "", false, 0, false, 0, false);
            // The Logger ID is an Administrator property, but unlike the firmware version it is
            // writable through "#set_logger_id=". It is tagged as SettingOrDataType.LoggerID
            // rather than a GPRS or battery setting.
            device.AddProperty<string, string>("Logger ID", "logger_id", "This is a unique numeric identifier of the data logger. The data logger uses this identifier when sending the data to the server. The server uses the logger ID to map the measurements with the corresponding monitoring site. If two data loggers have the same logger ID, it will cause data loss or data corruption on the server.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.LoggerID, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_logger_id=", rs232, 0, false, 0, false);
            // This and the next five properties are free-text GPRS settings. Each has its own key,
            // read from the "#get_info" reply, and its own set command. They start with an empty
            // string value.
            device.AddProperty<string, string>("APN", "gprs_apn", "GPRS APN is defined by the mobile operator that provided the SIM card for the data logger. Make sure that the correct APN, as provided by the operator, is entered. If APN is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.GPRSSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_gprs_apn=", rs232, 0, false, 0, false);
            device.AddProperty<string, string>("Username", "gprs_username", "The username for the GPRS connection that is defined by the mobile operator. Make sure that the correct username, as provided by the operator, is entered. If the username is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.GPRSSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_gprs_username=", rs232, 0, false, 0, false);
            device.AddProperty<string, string>("Password", "gprs_password", "The password for the GPRS connection that is defined by the mobile operator. Make sure that the correct password, as provided by the operator, is entered. If the password is missing or incorrect, it is possible that the data logger will not be able to establish an internet connection.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.GPRSSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_gprs_password=", rs232, 0, false, 0, false);
            device.AddProperty<string, string>("DNS", "gprs_dns", "The IP address for the DNS server. It is typically provided by the mobile operator. If the mobile operator does not specify the DNS, you can use any of the public DNS servers (8.8.8.8, 8.8.4.4, or 1.1.1.1). On some networks, public DNS servers will not work, so make sure that you check this setting with the mobile operator.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.GPRSSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_gprs_dns=", rs232, 0, false, 0, false);
            // Server address is kept as a single string that holds both host and port.
            device.AddProperty<string, string>("Server address", "server_address", "This is the address and the port to the Ralsatra Hydroview server that will receive the data from the data logger. The address can be either a server name (such as www.data-server.example) or an IP address. The default port is 80 and should be entered after the colon character (www.data-server.example:80).", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.GPRSSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_server_address=", rs232, 0, false, 0, false);
            device.AddProperty<string, string>("Script path", "script_path", "This is the path to the server script which will receive the data when using SmartObserver with Ralsatra Hydroview. This should be set to '/send_data.'", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.GPRSSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_script_path=", rs232, 0, false, 0, false);
            // Enum-valued settings get a new CustomEnumClass instance of their own enum type as
            // their value. Their property type is UserConfigEnum instead of UserInputString.
            device.AddProperty<string, CustomEnumClass>("Mobile operator lock", "mob_operator_lock", "Defines the GPRS modem behavior when the home mobile network is not available. The 'Default' setting will allow the modem to connect to any available network, provided that it is supported by the SIM card. The 'Disable roaming' setting will disable roaming and ensure that no roaming costs will be charged. The 'Lock to operator' setting is the most restrictive and will allow the modem to connect only to the home network.", new CustomEnumClass<SmartObserver_MobileOperatorLockEnum>(), BoundriesList.NoBoundry, PropertyType.UserConfigEnum, SettingOrDataType.GPRSSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_mob_operator_lock=", rs232, 0, false, 0, false);
            // The modem connection type is registered as another GPRS setting, using its own enum.
            device.AddProperty<string, CustomEnumClass>("Modem connection", "modem_connection_type", "Configure whether to connect to a standard GSM/GPRS mobile network or to use LTE-M connection. This setting must be configured according to the SIM card used because some SIM cards support only one type of connection.", new CustomEnumClass<SmartObserver_ModemConnectionTypeEnum>(), BoundriesList.NoBoundry, PropertyType.UserConfigEnum, SettingOrDataType.GPRSSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_modem_connection_type=", rs232, 0, false, 0, false);
            // Numeric battery settings use int values with a two-element list { 0, 65535 } and
            // BoundriesList.NoBoundry. The displayed unit is current here and voltage for the next
            // two properties.
            device.AddProperty<int, System.Collections.Generic.List<int>>("Charge current", "charge_current", "The maximum charging current for the battery. Check the battery datasheet and ensure that this parameter is not larger than the maximum charging current specified in the battery datasheet. It is recommended to set this parameter to a value that is 10 percent lower than the maximum allowed charging current.", new System.Collections.Generic.List<int> { 0, 65535 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.CurrentUnitDisplayed, requestString, rs232, "#set_charge_current=", rs232, 0, false, 0, false);
            device.AddProperty<int, System.Collections.Generic.List<int>>("Max. charge voltage", "max_charge_voltage", "This is the maximum charging voltage for the battery. Check the battery datasheet and enter the specified value.", new System.Collections.Generic.List<int> { 0, 65535 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.VoltageUnitDisplayed, requestString, rs232, "#set_max_charge_voltage=", rs232, 0, false, 0, false);
            device.AddProperty<int, System.Collections.Generic.List<int>>("MPPT voltage", "mppt_voltage", "This is the voltage specified in the solar panel datasheet. It is the voltage level at which the charging of the battery will start.", new System.Collections.Generic.List<int> { 0, 65535 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.VoltageUnitDisplayed, requestString, rs232, "#set_mppt_voltage=", rs232, 0, false, 0, false);
            // The no-charge temperature uses the list { -100, -100 } and the temperature unit, and
            // is otherwise registered like the other numeric battery settings.
            device.AddProperty<int, System.Collections.Generic.List<int>>("No-charge temp.", "no_charge_temperature", "This is the minimum temperature for charging the battery. When the environment temperature is lower, the battery will not be charged in order to prevent battery damage. Typically, this value should be between -10 °C and -30 °C, depending on the battery type. Please check the battery datasheet to configure the correct value.", new System.Collections.Generic.List<int> { -100, -100 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.BatterySetting, UnitDisplayed.TemperatureUnitDisplayed, requestString, rs232, "#set_no_charge_temperature=", rs232, 0, false, 0, false);
            // Battery charging on or off is an enum battery setting with its own set command.
            device.AddProperty<string, CustomEnumClass>("Enable charge", "enable_charge", "Enable or disable battery charging. In normal operation mode, this parameter should be set to 'Enable'.", new CustomEnumClass<SmartObserver_EnableChargeEnum>(), BoundriesList.NoBoundry, PropertyType.UserConfigEnum, SettingOrDataType.BatterySetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_enable_charge=", rs232, 0, false, 0, false);
            // This is the only property in the IOSetting group. It uses an enum for sending an
            // alert on GPIO changes.
            device.AddProperty<string, CustomEnumClass>("Send alert on GPIO", "send_alert_on_gpio", "Enable this parameter to start monitoring signal change on digital inputs. Whenever the change in the digital input is detected, the data logger will connect to the server and send an alert. If digital inputs are not used, set this parameter to 'Do not send alert.'", new CustomEnumClass<SmartObserver_GPIOAlertEnum>(), BoundriesList.NoBoundry, PropertyType.UserConfigEnum, SettingOrDataType.IOSetting, UnitDisplayed.NotDisplayed, requestString, rs232, "#set_send_alert_on_gpio=", rs232, 0, false, 0, false);
        }
    }
}
