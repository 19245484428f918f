/*
 * Helpers for the Indication code: caller class and method names for trace calls taken from the
 * stack, an integer registry read with a fallback, a reflection dump of an object's public state
 * for detailed logs, and conversion of an IndicationData into an EventHistory record. All helpers
 * except ConvertDataToEventHistory catch their own failures and return a default instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// インディケーションモジュールユーティリティー
    /// </summary>
    internal static class IndicationUtility
    {
        /// <summary>
        /// クラス名を取得する
        /// </summary>
        /// <returns>呼び出し元のクラス名</returns>
        internal static string GetClassName()
        {
            try
            {
                // Frame 1 is the caller of this method, so a trace call inside
                // IndicationManager.Load yields "IndicationManager"; any failure yields "".
                var sf = new System.Diagnostics.StackFrame(1);
                return sf.GetMethod().DeclaringType.Name;
            }
            catch { }

            return "";
        }

        /// <summary>
        /// メソッド名を取得する
        /// </summary>
        /// <returns>呼び出し元のメソッド名</returns>
        internal static string GetMethodName()
        {
            try
            {
                // Same frame, so a call made inside Reload yields "Reload".
                var sf = new System.Diagnostics.StackFrame(1);
                return sf.GetMethod().Name;
            }
            catch { }

            return "";
        }

        /// <summary>
        /// レジストリの値を取得する
        /// </summary>
        /// <param name="regkey">レジストリ</param>
        /// <param name="key">キー名</param>
        /// <param name="value">キー名が存在しない時のデフォルト値</param>
        /// <param name="result">取得したキーの値</param>
        /// <returns>成功：true</returns>
        internal static bool TryGetValue(RegistryKey regkey, string key, int value, out int result)
        {
            try
            {
                // GetValue returns the given default when the name is missing, so a missing value
                // still returns true with result = value. A stored "15" converts to 15; "abc" or a
                // null regkey ends in the default and false.
                result = Convert.ToInt32(regkey.GetValue(key, value));
                return true;
            }
            catch { }

            result = value;
            return false;
        }

        /// <summary>
        /// オブジェクトの状態を出力用文字列に変換する
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>オブジェクトの状態を出力用文字列に変換した結果</returns>
        internal static string ObjectToString(object obj)
        {
            try
            {
                var sb = new StringBuilder();
                var stack = new List<object>();
                // Nothing else is ever added to the list, so the loop runs once and nested objects
                // print through their ToString.
                stack.Add(obj);

                foreach (var x in stack)
                {
                    sb.AppendLine(string.Format(":::: {0} ::::", x == null ? "(null)" : x));
                    
                    // A null object ends here, returning the "(null)" header with its line break.
                    if (x == null)
                    {
                        return sb.ToString();
                    }
                    
                    var flags = BindingFlags.Instance | BindingFlags.Public;

                    //field
                    var fields = x.GetType().GetFields(flags);
                    foreach (var f in fields)
                    {
                        object val = null;
                        try
                        {
                            // Members marked IgnoreDebugloggingAttribute are left out. A member
                            // whose value cannot be read, such as an indexed property, prints with
                            // an empty value.
                            if (f.GetCustomAttribute(typeof(IgnoreDebugloggingAttribute)) != null)
                            {
                                continue;
                            }
                            val = f.GetValue(x);
                        }
                        catch { }
                        sb.AppendLine(string.Format("{0} = {1}", f.Name, val));
                    }

                    //property
                    var props = x.GetType().GetProperties(flags);
                    foreach (var p in props)
                    {
                        object val = null;
                        try
                        {
                            if (p.GetCustomAttribute(typeof(IgnoreDebugloggingAttribute)) != null)
                            {
                                continue;
                            }
                            val = p.GetValue(x);
                        }
                        catch { }
                        sb.AppendLine(string.Format("{0} = {1}", p.Name, val));
                    }
                    
                    sb.AppendLine("::::");
                }

                // Trailing CR and LF characters are trimmed; any failure returns "".
                return sb.ToString().TrimEnd("\r\n".ToCharArray());
            }
            catch { }

            return "";
        }

        /// <summary>
        /// IndicationData の情報を EventHistory に変換
        /// </summary>
        /// <param name="data">変換したい情報</param>
        /// <param name="message">変換したい情報</param>
        /// <param name="providerType">変換したい情報</param>
        /// <returns>変換結果</returns>
        internal static EventHistory ConvertDataToEventHistory(IndicationData data, string message, EventHistoryProviderIdType providerType=EventHistoryProviderIdType.Indication)
        {
            // The enum name fills ProviderId, ProviderName and OwningName. It also fills
            // TargetInformation when SourceAddress is null or empty. With the default argument
            // that name is "Indication".
            var providerIdAndName = providerType.ToString();
            // Each call requests a new event number from ManagementLog.AssignEventNumber, and the
            // raw URL becomes DetailId.
            return new EventHistory
            {
                EventNumber = ZenvoNor.DataAccess.ManagementLog.AssignEventNumber(EventHistoryNumberType.NotifyEvHs),
                EventType = EventHistoryNumberType.NotifyEvHs,
                Uuid = Guid.Empty,
                ProviderId = providerIdAndName,
                ProviderName = providerIdAndName,
                DetailId = data.RawURL,
                EventCategory = default(EventCategory),
                AlertType = 0, // 未設定データ
                OwningName = providerIdAndName,
                OccurredDate = data.OccurredDate,
                AcceptDate = data.AcceptDate,
                TargetInformation = string.IsNullOrEmpty(data.SourceAddress) ? providerIdAndName : data.SourceAddress,
                Resulted = 0x1,
                Severity = 0x1,
                Message = message,
            };
        }
    }
}
