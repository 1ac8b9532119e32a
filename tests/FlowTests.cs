using System;
using System.Linq;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    /// <summary>
    /// Joins between the device classes and the pages that look their properties up by
    /// identification, traced through the program's own code without WPF.
    /// </summary>
    public class FlowTests
    {
        [Fact]
        public void RSSWL_MainOutputValue_ReadFromTheDeviceAndWrittenBackAsItsSetString()
        {
            MyDevice device = new MyDevice(1);
            new RSSWL().SetMyDevice(ref device, new[] { Version.Parse("2.4.1") }, App_SerialInterface.ConnectionType.RS232, false, "", false, 1);
            DeviceProperty dfpEn = device.Properties.Single(p => p.GetIdentification() == "# dfp_en");
            DeviceProperty mainOutput = device.Properties.Single(p => p.GetIdentification() == "# dfp_use_as_main");

            device.PutDataRS232(device.Version, "# dfp_use_as_main:1", device.Name, "COM1");
            Assert.True(mainOutput.TryGetValueDescription(mainOutput.GetValueString(), out string shown));
            Assert.True(mainOutput.TryGetValueIdentifier("Average velocity value", out string chosen));
            Assert.True(mainOutput.GetValueForRS232Print(chosen, out string print));

            // Both are rows of the WL settings page, which switches the profiler on and off.
            Assert.Equal(SettingOrDataType.ProcessingSetting, dfpEn.GetSettingOrDataType());
            Assert.Equal("Dynamic flow profiler velocity value", shown);
            Assert.Equal("#set_dfp_use_as_main=0", mainOutput.GetRS232SetString() + print);
        }
    }
}
