/*
 * Checks an id against a code derived from a key and a text. Compression turns the key into a
 * 16-byte digest, and only its first byte seeds an AsymetricShift. The first eight ASCII bytes of
 * the text form two 32-bit halves that pass through its Encrypt. The leading four hex digits of
 * each half, joined, must equal id. Compression is a streaming digest: Update buffers input and
 * processes each full 64-byte block, and Final pads, appends the bit count, emits the state and
 * resets.
 */
using System;
using System.Text;

namespace zalvedor.net
{
    public class ControlChecker
    {
        /// <summary>
        /// Returns 1 only on an exact, case-sensitive match with the uppercase hex code, otherwise
        /// 0; non-ASCII characters in the key or text are encoded as '?' before use.
        /// </summary>
        public static int Control(string id, string key, string plaintext_string)
        {
            AsymetricShift crc = new AsymetricShift();
            byte[] key_byte = Compression.CompressToByteArray(Encoding.ASCII.GetBytes(key));
            // Only the first of the 16 digest bytes is kept as key material.
            byte[] key_real = new byte[1];
            Array.Copy(key_byte, key_real, 1);
            crc.InitializeKey(key_real);
            byte[] input_byte = Encoding.ASCII.GetBytes(plaintext_string);
            int index = 0;
            UInt64 temp1 = 0, temp2 = 0;

            // Bytes are packed big-endian, so "ABCD" gives 0x41424344; text shorter than eight
            // bytes is padded with zeros, and bytes past the eighth are ignored.
            for (int i = 0; i < 4; ++i)
            {
                temp1 <<= 8;
                temp1 += (uint)((index < input_byte.Length) ? input_byte[index++] : 0);
            }
            for (int i = 0; i < 4; ++i)
            {
                temp2 <<= 8;
                temp2 += (uint)((index < input_byte.Length) ? input_byte[index++] : 0);
            }
            uint XL = (uint)(temp1 & 0xFFFFFFFF);
            uint XR = (uint)(temp2 & 0xFFFFFFFF);

            crc.Encrypt(ref XL, ref XR);
            // "X" prints no leading zeros, so the padding and cut keep the leading four digits:
            // 0x1A2B3C4D gives "1A2B", 0x2F gives "002F", and 0xABCDE gives "ABCD".
            string xlStr = XL.ToString("X").PadLeft(4, '0').Substring(0, 4);
            string xrStr = XR.ToString("X").PadLeft(4, '0').Substring(0, 4);
            string result = xlStr + xrStr;
            return result == id ? 1 : 0;
        }
    }

    public class Compression
    {
        /// <summary>
        /// _abcd is the running four-word state, _count is a 64-bit bit count split into low and
        /// high words, and _buffer holds a partial block awaiting more input.
        /// </summary>
        private uint[] _abcd = new uint[4];
        private uint[] _count = new uint[2];
        private byte[] _buffer = new byte[64];

        public Compression()
        {
            Init();
        }

        /// <summary>
        /// Final calls Init after producing its result, so one instance can hash several inputs in
        /// sequence.
        /// </summary>
        public void Init()
        {
            _count[0] = _count[1] = 0;
            _abcd[0] = 0x67452301;
            _abcd[1] = 0xefcdab89;
            _abcd[2] = 0x98badcfe;
            _abcd[3] = 0x10325476;
        }

        /// <summary>
        /// Sixty-four per-step constants, used in order from index 0 to 63 by ProcessBlock.
        /// </summary>
        private static readonly uint[] T =
        {
            0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee,
            0xf57c0faf, 0x4787c62a, 0xa8304613, 0xfd469501,
            0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be,
            0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821,
            0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa,
            0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8,
            0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed,
            0xa9e3e905, 0xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,
            0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c,
            0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70,
            0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x04881d05,
            0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
            0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039,
            0x655b59c3, 0x8f0ccc92, 0xffeff47d, 0x85845dd1,
            0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1,
            0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391
        };

        /// <summary>
        /// dn rotates left by bits; every call site passes shifts between 4 and 23.
        /// </summary>
        internal static uint dn(uint value, int bits)
        {
            return ((value << bits) | (value >> (32 - bits)));
        }
        /// <summary>
        /// dp takes each bit from y where x1 is set and from z elsewhere; dq takes it from x1 where
        /// z is set and from y elsewhere; dr is bitwise parity; ds is y ^ (x1 | ~z).
        /// </summary>
        internal static uint dp(uint x1, uint y, uint z) => (((x1) & (y)) | ((~x1) & (z)));
        internal static uint dq(uint x1, uint y, uint z) => (((x1) & (z)) | ((y) & (~z)));
        internal static uint dr(uint x1, uint y, uint z) => ((x1) ^ (y) ^ (z));
        internal static uint ds(uint x1, uint y, uint z) => ((y) ^ ((x1) | (~z)));
        /// <summary>
        /// One step computes a = b + rotl(a + func(b, c, d) + xk + ti, s), with all additions
        /// wrapping modulo 2^32.
        /// </summary>
        internal static void dt(ref uint aRef, uint bVal, uint cVal, uint dVal, uint xk, int s, uint ti, Func<uint, uint, uint, uint> func)
        {
            aRef = aRef + func(bVal, cVal, dVal) + xk + ti;
            aRef = dn(aRef, s);
            aRef = aRef + bVal;
        }

