/*
 * Event arguments carrying a view point as object; the constructor stores the value unchecked, and
 * the setter can replace it.
 */
using System;

namespace SmartXDisplayDriver.Configuration
{
    public class NewViewPointEvent : EventArgs
    {
        private object viewPoint;

        public NewViewPointEvent( object viewP )
        {
            viewPoint = viewP;
        }

        public object ViewPoint
        {
            get { return viewPoint; }
            set { viewPoint = value; }
        }
    }
}
