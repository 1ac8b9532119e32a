/*
 * Builds and reads the top-level CBOR map of a SmartObserverPlus_StatusReportConfig, with one
 * array per list. Each element is encoded by its own ToCbor and decoded by its own FromCbor, and
 * arrays keep list order in both directions.
 */
using System;
using System.Collections.Generic;
using PeterO.Cbor;

public class StatusReportConverter : ICBORToFromConverter<SmartObserverPlus_StatusReportConfig>
{
	public CBORObject ToCBORObject(SmartObserverPlus_StatusReportConfig statusReportConfig)
	{
		CBORObject mainMap = CBORObject.NewMap();
		CBORObject internalStatusArray = CBORObject.NewArray();
		CBORObject instrumentsArray = CBORObject.NewArray();
		CBORObject dataConnectionArray = CBORObject.NewArray();
		CBORObject otherArray = CBORObject.NewArray();

		for (int i = 0; i < statusReportConfig.Internal.Count; i++)
		{
			CBORObject internalStatusMap = statusReportConfig.Internal[i].ToCbor();
			internalStatusArray.Add(internalStatusMap);
		}

		for (int i = 0; i < statusReportConfig.Instruments.Count; i++)
		{
			CBORObject instrumentMap = statusReportConfig.Instruments[i].ToCbor();
			instrumentsArray.Add(instrumentMap);
		}

		for (int i = 0; i < statusReportConfig.DataConnection.Count; i++)
		{
			CBORObject dataConnectionMap = statusReportConfig.DataConnection[i].ToCbor();
			dataConnectionArray.Add(dataConnectionMap);
		}

		for (int i = 0; i < statusReportConfig.Other.Count; i++)
		{
			CBORObject otherMap = statusReportConfig.Other[i].ToCbor();
			otherArray.Add(otherMap);
		}

		// Every key is written even for an empty list, so a report with no "Other" entries still
		// carries "Other" as an empty array.
		mainMap.Add("Internal status", internalStatusArray);
		mainMap.Add("Instruments", instrumentsArray);
		mainMap.Add("Data connection", dataConnectionArray);
		mainMap.Add("Other", otherArray);

		return mainMap;
	}

	public SmartObserverPlus_StatusReportConfig FromCBORObject(CBORObject obj)
	{
		// Rejects any root that isn't a map before reading sections.
		if (obj.Type != CBORType.Map)
			throw new CBORException();

		// Fresh lists are filled and assigned at the end, replacing the new config's empty
		// defaults rather than adding to them.
		SmartObserverPlus_StatusReportConfig statusReportConfig = new SmartObserverPlus_StatusReportConfig();
		List<InternalStatus> internalList = new List<InternalStatus>();
		List<Instrument> instruments = new List<Instrument>();
		List<DataConnectionStatus> dataConnections = new List<DataConnectionStatus>();
		List<OtherStatus> others = new List<OtherStatus>();

		CBORObject internalStatus = obj["Internal status"];
		CBORObject instrumentsArray = obj["Instruments"];
		CBORObject dataConnection = obj["Data connection"];
		CBORObject otherArray = obj["Other"];

		// An absent section reads as null and is skipped, leaving that list empty. For example, a
		// map with only "Other" yields three empty lists and a filled Other list.
		if (internalStatus != null)
		{
			for (int i = 0; i < internalStatus.Count; i++)
			{
				CBORObject internalStatusObj = internalStatus[i];
				InternalStatus internalStatusRead = new InternalStatus();
				internalStatusRead.FromCbor(internalStatusObj);
				internalList.Add(internalStatusRead);
			}
		}

		if (instrumentsArray != null)
		{
			for (int i = 0; i < instrumentsArray.Count; i++)
			{
				CBORObject instrumentObj = instrumentsArray[i];
				Instrument activeInstrument = new Instrument();
				activeInstrument.FromCbor(instrumentObj);
				instruments.Add(activeInstrument);
			}
		}

		if (dataConnection != null)
		{
			for (int i = 0; i < dataConnection.Count; i++)
			{
				CBORObject dataConnectionObj = dataConnection[i];
				DataConnectionStatus dataConnectionStatus = new DataConnectionStatus();
				dataConnectionStatus.FromCbor(dataConnectionObj);
				dataConnections.Add(dataConnectionStatus);
			}
		}

		if (otherArray != null)
		{
			for (int i = 0; i < otherArray.Count; i++)
			{
				CBORObject otherObj = otherArray[i];
				OtherStatus otherStatus = new OtherStatus();
				otherStatus.FromCbor(otherObj);
				others.Add(otherStatus);
			}
		}

		statusReportConfig.Internal = internalList;
		statusReportConfig.Instruments = instruments;
		statusReportConfig.DataConnection = dataConnections;
		statusReportConfig.Other = others;
		return statusReportConfig;
	}
}