        /// <summary>
        /// Needs 64 bytes from offset; runs four rounds of 16 steps, each round using its own mixer
        /// and shift set, cycling the roles of a, b, c and d, then adds the results into the state.
        /// </summary>
        private void ProcessBlock(byte[] block, int offset)
        {
            uint a = _abcd[0];
            uint b = _abcd[1];
            uint c = _abcd[2];
            uint d = _abcd[3];
            uint[] x = new uint[16];

            Uncompress(block, offset, x, 16);

            dt(ref a, b, c, d, x[0], 7, T[0], dp);
            dt(ref d, a, b, c, x[1], 12, T[1], dp);
            dt(ref c, d, a, b, x[2], 17, T[2], dp);
            dt(ref b, c, d, a, x[3], 22, T[3], dp);
            dt(ref a, b, c, d, x[4], 7, T[4], dp);
            dt(ref d, a, b, c, x[5], 12, T[5], dp);
            dt(ref c, d, a, b, x[6], 17, T[6], dp);
            dt(ref b, c, d, a, x[7], 22, T[7], dp);
            dt(ref a, b, c, d, x[8], 7, T[8], dp);
            dt(ref d, a, b, c, x[9], 12, T[9], dp);
            dt(ref c, d, a, b, x[10], 17, T[10], dp);
            dt(ref b, c, d, a, x[11], 22, T[11], dp);
            dt(ref a, b, c, d, x[12], 7, T[12], dp);
            dt(ref d, a, b, c, x[13], 12, T[13], dp);
            dt(ref c, d, a, b, x[14], 17, T[14], dp);
            dt(ref b, c, d, a, x[15], 22, T[15], dp);
            dt(ref a, b, c, d, x[1], 5, T[16], dq);
            dt(ref d, a, b, c, x[6], 9, T[17], dq);
            dt(ref c, d, a, b, x[11], 14, T[18], dq);
            dt(ref b, c, d, a, x[0], 20, T[19], dq);
            dt(ref a, b, c, d, x[5], 5, T[20], dq);
            dt(ref d, a, b, c, x[10], 9, T[21], dq);
            dt(ref c, d, a, b, x[15], 14, T[22], dq);
            dt(ref b, c, d, a, x[4], 20, T[23], dq);
            dt(ref a, b, c, d, x[9], 5, T[24], dq);
            dt(ref d, a, b, c, x[14], 9, T[25], dq);
            dt(ref c, d, a, b, x[3], 14, T[26], dq);
            dt(ref b, c, d, a, x[8], 20, T[27], dq);
            dt(ref a, b, c, d, x[13], 5, T[28], dq);
            dt(ref d, a, b, c, x[2], 9, T[29], dq);
            dt(ref c, d, a, b, x[7], 14, T[30], dq);
            dt(ref b, c, d, a, x[12], 20, T[31], dq);
            dt(ref a, b, c, d, x[5], 4, T[32], dr);
            dt(ref d, a, b, c, x[8], 11, T[33], dr);
            dt(ref c, d, a, b, x[11], 16, T[34], dr);
            dt(ref b, c, d, a, x[14], 23, T[35], dr);
            dt(ref a, b, c, d, x[1], 4, T[36], dr);
            dt(ref d, a, b, c, x[4], 11, T[37], dr);
            dt(ref c, d, a, b, x[7], 16, T[38], dr);
            dt(ref b, c, d, a, x[10], 23, T[39], dr);
            dt(ref a, b, c, d, x[13], 4, T[40], dr);
            dt(ref d, a, b, c, x[0], 11, T[41], dr);
            dt(ref c, d, a, b, x[3], 16, T[42], dr);
            dt(ref b, c, d, a, x[6], 23, T[43], dr);
            dt(ref a, b, c, d, x[9], 4, T[44], dr);
            dt(ref d, a, b, c, x[12], 11, T[45], dr);
            dt(ref c, d, a, b, x[15], 16, T[46], dr);
            dt(ref b, c, d, a, x[2], 23, T[47], dr);
            dt(ref a, b, c, d, x[0], 6, T[48], ds);
            dt(ref d, a, b, c, x[7], 10, T[49], ds);
            dt(ref c, d, a, b, x[14], 15, T[50], ds);
            dt(ref b, c, d, a, x[5], 21, T[51], ds);
            dt(ref a, b, c, d, x[12], 6, T[52], ds);
            dt(ref d, a, b, c, x[3], 10, T[53], ds);
            dt(ref c, d, a, b, x[10], 15, T[54], ds);
            dt(ref b, c, d, a, x[1], 21, T[55], ds);
            dt(ref a, b, c, d, x[8], 6, T[56], ds);
            dt(ref d, a, b, c, x[15], 10, T[57], ds);
            dt(ref c, d, a, b, x[6], 15, T[58], ds);
            dt(ref b, c, d, a, x[13], 21, T[59], ds);
            dt(ref a, b, c, d, x[4], 6, T[60], ds);
            dt(ref d, a, b, c, x[11], 10, T[61], ds);
            dt(ref c, d, a, b, x[2], 15, T[62], ds);
            dt(ref b, c, d, a, x[9], 21, T[63], ds);

            _abcd[0] += a;
            _abcd[1] += b;
            _abcd[2] += c;
            _abcd[3] += d;
        }

