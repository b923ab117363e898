// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.ConfigurationItems
{
    public class UserFolder
    {
        public List<User> Users { get; } = new List<User>();
    }
}
