/*
 * Converts instances of T to an XML string and back with an XmlSerializer built on each call for T
 * plus any ExtraTypes. Both directions must use the same ExtraTypes so that derived types written
 * by one can be read by the other.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace BellaLix.MIPPlugin.SmartControlRoom.Background
{
    /// <summary>
    /// Class serializes objects to XML strings and deserializes them from XML strings
    /// </summary>
    public class XmlSerializationTask<T> where T : class, new()
    {
        /// <summary>
        /// Read on every call, so a change applies to the next serialize or deserialize.
        /// </summary>
        public Type[] ExtraTypes { get; set; }

        public string SerializeObjectToString(T source)
        {
            System.Text.StringBuilder resultBuilder = new System.Text.StringBuilder(String.Empty);
            using (StringWriter stringWriter = new StringWriter(resultBuilder))
            {
                XmlSerializer ser = new XmlSerializer(typeof(T), ExtraTypes);
                ser.Serialize(stringWriter, source);
            }
            // The writer has been disposed by now, but the builder still holds the full XML text.
            return resultBuilder.ToString();
        }

        public T DeserializeFromString(string source)
        {
            T returnSessionState;

            using (StringReader stringReader = new StringReader(source))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T), ExtraTypes);
                // Malformed XML makes Deserialize throw InvalidOperationException, which leaves
                // this method.
                returnSessionState = serializer.Deserialize(stringReader) as T;
            }

            return returnSessionState;
        }
    }
}
