/*
 * Signature for callbacks that take the sender and an ExportProgressEvent.
 */
namespace BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.Export
{
    public delegate void ExportProgressEventHandler(object sender, ExportProgressEvent e);    
}
