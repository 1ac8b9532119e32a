using System;
using System.Collections.Generic;
using static TalveVio.App_SerialInterface;

namespace TalveVio
{
    /// <summary>
    /// The camera. Over RS-232 each setting comes as "#name:value"; over Modbus every register is
    /// taken as the unsigned value the camera sends (MyDevice does not sign-extend it for this
    /// model). The snapshot, zoom and focus registers 35 to 37 are driven by the image page.
    /// </summary>
    public class HydroCam : RalsatraDevice
    {
        public string GetName()
        {
            return "HydroCam";
        }

        public string GetDescription()
        {
            return "Camera";
        }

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
                1200,
                2400,
                4800,
                9600,
                14400,
                19200,
                38400,
                57600
            };
            return baudrates;
        }

        /// <summary>
        /// The given rate first, then the other RS-232 rates in list order. The given rate has to
        /// be one of the listed rates.
        /// </summary>
        public int[] MostLikelyRS232BaudRateFirst(int baudrate)
        {
            return RalsatraDeviceBaudRates.MostLikelyFirst(GetRS232Baudrate(), baudrate);
        }

        public int[] GetRequestModbusFirmwareVersionRegister()
        {
            return new int[] { 23 };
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

        public int GetDeviceTypeRegister()
        {
            return 0;
        }

        public string[] GetRequestStrings()
        {
            return new string[] { "\r\n#get_info\r\n" };
        }

        public string[] GetReceiveStrings()
        {
            return new string[] { "#firmware", "#serial_id" };
        }

        public string[] GetFirmwareVersionTags()
        {
            return new string[] { "#firmware:", "\r\n" };
        }

        public string[] GetSerialNumberTags()
        {
            return new string[] { "#serial_id:", "\r\n" };
        }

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
            Version ver = versions[0];
            int firmwareNumber = Convert.ToInt32(ver.Major.ToString() + ver.Minor.ToString() + ver.Build.ToString());
            device.Version = firmwareNumber;
            if (connectionType == ConnectionType.RS232)
            {
                RS232ConnectionType rect = new RS232ConnectionType(5, GetRS232Baudrate(), request, "#firmware", "\r\n");
                device.SetupConnection(rect);
                communication_type = "RS 232";
                isRS232 = true;
            }
            else
            {
                // Snapshot, zoom and focus (35 to 37) are read by the image page itself.
                RS485ConnectionType rect = new RS485ConnectionType(5, modbusID, new int[] { 9, 10, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47 });
                device.SetupConnection(rect);
                communication_type = "Modbus";
                isModbus = true;
            }
            device.SetInfo(GetDescription(), GetName(), communication_type);
            device.DeviceIdentified = true;

            // Device information. Over Modbus the serial number is read from registers 9 and 10.
            device.AddProperty<string, string>("Firmware version", "#firmware", "The current firmware version on the camera.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 23, isModbus, 0, false);
            device.AddProperty<int, List<int>>("Serial number", "#serial_id", "This is the unique serial number of the camera. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 9, isModbus, 0, false);
            device.AddProperty<int, List<int>>("Serial number1", "#serial_id1", "This is the unique serial number of the camera. Use this serial number when reporting any problems back to the manufacturer.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 10, isModbus, 0, false);
            device.AddProperty<int, List<int>>("Reset", "#hydrocam_reset", "Restarts the camera.", new List<int> { 0, 1 }, BoundriesList.MergedBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "#hydrocam_reset=", isRS232, 0, false, 22, isModbus);

            // Camera settings
            device.AddProperty<int, List<int>>("Resolution width", "#resolution_x", "Width of the image in pixels.", new List<int> { 160, 2592 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_resolution_x=", isRS232, 24, isModbus, 24, isModbus);
            device.AddProperty<int, List<int>>("Resolution height", "#resolution_y", "Height of the image in pixels.", new List<int> { 120, 1944 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_resolution_y=", isRS232, 25, isModbus, 25, isModbus);
            device.AddProperty<int, List<int>>("Zoom position", "#zoom_position", "Current position of the zoom lens.", new List<int> { -1, 65_535 }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 26, isModbus, 0, false);
            device.AddProperty<int, List<int>>("Autofocus point X", "#autofocus_point_x", "Horizontal position of the point the camera focuses on.", new List<int> { 0, 65_535 }, BoundriesList.NoBoundry, PropertyType.SelectPoint, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autofocus_point_x=", isRS232, 27, isModbus, 27, isModbus);
            device.AddProperty<int, List<int>>("Autofocus point Y", "#autofocus_point_y", "Vertical position of the point the camera focuses on.", new List<int> { 0, 65_535 }, BoundriesList.NoBoundry, PropertyType.SelectPoint, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autofocus_point_y=", isRS232, 28, isModbus, 28, isModbus);
            device.AddProperty<int, List<int>>("Autoexposure region X", "#autoexposure_region_x", "Left edge of the region used for automatic exposure.", new List<int> { 0, 65_535 }, BoundriesList.NoBoundry, PropertyType.SelectArea, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autoexposure_region_x=", isRS232, 29, isModbus, 29, isModbus);
            device.AddProperty<int, List<int>>("Autoexposure region Y", "#autoexposure_region_y", "Top edge of the region used for automatic exposure.", new List<int> { 0, 65_535 }, BoundriesList.NoBoundry, PropertyType.SelectArea, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autoexposure_region_y=", isRS232, 30, isModbus, 30, isModbus);
            device.AddProperty<int, List<int>>("Autoexposure region width", "#autoexposure_region_w", "Width of the region used for automatic exposure.", new List<int> { 0, 65_535 }, BoundriesList.NoBoundry, PropertyType.SelectArea, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autoexposure_region_w=", isRS232, 31, isModbus, 31, isModbus);
            device.AddProperty<int, List<int>>("Autoexposure region height", "#autoexposure_region_h", "Height of the region used for automatic exposure.", new List<int> { 0, 65_535 }, BoundriesList.NoBoundry, PropertyType.SelectArea, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autoexposure_region_h=", isRS232, 32, isModbus, 32, isModbus);
            device.AddProperty<int, List<int>>("White balance offset red", "#wb_offset_r", "Correction of the red channel of the white balance.", new List<int> { 0, 255 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_wb_offset_r=", isRS232, 33, isModbus, 33, isModbus);
            device.AddProperty<int, List<int>>("White balance offset green", "#wb_offset_g", "Correction of the green channel of the white balance.", new List<int> { 0, 255 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_wb_offset_g=", isRS232, 34, isModbus, 34, isModbus);
            device.AddProperty<int, List<int>>("White balance offset blue", "#wb_offset_b", "Correction of the blue channel of the white balance.", new List<int> { 0, 255 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_wb_offset_b=", isRS232, 38, isModbus, 38, isModbus);
            device.AddProperty<string, CustomEnumClass>("Color correction mode", "#color_correction_mode", "Selects one of the colour correction modes of the image sensor.", new CustomEnumClass<HydroCam_ColorCorrectionModeEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_color_correction_mode=", isRS232, 39, isModbus, 39, isModbus);
            device.AddProperty<string, CustomEnumClass>("IR filter", "#ir_filter", "Selects the day or the night filter in front of the image sensor.", new CustomEnumClass<HydroCam_IRFilterEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_ir_filter=", isRS232, 40, isModbus, 40, isModbus);
            device.AddProperty<string, CustomEnumClass>("Privacy mask", "#blackout_mode", "Hides the blackout regions in every image.", new CustomEnumClass<HydroCam_BlackoutModeEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_blackout_mode=", isRS232, 41, isModbus, 41, isModbus);
            device.AddProperty<string, string>("Privacy mask fill", "#blackout_fill", "How the blackout regions are filled: black or pattern.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_blackout_fill=", isRS232, 0, false, 0, false);

            // Modbus settings
            device.AddProperty<int, List<int>>("Modbus address", "#modbus_address", "Configures the device (slave) ID used for the Modbus RTU protocol.", new List<int> { 1, 247 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.CameraModbusSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_address=", isRS232, 42, isModbus, 42, isModbus);
            device.AddProperty<int, CustomEnumClass>("Modbus baud rate", "#modbus_baudrate", "Configures the baud rate (bits per second) of the Modbus RTU line.", new CustomEnumClass<HydroCam_ModbusBaudRateEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraModbusSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_baudrate=", isRS232, 43, isModbus, 43, isModbus);
            device.AddProperty<string, CustomEnumClass>("Modbus parity", "#modbus_parity", "Parity of the Modbus RTU line.", new CustomEnumClass<HydroCam_ModbusParityEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraModbusSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_parity=", isRS232, 44, isModbus, 44, isModbus);
            device.AddProperty<string, CustomEnumClass>("Modbus stop bits", "#modbus_stopbits", "Stop bits of the Modbus RTU line.", new CustomEnumClass<ModbusStopbitsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraModbusSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_stopbits=", isRS232, 45, isModbus, 45, isModbus);

            // Network settings
            device.AddProperty<string, CustomEnumClass>("DHCP", "#dhcp", "Lets the network router assign the camera's IP address.", new CustomEnumClass<HydroCam_DHCPEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dhcp=", isRS232, 46, isModbus, 46, isModbus);
            device.AddProperty<string, CustomEnumClass>("FTP upload", "#ftp_enabled", "Uploads every snapshot to the FTP server.", new CustomEnumClass<HydroCam_FTPEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_ftp_enabled=", isRS232, 47, isModbus, 47, isModbus);
            device.AddProperty<string, string>("FTP last transfer status", "#ftp_last_transfer_status", "Result of the last upload to the FTP server.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 0, false, 0, false);
        }
    }
}
