// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;
using System.Windows.Forms;

namespace VideoOS.Platform.Admin
{
    /// <summary>Serves an ItemNode's items and the controls that show and edit them.</summary>
    public abstract class ItemManager
    {
        /// <summary>The item shown in the detail control.</summary>
        public Item CurrentItem { get; set; }

        public abstract void Init();
        public abstract void Close();

        public virtual ItemNodeUserControl GenerateOverviewUserControl() { return null; }
        public virtual UserControl GenerateDetailUserControl() { return null; }
        public virtual List<DetailedUserControl> GenerateDetailUserControlList() { return null; }
        public virtual void FillUserControl(Item item) { CurrentItem = item; }
        public virtual void ClearUserControl() { CurrentItem = null; }
        public virtual void ReleaseUserControl() { }
        public virtual bool ValidateAndSaveUserControl() { return true; }
        public virtual bool DisableUserControlWhenNoItemIsSelected { get { return false; } }
        public virtual bool IsContextMenuValid(string command) { return true; }
        public virtual string GetItemStatusDetails(Item item, string language) { return ""; }
        public virtual Item GetItem(FQID fqid) { return null; }
        public virtual List<Item> GetItems() { return new List<Item>(); }
        public virtual List<Item> GetItems(Item parentItem) { return new List<Item>(); }
        public virtual void DeleteItem(Item item) { }
        public virtual OperationalState GetOperationalState(Item item) { return OperationalState.Ok; }
        public virtual System.Collections.ObjectModel.Collection<VideoOS.Platform.Data.EventGroup> GetKnownEventGroups(System.Globalization.CultureInfo culture) { return new System.Collections.ObjectModel.Collection<VideoOS.Platform.Data.EventGroup>(); }
        public virtual System.Collections.ObjectModel.Collection<VideoOS.Platform.Data.EventType> GetKnownEventTypes(System.Globalization.CultureInfo culture) { return new System.Collections.ObjectModel.Collection<VideoOS.Platform.Data.EventType>(); }
    }
}
