using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using QuadeVik.SmartRCController.Event;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {

        private static partial class SmartRCScreenStreamBroadcaster
        {
            private class ViewerSubscription
            {
                public Guid Id = Guid.NewGuid();
                public DateTime LastActiveTime = DateTime.UtcNow;
                public int RequestedWidth;
                public int RequestedHeight;
                public int RequestedFps;
                public bool ShowCursor;
                public readonly BlockingCollection<byte[]> FrameQueue = new BlockingCollection<byte[]>(new ConcurrentQueue<byte[]>(), 2);
            }

            private class ScreenProducer
            {
                public string Key;
                public SmartRCControllerInstance Instance;
                public int ScreenIndex;
                public volatile int IsRunning;
                public readonly ConcurrentDictionary<Guid, ViewerSubscription> Viewers = new ConcurrentDictionary<Guid, ViewerSubscription>();
            }

            private static readonly ConcurrentDictionary<string, ScreenProducer> _producers = new ConcurrentDictionary<string, ScreenProducer>(StringComparer.OrdinalIgnoreCase);

            private static async Task RunCaptureLoopAsync(ScreenProducer producer)
            {
                try
                {
                    while (true)
                    {
                        // Hard-prune zombie viewers (those that haven't updated params in a while, e.g. closed windows)
                        var activeSubs = producer.Viewers.Values.ToList();
                        // A viewer counts as stale once its LastActiveTime is more than 6 seconds
                        // old; its queue is simply dropped, and nothing is completed or signalled
                        // here.
                        foreach (var s in activeSubs.Where(sub => (DateTime.UtcNow - sub.LastActiveTime).TotalSeconds > 6.0))
                        {
                            producer.Viewers.TryRemove(s.Id, out _);
                        }

                        activeSubs = producer.Viewers.Values.ToList();
                        // With no viewers the loop ends, and the finally block decides whether a
                        // late subscriber needs a fresh loop.
                        if (activeSubs.Count == 0)
                        {
                            break; // No viewers left, safely exit loop
                        }

                        // Aggregate requested viewing parameters
                        int maxWidth = Math.Min(activeSubs.Max(s => s.RequestedWidth), 1920);
                        int maxHeight = Math.Min(activeSubs.Max(s => s.RequestedHeight), 1080);
                        // The FPS is clamped to 1..15, so intervalMs is never a division by zero;
                        // 15 fps gives 1000/15 = 66 ms per frame, and 0 or a negative value gives
                        // 1 fps (1000 ms).
                        int maxFps = Math.Min(Math.Max(activeSubs.Max(s => s.RequestedFps), 1), 15);
                        // One viewer asking for the cursor turns it on for every viewer sharing
                        // this producer.
                        bool showCursor = activeSubs.Any(s => s.ShowCursor);

                        int intervalMs = 1000 / maxFps;
                        var sw = System.Diagnostics.Stopwatch.StartNew();

                        byte[] jpegBytes = null;
                        try
                        {
                            // Without an active tunnel no request is made, jpegBytes stays null,
                            // and the loop only waits before polling again.
                            if (producer.Instance.HasActiveTunnel)
                            {
                                // The 2500 is passed to the tunnel request together with the
                                // merged size, cursor and screen index.
                                jpegBytes = await producer.Instance.ActiveTunnelSession.RequestScreenshotAsync(
                                    maxWidth, maxHeight, showCursor, producer.ScreenIndex, 2500).ConfigureAwait(false);
                            }
                        }
                        catch
                        {
                            // Suppress capture errors to keep broadcaster loop alive during temporary tunnel delays
                        }

                        if (jpegBytes != null && jpegBytes.Length > 0)
                        {
                            // Every viewer receives the same array instance, so a consumer that
                            // changes the bytes changes them for all viewers.
                            foreach (var sub in activeSubs)
                            {
                                // Flush backpressure buffer to always provide most current frame
                                while (sub.FrameQueue.Count >= 2)
                                {
                                    sub.FrameQueue.TryTake(out _);
                                }
                                sub.FrameQueue.TryAdd(jpegBytes);
                            }
                        }

                        sw.Stop();
                        int sleepMs = intervalMs - (int)sw.ElapsedMilliseconds;
                        // The loop always waits at least 15 ms, even when the capture took longer
                        // than the frame interval, so it never spins without a pause.
                        if (sleepMs > 15)
                        {
                            await Task.Delay(sleepMs).ConfigureAwait(false);
                        }
                        else
                        {
                            await Task.Delay(15).ConfigureAwait(false);
                        }

                        // Explicitly clear local jpeg buffer reference to allow GC collection
                        jpegBytes = null;
                    }
                }
                finally
                {
                    // Clearing the flag before the viewer check lets a subscriber that saw
                    // IsRunning as 0 start its own loop; the CompareExchange below then makes sure
                    // only one of the two restarts capture.
                    Interlocked.Exchange(ref producer.IsRunning, 0);

                    // Race condition check: if a viewer subscribed while we were exiting, restart loop
                    if (!producer.Viewers.IsEmpty && Interlocked.CompareExchange(ref producer.IsRunning, 1, 0) == 0)
                    {
                        _ = Task.Run(() => RunCaptureLoopAsync(producer));
                    }
                }
            }
        }

        private async Task ListenerLoopAsync(CancellationToken token)
        {
            TcpListener listener = new TcpListener(IPAddress.Any, _port);
            listener.Start();
            Logging.Logging.getLoggingInstance().printOut($"REST API - Listening on port {_port}");
            try
            {
                while (!token.IsCancellationRequested)
                {
                    TcpClient client = null;
                    // A slot is taken before each accept, and every path below must give it back
                    // exactly once.
                    await _connectionLimiter.WaitAsync(token);
                    try
                    {
                        var acceptTask = listener.AcceptTcpClientAsync();
                        // AcceptTcpClientAsync takes no token here, so it races an infinite delay
                        // to notice cancellation.
                        var completedTask = await Task.WhenAny(acceptTask, Task.Delay(Timeout.Infinite, token));
                        if (completedTask != acceptTask)
                        {
                            _connectionLimiter.Release();
                            break;
                        }
                        client = await acceptTask;
                        // A 20-second send and receive timeout applies to the socket's blocking
                        // reads and writes.
                        client.NoDelay = true;
                        client.ReceiveTimeout = 20000;
                        client.SendTimeout = 20000;
                    }
                    catch (OperationCanceledException) when (token.IsCancellationRequested)
                    {
                        _connectionLimiter.Release();
                        break;
                    }
                    catch (Exception ex)
                    {
                        _connectionLimiter.Release();
                        try { client?.Close(); } catch { }
                        Logging.Logging.getLoggingInstance().printOut("REST API - Accept warning (ignored): " + ex.Message);
                        continue;
                    }
                    _ = Task.Run(async () =>
                    {
                        // The callback passed to HandleClientAsync can give the slot back early,
                        // so a long-lived stream does not hold a connection slot; this flag keeps
                        // the finally block from releasing the same slot a second time.
                        bool limiterReleasedEarlyForSse = false;
                        try
                        {
                            await HandleClientAsync(client, () =>
                            {
                                if (!limiterReleasedEarlyForSse)
                                {
                                    limiterReleasedEarlyForSse = true;
                                    _connectionLimiter.Release();
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            Logging.Logging.getLoggingInstance().printOut($"REST API - Unhandled client task error: {ex.Message}");
                        }
                        finally
                        {
                            if (!limiterReleasedEarlyForSse)
                            {
                                _connectionLimiter.Release();
                            }
                        }
                    });
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("REST API - Listener loop error: " + ex.Message, true);
            }
            finally
            {
                // Stopping the listener on the way out frees the port, and errors while stopping
                // are ignored.
                try { listener.Stop(); } catch { }
            }
        }
    }
}
