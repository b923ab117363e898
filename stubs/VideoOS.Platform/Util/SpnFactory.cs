// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Util
{
    public static class SpnFactory
    {
        /// <summary>The service principal name of the server the address names.</summary>
        public static string GetSpn(Uri uri)
        {
            return "HOST/" + uri.Host;
        }
    }
}
