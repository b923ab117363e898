/*
 * A single shared logger appends lines to one text file per day, in a folder under the common
 * application data path. Nothing is written unless DebugMode has been set true, which also sets
 * and creates the folder. Each printOut runs under a lock. When a write finds that the tracked day
 * has ended, it moves to the new day and deletes files older than KeepLogFiles days. Errors are
 * swallowed, and a failed write is retried once after its error message is logged.
 */
using System;
using System.IO;

namespace BellaLix.MIPPlugin.SmartControlRoom.Logging
{

    public class Logging
    {
        /// <summary>
        /// Created on the first read of Instance and shared by every later caller.
        /// </summary>
        private static Logging loggerObject = null;

        private string logDirectory;

        private bool _DebugMode = false;
        /// <summary>
        /// The number of days of log files that cleanup keeps; the default is 3.
        /// </summary>
        private int _KeepLogFilesForDays = 3;

        /// <summary>
        /// Holds 23:59:59 of the day being written. It starts at DateTime.MinValue, so the first
        /// write always triggers a rollover and a cleanup.
        /// </summary>
        private DateTime currentDateTime;

        /// <summary>
        /// Limits a failed write to one retry, so a write that keeps failing cannot recurse without
        /// end.
        /// </summary>
        private bool retrying = false;

        public bool DebugMode
        {
            set
            {
                this._DebugMode = value;
                // The folder path is set only once. Setting false later keeps the path, and a
                // creation error is ignored, so later writes fail into the catch.
                if (value && this.logDirectory == null)
                {
                    this.logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\BrateVik\\BellaLix.SmartControlRoom\\DebugLogs\\";
                    try
                    {
                        Directory.CreateDirectory(this.logDirectory);
                    }
                    catch (Exception) { }
                }
            }
        }

        public int KeepLogFiles
        {
            set { this._KeepLogFilesForDays = value; }
        }

        private Logging()
        {
            if (_DebugMode)
            {
                logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\BrateVik\\BellaLix.SmartControlRoom\\DebugLogs\\";
                if (!Directory.Exists(logDirectory))
                {
                    try
                    {
                        Directory.CreateDirectory(logDirectory);
                    }
                    catch (Exception) { }
                }
            }
        }

        public static Logging Instance
        {
            get
            {
                if (loggerObject == null)
                {
                    loggerObject = new Logging();
                }
                return loggerObject;
            }
        }

        /// <summary>
        /// Writes the text with its time stamp.
        /// </summary>
        public void printOut(String toPrint)
        {
            printOut(toPrint, false);
        }

        public void printOut(String toPrint, bool isLog)
        {
            if (_DebugMode)
            {
                lock (this)
                {
                    try
                    {
                        // For example, a write at 00:00:05 finds the stored 23:59:59 of the
                        // previous day already past, so the new day's end is stored and cleanup
                        // runs.
                        if (this.currentDateTime < DateTime.Now)
                        {
                            this.currentDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                            this.cleanUpLogfiles();
                        }

                        // The file name is the tracked day as an eight-digit yyyyMMdd plus
                        // "_log.txt", which is the format cleanUpLogfiles parses back.
                        String dateStr = this.currentDateTime.ToString("yyyyMMdd") + "_log.txt";
                        String fileName = logDirectory + dateStr;

                        String timeNow = DateTime.Now.ToString();

                        // The file is opened in append mode and reopened on every call, so each
                        // line is flushed to disk at once.
                        using (StreamWriter sw = new StreamWriter(fileName, true, System.Text.Encoding.UTF8))
                        {
                            if (isLog)
                            {
                                // With isLog true the time stamp is left out; the retry path uses
                                // this for its error line.
                                sw.Write("\r\n" + toPrint);
                            }
                            else
                            {
                                sw.Write("\r\n" + timeNow + "\t" + toPrint);
                            }
                            sw.Flush();
                            sw.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        // The exception message is written first, then the original text is tried
                        // once more, and the finally block clears the flag for the next failure.
                        if (!this.retrying)
                        {
                            this.retrying = true;
                            try
                            {
                                this.printOut(e.Message + " try again...", true);
                                printOut(toPrint, isLog);
                            }
                            finally
                            {
                                this.retrying = false;
                            }
                        }
                    }
                }
            }
        }

        private void cleanUpLogfiles()
        {
            try
            {
                // For example, at noon with 3 days, the cutoff is noon three days ago. That day's
                // file is dated midnight, so it falls below the cutoff and is deleted, leaving
                // today and the two days before.
                DateTime keepLatestDate = DateTime.Now.AddDays((this._KeepLogFilesForDays * -1));

                DirectoryInfo di = new DirectoryInfo(logDirectory);
                FileInfo[] files = di.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo f = files[i];

                    // The first eight characters of each name are read as year, month and day. A
                    // file that does not parse throws, and the outer catch then ends the loop for
                    // the rest of the files.
                    String fName = f.Name.Replace("_log.txt", "");
                    int year = int.Parse(fName.Substring(0, 4));
                    int month = int.Parse(fName.Substring(4, 2));
                    int day = int.Parse(fName.Substring(6, 2));
                    DateTime fileDateTime = new DateTime(year, month, day);

                    if (fileDateTime < keepLatestDate)
                    {
                        f.Delete();
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
