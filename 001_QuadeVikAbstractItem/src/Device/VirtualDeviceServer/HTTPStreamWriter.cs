using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;

namespace QuadeVik.AbstractItem.Device.VirtualDeviceServer
{
    /// <summary>
    /// Writes one HTTP response to the client's stream: a header writer picks the status and
    /// content type, Write adds to the body, and Dispose sends status line, headers with the
    /// content length, and body.
    /// </summary>
    public class HTTPStreamWriter : IDisposable
    {
        private Stream _Stream;
        private string _Status = "200 OK";
        private string _ContentType = "text/html; charset=utf-8";
        private string _ExtraHeaders = string.Empty;
        private MemoryStream _Body = new MemoryStream();
        private bool _Sent = false;

        public HTTPStreamWriter(Stream stream)
        {
            _Stream = stream;
        }

        public bool IsConnected
        {
            get
            {
                try
                {
                    return _Stream != null && _Stream.CanWrite;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void WriteHTMLHeader()
        {
            _ContentType = "text/html; charset=utf-8";
        }

        public void WriteXmlHeader()
        {
            _ContentType = "text/xml; charset=utf-8";
        }

        public void WriteStyleSheetHeader()
        {
            _ContentType = "text/css; charset=utf-8";
        }

        public void WriteJavaScriptHeader()
        {
            _ContentType = "application/javascript; charset=utf-8";
        }

        public void WriteHTMLAuthenticationNeededHeader()
        {
            _Status = "401 Unauthorized";
            _ContentType = "text/html; charset=utf-8";
            _ExtraHeaders = "WWW-Authenticate: Basic realm=\"Abstract Device\"\r\n";
        }

        public void Write(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            _Body.Write(bytes, 0, bytes.Length);
        }

        public void Write(XmlDocument doc)
        {
            Write(doc.OuterXml);
        }

        /// <summary>
        /// The image in the format its file extension names (png, jpg, gif).
        /// </summary>
        public void WriteSingleImage(Image image, string extension)
        {
            ImageFormat format = ImageFormat.Png;
            string type = "png";
            if (extension.Equals("jpg", StringComparison.OrdinalIgnoreCase))
            {
                format = ImageFormat.Jpeg;
                type = "jpeg";
            }
            else if (extension.Equals("gif", StringComparison.OrdinalIgnoreCase))
            {
                format = ImageFormat.Gif;
                type = "gif";
            }
            _ContentType = "image/" + type;
            image.Save(_Body, format);
        }

        public void Dispose()
        {
            if (_Sent)
                return;
            _Sent = true;
            try
            {
                byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + _Status + "\r\nContent-Type: " + _ContentType + "\r\nContent-Length: " + _Body.Length
                    + "\r\nCache-Control: no-cache\r\n" + _ExtraHeaders + "\r\n");
                _Stream.Write(header, 0, header.Length);
                _Body.WriteTo(_Stream);
                _Stream.Flush();
            }
            catch (Exception)
            {
                // The client has gone; nothing to send to.
            }
        }
    }
}
