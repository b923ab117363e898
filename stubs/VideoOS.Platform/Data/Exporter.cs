// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace VideoOS.Platform.Data
{
    /// <summary>
    /// What the exporters share. There is no recorded video here: an export writes into its
    /// folder a file (named by the exporter) that says what was exported (cameras, audio, from, to),
    /// with the progress running from 1 to 100 while it is written.
    /// </summary>
    public abstract class Exporter : IExporter
    {
        private int _progress;
        private int _lastError;

        public string Path { get; set; }
        public List<Item> CameraList { get; set; } = new List<Item>();
        public List<Item> AudioList { get; set; } = new List<Item>();
        public int Progress { get { return _progress; } }
        public int LastError { get { return _lastError; } }
        public string LastErrorString { get; private set; } = "";

        /// <summary>The file the export is written to.</summary>
        public abstract string ExportFile { get; }

        public void Init()
        {
            _progress = 0;
            _lastError = 0;
            LastErrorString = "";
        }

        public bool StartExport(DateTime start, DateTime end)
        {
            if (string.IsNullOrEmpty(Path) || CameraList == null || CameraList.Count == 0 || end < start)
            {
                _lastError = 1;
                LastErrorString = "Nothing to export";
                return false;
            }
            new Thread(() =>
            {
                try
                {
                    Interlocked.Exchange(ref _progress, 1);
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(ExportFile));
                    new XElement("export",
                        new XAttribute("type", GetType().Name),
                        new XAttribute("from", start.ToString("o")),
                        new XAttribute("to", end.ToString("o")),
                        CameraList.Select(c => new XElement("camera", new XAttribute("id", c.FQID.ObjectId), c.Name)),
                        (AudioList ?? new List<Item>()).Select(a => new XElement("audio", new XAttribute("id", a.FQID.ObjectId), a.Name))).Save(ExportFile);
                    Interlocked.Exchange(ref _progress, 100);
                }
                catch (Exception e)
                {
                    LastErrorString = e.Message;
                    Interlocked.Exchange(ref _lastError, 2);
                    Interlocked.Exchange(ref _progress, 100);
                }
            }) { IsBackground = true }.Start();
            return true;
        }

        public void EndExport()
        {
        }

        public void Close()
        {
        }
    }
}
