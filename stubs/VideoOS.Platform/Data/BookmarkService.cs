// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VideoOS.Platform.Data
{
    /// <summary>The bookmarks of the site's recordings; the stand-in keeps those created through it.</summary>
    public class BookmarkService
    {
        private static readonly BookmarkService _instance = new BookmarkService();
        private readonly List<Bookmark> _bookmarks = new List<Bookmark>();

        public static BookmarkService Instance
        {
            get { return _instance; }
        }

        public Bookmark BookmarkCreate(FQID deviceFQID, DateTime timeBegin, DateTime timeTrigged, DateTime timeEnd, string reference, string header, string description)
        {
            Bookmark bookmark = new Bookmark { BookmarkFQID = new FQID(deviceFQID.ServerId, deviceFQID.ObjectId, Guid.NewGuid(), FolderType.No, Guid.Empty), DeviceFQID = deviceFQID, TimeBegin = timeBegin, TimeTrigged = timeTrigged, TimeEnd = timeEnd, Reference = reference, Header = header, Description = description };
            lock (_bookmarks)
                _bookmarks.Add(bookmark);
            return bookmark;
        }

        /// <summary>The bookmarks that begin in [startTime, startTime + duration µs) on the server, for the devices when given, at most maxCount.</summary>
        public Bookmark[] BookmarkSearchTime(ServerId serverId, DateTime startTime, long durationMicroSeconds, int maxCount, Guid[] kinds, FQID[] devices)
        {
            DateTime endTime = startTime.AddTicks(durationMicroSeconds * 10);
            lock (_bookmarks)
                return _bookmarks.Where(b => b.TimeBegin >= startTime && b.TimeBegin < endTime
                    && (serverId == null || b.DeviceFQID.ServerId == null || b.DeviceFQID.ServerId.Equals(serverId))
                    && (devices == null || devices.Any(d => d.ObjectId == b.DeviceFQID.ObjectId)))
                    .Take(maxCount).ToArray();
        }
    }
}
