/*
 * Serves machine summary, settings and detail queries. It provides summaries keyed by machine id
 * (built from ids or from machine objects), settings for all machines or for one, a spec update
 * and a group summary. It also lists machine details filtered by smart group, smart search,
 * managed status, machine type or an id list. Every method only constructs the matching command
 * with its arguments and returns Invoke's result, so the wrappers keep no state and impose no call
 * order.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using Machine = ZenvoNor.Model.Machine;

    /// <summary>
    /// UniversalConnectorServerクラスの、物理サーバサーバに関する拡張部です。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// マシンの概要情報を取得する。
        /// </summary>
        /// <param name="machineIdentifiers">マシンの識別子のリスト</param>
        /// <param name="scope">値の含み具合 (一覧表示のスコープ)</param>
        /// <returns>マシン概要情報のリスト</returns>
        public Dictionary<Guid, MachineSummary> EnumerateMachineSummary(Guid[] machineIdentifiers, MachineSummaryScope scope)
        {
            // The scope decides how much of each summary is filled in; the dictionary is keyed by
            // machine Guid.
            return new EnumerateMachineSummary(machineIdentifiers, scope).Invoke();
        }

        /// <summary>
        /// マシンの概要情報を取得する。
        /// </summary>
        /// <param name="machineList">マシンリスト</param>
        /// <returns>マシン概要情報のリスト</returns>
        public Dictionary<Guid, MachineSummary> EnumerateMachineSummarySpec(Machine[] machineList)
        {
            // Takes machine objects rather than ids, through a separate command.
            return new EnumerateMachineSummarySpec(machineList).Invoke();
        }
        
        /// <summary>
        /// 各種マシンの設定情報を取得します。
        /// </summary>
        /// <returns>各種マシンの設定情報一覧。</returns>
        public Dictionary<Guid, MachineSettings> EnumerateMachineSettings()
        {
            // Settings for every machine, keyed by Guid.
            return new EnumerateMachineSettings().Invoke();
        }

        /// <summary>
        /// マシンの設定情報を取得します。
        /// </summary>
        /// <param name="machineId">機器ID</param>
        /// <returns>マシンの設定情報</returns>
        public MachineSettings GetMachineSettingsByMachineId(Guid machineId)
        {
            // Single-machine counterpart of EnumerateMachineSettings.
            return new GetMachineSettingsByMachineId(machineId).Invoke();
        }
        
        /// <summary>
        /// gs_machineSettingsの設定を行います。
        /// </summary>
        /// <param name="machineSpec">
        /// 設定したい内容。
        /// </param>
        public void UpdateMachineSpecSetting(MachineSpec machineSpec)
        {
            // One spec object carries everything to write; nothing is returned.
            new UpdateMachineSpecSetting(machineSpec).Invoke();
        }

        /// <summary>
        /// サーバ概要情報を取得します。
        /// </summary>
        public GroupMachineSummary GetGroupMachineSummaryById(Guid nodeId)
        {
            // nodeId is passed through unchanged.
            return new GetGroupMachineSummaryById(nodeId).Invoke();
        }

        /// <summary>
        /// 特定のサーバグループ配下のマシンを、参照可能な範囲で列挙します。
        /// </summary>
        /// <param name="smartGroupId">スマートグループの識別子。</param>
        /// <param name="managedStatus">ManagedStatus。</param>
        /// <returns>列挙結果。</returns>
        public IEnumerable<MachineDetail> EnumerateMachineDetailBySmartGroupIdAndManagedStatus(Guid smartGroupId, ManagedStatus managedStatus)
        {
            // Filters by smart group and managed status.
            return new EnumerateMachineDetailBySmartGroupIdAndManagedStatus(smartGroupId, managedStatus).Invoke();
        }

        /// <summary>
        /// 特定のサーバグループ配下のマシンを、参照可能な範囲で列挙します。
        /// </summary>
        /// <param name="smartGroupId">スマートグループの識別子。</param>
        /// <param name="machineType">マシンの種別。</param>
        /// <returns>列挙結果。</returns>
        public IEnumerable<MachineDetail> EnumerateMachineDetailBySmartGroupIdAndMachineType(Guid smartGroupId, MachineType machineType)
        {
            // The command's third argument is given null here; only the smart group and machine
            // type come from the caller.
            return new EnumerateMachineDetailBySmartGroupIdAndMachineType(smartGroupId, machineType, null).Invoke();
        }

        /// <summary>
        /// スマート検索条件に合致するマシンを、参照可能な範囲で列挙します。
        /// </summary>
        /// <param name="parentGroupId">親グループの識別子。</param>
        /// <param name="smartSearch">スマート検索条件。</param>
        /// <param name="managedStatus">ManagedStatus。</param>
        /// <returns>列挙結果。</returns>
        public IEnumerable<MachineDetail> EnumerateMachineDetailBySmartSearchAndManagedStatus(Guid parentGroupId, SmartGroupCondition smartSearch, ManagedStatus managedStatus)
        {
            // Parent group, search condition and managed status are all forwarded.
            return new EnumerateMachineDetailBySmartSearchAndManagedStatus(parentGroupId, smartSearch, managedStatus).Invoke();
        }

        /// <summary>
        /// スマート検索条件に合致するマシンを、参照可能な範囲で列挙します。
        /// </summary>
        /// <param name="smartSearch">スマート検索条件。</param>
        /// <param name="machineType">マシンの種別。</param>
        /// <param name="runningStatus">マシンの運用状態。</param>
        /// <returns>列挙結果。</returns>
        public IEnumerable<MachineDetail> EnumerateMachineDetailBySmartSearchAndMachineType(SmartGroupCondition smartSearch, MachineType machineType, RunningStatus? runningStatus)
        {
            // runningStatus may be null and is forwarded as is.
            return new EnumerateMachineDetailBySmartSearchAndMachineType(smartSearch, machineType, runningStatus).Invoke();
        }

        /// <summary>
        /// マシンの識別子の一覧に含まれる、参照可能な範囲のマシンを列挙します。
        /// </summary>
        /// <param name="machineIds">列挙するマシンの識別子のリスト。</param>
        /// <returns>指定された識別子に対応するマシンのリストのうち、参照可能な範囲内のもの。</returns>
        public IEnumerable<MachineDetail> EnumerateMachineDetailByMachineIds(List<Guid> machineIds)
        {
            // The id list goes to the command unchanged, without deduplication here.
            return new EnumerateMachineDetailByMachineIds(machineIds).Invoke();
        }
    }
}
