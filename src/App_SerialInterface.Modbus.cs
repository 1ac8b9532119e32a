using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace TalveVio
{
    /// <summary>
    /// Modbus RTU part of the serial interface: frames with their CRC, the request queue that the
    /// poll timer works through, and the direct read and write functions the pages call.
    /// </summary>
    public partial class App_SerialInterface
    {
        public enum ModbusRequestType
        {
            ReadFunction,
            WriteRegisters,
            WriteRequest,
            WriteResetRequest,
            WriteModbusSettingRequest
        }

        public enum ModbusResponseType
        {
            NoResponse,
            ReadOK,
            WriteOK,
            CrcError,
            ExceptionResponse
        }

        /// <summary>
        /// One queued request for a device on the bus. Reads carry the first register and the
        /// count, writes the register and the value.
        /// </summary>
        public class ModbusRequest
        {
            public ModbusRequestType Request { get; set; }
            public int ModbusID { get; set; }
            public int Register { get; set; }
            public int Count { get; set; } = 1;
            public long Data { get; set; }
        }

        /// <summary>
        /// Outcome of the last Modbus transaction. ValuesOut holds the registers read, in order.
        /// </summary>
        public class ModbusResponse
        {
            public ModbusResponseType Response { get; set; } = ModbusResponseType.NoResponse;
            public ushort[] ValuesOut { get; set; } = new ushort[0];
            public byte ExceptionCode { get; set; }
        }

        public const byte ModbusReadHoldingRegisters = 3;
        public const byte ModbusReadInputRegisters = 4;
        public const byte ModbusWriteSingleRegister = 6;
        public const byte ModbusWriteMultipleRegisters = 16;

        /// <summary>
        /// A read of more registers than this is split into several requests.
        /// </summary>
        private const int ModbusMaxReadCount = 125;

        public ModbusResponse modbusResponse = new ModbusResponse();

        private readonly List<ModbusRequest> ModbusRequests = new List<ModbusRequest>();
        private readonly object ModbusRequestsLock = new object();
        private readonly object BusLock = new object();
        public int ModbusTimeoutMs = 500;

        /// <summary>
        /// Snapshot of the requests still waiting, so callers can walk it while the timer thread
        /// works the queue.
        /// </summary>
        public List<ModbusRequest> newModbusRequests
        {
            get
            {
                lock (ModbusRequestsLock)
                {
                    return new List<ModbusRequest>(ModbusRequests);
                }
            }
        }

        #region Framing

        /// <summary>
        /// CRC-16/MODBUS: polynomial 0xA001 (0x8005 reflected), initial value 0xFFFF. The frame
        /// carries it low byte first.
        /// </summary>
        public static ushort ModbusCrc(byte[] data, int offset, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x0001) != 0)
                    {
                        crc = (ushort)((crc >> 1) ^ 0xA001);
                    }
                    else
                    {
                        crc = (ushort)(crc >> 1);
                    }
                }
            }
            return crc;
        }

        private static byte[] AppendCrc(List<byte> frame)
        {
            ushort crc = ModbusCrc(frame.ToArray(), 0, frame.Count);
            frame.Add((byte)(crc & 0xFF));
            frame.Add((byte)(crc >> 8));
            return frame.ToArray();
        }

        /// <summary>
        /// Read request (function 3 or 4): id, function, first register, count, CRC.
        /// </summary>
        public static byte[] BuildModbusReadFrame(byte modbusId, byte function, ushort registerAddress, ushort registerCount)
        {
            List<byte> frame = new List<byte>
            {
                modbusId, function,
                (byte)(registerAddress >> 8), (byte)(registerAddress & 0xFF),
                (byte)(registerCount >> 8), (byte)(registerCount & 0xFF)
            };
            return AppendCrc(frame);
        }

        /// <summary>
        /// Single register write (function 6): id, 6, register, value, CRC.
        /// </summary>
        public static byte[] BuildModbusWriteSingleFrame(byte modbusId, ushort registerAddress, ushort value)
        {
            List<byte> frame = new List<byte>
            {
                modbusId, ModbusWriteSingleRegister,
                (byte)(registerAddress >> 8), (byte)(registerAddress & 0xFF),
                (byte)(value >> 8), (byte)(value & 0xFF)
            };
            return AppendCrc(frame);
        }

        /// <summary>
        /// Multiple register write (function 16): id, 16, first register, count, byte count,
        /// values high byte first, CRC.
        /// </summary>
        public static byte[] BuildModbusWriteMultipleFrame(byte modbusId, ushort registerAddress, ushort[] values)
        {
            List<byte> frame = new List<byte>
            {
                modbusId, ModbusWriteMultipleRegisters,
                (byte)(registerAddress >> 8), (byte)(registerAddress & 0xFF),
                (byte)(values.Length >> 8), (byte)(values.Length & 0xFF),
                (byte)(values.Length * 2)
            };
            foreach (ushort v in values)
            {
                frame.Add((byte)(v >> 8));
                frame.Add((byte)(v & 0xFF));
            }
            return AppendCrc(frame);
        }

        /// <summary>
        /// Splits a value into the registers that carry it: one register when it fits 16 bits
        /// (negative values as two's complement), else two registers, high word first.
        /// </summary>
        public static ushort[] ModbusRegistersForValue(long value)
        {
            if (value >= short.MinValue && value <= ushort.MaxValue)
            {
                return new ushort[] { (ushort)(value & 0xFFFF) };
            }
            return new ushort[] { (ushort)((value >> 16) & 0xFFFF), (ushort)(value & 0xFFFF) };
        }

        /// <summary>
        /// Length a reply to the given request will have: read replies carry 2 bytes per register,
        /// write replies echo register and value or count; an exception reply is 5 bytes.
        /// </summary>
        public static int ExpectedModbusReplyLength(byte function, int registerCount)
        {
            if (function == ModbusReadHoldingRegisters || function == ModbusReadInputRegisters)
            {
                return 5 + 2 * registerCount;
            }
            return 8;
        }

        /// <summary>
        /// Checks a reply against the request it answers and reads the register values out of it.
        /// The reply must come from the same id and function and carry a valid CRC; a function
        /// with the top bit set is the device's exception reply.
        /// </summary>
        public static ModbusResponse ParseModbusReply(byte[] reply, int length, byte modbusId, byte function, int registerCount)
        {
            ModbusResponse response = new ModbusResponse();
            if (reply == null || length < 5 || reply[0] != modbusId)
            {
                return response;
            }
            if (reply[1] == (function | 0x80))
            {
                if (ModbusCrc(reply, 0, 3) == (ushort)(reply[3] | (reply[4] << 8)))
                {
                    response.Response = ModbusResponseType.ExceptionResponse;
                    response.ExceptionCode = reply[2];
                }
                else
                {
                    response.Response = ModbusResponseType.CrcError;
                }
                return response;
            }
            if (reply[1] != function)
            {
                return response;
            }
            int frameLength = ExpectedModbusReplyLength(function, registerCount);
            if (length < frameLength)
            {
                return response;
            }
            if (ModbusCrc(reply, 0, frameLength - 2) != (ushort)(reply[frameLength - 2] | (reply[frameLength - 1] << 8)))
            {
                response.Response = ModbusResponseType.CrcError;
                return response;
            }
            if (function == ModbusReadHoldingRegisters || function == ModbusReadInputRegisters)
            {
                int byteCount = reply[2];
                if (byteCount != 2 * registerCount)
                {
                    return response;
                }
                ushort[] values = new ushort[registerCount];
                for (int i = 0; i < registerCount; i++)
                {
                    values[i] = (ushort)((reply[3 + 2 * i] << 8) | reply[4 + 2 * i]);
                }
                response.ValuesOut = values;
                response.Response = ModbusResponseType.ReadOK;
            }
            else
            {
                response.Response = ModbusResponseType.WriteOK;
            }
            return response;
        }

        /// <summary>
        /// Groups registers to poll into blocks of consecutive addresses, so a device with
        /// registers 0-6 and 9-17 is read in two requests.
        /// </summary>
        public static List<Tuple<int, int>> GroupModbusRegisters(int[] registers)
        {
            List<Tuple<int, int>> blocks = new List<Tuple<int, int>>();
            int[] sorted = registers.Distinct().OrderBy(r => r).ToArray();
            int i = 0;
            while (i < sorted.Length)
            {
                int start = sorted[i];
                int count = 1;
                while (i + count < sorted.Length && sorted[i + count] == start + count && count < ModbusMaxReadCount)
                {
                    count++;
                }
                blocks.Add(new Tuple<int, int>(start, count));
                i += count;
            }
            return blocks;
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Sends one frame and reads the reply until it is complete or the timeout passes. The bus
        /// lock keeps the poll timer and the pages from talking over each other.
        /// </summary>
        private ModbusResponse ModbusTransaction(byte[] request, byte modbusId, byte function, int registerCount)
        {
            lock (BusLock)
            {
                ModbusResponse response = new ModbusResponse();
                if (SerialPort == null || !SerialPort.IsOpen)
                {
                    modbusResponse = response;
                    return response;
                }
                int expected = ExpectedModbusReplyLength(function, registerCount);
                byte[] buffer = new byte[Math.Max(expected, 5) + 16];
                int received = 0;
                try
                {
                    SerialPort.DiscardInBuffer();
                    SerialPort.Write(request, 0, request.Length);
                    // The timeout counts from the end of both frames, 11 bits a character.
                    DateTime deadline = DateTime.Now.AddMilliseconds(ModbusTimeoutMs + (request.Length + expected) * 11000 / SerialPort.BaudRate);
                    while (DateTime.Now < deadline)
                    {
                        int available = SerialPort.BytesToRead;
                        if (available > 0)
                        {
                            received += SerialPort.Read(buffer, received, Math.Min(available, buffer.Length - received));
                            // An exception reply is complete after 5 bytes.
                            if (received >= expected || (received >= 5 && buffer[1] == (function | 0x80)))
                            {
                                break;
                            }
                        }
                        else
                        {
                            Thread.Sleep(5);
                        }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is UnauthorizedAccessException || ex is TimeoutException)
                {
                    Console.WriteLine(ex.Message);
                }
                response = ParseModbusReply(buffer, received, modbusId, function, registerCount);
                modbusResponse = response;
                return response;
            }
        }

        /// <summary>
        /// Reads holding registers straight away (function 3); the result is in modbusResponse.
        /// </summary>
        public ModbusResponse ModbusReadFunction(byte modbusId, ushort registerAddress, ushort registerCount)
        {
            byte[] frame = BuildModbusReadFrame(modbusId, ModbusReadHoldingRegisters, registerAddress, registerCount);
            return ModbusTransaction(frame, modbusId, ModbusReadHoldingRegisters, registerCount);
        }

        /// <summary>
        /// Writes one register straight away (function 6); the result is in modbusResponse.
        /// </summary>
        public ModbusResponse ModbusWriteFunction(byte modbusId, ushort registerAddress, ushort value)
        {
            byte[] frame = BuildModbusWriteSingleFrame(modbusId, registerAddress, value);
            return ModbusTransaction(frame, modbusId, ModbusWriteSingleRegister, 1);
        }

        /// <summary>
        /// Writes a queued value: one register with function 6, a value beyond 16 bits over two
        /// registers with function 16.
        /// </summary>
        private ModbusResponse ModbusWriteRegisters(byte modbusId, ushort registerAddress, long value)
        {
            ushort[] values = ModbusRegistersForValue(value);
            if (values.Length == 1)
            {
                return ModbusWriteFunction(modbusId, registerAddress, values[0]);
            }
            byte[] frame = BuildModbusWriteMultipleFrame(modbusId, registerAddress, values);
            return ModbusTransaction(frame, modbusId, ModbusWriteMultipleRegisters, values.Length);
        }

        #endregion

        #region Queue

        /// <summary>
        /// Queues a request for the poll timer. A plain setting write is queued as a register write.
        /// </summary>
        public void SendModbusRequest(ModbusRequestType requestType, int modbusId, int register, int data)
        {
            ModbusRequest request = new ModbusRequest()
            {
                Request = requestType == ModbusRequestType.WriteRequest ? ModbusRequestType.WriteRegisters : requestType,
                ModbusID = modbusId,
                Register = register,
                Data = data
            };
            lock (ModbusRequestsLock)
            {
                ModbusRequests.Add(request);
            }
        }

        /// <summary>
        /// Queues a register write; the timer sends it before the next poll.
        /// </summary>
        public void SendModbusWriteRequest(byte modbusId, int register, uint value)
        {
            lock (ModbusRequestsLock)
            {
                ModbusRequests.Add(new ModbusRequest()
                {
                    Request = ModbusRequestType.WriteRegisters,
                    ModbusID = modbusId,
                    Register = register,
                    Data = value
                });
            }
        }

        public bool HasNewModbusWriteRequests(int modbusId)
        {
            lock (ModbusRequestsLock)
            {
                return ModbusRequests.Any(r => r.ModbusID == modbusId &&
                    (r.Request == ModbusRequestType.WriteRegisters || r.Request == ModbusRequestType.WriteResetRequest));
            }
        }

        public bool HasNewModbusSettingWriteRequests(int modbusId)
        {
            lock (ModbusRequestsLock)
            {
                return ModbusRequests.Any(r => r.ModbusID == modbusId && r.Request == ModbusRequestType.WriteModbusSettingRequest);
            }
        }

        /// <summary>
        /// Queues the poll reads of one device, one request per block of consecutive registers,
        /// unless reads for it are still waiting.
        /// </summary>
        private void QueueModbusPoll(int modbusId, int[] registers)
        {
            lock (ModbusRequestsLock)
            {
                if (ModbusRequests.Any(r => r.ModbusID == modbusId && r.Request == ModbusRequestType.ReadFunction))
                {
                    return;
                }
                foreach (Tuple<int, int> block in GroupModbusRegisters(registers))
                {
                    ModbusRequests.Add(new ModbusRequest()
                    {
                        Request = ModbusRequestType.ReadFunction,
                        ModbusID = modbusId,
                        Register = block.Item1,
                        Count = block.Item2
                    });
                }
            }
        }

        /// <summary>
        /// Takes the next request: writes go before reads, so a setting is written before the
        /// next poll reads it back.
        /// </summary>
        private ModbusRequest TakeNextModbusRequest()
        {
            lock (ModbusRequestsLock)
            {
                ModbusRequest next = ModbusRequests.FirstOrDefault(r => r.Request != ModbusRequestType.ReadFunction)
                                     ?? ModbusRequests.FirstOrDefault();
                return next;
            }
        }

        private void RemoveModbusRequest(ModbusRequest request)
        {
            lock (ModbusRequestsLock)
            {
                ModbusRequests.Remove(request);
            }
        }

        private void RemoveModbusRequests(int modbusId)
        {
            lock (ModbusRequestsLock)
            {
                ModbusRequests.RemoveAll(r => r.ModbusID == modbusId);
            }
        }

        /// <summary>
        /// Works through the queue. Register values read are passed on through OnDataEnd; a device
        /// that stops answering is reported as timed out and then disconnected, and as connected
        /// again when it answers.
        /// </summary>
        private void ProcessModbusRequests()
        {
            ModbusRequest request;
            while ((request = TakeNextModbusRequest()) != null)
            {
                if (!SerialPort.IsOpen)
                {
                    return;
                }
                byte id = (byte)request.ModbusID;
                ModbusResponse response;
                if (request.Request == ModbusRequestType.ReadFunction)
                {
                    response = ModbusReadFunction(id, (ushort)request.Register, (ushort)request.Count);
                    if (response.Response == ModbusResponseType.ReadOK)
                    {
                        for (int i = 0; i < response.ValuesOut.Length; i++)
                        {
                            OnDataEnd?.Invoke(this, new SerialInterfaceNewDataArgs()
                            {
                                Connection = ConnectionType.RS485ModbusConnection,
                                ModbusID = request.ModbusID,
                                DataModbus = new Tuple<int, int>(request.Register + i, response.ValuesOut[i])
                            });
                        }
                    }
                    else if (response.Response == ModbusResponseType.NoResponse)
                    {
                        // The rest of this poll would go unanswered too; the next tick tries again.
                        lock (ModbusRequestsLock)
                        {
                            ModbusRequests.RemoveAll(r => r != request && r.ModbusID == request.ModbusID && r.Request == ModbusRequestType.ReadFunction);
                        }
                    }
                    ModbusDeviceAnswered(request.ModbusID, response.Response != ModbusResponseType.NoResponse);
                }
                else
                {
                    response = ModbusWriteRegisters(id, (ushort)request.Register, request.Data);
                    // After a reset the device restarts without answering; that is no fault.
                    if (request.Request == ModbusRequestType.WriteResetRequest)
                    {
                        RaiseStatus(InterfaceStatus.CameraReset, request.ModbusID);
                    }
                    else
                    {
                        ModbusDeviceAnswered(request.ModbusID, response.Response != ModbusResponseType.NoResponse);
                    }
                }
                RemoveModbusRequest(request);
            }
        }

        #endregion
    }
}
