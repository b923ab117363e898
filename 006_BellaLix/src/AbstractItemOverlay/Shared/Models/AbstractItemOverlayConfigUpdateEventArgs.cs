/*
 * Event argument type adding no members beyond those of EventArgs.
 */
using System;
using VideoOS.Platform;

namespace BellaLix.AbstractItemOverlay.Shared.Models
{

    public class AbstractItemOverlayConfigUpdateEventArgs : EventArgs
    {

    }
}
