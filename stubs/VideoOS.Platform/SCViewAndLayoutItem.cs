// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Xml.Linq;
using VideoOS.Platform.Client;

namespace VideoOS.Platform
{
    /// <summary>The Smart Client's item class for a view of the site.</summary>
    internal class SCViewAndLayoutItem : ViewAndLayoutItem
    {
        internal SCViewAndLayoutItem(FQID fqid, string name, XElement e) : base(fqid, name, e)
        {
        }
    }
}
