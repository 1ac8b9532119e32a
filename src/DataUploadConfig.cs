/*
 * Converts a data upload configuration to and from CBOR bytes, and fills one from a flat
 * DataUploadParams record. DataUploadConfig.ToCBOR and FromCBOR go through
 * DataUploadConfigConverter, which handles the top-level map and hands the nested "Settings" map
 * to a Settings subclass chosen by ProtocolType. HTTP_Settings in turn hands its
 * "RequestTypeConfig" map to GETConfig or POSTConfig, chosen by RequestType. When reading, the
 * protocol must be decoded before the settings, and the request type before its config, because
 * each one picks the class that parses the next level. Set makes the same choices but copies
 * values from DataUploadParams instead of CBOR.
 */
using System;
using PeterO.Cbor;

public class DataUploadConfigConverter : ICBORToFromConverter<DataUploadConfig>
{
	/// <summary>
	/// Enums are written as their integer values, so renumbering any of these enums changes the
	/// stored format. Settings must be non-null, since its own ToCbor supplies the nested map.
	/// </summary>
	public CBORObject ToCBORObject(DataUploadConfig dataUploadConfig)
	{
		CBORObject config = CBORObject.NewMap();

		config.Add("ProtocolType", (int)dataUploadConfig.Protocol);
		config.Add("DefaultInterface", (int)dataUploadConfig.Interface);
		config.Add("TimeSource", (int)dataUploadConfig.TimeSource);
		config.Add("NTPServerAddress", dataUploadConfig.NTPServerAddress);
		config.Add("Settings", dataUploadConfig.Settings.ToCbor());

		return config;
	}

	public DataUploadConfig FromCBORObject(CBORObject obj)
	{
		// Anything but a CBOR map, such as an array or a bare integer, is rejected with
		// CBORException before any field is read.
		if (obj.Type != CBORType.Map)
			throw new CBORException();

		DataUploadConfig dataUploadConfig = new DataUploadConfig();

		// ProtocolType is the only top-level key read without a presence check. Enum.Parse on a
		// numeric string accepts any integer, so 99 becomes an undefined ProtocolType and only
		// fails later, in CreateSettings, with InvalidOperationException.
		dataUploadConfig.Protocol = (ProtocolType)Enum.Parse(typeof(ProtocolType), obj["ProtocolType"].AsInt32().ToString());

		// An absent key reads as null from the map, so each optional field starts from a default:
		// Ethernet interface here, NTP server time source and an empty NTP address below. A map
		// holding only ProtocolType and Settings still loads.
		dataUploadConfig.Interface = DefaultInterface.TYPE_ETHERNET;
		if (obj["DefaultInterface"] != null)
		{
			dataUploadConfig.Interface = (DefaultInterface)Enum.Parse(typeof(DefaultInterface), obj["DefaultInterface"].AsInt32().ToString());
		}

		dataUploadConfig.TimeSource = TimeSource.TIME_NTP_SERVER;
		if (obj["TimeSource"] != null)
		{
			dataUploadConfig.TimeSource = (TimeSource)Enum.Parse(typeof(TimeSource), obj["TimeSource"].AsInt32().ToString());
		}
		dataUploadConfig.NTPServerAddress = "";
		if (obj["NTPServerAddress"] != null)
		{
			dataUploadConfig.NTPServerAddress = obj["NTPServerAddress"].AsString();
		}
		// CreateSettings picks the subclass from Protocol and already reads obj["Settings"] into
		// it; the next line reads that same map a second time, overwriting each field with the
		// value it already holds.
		dataUploadConfig.Settings = dataUploadConfig.CreateSettings(dataUploadConfig.Protocol, obj);
		dataUploadConfig.Settings.FromCbor(obj["Settings"]);


		return dataUploadConfig;
	}
}

public class DataUploadConfig
{
	public ProtocolType Protocol { get; set; }
	public DefaultInterface Interface { get; set; }
	public TimeSource TimeSource { get; set; }
	public string NTPServerAddress { get; set; }
	/// <summary>
	/// The concrete type follows Protocol: HTTP_Settings, FTP_Settings or HTTP_HYDROVIEW_Settings.
	/// </summary>
	public Settings Settings { get; set; }

