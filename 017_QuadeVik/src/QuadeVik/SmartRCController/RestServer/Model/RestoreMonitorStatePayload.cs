/*
 * Body for restoring a monitor to a saved view: the target instance and monitor, the view id and
 * name, and its items and layout rectangles, which stay null when omitted.
 */
using System;
using System.Collections.Generic;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public class RestoreMonitorStatePayload
    {
        public string smartRCName { get; set; }
        public int monitorIndex { get; set; }
        public Guid viewId { get; set; }
        public string viewName { get; set; }
        public List<RestServer.Model.ViewItem> items { get; set; }
        public List<RestServer.Model.RectangleInfo> LayoutInfo { get; set; }
    }
}
