/*
 * Creates, updates and deletes the stored record of a physical group together with the virtual
 * switches and VM server machines beneath it, each group being linked to a VM Manager above it.
 * The public Create, Update and Delete methods first set the destination manager on the shared VM
 * builder and note the manager id on the structure, then hand the structure to the base class's
 * work methods. The sealed overrides supply the database calls for the group itself and pass each
 * child collection to the DatacenterSwitch and VMServer builders reached through Cmdb. The
 * disconnectIndividually set connects DisconnectAndSendToRecycleBin to later calls of
 * ScanUpdateLowerStructures: once a group's servers have been disconnected one by one, updates to
 * that group use the undo-aware server scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM
{
    using Manager = ZenvoNor.Model.Manager;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Machine = ZenvoNor.Model.Machine;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    /// <summary>
    /// 物理グループ ビルダクラス
    /// </summary>
    internal sealed class DatacenterBuilder : StructureBuilderBase<PhysicalGroup, DatacenterStructure, Manager>
    {
        /// <summary>
        /// 構成情報を生成します
        /// </summary>
        /// <param name="create">生成情報</param>
        /// <param name="vmManager">vm管理情報</param>
        public void Create(DatacenterStructure create, Manager vmManager)
        {
            // The destination manager is placed on the shared VM builder before CreateWork runs,
            // so the assignment is already in place for every step of the create that follows.
            Cmdb.Builder.VM.DestinationVMManager = vmManager;
            // The manager id is noted on the structure before the work starts, so it is already
            // present when CreateWork reaches the group's children.
            create.NoteManagerId(vmManager.Identifier);
            CreateWork(create, vmManager);
        }

        /// <summary>
        /// 構成情報を削除します
        /// </summary>
        /// <param name="datacenter">物理グループ情報</param>
        /// <param name="deleteInUse">使用中の構成情報を削除フラグ</param>
        public void Delete(PhysicalGroup datacenter, bool deleteInUse)
        {
            // 接続VM管理情報の切り離し
            Manager vmManager = Cmdb.GetVMManager(datacenter);
            // The structure is read fresh from the database instead of being built from the
            // caller's data, so the servers detached next are the ones currently stored under the
            // group.
            DatacenterStructure structure = ReadStructure(datacenter);
            // VMs are detached from the manager before DeleteWork runs, while the structure still
            // lists every server that was read under the group.
            DisconnectVMsFromVMManager(structure, vmManager);

            // 構成情報の削除
            DeleteWork(structure, vmManager, deleteInUse);
        }

        /// <summary>
        /// 構成情報を更新します
        /// </summary>
        /// <param name="datacenter">物理グループ情報</param>
        /// <param name="update">更新情報</param>
        public void Update(PhysicalGroup datacenter, DatacenterStructure update, Manager vmManager)
        {
            ReserveWork(datacenter, false);

            // VM管理情報の更新
            PhysicalGroup latest = Cmdb.Dao.PhysicalGroup.Read(datacenter.Identifier);
            // If the group was removed from the database in the meantime, the update ends here: no
            // manager is set and UpdateWork does not run.
            if (latest == null) return;
            // The target is built from the record just read, not from the caller's datacenter
            // argument, so UpdateWork compares against the state that is actually stored.
            DatacenterStructure target = ReadStructure(latest);
            Cmdb.Builder.VM.DestinationVMManager = vmManager;
            update.NoteManagerId(vmManager.Identifier);
            UpdateWork(target, update);
        }

        /// <summary>
        /// 接続済みのVM管理情報からVMサーバ配下のVMの切離しを行います
        /// </summary>
        /// <param name="datacenter">物理グループ構成情報</param>
        /// <param name="vmManager">VM管理情報</param>
        public void DisconnectVMsFromVMManager(DatacenterStructure datacenter, Manager vmManager)
        {
            // Each server is handed to the VMServer builder in turn; with an empty collection
            // nothing happens.
            foreach (VMServerMachineStructure vmServer in datacenter.VMServerMachineCollection)
            {
                Cmdb.Builder.VMServer.DisconnectVMsFromVMManager(vmServer, vmManager);
            }
        }

        /// <summary>
        /// 実体を生成します
        /// </summary>
        /// <param name="model">物理グループ情報</param>
        protected sealed override void CreateEntity(PhysicalGroup model)
        {
            Cmdb.Dao.PhysicalGroup.Create(model);
        }

        /// <summary>
        /// 実体を削除します
        /// </summary>
        /// <param name="model">物理グループ情報</param>
        protected sealed override void DeleteEntity(PhysicalGroup model)
        {
            Cmdb.Dao.PhysicalGroup.Delete(model);
        }

        /// <summary>
        /// 実体を更新します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="update">更新情報</param>
        protected sealed override bool UpdateEntity(PhysicalGroup target, PhysicalGroup update)
        {
            // データベースから物理グループ情報を読み取る
            PhysicalGroup physicalGroup = Cmdb.Dao.PhysicalGroup.Read(target.Identifier);
            // Returns false with no write when the group no longer exists in the database.
            if (physicalGroup == null) return false;
            // Every field below follows the same rule: it is overwritten only while the stored
            // value still equals the target the caller read. For example, with stored Name "A",
            // target "A" and update "B" the name becomes "B", but with stored "C" it is left
            // alone, so a change made elsewhere is kept.
            bool result = false;

            // 物理グループ情報の拡張エレメントの設定（拡張エレメントはPPから上がってこない = リフレッシュで音う）
            if (IsSameExtendedParameters(physicalGroup, target))
                result = RefreshExtendedParameters(physicalGroup, update);

            // 名称の設定
            if (physicalGroup.Name == target.Name &&
                !IsEmpty(update.Name) &&
                physicalGroup.Name != update.Name)
            {
                // An empty update name is skipped, so a missing name never clears a stored one.
                physicalGroup.Name = update.Name;
                result = true;
            }

            // 管理状態の設定
            if (physicalGroup.ManagedStatus == target.ManagedStatus &&
                physicalGroup.ManagedStatus != ManagedStatus.Managed &&
                update.ManagedStatus == ManagedStatus.Managed)
            {
                // The status only ever moves to Managed; an update carrying any other status never
                // changes a stored group.
                physicalGroup.ManagedStatus = ManagedStatus.Managed;
                result = true;
            }

            // The group is written once, and only if at least one field changed; the same flag is
            // returned to the caller.
            if (result) Cmdb.Dao.PhysicalGroup.Update(physicalGroup);
            return result;
        }

        /// <summary>
        /// 実体が存在するかどうか
        /// </summary>
        /// <param name="model">対象</param>
        protected sealed override bool ExistsEntity(PhysicalGroup model)
        {
            return (Cmdb.Dao.PhysicalGroup.Read(model.Identifier) != null);
        }

        /// <summary>
        /// データベースを検索して構成情報を生成します
        /// </summary>
        /// <param name="model">物理グループ情報</param>
        public sealed override DatacenterStructure ReadStructure(PhysicalGroup model)
        {
            // A null model gives a null structure, so a record that was not found can be passed
            // straight through.
            if (model == null) return null;
            DatacenterStructure structure = new DatacenterStructure(model);

            // 仮想スイッチ構成情報を取得する
            foreach (NetworkDevice networkDevice in Cmdb.Dao.NetworkDevice.Enumerate(model))
            {
                VirtualSwitchStructure virtualSwitch = Cmdb.Builder.DatacenterSwitch.ReadStructure(networkDevice);
                // A switch whose builder returns null is left out, so the collection holds only
                // switches that could be read.
                if (virtualSwitch != null)
                {
                    structure.VirtualSwitchCollection.Add(virtualSwitch);
                }
            }

            // VMサーバマシン構成情報を取得する
            foreach (Machine machine in Cmdb.Dao.Machine.Enumerate(model))
            {
                VMServerMachineStructure vmServer = Cmdb.Builder.VMServer.ReadStructure(machine);
                // Servers that the VMServer builder cannot read are skipped in the same way.
                if (vmServer != null)
                {
                    structure.VMServerMachineCollection.Add(vmServer);
                }
            }

            return structure;
        }

        /// <summary>
        /// 上位の構成情報を設定します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void ConnectToUpper(DatacenterStructure target, Manager upper)
        {
            Cmdb.Dao.Connect(target.Model, upper);
        }

        /// <summary>
        /// 配下の構成情報を切り離します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void DisconnectFromUpper(DatacenterStructure target, Manager upper)
        {
            Cmdb.Dao.Disconnect(target.Model, upper);
        }

        /// <summary>
        /// 構成情報全体に対する編集値を指定します。生成時
        /// </summary>
        /// <param name="create">生成対象</param>
        protected sealed override void ScanCreateLowerStructures(DatacenterStructure create)
        {
            // 物理グルーブ群IDについての設定
            create.NoteDatacenterId(Guid.NewGuid());
            // Every new group gets a fresh datacenter id and is marked as a substance record
            // before its children are scanned.
            create.Model.SubstanceFlag = true;

            // 管理状態による設定
            if (IsManaged(create.Model)) SetManagedAll(create);

            // 仮想スイッチ構成情報の編集
            Cmdb.Builder.DatacenterSwitch.ScanCreateStructures(create.VirtualSwitchCollection);

            // VMサーバマシン構成情報の編集
            Cmdb.Builder.VMServer.ScanCreateStructures(create.VMServerMachineCollection);

        }

        /// <summary>
        /// 構成情報全体に対する編集値を指定します。更新時
        /// </summary>
        /// <param name="target">元の構成情報</param>
        /// <param name="update">更新情報</param>
        protected sealed override void ScanUpdateLowerStructures(DatacenterStructure target, DatacenterStructure update)
        {
            // 物理グルーブ群IDについての設定
            update.NoteDatacenterId(target.ElementId);

            // 管理状態による設定
            if (IsManaged(target.Model) || IsManaged(update.Model)) SetManagedAll(update);

            // 仮想スイッチ構成情報の編集
            Cmdb.Builder.DatacenterSwitch.ScanUpdateStructures(target.VirtualSwitchCollection, update.VirtualSwitchCollection, target.Model);

            // VMサーバマシン構成情報の編集
            if (disconnectIndividually.Contains(target.ElementId))
            {
                // Groups whose servers were disconnected one by one in
                // DisconnectAndSendToRecycleBin are keyed here by ElementId and take the
                // undo-aware scan.
                Cmdb.Builder.VMServer.ScanUpdateStructuresWithUndo(target.VMServerMachineCollection, update.VMServerMachineCollection, target.Model);
            }
            else
            {
                // Every other group takes the plain server scan, which, like the undo-aware one,
                // receives the old and new server lists and the group's model.
                Cmdb.Builder.VMServer.ScanUpdateStructures(target.VMServerMachineCollection, update.VMServerMachineCollection, target.Model);
            }
        }

        /// <summary>
        /// 管理状態を判定する
        /// </summary>
        /// <param name="model">物理グループ情報</param>
        /// <returns>true:管理状態, false:管理状態ではない</returns>
        private bool IsManaged(PhysicalGroup model)
        {
            return (model.ManagedStatus == ManagedStatus.Managed);
        }

        /// <summary>
        /// VMサーバマシン、NICの管理状態を設定する
        /// </summary>
        /// <param name="structure">物理グループ構成情報</param>
        private void SetManagedAll(DatacenterStructure structure)
        {
            foreach (VMServerMachineStructure vmServerStructure in structure.VMServerMachineCollection)
            {
                // Only the VM server structures are marked as managed; the virtual switch
                // collection is not touched here.
                Cmdb.Builder.VMServer.SetManaged(vmServerStructure);
            }
        }
        /// <summary>
        /// 対象の構成情報切り離し後、リサイクルビンに移動する
        /// </summary>
        /// <param name="target">対象の構成情報</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void DisconnectAndSendToRecycleBin(DatacenterStructure target, Manager upper)
        {
            // A group with no VM servers goes through the base class's recycle-bin path unchanged.
            if (target.VMServerMachineCollection.Count <= 0)
            {
                base.DisconnectAndSendToRecycleBin(target, upper);
                return;
            }

            foreach (VMServerMachineStructure vmServer in target.VMServerMachineCollection)
            {
                // Each server is disconnected from this group and sent to the recycle bin on its
                // own, before the group itself.
                Cmdb.Builder.VMServer.DisconnectVMServerAndSendToRecycleBin(vmServer, target.Model);
            }
            // Records the group so that later updates of it take the undo-aware path; entries are
            // added here and are not removed anywhere in this class.
            disconnectIndividually.Add(target.ElementId);
            // The group's own disconnect from its manager is registered through Cmdb.Request,
            // keyed by its ElementId, as a delegate rather than a direct call.
            Cmdb.Request(target.ElementId, target.Model, delegate()
            {
                return Disconnect(target, upper);
            });
            // The group is sent to the recycle bin only after its servers have been handled and
            // its disconnect request has been registered.
            Cmdb.RecycleBin.Send(target);
        }

        /// <summary>
        /// 実体を生成します
        /// </summary>
        /// <param name="create">生成情報</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void CreateLowerStructures(DatacenterStructure create, Manager upper)
        {
            // The request is keyed by Guid.Empty; its delegate copies the structure's own
            // ElementId into the datacenter id and returns false.
            Cmdb.Request(Guid.Empty, create.Model, delegate()
            {
                create.NoteDatacenterId(create.ElementId);
                return false;
            });

            // 仮想スイッチ構成情報の処理
            Cmdb.Builder.DatacenterSwitch.CreateStructures(create.VirtualSwitchCollection, create.Model);
            // VMサーバマシン構成情報の処理
            Cmdb.Builder.VMServer.CreateStructures(create.VMServerMachineCollection, create.Model);
        }

        /// <summary>
        /// 実体を削除します
        /// </summary>
        /// <param name="target">削除対象の構成情報</param>
        protected sealed override void DeleteLowerStructures(DatacenterStructure target)
        {
            // 仮想スイッチ構成情報の処理
            Cmdb.Builder.DatacenterSwitch.DeleteStructures(target.VirtualSwitchCollection, null);
            // VMサーバマシン構成情報の処理
            Cmdb.Builder.VMServer.DeleteStructures(target.VMServerMachineCollection, null);
        }

        /// <summary>
        /// 実体を更新します
        /// </summary>
        /// <param name="target">元の構成情報</param>
        /// <param name="update">更新情報</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void UpdateLowerStructures(DatacenterStructure target, DatacenterStructure update, Manager upper)
        {
            // 仮想スイッチ構成情報の処理
            Cmdb.Builder.DatacenterSwitch.UpdateStructures(target.VirtualSwitchCollection, update.VirtualSwitchCollection, target.Model, true);
            // VMサーバマシン構成情報の処理
            Cmdb.Builder.VMServer.UpdateStructures(target.VMServerMachineCollection, update.VMServerMachineCollection, target.Model, true);
        }

        /// <summary>
        /// リサイクルビンからの削除前の準備を行います
        /// </summary>
        /// <param name="target">対象の構成情報</param>
        protected sealed override void PrepareDeleteFromRecycleBin(DatacenterStructure target)
        {
            // Empties the server list so that deletion from the recycle bin covers only the group
            // and its switches; servers were sent to the bin one by one when the group was.
            target.VMServerMachineCollection.Clear();
        }

        /// <summary>
        /// 「使用中の構成情報を削除」のオプションを使用して削除する際の処理
        /// </summary>
        /// <param name="target">対象の構成情報</param>
        public sealed override void CleanupInUse(DatacenterStructure target)
        {
            // A null target is ignored. Unlike DeleteLowerStructures, the group's model is passed
            // as the upper for both collections here.
            if (target == null) return;

            // 仮想スイッチ構成情報の処理
            Cmdb.Builder.DatacenterSwitch.DeleteStructures(target.VirtualSwitchCollection, target.Model);

            // VMサーバマシン構成情報の処理
            Cmdb.Builder.VMServer.DeleteStructures(target.VMServerMachineCollection, target.Model);
        }

        /// <summary>
        /// 対象の構成情報が使用中かどうか
        /// </summary>
        /// <param name="target">対象</param>
        /// <returns>使用中ならTrue</returns>
        protected sealed override bool CheckDeleteTargetInUse(DatacenterStructure target)
        {
            bool result = false;
            // Uses |= so every server is checked even after one reports being in use; the result
            // is true if any server is in use and false for an empty list.
            foreach (VMServerMachineStructure vmServers in target.VMServerMachineCollection)
            {
                result |= Cmdb.Builder.VMServer.IsDeleteTargetInUse(vmServers);
            }

            return result;
        }

        /// <summary>
        /// 更新上の同一性を判定する情報かどうか
        /// </summary>
        /// <param name="s1">第一の構成情報</param>
        /// <param name="s2">第二の構成情報</param>
        public sealed override bool IsSameForUpdate(DatacenterStructure s1, DatacenterStructure s2)
        {
            // Null arguments throw. When both names are empty only Type is compared; otherwise
            // Type and Name must both match, so an empty name never matches a non-empty one.
            if (s1 == null) throw new ArgumentNullException("s1");
            if (s2 == null) throw new ArgumentNullException("s2");

            // 物理グループなので名称が空の時があるので、一致判定は特殊処理
            return IsEmpty(s1.Model.Name) && IsEmpty(s2.Model.Name) ?
                (s1.Model.Type == s2.Model.Type) :
                (s1.Model.Type == s2.Model.Type && s1.Model.Name == s2.Model.Name);
        }

        /// <summary>
        /// Holds the ElementIds of groups whose servers were recycled one by one; this builder
        /// instance owns it, and ScanUpdateLowerStructures reads it.
        /// </summary>
        private HashSet<Guid> disconnectIndividually = new HashSet<Guid>();
    }
}
