/*
 * Creates one RecorderStatusRequest per recording server, each given the poll interval, and turns
 * the platform status objects into typed events that map code subscribes to. One shared instance
 * holds these requests: startSystemStatusRequest closes and replaces them, and
 * closeSystemStatusRequest closes them. The internal fire methods build the argument types from
 * StatusEventHandler and raise the matching events, skipping any event that has no subscribers.
 * Both control methods act only when isCorporate is true and do nothing otherwise.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Client;
using BellaLix.Plugin.Map.StatusApi.StatusEventHandler;


namespace BellaLix.Plugin.Map.StatusApi
{
    public class SystemStatusRequest
    {
        /// <summary>
        /// Holds one entry per recording server; the list is created on the first corporate start
        /// and rebuilt on every later start.
        /// </summary>
        private List<RecorderStatusRequest> recorderStatusRequestList;
        /// <summary>
        /// Kept from the last corporate start; a non-corporate start leaves it unchanged.
        /// </summary>
        private int pollInterval;

        /// <summary>
        /// Shared instance, created on the first getInstance call and returned on every later call.
        /// </summary>
        private static SystemStatusRequest systemStatusRequest = null;

        //Public
        public static SystemStatusRequest getInstance()
        {
            if (systemStatusRequest == null)
            {
                systemStatusRequest = new SystemStatusRequest();
            }
            return systemStatusRequest;
        }

        //Private Constructor
        private SystemStatusRequest()
        {
            //Nothing needed
        }

        public void startSystemStatusRequest(int interval, bool isCorporate)
        {
            // Non-corporate setups take the empty else branch, so no requests are created and no
            // polled status is raised.
            if (isCorporate)
            {
                pollInterval = interval;

                // The list must exist before closeSystemStatusRequest runs below, because that
                // method iterates it without a null check.
                if (recorderStatusRequestList == null)
                {
                    recorderStatusRequestList = new List<RecorderStatusRequest>();
                }

                // Pullers from a previous start are closed before the list is cleared, so none is
                // dropped while still open.
                closeSystemStatusRequest(isCorporate);
                recorderStatusRequestList.Clear();

                // For example, with three recording servers and an interval of 5, three requests
                // are created, each given this instance, its server Item and 5, and each is
                // started at once. With no servers, the list stays empty.
                List<BellaLix.MIPPlugin.SmartControlRoom.TaggedItemOwn> corporateRecorderList =
                    BellaLix.MIPPlugin.SmartControlRoom.ControllerManagerExtension.Instance.GetAllRecordingServerItems();

                foreach (BellaLix.MIPPlugin.SmartControlRoom.TaggedItemOwn recorder in corporateRecorderList)
                {
                    RecorderStatusRequest recorderStatusRequest = new RecorderStatusRequest(this, recorder.Value, pollInterval);
                    recorderStatusRequestList.Add(recorderStatusRequest);
                    recorderStatusRequest.startStatusPuller();
                }
            }
            else
            {
            }

        }

        /// <summary>
        /// With isCorporate true, the list must already exist, so this must follow a corporate
        /// startSystemStatusRequest. The list is not cleared here.
        /// </summary>
        public void closeSystemStatusRequest(bool isCorporate)
        {
            if (isCorporate)
            {
                foreach (RecorderStatusRequest rrsm in recorderStatusRequestList)
                {
                    rrsm.closeStatusPuller();
                }
            }
            else
            {
                //Nothing
            }
        }


        /// <summary>
        /// Maps an output status to a boolean: IOState.Activated gives true and any other state
        /// gives false, raised on outputStatusChanged.
        /// </summary>
        internal void fireNewOutputEventStatus(OutputDeviceStatus eStat)
        {
            if (outputStatusChanged != null)
            {
                if (eStat.State == IOState.Activated)
                {
                    outputStatusChanged(this, new OutputStatusChangedEvent(eStat.DeviceId, true));
                }
                else
                {
                    outputStatusChanged(this, new OutputStatusChangedEvent(eStat.DeviceId, false));
                }
            }
        }

        /// <summary>
        /// Uses the same mapping for inputs, raised on inputStatusChanged but carried in
        /// OutputStatusChangedEvent, so handlers read the input id from OutputId.
        /// </summary>
        internal void fireNewInputEventStatus(InputDeviceStatus eStat)
        {
            if (inputStatusChanged != null)
            {
                if (eStat.State == IOState.Activated)
                {
                    inputStatusChanged(this, new OutputStatusChangedEvent(eStat.DeviceId, true));
                }
                else
                {
                    inputStatusChanged(this, new OutputStatusChangedEvent(eStat.DeviceId, false));
                }
            }
        }

        /// <summary>
        /// One camera status fans out into up to three events, all with the same DeviceId: error,
        /// recording and started, in that order. Each is raised only if it has subscribers.
        /// </summary>
        internal void fireNewCameraEventStatus(CameraDeviceStatus eStat)
        {
            if (errorStatusOnCameraChanged != null)
            {
                errorStatusOnCameraChanged(this, new
                    ErrorStatusOnCameraChangedEvent(eStat.DeviceId, eStat.Error));
            }
            if (recordingStatusOnCameraChanged != null)
            {
                recordingStatusOnCameraChanged(this, new
                    RecordingStatusOnCameraChangedEvent(eStat.DeviceId, eStat.Recording));
            }
            if (startedStatusOnCameraChanged != null)
            {
                startedStatusOnCameraChanged(this, new
                    StartedStatusOnCameraChangedEvent(eStat.DeviceId, eStat.Started));
            }
        }

        /// <summary>
        /// Picks at most one event by comparing the string form of the event id with the built-in
        /// event ids. For example, an EventStatus whose EventId matches MotionStarted raises
        /// motionOnCameraChanged with its SourceId and true. Ids matching none of the ten branches
        /// are ignored.
        /// </summary>
        internal void fireNewEventStatus(EventStatus eStat)
        {
            if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.OutputActivated.ToString()))
            {
                if (outputStatusChanged != null)
                {
                    outputStatusChanged(this, new OutputStatusChangedEvent(eStat.SourceId, true));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.OutputDeactivated.ToString()))
            {
                if (outputStatusChanged != null)
                {
                    outputStatusChanged(this, new OutputStatusChangedEvent(eStat.SourceId, false));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.InputActivated.ToString()))
            {
                if (inputStatusChanged != null)
                {
                    inputStatusChanged(this, new OutputStatusChangedEvent(eStat.SourceId, true));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.InputDeactivated.ToString()))
            {
                if (inputStatusChanged != null)
                {
                    inputStatusChanged(this, new OutputStatusChangedEvent(eStat.SourceId, false));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.PTZManualSessionStarted.ToString()))
            {
                if (ptzSessionOnCameraChanged != null)
                {
                    ptzSessionOnCameraChanged(this, new PTZSessionOnCameraChangedEvent(eStat.SourceId, true));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.PTZManualSessionStopped.ToString()))
            {
                if (ptzSessionOnCameraChanged != null)
                {
                    ptzSessionOnCameraChanged(this, new PTZSessionOnCameraChangedEvent(eStat.SourceId, false));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.LiveClientFeedRequested.ToString()))
            {
                if (liveRequestOnCameraChanged != null)
                {
                    liveRequestOnCameraChanged(this, new LiveRequestOnCameraChangedEvent(eStat.SourceId, true));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.LiveClientFeedTerminated.ToString()))
            {
                if (liveRequestOnCameraChanged != null)
                {
                    liveRequestOnCameraChanged(this, new LiveRequestOnCameraChangedEvent(eStat.SourceId, false));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.MotionStarted.ToString()))
            {
                if (motionOnCameraChanged != null)
                {
                    motionOnCameraChanged(this, new MotionStatusOnCameraChangedEvent(eStat.SourceId, true));
                }
            }
            else if (eStat.EventId.ToString().Equals(VideoOS.Common.Integration.Definition.BuiltInEventTypes.EventIDs.MotionStopped.ToString()))
            {
                if (motionOnCameraChanged != null)
                {
                    motionOnCameraChanged(this, new MotionStatusOnCameraChangedEvent(eStat.SourceId, false));
                }
            }

        }


        /// <summary>
        /// Configuration changes are accepted here but raise nothing.
        /// </summary>
        internal void fireNewConfigurationChangedEventStatus(ConfigurationChangedStatus eStat)
        {
        }


        internal void fireNewSpeakerDeviceEventStatus(SpeakerDeviceStatus eStat)
        {
            //Maybe later when more information is needed.
        }

        internal void fireNewMicrophoneEventStatus(MicrophoneDeviceStatus eStat)
        {
            //Maybe later when more information is needed.
        }

        /// <summary>
        /// The event always carries HasError true and the recorder Item that was passed in.
        /// </summary>
        internal void fireServerConnectionFailedEventStatus(Item recorder)
        {
            //Event "SYSTEMWEBCOMMOUNREACHABLE" is not reached due to server not beeing reachable
            if (recordingServerStatusChanged != null)
            {
                recordingServerStatusChanged(this, new
                 RecordingServerStatusChangedEvent(recorder, true));
            }
        }



        //EVENTS
        public event StatusEventHandler.RecordingServerStatusChangedHandler recordingServerStatusChanged;
        /// <summary>
        /// Handlers run synchronously on the thread that calls the fire methods. An exception from
        /// a handler reaches that caller and skips the handlers after it. Because the static
        /// instance lives on, subscribers stay referenced until they unsubscribe.
        /// </summary>
        public event StatusEventHandler.RecordingStatusOnCameraChangedHandler recordingStatusOnCameraChanged;
        public event StatusEventHandler.LiveRequestOnCameraChangedHandler liveRequestOnCameraChanged;
        public event StatusEventHandler.StartedStatusOnCameraChangedHandler startedStatusOnCameraChanged;
        public event StatusEventHandler.PTZSessionOnCameraChangedHandler ptzSessionOnCameraChanged;
        public event StatusEventHandler.ErrorStatusOnCameraChangedHandler errorStatusOnCameraChanged;
        public event StatusEventHandler.MotionStatusOnCameraChangedHandler motionOnCameraChanged;
        public event StatusEventHandler.OutputStatusChangedHandler outputStatusChanged;
        /// <summary>
        /// inputStatusChanged uses the output handler type and argument type.
        /// </summary>
        public event StatusEventHandler.OutputStatusChangedHandler inputStatusChanged;
    }
}
