/*
 * Handles virtual machines: deleting VMs under a group for the given hosts, updating server
 * information after a VM copy, and listing the machines that use a disk volume. Each method
 * forwards its arguments to one command. The two API-marked methods return the job id string that
 * command yields.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using System.ServiceModel;
    using System.Diagnostics.CodeAnalysis;
    using System.ServiceModel.Channels;
    using Machine = ZenvoNor.Model.Machine;

    /// <summary>
    /// UniversalConnectorサーバに属する仮想マシンに関する部分です。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// ハイパーバイザが停止しているVMを削除します。
        /// </summary>
        /// <param name="groupId">グループID</param>
        /// <param name="hostIdList">ホストIDリスト</param>
        /// <param name="deleteDisk">Diskを削除するか（true/false)</param>
        /// <returns>処理に使用されたJobのID</returns>
        [API(Outline = "DeleteVirtualMachine")]
        public string DeleteRunningVirtualMachines(Guid groupId, List<Guid> hostIdList, bool deleteDisk)
        {
            // The API outline is "DeleteVirtualMachine", not the method's own name; deleteDisk is
            // passed through.
            return new DeleteRunningVirtualMachines(groupId, hostIdList, deleteDisk).Invoke();
        }

        /// <summary>
        /// 仮想マシンのコピー完了後、サーバ情報更新を行います。
        /// </summary>
        /// <param name="copyMahine">コピー先の情報</param>
        /// <param name="sourceMachineId">コピー元のID</param>
        /// <param name="vmsMachineId">Vマシンサーバのマシン識別子</param>
        /// <param name="datastoreId">コピー先DataStoreのID</param>
        /// <returns>処理に使用されたJobのID</returns>
        [API(Outline = "CopyVirtualMachine")]
        public string CopyVirtualMachine(Machine copyMahine, Guid sourceMachineId, Guid vmsMachineId, Guid datastoreId)
        {
            // The copy target, source id, VM server id and datastore id go to the command
            // unchanged.
            return new CopyVirtualMachine(copyMahine, sourceMachineId, vmsMachineId, datastoreId).Invoke();
        }

        /// <summary>
        /// 指定のディスクボリュームを使用しているマシンの情報を取得する。
        /// </summary>
        /// <param name="diskvolumeId">Diskのid</param>
        /// <returns>使用しているマシンの情報</returns>
        public IEnumerable<MachineDetail> EnumerateMachineDetailByDiskVolumeId(Guid diskvolumeId)
        {
            // Only the disk volume id is used.
            return new EnumerateMachineDetailByDiskVolumeId(diskvolumeId).Invoke();
        }
    }
}
