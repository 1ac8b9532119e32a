using PeterO.Cbor;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class FrameTests
    {
        [Theory]
        [InlineData("3,25", true, 3.25)]
        [InlineData("1e3", false, 0.0)]
        public void RegexFloatMatchAcceptsCommaOrDotAndRejectsOtherText(string text, bool ok, double expected)
        {
            Assert.Equal(ok, App_RegexFloatMatch.IsFloat(text, out double value));
            Assert.Equal(expected, value);
        }

        [Fact]
        public void StatusReportIsReadFromTheLoggersJsonAndSurvivesCbor()
        {
            string json = "{\"Internal status\":[{\"Msr Name\":\"Battery\",\"Msr Value\":\"12.6 V\"}]," +
                "\"Instruments\":[{\"Name\":\"LX-80\",\"Measurements\":[{\"Msr Name\":\"Level\",\"Msr Statuses\":[{\"Timestamp\":100,\"Result Code\":0,\"Result\":\"OK\"}]}]}]," +
                "\"Data connection\":[{\"Timestamp\":200,\"Status\":\"Uploaded\"}]}";
            byte[] cbor = CBORObject.FromJSONString(json).EncodeToBytes();

            SmartObserverPlus_StatusReportConfig report = SmartObserverPlus_StatusReportConfig.FromCBOR(cbor);
            Assert.Equal("12.6 V", report.Internal[0].MsrValue);
            Assert.Equal("Level", report.Instruments[0].Measurements[0].MsrName);
            Assert.Equal("OK", report.Instruments[0].Measurements[0].MsrStatuses[0].Result);
            Assert.Equal("Uploaded", report.DataConnection[0].Status);
            // A missing section is read as empty.
            Assert.Empty(report.Other);

            SmartObserverPlus_StatusReportConfig back = SmartObserverPlus_StatusReportConfig.FromCBOR(report.ToCBOR());
            Assert.Equal(200, back.DataConnection[0].Timestamp);
        }

        [Fact]
        public void StatusReportThatIsNotAMapIsRefused()
        {
            Assert.Throws<CBORException>(() => SmartObserverPlus_StatusReportConfig.FromCBOR(CBORObject.FromJSONString("[1,2]").EncodeToBytes()));
        }

        [Fact]
        public void DataUploadConfigIsReadFromJsonWithDefaultsForOptionalKeys()
        {
            string json = "{\"ProtocolType\":2,\"Settings\":{\"ServerAddress\":\"ftp.local\",\"Port\":\"21\",\"Username\":\"u\",\"Password\":\"p\",\"UploadName\":\"data\",\"DateFormat\":0,\"DataFormat\":0,\"Python\":\"\"}}";
            DataUploadConfig config = DataUploadConfig.FromCBOR(CBORObject.FromJSONString(json).EncodeToBytes());

            Assert.Equal(ProtocolType.TYPE_FTP, config.Protocol);
            Assert.Equal(DefaultInterface.TYPE_ETHERNET, config.Interface);
            Assert.Equal("", config.NTPServerAddress);
            FTP_Settings ftp = Assert.IsType<FTP_Settings>(config.Settings);
            Assert.Equal("ftp.local", ftp.ServerAddress);
            Assert.Equal("21", ftp.Port);

            DataUploadConfig back = DataUploadConfig.FromCBOR(config.ToCBOR());
            Assert.Equal("data", ((FTP_Settings)back.Settings).UploadName);
        }

        [Fact]
        public void DataUploadConfigWithAnUnknownProtocolIsRefused()
        {
            string json = "{\"ProtocolType\":9,\"Settings\":{}}";
            Assert.Throws<System.InvalidOperationException>(() => DataUploadConfig.FromCBOR(CBORObject.FromJSONString(json).EncodeToBytes()));
        }
    }
}
