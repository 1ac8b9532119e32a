/*
 * Defines enumerations for device settings and display units, pairing each member with a readable
 * label in its Description attribute and a short code string in its Category attribute. The code
 * is a digit string for on/off and mode settings and a unit abbreviation for unit settings, so
 * members of different enums can share a Category without sharing a meaning. Integer values and
 * Category strings match in most digit-coded enums but not in all of them, so mapping between them
 * should read the attribute rather than convert the number. UnitDisplayed alone carries no
 * attributes.
 */
using System.ComponentModel;

namespace TalveVio;

/// <summary>
/// Members take implicit values from 0 in declaration order, ending with NotDisplayed at 12, so
/// inserting a member in the middle shifts every later value.
/// </summary>
public enum UnitDisplayed
{
    LevelUnitDisplayed,
    VelocityUnitDisplayed,
    VariableUnitDisplayed,
    TotalizerUnitDisplayed,
    CurrentUnitDisplayed,
    VoltageUnitDisplayed,
    TemperatureUnitDisplayed,
    AreaUnitDisplayed,
    FileSizeUnitDisplayed,
    BatteryChargeUnitDisplayed,
    MinutesDisplayed,
    PercentageDisplayed,
    NotDisplayed
}

/// <summary>
/// Same member names, values and codes as WL_DynamicFlowProfilerMinVelEnum and WL_ratioFilterEnum,
/// but a distinct type, so values pass between them only by cast.
/// </summary>
internal enum WL_DynamicFlowProfilerEnum
{
    [Description("Disabled")]
    [Category("0")]
    t_ENUM_disabled = 0,

    [Description("Enabled")]
    [Category("1")]
    t_ENUM_enabled = 1
}

internal enum WL_DynamicFlowProfilerMainOutputValueEnum
{
    [Description("Average velocity value")]
    [Category("0")]
    t_ENUM_avg_vel_val = 0,

    [Description("Dynamic flow profiler velocity value")]
    [Category("1")]
    t_ENUM_dfp_vel_val = 1
}

internal enum WL_DynamicFlowProfilerMinVelEnum
{
    [Description("Disabled")]
    [Category("0")]
    t_ENUM_disabled = 0,

    [Description("Enabled")]
    [Category("1")]
    t_ENUM_enabled = 1
}

/// <summary>
/// Unlike W_OperationModeEnum, which stops at standby, this enum adds a sleep member with value 2
/// and code "2".
/// </summary>
internal enum WL_OperationMode
{
    [Description("Operating")]
    [Category("0")]
    t_ENUM_op_mode_operating = 0,

    [Description("Standby")]
    [Category("1")]
    t_ENUM_op_mode_standby = 1,

    [Description("Sleep")]
    [Category("2")]
    t_ENUM_op_mode_sleep = 2
}

internal enum WL_OutputType420Enum
{
    [Description("Velocity")]
    [Category("0")]
    t_ENUM_420velocity = 0,

    [Description("Level")]
    [Category("1")]
    t_ENUM_420level = 1,

    [Description("Discharge")]
    [Category("2")]
    t_ENUM_420discharge = 2,

    /// <summary>
    /// The integer value is 3 but the Category code is "9", the one member in this enum whose
    /// number and code differ.
    /// </summary>
    [Description("None")]
    [Category("9")]
    t_ENUM_420none = 3
}

/// <summary>
/// Codes "0" to "2" equal the member values, ordered from continuous scanning to deep sleep.
/// </summary>
internal enum WL_PowerManagementEnum
{
    [Description("Continuous scanning")]
    [Category("0")]
    t_ENUM_op_mode_normal = 0,

    [Description("Sleep mode")]
    [Category("1")]
    t_ENUM_op_mode_sleep = 1,

    [Description("Deep sleep mode")]
    [Category("2")]
    t_ENUM_op_mode_deep = 2
}

internal enum WL_TotalizerCalculationEnum
{
    [Description("Off")]
    [Category("0")]
    t_ENUM_off = 0,

