/*
 * Event data that pairs a frame's raw byte buffer with a Bitmap.
 */
using System;
using System.Drawing;

namespace MjpegProcessor
{
    public class FrameReadyEventArgs : EventArgs
    {
        public byte[] FrameBuffer;
        public Bitmap Bitmap;
    }
}
