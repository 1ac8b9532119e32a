/*
 * Defines the contract that each Ralsatra device kind implements. It covers name and description
 * text, the RS-232 and RS-485 baud-rate lists, Modbus register numbers, and the string tables used
 * for requests, replies and tags. SetMyDevice fills a MyDevice from firmware versions and
 * connection details.
 */
using System;

namespace TalveVio
{
    public interface RalsatraDevice
    {
        string GetName();
        string GetDescription();

        int[] GetRS232Baudrate();
        int[] GetRS485Baudrate();
        int[] MostLikelyRS232BaudRateFirst(int baudrate);

        int[] GetRequestModbusFirmwareVersionRegister();
        int GetFreqAndRangeRegister();
        int[] GetFlowParamsRegisters();
        int[] GetXCoordinatesRegisters();
        int[] GetYCoordinatesRegisters();
        int[] GetLevelRegisters();
        int[] GetKFactorRegisters();
        int[] GetDynamicFlowProfilerStatusRegisters();
        int[] GetDynamicFlowProfilerIncomingRegisters();
        int[] GetDynamicFlowProfilerOutgoingRegisters();

        string[] GetRequestStrings();
        string[] GetReceiveStrings();
        string[] GetFirmwareVersionTags();
        string[] GetSerialNumberTags();
        string[] GetMeasurementFrequencyTags();
        string[] GetRangeTags();

        int GetDeviceTypeRegister();

        /// <summary>
        /// The device argument is passed by ref, so an implementation can assign a new MyDevice
        /// that the caller then sees. Callers that leave out modbusID pass 1.
        /// </summary>
        void SetMyDevice(ref MyDevice device, System.Version[] version, App_SerialInterface.ConnectionType connectionType,
            bool second420, string specialType, bool hz10, int modbusID = 1);
    }
}
