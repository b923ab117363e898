namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    /// <summary>
    /// Holds a URL and a display index, which is -1 until set.
    /// </summary>
    public class HtmlViewer
    {

        private string _url;

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }


        private int displayIndex = -1;
        

        public HtmlViewer(string url)
        {
            _url = url;
        }

        public int DisplayIndex
        {
            get { return displayIndex; }
            set { displayIndex = value; }
        }
    }
}
