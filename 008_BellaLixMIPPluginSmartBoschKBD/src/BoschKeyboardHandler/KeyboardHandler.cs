using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.BoschKBD.BoschKeyboardHandler
{
    /// <summary>
    /// Driver of the video keyboard. The keyboard sends ASCII frames "[K&lt;key&gt;]" (a negative
    /// key on release), "[J&lt;pan&gt;&lt;tilt&gt;&lt;zoom&gt;]" (three signed fields of three
    /// characters, e.g. "[J+03-02+00]"), "[S&lt;shuttle&gt;]" and "[D&lt;dial&gt;]"; each frame is
    /// raised as KeyboardDataReceived with the frame text as sender. LEDs are set with
    /// "[L&lt;key&gt;,&lt;state&gt;]", state 0 off, 1 on, 2 blinking.
    /// The port is a serial port name ("COM1", "/dev/ttyUSB0") or "host:port" of a serial-to-network
    /// bridge; it is read from the environment variable BOSCHKBD_PORT, else "COM1".
    /// </summary>
    public class KeyboardHandler
    {
        private static KeyboardHandler _instance;
        private static readonly object _instanceLock = new object();

        private readonly string _portName;
        private readonly Thread _readThread;
        private readonly object _writeLock = new object();
        private volatile bool _running = true;
        private volatile bool _connected = false;
        private Stream _stream;
        private IDisposable _connection;
        private EventHandler _keyboardInitialized;

        /// <summary>
        /// The running handler; the first call opens the port and keeps reconnecting until
        /// StopKeyboardHandler.
        /// </summary>
        public static KeyboardHandler Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new KeyboardHandler(Environment.GetEnvironmentVariable("BOSCHKBD_PORT") ?? "COM1");
                    }
                    return _instance;
                }
            }
        }

        public static void StopKeyboardHandler()
        {
            KeyboardHandler handler;
            lock (_instanceLock)
            {
                handler = _instance;
                _instance = null;
            }
            if (handler != null)
            {
                handler.stop();
            }
        }

        private KeyboardHandler(string portName)
        {
            _portName = portName;
            _readThread = new Thread(readLoop);
            _readThread.IsBackground = true;
            _readThread.Name = "Keyboard " + portName;
            _readThread.Start();
        }

        /// <summary>
        /// Whether the key LEDs are lit while idle (state 1) or dark (state 0); the light key
        /// switches it.
        /// </summary>
        public bool LightEnabled { get; set; } = true;

        public event EventHandler KeyboardDataReceived;

        /// <summary>
        /// Raised each time the keyboard is connected. A handler added while the keyboard is
        /// already connected is called at once, so it is not missed.
        /// </summary>
        public event EventHandler KeyboardInitialized
        {
            add
            {
                lock (_writeLock)
                {
                    _keyboardInitialized += value;
                }
                if (_connected)
                {
                    value(this, EventArgs.Empty);
                }
            }
            remove
            {
                lock (_writeLock)
                {
                    _keyboardInitialized -= value;
                }
            }
        }

        /// <summary>
        /// Sets the LED of the key; dropped while the keyboard is not connected.
        /// </summary>
        public void SendMessage(string key, int state)
        {
            byte[] frame = Encoding.ASCII.GetBytes("[L" + key + "," + state + "]");
            lock (_writeLock)
            {
                if (_stream == null)
                {
                    return;
                }
                try
                {
                    _stream.Write(frame, 0, frame.Length);
                    _stream.Flush();
                }
                catch (Exception)
                {
                    // The read loop notices the broken connection and reconnects.
                }
            }
        }

        private void readLoop()
        {
            bool failureLogged = false;
            while (_running)
            {
                try
                {
                    open();
                    failureLogged = false;
                    _connected = true;
                    EnvironmentManager.Instance.Log(false, "BellaLix.MIPPlugin.SmartKBD", "Keyboard connected on " + _portName);
                    EventHandler initialized = _keyboardInitialized;
                    if (initialized != null)
                    {
                        initialized(this, EventArgs.Empty);
                    }
                    readFrames();
                }
                catch (Exception ex)
                {
                    if (_running && !failureLogged)
                    {
                        EnvironmentManager.Instance.Log(true, "BellaLix.MIPPlugin.SmartKBD", "Keyboard on " + _portName + ": " + ex.Message);
                        failureLogged = true;
                    }
                }
                close();
                if (_running)
                {
                    Thread.Sleep(2000);
                }
            }
        }

        private void open()
        {
            int colon = _portName.LastIndexOf(':');
            int port;
            if (colon > 0 && int.TryParse(_portName.Substring(colon + 1), out port))
            {
                TcpClient client = new TcpClient();
                client.Connect(_portName.Substring(0, colon), port);
                lock (_writeLock)
                {
                    _connection = client;
                    _stream = client.GetStream();
                }
            }
            else
            {
                SerialPort serialPort = new SerialPort(_portName, 9600, Parity.None, 8, StopBits.One);
                serialPort.Open();
                lock (_writeLock)
                {
                    _connection = serialPort;
                    _stream = serialPort.BaseStream;
                }
            }
        }

        /// <summary>
        /// Collects the characters from '[' to ']' and raises each frame; anything outside a
        /// frame is skipped. Returns when the keyboard closes the connection.
        /// </summary>
        private void readFrames()
        {
            StringBuilder frame = null;
            byte[] buffer = new byte[256];
            int read;
            while (_running && (read = _stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                {
                    char c = (char)buffer[i];
                    if (c == '[')
                    {
                        frame = new StringBuilder("[");
                    }
                    else if (frame != null && c == ']')
                    {
                        raiseData(frame.Append(']').ToString());
                        frame = null;
                    }
                    else if (frame != null && !char.IsControl(c))
                    {
                        frame.Append(c);
                    }
                }
            }
        }

        private void raiseData(string frame)
        {
            EventHandler received = KeyboardDataReceived;
            if (received == null)
            {
                return;
            }
            try
            {
                received(frame, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // A frame the plug-in cannot handle must not end the connection.
                EnvironmentManager.Instance.Log(true, "BellaLix.MIPPlugin.SmartKBD", "Keyboard frame " + frame + ": " + ex.Message);
            }
        }

        private void close()
        {
            _connected = false;
            lock (_writeLock)
            {
                if (_connection != null)
                {
                    try
                    {
                        _connection.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
                _connection = null;
                _stream = null;
            }
        }

        private void stop()
        {
            _running = false;
            close();
            _readThread.Join(3000);
        }
    }
}
