// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform
{
    public class ServerId
    {
        public ServerId(string serverType, string serverHostname, int serverport, Guid id)
        {
            ServerType = serverType;
            ServerHostname = serverHostname;
            Serverport = serverport;
            Id = id;
        }

        public string ServerType { get; set; }
        public string ServerHostname { get; set; }
        public int Serverport { get; set; }
        public Guid Id { get; set; }

        public Uri Uri
        {
            get { return new UriBuilder("http", ServerHostname ?? "localhost", Serverport > 0 ? Serverport : 80).Uri; }
        }

        public override bool Equals(object obj)
        {
            ServerId other = obj as ServerId;
            return other != null && other.Id == Id && string.Equals(other.ServerHostname, ServerHostname, StringComparison.OrdinalIgnoreCase)
                && other.Serverport == Serverport && other.ServerType == ServerType;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return ServerType + "://" + ServerHostname + ":" + Serverport + "/" + Id;
        }
    }
}
