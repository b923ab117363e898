using System;
using System.IO;
using System.Text;

namespace SELRANO.Milestone.SmartXDisplay.Logging
{
    /// <summary>
    /// Process-wide log: one UTF-8 file per day under %LocalAppData%\SELRANO\SmartXDisplay\Logs.
    /// </summary>
    public class Log
    {
        private static Log loggerObject = null;
        private static readonly object lockObject = new object();

        private string logDirectory;

        private Log()
        {
            logDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SELRANO", "SmartXDisplay", "Logs");
        }

        public static Log getLoggingInstance()
        {
            lock (lockObject)
            {
                if (loggerObject == null)
                {
                    loggerObject = new Log();
                }
                return loggerObject;
            }
        }

        public void printOut(string toPrint)
        {
            printOut(toPrint, false);
        }

        /// <summary>
        /// Log-style entries (isLog) are written as they are, the others after the local time and a tab.
        /// A failed write is dropped.
        /// </summary>
        public void printOut(string toPrint, bool isLog)
        {
            lock (lockObject)
            {
                try
                {
                    Directory.CreateDirectory(logDirectory);
                    string path = Path.Combine(logDirectory, DateTime.Now.ToString("yyyyMMdd") + "_log.txt");
                    File.AppendAllText(path, (isLog ? toPrint : DateTime.Now + "\t" + toPrint) + Environment.NewLine, Encoding.UTF8);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
