// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of a MultiWindowCommand message: what to do, with which view, on which screen or window.</summary>
    public class MultiWindowCommandData
    {
        public string MultiWindowCommand { get; set; }
        public FQID View { get; set; }
        public FQID Screen { get; set; }
        public FQID Window { get; set; }
    }
}
