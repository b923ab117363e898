using System;
using System.Xml.Serialization;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderStatus2")]
    public class Status
    {
        public CameraDeviceStatus[] CameraDeviceStatusArray { get; set; }
        public MicrophoneDeviceStatus[] MicrophoneDeviceStatusArray { get; set; }
        public SpeakerDeviceStatus[] SpeakerDeviceStatusArray { get; set; }
        public InputDeviceStatus[] InputDeviceStatusArray { get; set; }
        public OutputDeviceStatus[] OutputDeviceStatusArray { get; set; }
        public EventStatus[] EventStatusArray { get; set; }
        public ConfigurationChangedStatus ConfigurationChangedStatus { get; set; }
    }
}
