/*
 * Prints reference monitoring profiles to the console. ParseParams fills profileList and Invoke
 * prints each entry from it, so ParseParams must succeed first. With neither -path nor -profile it
 * lists every reference profile. -profile picks one profile by case-insensitive name. -path
 * resolves a server group, optionally narrowed to a host with -host, and shows the profile
 * assigned to that element. Every failed check sets ParameterCheckErrorString and returns false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.Profile
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// コマンドクラス（監視プロファイル参照）。
    /// </summary>
    [Command("monitoringprofile show", Help = "COMMANDMonitoringProfileShow", Description = "TargetMonitoringProfileShow")]
    [CommandConstants(Options = new string[] { "-path", "-host", "-profile" })]
    [Command("monpf show", Alias = "monitoringprofile show")]
    class MonitoringProfileShow : CommandBase
    {
        /// <summary>
        /// 表示する監視プロファイル情報
        /// </summary>
        private List<MonitoringProfile> profileList = new List<MonitoringProfile>();
        #region REQ-3.0.0-6.2.9-A003 リファレンス用監視プロファイルを（限定的に）対応する

        #region "コマンドパラメータの確認"
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();
            try
            {
                // Positional arguments are not accepted; the message names the first one and
                // points the user to -path or -profile.
                if (CommandParams.Length > 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedOption,
                        string.Format(CultureInfo.CurrentCulture, Resource.OrParamFormat, CommandOptions.Path, CommandOptions.Profile), CommandParams[0]);
                    return false;
                }
                // 排他の引数指定チェック
                if (OptionParamTable.ContainsKey(CommandOptions.Path) && OptionParamTable.ContainsKey(CommandOptions.Profile))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, CommandOptions.Path, CommandOptions.Profile);
                    return false;
                }
                // コマンドパラメータなしの場合は、全監視プロファイル取得
                if (!OptionParamTable.ContainsKey(CommandOptions.Path) && !OptionParamTable.ContainsKey(CommandOptions.Profile))
                {
                    // Reached when neither -path nor -profile is given, so -host given alone is
                    // ignored. An empty reference list is an error rather than empty output.
                    profileList.AddRange(Context.Instance.Proxy.EnumerateReferenceMonitoringProfile());
                    if (profileList.Count <= 0)
                    {
                        ParameterCheckErrorString = Resource.NotFoundPerformanceMonitoringProfile;
                        return false;
                    }
                    return true;
                }

                // 監視プロファイル取得
                if (OptionParamTable.ContainsKey(CommandOptions.Profile))
                {
                    // -profile needs exactly one value; zero values and two or more values give
                    // different messages.
                    if (OptionParamTable[CommandOptions.Profile].Length <= 0)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, CommandOptions.Profile, "ProfileName");
                        return false;
                    }
                    if (OptionParamTable[CommandOptions.Profile].Length > 1)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, CommandOptions.Profile);
                        return false;
                    }

                    // Both sides are lower-cased with the current culture before comparing, and
                    // only the first matching profile is taken.
                    foreach (var eachProfile in Context.Instance.Proxy.EnumerateReferenceMonitoringProfile())
                    {
                        if (OptionParamTable[CommandOptions.Profile][0].ToLower() == eachProfile.Name.ToLower())
                        {
                            profileList.Add(eachProfile);
                            break;
                        }
                    }
                    if (profileList.Count <= 0)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, CommandOptions.Profile, OptionParamTable[CommandOptions.Profile][0]);
                        return false;
                    }
                    return true;
                }
                // サーバグループのパスかサーバ定義のホスト名を指定する場合は、パスの存在チェックと参照制約チェック
                else
                {
                    if (OptionParamTable.ContainsKey(CommandOptions.Path))
                    {
                        if (OptionParamTable[CommandOptions.Path].Length <= 0)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, CommandOptions.Path, "Path");
                            return false;
                        }
                        if (OptionParamTable[CommandOptions.Path].Length > 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, CommandOptions.Path);
                            return false;
                        }

                        ServerGroup group = null;
                        // Any exception from path resolution is swallowed and leaves group null,
                        // which is reported as an unknown value below. The return inside this try
                        // still passes through the outer finally.
                        try
                        {
                            // グループパスの指定チェック
                            string retPath;
                            ViewType ret;
                            // Slashes become backslashes, so "a/b" and "a\b" name the same group.
                            // The resolver must report GroupView and a non-empty path, otherwise
                            // the value is rejected as invalid.
                            retPath = Utility.GetFullPath(OptionParamTable[CommandOptions.Path][0].Replace('/', '\\'), ViewType.GroupView, out ret);
                            if (ret != ViewType.GroupView || string.IsNullOrEmpty(retPath))
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, CommandOptions.Path, OptionParamTable[CommandOptions.Path][0]);
                                return false;
                            }
                            group = Utility.GetGroupFromPath(retPath);
                        }
                        catch
                        {
                            /* ignore invalid path argument */
                        }
                        if (group == null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, CommandOptions.Path, OptionParamTable[CommandOptions.Path][0]);
                            return false;
                        }

                        // グループタイプの指定チェック(Category)
                        if (group.Type == ServerGroupType.Category)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", ServerGroupType.Category);
                            return false;
                        }
                        // 指定ホストチェック
                        ServerDefinition target = null;
                        if (OptionParamTable.ContainsKey(CommandOptions.Host))
                        {
                            // GetHost looks for the host relative to the resolved group. A null
                            // result ends parsing with false, and no message is set at this point.
                            target = GetHost(group);
                            if (target == null)
                            {
                                return false;
                            }
                        }

                        // サーバ定義/サーバグループの監視プロファイル取得
                        MonitoringProfile profile = null;
                        try
                        {
                            // When a host was named, its own profile is looked up instead of the
                            // group's.
                            if (target != null)
                            {
                                profile = Context.Instance.Proxy.GetMonitoringProfile(ElementType.ServerDefinition, target.Identifier);
                            }
                            else
                            {
                                profile = Context.Instance.Proxy.GetMonitoringProfile(ElementType.ServerGroup, group.Identifier);
                            }
                        }
                        catch { /* invalid path or host argument */ }

                        // チェック
                        if (profile == null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSetMonitoringProfile, OptionParamTable[CommandOptions.Path][0]);
                            return false;
                        }
                        profileList.Add(profile);
                    }

                    return true;
                }
            }
            finally
            {
                Logger.CompleteMessage();
            }
        }
        #endregion

        #region "コマンドの実行"
        protected override string Invoke()
        {
            Logger.StartMessage();

            // The counter appears only in the multi-profile header; a single profile gets the
            // plain header.
            int i = 1;
            foreach (var profile in profileList)
            {
                // 監視プロファイルの情報
                if (profileList.Count == 1)
                {
                    Console.WriteLine("[MonitoringProfile]");
                }
                else
                {
                    Console.WriteLine("[MonitoringProfile][{0}] -----------", i++);
                }
                // Name column: disabled with take-over gives a blank value, disabled without
                // take-over gives the do-not-monitor text, and an enabled profile gives its name.
                if (!profile.Enabled && profile.TakeOverFlag)
                {
                    Console.WriteLine("  Profile Name           :");
                }
                else if (!profile.Enabled && !profile.TakeOverFlag)
                {
                    Console.WriteLine("  Profile Name           : {0}", Resource.DoNotMonitor);
                }
                else
                {
                    Console.WriteLine("  Profile Name           : {0}", profile.Name);
                }
                // Scope is printed only for an enabled profile that does not take over; otherwise
                // it is blank.
                if (!profile.Enabled || profile.TakeOverFlag)
                {
                    Console.WriteLine("  Public Scope           :");
                }
                else
                {
                    Console.WriteLine("  Public Scope           : {0}", ShowUtility.GetResourcePoolTypeString(profile.ResourcePoolType));
                }
                Console.WriteLine("  Resource Management ID : {0}", profile.TenantId);
                Console.WriteLine("  Description            : {0}", profile.Description);

                // 監視プロファイルで有効な場合のみ、監視設定を表示
                if (!string.IsNullOrEmpty(profile.Name))
                {
                    // 監視プロファイル上の監視設定
                    int j = 1;
                    foreach (var setting in profile.MonitoringSettings)
                    {
                        Console.WriteLine("  [PerformanceInformation][{0}]", j++);
                        Console.WriteLine("    Performance Name : {0}", setting.Name);
                        // The stored interval in seconds is used as the key into showInterval to
                        // get its display text.
                        Console.WriteLine("    Interval         : {0}", MonitoringProfileCommon.showInterval[setting.Interval]);
                    }

                    // 拡張パラメータ
                    if (profile.ExtendedParameters.ContainsKey("SysmonPerfManagerName"))
                    {
                        Console.WriteLine("[SystemMonitor ManagementServer]");
                        Console.WriteLine("  IP Address         : {0}", profile.ExtendedParameters["SysmonPerfManagerName"]);
                        Console.WriteLine("  Port Number        : {0}", profile.ExtendedParameters["SysmonPerfPortNo"]);
                        Console.WriteLine("[Host Access Account]");
                        if (profile.ExtendedParameters.ContainsKey("SysmonPerfAccountName"))
                        {
                            Console.WriteLine("  Account            : {0}", profile.ExtendedParameters["SysmonPerfAccountName"]);
                        }
                        else
                        {
                            Console.WriteLine("  Account            :");
                        }
                        // The password value is never printed; a non-empty password shows as a
                        // fixed mask, and a missing or empty one shows as blank.
                        if (!profile.ExtendedParameters.ContainsKey("SysmonPerfAccountPassword") ||
                            string.IsNullOrEmpty(profile.ExtendedParameters["SysmonPerfAccountPassword"]))
                        {
                            Console.WriteLine("  Password           : ");
                        }
                        else
                        {
                            Console.WriteLine("  Password           : ******");
                        }
                    }
                }
            }

            Logger.CompleteMessage();

            // 処理なしのため、戻り値なし
            return null;
        }
        #endregion
        #endregion
    }
}
