using System;
using System.Reflection;

namespace SELRANO.Common.Util.ServerServiceNet
{
    /// <summary>
    /// Hooks a handler method of one object to an event of another, both found by name, including
    /// non-public ones.
    /// </summary>
    public static class ReflectionHelper
    {
        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void AddReflectedEventHandler(object target, object source, string eventName, string handlerName)
        {
            EventInfo eventInfo = source.GetType().GetEvent(eventName, AllInstance);
            eventInfo.GetAddMethod(true).Invoke(source, new object[] { CreateHandler(target, eventInfo, handlerName) });
        }

        public static void RemoveReflectedEventHandler(object target, object source, string eventName, string handlerName)
        {
            EventInfo eventInfo = source.GetType().GetEvent(eventName, AllInstance);
            eventInfo.GetRemoveMethod(true).Invoke(source, new object[] { CreateHandler(target, eventInfo, handlerName) });
        }

        private static Delegate CreateHandler(object target, EventInfo eventInfo, string handlerName)
        {
            MethodInfo handler = target.GetType().GetMethod(handlerName, AllInstance);
            return Delegate.CreateDelegate(eventInfo.EventHandlerType, target, handler);
        }
    }
}
