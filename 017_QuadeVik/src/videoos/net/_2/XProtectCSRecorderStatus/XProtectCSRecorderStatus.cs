#pragma warning disable 1591

namespace videoos.net._2.XProtectCSRecorderStatus {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfGuid", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", ItemName="guid")]
    public class ArrayOfGuid : System.Collections.Generic.List<System.Guid> {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="StatusBase", Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.EventStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.ConfigurationChangedStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.DeviceStatusBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.SpeakerDeviceStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.OutputDeviceStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.CameraDeviceStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.MicrophoneDeviceStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.InputDeviceStatus))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class StatusBase : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime TimeField;

        private long SequenceNoField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime Time {
            get {
                return this.TimeField;
            }
            set {
                this.TimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public long SequenceNo {
            get {
                return this.SequenceNoField;
            }
            set {
                this.SequenceNoField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="EventStatus", Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EventStatus : videoos.net._2.XProtectCSRecorderStatus.StatusBase {
        
        private System.Guid EventIdField;
        
        private System.Guid SourceIdField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid EventId {
            get {
                return this.EventIdField;
            }
            set {
                this.EventIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid SourceId {
            get {
                return this.SourceIdField;
            }
            set {
                this.SourceIdField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceStatusBase", Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.SpeakerDeviceStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.OutputDeviceStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.CameraDeviceStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.MicrophoneDeviceStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(videoos.net._2.XProtectCSRecorderStatus.InputDeviceStatus))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DeviceStatusBase : videoos.net._2.XProtectCSRecorderStatus.StatusBase {
        
        private System.Guid DeviceIdField;
        
        private bool IsChangeField;
        
        private bool StartedField;
        
        private bool EnabledField;

        private bool ErrorField;

        private bool LicensedField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid DeviceId {
            get {
                return this.DeviceIdField;
            }
            set {
                this.DeviceIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IsChange {
            get {
                return this.IsChangeField;
            }
            set {
                this.IsChangeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool Started {
            get {
                return this.StartedField;
            }
            set {
                this.StartedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public bool Error {
            get {
                return this.ErrorField;
            }
            set {
                this.ErrorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public bool Licensed {
            get {
                return this.LicensedField;
            }
            set {
                this.LicensedField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="OutputDeviceStatus", Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class OutputDeviceStatus : videoos.net._2.XProtectCSRecorderStatus.DeviceStatusBase {
        
        private videoos.net._2.XProtectCSRecorderStatus.IOState StateField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public videoos.net._2.XProtectCSRecorderStatus.IOState State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="CameraDeviceStatus", Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CameraDeviceStatus : videoos.net._2.XProtectCSRecorderStatus.DeviceStatusBase {
        
        private bool RecordingField;

        private bool MotionField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool Recording {
            get {
                return this.RecordingField;
            }
            set {
                this.RecordingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public bool Motion {
            get {
                return this.MotionField;
            }
            set {
                this.MotionField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="InputDeviceStatus", Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class InputDeviceStatus : videoos.net._2.XProtectCSRecorderStatus.DeviceStatusBase {
        
        private videoos.net._2.XProtectCSRecorderStatus.IOState StateField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public videoos.net._2.XProtectCSRecorderStatus.IOState State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }
    }
}

#pragma warning restore 1591
