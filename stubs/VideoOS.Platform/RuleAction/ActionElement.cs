// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.ObjectModel;

namespace VideoOS.Platform.RuleAction
{
    /// <summary>What a rule action lets the user pick: the kinds of item and the text shown.</summary>
    public class ActionElement
    {
        public string DefaultText { get; set; }
        public Collection<Guid> ItemKinds { get; set; } = new Collection<Guid>();
    }
}
