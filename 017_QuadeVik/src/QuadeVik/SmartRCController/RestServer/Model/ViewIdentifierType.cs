/*
 * View is identified by Name or ID; unset values default to Name.
 */
using QuadeVik.SmartRCController.RestServer.Model;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public enum ViewIdentifierType
    {
        Name, ID
    }
}
