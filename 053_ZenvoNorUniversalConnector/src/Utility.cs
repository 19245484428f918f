// The universal connector's own helper class (ZenvoNor.UniversalConnector.Utility). The tree has no copy; it is
// written from its callers in this part, with only the members that the built files call.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace ZenvoNor.UniversalConnector
{
    internal static class Utility
    {
        /// <summary>
        /// 呼び出し元のメソッド名を取得します。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetMethodName()
        {
            return GetMethodNameOfFrame(2);
        }

        /// <summary>
        /// スタックを指定した段数さかのぼったメソッドの名前を取得します (1: 呼び出し元)。
        /// RoleUtility.IsCheckedAsRoleAPI はこの名前で UniversalConnectorServer のメソッドを引きます。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetMethodName(int skipFrames)
        {
            return GetMethodNameOfFrame(skipFrames + 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetMethodNameOfFrame(int skipFrames)
        {
            MethodBase method = new StackFrame(skipFrames + 1).GetMethod();
            return method == null ? string.Empty : method.Name;
        }

        /// <summary>
        /// APIの機能概略 (API属性の Outline) を取得します。属性のないメソッドはメソッド名を返します。
        /// </summary>
        internal static string GetJobHistoryOutline(string methodName)
        {
            foreach (MethodInfo method in typeof(UniversalConnectorServer).GetMethods())
            {
                if (method.Name != methodName)
                    continue;
                var api = (UniversalConnectorServer.APIAttribute)Attribute.GetCustomAttribute(method, typeof(UniversalConnectorServer.APIAttribute));
                if (api != null && !string.IsNullOrEmpty(api.Outline))
                    return api.Outline;
            }
            return methodName;
        }

        /// <summary>
        /// 文字列がIPアドレス (ドット区切りのIPv4、またはIPv6) であるか判定します。
        /// </summary>
        internal static bool IsIPAddress(string value, out IPAddress address)
        {
            address = null;
            if (string.IsNullOrEmpty(value))
                return false;
            if (value.IndexOf(':') < 0 && !Regex.IsMatch(value, @"^\d{1,3}(\.\d{1,3}){3}$"))
                return false;
            return IPAddress.TryParse(value, out address);
        }

        /// <summary>
        /// 文字列がMACアドレス (12桁の16進数、区切りは ':' または '-') であるか判定します。
        /// </summary>
        internal static bool IsMACAddress(string value)
        {
            return !string.IsNullOrEmpty(value)
                && Regex.IsMatch(value, @"^[0-9A-Fa-f]{2}([:-]?)[0-9A-Fa-f]{2}(\1[0-9A-Fa-f]{2}){4}$");
        }

        /// <summary>
        /// 文字列が正規表現 pattern に一致するか判定します (callers pass either the characters that may not
        /// stand in the value, or the whole form the value must have).
        /// </summary>
        internal static bool IsFreeString(string value, string pattern)
        {
            return Regex.IsMatch(value, pattern);
        }

        /// <summary>
        /// 文字列がUUIDであるか判定します。
        /// </summary>
        internal static bool IsUuid(string value, out Guid uuid)
        {
            uuid = Guid.Empty;
            if (string.IsNullOrEmpty(value) || !Regex.IsMatch(value, @"^\{?[0-9A-Fa-f]{8}-([0-9A-Fa-f]{4}-){3}[0-9A-Fa-f]{12}\}?$"))
                return false;
            uuid = new Guid(value);
            return true;
        }

        /// <summary>
        /// 設定ファイルのディレクトリを取得します。
        /// </summary>
        internal static string GetConfDirectoryPath()
        {
            return ZenvoNor.Utility.GetConfDirectoryPath();
        }

        /// <summary>
        /// Whether the text is an IPv4 net mask: an address whose one bits stand together from the
        /// left.
        /// </summary>
        internal static bool IsNetmask(string netmask)
        {
            IPAddress address;
            if (string.IsNullOrEmpty(netmask) || !IPAddress.TryParse(netmask, out address) || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return false;
            }

            byte[] bytes = address.GetAddressBytes();
            uint mask = ((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3];
            uint inverted = ~mask;
            return (inverted & (inverted + 1)) == 0;
        }

        /// <summary>
        /// The general parameter stored under the key (null when there is none), read in the
        /// caller's transaction.
        /// </summary>
        internal static ZenvoNor.Model.GeneralParameter GetGeneralParameter(ZenvoNor.ConfigurationManagement.Transaction session, string key)
        {
            return session.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>().Read(key);
        }
    }
}
