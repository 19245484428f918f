/*
 * Implements "resourcepool set-monitor-setting", which writes per-resource-type thresholds to one
 * resource pool. ParseParams builds the settings dictionary either from -s expressions of the form
 * type=info,warn,crit or from -d (types mapped to null); the two options cannot be combined. It
 * then requires exactly one pool name. Parsing flows through TryParseSettings into
 * ParseResourceTypes, ParseResourceType and ParseThresholdValue. Invoke finds the pool by name and
 * passes the whole dictionary to the proxy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.VM
{
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    /// <summary>
    /// set-monitor-settingコマンド
    /// リソースプールにリソースのしきい値を設定する
    /// </summary>
    [CommandConstants(MinParamNumber = 2, Options = new string[] { "-s", "-d" })]
    [Command("resourcepool set-monitor-setting", Help = "COMMANDSetResourcePoolMonitorSetting", Description = "TargetSetResourcePoolMonitorSetting")]
    class SetResourcePoolMonitorSetting : CommandBase
    {
        #region 定数
        // The pattern is anchored. The type part allows word characters and '+', so "cpu+mem"
        // works, and each of the three values is digits, "d" or "k". Example: "cpu+mem=70,80,90".
        private const string settingFormat = @"^(?<type>[\w\+]+)=(?<info>[0-9]+|[dk]),(?<warn>[0-9]+|[dk]),(?<crit>[0-9]+|[dk])$";
        private const string typeTag = "type"; 
        private const string infoTag = "info";
        private const string warnTag = "warn";
        private const string critTag = "crit"; 
        // Compared in lower case, so "ALL" also selects every type.
        private const string targetAll = "all";
        #endregion

        #region フィールド
        /// <summary>リソースプール名</summary>
        private string poolName;

        /// <summary>しきい値設定</summary>
        private Dictionary<ResourceType, ResourceSummaryThreshold> settings;
        #endregion

        #region 処理
        /// <summary>
        /// パラメータ解析処理
        /// </summary>
        /// <param name="args">パラメータリスト</param>
        /// <returns>エラーがない場合はtrue、エラーの場合はfalse</returns>
        protected override bool ParseParams(string[] args)
        {
            // Recreated on each parse, so both -s and -d fill an empty dictionary.
            settings = new Dictionary<ResourceType, ResourceSummaryThreshold>();

            // "-s", "-d"が同時に設定されていたらエラー
            if (OptionParamTable.ContainsKey("-s") && OptionParamTable.ContainsKey("-d"))
            {
                ParameterCheckErrorString = string.Format(
                      CultureInfo.CurrentCulture
                    , string.Format(Resource.CombinationError, "-s", "-d"));
                return false;
            }

            // "-s"が設定されていたら、解析して設定値を格納する
            if (OptionParamTable.ContainsKey("-s"))
            {
                Regex regex = new Regex(settingFormat);
                string[] exps = OptionParamTable["-s"];
                // -s was given without any expression.
                if (exps == null || exps.Length == 0)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, global::ZenvoNor.Tools.Resource.NotOmissible, "expression");
                    return false;
                }
                foreach (string exp in exps)
                {
                    string errMsg;
                    // settings is shared across all -s expressions, so a type repeated in a later
                    // expression is rejected. For example, "cpu=1,2,3" followed by "all=4,5,6"
                    // fails on Processor.
                    if (!TryParseSettings(regex, exp, ref settings, out errMsg))
                    {
                        ParameterCheckErrorString
                            = (errMsg != null) 
                             ? errMsg
                             : string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-s");
                        return false;
                    }
                }
            }

            // "-d"が設定されていたら、削除フラグをDictionaryに追加する
            if (OptionParamTable.ContainsKey("-d"))
            {
                string[] inputTypes = OptionParamTable["-d"];
                // -d with no value means every type, for example "-d" alone clears all five types.
                string typeValue = (inputTypes.Length == 0) ? targetAll : inputTypes[0];
                // The first value is checked before the count, so an invalid type is reported
                // ahead of the too-many-values error.
                List<ResourceType> typeList = ParseResourceTypes(typeValue);
                if(typeList == null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "ResourceType", typeValue);
                    return false;
                }

                // Only one -d value is accepted; combine types with '+' instead, for example "-d
                // cpu+mem".
                if (inputTypes.Length > 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-d");
                    return false;
                }

                // A null threshold is stored for each type, and these null entries are what the
                // proxy receives for -d.
                typeList.ForEach(t => settings[t] = null);
           }

            // 引数が 1 つだけのはず。
            if (this.CommandParams.Length != 1)
            {
                // The pool name count is checked after the options, so option errors are reported
                // first.
                ParameterCheckErrorString = string.Format(
                      CultureInfo.CurrentCulture
                    , Resource.ParameterNumberError);
                return false;
            }

            this.poolName = CommandParams[0];

            return true;
        }

        /// <summary>
        /// 処理実行
        /// </summary>
        protected override string Invoke()
        {
            ResourcePoolCompoundCollection rpcs = Context.Instance.Proxy.EnumerateResourcePoolCompound();

            // The pool is selected by name from all pools; null means no pool has that name.
            ResourcePoolCompound rp = VmOperationUtility.SelectResourcePool(rpcs, this.poolName);
            if (rp == null)
            {
                throw new ArgumentException(string.Format(Resource.NotFound, "ResourcePool", this.poolName));
            }

            // しきい値を設定する
            Context.Instance.Proxy.SetResourcePoolMonitorSetting(rp.Identifier, settings);

            return null;
        }

        /// <summary>
        /// 設定文字列の解析
        /// </summary>
        /// <param name="regex">設定文字列のRegex</param>
        /// <param name="exp">設定文字列</param>
        /// <param name="output">解析した文字列の出力先Dictionary</param>
        /// <param name="errMsg">解析時のエラーメッセージ</param>
        /// <returns>解析に成功したかどうか</returns>
        /// <remarks>
        /// errMsgがnullで戻り値がfalseの場合は、エラー内容が規定されていない。
        /// </remarks>
        private bool TryParseSettings(
            Regex regex, 
            string exp, 
            ref Dictionary<ResourceType, ResourceSummaryThreshold> output,
            out string errMsg)
        {
            // Every false return below sets errMsg.
            errMsg = null;

            // An expression that does not match the pattern, such as "cpu=1,2", is reported with
            // the full expression text.
            Match match = regex.Match(exp);
            if (!match.Success)
            {
                errMsg = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "expression", exp);
                return false;
            }

            string typeValue = match.Groups[typeTag].Value;
            List<ResourceType> typeList = ParseResourceTypes(typeValue);
            if (typeList == null)
            {
                errMsg = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "ResourceType", typeValue);
                return false;
            }

            // One threshold instance is shared by every type in the expression; for example,
            // "cpu+vcpu=1,2,3" maps both types to the same object.
            ResourceSummaryThreshold threshold = new ResourceSummaryThreshold();
            threshold.Info = ParseThresholdValue(match.Groups[infoTag].Value);
            threshold.Warning = ParseThresholdValue(match.Groups[warnTag].Value);
            threshold.Critical = ParseThresholdValue(match.Groups[critTag].Value);
            
            foreach (ResourceType rt in typeList)
            {
                // Duplicates are detected against everything already collected, including entries
                // from earlier expressions.
                if (output.ContainsKey(rt))
                {
                    errMsg = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "ResourceType", VmOperationUtility.GetResourceTypeName(rt));
                    return false;
                }
                output[rt] = threshold;
            }

            return true;
        }

        private List<ResourceType> ParseResourceTypes(string typeString)
        {
            // "all" expands to the five supported types and cannot be combined; "all+cpu" splits
            // to "all", which maps to Unknown and fails.
            if (typeString.ToLower() == targetAll)
            {
                return new List<ResourceType> { 
                    ResourceType.Processor, ResourceType.Vcpu, ResourceType.Memory, ResourceType.LogicalDisk, ResourceType.ComputerSystem };
            }
            
            List<ResourceType> outputType = new List<ResourceType>();
            // Each '+'-separated name must be known and not repeated. "cpu+cpu" and a trailing
            // "cpu+" (empty segment) both return null.
            foreach (string inputType in typeString.Split('+'))
            {
                ResourceType rt = ParseResourceType(inputType);
                if (rt == ResourceType.Unknown || outputType.Contains(rt))
                {
                    return null;
                }
                outputType.Add(rt);
            }

            return outputType;
        }

        private ResourceType ParseResourceType(string key)
        {
            // The aliases are case-insensitive: "mem" and "memory" give the same type, and
            // "storage", "disk" and "datastore" all map to LogicalDisk.
            switch(key.ToLower())
            {
                case "cpu":
                    return ResourceType.Processor;

                case "vcpu":
                    return ResourceType.Vcpu;

                case "memory":
                case "mem":
                    return ResourceType.Memory;

                case "storage":
                case "disk":
                case "datastore":
                    return ResourceType.LogicalDisk;

                case "vm":
                    return ResourceType.ComputerSystem;

                default:
                    return ResourceType.Unknown;
            }
        }

        // "d" becomes -1 and "k" becomes -2. The show command displays any negative value as the
        // default in parentheses. Digits go through int.Parse, so a value beyond int range throws
        // OverflowException instead of returning false.
        private int ParseThresholdValue(string value)
        {
            switch (value)
            {
                case "d":
                    return -1;
                
                case "k":
                    return -2;
                
                default:
                    return int.Parse(value);
            }
        }
        #endregion
    }
}
