// Stands in for the host SDK (VideoOS.Common.Integration.Definition); written from the calls the plug-ins make.
using System;

namespace VideoOS.Common.Integration.Definition
{
    /// <summary>The ids of the recording server's built-in events.</summary>
    public static class BuiltInEventTypes
    {
        public static class EventIDs
        {
            public static readonly Guid MotionStarted = new Guid("0A000000-0000-4000-8000-000000002001");
            public static readonly Guid MotionStopped = new Guid("0A000000-0000-4000-8000-000000002002");
            public static readonly Guid InputActivated = new Guid("0A000000-0000-4000-8000-000000002003");
            public static readonly Guid InputDeactivated = new Guid("0A000000-0000-4000-8000-000000002004");
            public static readonly Guid InputChanged = new Guid("0A000000-0000-4000-8000-000000002005");
            public static readonly Guid OutputActivated = new Guid("0A000000-0000-4000-8000-000000002006");
            public static readonly Guid OutputDeactivated = new Guid("0A000000-0000-4000-8000-000000002007");
            public static readonly Guid OutputChanged = new Guid("0A000000-0000-4000-8000-000000002008");
            public static readonly Guid LiveClientFeedRequested = new Guid("0A000000-0000-4000-8000-000000002009");
            public static readonly Guid LiveClientFeedTerminated = new Guid("0A000000-0000-4000-8000-00000000200A");
            public static readonly Guid PTZManualSessionStarted = new Guid("0A000000-0000-4000-8000-00000000200B");
            public static readonly Guid PTZManualSessionStopped = new Guid("0A000000-0000-4000-8000-00000000200C");
        }
    }
}
