namespace BellaLix.Plugin.Map.StatusApi {
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    // The data half of the wsdl output for RecorderStatusService2 (the service class is in
    // RecorderStatusService2.cs, the delegates and IOState in CurrentDeviceStatus.cs): the types
    // its methods return, with the members the status request reads.

    /// <remarks/>
    [XmlInclude(typeof(EventStatus))]
    [XmlInclude(typeof(ConfigurationChangedStatus))]
    [XmlInclude(typeof(DeviceStatusBase))]
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public abstract partial class StatusBase {
        public DateTime Time { get; set; }
        public long SequenceNo { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class EventStatus : StatusBase {
        public Guid EventId { get; set; }
        public Guid SourceId { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class ConfigurationChangedStatus : StatusBase {
    }

    /// <remarks/>
    [XmlInclude(typeof(CameraDeviceStatus))]
    [XmlInclude(typeof(InputDeviceStatus))]
    [XmlInclude(typeof(OutputDeviceStatus))]
    [XmlInclude(typeof(SpeakerDeviceStatus))]
    [XmlInclude(typeof(MicrophoneDeviceStatus))]
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public abstract partial class DeviceStatusBase : StatusBase {
        public Guid DeviceId { get; set; }
        public bool IsChange { get; set; }
        public bool Started { get; set; }
        public bool Enabled { get; set; }
        public bool Error { get; set; }
        public bool Licensed { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class CameraDeviceStatus : DeviceStatusBase {
        public bool Recording { get; set; }
        public bool Motion { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class InputDeviceStatus : DeviceStatusBase {
        public IOState State { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class OutputDeviceStatus : DeviceStatusBase {
        public IOState State { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class SpeakerDeviceStatus : DeviceStatusBase {
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class MicrophoneDeviceStatus : DeviceStatusBase {
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class Status {
        public EventStatus[] EventStatusArray { get; set; }
        public CameraDeviceStatus[] CameraDeviceStatusArray { get; set; }
        public InputDeviceStatus[] InputDeviceStatusArray { get; set; }
        public OutputDeviceStatus[] OutputDeviceStatusArray { get; set; }
        public SpeakerDeviceStatus[] SpeakerDeviceStatusArray { get; set; }
        public MicrophoneDeviceStatus[] MicrophoneDeviceStatusArray { get; set; }
        public ConfigurationChangedStatus ConfigurationChangedStatus { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class StorageStatus {
        public Guid StorageId { get; set; }
        public bool Available { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class AttachAndConnectionState {
        public bool Attached { get; set; }
        public bool Connected { get; set; }
    }

    /// <remarks/>
    [XmlInclude(typeof(VideoDeviceStatistics))]
    [XmlInclude(typeof(AudioDeviceStatistics))]
    [XmlInclude(typeof(MetadataDeviceStatistics))]
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public abstract partial class DeviceStatisticsBase {
        public Guid DeviceId { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public abstract partial class MediaStreamStatisticsBase {
        public int StreamId { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class VideoDeviceStatistics : DeviceStatisticsBase {
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class AudioDeviceStatistics : DeviceStatisticsBase {
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public partial class MetadataDeviceStatistics : DeviceStatisticsBase {
    }

    /// <summary>The completed-event data of the asynchronous calls: the call's result in Result.</summary>
    public class StatusCompletedEventArgs<T> : AsyncCompletedEventArgs {
        private object[] results;

        internal StatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public T Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((T)(this.results[0]));
            }
        }
    }

    public class GetVersionCompletedEventArgs : StatusCompletedEventArgs<int> {
        internal GetVersionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class StartStatusSessionCompletedEventArgs : StatusCompletedEventArgs<Guid> {
        internal StartStatusSessionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetStatusCompletedEventArgs : StatusCompletedEventArgs<Status> {
        internal GetStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCurrentDeviceStatusCompletedEventArgs : StatusCompletedEventArgs<Status> {
        internal GetCurrentDeviceStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCurrentHardwareStatusCompletedEventArgs : StatusCompletedEventArgs<Status> {
        internal GetCurrentHardwareStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetRecorderStatusCompletedEventArgs : StatusCompletedEventArgs<AttachAndConnectionState> {
        internal GetRecorderStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetRecordingStorageStatusCompletedEventArgs : StatusCompletedEventArgs<StorageStatus[]> {
        internal GetRecordingStorageStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetArchiveStorageStatusCompletedEventArgs : StatusCompletedEventArgs<StorageStatus[]> {
        internal GetArchiveStorageStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetVideoDeviceStatisticsCompletedEventArgs : StatusCompletedEventArgs<VideoDeviceStatistics[]> {
        internal GetVideoDeviceStatisticsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetAudioDeviceStatisticsCompletedEventArgs : StatusCompletedEventArgs<AudioDeviceStatistics[]> {
        internal GetAudioDeviceStatisticsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetMetadataDeviceStatisticsCompletedEventArgs : StatusCompletedEventArgs<MetadataDeviceStatistics[]> {
        internal GetMetadataDeviceStatisticsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
