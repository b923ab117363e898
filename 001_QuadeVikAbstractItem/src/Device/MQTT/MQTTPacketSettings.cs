/*
 * Describes one JSON data point carried over MQTT: its topic, whether it is subscribed and
 * published, where the identifying attribute sits in the JSON object, and the strings that mean
 * active and inactive. A parameterless constructor and public read-write properties let
 * XmlSerializer round-trip it. ActiveValue and InActiveValue are parsed either as numeric
 * condition groups or as sets of strings. The GetSend… methods take the first parsed entry as the
 * value to transmit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeVik.AbstractItem.Device.MQTT
{
    /// <summary>
    /// Connection properties for one MQTT JSON packet
    /// </summary>
    [Serializable]
    public class MQTTPacketSettings
    {
        /// <summary>
        /// Not set by the parameterless or identifier-only constructors, so those leave it at the
        /// enum's default value.
        /// </summary>
        private MessageType _msgType;

        private Boolean _IsTrigger = false;
        // Subscribe?
        private Boolean _Subscribe = true;
        // Publish?
        private Boolean _Publish = true;
        // Topic for communication
        private string _Topic = "AI";
        // Root name of "dataobject"
        private string _JsonObjectName = "data";
        // Type of objectidentifier inside JSON data "dataobject"
        private AttributeType _IdentifierType = AttributeType.Dezimal;
        // Name of objectidentifier inside JSON data "dataobject"
        private string _IdentifierName = "item";
        // Value of objectidentifier inside JSON data "dataobject"
        private string _IdentifierValue = "0";
        // Attribute to toggle
        private string _AttributeName = "value";
        // Type of value of attribute
        private AttributeType _attributeType = AttributeType.Boolean;
        // Value to send to toggle OBJECT ON
        private string _ActiveValue = String.Empty;
        // Value to send to toggle OBJECT OFF
        private string _InActiveValue = String.Empty;


        public MQTTPacketSettings()
        {
        }

        public MQTTPacketSettings(string topic, MessageType msgType, bool sub, bool pub, string jsonObjectName, AttributeType identifierType, string identifierName, string identifierValue, AttributeType attributeType, string attributeName, string activeValue, string inactiveValue, bool isTrigger)
        {
            _Topic = topic;
            _msgType = msgType;
            _Subscribe = sub;
            _Publish = pub;
            _JsonObjectName = jsonObjectName;
            _IdentifierType = identifierType;
            _IdentifierName = identifierName;
            _IdentifierValue = identifierValue;
            _attributeType = attributeType;
            _AttributeName = attributeName;
            _ActiveValue = activeValue;
            _InActiveValue = inactiveValue;
            _IsTrigger = isTrigger;
        }

        /// <summary>
        /// Only the identifier changes; topic, JSON names and flags keep the field defaults, such
        /// as topic "AI" and attribute "value".
        /// </summary>
        public MQTTPacketSettings(string identifierValue)
        {
            _IdentifierValue = identifierValue;
        }

        /// <summary>
        /// The text between the first two '|' in topicBaseFilter is replaced by the identifier,
        /// zero-padded to that text's width. Example: "dev/|xxx|/set" with "7" gives index 4, count
        /// 5, width 3, "007", then "dev/007/set". An identifier at least as long as the width is
        /// not padded. Exceptions, such as a non-integer identifier or a filter with no '|', are
        /// swallowed and Topic keeps "AI"; the identifier is stored in every case.
        /// </summary>
        public MQTTPacketSettings(string identifierValue, bool individual, string topicBaseFilter)
        {
            if (individual)
            {
                try
                {
                    int index = topicBaseFilter.IndexOf('|');
                    int count = topicBaseFilter.IndexOf('|', index + 1) - index + 1;
                    int maxLength = topicBaseFilter.Substring(index, count).Length - 2;
                    string value = string.Empty;
                    if (identifierValue.Length < maxLength)
                    {
                        value = int.Parse(identifierValue).ToString("D" + maxLength.ToString());
                    }
                    else
                    {
                        value = int.Parse(identifierValue).ToString();
                    }
                    topicBaseFilter = topicBaseFilter.Remove(index, count);
                    _Topic = topicBaseFilter.Insert(index, value);
                }
                catch (Exception) { }
            }
            _IdentifierValue = identifierValue;
        }

        public bool DoSubscribe
        {
            get
            {
                return _Subscribe;
            }
            set
            {
                _Subscribe = value;
            }
        }

        public bool DoPublish
        {
            get
            {
                return _Publish;
            }
            set
            {
                _Publish = value;
            }
        }

        public string Topic
        {
            get
            {
                return _Topic;
            }
            set
            {
                _Topic = value;
            }
        }

        public MessageType MsgType
        {
            get
            {
                return _msgType;
            }
            set
            {
                _msgType = value;
            }
        }

        public string JsonObjectName
        {
            get
            {
                return _JsonObjectName;
            }
            set
            {
                _JsonObjectName = value;
            }
        }

        public AttributeType IdentifierType
        {
            get
            {
                return _IdentifierType;
            }
            set
            {
                _IdentifierType = value;
            }
        }

        public string IdentifierName
        {
            get
            {
                return _IdentifierName;
            }
            set
            {
                _IdentifierName = value;
            }
        }

        public string IdentifierValue
        {
            get
            {
                return _IdentifierValue;
            }
            set
            {
                _IdentifierValue = value;
            }
        }

        public AttributeType AttributeType
        {
            get
            {
                return _attributeType;
            }
            set
            {
                _attributeType = value;
            }
        }

        public string AttributeName
        {
            get
            {
                return _AttributeName;
            }
            set
            {
                _AttributeName = value;
            }
        }

        /// <summary>
        /// Its text is read both as numeric conditions and as a string list by the parse functions
        /// below; InActiveValue uses the same formats.
        /// </summary>
        public string ActiveValue
        {
            get
            {
                return _ActiveValue;
            }
            set
            {
                _ActiveValue = value;
            }
        }

        public string InActiveValue
        {
            get
            {
                return _InActiveValue;
            }
            set
            {
                _InActiveValue = value;
            }
        }

        public bool IsTrigger
        {
            get
            {
                return _IsTrigger;
            }
            set
            {
                _IsTrigger = value;
            }
        }

        #region Parse Functions
        internal List<NumericConditionGroup> GetActiveNumericConditionGroups() =>
            ParseNumericConditionGroups(ActiveValue);

        internal List<NumericConditionGroup> GetInactiveNumericConditionGroups() =>
            ParseNumericConditionGroups(InActiveValue);

        /// <summary>
        /// Groups are separated by ',' or ';' and are OR'ed together; the parts within a group are
        /// joined by '&amp;' and AND'ed. Example: "==1 &amp; &gt;0, &lt;-5" yields two groups,
        /// {Equal 1, Greater 0} and {Less -5}. Unparsable parts are dropped silently, as is any
        /// group left with no condition. "&gt;=5" is not supported: "=5" fails to parse, so it is
        /// dropped.
        /// </summary>
        private List<NumericConditionGroup> ParseNumericConditionGroups(string input)
        {
            var result = new List<NumericConditionGroup>();
            if (string.IsNullOrWhiteSpace(input))
                return result;

            var orParts = input.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var orPart in orParts)
            {
                var andGroup = new NumericConditionGroup();
                var andParts = orPart.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var rawPart in andParts)
                {
                    var part = rawPart.Trim();
                    NumericCondition cond = null;

                    if (part.StartsWith("!="))
                    {
                        if (int.TryParse(part.Substring(2), out int val))
                            cond = new NumericCondition { Operator = NumericOperator.NotEqual, Value = val };
                    }
                    else if (part.StartsWith("=="))
                    {
                        if (int.TryParse(part.Substring(2), out int val))
                            cond = new NumericCondition { Operator = NumericOperator.Equal, Value = val };
                    }
                    else if (part.StartsWith(">"))
                    {
                        if (int.TryParse(part.Substring(1), out int val))
                            cond = new NumericCondition { Operator = NumericOperator.Greater, Value = val };
                    }
                    else if (part.StartsWith("<"))
                    {
                        if (int.TryParse(part.Substring(1), out int val))
                            cond = new NumericCondition { Operator = NumericOperator.Less, Value = val };
                    }
                    else
                    {
                        // A bare number means equality, so "3" and "==3" give the same condition;
                        // int.TryParse also accepts surrounding spaces and a sign.
                        if (int.TryParse(part, out int val))
                            cond = new NumericCondition { Operator = NumericOperator.Equal, Value = val };
                    }

                    if (cond != null)
                        andGroup.AndConditions.Add(cond);
                }

                if (andGroup.AndConditions.Count > 0)
                    result.Add(andGroup);
            }

            return result;
        }

        internal HashSet<string> GetActiveStringValueList() =>
            ParseStringValues(ActiveValue);

        internal HashSet<string> GetInactiveStringValueList() =>
            ParseStringValues(InActiveValue);

        /// <summary>
        /// Accepts three forms. A JSON array such as ["on","1"] gives {on, 1}. A single JSON string
        /// keeps commas inside it, so "a,b" stays one value. Anything else is split as CSV on ','
        /// or ';' with quotes trimmed, so on; yes gives {on, yes}. The HashSet drops duplicates.
        /// </summary>
        private HashSet<string> ParseStringValues(string input)
        {
            var result = new HashSet<string>();

            if (string.IsNullOrWhiteSpace(input))
                return result;

            string trimmedInput = input.Trim();

            try
            {
                // Try parsing as array
                if (trimmedInput.StartsWith("[") && trimmedInput.EndsWith("]"))
                {
                    var parsed = System.Text.Json.JsonSerializer.Deserialize<List<string>>(trimmedInput);
                    if (parsed != null)
                        result = parsed.ToHashSet();
                }
                else if (trimmedInput.StartsWith("\"") && trimmedInput.EndsWith("\""))
                {
                    string str = System.Text.Json.JsonSerializer.Deserialize<string>(trimmedInput);
                    result.Add(str);
                }
                else
                {
                    // CSV fallback with quote trimming
                    result = trimmedInput.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => s.Trim().Trim('"'))
                        .ToHashSet();
                }
            }
            catch
            {
                // JSON parse failed, fallback to CSV
                result = trimmedInput.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim().Trim('"'))
                    .ToHashSet();
            }

            return result;
        }



        /// <summary>
        /// Returns the operand of the first condition in the first group, whatever its operator:
        /// "&gt;5" gives 5 and "!=0" gives 0. An empty or unparsable value gives 0.
        /// </summary>
        internal int GetSendActiveDezimalValue()
        {
            var groups = GetActiveNumericConditionGroups();
            if (groups.Count == 0 || groups[0].AndConditions.Count == 0)
                return 0;

            return groups[0].AndConditions[0].Value;
        }

        internal int GetSendInactiveDezimalValue()
        {
            var groups = GetInactiveNumericConditionGroups();
            if (groups.Count == 0 || groups[0].AndConditions.Count == 0)
                return 0;

            return groups[0].AndConditions[0].Value;
        }

        /// <summary>
        /// Returns the first element the set enumerates, or an empty string when nothing was
        /// parsed.
        /// </summary>
        internal string GetSendActiveStringValue() =>
            GetActiveStringValueList().FirstOrDefault() ?? string.Empty;

        internal string GetSendInactiveStringValue() =>
            GetInactiveStringValueList().FirstOrDefault() ?? string.Empty;
        #endregion
    }
}