    [Description("On")]
    [Category("1")]
    t_ENUM_on = 1
}

internal enum WL_TotalizerHardSaveEnum
{
    [Description("Off")]
    [Category("0")]
    t_ENUM_off = 0,

    [Description("On")]
    [Category("1")]
    t_ENUM_on = 1
}

/// <summary>
/// Uses the same order as WL_levelUnitEnum: millimetre, centimetre, metre, inch, foot at values 0
/// to 4.
/// </summary>
internal enum WL_areaUnitEnum
{
    [Description("Square millimetres")]
    [Category("mm2")]
    t_ENUM_mm2 = 0,

    [Description("Square centimetres")]
    [Category("cm2")]
    t_ENUM_cm2 = 1,

    [Description("Square metres")]
    [Category("m2")]
    t_ENUM_m2 = 2,

    [Description("Square inches")]
    [Category("in2")]
    t_ENUM_in2 = 3,

    [Description("Square feet")]
    [Category("ft2")]
    t_ENUM_ft2 = 4
}

internal enum WL_dischargeUnitEnum
{
    [Description("Cubic metres per second")]
    [Category("m3s")]
    t_ENUM_m3s = 0,

    /// <summary>
    /// The Category "liters" is also the code of WL_totalizerUnitEnum.t_ENUM_liters, so the code
    /// alone does not separate a per-second rate from a volume.
    /// </summary>
    [Description("Liters per second")]
    [Category("liters")]
    t_ENUM_literss = 1,

    [Description("Cubic feet per second")]
    [Category("ft3s")]
    t_ENUM_ft3s = 2
}

/// <summary>
/// Repeats the three members of WL_dischargeUnitEnum with the same values and codes and appends
/// liters per hour at 3, so values 0 to 2 name the same unit in either enum.
/// </summary>
internal enum WL_dischargeUnitEnumLph
{
    [Description("Cubic metres per second")]
    [Category("m3s")]
    t_ENUM_m3s = 0,

    [Description("Liters per second")]
    [Category("liters")]
    t_ENUM_literss = 1,

    [Description("Cubic feet per second")]
    [Category("ft3s")]
    t_ENUM_ft3s = 2,

    [Description("Liters per hour")]
    [Category("litershour")]
    t_ENUM_litershour = 3
}

internal enum WL_levelUnitEnum
{
    [Description("Millimetres")]
    [Category("mm")]
    t_ENUM_mm = 0,

    [Description("Centimetres")]
    [Category("cm")]
    t_ENUM_cm = 1,

    [Description("Metres")]
    [Category("m")]
    t_ENUM_m = 2,

    [Description("Inches")]
    [Category("in")]
    t_ENUM_inch = 3,

    [Description("Feet")]
    [Category("ft")]
    t_ENUM_ft = 4
}

internal enum WL_ratioFilterEnum
{
    [Description("Disabled")]
    [Category("0")]
    t_ENUM_disabled = 0,

    [Description("Enabled")]
    [Category("1")]
    t_ENUM_enabled = 1
}

internal enum WL_totalizerUnitEnum
{
    [Description("Cubic metres")]
    [Category("m3")]
    t_ENUM_m3 = 0,

    [Description("Liters")]
    [Category("liters")]
    t_ENUM_liters = 1,

    [Description("Cubic feet")]
    [Category("ft3")]
    t_ENUM_ft3 = 2
}

/// <summary>
/// Centimetres per second is value 6, declared after feet per minute, so value order is not the
/// order of unit size.
/// </summary>
internal enum WL_velocityUnitEnum
{
    [Description("Milimetres per second")]
    [Category("mms")]
    t_ENUM_mms = 0,

    [Description("Metres per second")]
    [Category("ms")]
    t_ENUM_ms = 1,

    [Description("Miles per hour")]
    [Category("mph")]
    t_ENUM_mpph = 2,

    [Description("Kilometres per hour")]
    [Category("kmh")]
    t_ENUM_kmh = 3,

