/*
 * Reads and writes the application's settings as values under
 * HKEY_LOCAL_MACHINE\Software\<assembly name>. Every save is stored as a string: ints via
 * ToString, doubles in the invariant culture, bools as 1 or 0, and encrypted values after
 * Cryptography.EncryptDecrypt. Each getter opens the subkey, reads one value, closes the key and
 * converts the value. Any failure inside, from a missing value to text that does not parse, is
 * rethrown as RegistryKeyNotFoundException, so callers catch only that type.
 */
using System;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;

namespace Fentetra.WinMobile.Util
{
    internal class RegistryUtil
    {
        /// <summary>
        /// Named after the executing assembly, so the subkey follows the assembly name.
        /// </summary>
        internal static readonly string KeyName = @"Software\" + Assembly.GetExecutingAssembly().GetName().Name;

        internal static void SaveValue(string key, string value)
        {
            // CreateSubKey opens the subkey, or creates it on the first save.
            RegistryKey rk = Registry.LocalMachine.CreateSubKey(KeyName);
            rk.SetValue(key, value);
            rk.Close();
        }

        internal static void SaveEncryptedValue(string key, string value)
        {
            SaveValue(key, Cryptography.EncryptDecrypt(value));
        }

        internal static string GetEncryptedValue(string key)
        {
           // Reads the stored text and passes it through the same EncryptDecrypt call that
           // SaveEncryptedValue applies.
           return Cryptography.EncryptDecrypt(GetStringValue(key));
        }

        internal static void SaveValue(string key, int value)
        {
            SaveValue(key, value.ToString());
        }

        internal static void SaveValue(string key, double value)
        {
            // Uses the invariant culture because GetDoubleValue parses with it, so 1.5 reads back
            // as 1.5 on any locale.
            SaveValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        internal static void SaveValue(string key, bool value)
        {
            // Stored as 1 or 0 so that GetBoolValue can read it back through Int16.
            SaveValue(key, value ? 1 : 0);
        }

        internal static int GetIntValue(string key)
        {
            try
            {
                int value = 0;

                RegistryKey rk = Registry.LocalMachine.OpenSubKey(KeyName);

                // A missing subkey or a missing value yields 0 here, not an exception. A stored
                // "abc" throws in the conversion and comes out as RegistryKeyNotFoundException.
                if (rk != null)
                {
                    object o = rk.GetValue(key);
                    rk.Close();
                    if (o != null)
                    {
                        value = Convert.ToInt32(o.ToString(), CultureInfo.InvariantCulture);
                    }
                }

                return value;
            }
            catch (Exception)
            {
                throw new RegistryKeyNotFoundException(key);
            }
        }

        internal static double GetDoubleValue(string key)
        {
            try
            {
                double value = 0;

                RegistryKey rk = Registry.LocalMachine.OpenSubKey(KeyName);

                if (rk != null)
                {
                    object o = rk.GetValue(key);
                    rk.Close();
                    if (o != null)
                    {
                        value = Convert.ToDouble(o.ToString(), CultureInfo.InvariantCulture);
                    }
                }

                return value;
            }
            catch (Exception)
            {
                throw new RegistryKeyNotFoundException(key);
            }
        }

        internal static string GetStringValue(string key)
        {
            try
            {
                // Stays empty when the subkey itself is absent. Unlike the number getters, a
                // missing value under an existing subkey throws.
                string value = string.Empty;

                RegistryKey rk = Registry.LocalMachine.OpenSubKey(KeyName);

                if (rk != null)
                {
                    // Read before Close, so a missing value (which throws) still releases the key.
                    object o = rk.GetValue(key);
                    rk.Close();
                    value = Convert.ToString(o.ToString(), CultureInfo.InvariantCulture);
                }

                return value;
            }
            catch (Exception)
            {
                throw new RegistryKeyNotFoundException(key);
            }
        }

        public static bool GetBoolValue(string key)
        {
            try
            {
                bool value = false;

                RegistryKey rk = Registry.LocalMachine.OpenSubKey(KeyName);

                if (rk != null)
                {
                    // Any nonzero integer reads as true. A missing or non-numeric value throws, after
                    // the key is closed.
                    object o = rk.GetValue(key);
                    rk.Close();
                    value = Convert.ToBoolean(Convert.ToInt16(o.ToString().Trim(), CultureInfo.InvariantCulture));
                }
                return value;
            }
            catch (Exception ex)
            {
                // Only this getter keeps the original exception as the inner exception.
                throw new RegistryKeyNotFoundException(key, ex);
            }
        }
    }

    class RegistryKeyNotFoundException : Exception
    {
        public RegistryKeyNotFoundException(string key) : base(string.Format("Key '{0}' not found", key))
        {            
        }

        public RegistryKeyNotFoundException(string key, Exception innerException) : base(string.Format("Key '{0}' not found", key), innerException)
        {
        }
    }
}
