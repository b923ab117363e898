// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
namespace VideoOS.EventServer.Communication.Map.Client
{
    public delegate void GetPlugInItemChangesEventHandler(int requestId, MapPlugInItems mapPluginItems);
}
