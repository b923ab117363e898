using System;
using System.Collections.Generic;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartRC.Background.Export
{
    /// <summary>
    /// One queued export: the devices, the time range, where to write it, the format, and the
    /// writer that reports its progress to the requester.
    /// </summary>
    internal class ExportJob
    {
        internal List<Item> Items { get; set; }
        internal DateTime StartTime { get; set; }
        internal DateTime EndTime { get; set; }
        internal string Path { get; set; }
        internal string FileName { get; set; }
        internal bool AVIexport { get; set; }
        internal bool MKVexport { get; set; }
        internal bool Encryption { get; set; }
        internal string Password { get; set; }
        internal ResponseWriter ResponseWriter { get; set; }

        public override string ToString()
        {
            return FileName + " (" + (AVIexport ? "AVI" : MKVexport ? "MKV" : "DB") + ", " + StartTime + " - " + EndTime + ")";
        }
    }
}