	/// <summary>
	/// Copies the five properties into a fresh instance before converting; the copy holds the same
	/// Settings reference rather than a clone.
	/// </summary>
	public byte[] ToCBOR()
	{
		DataUploadConfigConverter conv = new DataUploadConfigConverter();
		DataUploadConfig config = new DataUploadConfig();

		config.Protocol = this.Protocol;
		config.Interface = this.Interface;
		config.TimeSource = this.TimeSource;
		config.NTPServerAddress = this.NTPServerAddress;
		config.Settings = this.Settings;

		CBORObject obj = conv.ToCBORObject(config);
		return obj.EncodeToBytes();
	}

	/// <summary>
	/// Decodes with default options and passes the root item to the converter, so malformed bytes
	/// fail in DecodeFromBytes and a non-map root fails in FromCBORObject.
	/// </summary>
	public static DataUploadConfig FromCBOR(byte[] data)
	{
		DataUploadConfig config = new DataUploadConfig();
		DataUploadConfigConverter converter = new DataUploadConfigConverter();

		CBORObject obj = CBORObject.DecodeFromBytes(data, CBOREncodeOptions.Default);
		return converter.FromCBORObject(obj);
	}

	/// <summary>
	/// HTTP and HTTPS share HTTP_Settings, and FTP and SFTP share FTP_Settings; any other value,
	/// including an undefined one from Enum.Parse, throws. The chosen object looks up
	/// obj["Settings"] itself, so obj must be the whole top-level map, not the nested one.
	/// </summary>
	public Settings CreateSettings(ProtocolType protocol, CBORObject obj)
	{
		Settings settings;

		switch (protocol)
		{
			case ProtocolType.TYPE_HTTP:
			settings = new HTTP_Settings();
			break;

			case ProtocolType.TYPE_HTTPS:
			settings = new HTTP_Settings();
			break;

			case ProtocolType.TYPE_FTP:
			settings = new FTP_Settings();
			break;

			case ProtocolType.TYPE_SFTP:
			settings = new FTP_Settings();
			break;

			case ProtocolType.TYPE_HTTP_HYDROVIEW:
			settings = new HTTP_HYDROVIEW_Settings();
			break;

			default:
			throw new InvalidOperationException($"Unknown ProtocolType: {protocol}");
		}

		settings.FromCbor(obj["Settings"]);
		return settings;
	}

	/// <summary>
	/// Each int is turned into its enum by parsing its decimal text. For example, Interface = 1
	/// gives the DefaultInterface member with value 1, and an unused number gives an undefined
	/// value rather than an error.
	/// </summary>
	public void Set(DataUploadParams dataUploadParams)
	{
		this.Protocol = (ProtocolType)Enum.Parse(typeof(ProtocolType), dataUploadParams.Protocol.ToString());
		this.Interface = (DefaultInterface)Enum.Parse(typeof(DefaultInterface), dataUploadParams.Interface.ToString());
		this.TimeSource = (TimeSource)Enum.Parse(typeof(TimeSource), dataUploadParams.TimeSource.ToString());
		this.NTPServerAddress = dataUploadParams.NTPServerAddress;
		// Settings are rebuilt for the new protocol, replacing any previous Settings object.
		this.Settings = CreateAndSetSettingsForProtocol(dataUploadParams);
	}

	/// <summary>
	/// Uses the same protocol-to-class table as CreateSettings but fills the object from the
	/// parameters; when a protocol is added, both switches must be updated together.
	/// </summary>
	private Settings CreateAndSetSettingsForProtocol(DataUploadParams dataUploadParams)
	{
		Settings settings;

		ProtocolType protocolType = (ProtocolType)Enum.Parse(typeof(ProtocolType), dataUploadParams.Protocol.ToString());
		switch (protocolType)
		{
			case ProtocolType.TYPE_HTTP:
			settings = new HTTP_Settings();
			break;

			case ProtocolType.TYPE_HTTPS:
			settings = new HTTP_Settings();
			break;

			case ProtocolType.TYPE_FTP:
			settings = new FTP_Settings();
			break;

			case ProtocolType.TYPE_SFTP:
			settings = new FTP_Settings();
			break;

			case ProtocolType.TYPE_HTTP_HYDROVIEW:
			settings = new HTTP_HYDROVIEW_Settings();
			break;

			default:
			throw new InvalidOperationException($"Unknown ProtocolType: {protocolType}");
		}

		settings.Set(dataUploadParams);
		return settings;
	}
}

