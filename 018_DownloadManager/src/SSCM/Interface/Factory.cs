/*
 * Loads an SSCM plug-in assembly and returns an instance of its first class that implements a
 * requested interface version. The Retrieve methods read the install folder and assembly file name
 * from the registry, combine them, and pass the path to the matching FromAssembly method. That
 * method loads the file, scans its types, builds the first usable class with a public
 * parameterless constructor, and hands it the application name. Returning null means the registry
 * entries are missing or no class could be built.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace SSCM.Interface
{
    public static class Factory
    {
        /// <summary>
        /// Returns null when the key or either value is absent, and reads the key without write
        /// access.
        /// </summary>
        public static ISSCM_1_1 Retrieve11Interface(string ApplicationName)
        {
            object objInstalledPath = null;
            object objAssemblyName = null;
            // Opening the 64-bit view means a 32-bit process still reads the native hive rather
            // than the redirected 32-bit one.
            using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey rksub = rk.OpenSubKey("SOFTWARE\\VideoOS\\SSCM", false))
                {
                    if (rksub == null)
                        return null;
                    objInstalledPath = rksub.GetValue("InstalledPath");
                    objAssemblyName = rksub.GetValue("AssemblyName");
                }
            }
            if (objInstalledPath == null || objAssemblyName == null)
                return null;

            // Path.Combine joins folder and file, so "C:\App" and "x.dll" give "C:\App\x.dll".
            return Retrieve11InterfaceFromAssembly(Path.Combine(objInstalledPath.ToString(), objAssemblyName.ToString()), ApplicationName);
        }

        public static ISSCM_1_1 Retrieve11InterfaceFromAssembly(string Filename, string ApplicationName)
        {
            // Load or type-enumeration failures are not caught here and reach the caller.
            Assembly asm = Assembly.LoadFrom(Filename);
            ISSCM_1_1 ret = null;

            foreach (Type t in asm.GetTypes())
            {
                Type baseType = typeof(ISSCM_1_1);
                // IsAssignableFrom accepts any class implementing the interface, directly or
                // through a base class.
                if (t.IsClass && baseType.IsAssignableFrom(t))
                {
                    ConstructorInfo ci = t.GetConstructor(Type.EmptyTypes);
                    if (ci != null)
                    {
                        // A constructor or SetApplicatinName exception shows an error box titled
                        // with the application name and moves the search on to the next candidate
                        // type.
                        try
                        {
                            ret = ci.Invoke(null) as ISSCM_1_1;
                            ret.SetApplicatinName(ApplicationName);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                        // The first instance that is built and named without error ends the scan.
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Uses the same registry values as the 1.1 lookup; only the interface searched for
        /// differs.
        /// </summary>
        public static ISSCM_1_0 Retrieve10Interface(string ApplicationName)
        {
            object objInstalledPath = null;
            object objAssemblyName = null;
            using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey rksub = rk.OpenSubKey("SOFTWARE\\VideoOS\\SSCM", false))
                {
                    if (rksub == null)
                        return null;
                    objInstalledPath = rksub.GetValue("InstalledPath");
                    objAssemblyName = rksub.GetValue("AssemblyName");
                }
            }
            if (objInstalledPath == null || objAssemblyName == null)
                return null;

            return Retrieve10InterfaceFromAssembly(Path.Combine(objInstalledPath.ToString(), objAssemblyName.ToString()), ApplicationName);
        }

        /// <summary>
        /// A class implementing both versions can be returned by this method and by the 1.1 method.
        /// </summary>
        public static ISSCM_1_0 Retrieve10InterfaceFromAssembly(string Filename, string ApplicationName)
        {
            Assembly asm = Assembly.LoadFrom(Filename);
            ISSCM_1_0 ret = null;

            foreach (Type t in asm.GetTypes())
            {
                Type baseType = typeof(ISSCM_1_0);
                if (t.IsClass && baseType.IsAssignableFrom(t))
                {
                    ConstructorInfo ci = t.GetConstructor(Type.EmptyTypes);
                    if (ci != null)
                    {
                        try
                        {
                            ret = ci.Invoke(null) as ISSCM_1_0;
                            ret.SetApplicatinName(ApplicationName);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                        break;
                    }
                }
            }

            return ret;
        }
    }
}
