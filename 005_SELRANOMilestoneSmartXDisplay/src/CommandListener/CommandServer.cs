using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SELRANO.Milestone.SmartXDisplay.InstallationConfig;
using SELRANO.Milestone.SmartXDisplay.Logging;

namespace SELRANO.Milestone.SmartXDisplay.CommandListener
{
    /// <summary>
    /// Receives the videowallcommand requests on the command port of the installer configuration
    /// and raises liveViewingCommandHandler and remoteProcedureCommandHandler for them.
    /// Each connection is served by a LiveViewingSocketListener of its own.
    /// </summary>
    public class CommandServer
    {
        public event LiveViewingCommandHandler liveViewingCommandHandler;
        public event RemoteProcedureCommandHandler remoteProcedureCommandHandler;

        private TcpListener _Listener;
        private volatile bool _IsListening;

        /// <summary>
        /// Listens on all addresses at the configured port (0: any free port). Without a port (-1)
        /// nothing listens.
        /// </summary>
        public CommandServer()
        {
            int port = InstallationConfigReaderWriter.getCommandPort();
            if (port < 0)
            {
                Log.getLoggingInstance().printOut("No command port configured: no commands are received");
                return;
            }
            try
            {
                _Listener = new TcpListener(IPAddress.Any, port);
                _Listener.Start();
            }
            catch (SocketException ex)
            {
                Log.getLoggingInstance().printOut("Command port " + port + " not available: " + ex.Message);
                _Listener = null;
                return;
            }
            _IsListening = true;
            Thread listenThread = new Thread(listen);
            listenThread.IsBackground = true;
            listenThread.Start();
        }

        private void listen()
        {
            while (_IsListening)
            {
                try
                {
                    TcpClient client = _Listener.AcceptTcpClient();
                    new LiveViewingSocketListener(this, client).startListen();
                }
                catch (Exception ex)
                {
                    if (_IsListening)
                    {
                        Log.getLoggingInstance().printOut("Command server: " + ex.Message);
                    }
                }
            }
        }

        public void stopServerListen()
        {
            _IsListening = false;
            if (_Listener != null)
            {
                _Listener.Stop();
            }
        }

        internal bool fireLiveViewingCommand(LiveViewingCommandItem commandItem)
        {
            return fireEvent(liveViewingCommandHandler, new LiveViewingCommandEvent(commandItem));
        }

        internal bool fireRemoteProcedureCommand(string methodName, object[] arguments)
        {
            return fireEvent(remoteProcedureCommandHandler, new RemoteProcedureCommandEvent(methodName, arguments));
        }

        /// <summary>
        /// Each receiver gets the event on its own thread (a form on its UI thread) and has
        /// handled it when this returns; its exceptions reach the caller. False: no receiver yet.
        /// </summary>
        private bool fireEvent(Delegate handler, EventArgs e)
        {
            if (handler == null)
            {
                return false;
            }
            foreach (Delegate receiver in handler.GetInvocationList())
            {
                ISynchronizeInvoke obj = receiver.Target as ISynchronizeInvoke;
                if (obj != null && obj.InvokeRequired)
                {
                    obj.Invoke(receiver, new object[] { this, e });
                }
                else
                {
                    receiver.DynamicInvoke(this, e);
                }
            }
            return true;
        }
    }
}
