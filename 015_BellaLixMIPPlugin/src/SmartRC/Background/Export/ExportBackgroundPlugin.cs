/*
 * Runs queued video exports one at a time on a single background thread. Callers get the shared
 * instance through Instance(), which creates it and starts the worker thread on first use, then
 * pass ExportJob objects to AddJob. The worker loop in Run takes jobs from the front of a locked
 * static queue and picks an AVI, MKV or database exporter from the job's flags. It then fills the
 * exporter's camera and microphone lists, starts the export, polls its progress and reports status
 * through the job's ResponseWriter. Close sets a stop flag, waits for the thread and clears the
 * instance, so the next Instance() call starts a new worker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartRC.Background.Export
{
    internal class ExportBackgroundPlugin
    {
        private Thread _thread;

        /// <summary>
        /// The list is static, so jobs still queued when Close runs stay in it and are picked up by
        /// the worker of the next instance. Run and AddJob both guard access by locking the list
        /// itself.
        /// </summary>
        static List<ExportJob> _exportJobs = new List<ExportJob>();
        private IExporter _exporter;
        /// <summary>
        /// Set by the worker thread while a job is being processed, and read by AddJob to decide
        /// whether to show a waiting message.
        /// </summary>
        private ExportJob _currentJob;

        static ExportBackgroundPlugin exportTask;
        private bool _stop = false;

        /// <summary>
        /// Private so instances come only from Instance(); construction starts the worker thread
        /// straight away.
        /// </summary>
        private ExportBackgroundPlugin()
        {
            this.Init();
        }

        //typical void Call=ExportBackgroundPlugin.Instance().SomeMethod()
        public static ExportBackgroundPlugin Instance()
        {
            if (exportTask == null)
              {
              exportTask = new ExportBackgroundPlugin();
              }
            return exportTask;
        }

        private void Init()
        {
            _stop = false;
            _thread = new Thread(Run);
            _thread.Start();
        }

        public void Close()
        {
            // The loop checks the flag between jobs and while an export has not started, so Join
            // waits for an export in progress to finish.
            _stop = true;
            if (_thread != null)
                _thread.Join();
            exportTask = null;
        }

        private void Run()
        {
            while (!_stop)
            {
                _currentJob = null;
                // Jobs are taken first in, first out: the oldest entry is removed under the same
                // lock that AddJob uses to append.
                lock (_exportJobs)
                {
                    if (_exportJobs.Count > 0)
                    {
                        _currentJob = _exportJobs[0];
                        _exportJobs.Remove(_currentJob);
                    }
                }

                // Start Export of the current Job;
                if (_currentJob != null)
                {
                    _currentJob.ResponseWriter.ShowStatus("Initializing Export: " + _currentJob?.ToString(), 0, true, false);

                    // AVIexport is checked before MKVexport, so a job with both flags set gets an
                    // AVI export, and a job with neither gets a database export.
                    if (_currentJob.AVIexport)
                    {
                        _exporter = new AVIExporter
                        {
                            Width = 640,
                            Height = 480,
                            Filename = _currentJob.FileName
                        };
                        _exporter.Path = _currentJob.Path;

                    }
                    else if (_currentJob.MKVexport)
                    {
                        _exporter = new MKVExporter();
                        (_exporter as MKVExporter).Filename = _currentJob.FileName;
                        _exporter.Path = _currentJob.Path;

                    }
                    else
                    {
                        // The encrypted variant differs only in also passing the job's password.
                        if (!_currentJob.Encryption)
                        {
                            _exporter = new DBExporter
                            {
                                Encryption = false,
                                ExportName = _currentJob.FileName,
                                IncludePlayer = true,
                            };
                        }
                        else
                        {
                            _exporter = new DBExporter
                            {
                                Encryption = _currentJob.Encryption,
                                Password = _currentJob.Password,
                                ExportName = _currentJob.FileName,
                                IncludePlayer = true,
                            };
                        }
                        
                        _exporter.Path = _currentJob.Path;
                    }

                    _exporter.Init();
                    _exporter.CameraList = new List<VideoOS.Platform.Item>();

                    // Adds each job item to the camera list once, comparing items by their FQID
                    // GUIDs so duplicates are skipped.
                    foreach (VideoOS.Platform.Item i in _currentJob.Items)
                    {
                        bool found = false;
                        foreach (VideoOS.Platform.Item item in _exporter.CameraList)
                        {
                            if (item.FQID.EqualGuids(i.FQID))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            _exporter.CameraList.Add(i);
                        }

                    }
                    _exporter.CameraList = _currentJob.Items;
                    _exporter.AudioList = new List<VideoOS.Platform.Item>();


                    // Collects the microphones related to each camera into the audio list, again
                    // skipping any whose GUIDs are already present, so a microphone shared by two
                    // cameras is listed once.
                    foreach (VideoOS.Platform.Item item in _exporter.CameraList)
                    {
                        if (item.HasRelated != HasRelated.No)
                        {
                            List<VideoOS.Platform.Item> related = item.GetRelated();
                            foreach (VideoOS.Platform.Item i in related)
                            {
                                if (i.FQID.Kind == Kind.Microphone)
                                {
                                    bool found = false;
                                    foreach (VideoOS.Platform.Item item2 in _exporter.AudioList)
                                    {
                                        if (item2.FQID.EqualGuids(i.FQID))
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        _exporter.AudioList.Add(i);
                                    }
                                }
                            }
                        }
                    }

                    // Start the export
                    var ret = _exporter.StartExport(_currentJob.StartTime, _currentJob.EndTime);

                    // Progress and error are sampled here, so if StartExport returns false the
                    // final report uses the values read right after the call.
                    var cur = _exporter.Progress;
                    var curErr = _exporter.LastError;

                    if (ret)
                    {
                        // Waits for the exporter to report progress above zero, an error, or a
                        // stop request.
                        while (_exporter.Progress == 0 && _exporter.LastError == 0 && !_stop)
                        {
                            Thread.Sleep(100);
                        }
                        cur = _exporter.Progress;
                        curErr = _exporter.LastError;
                        // Reports progress every 300 ms while it lies between 1 and 99. cur keeps
                        // the last value seen, and the final report uses it to spot a run that
                        // never progressed.
                        while (_exporter.Progress < 100 && _exporter.Progress>0)
                        {
                            _currentJob.ResponseWriter.ShowStatus("Exporting: " + _currentJob?.ToString(), _exporter.Progress, true,false);
                            cur = _exporter.Progress;
                            curErr = _exporter.LastError;

                            Thread.Sleep(300);
                        }
                    }
                    curErr = _exporter.LastError;
                    // An error code of 100 is not shown as an error here; the completion message
                    // below reports it instead.
                    if (_exporter.LastError != 0 && _exporter.LastError != 100)
                    {
                        _currentJob.ResponseWriter.ShowStatus("Error:" + _exporter.LastErrorString,0,false,true);
                            
                        Thread.Sleep(5 * 1000);
                    }

                    _exporter.EndExport();
                    _exporter.Close();

                    if (_currentJob.ResponseWriter != null)
                    {

                        // A job counts as incomplete when no progress above zero was recorded or
                        // the error code was 100. For example, an export whose progress stayed at
                        // 0 gets the missing recordings message even if no error code was set.
                        if (cur == 0 || curErr == 100)
                        {
                            _currentJob.ResponseWriter.ShowStatus("Completed with Error / Missing recordings for some Cameras?"
                                                                                                                  + _currentJob.Path + _currentJob.FileName,100,false,true);
                        }
                        else
                        {
                            // Only AVI exports are called a movie; MKV and database exports both
                            // get the project message.
                            if (_currentJob.AVIexport)
                            {
                                _currentJob.ResponseWriter.ShowStatus("Export finished, Movie Created "  + _currentJob.Path + _currentJob.FileName,100);
                            }
                            else
                            {
                                _currentJob.ResponseWriter.ShowStatus("Export finished, Project Created " + _currentJob.Path + _currentJob.FileName,100);
                            }
                        }
                    }
                }

                // The 2 second pause runs after every iteration. A newly queued job may therefore
                // wait up to that long before it starts, and Close may wait that long before the
                // loop sees the stop flag.
                Thread.Sleep(2 * 1000);
            }
            // Cleared once the loop ends after a stop request.
            _thread = null;
        }

        // Gets the Export PlayerFolder und XProtion Files Folder
        private string[] GetExportPaths()
        {
            string InstallationRegPath= "HKEY_LOCAL_MACHINE\\SOFTWARE\\VideoOS\\SmartClient\\Installation\\";
            // Returns null when the Smart Client InstallPath registry value is missing or not a
            // string. It returns an empty array when either the Player folder or its XProtect
            // Files\Client subfolder does not exist, and otherwise both paths, player folder
            // first.
            object IstallPath = Microsoft.Win32.Registry.GetValue(InstallationRegPath, "InstallPath", "");
            
            
            String InstallationPathPlayer=string.Empty;
            String InstallationPathPlayerFiles = string.Empty;
            
            if (IstallPath is string strInstallPath)
            {
                // C:\Program Files\Milestone\XProtect Smart Client
                InstallationPathPlayer = Path.Combine(strInstallPath, "Player");
                
                // C:\Program Files\Milestone\XProtect Smart Client\Player\XProtect Files\Client
                InstallationPathPlayerFiles = Path.Combine(strInstallPath, "Player\\XProtect Files\\Client");

                if (Directory.Exists(InstallationPathPlayer)
                    && Directory.Exists(InstallationPathPlayerFiles))
                {
                    return new string[] {InstallationPathPlayer, InstallationPathPlayerFiles};
                }
                else
                    return new string[] { };
            }
            else
                return null;
        }

        internal void AddJob(ExportJob job)
        {
            // Queue the job to the planner
            lock (_exportJobs)
            {
                // The waiting message is shown only when a job is being processed at that moment;
                // otherwise the job gets its first status when Run picks it up.
                if (_currentJob != null)
                    job.ResponseWriter.ShowStatus("Export job Waiting in queue: " + job, 0,true);
                _exportJobs.Add(job);
            }
        }
    }
}
