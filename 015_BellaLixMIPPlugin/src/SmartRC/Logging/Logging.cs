/*
 * Appends text lines to one log file per day in a folder under the common application data folder,
 * and deletes old files. Callers share the single object from getLoggingInstance. Setting
 * DebugMode to true sets LogDirectory and prepares the folder; after that, printOut writes on
 * every call. With DebugMode off, only calls with forceLog set are written, and the first such
 * call runs the folder setup once. Writes are serialized by locking the object, and the day
 * rollover inside printOut starts cleanUpLogfiles, which keeps files for the number of days given
 * by KeepLogFiles.
 */
using System;
using System.Text;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace BellaLix.MIPPlugin.SmartRC.Logging
{
    public class Logging
    {
        /// <summary>
        /// The single shared object, created the first time getLoggingInstance is called.
        /// </summary>
        static Logging loggerObject = null;
        private bool _DebugMode = false;
        /// <summary>
        /// Null until DebugMode is set to true, either directly or by the first forced printOut.
        /// </summary>
        string logDirectory;
        private int _KeepLogFilesForDays = 7;
        private bool _LoggerInitialized = false;
        /// <summary>
        /// Guards the retry in printOut so a failing write is retried only one level deep.
        /// </summary>
        private bool _RetryingWrite = false;

        /// <summary>
        /// End of the current log day at 23:59:59; it starts as DateTime.MinValue, so the first
        /// write sets it and runs cleanup.
        /// </summary>
        DateTime currentDateTime;

        /// <summary>
        /// Setting to true enables normal logging to logfile.
        /// </summary>
        public bool DebugMode
        {
            set
            {
                _DebugMode = value;
                if (_DebugMode)
                {
                    // Setting DebugMode back to false leaves this directory in place; only the
                    // flag changes.
                    this.logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                        "\\BrateVik\\BellaLix.MIPPlugin.SmartRC\\DebugLogs\\";

                    SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                    try
                    {
                        DirectoryInfo directKey;
                        if (!Directory.Exists(logDirectory))
                        {
                            directKey = Directory.CreateDirectory(logDirectory);
                        }
                        else
                        {
                            directKey = new DirectoryInfo(logDirectory);
                        }



                        DirectorySecurity ds;
                        ds = directKey.GetAccessControl();


                        // Modify for built-in Users, inherited by the log files and subfolders but
                        // not applied to the folder itself.
                        FileSystemAccessRule fsarule = new FileSystemAccessRule(sid, FileSystemRights.Modify, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);



                        bool modified;
                        ds.ModifyAccessRule(AccessControlModification.Add, fsarule, out modified);

                        directKey.SetAccessControl(ds);
                    }
                    catch (Exception)
                    {
                    }
                }


            }

        }
        /// <summary>
        /// Setting determins how long logfiles will be kept before being removed. Default is 7 days
        /// </summary>
        public int KeepLogFiles
        {
            // Read by cleanUpLogfiles at the next day rollover; there is no getter.
            set { this._KeepLogFilesForDays = value; }
        }
        /// <summary>
        /// The directory where the logfiles are located.
        /// </summary>
        public string LogDirectory
        {
            get { return this.logDirectory; }
        }

        //Private constructor
        private Logging()
        {

            if (_DebugMode)
            {
                this.logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                    "\\BrateVik\\BellaLix.MIPPlugin.SmartRC\\DebugLogs\\";

                DirectoryInfo directKey;
                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                try
                {
                    if (!Directory.Exists(logDirectory))
                    {
                        directKey = Directory.CreateDirectory(logDirectory);
                    }
                    else
                    {
                        directKey = new DirectoryInfo(logDirectory);
                    }




                    DirectorySecurity ds;
                    ds = directKey.GetAccessControl();


                    FileSystemAccessRule fsarule = new FileSystemAccessRule(sid, FileSystemRights.Modify, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);
                    
                    bool modified;
                    ds.ModifyAccessRule(AccessControlModification.Add, fsarule, out modified);

                    directKey.SetAccessControl(ds);

                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Gets an instance of the Logging "class", which at the same time determines the current logfilename.
        /// </summary>
        /// <returns></returns>
        public static Logging getLoggingInstance()
        {
            if (loggerObject == null)
            {
                loggerObject = new Logging();
            }

            return loggerObject;
        }
        /// <summary>
        /// Writes a timestamped line to the logfile, also when debug mode is off.
        /// </summary>
        public void printOut(string toPrint)
        {
            // forceLog true and isLog false: written with a timestamp even when debug mode is off.
            printOut(toPrint, false, true);
        }

        /// <summary>
        /// Writes a string to the logfile.
        /// </summary>
        /// <param name="toPrint"></param>
        /// <param name="isLog"></param>
        /// <param name="forceLog"></param>
        public void printOut(string toPrint, bool isLog, bool forceLog)
        {
            // Non-short-circuit |; with two plain bools the result is the same as ||.
            if (_DebugMode | forceLog)
            {
                //Just log the first one.
                if (!_DebugMode && !_LoggerInitialized)
                {
                    // The setter creates the folder and sets logDirectory; debug mode is then
                    // switched back off, and _LoggerInitialized keeps this from running again.
                    DebugMode = true;
                    _DebugMode = false;
                    _LoggerInitialized = true;
                }
                // The lock also covers the recursive retry below, because a thread may re-enter a
                // lock it already holds.
                lock (this)
                {
                    //Restart on a new file at 00:00 (if exists)
                    try
                    {
                        // Example: the first call finds MinValue, sets 23:59:59 today and cleans
                        // up; the first call after that moment moves on to the next day's file.
                        if (currentDateTime < DateTime.Now)
                        {
                            currentDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

                            cleanUpLogfiles();
                        }


                        // Names have the form yyyyMMdd_log.txt, and cleanUpLogfiles parses exactly
                        // this form back.
                        string fileName = currentDateTime.ToString("yyyyMMdd") + "_log.txt";

                        string filePath = this.logDirectory + fileName;

                        string fixDatetimestring = System.DateTime.Now.ToString();

                        using (StreamWriter stream = new StreamWriter(filePath, true, Encoding.UTF8))
                        {
                            if (isLog)
                            {
                                // Each entry starts with a line break, so every file begins with
                                // an empty line; isLog true leaves out the timestamp.
                                stream.Write("\r\n" + toPrint);
                            }
                            else
                            {
                                stream.Write("\r\n" + fixDatetimestring + "\t" + toPrint);
                            }
                            stream.Flush();
                            stream.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!_RetryingWrite)
                        {
                            // Only one retry level: the nested calls find the flag set, so if they
                            // also fail they stop instead of recursing; finally clears it for
                            // later writes.
                            _RetryingWrite = true;
                            try
                            {
                                // Writes the error message first, then the original line.
                                printOut(ex.Message + " try again...", true, true);
                                printOut(toPrint, isLog, true);
                            }
                            finally
                            {
                                _RetryingWrite = false;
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
                //Delete logs older than x days
                DateTime deleteBeforeDate = System.DateTime.Now.AddDays(_KeepLogFilesForDays * -1);

                DirectoryInfo info = new DirectoryInfo(logDirectory);
                FileInfo[] files = info.GetFiles();

                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo item = files[i];
                    string fileName = item.Name.Replace("_log.txt", "");
                    // The _log.txt suffix is removed, then the year comes from characters 0-3, the
                    // month from 4-5 and the day from 6-7. A file whose name does not fit throws,
                    // and the catch ends the whole loop, so later files wait until the next
                    // rollover.
                    int year = Int32.Parse(fileName.Substring(0, 4));
                    int month = Int32.Parse(fileName.Substring(4, 2));
                    int day = Int32.Parse(fileName.Substring(6, 2));
                    DateTime filedate = new DateTime(year, month, day);

                    // filedate is midnight while deleteBeforeDate keeps the current time of day.
                    // So with 7 days, a file dated seven days back is already removed, except at
                    // exactly midnight, leaving today's file and the six before it.
                    if (filedate < deleteBeforeDate)
                    {
                        //Delete the file here
                        item.Delete();
                    }
                }


            }
            catch (Exception)
            {
                //This may happen if there is multiple instances of the plugin running
            }
        }
    }
}
