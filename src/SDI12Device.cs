namespace TalveVio
{
    /// <summary>
    /// One entry of the SDI-12 adapter's device list: the Modbus instrument it reads and the
    /// SDI-12 address it answers on. Filled from the "# dev&lt;i&gt;,..." lines of #get_devices.
    /// </summary>
    public class SDI12Device
    {
        public int DeviceIndex { get; set; }
        public string Name { get; set; } = "";
        public int ModbusId { get; set; }
        public int SDI12Id { get; set; }
        public int ModbusBaudRate { get; set; }
        public int Priority { get; set; }
        public int ReadoutTime { get; set; }
    }
}
