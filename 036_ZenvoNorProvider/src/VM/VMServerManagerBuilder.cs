/*
 * Reads, creates, updates, deletes and recycles the structure of a VM server manager under its
 * Machine. It hands the virtual switches to the VMServerSwitch builder and the VMs to the VM
 * builder. When Cmdb.Builder.IsOnlyVMServer is set, each step handles the switches and returns
 * before touching VMs or the common lower structures. VMs that fail IsValidVM are dropped before
 * scan create and scan update. Servers whose VMs were disconnected one by one are remembered by
 * element id, and later scan updates of them use the undo-aware VM update.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// VM サーバ(種類別 Provider の管理対象)のビルダです。
    /// </summary>
    internal sealed class VMServerManagerBuilder:ManagerBuilderBase<VMServerManagerStructure,Machine>
    {
        /// <summary>
        /// When true, UpdateEntity leaves the stored manager untouched and reports no change.
        /// </summary>
        bool skipUpdateManager = false;

        /// <summary>
        /// Manager を更新するかどうか
        /// VMServer の更新時のみ新しい Manager によって更新するため、それ以外で内部的に利用する場合はスキップしたい。
        /// （スキップしないと ProviderBase で更新通知を受け取って再度探索する。）
        /// </summary>
        public bool SkipUpdateManager
        {
            get { return this.skipUpdateManager; }
            set { this.skipUpdateManager = value; }
        }

        #region Utility
        //VM Server と VMManager との関係切断はUndo対象外とする(VMServerTask.ReplacementAction参照)
        public void DisconnectVMsFromVMManager(VMServerManagerStructure vmServer, Manager vmManager)
        {
            // Null arguments are ignored. Otherwise each VM model is disconnected from the given
            // manager directly through Cmdb.Dao.
            if (vmServer == null || vmManager == null)
            {
                return;
            }
            foreach (VMStructure vm in vmServer.VMCollection)
            {
                Cmdb.Dao.Disconnect(vm.Model, vmManager);
            }
        }
        #endregion

        #region StructureBuilder<>

        /// <summary>
        /// 指定したVMServerの構造を読み込む
        /// </summary>
        /// <seealso cref="ZenvoNor.Provider.VM.VMServerManagerBuilder.ReadStructure"/>
        public sealed override VMServerManagerStructure ReadStructure(Manager model)
        {
            // A null manager yields null.
            if (model == null)
            {
                return null;
            }

            // VMServerモデルを設定
            VMServerManagerStructure structure = new VMServerManagerStructure(model);

            // ネットワークの抽出
            foreach (NetworkDevice nicModel in Cmdb.Dao.NetworkDevice.Enumerate(model))
            {
                // 仮想SW
                VirtualSwitchStructure virtualSwitchStructure = Cmdb.Builder.VMServerSwitch.ReadStructure(nicModel);
                // Network devices that the switch builder does not turn into a structure are
                // skipped.
                if (virtualSwitchStructure != null)
                {
                    structure.VirtualSwitchCollection.Add(virtualSwitchStructure);
                }
            }

            // シーケンシャルスキャンのみVMServerの探索とする場合
            if (Cmdb.Builder.IsOnlyVMServer) // ファームウェア単位などのスキャンではここを通る
            {
                // Only the switches are read here; the VM list and the common lower structures
                // stay empty.
                return structure;
            }

            // VMの抽出
            foreach (Machine machineModel in Cmdb.Dao.Machine.Enumerate(model))
            {
                VMStructure vmStructure = Cmdb.Builder.VM.ReadStructure(machineModel);
                if (vmStructure != null)
                {
                    structure.VMCollection.Add(vmStructure);
                }
            }

            // Common lower structures are read last, after the VMs.
            SetLowerStructuresCommon(model, structure);
            return structure;
        }

        // こちらのManagerはVMServer以外では稼働していることからup-to-date。
        protected sealed override bool UpdateEntity(Manager target, Manager update)
        {
            // Skipping bypasses the base update entirely.
            if (this.skipUpdateManager)
            {
                return false;
            }
            return base.UpdateEntity(target, update);
        }

        /// <summary>
        /// 構造体同士を連携させる(上位構造体依存)
        /// </summary>
        protected sealed override void ConnectToUpper(
            VMServerManagerStructure target,
            Machine upper)
        {
            // Records the hosting machine on the manager and saves it immediately.
            target.Model.InstalledMachineId = upper.Identifier;
            Cmdb.Dao.Manager.Update(target.Model);
        }


        #endregion

        #region ManagerBuilderBase<>

        protected sealed override void ScanCreateLowerStructures(VMServerManagerStructure create)
        {
            // Switches are scanned before the server-only check, so they are handled in every
            // scan.
            Cmdb.Builder.VMServerSwitch.ScanCreateStructures(create.VirtualSwitchCollection);

            // シーケンシャルスキャンのみVMServerの探索とする場合
            if (Cmdb.Builder.IsOnlyVMServer) // ファームウェア単位などのスキャンではここを通る
            {
                return;
            }

            // ライセンスを超過した正しくないVMを除外(SwitchPortGroup、MacAddressPool参照)
            RemoveInvalidVM(create.VMCollection);//生成前VMServerを対象に実施。

            // RemoveInvalidVM has already filtered the list, so only valid VMs are scanned and
            // created.
            Cmdb.Builder.VM.ScanCreateStructures(create.VMCollection);

            ScanCreateLowerStructuresCommon(create);
        }

        protected sealed override void ScanUpdateLowerStructures(
            VMServerManagerStructure target, VMServerManagerStructure update)
        {
            Cmdb.Builder.VMServerSwitch.ScanUpdateStructures(
                target.VirtualSwitchCollection, update.VirtualSwitchCollection, target.Model);

            // シーケンシャルスキャンのみVMServerの探索とする場合
            if (Cmdb.Builder.IsOnlyVMServer) // ファームウェア単位などのスキャンではここを通る
            {
                return;
            }

            // ライセンスを超過した正しくないVMを除外(SwitchPortGroup、MacAddressPool参照)
            RemoveInvalidVM(update.VMCollection);//差分生成後/非差分生成は未探索(update)を対象に実施。

            // Servers whose VMs were disconnected individually by DisconnectVMsAndSendToRecycleBin
            // get the undo-aware VM scan update; all others get the plain one.
            if (this.disconnectIndividually.Contains(target.ElementId))//リソースプール以下を個別に処理するのであればUndoの有無を考慮して実施
            {
                Cmdb.Builder.VM.ScanUpdateStructuresWithUndo(
                   target.VMCollection, update.VMCollection, target.Model);
            }
            else
            {
                Cmdb.Builder.VM.ScanUpdateStructures(
                   target.VMCollection, update.VMCollection, target.Model);
            }
            
            ScanUpdateLowerStructuresCommon(target, update);
        }

        /// <summary>
        /// With VMs present, each VM is disconnected and recycled first and the server is marked in
        /// disconnectIndividually. The server's own disconnect then runs through Cmdb.Request, and
        /// the server goes to the recycle bin.
        /// </summary>
        protected sealed override void DisconnectAndSendToRecycleBin(VMServerManagerStructure target, Machine upper)
        {
            // VM があるときは、個別に処理を行う
            // リソースプール以下を切断処理する場合は下位構造体の解除のためDisconnectIndividually必須
            if (target.VMCollection.Count > 0)
            {
                DisconnectVMsAndSendToRecycleBin(target); // 下位構造体の解除はここ

                // アクセスサービスに関する台帳更新
                Cmdb.Request(target.ElementId, target.Model, () => Disconnect(target, upper));

                Cmdb.RecycleBin.Send(target);
            }
            else
            {
                // VM を持たないときは通常処理を行う
                base.DisconnectAndSendToRecycleBin(target, upper);
            }
        }

        /// <summary>
        /// Element ids of servers whose VMs were disconnected one by one; read by
        /// ScanUpdateLowerStructures.
        /// </summary>
        HashSet<Guid> disconnectIndividually = new HashSet<Guid>();
        public void DisconnectVMsAndSendToRecycleBin(VMServerManagerStructure vms)
        {
            foreach (VMStructure vm in vms.VMCollection)
            {

                Cmdb.Builder.VM.DisconnectVMAndSendToRecycleBin(
                    vm, vms.Model);
            }
            // Marked only after every VM has been processed, so a VM call that throws leaves the
            // server unmarked.
            this.disconnectIndividually.Add(vms.ElementId);
        }

        protected sealed override void CreateLowerStructures(
            VMServerManagerStructure create,
            Machine upper)
        {
            // Switches are created under the new manager model; VMs follow unless only the server
            // is scanned.
            Cmdb.Builder.VMServerSwitch.CreateStructures(create.VirtualSwitchCollection, create.Model);

            // シーケンシャルスキャンのみVMServerの探索とする場合
            if (Cmdb.Builder.IsOnlyVMServer) // ファームウェア単位などのスキャンではここを通る
            {
                return;
            }

            Cmdb.Builder.VM.CreateStructures(create.VMCollection, create.Model);

            CreateLowerStructuresCommon(create);
        }

        protected sealed override void DeleteLowerStructures(VMServerManagerStructure target)
        {
            // 仮想スイッチとVMServerの台帳整合性の為にこちらでupperを渡すことを検討していたが、台帳に依存するためUpperを直接渡し本処理では対処しない。
            Cmdb.Builder.VMServerSwitch.DeleteStructures(target.VirtualSwitchCollection, null);
            // Switches are deleted before VMs, and then the common lower structures.
            Cmdb.Builder.VM.DeleteStructures(target.VMCollection, null);

            DeleteLowerStructuresCommon(target);
        }

        protected sealed override void UpdateLowerStructures(
            VMServerManagerStructure target,
            VMServerManagerStructure update,
            Machine upper)
        {
            // Switches are updated against the target's manager model before the server-only
            // check.
            Cmdb.Builder.VMServerSwitch.UpdateStructures(target.VirtualSwitchCollection, update.VirtualSwitchCollection, target.Model, true);

            // シーケンシャルスキャンのみVMServerの探索とする場合
            if (Cmdb.Builder.IsOnlyVMServer) // ファームウェア単位などのスキャンではここを通る
            {
                return;
            }

            Cmdb.Builder.VM.UpdateStructures(target.VMCollection, update.VMCollection, target.Model, true);

            UpdateLowerStructuresCommon(target, update);
        }

        /// <summary>
        /// ごみ箱から削除される直前に呼ばれます。
        /// ここで下位構造体を削除しないと ProviderBase.DeleteFromRecycleBin の Cmdb.RemoveStructure
        /// で下位構造も DeleteFromRecycleBin されてしまいます。
        /// </summary>
        /// <param name="target"></param>
        protected sealed override void PrepareDeleteFromRecycleBin(VMServerManagerStructure target)
        {
            target.VMCollection.Clear();
        }

        /// <summary>
        /// VMServerに関連付いている構造体のクリーンアップ
        /// </summary>
        public sealed override void CleanupInUse(VMServerManagerStructure target)
        {
            // A null target does nothing.
            if (target == null)
            {
                return;
            }

            // Unlike DeleteLowerStructures, this passes the server model as upper.
            Cmdb.Builder.VMServerSwitch.DeleteStructures(target.VirtualSwitchCollection, target.Model);

            // シーケンシャルスキャンのみVMServerの探索とする場合
            if (Cmdb.Builder.IsOnlyVMServer) // ファームウェア単位などのスキャンではここを通る
            {
                return;
            }

            Cmdb.Builder.VM.DeleteStructures(target.VMCollection, target.Model);

            base.CleanupInUse(target);
        }

        /// <summary>
        /// 削除対象が利用中かどうかを調査
        /// </summary>
        protected sealed override bool CheckDeleteTargetInUse(VMServerManagerStructure target)
        {
            // シーケンシャルスキャンのみVMServerの探索とする場合
            if (Cmdb.Builder.IsOnlyVMServer) // ファームウェア単位などのスキャンではここを通る
            {
                // In server-only scans the target is always reported as in use, without checking
                // the VMs.
                return true;
            }
            bool result = base.CheckDeleteTargetInUse(target);
            foreach (VMStructure vm in target.VMCollection)
            {
                // In use if the base check or any single VM reports use; every VM is checked, with
                // no early exit.
                result |= Cmdb.Builder.VM.IsDeleteTargetInUse(vm);
            }
            return result;
        }


        public sealed override bool IsSameForUpdate(VMServerManagerStructure s1, VMServerManagerStructure s2)
        {
            if (s1 == null)
            {
                throw new ArgumentNullException("s1");
            }
            if (s2 == null)
            {
                throw new ArgumentNullException("s2");
            }

            // Any two non-null servers are treated as the same for update.
            return true;
        }

        #endregion
        

        #region UtilityMethod
        private void RemoveInvalidVM(System.Collections.Generic.ICollection<VMStructure> vmCollection)
        {
            // Invalid VMs are collected first and removed in a second loop, because removing from
            // the collection during its own enumeration would invalidate the enumerator.
            System.Collections.Generic.List<VMStructure> removeList = new System.Collections.Generic.List<VMStructure>();

            foreach (VMStructure s in vmCollection)
            {
                if (false == Cmdb.Builder.VM.IsValidVM(s))
                {
                    removeList.Add(s);
                }
            }

            foreach (VMStructure s in removeList)
            {
                vmCollection.Remove(s);
            }
        }

        #endregion

    }
}
