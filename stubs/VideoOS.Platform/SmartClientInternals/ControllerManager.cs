// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>The client's controllers, one set a process.</summary>
    internal class ControllerManager
    {
        internal static readonly ControllerManager Instance = new ControllerManager();

        internal ServerCommandController ServerCommandController { get; } = new ServerCommandController();
        internal MultiWindowController MultiWindowController { get; } = new MultiWindowController();
        internal ApplicationController ApplicationController { get; } = new ApplicationController();
    }
}
