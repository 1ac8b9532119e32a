/*
 * Holds Modbus settings for an RS-485 device: a timeout in seconds, the Modbus ID, which is the
 * only settable property, and the registers to request. The copy constructor shares the same
 * RequestRegisters array with its source.
 */
namespace TalveVio
{
    public class RS485ConnectionType
    {
        public int TimeoutSec { get; } = 5;
        public int ModbusID { get; set; } = 1;
        public int[] RequestRegisters { get; } = new int[1];
        

        public RS485ConnectionType(int timeout_sec, int id, int [] req_regs)
        {
            RequestRegisters = req_regs;
            TimeoutSec = timeout_sec;
            ModbusID = id;
        }

        public RS485ConnectionType(RS485ConnectionType Connection)
        {
            RequestRegisters = Connection.RequestRegisters;
            TimeoutSec = Connection.TimeoutSec;
            ModbusID = Connection.ModbusID;
            TimeoutSec = Connection.TimeoutSec;
        }
    }
}
