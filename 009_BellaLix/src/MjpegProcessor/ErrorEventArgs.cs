/*
 * Event data that carries an error's message text and numeric code.
 */
using System;

namespace MjpegProcessor
{
    public sealed class ErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
        public int ErrorCode { get; set; }
    }
}
