/*
 * Computes the standard CRC-32 checksum, using the reflected polynomial 0xEDB88320, with a
 * 256-entry lookup table. The table is built once per instance and shared by the byte-array,
 * stream and string overloads.
 */
using System.IO;
using System.Text;

namespace BriveVik.GeoCoder.Common.Helper
{
    public class CRC32
    {
        private uint[] table;

        /// <summary>
        /// Each table entry is the CRC of one byte value, found by eight shift-and-XOR steps.
        /// </summary>
        public CRC32()
        {
            uint poly = 0xedb88320;
            table = new uint[256];
            uint temp = 0;
            for (uint i = 0; i < table.Length; ++i)
            {
                temp = i;
                for (int j = 8; j > 0; --j)
                {
                    if ((temp & 1) == 1)
                    {
                        temp = (uint)((temp >> 1) ^ poly);
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                table[i] = temp;
            }
        }

        /// <summary>
        /// Starts from all ones, folds each byte in through the table and inverts the result. The
        /// ASCII bytes of "123456789" give 0xCBF43926, and an empty array gives 0.
        /// </summary>
        public uint ComputeChecksum(byte[] bytes)
        {
            uint crc = uint.MaxValue;
            for (int i = 0; i < bytes.Length; ++i)
            {
                byte index = (byte)(((crc) & 0xff) ^ bytes[i]);
                crc = (uint)((crc >> 8) ^ table[index]);
            }
            return ~crc;
        }

        /// <summary>
        /// Reads from the stream's current position to its end and does not seek back.
        /// </summary>
        public uint ComputeChecksum(Stream stream)
        {
            uint crc = uint.MaxValue;
            int b = 0;
            while (b >= 0)
            {
                b = stream.ReadByte();
                if (b < 0)
                {
                    break;
                }
                byte index = (byte)(((crc) & 0xff) ^ b);
                crc = (uint)((crc >> 8) ^ table[index]);
            }
            return ~crc;
        }

        /// <summary>
        /// Null or empty text returns 0, the same value an empty byte array yields. Other text is
        /// hashed as UTF-8.
        /// </summary>
        public uint ComputeChecksum(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            return ComputeChecksum(UTF8Encoding.UTF8.GetBytes(text));
        }
    }
}
