using System;
using System.Collections.Generic;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    /// <summary>
    /// LX-80 settings: the texts and units the settings view model gives the rows, the bound
    /// check before a write, and the RS232 / Modbus value a changed setting becomes.
    /// </summary>
    public class LxSettingsTests
    {
        private static List<DeviceProperty> LxProperties(App_SerialInterface.ConnectionType connection)
        {
            MyDevice device = new MyDevice(1);
            new LX80().SetMyDevice(ref device, new[] { new Version(2, 6, 0) }, connection, false, "", true);
            return device.Properties;
        }

        private static DeviceProperty Find(List<DeviceProperty> properties, string id)
        {
            return properties.Find(p => p.GetIdentification() == id);
        }

        private static LX_NewSettingsPage_ViewModel ViewModel(List<DeviceProperty> properties, bool hz10)
        {
            return new LX_NewSettingsPage_ViewModel { Properties = properties, Hz10 = hz10 };
        }

        [Fact]
        public void FilterLengthSliderShowsTenthsOfASecondAt10Hz()
        {
            LX_NewSettingsPage_ViewModel vm = ViewModel(LxProperties(App_SerialInterface.ConnectionType.RS232), true);

            Assert.Equal(25, vm.GetIntValue("# averaging_frame_number", 25));
            Assert.Equal("25 (2.5 s)", vm.GetIntValueText("# averaging_frame_number", 25));
        }

        [Fact]
        public void FilterLengthSliderShowsSecondsAt1Hz()
        {
            LX_NewSettingsPage_ViewModel vm = ViewModel(LxProperties(App_SerialInterface.ConnectionType.RS232), false);

            Assert.Equal("25 (25 s)", vm.GetIntValueText("# averaging_frame_number", 25));
        }

        [Fact]
        public void SdiIdSliderShowsAddressCharacters()
        {
            LX_NewSettingsPage_ViewModel vm = ViewModel(LxProperties(App_SerialInterface.ConnectionType.RS232), true);

            Assert.Equal("0", vm.GetMinMaxText("# sdi12_id", 0));
            Assert.Equal("z", vm.GetMinMaxText("# sdi12_id", 61));
            Assert.Equal("A", vm.GetIntValueText("# sdi12_id", 10));
        }

        [Fact]
        public void OnlyLevelSettingsGetAUnitLabelAndANarrowerTextbox()
        {
            LX_NewSettingsPage_ViewModel vm = ViewModel(LxProperties(App_SerialInterface.ConnectionType.RS232), true);
            vm.SetLevelUnit("Metres");

            Assert.Equal("[m]", vm.GetUnit("# sensor_height"));
            Assert.Equal(195, vm.GetWidth("# sensor_height"));
            Assert.Equal("", vm.GetUnit("# modbus_id"));
            Assert.Equal(245, vm.GetWidth("# modbus_id"));
        }

        [Fact]
        public void ReceivedValueIsShownWithTheNewUnitAfterAUnitChange()
        {
            List<DeviceProperty> properties = LxProperties(App_SerialInterface.ConnectionType.RS232);
            LX_NewSettingsPage_ViewModel vm = ViewModel(properties, true);
            vm.SetLevelUnit("Metres");

            Assert.Equal("cm", vm.SetLevelUnit("Centimetres"));
            DeviceProperty sensorHeight = Find(properties, "# sensor_height");
            Assert.True(sensorHeight.SetValue("250"));

            Assert.Equal("250", sensorHeight.GetValueString());
            Assert.Equal("[cm]", vm.GetUnit("# sensor_height"));
        }

        [Fact]
        public void UnitInTheInfoReplyBecomesTheLevelUnit()
        {
            MyDevice device = new MyDevice(1);
            new LX80().SetMyDevice(ref device, new[] { new Version(2, 6, 0) }, App_SerialInterface.ConnectionType.RS232, false, "", true);
            LX_NewSettingsPage_ViewModel vm = ViewModel(device.Properties, true);

            device.PutDataRS232(device.Version, "# unit_type:2", device.Name, "COM1");

            Assert.True(vm.TakeLevelUnit(Find(device.Properties, "# unit_type")));
            Assert.Equal("[m]", vm.GetUnit("# sensor_height"));
            Assert.False(vm.TakeLevelUnit(Find(device.Properties, "# sensor_height")));
        }

        [Fact]
        public void MergedBoundsAreCheckedInclusively()
        {
            List<DeviceProperty> properties = LxProperties(App_SerialInterface.ConnectionType.RS232);
            LX_NewSettingsPage_ViewModel vm = ViewModel(properties, true);
            DeviceProperty modbusId = Find(properties, "# modbus_id");

            Assert.True(vm.CheckBoundary(modbusId, "247"));
            Assert.False(vm.CheckBoundary(modbusId, "248"));
            Assert.False(vm.CheckBoundary(modbusId, "0"));
        }

        [Fact]
        public void SettingsWithoutMergedBoundsAreNotLimited()
        {
            List<DeviceProperty> properties = LxProperties(App_SerialInterface.ConnectionType.RS232);
            LX_NewSettingsPage_ViewModel vm = ViewModel(properties, true);

            Assert.True(vm.CheckBoundary(Find(properties, "# analog_output_min"), "99999"));
        }

        [Fact]
        public void ChosenUnitBecomesTheRs232SetString()
        {
            DeviceProperty unit = Find(LxProperties(App_SerialInterface.ConnectionType.RS232), "# unit_type");

            Assert.True(unit.TryGetValueIdentifier("Centimetres", out string identifier));
            Assert.True(unit.GetValueForRS232Print(identifier, out string print));
            Assert.Equal("#set_unit=1", unit.GetRS232SetString() + print);
        }

        [Fact]
        public void TypedSensorHeightBecomesTheRs232SetString()
        {
            DeviceProperty sensorHeight = Find(LxProperties(App_SerialInterface.ConnectionType.RS232), "# sensor_height");

            Assert.True(sensorHeight.GetValueForRS232Print(2.5, out string print));
            Assert.Equal("#set_sensor_height=2.5", sensorHeight.GetRS232SetString() + print);
        }

        [Fact]
        public void ChosenUnitBecomesTheModbusRegisterValue()
        {
            DeviceProperty unit = Find(LxProperties(App_SerialInterface.ConnectionType.RS485ModbusConnection), "# unit_type");

            Assert.True(unit.TryGetValueIdentifier("Feet", out string identifier));
            Assert.True(unit.GetValueForRS485ModbusSet(identifier, out int data));
            Assert.Equal(30, unit.GetModbusSetRegister());
            Assert.Equal(4, data);
        }
    }
}
