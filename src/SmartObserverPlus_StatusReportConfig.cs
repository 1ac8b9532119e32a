/*
 * Holds a status report as four lists (internal name/value pairs, instruments with lists of
 * timestamped measurement statuses, data connection entries, other entries) and converts it to
 * CBOR bytes and back. ToCBOR and FromCBOR pass the top-level map to StatusReportConverter, which
 * calls the ToCbor and FromCbor of each element class defined here. Instrument and Measurement go
 * one and two levels deeper into nested arrays. Several keys contain spaces, such as "Msr Name",
 * and must match exactly on both sides. ModemFullReport has no CBOR methods here.
 */
using System.Collections.Generic;
using PeterO.Cbor;

public class SmartObserverPlus_StatusReportConfig
{
	/// <summary>
	/// All four lists start empty, so a new report encodes to a map of four empty arrays.
	/// </summary>
	public List<InternalStatus> Internal { get; set; } = new List<InternalStatus>();
	public List<Instrument> Instruments { get; set; } = new List<Instrument>();
	public List<DataConnectionStatus> DataConnection { get; set; } = new List<DataConnectionStatus>();
	public List<OtherStatus> Other { get; set; } = new List<OtherStatus>();

	public byte[] ToCBOR()
	{
		StatusReportConverter conv = new StatusReportConverter();
		// The copy shares the four list instances with this object; nothing is cloned.
		SmartObserverPlus_StatusReportConfig config = new SmartObserverPlus_StatusReportConfig();

		config.Internal = this.Internal;
		config.Instruments = this.Instruments;
		config.DataConnection = this.DataConnection;
		config.Other = this.Other;
		CBORObject ibor = conv.ToCBORObject(config);
		return ibor.EncodeToBytes();
	}

	/// <summary>
	/// Missing top-level sections decode to empty lists; a non-map root throws CBORException.
	/// </summary>
	public static SmartObserverPlus_StatusReportConfig FromCBOR(byte[] data)
	{
		StatusReportConverter conv = new StatusReportConverter();

		CBORObject ibor = CBORObject.DecodeFromBytes(data, CBOREncodeOptions.Default);

		return conv.FromCBORObject(ibor);
	}
}

public class InternalStatus
{
	public string MsrName { get; set; }
	public string MsrValue { get; set; }

	public CBORObject ToCbor()
	{
		CBORObject internalStatus = CBORObject.NewMap();

		internalStatus.Add("Msr Name", this.MsrName);
		internalStatus.Add("Msr Value", this.MsrValue);
		return internalStatus;
	}

	public void FromCbor(CBORObject obj)
	{
		MsrName = obj["Msr Name"].AsString();
		MsrValue = obj["Msr Value"].AsString();
	}
}

public class Instrument
{
	public string Name { get; set; }
	public List<Measurement> Measurements { get; set; } = new List<Measurement>();

	public CBORObject ToCbor()
	{
		CBORObject instrument = CBORObject.NewMap();

		instrument.Add("Name", this.Name);
		instrument.Add("Measurements", MeasurementsToCbor());
		return instrument;
	}

	public void FromCbor(CBORObject obj)
	{
		Name = obj["Name"].AsString();
		// An instrument map must contain a "Measurements" array: unlike the top-level sections,
		// there is no fallback when it is absent.
		Measurements = MeasurementsFromCbor(obj);
	}

	/// <summary>
	/// Array order follows list order, and MeasurementsFromCbor restores the same order.
	/// </summary>
	public CBORObject MeasurementsToCbor()
	{
		CBORObject measurements = CBORObject.NewArray();
		foreach(Measurement measurement in this.Measurements)
		{
			measurements.Add(measurement.ToCbor());
        }
		return measurements;
    }

	public List<Measurement> MeasurementsFromCbor(CBORObject obj)
	{
		List<Measurement> measurements = new List<Measurement>();

		CBORObject msr = obj["Measurements"];

		for (int i = 0; i < msr.Count; i++)
		{
			CBORObject msrInfo = msr[i];
			Measurement measurement = new Measurement();

			measurement.FromCbor(msrInfo);
			measurements.Add(measurement);
		}

		return measurements;
	}
}

