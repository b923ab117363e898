/*
 * Plain data shapes for reporting what the displays show: DisplayStatus holds a screen count and
 * one MonitorStatus per monitor. Each monitor lists its view items and layout rectangles, and a
 * carousel item carries its camera loop as CarouselEntry records. Every list property starts as an
 * empty list, so a status that is never filled serializes with empty arrays rather than nulls.
 */
namespace QuadeVik.SmartRCController.RestServer.Model
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using VideoOS.Platform;

    public class DisplayStatus
    {
        public int Screens { get; set; }
        public List<MonitorStatus> Monitors { get; set; } = new List<MonitorStatus>();
    }

    public class MonitorStatus
    {
        public int Id { get; set; }
        public string ViewName { get; set; }
        public Guid ViewId { get; set; }
        public int VideoLayout { get; set; }
        public bool CanGoBack { get; set; }
        public bool CanGoForward { get; set; }

        public List<ViewItem> Items { get; set; } = new List<ViewItem>();
        public List<RectangleInfo> LayoutInfo { get; set; } = new List<RectangleInfo>();
    }

    public class ViewItem
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public Guid Id { get; set; }
        public DateTime? PlaybackTime { get; set; }
        public string Url { get; set; }

        /// <summary>Carousel camera loop interval in ms (0 = not a carousel item)</summary>
        public int LoopTimeMs { get; set; }
        /// <summary>One entry per camera in the carousel loop; empty for non-carousel items</summary>
        public List<CarouselEntry> CarouselItems { get; set; } = new List<CarouselEntry>();

        /// <summary>
        /// One step of a carousel loop: the camera shown and how long it stays, in milliseconds.
        /// </summary>
        public class CarouselEntry
        {
            public Guid CamId { get; set; }
            public int TimeMs { get; set; }
        }
    }
}
