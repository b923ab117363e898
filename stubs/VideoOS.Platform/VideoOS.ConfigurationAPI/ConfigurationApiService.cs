// Stands in for the management server's Configuration API service (ManagementServer/ConfigurationApiService.svc):
// a WCF service on 127.0.0.1 answering from the site (Site.xml): its rules (rule elements), alarm
// definitions (alarmdefinition elements) and users; SetItem keeps an item's enabled state.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml.Linq;
using VideoOS.Platform;

namespace VideoOS.ConfigurationAPI
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    internal class ConfigurationApiService : IConfigurationService
    {
        private static readonly object _lock = new object();
        private static Uri _url;
        private static ServiceHost _host;

        /// <summary>The service's address; it starts on a free loopback port when first asked for.</summary>
        internal static Uri Url
        {
            get
            {
                lock (_lock)
                {
                    if (_url == null)
                    {
                        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                        free.Start();
                        int port = ((IPEndPoint)free.LocalEndpoint).Port;
                        free.Stop();
                        Uri url = new Uri("http://127.0.0.1:" + port + "/ManagementServer/ConfigurationApiService.svc");
                        _host = new ServiceHost(new ConfigurationApiService(), url);
                        _host.AddServiceEndpoint(typeof(IConfigurationService), Platform.Util.ConfigApiServiceOAuthHelper.GetOAuthBinding(false), url);
                        _host.Open();
                        _url = url;
                    }
                    return _url;
                }
            }
        }

        /// <summary>"Rule[id]", "AlarmDefinition[id]" or "BasicUser[id or name]".</summary>
        public ConfigurationItem GetItem(string path)
        {
            string type, key;
            Split(path, out type, out key);
            if (type == "BasicUser")
            {
                Item user = Configuration.Instance.GetItemsByKind(Kind.User).FirstOrDefault(u => u.Name == key || u.FQID.ObjectId.ToString().Equals(key, StringComparison.OrdinalIgnoreCase));
                return user == null ? null : new ConfigurationItem { Path = path, ItemType = type, DisplayName = user.Name };
            }
            XElement element = Find(type, key);
            return element == null ? null : ToItem(type, element);
        }

        /// <summary>"/RuleFolder" or "/AlarmDefinitionFolder".</summary>
        public ConfigurationItem[] GetChildItems(string path)
        {
            string type = path.Trim('/').Replace("Folder", "");
            lock (SiteStore.Site)
                return SiteStore.Site.Elements(type.ToLowerInvariant()).Select(e => ToItem(type, e)).ToArray();
        }

        public ValidateResult SetItem(ConfigurationItem item)
        {
            string type, key;
            Split(item.Path, out type, out key);
            XElement element = Find(type, key);
            if (element == null)
                return new ValidateResult { ErrorResults = new[] { new ErrorResult { ErrorProperty = "Path", ErrorText = "No item " + item.Path } } };
            lock (SiteStore.Site)
                element.SetAttributeValue("enabled", item.EnableProperty != null && item.EnableProperty.Enabled);
            return new ValidateResult { ValidatedOk = true };
        }

        private static void Split(string path, out string type, out string key)
        {
            int open = path.IndexOf('[');
            type = open < 0 ? path : path.Substring(0, open);
            key = open < 0 ? "" : path.Substring(open + 1).TrimEnd(']');
        }

        private static XElement Find(string type, string key)
        {
            lock (SiteStore.Site)
                return SiteStore.Site.Elements(type.ToLowerInvariant()).FirstOrDefault(e => string.Equals((string)e.Attribute("id"), key, StringComparison.OrdinalIgnoreCase));
        }

        private static ConfigurationItem ToItem(string type, XElement element)
        {
            return new ConfigurationItem
            {
                Path = type + "[" + (string)element.Attribute("id") + "]",
                ItemType = type,
                DisplayName = (string)element.Attribute("name"),
                Properties = new[]
                {
                    new Property { Key = "Id", Value = (string)element.Attribute("id") },
                    new Property { Key = "Name", Value = (string)element.Attribute("name") },
                    new Property { Key = "Description", Value = (string)element.Attribute("description") ?? "" }
                },
                EnableProperty = new EnableProperty { Enabled = (bool?)element.Attribute("enabled") ?? true }
            };
        }
    }
}
