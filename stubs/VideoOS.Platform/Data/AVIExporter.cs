// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>Exports as a movie file named Filename.</summary>
    public class AVIExporter : Exporter
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public string Filename { get; set; }

        public override string ExportFile
        {
            get { return System.IO.Path.Combine(Path, (Filename ?? "export") + ".avi.xml"); }
        }
    }
}
