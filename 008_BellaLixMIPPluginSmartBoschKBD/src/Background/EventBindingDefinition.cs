using System;
using System.Collections.Generic;
using BellaLix.MIPPlugin.SmartBoschKBD.Background;

namespace BellaLix.MIPPlugin.BoschKBD.Background
{
    /// <summary>
    /// Binds a number typed on the keyboard in event mode to an output or a user-defined event.
    /// The options page stores the list as XML under "EventMapping".
    /// </summary>
    public class EventBindingDefinition
    {
        /// <summary>
        /// The number typed before enter. Several bindings may share a number; all of them fire.
        /// </summary>
        public int KeyBoardNumber { get; set; }

        /// <summary>
        /// Object id of the output or user-defined event to trigger.
        /// </summary>
        public Guid TriggerEvent { get; set; }

        /// <summary>
        /// An empty string gives an empty list; other text must be a list written by
        /// CreateXmlStringFromList, or the serializer throws.
        /// </summary>
        public static List<EventBindingDefinition> CreateListFromXmlString(string xml)
        {
            if (string.IsNullOrEmpty(xml) || xml.Trim().Length == 0)
            {
                return new List<EventBindingDefinition>();
            }
            return new XmlSerializationTask<List<EventBindingDefinition>>().DeserializeFromString(xml);
        }

        public static string CreateXmlStringFromList(List<EventBindingDefinition> list)
        {
            return new XmlSerializationTask<List<EventBindingDefinition>>().SerializeObjectToString(list);
        }
    }
}
