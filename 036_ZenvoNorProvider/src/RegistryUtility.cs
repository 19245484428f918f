using System;
using System.Globalization;
using System.IO;
using System.Security;
using Microsoft.Win32;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// プロバイダ共通の設定値を HKEY_LOCAL_MACHINE 配下のレジストリから読み込みます。
    /// </summary>
    public static class RegistryUtility
    {
        /// <summary>
        /// レジストリ値を読み込みます。キーや値がない場合、または型が合わない場合は既定値を返します。
        /// </summary>
        /// <param name="path">HKEY_LOCAL_MACHINE からのキーのパス。</param>
        /// <param name="name">値の名前。</param>
        /// <param name="defaultValue">既定値。</param>
        public static T GetValue<T>(string path, string name, T defaultValue)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                {
                    object value = (key == null) ? null : key.GetValue(name);
                    if (value == null)
                    {
                        return defaultValue;
                    }
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                if (e is SecurityException || e is UnauthorizedAccessException || e is IOException
                    || e is InvalidCastException || e is FormatException || e is OverflowException)
                {
                    return defaultValue;
                }
                throw;
            }
        }
    }
}
