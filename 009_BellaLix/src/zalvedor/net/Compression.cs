/*
 * Computes an MD5 digest incrementally. The static helpers create a fresh instance, feed it all
 * the input through Update and call Final for the 16-byte result, which CompressToString renders
 * as hex. An instance keeps the four chaining words, a 64-bit count of bits seen and a 64-byte
 * buffer for any incomplete block. Update processes each full block through ProcessBlock and
 * buffers the rest. Final pads, appends the bit length, writes the chaining words out
 * little-endian and calls Init, so the instance can hash new data afterwards.
 */
using System;
using System.Text;
//*** MD5 - имплементирует глобальную функцию хэширования MD5 ***
namespace zalvedor.net
{
    /// <summary>
    /// Compression - производит компрессию исходных данных по алгоритму MD 5
    /// </summary>
    public class Compression
    {
        //The point is just to give the original string a digested output size of 128 bits 
        //The actual compression here is the MD5CryptoProvider taking a variable length
        //string and converting it to a fixed size 128 bit string
        /// <summary>
        /// CompressToString
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string CompressToString(string input)
        {
            // The string is hashed as UTF-8 bytes, so non-ASCII text gives different bytes than an
            // ASCII encoding would.
            byte[] data = Encoding.UTF8.GetBytes(input);
            byte[] hash = CompressToByteArray(data);
            StringBuilder sb = new StringBuilder();
            // Each digest byte becomes two lowercase hex digits, so the 16-byte digest always
            // yields 32 characters.
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// CompressToByteArray
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] CompressToByteArray(byte[] input)
        {
            // A new instance per call keeps separate calls from sharing hashing state.
            var compress = new Compression();
            compress.Update(input, 0, input.Length);
            return compress.Final();
        }

