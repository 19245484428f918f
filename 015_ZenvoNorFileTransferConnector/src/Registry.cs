/*
 * Reads transfer tuning numbers from a fixed key under HKEY_LOCAL_MACHINE and falls back to
 * built-in defaults. Each property opens the key again on every read, so a change applies to the
 * next request, and every read is logged at Trace1.
 */
using Microsoft.Win32;

namespace ZenvoNor.FileTransferConnector
{
    internal class Registry
    {
        private static readonly string FILE_REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\FileTransfer";

        private string registryPath;
        private static int TryGetDword(string key, int value)
        {
            Registry r = new Registry(FILE_REGISTRY_PATH);
            return r.GetRegistryValue(key, value);
        }

        internal static int BUFFER_SIZE { get { return TryGetDword("BufferSize", 4096); } }
        internal static int LOWER_BOUND_SIZE { get { return TryGetDword("LowerBoundSize", 100); } }
        internal static int POLLING_TIME_CHECK_FREE_SPACE { get { return TryGetDword("PollingTimeCheckFreeSpace", 60); } }

        private Registry(string registryPath)
        {
            this.registryPath = registryPath;
        }

        private T GetRegistryValue<T>(string key, T defaultValue)
        {
            T ret = defaultValue;
            using (RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath))
            {
                try
                {
                    // A missing key leaves regkey null, so this line throws and the default is
                    // kept. A value that is not of type T fails the cast and also yields the
                    // default; for example, a missing BufferSize gives 4096.
                    ret = (T)regkey.GetValue(key, defaultValue);
                }
                catch // ignore
                {
                    ;
                }
            }

            Logger.Out.Trace1("{0} = {1}", key, ret);
            return ret;
        }
   }
}
