/*
 * Shows a web page in a display slot. The constructor only stores the slot index, label and
 * address. initWebBrowser must run before Show or getWebBrowser, since it creates the WebBrowser,
 * docks it to fill the given parent control and adds it there.
 */
using System;
using System.Windows.Forms;

namespace SELRANO.Milestone.SmartXDisplay.UI.ViewerControls
{
    public class HtmlViewer
    {
        int displayIndex;
        WebBrowser webBrowser;

        String label = "";

        String httpUrlAddress = "";

        public HtmlViewer(int index, String label, String url)
        {
            this.displayIndex = index;
            this.label = label;
            this.httpUrlAddress = url;            
        }

        public void initWebBrowser(Control parentControl)
        {
            if (!httpUrlAddress.StartsWith("http://") && !httpUrlAddress.StartsWith("https://"))
            {
                httpUrlAddress = "http://" + httpUrlAddress;
            }
            Uri uri = new Uri(httpUrlAddress);            
            
            this.webBrowser = new WebBrowser();
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Url = uri;
            this.webBrowser.Show();
            
            parentControl.Controls.Add(webBrowser);
        }

        public String Label { get { return label; } set { label = value; } }

        public void Show()
        {
            webBrowser.Show();
        }

        public WebBrowser getWebBrowser()
        {
            return webBrowser;
        }

        public int DisplayIndex { get { return displayIndex; } set { displayIndex = value; } }
        public String HttpUrlAddress { get { return httpUrlAddress; } set { httpUrlAddress = value; } }

        internal void dispose()
        {
            if (this.webBrowser != null)
            {
                // Errors while disposing are ignored, and the field keeps its reference
                // afterwards.
                try
                {
                    this.webBrowser.Dispose();
                }
                catch (Exception)
                { }
            }
        }
    }
}
