/*
 * Polls one recorder's status web service and forwards each event and device status to a
 * SystemStatusRequest. The constructor opens the session on its own thread and subscribes to a
 * fixed set of event types and to the cameras, outputs and inputs from ControllerManagerExtension.
 * startStatusPuller arms a one-shot timer whose callback fetches status and re-arms the timer
 * after each run. While disconnected, the callback reconnects instead of polling, and any failure
 * reports a connection failure. closeStatusPuller stops the timer and the server session.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VideoOS.Platform;
using System.Runtime.CompilerServices;
using BellaLix.MIPPlugin.SmartControlRoom;
using Integration = VideoOS.Common.Integration;

namespace BellaLix.Plugin.Map.StatusApi
{
    class RecorderStatusRequest
    {
        /// <summary>
        /// Receives every status and connection-failure report from this poller.
        /// </summary>
        private SystemStatusRequest _systemStatusRequest = null;
        private Timer pullTimer = null;
        private TimerCallback timerCallbackDelegate = null;
        /// <summary>
        /// Milliseconds between the end of one timer run and the next.
        /// </summary>
        private int _pollInterval;
        /// <summary>
        /// Handle from StartStatusSession, sent with every later call for this session.
        /// </summary>
        private Guid sessionId = Guid.Empty;
        private RecorderStatusService2 client = null;
        private Item _recorder = null;
        /// <summary>
        /// True only after the session opens and both subscriptions succeed; the timer callback
        /// uses it to choose between polling and reconnecting.
        /// </summary>
        private bool isConnected = false;

        public RecorderStatusRequest(SystemStatusRequest systemStatusRequest, Item recorder, int pollInterval)
        {
            _recorder = recorder;
            _pollInterval = pollInterval;
            this._systemStatusRequest = systemStatusRequest;
            // Connecting runs off the caller's thread, so the constructor returns before the web
            // service calls finish.
            Thread initThread = new Thread(initRecorderStatusRequest);
            initThread.Start();
        }

        private void initRecorderStatusRequest()
        {
            // A client left from a failed session is dropped, and the reconnect happens on the
            // next tick. Example: with a 5000 ms interval, the tick after a failure clears the
            // client and the tick 5 s later opens a new session.
            if (client != null && !isConnected)
            {
                stopStatusSession();
                client = null;
            }
            else
            {
                try
                {
                    string serverHost = _recorder.FQID.ServerId.ServerHostname;
                    int serverPort = _recorder.FQID.ServerId.Serverport;

                    // The service path is appended to the server's absolute URI, which must end
                    // with a slash for the path to join correctly.
                    string url = _recorder.FQID.ServerId.Uri.AbsoluteUri.ToString() + @"recorderstatusservice/recorderstatusservice2.asmx";
                    client = new RecorderStatusService2(url);
                    // Each service call sends a fresh login token for this recorder's server,
                    // taken from ControllerManagerExtension.
                    sessionId = client.StartStatusSession(ControllerManagerExtension.Instance.GetLoginToken(_recorder.FQID.ServerId.Id));

                    // Twelve built-in event types: live feed requested or ended, motion, input and
                    // output changes, and PTZ manual sessions.
                    List<Guid> eventIds = new List<Guid>();
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.LiveClientFeedRequested);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.LiveClientFeedTerminated);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.MotionStarted);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.MotionStopped);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.InputActivated);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.InputChanged);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.InputDeactivated);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.OutputActivated);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.OutputChanged);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.OutputDeactivated);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.PTZManualSessionStarted);
                    eventIds.Add(Integration.Definition.BuiltInEventTypes.EventIDs.PTZManualSessionStopped);
                    client.SubscribeEventStatus(ControllerManagerExtension.Instance.GetLoginToken(_recorder.FQID.ServerId.Id), sessionId, eventIds.ToArray());

                    // Camera, output and input ids are gathered from ControllerManagerExtension
                    // lists and are not filtered by recorder here.
                    List<Guid> deviceIds = new List<Guid>();
                    foreach (TaggedItemOwn taggedItemOwn in ControllerManagerExtension.Instance.GetCameraList())
                    {
                        deviceIds.Add(taggedItemOwn.Value.FQID.ObjectId);
                    }
                    foreach (TaggedItemOwn taggedItemOwn in ControllerManagerExtension.Instance.GetOutputList())
                    {
                        deviceIds.Add(taggedItemOwn.Value.FQID.ObjectId);
                    }
                    foreach (TaggedItemOwn taggedItemOwn in ControllerManagerExtension.Instance.GetInputList())
                    {
                        deviceIds.Add(taggedItemOwn.Value.FQID.ObjectId);
                    }
                    client.SubscribeDeviceStatus(ControllerManagerExtension.Instance.GetLoginToken(_recorder.FQID.ServerId.Id), sessionId, deviceIds.ToArray());
                    // Set only after every call above succeeds, so a partial setup counts as
                    // disconnected.
                    isConnected = true;
                }
                catch (Exception exception)
                {
                    // Any failure, from building the URL to subscribing, leaves the poller
                    // disconnected and is reported; the timer retries later.
                    isConnected = false;
                    _systemStatusRequest.fireServerConnectionFailedEventStatus(_recorder);
                }
            }
        }

        /// <summary>
        /// Does nothing if polling never started or was already closed, because pullTimer is
        /// cleared afterwards.
        /// </summary>
        public void closeStatusPuller()
        {
            if (pullTimer != null)
            {
                this.stopStatusPuller();
                this.pullTimer = null;
            }
        }

        private void stopStatusPuller()
        {
            // The timer is disposed first so that no further poll is scheduled while the session
            // closes.
            pullTimer.Dispose();
            this.stopStatusSession();
            isConnected = false;
        }

        /// <summary>
        /// Errors while stopping are swallowed so that closing always completes.
        /// </summary>
        private void stopStatusSession()
        {
            try
            {
                if (isConnected)
                {
                    client.StopStatusSession(ControllerManagerExtension.Instance.GetLoginToken(_recorder.FQID.ServerId.Id), sessionId);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Must be called after construction to begin polling; the period of 0 makes the timer fire
        /// once, after _pollInterval ms.
        /// </summary>
        public void startStatusPuller()
        {
            timerCallbackDelegate = new TimerCallback(TimeoutCallback);
            pullTimer = new Timer(timerCallbackDelegate, null, _pollInterval, 0);
        }

        /// <summary>
        /// Both this attribute and lock(this) lock on this instance, so timer callbacks of one
        /// poller never overlap.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void TimeoutCallback(Object state)
        {
            try
            {
                lock(this)
                {
                    if (!isConnected) 
                    {
                        this.initRecorderStatusRequest();
                        return;
                    }

                    Status status = client.GetStatus(ControllerManagerExtension.Instance.GetLoginToken(_recorder.FQID.ServerId.Id), sessionId, 2000);

                    // Statuses are forwarded in a fixed order: events, configuration change, then
                    // speaker, output, camera, microphone and input devices.
                    foreach (EventStatus eventStatus in status.EventStatusArray)
                    {
                        _systemStatusRequest.fireNewEventStatus(eventStatus);
                    }

                    // A configuration change is forwarded only when the service reports one.
                    if (status.ConfigurationChangedStatus != null)
                    {
                        _systemStatusRequest.fireNewConfigurationChangedEventStatus(status.ConfigurationChangedStatus);
                    }

                    foreach (SpeakerDeviceStatus speakerDeviceStatus in status.SpeakerDeviceStatusArray)
                    {
                        _systemStatusRequest.fireNewSpeakerDeviceEventStatus(speakerDeviceStatus);
                    }

                    foreach (OutputDeviceStatus outputDeviceStatus in status.OutputDeviceStatusArray)
                    {
                        _systemStatusRequest.fireNewOutputEventStatus(outputDeviceStatus);
                    }

                    foreach (CameraDeviceStatus cameraDeviceStatus in status.CameraDeviceStatusArray)
                    {
                        _systemStatusRequest.fireNewCameraEventStatus(cameraDeviceStatus);
                    }

                    foreach (MicrophoneDeviceStatus microphoneDeviceStatus in status.MicrophoneDeviceStatusArray)
                    {
                        _systemStatusRequest.fireNewMicrophoneEventStatus(microphoneDeviceStatus);
                    }

                    foreach (InputDeviceStatus inputDeviceStatus in status.InputDeviceStatusArray)
                    {
                        _systemStatusRequest.fireNewInputEventStatus(inputDeviceStatus);
                    }

                }
            }
            catch (Exception exception)
            {
                // Any failure, including an exception thrown by a fire method, marks the session
                // disconnected so that the next tick reconnects.
                isConnected = false;
                _systemStatusRequest.fireServerConnectionFailedEventStatus(_recorder);
            }
            finally 
            {
                try
                {
                    // The timer is re-armed after every run, success or failure, so the next poll
                    // starts _pollInterval ms after this one ends. A null pullTimer means
                    // closeStatusPuller ran, and polling stops.
                    if (pullTimer != null)
                    {
                        pullTimer.Change(_pollInterval, 0);
                    }
                }
                catch (Exception exception)
                {
                    // Change on a timer already disposed by closeStatusPuller throws; the
                    // exception is only written to the console.
                    Console.WriteLine(exception.Message);
                }
            }
        }
    }
}
