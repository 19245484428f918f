/*
 * Parses the target disk array, pool id and option values into fields, then in Invoke resolves one
 * disk array and one storage pool and applies the requested changes. ParseParams must run first:
 * it fills the isUpdate flags, the setting values and the tag list that Invoke reads, and it
 * rejects the command unless at least one changeable option is present. Invoke sends the IOPS
 * settings as keyed strings in a StorageProfile and waits on the returned job. It then writes the
 * tags through a separate proxy call. The -pooltype and -serialno options only narrow the lookup
 * and never change anything themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Globalization;
using System.Resources;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using StoragePool = ZenvoNor.Model.StoragePool;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Updates a disk array's storage pool: its tags, and its IOPS guide, limit and reservation
    /// settings. The IOPS settings are only accepted on arrays that report the IOPS capability and
    /// a CALTETIX manufacturer.
    /// </summary>
    [Command("updatestoragepool", Alias = "update storagepool")]
    [CommandConstants(MinParamNumber = 3, Options = new string[] { "-tag", "-pooltype", "-serialno", "-guide", "-lmtmode", "-rsvmode", "-thre", "-lmtdef", "-rsvdef" })]
    [Command("update storagepool", Help = "COMMANDUpdateStoragePool", Description = "TargetUpdateStoragePool")]
    internal class UpdateStoragePool : CommandBase
    {
        // Positional argument 0, matched against disk array names by the storage lookup together
        // with serialNum.
        private string diskArrayName = "";
        // Positional argument 1, compared to each pool's PoolId with ordinal, case-sensitive
        // string equality.
        private string poolId = "";
        // Holds the individual -tag tokens and stays null when -tag is absent; Invoke treats null
        // or empty as no tag update.
        private List<string> tagList;
        // Null means pools of any type match; when set, a pool must match both this type and the
        // id.
        private StoragePoolType? poolType = null;
        // Stays empty unless -serialno is given, and is passed as-is to the disk array lookup to
        // tell apart arrays that share a name.
        private string serialNum = "";
        // Culture used to format the error and log messages built in this class.
        private CultureInfo culture = CultureInfo.CurrentCulture;
        // Name of the first IOPS option found, checked in the fixed order -guide, -lmtmode,
        // -rsvmode, -thre, -lmtdef, -rsvdef rather than command-line order; it is named in the
        // error when the array cannot take IOPS settings.
        private string specifiedIOPSOption = "";
        // Each isUpdate flag marks that its option was given, so Invoke sends only those keys; the
        // value field next to it holds the parsed setting and keeps 0 or false otherwise.
        private bool isUpdateGuide = false;
        private long guide = 0;
        private bool isUpdateLmtmode = false;
        private bool lmtMode;
        private bool isUpdateRsvmode = false;
        private bool rsvMode;
        private bool isUpdateThre = false;
        private int thre = 0;
        private bool isUpdateLmtDef = false;
        private int lmtDef = 0;
        private bool isUpdateRsvDef = false;
        private int rsvDef = 0;

        protected override bool ParseParams(string[] args)
        {
            // Exactly two positionals are taken, the disk array name and then the pool id;
            // everything else must come as options.
            if (this.CommandParams.Length != 2)
            {
                this.ParameterCheckErrorString = string.Format(this.culture, Resource.ParameterNumberError);
                return false;
            }
            this.diskArrayName = this.CommandParams[0];
            if (string.IsNullOrEmpty(this.diskArrayName))
            {
                this.ParameterCheckErrorString = string.Format(this.culture, Resource.NotOmissible, "DiskArrayName");
                return false;
            }
            this.poolId = this.CommandParams[1];
            if (string.IsNullOrEmpty(this.poolId))
            {
                this.ParameterCheckErrorString = string.Format(this.culture, Resource.NotOmissible, "PoolId");
                return false;
            }

            // -pooltype and -serialno only select the target, so a command with just those would
            // change nothing and is rejected with the parameter-count message.
            if (!this.OptionParamTable.ContainsKey("-tag")
                && !this.OptionParamTable.ContainsKey("-guide")
                && !this.OptionParamTable.ContainsKey("-lmtmode")
                && !this.OptionParamTable.ContainsKey("-rsvmode")
                && !this.OptionParamTable.ContainsKey("-thre")
                && !this.OptionParamTable.ContainsKey("-lmtdef")
                && !this.OptionParamTable.ContainsKey("-rsvdef"))
            {
                this.ParameterCheckErrorString = string.Format(this.culture, Resource.ParameterNumberError);
                return false;
            }


            if (this.OptionParamTable.ContainsKey("-pooltype"))
            {
                // Rejects -pooltype given with no value or an empty first value before that value
                // is indexed or parsed.
                if (this.OptionParamTable["-pooltype"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-pooltype"][0]))
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, "-pooltype");
                    return false;
                }

                // More than one token is an error that quotes the second token; for example
                // '-pooltype a b' reports 'b'.
                if (this.OptionParamTable["-pooltype"].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-pooltype", this.OptionParamTable["-pooltype"][1]);
                    return false;
                }

                StoragePoolType enableType;
                // The parse ignores case, so any casing of an enum member name is accepted.
                if (!Enum.TryParse<StoragePoolType>(this.OptionParamTable["-pooltype"][0],true, out enableType))
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-pooltype", this.OptionParamTable["-pooltype"][0]);
                    return false;
                }
                this.poolType = enableType;
            }

            if (this.OptionParamTable.ContainsKey("-serialno"))
            {
                if (this.OptionParamTable["-serialno"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-serialno"][0]))
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, "-serialno");
                    return false;
                }

                if (this.OptionParamTable["-serialno"].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-serialno", this.OptionParamTable["-serialno"][1]);
                    return false;
                }
                this.serialNum = this.OptionParamTable["-serialno"][0];
            }

            if (this.OptionParamTable.ContainsKey("-tag"))
            {
                // -tag may carry several space-separated tokens; only an option with no tokens at
                // all is rejected here.
                if (this.OptionParamTable["-tag"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, "-tag");
                    return false;
                }
                else
                {
                    string param;
                    // The tokens are rejoined with single spaces so the control-character check
                    // and the 1200-character limit apply to the whole tag string Invoke will send;
                    // for example tokens 'a' and 'bc' give 'a bc', length 4.
                    param = string.Join(" ", this.OptionParamTable["-tag"]);
                    if (Util.Utility.CheckControlChar(param))
                    {
                        this.ParameterCheckErrorString = string.Format(this.culture, Resource.IllegalValueError, "-tag", param);
                        return false;
                    }
                    else
                    {
                        if (param.Length > 1200)
                        {
                            this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-tag", param);
                            return false;
                        }
                        else
                        {
                            // Keeps the separate tokens; Invoke joins them again the same way,
                            // giving the same string checked above.
                            this.tagList = new List<string>(OptionParamTable["-tag"]);
                        }
                    }
                }
            }

            if (this.OptionParamTable.ContainsKey("-guide"))
            {
                // Only the first IOPS option reached records its name; the later blocks find the
                // field already set and leave it alone.
                if (this.specifiedIOPSOption == "")
                {
                    this.specifiedIOPSOption = "-guide";
                }
                // A value is required for -guide, unlike -lmtdef and -rsvdef, which fall back to
                // 0.
                if (this.OptionParamTable["-guide"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-guide"][0]))
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, "-guide");
                    return false;
                }
                else
                {
                    if (this.OptionParamTable["-guide"].Length > 1)
                    {
                        this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-guide", this.OptionParamTable["-guide"][1]);
                        return false;
                    }
                    else
                    {
                        this.isUpdateGuide = true;
                        // Int64.TryParse with the default integer style allows surrounding spaces
                        // and a sign; '-guide 500' stores 500, while '-guide 5k' fails with the
                        // value quoted in the message.
                        if (!Int64.TryParse(this.OptionParamTable["-guide"][0], out this.guide))
                        {
                            this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-guide", this.OptionParamTable["-guide"][0]);
                            return false;
                        }
                    }
                }
            }

            if (this.OptionParamTable.ContainsKey("-lmtmode"))
            {
                if (this.specifiedIOPSOption == "")
                {
                    this.specifiedIOPSOption = "-lmtmode";
                }
                if (this.OptionParamTable["-lmtmode"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-lmtmode"][0]))
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, "-lmtmode");
                    return false;
                }
                else
                {
                    if (this.OptionParamTable["-lmtmode"].Length > 1)
                    {
                        this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-lmtmode", this.OptionParamTable["-lmtmode"][1]);
                        return false;
                    }
                    else
                    {
                        this.isUpdateLmtmode = true;
                        // Only 'on' and 'off' are accepted, in any letter case after ToLower; 'ON'
                        // sets true, and anything else such as 'yes' is an error.
                        if (this.OptionParamTable["-lmtmode"][0].ToLower().Equals("on"))
                        {
                            lmtMode = true;
                        }
                        else if (this.OptionParamTable["-lmtmode"][0].ToLower().Equals("off"))
                        {
                            lmtMode = false;
                        }
                        else
                        {
                            this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-lmtmode", this.OptionParamTable["-lmtmode"][0]);
                            return false;
                        }
                    }
                }
            }

            if (this.OptionParamTable.ContainsKey("-rsvmode"))
            {
                if (this.specifiedIOPSOption == "")
                {
                    this.specifiedIOPSOption = "-rsvmode";
                }
                if (this.OptionParamTable["-rsvmode"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-rsvmode"][0]))
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, "-rsvmode");
                    return false;
                }
                else
                {
                    if (this.OptionParamTable["-rsvmode"].Length > 1)
                    {
                        this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-rsvmode", this.OptionParamTable["-rsvmode"][1]);
                        return false;
                    }
                    else
                    {
                        this.isUpdateRsvmode = true;
                        // Same on/off rule as -lmtmode, stored in rsvMode.
                        if (this.OptionParamTable["-rsvmode"][0].ToLower().Equals("on"))
                        {
                            rsvMode = true;
                        }
                        else if (this.OptionParamTable["-rsvmode"][0].ToLower().Equals("off"))
                        {
                            rsvMode = false;
                        }
                        else
                        {
                            this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-rsvmode", this.OptionParamTable["-rsvmode"][0]);
                            return false;
                        }
                    }
                }
            }

            if (this.OptionParamTable.ContainsKey("-thre"))
            {
                if (this.specifiedIOPSOption == "")
                {
                    this.specifiedIOPSOption = "-thre";
                }
                if (this.OptionParamTable["-thre"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-thre"][0]))
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, "-thre");
                    return false;
                }
                else
                {
                    if (this.OptionParamTable["-thre"].Length > 1)
                    {
                        this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-thre", this.OptionParamTable["-thre"][1]);
                        return false;
                    }
                    else
                    {
                        this.isUpdateThre = true;
                        // Parsed as a 32-bit int, so a value beyond Int32 range fails here instead
                        // of wrapping.
                        if (!Int32.TryParse(this.OptionParamTable["-thre"][0], out this.thre))
                        {
                            this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-thre", this.OptionParamTable["-thre"][0]);
                            return false;
                        }
                    }
                }
            }

            if (this.OptionParamTable.ContainsKey("-lmtdef"))
            {
                if (this.specifiedIOPSOption == "")
                {
                    this.specifiedIOPSOption = "-lmtdef";
                }
                // The too-many-values check comes first because, unlike the options above, -lmtdef
                // may be given without a value.
                if (this.OptionParamTable["-lmtdef"].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-lmtdef", this.OptionParamTable["-lmtdef"][1]);
                    return false;
                }
                else
                {
                    // The option counts as an update even when its value is omitted, so a bare
                    // -lmtdef sends LimitDefault 0 to the array.
                    this.isUpdateLmtDef = true;
                    if (this.OptionParamTable["-lmtdef"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-lmtdef"][0]))
                    {
                        // 省略可能な引数が省略された場合は、0を設定する。
                        this.lmtDef = 0;
                    }
                    else if (!Int32.TryParse(this.OptionParamTable["-lmtdef"][0], out this.lmtDef))
                    {
                        this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-lmtdef", this.OptionParamTable["-lmtdef"][0]);
                        return false;
                    }
                }
            }

            if (this.OptionParamTable.ContainsKey("-rsvdef"))
            {
                if (this.specifiedIOPSOption == "")
                {
                    this.specifiedIOPSOption = "-rsvdef";
                }
                if (this.OptionParamTable["-rsvdef"].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-rsvdef", this.OptionParamTable["-rsvdef"][1]);
                    return false;
                }
                else
                {
                    // Same rule as -lmtdef: a bare -rsvdef still sends ReservationDefault 0.
                    this.isUpdateRsvDef = true;
                    if (this.OptionParamTable["-rsvdef"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-rsvdef"][0]))
                    {
                        // 省略可能な引数が省略された場合は、0を設定する。
                        this.rsvDef = 0;
                    }
                    else if (!Int32.TryParse(this.OptionParamTable["-rsvdef"][0], out this.rsvDef))
                    {
                        this.ParameterCheckErrorString = string.Format(this.culture, Resource.InvalidValueError, "-rsvdef", this.OptionParamTable["-rsvdef"][0]);
                        return false;
                    }
                }
            }

            // All positionals and given options passed; the fields now describe the update Invoke
            // performs.
            return true;
        }

        // Resolves the array, checks IOPS support, finds exactly one pool, then applies the IOPS
        // settings before the tags; every lookup failure throws ArgumentException before any
        // update call is made.
        protected override string Invoke()
        {
            var proxy = Context.Instance.Proxy;

            // 指定したディスクアレイ名を持つディスクアレイを取得
            int count=0;
            // count receives the number of arrays matching the name and serialNum; data is null
            // when none matched.
            var data = StorageUtility.GetDiskArrayByName(this.diskArrayName, this.serialNum,ref count);

            if (data == null)
            {
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "DiskArrayName", this.diskArrayName));
            }
            else if (count > 1)
            {
                // 同名のディスクアレイが複数存在した場合。
                throw new ArgumentException(string.Format(this.culture, Resource.DuplicateHit2, "DiskArrayName", this.diskArrayName));
            }

            ManufacturerId manId;
            // Case-sensitive parse of the manufacturer string; a string that fails to parse maps
            // to Unknown, which then fails the IOPS check below.
            if (!Enum.TryParse<ManufacturerId>(data.Manufacturer, out manId))
            {
                manId = ManufacturerId.Unknown;
            }

            // IOPS options need both the IOPS capability bit and the required manufacturer;
            // tag-only updates skip this check, so tags can be set on any found array.
            if ( (this.isUpdateGuide || this.isUpdateLmtmode || this.isUpdateRsvmode || this.isUpdateThre || this.isUpdateLmtDef || this.isUpdateRsvDef) &&
                ( (data.UsesCapability & StorageCapability.IOPS) != StorageCapability.IOPS || manId != ManufacturerId.CALTETIX ) )
            {
                throw new ArgumentException(string.Format(this.culture, Resource.NotSpecify2, this.diskArrayName, this.specifiedIOPSOption));
            }

            StoragePool poolInfo = null;
            string logMessage;
            // Scans every pool of the array instead of stopping at the first match, so a second
            // pool with the same id, and the same type when one is given, is caught as a
            // duplicate.
            var pools = proxy.EnumerateStoragePoolForResourceByDiskArrayId(data.Identifier);
            foreach (var pool in pools)
            {

                if ( this.poolId != pool.PoolId)
                {
                    continue;
                }
                if (this.poolType != null && this.poolType != pool.Type)
                {
                    continue;
                }

                if (poolInfo != null)
                {
                    // 同じ形式のストレージプールが複数存在した場合
                    throw new ArgumentException(string.Format(this.culture, Resource.DuplicateHit2, "PoolId", this.poolId));
                }

                poolInfo = pool;
            }
            if (poolInfo == null)
            {
                // The message names the id/type pair when a type was given, so a user can tell
                // that the id may exist under another type.
                if (this.poolType.HasValue)
                {
                    // ストレージプール形式が指定された場合は、組み合わせに一致する該当がなければエラー。
                    throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "PoolId/PoolType", this.poolId + "/" + this.poolType.ToString()));
                }

                // 形式が指定されていないので、IDに一致しなければエラー。
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "PoolId", this.poolId));
            }

            // ログ共通部分
            string startMessage = string.Format(this.culture, "DiskArray Id: {0}, DiskArray Name : {1}", data.Identifier, data.Name);
            // The array and pool parts are shared by both log lines below.
            string poolMessage = string.Format(this.culture, "StoragePool Name : {0}", poolInfo.Name);

            logMessage = "";

            // ストレージプールパラメータ更新
            if (this.isUpdateGuide || this.isUpdateLmtmode || this.isUpdateRsvmode || this.isUpdateThre || this.isUpdateLmtDef || this.isUpdateRsvDef)
            {
                // A fresh profile aimed at the array through TargetGuid and at the pool through
                // PoolId; Clear makes the parameter set start empty so only the keys added here
                // are sent.
                var profile = new StorageProfile();
                profile.ExtendedParameters.Clear();

                profile.TargetGuid = data.Identifier;
                profile.PoolId = poolInfo.PoolId;
                profile.ExtendedParameters.Add("StoragePoolIdentifier", poolInfo.Identifier.ToString());
                // The 'IOPS' = 'UPDATE' entry goes with each update request, while each setting
                // key after it is added only for an option that was given.
                profile.ExtendedParameters.Add("IOPS", "UPDATE");
                
                if (this.isUpdateGuide)
                {
                    profile.ExtendedParameters.Add("IOPSGuide", this.guide.ToString());
                }

                if (this.isUpdateLmtmode)
                {
                    // bool.ToString yields 'True' or 'False'.
                    profile.ExtendedParameters.Add("LimitEnable", this.lmtMode.ToString());
                }

                if (this.isUpdateRsvmode)
                {
                    profile.ExtendedParameters.Add("ReservationEnable", this.rsvMode.ToString());
                }

                if (this.isUpdateThre)
                {
                    profile.ExtendedParameters.Add("ReservationControlThreshold", this.thre.ToString());
                }

                if (this.isUpdateLmtDef)
                {
                    profile.ExtendedParameters.Add("LimitDefault", this.lmtDef.ToString());
                }

                if (this.isUpdateRsvDef)
                {
                    profile.ExtendedParameters.Add("ReservationDefault", this.rsvDef.ToString());
                }

                // Each log part shows flag/value, so an omitted option still shows its default;
                // '-guide 500' alone gives 'IOPSGuide : [True/500]' and 'LimitEnable :
                // [False/False]'.
                string param1 = string.Format(this.culture, "IOPSGuide : [{0}/{1}]", this.isUpdateGuide, this.guide);
                string param2 = string.Format(this.culture, "LimitEnable : [{0}/{1}]", this.isUpdateLmtmode, this.lmtMode);
                string param3 = string.Format(this.culture, "ReservationEnable : [{0}/{1}]", this.isUpdateRsvmode, this.rsvMode);
                string param4 = string.Format(this.culture, "ReservationControlThreshold : [{0}/{1}]", this.isUpdateThre, this.thre);
                string param5 = string.Format(this.culture, "LimitDefault : [{0}/{1}]", this.isUpdateLmtDef, this.lmtDef);
                string param6 = string.Format(this.culture, "ReservationDefault : [{0}/{1}]", this.isUpdateRsvDef, this.rsvDef);

                logMessage = string.Format(this.culture, "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", startMessage, poolMessage, param1, param2, param3, param4, param5, param6);
                Logger.DebugLogging(logMessage, "Update StoragePool");

                // Waits only when the proxy returned a job id, and the tag update below runs after
                // that wait.
                var jobId = proxy.UpdateStoragePool(profile);
                if (jobId != null)
                {
                    this.WaitJob(jobId);
                }
            }

            // タグ更新(DB更新)順番は削除も考慮して最後に行う。
            if (this.tagList != null && this.tagList.Count > 0)
            {
                // Rejoins the tag tokens with single spaces, matching the string validated in
                // ParseParams.
                string tagParam = string.Join(" ", this.tagList.ToArray());

                string param1 = string.Format(this.culture, "StoragePool Id : {0}", poolInfo.PoolId);
                string param2 = string.Format(this.culture, "StoragePool Tag : {0}", tagParam);
                logMessage = string.Format(this.culture, "{0}, {1}, {2}, {3}", startMessage, poolMessage, param1, param2);
                Logger.DebugLogging(logMessage, "Update StoragePool");

                // Tags are written by the pool's Identifier, not by its PoolId.
                proxy.SetTagByStoragePoolId(poolInfo.Identifier, tagParam);
            }

            return null;
        }
    }
}
