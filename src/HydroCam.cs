/*
 * Describes the camera to the rest of the program: its RS-232 and Modbus baud-rate lists, the tags
 * and the register used to identify it, and, in SetMyDevice, the connection setup and the
 * properties its settings pages read and write. The lookups for flow, coordinate, level, k-factor,
 * profiler, frequency and device-type data return empty arrays or 0. SetMyDevice works in a fixed
 * order: it turns the first firmware version into a number, chooses RS-232 or Modbus polling, sets
 * the device's info and identified flag, then adds the properties. Over Modbus it leaves out the
 * text-only network settings.
 */
using System;
using System.Collections.Generic;
using static TalveVio.App_SerialInterface;

namespace TalveVio
{
    /// <summary>
    /// The camera. Over RS-232 each setting comes as "#name:value"; over Modbus every register is
    /// taken as the unsigned value the camera sends (MyDevice does not sign-extend it for this
    /// model). The snapshot, zoom and focus registers 35 to 37 are driven by the image page.
    /// The resolution is the width and the height in pixels, one of HydroCam_ResolutionEnum's sizes.
    /// The autofocus point and the autoexposure region are in percent of the picture, x from the
    /// left and y from the bottom (as HydroCam_DrawOnCanvas draws them); the region's x and y are
    /// its centre, its w and h its width and height.
    /// </summary>
    public class HydroCam : RalsatraDevice
    {
        /// <summary>
        /// SetMyDevice passes this name to SetInfo, along with the description and the connection
        /// kind.
        /// </summary>
        public string GetName()
        {
            return "HydroCam";
        }

        /// <summary>
        /// SetInfo receives this as the device's description.
        /// </summary>
        public string GetDescription()
        {
            return "Camera";
        }

        public int[] GetRS232Baudrate()
        {
            // App_SetConnectionWindow preselects the first entry, so 115200 is offered first.
            // SetMyDevice also hands this list, in this order, to RS232ConnectionType. Each call
            // builds a new array, so a caller can reorder the result without changing later calls.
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
            // These are the rates App_SetConnectionWindow lists when RS-485 is chosen, with 1200
            // preselected. This list is separate from the RS-232 list and carries no 115200.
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
            // For example, 38400 gives {38400, 115200, 9600, 19200, 57600}: the chosen rate moves
            // to the front and the others keep their order.
            return RalsatraDeviceBaudRates.MostLikelyFirst(GetRS232Baudrate(), baudrate);
        }

        public int[] GetRequestModbusFirmwareVersionRegister()
        {
            // Register 23 is also the Modbus get register of the Firmware property below.
            return new int[] { 23 };
        }

        /// <summary>
        /// None of the flow, coordinate, level, k-factor or dynamic-profiler lookups lists a
        /// register, so each returns an empty array.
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
            // No frequency/range register is given, so 0 is returned.
            return 0;
        }

        public int GetDeviceTypeRegister()
        {
            // No device-type register is given either, so 0 is returned. Over RS-232 the Device
            // Type property reads "#device_type" from the get_info reply instead.
            return 0;
        }

        public string[] GetRequestStrings()
        {
            // SetMyDevice uses this same text as the request for every RS-232 property it adds.
            return new string[] { "\r\n#get_info\r\n" };
        }

        public string[] GetReceiveStrings()
        {
            // These tags match the identifications of the Firmware and first Serial Number
            // properties.
            return new string[] { "#firmware", "#serial_id" };
        }

        public string[] GetFirmwareVersionTags()
        {
            // A start and an end marker: the firmware text lies between "#firmware:" and the line
            // break that follows it.
            return new string[] { "#firmware:", "\r\n" };
        }

