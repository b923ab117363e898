/*
 * Pairs a platform Item with a label for lists. Text, ToString and CompareTo use the item's own
 * Name whenever an item is set. They fall back to the stored label, either the constructor's name
 * or "-- No Item --", only when the item is null.
 */
using System;
using VideoOS.Platform;


namespace BellaLix.MIPPlugin.SmartControlRoom
{
    public class TaggedItemOwn
    {

        /// <summary>
        /// Orders by Text using a culture-sensitive string comparison; that must not be null.
        /// </summary>
        public int CompareTo(TaggedItemOwn that)
        {
            return this.Text.CompareTo(that.Text);
        }
        VideoOS.Platform.Item item = null;
        string text = "-- No Item --";

        public Item Value
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
            }
        }

        public string Text
        {
            get
            {
                if (item != null)
                {
                    return item.Name;
                }
                else
                {
                    return text;
                }
            }
        }

        public TaggedItemOwn(Item it)
        {
            this.item = it;
        }

        public TaggedItemOwn(Item it, string name)
        {
            this.item = it;
            this.text = name;
        }

        public override string ToString()
        {
            return Text;
        }


    }
}
