// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>Media player (AVI) export to Path/Filename.</summary>
    public class AVIExporter : ExporterBase
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public string Filename { get; set; }

        protected override string Format { get { return "AVI " + Width + "x" + Height; } }

        protected override string TargetFile()
        {
            return System.IO.Path.Combine(Path, Filename ?? "export.avi");
        }
    }
}
