/*
 * Polls one recorder's status web service on a timer and passes each result to the fire methods of
 * its SystemStatusRequest. startStatusPuller runs the callback at once; each callback stops the
 * timer, connects if needed, awaits one GetStatus call and re-arms the timer for _pollInterval ms,
 * so this timer's polls never overlap. Connecting opens a session, subscribes to a fixed set of
 * event types and to the cameras, outputs and inputs on this recorder, and pushes an initial
 * status. A failure marks the connection down and reports it, and the next tick reconnects.
 */
using QuadeVik.SmartRCController.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using VideoOS.Common.Integration.Definition;
using VideoOS.Platform;
using VideoOS.Platform.Login;

namespace QuadeVik.SmartRCController.StatusAPI
{
    internal class RecorderStatusRequest
    {
        /// <summary>
        /// Receives every parsed status and every connection failure for this recorder.
        /// </summary>
        private SystemStatusRequest _systemStatusRequest;
        /// <summary>
        /// One-shot timer; null before startStatusPuller and after closeStatusPuller.
        /// </summary>
        private Timer pullTimer;
        private TimerCallback timerCallbackDelegate;
        /// <summary>
        /// Returned by StartStatusSession and passed to the subscribe, GetStatus and
        /// StopStatusSession calls.
        /// </summary>
        private Guid sessionId = Guid.Empty;
        private RecorderStatusService2 client = null;
        /// <summary>
        /// Delay in milliseconds from the end of one poll to the start of the next.
        /// </summary>
        private int _pollInterval;
        /// <summary>
        /// Set true only after the session and both subscriptions succeed; a failed poll or
        /// stopStatusPuller sets it false, and the next tick then reconnects.
        /// </summary>
        private bool isConnected = false;
        private Item _recorder;

        public RecorderStatusRequest(SystemStatusRequest systemStatusRequest, Item recorder, int pollInterval)
        {
            _recorder = recorder;
            _pollInterval = pollInterval;
            _systemStatusRequest = systemStatusRequest;
        }

        /// <summary>
        /// Prefers the recorder's own cached login token, then the master site's token, and returns
        /// an empty string when neither has one.
        /// </summary>
        private String GetNativeToken(ServerId serverId)
        {
            LoginSettings recorderLs = LoginSettingsCache.GetLoginSettings(serverId);
            if (recorderLs != null && !string.IsNullOrEmpty(recorderLs.Token))
            {
                return recorderLs.Token;
            }

            LoginSettings masterLs = LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite.ServerId);
            return masterLs?.Token ?? string.Empty;
        }

        private void initRecorderStatusRequest()
        {
            // Disposes a client left over from a failed connection before a new one is built;
            // dispose errors are ignored.
            if (client != null && !isConnected)
            {
                try { client.Dispose(); }
                catch { }
                client = null;
            }

            try
            {
                // Builds the address by appending the fixed path directly to the recorder's
                // absolute URI.
                string serviceUrl = _recorder.FQID.ServerId.Uri.AbsoluteUri + "recorderstatusservice/recorderstatusservice2.asmx";
                client = new RecorderStatusService2(serviceUrl);
                // Each call on this client times out after 5000 ms.
                client.Timeout = 5000;

                String nativeToken = GetNativeToken(_recorder.FQID.ServerId);
                sessionId = client.StartStatusSession(nativeToken);

                // Subscribes to live-feed requests and terminations, motion, input, output and
                // manual PTZ session events.
                List<Guid> allEventsOfInterest = new List<Guid> {
                    BuiltInEventTypes.EventIDs.LiveClientFeedRequested,
                    BuiltInEventTypes.EventIDs.LiveClientFeedTerminated,
                    BuiltInEventTypes.EventIDs.MotionStarted,
                    BuiltInEventTypes.EventIDs.MotionStopped,
                    BuiltInEventTypes.EventIDs.InputActivated,
                    BuiltInEventTypes.EventIDs.InputChanged,
                    BuiltInEventTypes.EventIDs.InputDeactivated,
                    BuiltInEventTypes.EventIDs.OutputActivated,
                    BuiltInEventTypes.EventIDs.OutputChanged,
                    BuiltInEventTypes.EventIDs.OutputDeactivated,
                    BuiltInEventTypes.EventIDs.PTZManualSessionStarted,
                    BuiltInEventTypes.EventIDs.PTZManualSessionStopped
                };

                client.SubscribeEventStatus(nativeToken, sessionId, allEventsOfInterest.ToArray());

                List<Guid> allDevicesOfInterest = new List<Guid>();
                // Of the cameras, outputs and inputs known to SystemStatusRequest, only those on
                // this recorder are subscribed and queried.
                foreach (TaggedItemOwn camItem in SystemStatusRequest.GetCameraList())
                {
                    if (SystemStatusRequest.IsDeviceOnRecorder(camItem.Value, _recorder))
                        allDevicesOfInterest.Add(camItem.Value.FQID.ObjectId);
                }
                foreach (TaggedItemOwn outItem in SystemStatusRequest.GetOutputList())
                {
                    if (SystemStatusRequest.IsDeviceOnRecorder(outItem.Value, _recorder))
                        allDevicesOfInterest.Add(outItem.Value.FQID.ObjectId);
                }
                foreach (TaggedItemOwn inpItem in SystemStatusRequest.GetInputList())
                {
                    if (SystemStatusRequest.IsDeviceOnRecorder(inpItem.Value, _recorder))
                        allDevicesOfInterest.Add(inpItem.Value.FQID.ObjectId);
                }

                client.SubscribeDeviceStatus(nativeToken, sessionId, allDevicesOfInterest.ToArray());

                // If fetching the initial status fails, the error is only logged; the connection
                // still counts as up, so polling continues.
                try
                {
                    Status currentStatus = client.GetCurrentDeviceStatus(nativeToken, allDevicesOfInterest.ToArray());
                    ProcessStatusResponse(currentStatus);
                }
                catch (Exception ex)
                {
                    Logging.Logging.getLoggingInstance().printOut("Failed to fetch initial baseline status: " + ex.Message, false);
                }

                isConnected = true;
            }
            catch (Exception)
            {
                // Any failure while opening the session or subscribing drops the client and
                // reports the failure; isConnected stays false, so the next tick retries.
                isConnected = false;
                if (client != null)
                {
                    try { client.Dispose(); } catch { }
                    client = null;
                }
                _systemStatusRequest.fireServerConnectionFailedEventStatus(_recorder);
            }
        }

