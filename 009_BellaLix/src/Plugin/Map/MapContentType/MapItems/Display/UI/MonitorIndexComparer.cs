/*
 * Sorts monitors by row index, and by column index when the rows are equal.
 */
using System.Collections.Generic;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI {
    internal class MonitorIndexComparer : IComparer<Monitor> {
        public int Compare(Monitor monitor1, Monitor monitor2) {
            // Stays 1 when either monitor is null, so the column check is skipped and monitor1
            // counts as greater.
            var val = 1;

            if (monitor1 != null && monitor2 != null) {
                val = monitor1.MonitorIndexRow.CompareTo(monitor2.MonitorIndexRow);
            }

            if (val == 0) {
                val = monitor1.MonitorIndexColumn.CompareTo(monitor2.MonitorIndexColumn);
            }

            return val;
        }
    }
}
