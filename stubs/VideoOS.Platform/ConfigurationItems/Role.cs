// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.ConfigurationItems
{
    /// <summary>A role of the site; RoleType "Adminstrative" marks the administrators' role. Users holds the member users' SIDs.</summary>
    public class Role
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string RoleType { get; set; }
        public List<string> Users { get; } = new List<string>();
        public UserFolder UserFolder { get; } = new UserFolder();
    }
}
