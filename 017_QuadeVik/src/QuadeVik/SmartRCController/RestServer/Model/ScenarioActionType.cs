/*
 * Kinds of scenario action, numbered from HTTP (0) through DeviceIOOutput (5).
 */
namespace QuadeVik.SmartRCController.RestServer.Model
{
    public enum ScenarioActionType
    {
        HTTP, TCP, TriggerEvent, AbstractItem, HardwareOutput, DeviceIOOutput
    }
}
