/*
 * Reads and writes a global custom-setting XML node by reaching into the platform's environment
 * manager through reflection and calling server command controller methods by name. `readSettings`
 * and `writeSettings` first look for a synchronous method. If the controller lacks it, they use
 * the same name with an Async suffix and unwrap the returned task through its Result property.
 * Failures are caught and become null or false instead of exceptions.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace BellaLix.MIPPlugin.ExtendedCommandService
{
    public static class CustomSettingsReaderWriter
    {
        /// <summary>
        /// Searches public, non-public, instance and static members. If no property has that name,
        /// GetProperty yields null and GetValue throws, so callers depend on their own catch.
        /// </summary>
        internal static object GetInstanceProperty(Type type, object instance, string propertyName)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo pi = type.GetProperty(propertyName, flags);
            return pi.GetValue(instance);
        }
        internal static void SetInstanceProperty(Type type, object instance, string propertyName, object value)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo pi = type.GetProperty(propertyName, flags);
            pi.SetValue(instance, value);
        }
        /// <summary>
        /// Walks from EnvironmentManager.Instance to its ControllerManager property, then to
        /// ServerCommandController. Each step throws if the property is absent.
        /// </summary>
        private static object getServerCommandService()
        {
            var scc = GetInstanceProperty(VideoOS.Platform.EnvironmentManager.Instance.GetType(), VideoOS.Platform.EnvironmentManager.Instance, "ControllerManager");
            return GetInstanceProperty(scc.GetType(), scc, "ServerCommandController");
        }

        /// <summary>
        /// Returns the stored XML node. Any exception is logged and swallowed, and the method then
        /// returns null.
        /// </summary>
        public static XmlNode readSettings(Guid settingsId)
        {
            try
            {
                var scs = getServerCommandService();
                // The overload is matched by its exact parameter list. A null result means the
                // synchronous variant is absent, so the async branch runs.
                MethodInfo method1 = scs.GetType().GetMethod("GetCustomSettingDataGlobal2", new Type[] { typeof(Guid) });
                if (method1 != null)
                {
                    var obj = method1.Invoke(scs, new object[] { settingsId });
                    var setdata = GetInstanceProperty(obj.GetType(), obj, "CustomSettingData");
                    // The cast uses `as`, so a value that is not an XmlNode becomes null instead
                    // of throwing.
                    XmlNode resData = GetInstanceProperty(setdata.GetType(), setdata, "CustomSettingDataXml") as XmlNode;
                    return resData;
                }
                else
                {
                    var cts = new CancellationToken();
                    var methodasync = scs.GetType().GetMethod("GetCustomSettingDataGlobal2Async", new Type[] { typeof(Guid), typeof(CancellationToken) });
                    // Task.Run only invokes the async method. Its result is the Task that method
                    // returned. Reading that Task's Result property below blocks until the reply
                    // arrives and unwraps it.
                    Task<object> task = Task.Run(() => methodasync.Invoke(scs, new object[] { settingsId, cts }));
                    object obj = task.Result;
                    var taskResultOBj = GetInstanceProperty(obj.GetType(), obj, "Result");
                    var setdata = GetInstanceProperty(taskResultOBj.GetType(), taskResultOBj, "CustomSettingData");
                    XmlNode resData = GetInstanceProperty(setdata.GetType(), setdata, "CustomSettingDataXml") as XmlNode;
                    return resData;
                }

            }
            catch (Exception ex)
            {
                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("EX using in reflected Method: " + ex.Message, false, true);
            }
            return null;
        }

        /// <summary>
        /// If readSettings returned null, WriteTo throws, the empty catch swallows it, and the
        /// method returns null.
        /// </summary>
        public static string readSettingsString(Guid settingsId)
        {

            var xmlNode = readSettings(settingsId);
            try
            {
                using (StringWriter stringWriter = new StringWriter())
                using (XmlWriter xmlTextWriter = XmlWriter.Create(stringWriter))
                {
                    xmlNode.WriteTo(xmlTextWriter);
                    xmlTextWriter.Flush();
                    return stringWriter.GetStringBuilder().ToString();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Returns true only when the reported status is 1. A missing type, a missing method, any
        /// other status or any exception all give false.
        /// </summary>
        public static bool writeSettings(Guid settingsId, XmlNode settingsXml)
        {

            try
            {
                var scs = getServerCommandService();
                // Type.GetType returns null if the type cannot be loaded, and CreateInstance then
                // throws into the catch.
                Type type1 = Type.GetType("VideoOS.Shared.ServerAPI.CustomSettingData, VideoOS.Shared");
                var cddata = Activator.CreateInstance(type1);
                SetInstanceProperty(cddata.GetType(), cddata, "CustomSettingDataXml", settingsXml);
                MethodInfo method1 = scs.GetType().GetMethod("SetCustomSettingDataGlobal2", new Type[] { typeof(Guid), cddata.GetType(), typeof(bool) });
                if (method1 != null)
                {
                    var obj = method1.Invoke(scs, new object[] { settingsId, cddata, true });
                    int operationStatus = (int)obj;
                    if (operationStatus == 1)
                        return true;
                }
                else
                {
                    var cts = new CancellationToken();
                    var methodasync = scs.GetType().GetMethod("SetCustomSettingDataGlobal2Async", new Type[] { typeof(Guid), cddata.GetType(), typeof(bool), typeof(CancellationToken) });
                    Task<object> task = Task.Run(() => methodasync.Invoke(scs, new object[] { settingsId, cddata, true, cts }));
                    object obj = task.Result;

                    var taskResultOBj = GetInstanceProperty(obj.GetType(), obj, "Result");
                    // The unwrapped result is cast straight to int, so a result of another type
                    // throws and yields false.
                    int operationStatus = (int)taskResultOBj;
                    if (operationStatus == 1)
                        return true;

                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
