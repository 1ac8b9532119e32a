/*
 * Tests three parsing and checksum paths. First, setting lines that a HydroCam device receives
 * over RS-232 in x and y parts must show up joined in one settings row. Second, a CRC-16 must hold
 * on long buffers and give the same result when a buffer is split over two calls. Third, an SDI-12
 * get_devices answer must split into one device's values. Each test builds its own objects and
 * shares no state with the others.
 */
using System;
using System.Linq;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class SdiCamTests
    {
        [Fact]
        public void HydroCamSplitSettings_ReceivedInPartsAreShownInOneRow()
        {
            MyDevice device = new MyDevice(1);
            new HydroCam().SetMyDevice(ref device, new[] { Version.Parse("2.0.7") }, App_SerialInterface.ConnectionType.RS232, false, "", false, 1);
            HydroCam_NewSettingsPage_ViewModel settings = new HydroCam_NewSettingsPage_ViewModel { Properties = device.Properties };

            foreach (string line in new[] { "#resolution_x:1920", "#resolution_y:1080", "#autofocus_point_x:50", "#autofocus_point_y:40" })
            {
                device.PutDataRS232(device.Version, line, device.Name, "COM1");
            }
            // Row finds the property by its identification. Single throws if no property, or more
            // than one, matches.
            string Row(string id) => settings.GetValueText(id, device.Properties.Single(p => p.GetIdentification() == id).GetValueString());

            Assert.Equal("1920,1080", Row("#resolution_x"));
            Assert.Equal("50,40", Row("#autofocus_point_x"));
        }

        [Fact]
        public void Crc16Ccitt_GivesTheCcittChecksumOfLongAndChainedBuffers()
        {
            byte[] a = new byte[40000];
            byte[] b = new byte[40000];
            b[39999] = 1;

            // The two buffers differ only in their last byte, so unequal sums show that the final
            // byte of a 40000-byte input still changes the result.
            Assert.NotEqual(new Crc16Ccitt().ComputeChecksum(a), new Crc16Ccitt().ComputeChecksum(b));

            byte[] all = System.Text.Encoding.ASCII.GetBytes("123456789");
            // With perpetual set, the test expects the state from the first four bytes to carry
            // into the next call.
            Crc16Ccitt chained = new Crc16Ccitt { perpetual = true };
            chained.ComputeChecksum(all.Take(4).ToArray());

            // CRC-16/X-25 of "123456789" is 0x906E; the result comes byte-swapped.
            Assert.Equal(0x6E90, App_Crc16_FirmRevD.ComputeChecksum(all));
            Assert.Equal(0x6E90, chained.ComputeChecksum(all.Skip(4).ToArray()));
        }

        [Fact]
        public void Sdi12DevicesAnswer_IsSplitIntoTheValuesOfEachDevice()
        {
            string answer = "#get_devices:\r\n# dev0,Temp,5,1,19200,1,10\r\n# dev1,Level,7,2,9600,0,30\r\n";

            // Index 1 picks the dev1 line, the second after the header. Its fields map in order to
            // name, Modbus id, SDI-12 id, baud rate, priority and readout time.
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
