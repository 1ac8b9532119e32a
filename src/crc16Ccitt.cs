using System;

namespace  TalveVio
{

    public class Crc16Ccitt
    {
        /// <summary>
        /// This polynomial is used in reflected form, one bit at a time, lowest bit first; the
        /// table is never filled or read.
        /// </summary>
        const ushort poly = 32773;
        ushort[] table = new ushort[256];
        ushort crc = 0xffff;
        uint data;

        /// <summary>
        /// When set, the register carries over between calls, so several buffers are checksummed as
        /// one stream.
        /// </summary>
        public bool perpetual = false;

        public ushort ComputeChecksum(byte[] bytes)
        {


            if (!perpetual)
            {
                crc = 0xffff;
            }
            int n = bytes.Length;

            if (n == 0)

                return (ushort)~crc;
            

            int b_i = 0;
            do
            {
                int value = 255 & bytes[b_i];

                for (int i = 0; i < 8; i++)
                {

                    if (((crc & 1) ^ (value & 1)) != 0)
                    {
                        crc = (ushort)((crc >> 1) ^ poly);
                    }
                    else
                    {
                        crc >>= 1;
                    }
                    value >>= 1;
                }
                ++b_i;

                --n;
            } while (n > 0);

            // The register keeps the inverted result, so with perpetual set the next call starts
            // from this value, byte order swapped.
            crc = (ushort)~crc;

            data = crc;
            // This swaps the two bytes of the result, e.g. 0x1234 becomes 0x3412.
            crc = (ushort)((crc << 8) | ((data >> 8) & 0xff));
            return crc;
        }

    }

    /// <summary>
    /// The checksum of the firmware transfers (image chunks, scripts, configuration): the
    /// Crc16Ccitt checksum, started afresh for every buffer.
    /// </summary>
    public static class App_Crc16_FirmRevD
    {
        public static ushort ComputeChecksum(byte[] bytes)
        {
            return new Crc16Ccitt().ComputeChecksum(bytes);
        }

        /// <summary>
        /// True when the two CRC bytes sent in front of a chunk match the checksum computed over
        /// the chunk's data.
        /// </summary>
        public static bool CheckChunk(byte[] crc_rcv, byte[] chunkData)
        {
            // The CRC is big-endian, with the first byte high. Example: bytes 0x12, 0x34 become
            // "00010010" + "00110100" = 0x1234.
            string crcBinary1 = Convert.ToString(crc_rcv[0], 2).PadLeft(8, '0');
            string crcBinary2 = Convert.ToString(crc_rcv[1], 2).PadLeft(8, '0');
            UInt16 crc_received = (UInt16)Convert.ToInt64(crcBinary1 + crcBinary2, 2);
            // The CRC is computed over chunkData only, never over the two CRC bytes.
            UInt16 crc_calculated = App_Crc16_FirmRevD.ComputeChecksum(chunkData);

            if (crc_received == crc_calculated)
            {
                return true;
            }
            return false;
        }
    }

}
