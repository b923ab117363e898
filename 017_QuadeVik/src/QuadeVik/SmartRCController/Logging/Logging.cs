/*
 * Appends text lines to one UTF-8 file per day and deletes old files, through one shared instance
 * from getLoggingInstance. Each printOut call works out the day's file, then opens, appends to and
 * closes it. The first call after midnight also runs the cleanup.
 */
using System;
using System.Text;
using System.IO;

namespace QuadeVik.SmartRCController.Logging
{
    public class Logging
    {
        /// <summary>
        /// The shared instance, created on the first getLoggingInstance call.
        /// </summary>
        private static Logging loggerObject;
        private bool _DebugMode = true;
        private int _KeepLogFilesForDays = 7;
        private string logDirectory;
        /// <summary>
        /// End of the day being written, at 23:59:59. It starts as DateTime.MinValue, so the first
        /// write always rolls over and cleans up.
        /// </summary>
        private DateTime currentDateTime;

        public bool DebugMode
        {
            set { _DebugMode = value; }
        }

        public int KeepLogFiles
        {
            set { _KeepLogFilesForDays = value; }
        }

        private Logging()
        {
            // _DebugMode is already true from its initializer, so the folder is always set and
            // created here.
            if (_DebugMode)
            {
                logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + "BrateVik" + @"\QuadeVik.SmartRCController\DebugLogs\";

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

        public void printOut(String toPrint)
        {
            printOut(toPrint, false);
        }

        public void printOut(String toPrint, bool isLog)
        {
            if (_DebugMode)
            {


                // Keeps the roll-over check, the cleanup and the append together for concurrent
                // callers of this instance.
                lock (this)
                {
                    try
                    {

                        if (currentDateTime < DateTime.Now)
                        {
                            currentDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                            cleanUpLogfiles();
                        }

                        String filename = currentDateTime.ToString("yyyyMMdd") + "_log.txt";
                        String file = logDirectory + filename;

                        String printString = DateTime.Now.ToString();


                        using (StreamWriter sr = new StreamWriter(file, true, Encoding.UTF8))
                        {
                            // When isLog is true the text is written as given; otherwise the local
                            // time and a tab come first. Every entry starts with CRLF.
                            if (isLog)
                                sr.Write("\r\n" + toPrint);
                            else
                                sr.Write("\r\n" + printString + "\t" + toPrint);
                            sr.Flush();
                            sr.Close();
                        }

                    }
                    catch (Exception e)
                    {
                        // A failed write goes to standard error with the lost text and never
                        // reaches the caller.
                        Console.Error.WriteLine(e.Message);
                        Console.Error.WriteLine(toPrint);
                    }
                }
            }
        }

        private void cleanUpLogfiles()
        {
            try
            {
                // Take the default of 7 days and a current time of 10:00. The file dated seven
                // days back (midnight) is before keepTil and is deleted, so today and the six days
                // before it are kept.
                DateTime keepTil = DateTime.Now.AddDays(_KeepLogFilesForDays * -1);

                DirectoryInfo directory = new DirectoryInfo(logDirectory);

                foreach (FileInfo fileInfo in directory.GetFiles())
                {
                    String fileName = fileInfo.Name.Replace("_log.txt", "");
                    // Names must start with yyyyMMdd. Any other file throws here, and the empty
                    // catch then ends the whole loop.
                    int year = int.Parse(fileName.Substring(0, 4));
                    int month = int.Parse(fileName.Substring(4, 2));
                    int day = int.Parse(fileName.Substring(6, 2));

                    DateTime fileDate = new DateTime(year, month, day);

                    if (fileDate < keepTil)
                    {
                        fileInfo.Delete();
                    }
                }

            }
            catch (Exception)
            { }
        }
    }
}
