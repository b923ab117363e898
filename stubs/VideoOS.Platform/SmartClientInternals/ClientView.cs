// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System.Collections.Generic;
using System.Linq;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>A view of the client: its name and its view items (each with its display name).</summary>
    internal class ClientView
    {
        private readonly Item _view;

        internal ClientView(Item view)
        {
            _view = view;
        }

        public string DisplayName
        {
            get { return _view.Name; }
        }

        public List<ClientViewItem> ViewItems
        {
            get { return _view.GetChildren().Select(c => new ClientViewItem(c)).ToList(); }
        }
    }
}
