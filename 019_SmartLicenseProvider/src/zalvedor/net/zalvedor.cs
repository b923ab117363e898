/*
 * Computes a 16-byte message digest and uses it in a license check. Compression keeps a four-word
 * chaining state, a 64-bit bit count and a 64-byte buffer: Update feeds bytes and runs
 * ProcessBlock on each full 64-byte block, and Final pads the input, appends the length, writes
 * the state out as little-endian bytes and resets for reuse. The static helpers hash a whole byte
 * array, or a UTF-8 string to lowercase hex. ControlChecker.Control hashes the key, seeds an
 * AsymetricShift with the digest's first byte, enciphers the first eight plaintext characters and
 * compares a hex rendering of the result with the given id.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace zalvedor.net
{
    public class Compression
    {
        private static readonly uint[] T = {
            // Precalculated values are T_[i] = (int)((1L << 32)*Math.Abs(Math.Sin(i + 1)));
            0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee, 0xf57c0faf, 0x4787c62a,
            0xa8304613, 0xfd469501, 0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be,
            0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821, 0xf61e2562, 0xc040b340,
            0x265e5a51, 0xe9b6c7aa, 0xd62f105d, 0x2441453, 0xd8a1e681, 0xe7d3fbc8,
            0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed, 0xa9e3e905, 0xfcefa3f8,
            0x676f02d9, 0x8d2a4c8a, 0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c,
            0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70, 0x289b7ec6, 0xeaa127fa,
            0xd4ef3085, 0x4881d05, 0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
            0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039, 0x655b59c3, 0x8f0ccc92,
            0xffeff47d, 0x85845dd1, 0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1,
            0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391};

        /// <summary>
        /// Chaining state, set by Init and added to after every block; Final serialises it as the
        /// digest.
        /// </summary>
        private uint[] _abcd = new uint[4];
        /// <summary>
        /// _count[0] holds the low 32 bits and _count[1] the high word; Update carries between
        /// them.
        /// </summary>
        private uint[] _count = new uint[2]; // number of *bits*, mod 2^64
        /// <summary>
        /// Holds a partial block between Update calls; how many of its bytes are valid is derived
        /// from _count, not stored separately.
        /// </summary>
        private byte[] _buffer = new byte[64];

        public Compression()
        {
            Init();
        }

        /// <summary>
        /// Resets count and state so one instance can hash a new message; Final calls it after
        /// producing a digest.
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
        /// Tops up any partial block left in _buffer, then processes full 64-byte blocks. Example:
        /// 100 bytes into an empty instance fill _buffer with bytes 0-63, which is processed; the
        /// loop test 64+63&lt;100 fails, and bytes 64-99 wait in _buffer from index 0. index is
        /// read before the count is bumped, because it must reflect earlier input only.
        /// </summary>
        public void Update(byte[] input, int offset, int len)
        {
            // compute number of bytes mod 64
            int index = (int)(_count[0] >> 3) & 0x3f;

            // Update number of bits
            uint tmp = (uint)(len << 3);
            _count[0] += tmp;
            // Unsigned wraparound means the low word overflowed, so one is carried into the high
            // word.
            if (_count[0] < tmp) _count[1]++;
            // len << 3 keeps only the low 32 bits of the bit count; len >> 29 adds the bits
            // shifted past them, so lengths of 512 MiB and more are counted correctly.
            _count[1] += (uint)(len >> 29);

            // number of bytes we need to fill in buffer			
            int remain = 64 - index;
            int i = 0;
            if (len >= remain)
            {
                Buffer.BlockCopy(input, offset, _buffer, index, remain);
                ProcessBlock(_buffer, 0);

                // Full blocks are hashed straight from input without copying; i + 63 < len ensures
                // 64 bytes remain.
                for (i = remain; i + 63 < len; i += 64)
                {
                    ProcessBlock(input, offset + i);
                }

                // The buffer was consumed, so leftover bytes go to its start.
                index = 0;
            }

            // buffer remaining input
            if (i < len)
            {
                Buffer.BlockCopy(input, offset + i, _buffer, index, len - i);
            }
        }

        /// <summary>
        /// Returns the digest and resets the instance, so a second Final without new input returns
        /// the digest of empty input.
        /// </summary>
        public byte[] Final()
        {
            byte[] padding = new byte[64];

            // Padding is a single bit 1, followed by the number of 0s required
            // to make size congruent to 448 modulo 512.   Last 8 octets contains
            // a little-endian 64 bit integer of the size (before padding)			
            padding[0] = 0x80;
            byte[] bits = new byte[8];
            // The bit count is captured before padding because the Update calls below increase
            // _count.
            Compress(_count, bits, 8);

            int index = (int)(_count[0] >> 3) & 0x3f;
            // Pads until the buffer holds 56 bytes ahead of the 8 length bytes: at index 36 padlen
            // is 20; at index 60 it is 60, finishing the current block and filling 56 bytes of the
            // next.
            int padlen = (index < 56) ? (56 - index) : (120 - index);
            /*update */
            Update(padding, 0, padlen);
            /*update */
            Update(bits, 0, 8);

            byte[] result = new byte[16];
            Compress(_abcd, result, 16);
            Init();

            return result;
        }

        /// <summary>
        /// Mixes one 64-byte block into the state: sixteen little-endian words drive four rounds of
        /// sixteen steps, each round with its own boolean function, word order and shifts and each
        /// step with its own T constant, on working copies a-d that are added back at the end.
        /// </summary>
        private void ProcessBlock(byte[] block, int offset)
        {
            uint a = _abcd[0];
            uint b = _abcd[1];
            uint c = _abcd[2];
            uint d = _abcd[3];
            uint[] x = new uint[16];

            Uncompress(block, offset, x, 16);

            // step 1: a = b + ((a + F(b,c,d) + x[k] + T_[i]) <<< s);

            q(ref a, b, c, d, x[0], 7, T[0], F);
            q(ref d, a, b, c, x[1], 12, T[1], F);
            q(ref c, d, a, b, x[2], 17, T[2], F);
            q(ref b, c, d, a, x[3], 22, T[3], F);

            q(ref a, b, c, d, x[4], 7, T[4], F);
            q(ref d, a, b, c, x[5], 12, T[5], F);
            q(ref c, d, a, b, x[6], 17, T[6], F);
            q(ref b, c, d, a, x[7], 22, T[7], F);

            q(ref a, b, c, d, x[8], 7, T[8], F);
            q(ref d, a, b, c, x[9], 12, T[9], F);
            q(ref c, d, a, b, x[10], 17, T[10], F);
            q(ref b, c, d, a, x[11], 22, T[11], F);

            q(ref a, b, c, d, x[12], 7, T[12], F);
            q(ref d, a, b, c, x[13], 12, T[13], F);
            q(ref c, d, a, b, x[14], 17, T[14], F);
            q(ref b, c, d, a, x[15], 22, T[15], F);

            // Step 2

            q(ref a, b, c, d, x[1], 5, T[16], G);
            q(ref d, a, b, c, x[6], 9, T[17], G);
            q(ref c, d, a, b, x[11], 14, T[18], G);
            q(ref b, c, d, a, x[0], 20, T[19], G);

            q(ref a, b, c, d, x[5], 5, T[20], G);
            q(ref d, a, b, c, x[10], 9, T[21], G);
            q(ref c, d, a, b, x[15], 14, T[22], G);
            q(ref b, c, d, a, x[4], 20, T[23], G);

            q(ref a, b, c, d, x[9], 5, T[24], G);
            q(ref d, a, b, c, x[14], 9, T[25], G);
            q(ref c, d, a, b, x[3], 14, T[26], G);
            q(ref b, c, d, a, x[8], 20, T[27], G);

            q(ref a, b, c, d, x[13], 5, T[28], G);
            q(ref d, a, b, c, x[2], 9, T[29], G);
            q(ref c, d, a, b, x[7], 14, T[30], G);
            q(ref b, c, d, a, x[12], 20, T[31], G);

            // Round 3
            q(ref a, b, c, d, x[5], 4, T[32], H);
            q(ref d, a, b, c, x[8], 11, T[33], H);
            q(ref c, d, a, b, x[11], 16, T[34], H);
            q(ref b, c, d, a, x[14], 23, T[35], H);

            q(ref a, b, c, d, x[1], 4, T[36], H);
            q(ref d, a, b, c, x[4], 11, T[37], H);
            q(ref c, d, a, b, x[7], 16, T[38], H);
            q(ref b, c, d, a, x[10], 23, T[39], H);

            q(ref a, b, c, d, x[13], 4, T[40], H);
            q(ref d, a, b, c, x[0], 11, T[41], H);
            q(ref c, d, a, b, x[3], 16, T[42], H);
            q(ref b, c, d, a, x[6], 23, T[43], H);

            q(ref a, b, c, d, x[9], 4, T[44], H);
            q(ref d, a, b, c, x[12], 11, T[45], H);
            q(ref c, d, a, b, x[15], 16, T[46], H);
            q(ref b, c, d, a, x[2], 23, T[47], H);

            // Round 4
            q(ref a, b, c, d, x[0], 6, T[48], I);
            q(ref d, a, b, c, x[7], 10, T[49], I);
            q(ref c, d, a, b, x[14], 15, T[50], I);
            q(ref b, c, d, a, x[5], 21, T[51], I);

            q(ref a, b, c, d, x[12], 6, T[52], I);
            q(ref d, a, b, c, x[3], 10, T[53], I);
            q(ref c, d, a, b, x[10], 15, T[54], I);
            q(ref b, c, d, a, x[1], 21, T[55], I);

            q(ref a, b, c, d, x[8], 6, T[56], I);
            q(ref d, a, b, c, x[15], 10, T[57], I);
            q(ref c, d, a, b, x[6], 15, T[58], I);
            q(ref b, c, d, a, x[13], 21, T[59], I);

            q(ref a, b, c, d, x[4], 6, T[60], I);
            q(ref d, a, b, c, x[11], 10, T[61], I);
            q(ref c, d, a, b, x[2], 15, T[62], I);
            q(ref b, c, d, a, x[9], 21, T[63], I);

            // Update
            _abcd[0] += a;
            _abcd[1] += b;
            _abcd[2] += c;
            _abcd[3] += d;
        }

        /// <summary>
        /// Takes each bit from y where x is 1 and from z where x is 0.
        /// </summary>
        internal uint F(uint x, uint y, uint z)
        {
            return ((x & y) | ((~x) & z));
        }

        /// <summary>
        /// Takes each bit from x where z is 1 and from y where z is 0.
        /// </summary>
        internal uint G(uint x, uint y, uint z)
        {
            return ((x & z) | (y & (~z)));
        }

        internal uint H(uint x, uint y, uint z)
        {
            // Bitwise parity of the three words.
            return (x ^ y ^ z);
        }

        internal uint I(uint x, uint y, uint z)
        {
            return (y ^ (x | (~z)));
        }

        /// <summary>
        /// Rotates left by bits; correct for 1 to 31, and every caller here passes a shift between
        /// 4 and 23.
        /// </summary>
        internal static uint l(uint value, int bits) // LeftRotate
        {
            return ((value << bits) | (value >> (32 - bits)));
        }

        /// <summary>
        /// One step: aRef = bVal + rotate(aRef + func(bVal, cVal, dVal) + xk + ti, s), all modulo
        /// 2^32. ProcessBlock rotates which of a-d it passes by ref, so successive steps update
        /// different variables.
        /// </summary>
        internal static void q(ref uint aRef, uint bVal, uint cVal, uint dVal, uint xk, int s, uint ti, Func<uint, uint, uint, uint> func)
        {
            // Separated from step operations because we need to pass function as argument
            aRef += func(bVal, cVal, dVal) + xk + ti;
            aRef = l(aRef, s);
            aRef += bVal;
        }

        /// <summary>
        /// Reads count little-endian words starting at offset; input must hold 4 * count bytes from
        /// there.
        /// </summary>
        private static void Uncompress(byte[] input, int offset, uint[] output, int count)
        {
            for (int i = 0, j = offset; i < count; i++, j += 4)
            {
                // little endian
                output[i] = (uint)(input[j] | (input[j + 1] << 8) | (input[j + 2] << 16) | (input[j + 3] << 24));
            }
        }

        /// <summary>
        /// Writes len bytes, len / 4 words, least significant byte first; len must be a multiple of
        /// four.
        /// </summary>
        private static void Compress(uint[] input, byte[] output, int len)
        {
            for (int i = 0, j = 0; j < len; j += 4, i++)
            {
                // little endian
                output[j] = (byte)(input[i] & 0xff);
                output[j + 1] = (byte)((input[i] >> 8) & 0xff);
                output[j + 2] = (byte)((input[i] >> 16) & 0xff);
                output[j + 3] = (byte)((input[i] >> 24) & 0xff);
            }
        }

        /// <summary>
        /// One-shot digest of a whole array; a null input throws when its Length is read.
        /// </summary>
        public static byte[] CompressToByteArray(byte[] input)
        {
            Compression MCompressed = new Compression();
            MCompressed.Update(input, 0, input.Length);
            return MCompressed.Final();
        }

        /// <summary>
        /// Returns 32 lowercase hex characters, two per digest byte.
        /// </summary>
        public static string CompressToString(string input)
        {
            byte[] res = CompressToByteArray(Encoding.UTF8.GetBytes(input));
            var sb = new StringBuilder();

            foreach (byte t in res)
            {
                sb.Append(t.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public class ControlChecker
    {
        /// <summary>
        /// Returns 1 when id matches and 0 otherwise; a null id never matches. Key and plaintext
        /// are read as ASCII, so non-ASCII characters become '?'.
        /// </summary>
        public static int Control(String id, String key, String plaintext_string)
        {
            // Control Validation of Given License

            AsymetricShift ShiftCipher = new AsymetricShift();
            byte[] control = Compression.CompressToByteArray((Encoding.ASCII.GetBytes(key)));

            byte[] inkeybytes = new byte[1];
            // Only the first byte of the 16-byte digest is passed to InitializeKey.
            Array.Copy(control, inkeybytes, 1);

            ShiftCipher.InitializeKey(inkeybytes);
            var plaintext_array = Encoding.ASCII.GetBytes(plaintext_string);
            int plaintext_array_index = 0;
            ulong lv_temp = 0;
            ulong ik_temp = 0;
            uint p0, p1;
            int i;

            // Packs plaintext bytes 0-3 big-endian into lv_temp, and the next loop packs bytes 4-7
            // into ik_temp; missing bytes count as zero and anything after the eighth is ignored.
            // For "AB", p0 becomes 0x41420000 and p1 is 0.
            for (i = 0; i < 4; i++)
            {
                lv_temp = lv_temp << 8;
                lv_temp += (uint)(plaintext_array_index < plaintext_array.Length ? plaintext_array[plaintext_array_index++] : 0);
            }

            for (i = 0; i < 4; i++)
            {
                ik_temp = ik_temp << 8;
                ik_temp += (uint)(plaintext_array_index < plaintext_array.Length ? plaintext_array[plaintext_array_index++] : 0);
            }

            // Only four bytes were shifted into each value, so the mask just narrows the ulong to
            // uint.
            p0 = (uint)(lv_temp & 0xFFFFFFFF);
            p1 = (uint)(ik_temp & 0xFFFFFFFF);

            ShiftCipher.Encrypt(ref p0, ref p1);

            // Hex is uppercase without leading zeros, padded to four characters and then cut to
            // the first four, so 0x1A2B3C4D gives "1A2B", 0xABC gives "0ABC" and 0x1ABCD gives
            // "1ABC".
            string encodedLic_lv = p0.ToString("X").PadLeft(4, '0').Substring(0, 4);
            string encodedLic_ik = p1.ToString("X").PadLeft(4, '0').Substring(0, 4);

            // The comparison is ordinal and case-sensitive, so id has to be exactly these eight
            // uppercase hex characters to match.
            if ((encodedLic_lv + encodedLic_ik) != id)
                return 0;
            else
                return 1;
        }
    }
}
