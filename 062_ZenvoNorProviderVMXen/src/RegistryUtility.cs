/*
 * Reads values from a fixed subkey under HKEY_LOCAL_MACHINE, returning the caller's default
 * whenever the value is missing or the read fails.
 */
using Microsoft.Win32;

// 色んなところから使用するので、Xeni と分けます

namespace ZenvoNor.Provider.VM.Xen
{
    public class RegistryUtility
    {
        // レジストリのパス
        private string registryPath;

        // ディフォルト値の作成がないレジストリがあるので
        // getメソッドを作成

        // コンストラクタ {{{
        public RegistryUtility(string registryPath)
        {
            this.registryPath = registryPath;
        }
        // }}}

        // public method {{{
        public object GetRegistryValue(string key, object defaultValue)
        {
            object value = defaultValue;

            using (RegistryKey dataKey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                // レジストリの値が存在しない場合は取得に失敗するため
                // try ~ catch!!!
                try
                {
                    // OpenSubKey returns null when the subkey is absent; the resulting
                    // NullReferenceException is swallowed by the empty catch, so defaultValue is
                    // returned.
                    value = dataKey.GetValue(key, defaultValue);
                }
                catch
                {
                    // nop
                }
            }
            return value;
        }
        // }}}
    }
}
