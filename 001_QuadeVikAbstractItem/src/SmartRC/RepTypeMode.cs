/*
 * Declares a mode with two values, live and play.
 */
using VideoOS.Platform.Messaging;

namespace QuadeVik.AbstractItem.SmartRC
{
    public enum RepTypeMode
    {
        live, play
    }
}
