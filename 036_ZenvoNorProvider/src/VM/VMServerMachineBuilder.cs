/*
 * Builds the configuration of physical machines that run a VM server: the machine itself, its
 * datacenter link, its VM server manager and that manager's VMs. The isOnlyManager flag limits the
 * work to the VM server manager part. In that mode it blocks creation, entity updates, the common
 * lower structures and enumeration of existing machines. Create and Update set failsIfExcluded, so
 * that refusing a manager-type change on a machine with VMs in use throws instead of only warning.
 * Servers refused during the update scan are recorded in the excluded set, which SkipUpdate and
 * ConnectToUpper read later. During a partial update, deletion and disconnection are suppressed
 * and missing servers are recorded instead.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
namespace ZenvoNor.Provider.VM
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using Machine = ZenvoNor.Model.Machine;
    using Manager = ZenvoNor.Model.Manager;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Parts = ZenvoNor.Model.Parts;
    using PartsGroup = ZenvoNor.Model.PartsGroup;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>
    /// VMServer機能を実装している物理マシンのビルダークラスです。
    /// </summary>
    internal sealed class VMServerMachineBuilder : MachineBuilderBase<VMServerMachineStructure, PhysicalGroup>
    {
        /// <summary>
        /// When true, only the VM server manager portion of each machine is read and updated.
        /// </summary>
        private bool isOnlyManager = false;
        public bool IsOnlyManager
        {
            get{ return isOnlyManager;}
            set{ isOnlyManager = value;}
        }

        protected override bool DisableCreate
        {
            get{ return isOnlyManager;}
        }

        /// <summary>
        /// Deletion is blocked whenever the overall build is a partial update.
        /// </summary>
        protected override bool DisableDelete
        {
            get{ return Cmdb.Builder.IsPartialUpdate;}
        }

        #region 物理サーバビルダー用拡張メソッド
        public void Create( VMServerMachineStructure create, PhysicalGroup datacenter, Manager vmManager)
        {
            // This makes ExcludeUpdate throw instead of warn if this operation hits a blocked
            // manager-type change.
            failsIfExcluded = true;

            Cmdb.Builder.VM.DestinationVMManager = vmManager;
            // The manager and datacenter identifiers are noted on the structure before CreateWork,
            // so that lower structures are created with these parents.
            create.NoteManagerId( vmManager.Identifier);
            create.NoteDatacenterId( datacenter.Identifier);

            // A machine created in a managed datacenter is marked managed, together with its
            // manager and VMs.
            if( IsManaged( datacenter))
                SetManaged( create);

            CreateWork( create, datacenter);
        }

        public void Delete( Machine vmServer, Manager vmManager, bool deleteInUse)
        {
            // The server is disconnected only from datacenters that contain the given VM manager,
            // and links to any other datacenters stay.
            foreach( PhysicalGroup datacenter in Cmdb.EnumerateDatacenter( vmServer))
            {
                bool isVMManagerContained = false;
                foreach( Manager vmm in Cmdb.Dao.Manager.Enumerate( datacenter))
                {
                    if( vmm.Identifier != vmManager.Identifier)
                        continue;

                    isVMManagerContained = true;
                    break;
                }

                if( isVMManagerContained)
                    Cmdb.Dao.Disconnect( vmServer, datacenter);
            }

            // The structure is read after those disconnections. Its VMs are then detached from the
            // manager before the delete work runs.
            VMServerMachineStructure target = ReadStructure( vmServer);
            DisconnectVMsFromVMManager( target, vmManager);
            DeleteWork( target, null, deleteInUse);
        }

        public void Update( Machine vmServer, VMServerMachineStructure update, PhysicalGroup dstDatacenter, bool reserveRequest)
        {
            failsIfExcluded = true;

            // The machine is read again after reservation, and the method returns without changes
            // if it has vanished.
            ReserveWork( vmServer, reserveRequest);

            Machine target = Cmdb.Dao.Machine.Read( vmServer.Identifier);
            if( target == null)
                return;
            VMServerMachineStructure targetEnvelop = ReadStructure( target);
            PhysicalGroup srcDatacenter = Cmdb.GetDatacenter( vmServer);
            // The destination datacenter wins when given; otherwise the current one is used, and
            // the datacenter is null when neither exists.
            PhysicalGroup datacenter = ( dstDatacenter != null) ? dstDatacenter : ( ( srcDatacenter != null) ? srcDatacenter : null);
            Guid managerId = Guid.Empty;
            Guid datacenterId = Guid.Empty;
            if( datacenter != null)
            {
                Manager vmm = Cmdb.GetVMManager( datacenter);
                if( vmm != null)
                {
                    Cmdb.Builder.VM.DestinationVMManager = vmm;
                    managerId = vmm.Identifier;
                }

                datacenterId = datacenter.Identifier;
                if( IsManaged( datacenter))
                    SetManaged( update);
            }
            // Both identifiers stay Guid.Empty when no datacenter was found, and the manager id
            // also stays empty when that datacenter has no VM manager.
            update.NoteManagerId( managerId);
            update.NoteDatacenterId( datacenterId);

            // Datacenter links are switched before UpdateWork, so that the update runs against the
            // new parent.
            SwitchDatacenter( vmServer, dstDatacenter);

            UpdateWork( targetEnvelop, update);
        }

        public void DisconnectVMsFromVMManager( VMServerMachineStructure vmServer, Manager vmManager)
        {
            Cmdb.Builder.VMServerManager.DisconnectVMsFromVMManager( vmServer.VMServerManager, vmManager);
        }

        /// <summary>
        /// The machine is always marked managed. Its manager and every VM in it are marked only
        /// when a manager structure is present.
        /// </summary>
        public void SetManaged( VMServerMachineStructure vmServer)
        {
            vmServer.Model.ManagedStatus = ManagedStatus.Managed;
            if( vmServer.VMServerManager == null)
                return;
            vmServer.VMServerManager.Model.ManagedStatus = ManagedStatus.Managed;
            foreach( VMStructure vm in vmServer.VMServerManager.VMCollection)
                vm.Model.ManagedStatus = ManagedStatus.Managed;
        }

        private bool IsManaged( PhysicalGroup datacenter)
        {
            return datacenter.ManagedStatus == ManagedStatus.Managed;
        }

        /// <summary>
        /// With no destination, links are left as they are. Otherwise the server is disconnected
        /// from every other datacenter and connected to the destination only if not already linked;
        /// for example, with links to D1 and D2 and a destination of D2, D1 is dropped and nothing
        /// new is connected.
        /// </summary>
        private void SwitchDatacenter( Machine vmServer, PhysicalGroup dstDatacenter)
        {
            if( dstDatacenter == null)
                return;
            
            bool isDstConnected = false;
            foreach( PhysicalGroup srcDatacenter in Cmdb.EnumerateDatacenter( vmServer))
            {
                if( srcDatacenter.Identifier == dstDatacenter.Identifier)
                    isDstConnected = true;
                else
                    Cmdb.Dao.Disconnect( vmServer, srcDatacenter);
            }
            if( !isDstConnected)
                Cmdb.Dao.Connect( vmServer, dstDatacenter);
        }

        /// <summary>
        /// The HBA behind the partition moves from its current parts group to the destination
        /// server's parts group, and the partition is then saved. If the HBA or either parts group
        /// cannot be found, nothing is changed.
        /// </summary>
        public void SwitchStorage( DiskPartition diskPartition, Machine dstVMServer)
        {
            Parts hba = Cmdb.GetHba( diskPartition);
            if( hba == null)
                return;

            PartsGroup srcPartsGroup = Cmdb.GetPartsGroup( hba);
            if( srcPartsGroup == null)
                return;

            PartsGroup dstPartsGroup = Cmdb.GetPartsGroup( dstVMServer);
            if( dstPartsGroup == null)
                return;

            Cmdb.Dao.Disconnect( hba, srcPartsGroup);
            Logger.Cmdb.Trace( Resource.Cmdb_Disconnected, new Object[]{ hba, srcPartsGroup});

            Cmdb.Dao.Connect( hba, dstPartsGroup);
            Logger.Cmdb.Trace( Resource.Cmdb_Connected, new Object[]{ hba, dstPartsGroup});

            Cmdb.Dao.DiskPartition.Update( diskPartition);
            Logger.Cmdb.Trace( Resource.Cmdb_Updated, new Object[] { diskPartition });
        }
        #endregion

        #region Readメソッド拡張処理
        /// <summary>
        /// VMServerマシン構成情報の読み込みを行います。
        /// </summary>
        /// <param name="model">対象となる物理マシンのModel</param>
        /// <returns>物理マシン構成情報</returns>
        public sealed override VMServerMachineStructure ReadStructure( Machine model)
        {
            if( model == null)
                return null;

            VMServerMachineStructure envelop = new VMServerMachineStructure( model);
            
            // In manager-only mode the machine's common lower structures are not loaded, but the
            // VM server manager is always read.
            if( !isOnlyManager)
                SetLowerStructuresCommon( model, envelop);

            envelop.VMServerManager = Cmdb.Builder.VMServerManager.ReadStructure( Cmdb.GetVMServerManager( model));

            return envelop;
        }
        #endregion

        #region Entity反映メソッド拡張処理
        protected sealed override bool UpdateEntity( Machine target, Machine update)
        {
            // In manager-only mode the machine entity is never written, and false is returned
            // without calling the base method.
            if( isOnlyManager)
                return false;
            return base.UpdateEntity( target, update);
        }
        #endregion

        #region 親オブジェクト接続メソッド拡張処理
        protected sealed override void ConnectToUpper( VMServerMachineStructure target, PhysicalGroup upper)
        {
            // Newly created or restored servers are linked directly. Servers excluded during the
            // scan are only traced, and all others keep a single link to this upper datacenter.
            if( target.CreateFlag || Cmdb.RecycleBin.IsRestored( target))
            {
                // 生成の場合は常に一つ関連布をつける
                Cmdb.Dao.Connect( target.Model, upper);
            }
            else if( excluded.Contains(target.ElementId))
            {
                Logger.Cmdb.Trace( Resource.Cmdb_FakeConnect, new Object[]{target.Model});
                return;
            }
            else 
            {
                ConnectToUpperWithDisconnect( target, upper);
            }
        }

        /// <summary>
        /// After this runs, the machine is linked to upper and to no other datacenter.
        /// </summary>
        private void ConnectToUpperWithDisconnect( VMServerMachineStructure target, PhysicalGroup upper)
        {
            bool isUpperConnected = false;
            foreach( PhysicalGroup dc in Cmdb.EnumerateDatacenter( target.Model))
            {
                if( dc.Identifier == upper.Identifier)
                    isUpperConnected = true; 
                else
                {
                    Cmdb.Dao.Disconnect( target.Model, dc);
                    Logger.Cmdb.Trace( Resource.Cmdb_Disconnected, new Object[]{target.Model, dc});
                }
            }
            if( !isUpperConnected)
                Cmdb.Dao.Connect( target.Model, upper);
        }
        #endregion

        #region 親オブジェクト切断メソッド拡張処理
        protected sealed override void DisconnectFromUpper( VMServerMachineStructure target, PhysicalGroup upper)
        {
            // A partial update only traces the disconnect and leaves the link in place.
            if( Cmdb.Builder.IsPartialUpdate)
            {
                Logger.Cmdb.Trace( Resource.Cmdb_FakeDisconnect, new Object[]{target.Model});
                return;
            }

            Cmdb.Dao.Disconnect( target.Model, upper);
        }
        #endregion

        #region 親オブジェクト接続再開メソッド拡張処理
        protected sealed override bool ConnectForUndo( VMServerMachineStructure target, PhysicalGroup upper)
        {
            // Reconnection is unconditional, and the method always reports success.
            Cmdb.Dao.Connect( target.Model, upper);
            Logger.Cmdb.Trace( Resource.Cmdb_Connected, new Object[]{target.Model, upper});
            return true;
        }
        #endregion

        /// <summary>
        /// VMServerの構成要素の存在チェックと作成を行います。
        /// </summary>
        /// <param name="create">生成対象構造体</param>
        protected sealed override void ScanCreateLowerStructures( VMServerMachineStructure create)
        {
            // Nothing is scanned in manager-only mode. Otherwise the default capacity is applied
            // before the common and manager scans.
            if( isOnlyManager)
                return;

            create.Model.Capacity = Cmdb.DefaultVMServerCapacity;
            ScanCreateLowerStructuresCommon( create, true);
            Cmdb.Builder.VMServerManager.ScanCreateStructure( create.VMServerManager);
        }

        /// <summary>
        /// VMServerの構成要素の存在チェックと更新を行います。
        /// </summary>
        /// <param name="target">既存オブジェクト</param>
        /// <param name="update">更新対象構造体</param>
        protected sealed override void ScanUpdateLowerStructures( VMServerMachineStructure target, VMServerMachineStructure update)
        {
            // A refused server is recorded and left untouched, and the manager scan below is
            // skipped for it.
            if( ExcludeUpdate( target, update))
            {
                excluded.Add( target.ElementId);
                return;
            }

            update.Model.Capacity = Cmdb.DefaultVMServerCapacity;

            if( !isOnlyManager)
                ScanUpdateLowerStructuresCommon( target, update, true);

            // The updated manager is tied to the stored machine's identifier rather than to
            // whatever the update carries.
            if( update.VMServerManager != null)
                update.VMServerManager.Model.InstalledMachineId = target.Model.Identifier;

            // The stored hardware status is copied in, so that an update never changes it.
            update.Model.HardwareStatus = target.Model.HardwareStatus;

            Cmdb.Builder.VMServerManager.ScanUpdateStructures( target.VMServerManager, update.VMServerManager, target.Model);
        }

        protected sealed override void DisconnectAndSendToRecycleBin( VMServerMachineStructure target, PhysicalGroup upper)
        {
            // Without a manager there are no VMs to detach, so the base handling is enough.
            if( target.VMServerManager == null)
            {
                base.DisconnectAndSendToRecycleBin( target, upper);
                return;
            }

            if( Cmdb.Builder.IsPartialUpdate)
            {
                // During a partial update the server is recorded as missing under its ElementId
                // and sent to the bin without disconnecting anything.
                Cmdb.Missing[ target.ElementId] =  string.Format( Resource.Cmdb_PartialUpdate_Missing_VMServer, target.Model.Name, upper.Name);
                Cmdb.RecycleBin.Send( target);
                return;
            }

            // 依存オブジェクトを切断
            Cmdb.Builder.VMServerManager.DisconnectVMsAndSendToRecycleBin( target.VMServerManager);

            // 自分を切断    
            Cmdb.Request( target.ElementId, target.Model,
                delegate()
                {
                    return Disconnect( target, upper);
                });

            Cmdb.RecycleBin.Send( target);
        }

        public void DisconnectVMServerAndSendToRecycleBin( VMServerMachineStructure vms, PhysicalGroup dc)
        {
            DisconnectAndSendToRecycleBin( vms, dc);
        }

        /// <summary>
        /// A manager-type change is refused only when both sides have a manager, the types differ
        /// and the stored server is in use. Every other case allows the update.
        /// </summary>
        private bool ExcludeUpdate( VMServerMachineStructure target, VMServerMachineStructure update)
        {
            if( target.VMServerManager == null)
                return false;
            if( update.VMServerManager == null)
                return false;

            // VMServerManager の同型式なら更新可能

            if( target.VMServerManager.Model.Type == update.VMServerManager.Model.Type)
                return false;

            if( !CheckDeleteTargetInUse( target))
                return false;

            // それ対象に運用中のVMがあれば失敗させる

            string detail = string.Format( Resource.Cmdb_NotUpdatedInUse_VMServerManagerChanged,
                target.Model.Name, target.VMServerManager.Model.Type,   
                update.Model.Name, update.VMServerManager.Model.Type);
            // With failsIfExcluded set, the refusal aborts the whole operation. Otherwise a
            // warning is raised and true marks the server as excluded.
            if( failsIfExcluded)
                throw new CmdbOperationException( detail);

            Cmdb.Notify( EventHistoryLevel.Warning, detail);
            return true;
        }

        private bool failsIfExcluded;

        #region 生成メソッド拡張処理
        protected sealed override void CreateLowerStructures( VMServerMachineStructure create, PhysicalGroup upper)
        {
            // Creation needs a manager structure, because the manager is created right after the
            // common lower structures.
            if( create.VMServerManager == null)
                throw new System.ArgumentException( "VMServerManager is not set.");
            
            CreateLowerStructuresCommon( create);
            Cmdb.Builder.VMServerManager.CreateStructure( create.VMServerManager, create.Model);
        }
        #endregion

        #region 削除メソッド拡張処理
        protected sealed override void DeleteLowerStructures( VMServerMachineStructure target)
        {
            // Common lower structures are deleted before the manager, the reverse of the update
            // order.
            DeleteLowerStructuresCommon( target);
            Cmdb.Builder.VMServerManager.DeleteStructure( target.VMServerManager, null);
        }
        #endregion

        #region 更新メソッド拡張処理
        protected sealed override void UpdateLowerStructures( VMServerMachineStructure target, VMServerMachineStructure update, PhysicalGroup upper)
        {
            // Updating also needs a manager structure in the update.
            if( update.VMServerManager == null)
                throw new System.ArgumentException( "VMServerManager is not set.");
            
            // In manager-only mode only the manager is updated, and the physical-board maintenance
            // step below still runs.
            if( !isOnlyManager)
                UpdateLowerStructuresCommon( target, update);

            Cmdb.Builder.VMServerManager.UpdateStructures( target.VMServerManager, update.VMServerManager, target.Model, true);

            UpdatePhysicalMachine( target, update);
        }

        /// <summary>
        /// For a logical machine, the User maintenance bit of the update is copied to its physical
        /// board. The board is read again inside Commit, and the delegate returns false if the
        /// board is gone. The User owner is first cleared, and only the User bit of the update's
        /// owner flags is then set, so other owners on the board are untouched.
        /// </summary>
        private void UpdatePhysicalMachine( VMServerMachineStructure target, VMServerMachineStructure update)
        {
            if( !Cmdb.IsLogical( target.Model))
                return;

            Machine physical = Cmdb.Dao.Machine.ReadPhysical( target.Model);
            if( physical == null)
                return;

            Cmdb.Commit( physical, physical.Identifier,
                delegate()
                {
                    physical = Cmdb.Dao.Machine.Read( physical.Identifier);
                    if( physical == null)
                        return false;

                    physical.UnSetMaintenance( MaintenanceOwner.User);
                    physical.SetMaintenance( update.Model.MaintenanceOwner & MaintenanceOwner.User);

                    Cmdb.Dao.Machine.Update( physical);
                    return true;
                });
        }
        #endregion

        protected sealed override bool SkipUpdate( VMServerMachineStructure target, VMServerMachineStructure update)
        {
            // Servers refused during the scan are skipped in the update phase.
            return excluded.Contains( target.ElementId);
        }

        #region 復旧メソッド拡張処理㪄ゴミ箱からの削除準備
        /// <summary>
        /// Recovery ignores VMs, so the manager's VM list is emptied and no VM connections are
        /// handled.
        /// </summary>
        protected sealed override void PrepareDeleteFromRecycleBin( VMServerMachineStructure target)
        {
            if( target.VMServerManager == null)
                return;

            // 復旧では VM は考慮外なので接続関係もクリア

            target.VMServerManager.VMCollection.Clear();
        }
        #endregion

        #region 復旧メソッド拡張処理㪄削除後の後始末
        /// <summary>
        /// Cleanup stops while the machine is still related to a datacenter. Otherwise, after the
        /// base cleanup and deletion of the manager, the stored machine loses its VM server type
        /// bits, its setup flag and its User maintenance, and may be flagged lost before it is
        /// saved.
        /// </summary>
        public sealed override void CleanupNotDeletable( VMServerMachineStructure target)
        {
            if( target == null)
                return;

            if( IsRelatedToDatacenter( target.Model))
                return;

            base.CleanupNotDeletable( target);

            // VMServerManager も削除する
            Cmdb.Builder.VMServerManager.DeleteStructure( target.VMServerManager, target.Model);

            Machine machine = Cmdb.Dao.Machine.Read( target.Model.Identifier);
            if( machine == null)
                return;

            // Only these two type bits are cleared; for example, a type of VMServer plus other
            // bits keeps the other bits.
            machine.Type &= ~( MachineType.VMServer | MachineType.SupportsVMServerBuild);   // VMServerのビットを落とす

            machine.ManagedSubStatus &= ~ManagedSubStatus.VMServerSetup;                    // 構築状態フラグを落とす

            machine.UnSetMaintenance( MaintenanceOwner.User);

            // Marked lost when the running server group has the CaltetixVMServer14 type.
            if( IsDeleteTargetLost( machine))
                machine.ManagedSubStatus |= ManagedSubStatus.Lost;

            Cmdb.Dao.Machine.Update( machine);

            // 論理の場合は物理ボードのメンテナンスもクリアすること
            if( Cmdb.IsLogical( target.Model))
            {
                Machine physical = Cmdb.Dao.Machine.ReadPhysical( target.Model);
                if( physical != null)
                {
                    physical.UnSetMaintenance( MaintenanceOwner.User);
                    Cmdb.Dao.Machine.Update( physical);
                }
            }
        }
        #endregion

        #region 復旧メソッド拡張処理㪄使用中削除失敗後の始末
        /// <summary>
        /// Only the manager needs cleanup after a failed in-use delete.
        /// </summary>
        public sealed override void CleanupInUse( VMServerMachineStructure target)
        {
            if( target == null)
                return;

            Cmdb.Builder.VMServerManager.CleanupInUse( target.VMServerManager);
        }
        #endregion

        protected sealed override bool CheckDeleteTargetInUse( VMServerMachineStructure target)
        {
            bool inUse = base.CheckDeleteTargetInUse( target);
            
            // The manager's in-use check is added only when a manager exists.
            if( target.VMServerManager != null)
                inUse |= Cmdb.Builder.VMServerManager.IsDeleteTargetInUse( target.VMServerManager);

            return inUse;
        }

        protected sealed override bool IsDeleteTargetLost( Machine model)
        {
            // A machine with no running server group is never treated as lost.
            ServerGroup running = Cmdb.Dao.ServerGroup.GetRunning( model);
            if( running == null)
                return false;

            return ( running.Type == ServerGroupType.CaltetixVMServer14);
        }

        #region システム更新用メソッド
        /// <summary>
        /// Only undeletable in-use servers that carry the lost sub-status trigger a warning.
        /// </summary>
        public void NotifyLostOrDeletePending()
        {
            foreach( VMServerMachineStructure undeletable in Cmdb.GetUndeletableInUse<VMServerMachineStructure>())
            {
                if( IsLost( undeletable.Model.ManagedSubStatus))
                    Cmdb.Notify( EventHistoryLevel.Warning,  Resource.Cmdb_NotDeletedLost_VMServer, undeletable.Model.Name);
            }
        }
        #endregion

        protected sealed override IEnumerable<Machine> EnumerateExisting()
        {
            // Manager-only mode reports no existing machines, so nothing is treated as missing.
            if( isOnlyManager)
                return new Machine[]{};
            else
                return base.EnumerateExisting();
        }

        /// <summary>
        /// ElementIds of servers whose update was refused during the scan.
        /// </summary>
        private HashSet<Guid> excluded = new HashSet<Guid>();
    }
}
