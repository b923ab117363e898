// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// The stand-in's site has no recordings to copy: an export writes what it would hold (devices,
// period, format) as XML to the target and reports progress on its own thread. LastError 100
// means no device had recordings (no camera given).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace VideoOS.Platform.Data
{
    public abstract class ExporterBase : IExporter
    {
        private volatile int _progress;

        public string Path { get; set; }
        public List<Item> CameraList { get; set; } = new List<Item>();
        public List<Item> AudioList { get; set; } = new List<Item>();
        public int Progress { get { return _progress; } }
        public int LastError { get; private set; }
        public string LastErrorString { get; private set; } = "";

        public void Init()
        {
            _progress = 0;
            LastError = 0;
            LastErrorString = "";
        }

        /// <summary>The file the export writes.</summary>
        protected abstract string TargetFile();

        protected abstract string Format { get; }

        protected virtual IEnumerable<XAttribute> Options()
        {
            return new XAttribute[0];
        }

        public bool StartExport(DateTime start, DateTime end)
        {
            if (string.IsNullOrEmpty(Path) || end < start)
            {
                LastError = 1;
                LastErrorString = "Invalid path or period";
                return false;
            }
            new Thread(() => Run(start, end)) { IsBackground = true }.Start();
            return true;
        }

        private void Run(DateTime start, DateTime end)
        {
            try
            {
                string file = TargetFile();
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                for (int p = 10; p < 100; p += 10)
                {
                    _progress = p;
                    Thread.Sleep(50);
                }
                new XElement("export", new XAttribute("format", Format), new XAttribute("start", start.ToString("o")), new XAttribute("end", end.ToString("o")), Options(),
                    (CameraList ?? new List<Item>()).Select(c => new XElement("camera", new XAttribute("id", c.FQID.ObjectId), new XAttribute("name", c.Name ?? ""))),
                    (AudioList ?? new List<Item>()).Select(a => new XElement("audio", new XAttribute("id", a.FQID.ObjectId), new XAttribute("name", a.Name ?? "")))).Save(file);
                if (CameraList == null || CameraList.Count == 0)
                {
                    LastError = 100;
                    LastErrorString = "No recordings";
                }
                EnvironmentManager.Instance.Log(false, "Export", Format + " export of " + (CameraList ?? new List<Item>()).Count + " camera(s) written to " + file);
            }
            catch (Exception ex)
            {
                LastError = 2;
                LastErrorString = ex.Message;
            }
            _progress = 100;
        }

        public void EndExport()
        {
        }

        public void Close()
        {
        }
    }
}
