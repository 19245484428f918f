namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;

    /// <summary>
    /// マシンプロファイルを扱うクラスです。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// 指定された種類の機材に対するマシンプロファイルを取得します。
        /// </summary>
        /// <param name="type">対象の機材の種類</param>
        /// <param name="targetId">対象リソースのID </param>
        /// <param name="modelId">モデルID</param>
        /// <returns>マシンプロファイル</returns>
        /// <remarks>
        /// SpareDiskの場合はAssociationIdに、それ以外はGroupIdにターゲットのIDを指定すること。
        /// </remarks>
        public MachineProfile GetMachineProfile(ElementType type, Guid targetId, Guid modelId)
        {
            // For SpareDisk the target id is taken as an AssociationId; for every other type it is
            // a GroupId.
            return new GetMachineProfile(type, targetId, modelId).Invoke();
        }

        /// <summary>
        /// 指定された種類の機材に対するマシンプロファイルを更新します。
        /// </summary>
        /// <param name="type">対象の機材の種類</param>
        /// <param name="targetId">対象リソースのID</param>
        /// <param name="machineProfile">マシンプロファイルの設定する値</param>
        /// <remarks>
        /// SpareDiskの場合はAssociationIdに、それ以外はGroupIdにターゲットのIDを指定すること。
        /// </remarks>
        public void SetMachineProfile(ElementType type, Guid targetId, MachineProfile machineProfile)
        {
            // The same id rule as GetMachineProfile applies: AssociationId for SpareDisk, GroupId
            // otherwise.
            new SetMachineProfile(type, targetId, machineProfile).Invoke();
        }

        /// <summary>
        /// 機器の再構成を行います。
        /// </summary>
        /// <param name="machineIds">対象の機器の一覧。</param>
        /// <param name="info">再構成に必要な情報。"modelId"はReplace、"progCategory" はClean時に必要</param>
        /// <returns>操作ジョブの識別子。</returns>
        [API(Outline = "ReconstructMachine")]
        public string ReconstructMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info)
        {
            // The info keys depend on the operation: "modelId" is needed for Replace and
            // "progCategory" for Clean.
            return new ReconstructMachine(ReconstructRequestType.ReconstructMachine, machineIds, info).Invoke();
        }

        /// <summary>
        /// 機器のリバートを行います。
        /// </summary>
        /// <param name="machineIds">対象の機器の一覧</param>
        /// <param name="info">リバートに必要な情報。”modelId”が必要</param>
        /// <returns>操作ジョブの識別子。</returns>
        [API(Outline = "RevertMachine")]
        public string RevertMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info)
        {
            // Uses the same command as reconstruction with the RevertMachine request type, and
            // needs "modelId" in info.
            return new ReconstructMachine(ReconstructRequestType.RevertMachine, machineIds, info).Invoke();
        }

        /// <summary>
        /// マシンプロファイルを他のリソースから適用する。
        /// </summary>
        /// <param name="machineIds">対象の機器の一覧</param>
        /// <param name="info"> "sourceType"と"sourceId"の情報が必要。
        /// "sourceType"には、<see cref="TargetKind"/> の値を指定。
        /// "sourceId"には、"modelId" または "tenantId"。
        /// </param>
        /// <returns>操作ジョブの識別子。</returns>
        [API(Outline = "ApplyMachineProfile")]
        public string ApplyMachineProfile(IEnumerable<Guid> machineIds, Dictionary<string, int> info)
        {
            // info must hold "sourceType", a TargetKind value, and "sourceId", which is a modelId
            // or a tenantId; because the dictionary's values are int, the ids are sent as ints.
            return new ReconstructMachine(ReconstructRequestType.ApplyMachineProfile, machineIds, info).Invoke();
        }

        /// <summary>
        /// 対象のマシンにマシンプロファイルを適用する。
        /// </summary> 
        /// <param name="machineIds">リソース識別子のリスト</param>
        /// <param name="machineProfile">変更後のマシンの構成</param>
        /// <returns>処理に使用されたJobのID</returns>
        /// <remarks>
        /// CPU数の変更に対応してない場合はこちらのメソッドを使用。<br />
        /// CPU数の変更に対応している場合は<see cref="UniversalConnectorServer.ChangeMachineConfigurationWithInfo"/>を使用。
        /// </remarks>
        [API(Outline = "SetVirtualMachine")]
        public string ChangeMachineConfiguration(Guid[] machineIds, MachineProfile machineProfile)
        {
            // A null info means the CPU count is left unchanged; use the WithInfo overload and
            // "vmCpuNumber" to change it.
            return new ChangeMachineConfiguration(machineIds, machineProfile, null).Invoke();
        }

        /// <summary>
        /// 対象のマシンにマシンプロファイルを適用する。
        /// </summary> 
        /// <param name="machineIds">リソース識別子のリスト</param>
        /// <param name="machineProfile">変更後のマシンの構成</param>
        /// <param name="info">追加情報。現在サポートしている項目は"vmCpuNumber"のみ</param>
        /// <returns>処理に使用されたJobのID</returns>
        /// <remarks>
        /// 引数"info"に"vmCpuNumber"を含めた場合、CPU数を変更します。<br />
        /// CPU数の変更に対応してない場合は<see cref="UniversalConnectorServer.ChangeMachineConfiguration"/>を使用。
        /// </remarks>
        [API(Outline = "SetVirtualMachine")]
        public string ChangeMachineConfigurationWithInfo(Guid[] machineIds, MachineProfile machineProfile, Dictionary<string, int> info)
        {
            // Only "vmCpuNumber" is a supported key in info; including it changes the number of
            // CPUs.
            return new ChangeMachineConfiguration(machineIds, machineProfile, info).Invoke();
        }

        /// <summary>
        /// 対象のマシンの起動・停止状態を変更する。
        /// </summary> 
        /// <param name="machineIds">マシン識別子のリスト</param>
        /// <param name="mode">停止状態 <c>PowerOffForcibly</c>, 起動 <c>PowerOn</c></param>
        public void ChangeMachineStatus(Guid[] machineIds, string mode)
        {
            // The documented mode strings are "PowerOn" and "PowerOffForcibly".
            new ChangeMachineStatus(machineIds, mode).Invoke();
        }

        /// <summary>
        /// 対象のディスク区画を使用する仮想マシンの一覧を引くメソッド
        /// DiskType == DiskType.DATAとディスク識別子で取得したMachine.MachineIdで絞り込む
        /// </summary>
        /// <param name="diskpartitionIds">ディスク区画識別子のリスト</param>
        /// <returns>ディスク区画識別子をキーにした仮想マシン一覧の辞書。</returns>
        public Dictionary<Guid, List<MachineDetail>> EnumerateVirtualMachineByDiskPartitionId(Guid[] diskpartitionIds)
        {
            // Without a disk type filter, matching is on DATA disks, and the result is keyed by
            // partition id.
            return new EnumerateVirtualMachineByDiskPartitionId(diskpartitionIds).Invoke();
        }

        /// <summary>
        /// 対象のディスク区画ががシステムボリューム（TEMPLATE、SYSTEM、RESTORE）である
        /// 仮想マシンの一覧を引くメソッド
        /// BTS-3686に対応する。 システムボリューム（TEMPLATE、SYSTEM、RESTORE）
        /// DiskType == DiskType.TEMPLATE || DiskType == DiskType.SYSTEM || DiskType == DiskType.RESTOREと
        /// ディスク識別子で取得したMachine.MachineIdで絞り込む
        /// </summary>
        /// <param name="diskpartitionIds">ディスク区画識別子のリスト</param>
        /// <returns>ディスク区画識別子をキーにした仮想マシン一覧の辞書。</returns>
        public Dictionary<Guid, List<MachineDetail>> EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(Guid[] diskpartitionIds)
        {
            // The combined flags select the system volumes: TEMPLATE, SYSTEM and RESTORE.
            return new EnumerateVirtualMachineByDiskPartitionId(diskpartitionIds, DiskType.TEMPLATE | DiskType.SYSTEM | DiskType.RESTORE).Invoke();
        }

        /// <summary>
        /// 機器登録を行います。
        /// </summary>
        /// <param name="physicalGroupId">シャードサーバの識別子。</param>
        /// <param name="uuid">UUID。</param>
        /// <param name="name">サーバ名。</param>
        /// <param name="mac">MACアドレス。</param>
        /// <param name="dpmAddress">Provisioning ManagerのIPアドレスまたは、解決可能なサーバ名。</param>
        /// <returns>操作ジョブの識別子。</returns>
        [API(Outline = "RegisterMachine")]
        public string RegisterMachine(Guid physicalGroupId, Guid uuid, string name, string mac, string dpmAddress)
        {
            // The final false asks for normal registration; RegisterMachineForce passes true.
            return new RegisterMachine(physicalGroupId, uuid, name, mac, dpmAddress, false).Invoke();
        }

        /// <summary>
        /// 機器登録を行います。（強制版ですの機器登録を行います。）
        /// </summary>
        /// <param name="physicalGroupId">シャードサーバの識別子。</param>
        /// <param name="uuid">UUID。</param>
        /// <param name="name">サーバ名。</param>
        /// <param name="mac">MACアドレス。</param>
        /// <param name="dpmAddress">Provisioning ManagerのIPアドレスまたは、解決可能なサーバ名。</param>
        /// <returns>操作ジョブの識別子。</returns>
        public string RegisterMachineForce(Guid physicalGroupId, Guid uuid, string name, string mac, string dpmAddress)
        {
            // Same as RegisterMachine except that the force flag is true.
            return new RegisterMachine(physicalGroupId, uuid, name, mac, dpmAddress, true).Invoke();
        }

        /// <summary>
        /// 機器登録解除を行います。
        /// </summary>
        /// <param name="machineIds">適用対象とするマシンの識別子。</param>
        /// <returns>処理に使用されたJobのID</returns>
        [API(Outline = "UnregisterMachine")]
        public string UnregisterMachine(Guid[] machineIds)
        {
            // These arguments fix the unregister operation to blade hosts, with false as the first
            // argument.
            var args = new object[] { false, MachineType.Blade, MachineSubType.Host };
            // The job runs asynchronously, so only its id is returned, and reservations on the
            // action key models are checked before it runs.
            return new MachineJobControl(machineIds, UserAccountType.DPMAdmin, "UnregisterMachineByType", args)
            {
                JobIsSync = false,
                CheckActionKeyModelsReservation = true
            }.Invoke();
        }
    }
}
