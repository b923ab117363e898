/*
 * Writes timestamped lines to a daily text file under the common application data folder and
 * prunes old daily files. A single, lazily created instance holds the log directory and the
 * end-of-day moment of the current file. printOut serialises writes with a lock and opens the file
 * in append mode for each line. On the first call after the end-of-day moment it moves on to the
 * new day and runs the cleanup, and a failed write is retried once after the error text is logged.
 */
using System;
using System.IO;
using System.Text;

namespace QuadeVik.ProductManager.Logging
{
    public class Logging
    {
        private static Logging loggerObject = null;

        /// <summary>
        /// The constructor always sees true, because the setter can only be called on an existing
        /// instance, so the directory is always prepared. Setting DebugMode to false later makes
        /// printOut write nothing.
        /// </summary>
        private bool _DebugMode = true;
        /// <summary>
        /// Files dated more than this many days before now are deleted during cleanup.
        /// </summary>
        private int _KeepLogFilesForDays = 7;

        private string logDirectory;
        private DateTime currentDateTime;

        public bool DebugMode { set => _DebugMode = value; }
        public int KeepLogFiles { set => _KeepLogFilesForDays = value; }

        private Logging()
        {
            if (_DebugMode)
            {
                logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\BrateVik\QuadeVik.EventSender\DebugLogs\";
                if (!Directory.Exists(logDirectory))
                {
                    Directory.CreateDirectory(logDirectory);
                }
            }
        }

        public static Logging getLoggingInstance()
        {
            if (loggerObject == null)
            {
                loggerObject = new Logging();
            }
            return loggerObject;
        }

        public void printOut(string toPrint, bool isLog)
        {
            printOut(toPrint, isLog, true);
        }

        private void printOut(string toPrint, bool isLog, bool retry)
        {
            if (_DebugMode)
            {
                lock (this)
                {
                    try
                    {
                        // The field starts as DateTime.MinValue, so the first call passes this
                        // check. For example, a call at 10:00 sets the mark to 23:59:59 the same
                        // day, and the first call after that moment moves to the next day's file
                        // and prunes old ones.
                        if (currentDateTime == null || currentDateTime < DateTime.Now)
                        {
                            currentDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                            this.cleanUpLogfiles();
                        }
                        string fileName = currentDateTime.ToString("yyyyMMdd") + "_log.txt";
                        string path = logDirectory + fileName;
                        string zeit = DateTime.Now.ToString();
                        using (StreamWriter writer = new StreamWriter(path, true, Encoding.UTF8))
                        {
                            // When isLog is true, the line is written without a timestamp.
                            if (isLog)
                            {
                                writer.Write("\r\n" + toPrint);
                            }
                            else
                            {
                                writer.Write("\r\n" + zeit + "\t" + toPrint);
                            }
                            writer.Flush();
                            writer.Close();
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        // On failure the error text is logged first and the original line is then
                        // written again. Both calls pass retry as false, so nothing is retried
                        // more than once.
                        if (retry)
                        {
                            printOut(ex.Message + " try again...", true, false);
                            printOut(toPrint, isLog, false);
                        }
                        return; //Try once again....
                    }
                }
            }
        }

        private void cleanUpLogfiles()
        {
            //Delete log files older than X days
            try
            {
                // For example, with 7 days the cutoff is this time of day seven days ago.
                DateTime keepFromDate = DateTime.Now.AddDays(_KeepLogFilesForDays * -1);
                DirectoryInfo di = new DirectoryInfo(logDirectory);

                foreach (FileInfo file in di.GetFiles())
                {
                    // The name is expected in the form yyyyMMdd_log.txt. A file whose name does
                    // not parse throws, and the empty catch then ends cleanup for the remaining
                    // files.
                    string fileDateString = file.Name.Replace("_log.txt", "");
                    int fileYear = Int32.Parse(fileDateString.Substring(0, 4));
                    int filemonth = Int32.Parse(fileDateString.Substring(4, 2));
                    int fileDay = Int32.Parse(fileDateString.Substring(6, 2));
                    DateTime fileDate = new DateTime(fileYear, filemonth, fileDay);
                    // The file date has a midnight time, so a file dated exactly seven days ago
                    // already falls before a cutoff taken later in the day and is deleted.
                    if (fileDate < keepFromDate)
                        file.Delete();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
