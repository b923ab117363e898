/*
 * Wraps a platform Item so lists and combo boxes can show and sort it by name, with a fixed
 * placeholder text when no item is held.
 */
using System;
using VideoOS.Platform;

namespace QuadeVik.SmartRCController.Admin
{
    public class TaggedItem : IComparable<TaggedItem>
    {
        private string text = "-- NO EVENT --";

        private Item item;

        public int CompareTo(TaggedItem that)
        {
            return this.Text.CompareTo(that.Text);
        }

        public TaggedItem(Item it)
        {
            this.item = it;
        }

        public Item Value
        {
            get { return item; }
            set { item = value; }
        }

        public string Text
        {
            get
            {
                // A null item shows the placeholder, so empty entries still display and sort next
                // to named ones.
                return (item == null) ? this.text : item.Name;
            }
        }

        override public string ToString()
        {
            return this.Text;
        }
    }
}
