// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
namespace VideoOS.Platform.SmartClientInternals
{
    internal class ClientConfiguration
    {
        internal ViewGroupManager ViewGroupManager { get; } = new ViewGroupManager();
    }
}
