// Stands in for the host SDK (VideoOS.Platform.SDK.Proxy.RecorderServices); written from the calls the plug-ins make.
using System;
using System.Xml.Serialization;

namespace VideoOS.Platform.SDK.Proxy.RecorderServices
{
    [Serializable]
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class JPEGData
    {
        public DateTime Time { get; set; }
        public byte[] Data { get; set; }
    }
}