    [Description("Feet per second")]
    [Category("fps")]
    t_ENUM_fps = 4,

    [Description("Feet per minute")]
    [Category("fpm")]
    t_ENUM_fpm = 5,

    [Description("Centimetres per second")]
    [Category("cms")]
    t_ENUM_cms = 6
}

internal enum W_ExtraFastEnum
{
    [Description("Off")]
    [Category("0")]
    t_ENUM_off = 0,

    [Description("On")]
    [Category("1")]
    t_ENUM_on = 1
}

/// <summary>
/// Four serial framing choices, each code equal to its value, from "0" for no parity with one stop
/// bit to "3" for odd parity.
/// </summary>
internal enum W_ModbusSettingsEnum
{
    [Description("No parity, 1 stop bit")]
    [Category("0")]
    t_ENUM_no1 = 0,

    [Description("No parity, 2 stop bits")]
    [Category("1")]
    t_ENUM_no2 = 1,

    [Description("Even parity, 1 stop bit")]
    [Category("2")]
    t_ENUM_even1 = 2,

    [Description("Odd parity, 1 stop bits")]
    [Category("3")]
    t_ENUM_odd1 = 3
}

internal enum W_OperationModeEnum
{
    [Description("Operating")]
    [Category("0")]
    t_ENUM_op_mode_operating = 0,

    [Description("Standby")]
    [Category("1")]
    t_ENUM_op_mode_standby = 1
}

/// <summary>
/// Values jump from 0 to 9 and codes are words rather than digits, so casting an integer such as 3
/// yields a value with no named member.
/// </summary>
internal enum W_OutputType420Enum
{
    [Description("Velocity")]
    [Category("velocity")]
    t_ENUM_420velocity = 0,

    [Description("None")]
    [Category("none")]
    t_ENUM_420none = 9
}

/// <summary>
/// Codes "0" to "3" equal the values and run from the narrowest width to the widest.
/// </summary>
internal enum W_PeakWidthEnum
{
    [Description("Verry narrow")]
    [Category("0")]
    t_ENUM_vnarrow = 0,

    [Description("Narrow")]
    [Category("1")]
    t_ENUM_narrow = 1,

    [Description("Normal")]
    [Category("2")]
    t_ENUM_normal = 2,

    [Description("Wide")]
    [Category("3")]
    t_ENUM_wide = 3
}

/// <summary>
/// 19200 is value 4, declared after 115200, so value order is not rate order: value 3 is 115200 and
/// value 4 is 19200.
/// </summary>
internal enum W_baudRateEnum
{
    [Description("9600")]
    [Category("9600")]
    t_ENUM_9600 = 0,

    [Description("38400")]
    [Category("38400")]
    t_ENUM_38400 = 1,

    [Description("57600")]
    [Category("57600")]
    t_ENUM_57600 = 2,

    [Description("115200")]
    [Category("115200")]
    t_ENUM_115200 = 3,

    [Description("19200")]
    [Category("19200")]
    t_ENUM_19200 = 4
}

/// <summary>
/// Same values and codes as WL_velocityUnitEnum, though its miles-per-hour member is named
/// t_ENUM_mph here and t_ENUM_mpph there.
/// </summary>
internal enum W_velocityUnitEnum
{
    [Description("Milimetres per second")]
    [Category("mms")]
    t_ENUM_mms = 0,

    [Description("Metres per second")]
    [Category("ms")]
    t_ENUM_ms = 1,

    [Description("Miles per hour")]
    [Category("mph")]
    t_ENUM_mph = 2,

    [Description("Kilometres per hour")]
    [Category("kmh")]
    t_ENUM_kmh = 3,

    [Description("Feet per second")]
    [Category("fps")]
    t_ENUM_fps = 4,

    [Description("Feet per minute")]
    [Category("fpm")]
    t_ENUM_fpm = 5,

    [Description("Centimetres per second")]
    [Category("cms")]
    t_ENUM_cms = 6
}
