// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.ConfigurationItems
{
    public class LayoutGroupFolder
    {
        public List<LayoutGroup> LayoutGroups { get; } = new List<LayoutGroup>();
    }
}
