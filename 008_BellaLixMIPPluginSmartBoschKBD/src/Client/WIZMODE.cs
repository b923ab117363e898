namespace BellaLix.MIPPlugin.BoschKBD.Client
{
    /// <summary>
    /// The pick list the wizard shows: NONE while no mode key is held.
    /// </summary>
    public enum WIZMODE
    {
        NONE,
        EVENT,
        PRESET,
        VIEWCHANGE,
        CAMERA
    }
}
