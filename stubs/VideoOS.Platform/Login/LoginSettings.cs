// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Login
{
    public class LoginSettings
    {
        public string UserName { get; set; }
        public string FullyQualifiedUserName { get; set; }
        public bool IsBasicUser { get; set; }
        public System.Net.NetworkCredential NetworkCredential { get; set; }
    }
}
