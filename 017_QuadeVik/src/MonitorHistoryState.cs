/*
 * Holds a snapshot of one monitor's view (its items and layout rectangles) and a history list of
 * such snapshots, with a string key for comparing snapshots by content.
 */
using QuadeVik.SmartRCController.RestServer.Model;
using System;
using System.Collections.Generic;
using System.Linq;

public class MonitorHistoryState
{
    public string smartRCName { get; set; }
    public int monitorIndex { get; set; }
    public Guid viewId { get; set; }
    public string viewName { get; set; }

    /// <summary>
    /// Joins item ids with "|", then "::", then the rectangles as X,Y,W,H, skipping any with X or Y
    /// of -1; items a and b plus one rectangle at 0,0 sized 100x50 give "a|b::0,0,100,50".
    /// </summary>
    public string GetStateHash()
    {
        string itemsStr = string.Join("|", items.Select(i => i.Id.ToString()));
        string layoutStr = string.Join("|", LayoutInfo
            .Where(r => r.X != -1 && r.Y != -1)
            .Select(r => $"{r.X},{r.Y},{r.W},{r.H}"));

        return itemsStr + "::" + layoutStr;
    }
    public List<ViewItem> items { get; set; } = new List<ViewItem>();
    public List<RectangleInfo> LayoutInfo { get; set; } = new List<RectangleInfo>();
}

public class MonitorHistoryQueue
{
    public List<MonitorHistoryState> History { get; set; } = new List<MonitorHistoryState>();
    public int CurrentIndex { get; set; } = -1;
    public bool IsNavigating { get; set; }
    public int MaxSize { get; set; } = 10; // 최대 이력 개수
}
