/*
 * Event-argument types carrying data for device events: adding a Modbus connection with its bus
 * settings, disconnecting a device, and requesting a properties view or update.
 */
using System;

namespace TalveVio
{
    public class AddNewModbusConnectionArgs : EventArgs
    {
        public RalsatraType RalsatraDevice { get; set; }
        public string SlotKey { get; set; }
        public int ModbusID { get; set; }
        public int ModbusBaudrate { get; set; }
        public System.IO.Ports.Parity Parity { get; set; }
        public System.IO.Ports.StopBits StopBits { get; set; }
    }

    /// <summary>
    /// Filled by the connected-device view model's Disconnect with the tab's slot key and the
    /// Modbus ID freed for that port.
    /// </summary>
    public class DisconnecingArgs : EventArgs
    {
        public int ModbusID { get; set; }
        public string SlotKey { get; set; }
    }

    public class RequestPropertiesViewArgs : EventArgs
    {
        public EventTag Tag { get; set; } //.. i.e. "UpdateProductParameters"
        public string DeviceKey { get; set; }
        public string SlotKey { get; set; }
        public int PropertyID { get; set; }

        public object NewPropertyValue { get; set; }



    }

}
