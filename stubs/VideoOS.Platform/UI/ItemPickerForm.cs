// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VideoOS.Platform.UI
{
    /// <summary>A dialog that lists items of one kind in a tree and returns the one picked.</summary>
    public class ItemPickerForm : Form
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };

        public ItemPickerForm()
        {
            Width = 320;
            Height = 420;
            Controls.Add(_tree);
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(ok);
            AcceptButton = ok;
            _tree.AfterSelect += (s, e) => SelectedItem = e.Node.Tag as Item;
        }

        public Guid KindFilter { get; set; }
        public Item SelectedItem { get; set; }

        public void Init(List<Item> items, ItemHierarchy hierarchy)
        {
            _tree.Nodes.Clear();
            foreach (Item item in items ?? new List<Item>())
                Add(_tree.Nodes, item);
        }

        private void Add(TreeNodeCollection nodes, Item item)
        {
            if (KindFilter != Guid.Empty && item.FQID.Kind != KindFilter && item.GetChildren().Count == 0)
                return;
            TreeNode node = nodes.Add(item.Name);
            node.Tag = item;
            if (SelectedItem != null && item.FQID.ObjectId == SelectedItem.FQID.ObjectId)
                _tree.SelectedNode = node;
            foreach (Item child in item.GetChildren())
                Add(node.Nodes, child);
        }
    }
}
