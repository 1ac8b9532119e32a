/*
 * Converts a list of SOPInstrument objects to and from a CBOR map whose single "Instruments" key
 * holds one array entry per instrument. Encoding uses SOPInstrument.ToCbor for each entry, while
 * decoding reads each field here.
 */
using System;
using System.Collections.Generic;
using PeterO.Cbor;

public class InstrumentListConverter : ICBORToFromConverter<List<SOPInstrument>>
{
    public CBORObject ToCBORObject(List<SOPInstrument> SOPInstruments)
    {
		CBORObject obj = CBORObject.NewMap();
		CBORObject Instruments = CBORObject.NewArray();
		for (int i = 0; i < SOPInstruments.Count; i++)
		{
			CBORObject instrument = SOPInstruments[i].ToCbor();
			Instruments.Add(instrument);
		}

		obj.Add("Instruments", Instruments);
		return obj;
	}

    public List<SOPInstrument> FromCBORObject(CBORObject obj)
	{
		// A non-map root throws CBORException; an empty "Instruments" array yields an empty list.
		if (obj.Type != CBORType.Map)
			throw new CBORException();

		CBORObject ReadInstruments = obj["Instruments"];

		List<SOPInstrument> sopInstruments = new List<SOPInstrument>();
		for (int i = 0; i < ReadInstruments.Count; i++)
		{
			CBORObject instrumentInfo = ReadInstruments[i];
			SOPInstrument sopInstrument = new SOPInstrument();

			sopInstrument.Type = instrumentInfo["Type"].AsString();
			sopInstrument.Description = instrumentInfo["Description"].AsString();

			sopInstrument.PowerLine = (PowerLine)Enum.Parse(typeof(PowerLine), instrumentInfo["PowerLine"].AsInt32().ToString());

			Interface instrInterface = new Interface();
			sopInstrument.InstrumentInterface = instrInterface.FromCbor(instrumentInfo["Interface"]);

			// ValuesFromCbor takes the decoded interface type, so the interface must be read
			// before the values.
			sopInstrument.Values = sopInstrument.ValuesFromCbor(instrumentInfo, sopInstrument.InstrumentInterface.Type);

			sopInstruments.Add(sopInstrument);
		}

		return sopInstruments;
	}
}
