/*
 * Registers a toolbar plugin with a fixed Id and creates a new DisplayControlToolbarPluginInstance
 * for each toolbar that asks for one.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Client
{
    public class DisplayControlWorkspacePluginInstance : WorkSpaceToolbarPlugin
    {
        private static readonly Guid PluginId = new Guid("AB5CA601-A40D-F828-BF75-65A998113A06");
               


        public DisplayControlWorkspacePluginInstance()
        {

        }


        public override Guid Id => PluginId;
        public override string Name => "DisplayControl";
        public override void Init()
        {            
            // Placement is limited to the built-in Live and Playback workspaces, and only in their
            // Normal state.
            WorkSpaceToolbarPlaceDefinition.WorkSpaceIds = new List<Guid> { ClientControl.LiveBuildInWorkSpaceId, ClientControl.PlaybackBuildInWorkSpaceId };
            WorkSpaceToolbarPlaceDefinition.WorkSpaceStates = new List<WorkSpaceState> { WorkSpaceState.Normal };            
        }

        public override void Close()
        {        
        }

        public override WorkSpaceToolbarPluginInstance GenerateWorkSpaceToolbarPluginInstance()
        {
            return new DisplayControlToolbarPluginInstance();
        }
    }
}
