using System;
using System.Xml.Serialization;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderStatus2")]
    public class OutputDeviceStatus
    {
        public Guid DeviceId { get; set; }
        public IOState State { get; set; }
    }
}
