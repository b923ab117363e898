// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Admin
{
    public enum OperationalState
    {
        Ok,
        Warning,
        Error,
        Disabled,
        OkActive,
        WarningActive
    }
}
