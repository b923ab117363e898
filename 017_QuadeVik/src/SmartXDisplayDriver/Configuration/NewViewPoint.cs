/*
 * Handler signature taking a sender and a NewViewPointEvent argument.
 */
using System;

namespace SmartXDisplayDriver.Configuration
{
    public delegate void NewViewPointHandler( Object sender, NewViewPointEvent e );
}
