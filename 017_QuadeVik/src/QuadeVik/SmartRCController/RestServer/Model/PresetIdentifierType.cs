/*
 * Preset is identified by Name or ID; Name is 0, the default.
 */
using QuadeVik.SmartRCController.RestServer.Model;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public enum PresetIdentifierType
    {
        Name, ID
    }
}
