using System;
using Microsoft.Win32;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.Helper
{
    /// <summary>
    /// レジストリへのアクセス方法を提供するヘルパークラスです。
    /// </summary>
    public static class RegistryHelper
    {
        static private readonly ILogger logger = LogManager.Default.GetLogger(typeof(RegistryHelper));

        /// <summary>サブキー名の一覧を取得します。</summary>
        /// <param name="root">レジストリのルートキー。</param>
        /// <param name="key">レジストリのパス。</param>
        /// <returns>サブキーの名前の配列。レジストリパスが見つからない場合は要素数 0 の配列。</returns>
        static public string[] GetSubKeyNames(RegistryKey root, string key)
        {
            using (RegistryKey subKey = root.OpenSubKey(key))
            {
                if (subKey == null)
                {
                    logger.Debug("Registry key not found: {0}\\{1}", root, key);
                    // An empty array rather than null lets callers enumerate the result without a
                    // null check.
                    return new string[] { };
                }
                return subKey.GetSubKeyNames();
            }
        }

        /// <summary>レジストリから <see cref="RegistryValueKind.MultiString"/> 値を読み出します。</summary>
        /// <param name="root">レジストリのルートキー。</param>
        /// <param name="key">サブキーへのパス。</param>
        /// <param name="name">値の名前。</param>
        /// <returns><paramref name="root"/> および <paramref name="key"/> で指定したレジストリパスが見つからない、<paramref name="name"/> で指定した値が見つからない場合は null。見つかった場合は目的の値。</returns>
        static public string[] GetMultiString(RegistryKey root, string key, string name)
        {
            string[] v = GetValue(root, key, name, RegistryValueKind.MultiString) as string[];
            // A null result is logged as null instead of being joined, because string.Join would
            // throw on a null array.
            logger.Debug("RegMultiString: {0}\\{1}\\{2} = {3}", root, key, name, v == null ? null : string.Join(", ", v));
            return v;
        }

        /// <summary>
        /// レジストリから <see cref="RegistryValueKind.String"/> 値を読み出します。
        /// </summary>
        /// <param name="root">レジストリのルートキー。</param>
        /// <param name="key">サブキーへのパス。</param>
        /// <param name="name">値の名前。</param>
        /// <returns><paramref name="root"/> および <paramref name="key"/> で指定したレジストリパスが見つからない、<paramref name="name"/> で指定した値が見つからない場合は null。見つかった場合は目的の値。</returns>
        static public string GetString(RegistryKey root, string key, string name)
        {
            string v = GetValue(root, key, name, RegistryValueKind.String) as string;
            logger.Debug("RegString: {0}\\{1}\\{2} = {3}", root, key, name, v);
            return v;
        }

        /// <summary>
        /// レジストリから <see cref="RegistryValueKind.DWord"/> 値を読み出します。
        /// </summary>
        /// <param name="root">レジストリのルートキー。</param>
        /// <param name="key">サブキーへのパス。</param>
        /// <param name="name">値の名前。</param>
        /// <returns><paramref name="root"/> および <paramref name="key"/> で指定したレジストリパスが見つからない、<paramref name="name"/> で指定した値が見つからない場合は 0。見つかった場合は目的の値。</returns>
        static public int GetDWord(RegistryKey root, string key, string name)
        {
            object v = GetValue(root, key, name, RegistryValueKind.DWord);
            logger.Debug("RegDWord: {0}\\{1}\\{2} = {3}", root, key, name, v);
            // A missing key, missing value or wrong type all give 0, so a stored 0 cannot be told
            // apart from an absent value.
            return v == null ? 0 : (int)v;
        }

        /// <summary>
        /// レジストリから値を読み出します。
        /// </summary>
        /// <param name="root">レジストリのルートキー。</param>
        /// <param name="key">サブキーへのパス。</param>
        /// <param name="name">値の名前。</param>
        /// <param name="expectedKind">期待する値の種類。</param>
        /// <returns><paramref name="root"/> および <paramref name="key"/> で指定したレジストリパスが見つからない、<paramref name="name"/> で指定した値が見つからない、<paramref name="expectedKind"/> で指定した値の種類と一致しない場合は null。見つかった場合は目的の値。</returns>
        static public object GetValue(RegistryKey root, string key, string name, RegistryValueKind expectedKind)
        {
            using (RegistryKey subKey = root.OpenSubKey(key))
            {
                if (subKey == null)
                {
                    logger.Debug("Registry key not found: {0}\\{1}", root, key);
                    return null;
                }
                // Null here means the value name does not exist; it is checked before
                // GetValueKind, which would throw for a missing name.
                Object value = subKey.GetValue(name);
                if (value == null)
                {
                    logger.Debug("Registry value is null: {0}\\{1}\\{2}", root, key, name);
                    return null;
                }
                RegistryValueKind valueKind = subKey.GetValueKind(name);
                // A value of the wrong type is reported as absent rather than converted, so a
                // string holding a number never satisfies a DWord read.
                if (valueKind != expectedKind)
                {
                    logger.Warn("Registry value type mismatch: {0}\\{1}\\{2}, Expected {3}, but was {4}.", root, key, name, expectedKind, valueKind);
                    return null;
                }
                return value;
            }
        }
    }
}
