// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform
{
    public class FQID
    {
        public FQID()
        {
        }

        public FQID(ServerId serverId)
        {
            ServerId = serverId;
        }

        public FQID(ServerId serverId, Guid parentId, Guid objectId, FolderType folderType, Guid kind)
        {
            ServerId = serverId;
            ParentId = parentId;
            ObjectId = objectId;
            FolderType = folderType;
            Kind = kind;
        }

        public FQID(ServerId serverId, Guid parentId, string objectIdString, FolderType folderType, Guid kind)
        {
            ServerId = serverId;
            ParentId = parentId;
            ObjectIdString = objectIdString;
            FolderType = folderType;
            Kind = kind;
        }

        public ServerId ServerId { get; set; }
        public Guid ParentId { get; set; }
        public Guid ObjectId { get; set; }
        public string ObjectIdString { get; set; }
        public FolderType FolderType { get; set; }
        public Guid Kind { get; set; }

        /// <summary>True when both name the same object (same object id and id string).</summary>
        public bool EqualGuids(FQID other)
        {
            return other != null && other.ObjectId == ObjectId && other.ObjectIdString == ObjectIdString;
        }

        public override string ToString()
        {
            return "FQID: Server=" + ServerId + ", Parent=" + ParentId + ", Object=" + ObjectId
                + (ObjectIdString != null ? " (" + ObjectIdString + ")" : "") + ", Kind=" + Kind + ", FolderType=" + FolderType;
        }
    }
}