public class Measurement
{
	public string MsrName { get; set; }
	/// <summary>
	/// Starts as null, unlike the other lists here; it must be assigned before ToCbor, because
	/// StatusesToCbor enumerates it. FromCbor always assigns it.
	/// </summary>
	public List<MeasurementStatus> MsrStatuses { get; set; }

	public CBORObject ToCbor()
	{
		CBORObject measurement = CBORObject.NewMap();

		measurement.Add("Msr Name", this.MsrName);
		measurement.Add("Msr Statuses", StatusesToCbor());
		return measurement;
	}

	public void FromCbor(CBORObject obj)
	{
		MsrName = obj["Msr Name"].AsString();
		MsrStatuses = StatusesFromCbor(obj);
	}

	public CBORObject StatusesToCbor()
	{
		CBORObject msrStatuses = CBORObject.NewArray();
		foreach (MeasurementStatus msrStatus in this.MsrStatuses)
		{
			msrStatuses.Add(msrStatus.ToCbor());
		}
		return msrStatuses;
	}

	public List<MeasurementStatus> StatusesFromCbor(CBORObject obj)
	{
		List<MeasurementStatus> msrstatuses = new List<MeasurementStatus>();

		CBORObject msrStatus = obj["Msr Statuses"];

		for (int i = 0; i < msrStatus.Count; i++)
		{
			CBORObject msrStatusInfo = msrStatus[i];
			MeasurementStatus measurementStatus = new MeasurementStatus();

			measurementStatus.FromCbor(msrStatusInfo);
			msrstatuses.Add(measurementStatus);
		}

		return msrstatuses;
	}
}

public class MeasurementStatus
{
	public int Timestamp { get; set; }
	public int ResultCode { get; set; }
	public string Result { get; set; }

	public CBORObject ToCbor()
	{
		CBORObject measurementStatus = CBORObject.NewMap();

		measurementStatus.Add("Timestamp", this.Timestamp);
		measurementStatus.Add("Result Code", this.ResultCode);
		measurementStatus.Add("Result", this.Result);
		return measurementStatus;
    }

	public void FromCbor(CBORObject obj)
	{
		// Timestamp and Result Code are read with AsInt32, so stored numbers must fit a 32-bit
		// signed integer.
		Timestamp = obj["Timestamp"].AsInt32();
		ResultCode = obj["Result Code"].AsInt32();
		Result = obj["Result"].AsString();
	}
}

/// <summary>
/// Same shape and keys as OtherStatus; the two differ only in which top-level array holds them.
/// </summary>
public class DataConnectionStatus
{
	public int Timestamp { get; set; }
	public string Status { get; set; }

	public CBORObject ToCbor()
	{
		CBORObject dataConnectionStatus = CBORObject.NewMap();

		dataConnectionStatus.Add("Timestamp", this.Timestamp);
		dataConnectionStatus.Add("Status", this.Status);
		return dataConnectionStatus;
    }

	public void FromCbor(CBORObject obj)
	{
		Timestamp = obj["Timestamp"].AsInt32();
		Status = obj["Status"].AsString();
	}
}

public class OtherStatus
{
	public int Timestamp { get; set; }
	public string Status { get; set; }

	public CBORObject ToCbor()
	{
		CBORObject otherStatus = CBORObject.NewMap();

		otherStatus.Add("Timestamp", this.Timestamp);
		otherStatus.Add("Status", this.Status);
		return otherStatus;
	}

	public void FromCbor(CBORObject obj)
	{
		Timestamp = obj["Timestamp"].AsInt32();
		Status = obj["Status"].AsString();
	}
}

/// <summary>
/// Nullable ints can hold null for an unknown value, kept distinct from zero.
/// </summary>
public class ModemFullReport
{
	public string modem_name { get; set; }
	public int? tac { get; set; }
	public int? mcc { get; set; }
	public string modem_status { get; set; }
	public string network_mode { get; set; }
	public int? mnc { get; set; }
	public string network_type { get; set; }
	public int? s_cell_id { get; set; }
	public int? p_cell_id { get; set; }
	public string imsi { get; set; }
	public string ip_address { get; set; }
	public string channel_name { get; set; }
	public int? rssi { get; set; }
	public string imei { get; set; }
	public string network_status { get; set; }
}
