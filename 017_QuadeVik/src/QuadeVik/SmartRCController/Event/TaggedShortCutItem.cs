/*
 * Wraps a platform Item so lists can be ordered by camera shortcut number, falling back to name
 * order. Shortcut values are read live from the camera configuration on each comparison.
 */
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
                // Only the first client settings entry counts: the loop returns on its first pass,
                // and an empty folder yields 0, which sorts before positive shortcuts.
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
            // Only this item's kind is checked; any exception, such as a null other item or a
            // failed configuration lookup, falls through to name comparison.
            if (Item.FQID.Kind == Kind.Camera) 
               return ShortCut.CompareTo(that.ShortCut); 
            }
            catch (Exception)
            {
            }
            // Otherwise by name, as part 008's twin of this class falls back to label order.
            return string.Compare(Item.Name, that.Item.Name, StringComparison.CurrentCulture); }
    }
}
