// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform
{
    /// <summary>Thrown when the user lacks the right for what was asked.</summary>
    public class NotAuthorizedMIPException : Exception
    {
        public NotAuthorizedMIPException(string message) : base(message)
        {
        }
    }
}
