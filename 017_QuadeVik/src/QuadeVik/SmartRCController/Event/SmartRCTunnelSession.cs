/*
 * Runs one controller connection over a framed tunnel stream and lets callers send requests
 * through it and await the matching replies. RunSessionLoopAsync reads frames until the stream
 * ends, 45 seconds pass without a frame, or the session is cancelled. Every frame refreshes the
 * heartbeat; status frames update the instance, pings get a pong, and response frames complete the
 * waiter with the same correlation id. SendXmlCommandAsync and RequestScreenshotAsync register
 * such a waiter under a new Guid before writing, so replies only reach them while the loop runs.
 * When the loop ends it disposes the connection, cancels all waiters and detaches itself from the
 * instance if it is still the active session.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using SELRANO.BrateVik.Common.Tunnel;
using QuadeVik.SmartRCController.Logging;

namespace QuadeVik.SmartRCController.Event
{
    public class SmartRCTunnelSession : IDisposable
    {
        private readonly SmartRCControllerInstance _instance;
        private readonly TcpClient _tcpClient;
        private readonly Stream _stream;
        /// <summary>
        /// Passed into every WriteFrameAsync call in this class, both from the read loop's pong and
        /// from callers on other threads. Its count of 1 admits one holder at a time.
        /// </summary>
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Cancelled by Dispose. It ends the read loop and is the token passed to every frame read
        /// and write here.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        
        /// <summary>
        /// Waiters keyed by correlation id. The send methods add entries, the read loop completes
        /// and removes them, and the senders' finally blocks remove them again.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, TaskCompletionSource<TunnelFrame>> _pendingRequests = new ConcurrentDictionary<Guid, TaskCompletionSource<TunnelFrame>>();

        /// <summary>
        /// Refreshed on every frame received, not only on heartbeat frames. It starts at
        /// construction time.
        /// </summary>
        public DateTime LastHeartbeatUtc { get; private set; } = DateTime.UtcNow;

        /// <summary>
        /// False after Dispose, when the socket reports it is disconnected, or when no frame has
        /// arrived for 45 seconds. For example, 46 seconds after the last frame this is false even
        /// if the socket is still open.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return !_cts.IsCancellationRequested && _tcpClient != null && _tcpClient.Connected && (DateTime.UtcNow - LastHeartbeatUtc).TotalSeconds < 45;
            }
        }

        public SmartRCTunnelSession(SmartRCControllerInstance instance, TcpClient tcpClient, Stream stream)
        {
            _instance = instance;
            _tcpClient = tcpClient;
            _stream = stream;
        }

        public async Task RunSessionLoopAsync()
        {
            // Marks the instance connected as soon as the loop starts, before any frame arrives.
            _instance.ConnectionOK = true;
            try
            {
                while (!_cts.IsCancellationRequested)
                {
                    var readTask = SmartRCTunnelProtocol.ReadFrameAsync(_stream, _cts.Token);
                    // A fresh 45-second timer for each frame. If it finishes first, the loop
                    // breaks, and the still-pending read is ended when the Dispose in finally
                    // cancels the token and closes the stream.
                    var timeoutTask = Task.Delay(TimeSpan.FromSeconds(45), _cts.Token);

                    var completed = await Task.WhenAny(readTask, timeoutTask).ConfigureAwait(false);
                    if (completed == timeoutTask)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Tunnel heartbeat timeout (45s) for " + _instance.Name, false);
                        break;
                    }

                    var frame = await readTask.ConfigureAwait(false);
                    // A null frame ends the session.
                    if (frame == null) break;

                    LastHeartbeatUtc = DateTime.UtcNow;
                    // Sets the flag again if something else cleared it while this session kept
                    // receiving.
                    if (!_instance.ConnectionOK) _instance.ConnectionOK = true;

                    switch (frame.FrameType)
                    {
                        case TunnelFrameType.HeartbeatStatus:
                            // Received XML status over the tunnel!
                            string xmlStatus = frame.GetPayloadAsString();
                            if (!string.IsNullOrEmpty(xmlStatus))
                            {
                                try
                                {
                                    // A parse failure is logged and the session goes on.
                                    _instance.UpdateDisplayStatusFromXml(xmlStatus);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Logging.getLoggingInstance().printOut("Tunnel XML Parse Error in DisplayStatus: " + ex.Message, false);
                                }
                            }
                            break;

                        case TunnelFrameType.XmlCommandResponse:
                        case TunnelFrameType.ScreenshotResponse:
                        case TunnelFrameType.Pong:
                            // Because of TryRemove, a reply whose waiter already timed out or was
                            // never registered is dropped, and a duplicate reply completes
                            // nothing.
                            if (_pendingRequests.TryRemove(frame.CorrelationId, out var tcs))
                            {
                                tcs.TrySetResult(frame);
                            }
                            break;
                        case TunnelFrameType.Ping:
                            // The pong echoes the ping's correlation id. Frame types without a
                            // case here are ignored.
                            var pong = new TunnelFrame { FrameType = TunnelFrameType.Pong, CorrelationId = frame.CorrelationId };
                            await SmartRCTunnelProtocol.WriteFrameAsync(_stream, pong, _writeLock, _cts.Token).ConfigureAwait(false);
                            break;
                    }
                }
            }
            catch (OperationCanceledException) when (_cts.IsCancellationRequested)
            {
            }
            catch (Exception e)
            {
                // Any other failure, such as a stream error, is logged and ends the session.
                Logging.Logging.getLoggingInstance().printOut("Tunnel session ended for " + _instance.Name + ": " + e.Message, false);
            }
            finally
            {
                // Closes the connection before the waiters are released. Each cancelled waiter
                // sees a cancellation: SendXmlCommandAsync turns it into a failure response, and
                // RequestScreenshotAsync passes it on to its caller.
                Dispose();
                foreach (var kvp in _pendingRequests)
                {
                    kvp.Value.TrySetCanceled();
                }
                _pendingRequests.Clear();
                
                // Detaches only while this is still the instance's active session, so a newer
                // session that has already replaced it is left untouched.
                if (_instance.ActiveTunnelSession == this)
                {
                    _instance.ActiveTunnelSession = null;
                    _instance.ConnectionOK = false;
                }
            }
        }

        /// <summary>
        /// Sends a register response carrying the new id under a fresh correlation id that nothing
        /// waits on. A send failure is only logged.
        /// </summary>
        public async Task SendAssignedIdUpdateAsync(Guid newAssignedId)
        {
            try
            {
                string responseXml = $"<smartrcregisterresponse status=\"accepted\" assignedid=\"{newAssignedId}\" />";
                var frame = TunnelFrame.FromString(TunnelFrameType.RegisterResponse, Guid.NewGuid(), responseXml);
                await SmartRCTunnelProtocol.WriteFrameAsync(_stream, frame, _writeLock, _cts.Token).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logging.Logging.getLoggingInstance().printOut("Failed to push updated InstanceId over tunnel: " + e.Message, false);
            }
        }

        /// <summary>
        /// Returns the reply payload as text. On any failure (write error, no reply within
        /// timeoutMs, or session end) it returns a videowallcommand element whose response has
        /// success="False" and the escaped, single-line message, such as
        /// &lt;videowallcommand&gt;&lt;response success="False"&gt;Operation timed out waiting for
        /// SmartRC over tunnel.&lt;/response&gt;&lt;/videowallcommand&gt;. It never throws.
        /// </summary>
        public async Task<string> SendXmlCommandAsync(string commandXml, int timeoutMs = 10000)
        {
            Guid reqId = Guid.NewGuid();
            // Continuations run asynchronously, so the read loop's TrySetResult does not run the
            // caller's code inline on the reader.
            var tcs = new TaskCompletionSource<TunnelFrame>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Registered before the request is written, so a reply that arrives right after the
            // write still finds its waiter.
            _pendingRequests[reqId] = tcs;

            try
            {
                var frame = TunnelFrame.FromString(TunnelFrameType.XmlCommandRequest, reqId, commandXml);
                await SmartRCTunnelProtocol.WriteFrameAsync(_stream, frame, _writeLock, _cts.Token).ConfigureAwait(false);

                // The timeout starts only after the write completes, so time spent waiting for the
                // write lock or sending does not count toward it.
                using (var timeoutCts = new CancellationTokenSource(timeoutMs))
                using (timeoutCts.Token.Register(() => tcs.TrySetException(new TimeoutException("Operation timed out waiting for SmartRC over tunnel."))))
                {
                    var responseFrame = await tcs.Task.ConfigureAwait(false);
                    return responseFrame.GetPayloadAsString();
                }
            }
            catch (Exception ex)
            {
                string errorMsg = System.Security.SecurityElement.Escape(ex.Message.Replace("\r", "").Replace("\n", " ").Trim());
                return $"<videowallcommand><response success=\"False\">{errorMsg}</response></videowallcommand>";
            }
            finally
            {
                _pendingRequests.TryRemove(reqId, out _);
            }
        }

        /// <summary>
        /// Sends width, height, cursor flag and screen index joined by '|', such as 640|480|True|0,
        /// and returns the raw reply payload. Unlike SendXmlCommandAsync it lets failures escape:
        /// no reply within timeoutMs, or the session ending, surfaces as a cancellation exception,
        /// and write errors propagate as thrown.
        /// </summary>
        public async Task<byte[]> RequestScreenshotAsync(int width, int height, bool showCursor, int screenIndex, int timeoutMs = 5000)
        {
            Guid reqId = Guid.NewGuid();
            var tcs = new TaskCompletionSource<TunnelFrame>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pendingRequests[reqId] = tcs;

            try
            {
                var payload = $"{width}|{height}|{showCursor}|{screenIndex}";
                var frame = TunnelFrame.FromString(TunnelFrameType.ScreenshotRequest, reqId, payload);
                await SmartRCTunnelProtocol.WriteFrameAsync(_stream, frame, _writeLock, _cts.Token).ConfigureAwait(false);

                using (var timeoutCts = new CancellationTokenSource(timeoutMs))
                using (timeoutCts.Token.Register(() => tcs.TrySetCanceled()))
                {
                    var responseFrame = await tcs.Task.ConfigureAwait(false);
                    return responseFrame.Payload;
                }
            }
            finally
            {
                _pendingRequests.TryRemove(reqId, out _);
            }
        }

        /// <summary>
        /// Each step is guarded on its own so that one failure does not skip the rest. The read
        /// loop's finally also calls this, so it can run more than once.
        /// </summary>
        public void Dispose()
        {
            try { _cts.Cancel(); } catch { }
            try { _stream?.Close(); } catch { }
            try { _tcpClient?.Close(); } catch { }
        }
    }
}