        #region Private Vars
        /// <summary>
        /// These are the running chaining values A, B, C and D. ProcessBlock adds into them after
        /// each block.
        /// </summary>
        private uint[] _abcd = new uint[4];
        /// <summary>
        /// Total message length in bits, with the low 32 bits in element 0 and the high 32 bits in
        /// element 1.
        /// </summary>
        private uint[] _count = new uint[2];
        /// <summary>
        /// Holds bytes of a block that is not yet complete, between Update calls.
        /// </summary>
        private byte[] _buffer = new byte[64];
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Compression()
        {
            // Init puts the state in place before the first Update.
            Init();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Init the compression
        /// </summary>
        public void Init()
        {
            // These are the standard MD5 initial chaining values. Resetting the count also empties
            // the buffer logically, because the buffer position is derived from the count.
            _count[0] = _count[1] = 0;
            _abcd[0] = 0x67452301;
            _abcd[1] = 0xefcdab89;
            _abcd[2] = 0x98badcfe;
            _abcd[3] = 0x10325476;
        }

        /// <summary>
        /// Main function for compress
        /// </summary>
        /// <param name="input"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        public void Update(byte[] input, int offset, int len)
        {
            // The number of bytes already waiting in _buffer is the byte count mod 64. After 70
            // bytes the count is 560 bits, 560 >> 3 is 70, and 70 & 63 is 6.
            var index = (int)(_count[0] >> 3) & 0x3f;
            uint len2 = (uint)(len << 3);
            _count[0] += len2;
            // If the low word wrapped around, a carry goes into the high word.
            if (_count[0] < len2)
                _count[1]++;
            // Adds the bits of len that the 32-bit shift above pushed out of the low word.
            _count[1] += (uint)(len >> 29);
            var partLen = 64 - index;
            var i = 0;
            // If this input completes the buffered block, the block is finished and processed,
            // then whole 64-byte blocks are hashed straight from the input. For index 6 and len
            // 100, partLen is 58, one block is processed, no further full block fits, and the
            // remaining 42 bytes go to the buffer at 0.
            if (len >= partLen)
            {
                Buffer.BlockCopy(input, offset, _buffer, index, partLen);
                ProcessBlock(_buffer, 0);
                for (i = partLen; i + 63 < len; i += 64)
                {
                    ProcessBlock(input, offset + 0 + i);
                }
                // The buffer is now empty, so the leftover bytes start at position 0.
                index = 0;
            }
            if (i < len)
            {
                Buffer.BlockCopy(input, offset + i, _buffer, index, len - i);
            }
        }

        /// <summary>
        /// Final
        /// </summary>
        /// <returns></returns>
        public byte[] Final()
        {
            // Padding is a single 0x80 byte followed by zeros.
            var padding = new byte[64];
            padding[0] = 0x80;
            var bits = new byte[8];
            // The bit length is captured before padding, because the Update calls below change
            // _count.
            Compress(_count, bits, 8);   //compress from _count into bits
            var index = (int)(_count[0] >> 3) & 0x3f;
            // Pads until 56 bytes sit in the block, leaving 8 for the length. Index 10 pads 46.
            // Index 60 pads 60, reaching 120, which is 56 mod 64.
            var padLen = (index < 56) ? (56 - index) : (120 - index);
            Update(padding, 0, padLen);
            // The 8 length bytes complete the final block, so the buffer ends up empty.
            Update(bits, 0, 8);
            var result = new byte[16];
            // The four chaining words are written little-endian to form the 16-byte digest.
            Compress(_abcd, result, 16);
            // Resetting makes the instance reusable but discards the state, so calling Final again
            // hashes empty input.
            Init();
            return result;
        }

        /// <summary>
        /// These are the left-rotation amounts. Each round cycles through its four values.
        /// </summary>
        const int S11 = 7, S12 = 12, S13 = 17, S14 = 22;
        const int S21 = 5, S22 = 9, S23 = 14, S24 = 20;
        const int S31 = 4, S32 = 11, S33 = 16, S34 = 23;
        const int S41 = 6, S42 = 10, S43 = 15, S44 = 21;

        /// <summary>
        /// The 64 additive constants, one per step, indexed by step number.
        /// </summary>
        static readonly uint[] T = new uint[]
            {
                0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee, 0xf57c0faf,
                0x4787c62a, 0xa8304613, 0xfd469501, 0x698098d8, 0x8b44f7af,
                0xffff5bb1, 0x895cd7be, 0x6b901122, 0xfd987193, 0xa679438e,
                0x49b40821, 0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa,
                0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8, 0x21e1cde6,
                0xc33707d6, 0xf4d50d87, 0x455a14ed, 0xa9e3e905, 0xfcefa3f8,
                0x676f02d9, 0x8d2a4c8a, 0xfffa3942, 0x8771f681, 0x6d9d6122,
                0xfde5380c, 0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70,
                0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x4881d05, 0xd9d4d039,
                0xe6db99e5, 0x1fa27cf8, 0xc4ac5665, 0xf4292244, 0x432aff97,
                0xab9423a7, 0xfc93a039, 0x655b59c3, 0x8f0ccc92, 0xffeff47d,
                0x85845dd1, 0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1,
                0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391
            };

        internal static uint RotateLeft(uint value, int bits) => (value << bits) | (value >> (32 - bits));
        /// <summary>
        /// These are the four MD5 round functions, one per group of 16 steps.
        /// </summary>
        internal static uint FuncF(uint x1, uint y, uint z) => (x1 & y) | (~x1 & z);
        internal static uint FuncG(uint x1, uint y, uint z) => (x1 & z) | (y & ~z);
        internal static uint FuncH(uint x1, uint y, uint z) => x1 ^ y ^ z;
        internal static uint FuncI(uint x1, uint y, uint z) => y ^ (x1 | ~z);
        /// <summary>
        /// Sets a to b + rotl(a + f(b, c, d) + x[k] + T[i], s). The uint additions wrap modulo
        /// 2^32.
        /// </summary>
        internal static void Step(ref uint aRef, uint bVal, uint cVal, uint dVal, uint xk, int s, uint ti, Func<uint, uint, uint, uint> func)
        {
            aRef += func(bVal, cVal, dVal) + xk + ti;
            aRef = RotateLeft(aRef, s);
            aRef += bVal;
        }

        private void ProcessBlock(byte[] block, int offset)
        {
            // The steps change local copies, and the chaining words change only at the end.
            var a = _abcd[0];
            var b = _abcd[1];
            var c = _abcd[2];
            var d = _abcd[3];

            var x = new uint[16];
            // The 64 bytes are read as sixteen little-endian words.
            Uncompress(block, offset, x, 16);

            /* Round 1 */
            Step(ref a, b, c, d, x[ 0], S11, T[ 0], FuncF); /* 1 */ Step(ref d, a, b, c, x[ 1], S12, T[ 1], FuncF); /* 2 */
            Step(ref c, d, a, b, x[ 2], S13, T[ 2], FuncF); /* 3 */ Step(ref b, c, d, a, x[ 3], S14, T[ 3], FuncF); /* 4 */
            Step(ref a, b, c, d, x[ 4], S11, T[ 4], FuncF); /* 5 */ Step(ref d, a, b, c, x[ 5], S12, T[ 5], FuncF); /* 6 */
            Step(ref c, d, a, b, x[ 6], S13, T[ 6], FuncF); /* 7 */ Step(ref b, c, d, a, x[ 7], S14, T[ 7], FuncF); /* 8 */
            Step(ref a, b, c, d, x[ 8], S11, T[ 8], FuncF); /* 9 */ Step(ref d, a, b, c, x[ 9], S12, T[ 9], FuncF); /* 10 */
            Step(ref c, d, a, b, x[10], S13, T[10], FuncF); /* 11 */ Step(ref b, c, d, a, x[11], S14, T[11], FuncF); /* 12 */
            Step(ref a, b, c, d, x[12], S11, T[12], FuncF); /* 13 */ Step(ref d, a, b, c, x[13], S12, T[13], FuncF); /* 14 */
            Step(ref c, d, a, b, x[14], S13, T[14], FuncF); /* 15 */ Step(ref b, c, d, a, x[15], S14, T[15], FuncF); /* 16 */

            /* Round 2 */
            Step(ref a, b, c, d, x[ 1], S21, T[16], FuncG); /* 17 */ Step(ref d, a, b, c, x[ 6], S22, T[17], FuncG); /* 18 */
            Step(ref c, d, a, b, x[11], S23, T[18], FuncG); /* 19 */ Step(ref b, c, d, a, x[ 0], S24, T[19], FuncG); /* 20 */
            Step(ref a, b, c, d, x[ 5], S21, T[20], FuncG); /* 21 */ Step(ref d, a, b, c, x[10], S22, T[21], FuncG); /* 22 */
            Step(ref c, d, a, b, x[15], S23, T[22], FuncG); /* 23 */ Step(ref b, c, d, a, x[ 4], S24, T[23], FuncG); /* 24 */
            Step(ref a, b, c, d, x[ 9], S21, T[24], FuncG); /* 25 */ Step(ref d, a, b, c, x[14], S22, T[25], FuncG); /* 26 */
            Step(ref c, d, a, b, x[ 3], S23, T[26], FuncG); /* 27 */ Step(ref b, c, d, a, x[ 8], S24, T[27], FuncG); /* 28 */
            Step(ref a, b, c, d, x[13], S21, T[28], FuncG); /* 29 */ Step(ref d, a, b, c, x[ 2], S22, T[29], FuncG); /* 30 */
            Step(ref c, d, a, b, x[ 7], S23, T[30], FuncG); /* 31 */ Step(ref b, c, d, a, x[12], S24, T[31], FuncG); /* 32 */

            /* Round 3 */
            Step(ref a, b, c, d, x[ 5], S31, T[32], FuncH); /* 33 */ Step(ref d, a, b, c, x[ 8], S32, T[33], FuncH); /* 34 */
            Step(ref c, d, a, b, x[11], S33, T[34], FuncH); /* 35 */ Step(ref b, c, d, a, x[14], S34, T[35], FuncH); /* 36 */
            Step(ref a, b, c, d, x[ 1], S31, T[36], FuncH); /* 37 */ Step(ref d, a, b, c, x[ 4], S32, T[37], FuncH); /* 38 */
            Step(ref c, d, a, b, x[ 7], S33, T[38], FuncH); /* 39 */ Step(ref b, c, d, a, x[10], S34, T[39], FuncH); /* 40 */
            Step(ref a, b, c, d, x[13], S31, T[40], FuncH); /* 41 */ Step(ref d, a, b, c, x[ 0], S32, T[41], FuncH); /* 42 */
            Step(ref c, d, a, b, x[ 3], S33, T[42], FuncH); /* 43 */ Step(ref b, c, d, a, x[ 6], S34, T[43], FuncH); /* 44 */
            Step(ref a, b, c, d, x[ 9], S31, T[44], FuncH); /* 45 */ Step(ref d, a, b, c, x[12], S32, T[45], FuncH); /* 46 */
            Step(ref c, d, a, b, x[15], S33, T[46], FuncH); /* 47 */ Step(ref b, c, d, a, x[ 2], S34, T[47], FuncH); /* 48 */

            /* Round 4 */
            Step(ref a, b, c, d, x[ 0], S41, T[48], FuncI); /* 49 */ Step(ref d, a, b, c, x[ 7], S42, T[49], FuncI); /* 50 */
            Step(ref c, d, a, b, x[14], S43, T[50], FuncI); /* 51 */ Step(ref b, c, d, a, x[ 5], S44, T[51], FuncI); /* 52 */
            Step(ref a, b, c, d, x[12], S41, T[52], FuncI); /* 53 */ Step(ref d, a, b, c, x[ 3], S42, T[53], FuncI); /* 54 */
            Step(ref c, d, a, b, x[10], S43, T[54], FuncI); /* 55 */ Step(ref b, c, d, a, x[ 1], S44, T[55], FuncI); /* 56 */
            Step(ref a, b, c, d, x[ 8], S41, T[56], FuncI); /* 57 */ Step(ref d, a, b, c, x[15], S42, T[57], FuncI); /* 58 */
            Step(ref c, d, a, b, x[ 6], S43, T[58], FuncI); /* 59 */ Step(ref b, c, d, a, x[13], S44, T[59], FuncI); /* 60 */
            Step(ref a, b, c, d, x[ 4], S41, T[60], FuncI); /* 61 */ Step(ref d, a, b, c, x[11], S42, T[61], FuncI); /* 62 */
            Step(ref c, d, a, b, x[ 2], S43, T[62], FuncI); /* 63 */ Step(ref b, c, d, a, x[ 9], S44, T[63], FuncI); /* 64 */

            // Adding the block result back into the saved state chains each block to the ones
            // before it.
            _abcd[0] += a;
            _abcd[1] += b;
            _abcd[2] += c;
            _abcd[3] += d;
        }

        /// <summary>
        /// Decodes count little-endian words starting at offset. It reads 4 * count bytes.
        /// </summary>
        private static void Uncompress(byte[] input, int offset, uint[] output, int count)
        {
            for (int i = 0, j = offset; i < count; i++, j += 4)
            {
                output[i] = (input[j]) | (((uint)input[j + 1]) << 8) | (((uint)input[j + 2]) << 16) | (((uint)input[j + 3]) << 24);
            }
        }

        /// <summary>
        /// Encodes len bytes from len / 4 words, least significant byte first, which mirrors
        /// Uncompress.
        /// </summary>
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
        #endregion
    }
}
