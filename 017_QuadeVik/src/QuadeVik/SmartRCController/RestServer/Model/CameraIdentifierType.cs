/*
 * Ways to identify a camera: Name (0, the default), ID or ShortCutNumber.
 */
using QuadeVik.SmartRCController.RestServer.Model;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public enum CameraIdentifierType
    {
        Name, ID, ShortCutNumber
    }
}
