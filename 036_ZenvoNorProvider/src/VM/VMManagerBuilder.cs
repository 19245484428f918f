/*
 * Reads, creates, updates and deletes the stored configuration of a VM manager: its datacenters
 * and, unless the builder runs in VM-server-only mode, its VMs. Create and Update point the VM
 * builder at the manager being written, hand the structure to the base work methods, then recover
 * lost or delete-pending VMs and templates and send notices. The base class calls the sealed
 * overrides here as hooks, always doing datacenters before VMs. ReadStructure reuses VM structures
 * already built under each datacenter's VM server managers, so one VM keeps the same object in
 * both places.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
namespace ZenvoNor.Provider.VM
{
    using Manager = ZenvoNor.Model.Manager;
    using Machine = ZenvoNor.Model.Machine;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    /// <summary>
    /// VMマネージャのビルダークラスです。
    /// </summary>
    internal sealed class VMManagerBuilder : ManagerBuilderBase<VMManagerStructure, Manager>
    {
        #region マネージャビルダーの拡張メソッド

        /// <summary>
        /// The VM builder's destination manager is set before CreateWork so that VMs written during
        /// creation attach to this manager. Recovery runs after the structures are written, and
        /// notification runs last.
        /// </summary>
        public void Create( VMManagerStructure create)
        {
            Cmdb.Builder.VM.DestinationVMManager = create.Model;

            // A VM manager has no upper object, so null is passed as the parent.
            CreateWork( create, null);

            RecoverFromLostOrDeletePending( create);
            NotifyLostOrDeletePending();
        }

        public void Delete( Manager vmManager, bool deleteInUse)
        {
            // The current structure is rebuilt from the stored model so that the delete covers
            // every datacenter and VM now linked; deleteInUse is passed through unchanged.
            DeleteWork( ReadStructure( vmManager), null, deleteInUse);
        }

        public void Update( Manager vmManager, VMManagerStructure update)
        {
            // After reserving, the manager is read again and work is based on the stored copy
            // rather than the caller's object. If the manager is no longer stored, the method
            // returns without changes.
            ReserveWork( vmManager, false);

            Manager target = Cmdb.Dao.Manager.Read( vmManager.Identifier);
            if( target == null)
                return;

            Cmdb.Builder.VM.DestinationVMManager = target;

            UpdateWork( ReadStructure( target), update);

            RecoverFromLostOrDeletePending( update);
            NotifyLostOrDeletePending();
        }

        /// <summary>
        /// データベースに単独で存在するVMを削除します
        /// </summary>
        /// <param name="vmManager">VM管理者</param>
        public void DeleteGarbageVM( Manager vmManager)
        {
            // VMs reported through the VM servers are keyed by identifier. Any VM found directly
            // under the manager but missing from that set is garbage; for example, servers report
            // A and B while the direct query gives A, B and C, so only C is deleted.
            Dictionary<Guid,Machine> existingVMs = new Dictionary<Guid, Machine>();
            foreach( Machine vm in Cmdb.EnumerateVMFromVMServer( vmManager))
                existingVMs[ vm.Identifier] = vm;
            List<Machine> garbage = new List<Machine>();
            foreach( Machine vm in Cmdb.EnumerateVMDirectly( vmManager))
                if( !existingVMs.ContainsKey( vm.Identifier))
                    garbage.Add( vm);
            foreach( Machine gargage in garbage)
            {
                // A VM that cannot be reserved is skipped and traced rather than deleted, and the
                // loop goes on with the next one.
                if( !Cmdb.Reserve( gargage.Identifier))
                {
                    Logger.Cmdb.Trace( Resource.Cmdb_SkipDeleteGarbageVM, new Object[]{gargage});
                    continue;
                }

                Logger.Cmdb.Trace( Resource.Cmdb_DeleteGarbageVM, new Object[]{gargage});
                Cmdb.Builder.VM.Delete( gargage, vmManager, false);
            }
        }
        #endregion

        private void RecoverFromLostOrDeletePending( VMManagerStructure vmm)
        {
            Cmdb.Builder.VM.RecoverFromLostOrDeletePending( vmm);
            Cmdb.Builder.Template.RecoverFromLostOrDeletePending( vmm);
        }

        private void NotifyLostOrDeletePending()
        {
            Cmdb.Builder.VMServer.NotifyLostOrDeletePending();
            Cmdb.Builder.VM.NotifyLostOrDeletePending();
            Cmdb.Builder.Template.NotifyLostOrDeletePending();
        }

        #region Readメソッド拡張処理
        /// <summary>
        /// VMマネージャ構成情報の読み込みを行います。
        /// </summary>
        /// <param name="model">対象となるVMマネージャのModel</param>
        /// <returns>VMマネージャ構成情報</returns>
        public sealed override VMManagerStructure ReadStructure( Manager model)
        {
            // A null model gives a null structure and not an empty one.
            if( model == null)
                return null;

            VMManagerStructure envelop = new VMManagerStructure( model);
            DatacenterStructure dsEnvelop;
            foreach( PhysicalGroup dcModel in Cmdb.Dao.PhysicalGroup.Enumerate( model))
            {
                dsEnvelop = Cmdb.Builder.Datacenter.ReadStructure( dcModel);
                if( dsEnvelop !=  null)
                    envelop.DatacenterCollection.Add( dsEnvelop);
            }

            // In VM-server-only mode the structure holds datacenters only, and VMCollection stays
            // empty.
            if( Cmdb.Builder.IsOnlyVMServer)
                return envelop;

            Dictionary<Guid, VMStructure> vmsEnvelops = GetVMStructures( envelop);

            foreach( Machine machine in Cmdb.Dao.Machine.Enumerate( model))
            {
                if( !IsVM( machine))
                    continue;

                VMStructure vmsEnvelop = null;
                // An existing VM structure from the datacenter tree is reused when one exists.
                // Otherwise the VM is read on its own, and it is dropped if that read also gives
                // null.
                vmsEnvelops.TryGetValue( machine.Identifier, out vmsEnvelop);
                if( vmsEnvelop == null)
                {
                    vmsEnvelop = Cmdb.Builder.VM.ReadStructure( machine);
                    if( vmsEnvelop == null)
                        continue;
                }

                envelop.VMCollection.Add( vmsEnvelop);
            }

            SetLowerStructuresCommon( model, envelop);

            return envelop;
        }
        #endregion

        protected sealed override void ScanCreateLowerStructures( VMManagerStructure create)
        {
            // A new structure gets a fresh manager id, which is passed down to the lower
            // structures during the scan.
            create.NoteManagerId( Guid.NewGuid());

            Cmdb.Builder.Datacenter.ScanCreateStructures( create.DatacenterCollection);

            if( Cmdb.Builder.IsOnlyVMServer)
                return;

            ScanCreateLowerStructuresCommon( create);
        }

        protected sealed override void ScanUpdateLowerStructures( VMManagerStructure target, VMManagerStructure update)
        {
            // An update keeps the existing manager's ElementId, so that lower structures in the
            // update map to the stored manager.
            update.NoteManagerId( target.ElementId);

            Cmdb.Builder.Datacenter.ScanUpdateStructures( target.DatacenterCollection, update.DatacenterCollection, target.Model);

            if( Cmdb.Builder.IsOnlyVMServer)
                return;

            ScanUpdateLowerStructuresCommon( target, update);
        }

        #region Createメソッド拡張処理
        protected sealed override void CreateLowerStructures( VMManagerStructure create, Manager upper)
        {
            // The delegate notes the manager's own ElementId on the structure once the manager
            // model has been requested, before the datacenters are created under it.
            Cmdb.Request( Guid.Empty, create.Model,
                delegate()
                {
                    create.NoteManagerId( create.ElementId);
                    return false;
                });

            Cmdb.Builder.Datacenter.CreateStructures( create.DatacenterCollection, create.Model);

            if( Cmdb.Builder.IsOnlyVMServer)
                return;

            CreateLowerStructuresCommon( create);
        }
        #endregion

        #region Deleteメソッド拡張処理
        protected sealed override void DeleteLowerStructures( VMManagerStructure target)
        {
            Cmdb.Builder.Datacenter.DeleteStructures( target.DatacenterCollection, null);
            Cmdb.Builder.VM.DeleteStructures( target.VMCollection, null);

            DeleteLowerStructuresCommon( target);
        }
        #endregion

        #region Updateメソッド拡張処理
        protected sealed override void UpdateLowerStructures( VMManagerStructure target, VMManagerStructure update, Manager upper)
        {
            Cmdb.Builder.Datacenter.UpdateStructures( target.DatacenterCollection, update.DatacenterCollection, target.Model, true);

            if( Cmdb.Builder.IsOnlyVMServer)
                return;

            // VMs in the stored structure that are absent from the update's server trees are
            // disconnected and sent to the recycle bin. For example, stored VMs A and B against
            // updated A leave B in the bin.
            Dictionary<Guid, VMStructure> newVMs = GetVMStructures( update);

            foreach( VMStructure delVM in target.VMCollection)
                if( !newVMs.ContainsKey( delVM.ElementId))
                    Cmdb.Builder.VM.DisconnectVMAndSendToRecycleBin( delVM, target.Model);

            UpdateLowerStructuresCommon( target, update);
        }
        #endregion

        protected sealed override bool CheckDeleteTargetInUse( VMManagerStructure target)
        {
            // The |= operator evaluates every check, so each datacenter and VM is always asked,
            // even after one reports in use.
            bool inUse = base.CheckDeleteTargetInUse( target);

            foreach( DatacenterStructure ds in target.DatacenterCollection)
                inUse |= Cmdb.Builder.Datacenter.IsDeleteTargetInUse( ds);
            foreach( VMStructure vm in target.VMCollection)
                inUse |= Cmdb.Builder.VM.IsDeleteTargetInUse( vm);

            return inUse;
        }

        /// <summary>
        /// VMs are gathered from every VM server manager in every datacenter, and servers without a
        /// manager are skipped. When two entries share an ElementId, the later one overwrites the
        /// earlier.
        /// </summary>
        private Dictionary<Guid, VMStructure> GetVMStructures( VMManagerStructure vmm)
        {
            Dictionary<Guid, VMStructure> ret = new Dictionary<Guid,VMStructure>();

            foreach( DatacenterStructure dcs in vmm.DatacenterCollection)
                foreach( VMServerMachineStructure vmsm in dcs.VMServerMachineCollection)
                {
                    if( vmsm.VMServerManager == null)
                        continue;

                    foreach( VMStructure vms in vmsm.VMServerManager.VMCollection)
                        ret[ vms.ElementId] = vms;
                }

            return ret;
        }
    }
}
