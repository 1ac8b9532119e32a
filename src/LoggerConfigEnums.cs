/// <summary>
/// Lists the settings enums for the logger configuration, covering data formats, value encodings,
/// dates, interfaces, ports, filters, ranges, protocols and time sources. Every member has an
/// explicit value, so the stored numbers do not depend on the order in which members are declared.
/// DataFormat starts at 0 with CSV, so an uninitialised DataFormat field reads as DATA_CSV.
/// </summary>
public enum DataFormat
{
    DATA_CSV = 0,
    DATA_JSON = 1,
    DATA_CUSTOM = 2
}

/// <summary>
/// Apart from the two 16-bit types, each width comes as a little-endian (LE) and big-endian (BE)
/// pair with neighbouring values; for example, FLOAT32LE is 6 and FLOAT32BE is 7.
/// </summary>
public enum DataType
{
    INT16 = 0,
    UINT16 = 1,
    INT32LE = 2,
    INT32BE = 3,
    UINT32LE = 4,
    UINT32BE = 5,
    FLOAT32LE = 6,
    FLOAT32BE = 7,
    FLOAT64LE = 8,
    FLOAT64BE = 9
}

public enum DateFormat
{
    DATE_UNIX = 0,
    DATE_DMYHM = 1,
    DATE_DMYHMS = 2,
    DATE_MDYHM = 3,
    DATE_MDYHMS = 4
}

public enum DefaultInterface
{
    TYPE_ETHERNET = 0,
    TYPE_MODEM_A = 1,
    TYPE_MODEM_B = 2
}

/// <summary>
/// TYPE_INVALID is 0, so a DeviceType field that was never assigned reads as invalid and not as a
/// camera.
/// </summary>
public enum DeviceType
{
    TYPE_INVALID = 0,
    TYPE_HYDROCAM = 1
}

public enum Filter
{
    FILTER_RAW = 0,
    FILTER_MEAN = 1,
    FILTER_MEDIAN = 2,
    FILTER_RMS = 3,
    FILTER_MAXIMUM = 4
}

/// <summary>
/// The values are not in size order: 640x480 is 0 and 160x120 is 34. Comparing or sorting by the
/// number does not order by resolution, so convert by the exact value.
/// </summary>
public enum HydroCamResolution
{
    RES_160x120 = 34,
    RES_320x240 = 17,
    RES_640x480 = 0,
    RES_800x600 = 29,
    RES_1024x768 = 28,
    RES_1280x960 = 27,
    RES_1600x1200 = 33,
    RES_1920x1080 = 40,
    RES_2048x1536 = 42,
    RES_2592x1944 = 46
}

public enum InterfaceType
{
    SDI_12 = 0,
    MODBUS = 1,
    ANALOG_IN = 2,
    DIGITAL_IN = 3,
    RS_232 = 4,
    PROPRIETARY = 5
}

/// <summary>
/// The order is none, even, odd, so 1 means even here, unlike enums that put odd before even.
/// </summary>
public enum ParityModbus
{
    PARITY_NONE = 0,
    PARITY_EVEN = 1,
    PARITY_ODD = 2
}

public enum PortAnalog
{
    PORT_ANALOG_1 = 0,
    PORT_ANALOG_2 = 1,
    PORT_ANALOG_3 = 2,
    PORT_ANALOG_4 = 3
}

public enum PortDigital
{
    PORT_DIGITAL_1 = 0,
    PORT_DIGITAL_2 = 1,
    PORT_DIGITAL_3 = 2,
    PORT_DIGITAL_4 = 3
}

public enum PortModbus
{
    PORT_MODBUS_1 = 0,
    PORT_MODBUS_2 = 1,
    PORT_MODBUS_3 = 2,
    /// <summary>
    /// The two RS-232 Modbus ports continue the numbering after the three plain Modbus ports.
    /// </summary>
    PORT_MODBUS_RS232_1 = 3,
    PORT_MODBUS_RS232_2 = 4
}

public enum PortRS232
{
    PORT_RS232_1 = 0,
    PORT_RS232_2 = 1
}

public enum PortSdi12
{
    PORT_SDI_12_1 = 0,
    PORT_SDI_12_2 = 1
}

public enum PowerLine
{
    POWER_LINE_NONE = 0,
    POWER_LINE_1 = 1,
    POWER_LINE_2 = 2,
    POWER_LINE_3 = 3
}

public enum ProtocolType
{
    TYPE_HTTP = 0,
    TYPE_HTTPS = 1,
    TYPE_FTP = 2,
    TYPE_SFTP = 3,
    TYPE_HTTP_HYDROVIEW = 4
}

public enum PulseCounterMode
{
    TOTAL = 0,
    RATE = 1
}

/// <summary>
/// The fixed ranges run from the widest at 0 down to 38 mV at 5, and AUTO takes the last value, 6.
/// An unset field defaults to the 10000 mV range.
/// </summary>
public enum Range
{
    RANGE_10000mV = 0,
    RANGE_5000mV = 1,
    RANGE_2500mV = 2,
    RANGE_1000mV = 3,
    RANGE_250mV = 4,
    RANGE_38mV = 5,
    RANGE_AUTO = 6
}

public enum RegType
{
    INPUT = 0,
    HOLDING = 1
}

public enum RequestType
{
    TYPE_GET = 0,
    TYPE_POST = 1
}

public enum StopBitsModbus
{
    STOP_BITS_1 = 0,
    STOP_BITS_2 = 1
}

public enum TimeSource
{
    TIME_NTP_SERVER = 0,
    TIME_GPS = 1,
    TIME_HYDROVIEW = 2,
    TIME_HTTP = 3
}

public enum TypeAnalog
{
    TYPE_ANALOG_VOLTAGE = 0,
    TYPE_ANALOG_CURRENT = 1
}

public enum TypeDigital
{
    TYPE_DIGITAL_STATE = 0,
    TYPE_DIGITAL_PULSE_COUNTER = 1,
    TYPE_DIGITAL_FREQUENCY_COUNTER = 2
}
