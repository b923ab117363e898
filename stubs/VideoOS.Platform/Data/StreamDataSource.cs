// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    /// <summary>
    /// The streams of a camera. A camera of the stand-in's site has the streams its item names in
    /// p.Streams ("name;name", the first is the default), else one default stream.
    /// </summary>
    public class StreamDataSource
    {
        private readonly Item _item;

        public StreamDataSource(Item item)
        {
            _item = item;
        }

        public List<DataType> GetTypes()
        {
            List<DataType> types = new List<DataType>();
            string streams;
            string[] names = _item.Properties.TryGetValue("Streams", out streams) ? streams.Split(';') : new[] { "Video stream 1" };
            for (int i = 0; i < names.Length; i++)
            {
                byte[] id = _item.FQID.ObjectId.ToByteArray();
                id[15] = (byte)(i + 1);
                DataType type = new DataType(new Guid(id), names[i]);
                type.Properties["Default"] = i == 0 ? "Yes" : "No";
                types.Add(type);
            }
            return types;
        }
    }
}
