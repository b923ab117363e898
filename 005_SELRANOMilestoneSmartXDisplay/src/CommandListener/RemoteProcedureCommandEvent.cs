using System;

namespace SELRANO.Milestone.SmartXDisplay.CommandListener
{
    /// <summary>
    /// A remote procedure command received by the CommandServer. Arguments holds the words of the
    /// command line, [0] the method name itself, so [1] is the first argument.
    /// </summary>
    public class RemoteProcedureCommandEvent : EventArgs
    {
        public RemoteProcedureCommandEvent(string methodName, object[] arguments)
        {
            MethodName = methodName;
            Arguments = arguments;
        }

        public string MethodName { get; private set; }

        public object[] Arguments { get; private set; }
    }
}
