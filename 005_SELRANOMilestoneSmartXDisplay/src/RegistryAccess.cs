using Microsoft.Win32;
using System;

namespace SELRANO.Milestone.SmartXDisplay
{
    public class RegistryAccess
    {
        private const string SOFTWARE_KEY = @"Software";
        private const string COMPANY_NAME = @"Northwind Imaging";
        private const string APPLICATION_NAME = @"MELNELIN X-Display";

        // Returns the (string) registry value or the specified default value
        public static string GetStringRegistryValue(string key, string defaultValue)
        {
            // Open the settings key for this application
            RegistryKey company = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, false).OpenSubKey(COMPANY_NAME, false);
            if (company != null)
            {
                // Opened writable though only read; the key handle is never disposed.
                RegistryKey application = company.OpenSubKey(APPLICATION_NAME, true);
                if (application != null)
                {
                    // Find it and return it
                    foreach (string name in application.GetValueNames())
                    {
                        // Name matching is ordinal and case-sensitive, unlike registry lookup
                        // itself, so a value stored as "Mode" is not found for key "mode" and the
                        // default is returned.
                        if (name == key)
                        {
                            // The cast throws if the stored value is not a string, for example a
                            // DWORD, so only values written by SetStringRegistryValue are expected
                            // here.
                            return (String)application.GetValue(name);
                        }
                    }
                }
            }

            // Didn't find it, so return the default
            return defaultValue;
        }

        // Sets the (string) registry value
        public static void SetStringRegistryValue(string key, string stringValue)
        {
            // Open the settings key for this application
            RegistryKey company = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, true).CreateSubKey(COMPANY_NAME);
            if (company != null)
            {
                // CreateSubKey opens the key if it already exists, so repeated saves reuse one
                // key.
                RegistryKey application = company.CreateSubKey(APPLICATION_NAME);
                if (application != null)
                {
                    // Save the new value to registry
                    application.SetValue(key, stringValue);
                }
            }
        }
    }
}
