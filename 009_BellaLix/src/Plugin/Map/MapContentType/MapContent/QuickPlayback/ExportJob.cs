/*
 * Holds the settings of one queued export and passes its status updates to subscribers. ShowStatus
 * wraps the arguments and ReferenceObject into an ExportProgressEvent and raises
 * progressEventHandler. With no subscriber, the update is dropped.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Data;


namespace BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback {
    internal class ExportJob {

        internal List<Item> Items { get; set; }
        internal DateTime StartTime { get; set; }
        internal DateTime EndTime { get; set; }
        internal string Path { get; set; }
        internal string FileName { get; set; }
        internal bool AVIexport { get; set; }
        internal bool Encryption { get; set; }
        internal string Password { get; set; }
        internal bool includePlayer { get; set; }
        internal string ExportName { get; set; }
        /// <summary>
        /// Copied into every progress event unchanged, so a handler can tell which caller's job an
        /// update belongs to.
        /// </summary>
        internal object ReferenceObject { get; set; }

        /// <summary>
        /// Returns ExportName, which can be null.
        /// </summary>
        public override string ToString() {
            return ExportName;
        }

        public event Export.ExportProgressEventHandler progressEventHandler;

        internal void ShowStatus ( int progress, bool hasError, string errorMessage, string message ) {
            if ( progressEventHandler != null ) { 
                progressEventHandler.Invoke ( this, new Export.ExportProgressEvent ( progress, hasError, errorMessage, message, ReferenceObject ) );
            }
        }

    }

}
