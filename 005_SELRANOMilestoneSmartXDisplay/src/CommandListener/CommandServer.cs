namespace SELRANO.Milestone.SmartXDisplay.CommandListener
{
    /// <summary>
    /// Receives the videowallcommand requests on the command port of the installer configuration
    /// and raises liveViewingCommandHandler and remoteProcedureCommandHandler for them.
    /// </summary>
    public class CommandServer
    {
        public event LiveViewingCommandHandler liveViewingCommandHandler;
        public event RemoteProcedureCommandHandler remoteProcedureCommandHandler;

        public CommandServer()
        {
        }

        public void stopServerListen()
        {
        }
    }
}
