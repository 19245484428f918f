using Microsoft.Win32;
using System;
using System.Globalization;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// SSCが記録するレジストリへのアクセスを提供するクラス。
    /// </summary>
    public static class EngineRegistry
    {
        private const string registryPath = @"SOFTWARE\CALTETIX\PVM\Engine";

        /// <summary>
        /// 引数のレジストリキーから値を取得する。
        /// </summary>
        /// <typeparam name="T">値の型。</typeparam>
        /// <param name="key">レジストリキー。</param>
        /// <param name="defaultValue">レジストリの値を取得できなかった場合に返却する値。</param>
        /// <returns>キーを元に取得したレジストリ上の値。失敗した場合は既定値。</returns>
        public static T GetValue<T>(string key, T defaultValue)
        {
            return GetValue<T>(registryPath, key, defaultValue);
        }

        /// <summary>
        /// 引数のレジストリキーから値を取得する。
        /// 値はdoubleでなければならない。
        /// 値の文字列化に失敗する場合は、既定値を返す。
        /// </summary>
        /// <param name="key">レジストリキー。</param>
        /// <param name="defaultValue">変換できなかった場合に返却する値。</param>
        /// <returns>キーを元に取得したレジストリ上の値。失敗した場合は既定値。</returns>
        public static double GetDouble(string key, double defaultValue)
        {
            // double.Parse uses the invariant culture, so a value such as "1.5" parses the same
            // whatever the current culture's decimal separator is.
            return GetNumericFromSZ<double>(key, defaultValue, (s) => { return double.Parse(s, CultureInfo.InvariantCulture); });
        }

        // 数値は文字列化して保存することを前提とした値型を返す
        private static T GetNumericFromSZ<T>(string key, T defaultValue, Func<string, T> convert) 
            where T : struct
        {
            var szDefaultValue = default(string);
            // A missing value gives null, and parsing null throws, so the caller's default is
            // used.
            var szValue = GetValue<string>(key, szDefaultValue);

            // Any conversion failure, including null or a badly formatted string, returns
            // defaultValue.
            try { return convert(szValue); }
            catch
            {
                return defaultValue;
            }
        }
         
        /// <summary>
        /// 指定されたレジストリパスから値を取得する。
        /// </summary>
        /// <typeparam name="T">値の型</typeparam>
        /// <param name="path">レジストリ</param>
        /// <param name="key">キー</param>
        /// <param name="defaultValue">値</param>
        /// <returns>キーを元に取得したレジストリ上の値。失敗した場合は既定値。</returns>
        public static T GetValue<T>(string path, string key, T defaultValue)
        {
            try
            {
                // OpenSubKey returns null for a missing path; rk.GetValue then throws, and the
                // catch returns the default.
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(path))
                {
                    // The cast needs the stored value to be of type T exactly, for example an int
                    // for DWORD or a string for SZ; a wrong type throws and gives the default.
                    return (T)rk.GetValue(key, defaultValue);
                }
            }
            catch
            {
                // 戻り値で失敗を伝える
            }

            return defaultValue;
        }
    }
}
