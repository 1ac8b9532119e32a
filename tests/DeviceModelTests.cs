/*
 * Each test builds a MyDevice through Connect, feeds it a raw reply or a value, and checks what
 * the registered properties hold or would send. The cases are RS-232 text and NMEA sentences for
 * the LX-80, signed Modbus registers for the LX-80S, scaled and coded register values for the
 * RSS-WL, and value bounds on set.
 */
using System;
using System.Linq;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    /// <summary>
    /// The device model: each device class registers its properties in SetMyDevice, and a reply
    /// from the device fills their values through MyDevice.PutDataRS232 / PutDataModbus. No WPF
    /// application runs here, so the window notifications of MyDevice are skipped.
    /// </summary>
    public class DeviceModelTests
    {
        private static MyDevice Connect(RalsatraDevice ralsatraDevice, App_SerialInterface.ConnectionType connection, string version = "2.4.1")
        {
            MyDevice device = new MyDevice(1);
            // Registers the device's properties for the given firmware version and connection; the
            // remaining arguments are the same for every test.
            ralsatraDevice.SetMyDevice(ref device, new[] { Version.Parse(version) }, connection, false, "", false, 1);
            return device;
        }

        private static DeviceProperty Find(MyDevice device, string identification)
        {
            // Single throws if the identification is missing or registered twice, so each lookup
            // also checks that the property exists exactly once.
            return device.Properties.Single(p => p.GetIdentification() == identification);
        }

        [Fact]
        public void LX80_RS232Reply_FillsTheLevelAndRaisesTheStoredValue()
        {
            MyDevice device = Connect(new LX80(), App_SerialInterface.ConnectionType.RS232);
            DeviceProperty level = Find(device, "# average_level");
            object received = null;
            // Records the value carried by the event, which is the parsed double rather than the
            // reply text.
            level.NewPropertyData += (sender, e) => received = e.Data;

            device.PutDataRS232(device.Version, "# average_level:1234.5", device.Name, "COM1");
            // After RemoveAllEvents, the second reply still updates the value but no longer
            // reaches the handler. So received keeps 1234.5 while the value string becomes 13.
            device.RemoveAllEvents();
            device.PutDataRS232(device.Version, "# average_level:13", device.Name, "COM1");

            Assert.Equal("LX-80", device.Name);
            Assert.Equal("13", level.GetValueString());
            Assert.Equal(1234.5, received);
        }

        [Fact]
        public void LX80_NmeaSentence_FillsTheMappedPropertiesInFieldOrder()
        {
            MyDevice device = Connect(new LX80(), App_SerialInterface.ConnectionType.RS232, "2.3.0");

            // With firmware 2.3.0, the fields after $LVX fill properties by position: 1500 is the
            // current distance, 110 the average level and 35 the SNR.
            device.PutDataRS232(device.Version, "$LVX,1500,1600,21,100,110,35*4A", device.Name, "COM1");

            Assert.Equal("1500", Find(device, "# current_distance").GetValueString());
            Assert.Equal("110", Find(device, "# average_level").GetValueString());
            Assert.Equal("35", Find(device, "# snr").GetValueString());
        }

        [Fact]
        public void LX80S_ModbusRegister_IsReadAsSigned16Bit()
        {
            MyDevice device = Connect(new LX80S(), App_SerialInterface.ConnectionType.RS485ModbusConnection);
            DeviceProperty level = device.Properties.First(p => p.CanIGetValue() && p.GetValueType() == typeof(double));

            // 65534 is 0xFFFE, which as a signed 16-bit value is 65534 − 65536 = −2.
            device.PutDataModbus(level.GetModbusGetRegister(), 65534, device.Name, "COM1");

            Assert.True(level.GetValue(out double value));
            Assert.Equal(-2, value);
        }

        [Fact]
        public void RSSWL_SnrThresholdArrivesAndIsSentIn256thsOfADecibel()
        {
            MyDevice device = Connect(new RSSWL(), App_SerialInterface.ConnectionType.RS485ModbusConnection);
            DeviceProperty threshold = Find(device, "# thld_snr");
            W_NewSettingsPage_ViewModel settings = new W_NewSettingsPage_ViewModel();

            // The register holds 2560, and GetIntValue divides by 256 to give the 10 dB shown.
            device.PutDataModbus(threshold.GetModbusGetRegister(), 2560, device.Name, "COM1");
            Assert.True(threshold.GetValue(out int value));
            Assert.Equal(10, settings.GetIntValue("# thld_snr", value));

            // The slider at 30 dB is written as 30 * 256.
            Assert.True(threshold.GetValueForRS485ModbusSet(settings.GetDeviceIntValue("# thld_snr", 30), out int register));
            Assert.Equal(7680, register);
        }

        [Fact]
        public void SetValue_RefusesAValueOutsideItsBoundAndAnUnknownEnumChoice()
        {
            MyDevice device = Connect(new LX80(), App_SerialInterface.ConnectionType.RS232);
            DeviceProperty filter = Find(device, "# averaging_frame_number");
            // A valid value is set first, so the test can see that the refused 301 does not
            // overwrite it.
            filter.SetValue(10);

            Assert.False(filter.SetValue(301));
            Assert.Equal("10", filter.GetValueString());

            DeviceProperty mode = Find(device, "# power_save");
            Assert.True(mode.SetValue("1"));
            // An enum property accepts only its listed identifiers: "1" is one and "7" is not, and
            // the failed set leaves "1" in place.
            Assert.False(mode.SetValue("7"));
            Assert.Equal("1", mode.GetValueString());
        }

        [Fact]
        public void WL_OutputNone_IsWrittenOverModbusAsItsDeviceCode_ABaudRateAsItsNumber()
        {
            MyDevice device = Connect(new RSSWL(), App_SerialInterface.ConnectionType.RS485ModbusConnection);
            DeviceProperty output = Find(device, "# an420_type");
            DeviceProperty baudRate = Find(device, "# baud_rate");

            // TryGetValueIdentifier maps the label shown to the stored identifier.
            // GetValueForRS485ModbusSet then gives the register code: 9 for no analog output, and
            // 4 for 19200 baud rather than 19200 itself.
            Assert.True(output.TryGetValueIdentifier("None", out string none));
            Assert.True(output.GetValueForRS485ModbusSet(none, out int noneData));
            Assert.True(baudRate.TryGetValueIdentifier("19200", out string baud));
            Assert.True(baudRate.GetValueForRS485ModbusSet(baud, out int baudData));

            Assert.Equal(9, noneData);
            Assert.Equal(4, baudData);
        }
    }
}
