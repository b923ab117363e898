// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    /// <summary>An export of recordings: set Path and the devices, StartExport, follow Progress (0-100), then EndExport and Close.</summary>
    public interface IExporter
    {
        string Path { get; set; }
        List<Item> CameraList { get; set; }
        List<Item> AudioList { get; set; }
        int Progress { get; }
        int LastError { get; }
        string LastErrorString { get; }
        void Init();
        bool StartExport(DateTime start, DateTime end);
        void EndExport();
        void Close();
    }
}
