/*
 * Runs one background thread that takes queued ExportJob objects one at a time from a static list
 * and turns each into an export. For each job it builds either an AVI exporter or a database
 * exporter, adds every distinct microphone related to the job's cameras, runs the export, and
 * reports progress and the outcome through the job's ShowStatus. Instance creates the object on
 * first call, and the constructor starts the thread at once. AddJob and the worker take the same
 * lock on the list. Close sets the stop flag, waits for the thread to end and clears the instance,
 * so the next Instance call starts a new thread.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using System.Threading;
using BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback;
using System.IO;


namespace BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.Export {
    internal class ExportBackgroundPlugin {
        /// <summary>
        /// Pending jobs are static and shared, and Close does not clear them, so jobs still queued
        /// when Close is called are picked up by the thread of the next instance.
        /// </summary>
        private static List<ExportJob> _exportJobs = new List<ExportJob>();

        private Thread _thread;
        private IExporter _exporter;
        private ExportJob _currentJob;
        /// <summary>
        /// Null before the first Instance call and again after Close.
        /// </summary>
        private static ExportBackgroundPlugin exportTask;
        /// <summary>
        /// Set by Close from the caller's thread and read by the worker loop, which checks it only
        /// between jobs and while waiting for the first progress.
        /// </summary>
        private bool _stop = false;

        /// <summary>
        /// Building the object starts the worker, so the first Instance call also begins polling
        /// the queue.
        /// </summary>
        private ExportBackgroundPlugin () {
            Init();
        }

        public static ExportBackgroundPlugin Instance() {

            if (exportTask == null) {
                exportTask = new ExportBackgroundPlugin ();
            }

            return exportTask;

        }

        private void Init () {
            _stop = false;
            _thread = new Thread ( new ThreadStart( Run ) );
            _thread.Start ();
        }

        /// <summary>
        /// Blocks until Run returns. An export already in its progress loop keeps running until
        /// progress leaves the range 1 to 99, and the loop's closing two-second sleep can add to
        /// the wait.
        /// </summary>
        public void Close () {
            _stop = true;

            if ( _thread != null ) {
                _thread.Join ();
            }

            // Clearing the instance lets Instance build a fresh object with a new thread.
            exportTask = null;
        }

        private void Run () {
            while ( !_stop ) {
                _currentJob = null;
                // The job is taken and removed under the lock, so each queued job is handed to the
                // worker only once, even while AddJob runs on another thread.
                lock ( _exportJobs ) {
                    if ( _exportJobs.Count > 0 ) {
                        _currentJob = _exportJobs[0];
                        _exportJobs.Remove( _currentJob );
                    }
                }

                if ( _currentJob != null ) {
                    _currentJob.ShowStatus ( 0, false, "", ExportControlRessources.nExportInitiazing );

                    if ( _currentJob.AVIexport ) {
                        // AVI output is fixed at 640 by 480 and is written under the job's
                        // FileName in the job's Path.
                        _exporter = new AVIExporter { 
                            Width = 640,
                            Height = 480,
                            Filename = _currentJob.FileName,
                        };

                        _exporter.Path = _currentJob.Path;
                    } else {
                        // Encryption is set to false here, and the job's Encryption and Password
                        // are not read.
                        _exporter = new DBExporter {
                            Encryption = false,
                            IncludePlayer = _currentJob.includePlayer,
                            ExportName = _currentJob.ExportName,
                        };

                        // Combine with a single element gives that element back, so the exporter
                        // path is the job's Path.
                        _exporter.Path = System.IO.Path.Combine( new string[] { _currentJob.Path } );
                    }

                    // Init runs before the camera and audio lists are assigned.
                    _exporter.Init();
                    _exporter.CameraList = _currentJob.Items;
                    _exporter.AudioList = new List<Item>();

                    // Each microphone related to any camera is added once. addIt turns true when a
                    // microphone with the same GUIDs is already in AudioList. For example, two
                    // cameras that share microphone M add M only once.
                    foreach ( Item camera in _exporter.CameraList ) {
                        if ( camera.HasRelated == HasRelated.No ) {
                            continue;
                        }

                        List<Item> relatedItem = camera.GetRelated();

                        foreach ( Item item in relatedItem ) {
                            if ( item.FQID.Kind == Kind.Microphone ) {
                                bool addIt = false;

                                foreach ( Item initItem in _exporter.AudioList ) {
                                    if ( initItem.FQID.EqualGuids ( item.FQID ) ) {
                                        addIt = true;
                                        break;
                                    }
                                }

                                if ( !addIt ) {
                                    _exporter.AudioList.Add( item );
                                }
                            }
                        }
                    }

                    // Progress and error are read right after the start so that a failed start,
                    // which skips the waits below, is still judged with these values.
                    bool bResult = _exporter.StartExport( _currentJob.StartTime, _currentJob.EndTime );
                    int LastProgress = _exporter.Progress;
                    int LastError = _exporter.LastError;

                    if ( bResult ) {
                        // Waits until the exporter reports its first progress, an error or a stop
                        // request before reporting.
                        while ( _exporter.Progress == 0 && _exporter.LastError == 0 && !_stop ) {
                            Thread.Sleep( 100 );
                        }
                        LastProgress = _exporter.Progress;
                        // Polls every 300 ms while progress is strictly between 0 and 100, and
                        // reports each reading. The loop ends when progress reaches 100 or falls
                        // back to 0.
                        while ( _exporter.Progress < 100 && _exporter.Progress > 0 ) {
                            _currentJob.ShowStatus ( _exporter.Progress, false, "", ExportControlRessources.nExportExporting );
                            Thread.Sleep ( 300 );
                            LastProgress = _exporter.Progress;
                        }
                    }

                    LastError = _exporter.LastError;
                    // Codes 0 and 100 are not shown here. Any other code shows the error text,
                    // then waits 5 seconds before the later status calls.
                    if( _exporter.LastError != 0 && _exporter.LastError != 100 ) {
                        _currentJob.ShowStatus( 0, true, "Error:" + _exporter.LastErrorString, "" );
                        Thread.Sleep( 5000 );
                    }

                    // EndExport and then Close run for every job, whether it failed or not.
                    _exporter.EndExport();

                    _exporter.Close();

                    // A job that never got past 0% is treated as failed, as is any nonzero error
                    // code.
                    if ( LastProgress == 0 || LastError != 0 ) {
                        // Exportet stopftete wegen Fehler

                        _currentJob.ShowStatus ( 100, true, "Error:" + _exporter.LastErrorString, ExportControlRessources.nExportCompletedWithErrors + "\n" + _currentJob.Path + _currentJob.FileName );
                    } else {
                        // Export abgeschlossen
                        if ( _currentJob.AVIexport ) {
                            // Path and FileName are joined with no separator in this text.
                            _currentJob.ShowStatus ( 100, false, "", ExportControlRessources.nExportFinished + ", " + ExportControlRessources.nExportMovieCreated + " \n" + _currentJob.Path + _currentJob.FileName );
                        } else {
                            _currentJob.ShowStatus ( 100, false, "", ExportControlRessources.nExportFinished + ", " + ExportControlRessources.nExportProjectCreated + " \n" + _currentJob.Path + _currentJob.FileName );
                        }
                    }

                    // This non-error status is the last event for every processed job, and it
                    // follows either outcome above.
                    _currentJob.ShowStatus ( 100, false, "", ExportControlRessources.nExportFinished + " " + _currentJob?.ToString () );

                }

                // The worker sleeps two seconds on every pass, so an empty queue is checked every
                // 2 s and jobs start at least 2 s apart.
                Thread.Sleep ( 2000 );
            }

            _thread = null;
        }

        internal void AddJob(ExportJob job) {
            lock ( _exportJobs ) {
                // Appending under the same lock keeps the list consistent while the worker removes
                // the head.
                _exportJobs.Add ( job );
            }
        }
    }
}