        /// <summary>
        /// Reads little-endian words, so bytes 01 02 03 04 give 0x04030201; Compress below writes
        /// them back the same way, and len must be a multiple of 4.
        /// </summary>
        private static void Uncompress(byte[] input, int offset, uint[] output, int count)
        {
            for (int i = 0, j = offset; i < count; i++, j += 4)
            {
                output[i] = (uint)(input[j] | (input[j + 1] << 8) | (input[j + 2] << 16) | (input[j + 3] << 24));
            }
        }

        private static void Compress(uint[] input, byte[] output, int len)
        {
            for (int i = 0, j = 0; j < len; i++, j += 4)
            {
                output[j] = (byte)(input[i] & 0xff);
                output[j + 1] = (byte)((input[i] >> 8) & 0xff);
                output[j + 2] = (byte)((input[i] >> 16) & 0xff);
                output[j + 3] = (byte)((input[i] >> 24) & 0xff);
            }
        }

        /// <summary>
        /// index is the number of bytes already buffered modulo 64; the low count word gains len*8,
        /// and the high word gets a carry when the low word wraps.
        /// </summary>
        public void Update(byte[] input, int offset, int len)
        {
            int index = ((int)(_count[0] >> 3)) & 0x3f;
            uint value = (uint)(len << 3);
            _count[0] += value;
            if (_count[0] < value) _count[1]++;
            _count[1] += (uint)(len >> 29);
            int firstPart = 64 - index;
            int i;
            // For example, with index 10 and len 100, firstPart is 54: 54 bytes complete and
            // process the buffer, no further 64-byte block fits, and the last 46 bytes go to the
            // buffer start.
            if (len >= firstPart)
            {
                Buffer.BlockCopy(input, offset, _buffer, index, firstPart);
                ProcessBlock(_buffer, 0);
                for (i = firstPart; i + 63 < len; i += 64)
                {
                    ProcessBlock(input, offset + i);
                }
                index = 0;
            }
            else
            {
                i = 0;
            }
            if (i < len)
            {
                Buffer.BlockCopy(input, offset + i, _buffer, index, len - i);
            }
        }

        public byte[] Final()
        {
            byte[] paddingData = new byte[64];
            paddingData[0] = 0x80;
            byte[] bitLength = new byte[8];
            // The bit count is captured before padding, since the padding Update calls below also
            // advance _count.
            Compress(_count, bitLength, 8);
            int index = ((int)(_count[0] >> 3)) & 0x3f;
            // Pads so the buffered length reaches 56 mod 64, leaving room for the 8-byte count:
            // index 3 pads 53 bytes, index 60 pads 60 bytes into the next block.
            int toPad = index < 56 ? (56 - index) : (120 - index);
            Update(paddingData, 0, toPad);
            Update(bitLength, 0, 8);
            byte[] result = new byte[16];
            Compress(_abcd, result, 16);
            Init();
            return result;
        }

        /// <summary>
        /// Hashes a whole array in one pass on a fresh instance, so no state is shared between
        /// calls.
        /// </summary>
        public static byte[] CompressToByteArray(byte[] input)
        {
            Compression c = new Compression();
            c.Update(input, 0, input.Length);
            return c.Final();
        }

        /// <summary>
        /// Encodes the text as UTF-8 and returns the 16-byte digest as 32 lowercase hex characters.
        /// </summary>
        public static string CompressToString(string input)
        {
            byte[] inputBytes = Encoding.UTF8.GetBytes(input);
            byte[] hash = CompressToByteArray(inputBytes);
            var sb = new StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
