using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BriveVik.Common.Registry
{
    /// <summary>
    /// Settings of the program in the current user's registry:
    /// HKCU\Software\&lt;CompanyName&gt;\&lt;ProductName&gt;\&lt;section&gt;.
    /// </summary>
    public static class Registry
    {
        /// <summary>
        /// Reads a value (converted to T); defaultValue when it is missing.
        /// </summary>
        public static T ReadValue<T>(string section, string name, T defaultValue)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath(section)))
            {
                object value = key?.GetValue(name);
                if (value == null)
                    return defaultValue;
                return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Writes a value; an int is stored as DWORD, everything else as its string.
        /// </summary>
        public static void WriteValue<T>(string section, string name, T value)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(KeyPath(section)))
            {
                if (value is int)
                    key.SetValue(name, value, RegistryValueKind.DWord);
                else
                    key.SetValue(name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "");
            }
        }

        private static string KeyPath(string section)
        {
            return @"Software\" + Application.CompanyName + @"\" + Application.ProductName + @"\" + section;
        }
    }
}
