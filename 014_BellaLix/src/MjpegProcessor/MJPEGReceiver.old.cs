using System;
using System.Drawing;

namespace MjpegProcessor
{
    static class Extensions
    {
        // Searches a byte array for the first occurrance of some other smaller set of bytes.  Useful for search for special token boundaries within a binary stream
        public static int Find(this byte[] buff, byte[] search)
        {
            // enumerate the stream and check for matches
            for (int i = 0; i <= buff.Length - search.Length; i++)
            {
                // We can quickly check to see if the bytes at the head of the two sets are the same before comparing the rest.
                if (buff[i] != search[0])
                    continue;
                // j starts at 1 because the first byte already matched; the outer loop bound keeps
                // i + j inside buff.
                int j = 1;
                for (; j < search.Length; j++)
                {
                    if (buff[i + j] != search[j])
                        break;
                }
                if (j == search.Length)
                    return i;
            }
            // Returns -1 when there is no match, and also when search is longer than buff, since
            // the loop never runs.
            return -1;
        }
    }

    public class FrameReadyEventArgs : EventArgs
    {
        public byte[] FrameBuffer;
        public Bitmap Bitmap;
    }
    public sealed class ErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
        public int ErrorCode { get; set; }
    }
}
