namespace BellaLix.MIPPlugin.SmartRC.Client
{
    /// <summary>
    /// What a special play view item shows: the live video, or a playback loop around the play
    /// time. The values are stored as numbers in the view item's "PreviewType" property.
    /// </summary>
    public enum PreviewType
    {
        live = 0,
        playloop = 1
    }
}
