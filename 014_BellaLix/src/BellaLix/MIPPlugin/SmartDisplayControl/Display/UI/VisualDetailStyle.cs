namespace BellaLix.MIPPlugin.SmartDisplayControl.Display.UI
{
    /// <summary>
    /// Specification of visual-details-handling in insepctors.
    /// </summary>
    public enum VisualDetailStyle
    {
        /// <summary>
        /// One visual detail replaces the otherone
        /// </summary>
        replace,

        /// <summary>
        /// There is only one visual detail in one window, if you change the vd,
        /// the window gets closed and a new one is opened
        /// </summary>
        window,

        /// <summary>
        /// layed in grid 3 visual details above eachother
        /// </summary>
        onBottom,

        /// <summary>
        /// one inspector per window and one visual detail in each popup
        /// </summary>
        popup
    }
}
