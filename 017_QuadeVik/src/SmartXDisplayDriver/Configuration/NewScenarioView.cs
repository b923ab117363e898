/*
 * Handler signature taking a sender and a NewScenarioViewEvent argument.
 */
using System;

namespace SmartXDisplayDriver.Configuration
{
    public delegate void NewScenarioViewHandler( Object sender, NewScenarioViewEvent e );
}
