using System;
using System.Collections.Generic;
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
            ralsatraDevice.SetMyDevice(ref device, new[] { Version.Parse(version) }, connection, false, "", false, 1);
            return device;
        }

        private static DeviceProperty Find(MyDevice device, string identification)
        {
            return device.Properties.Single(p => p.GetIdentification() == identification);
        }

        [Fact]
        public void LX80_RS232Reply_FillsTheLevel()
        {
            MyDevice device = Connect(new LX80(), App_SerialInterface.ConnectionType.RS232);

            device.PutDataRS232(device.Version, "# average_level:1234.5", device.Name, "COM1");

            Assert.Equal("LX-80", device.Name);
            Assert.Equal("1234.5", Find(device, "# average_level").GetValueString());
        }

        [Fact]
        public void LX80_NmeaSentence_FillsTheMappedPropertiesInFieldOrder()
        {
            MyDevice device = Connect(new LX80(), App_SerialInterface.ConnectionType.RS232, "2.3.0");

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

            device.PutDataModbus(level.GetModbusGetRegister(), 65534, device.Name, "COM1");

            Assert.True(level.GetValue(out double value));
            Assert.Equal(-2, value);
        }

        [Fact]
        public void RSSW_RS232Reply_FillsVelocityAndUnit()
        {
            MyDevice device = Connect(new RSSW(), App_SerialInterface.ConnectionType.RS232);

            device.PutDataRS232(device.Version, "# average_velocity_int_part:2", device.Name, "COM1");
            device.PutDataRS232(device.Version, "# units:1", device.Name, "COM1");

            Assert.Equal("2", Find(device, "# average_velocity_int_part").GetValueString());
            Assert.Equal("", Find(device, "# average_velocity").GetValueString());
            Assert.True(Find(device, "# units").TryGetValueDescription(Find(device, "# units").GetValueString(), out string unit));
            Assert.Equal("Metres per second", unit);
        }

        [Fact]
        public void RSSWL_ModbusRegister_FillsTheLevel()
        {
            MyDevice device = Connect(new RSSWL(), App_SerialInterface.ConnectionType.RS485ModbusConnection);
            DeviceProperty level = Find(device, "# average_level");

            device.PutDataModbus(level.GetModbusGetRegister(), 1520, device.Name, "COM1");

            Assert.Equal("1520", level.GetValueString());
        }

        [Fact]
        public void SDIAdptr_RS232Reply_FillsTheDeviceCount()
        {
            MyDevice device = Connect(new SDIAdptr(), App_SerialInterface.ConnectionType.RS232);

            device.PutDataRS232(device.Version, "# num_devices:3", device.Name, "COM1");

            Assert.Equal("3", device.Properties.Single(p => p.GetName() == "Number of devices").GetValueString());
        }

        [Fact]
        public void HydroCam_ModbusEnumRegister_IsStoredAsItsIdentifier()
        {
            MyDevice device = Connect(new HydroCam(), App_SerialInterface.ConnectionType.RS485ModbusConnection);
            DeviceProperty parity = Find(device, "#modbus_parity");

            // HydroCam registers are taken unsigned; 0x4F is odd parity, identified as "O".
            device.PutDataModbus(parity.GetModbusGetRegister(), 0x4F, device.Name, "COM1");

            Assert.Equal("O", parity.GetValueString());
        }

        [Fact]
        public void SmartObserver_RS232Reply_FillsTheLoggerId()
        {
            MyDevice device = Connect(new SmartObserver(), App_SerialInterface.ConnectionType.RS232, "1.1.2");

            device.PutDataRS232(device.Version, "logger_id:4711", device.Name, "COM1");

            Assert.Equal("4711", Find(device, "logger_id").GetValueString());
        }

        [Fact]
        public void SmartObserverPlus_RS232Reply_FillsTheLoggerId()
        {
            MyDevice device = Connect(new SmartObserverPlus(), App_SerialInterface.ConnectionType.RS232, "1.1.2");

            device.PutDataRS232(device.Version, "#logger_id: 815", device.Name, "COM1");

            Assert.Equal("815", Find(device, "#logger_id:").GetValueString());
        }

        [Fact]
        public void SetValue_RefusesAValueOutsideItsBound()
        {
            MyDevice device = Connect(new LX80(), App_SerialInterface.ConnectionType.RS232);
            DeviceProperty filter = Find(device, "# averaging_frame_number");
            filter.SetValue(10);

            Assert.False(filter.SetValue(301));
            Assert.Equal("10", filter.GetValueString());
        }

        [Fact]
        public void SetValue_RefusesAnUnknownEnumChoice()
        {
            MyDevice device = Connect(new LX80(), App_SerialInterface.ConnectionType.RS232);
            DeviceProperty mode = Find(device, "# power_save");

            Assert.True(mode.SetValue("1"));
            Assert.False(mode.SetValue("7"));
            Assert.Equal("1", mode.GetValueString());
        }

        [Fact]
        public void SettingAnEnumChoice_SendsItsIdentifierOverRS232AndItsNumberOverModbus()
        {
            MyDevice device = Connect(new HydroCam(), App_SerialInterface.ConnectionType.RS485ModbusConnection);
            DeviceProperty parity = Find(device, "#modbus_parity");

            Assert.True(parity.TryGetValueIdentifier("Even parity", out string identifier));
            Assert.True(parity.GetValueForRS232Print(identifier, out string print));
            Assert.True(parity.GetValueForRS485ModbusSet(identifier, out int data));
            Assert.Equal("E", print);
            Assert.Equal(0x45, data);
        }

        [Fact]
        public void NewPropertyData_IsRaisedWithTheStoredValue()
        {
            MyDevice device = Connect(new LX80(), App_SerialInterface.ConnectionType.RS232);
            DeviceProperty level = Find(device, "# average_level");
            object received = null;
            level.NewPropertyData += (sender, e) => received = e.Data;

            device.PutDataRS232(device.Version, "# average_level:12.5", device.Name, "COM1");
            device.RemoveAllEvents();
            device.PutDataRS232(device.Version, "# average_level:13", device.Name, "COM1");

            Assert.Equal(12.5, received);
        }

        [Fact]
        public void SmartObserverPlusInstrumentConfig_SurvivesACborRoundTrip()
        {
            SOPInstrument instrument = new SOPInstrument
            {
                Type = "Custom",
                Description = "Flow meter",
                PowerLine = (PowerLine)0,
                InstrumentInterface = new Interface { Type = InterfaceType.MODBUS, Config = new ConfigModbus { Address = "12", Baud = 9600, Duration = 5 } }
            };
            instrument.SetValue(new ValueParams
            {
                Name = "Discharge", Unit = "m3/s", UUUID = "u1", UUQID = "q1", RegType = 1, RegAddress = 40,
                DataType = (int)DataType.FLOAT32BE, UnitConversion = true, Multiplier = 2.5f, Offset = -1f
            }, -1);
            InstrumentsConfig config = new InstrumentsConfig { Instruments = new List<SOPInstrument> { instrument } };

            InstrumentsConfig read = InstrumentsConfig.FromCBOR(config.ToCBOR());

            SOPInstrument readInstrument = Assert.Single(read.Instruments);
            ValueDescModbus value = Assert.IsType<ValueDescModbus>(Assert.Single(readInstrument.Values));
            ValueDescModbus written = (ValueDescModbus)instrument.Values[0];
            Assert.Equal(InterfaceType.MODBUS, readInstrument.InstrumentInterface.Type);
            Assert.Equal("12", ((ConfigModbus)readInstrument.InstrumentInterface.Config).Address);
            Assert.Equal(("Discharge", "m3/s", "u1", "q1", written.MsrID), (value.Name, value.Unit, value.UUUID, value.UUQID, value.MsrID));
            Assert.Equal((RegType.HOLDING, 40, DataType.FLOAT32BE, true, 2.5f, -1f),
                (value.RegType, value.RegAddress, value.DataType, value.UnitConversion, value.Multiplier, value.Offset));
            Assert.StartsWith("$", value.MsrID);
        }
    }
}
