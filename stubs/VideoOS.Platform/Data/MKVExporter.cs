// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>Matroska export to Path/Filename.</summary>
    public class MKVExporter : ExporterBase
    {
        public string Filename { get; set; }

        protected override string Format { get { return "MKV"; } }

        protected override string TargetFile()
        {
            return System.IO.Path.Combine(Path, Filename ?? "export.mkv");
        }
    }
}
