using System;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    /// <summary>
    /// The special play tile: the live video or a playback loop of a camera, inserted by the
    /// controller for cameras asked for with playback. Its Id must stay stable because saved views
    /// refer to it.
    /// </summary>
    public class SpecialPlayViewItemPlugin : ViewItemPlugin
    {
        public override Guid Id
        {
            get { return SmartRCDefinition.SmartRCSpecialPlayViewItemId; }
        }

        public override System.Drawing.Image Icon
        {
            get { return SmartRCDefinition._treeNodeImage; }
        }

        public override string Name
        {
            get { return "Special Play View - RC"; }
        }

        public override ViewItemManager GenerateViewItemManager()
        {
            return new SpecialPlayViewItemManager();
        }

        public override void Init()
        {
        }

        public override void Close()
        {
        }
    }
}
