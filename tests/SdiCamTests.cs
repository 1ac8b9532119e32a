using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class SdiCamTests
    {
        [Fact]
        public void Crc16Ccitt_CoversBuffersLongerThan32767Bytes()
        {
            byte[] a = new byte[40000];
            byte[] b = new byte[40000];
            b[39999] = 1;

            Assert.NotEqual(new Crc16Ccitt().ComputeChecksum(a), new Crc16Ccitt().ComputeChecksum(b));
        }

        [Fact]
        public void Sdi12DevicesAnswer_IsSplitIntoTheValuesOfEachDevice()
        {
            string answer = "#get_devices:\r\n# dev0,Temp,5,1,19200,1,10\r\n# dev1,Level,7,2,9600,0,30\r\n";

            SDI12Device device = SDI12Communication.ParseDevice(answer, 1);

            Assert.Equal(1, device.DeviceIndex);
            Assert.Equal("Level", device.Name);
            Assert.Equal(7, device.ModbusId);
            Assert.Equal(2, device.SDI12Id);
            Assert.Equal(9600, device.ModbusBaudRate);
            Assert.Equal(0, device.Priority);
            Assert.Equal(30, device.ReadoutTime);
        }
    }
}
