/*
 * Encodes a list of virtual measurements, each a name, unit and Python text, as a map whose
 * "Measurements" key holds an array of {Name, Unit, Python} maps, and decodes it back.
 * VirtualMeasurementsConfig wraps the list and exposes byte-level ToCBOR and FromCBOR.
 */
using System;
using System.Collections.Generic;
using PeterO.Cbor;

public class MeasurementsListConverter : ICBORToFromConverter<List<VirtualMeasurement>>
{
	public CBORObject ToCBORObject(List<VirtualMeasurement> Measurements)
	{
		CBORObject obj = CBORObject.NewMap();
		CBORObject msrs = CBORObject.NewArray();
		for (int i = 0; i < Measurements.Count; i++)
		{
			CBORObject msr = Measurements[i].ToCbor();
			msrs.Add(msr);
		}

		obj.Add("Measurements", msrs);
		return obj;
	}

	public List<VirtualMeasurement> FromCBORObject(CBORObject obj)
	{
		if (obj.Type != CBORType.Map)
			throw new CBORException();

		CBORObject Readmsrs = obj["Measurements"];

		List<VirtualMeasurement> virtualMeasurements = new List<VirtualMeasurement>();
		for (int i = 0; i < Readmsrs.Count; i++)
		{
			CBORObject msrInfo = Readmsrs[i];
			VirtualMeasurement virtualMeasurement = new VirtualMeasurement();

			// Decoding reads the three fields here rather than through a method on
			// VirtualMeasurement, so a key renamed in VirtualMeasurement.ToCbor must be renamed
			// here too.
			virtualMeasurement.Name = msrInfo["Name"].AsString();
			virtualMeasurement.Unit = msrInfo["Unit"].AsString();
			virtualMeasurement.Python = msrInfo["Python"].AsString();

			virtualMeasurements.Add(virtualMeasurement);
		}

		return virtualMeasurements;
	}
}

public class VirtualMeasurementsConfig
{
	public List<VirtualMeasurement> Measurements { get; set; } = new List<VirtualMeasurement>();

	public byte[] ToCBOR()
	{
		MeasurementsListConverter listConverter = new MeasurementsListConverter();
		return listConverter.ToCBORObject(Measurements).EncodeToBytes();
	}


	/// <summary>
	/// A non-map root throws CBORException from the converter; the decoded list replaces the empty
	/// default.
	/// </summary>
	public static VirtualMeasurementsConfig FromCBOR(byte[] data)
	{
		VirtualMeasurementsConfig config = new VirtualMeasurementsConfig();
		MeasurementsListConverter listConverter = new MeasurementsListConverter();
		CBORObject obj = CBORObject.DecodeFromBytes(data, CBOREncodeOptions.Default);

		config.Measurements = listConverter.FromCBORObject(obj);

		return config;
	}
}


public class VirtualMeasurement
{
	public string Name { get; set; }
	public string Unit { get; set; }
	public string Python { get; set; }

	public CBORObject ToCbor()
	{
		CBORObject virtualMsr = CBORObject.NewMap();
		virtualMsr.Add("Name", this.Name);
		virtualMsr.Add("Unit", this.Unit);
		virtualMsr.Add("Python", this.Python);
		return virtualMsr;
	}
}
