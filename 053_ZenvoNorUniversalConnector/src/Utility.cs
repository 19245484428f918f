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
            return GetMethodNameOfFrame(1);
        }

        /// <summary>
        /// スタックを指定した段数さかのぼったメソッドの名前を取得します (1: 呼び出し元)。
        /// RoleUtility.IsCheckedAsRoleAPI はこの名前で UniversalConnectorServer のメソッドを引きます。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetMethodName(int skipFrames)
        {
            return GetMethodNameOfFrame(skipFrames);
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
        /// <summary>
        /// The kinds of text that StringChecke checks. Only the kinds whose rule a file of the tree shows are
        /// checked; the other kinds are named (their callers build) and not checked: no rule is made up.
        /// </summary>
        internal enum StringCheckType
        {
            VMName,
            MonitoringProfileName,
            HostName,
            OsPassword,
            VM,
            // Kinds whose rule no file of the tree shows: StringChecke lets their text pass and GetMaxLength
            // sets them no limit, rather than check them under a made-up rule (a ProfileName only has to be given).
            VtnName,
            ResourcePoolName,
            ProfileName,
            UnitName,
            OwnerName,
            NetworkName,
            CustomTemplate,
            WorkingGroupName,
            SmartGroupName,
            RoleName,
            ResourceId,
            IpRangeName,
            DomainSuffix,
            DomainPass,
            DomainName,
            DomainAccount,
            CustomProperty,
        }

        /// <summary>
        /// Whether the text keeps the rule of its kind. For VM the check works the other way round: true
        /// when the text holds a character that a VM guest refuses (ProfileUtility rejects on true).
        /// </summary>
        internal static bool StringChecke(StringCheckType type, string value)
        {
            switch (type)
            {
                case StringCheckType.VMName:
                    // the VM name check of UniversalConnectorServer.VirtualMachineByPath.cs and ChangeMachineConfiguration.cs
                    return value != null && value.Length <= GetMaxLength(type) && !IsFreeString(value, "[^ 0-9a-zA-Z\\-_()]");
                case StringCheckType.MonitoringProfileName:
                    // 048 Tools/Profile/MonitoringProfileCreate.cs
                    return value != null && IsFreeString(value, "^[ 0-9a-zA-Z\\(\\)\\-_]{1," + GetMaxLength(type) + "}$");
                case StringCheckType.HostName:
                    // the host name check of HostUtility.cs
                    return value != null && IsFreeString(value, @"^[-a-zA-Z0-9!%*+,/:=?@\[\]^_{}~]{1,63}$");
                case StringCheckType.OsPassword:
                    // the host password check of HostUtility.cs
                    return value != null && IsFreeString(value, "^[^\",]{1,256}$");
                case StringCheckType.VM:
                    // the VM guest password check of HostUtility.cs: printable ASCII only
                    return value != null && IsFreeString(value, @"[^ -~]");
                case StringCheckType.ProfileName:
                    // a profile has a name (CheckProfileName's message names the empty one); no file gives a length
                    return !string.IsNullOrEmpty(value);
                default:
                    return true;
            }
        }

        /// <summary>
        /// The longest text that StringChecke lets pass for the kind.
        /// </summary>
        internal static int GetMaxLength(StringCheckType type)
        {
            switch (type)
            {
                case StringCheckType.VMName:
                    return 80;
                case StringCheckType.MonitoringProfileName:
                    return 63;
                case StringCheckType.HostName:
                    return 63;
                case StringCheckType.OsPassword:
                    return 256;
                default:
                    return int.MaxValue;
            }
        }

        /// <summary>
        /// The pattern a group name must match (IsFreeString). The rule stands in no file of the tree, so the
        /// pattern matches every name.
        /// </summary>
        internal static string AllowedStringForGroup
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Checks a user account's password (plain text): 1 to 128 printable ASCII characters without spaces, the
        /// rule that UniversalConnectorServer.ListsAndPowerControl.cs applies to a changed password (048's user commands also stop at
        /// 128 characters).
        /// </summary>
        internal static void ValidateUserPasswod(string password)
        {
            if (password == null || !IsFreeString(password, "^[!-~]{1,128}$"))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, "Password"));
            }
        }

        /// <summary>
        /// Checks the root password of a Linux image (plain text) before it is stored: at most 23 characters, as
        /// UniversalConnectorServer.Software.cs says (the characters it allows stand in no file, so they are not checked).
        /// </summary>
        internal static void CheckLinuxPassword(string password)
        {
            if (password == null || password.Length > 23)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, "Password"));
            }
        }

        /// <summary>
        /// Checks the traffic shaping values of a network profile copy. Which values it drops stands in no file
        /// of the tree, so the copy keeps them all: no rule is made up.
        /// </summary>
        internal static void FilterTrafficShaping(ZenvoNor.Model.NetworkProfile profile)
        {
        }

        /// <summary>
        /// Checks the traffic shaping values of each network profile of a machine profile copy.
        /// </summary>
        internal static void FilterTrafficShaping(ZenvoNor.Model.MachineProfile profile)
        {
            foreach (ZenvoNor.Model.NetworkProfile networkProfile in profile.NetworkProfiles)
            {
                FilterTrafficShaping(networkProfile);
            }
        }

        /// <summary>
        /// Makes newMaster the master machine of the software (none when null); the caller updates the scenario.
        /// </summary>
        internal static void ExchangeMasterVm(ZenvoNor.ConfigurationManagement.Dao.Machine machineDao, ZenvoNor.Model.Scenario scenario,
            ZenvoNor.Model.Machine oldMaster, ZenvoNor.Model.Machine newMaster)
        {
            scenario.MachineId = newMaster == null ? Guid.Empty : newMaster.Identifier;
        }
    }
}
