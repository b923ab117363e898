// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.ObjectModel;
using VideoOS.Platform.Data;

namespace VideoOS.Platform.RuleAction
{
    /// <summary>
    /// The rule actions a plug-in offers. The Event Server calls ExecuteAction for an action with one
    /// item list and ExecuteAction2 for one with two (ActionItemKind2).
    /// </summary>
    public abstract class ActionManager
    {
        public abstract Collection<ActionDefinition> GetActionDefinitions();

        public abstract void ExecuteAction(Guid actionId, Collection<FQID> actionItems, BaseEvent sourceEvent);

        public virtual void ExecuteAction2(Guid actionId, Collection<FQID> actionItems, Collection<FQID> actionItems2, BaseEvent sourceEvent)
        {
        }
    }
}
