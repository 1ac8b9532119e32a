using System;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class WwlTests
    {
        private static DeviceProperty WlProperty(string identification)
        {
            MyDevice device = new MyDevice(1);
            new RSSWL().SetMyDevice(ref device, new[] { Version.Parse("2.4.1") }, App_SerialInterface.ConnectionType.RS232, false, "", false, 1);
            return device.Properties.Find(p => p.GetIdentification() == identification);
        }

        [Fact]
        public void SettingsRowNameFindsItsKeyInTheEnglishTexts()
        {
            // The settings rows take their key from the device class's English name; the WL
            // page finds its RS-485 protocol row by this key.
            DeviceProperty protocol = WlProperty("# 485_proto");

            string key = App_LocalizationProvider.GetLocalizationKeyFromEnglish(protocol.GetName());

            Assert.Equal("t_wl_rs485_protocol_name", key);
            Assert.Equal(protocol.GetName(), App_LocalizationProvider.GetLocalizedString(key));
            Assert.NotEqual("", App_LocalizationProvider.GetLocalizationKeyFromEnglish(protocol.GetDescription()));
        }

        [Fact]
        public void ModbusQualityRegisterHoldsAngleAndSignalQuality()
        {
            // 6 = 0110: angle quality in the upper pair, signal quality in the lower pair.
            Assert.Equal("1", App_DataPage.GetQualityValue("# qos_angle", "6", true));
            Assert.Equal("2", App_DataPage.GetQualityValue("# qos_signal", "6", true));
            // Over the text link the quality arrives as it is shown.
            Assert.Equal("6", App_DataPage.GetQualityValue("# qos_signal", "6", false));
        }

        [Fact]
        public void ModbusTotalizerWordAboveSignedRangeReadsAsUnsignedWord()
        {
            // MyDevice.PutDataModbus passes register 0xFFFF on as -1.
            Assert.True(App_DataPage.TryGetWholeNumber("-1", true, out ulong word));
            Assert.Equal(65535UL, word);
            // Over the text link a negative total is not a total.
            Assert.False(App_DataPage.TryGetWholeNumber("-1", false, out _));
        }

        [Fact]
        public void FlowDirectionCodesDependOnTheConnection()
        {
            Assert.Equal("Out", App_DataPage.GetDirection(App_SerialInterface.ConnectionType.RS485ModbusConnection, "1"));
            Assert.Equal("In", App_DataPage.GetDirection(App_SerialInterface.ConnectionType.RS485ModbusConnection, "0"));
            Assert.Equal("In", App_DataPage.GetDirection(App_SerialInterface.ConnectionType.RS232Connection, "1"));
            Assert.Equal("Out", App_DataPage.GetDirection(App_SerialInterface.ConnectionType.RS232Connection, "-1"));
            Assert.Equal("N/A", App_DataPage.GetDirection(App_SerialInterface.ConnectionType.RS232Connection, "0"));
        }

        [Fact]
        public void IirConstantIsKeptInThousandthsOnlyOverModbus()
        {
            WL_NewSettingsPage_ViewModel vm = new WL_NewSettingsPage_ViewModel();
            Assert.Equal(700, vm.GetIntValue("# IIR_constant", 700));

            vm.IsModbus = true;
            Assert.Equal(0.7, vm.GetIntValue("# IIR_constant", 700), 6);
            Assert.Equal(700, vm.GetDeviceIntValue("# IIR_constant", 0.7));
        }

        [Fact]
        public void FilterLengthShowsItsTime()
        {
            Assert.Equal("25 (2.5 s)", new W_NewSettingsPage_ViewModel().GetIntValueText("# filter_len", 25));
        }
    }
}
