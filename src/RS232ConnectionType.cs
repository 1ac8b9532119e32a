/*
 * Holds the serial settings for an RS-232 device: candidate baud rates, a timeout in seconds, the
 * alive request and expected response strings, and the line terminator. All properties are
 * get-only and are set by either constructor. The copy constructor copies each value but shares
 * the same Baudrates array.
 */
namespace TalveVio
{
    public class RS232ConnectionType
    {
        public int[] Baudrates { get; }
        public int TimeoutSec { get; } = 5;
        public string AliveRequest { get; } = "";
        public string AliveRespond { get;  } = "";
        public string Terminator { get;  } = "\r\n";

        public RS232ConnectionType(int timeoutSec, int [] baudList, string aliveReq, string aliveResp, string terminator)
        {
            Baudrates = baudList;
            TimeoutSec = timeoutSec;
            AliveRequest = aliveReq;
            AliveRespond = aliveResp;
            Terminator = terminator;
        }

        public RS232ConnectionType(RS232ConnectionType Connection)
        {
            Baudrates = Connection.Baudrates;
            TimeoutSec = Connection.TimeoutSec;
            AliveRequest = Connection.AliveRequest;
            AliveRespond = Connection.AliveRespond;
            Terminator = Connection.Terminator;
        }
    }
}
