using System;

namespace QuadeVik.AbstractItem.Device.Event
{
    /// <summary>
    /// The counter rule of an abstract item, read from its stored rule string
    /// "triggerrule;triggervalue;minvalue;maxvalue;resetvalue;reseteventid"
    /// (e.g. "2;5;0;10;0;00000000-0000-0000-0000-000000000000"). Missing or bad parts keep their
    /// defaults.
    /// </summary>
    public class VirtualCounterRule
    {
        private int _TriggerRule = (int)AI_Action_Counter_EventsAction.TriggerRuleTypes.Equals;
        private int _Triggervalue = 0;
        private int _MinValue = 0;
        private int _MaxValue = int.MaxValue;
        private int _ResetValue = 0;
        private Guid _ResetEventId = Guid.Empty;

        public VirtualCounterRule(string ruleString)
        {
            string[] parts = (ruleString ?? string.Empty).Split(';');
            int value;
            if (parts.Length > 0 && int.TryParse(parts[0], out value))
                _TriggerRule = value;
            if (parts.Length > 1 && int.TryParse(parts[1], out value))
                _Triggervalue = value;
            if (parts.Length > 2 && int.TryParse(parts[2], out value))
                _MinValue = value;
            if (parts.Length > 3 && int.TryParse(parts[3], out value))
                _MaxValue = value;
            if (parts.Length > 4 && int.TryParse(parts[4], out value))
                _ResetValue = value;
            Guid id;
            if (parts.Length > 5 && Guid.TryParse(parts[5], out id))
                _ResetEventId = id;
        }

        /// <summary>
        /// One of AI_Action_Counter_EventsAction.TriggerRuleTypes.
        /// </summary>
        public int TriggerRule { get { return _TriggerRule; } }
        public int Triggervalue { get { return _Triggervalue; } }
        public int MinValue { get { return _MinValue; } }
        public int MaxValue { get { return _MaxValue; } }
        public int ResetValue { get { return _ResetValue; } }

        /// <summary>
        /// The event that resets the counter, Guid.Empty for none.
        /// </summary>
        public Guid ResetEventId { get { return _ResetEventId; } }

        public override string ToString()
        {
            return string.Join(";", _TriggerRule, _Triggervalue, _MinValue, _MaxValue, _ResetValue, _ResetEventId);
        }
    }
}
