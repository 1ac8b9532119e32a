/*
 * Round-trips SmartObserver logger configuration through CBOR: instruments with their interface
 * and measured values, virtual measurements, Modbus port settings and data upload settings. It
 * also checks the defaults filled in for keys missing from stored data, and that invalid input is
 * refused. JSON fixtures are turned into CBOR bytes with CBORObject.FromJSONString and
 * EncodeToBytes, so the readers get the same kind of bytes a stored configuration gives. The last
 * two tests build SmartObserver and SmartObserverPlus property lists through SetMyDevice to check
 * a unit conversion and a firmware limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeterO.Cbor;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class SmartObserverTests
    {
        /// <summary>
        /// SDI-12 instrument on port 2 at address "a" with warm-up time 5. Each call returns a new
        /// object, so the tests that use it do not affect each other.
        /// </summary>
        private static SOPInstrument SdiInstrument()
        {
            return new SOPInstrument
            {
                Type = "LX-80",
                Description = "River bridge",
                PowerLine = PowerLine.POWER_LINE_2,
                InstrumentInterface = new Interface
                {
                    Type = InterfaceType.SDI_12,
                    Config = new ConfigSdi12 { Port = PortSdi12.PORT_SDI_12_2, Address = "a", WarmUpTime = 5 }
                }
            };
        }

        /// <summary>
        /// Level reading taken with the SDI-12 "M!" command, field 1, multiplier 1. An empty msrId
        /// lets SetValue give the value a new measurement ID.
        /// </summary>
        private static ValueParams LevelParams(string msrId)
        {
            return new ValueParams { Name = "Level", Unit = "m", Command = "M!", Field = 1, Multiplier = 1f, UUQID = "q1", UUUID = "u1", MSRID = msrId };
        }

        [Fact]
        public void InstrumentAndVirtualMeasurementConfigSurviveCbor()
        {
            SOPInstrument instrument = SdiInstrument();
            // Index -1 appends a new value rather than replacing one.
            instrument.SetValue(LevelParams(""), -1);
            InstrumentsConfig config = new InstrumentsConfig { Instruments = new List<SOPInstrument> { instrument } };

            // ToCBOR and FromCBOR run back to back, so every field checked below must be written
            // and read under matching keys.
            InstrumentsConfig back = InstrumentsConfig.FromCBOR(config.ToCBOR());

            SOPInstrument read = Assert.Single(back.Instruments);
            Assert.Equal("LX-80", read.Type);
            Assert.Equal("River bridge", read.Description);
            Assert.Equal(PowerLine.POWER_LINE_2, read.PowerLine);
            // The stored interface type decides which Config class is built on reading, so
            // ConfigSdi12 comes back rather than another config type.
            ConfigSdi12 sdi12 = Assert.IsType<ConfigSdi12>(read.InstrumentInterface.Config);
            Assert.Equal(PortSdi12.PORT_SDI_12_2, sdi12.Port);
            Assert.Equal("a", sdi12.Address);
            Assert.Equal(5, sdi12.WarmUpTime);
            ValueDescSdi12 value = Assert.IsType<ValueDescSdi12>(Assert.Single(read.Values));
            Assert.Equal("Level", value.Name);
            Assert.Equal("M!", value.Command);
            // A new value gets a measurement ID "$<hex milliseconds>", kept through the logger.
            Assert.StartsWith("$", value.MsrID);
            // The ID read back equals the one given to the instance before writing, so it is
            // stored, not made anew on reading.
            Assert.Equal(((ValueDescSdi12)instrument.Values[0]).MsrID, value.MsrID);

            // The Python source is kept as Base64 text and compared as that same string after the
            // round trip.
            string python = Convert.ToBase64String(Encoding.UTF8.GetBytes("result = msr[0] * 2"));
            VirtualMeasurementsConfig virtualConfig = new VirtualMeasurementsConfig
            {
                Measurements = new List<VirtualMeasurement> { new VirtualMeasurement { Name = "Flow", Unit = "m3/s", Python = python } }
            };
            VirtualMeasurement virtualBack = Assert.Single(VirtualMeasurementsConfig.FromCBOR(virtualConfig.ToCBOR()).Measurements);
            Assert.Equal("Flow", virtualBack.Name);
            Assert.Equal("m3/s", virtualBack.Unit);
            Assert.Equal(python, virtualBack.Python);
        }

        [Fact]
        public void UpdatingAValueReplacesItInPlaceWithTheGivenMeasurementId()
        {
            SOPInstrument instrument = SdiInstrument();
            instrument.SetValue(LevelParams(""), -1);
            instrument.SetValue(new ValueParams { Name = "Temperature", Unit = "C", Command = "M1!" }, -1);

            ValueParams update = LevelParams("$abc");
            update.Name = "Stage";
            // Index 0 replaces the first value in place, takes the MSRID "$abc" as given and
            // leaves the second value untouched.
            instrument.SetValue(update, 0);

            Assert.Equal(2, instrument.Values.Count);
            ValueDescSdi12 first = (ValueDescSdi12)instrument.Values[0];
            Assert.Equal("Stage", first.Name);
            Assert.Equal("$abc", first.MsrID);
            Assert.Equal("Temperature", ((ValueDescSdi12)instrument.Values[1]).Name);
        }

        [Fact]
        public void ModbusConfigTakesTheBaudRateFromItsListIndex()
        {
            ConfigModbus modbus = new ConfigModbus();
            // Baudrate 5 is a list index that becomes 9600. Port 1 and Parity 2 likewise map to
            // PORT_MODBUS_2 and PARITY_ODD.
            modbus.Set(new ConfigParams { Port = 1, Baudrate = 5, Parity = 2, Stopbits = 1, Address = "17", Duration = 3 });

            ConfigModbus back = new ConfigModbus();
            // FromCbor fills an existing object, so a fresh instance shows that the values came
            // through CBOR.
            back.FromCbor(modbus.ToCbor());
            Assert.Equal(9600, back.Baud);
            Assert.Equal(PortModbus.PORT_MODBUS_2, back.Port);
            Assert.Equal(ParityModbus.PARITY_ODD, back.Parity);
            Assert.Equal("17", back.Address);
        }

        [Fact]
        public void SdiInterfaceStoredWithoutWarmUpTimeReadsOneSecond()
        {
            // Stored interface data with no WarmUpTime key; interface type 0 reads as SDI-12.
            CBORObject stored = CBORObject.FromJSONString("{\"Type\":0,\"Config\":{\"Port\":0,\"Address\":\"3\"}}");

            Interface read = new Interface().FromCbor(stored);

            ConfigSdi12 sdi12 = Assert.IsType<ConfigSdi12>(read.Config);
            Assert.Equal("3", sdi12.Address);
            // The missing warm-up time reads as 1.
            Assert.Equal(1, sdi12.WarmUpTime);
        }

        [Fact]
        public void CameraOnRs232WithoutStoredKeysLoadsItsDefaults()
        {
            // Interface type 4 with only Baud stored reads as an RS232 config, and the camera
            // fields that are missing come back with their defaults.
            string json = "{\"Instruments\":[{\"Type\":\"Cam\",\"Description\":\"Gauge\",\"PowerLine\":1,\"Interface\":{\"Type\":4,\"Config\":{\"Baud\":19200}},\"Values\":[]}]}";

            InstrumentsConfig config = InstrumentsConfig.FromCBOR(CBORObject.FromJSONString(json).EncodeToBytes());

            ConfigRS232 camera = Assert.IsType<ConfigRS232>(config.Instruments[0].InstrumentInterface.Config);
            Assert.Equal(19200, camera.Baud);
            // The defaults are the HydroCam device type, 1920x1080 resolution and an interval of
            // 3600.
            Assert.Equal(DeviceType.TYPE_HYDROCAM, camera.DeviceType);
            Assert.Equal(HydroCamResolution.RES_1920x1080, camera.PhotoResolution);
            Assert.Equal(3600, camera.Interval);
        }

        [Fact]
        public void ValueOnAnRs232InstrumentIsRefused()
        {
            // The same RS232 interface, but with one entry in Values. Reading refuses a value on
            // an RS232 instrument by throwing InvalidOperationException.
            string json = "{\"Instruments\":[{\"Type\":\"Cam\",\"Description\":\"Gauge\",\"PowerLine\":0,\"Interface\":{\"Type\":4,\"Config\":{}},\"Values\":[{\"Name\":\"x\"}]}]}";

            Assert.Throws<InvalidOperationException>(() => InstrumentsConfig.FromCBOR(CBORObject.FromJSONString(json).EncodeToBytes()));
        }

        [Fact]
        public void DataUploadConfigIsReadFromJsonWithDefaultsForOptionalKeysAndAnUnknownProtocolIsRefused()
        {
            // FTP upload (protocol 2) with no DefaultInterface, TimeSource or NTPServerAddress
            // key.
            string ftpJson = "{\"ProtocolType\":2,\"Settings\":{\"ServerAddress\":\"ftp.local\",\"Port\":\"21\",\"Username\":\"u\",\"Password\":\"p\",\"UploadName\":\"data\",\"DateFormat\":0,\"DataFormat\":0,\"Python\":\"\"}}";
            DataUploadConfig config = DataUploadConfig.FromCBOR(CBORObject.FromJSONString(ftpJson).EncodeToBytes());

            Assert.Equal(ProtocolType.TYPE_FTP, config.Protocol);
            // The missing keys default to Ethernet and an empty NTP server address.
            Assert.Equal(DefaultInterface.TYPE_ETHERNET, config.Interface);
            Assert.Equal("", config.NTPServerAddress);
            FTP_Settings ftp = Assert.IsType<FTP_Settings>(config.Settings);
            Assert.Equal("ftp.local", ftp.ServerAddress);
            Assert.Equal("21", ftp.Port);
            // Writing and reading again keeps the FTP settings, shown here by UploadName.
            Assert.Equal("data", ((FTP_Settings)DataUploadConfig.FromCBOR(config.ToCBOR()).Settings).UploadName);

            // HTTPS upload (protocol 1) with every optional key set. Settings nest a
            // RequestTypeConfig whose class depends on RequestType.
            string httpJson = "{\"ProtocolType\":1,\"DefaultInterface\":2,\"TimeSource\":3,\"NTPServerAddress\":\"pool.ntp.org\"," +
                "\"Settings\":{\"Url\":\"https://example.org/in\",\"RequestType\":1," +
                "\"RequestTypeConfig\":{\"UploadName\":\"site1\",\"DateFormat\":2,\"DataFormat\":1,\"Python\":\"\"}}}";
            config = DataUploadConfig.FromCBOR(CBORObject.FromJSONString(httpJson).EncodeToBytes());

            Assert.Equal(ProtocolType.TYPE_HTTPS, config.Protocol);
            Assert.Equal(DefaultInterface.TYPE_MODEM_B, config.Interface);
            Assert.Equal(TimeSource.TIME_HTTP, config.TimeSource);
            HTTP_Settings http = Assert.IsType<HTTP_Settings>(config.Settings);
            // RequestType 1 reads as POST, DateFormat 2 as DATE_DMYHMS and DataFormat 1 as
            // DATA_JSON.
            Assert.Equal(RequestType.TYPE_POST, http.RequestType);
            POSTConfig post = Assert.IsType<POSTConfig>(http.RequestTypeConfig);
            Assert.Equal("site1", post.UploadName);
            Assert.Equal(DateFormat.DATE_DMYHMS, post.Date);
            Assert.Equal(DataFormat.DATA_JSON, post.Data);

            // Protocol 9 matches no ProtocolType, so reading throws instead of returning settings.
            string unknownJson = "{\"ProtocolType\":9,\"Settings\":{}}";
            Assert.Throws<InvalidOperationException>(() => DataUploadConfig.FromCBOR(CBORObject.FromJSONString(unknownJson).EncodeToBytes()));
        }

        [Fact]
        public void SmartObserverChargeCurrentTypedInAmperesIsSentInMilliamperes()
        {
            MyDevice device = new MyDevice(1);
            new SmartObserver().SetMyDevice(ref device, new[] { Version.Parse("1.0.0") }, App_SerialInterface.ConnectionType.RS232, false, "", false);
            // Single throws if the list holds no charge_current property or more than one.
            DeviceProperty chargeCurrent = device.Properties.Single(p => p.GetIdentification() == "charge_current");

            // The settings page sends the text the view model gives as a whole number; the slot
            // prints it after the set command.
            string param = new SmartObserver_NewSettingsPage_ViewModel().GetValueToSend("charge_current", "12.5");
            // 12.5 A comes back from GetValueToSend as "12500" (12.5 × 1000). It parses as an int
            // and prints after the set command.
            Assert.True(chargeCurrent.GetValueForRS232Print(Convert.ToInt32(param), out string print));
            Assert.Equal("#set_charge_current=12500", chargeCurrent.GetRS232SetString() + print);
        }

        [Fact]
        public void SmartObserverPlusListsPowerReadingsFromFirmware112Only()
        {
            MyDevice older = new MyDevice(1);
            // 1.0.12 orders below 1.1.2 because Version compares the minor part (0 against 1)
            // before the build, even though 12 is larger than 2. Only the newer firmware lists the
            // bq_in_vlt reading.
            new SmartObserverPlus().SetMyDevice(ref older, new[] { Version.Parse("1.0.12") }, App_SerialInterface.ConnectionType.RS232, false, "", false);
            MyDevice newer = new MyDevice(2);
            new SmartObserverPlus().SetMyDevice(ref newer, new[] { Version.Parse("1.1.2") }, App_SerialInterface.ConnectionType.RS232, false, "", false);

            Assert.DoesNotContain(older.Properties, p => p.GetIdentification() == "#bq_in_vlt(mV):");
            Assert.Contains(newer.Properties, p => p.GetIdentification() == "#bq_in_vlt(mV):");
        }
    }
}
