using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace zalvedor.net
{
    /// <summary>
    /// The 8-byte block cipher ControlChecker runs over the two 32-bit halves of the text (Blowfish).
    /// </summary>
    public class AsymetricShift
    {
        private BlowfishEngine _engine;

        public void InitializeKey(byte[] key)
        {
            // The key schedule runs through the key bytes cyclically, so a short key (ControlChecker
            // passes one byte) equals its repetition up to the 4 bytes the engine asks for.
            byte[] cyclic = new byte[key.Length * ((4 + key.Length - 1) / key.Length)];
            for (int i = 0; i < cyclic.Length; i++)
                cyclic[i] = key[i % key.Length];
            _engine = new BlowfishEngine();
            _engine.Init(true, new KeyParameter(cyclic));
        }

        public void Encrypt(ref uint xl, ref uint xr)
        {
            byte[] block = new byte[8];
            Put(xl, block, 0);
            Put(xr, block, 4);
            _engine.ProcessBlock(block, 0, block, 0);
            xl = Get(block, 0);
            xr = Get(block, 4);
        }

        private static void Put(uint value, byte[] block, int offset)
        {
            block[offset] = (byte)(value >> 24);
            block[offset + 1] = (byte)(value >> 16);
            block[offset + 2] = (byte)(value >> 8);
            block[offset + 3] = (byte)value;
        }

        private static uint Get(byte[] block, int offset)
        {
            return (uint)(block[offset] << 24 | block[offset + 1] << 16 | block[offset + 2] << 8 | block[offset + 3]);
        }
    }
}
