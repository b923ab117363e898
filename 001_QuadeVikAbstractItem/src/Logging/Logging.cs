/*
 * Writes timestamped lines to one text file per day under the common application data folder, and
 * deletes files older than a set number of days. getLoggingInstance creates one shared instance on
 * first use. Its constructor creates the log folder and grants the built-in Users group modify
 * rights on the folder's contents. Each printOut call checks whether the current day has ended. On
 * the first call of a new day it switches to that day's file and runs the cleanup pass before
 * writing.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using VideoOS.Platform;
using System.Security.AccessControl;
using System.Security.Principal;

namespace QuadeVik.AbstractItem.Logging
{
    public class Logging
    {
        private string logDirectory;

        /// <summary>
        /// Starts true, so the constructor always prepares the folder; setting it false later only
        /// stops printOut from writing.
        /// </summary>
        private bool _DebugMode = true;
        public bool DebugMode
        {
            set { this._DebugMode = value; }
        }
        /// <summary>
        /// Read only by cleanUpLogfiles, so a new value takes effect at the next day rollover.
        /// </summary>
        private int _KeepLogFilesForDays = 7;//default 7 days...
        public int KeepLogFiles
        {
            set { this._KeepLogFilesForDays = value; }
        }

        /// <summary>
        /// End of the day being logged, at 23:59:59. It starts at DateTime.MinValue, so the first
        /// printOut call always rolls over and runs cleanup.
        /// </summary>
        private DateTime currentDateTime;

        private static Logging loggerObject = null;
        private Logging()
        {
            if (this._DebugMode == true)
            {
                this.logDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\QuadeVik.AbstractItem\\DebugLogs\\";

                DirectoryInfo folderInfo;
                DirectorySecurity folderSecurity;
                AccessRule folderAcccessRule;
                System.Security.Principal.SecurityIdentifier usersGroupAccountIdentifier;
                usersGroupAccountIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                try
                {
                    if (!Directory.Exists(this.logDirectory))
                    {
                        folderInfo = Directory.CreateDirectory(this.logDirectory);
                    }
                    else
                    {
                        folderInfo = new DirectoryInfo(this.logDirectory);
                    }
                    folderSecurity = folderInfo.GetAccessControl();
                    // InheritOnly with container and object inheritance applies the modify right
                    // to files and subfolders created inside, not to the folder entry itself. Any
                    // failure here is swallowed, and the folder keeps its default rights.
                    folderAcccessRule = new FileSystemAccessRule(usersGroupAccountIdentifier,
                        FileSystemRights.Modify, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);
                    bool modified;
                    folderSecurity.ModifyAccessRule(AccessControlModification.Add, folderAcccessRule, out modified);
                    folderInfo.SetAccessControl(folderSecurity);
                }
                catch (Exception)
                { //Failure by creating ACCESS RULES...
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

        public void printOut(string toPrint)
        {
            printOut(toPrint, false);
        }

        public void printOut(string toPrint, bool isLog)
        {
            if (this._DebugMode == true)
            {
                // Serializes writers on the shared instance so that lines from several threads
                // don't interleave in the file.
                lock (this)
                {
                    try
                    {
                        if (currentDateTime < DateTime.Now)
                        {
                            currentDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,23,59,59);
                            this.cleanUpLogfiles();
                        }

                        string d = this.currentDateTime.ToString("yyyyMMdd") + "_log.txt";
                        string f = this.logDirectory + d;

                        string prefix = DateTime.Now.ToString();

                        using (StreamWriter writer = new StreamWriter(f, true, System.Text.Encoding.UTF8))
                        {
                            // Each entry starts with CRLF, so the file begins with an empty line.
                            // With isLog true the text is written without the local-time prefix
                            // and tab.
                            if (isLog)
                                writer.Write("\r\n" + toPrint);
                            else
                                writer.Write("\r\n" + prefix + "\t" + toPrint);

                            writer.Flush();
                            writer.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        // If the file can't be written, the message goes to the trace listeners
                        // instead.
                        System.Diagnostics.Trace.WriteLine(e.Message);
                        System.Diagnostics.Trace.WriteLine(toPrint);
                    }
                }
            }
        }

        private void cleanUpLogfiles()
        {
            try
            {
                // Example with 7 days: at 10:00 on day D the cutoff is 10:00 on D-7, so the D-7
                // file (dated at midnight) is deleted and the D-6 file is kept.
                DateTime dateToKeepFrom = DateTime.Now.AddDays((this._KeepLogFilesForDays * -1));

                DirectoryInfo di = new DirectoryInfo(this.logDirectory);
                foreach (FileInfo file in di.GetFiles())
                {
                    // Names must start with yyyyMMdd. A name that doesn't parse throws, and
                    // because the catch sits outside the loop, that ends the pass for the
                    // remaining files.
                    string actFileName = file.Name.Replace("_log.txt", "");
                    int actYear = Int32.Parse(actFileName.Substring(0, 4));
                    int actMonth = Int32.Parse(actFileName.Substring(4, 2));
                    int actDay = Int32.Parse(actFileName.Substring(6, 2));
                    DateTime fileDate = new DateTime(actYear, actMonth, actDay);

                    if (fileDate < dateToKeepFrom)//delete this file!!!
                        file.Delete();
                }

            }
            catch (Exception) { }
        }
    }
}
