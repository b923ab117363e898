/*
 * Handler signature taking a sender and a NewCarrousselEvent argument.
 */
using System;

namespace SmartXDisplayDriver.Configuration
{
    public delegate void NewCarrousselHandler( Object sender, NewCarrousselEvent e );
}
