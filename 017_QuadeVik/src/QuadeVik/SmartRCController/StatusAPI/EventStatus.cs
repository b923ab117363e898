using System;
using System.Xml.Serialization;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderStatus2")]
    public class EventStatus
    {
        public Guid SourceId { get; set; }
        public Guid EventId { get; set; }
        public DateTime Time { get; set; }
    }
}
