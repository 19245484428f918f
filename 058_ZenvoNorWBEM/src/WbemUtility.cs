/*
 * Static helpers used around the WBEM client. They read the caller's class and method names from
 * the stack and read an integer registry value with a fallback. They also dump objects or
 * parameter lists through reflection, and normalise integer, boolean, real and DMTF date/time
 * strings. Each Try method catches any exception, puts the input or default into result and
 * returns false, so callers always get a usable value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Xml.Serialization;
using System.Reflection;
using System.Diagnostics;

using Microsoft.Win32;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// ユーティリティメソッドセット。
    /// </summary>
    /// <preliminary/>
    internal class WbemUtility
    {
        /// <summary>
        /// 呼出し元のクラス名を取得する
        /// </summary>
        /// <returns>呼出し元のクラス名、失敗した場合は空文字列</returns>
        internal static string GetClassName()
        {
            try
            {
                // Frame 1 is the method that called GetClassName, not GetClassName itself.
                StackFrame f = new StackFrame(1);
                MethodBase mb = f.GetMethod();
                // For a nested type ReflectedType is the enclosing type, so a nested class reports
                // its outer class name.
                if (mb.DeclaringType.ReflectedType != null)
                {
                    return mb.DeclaringType.ReflectedType.Name;
                }
                else
                {
                    return mb.DeclaringType.Name;
                }
            }
            catch { };
            // Any failure, such as a frame with no method or declaring type, yields an empty
            // string instead of an exception.
            return "";
        }

        /// <summary>
        /// 呼出し元のメソッド名を取得する
        /// </summary>
        /// <returns>呼出し元のメソッド名、失敗した場合は空文字列</returns>
        internal static string GetMethodName()
        {
            try
            {
                StackFrame f = new StackFrame(1);
                return f.GetMethod().Name;
            }
            catch { };
            return "";
        }

        /// <summary>
        /// int値に変換できるか試す
        /// </summary>
        /// <param name="regkey">対象のレジストリキー</param>
        /// <param name="key">値のキー</param>
        /// <param name="value">デフォルト値</param>
        /// <param name="result">結果</param>
        /// <returns>true=成功 false=失敗</returns>
        internal static bool TryGetValue(RegistryKey regkey, string key, int value, out int result)
        {
            try
            {
                // A missing value returns the default through GetValue; a stored string such as
                // "12" converts to 12, while "abc" throws FormatException and falls through.
                result = Convert.ToInt32(regkey.GetValue(key, value));
                return true;
            }
            catch { };
            // A null regkey, an unconvertible value or an overflow all end here with the default
            // and false.
            result = value;
            return false;
        }

        /// <summary>
        /// 引数の情報をログ出し用文字列に変換する。
        /// </summary>
        /// <param name="obj">
        /// 指定されたオブジェクト情報。
        /// もしリストなら1つづつのオブジェクトを情報変換する
        /// </param>
        /// <returns>情報文字列、失敗した場合は空文字列</returns>
        internal static string ObjectToString(object obj)
        {
            StringBuilder s = new StringBuilder();
            List<object> elements = new List<object>();
            try
            {
                // Parameter lists are expanded so each element gets its own section; any other
                // object, including other list types, is dumped as one element.
                if (obj is List<IPARAMVALUE>)
                {
                    elements.AddRange(((List<IPARAMVALUE>)obj).ToArray());
                }
                else if (obj is List<PARAMVALUE>)
                {
                    elements.AddRange(((List<PARAMVALUE>)obj).ToArray());
                }
                else
                {
                    elements.Add(obj);
                }
                for (int li = 0; li < elements.Count; li++)
                {
                    s.AppendLine(String.Format(":::: {0} ::::", (elements[li] == null) ? "(null)" : elements[li]));
                    // A null element writes its "(null)" header and ends the dump there, so later
                    // elements are not listed.
                    if (elements[li] == null)
                    {
                        return s.ToString();
                    }

                    // Only public instance fields and properties are listed, each as "name =
                    // value" using the value's ToString.
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
                    FieldInfo[] fields = elements[li].GetType().GetFields(flags);
                    foreach (FieldInfo fi in fields)
                    {
                        s.AppendLine(String.Format("{0} = {1}", fi.Name, fi.GetValue(elements[li])));
                    }
                    PropertyInfo[] properties = elements[li].GetType().GetProperties(flags);
                    foreach (PropertyInfo pi in properties)
                    {
                        s.AppendLine(String.Format("{0} = {1}", pi.Name, pi.GetValue(elements[li], null)));
                    }
                    s.AppendLine("::::");
                }
            }
            catch
            {
                // Any reflection exception, for example from reading an indexed property, discards
                // all text gathered so far.
                return "";
            }
            return s.ToString().TrimEnd("\r\n".ToCharArray());
        }

        /// <summary>
        /// 整数化する
        /// value中の16進数表現"0x","0X"を10進整数文字列に変換する
        /// ":Max:"等が存在しない、変換可能な数値であること条件である
        /// 変換できない場合は元の文字列を返す
        /// </summary>
        /// <param name="value">対象文字列</param>
        /// <param name="result">変換結果の文字列</param>
        /// <returns>true=成功 false=失敗</returns>
        internal static bool TryConvertToIntStr(string value, out string result)
        {
            try
            {
                string sign = "";
                string work = value;   // 符号なし文字列
                // The sign is split off so the digits can be parsed as unsigned; e.g. "-0x1A"
                // gives work "0x1A" and sign "-". An empty or null value throws here and returns
                // false.
                if (value[0] == '+')
                {
                    work = value.Substring(1);
                }
                else if (value[0] == '-')
                {
                    work = value.Substring(1);
                    sign = "-";
                }
                
                // The hex test looks at the whole string, and Convert.ToUInt64 with base 16
                // accepts the "0x" prefix, so "-0x1A" becomes "-26".
                if (value.Contains("0x") || value.Contains("0X"))
                {
                    sign += Convert.ToUInt64(work, 16).ToString();
                }
                else
                {
                    // Decimal parsing; "+42" becomes "42", and a value above UInt64.MaxValue
                    // throws OverflowException and returns false.
                    sign += Convert.ToUInt64(work).ToString();
                }
                result = sign;
                return true;
            }
            catch
            {
            }
            result = value;
            return false;
        }

        /// <summary>
        /// bool値文字列に変換する
        /// </summary>
        /// <param name="value">対象文字列</param>
        /// <param name="result">変換結果の文字列</param>
        /// <returns>true=成功 false=失敗</returns>
        internal static bool TryConvertToBoolStr(string value, out string result)
        {
            try
            {
                // bool.Parse accepts "true" or "false" in any case with surrounding spaces and
                // returns "True" or "False"; "1" fails.
                result = bool.Parse(value).ToString();
                return true;
            }
            catch { }
            result = value;
            return false;
        }

        /// <summary>
        /// real値文字列に変換する
        /// </summary>
        /// <param name="value">対象文字列</param>
        /// <param name="result">変換結果の文字列</param>
        /// <returns>true=成功 false=失敗</returns>
        internal static bool TryConvertToRealStr(string value, out string result)
        {
            try
            {
                // Parsing and formatting both use the current culture, so "1.50" becomes "1.5"
                // where the period is the decimal separator.
                result = double.Parse(value).ToString();
                return true;
            }
            catch { }
            result = value;
            return false;
        }

        /// <summary>
        /// 日付/時刻文字列に変換する
        /// </summary>
        /// <param name="value">対象文字列</param>
        /// <param name="result">変換結果の文字列</param>
        /// <returns>true=成功 false=失敗</returns>
        internal static bool TryConvertToDateTimeStr(string value, out string result)
        {
            try
            {
                // Parses a DMTF datetime string to local time, converts it to UTC and formats it
                // with the current culture's default pattern.
                result = ManagementDateTimeConverter.ToDateTime(value).ToUniversalTime().ToString();
                return true;
            }
            catch { }
            result = value;
            return false;
        }
    }
}
