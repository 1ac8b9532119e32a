namespace  TalveVio
{

    public class Crc16Ccitt
    {
        /// <summary>
        /// The CCITT polynomial 0x1021 in reflected form (0x8408), used one bit at a time, lowest
        /// bit first; the table is never filled or read.
        /// </summary>
        const ushort poly = 0x8408;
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

            // The register keeps its raw value, so with perpetual set the next call goes on from it.
            data = (ushort)~crc;
            // This swaps the two bytes of the inverted result, e.g. 0x1234 becomes 0x3412.
            return (ushort)((data << 8) | ((data >> 8) & 0xff));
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
    }

}
