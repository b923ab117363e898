// Stands in for the host SDK (VideoOS.Platform.SDK); written from the calls the plug-ins make.
// A basic user logs in when Site.xml holds that user with the same Password property.
using System;
using System.Net;

namespace VideoOS.Platform.SDK
{
    public static class Environment
    {
        /// <summary>Logs the basic user in to the site at the uri; throws NotAuthorizedMIPException on wrong credentials.</summary>
        public static void Login(Uri uri, NetworkCredential credential)
        {
            Item user = VideoOS.Platform.Util.SecurityAccess.FindUser(credential.UserName);
            string password;
            if (user == null || !user.Properties.TryGetValue("Password", out password) || password != credential.Password)
                throw new NotAuthorizedMIPException("Login failed for '" + credential.UserName + "' at " + uri);
        }
    }
}
