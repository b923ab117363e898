namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// The corner or edge a camera label is anchored to. Declaration order gives values 0 to 5,
    /// which the serialized labels store.
    /// </summary>
    public enum LabelPosition
    {
        TOP_LEFT,
        TOP_CENTER,
        TOP_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_CENTER,
        BOTTOM_RIGHT
    }
}
