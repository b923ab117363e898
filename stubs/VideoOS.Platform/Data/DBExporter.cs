// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;
using System.Xml.Linq;

namespace VideoOS.Platform.Data
{
    /// <summary>Database export: a folder named ExportName under Path.</summary>
    public class DBExporter : ExporterBase
    {
        public bool Encryption { get; set; }
        public string Password { get; set; }
        public string ExportName { get; set; }
        public bool IncludePlayer { get; set; }

        protected override string Format { get { return "DB"; } }

        protected override string TargetFile()
        {
            return System.IO.Path.Combine(Path, ExportName ?? "Export", "export.xml");
        }

        protected override IEnumerable<XAttribute> Options()
        {
            return new[] { new XAttribute("encrypted", Encryption), new XAttribute("includeplayer", IncludePlayer) };
        }
    }
}
