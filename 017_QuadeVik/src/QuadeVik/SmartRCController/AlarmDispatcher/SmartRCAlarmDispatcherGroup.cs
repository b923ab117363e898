/*
 * Tracks which alarm each shared-monitor rule is showing and picks the rule that should show the
 * next one. CategoryItem is a simple name/number pair. SmartRCAlarmDispatcherGroup keeps its rules
 * sorted by SharedIndex and holds a queue of alarms that could not be shown yet. For each new
 * alarm a caller asks getRuleToSend for a rule or a queue decision, then uses insertAlarmToQueue,
 * getRuleToRemove and removeAlarmFromQueue as alarms are replaced or closed. Rule
 * DispatchingStatus objects are read here and reset by the callers, so both sides depend on the
 * same fields: AlarmId, SentToMonitorAtTicks and AlarmPriority.
 */
using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Proxy.Alarm;

namespace QuadeVik.SmartRCController.AlarmDispatcher
{
    public class CategoryItem
    {
        private string _Key;
        private int _number;
        private bool _IsSelected;

        public CategoryItem(string name, int number)
        {
            _Key = name;
            _number = number;
        }
        /// <summary>
        /// Returns the name, so any display that falls back to ToString shows the category name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }


        public string Name
        {
            get
            {
                return _Key;
            }
            set
            {
                _Key = value;
            }
        }

        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }
    }

    /// <summary>
    /// Groups the rules that share monitors and the queue of alarms waiting for a free monitor in
    /// that group.
    /// </summary>
    public class SmartRCAlarmDispatcherGroup
    {
        /// <summary>
        /// Used on every rule check to fetch the configuration, which resolves a rule's SmartRCId
        /// to its controller and its ConnectionOK state.
        /// </summary>
        private SmartRCControllerBackgroundPlugin _bgPlugin = null;
        /// <summary>
        /// Kept in ascending SharedIndex order by insertRule; every scan below walks the rules in
        /// that order.
        /// </summary>
        private List<SmartRCAlarmDispatcherRule> alarmDispatcherRules = new List<SmartRCAlarmDispatcherRule>();

        /// <summary>
        /// Each entry holds only an alarm id and priority; the head of this list is the next alarm
        /// handed out when a monitor becomes free.
        /// </summary>
        private List<QueuedAlarm> _QueuedAlarmList = new List<QueuedAlarm>();

        public SmartRCAlarmDispatcherGroup(SmartRCControllerBackgroundPlugin bgPlugin)
        {
            _bgPlugin = bgPlugin;
        }

        /// <summary>
        /// The setter stores the given list as is and does not re-sort it by SharedIndex.
        /// </summary>
        public List<SmartRCAlarmDispatcherRule> AlarmDispatcherRulesInGroup
        {
            get
            {
                return this.alarmDispatcherRules;
            }
            set
            {
                this.alarmDispatcherRules = value;
            }
        }

        public List<QueuedAlarm> QueuedAlarmList
        {
            get
            {
                return this._QueuedAlarmList;
            }
        }

        /// <summary>
        /// Each insert re-sorts the whole list and replaces the list reference. OrderBy is stable,
        /// so rules with equal SharedIndex keep their insertion order. A list obtained earlier
        /// through AlarmDispatcherRulesInGroup does not see later inserts.
        /// </summary>
        internal void insertRule(SmartRCAlarmDispatcherRule rule)
        {
            alarmDispatcherRules.Add(rule);
            alarmDispatcherRules = alarmDispatcherRules.OrderBy(o => o.SharedIndex).ToList();
        }

        /// <summary>
        /// Returns a two-element array: [0] is the chosen rule or null, and [1] is a bool that asks
        /// the caller to queue the alarm. The first pass checks whether any enabled rule shows an
        /// alarm on a connected controller. If none does, the group is idle and the first matching
        /// connected rule wins. Otherwise the busy branch below applies.
        /// </summary>
        internal object[] getRuleToSend(int priority, int categoryNumber, QueueBehavior dispatchBehavior)
        {
            SmartRCAlarmDispatcherRule earliestSentTo = null;

            bool queue = false;
            // Stays true only while no enabled rule has a non-empty AlarmId on a connected
            // controller.
            bool noAllClientsOff = true;

            foreach (SmartRCAlarmDispatcherRule rule in alarmDispatcherRules)
            {
                if (rule.Enabled)
                {
                    DispatchingStatus status = rule.DispatchingStatus;
                    SmartRCControllerInstance scCont = SmartRCControllerConfiguration.Instance(_bgPlugin).SmartControllerInstanceById(rule.SmartRCId);
                    if (status != null && !status.AlarmId.Equals(Guid.Empty) && scCont.ConnectionOK)
                    {
                        noAllClientsOff = false;
                        break;
                    }
                }
            }

            if (noAllClientsOff)
            {

                // Idle branch, in SharedIndex order. Example: A is disconnected, B is connected
                // and C comes after B. A is logged and skipped, B is chosen, and C's status is set
                // to null. Enabled rules that do not match the category are also nulled.
                for (int i = 0; i < alarmDispatcherRules.Count; i++)
                {
                    SmartRCAlarmDispatcherRule rule = alarmDispatcherRules[i];
                    bool match = rule.CheckCategoryMatch(categoryNumber);
                    if (rule.Enabled && earliestSentTo == null && match)
                    {
                        SmartRCControllerInstance scCont = SmartRCControllerConfiguration.Instance(_bgPlugin).SmartControllerInstanceById(rule.SmartRCId);
                        if (scCont.ConnectionOK)
                        {
                            earliestSentTo = rule;
                        }
                        else
                        {
                            Logging.Logging.getLoggingInstance().printOut("Select next monitor as " + scCont.Name + " is not connected...", false);
                        }
                    }
                    else if (rule.Enabled)
                    {
                        rule.DispatchingStatus = null;
                        continue;
                    }
                }



                // The idle branch never asks for queueing. A null rule means no matching rule had
                // a connected controller.
                return new object[] { earliestSentTo, false };
            }
            else
            {
                // Busy branch. A connected matching rule with no status wins at once. A rule with
                // a cleared AlarmId also wins at once, unless it is
                // ShareWithMonitorsFixedSequence. Every other matching rule competes on send time
                // and the queue mode.
                foreach (SmartRCAlarmDispatcherRule rule in alarmDispatcherRules)
                {
                    bool match = rule.CheckCategoryMatch(categoryNumber);
                    if (rule.Enabled && match)
                    {
                        DispatchingStatus status = rule.DispatchingStatus;
                        SmartRCControllerInstance scCont = SmartRCControllerConfiguration.Instance(_bgPlugin).SmartControllerInstanceById(rule.SmartRCId);
                        if (status == null)
                        {
                            if (scCont.ConnectionOK)
                            {
                                return new object[] { rule, false };
                            }
                            else
                            {
                                Logging.Logging.getLoggingInstance().printOut("Select next monitor as " + scCont.Name + " is not connected...", false);
                            }
                        }
                        else if (status.AlarmId == Guid.Empty && rule.DispatchTypeBehavior != DispatchTypeBehavior.ShareWithMonitorsFixedSequence)
                        {
                            if (scCont.ConnectionOK)
                            {
                                return new object[] { rule, false };
                            }
                            else
                            {
                                Logging.Logging.getLoggingInstance().printOut("Select next monitor as " + scCont.Name + " is not connected...", false);
                            }
                        }
                        else if (earliestSentTo == null)
                        {
                            // Lower priority numbers are treated as more urgent: the queue sorts
                            // ascending and trims from the end. SimpleQueued always takes the busy
                            // rule. PrioritizedQueued takes it only if the shown alarm's number is
                            // larger. Override also takes it when the numbers are equal. Example:
                            // with 5 shown, a new 3 is taken in both prioritized modes, a new 5
                            // only under Override, and a new 7 sets queue.
                            if (scCont.ConnectionOK)
                            {
                                if (dispatchBehavior == QueueBehavior.SimpleQueued)
                                {
                                    earliestSentTo = rule;
                                    queue = false;
                                }
                                else if (dispatchBehavior == QueueBehavior.PrioritizedQueued && status.AlarmPriority > priority)
                                {
                                    earliestSentTo = rule;
                                    queue = false;
                                }
                                else if (dispatchBehavior == QueueBehavior.PrioritizedQueueOverride && status.AlarmPriority >= priority)
                                {
                                    earliestSentTo = rule;
                                    queue = false;
                                }
                                else
                                {
                                    queue = true;
                                }
                            }
                            else
                            {
                                Logging.Logging.getLoggingInstance().printOut("Select next monitor as " + scCont.Name + " is not connected...", false);
                            }
                        }
                        else if (earliestSentTo.DispatchingStatus.SentToMonitorAtTicks > rule.DispatchingStatus.SentToMonitorAtTicks)
                        {
                            if (scCont.ConnectionOK)
                            {
                                if (dispatchBehavior == QueueBehavior.SimpleQueued)
                                {
                                    earliestSentTo = rule;
                                    queue = false;
                                }
                                else if (dispatchBehavior == QueueBehavior.PrioritizedQueued && status.AlarmPriority > priority)
                                {
                                    if (earliestSentTo.DispatchingStatus.AlarmPriority < status.AlarmPriority)
                                    {
                                        earliestSentTo = rule;
                                        queue = false;
                                    }
                                }
                                else if (dispatchBehavior == QueueBehavior.PrioritizedQueueOverride && status.AlarmPriority >= priority)
                                {
                                    if (earliestSentTo.DispatchingStatus.AlarmPriority <= status.AlarmPriority)
                                    {
                                        earliestSentTo = rule;
                                        queue = false;
                                    }
                                }
                                else if (dispatchBehavior == QueueBehavior.SimpleQueued)
                                {
                                    queue = true;
                                }
                            }
                            else
                            {
                                Logging.Logging.getLoggingInstance().printOut("Select next monitor as " + scCont.Name + " is not connected...", false);
                            }
                        }
                    }
                }
                // queue can still be true with a null rule when no connected candidate's shown
                // alarm could be replaced.
                return new object[] { earliestSentTo, queue };
            }
        }

        /// <summary>
        /// Finds the first rule, in SharedIndex order, whose status holds this alarm id, or returns
        /// null. Passing Guid.Empty would match any cleared status.
        /// </summary>
        internal SmartRCAlarmDispatcherRule getRuleToRemove(Guid alarmId)
        {
            foreach (SmartRCAlarmDispatcherRule rule in alarmDispatcherRules)
            {
                DispatchingStatus status = rule.DispatchingStatus;
                if (status != null && status.AlarmId.Equals(alarmId))
                {
                    return rule;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the queue mode from the group's first rule, so the group needs at least one rule.
        /// With an empty rule list FirstOrDefault returns null and the property access throws.
        /// </summary>
        internal void insertAlarmToQueue(AlarmLine alarm)
        {
            _QueuedAlarmList.Add(new QueuedAlarm(alarm.Id, alarm.Priority));
            bool prioritized = alarmDispatcherRules.FirstOrDefault().QueueBehavior == QueueBehavior.PrioritizedQueued || alarmDispatcherRules.FirstOrDefault().QueueBehavior == QueueBehavior.PrioritizedQueueOverride;

            if (prioritized)
            {
                // The sort is ascending and stable: the most urgent number moves to the head, and
                // equal priorities keep their arrival order. In SimpleQueued mode the list stays
                // in plain arrival order.
                _QueuedAlarmList = _QueuedAlarmList.OrderBy(o => o.Priority).ToList();
            }

            // The queue is trimmed back to 100 only once it exceeds 120, so trimming happens in
            // batches. Example: 121 entries drop 21. In simple mode the oldest entries are removed;
            // in prioritized modes the least urgent entries at the end of the sorted list are removed.
            if (_QueuedAlarmList.Count > 120)
            {
                int removeAmount = _QueuedAlarmList.Count - 100;
                _QueuedAlarmList.RemoveRange(prioritized ? _QueuedAlarmList.Count - removeAmount : 0, removeAmount);
                Logging.Logging.getLoggingInstance().printOut("Info: Maximum of 100 Alarms in queue detected. Dropping " + removeAmount.ToString() + " Alarms to free up memory and to reduce to max value...", false);
            }
        }

        /// <summary>
        /// Removes only the first entry with this id. Nothing happens if the id is not queued.
        /// </summary>
        internal void removeAlarmFromQueue(Guid alarm)
        {
            QueuedAlarm qa = null;
            foreach (QueuedAlarm it in _QueuedAlarmList)
            {
                if (it.AlarmId.Equals(alarm))
                {
                    qa = it;
                    break;
                }
            }
            if (qa != null)
            {
                _QueuedAlarmList.Remove(qa);
            }
        }
    }
}
