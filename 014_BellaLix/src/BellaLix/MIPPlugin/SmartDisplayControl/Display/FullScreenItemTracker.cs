namespace BellaLix.MIPPlugin.SmartDisplayControl.Display
{
    /// <summary>
    /// Remembers which item of the shown view was last switched to full screen, and whether it
    /// still is.
    /// </summary>
    public class FullScreenItemTracker
    {
        public FullScreenItemTracker(int index, bool fullscreen)
        {
            Index = index;
            Fullscreen = fullscreen;
        }

        public int Index { get; set; }

        public bool Fullscreen { get; set; }
    }
}