/// <summary>
/// Flat input record covering every protocol. HTTP and HYDROVIEW use Url, HTTP also uses
/// RequestType, POST adds UploadName, Date, Data and Python, and FTP variants use the server fields
/// plus those four. The int fields carry enum numbers that the Set methods convert.
/// </summary>
public class DataUploadParams
{
	public int Protocol { get; set; }
	public int Interface { get; set; }
	public int TimeSource { get; set; }
	public string NTPServerAddress { get; set; }
	public string Url { get; set; }
	public int RequestType { get; set; }
	public int RequestTypeConfig { get; set; }
	public string ServerAddress { get; set; }
	public string Port { get; set; }
	public string Username { get; set; }
	public string Password { get; set; }
	public string UploadName { get; set; }
	public int Date { get; set; }
	public int Data { get; set; }
	public string Python { get; set; }
}

/// <summary>
/// Each subclass must round-trip: the keys ToCbor writes are the keys FromCbor reads.
/// </summary>
public abstract class Settings
{
	public abstract CBORObject ToCbor();
	public abstract void FromCbor(CBORObject obj);
	public abstract void Set(DataUploadParams dataUploadParams);
}
public class HTTP_Settings : Settings
{
	public string Url { get; set; }
	public RequestType RequestType { get; set; }
	public RequestTypeConfig RequestTypeConfig { get; set; }

	/// <summary>
	/// Produces a map with "Url", "RequestType" as an int, and "RequestTypeConfig" as a nested map;
	/// RequestTypeConfig must be set before calling this.
	/// </summary>
	public override CBORObject ToCbor()
	{
		CBORObject obj = CBORObject.NewMap();

		obj.Add("Url", this.Url);
		obj.Add("RequestType", (int)this.RequestType);
		obj.Add("RequestTypeConfig", this.RequestTypeConfig.ToCbor());

		return obj;
	}

	/// <summary>
	/// RequestType is decoded first because CreateConfiguration uses it to choose GETConfig or
	/// POSTConfig. That helper already parses the nested map, and the following FromCbor call
	/// parses it again into the same object.
	/// </summary>
	public override void FromCbor(CBORObject obj)
	{
		Url = obj["Url"].AsString();
		this.RequestType = (RequestType)Enum.Parse(typeof(RequestType), obj["RequestType"].AsInt32().ToString());

		RequestTypeConfig requestTypeConfig = CreateConfiguration(this.RequestType, obj);
		requestTypeConfig.FromCbor(obj["RequestTypeConfig"]);

		this.RequestTypeConfig = requestTypeConfig;

	}

	/// <summary>
	/// Takes the whole settings map and looks up "RequestTypeConfig" itself, whereas the caller's
	/// second read passes the nested map directly.
	/// </summary>
	private RequestTypeConfig CreateConfiguration(RequestType type, CBORObject obj)
	{
		RequestTypeConfig config;

		switch (type)
		{
			case global::RequestType.TYPE_GET:
			config = new GETConfig();
			break;

			case global::RequestType.TYPE_POST:
			config = new POSTConfig();
			break;

			default:
			throw new InvalidOperationException($"Unknown RequestType: {type}");
		}

		CBORObject requestTypeConfigObj = obj["RequestTypeConfig"];
		config.FromCbor(requestTypeConfigObj);

		return config;
	}

	public override void Set(DataUploadParams dataUploadParams)
	{
		Url = dataUploadParams.Url;
		this.RequestType = (RequestType)Enum.Parse(typeof(RequestType), dataUploadParams.RequestType.ToString());
		this.RequestTypeConfig = CreateAndSetConfigForType(dataUploadParams);
	}

	/// <summary>
	/// Same GET/POST table as CreateConfiguration, filled from parameters; GETConfig takes nothing
	/// from them.
	/// </summary>
	private RequestTypeConfig CreateAndSetConfigForType(DataUploadParams dataUploadParams)
	{
		RequestTypeConfig config;

		RequestType type = (RequestType)Enum.Parse(typeof(RequestType), dataUploadParams.RequestType.ToString());
		switch (type)
		{
			case global::RequestType.TYPE_GET:
			config = new GETConfig();
			break;

			case global::RequestType.TYPE_POST:
			config = new POSTConfig();
			break;

			default:
			throw new InvalidOperationException($"Unknown RequestType: {type}");
		}

		config.Set(dataUploadParams);
		return config;
	}

}

/// <summary>
/// Carries only a URL; HTTP_HYDROVIEW maps to this class in both protocol switches.
/// </summary>
public class HTTP_HYDROVIEW_Settings : Settings
{
	public string Url { get; set; }

	public override CBORObject ToCbor()
	{
		CBORObject obj = CBORObject.NewMap();

		obj.Add("Url", this.Url);

		return obj;
	}

	public override void FromCbor(CBORObject obj)
	{
		Url = obj["Url"].AsString();
	}

