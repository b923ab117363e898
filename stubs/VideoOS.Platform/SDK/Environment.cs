// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// The stand-alone login: the site of Site.xml answers a login to its management server's host
// and port with the user and password Site.xml names (loginUser, loginPassword).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace VideoOS.Platform.SDK
{
    public static class Environment
    {
        private static readonly List<Item> _servers = new List<Item>();

        public static void Initialize()
        {
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Standalone;
        }

        /// <summary>The site item (its children are the child sites) when the uri names the site's
        /// management server and the credentials match its login; null otherwise.</summary>
        public static Item LoadSiteItem(Uri uri, CredentialCache credentialCache)
        {
            Item master = SiteStore.MasterItem;
            ServerId server = master.FQID.ServerId;
            bool sameHost = string.Equals(uri.Host, server.ServerHostname, StringComparison.OrdinalIgnoreCase)
                || (uri.IsLoopback && string.Equals(server.ServerHostname, "localhost", StringComparison.OrdinalIgnoreCase));
            if (!sameHost || uri.Port != server.Serverport)
                return null;
            NetworkCredential credential = credentialCache.GetCredential(uri, "Basic") ?? credentialCache.GetCredential(uri, "Negotiate");
            if (credential == null || credential.UserName != (string)SiteStore.Site.Attribute("loginUser")
                || credential.Password != (string)SiteStore.Site.Attribute("loginPassword"))
                return null;
            return SiteItem(master);
        }

        private static Item SiteItem(Item server)
        {
            Item site = new Item(server.FQID, server.Name);
            foreach (Item child in server.Children.Where(c => c.FQID.Kind == Kind.Server && c.FQID.ServerId.ServerType == server.FQID.ServerId.ServerType))
                site.Children.Add(SiteItem(child));
            return site;
        }

        public static void AddServer(Item serverItem, CredentialCache credentialCache, bool masterOnly)
        {
            lock (_servers)
                if (!_servers.Any(s => s.FQID.ObjectId == serverItem.FQID.ObjectId))
                    _servers.Add(serverItem);
        }

        public static void RemoveAllServers()
        {
            lock (_servers)
                _servers.Clear();
        }
    }
}
