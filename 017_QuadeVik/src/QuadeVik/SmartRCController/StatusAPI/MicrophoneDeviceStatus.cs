using System;
using System.Xml.Serialization;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderStatus2")]
    public class MicrophoneDeviceStatus
    {
        public Guid DeviceId { get; set; }
        public bool Started { get; set; }
        public bool Error { get; set; }
    }
}
