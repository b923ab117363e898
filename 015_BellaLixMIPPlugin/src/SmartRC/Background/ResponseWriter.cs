using System;
using System.IO;
using System.Text;
using System.Threading;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// Writes the status lines of a long-running command (an export) to the connection that asked
    /// for it, one line per status: "progress% text", errors starting with "NOK". The answer ends
    /// with the final status at 100 %.
    /// </summary>
    public class ResponseWriter
    {
        private readonly Stream _stream;
        private readonly object _lock = new object();
        private readonly ManualResetEvent _finished = new ManualResetEvent(false);

        public ResponseWriter(Stream stream)
        {
            _stream = stream;
        }

        public bool IsFinished { get; private set; }

        public string LastStatus { get; private set; } = string.Empty;

        /// <summary>
        /// A write to a connection that is gone is ignored; the export goes on.
        /// </summary>
        public void ShowStatus(string message, int progress, bool inProgress = false, bool isError = false)
        {
            lock (_lock)
            {
                if (IsFinished)
                    return;
                LastStatus = (isError ? "NOK " : "") + progress + "% " + message;
                try
                {
                    if (_stream != null)
                    {
                        byte[] line = Encoding.UTF8.GetBytes(LastStatus + "\r\n");
                        _stream.Write(line, 0, line.Length);
                        _stream.Flush();
                    }
                }
                catch (Exception)
                {
                }
                if (!inProgress && progress >= 100)
                {
                    IsFinished = true;
                    _finished.Set();
                }
            }
        }

        public bool WaitFinished(TimeSpan timeout)
        {
            return _finished.WaitOne(timeout);
        }
    }
}
