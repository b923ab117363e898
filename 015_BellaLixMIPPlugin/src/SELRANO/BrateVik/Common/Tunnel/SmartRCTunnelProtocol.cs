/*
 * Frames messages over a byte stream, each with a fixed 21-byte header followed by the payload.
 * The header holds a 4-byte payload length, a 1-byte frame type and a 16-byte correlation GUID.
 * Writers share a SemaphoreSlim so that concurrent senders on one stream cannot interleave their
 * header and payload bytes. Readers take the header, check its length field, then read exactly
 * that many payload bytes. Reads return null when the stream ends before or during a frame, and
 * cancelling a read closes the stream.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SELRANO.BrateVik.Common.Tunnel
{
    public class TunnelFrame
    {
        public TunnelFrameType FrameType { get; set; }

        public Guid CorrelationId { get; set; }

        public byte[] Payload { get; set; }

        public string GetPayloadAsString()
        {
            // A null or empty payload gives an empty string rather than throwing.
            if (Payload == null || Payload.Length == 0)
                return string.Empty;

            return System.Text.Encoding.UTF8.GetString(Payload);
        }

        public static TunnelFrame FromString(TunnelFrameType type, Guid correlationId, string text)
        {
            return new TunnelFrame
            {
                FrameType = type,
                CorrelationId = correlationId,
                Payload = string.IsNullOrEmpty(text) ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(text)
            };
        }
    }

    public static class SmartRCTunnelProtocol
    {
        /// <summary>
        /// 15 * 1024 * 1024 = 15,728,640 bytes; a received header with a larger or negative length
        /// is rejected before any buffer is allocated.
        /// </summary>
        private const int MAX_FRAME_SIZE = 15 * 1024 * 1024;

        public static async Task WriteFrameAsync(Stream stream, TunnelFrame frame, SemaphoreSlim writeLock, CancellationToken token)
        {
            byte[] payload = frame.Payload ?? new byte[0];
            byte[] header = new byte[21];
            // BitConverter uses the machine's byte order, so both ends must share the same
            // endianness for the length and GUID fields to match.
            byte[] lenBytes = BitConverter.GetBytes(payload.Length);
            Buffer.BlockCopy(lenBytes, 0, header, 0, 4);
            header[4] = (byte)frame.FrameType;
            byte[] guidBytes = frame.CorrelationId.ToByteArray();
            Buffer.BlockCopy(guidBytes, 0, header, 5, 16);

            // The header is built before the lock is taken, so the lock only covers the writes and
            // the flush; if WaitAsync is cancelled, it throws before the try and nothing is
            // released.
            await writeLock.WaitAsync(token).ConfigureAwait(false);
            try
            {
                await stream.WriteAsync(header, 0, header.Length, token).ConfigureAwait(false);
                if (payload.Length > 0)
                {
                    await stream.WriteAsync(payload, 0, payload.Length, token).ConfigureAwait(false);
                }
                await stream.FlushAsync(token).ConfigureAwait(false);
            }
            finally
            {
                // Releasing in finally keeps a failed or cancelled write from leaving the lock
                // held for every later sender.
                writeLock.Release();
            }
        }

        public static async Task<TunnelFrame> ReadFrameAsync(Stream stream, CancellationToken token)
        {
            byte[] header = await ReadExactBytesAsync(stream, 21, token).ConfigureAwait(false);
            if (header == null)
                return null;

            int payloadLength = BitConverter.ToInt32(header, 0);
            if (payloadLength < 0 || payloadLength > MAX_FRAME_SIZE)
                throw new InvalidDataException("Invalid tunnel frame size: " + payloadLength);

            TunnelFrameType frameType = (TunnelFrameType)header[4];
            byte[] guidBytes = new byte[16];
            Buffer.BlockCopy(header, 5, guidBytes, 0, 16);
            Guid correlationId = new Guid(guidBytes);

            byte[] payload = payloadLength > 0
                ? await ReadExactBytesAsync(stream, payloadLength, token).ConfigureAwait(false)
                : new byte[0];

            // The payload read returns null when the stream ends partway through, so a truncated
            // frame is reported like a clean end of stream.
            if (payloadLength > 0 && payload == null)
                return null;

            return new TunnelFrame
            {
                FrameType = frameType,
                CorrelationId = correlationId,
                Payload = payload
            };
        }

        /// <summary>
        /// Loops until count bytes arrive and returns null on a zero-byte read, dropping any bytes
        /// already read. The token also completes a TaskCompletionSource, so WhenAny wakes even if
        /// the stream's ReadAsync ignores cancellation. The stream is then closed, leaving it
        /// unusable for everyone, and OperationCanceledException is thrown.
        /// </summary>
        private static async Task<byte[]> ReadExactBytesAsync(Stream stream, int count, CancellationToken token)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            var cancelTcs = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (token.Register(() => cancelTcs.TrySetCanceled(), useSynchronizationContext: false))
            {
                while (offset < count)
                {
                    var readTask = stream.ReadAsync(buffer, offset, count - offset, token);
                    var completed = await Task.WhenAny(readTask, cancelTcs.Task).ConfigureAwait(false);
                    if (completed == cancelTcs.Task)
                    {
                        try { stream.Close(); }
                        catch { }
                        // cancelTcs completes only when the token is cancelled, so this always
                        // throws here.
                        token.ThrowIfCancellationRequested();
                    }

                    int read = await readTask.ConfigureAwait(false);
                    if (read == 0) return null;
                    offset += read;
                }
            }
            return buffer;
        }
    }
}
