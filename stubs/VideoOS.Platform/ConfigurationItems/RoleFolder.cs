// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.ConfigurationItems
{
    public class RoleFolder
    {
        public List<Role> Roles { get; } = new List<Role>();
    }
}
