using System.IO;
using System.Xml.Serialization;

namespace QuadeVik.AbstractItem.Device.MQTT
{
    /// <summary>
    /// Extension methods over XmlSerializer. T is the static type, so the type must be public and
    /// have a parameterless constructor, as MQTTPacketSettings does.
    /// </summary>
    public static class MQTTPropertiesSerializer
    {
        /// <summary>
        /// To XML-string serialize.
        /// </summary>
        /// <returns>A XML representation of the contents of the object.</returns>
        public static string XmlSerialize<T>(this T toSerialize)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, toSerialize);
                return textWriter.ToString();
            }
        }

        /// <summary>
        /// Deserializes an object from an XML-string.
        /// </summary>
        public static T XmlDeserialize<T>(this string toDeserialize)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (StringReader textReader = new StringReader(toDeserialize))
            {
                return (T)xmlSerializer.Deserialize(textReader);
            }
        }
    }
}
