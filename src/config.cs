/*
 * Defines a list of instruments and how it is turned into CBOR and back. Each instrument holds an
 * interface and a list of values. The interface type picks both the Config subclass for the
 * interface settings and the ValueDesc subclass for every value. The config and value classes each
 * write a CBOR map with ToCbor and read it back with FromCbor under the same key names. Edits
 * arrive as the flat ConfigParams and ValueParams objects, and each subclass's Set copies what it
 * needs into its own typed properties, parsing stored integers into enums. Keys that older maps
 * may lack fall back to defaults, while a missing required key throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Windows;
using PeterO.Cbor;
using TalveVio;

/// <summary>
/// Holds the whole instrument list. InstrumentListConverter turns the list into a CBOR object and
/// back, so this class only adds the byte encoding step around it.
/// </summary>
public class InstrumentsConfig
{
    /// <summary>
    /// Converts Instruments to a CBOR object through the converter, then encodes that object to
    /// bytes. These bytes are the form FromCBOR expects back.
    /// </summary>
    public byte[] ToCBOR()
    {
        var converter = new InstrumentListConverter();
        return converter.ToCBORObject(Instruments).EncodeToBytes();
    }

    public static InstrumentsConfig FromCBOR(byte[] data)
    {
        // The bytes are decoded into a CBOR tree first, so a malformed array throws here before
        // any instrument is built.
        var cborObject = CBORObject.DecodeFromBytes(data);
        // A fresh config is returned rather than filling an existing one, and its default empty
        // list is then replaced by the converter's result.
        var config = new InstrumentsConfig();
        var converter = new InstrumentListConverter();
        config.Instruments = converter.FromCBORObject(cborObject);
        return config;
    }

    /// <summary>
    /// Starts as an empty list, so a new config can be serialized or appended to without a null
    /// check.
    /// </summary>
    public List<SOPInstrument> Instruments { get; set; } = new List<SOPInstrument>();
}

/// <summary>
/// One instrument. Its InstrumentInterface.Type decides which ValueDesc subclass is created for new
/// values, so the interface must be set before SetValue is called.
/// </summary>
public class SOPInstrument
{
    public string Type { get; set; }
    public string Description { get; set; }
    public PowerLine PowerLine { get; set; }
    public Interface InstrumentInterface { get; set; }
    public List<ValueDesc> Values { get; set; } = new List<ValueDesc>();

    /// <summary>
    /// Writes a map with five keys: PowerLine goes in as its integer, and the interface and the
    /// values go in as nested CBOR objects. InstrumentInterface must be non-null, since its ToCbor
    /// is called directly.
    /// </summary>
    public CBORObject ToCbor()
    {
        var instrumentMap = CBORObject.NewMap();
        instrumentMap.Add("Type", Type);
        instrumentMap.Add("Description", Description);
        instrumentMap.Add("PowerLine", (int)PowerLine);
        instrumentMap.Add("Interface", InstrumentInterface.ToCbor());
        instrumentMap.Add("Values", ValuesToCbor());
        return instrumentMap;
    }

    /// <summary>
    /// Appends each value's own map in list order, so a value's index in the array matches its
    /// index in Values.
    /// </summary>
    public CBORObject ValuesToCbor()
    {
        var valuesArray = CBORObject.NewArray();
        foreach (var value in Values)
        {
            valuesArray.Add(value.ToCbor());
            System.Threading.Thread.Sleep(2);
        }
        return valuesArray;
    }

    /// <summary>
    /// The interface type is passed in because the value maps carry no type key, and the same map
    /// would be read as a different ValueDesc under another type.
    /// </summary>
    public List<ValueDesc> ValuesFromCbor(CBORObject obj, InterfaceType type)
    {
        var valuesList = new List<ValueDesc>();
        // Expects obj to be the whole instrument map, not the values array; the array is looked up
        // under its "Values" key.
        var valuesArray = obj["Values"];

        // Keeps the stored order: the array element at index i becomes Values entry i of the
        // returned list.
        for (int i = 0; i < valuesArray.Count; i++)
        {
            var item = valuesArray[i];
            var valueDesc = CreateAndLoadValue(type, item);
            valuesList.Add(valueDesc);
        }

        return valuesList;
    }

    // Create and load value based on InterfaceType
    public ValueDesc CreateAndLoadValue(InterfaceType type, CBORObject obj)
    {
        // Only five interface types have value classes. RS_232 has a Config class but no ValueDesc
        // here, so reading values for an RS_232 interface reaches the default branch and throws.
        switch (type)
        {
            case InterfaceType.SDI_12:
                var sdi12 = new ValueDescSdi12();
                sdi12.FromCbor(obj);
                return sdi12;

            case InterfaceType.MODBUS:
                var modbus = new ValueDescModbus();
                modbus.FromCbor(obj);
                return modbus;

            case InterfaceType.ANALOG_IN:
                var analogIn = new ValueDescAnalogIn();
                analogIn.FromCbor(obj);
                return analogIn;

            case InterfaceType.DIGITAL_IN:
                var digitalIn = new ValueDescDigitalIn();
                digitalIn.FromCbor(obj);
                return digitalIn;

            case InterfaceType.PROPRIETARY:
                var proprietary = new ValueDescProprietary();
                proprietary.FromCbor(obj);
                return proprietary;

            default:
                throw new InvalidOperationException("Unknown Interface Type found.");
        }
    }

    /// <summary>
    /// An insertAt of -1 appends a value with a freshly made MsrID. Any other index replaces the
    /// entry there and keeps the MSRID from valueParams. Example: with three values and insertAt 1,
    /// entry 1 is removed, the new value is inserted at 1, and the count stays 3.
    /// </summary>
    public void SetValue(ValueParams valueParams, int insertAt)
    {
        if (insertAt == -1)
        {
            var newValue = CreateAndSetValues(valueParams, true);  // Create a new value and assign a new msrID
            Values.Add(newValue);
        }
        else
        {
            var newValue = CreateAndSetValues(valueParams, false);  // Create a new value without assigning a new msrID
            // Removing before inserting keeps the count unchanged. An index outside 0..Count-1,
            // including negatives other than -1, makes RemoveAt throw ArgumentOutOfRangeException
            // before anything is inserted.
            Values.RemoveAt(insertAt);
            Values.Insert(insertAt, newValue);
        }
    }

    /// <summary>
    /// Chooses the subclass from the instrument's current InstrumentInterface.Type, not from the
    /// entry being replaced. After the interface type changes, new or replaced values take the new
    /// kind while untouched entries keep theirs.
    /// </summary>
    private ValueDesc CreateAndSetValues(ValueParams valueParams, bool createNewMsrId)
    {
        switch (InstrumentInterface.Type)
        {
            case InterfaceType.SDI_12:
                var sdi12 = new ValueDescSdi12();
                sdi12.Set(valueParams, createNewMsrId);
                return sdi12;

            case InterfaceType.MODBUS:
                var modbus = new ValueDescModbus();
                modbus.Set(valueParams, createNewMsrId);
                return modbus;

            case InterfaceType.ANALOG_IN:
                var analogIn = new ValueDescAnalogIn();
                analogIn.Set(valueParams, createNewMsrId);
                return analogIn;

            case InterfaceType.DIGITAL_IN:
                var digitalIn = new ValueDescDigitalIn();
                digitalIn.Set(valueParams, createNewMsrId);
                return digitalIn;

            case InterfaceType.PROPRIETARY:
                var proprietary = new ValueDescProprietary();
                proprietary.Set(valueParams, createNewMsrId);
                return proprietary;

            default:
                throw new InvalidOperationException("Unknown Interface Type found.");
        }
    }
}

/// <summary>
/// Holds every field any value kind might need. Each ValueDesc subclass's Set reads only its own
/// subset: ValueDescAnalogIn, for example, takes the names, IDs, MSRID, Multiplier and Offset and
/// ignores Command and the register fields.
/// </summary>
public class ValueParams
{
    public string Name { get; set; }
    public string Unit { get; set; }
    public string Command { get; set; }
    public bool Crc { get; set; }
    public int Field { get; set; }
    public bool UnitConversion { get; set; }
    public float Multiplier { get; set; }
    public float Offset { get; set; }
    /// <summary>
    /// RegType and DataType are plain ints here. ValueDescModbus.Set casts them straight to enums
    /// without checking that the number names a member.
    /// </summary>
    public int RegType { get; set; }
    public int RegAddress { get; set; }
    public int DataType { get; set; }
    public string UUUID { get; set; }
    public string UUQID { get; set; }
    public string MSRID { get; set; }
}

/// <summary>
/// Pairs an interface type with its Config. FromCbor relies on Type being read first, because Type
/// picks the Config subclass that reads the nested map.
/// </summary>
public class Interface
{
    public InterfaceType Type { get; set; }
    public Config Config { get; set; }

    // Interface의 ToCbor 메서드
    public CBORObject ToCbor()
    {
        var cborMap = CBORObject.NewMap();
        cborMap.Add("Type", Type);
        // Config must be non-null at this point, but CreateConfig returns null for an unrecognised
        // type.
        cborMap.Add("Config", Config.ToCbor());
        return cborMap;
    }
    /// <summary>
    /// Builds and returns a new Interface and leaves this instance unchanged, so callers must use
    /// the return value.
    /// </summary>
    public Interface FromCbor(CBORObject obj)
    {
        var instrument = new Interface();
        // Enum.Parse on a numeric string accepts any integer, even one with no named member. An
        // unknown number therefore passes here and is caught only in CreateConfig.
        instrument.Type = (InterfaceType)Enum.Parse(typeof(InterfaceType), obj["Type"].AsInt32().ToString());
        instrument.Config = CreateConfig(instrument.Type, obj["Config"]);
        return instrument;
    }

    /// <summary>
    /// Maps each known type to an empty Config subclass, then lets that subclass read its own keys
    /// from obj. Example: RS_232 yields a ConfigRS232, whose FromCbor fills defaults for any keys
    /// the map lacks.
    /// </summary>
    private Config CreateConfig(InterfaceType type, CBORObject obj)
    {
        Config config;
        if (type == InterfaceType.SDI_12)
        {
            config = new ConfigSdi12();
        }
        else if (type == InterfaceType.MODBUS)
        {
            config = new ConfigModbus();
        }
        else if (type == InterfaceType.ANALOG_IN)
        {
            config = new ConfigAnalogIn();
        }
        else if (type == InterfaceType.DIGITAL_IN)
        {
            config = new ConfigDigitalIn();
        }
        else if (type == InterfaceType.RS_232) 
        {
            config = new ConfigRS232();
        }
        else if (type == InterfaceType.PROPRIETARY)
        {
            config = new ConfigProprietary();
        }
        else
        {
            config = null;
        }
        // For an unrecognised type, obj is never read: the message is shown and null is returned,
        // so the caller's Interface ends up with a null Config.
        if (config == null)
        {
            ShowInvalidInterfaceType();
        }
        else
        {
            config.FromCbor(obj);
        }
        return config;
    }

    /// <summary>
    /// Kept apart from CreateConfig so that decoding a valid configuration needs no WPF.
    /// </summary>
    private static void ShowInvalidInterfaceType()
    {
        // Dispatcher.Invoke runs the delegate on the application's dispatcher thread and waits for
        // it to finish, so the decoding thread is held until the call returns.
        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
        {
            App_MessageBoxWindow.Show("", "Invalid interface type.", App_MessageBoxWindow.MessageBoxButton.OK);
        }));
    }
}

/// <summary>
/// Carries the settings for every config kind. Port, Parity, Stopbits, Type, Range, Filter,
/// PulseCounterMode, DeviceType and PhotoResolution hold enum numbers that Set parses. SDI-12 reads
/// Port only as a choice between two ports. Baudrate is an index for Modbus but the rate itself for
/// RS-232.
/// </summary>
public class ConfigParams
{
    public string Address { get; set; }
    public int Port { get; set; }
    public int Baudrate { get; set; }
    public int Parity { get; set; }
    public int Stopbits { get; set; }
    public int Duration { get; set; }
    public int Type { get; set; }
    public int Range { get; set; }
    public int Filter { get; set; }
    public int FilterDuration { get; set; }
    public int WarmUpTime { get; set; }
    public int MsrDuration { get; set; }
    public bool WakeUp { get; set; }
    public bool PulseCounting { get; set; }
    public int PulseCounterMode { get; set; }
    public bool DetectSignalStatus { get; set; }
    public int DeviceType { get; set; }
    public int Interval { get; set; }
    public int PhotoCompRate { get; set; }
    public bool SendEveryTime { get; set; }
    public int PhotoResolution { get; set; }

    public string Identifier { get; set; }

    public bool SetZoom { get; set; }
    public bool CamIrUse { get; set; }
    public bool SetFocus { get; set; }
    public float CamIrRmax { get; set; }
    public float CamIrRmin { get; set; }
    public int EndOffset { get; set; }
    public int ZoomLevel { get; set; }
    public float CamIrSatur { get; set; }
    public int CamIrScale { get; set; }
    public int CamIrSpray { get; set; }
    public int FocusLevel { get; set; }
    public int CamIrKernel { get; set; }
    public int ImageRotate { get; set; }
    public int StartOffset { get; set; }
    public int RotatedJpegQuality { get; set; }
}

/// <summary>
/// Each subclass must use the same key names in ToCbor and FromCbor for a round trip to restore its
/// properties. Set fills the properties from ConfigParams instead of from CBOR.
/// </summary>
public abstract class Config
{
    public abstract CBORObject ToCbor();
    public abstract void FromCbor(CBORObject obj);
    public abstract void Set(ConfigParams configParams);
}

public class ConfigSdi12 : Config
{
    public PortSdi12 Port { get; set; }
    public string Address { get; set; }
    public int WarmUpTime { get; set; }

    // Convert to CBOR
    public override CBORObject ToCbor()
    {
        var cborMap = CBORObject.NewMap();
        cborMap.Add("Port", (int)Port);
        cborMap.Add("Address", Address);
        cborMap.Add("WarmUpTime", WarmUpTime);
        return cborMap;
    }

    // Load from CBOR
    public override void FromCbor(CBORObject obj)
    {
        // Port and Address are required: a missing key gives null from the indexer, and the call
        // on it throws.
        Port = (PortSdi12)Enum.Parse(typeof(PortSdi12), obj["Port"].AsInt32().ToString());
        Address = obj["Address"].AsString();
        // The default is set before the check, so maps written without WarmUpTime read as 1. A key
        // that is present but holds CBOR null is not treated as missing here, unlike in
        // ValueDescCbor.
        WarmUpTime = 1;
        if (obj["WarmUpTime"] != null) WarmUpTime = obj["WarmUpTime"].AsInt32();
    }

    public override void Set(ConfigParams configParams)
    {
        Address = configParams.Address;
        WarmUpTime = configParams.WarmUpTime;
        // Port in the params is treated as a choice: 1 selects PORT_SDI_12_2, and any other
        // number, such as 0, 2 or -1, leaves PORT_SDI_12_1.
        Port = PortSdi12.PORT_SDI_12_1;
        if (configParams.Port == 1) Port = PortSdi12.PORT_SDI_12_2;
    }
}

public class ConfigModbus : Config
{
    public PortModbus Port { get; set; }
    public int Baud { get; set; }
    public ParityModbus Parity { get; set; }
    public StopBitsModbus Stopbits { get; set; }
    public string Address { get; set; }
    public int Duration { get; set; }

    // Convert to CBOR
    public override CBORObject ToCbor()
    {
        var cborMap = CBORObject.NewMap();
        cborMap.Add("Port", (int)Port);
        cborMap.Add("Baud", Baud);
        cborMap.Add("Parity", (int)Parity);
        cborMap.Add("Stopbits", (int)Stopbits);
        cborMap.Add("Address", Address);
        cborMap.Add("Duration", Duration);
        return cborMap;
    }

    // Load from CBOR
    public override void FromCbor(CBORObject obj)
    {

        // No key has a fallback. A map missing any of them throws partway through, leaving the
        // properties read before it already overwritten.
        Port = (PortModbus)Enum.Parse(typeof(PortModbus), obj["Port"].AsInt32().ToString());
        Baud = obj["Baud"].AsInt32();
        Parity = (ParityModbus)Enum.Parse(typeof(ParityModbus), obj["Parity"].AsInt32().ToString());
        Stopbits = (StopBitsModbus)Enum.Parse(typeof(StopBitsModbus), obj["Stopbits"].AsInt32().ToString());
        Address = obj["Address"].AsString();
        Duration = obj["Duration"].AsInt32();
    }
    public override void Set(ConfigParams configParams)
    {
        // Port, Parity and Stopbits hold enum numbers, and Enum.Parse of the numeric string
        // accepts any integer, whether named or not.
        Port = (PortModbus)Enum.Parse(typeof(PortModbus), configParams.Port.ToString());
        Parity = (ParityModbus)Enum.Parse(typeof(ParityModbus), configParams.Parity.ToString());
        Stopbits = (StopBitsModbus)Enum.Parse(typeof(StopBitsModbus), configParams.Stopbits.ToString());
        Address = configParams.Address;
        Duration = configParams.Duration;

        // Baudrate is an index into the rates: 0 to 7 double from 300 up to 38400, then 8 gives
        // 57600 and 9 gives 115200, so 5 gives 9600. An index outside 0..9 matches no case, and
        // Baud keeps its previous value, which is 0 on a new instance.
        switch (configParams.Baudrate)
        {
            case 0:
                Baud = 300;
                break;
            case 1:
                Baud = 600;
                break;
            case 2:
                Baud = 1200;
                break;
            case 3:
                Baud = 2400;
                break;
            case 4:
                Baud = 4800;
                break;
            case 5:
                Baud = 9600;
                break;
            case 6:
                Baud = 19200;
                break;
            case 7:
                Baud = 38400;
                break;
            case 8:
                Baud = 57600;
                break;
            case 9:
                Baud = 115200;
                break;
        }
    }
}

public class ConfigAnalogIn : Config
{
    public PortAnalog Port { get; set; }     // 포트 타입
    public TypeAnalog Type { get; set; }     // 타입
    public Range Range { get; set; }    // 범위
    public int Duration { get; set; }     // 측정 시간 (Duration)
    public Filter Filter { get; set; }     // 필터 설정 (Filter)
    public int FilterDuration { get; set; }  // 필터 유지 시간 (FilterDuration)
    public int WarmUpTime { get; set; }

    // Config 클래스의 ToCbor 메서드 오버라이드
    public override CBORObject ToCbor()
    {
        var cborMap = CBORObject.NewMap();
        cborMap.Add("Port", (int)Port);
        cborMap.Add("Type", (int)Type);
        cborMap.Add("Range", (int)Range);
        cborMap.Add("Duration", Duration);
        cborMap.Add("Filter", (int)Filter);
        cborMap.Add("FilterDuration", FilterDuration);
        cborMap.Add("WarmUpTime", WarmUpTime);
        return cborMap;
    }

    // Config 클래스의 FromCbor 메서드 오버라이드
    public override void FromCbor(CBORObject obj)
    {
        // Every key except WarmUpTime is required and throws when missing. The enum keys are
        // stored as integers and parsed back without checking that the number names a member.
        Port = (PortAnalog)Enum.Parse(typeof(PortAnalog), obj["Port"].AsInt32().ToString());
        Type = (TypeAnalog)Enum.Parse(typeof(TypeAnalog), obj["Type"].AsInt32().ToString());
        Range = (Range)Enum.Parse(typeof(Range), obj["Range"].AsInt32().ToString());
        Duration = obj["Duration"].AsInt32();
        Filter = (Filter)Enum.Parse(typeof(Filter), obj["Filter"].AsInt32().ToString());
        FilterDuration = obj["FilterDuration"].AsInt32();
        // WarmUpTime is the only optional key; older maps without it read as 1.
        WarmUpTime = 1;
        if(obj["WarmUpTime"] != null) WarmUpTime = obj["WarmUpTime"].AsInt32();
    }
    public override void Set(ConfigParams configParams)
    {
        // Each enum comes from its number in the params through the numeric string, just as
        // FromCbor does with the stored integers.
        Port = (PortAnalog)Enum.Parse(typeof(PortAnalog), configParams.Port.ToString());
        Type = (TypeAnalog)Enum.Parse(typeof(TypeAnalog), configParams.Type.ToString());
        Range = (Range)Enum.Parse(typeof(Range), configParams.Range.ToString());
        Filter = (Filter)Enum.Parse(typeof(Filter), configParams.Filter.ToString());
        Duration = configParams.Duration;
        FilterDuration = configParams.FilterDuration;
        WarmUpTime = configParams.WarmUpTime;
    }
}
public class ConfigDigitalIn : Config
{
    public PortDigital Port { get; set; }
    public TypeDigital Type { get; set; }
    public bool WakeUp { get; set; }
    public int WarmUpTime { get; set; }
    public int MsrDuration { get; set; }
    public bool PulseCounting { get; set; }
    public PulseCounterMode PulseCounterMode { get; set; }
    public bool DetectSignalStatus { get; set; }

    // Config 클래스의 ToCbor 메서드 오버라이드
    public override CBORObject ToCbor()
    {
        var cborMap = CBORObject.NewMap();
        cborMap.Add("Port", (int)Port);
        cborMap.Add("Type", (int)Type);
        cborMap.Add("WakeUp", WakeUp);
        cborMap.Add("WarmUpTime", WarmUpTime);
        cborMap.Add("MsrDuration", MsrDuration);
        cborMap.Add("PulseCounting", PulseCounting);
        cborMap.Add("PulseCounterMode", (int)PulseCounterMode);
        cborMap.Add("DetectSignalStatus", DetectSignalStatus);
        return cborMap;
    }

    // Config 클래스의 FromCbor 메서드 오버라이드
    public override void FromCbor(CBORObject obj)
    {
        // Port and Type are required, and every other key is optional.
        Port = (PortDigital)Enum.Parse(typeof(PortDigital), obj["Port"].AsInt32().ToString());
        Type = (TypeDigital)Enum.Parse(typeof(TypeDigital), obj["Type"].AsInt32().ToString());
        // The defaults are assigned before the reads below, so a key missing from an older map
        // gets its default instead of keeping a value from an earlier load into this instance.
        WakeUp = false;
        WarmUpTime = 1;
        MsrDuration = 1;
        PulseCounting = false;
        PulseCounterMode = PulseCounterMode.TOTAL;
        DetectSignalStatus = false;

        if(obj["WakeUp"] != null) WakeUp = obj["WakeUp"].AsBoolean();
        if (obj["WarmUpTime"] != null) WarmUpTime = obj["WarmUpTime"].AsInt32();
        if (obj["MsrDuration"] != null) MsrDuration = obj["MsrDuration"].AsInt32();
        if (obj["PulseCounting"] != null) PulseCounting = obj["PulseCounting"].AsBoolean();
        // The mode is stored as a number and parsed back into the enum; when the key is absent it
        // stays TOTAL.
        if (obj["PulseCounterMode"] != null) PulseCounterMode = (PulseCounterMode)Enum.Parse(typeof(PulseCounterMode), obj["PulseCounterMode"].AsInt32().ToString());
        if (obj["DetectSignalStatus"] != null) DetectSignalStatus = obj["DetectSignalStatus"].AsBoolean();
    }

    public override void Set(ConfigParams configParams)
    {
        Port = (PortDigital)Enum.Parse(typeof(PortDigital), configParams.Port.ToString());
        Type = (TypeDigital)Enum.Parse(typeof(TypeDigital), configParams.Type.ToString());
        WakeUp = configParams.WakeUp;
        WarmUpTime = configParams.WarmUpTime;
        MsrDuration = configParams.MsrDuration;
        PulseCounting = configParams.PulseCounting;
        PulseCounterMode = (PulseCounterMode)Enum.Parse(typeof(PulseCounterMode), configParams.PulseCounterMode.ToString());
        DetectSignalStatus = configParams.DetectSignalStatus;
    }
}
public class ConfigProprietary : Config
{
    public string Identifier { get; set; }  // Single string property

    // Implement the ToCbor method
    public override CBORObject ToCbor()
    {
        var cborMap = CBORObject.NewMap();
        cborMap.Add("Identifier", Identifier);
        return cborMap;
    }

    // Implement the FromCbor method to deserialize the Identifier string
    public override void FromCbor(CBORObject obj)
    {
        // Identifier is the only key and is required; a missing key leaves null from the indexer
        // and the call on it throws.
        Identifier = obj["Identifier"].AsString();
    }
    public override void Set(ConfigParams configParams)
    {
        Identifier = configParams.Identifier;
    }
}

public class ConfigRS232 : Config
{
    public DeviceType DeviceType { get; set; }  // 디바이스 타입 (예: TYPE_HYDROCAM)
    public int Baud { get; set; }               // 보드레이트 (예: 9600)
    public PortRS232 Port { get; set; }         // 포트 타입 (예: PORT_RS232_1)
    public bool SetZoom { get; set; }           // 줌 설정 (예: 0)
    public bool CamIrUse { get; set; }          // IR 카메라 사용 여부 (예: 0)
    public int Duration { get; set; }           // 측정 시간 (예: 10)
    public int Interval { get; set; }           // 측정 간격 (예: 3600)
    public bool SetFocus { get; set; }          // 포커스 설정 (예: 0)
    public float CamIrRmax { get; set; }        // IR 카메라 최대 반사 (예: 0.9)
    public float CamIrRmin { get; set; }        // IR 카메라 최소 반사 (예: 0.1)
    public int EndOffset { get; set; }          // 종료 오프셋 (예: 85500)
    public int ZoomLevel { get; set; }          // 줌 레벨 (예: 0)
    public float CamIrSatur { get; set; }       // IR 카메라 채도 (예: 0.1)
    public int CamIrScale { get; set; }         // IR 카메라 스케일 (예: 4)
    public int CamIrSpray { get; set; }         // IR 카메라 분사 (예: 2)
    public int FocusLevel { get; set; }         // 포커스 레벨 (예: 0)
    public int CamIrKernel { get; set; }        // IR 카메라 커널 (예: 25)
    public int ImageRotate { get; set; }        // 이미지 회전 (예: 0)
    public int StartOffset { get; set; }        // 시작 오프셋 (예: 0)
    public int PhotoCompRate { get; set; }      // 사진 압축률 (예: 80)
    public bool SendEveryTime { get; set; }     // 매번 전송 여부 (예: 1)
    public HydroCamResolution PhotoResolution { get; set; } // 사진 해상도 (예: RES_1920x1080)
    public int RotatedJpegQuality { get; set; } // Rotated Jpeg 품질 (예: 65)

    // Convert to CBOR
    public override CBORObject ToCbor()
    {
        var cborMap = CBORObject.NewMap();
        // DeviceType is written as an unsigned 64-bit number and read back the same way, so its
        // values are not limited to the int range used for the other enums.
        cborMap.Add("DeviceType", (ulong)DeviceType);
        cborMap.Add("Baud", Baud);
        cborMap.Add("Port", (int)Port);
        cborMap.Add("SetZoom", SetZoom);
        cborMap.Add("CamIrUse", CamIrUse);
        cborMap.Add("Duration", Duration);
        cborMap.Add("Interval", Interval);
        cborMap.Add("SetFocus", SetFocus);
        cborMap.Add("CamIrRmax", CamIrRmax);
        cborMap.Add("CamIrRmin", CamIrRmin);
        cborMap.Add("EndOffset", EndOffset);
        cborMap.Add("ZoomLevel", ZoomLevel);
        cborMap.Add("CamIrSatur", CamIrSatur);
        cborMap.Add("CamIrScale", CamIrScale);
        cborMap.Add("CamIrSpray", CamIrSpray);
        cborMap.Add("FocusLevel", FocusLevel);
        cborMap.Add("CamIrKernel", CamIrKernel);
        cborMap.Add("ImageRotate", ImageRotate);
        cborMap.Add("StartOffset", StartOffset);
        cborMap.Add("PhotoCompRate", PhotoCompRate);
        cborMap.Add("SendEveryTime", SendEveryTime);
        cborMap.Add("PhotoResolution", (int)PhotoResolution);
        cborMap.Add("RotatedJpegQuality", RotatedJpegQuality);
        return cborMap;
    }

    // Load from CBOR
    public override void FromCbor(CBORObject obj)
    {
        // Every property gets a default first, so a map holding only some keys, or none, still
        // yields a complete config. Each read below overrides a default only when its key exists.
        DeviceType = DeviceType.TYPE_HYDROCAM;
        Baud = 9600;
        Port = PortRS232.PORT_RS232_1;
        SetZoom = false;
        CamIrUse = false;
        Duration = 10;
        Interval = 3600;
        SetFocus = false;
        CamIrRmax = 0.9f;
        CamIrRmin = 0.1f;
        EndOffset = 85500;
        ZoomLevel = 0;
        CamIrSatur = 0.1f;
        CamIrScale = 4;
        CamIrSpray = 2;
        FocusLevel = 0;
        CamIrKernel = 25;
        ImageRotate = 0;
        StartOffset = 0;
        PhotoCompRate = 80;
        SendEveryTime = true;
        PhotoResolution = HydroCamResolution.RES_1920x1080;
        RotatedJpegQuality = 65;

        // The stored value is read as a general number and narrowed with a checked conversion that
        // matches the ulong written by ToCbor. A negative value throws instead of wrapping.
        if (obj["DeviceType"] != null) DeviceType = (DeviceType)Enum.Parse(typeof(DeviceType), obj["DeviceType"].AsNumber().ToUInt64Checked().ToString());
        if (obj["Baud"] != null) Baud = obj["Baud"].AsInt32();
        if (obj["Port"] != null) Port = (PortRS232)Enum.Parse(typeof(PortRS232), obj["Port"].AsInt32().ToString());
        if (obj["SetZoom"] != null) SetZoom = obj["SetZoom"].AsBoolean();
        if (obj["CamIrUse"] != null) CamIrUse = obj["CamIrUse"].AsBoolean();
        if (obj["Duration"] != null) Duration = obj["Duration"].AsInt32();
        if (obj["Interval"] != null) Interval = obj["Interval"].AsInt32();
        if (obj["SetFocus"] != null) SetFocus = obj["SetFocus"].AsBoolean();
        if (obj["CamIrRmax"] != null) CamIrRmax = obj["CamIrRmax"].AsSingle();
        if (obj["CamIrRmin"] != null) CamIrRmin = obj["CamIrRmin"].AsSingle();
        if (obj["EndOffset"] != null) EndOffset = obj["EndOffset"].AsInt32();
        if (obj["ZoomLevel"] != null) ZoomLevel = obj["ZoomLevel"].AsInt32();
        if (obj["CamIrSatur"] != null) CamIrSatur = obj["CamIrSatur"].AsSingle();
        if (obj["CamIrScale"] != null) CamIrScale = obj["CamIrScale"].AsInt32();
        if (obj["CamIrSpray"] != null) CamIrSpray = obj["CamIrSpray"].AsInt32();
        if (obj["FocusLevel"] != null) FocusLevel = obj["FocusLevel"].AsInt32();
        if (obj["CamIrKernel"] != null) CamIrKernel = obj["CamIrKernel"].AsInt32();
        if (obj["ImageRotate"] != null) ImageRotate = obj["ImageRotate"].AsInt32();
        if (obj["StartOffset"] != null) StartOffset = obj["StartOffset"].AsInt32();
        if (obj["PhotoCompRate"] != null) PhotoCompRate = obj["PhotoCompRate"].AsInt32();
        if (obj["SendEveryTime"] != null) SendEveryTime = obj["SendEveryTime"].AsBoolean();
        if (obj["PhotoResolution"] != null) PhotoResolution = (HydroCamResolution)Enum.Parse(typeof(HydroCamResolution), obj["PhotoResolution"].AsInt32().ToString());
        if (obj["RotatedJpegQuality"] != null) RotatedJpegQuality = obj["RotatedJpegQuality"].AsInt32();
    }
    /// <summary>
    /// Unlike ConfigModbus, Baudrate is copied as the rate itself. Baudrate 9600 stores 9600 here,
    /// while ConfigModbus would take 9600 as an index outside 0..9 and leave Baud unchanged.
    /// </summary>
    public override void Set(ConfigParams configParams)
    {
        DeviceType = (DeviceType)Enum.Parse(typeof(DeviceType), configParams.DeviceType.ToString());
        Port = (PortRS232)Enum.Parse(typeof(PortRS232), configParams.Port.ToString());
        Interval = configParams.Interval;
        PhotoCompRate = configParams.PhotoCompRate;
        SendEveryTime = configParams.SendEveryTime;
        PhotoResolution = (HydroCamResolution)Enum.Parse(typeof(HydroCamResolution), configParams.PhotoResolution.ToString());
        Baud = configParams.Baudrate;
        SetZoom = configParams.SetZoom;
        CamIrUse = configParams.CamIrUse;
        Duration = configParams.Duration;
        SetFocus = configParams.SetFocus;
        CamIrRmax = configParams.CamIrRmax;
        CamIrRmin = configParams.CamIrRmin;
        EndOffset = configParams.EndOffset;
        ZoomLevel = configParams.ZoomLevel;
        CamIrSatur = configParams.CamIrSatur;
        CamIrScale = configParams.CamIrScale;
        CamIrSpray = configParams.CamIrSpray;
        FocusLevel = configParams.FocusLevel;
        CamIrKernel = configParams.CamIrKernel;
        ImageRotate = configParams.ImageRotate;
        StartOffset = configParams.StartOffset;
        RotatedJpegQuality = configParams.RotatedJpegQuality;
    }
}

/// <summary>
/// Base of all value kinds. Subclasses layer their keys on one CBOR map, and CreateMsrId gives
/// measured values a time-based identifier.
/// </summary>
public abstract class ValueDesc
{
    /// <summary>
    /// Example: at 1700000000000 Unix milliseconds the ID is "$18bcfe56800". The ID depends only on
    /// the clock, so two calls within the same millisecond return the same string.
    /// </summary>
    public string CreateMsrId()
    {
        // 현재 시간을 ms 단위로 16진수 형식으로 변환
        string binaryTimeString = Convert.ToString(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 16);
        // '$' 문자로 시작하도록 문자열 생성
        return $"${binaryTimeString}";
    }

    public abstract CBORObject ToCbor();
    public abstract void FromCbor(CBORObject obj);
    public abstract void Set(ValueParams valueParams, bool createNewMsrId);
}

// The measured values of a SmartObserverPlus instrument, one class per interface type. Each is
// stored in the instrument's CBOR config as a map whose keys are the property names. Fields that
// older configurations may lack fall back to a default when their key is missing.

/// <summary>
/// The name, unit and quantity/unit IDs that every kind of value has; the subclasses add their
/// own keys after these.
/// </summary>
public abstract class ValueDescNamed : ValueDesc
{
    public string Name { get; set; } = "";
    public string Unit { get; set; } = "";
    public string UUUID { get; set; } = "";
    public string UUQID { get; set; } = "";

    /// <summary>
    /// Each property is written with ?? "", so a null that arrived through Set is stored as empty
    /// text. Subclasses start from this map and append their own keys.
    /// </summary>
    public override CBORObject ToCbor()
    {
        var cborMap = CBORObject.NewMap();
        cborMap.Add("Name", Name ?? "");
        cborMap.Add("Unit", Unit ?? "");
        cborMap.Add("UUUID", UUUID ?? "");
        cborMap.Add("UUQID", UUQID ?? "");
        return cborMap;
    }

    public override void FromCbor(CBORObject obj)
    {
        // A missing key or a CBOR null reads as "". A value saved with a null Name therefore comes
        // back with Name "".
        Name = ValueDescCbor.GetString(obj, "Name");
        Unit = ValueDescCbor.GetString(obj, "Unit");
        UUUID = ValueDescCbor.GetString(obj, "UUUID");
        UUQID = ValueDescCbor.GetString(obj, "UUQID");
    }

    public override void Set(ValueParams valueParams, bool createNewMsrId)
    {
        // Copies the four shared fields as given, which may include nulls. Every derived Set calls
        // this first and then adds its own fields.
        Name = valueParams.Name;
        Unit = valueParams.Unit;
        UUUID = valueParams.UUUID;
        UUQID = valueParams.UUQID;
    }
}

/// <summary>
/// A value the logger measures itself, identified by its measurement ID.
/// </summary>
public abstract class ValueDescMeasured : ValueDescNamed
{
    public string MsrID { get; set; } = "";

    public override CBORObject ToCbor()
    {
        // The base keys are written first and MsrID next, so a map holds Name, Unit, UUUID, UUQID,
        // MsrID and then the subclass keys.
        var cborMap = base.ToCbor();
        cborMap.Add("MsrID", MsrID ?? "");
        return cborMap;
    }

    public override void FromCbor(CBORObject obj)
    {
        base.FromCbor(obj);
        MsrID = ValueDescCbor.GetString(obj, "MsrID");
    }

    public override void Set(ValueParams valueParams, bool createNewMsrId)
    {
        base.Set(valueParams, createNewMsrId);
        // A newly added value gets a time-based ID. A replaced value keeps the caller's MSRID, so
        // its identity survives the edit. A null MSRID is stored as null and written as "".
        MsrID = createNewMsrId ? CreateMsrId() : valueParams.MSRID;
    }
}

public class ValueDescSdi12 : ValueDescMeasured
{
    public string Command { get; set; } = "";
    public bool Crc { get; set; }
    public int Field { get; set; }
    public bool UnitConversion { get; set; }
    public float Multiplier { get; set; } = 1f;
    public float Offset { get; set; }

    public override CBORObject ToCbor()
    {
        var cborMap = base.ToCbor();
        cborMap.Add("Command", Command);
        cborMap.Add("Crc", Crc);
        cborMap.Add("Field", Field);
        cborMap.Add("UnitConversion", UnitConversion);
        cborMap.Add("Multiplier", Multiplier);
        cborMap.Add("Offset", Offset);
        return cborMap;
    }

    public override void FromCbor(CBORObject obj)
    {
        base.FromCbor(obj);
        // Missing keys fall back through ValueDescCbor: Command to "", Crc and UnitConversion to
        // false, Field to 0, Multiplier to 1 and Offset to 0.
        Command = ValueDescCbor.GetString(obj, "Command");
        Crc = ValueDescCbor.GetBool(obj, "Crc");
        Field = ValueDescCbor.GetInt(obj, "Field");
        UnitConversion = ValueDescCbor.GetBool(obj, "UnitConversion");
        Multiplier = ValueDescCbor.GetFloat(obj, "Multiplier", 1f);
        Offset = ValueDescCbor.GetFloat(obj, "Offset", 0f);
    }

    public override void Set(ValueParams valueParams, bool createNewMsrId)
    {
        base.Set(valueParams, createNewMsrId);
        Command = valueParams.Command;
        Crc = valueParams.Crc;
        Field = valueParams.Field;
        UnitConversion = valueParams.UnitConversion;
        Multiplier = valueParams.Multiplier;
        Offset = valueParams.Offset;
    }
}

public class ValueDescModbus : ValueDescMeasured
{
    public RegType RegType { get; set; }
    public int RegAddress { get; set; }
    public DataType DataType { get; set; }
    public bool UnitConversion { get; set; }
    public float Multiplier { get; set; } = 1f;
    public float Offset { get; set; }

    public override CBORObject ToCbor()
    {
        var cborMap = base.ToCbor();
        cborMap.Add("RegType", (int)RegType);
        cborMap.Add("RegAddress", RegAddress);
        cborMap.Add("DataType", (int)DataType);
        cborMap.Add("UnitConversion", UnitConversion);
        cborMap.Add("Multiplier", Multiplier);
        cborMap.Add("Offset", Offset);
        return cborMap;
    }

    public override void FromCbor(CBORObject obj)
    {
        base.FromCbor(obj);
        // The enums are cast from GetInt without Enum.Parse. A missing key becomes the enum value
        // 0, and an unnamed number passes unchecked.
        RegType = (RegType)ValueDescCbor.GetInt(obj, "RegType");
        RegAddress = ValueDescCbor.GetInt(obj, "RegAddress");
        DataType = (DataType)ValueDescCbor.GetInt(obj, "DataType");
        UnitConversion = ValueDescCbor.GetBool(obj, "UnitConversion");
        // As in the SDI-12 value, a missing Multiplier reads as 1 and a missing Offset as 0.
        Multiplier = ValueDescCbor.GetFloat(obj, "Multiplier", 1f);
        Offset = ValueDescCbor.GetFloat(obj, "Offset", 0f);
    }

    public override void Set(ValueParams valueParams, bool createNewMsrId)
    {
        base.Set(valueParams, createNewMsrId);
        RegType = (RegType)valueParams.RegType;
        RegAddress = valueParams.RegAddress;
        DataType = (DataType)valueParams.DataType;
        UnitConversion = valueParams.UnitConversion;
        Multiplier = valueParams.Multiplier;
        Offset = valueParams.Offset;
    }
}

public class ValueDescAnalogIn : ValueDescMeasured
{
    public float Multiplier { get; set; } = 1f;
    public float Offset { get; set; }

    public override CBORObject ToCbor()
    {
        var cborMap = base.ToCbor();
        cborMap.Add("Multiplier", Multiplier);
        cborMap.Add("Offset", Offset);
        return cborMap;
    }

    public override void FromCbor(CBORObject obj)
    {
        base.FromCbor(obj);
        // Maps without these keys read Multiplier 1 and Offset 0, the same as the property
        // initializers.
        Multiplier = ValueDescCbor.GetFloat(obj, "Multiplier", 1f);
        Offset = ValueDescCbor.GetFloat(obj, "Offset", 0f);
    }

    public override void Set(ValueParams valueParams, bool createNewMsrId)
    {
        base.Set(valueParams, createNewMsrId);
        Multiplier = valueParams.Multiplier;
        Offset = valueParams.Offset;
    }
}

public class ValueDescDigitalIn : ValueDescMeasured
{
    public float Multiplier { get; set; } = 1f;

    public override CBORObject ToCbor()
    {
        var cborMap = base.ToCbor();
        cborMap.Add("Multiplier", Multiplier);
        return cborMap;
    }

    public override void FromCbor(CBORObject obj)
    {
        base.FromCbor(obj);
        // A missing Multiplier reads as 1, the same as the property initializer.
        Multiplier = ValueDescCbor.GetFloat(obj, "Multiplier", 1f);
    }

    public override void Set(ValueParams valueParams, bool createNewMsrId)
    {
        base.Set(valueParams, createNewMsrId);
        Multiplier = valueParams.Multiplier;
    }
}

/// <summary>
/// A value that a proprietary instrument reports by itself: only its name and unit are kept.
/// </summary>
public class ValueDescProprietary : ValueDescNamed
{
}

/// <summary>
/// Helpers for reading optional keys from a value map. They give a fixed fallback instead of
/// throwing when a key is missing.
/// </summary>
internal static class ValueDescCbor
{
    private static bool Has(CBORObject obj, string key)
    {
        // The indexer returns null for an absent key, and IsNull is true for a key holding CBOR
        // null; both count as missing.
        return obj[key] != null && !obj[key].IsNull;
    }

    public static string GetString(CBORObject obj, string key)
    {
        return Has(obj, key) ? obj[key].AsString() : "";
    }

    public static int GetInt(CBORObject obj, string key)
    {
        return Has(obj, key) ? obj[key].AsInt32() : 0;
    }

    public static bool GetBool(CBORObject obj, string key)
    {
        // Short-circuits to false when the key is missing, so AsBoolean is called only on a
        // present value.
        return Has(obj, key) && obj[key].AsBoolean();
    }

    public static float GetFloat(CBORObject obj, string key, float defaultValue)
    {
        // AsSingle converts whatever number is stored, so an integer 2 in the map reads as 2f;
        // only a missing key uses defaultValue.
        return Has(obj, key) ? obj[key].AsSingle() : defaultValue;
    }
}
