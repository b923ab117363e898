/*
 * Reads and writes global custom settings XML by reaching the platform's server command controller
 * through reflection rather than a typed reference. Both readSettings and writeSettings first call
 * the synchronous server method when it exists, and otherwise fall back to the Async variant,
 * blocking until the reply arrives. Every failure inside them is swallowed, so callers see null or
 * false instead of an exception. readSettingsString builds on readSettings and serializes the
 * returned node to text.
 */
using System;
using System.Reflection;
using System.Xml;

namespace BellaLix.MIPPlugin.ExtendedCommandService
{
    using System.Threading;
    using System.Threading.Tasks;
    using VideoOS.Platform;

    /// <summary>
    /// Use the CustomSettings objects to save and read custom settings objects from the VMS database.
    /// </summary>
    public static class CustomSettingsReaderWriter
    {
        /// <summary>
        /// Looks up a property by name, public or not, instance or static, and reads it; a missing
        /// property leaves pi null, so GetValue throws to the caller.
        /// </summary>
        internal static object GetInstanceProperty(Type type, object instance, string propertyName)
        {
            BindingFlags bf = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo pi = type.GetProperty(propertyName, bf);
            return pi.GetValue(instance);
        }

        internal static void SetInstanceProperty(Type type, object instance, string propertyName, object value)
        {
            BindingFlags bf = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo pi = type.GetProperty(propertyName, bf);
            pi.SetValue(instance, value);
        }

        /// <summary>
        /// Walks EnvironmentManager.Instance, then ControllerManager, then ServerCommandController
        /// by reflection, so both properties must exist on the running platform object.
        /// </summary>
        private static object getServerCommandService()
        {
            object cm = GetInstanceProperty(EnvironmentManager.Instance.GetType(), EnvironmentManager.Instance, "ControllerManager");
            return GetInstanceProperty(cm.GetType(), cm, "ServerCommandController");
        }

        public static XmlNode readSettings(Guid settingsId)
        {
            try
            {
                object scs = getServerCommandService();
                MethodInfo miSync = scs.GetType().GetMethod("GetCustomSettingDataGlobal2", new Type[] { typeof(Guid) });
                // The synchronous method is preferred; only when it is absent does the code fall
                // back to the Async variant that takes a Guid and a CancellationToken.
                if (miSync != null)
                {
                    object data = miSync.Invoke(scs, new object[] { settingsId });
                    object cs = GetInstanceProperty(data.GetType(), data, "CustomSettingData");

                    return GetInstanceProperty(cs.GetType(), cs, "CustomSettingDataXml") as XmlNode;
                }
                else
                {                    
                    CancellationTokenSource context = new CancellationTokenSource();
                    MethodInfo mi = scs.GetType().GetMethod("GetCustomSettingDataGlobal2Async", new Type[] { typeof(Guid), typeof(CancellationToken) });
                    // Invoke returns the Task without awaiting it, so reading that Task's Result
                    // property on the next line is what blocks until the server replies.
                    object t = Task.Run(() => mi.Invoke(scs, new object[] { settingsId, context.Token })).Result;
                    object r = GetInstanceProperty(t.GetType(), t, "Result");
                    object cs = GetInstanceProperty(r.GetType(), r, "CustomSettingData");

                    XmlNode ret = GetInstanceProperty(cs.GetType(), cs, "CustomSettingDataXml") as XmlNode;
                    // Cancel runs only after the XML has been read, so it cannot abort the call it
                    // was passed to.
                    context.Cancel();
                    return ret;
                }
            }
            catch (Exception)
            { }

            return null;
        }

        public static string readSettingsString(Guid settingsId)
        {
            // A null node from readSettings makes WriteTo throw, and the catch below then returns
            // null.
            XmlNode n = readSettings(settingsId);
            try
            {
                using (var stringWriter = new System.IO.StringWriter())
                using (var xmlWriter = XmlWriter.Create(stringWriter))
                {
                    n.WriteTo(xmlWriter);
                    xmlWriter.Flush();
                    return stringWriter.GetStringBuilder().ToString();
                }
            }
            catch (Exception)
            {}
            return null;
        }



        public static bool writeSettings(Guid settingsId, XmlNode settingsXml)
        {
            try
            {
                object scs = getServerCommandService();
                // If this assembly-qualified type cannot be resolved, GetType yields null and
                // CreateInstance throws, which ends in false.
                Type csdType = Type.GetType("VideoOS.Shared.ServerAPI.CustomSettingData, VideoOS.Shared");
                object obj = Activator.CreateInstance(csdType);
                SetInstanceProperty(obj.GetType(), obj, "CustomSettingDataXml", settingsXml);

                // The parameter list uses the runtime type of obj, so the server method must take
                // exactly that type for the lookup to match.
                MethodInfo miSync = scs.GetType().GetMethod("SetCustomSettingDataGlobal2", new Type[] { typeof(Guid), obj.GetType(), typeof(bool) });
                if (miSync != null)
                {
                    int res = (int)miSync.Invoke(scs, new object[] { settingsId, obj, true });

                    // Only a result of 1 counts as success; any other value falls through to
                    // false.
                    if (res == 1)
                        return true;
                }
                else
                {
                    CancellationTokenSource context = new CancellationTokenSource();
                    MethodInfo mi = scs.GetType().GetMethod("SetCustomSettingDataGlobal2Async", new Type[] { typeof(Guid), obj.GetType(), typeof(bool), typeof(CancellationToken) });

                    object t = Task.Run(() => mi.Invoke(scs, new object[] { settingsId, obj, true, context.Token })).Result;
                    object r = GetInstanceProperty(t.GetType(), t, "Result");
                    context.Cancel();

                    // The awaited Result is unboxed to int and judged by the same rule as the
                    // synchronous path.
                    if ((int)r == 1)
                        return true;
                }
            }
            catch (Exception)
            { }

            return false;
        }
    }
}
