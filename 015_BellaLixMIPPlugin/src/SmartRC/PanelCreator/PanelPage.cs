using System;
using System.IO;
using System.Text;
using BellaLix.MIPPlugin.SmartRC.Background;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    /// <summary>
    /// A web panel page of the page creator, kept as a .rcw file (the page serialized as XML) in
    /// the web directory. An empty file name is a new page.
    /// </summary>
    public class PanelPage
    {
        private readonly string _root;
        private readonly string _file;
        private HTMLPage _page = new HTMLPage();

        public PanelPage(string root, string file)
        {
            _root = root;
            _file = file;
            if (!string.IsNullOrEmpty(file))
            {
                _page = new XmlSerializationTask<HTMLPage>().DeserializeFromString(File.ReadAllText(Path.Combine(root, file)));
            }
        }

        public string Root
        {
            get { return _root; }
        }

        public string FileName
        {
            get { return _file; }
        }

        public HTMLPage Page
        {
            get { return _page; }
        }

        public string PageTitle
        {
            get { return _page.PageTitle; }
        }

        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Base64Decode(string base64EncodedData)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedData));
        }
    }
}
