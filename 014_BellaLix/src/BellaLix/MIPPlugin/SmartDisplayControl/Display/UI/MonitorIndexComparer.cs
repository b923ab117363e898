/*
 * Orders monitors by row index and then by column index, giving row-major order: row 0, column 2
 * sorts before row 1, column 0. When either monitor is null, the result stays 1.
 */
using System.Collections.Generic;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display.UI
{
    class MonitorIndexComparer : IComparer<Monitor>
    {        
        public int Compare(Monitor monitor1, Monitor monitor2)
        {
            int result = 1;

            if ((monitor1 != null) && (monitor2 != null))
            {
                result = monitor1.MonitorIndexRow.CompareTo(monitor2.MonitorIndexRow);                
            }
            if (result == 0)
            {
                result = monitor1.MonitorIndexColumn.CompareTo(monitor2.MonitorIndexColumn);
            }

            return result;
        }
    }    
}
