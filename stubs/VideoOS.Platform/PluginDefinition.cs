// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

namespace VideoOS.Platform
{
    /// <summary>What a plug-in hands the host; the host creates it, calls Init, reads the lists and calls Close.</summary>
    public abstract class PluginDefinition
    {
        public abstract void Init();
        public abstract void Close();
        public abstract Guid Id { get; }
        public abstract string Name { get; }

        public virtual Guid SharedNodeId { get { return Guid.Empty; } }
        public virtual string Manufacturer { get { return ""; } }
        public virtual string VersionString { get { return ""; } }
        public virtual Image Icon { get { return null; } }
        public virtual List<string> PluginDefinedMessageIds { get { return null; } }
        public virtual List<SecurityAction> SecurityActions { get { return null; } set { } }
        public virtual List<ItemNode> ItemNodes { get { return null; } }
        public virtual System.Windows.Forms.UserControl GenerateUserControl() { return null; }
        public virtual bool UserControlFillEntirePanel { get { return false; } }
        public virtual List<BackgroundPlugin> BackgroundPlugins { get { return null; } }
        public virtual List<ViewItemPlugin> ViewItemPlugins { get { return null; } }
        public virtual List<OptionsDialogPlugin> OptionsDialogPlugins { get { return null; } }
        public virtual Collection<SettingsPanelPlugin> SettingsPanelPlugins { get { return null; } }
        public virtual List<SidePanelPlugin> SidePanelPlugins { get { return null; } }
        public virtual List<WorkSpaceToolbarPlugin> WorkSpaceToolbarPlugins { get { return null; } }
        public virtual VideoOS.Platform.RuleAction.ActionManager ActionManager { get { return null; } }
        public AdminPlacementHint AdminPlacementHint { get; set; }
    }
}
