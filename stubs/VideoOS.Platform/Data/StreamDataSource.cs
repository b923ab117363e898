// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    /// <summary>The streams of a camera; a camera of the site has one, its default stream.</summary>
    public class StreamDataSource
    {
        private readonly Item _item;

        public StreamDataSource(Item item)
        {
            _item = item;
        }

        public List<DataType> GetTypes()
        {
            DataType stream = new DataType { Id = _item.FQID.ObjectId, Name = "Video stream 1" };
            stream.Properties["Default"] = "Yes";
            return new List<DataType> { stream };
        }
    }
}
