/*
 * Handler signature taking a sender and a NewSpecialViewItemEvent argument.
 */
using System;

namespace SmartXDisplayDriver.Configuration
{
    public delegate void NewSpecialViewItemHandler( Object sender, NewSpecialViewItemEvent e );
}
