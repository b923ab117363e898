// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Admin
{
    /// <summary>A node of the Management Client's tree: its items come from the ItemManager.</summary>
    public class ItemNode
    {
        public ItemNode(Guid kind, Guid parentKind, string name, Image image, string namePlural, Image imagePlural,
            Category category, bool includeInExport, ItemsAllowed itemsAllowed, ItemManager itemManager)
            : this(kind, parentKind, name, image, namePlural, imagePlural, category, includeInExport, itemsAllowed, itemManager, null)
        {
        }

        public ItemNode(Guid kind, Guid parentKind, string name, Image image, string namePlural, Image imagePlural,
            Category category, bool includeInExport, ItemsAllowed itemsAllowed, ItemManager itemManager, List<ItemNode> children)
        {
            Kind = kind;
            ParentKind = parentKind;
            Name = name;
            Image = image;
            NamePlural = namePlural;
            ImagePlural = imagePlural;
            Category = category;
            IncludeInExport = includeInExport;
            ItemsAllowed = itemsAllowed;
            ItemManager = itemManager;
            Children = children ?? new List<ItemNode>();
        }

        public Guid Kind { get; private set; }
        public Guid ParentKind { get; private set; }
        public string Name { get; private set; }
        public Image Image { get; private set; }
        public string NamePlural { get; private set; }
        public Image ImagePlural { get; private set; }
        public Category Category { get; private set; }
        public bool IncludeInExport { get; private set; }
        public ItemsAllowed ItemsAllowed { get; private set; }
        public ItemManager ItemManager { get; private set; }
        public List<ItemNode> Children { get; private set; }
        public PlacementHint PlacementHint { get; set; }
        public Dictionary<Guid, Icon> MapIconDictionary { get; set; }
        public System.Collections.ObjectModel.Collection<MapAlarmContextMenu> ContextMenu { get; set; }
        public List<SecurityAction> SecurityActions { get; set; }
        public Icon MapIcon { get; set; }
    }
}
