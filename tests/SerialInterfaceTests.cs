/*
 * Exercises the static helpers of App_SerialInterface for both device links. On the Modbus side it
 * covers building RTU request frames with their CRC, splitting a value into registers, parsing
 * replies and grouping polled addresses. On the text link it covers cutting received data into
 * lines and pulling tagged fields and firmware versions out of replies. Each test calls the
 * helpers directly with fixed byte or text input, so none of them needs an open port.
 */
using System;
using System.Collections.Generic;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class SerialInterfaceTests
    {
        /// <summary>
        /// Turns space-separated hex pairs into bytes so expected frames read like a bus trace. A
        /// token that is not hex makes Convert.ToByte throw.
        /// </summary>
        private static byte[] Hex(string hex)
        {
            string[] parts = hex.Split(' ');
            byte[] bytes = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                bytes[i] = Convert.ToByte(parts[i], 16);
            }
            return bytes;
        }

        [Fact]
        public void ReadAndWriteRequestFramesEndWithTheirModbusCrcLowByteFirst()
        {
            // Read frame: address 1, function 3, start 0 and count 10, each as two big-endian
            // bytes, then the two CRC bytes with the low byte first.
            Assert.Equal(Hex("01 03 00 00 00 0A C5 CD"), App_SerialInterface.BuildModbusReadFrame(1, App_SerialInterface.ModbusReadHoldingRegisters, 0, 10));
            // Write-single frame in the same layout: function 6, register 1, value 3.
            Assert.Equal(Hex("01 06 00 01 00 03 98 0B"), App_SerialInterface.BuildModbusWriteSingleFrame(1, 1, 3));
        }

        [Fact]
        public void WriteOfAValueBeyondSixteenBitsGoesToTwoRegistersHighWordFirst()
        {
            // 70000 is above 65535, so it is split as 0x0001 and 0x1170 (1 × 65536 + 4464 =
            // 70000), with the high word first.
            ushort[] registers = App_SerialInterface.ModbusRegistersForValue(70000);
            byte[] frame = App_SerialInterface.BuildModbusWriteMultipleFrame(1, 0x38, registers);

            // Function 0x10 frame: start 0x0038, two registers, byte count 4, then the two words,
            // then the CRC.
            Assert.Equal(Hex("01 10 00 38 00 02 04 00 01 11 70 AD 69"), frame);
            // A negative setting fits one register as two's complement.
            Assert.Equal(new ushort[] { 0xFFFB }, App_SerialInterface.ModbusRegistersForValue(-5));
        }

        [Fact]
        public void ModbusReplyIsReadAsRegisterValuesAWriteEchoOrTheDevicesExceptionCode()
        {
            // Reply from address 1 to function 3 with byte count 4 and the words 0x000A and
            // 0xFFFE, which are read unsigned as 10 and 65534.
            byte[] reply = Hex("01 03 04 00 0A FF FE 1A 41");
            // Arguments are the buffer, how many of its bytes count as received, the expected
            // address and function, and 2 for the two-register read.
            App_SerialInterface.ModbusResponse response = App_SerialInterface.ParseModbusReply(reply, reply.Length, 1, 3, 2);
            Assert.Equal(App_SerialInterface.ModbusResponseType.ReadOK, response.Response);
            Assert.Equal(new ushort[] { 10, 65534 }, response.ValuesOut);

            // A write reply echoes the request frame unchanged, and this parses as WriteOK.
            byte[] echo = Hex("01 06 00 01 00 03 98 0B");
            Assert.Equal(App_SerialInterface.ModbusResponseType.WriteOK,
                App_SerialInterface.ParseModbusReply(echo, echo.Length, 1, 6, 1).Response);

            // 0x83 is function 3 with the high bit set, which is the Modbus exception form; the
            // byte after it, 02, is the exception code.
            byte[] exception = Hex("01 83 02 C0 F1");
            response = App_SerialInterface.ParseModbusReply(exception, exception.Length, 1, 3, 2);
            Assert.Equal(App_SerialInterface.ModbusResponseType.ExceptionResponse, response.Response);
            Assert.Equal(2, response.ExceptionCode);

            // A wrong CRC, another device's reply and a reply cut short are refused.
            byte[] wrongCrc = Hex("01 03 04 00 0A FF FE 1A 42");
            Assert.Equal(App_SerialInterface.ModbusResponseType.CrcError,
                App_SerialInterface.ParseModbusReply(wrongCrc, wrongCrc.Length, 1, 3, 2).Response);
            // Expecting address 2 while the reply comes from address 1 gives NoResponse rather
            // than an error.
            Assert.Equal(App_SerialInterface.ModbusResponseType.NoResponse,
                App_SerialInterface.ParseModbusReply(reply, reply.Length, 2, 3, 2).Response);
            // Only the first 6 of the 9 bytes count as received, so the frame is incomplete.
            Assert.Equal(App_SerialInterface.ModbusResponseType.NoResponse,
                App_SerialInterface.ParseModbusReply(reply, 6, 1, 3, 2).Response);
        }

        [Fact]
        public void PolledRegistersAreReadInBlocksOfConsecutiveAddresses()
        {
            // Input order does not matter: addresses are sorted and each run becomes (start,
            // count). The run 0 to 2 gives (0,3), 5 to 6 gives (5,2) and the lone 9 gives (9,1).
            List<Tuple<int, int>> blocks = App_SerialInterface.GroupModbusRegisters(new int[] { 9, 0, 1, 2, 5, 6 });

            Assert.Equal(new List<Tuple<int, int>> { Tuple.Create(0, 3), Tuple.Create(5, 2), Tuple.Create(9, 1) }, blocks);
        }

        [Fact]
        public void InfoReplyIsSplitIntoItsFieldsAndATwoPartFirmwareGetsABuildOfZero()
        {
            string reply = "# device_type:997\r\n# firmware:2.3.7\r\n# serial_number:AB12\r\n# level_range:15\r\n# measurement_frequency:10\r\n";

            // The tag array holds start and end markers in pairs. The trailing empty pair adds no
            // version, so only one comes back.
            Version[] versions = App_SerialInterface.ParseVersions(reply, new string[] { "firmware:", "\r\n", "", "\r\n" });

            Assert.Equal(new[] { new Version(2, 3, 7) }, versions);
            Assert.Equal("AB12", App_SerialInterface.GetTaggedValue(reply, new string[] { "serial_number:", "\r\n" }));
            Assert.Equal("15", App_SerialInterface.GetTaggedValue(reply, new string[] { "level_range:", "\r\n" }));
            Assert.Equal("10", App_SerialInterface.GetTaggedValue(reply, new string[] { "measurement_frequency:", "\r\n" }));
            // A tag that is missing from the reply yields an empty string, not null or an
            // exception.
            Assert.Equal("", App_SerialInterface.GetTaggedValue(reply, new string[] { "logger_id:", "\r\n" }));
            // A two-part firmware gets a build of zero.
            Assert.Equal(new[] { new Version(1, 9, 0) }, App_SerialInterface.ParseVersions("# firmware:1.9\r\n", new string[] { "firmware:", "\r\n" }));
        }

        [Fact]
        public void ReceivedTextIsCutIntoLinesAndAnUnfinishedLineWaits()
        {
            string buffer = "";

            // The text after the last terminator stays in the buffer passed by ref and is joined
            // to the next chunk. The empty line from the doubled terminator is dropped, which
            // leaves the buffer empty.
            List<string> first = App_SerialInterface.SplitRS232Lines(ref buffer, "# snr:12\r\n# average_le", "\r\n");
            List<string> second = App_SerialInterface.SplitRS232Lines(ref buffer, "vel:340\r\n\r\n", "\r\n");

            Assert.Equal(new List<string> { "# snr:12" }, first);
            Assert.Equal(new List<string> { "# average_level:340" }, second);
            Assert.Equal("", buffer);
        }

        [Fact]
        public void CommandReplyIsTheTextAfterTheSearchString()
        {
            // The search string is removed from the front of the reply; in the second call the
            // leading space is dropped as well.
            Assert.Equal("OK", App_SerialInterface.GetRS232ReplyValue("#move_zoom:OK", "#move_zoom:"));
            // The script page knows "no script on the device" only by the bare "ERROR".
            Assert.Equal("ERROR", App_SerialInterface.GetRS232ReplyValue("#get_script: ERROR", "#get_script:"));
        }

        [Fact]
        public void FirmwareInOneModbusRegisterIsReadDigitByDigit()
        {
            // The register value 237 is read as the digits 2, 3 and 7 for major, minor and build.
            Assert.Equal(new Version(2, 3, 7), App_SerialInterface.VersionFromModbusRegisters(new ushort[] { 237 }));
        }
    }
}
