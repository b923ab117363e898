// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    /// <summary>Exports recorded video of the cameras (and audio) between two times to a folder.</summary>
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
