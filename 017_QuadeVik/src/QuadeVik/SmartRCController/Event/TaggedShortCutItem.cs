using System;
using VideoOS.Platform;
using VideoOS.Platform.ConfigurationItems;

namespace QuadeVik.SmartRCController.Event
{
    public class TaggedShortCutItem : IComparable<TaggedShortCutItem>
    {
        public TaggedShortCutItem(Item it) { this.Item = it; }
        public int ShortCut
        {
            get
            {
                foreach (ClientSettings items in new Camera(Item.FQID).ClientSettingsFolder.ClientSettings)
                    {
                        return items.Shortcut;
                    }
                
                return 0;
            }
        }
        public Item Item { get; private set; }
        public int CompareTo(TaggedShortCutItem that)
        {
            try 
            { 
            if (Item.FQID.Kind == Kind.Camera) 
               return ShortCut.CompareTo(that.ShortCut); 
            }
            catch (Exception)
            {
            }
            return this.CompareTo(that); }
    }
}
