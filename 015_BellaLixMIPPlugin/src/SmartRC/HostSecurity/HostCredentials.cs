namespace BellaLix.MIPPlugin.SmartRC.HostSecurity
{
    /// <summary>
    /// What a remote host may do: everything, or nothing when the host filter does not list it.
    /// </summary>
    public enum HostCredentials
    {
        fullAccess,
        blocked
    }
}
