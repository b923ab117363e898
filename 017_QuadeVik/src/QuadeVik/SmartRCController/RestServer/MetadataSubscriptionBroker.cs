/*
 * Matches cameras that frontend clients want, live or in playback, with the cameras that providers
 * report they can serve, and wakes long-polling providers when the wanted set changes. A frontend
 * update goes through RecalculateUnionAndSignalProviders into RebuildStateAndSignalIfNeeded, which
 * builds live and playback camera sets and a state signature. When that signature changes, it
 * increments the version and completes the pending TaskCompletionSource, replacing it with a new
 * one. Providers call HandleProviderSyncAsync with the last version they saw and wait only while
 * it is still current. They then get their matching live cameras and playback directives. Stale
 * entries are pruned lazily on reads and syncs, not by a timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeVik.SmartRCController.RestServer
{
    /// <summary>
    /// Long-polling multiplexer that correlates all open frontend client web sessions
    /// with the union of requested metadata cameras. Notifies waiting provider threads
    /// via an async TaskCompletionSource when the subscription state changes.
    /// </summary>
    public static class MetadataSubscriptionBroker
    {
        /// <summary>
        /// Rebuilt as a new instance on each sync, so a provider's camera list is replaced, never
        /// merged, and LastSeenUtc drives the 60-second prune.
        /// </summary>
        private class ProviderNodeInfo
        {
            public string ProviderId { get; set; }
            public DateTime LastSeenUtc { get; set; }
            public HashSet<string> AvailableCameraIds { get; set; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The shown code sets these fields only when building a new instance, which
        /// UpdateFrontendSubscription stores over the old one, so readers see either the old or the
        /// new record.
        /// </summary>
        private class ClientViewportSubscription
        {
            public string ClientId { get; set; }
            public HashSet<string> RequestedCameraIds { get; set; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// When the caller passes no search list, this is the same set instance as
            /// RequestedCameraIds.
            /// </summary>
            public HashSet<string> SearchCameraIds { get; set; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public List<string> AllowedClasses { get; set; } = new List<string>();
            public List<string> AllowedColors { get; set; } = new List<string>();
            public bool IsPlayback { get; set; }
            public string PlaybackAction { get; set; } = "play";
            public double PlaybackSpeed { get; set; } = 1.0;
            public string SeekTimeUtc { get; set; }
            /// <summary>
            /// Part of the state signature, so resending the same playback command with a new
            /// sequence number still counts as a change and wakes providers.
            /// </summary>
            public long CommandSeq { get; set; } = 0L;
            public int TimelineSpanMinutes { get; set; } = 120; // Default 2 hours
            public DateTime LastSeenUtc { get; set; }
        }

        private static readonly ConcurrentDictionary<string, ProviderNodeInfo> _providers =
            new ConcurrentDictionary<string, ProviderNodeInfo>();

        private static readonly ConcurrentDictionary<string, ClientViewportSubscription> _frontendClients =
            new ConcurrentDictionary<string, ClientViewportSubscription>();

        /// <summary>
        /// Guards the version check and the swap of _changeSignal together, so a provider cannot
        /// see an old version and then pick up a signal that has already been replaced.
        /// </summary>
        private static readonly object _signalLock = new object();
        /// <summary>
        /// Asynchronous continuations keep woken providers from running inline on the updating
        /// thread while it holds _signalLock.
        /// </summary>
        private static TaskCompletionSource<bool> _changeSignal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// A provider passing any other value, such as 0 on its first call, gets an immediate reply
        /// instead of waiting.
        /// </summary>
        private static long _subscriptionVersion = 1L;
        
        /// <summary>
        /// Replaced by reference on each rebuild, never mutated, so readers get a complete set
        /// through the volatile field without locking.
        /// </summary>
        private static volatile HashSet<string> _activeSubscribedCameraIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static volatile HashSet<string> _activePlaybackCameraIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase); // Cameras in playback mode
        private static string _lastStateSignature = "";

        /// <summary>
        /// Returns true if any active provider reports at least one available camera.
        /// </summary>
        public static bool IsMetadataModeOn
        {
            get
            {
                // Pruning here can remove stale clients and bump the version as a side effect of a
                // read.
                CleanupStaleEntries();
                return _providers.Values.Any(p => p.AvailableCameraIds.Count > 0);
            }
        }

        /// <summary>
        /// Gets the union list of all cameras reported as available by active providers.
        /// </summary>
        public static List<string> GetAllAvailableCameraIds()
        {
            CleanupStaleEntries();
            return _providers.Values
                .SelectMany(p => p.AvailableCameraIds)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Checks if a specific camera is currently subscribed by ANY frontend client.
        /// </summary>
        public static bool IsCameraCurrentlySubscribed(string cameraId)
        {
            // A camera counts as subscribed whether it is being watched live or played back.
            if (string.IsNullOrEmpty(cameraId)) return false;
            // Read directly from volatile field - zero allocation, zero LINQ, non-blocking
            return _activeSubscribedCameraIds.Contains(cameraId) || _activePlaybackCameraIds.Contains(cameraId);
        }

        /// <summary>
        /// Called by a provider thread on each sync.
        /// Registers its online status and waits for a subscription change or timeout (long polling).
        /// </summary>
        public static async Task<(long version, List<string> subscribedIds, List<PlaybackSessionDirective> playbackSessions)> HandleProviderSyncAsync(string providerId, IEnumerable<string> availableCameras, long knownVersion, int waitTimeoutMs)
        {
            // A blank id gets a fresh random key, so that provider registers as a new entry on
            // each call, and earlier ones remain until the 60-second prune.
            if (string.IsNullOrWhiteSpace(providerId)) providerId = Guid.NewGuid().ToString("N");

            // Trimmed and lowercased like client ids, so " Cam1 " and "cam1" match.
            var availSet = new HashSet<string>(
                (availableCameras ?? Enumerable.Empty<string>()).Where(id => !string.IsNullOrWhiteSpace(id)).Select(id => id.Trim().ToLowerInvariant()),
                StringComparer.OrdinalIgnoreCase);

            // Register or update this provider thread
            _providers[providerId] = new ProviderNodeInfo
            {
                ProviderId = providerId,
                AvailableCameraIds = availSet,
                LastSeenUtc = DateTime.UtcNow
            };

            // Runs after registering, so the provider refreshing itself is never pruned.
            CleanupStaleEntries();

            Task waitTask = null;
            lock (_signalLock)
            {
                // If the version moved since knownVersion, the provider has missed a change and
                // returns at once with the current state.
                if (knownVersion == _subscriptionVersion)
                {
                    waitTask = _changeSignal.Task;
                }
            }

            if (waitTask != null && waitTimeoutMs > 0)
            {
                // Clamps the wait to 1 to 20 seconds, so 500 ms becomes 1000 and 60000 becomes
                // 20000. A timeout of zero or less skips waiting.
                int timeoutToUse = Math.Min(20000, Math.Max(1000, waitTimeoutMs));
                // A signal and a timeout lead to the same reply; the delay task is not cancelled
                // when the signal wins.
                await Task.WhenAny(waitTask, Task.Delay(timeoutToUse));
            }

            // Return this provider's available cameras that are in the live subscription set
            var currentActiveLive = _activeSubscribedCameraIds;
            // Live cameras for this provider are the intersection of what it serves with the
            // current live union.
            var sub = availSet
                .Where(camId => currentActiveLive.Contains(camId))
                .ToList();

            // Compile active playback directives targeted to this provider thread
            var playbackSessions = new List<PlaybackSessionDirective>();
            // Reads the client records directly rather than the playback set, because directives
            // need each client's action, speed and seek time.
            foreach (var client in _frontendClients.Values)
            {
                if (client.IsPlayback && client.RequestedCameraIds.Count > 0)
                {
                    // A client whose cameras span several providers gets a separate directive on
                    // each, holding only that provider's cameras.
                    var pbMatchedCams = client.RequestedCameraIds.Where(camId => availSet.Contains(camId)).ToList();
                    if (pbMatchedCams.Count > 0)
                    {
                        playbackSessions.Add(new PlaybackSessionDirective
                        {
                            ClientId = client.ClientId,
                            CameraIds = pbMatchedCams,
                            SearchCameraIds = client.SearchCameraIds.Where(camId => availSet.Contains(camId)).ToList(),
                            AllowedClasses = client.AllowedClasses,
                            AllowedColors = client.AllowedColors,
                            Action = client.PlaybackAction,
                            Speed = client.PlaybackSpeed,
                            SeekTimeUtc = client.SeekTimeUtc,
                            TimelineSpanMinutes = client.TimelineSpanMinutes,
                            CommandSeq = client.CommandSeq
                        });
                    }
                }
            }

            // Read after the wait, so a provider woken by a change gets the new version and passes
            // it back as knownVersion next time.
            long currentVersion = Interlocked.Read(ref _subscriptionVersion);

            return (currentVersion, sub, playbackSessions);
        }

        /// <summary>
        /// Computes the union of all browser client viewports.
        /// </summary>
        private static void RecalculateUnionAndSignalProviders()
        {
            // Cleanup may already rebuild. The second rebuild then finds an unchanged signature
            // and does nothing.
            CleanupStaleEntries();
            RebuildStateAndSignalIfNeeded();
        }

        /// <summary>
        /// Registers or updates a frontend browser instance dynamic camera grid selection.
        /// Wakes waiting provider threads if the subscription state changed.
        /// </summary>
        public static void UpdateFrontendSubscription(string clientId, IEnumerable<string> cameraIds, bool isPlayback = false, string playbackAction = "play", double playbackSpeed = 1.0, string seekTimeUtc = null, long commandSeq = 0L, IEnumerable<string> searchCameraIds = null, IEnumerable<string> allowedClasses = null, IEnumerable<string> allowedColors = null, int timelineSpanMinutes = 120)
        {
            // Without an id, there is no key to store the request under, so it is ignored.
            if (string.IsNullOrWhiteSpace(clientId)) return;

            var set = new HashSet<string>(
                (cameraIds ?? Enumerable.Empty<string>()).Where(id => !string.IsNullOrWhiteSpace(id)).Select(id => id.Trim().ToLowerInvariant()),
                StringComparer.OrdinalIgnoreCase);

            var searchSet = searchCameraIds == null 
                ? set 
                : new HashSet<string>(
                    searchCameraIds.Where(id => !string.IsNullOrWhiteSpace(id)).Select(id => id.Trim().ToLowerInvariant()),
                    StringComparer.OrdinalIgnoreCase);

            var allowedCls = new List<string>((allowedClasses ?? Enumerable.Empty<string>()).Where(c => !string.IsNullOrWhiteSpace(c)).Select(c => c.Trim().ToLowerInvariant()));
            var allowedCols = new List<string>((allowedColors ?? Enumerable.Empty<string>()).Where(c => !string.IsNullOrWhiteSpace(c)).Select(c => c.Trim().ToLowerInvariant()));

            // Clamps to 30 through 1440 minutes, so 10 becomes 30 and 2000 becomes 1440.
            int safeTimelineSpan = Math.Max(30, Math.Min(1440, timelineSpanMinutes));

            // Storing a record also refreshes LastSeenUtc, so a client must call again within 35
            // seconds to stay subscribed.
            _frontendClients[clientId] = new ClientViewportSubscription
            {
                ClientId = clientId,
                RequestedCameraIds = set,
                SearchCameraIds = searchSet,
                AllowedClasses = allowedCls,
                AllowedColors = allowedCols,
                IsPlayback = isPlayback && set.Count > 0,
                PlaybackAction = string.IsNullOrWhiteSpace(playbackAction) ? "play" : playbackAction.Trim().ToLowerInvariant(),
                PlaybackSpeed = Math.Abs(playbackSpeed) < 0.1 ? 1.0 : Math.Max(-16.0, Math.Min(16.0, playbackSpeed)),
                SeekTimeUtc = seekTimeUtc,
                CommandSeq = commandSeq,
                TimelineSpanMinutes = safeTimelineSpan,
                LastSeenUtc = DateTime.UtcNow
            };

            RecalculateUnionAndSignalProviders();
        }

        /// <summary>
        /// Recomputes the union from all clients and, only if the resulting signature differs from
        /// the last one, publishes the new sets, bumps the version and wakes waiting providers.
        /// </summary>
        private static void RebuildStateAndSignalIfNeeded()
        {
            // 1. Aggregate live camera subscriptions
            var newSubscribedIds = new HashSet<string>(
                _frontendClients.Values.Where(c => !c.IsPlayback).SelectMany(c => c.RequestedCameraIds),
                StringComparer.OrdinalIgnoreCase);

            // 2. Aggregate playback camera subscriptions
            var newPlaybackIds = new HashSet<string>(
                _frontendClients.Values.Where(c => c.IsPlayback).SelectMany(c => c.RequestedCameraIds),
                StringComparer.OrdinalIgnoreCase);

            // 3. Compile state signature (live cameras plus playback sessions with action, speed, seek, commandSeq, classes, cameras, timeline span)
            var livePart = string.Join(",", newSubscribedIds.OrderBy(x => x));
            // Clients are ordered by ClientId and each id list is sorted, so the same state always
            // gives the same string regardless of dictionary or set order.
            var playbackPart = string.Join("|", _frontendClients.Values
                .Where(c => c.IsPlayback && c.RequestedCameraIds.Count > 0)
                .OrderBy(c => c.ClientId)
                .Select(c => $"{c.ClientId}:{c.CommandSeq}:{c.PlaybackAction}:{c.PlaybackSpeed}:{c.SeekTimeUtc}:{string.Join(",", c.AllowedClasses.OrderBy(x => x))}:{string.Join(",", c.SearchCameraIds.OrderBy(x => x))}:{string.Join(",", c.RequestedCameraIds.OrderBy(x => x))}:{c.TimelineSpanMinutes}"));

            // Live and playback parts are joined, so a change in either one alone still changes
            // the signature.
            var newSignature = livePart + "###" + playbackPart;

            lock (_signalLock)
            {
                // Comparing under the lock stops two concurrent rebuilds of the same state from
                // both bumping the version.
                if (newSignature != _lastStateSignature)
                {
                    _lastStateSignature = newSignature;
                    _activeSubscribedCameraIds = newSubscribedIds;
                    _activePlaybackCameraIds = newPlaybackIds;
                    // The version is incremented inside the lock, so a provider checking its known
                    // version always sees it move together with the new signal.
                    Interlocked.Increment(ref _subscriptionVersion);
                    
                    // The new signal is installed before the old one completes, so a provider that
                    // wakes and polls again waits on the fresh task.
                    var oldSignal = _changeSignal;
                    _changeSignal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    
                    oldSignal.TrySetResult(true);
                }
            }
        }

        /// <summary>
        /// Removes providers not seen for over 60 seconds and clients not seen for over 35 seconds
        /// (e.g. tab closed without disconnecting).
        /// </summary>
        private static void CleanupStaleEntries()
        {
            var now = DateTime.UtcNow;
            bool changed = false;

            // A ConcurrentDictionary can be changed while it is enumerated. Removing a provider
            // does not trigger a rebuild, because the subscription sets come only from clients.
            foreach (var kvp in _providers)
            {
                if ((now - kvp.Value.LastSeenUtc).TotalSeconds > 60)
                {
                    _providers.TryRemove(kvp.Key, out _);
                }
            }

            foreach (var kvp in _frontendClients)
            {
                if ((now - kvp.Value.LastSeenUtc).TotalSeconds > 35)
                {
                    // Only the thread whose TryRemove succeeds flags a change, so concurrent
                    // cleanups do not both count the same removal.
                    if (_frontendClients.TryRemove(kvp.Key, out _))
                    {
                        changed = true;
                    }
                }
            }

            // Removing a client can shrink the union, so the rebuild lets providers stop serving
            // cameras nobody watches.
            if (changed)
            {
                RebuildStateAndSignalIfNeeded();
            }
        }
    }
}
