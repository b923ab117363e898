// Stands in for the host SDK (VideoOS.Common.Integration.Definition); written from the calls the plug-ins make.
using System;

namespace VideoOS.Common.Integration.Definition
{
    /// <summary>The ids of the recording server's built-in events.</summary>
    public static class BuiltInEventTypes
    {
        public static class EventIDs
        {
            public static readonly Guid MotionStarted = new Guid("6EB95DD6-7CCC-4BCE-99F8-AF0D0B582D77");
            public static readonly Guid MotionStopped = new Guid("6F55A7A7-D21C-4629-AC18-AF1975E395B2");
            public static readonly Guid InputActivated = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C101");
            public static readonly Guid InputDeactivated = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C102");
            public static readonly Guid InputChanged = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C103");
            public static readonly Guid OutputActivated = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C201");
            public static readonly Guid OutputDeactivated = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C202");
            public static readonly Guid OutputChanged = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C203");
            public static readonly Guid PTZManualSessionStarted = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C301");
            public static readonly Guid PTZManualSessionStopped = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C302");
            public static readonly Guid LiveClientFeedRequested = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C401");
            public static readonly Guid LiveClientFeedTerminated = new Guid("A5F5C4A6-4FBE-4D7B-9FE8-B8A8E3B7C402");
        }
    }
}
