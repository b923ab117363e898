using System;
using System.Linq;
using System.Net;
using VideoOS.Platform;

namespace QuadeVik.AbstractItem.Device.VirtualDeviceServer
{
    /// <summary>
    /// Checks the credentials a web client sends against the site's users.
    /// </summary>
    public static class ServerCommandServiceLoginCheck
    {
        /// <summary>
        /// The site's user with this name and password, null when the site does not know the user
        /// or the password does not match.
        /// </summary>
        public static Item isAuthorized(NetworkCredential credentials)
        {
            if (credentials == null || string.IsNullOrEmpty(credentials.UserName))
                return null;
            return VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.User).FirstOrDefault(u =>
                string.Equals(u.Name, credentials.UserName, StringComparison.OrdinalIgnoreCase)
                && u.Properties.ContainsKey("Password") && u.Properties["Password"] == credentials.Password);
        }
    }
}