        /// <summary>
        /// A second call does nothing, because pullTimer is null after the first.
        /// </summary>
        public void closeStatusPuller()
        {
            if (pullTimer != null)
            {
                stopStatusPuller();
                pullTimer = null;
            }
        }

        /// <summary>
        /// The timer is disposed first so no new tick starts, then the session is stopped while
        /// isConnected is still true, which stopStatusSession checks.
        /// </summary>
        private void stopStatusPuller()
        {
            pullTimer.Dispose();
            stopStatusSession();
            isConnected = false;
        }

        /// <summary>
        /// Errors from stopping the session are ignored.
        /// </summary>
        private void stopStatusSession()
        {
            try
            {
                if (isConnected)
                {
                    client.StopStatusSession(GetNativeToken(_recorder.FQID.ServerId), sessionId);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A due time of 0 with an infinite period gives one immediate tick, and each tick re-arms
        /// the timer itself.
        /// </summary>
        public void startStatusPuller()
        {
            timerCallbackDelegate = new TimerCallback(TimeoutCallback);
            // Fire the first callback immediately, next calls rescheduled manually
            pullTimer = new Timer(timerCallbackDelegate, null, 0, Timeout.Infinite);
        }

        /// <summary>
        /// Each non-null part of the response goes to its own fire method, in this order: events,
        /// configuration change, speakers, outputs, cameras, microphones, inputs. Null arrays are
        /// skipped.
        /// </summary>
        private void ProcessStatusResponse(Status statusResponse)
        {
            if (statusResponse == null) return;

            if (statusResponse.EventStatusArray != null)
            {
                foreach (EventStatus eventStatus in statusResponse.EventStatusArray)
                {
                    _systemStatusRequest.fireNewEventStatus(eventStatus);
                }
            }

            if (statusResponse.ConfigurationChangedStatus != null)
            {
                _systemStatusRequest.fireNewConfigurationChangedEventStatus(statusResponse.ConfigurationChangedStatus);
            }

            if (statusResponse.SpeakerDeviceStatusArray != null)
            {
                foreach (SpeakerDeviceStatus status in statusResponse.SpeakerDeviceStatusArray)
                {
                    _systemStatusRequest.fireNewSpeakerDeviceEventStatus(status);
                }
            }

            if (statusResponse.OutputDeviceStatusArray != null)
            {
                foreach (OutputDeviceStatus status in statusResponse.OutputDeviceStatusArray)
                {
                    _systemStatusRequest.fireNewOutputEventStatus(status);
                }
            }

            if (statusResponse.CameraDeviceStatusArray != null)
            {
                foreach (CameraDeviceStatus status in statusResponse.CameraDeviceStatusArray)
                {
                    _systemStatusRequest.fireNewCameraEventStatus(status);
                }
            }

            if (statusResponse.MicrophoneDeviceStatusArray != null)
            {
                foreach (MicrophoneDeviceStatus status in statusResponse.MicrophoneDeviceStatusArray)
                {
                    _systemStatusRequest.fireNewMicrophoneEventStatus(status);
                }
            }

            if (statusResponse.InputDeviceStatusArray != null)
            {
                foreach (InputDeviceStatus status in statusResponse.InputDeviceStatusArray)
                {
                    _systemStatusRequest.fireNewInputEventStatus(status);
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread as async void, so every exception is caught inside the method.
        /// </summary>
        private async void TimeoutCallback(object state)
        {
            try
            {
                if (pullTimer != null)
                {
                    // Stops the timer while this tick runs, so no second tick starts during a slow
                    // GetStatus.
                    pullTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
            catch { }

            try
            {
                if (!isConnected)
                {
                    initRecorderStatusRequest();
                }

                if (isConnected && client != null)
                {
                    String nativeToken = GetNativeToken(_recorder.FQID.ServerId);
                    
                    // Wraps the Begin/End GetStatus pair in a Task so the callback awaits it
                    // without blocking its thread.
                    Status statusResponse = await Task.Factory.FromAsync(
                        client.BeginGetStatus(nativeToken, sessionId, 2000, null, null),
                        client.EndGetStatus
                    );
                    
                    ProcessStatusResponse(statusResponse);
                }
            }
            catch (Exception)
            {
                // A failed poll marks the connection down, so the next tick builds a new client
                // and session.
                isConnected = false;
                _systemStatusRequest.fireServerConnectionFailedEventStatus(_recorder);
            }
            finally
            {
                try
                {
                    // Re-arms only while not closed; if stopStatusPuller disposed the timer during
                    // this tick, the Change call throws and is caught below.
                    if (pullTimer != null)
                    {
                        pullTimer.Change(_pollInterval, Timeout.Infinite);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
