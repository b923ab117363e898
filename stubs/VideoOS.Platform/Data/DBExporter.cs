// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>Exports in the database format: a folder named ExportName holding the export.</summary>
    public class DBExporter : Exporter
    {
        public bool Encryption { get; set; }
        public bool IncludePlayer { get; set; }
        public string ExportName { get; set; }

        public override string ExportFile
        {
            get { return System.IO.Path.Combine(Path, ExportName ?? "Export", "export.xml"); }
        }
    }
}
