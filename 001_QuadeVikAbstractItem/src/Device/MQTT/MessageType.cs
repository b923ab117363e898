/*
 * Declares the message formats JSON, PayloadMsg and Unknown.
 */
namespace QuadeVik.AbstractItem.Device.MQTT
{
    public enum MessageType { JSON, PayloadMsg, Unknown }
}
