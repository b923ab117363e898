// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of SmartClient.MultiWindowCommand: the command ("SetViewInWindow", "OpenFullScreenWindow", "CloseSelectedWindow", …) and what it acts on.</summary>
    public class MultiWindowCommandData
    {
        public string MultiWindowCommand { get; set; }
        public FQID Screen { get; set; }
        public FQID Window { get; set; }
        public FQID View { get; set; }
        public int? X { get; set; }
        public int? Y { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
    }
}
