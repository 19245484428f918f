/*
 * Updates a reference monitoring profile named by the single positional argument. ParseParams
 * finds the profile by case-insensitive name and loads it by identifier. It then applies -scope,
 * -tenant, -deleteid and -description, and merges performance settings from -perfinfo and
 * -delperfinfo, all onto that in-memory object. Invoke sends the edited object to
 * UpdateMonitoringProfile, so it needs a successful ParseParams first. Settings are keyed by
 * lower-cased name: -perfinfo entries add new settings or change the interval of existing ones,
 * -delperfinfo drops existing ones, and untouched existing settings are kept. A successful parse
 * always leaves the profile enabled with take-over cleared.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;
using System.Globalization;

namespace ZenvoNor.Tools.Profile
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// コマンドクラス（監視プロファイル更新）
    /// </summary>
    [Command("monpf update", Alias = "monitoringprofile update")]
    [CommandConstants(MinParamNumber = 1,
        Options = new string[]
        {
            CommandOptions.Scope, CommandOptions.Tenant, "-deleteid", CommandOptions.Description,
            CommandOptions.PerfInfo, CommandOptions.DelPerfInfo,
        })]
    [Command("monitoringprofile update", Help = "COMMANDMonitoringProfileUpdate", Description = "TargetMonitoringProfileUpdate")]

    class MonitoringProfileUpdate : CommandBase
    {
        /// <summary>
        /// 監視プロファイル
        /// </summary>
        private MonitoringProfile profile;
       
        #region "コマンドパラメータの確認"
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // Exactly one positional argument, the profile name, is required.
            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "ProfileName");
                return false;
            }

            if (CommandParams.Length > 1)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            #region "監視プロファイルの存在チェック"
            // The reference list is matched by lower-cased name, and the matched entry's
            // Identifier is passed to QueryMonitoringProfile. That result becomes the object every
            // later step edits.
            foreach (var eachProfile in Context.Instance.Proxy.EnumerateReferenceMonitoringProfile())
            {
                if (eachProfile.Name.ToLower() == CommandParams[0].ToLower())
                {
                    profile = Context.Instance.Proxy.QueryMonitoringProfile(eachProfile.Identifier);
                    break;
                }
            }
            if (profile == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "ProfileName", CommandParams[0]);
                return false;
            }
            #endregion

            #region "コマンドラインオプションのチェック"
            // -scope takes exactly one value, compared case-insensitively. "public" makes the pool
            // Shared, clears the tenant and forbids -tenant. "private" makes it Dedicated, and
            // anything else is rejected.
            if (OptionParamTable.ContainsKey(CommandOptions.Scope))
            {
                if (OptionParamTable[CommandOptions.Scope].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", CommandOptions.Scope);
                    return false;
                }
                switch (OptionParamTable[CommandOptions.Scope][0].ToLower())
                {
                    case "public":
                        profile.ResourcePoolType = ResourcePoolType.Shared;
                        profile.TenantId = null;
                        if (OptionParamTable.ContainsKey(CommandOptions.Tenant))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, CommandOptions.Tenant, CommandOptions.Scope + " public");
                            return false;
                        }
                        break;
                    case "private":
                        profile.ResourcePoolType = ResourcePoolType.Dedicated;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, CommandOptions.Scope, OptionParamTable[CommandOptions.Scope][0]);
                        return false;
                }
            }
            // -tenant is checked after -scope has been applied. On a Shared profile, "-scope
            // private -tenant X" passes, but "-tenant X" alone is rejected.
            if (OptionParamTable.ContainsKey(CommandOptions.Tenant))
            {
                if (OptionParamTable[CommandOptions.Tenant].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", CommandOptions.Tenant);
                    return false;
                }
                // -tenant and -deleteid are mutually exclusive, so the order in which they touch
                // TenantId never conflicts.
                if (OptionParamTable.ContainsKey("-deleteid"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-deleteid", CommandOptions.Tenant);
                    return false;
                }
                if (profile.ResourcePoolType == ResourcePoolType.Shared)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, CommandOptions.Tenant, OptionParamTable[CommandOptions.Tenant][0]);
                    return false;
                }
                // The user's value is resolved through GetTenantId; a null or empty result means
                // the tenant was not found.
                profile.TenantId = Utility.GetTenantId(OptionParamTable[CommandOptions.Tenant][0]);
                if (string.IsNullOrEmpty(profile.TenantId))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, CommandOptions.Tenant, OptionParamTable[CommandOptions.Tenant][0]);
                    return false;
                }
            }
            if (OptionParamTable.ContainsKey("-deleteid"))
            {
                // テナント削除オプションにパラメータが指定された場合は、不正にする
                if (OptionParamTable["-deleteid"].Length != 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-deleteid", OptionParamTable["-deleteid"][0]);
                    return false;
                }

                profile.TenantId = null;
            }
            if (OptionParamTable.ContainsKey(CommandOptions.Description))
            {
                if (OptionParamTable[CommandOptions.Description].Length <= 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, CommandOptions.Description, "Description");
                    return false;
                }
                if (OptionParamTable[CommandOptions.Description].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, CommandOptions.Description);
                    return false;
                }
                // The description must be 1 to 255 characters long.
                if (OptionParamTable[CommandOptions.Description][0].Length <= 0 || OptionParamTable[CommandOptions.Description][0].Length > 255)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, CommandOptions.Description, OptionParamTable[CommandOptions.Description][0]);
                    return false;
                }
                profile.Description = OptionParamTable[CommandOptions.Description][0];
            }

            // 名前指定した新規監視設定情報をIDも含めて取得する。
            // -perfinfo オプションは監視設定インスタンスを新規作成しないと profileに直接格納で不可。
            string[] commandProfiles = new string[] { };
            // -perfinfo given with no values is a format error.
            if (OptionParamTable.ContainsKey(CommandOptions.PerfInfo) && OptionParamTable[CommandOptions.PerfInfo].Length <= 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, CommandOptions.PerfInfo, "");
                return false;
            }
            if (OptionParamTable.ContainsKey(CommandOptions.PerfInfo))
            {
                // Each resulting element describes one setting as comma-separated key=value pairs,
                // for example name=X,interval=Y.
                commandProfiles = Utility.GetJoinedStringArrayByComma(OptionParamTable[CommandOptions.PerfInfo], ',');
            }
            // The known settings come as a map from name to metric id. It is used both to turn an
            // id into a name and to check a name.
            Dictionary<string, int> commonProfileNameAndIds = Context.Instance.Proxy.EnumerateMonitoringSettingNames();
            // 監視設定インスタンスを登録する。指定時のみ
            Dictionary<string, MonitoringSetting> mSettings = new Dictionary<string, MonitoringSetting>();
            foreach (var eachCommand in commandProfiles)
            {
                // idSpecified means a known non-zero id was matched, idZeroSpecified means id=0
                // marked a custom setting, and nameSpecified means a name pair was seen.
                bool idSpecified = false;
                bool idZeroSpecified = false;
                bool nameSpecified = false;
                MonitoringSetting eachMSetting = new MonitoringSetting();
                string[] paramAndValue = eachCommand.Split(',');// 実行時の引数perfinfoオプションで指定された値を分割する。

                foreach(var eachCommandProfile in paramAndValue)
                {
                    // Empty pieces are dropped. So "name=" yields one part and "a=b=c" yields
                    // three, and both are format errors.
                    string[] tempparam = eachCommandProfile.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (tempparam.Length != 2)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, CommandOptions.PerfInfo, eachCommandProfile);
                        return false;
                    }

                    // Keys are case-sensitive: only lower-case name, id and interval are accepted.
                    if (string.IsNullOrEmpty(tempparam[0]) 
                        || (tempparam[0] != "name" && tempparam[0] != "id"
                        && tempparam[0] != "interval"))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, CommandOptions.PerfInfo, eachCommandProfile);
                        return false;
                    }

                    // IDで指定された場合は、DBの監視設定定義から名前を取得して、日本語名とID取得。
                    if (tempparam[0] == "id")
                    {
                        // IDが数字以外の場合は、処理を抜ける
                        int id;
                        if (!int.TryParse(tempparam[1], out id))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "id", tempparam[1]);
                            return false;
                        }
                        // 名前とIDが連続してスペースで指定された場合は、名前の値が変わらないのにIDの値が変更されるのは、不正になる。
                        if (nameSpecified && id == eachMSetting.MetricId)
                        {
                            continue;
                        }
                        else if (nameSpecified && id != eachMSetting.MetricId)
                        {
                            if (eachMSetting.MetricId != 0 || id == 0)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NoMatchPerfInfo,
                                    string.Format(CultureInfo.CurrentCulture, "id={0}", id),
                                    string.Format(CultureInfo.CurrentCulture, "name={0}", eachMSetting.Name));
                                return false;
                            }
                            // 名前がカスタムにない場合、その流れる。
                        }

                        // id=0 marks a custom setting whose name must come from a name pair, which
                        // is checked after the loop.
                        if (id == 0)
                        {
                            idZeroSpecified = true;
                            continue;
                        }
                        // 監視設定に名前を取得
                        idSpecified = true;
                        bool find = false;
                        // This is a linear search of the map by value. The first entry whose id
                        // matches supplies both the name and the id.
                        foreach (var commonProfileNameAndId in commonProfileNameAndIds)
                        {
                            if (commonProfileNameAndId.Value == id)
                            {
                                eachMSetting.MetricId = id;
                                eachMSetting.Name = commonProfileNameAndId.Key;
                                find = true;
                                break;
                            }
                        }
                        if (find)
                        {
                            continue;
                        }
                        // 不正なID
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "id", tempparam[1]);
                        return false;
                    }

                    // 名前から監視設定のIDを取得する。
                    if (tempparam[0] == "name")
                    {
                        // 名前が一致の場合はスキップ
                        if (idSpecified && (tempparam[1].ToLower()) == (eachMSetting.Name.ToLower()))
                        {
                            continue;
                        }
                        else if (idSpecified && tempparam[1].ToLower() != eachMSetting.Name.ToLower())
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NoMatchPerfInfo,
                                string.Format(CultureInfo.CurrentCulture, "name={0}", tempparam[1]),
                                string.Format(CultureInfo.CurrentCulture, "id={0}", eachMSetting.MetricId));
                            return false;
                        }
                        // 名前が長さチェック
                        nameSpecified = true;
                        // The name is limited by the base-class MAXPASSWDLENGTH constant.
                        if (tempparam[1].Length <= 0 || tempparam[1].Length > MAXPASSWDLENGTH)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "name", tempparam[1]);
                            return false;
                        }
                        // 名前がコマンド内にあれば、多言語リソースも考慮して、DBから値を再取得する。
                        string nameResult;
                        int idResult;
                        // A recognised name is replaced by the stored name and id from the map.
                        // Pairing it with an earlier id=0 is an error, since id=0 is only for
                        // custom names.
                        if (MonitoringProfileCommon.GetPerfInfoNameAndId(commonProfileNameAndIds, tempparam[1], out nameResult, out idResult))
                        {
                            // id=0と併用して指定していないかチェック
                            if (idZeroSpecified)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NoMatchPerfInfo,
                                    string.Format(CultureInfo.CurrentCulture, "name={0}", tempparam[1]), "id=0");
                                return false;
                            }
                            eachMSetting.Name = nameResult;
                            eachMSetting.MetricId = idResult;
                            continue;
                        }
                        // 指定したカスタム監視情報なので、チェック
                        foreach (var eachParam in paramAndValue)
                        {
                            if (eachParam.ToLower() == "id=0")
                            {
                                eachMSetting.Name = tempparam[1];
                                eachMSetting.MetricId = 0;
                                break;
                            }
                        }
                        if (string.IsNullOrEmpty(eachMSetting.Name))
                        {
                            ParameterCheckErrorString = Resource.NotOmissibleIdZero;
                            return false;
                        }
                        continue;
                    }

                    if (tempparam[0] == "interval")
                    {
                        // 監視秒はdictionaryにあるかチェック
                        if (!MonitoringProfileCommon.intervalDictionary.Contains(tempparam[1]))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "interval", tempparam[1]);
                            return false;
                        }
                        // The value must appear in intervalDictionary before it is parsed as a
                        // TimeSpan and stored as whole seconds. For example, "00:05:00" would give
                        // 300.
                        eachMSetting.Interval = (int)TimeSpan.Parse(tempparam[1]).TotalSeconds;
                    }
                }

                // 監視設定にID=0のみ指定されている場合
                if (idZeroSpecified && !nameSpecified)
                {
                    ParameterCheckErrorString = Resource.NotOmissibleCustomPerfInfoName;
                    return false;
                }
                // 監視設定に名前とIDのどちらも指定されていない場合
                if (!idSpecified && !nameSpecified)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.SpecifiedError, "name", "id");
                    return false;
                }
                // 監視秒のパラメータ指定がない場合は、既定値(300秒)をセットする
                if (eachMSetting.Interval <= 0)
                {
                    eachMSetting.Interval = 300;
                }
                // Every setting supplied through -perfinfo is enabled.
                eachMSetting.Enabled = true;
                try
                {
                    // Dictionary.Add throws on a duplicate lower-cased name, which is turned into
                    // a duplicate-specification error. For example, name=Foo and name=foo in two
                    // entries collide.
                    mSettings.Add(eachMSetting.Name.ToLower(), eachMSetting);
                }
                catch
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify,
                        CommandOptions.PerfInfo, string.Format(CultureInfo.CurrentCulture, "name={0},id={1}", eachMSetting.Name, eachMSetting.MetricId));
                    return false;
                }
            }

            Dictionary<string, MonitoringSetting> oldMSettings = new Dictionary<string, MonitoringSetting>();
            foreach (var eachOldMSetting in profile.MonitoringSettings )
            {
                // Existing settings are keyed the same way as the new ones so the two sets can be
                // matched.
                oldMSettings.Add(eachOldMSetting.Name.ToLower(), eachOldMSetting);
            }
            List<MonitoringSetting> newMSettings = new List<MonitoringSetting>();
            foreach (KeyValuePair<string, MonitoringSetting> eachNewMSetting in mSettings)
            {
                // A name that already exists reuses the existing object, changes only its Interval
                // and keeps its other fields, including Enabled. It is removed from oldMSettings
                // so it is not appended a second time later.
                if (oldMSettings.ContainsKey(eachNewMSetting.Key))
                {
                    MonitoringSetting temp = oldMSettings[eachNewMSetting.Key];
                    temp.Interval = eachNewMSetting.Value.Interval;
                    newMSettings.Add(temp);
                    oldMSettings.Remove(eachNewMSetting.Key);
                }
                else
                {
                    newMSettings.Add(eachNewMSetting.Value);
                }
            }

            #region "削除指定した監視設定のチェック"
            // Deletion works on oldMSettings after the merge. A setting also named in -perfinfo is
            // therefore not found here and is reported as skipped.
            if (OptionParamTable.ContainsKey(CommandOptions.DelPerfInfo))
            {
                // Records settings deleted in this run. A second reference to the same setting,
                // such as id=12 followed by name=Foo where Foo is 12, is then not reported as
                // missing.
                Dictionary<string, int> tempNameAndId = new Dictionary<string, int>();
                List<string> deleteNotPerf = new List<string>();
                // 削除のコマンドオプションの値は、 perfinfoオプションコマンドと同じになのでidか名前
                foreach (var eachCommand in OptionParamTable[CommandOptions.DelPerfInfo])
                {
                    // Each -delperfinfo value is a single key=value pair, with no comma splitting,
                    // and only id and name are accepted.
                    string[] tempparam = eachCommand.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (tempparam.Length != 2)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, CommandOptions.DelPerfInfo, eachCommand);
                        return false;
                    }
                    if (string.IsNullOrEmpty(tempparam[0]) || (tempparam[0] != "id" && tempparam[0] != "name"))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, CommandOptions.DelPerfInfo, eachCommand);
                        return false;
                    }

                    if (tempparam[0] == "id")
                    {
                        // IDが数字以外の場合は、処理を抜ける
                        int id;
                        if (!int.TryParse(tempparam[1], out id))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "id", tempparam[1]);
                            return false;
                        }
                        // IDが0の場合は、削除対象なし
                        if (id == 0)
                        {
                            // Custom settings have id 0 and cannot be deleted by id, so id=0 is
                            // always reported as skipped.
                            deleteNotPerf.Add(eachCommand);
                        }
                        else
                        {
                            MonitoringSetting mSetting = null;
                            foreach (var eachMSetting in oldMSettings)
                            {
                                if (eachMSetting.Value.MetricId == id)
                                {
                                    mSetting = eachMSetting.Value;
                                    break;
                                }
                            }
                            if (mSetting == null)
                            {
                                if (!tempNameAndId.ContainsValue(id))
                                {
                                    deleteNotPerf.Add(eachCommand);
                                }
                            }
                            else
                            {
                                oldMSettings.Remove(mSetting.Name.ToLower());
                                tempNameAndId.Add(mSetting.Name.ToLower(), mSetting.MetricId);
                            }
                        }
                    }
                    else if (tempparam[0] == "name")
                    {
                        MonitoringSetting mSetting = null;
                        if (oldMSettings.ContainsKey(tempparam[1].ToLower()))
                        {
                            mSetting = oldMSettings[tempparam[1].ToLower()];
                        }
                        if (mSetting == null)
                        {
                            if (!tempNameAndId.ContainsKey(tempparam[1].ToLower()))
                            {
                                deleteNotPerf.Add(eachCommand);
                            }
                        }
                        else
                        {
                            oldMSettings.Remove(mSetting.Name.ToLower());
                            tempNameAndId.Add(mSetting.Name.ToLower(), mSetting.MetricId);
                        }
                    }
                }
                // Unmatched deletions only produce a console notice; parsing still succeeds.
                if (deleteNotPerf.Count > 0)
                {
                    Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resource.NoDeleteMonitoringProfileSkip, string.Join(", ", deleteNotPerf.ToArray())));
                }
            }
            #endregion

            // 監視対象プロファイルに監視設定のディクショナリを渡す
            if (oldMSettings.Count > 0)
            {
                // Existing settings that were not renamed, re-specified or deleted are appended
                // after the -perfinfo settings.
                newMSettings.AddRange(oldMSettings.Values);
            }
            // These flags are set regardless of which options were given.
            profile.Enabled = true;
            profile.TakeOverFlag = false;
            profile.MonitoringSettings = newMSettings.ToArray();

            Logger.CompleteMessage();
            return true;
            #endregion
        }
        #endregion

        #region "コマンドの実行"
        protected override string Invoke()
        {
            Logger.StartMessage();

            // The object returned by the update replaces the field; the command itself returns no
            // output.
            profile = Context.Instance.Proxy.UpdateMonitoringProfile(profile);

            Logger.CompleteMessage();

            // 処理なしのため、戻り値なし
            return null;
        }
        #endregion
    }
}
