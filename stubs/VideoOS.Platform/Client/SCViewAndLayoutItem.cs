// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Xml.Linq;

namespace VideoOS.Platform.Client
{
    /// <summary>The client's own class of the views in its view groups; plug-ins tell views by it.</summary>
    internal class SCViewAndLayoutItem : ViewAndLayoutItem
    {
        internal SCViewAndLayoutItem(FQID fqid, string name, XElement e) : base(fqid, name, e)
        {
        }
    }
}
