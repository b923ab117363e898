// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Net;

namespace VideoOS.Platform.Login
{
    public static class Util
    {
        public static CredentialCache BuildCredentialCache(Uri uri, string userName, string password, string authenticationType)
        {
            CredentialCache credentialCache = new CredentialCache();
            credentialCache.Add(uri, authenticationType, new NetworkCredential(userName, password));
            return credentialCache;
        }
    }
}
