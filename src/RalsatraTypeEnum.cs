/*
 * Defines the enums for device-kind detection, for application and slot state, and for the option
 * lists of camera, laser and observer settings. Each settings member carries two attributes:
 * Description holds text for people and Category holds a short token. The token is not always the
 * numeric value, so any conversion must pick which of the three it keys on. The state enums take
 * implicit values from 0 in declaration order, so inserting or reordering members renumbers every
 * member after them. Members inside Deprecated regions still compile and can be used like any
 * other.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace TalveVio
{
    #region Ralsatra Device detection
    /// <summary>
    /// The implicit values run from 0 to 7 in the listed order, so RSSW is 0 and SmartObserverPlus
    /// is 7. Appending a new kind at the end keeps the existing numbers unchanged.
    /// </summary>
    public enum RalsatraType { RSSW, LX80, LX80S, RSSWL, SDIAdptr, HydroCam,SmartObserver,SmartObserverPlus }
    #endregion

    #region Application state enums

    public enum BoundriesList { SingleBoundry, MergedBoundry, ArrayBoundry, NoBoundry }

    public enum EventTag { RefreshALL, SetProperty }

    public enum ImportExportEnum { Import, Export }

    /// <summary>
    /// Init is 0, so a fresh field starts in Init before it moves to InProgress and then Finished.
    /// </summary>
    public enum TakingSnapshotStatus { Init, InProgress, Finished }

    public enum PropertyType
    {
        Measurement,
        Administrator,
        ListOfSettings,
        UserConfigEnum,
        UserValueSplit,
        UserConfigNumber,
        UserConfigVersion,
        UserInputNumber,
        UserInputString,
        SelectPoint,
        SelectArea,
        DynamicFlowProfilerParameter,
        SystemTime
    }

    /// <summary>
    /// NotASetting is 0, so it is the value of any field that was never set.
    /// </summary>
    public enum SettingOrDataType
    {
        NotASetting,
        InterfacesSetting,
        MeasurementSetting,
        ProcessingSetting,
        CameraSetting,
        CameraModbusSetting,
        CameraNetworkSetting,
        LoggerID,
        GPRSSetting,
        BatterySetting,
        IOSetting,
        DeviceOperationSetting,
        SlotASetting,
        SlotBSetting,
        CommunicationInterfacesSetting,
        DataVisible,
        DataCollapsed,
        DataNotShown,
        AdvancedWaveParameter,
        DynamicFlowProfilerParameter,
        StaffGaugeSetting
    }

    /// <summary>
    /// Free is 0 and is the default state. The other fourteen states follow implicitly, which puts
    /// LoggerInBootMode at 14. Inserting a state in the middle shifts the number of every state
    /// after it.
    /// </summary>
    public enum SlotStatus
    {
        Free,
        DeviceNotFoundDelete,
        InUseFindingDevice,
        WantedDeviceFound,
        InUseAndConnected,
        InUseAndTimeout,
        InUseButDisconnected,
        ErrorWithCOMPORT,
        DeviceNotSupported,
        LvlDisconnected,
        RxDisconnected,
        CameraInBootMode,
        CameraReset,
        ForceDisconnect,
        LoggerInBootMode
    }
    #endregion

    #region Enums for settings of the camera

    public enum GettingImageStatus { Init, InProgress, Finished }

    /// <summary>
    /// Each value is the ASCII code of its Category letter; for example, 0x4E is 'N'. Casting the
    /// value to char therefore gives the token.
    /// </summary>
    internal enum HydroCam_ModbusParityEnum
    {
        [Description("No parity")]
        [Category("N")]
        t_ENUM_no = 0x4E,
        [Description("Odd parity")]
        [Category("O")]
        t_ENUM_odd = 0x4F,
        [Description("Even parity")]
        [Category("E")]
        t_ENUM_even = 0x45
    }

    #region Deprecated
    /// <summary>
    /// Each hex value equals the baud rate in its Description; for example, 0x2580 is 9600. The
    /// numeric value is therefore the rate itself, not an index.
    /// </summary>
    internal enum HydroCam_ModbusBaudRateEnum
    {
        [Description("1200")]
        [Category("1200")]
        t_ENUM_1200 = 0x4B0,
        [Description("2400")]
        [Category("2400")]
        t_ENUM_2400 = 0x960,
        [Description("4800")]
        [Category("4800")]
        t_ENUM_4800 = 0x12C0,
        [Description("9600")]
        [Category("9600")]
        t_ENUM_9600 = 0x2580,
        [Description("14400")]
        [Category("14400")]
        t_ENUM_14400 = 0x3840,
        [Description("19200")]
        [Category("19200")]
        t_ENUM_19200 = 0x4B00,
        [Description("38400")]
        [Category("38400")]
        t_ENUM_38400 = 0x9600,
        [Description("57600")]
        [Category("57600")]
        t_ENUM_57600 = 0xE100
    }

    /// <summary>
    /// The values 0 to 9 follow size order, unlike HydroCamResolution in the logger enums. 640x480
    /// is 2 here and 0 there, so a cast between the two enums picks the wrong size.
    /// </summary>
    internal enum HydroCam_ResolutionEnum
    {
        [Description("160x120")]
        [Category("160x120")]
        t_ENUM_res0 = 0x0,
        [Description("320x240")]
        [Category("320x240")]
        t_ENUM_res1 = 0x1,
        [Description("640x480")]
        [Category("640x480")]
        t_ENUM_res2 = 0x2,
        [Description("800x600")]
        [Category("800x600")]
        t_ENUM_res3 = 0x3,
        [Description("1024x768")]
        [Category("1024x768")]
        t_ENUM_res4 = 0x4,
        [Description("1280x960")]
        [Category("1280x960")]
        t_ENUM_res5 = 0x5,
        [Description("1600x1200")]
        [Category("1600x1200")]
        t_ENUM_res6 = 0x6,
        [Description("1920x1080")]
        [Category("1920x1080")]
        t_ENUM_res7 = 0x7,
        [Description("2048x1536")]
        [Category("2048x1536")]
        t_ENUM_res8 = 0x8,
        [Description("2592x1944")]
        [Category("2592x1944")]
        t_ENUM_res9 = 0x9
    }

    /// <summary>
    /// On is 0 and off is 1, the reverse of the enabled/disabled enums below, so treating 0 as
    /// false inverts the mode.
    /// </summary>
    internal enum HydroCam_NightModeEnum
    {
        [Description("On")]
        [Category("on")]
        t_ENUM_on = 0x0,
        [Description("Off")]
        [Category("off")]
        t_ENUM_off = 0x1,
        [Description("Auto")]
        [Category("auto")]
        t_ENUM_auto = 0x2
    }
    #endregion

    /// <summary>
    /// Mode 0 has the token "off" while the other modes use their digit, so a lookup by Category
    /// finds mode 0 only under "off".
    /// </summary>
    internal enum HydroCam_ColorCorrectionModeEnum
    {
        [Description("0")]
        [Category("off")]
        t_ENUM_mode0 = 0x0,
        [Description("1")]
        [Category("1")]
        t_ENUM_mode1 = 0x1,
        [Description("2")]
        [Category("2")]
        t_ENUM_mode2 = 0x2,
        [Description("3")]
        [Category("3")]
        t_ENUM_mode3 = 0x3
    }

    #region Deprecated

    internal enum HydroCam_BlackoutModeEnum
    {
        [Description("Disabled")]
        [Category("off")]
        t_ENUM_disabled = 0x0,
        [Description("Enabled")]
        [Category("on")]
        t_ENUM_enabled = 0x1
    }

    /// <summary>
    /// Like the night mode, 0 means on here.
    /// </summary>
    internal enum HydroCam_IRLEDModeEnum
    {
        [Description("On")]
        [Category("on")]
        t_ENUM_on = 0x0,
        [Description("Off")]
        [Category("off")]
        t_ENUM_off = 0x1,
        [Description("Auto")]
        [Category("auto")]
        t_ENUM_auto = 0x2
    }
    #endregion

    internal enum HydroCam_IRFilterEnum
    {
        [Description("Day")]
        [Category("day")]
        t_ENUM_day = 0x0,
        [Description("Night")]
        [Category("night")]
        t_ENUM_night = 0x1
    }

    internal enum HydroCam_DHCPEnum
    {
        [Description("Disabled")]
        [Category("off")]
        t_ENUM_disabled = 0x0,
        [Description("Enabled")]
        [Category("on")]
        t_ENUM_enabled = 0x1
    }

    internal enum HydroCam_FTPEnum
    {
        [Description("Disabled")]
        [Category("off")]
        t_ENUM_disabled = 0x0,
        [Description("Enabled")]
        [Category("on")]
        t_ENUM_enabled = 0x1
    }
    #endregion

    #region Enums for settings of the laser blister
    /// <summary>
    /// The order is no, odd, even, so 1 means odd here but even in ParityModbus; convert by name,
    /// not by number.
    /// </summary>
    internal enum ModbusParityEnum
    {
        [Description("No parity")]
        [Category("0")]
        t_ENUM_no = 0x0,
        [Description("Odd parity")]
        [Category("1")]
        t_ENUM_odd = 0x1,
        [Description("Even parity")]
        [Category("2")]
        t_ENUM_even = 0x2
    }

    /// <summary>
    /// The values equal the number of stop bits, 1 and 2, whereas StopBitsModbus encodes the same
    /// choices as 0 and 1.
    /// </summary>
    internal enum ModbusStopbitsEnum
    {
        [Description("1 stop bit")]
        [Category("1")]
        t_ENUM_sb1 = 0x1,
        [Description("2 stop bits")]
        [Category("2")]
        t_ENUM_sb2 = 0x2
    }

    /// <summary>
    /// The value is the parity index times 2 plus the stop bits minus 1, with no=0, odd=1 and
    /// even=2. For example, odd with 2 stop bits gives 1*2+1 = 3.
    /// </summary>
    internal enum ModbusParityAndStopbitsEnum
    {
        [Description("No parity, 1 stop bit")]
        [Category("0")]
        t_ENUM_no1 = 0x0,
        [Description("No parity, 2 stop bits")]
        [Category("1")]
        t_ENUM_no2 = 0x1,
        [Description("Odd parity, 1 stop bit")]
        [Category("2")]
        t_ENUM_odd1 = 0x2,
        [Description("Odd parity, 2 stop bits")]
        [Category("3")]
        t_ENUM_odd2 = 0x3,
        [Description("Even parity, 1 stop bit")]
        [Category("4")]
        t_ENUM_even1 = 0x4,
        [Description("Even parity, 2 stop bits")]
        [Category("5")]
        t_ENUM_even2 = 0x5
    }

    /// <summary>
    /// The values are list positions, not rates, and they do not follow rate order: 1200 is 4 and
    /// 19200 is 5, after 115200 at 3.
    /// </summary>
    internal enum LX_RS485BaudRateEnum
    {
        [Description("9600")]
        [Category("9600")]
        t_ENUM_9600 = 0x0,
        [Description("38400")]
        [Category("38400")]
        t_ENUM_38400 = 0x1,
        [Description("57600")]
        [Category("57600")]
        t_ENUM_57600 = 0x2,
        [Description("115200")]
        [Category("115200")]
        t_ENUM_115200 = 0x3,
        [Description("1200")]
        [Category("1200")]
        t_ENUM_1200 = 0x4,
        [Description("19200")]
        [Category("19200")]
        t_ENUM_19200 = 0x5
    }

    /// <summary>
    /// This list has no 1200 entry, so 19200 is 4 here but 5 in the RS-485 list. The two enums
    /// cannot share one number.
    /// </summary>
    internal enum LX_RS232BaudRateEnum
    {
        [Description("9600")]
        [Category("9600")]
        t_ENUM_9600 = 0x0,
        [Description("38400")]
        [Category("38400")]
        t_ENUM_38400 = 0x1,
        [Description("57600")]
        [Category("57600")]
        t_ENUM_57600 = 0x2,
        [Description("115200")]
        [Category("115200")]
        t_ENUM_115200 = 0x3,
        [Description("19200")]
        [Category("19200")]
        t_ENUM_19200 = 0x4
    }

    /// <summary>
    /// Each Category is its value written as a digit, from millimetres at 0 to feet at 4.
    /// </summary>
    internal enum LX_levelUnitEnum
    {
        [Description("Millimetres")]
        [Category("0")]
        t_ENUM_mm = 0x0,
        [Description("Centimetres")]
        [Category("1")]
        t_ENUM_cm = 0x1,
        [Description("Metres")]
        [Category("2")]
        t_ENUM_m = 0x2,
        [Description("Inches")]
        [Category("3")]
        t_ENUM_inch = 0x3,
        [Description("Feet")]
        [Category("4")]
        t_ENUM_ft = 0x4
    }

    internal enum RS485ProtocolEnum
    {
        [Description("HS")]
        [Category("hs")]
        t_ENUM_hs = 0x0,
        [Description("Modbus")]
        [Category("modbus_rtu")]
        t_ENUM_modbus_rtu = 0x1
    }
    internal enum R232ProtocolEnum
    {
        [Description("NMEA")]
        [Category("nmea")]
        t_ENUM_nmea = 0x0
    }
    /// <summary>
    /// The values act as two bits: 1 stops $WAV, 2 stops $ANG and 3, which is 1 | 2, stops both.
    /// The enum is not marked [Flags], so the combination exists only as its own member.
    /// </summary>
    internal enum LX_NMEAProtocolFlagsEnum
    {
        [Description("All sentences are sent")]
        [Category("0")]
        t_ENUM_nmea_all = 0x0,
        [Description("$WAV sentence is not sent")]
        [Category("1")]
        t_ENUM_nmea_wav = 0x1,
        [Description("$ANG sentence is not sent")]
        [Category("2")]
        t_ENUM_nmea_ang = 0x2,
        [Description("$WAV and $ANG are not sent")]
        [Category("3")]
        t_ENUM_nmea_no = 0x3
    }

    internal enum LX_ForceCalibrationEnum
    {
        [Description("Disabled")]
        [Category("0")]
        t_ENUM_disabled = 0x0,
        [Description("Enabled")]
        [Category("1")]
        t_ENUM_enabled = 0x1
    }

    /// <summary>
    /// Keeps the same values and tokens as RS485ProtocolEnum for HS and Modbus and adds glzima at
    /// 2. A value read through the older enum can be cast here unchanged.
    /// </summary>
    internal enum RS485ProtocolEnum679
    {
        [Description("HS")]
        [Category("hs")]
        t_ENUM_hs = 0x0,
        [Description("Modbus")]
        [Category("modbus_rtu")]
        t_ENUM_modbus_rtu = 0x1,
        [Description("GLZIMA")]
        [Category("glzima")]
        t_ENUM_glzima = 0x2
    }

    /// <summary>
    /// The value is the gain itself, while Category is its position from 1 to 8. For example, gain
    /// 10 is 0xA with Category "4", so the token cannot stand in for the value.
    /// </summary>
    internal enum PGAGainRead
    {

        [Description("PGA 1")]
        [Category("1")]
        t_ENUM_pga_g1 = 0x1,
        [Description("PGA 2")]
        [Category("2")]
        t_ENUM_pga_g2 = 0x2,
        [Description("PGA 5")]
        [Category("3")]
        t_ENUM_pga_g5 = 0x5,
        [Description("PGA 10")]
        [Category("4")]
        t_ENUM_pga_g10 = 0xA,
        [Description("PGA 20")]
        [Category("5")]
        t_ENUM_pga_g20 = 0x14,
        [Description("PGA 50")]
        [Category("6")]
        t_ENUM_pga_g50 = 0x32,
        [Description("PGA 100")]
        [Category("7")]
        t_ENUM_pga_g100 = 0x64,
        [Description("PGA 200")]
        [Category("8")]
        t_ENUM_pga_g200 = 0xC8
    }

    /// <summary>
    /// Steps 0 to 7 are fixed settings, and 8 is the only automatic choice.
    /// </summary>
    internal enum PGASensitivityEnum
    {
        [Description("PGA 0")]
        [Category("0")]
        t_ENUM_pga_s0 = 0x0,
        [Description("PGA 1")]
        [Category("1")]
        t_ENUM_pga_s1 = 0x1,
        [Description("PGA 2")]
        [Category("2")]
        t_ENUM_pga_s2 = 0x2,
        [Description("PGA 3")]
        [Category("3")]
        t_ENUM_pga_s3 = 0x3,
        [Description("PGA 4")]
        [Category("4")]
        t_ENUM_pga_s4 = 0x4,
        [Description("PGA 5")]
        [Category("5")]
        t_ENUM_pga_s5 = 0x5,
        [Description("PGA 6")]
        [Category("6")]
        t_ENUM_pga_s6 = 0x6,
        [Description("PGA 7")]
        [Category("7")]
        t_ENUM_pga_s7 = 0x7,
        [Description("PGA 8 (Auto)")]
        [Category("8 (Auto)")]
        t_ENUM_pga_s8 = 0x8
    }


    internal enum SDI12ADPTR_PowerManagementEnum
    {
        [Description("Operational mode")]
        [Category("0")]
        t_ENUM_opeartional_mode = 0x0,
        [Description("Sleep mode")]
        [Category("1")]
        t_ENUM_sleep_mode = 0x1
    }

    /// <summary>
    /// Here 0 is SDI-12 automatic sleep, whereas in SDI12ADPTR_PowerManagementEnum 0 is operational
    /// mode. The same number means opposite things across the two.
    /// </summary>
    internal enum LX_PowerManagementEnum
    {
        [Description("SDI-12 automatic sleep")]
        [Category("0")]
        t_ENUM_pm_sleep = 0x0,
        [Description("Continuous scanning")]
        [Category("1")]
        t_ENUM_pm_cont = 0x1
    }

    internal enum LX_OperationModeEnum
    {
        [Description("Operating")]
        [Category("0")]
        t_ENUM_op_mode_operating = 0x0,
        [Description("Standby")]
        [Category("1")]
        t_ENUM_op_mode_standby = 0x1
    }

    internal enum PeakDetectionEnum
    {
        [Description("Maximum peak")]
        [Category("0")]
        t_ENUM_peak_detect_max = 0x0,
        [Description("Last peak")]
        [Category("1")]
        t_ENUM_peak_detect_last = 0x1
    }

    /// <summary>
    /// Extends PeakDetectionEnum with first peak at 2 and keeps its two shared members at the same
    /// values.
    /// </summary>
    internal enum PeakDetectionEnum241
    {
        [Description("Maximum peak")]
        [Category("0")]
        t_ENUM_peak_detect_max = 0x0,
        [Description("Last peak")]
        [Category("1")]
        t_ENUM_peak_detect_last = 0x1,
        [Description("First peak")]
        [Category("2")]
        t_ENUM_peak_detect_first = 0x2
    }

    /// <summary>
    /// Value 1 has no member, so a raw 1 converts to an undefined enum value. The 229 and 233_640
    /// variants keep 0 and 2 and add median at 3 and standard deviation at 4.
    /// </summary>
    internal enum FilterTypeEnum
    {
        [Description("No filter")]
        [Category("0")]
        t_ENUM_no_filter = 0x0,
        [Description("Moving average")]
        [Category("2")]
        t_ENUM_moving_averag_filter = 0x2,
    }

    internal enum FilterTypeEnum229
    {
        [Description("No filter")]
        [Category("0")]
        t_ENUM_no_filter = 0x0,
        [Description("Moving average")]
        [Category("2")]
        t_ENUM_moving_averag_filter = 0x2,
        [Description("Median")]
        [Category("3")]
        t_ENUM_median_filter = 0x3,
    }

    internal enum FilterTypeEnum233_640
    {
        [Description("No filter")]
        [Category("0")]
        t_ENUM_no_filter = 0x0,
        [Description("Moving average")]
        [Category("2")]
        t_ENUM_moving_averag_filter = 0x2,
        [Description("Median")]
        [Category("3")]
        t_ENUM_median_filter = 0x3,
        [Description("Standard deviation")]
        [Category("4")]
        t_ENUM_std_dev_filter = 0x4,
    }

    /// <summary>
    /// "No filter" carries the token "both", so the Description and the Category name the same
    /// choice differently.
    /// </summary>
    internal enum DirectionFilterEnum
    {
        [Description("No filter")]
        [Category("both")]
        t_ENUM_bothdir = 0x0,
        [Description("Incoming filter")]
        [Category("in")]
        t_ENUM_indir = 0x1,
        [Description("Outgoing filter")]
        [Category("out")]
        t_ENUM_outdir = 0x2,
    }

    #endregion

    #region Enums for settings of the observer

    #region Deprecated
    internal enum SmartObserver_EnableChargeEnum
    {
        [Description("Disabled")]
        [Category("0")]
        t_ENUM_disabled = 0x0,
        [Description("Enabled")]
        [Category("1")]
        t_ENUM_enabled = 0x1
    }

    internal enum SmartObserver_SDCardEnum
    {
        [Description("None")]
        [Category("none")]
        t_ENUM_none = 0x0,
        [Description("Read-only")]
        [Category("readonly")]
        t_ENUM_read_only = 0x1,
        [Description("Read-Write")]
        [Category("readwrite")]
        t_ENUM_read_write = 0x2
    }

    /// <summary>
    /// On is 0 and off is 1, the same inversion as the camera night mode. The USB store enum below
    /// follows the same rule.
    /// </summary>
    internal enum SmartObserver_SDCardStoreEnum
    {
        [Description("On")]
        [Category("on")]
        t_ENUM_on = 0x0,
        [Description("Off")]
        [Category("off")]
        t_ENUM_off = 0x1
    }

    internal enum SmartObserver_USBEnum
    {
        [Description("None")]
        [Category("none")]
        t_ENUM_none = 0x0,
        [Description("Flash")]
        [Category("flash")]
        t_ENUM_flash = 0x1
    }

    internal enum SmartObserver_USBStoreEnum
    {
        [Description("On")]
        [Category("on")]
        t_ENUM_on = 0x0,
        [Description("Off")]
        [Category("off")]
        t_ENUM_off = 0x1
    }
    #endregion

    /// <summary>
    /// 0 means no alert, so an unset field sends nothing.
    /// </summary>
    internal enum SmartObserver_GPIOAlertEnum
    {
        [Description("Do not send alert")]
        [Category("0")]
        t_ENUM_do_not_send_alert = 0x0,
        [Description("Send alert")]
        [Category("1")]
        t_ENUM_send_alert = 0x1
    }

    internal enum SmartObserver_ModemConnectionTypeEnum
    {
        [Description("GSM")]
        [Category("GSM")]
        t_ENUM_gsm = 0x0,
        [Description("LTE")]
        [Category("LTE")]
        t_ENUM_lte = 0x1
    }

    #region Deprecated
    internal enum SmartObserver_MobileOperatorLockEnum
    {
        [Description("Default")]
        [Category("0")]
        t_ENUM_default = 0x0,
        [Description("Disable roaming")]
        [Category("1")]
        t_ENUM_disable_roaming = 0x1,
        [Description("Lock to operator")]
        [Category("2")]
        t_ENUM_lock_to_operator = 0x2
    }

    /// <summary>
    /// Uses numeric tokens, unlike HydroCam_DHCPEnum's off/on, although both put the non-DHCP
    /// choice at 0.
    /// </summary>
    internal enum SmartObserverPlus_DHCPEnum
    {
        [Description("Manual")]
        [Category("0")]
        t_ENUM_manual = 0x0,
        [Description("Automatic (DHCP)")]
        [Category("1")]
        t_ENUM_dhcp = 0x1
    }

    /// <summary>
    /// None sits at 1, between GPRS and GPRS+LTE, so the values do not rise with capability. Code
    /// should test for equality, not compare ranges.
    /// </summary>
    internal enum SmartObserverPlus_SlotEnum
    {
        [Description("GPRS")]
        [Category("gprs")]
        t_ENUM_gprs = 0x0,
        [Description("None")]
        [Category("none")]
        t_ENUM_none = 0x1,
        [Description("GPRS+LTE")]
        [Category("gprs-lte")]
        t_ENUM_gprs_lte = 0x2,
        [Description("LTE")]
        [Category("lte")]
        t_ENUM_lte = 0x3
    }
    #endregion
    #endregion
}
