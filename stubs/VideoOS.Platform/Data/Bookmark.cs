// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Data
{
    public class Bookmark
    {
        public FQID BookmarkFQID { get; set; }
        public FQID DeviceFQID { get; set; }
        public DateTime TimeBegin { get; set; }
        public DateTime TimeTrigged { get; set; }
        public DateTime TimeEnd { get; set; }
        public string Reference { get; set; }
        public string Header { get; set; }
        public string Description { get; set; }
    }
}
