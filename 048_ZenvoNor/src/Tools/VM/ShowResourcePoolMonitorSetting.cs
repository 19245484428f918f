/*
 * Implements "resourcepool show-monitor-setting", which prints threshold settings as CSV rows: a
 * header, a default row, then one row per pool and resource type. Invoke lists the pools, loads
 * the default threshold, and optionally narrows the list to one named pool. DisplaySettings
 * collects rows through RetrieveSettings, then formats each value with SetThresholds and GetValue.
 * These steps share the defaultThreshold field, which must be set before any values are formatted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;

namespace ZenvoNor.Tools.VM
{
    #region ShowResourcePoolMonitorSettingクラス
    /// <summary>
    /// show-monitor-settingコマンド
    /// リソースプールのしきい値設定を表示する
    /// </summary>
    [CommandConstants(MinParamNumber = 0, MaxParamNumber = 1)]
    [Command("resourcepool show-monitor-setting", Help = "COMMANDShowResourcePoolMonitorSetting", Description = "TargetShowResourcePoolMonitorSetting")]
    class ShowResourcePoolMonitorSetting : CommandBase
    {
        #region 定数
        /// <summary>
        /// These names are both the dictionary keys for each row and the column names passed to the
        /// header.
        /// </summary>
        private const string poolName = "PoolName";
        private const string typeName = "Type";
        private const string criticalValue = "Critical";
        private const string warningValue = "Warning";
        private const string infoValue = "Info";

        private const string defaultType = "Default";
        #endregion

        #region フィールド
        /// <summary>リソースプール名</summary>
        private string specifiedPoolName;
        /// <summary>
        /// Set in Invoke before DisplaySettings runs. RetrieveSettings may fill it from a pool's
        /// own Unknown entry if it is still null.
        /// </summary>
        private ResourceSummaryThreshold defaultThreshold;
        #endregion

        #region 処理
        /// <summary>
        /// パラメータ解析処理
        /// </summary>
        /// <param name="args">パラメータリスト</param>
        /// <returns>エラーがない場合はtrue、エラーの場合はfalse</returns>
        protected override bool ParseParams(string[] args)
        {
            // With no parameter, every pool is shown.
            if (CommandParams.Length > 0)
            {
                this.specifiedPoolName = CommandParams[0];
            }

            return true;
        }

        /// <summary>
        /// 処理実行
        /// </summary>
        protected override string Invoke()
        {
            // リソースプール一覧を取得
            ICollection<ResourcePoolCompound> rpcSet = Context.Instance.Proxy.EnumerateResourcePoolCompound();

            // デフォルトの閾値を引っ張ってくる
            defaultThreshold = RetrieveDefault();

            // プール名が指定されていたら該当のリソースプールのみをターゲットにする
            if (!string.IsNullOrEmpty(this.specifiedPoolName))
            {
                // The pool is looked up by name; null means no pool has that name.
                ResourcePoolCompound rpc 
                    = VmOperationUtility.SelectResourcePool(rpcSet, this.specifiedPoolName);

                if (rpc == null)
                {
                    throw new ArgumentException(string.Format(Resource.NotFound, "ResourcePool", this.specifiedPoolName));
                }

                // リソースプールを一個渡す
                rpcSet = new ResourcePoolCompound[] { rpc };
            }

            // リソースプールの閾値設定を表示
            DisplaySettings(rpcSet);

            return null;
        }

        private void DisplaySettings(ICollection<ResourcePoolCompound> rpcSet)
        {
            // 表示用に編集する
            List<string> viewContent = new List<string> { poolName, typeName, infoValue, warningValue, criticalValue};
            // With a single pool named, the PoolName column is dropped, giving Type, Info, Warning
            // and Critical.
            if (!string.IsNullOrEmpty(this.specifiedPoolName))
            {
                viewContent.Remove(poolName);
            }
            
            // 各リソースプールの閾値設定を取得する
            List<Dictionary<string, string>> settings = new List<Dictionary<string, string>>();

            foreach (ResourcePoolCompound rpc in rpcSet)
            {
                // Every pool's rows are gathered before printing, because gathering can supply
                // defaultThreshold for the default row.
                RetrieveSettings(rpc, settings);
            }

            // デフォルトの閾値を最初の行目に表示する。
            ShowUtility.ShowFormatHeader(viewContent);
            // The default row is printed right after the header, with "-" as its pool name.
            if (defaultThreshold != null)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                
                result[poolName] = "-";
                result[typeName] = "<Default>";
                SetThresholds(result, defaultThreshold, true);

                ShowUtility.ShowCSVFormatData(result, viewContent);
            }

            foreach (Dictionary<string, string> setting in settings)
            {
                ShowUtility.ShowCSVFormatData(setting, viewContent);
            }
        }

        private ResourceSummaryThreshold RetrieveDefault()
        {
            // 管理対象に含まれるリソースプールの閾値のデフォルト値を呼び出す
            Dictionary<ResourceType, ResourceSummaryThreshold> thresholds
                = Context.Instance.Proxy.GetResourcePoolMonitorSetting(Guid.Empty);

            // Guid.Empty asks for the global settings, and the Unknown key holds the default
            // thresholds. If it is absent, all-zero values are used, which GetValue shows as "-".
            if (thresholds.ContainsKey(ResourceType.Unknown))
            {
                return thresholds[ResourceType.Unknown];
            }

            return new ResourceSummaryThreshold { Critical = 0, Warning = 0, Info = 0 };
        }

        private void RetrieveSettings(ResourcePoolCompound rpc, List<Dictionary<string, string>> results)
        {
            // リソースプールの閾値設定を呼び出す
            Dictionary<ResourceType, ResourceSummaryThreshold> thresholds
                    = Context.Instance.Proxy.GetResourcePoolMonitorSetting(rpc.Identifier);

            // key = 0はデフォルトに進入。表示コマンドの場合は上書きしない
            foreach(ResourceType type in thresholds.Keys)
            {
                // An Unknown entry on a pool produces no row; it only fills defaultThreshold if
                // none is set yet.
                if (type == ResourceType.Unknown)
                {
                    if (defaultThreshold == null)
                    {
                        defaultThreshold = thresholds[type];
                    }
                }
                else
                {
                    ResourceSummaryThreshold threshold = thresholds[type];

                    Dictionary<string, string> result = new Dictionary<string, string>();
                    // One row per concrete resource type, labelled with the pool name and a
                    // readable type name.
                    result[poolName] = rpc.Name;
                    result[typeName] = VmOperationUtility.GetResourceTypeName(type);

                    SetThresholds(result, threshold, false);
                    results.Add(result);
                }
            }
        }

        private void SetThresholds(Dictionary<string, string> result, ResourceSummaryThreshold targetThreshold, bool isDefault)
        {
            // defaultThreshold must be non-null here, because negative values are resolved against
            // it.
            result[criticalValue] = GetValue(targetThreshold.Critical, defaultThreshold.Critical, isDefault);
            result[warningValue]  = GetValue(targetThreshold.Warning,  defaultThreshold.Warning, isDefault);
            result[infoValue]     = GetValue(targetThreshold.Info,     defaultThreshold.Info, isDefault);
        }

        /// <summary>
        /// Worked examples: 0 gives "-", 80 gives "80", -1 with a default of 90 gives "(90)", and
        /// -2 with a default of 0 gives "(-)".
        /// </summary>
        private string GetValue(int targetThreshold, int defThreshold, bool isDefault)
        {
            // 未設定の場合は表示しない
            if (targetThreshold == 0)
            {
                return "-";
            }

            // 負の値の場合はデフォルト値を括弧付きで表示する
            if (targetThreshold < 0)
            {
                return (defThreshold == 0)
                    ? string.Format("({0})", "-")
                    : string.Format("({0})", defThreshold);
            }

            return string.Format("{0}", targetThreshold);
        }
        #endregion       
    }
    #endregion
}
