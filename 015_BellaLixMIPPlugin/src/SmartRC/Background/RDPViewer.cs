namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// A remote desktop tile: the view item configuration of the RDP view item plugin and the
    /// display index, which is -1 until set.
    /// </summary>
    public class RDPViewer
    {
        private string _configurationString;
        private int displayIndex = -1;

        public RDPViewer(string configurationString)
        {
            _configurationString = configurationString;
        }

        public string getConfigurationString
        {
            get { return _configurationString; }
        }

        public int DisplayIndex
        {
            get { return displayIndex; }
            set { displayIndex = value; }
        }
    }
}
