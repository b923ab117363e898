using System;

namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    /// <summary>
    /// TaggedShortCutItem
    /// </summary>
    public class TaggedShortCutItem : TaggedItem, IComparable<TaggedShortCutItem>
    {
        /// <summary>
        /// TaggedShortCutItem constructor
        /// </summary>
        /// <param name="it"></param>
        public TaggedShortCutItem(VideoOS.Platform.Item it) : base(it)
        {
        }

        /// <summary>
        /// Compare current instance with given instance
        /// </summary>
        /// <param name="that"></param>
        /// <returns>-1, if this instance is less than, 0 if equal, 1 if greater than</returns>
        public int CompareTo(TaggedShortCutItem that)
        {
#pragma warning disable CA1031 
            // Any failure falls back to label order, for example a missing item or a shortcut that
            // is empty or not numeric.
            try
            {
                // Only this instance's kind is checked; the other item's shortcut is parsed
                // whatever its kind.
                if (Item.FQID.Kind == VideoOS.Platform.Kind.Camera)
                {
                    int thisopt = Int32.Parse(Item.Properties["ShortCut"]);
#pragma warning disable CA1416 
                    return thisopt.CompareTo(Int32.Parse(that.Item.Properties["ShortCut"]));
#pragma warning restore CA1416 
                }
            }
#pragma warning restore CA1031 
            catch (Exception)
            { }
            return base.CompareTo(that);
        }
    }
}
