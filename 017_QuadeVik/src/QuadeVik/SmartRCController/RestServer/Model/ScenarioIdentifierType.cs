/*
 * Scenario is identified by Name or ID; Name is the default 0.
 */
namespace QuadeVik.SmartRCController.RestServer.Model
{
    public enum ScenarioIdentifierType
    {
        Name, ID
    }
}
