/*
 * Builds an LX-80 property list through LX80.SetMyDevice, then checks slider texts and bounds
 * through LX_NewSettingsPage_ViewModel and the set string through DeviceProperty. Each test builds
 * its own list, so no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    /// <summary>
    /// LX-80 settings: the texts the settings view model gives the rows, the bound
    /// check before a write, and the RS232 set string a changed setting becomes.
    /// </summary>
    public class LxSettingsTests
    {
        /// <summary>
        /// Firmware 2.6.0 is passed as the only version, and the properties are read from the
        /// device passed by ref after the call.
        /// </summary>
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

        /// <summary>
        /// Hz10 picks the measurement rate the view model uses when it turns a frame count into a
        /// time.
        /// </summary>
        private static LX_NewSettingsPage_ViewModel ViewModel(List<DeviceProperty> properties, bool hz10)
        {
            return new LX_NewSettingsPage_ViewModel { Properties = properties, Hz10 = hz10 };
        }

        [Fact]
        public void FilterLengthSliderShowsTenthsOfASecondAt10HzAndSecondsAt1Hz()
        {
            List<DeviceProperty> properties = LxProperties(App_SerialInterface.ConnectionType.RS232);

            // The same count 25 reads as 2.5 s with Hz10 set and 25 s without, so the count is
            // divided by ten only at 10 Hz.
            Assert.Equal("25 (2.5 s)", ViewModel(properties, true).GetIntValueText("# averaging_frame_number", 25));
            Assert.Equal("25 (25 s)", ViewModel(properties, false).GetIntValueText("# averaging_frame_number", 25));
        }

        [Fact]
        public void SdiIdSliderShowsAddressCharacters()
        {
            LX_NewSettingsPage_ViewModel vm = ViewModel(LxProperties(App_SerialInterface.ConnectionType.RS232), true);

            // Slider positions 0, 61 and 10 give "0", "z" and "A": the two ends of the address
            // range and one point inside it.
            Assert.Equal("0", vm.GetMinMaxText("# sdi12_id", 0));
            Assert.Equal("z", vm.GetMinMaxText("# sdi12_id", 61));
            Assert.Equal("A", vm.GetIntValueText("# sdi12_id", 10));
        }

        [Fact]
        public void MergedBoundsAreCheckedInclusivelyAndOtherSettingsAreNotLimited()
        {
            List<DeviceProperty> properties = LxProperties(App_SerialInterface.ConnectionType.RS232);
            LX_NewSettingsPage_ViewModel vm = ViewModel(properties, true);
            DeviceProperty modbusId = Find(properties, "# modbus_id");

            // 247 is accepted while 248 and 0 are refused, so 247 is the highest allowed ID and 0
            // lies below the range.
            Assert.True(vm.CheckBoundary(modbusId, "247"));
            Assert.False(vm.CheckBoundary(modbusId, "248"));
            Assert.False(vm.CheckBoundary(modbusId, "0"));
            // A setting with no merged bound accepts any number, here 99999.
            Assert.True(vm.CheckBoundary(Find(properties, "# analog_output_min"), "99999"));
        }

        [Fact]
        public void ChosenUnitBecomesTheRs232SetString()
        {
            DeviceProperty unit = Find(LxProperties(App_SerialInterface.ConnectionType.RS232), "# unit_type");

            // The shown text "Centimetres" maps back to its identifier, and that identifier is
            // printed after the set command, giving "#set_unit=1".
            Assert.True(unit.TryGetValueIdentifier("Centimetres", out string identifier));
            Assert.True(unit.GetValueForRS232Print(identifier, out string print));
            Assert.Equal("#set_unit=1", unit.GetRS232SetString() + print);
        }
    }
}