        public string[] GetSerialNumberTags()
        {
            // Same pattern for the serial number, which is read between "#serial_id:" and the line
            // end.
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

        /// <summary>
        /// versions must hold at least one entry, since only versions[0] is read. modbusID matters
        /// only when a Modbus connection is set up.
        /// </summary>
        public void SetMyDevice(ref MyDevice device, Version[] versions, App_SerialInterface.ConnectionType connectionType, bool second420, string specialType, bool hz10, int modbusID = 1)
        {
            string request = "\r\n#get_info\r\n";
            string communication_type = "";
            bool isRS232 = false;
            bool isModbus = false;
            Version ver = versions[0];
            // The major, minor and build numbers are joined as digits and parsed. For example,
            // 1.2.3 becomes "123", which is 123, and 2.10.0 becomes "2100", which is 2100.
            int firmwareNumber = Convert.ToInt32(ver.Major.ToString() + ver.Minor.ToString() + ver.Build.ToString());
            device.Version = firmwareNumber;
            // Any connection type other than ConnectionType.RS232 is set up as Modbus.
            if (connectionType == ConnectionType.RS232)
            {
                // Polls with every RS-232 rate in list order, sending the get_info request and
                // using "#firmware" up to the line break as the reply marker.
                RS232ConnectionType rect = new RS232ConnectionType(5, GetRS232Baudrate(), request, "#firmware", "\r\n");
                device.SetupConnection(rect);
                communication_type = "RS 232";
                isRS232 = true;
            }
            else
            {
                // Snapshot, zoom and focus (35 to 37) are read by the image page itself.
                RS485ConnectionType rect = new RS485ConnectionType(5, modbusID, new int[] { 9, 10, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51 });
                // The register list covers every Modbus get register used by the properties below:
                // 9 and 10 serial, 23 firmware, 24–34 image settings, 38–41 LED, colour, IR and
                // privacy, 42–45 Modbus, 46–47 network, 48–51 night mode, quality, JPEG size and
                // snapshot interval.
                device.SetupConnection(rect);
                communication_type = "Modbus";
                isModbus = true;
            }
            // communication_type is "RS 232" or "Modbus", matching the branch taken above.
            device.SetInfo(GetDescription(), GetName(), communication_type);
            // The device is marked identified before any property exists, because the properties
            // are added afterwards.
            device.DeviceIdentified = true;

            // Device information. Over Modbus the serial number is read from registers 9 and 10.
            device.AddProperty<string, string>("Firmware", "#firmware", "A string found within the firmware file name which can be parsed by Ralsatra devices.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 23, isModbus, 0, false);
            // Over RS-232 only this first Serial Number property is read; its twin below has its
            // RS-232 get flag set to false.
            device.AddProperty<int, List<int>>("Serial Number", "#serial_id", "Modbus serial number of the device.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 9, isModbus, 0, false);
            // This second half exists only for Modbus register 10, and it has no RS-232 read. Its
            // empty NoBoundry bound lets any number through.
            device.AddProperty<int, List<int>>("Serial Number", "#serial_id1", "Modbus serial number of the device.", new List<int> { }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 10, isModbus, 0, false);
            // This property is RS-232 only; over Modbus it has no register and cannot be read.
            device.AddProperty<string, string>("Device Type", "#device_type", "Enum/String type, representing Ralsatra specific GX, GXG type.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 0, false, 0, false);
            // Restart can only be written, never read. The merged {0, 1} bound means TryConvert
            // accepts 0 or 1 and refuses 2. Over RS-232 the value follows "#hydrocam_reset="; over
            // Modbus it goes to register 22.
            device.AddProperty<int, List<int>>("Restart", "#hydrocam_reset", "Preserves the device's current settings and reboots.", new List<int> { 0, 1 }, BoundriesList.MergedBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "#hydrocam_reset=", isRS232, 0, false, 22, isModbus);

            // Camera settings. A setting split over several properties (resolution, autofocus
            // point, autoexposure region, white LED brightness) carries one name; the settings page
            // shows it in one row, "1920x1080" or "50,40".
            device.AddProperty<int, CustomEnumClass>("Capture Resolution", "#resolution_x", "Selects the captured image resolution. High Quality images are only available at fixed zoom.", new CustomEnumClass<HydroCam_ResolutionEnum>(), BoundriesList.NoBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_resolution_x=", isRS232, 24, isModbus, 24, isModbus);
            device.AddProperty<int, CustomEnumClass>("Capture Resolution", "#resolution_y", "Selects the captured image resolution. High Quality images are only available at fixed zoom.", new CustomEnumClass<HydroCam_ResolutionEnum>(), BoundriesList.NoBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_resolution_y=", isRS232, 25, isModbus, 25, isModbus);
            // Zoom can only be read. With NoBoundry, TryConvert skips the {-1, 65535} list
            // entirely, so any integer reading is stored.
            device.AddProperty<int, List<int>>("Zoom Position", "#zoom_position", "Selects the image zoom. Higher zoom reduces the field of view and cuts off parts of the scene.", new List<int> { -1, 65_535 }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 26, isModbus, 0, false);
            // With the merged bound, "50" is parsed and stored as 50, while 101 or -1 is refused
            // and the previous value stays.
            device.AddProperty<int, List<int>>("Autofocus Point", "#autofocus_point_x", "Specify the point in the image to focus.", new List<int> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autofocus_point_x=", isRS232, 27, isModbus, 27, isModbus);
            device.AddProperty<int, List<int>>("Autofocus Point", "#autofocus_point_y", "Specify the point in the image to focus.", new List<int> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autofocus_point_y=", isRS232, 28, isModbus, 28, isModbus);
            device.AddProperty<int, List<int>>("Autoexposure Region", "#autoexposure_region_x", "Selects how the picture is weighted to get the correct exposure. Choose Center for backlight situations.", new List<int> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autoexposure_region_x=", isRS232, 29, isModbus, 29, isModbus);
            device.AddProperty<int, List<int>>("Autoexposure Region", "#autoexposure_region_y", "Selects how the picture is weighted to get the correct exposure. Choose Center for backlight situations.", new List<int> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autoexposure_region_y=", isRS232, 30, isModbus, 30, isModbus);
            device.AddProperty<int, List<int>>("Autoexposure Region", "#autoexposure_region_w", "Selects how the picture is weighted to get the correct exposure. Choose Center for backlight situations.", new List<int> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autoexposure_region_w=", isRS232, 31, isModbus, 31, isModbus);
            device.AddProperty<int, List<int>>("Autoexposure Region", "#autoexposure_region_h", "Selects how the picture is weighted to get the correct exposure. Choose Center for backlight situations.", new List<int> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_autoexposure_region_h=", isRS232, 32, isModbus, 32, isModbus);
            // The white LED offset is split into red, green and blue. Each channel accepts 0–255.
            device.AddProperty<int, List<int>>("White LED Brightness Control", "#wb_offset_r", "Dynamically adjusts brightness of images taken with the white LED.", new List<int> { 0, 255 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_wb_offset_r=", isRS232, 33, isModbus, 33, isModbus);
            device.AddProperty<int, List<int>>("White LED Brightness Control", "#wb_offset_g", "Dynamically adjusts brightness of images taken with the white LED.", new List<int> { 0, 255 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_wb_offset_g=", isRS232, 34, isModbus, 34, isModbus);
            // Blue uses register 38 because 35–37 are skipped.
            device.AddProperty<int, List<int>>("White LED Brightness Control", "#wb_offset_b", "Dynamically adjusts brightness of images taken with the white LED.", new List<int> { 0, 255 }, BoundriesList.MergedBoundry, PropertyType.UserValueSplit, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_wb_offset_b=", isRS232, 38, isModbus, 38, isModbus);
            // Over Modbus a reading of a member's number is stored as that member's identifier.
            // GetValueForRS485ModbusSet turns it back into a number when writing. Over RS-232 the
            // identifier is printed after "#set_color_correction_mode=".
            device.AddProperty<string, CustomEnumClass>("Color Correction", "#color_correction_mode", "Selects color fidelity correction. Choose software only if the image becomes saturated in areas near the bridge.", new CustomEnumClass<HydroCam_ColorCorrectionModeEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_color_correction_mode=", isRS232, 39, isModbus, 39, isModbus);
            device.AddProperty<string, CustomEnumClass>("IR LED Mode", "#ir_led_mode", "Selects the infrared illumination mode. Choose Auto when the camera is likely to be operated in darkness.", new CustomEnumClass<HydroCam_IRLEDModeEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_ir_led_mode=", isRS232, 40, isModbus, 40, isModbus);
            device.AddProperty<string, CustomEnumClass>("Night Mode", "#night_mode", "Selects the night mode behaviour.", new CustomEnumClass<HydroCam_NightModeEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_night_mode=", isRS232, 48, isModbus, 48, isModbus);
            // Merged bound: values from 0 to 100 inclusive are accepted.
            device.AddProperty<int, List<int>>("Quality", "#quality", "Maximal image quality, slowest camera startup speed.", new List<int> { 0, 100 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_quality=", isRS232, 49, isModbus, 49, isModbus);
            // The 0–65535 bound spans what one 16-bit Modbus register can hold.
            device.AddProperty<int, List<int>>("JPEG Maximal Size [kB]", "#jpeg_max_size", "Maximal size of the JPEG image in kB. Above this limit the camera lowers the image quality.", new List<int> { 0, 65_535 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_jpeg_max_size=", isRS232, 50, isModbus, 50, isModbus);
            device.AddProperty<int, List<int>>("Auto Snapshot Interval [min]", "#auto_snapshot_interval", "Selects the period of the automatic snapshot in minutes.", new List<int> { 0, 65_535 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_auto_snapshot_interval=", isRS232, 51, isModbus, 51, isModbus);
            // Only the mode is kept in sync over Modbus (register 41).
            device.AddProperty<string, CustomEnumClass>("Privacy Block", "#blackout_mode", "Configures privacy areas. Privacy areas block image areas with blur or color.", new CustomEnumClass<HydroCam_BlackoutModeEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_blackout_mode=", isRS232, 41, isModbus, 41, isModbus);
            // The fill (black or pattern) is chosen on the image page.
            device.AddProperty<string, string>("Privacy Block", "#blackout_fill", "Configures privacy areas. Privacy areas block image areas with blur or color.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.CameraSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_blackout_fill=", isRS232, 0, false, 0, false);

            // Modbus settings
            device.AddProperty<int, List<int>>("Modbus ID", "#modbus_address", "Specify the address of the device on MODBUS or leave blank to be assigned dynamically.", new List<int> { 1, 247 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.CameraModbusSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_address=", isRS232, 42, isModbus, 42, isModbus);
            // T is int, so the enum branch of GetValueForRS485ModbusSet never applies. The integer
            // passed in, once it matches a member's identifier or number, is written to register
            // 43 unchanged. A value that matches no member is refused because of ArrayBoundry.
            device.AddProperty<int, CustomEnumClass>("Modbus BAUD Rate", "#modbus_baudrate", "Selects the transmission speed using the RS-485 protocol.", new CustomEnumClass<HydroCam_ModbusBaudRateEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraModbusSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_baudrate=", isRS232, 43, isModbus, 43, isModbus);
            // Parity and stop bits are string enums, so they are stored as identifiers and written
            // over Modbus as member numbers.
            device.AddProperty<string, CustomEnumClass>("Modbus Parity", "#modbus_parity", "Selects the parity to use for serial communication.", new CustomEnumClass<HydroCam_ModbusParityEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraModbusSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_parity=", isRS232, 44, isModbus, 44, isModbus);
            device.AddProperty<string, CustomEnumClass>("Modbus Stop Bits", "#modbus_stopbits", "Selects how many stop bits are used to end a character frame.", new CustomEnumClass<ModbusStopbitsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraModbusSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_stopbits=", isRS232, 45, isModbus, 45, isModbus);

            // Network settings. The addresses, the FTP path and the FTP login are texts, which no
            // register holds, so they are read and set over RS-232 only.
            device.AddProperty<string, CustomEnumClass>("DHCP", "#dhcp", "Enables Dynamic Host Configuration Protocol or requests a static IP.", new CustomEnumClass<HydroCam_DHCPEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_dhcp=", isRS232, 46, isModbus, 46, isModbus);
            // On a Modbus connection these four properties are never added, so the device has no
            // IP, mask, gateway or server entries.
            if (isRS232)
            {
                device.AddProperty<string, string>("IP Address", "#ip_address", "Static IP: Static camera address connected with DL server.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_ip_address=", isRS232, 0, false, 0, false);
                device.AddProperty<string, string>("Subnet Mask", "#subnet_mask", "Static IP: subnet mask used to determine if the DL server is on the same IP network.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_subnet_mask=", isRS232, 0, false, 0, false);
                device.AddProperty<string, string>("Default Gateway Address", "#default_gateway", "Static IP: custom gateway address on same subnet as camera.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_default_gateway=", isRS232, 0, false, 0, false);
                device.AddProperty<string, string>("Server Name", "#server_name", "Address of the DL server data connection.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_server_name=", isRS232, 0, false, 0, false);
            }
            // FTP transfer is readable and settable over both links through register 47, unlike
            // the FTP texts below.
            device.AddProperty<string, CustomEnumClass>("FTP Transfer", "#ftp_enabled", "Enable or disable FTP image transfer when using DL server. Use only for testing. The DL server automatically enables FTP transfer when receiving a heartbeat packet.", new CustomEnumClass<HydroCam_FTPEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_ftp_enabled=", isRS232, 47, isModbus, 47, isModbus);
            // Same RS-232-only gating as the address block above.
            if (isRS232)
            {
                device.AddProperty<string, string>("FTP Path", "#ftp_path", "The FTP path used to transfer the images.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_ftp_path=", isRS232, 0, false, 0, false);
                device.AddProperty<string, string>("Username", "#username", "Username used for the FTP server.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_username=", isRS232, 0, false, 0, false);
                device.AddProperty<string, string>("Password", "#password", "Password used for the FTP server.", "", BoundriesList.NoBoundry, PropertyType.UserInputString, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_password=", isRS232, 0, false, 0, false);
            }
            // The status can only be read, over RS-232. It has no set string and no register.
            device.AddProperty<string, string>("FTP Status", "#ftp_last_transfer_status", "Network connected.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 0, false, 0, false);
            // Like FTP Status, this is a read-only RS-232 property shown as Administrator, with
            // the same description text.
            device.AddProperty<string, string>("Ethernet Status", "#ethernet_status", "Network connected.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.CameraNetworkSetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 0, false, 0, false);
        }
    }
}
