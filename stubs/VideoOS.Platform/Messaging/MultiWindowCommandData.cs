// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of "SmartClient.MultiWindowCommand": which view to show in which window on which screen.</summary>
    public class MultiWindowCommandData
    {
        public FQID Screen { get; set; }
        public FQID Window { get; set; }
        public FQID View { get; set; }
        public string MultiWindowCommand { get; set; }
    }
}
