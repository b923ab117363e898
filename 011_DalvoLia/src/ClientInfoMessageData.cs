/*
 * Plain data carrier that ClientRequestReceiver fills with endpoint, host name and IPv4 addresses
 * before raising ClientInfoRequestedEvent.
 */
using System.Xml.Serialization;
using VideoOS.Platform;

namespace DalvoLia
{
    public class ClientInfoMessageData
    {
        public string UserName { get; set; }       
        public string Name { get; set; }
        public FQID Endpoint { get; set; }
        public string Address { get; set; }
        public string ProductInfoList { get; set; }
    }
}
