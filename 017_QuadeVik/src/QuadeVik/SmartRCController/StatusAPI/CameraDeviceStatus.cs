using System;
using System.Xml.Serialization;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderStatus2")]
    public class CameraDeviceStatus
    {
        public Guid DeviceId { get; set; }
        public bool Enabled { get; set; }
        public bool Started { get; set; }
        public bool Motion { get; set; }
        public bool Recording { get; set; }
        public bool Error { get; set; }
        public bool ErrorNoConnection { get; set; }
        public bool ErrorNotLicensed { get; set; }
    }
}
