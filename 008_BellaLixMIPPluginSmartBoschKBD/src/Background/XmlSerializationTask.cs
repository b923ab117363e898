/*
 * Round-trips an object of type T to and from an XML string with XmlSerializer. Both directions
 * build a serializer from typeof(T) plus ExtraTypes.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    public class XmlSerializationTask<T> where T: class, new()
    {
        /// <summary>
        /// Both methods use this list, so deserializing needs the same extra types that were known
        /// when serializing.
        /// </summary>
        public Type[] ExtraTypes { get; set; }

        public string SerializeObjectToString(T source)
        {
            StringBuilder sb = new StringBuilder(string.Empty);
            using (StringWriter textWriter = new StringWriter(sb))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T), ExtraTypes);
                xmlSerializer.Serialize(textWriter, source);
            }

            return sb.ToString();
        }

        public T DeserializeFromString(string source)
        {
            T item = null;
            using (StringReader textReader = new StringReader(source))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T), ExtraTypes);
                // Using 'as' gives null if the deserialized root is not a T. Malformed XML throws
                // from Deserialize instead.
                item = xmlSerializer.Deserialize(textReader) as T;
            }
            return item;
        }
    }
}
