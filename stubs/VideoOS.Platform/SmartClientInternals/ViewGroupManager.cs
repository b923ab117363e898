// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Client;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>The client's view groups: every view in them, with its view items.</summary>
    internal class ViewGroupManager
    {
        public IList GetAllViews()
        {
            List<ClientView> views = new List<ClientView>();
            foreach (Item group in ClientControl.Instance.GetViewGroupItems())
                Add(group, views);
            return views;
        }

        private static void Add(Item item, List<ClientView> views)
        {
            if (item.FQID.Kind == Kind.View && item.FQID.FolderType == FolderType.No)
                views.Add(new ClientView(item));
            foreach (Item child in item.GetChildren())
                Add(child, views);
        }
    }
}
