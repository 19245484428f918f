/*
 * Parses the arguments of the monitoring profile create command into a MonitoringProfile and sends
 * it to the server proxy. ParseParams checks the profile name and each option and fills the
 * profile field. It gathers the profile's monitoring settings in a dictionary keyed by setting
 * name, in a fixed order: -perfinfo entries first, then the settings of a -source profile, then
 * the indicators for a -report definition. The later sources add only names that are not yet
 * present. Every failed check sets ParameterCheckErrorString and returns false. Invoke then passes
 * the finished profile to CreateMonitoringProfile, so ParseParams must have returned true first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Profile
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// The options listed here are the only keys ParseParams looks up in OptionParamTable; the
    /// profile name comes from CommandParams.
    /// </summary>
    [CommandConstantsAttribute(MinParamNumber = 1, Options = new string[] { "-scope", "-tenant", "-description", "-source", "-perfinfo", "-report"})]
    [Command("monitoringprofile create", Help = "COMMANDMonitoringProfileCreate", Description = "TargetMonitoringProfileCreate")]
    [Command("monpf create", Alias = "monitoringprofile create")]
    class MonitoringProfileCreate : CommandBase
    {
        // ParseParams fills this object step by step, and Invoke replaces it with the profile the
        // server returns.
        private MonitoringProfile profile = new MonitoringProfile();

        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();


            // Exactly one positional argument, the new profile's name, is accepted; none and two
            // or more fail with different messages.
            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "ProfileName");
                return false;
            }

            else if (CommandParams.Length > 1)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }


            // The name must be 1 to 63 characters of letters, digits, spaces, parentheses, hyphens
            // or underscores; for example "Web Tier (A)" passes, while "db.prod" fails on the dot
            // and a 64-character name fails on length.
            Regex rgx = new Regex("^[ 0-9a-zA-Z\\(\\)\\-_]{1,63}$");
            if (!rgx.Match(CommandParams[0]).Success)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "ProfileName", CommandParams[0]);
                return false;
            }

            profile.Name = CommandParams[0];

            // -scope オプション
            if (OptionParamTable.ContainsKey("-scope"))
            {
                if (OptionParamTable["-scope"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-scope");
                    return false;
                }
                // Scope is matched ignoring case, so "PUBLIC" and "Private" are accepted; public
                // maps to the shared pool and private to the dedicated pool.
                switch (OptionParamTable["-scope"][0].ToLower())
                {
                    case "public":
                        profile.ResourcePoolType = ResourcePoolType.Shared;
                        break;

                    case "private":
                        profile.ResourcePoolType = ResourcePoolType.Dedicated;
                        break;

                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-scope", OptionParamTable["-scope"][0]);
                        return false;
                }
            }

            // -tenant オプション
            if (OptionParamTable.ContainsKey("-tenant"))
            {
                if (OptionParamTable["-tenant"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-tenant");
                    return false;
                }

                // -tenant is accepted only after -scope private: an unset scope leaves
                // ResourcePoolType at Shared, as -scope public does.
                if (profile.ResourcePoolType == ResourcePoolType.Shared)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-tenant", "-scope public");
                    return false;
                }

                // The tenant argument is resolved to an identifier through GetTenantId, and a null
                // or empty result is reported as not found.
                profile.TenantId = ZenvoNor.Tools.Util.Utility.GetTenantId(OptionParamTable["-tenant"][0]);
                if (string.IsNullOrEmpty(profile.TenantId))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "-tenant", OptionParamTable["-tenant"][0]);
                    return false;
                }
            }

            // -description オプション
            if (OptionParamTable.ContainsKey("-description"))
            {
                // -description needs exactly one value of 1 to 255 characters; an empty string or
                // a 256-character text is rejected.
                if (OptionParamTable["-description"].Length <= 0)
                {
                    ParameterCheckErrorString = string.Format(Resource.NotOmissible2, "-description", "Description");
                    return false;
                }
                else if (OptionParamTable["-description"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-description");
                    return false;
                }
                else if (OptionParamTable["-description"][0].Length <= 0 || OptionParamTable["-description"][0].Length > 255)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-description", OptionParamTable["-description"][0]);
                    return false;
                }

                profile.Description = OptionParamTable["-description"][0];
            }

            // This stays empty when -perfinfo is absent, so the loop below does nothing and the
            // settings come only from -source and -report.
            string[] optSpecifiedPerf = new string[0];

            // -perfinfo given with no value is rejected before any lookup is made.
            if (OptionParamTable.ContainsKey("-perfinfo") && OptionParamTable["-perfinfo"].Length <= 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-perfinfo", "");
                return false;
            }
            if (OptionParamTable.ContainsKey("-perfinfo"))
            {
                optSpecifiedPerf = Utility.GetJoinedStringArrayByComma(OptionParamTable["-perfinfo"], ',');
            }

            //定義ファイルに定義されている性能監視設定が存在するか
            Dictionary<string, int> dicPerf = Context.Instance.Proxy.EnumerateMonitoringSettingNames();
            // Settings are keyed by name with the default case-sensitive comparer, and the later
            // sections test this key to decide what they may still add; dicPerf, filled just
            // above, maps each defined setting name to its metric id and serves both the id= and
            // name= lookups.
            Dictionary<string, MonitoringSetting> listPerf = new Dictionary<string, MonitoringSetting>();

            // Each entry describes one setting as comma-separated key=value items in any order,
            // such as "id=5" or "name=MyCounter,id=0". The three flags record which keys were
            // seen, so that an id and a name in the same entry must agree.
            foreach (string tmp in optSpecifiedPerf)
            {
                bool isFoundId = false;
                bool isCustome = false;
                bool isFoundName = false;
                MonitoringSetting monSetting = new MonitoringSetting();
                string[] optSpecifiedIdPerf = tmp.Split(',');

                foreach (string item in optSpecifiedIdPerf)
                {
                    // Splitting on "=" with empty entries removed turns "name=" and "=5" into one
                    // part and "a=b=c" into three, so all of them fail the two-part check; keys
                    // are compared case-sensitively, so "ID=5" is rejected too.
                    string[] opt = item.Split(new[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (opt.Length != 2)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-perfinfo", item);
                        return false;
                    }
                    else if (string.IsNullOrEmpty(opt[0]) || (opt[0] != "name" && opt[0] != "id" && opt[0] != "interval"))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-perfinfo", item);
                        return false;
                    }

                    if (opt[0] == "id")
                    {
                        int id;
                        if (!int.TryParse(opt[1], out id))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "id", opt[1]);
                            return false;
                        }

                        // When a name came first, an id equal to the metric id it resolved to is
                        // redundant and skipped. A different id is an error if the name resolved
                        // to a nonzero id or the new id is 0; if the name left the metric id at 0,
                        // a nonzero id falls through to the lookup below, which then sets both id
                        // and name.
                        if (isFoundName && id == monSetting.MetricId)
                        {
                            continue;
                        }
                        else if (isFoundName && (id != monSetting.MetricId))
                        {
                            if (monSetting.MetricId != 0 || id == 0)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NoMatchPerfInfo, string.Format(CultureInfo.CurrentCulture, "id={0}", id), string.Format(CultureInfo.CurrentCulture, "name={0}", monSetting.Name));
                                return false;
                            }
                        }

                        // id=0 marks a custom setting that is not in the defined list; it sets no
                        // name, so a name= item is required, as checked after the inner loop.
                        if (id == 0)
                        {
                            isCustome = true;
                            continue;
                        }

                        // A nonzero id must belong to a defined setting, found by value in
                        // dicPerf; its defined name becomes the setting name, and an unknown id
                        // fails.
                        isFoundId = true;
                        bool isExist = false;
                        //idにて定義済みの性能監視を探す
                        foreach (var d in dicPerf)
                        {
                            if (d.Value == id)
                            {
                                monSetting.MetricId = id;
                                monSetting.Name = d.Key;
                                isExist = true;
                                break;
                            }
                        }

                        if (isExist)
                        {
                            continue;
                        }
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "id", opt[1]);
                        return false;
                    }
                    else if (opt[0] == "name")
                    {
                        // When an id came first, the name only has to equal the resolved name
                        // ignoring case: id=5 resolved to "Disk Read" accepts name=disk read, and
                        // any other name is an error.
                        if (isFoundId && opt[1].ToLower() == monSetting.Name.ToLower())
                        {
                            continue;
                        }
                        else if (isFoundId && opt[1].ToLower() != monSetting.Name.ToLower())
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NoMatchPerfInfo, string.Format(CultureInfo.CurrentCulture, "name={0}", opt[1]), string.Format(CultureInfo.CurrentCulture, "id={0}", monSetting.MetricId));
                            return false;
                        }

                        isFoundName = true;


                        // The name length must be between 1 and the MAXPASSWDLENGTH constant.
                        if (opt[1].Length <= 0 || opt[1].Length > MAXPASSWDLENGTH)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "name", opt[1]);
                            return false;
                        }

                        string outName;
                        int outId;

                        // A name that GetPerfInfoNameAndId finds among the defined settings takes
                        // the returned name and id; such a name combined with an earlier id=0 is
                        // rejected, because a known setting cannot be custom.
                        if (MonitoringProfileCommon.GetPerfInfoNameAndId(dicPerf, opt[1], out outName, out outId))
                        {
                            if (isCustome)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NoMatchPerfInfo, string.Format(CultureInfo.CurrentCulture, "name={0}", opt[1]), "id=0");
                                return false;
                            }

                            monSetting.Name = outName;
                            monSetting.MetricId = outId;
                        }
                        else
                        {
                            // An unknown name is accepted only as a custom setting. The same entry
                            // must contain an item equal to "id=0" ignoring case, before or after
                            // the name, and the name is then kept as typed with metric id 0. This
                            // is a literal string match, so "id=00" does not count here.
                            foreach (string optIdName in optSpecifiedIdPerf)
                            {
                                if (optIdName.ToLower() == "id=0")
                                {
                                    monSetting.Name = opt[1];
                                    monSetting.MetricId = 0;
                                    break;
                                }
                            }

                            // A non-empty name here means the scan found "id=0"; otherwise the
                            // unknown name is reported as needing id=0.
                            if (!string.IsNullOrEmpty(monSetting.Name))
                            {
                                continue;
                            }

                            ParameterCheckErrorString = Resource.NotOmissibleIdZero;
                            return false;
                        }
                    }
                    else if (opt[0] == "interval")
                    {
                        // The interval text must be one of the values in intervalDictionary and is
                        // stored in seconds; if "00:10:00" were listed, TimeSpan.Parse would give
                        // 600.
                        if (!(MonitoringProfileCommon.intervalDictionary.Contains(opt[1])))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "interval", opt[1]);
                            return false;
                        }
                        TimeSpan timeSpan = TimeSpan.Parse(opt[1]);
                        monSetting.Interval = (int)timeSpan.TotalSeconds;
                    }

                }

                // id=0 without a name leaves the custom setting with nothing to identify it.
                if (isCustome && !isFoundName)
                {
                    ParameterCheckErrorString = Resource.NotOmissibleCustomPerfInfoName;
                    return false;
                }

                // An entry with only an interval item names no setting at all.
                if (!isFoundId && !isFoundName)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.SpecifiedError, "name", "id");
                    return false;
                }

                // The interval defaults to 300 seconds when no interval item gave a positive
                // value.
                if (monSetting.Interval <= 0)
                {
                    monSetting.Interval = 300;
                }

                monSetting.Enabled = true;
                try
                {
                    // Dictionary.Add throws on an existing key, and that is reported as a
                    // duplicate, so two entries that resolve to the same setting name cannot both
                    // be given.
                    listPerf.Add(monSetting.Name, monSetting);
                }
                catch
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "-perfinfo", string.Format(CultureInfo.CurrentCulture, "name={0},id={1}", monSetting.Name, monSetting.MetricId));
                    return false;
                }
            }

            // -source オプション
            if (OptionParamTable.ContainsKey("-source"))
            {
                // -source needs exactly one value, the name of an existing reference profile,
                // matched ignoring case.
                if (OptionParamTable["-source"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-source", "CopyProfileName");
                    return false;
                }
                else if (OptionParamTable["-source"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-source");
                    return false;
                }

                MonitoringProfile sourceProfile = null;
                foreach (MonitoringProfile tmp in Context.Instance.Proxy.EnumerateReferenceMonitoringProfile())
                {
                    if (tmp.Name.ToLower() == OptionParamTable["-source"][0].ToLower())
                    {
                        sourceProfile = tmp;
                        break;
                    }
                }

                if (sourceProfile == null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "-source", OptionParamTable["-source"][0]);
                    return false;
                }

                // Source settings are added only under names not already present, so a -perfinfo
                // entry with the same name wins. The source's setting objects go into the
                // dictionary themselves, with their own interval and enabled state.
                foreach (MonitoringSetting tmp in sourceProfile.MonitoringSettings)
                {
                    if (!listPerf.ContainsKey(tmp.Name))
                    {
                        listPerf.Add(tmp.Name, tmp);
                    }
                }
            }

            // -report オプション
            if (OptionParamTable.ContainsKey("-report"))
            {
                // Each value is a key=value item with the key definition, type or interval; a key
                // given without a value is skipped, and any other key is an error.
                string[] reportSettings = OptionParamTable["-report"];
                if ((reportSettings == null) || (reportSettings.Length <= 0))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-report", "");
                    return false;
                }

                string chkDefinition = null;
                ServerGroupType chkServerGroupType = ServerGroupType.Unknown;
                // Report indicators use 300 seconds unless an interval item overrides it.
                int chkInterval = 300;


                foreach (string param in reportSettings)
                {
                    string[] optSpecifiedIdReport = param.Split(new[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (optSpecifiedIdReport[0] == "definition")
                    {
                        if (optSpecifiedIdReport.Length > 1)
                        {
                            chkDefinition = optSpecifiedIdReport[1];
                        }
                        continue;
                    }
                    else if (optSpecifiedIdReport[0] == "type")
                    {
                        if (optSpecifiedIdReport.Length <= 1)
                        {
                            continue;
                        }

                        // The type is parsed ignoring case and then limited to VMServer, VM or
                        // Physical; any other parsed value is rejected.
                        if (!Enum.TryParse<ServerGroupType>(optSpecifiedIdReport[1], true, out chkServerGroupType))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "type", optSpecifiedIdReport[1]);
                            return false;
                        }

                        if ((chkServerGroupType == ServerGroupType.VMServer)
                            || (chkServerGroupType == ServerGroupType.VM)
                            || (chkServerGroupType == ServerGroupType.Physical))
                        {
                            continue;
                        }
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "type", optSpecifiedIdReport[1]);
                        return false;


                    }
                    else if (optSpecifiedIdReport[0] == "interval")
                    {
                        if (optSpecifiedIdReport.Length <= 1)
                        {
                            continue;
                        }
                        if (!(MonitoringProfileCommon.intervalDictionary.Contains(optSpecifiedIdReport[1])))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "interval", optSpecifiedIdReport[1]);
                            return false;
                        }
                        TimeSpan timeSpan = TimeSpan.Parse(optSpecifiedIdReport[1]);
                        chkInterval = (int)timeSpan.TotalSeconds;
                    }
                    else
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-report", optSpecifiedIdReport[0]);
                        return false;
                    }
                }

                // type オプションチェック
                if (chkServerGroupType == ServerGroupType.Unknown)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-report", "type");
                    return false;
                }

                // definition may still be null when no definition item had a value; it is passed
                // on as it is, and an empty result fails with a message naming that definition.
                string[] addPerfArray = Context.Instance.Proxy.GetPerformanceIndicatorsForReport(chkDefinition, chkServerGroupType);
                if (addPerfArray.Length <= 0)
                {

                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotRequiredPerformanceMonitoring, chkDefinition);
                    return false;
                }

                foreach (string item in addPerfArray)
                {
                    string monName;
                    int monId;
                    // Indicator names not found among the defined settings become custom settings
                    // with metric id 0; names already present from -perfinfo or -source keep their
                    // existing settings.
                    if (!MonitoringProfileCommon.GetPerfInfoNameAndId(dicPerf, item, out monName, out monId))
                    {
                        monName = item;
                        monId = 0;
                    }
                    if (!listPerf.ContainsKey(monName))
                    {
                        MonitoringSetting monItem = new MonitoringSetting();
                        monItem.Name = monName;
                        monItem.MetricId = monId;
                        monItem.Interval = chkInterval;
                        monItem.Enabled = true;
                        listPerf[monName] = monItem;
                    }
                }
            }
            // The profile is always created enabled and with TakeOverFlag cleared, even when a
            // source profile was copied.
            profile.Enabled = true;
            profile.TakeOverFlag = false;

            List<MonitoringSetting> monitoringList = new List<MonitoringSetting>();

            // The merged dictionary becomes the profile's settings array; with no -perfinfo,
            // -source or -report it is empty.
            foreach (MonitoringSetting tmp in listPerf.Values)
            {
                monitoringList.Add(tmp);
            }

            profile.MonitoringSettings = monitoringList.ToArray();

            Logger.CompleteMessage();

            return true;
        }

        #region コマンドのメイン処理
        /// <summary>
        /// コマンドのメイン処理
        /// </summary>
        protected override String Invoke()
        {
            Logger.StartMessage();

            // The returned profile replaces the local one; the command prints nothing of its own
            // and returns null.
            profile = Context.Instance.Proxy.CreateMonitoringProfile(profile);

            Logger.CompleteMessage();

            return null;
        }
        #endregion            
    }
}
