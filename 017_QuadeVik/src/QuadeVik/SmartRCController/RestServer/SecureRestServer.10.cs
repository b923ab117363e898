namespace QuadeVik.SmartRCController.RestServer
{
    // Secure REST Server Host
    public partial class SecureRestServer
    {
    }
}
