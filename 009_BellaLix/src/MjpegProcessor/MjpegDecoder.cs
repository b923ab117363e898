using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;

namespace MjpegProcessor
{
    /// <summary>
    /// Reads a multipart MJPEG stream over HTTP(S) on its own thread and raises FrameReady for each
    /// JPEG frame in it (found by its start and end markers); a failure raises Error and ends the
    /// stream.
    /// </summary>
    public class MjpegDecoder
    {
        // JPEG start of image and end of image markers
        private static readonly byte[] JpegHeader = new byte[] { 0xff, 0xd8 };
        private static readonly byte[] JpegFooter = new byte[] { 0xff, 0xd9 };

        private const int ChunkSize = 4096;
        // a frame larger than this ends the stream with an error
        private const int MaxFrameSize = 8 * 1024 * 1024;

        private volatile bool _streamActive;
        private HttpWebRequest _request;

        public event EventHandler<FrameReadyEventArgs> FrameReady;
        public event EventHandler<ErrorEventArgs> Error;

        public void ParseStream(Uri uri)
        {
            ParseStream(uri, null, null);
        }

        public void ParseStream(Uri uri, string username, string password)
        {
            StopStream();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            if (!string.IsNullOrEmpty(username) || !string.IsNullOrEmpty(password))
                request.Credentials = new NetworkCredential(username, password);
            _request = request;
            _streamActive = true;
            Thread thread = new Thread(() => readStream(request)) { IsBackground = true, Name = "MjpegDecoder" };
            thread.Start();
        }

        public void StopStream()
        {
            _streamActive = false;
            HttpWebRequest request = _request;
            _request = null;
            if (request != null)
            {
                try { request.Abort(); } catch (Exception) { }
            }
        }

        private void readStream(HttpWebRequest request)
        {
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    byte[] buffer = new byte[0];
                    byte[] chunk = new byte[ChunkSize];
                    while (_streamActive && _request == request)
                    {
                        int read = stream.Read(chunk, 0, chunk.Length);
                        if (read <= 0)
                            break;

                        //append the chunk to what is left of the last one
                        byte[] joined = new byte[buffer.Length + read];
                        Buffer.BlockCopy(buffer, 0, joined, 0, buffer.Length);
                        Buffer.BlockCopy(chunk, 0, joined, buffer.Length, read);
                        buffer = takeFrames(joined);

                        if (buffer.Length > MaxFrameSize)
                            throw new InvalidDataException("MJPEG frame larger than " + MaxFrameSize + " bytes");
                    }
                }
            }
            catch (Exception ex)
            {
                if (_streamActive && _request == request)
                    Error?.Invoke(this, new ErrorEventArgs { Message = ex.Message, ErrorCode = (ex as WebException)?.Response is HttpWebResponse r ? (int)r.StatusCode : -1 });
            }
        }

        /// <summary>Raises FrameReady for each whole frame in the buffer and returns what follows the last one.</summary>
        private byte[] takeFrames(byte[] buffer)
        {
            while (true)
            {
                int start = buffer.Find(JpegHeader);
                if (start < 0)
                    //keep the last byte, it may be the first half of a marker
                    return buffer.Length > 0 ? new byte[] { buffer[buffer.Length - 1] } : buffer;

                byte[] fromStart = new byte[buffer.Length - start];
                Buffer.BlockCopy(buffer, start, fromStart, 0, fromStart.Length);

                byte[] afterHeader = new byte[fromStart.Length - JpegHeader.Length];
                Buffer.BlockCopy(fromStart, JpegHeader.Length, afterHeader, 0, afterHeader.Length);
                int end = afterHeader.Find(JpegFooter);
                if (end < 0)
                    return fromStart;

                int frameLength = JpegHeader.Length + end + JpegFooter.Length;
                byte[] frame = new byte[frameLength];
                Buffer.BlockCopy(fromStart, 0, frame, 0, frameLength);
                raiseFrame(frame);

                buffer = new byte[fromStart.Length - frameLength];
                Buffer.BlockCopy(fromStart, frameLength, buffer, 0, buffer.Length);
            }
        }

        private void raiseFrame(byte[] frame)
        {
            Bitmap bitmap;
            try
            {
                using (MemoryStream ms = new MemoryStream(frame))
                using (Image image = Image.FromStream(ms))
                    bitmap = new Bitmap(image);
            }
            catch (Exception)
            {
                // not a decodable picture: skip the frame
                return;
            }
            FrameReady?.Invoke(this, new FrameReadyEventArgs { FrameBuffer = frame, Bitmap = bitmap });
        }
    }
}