	public override void Set(DataUploadParams dataUploadParams)
	{
		Url = dataUploadParams.Url;
	}
}


/// <summary>
/// Shared by FTP and SFTP. Port is kept as text both in memory and in CBOR.
/// </summary>
public class FTP_Settings : Settings
{
	public string ServerAddress { get; set; }
	public string Port { get; set; }
	public string Username { get; set; }
	public string Password { get; set; }
	public string UploadName { get; set; }
	public DateFormat Date { get; set; }
	public DataFormat Data { get; set; }
	public string Python { get; set; }

	public override CBORObject ToCbor()
	{
		CBORObject obj = CBORObject.NewMap();

		obj.Add("ServerAddress", this.ServerAddress);
		obj.Add("Port", this.Port);
		obj.Add("Username", this.Username);
		obj.Add("Password", this.Password);
		obj.Add("UploadName", this.UploadName);
		// Stored under "DateFormat" and "DataFormat", not the property names Date and Data;
		// FromCbor and POSTConfig use the same keys.
		obj.Add("DateFormat", (int)this.Date);
		obj.Add("DataFormat", (int)this.Data);
		obj.Add("Python", this.Python);

		return obj;
	}

	public override void FromCbor(CBORObject obj)
	{
		ServerAddress = obj["ServerAddress"].AsString();
		Port = obj["Port"].AsString();
		Username = obj["Username"].AsString();
		Password = obj["Password"].AsString();
		UploadName = obj["UploadName"].AsString();
		Date = (DateFormat)Enum.Parse(typeof(DateFormat), obj["DateFormat"].AsInt32().ToString());
		Data = (DataFormat)Enum.Parse(typeof(DataFormat), obj["DataFormat"].AsInt32().ToString());
		Python = obj["Python"].AsString();
	}

	public override void Set(DataUploadParams dataUploadParams)
	{
		ServerAddress = dataUploadParams.ServerAddress;
		Port = dataUploadParams.Port;
		Username = dataUploadParams.Username;
		Password = dataUploadParams.Password;
		UploadName = dataUploadParams.UploadName;
		Date = (DateFormat)Enum.Parse(typeof(DateFormat), dataUploadParams.Date.ToString());
		Data = (DataFormat)Enum.Parse(typeof(DataFormat), dataUploadParams.Data.ToString());
		Python = dataUploadParams.Python;
	}
}


public abstract class RequestTypeConfig
{
	public abstract CBORObject ToCbor();
	public abstract void FromCbor(CBORObject obj);
	public abstract void Set(DataUploadParams dataUploadParams);
}

/// <summary>
/// GET carries no settings: ToCbor writes a map with one placeholder key whose value is null, and
/// FromCbor and Set ignore their input.
/// </summary>
public class GETConfig : RequestTypeConfig
{
	public override CBORObject ToCbor()
	{
		CBORObject obj = CBORObject.NewMap();

		obj.Add("RequestTypeConfiguration", null);

		return obj;
	}

	public override void FromCbor(CBORObject obj)
	{

	}

	public override void Set(DataUploadParams dataUploadParams)
	{

	}

}

/// <summary>
/// Repeats FTP_Settings' upload fields and key names, without the server address and credentials.
/// </summary>
public class POSTConfig : RequestTypeConfig
{
	public string UploadName { get; set; }
	public DateFormat Date { get; set; }
	public DataFormat Data { get; set; }
	public string Python { get; set; }

	public override CBORObject ToCbor()
	{
		CBORObject obj = CBORObject.NewMap();

		obj.Add("UploadName", this.UploadName);
		obj.Add("DateFormat", (int)this.Date);
		obj.Add("DataFormat", (int)this.Data);
		obj.Add("Python", this.Python);

		return obj;
	}

	public override void FromCbor(CBORObject obj)
	{
		UploadName = obj["UploadName"].AsString();
		Date = (DateFormat)Enum.Parse(typeof(DateFormat), obj["DateFormat"].AsInt32().ToString());
		Data = (DataFormat)Enum.Parse(typeof(DataFormat), obj["DataFormat"].AsInt32().ToString());
		Python = obj["Python"].AsString();
	}

	public override void Set(DataUploadParams dataUploadParams)
	{
		UploadName = dataUploadParams.UploadName;
		Date = (DateFormat)Enum.Parse(typeof(DateFormat), dataUploadParams.Date.ToString());
		Data = (DataFormat)Enum.Parse(typeof(DataFormat), dataUploadParams.Data.ToString());
		Python = dataUploadParams.Python;
	}
}
