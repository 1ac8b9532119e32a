using System;
using System.Linq;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class SdiCamTests
    {
        [Fact]
        public void HydroCamSplitSettings_AreSplitValuesAndTheResolutionOffersItsSizes()
        {
            MyDevice device = new MyDevice(1);
            new HydroCam().SetMyDevice(ref device, new[] { Version.Parse("2.0.7") }, App_SerialInterface.ConnectionType.RS232, false, "", false, 1);
            string[] split = { "#resolution_x", "#resolution_y", "#autofocus_point_x", "#autofocus_point_y", "#autoexposure_region_x",
                "#autoexposure_region_y", "#autoexposure_region_w", "#autoexposure_region_h", "#wb_offset_r", "#wb_offset_g", "#wb_offset_b" };
            DeviceProperty width = device.Properties.Single(p => p.GetIdentification() == "#resolution_x");

            device.PutDataRS232(device.Version, "#resolution_x:1920", device.Name, "COM1");

            Assert.All(split, id => Assert.Equal(PropertyType.UserValueSplit, device.Properties.Single(p => p.GetIdentification() == id).GetType()));
            Assert.Equal("1920", width.GetValueString());
            Assert.True(width.TryGetAllPosibleValuesDescription("", out string[] sizes));
            Assert.Contains("1920x1080", sizes);
        }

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
