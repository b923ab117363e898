/*
 * Holds one client's info message plus the per-row selection flag, installed flag and
 * installed-version text that the send dialogs fill in.
 */
namespace DalvoLia
{
    public class ClientInfoMessageDataViewModel
    {
        public ClientInfoMessageData ClientInfo { get; set; }
        public bool IsSelected { get; set; }
        public bool IsInstalled { get; set; }
        public string IsInstalledText { get; set; }

        public ClientInfoMessageDataViewModel()
        {
        }
    }


}
