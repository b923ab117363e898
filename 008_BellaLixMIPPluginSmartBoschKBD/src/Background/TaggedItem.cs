using System;

namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    /// <summary>Item that can be coded as string including identity information</summary>
    /// <remarks>This helper class is necessary, because the ItemPicker contains more stuff than only concrete VideoOS.Platform.Item.
    /// In addition it also conaints HeadLines and EMPTY instances (in Child Mode). Obviously, the index position of each entry
    /// in the picker does not correspond to the code of the initial VideoOS.Platform.Item</remarks>
    public class TaggedItem : IComparable<TaggedItem>
    {
        private VideoOS.Platform.Item item;
        private string fullName;
        private string text = "-- NO SELECTION --";

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TaggedItem()
        { }

        /// <summary>
        /// Compare current instance with given instance
        /// </summary>
        /// <param name="that"></param>
        /// <returns>-1, if this instance is less than, 0 if equal, 1 if greater than</returns>
        public int CompareTo(TaggedItem that)
        {
            // Order follows the display label. Cameras with a shortcut start with a 10-digit
            // zero-padded number, so they sort by that number (2 before 10) and ahead of other
            // labels. A null argument throws.
            return this.ToString().CompareTo(that.ToString());
        }

        /// <summary>Item that this object is representing</summary>
        public VideoOS.Platform.Item Item
        {
            get { return item; }
            set { item = value; }
        }

        /// <summary>Full text for picker - that is path including name of item</summary>
        public string FullName
        {
            get
            {
                // Without an item, the "-- NO SELECTION --" placeholder is shown.
                if (item != null)
                    return fullName;
                return text;
            }
        }

        /// <summary>
        /// sites constructor
        /// </summary>
        /// <param name="it"></param>
        /// <param name="fullname"></param>
        public TaggedItem(VideoOS.Platform.Item it, string fullname)
        {
            fullName = fullname;
            item = it;
        }

        /// <summary>
        /// Build TaggedItem from Item
        /// </summary>
        /// <param name="it"></param>
        public TaggedItem(VideoOS.Platform.Item it)
        {
            item = it;
            if (item != null)
            {
                fullName = item.Name;
            }
            else
            {
                // A null item keeps the placeholder, so ToString and sorting still work.
                fullName = text;
            }
        }

        /// <summary>
        /// Extra description name
        /// </summary>
        public String DescriptionName
        {
            #pragma warning disable CA1416 
            get
            {
                if (item != null)
                {
                    if (item.FQID.Kind == VideoOS.Platform.Kind.TriggerEvent)
                    {
                        return "User defined Event / " + FullName;
                    }
                    if (item.FQID.Kind == VideoOS.Platform.Kind.Camera)
                    {
                        string shortCut = item.Properties["ShortCut"];
                        // An empty shortcut is not parsed, and the label then starts with " - ".
                        if (!shortCut.Equals(string.Empty))
                        {
                            // Padding makes text order match number order, e.g. "7" becomes
                            // "0000000007". A non-numeric shortcut throws FormatException here.
                            shortCut = Int32.Parse(shortCut).ToString("D" + 10);
                        }
                        return shortCut + " - " + FullName;
                    }

                    // Any kind other than trigger event or camera is labelled as an output.
                    return "Output / " + FullName;
                }

                return FullName;
            }
            #pragma warning restore CA1416 
        }

        /// <summary>
        /// Get Description Name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return DescriptionName;
        }
    }
}
