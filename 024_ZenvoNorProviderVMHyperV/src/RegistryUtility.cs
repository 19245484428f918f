/*
 * Reads values under one HKEY_LOCAL_MACHINE subkey given at construction and falls back to the
 * caller's default. When the subkey is missing, OpenSubKey yields null and the resulting exception
 * is swallowed by the empty catch, so defaultValue is returned.
 */
using Microsoft.Win32;

namespace ZenvoNor.Provider.VM.HyperV
{
    class RegistryUtility
    {
        string registryPath;

        internal RegistryUtility(string registryPath)
        {
            this.registryPath = registryPath;
        }


        internal object GetRegistryValue(string key, object defaultValue)
        {
            object ret = defaultValue;

            using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                try
                {
                    ret = regkey.GetValue(key, defaultValue);
                }
                catch
                {
                }
            }

            return ret;
        }
    }
}
