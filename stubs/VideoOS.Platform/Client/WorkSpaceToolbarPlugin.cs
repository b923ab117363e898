// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Client
{
    public abstract class WorkSpaceToolbarPlugin
    {
        public abstract Guid Id { get; }
        public WorkSpaceToolbarPlaceDefinition WorkSpaceToolbarPlaceDefinition { get; } = new WorkSpaceToolbarPlaceDefinition();
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract WorkSpaceToolbarPluginInstance GenerateWorkSpaceToolbarPluginInstance();
    }
}
