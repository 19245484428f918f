/*
 * Synchronizes machine records and their hardware parts, installed operating system and machine
 * configurations with the configuration store, as a shared base for VM-related machine builders.
 * UpdateEntity merges scanned values into the stored Machine field by field. Each field has its
 * own rule for whether the scanned value may overwrite, extend or only fill it. The Scan* methods
 * prepare incoming structures before the Parts, Software and MachineConfiguration builders take
 * them: HBA numbering, removal of empty NICs and choice of a primary NIC. The IsSame* methods
 * match machines by UUID first and then by MAC address. A per-instance cache holds the MAC
 * addresses of stored machines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    internal abstract class MachineBuilderBase<TStructure, TUpperModel> :
        StructureBuilderBase<Machine, TStructure, TUpperModel>
        where TStructure : MachineStructureBase
        where TUpperModel : ModelBase, new()
    {
        /// <summary>
        /// Product type mask exposed to derived builders.
        /// </summary>
        protected const MachineType vmProductTypes = MachineType.VirtualSecondaryMask;
        /// <summary>
        /// Sub-type bits that a VM scan sets exactly, so they can be cleared as well as set, unlike
        /// the other sub-type bits, which are only ever added.
        /// </summary>
        protected const MachineSubType vmUpdatableSubTypes = MachineSubType.FaultTolerant;
        /// <summary>
        /// ManagedSubStatus bit mirrored from every update, so a scan can clear it as well as set
        /// it.
        /// </summary>
        protected const ManagedSubStatus vmUpdatableManagedSubStatus = ManagedSubStatus.RestrainedVmPowerOn;
        /// <summary>
        /// Maintenance owner whose maintenance state UpdateEntity copies from the update, replacing
        /// the stored state for that owner only.
        /// </summary>
        protected const MaintenanceOwner vmUpdatableMaintenanceOwner = MaintenanceOwner.VM;
        /// <summary>
        /// The two sub-status bits that CorrectManagedSubStatus rewrites so they agree with
        /// ManagedStatus.
        /// </summary>
        private const ManagedSubStatus maskManagedStatus = ManagedSubStatus.Unmanaged | ManagedSubStatus.Managed;

        protected sealed override void CreateEntity(Machine model)
        {
            Cmdb.Dao.Machine.Create(model);
        }

        protected sealed override void DeleteEntity(Machine model)
        {
            Cmdb.Dao.Machine.Delete(model);
        }

        /// <summary>
        /// Machine を更新するメソッド。
        /// </summary>
        /// <param name="target"> 更新対象のインスタンス。</param>
        /// <param name="update"> 新しいプロパティを持つインスタンス。</param>
        /// <returns> true = 更新箇所有り, false = 更新箇所無し。</returns>
        protected override bool UpdateEntity(Machine target, Machine update)
        {
            // Merges against a fresh read from the store rather than against target, so changes
            // made since target was read are kept; a machine that no longer exists is reported as
            // not updated.
            Machine old = Cmdb.Dao.Machine.Read(target.Identifier);
            if (old == null)
            {
                return false;
            }

            bool update_flg = false;
            // The result of RefreshExtendedParameters sets the starting flag; the later steps only
            // ever raise it to true.
            if (IsSameExtendedParameters(old, target))
            {
                update_flg = RefreshExtendedParameters(old, update);
            }
            // The pattern used for most fields: write only if the stored value still equals the
            // one in target (unchanged since it was read), the scanned value is not empty, and it
            // actually differs. An empty scan value never erases stored data.
            if (old.Name == target.Name &&
                !IsEmpty(update.Name) &&
                old.Name != update.Name)
            {
                old.Name = update.Name;
                update_flg = true;
            }
            if (old.Location == target.Location &&
                !IsEmpty(update.Location) &&
                old.Location != update.Location)
            {
                old.Location = update.Location;
                update_flg = true;
            }
            if (old.Path == target.Path &&
                !IsEmpty(update.Path) &&
                old.Path != update.Path)
            {
                old.Path = update.Path;
                update_flg = true;
            }
            // ProductName is also left alone when ProtectFlag is set, and it is replaced only for
            // VMs or when no product name is stored yet.
            if (old.ProductName == target.ProductName &&
                !IsEmpty(update.ProductName) &&
                old.ProductName != update.ProductName &&
                !old.ProtectFlag)
            {
                if (IsVM(old) || IsEmpty(old.ProductName))
                {
                    old.ProductName = update.ProductName;
                    update_flg = true;
                }
            }
            if (old.PowerStatus == target.PowerStatus &&
                old.PowerStatus != update.PowerStatus)
            {
                // An update to Off is accepted only from On. Example: stored On, scanned Off →
                // written; stored Unknown, scanned Off → skipped; any update to a status other
                // than Off is written.
                if ((old.PowerStatus == PowerStatus.On) ||
                    (update.PowerStatus != PowerStatus.Off))
                {
                    old.PowerStatus = update.PowerStatus;
                    update_flg = true;
                }
            }
            if (old.OperatingSystemStatus == target.OperatingSystemStatus &&
                old.OperatingSystemStatus != update.OperatingSystemStatus)
            {
                // A scanned None overwrites only an Error status. Any other new status is always
                // written.
                if (old.OperatingSystemStatus == OperatingSystemStatus.Error ||
                    update.OperatingSystemStatus != OperatingSystemStatus.None)
                {
                    old.OperatingSystemStatus = update.OperatingSystemStatus;
                    update_flg = true;
                }
            }
            // ManagedStatus can only be promoted to Managed here; a scan never demotes it.
            if (old.ManagedStatus == target.ManagedStatus &&
                old.ManagedStatus != ManagedStatus.Managed &&
                update.ManagedStatus == ManagedStatus.Managed)
            {
                old.ManagedStatus = ManagedStatus.Managed;
                update_flg = true;
            }
            // Both UUIDs are fill-once: a stored non-empty UUID is never replaced by a different
            // scanned one.
            if (old.Uuid == Guid.Empty &&
                update.Uuid != Guid.Empty)
            {
                old.Uuid = update.Uuid;
                update_flg = true;
            }
            if (old.ExtendedUuid == Guid.Empty &&
                update.ExtendedUuid != Guid.Empty)
            {
                old.ExtendedUuid = update.ExtendedUuid;
                update_flg = true;
            }
            // Type bits are merged, never removed. The block also runs to clear the SubstinceHint
            // bit or to set SubstanceFlag when either is out of place. Example: stored Type
            // A|SubstinceHint, update A → result A, flag set true.
            if (((old.Type & update.Type) != update.Type) ||
                ((old.Type & MachineType.SubstinceHint) == MachineType.SubstinceHint) ||
                (!old.SubstanceFlag))
            {
                old.Type |= update.Type;
                old.Type &= ~MachineType.SubstinceHint;
                old.SubstanceFlag = true;
                update_flg = true;
            }
            // Sub-type bits from the update are added; existing bits stay.
            if ((old.MachineSubType & update.MachineSubType) != update.MachineSubType)
            {
                old.MachineSubType |= update.MachineSubType;
                update_flg = true;
            }
            // For a VM update the FaultTolerant bit is then copied exactly. Example: stored has
            // it, VM update lacks it → bit cleared; this can undo a bit the previous step just
            // added only if the update lacked it, which it cannot, so the two steps don't
            // conflict.
            if (IsVM(update) && ((old.MachineSubType & vmUpdatableSubTypes) != (update.MachineSubType & vmUpdatableSubTypes)))
            {
                old.MachineSubType = (old.MachineSubType & ~vmUpdatableSubTypes) | (update.MachineSubType & vmUpdatableSubTypes);
                update_flg = true;
            }
            // Capacity is filled only when nothing positive is stored.
            if ((old.Capacity <= 0) &&
                (update.Capacity > 0))
            {
                old.Capacity = update.Capacity;
                update_flg = true;
            }

            // A machine that is being updated has been seen again, so any Lost or DeletePending
            // marking from an earlier scan is withdrawn.
            if (IsLostOrDeletePending(old.ManagedSubStatus))
            {
                Logger.Cmdb.Trace(Resource.Cmdb_RecoverFromLostOrDeletePending1, old);
                // 消滅及び削除中の解除
                old.ManagedSubStatus &= ~ManagedSubStatus.Lost;
                old.ManagedSubStatus &= ~ManagedSubStatus.DeletePending;
                update_flg = true;
            }

            if ((old.ManagedSubStatus & vmUpdatableManagedSubStatus) != 
                (update.ManagedSubStatus & vmUpdatableManagedSubStatus))
            {
                old.ManagedSubStatus &= ~vmUpdatableManagedSubStatus;
                old.ManagedSubStatus |= (update.ManagedSubStatus & vmUpdatableManagedSubStatus);
                update_flg = true;
            }

            // UnSetMaintenance then SetMaintenance replaces only the VM owner's share of
            // MaintenanceOwner and leaves the other owners as they are.
            if ((old.MaintenanceOwner & vmUpdatableMaintenanceOwner) !=
                (update.MaintenanceOwner & vmUpdatableMaintenanceOwner))
            {
                old.UnSetMaintenance(vmUpdatableMaintenanceOwner);
                old.SetMaintenance((update.MaintenanceOwner & vmUpdatableMaintenanceOwner));
                update_flg = true;
            }

			// Runs after ManagedStatus may have been promoted above, so the sub-status bits follow
			// the final ManagedStatus.
			if (CorrectManagedSubStatus(old))
			{
				update_flg = true;
			}

            if (CleanupGarbageData(old))
            {
                update_flg = true;
            }

            // A single store write covers all changed fields. Nothing is written when no rule
            // fired.
            if (update_flg)
            {
                Cmdb.Dao.Machine.Update(old);
            }

            return update_flg;
        }

        /// <summary>
        /// Hook for derived builders to clear stale data on the stored machine before it is saved;
        /// returning true forces the save. The base does nothing.
        /// </summary>
        protected virtual bool CleanupGarbageData(Machine machine)
        {
            return false;
        }

		/// <summary>
		/// Managedステータスを補正する。
		/// </summary>
		/// <param name="model">Machine</param>
		/// <returns>true：補正あり</returns>
		private bool CorrectManagedSubStatus(Machine model)
		{
			// Keeps exactly one of the Managed/Unmanaged sub-status bits, the one matching
			// ManagedStatus. Example: ManagedStatus Managed with sub-status Unmanaged|Managed →
			// tmp is both bits, both are cleared, Managed is set, returns true. Any other
			// ManagedStatus leaves the bits untouched.
			if (model.ManagedStatus == ManagedStatus.Managed)
			{
				ManagedSubStatus tmp = maskManagedStatus & model.ManagedSubStatus;
				if (tmp == ManagedSubStatus.Managed)
				{
					return false;
				}
				model.ManagedSubStatus &= ~tmp;
				model.ManagedSubStatus |= ManagedSubStatus.Managed;
				return true;
			}
			if (model.ManagedStatus == ManagedStatus.Unmanaged)
			{
				ManagedSubStatus tmp = maskManagedStatus & model.ManagedSubStatus;
				if (tmp == ManagedSubStatus.Unmanaged)
				{
					return false;
				}
				model.ManagedSubStatus &= ~tmp;
				model.ManagedSubStatus |= ManagedSubStatus.Unmanaged;
				return true;
			}
			return false;
		}

        protected sealed override bool ExistsEntity(Machine model)
        {
            // Existence is checked by identifier against the store, not against anything held in
            // memory.
            return (Cmdb.Dao.Machine.Read(model.Identifier) != null);
        }

        protected void SetLowerStructuresCommon(Machine model, TStructure structure)
        {
            // Only the first OwnHardware parts group is used; the break at the end of the body
            // stops after one.
            foreach (PartsGroup partsGroup in Cmdb.Dao.PartsGroup.Enumerate(model, PartsGroupType.OwnHardware))
            {
                structure.PartsGroup = new PartsGroupStructure(partsGroup);

                foreach (Parts parts in Cmdb.Dao.Parts.Enumerate(partsGroup))
                {
                    // Every FC port's HBA number is recorded on the group, even for ports that get
                    // no structure because IsTargetHba rejects them. Later numbering in
                    // SetHbaLocation therefore avoids their numbers too.
                    if (parts.Type == PartsType.FCPort)
                    {
                        structure.PartsGroup.AddHbaNumber(parts);
                        if (!Cmdb.Builder.Parts.IsTargetHba(parts))
                        {
                            continue;
                        }
                    }
                    PartsStructure child = Cmdb.Builder.Parts.ReadStructure(parts);
                    if (child != null)
                    {
                        structure.PartsGroup.PartsCollection.Add(child);
                    }
                }

                break;
            }
            // Only the first installed software of type OperatingSystem becomes the structure's
            // InstalledSoftware.
            foreach (InstalledSoftware software in Cmdb.Dao.InstalledSoftware.Enumerate(model))
            {
                if (software.Type == SoftwareType.OperatingSystem)
                {
                    structure.InstalledSoftware = Cmdb.Builder.Software.ReadStructure(software);
                    break;
                }
            }
            foreach (MachineConfiguration mconf in Cmdb.Dao.MachineConfiguration.Enumerate(model))
            {
                MachineConfigurationStructure mconfStructure = Cmdb.Builder.MachineConfiguration.ReadStructure(mconf);
                if (mconfStructure != null)
                {
                    structure.MachineConfigurationCollection.Add(mconfStructure);
                }
            }
        }

        /// <summary>
        /// Prepares a newly scanned structure before the child builders scan it. The machine and
        /// its parts group are marked as substantive. HBAs get fresh numbers from 0, MAC parts
        /// without an address are dropped, and on a VM server only one NIC keeps its location. The
        /// preparation has to come first because the child builders see the collections as left
        /// here.
        /// </summary>
        protected void ScanCreateLowerStructuresCommon(TStructure create, bool isVMServer)
        {
            create.Model.SubstanceFlag = true;
			CorrectManagedSubStatus(create.Model);

            if (create.PartsGroup != null)
            {
                create.PartsGroup.Model.SubstanceFlag = true;
                SetHbaLocation(create.PartsGroup.PartsCollection);
                RemoveEmptyNic(create.PartsGroup.PartsCollection);
                if (isVMServer)
                {
                    SetNicLocationOnlyPrimary(create.PartsGroup.PartsCollection);
                }
                Cmdb.Builder.Parts.ScanCreateStructures(create.PartsGroup.PartsCollection);
            }
            Cmdb.Builder.Software.ScanCreateStructure(create.InstalledSoftware);
            Cmdb.Builder.MachineConfiguration.ScanCreateStructures(create.MachineConfigurationCollection);
        }

        /// <summary>
        /// For an update, a missing stored parts group is created and connected in the store at
        /// once. Its structure is then built from the update's model so that HBA numbering and the
        /// child scans have a target group to work against.
        /// </summary>
        protected void ScanUpdateLowerStructuresCommon(TStructure target, TStructure update, bool isVMServer)
        {
            if (update.PartsGroup != null)
            {
                if (target.PartsGroup == null)
                {
                    CreatePartsGroup(update.PartsGroup.Model, target.Model);
                    target.PartsGroup = new PartsGroupStructure(update.PartsGroup.Model);
                }

                // HBAs whose address already has a number in the target group keep it; new ones
                // are numbered after the group's highest number.
                SetHbaLocation(update.PartsGroup.PartsCollection, target.PartsGroup);
                RemoveEmptyNic(update.PartsGroup.PartsCollection);

                if (isVMServer)
                {
                    ICollection<PartsStructure> targetNic;
                    ICollection<PartsStructure> targetNotNic;
                    // On a VM server, NICs and the other parts are reconciled separately. The
                    // classified lists are new List instances, so the child builders work on these
                    // lists, not on PartsCollection itself.
                    ClassifyPartsAsNicOrOther(target.PartsGroup.PartsCollection, out targetNic, out targetNotNic);

                    ICollection<PartsStructure> updateNic;
                    ICollection<PartsStructure> updateNotNic;
                    ClassifyPartsAsNicOrOther(update.PartsGroup.PartsCollection, out updateNic, out updateNotNic);

                    // The primary NIC is taken from the stored side, so the same address stays
                    // primary across scans when it is still present.
                    SetNicLocationOnlyPrimary(GetPrimaryNicAddress(targetNic), updateNic);

                    Cmdb.Builder.Parts.ScanUpdateStructuresWithoutDisconnect(targetNic, updateNic, target.PartsGroup.Model);
                    Cmdb.Builder.Parts.ScanUpdateStructures(targetNotNic, updateNotNic, target.PartsGroup.Model);
                }
                else
                {
                    Cmdb.Builder.Parts.ScanUpdateStructures(target.PartsGroup.PartsCollection, update.PartsGroup.PartsCollection, target.PartsGroup.Model);
                }
            }
            Cmdb.Builder.Software.ScanUpdateStructures(target.InstalledSoftware, update.InstalledSoftware, target.Model);
            Cmdb.Builder.MachineConfiguration.ScanUpdateStructures(target.MachineConfigurationCollection, update.MachineConfigurationCollection, target.Model);
        }

        /// <summary>
        /// Scanned structures are matched against existing ones. One with no match is recorded as
        /// having appeared under upper and is scan-created. A matched target first has its pending
        /// request cancelled and is taken out of the recycle bin, then it is scan-updated. That
        /// order keeps a deletion queued for it by an earlier pass from running.
        /// </summary>
        public void ScanUpdateStructuresWithUndo(ICollection<TStructure> targetCollection, ICollection<TStructure> updateCollection, TUpperModel upper)
        {
            foreach (TStructure updateStructure in updateCollection)
            {
                TStructure targetStructure = SearchSameForUpdate(updateStructure, targetCollection);
                if (targetStructure == null)
                {
                    updateStructure.AppearedPlaces.Add(upper.ElementId);
                    ScanCreateStructure(updateStructure);
                }
                else
                {
                    Cmdb.CancelRequest(targetStructure.ElementId);
                    Cmdb.RecycleBin.Remove(targetStructure);
                    ScanUpdateStructure(targetStructure, updateStructure);
                }
            }
        }

        protected void CreateLowerStructuresCommon(TStructure create)
        {
            if (create.PartsGroup != null)
            {
                    // Parts group creation is queued through Cmdb.Request. The delegate creates
                    // the group and connects it to the machine when the request runs. The parts
                    // themselves are handed to the Parts builder under the same group model.
                    Cmdb.Request(System.Guid.Empty, create.PartsGroup.Model, delegate
                    {
                        return CreatePartsGroup(create.PartsGroup.Model, create.Model);
                    }
                    );
                    Cmdb.Builder.Parts.CreateStructures(create.PartsGroup.PartsCollection, create.PartsGroup.Model);
            }
            Cmdb.Builder.Software.CreateStructure(create.InstalledSoftware, create.Model);
            Cmdb.Builder.MachineConfiguration.CreateStructures(create.MachineConfigurationCollection, create.Model);
        }

        protected void DeleteLowerStructuresCommon(TStructure target)
        {
            if (target.PartsGroup != null)
            {
                // Child structures are deleted with a null upper model.
                Cmdb.Builder.Parts.DeleteStructures(target.PartsGroup.PartsCollection, null);
            }
            Cmdb.Builder.Software.DeleteStructure(target.InstalledSoftware, null);
            Cmdb.Builder.MachineConfiguration.DeleteStructures(target.MachineConfigurationCollection, null);
        }

        protected void UpdateLowerStructuresCommon(TStructure target, TStructure update)
        {
            if (target.PartsGroup != null &&
                update.PartsGroup != null)
            {
                    // Parts-group CPU counts are merged through Cmdb.Commit with UpdatePartsGroup;
                    // only when both sides have a parts group.
                    Cmdb.Commit(target.PartsGroup.Model, target.PartsGroup.ElementId, delegate
                    {
                        return UpdatePartsGroup(target.PartsGroup.Model, update.PartsGroup.Model);
                    }
                    );
                    Cmdb.Builder.Parts.UpdateStructures(target.PartsGroup.PartsCollection, update.PartsGroup.PartsCollection, target.PartsGroup.Model, true);
            }
            Cmdb.Builder.Software.UpdateStructures(target.InstalledSoftware, update.InstalledSoftware, target.Model, true);
            Cmdb.Builder.MachineConfiguration.UpdateStructures(target.MachineConfigurationCollection, update.MachineConfigurationCollection, target.Model, true);
        }

        /// <summary>
        /// Creates the group and then connects it to the machine. Always returns true, so the
        /// request counts it as done.
        /// </summary>
        private bool CreatePartsGroup(PartsGroup partsGroup, Machine machine)
        {
            Cmdb.Dao.PartsGroup.Create(partsGroup);
            Logger.Cmdb.Trace(Resource.Cmdb_Created, partsGroup);

            Cmdb.Dao.Connect(partsGroup, machine);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, partsGroup, machine);

            return true;
        }

        private bool UpdatePartsGroup(PartsGroup target, PartsGroup update)
        {
            // Uses the same rule as UpdateEntity: each CPU count is overwritten only if the stored
            // value still equals target's and the scanned value is positive and different. A
            // scanned 0 never clears a stored count.
            PartsGroup old = Cmdb.Dao.PartsGroup.Read(target.Identifier);
            if (old == null)
            {
                return false;
            }

            bool update_flg = false;

            if (old.CpuSockets == target.CpuSockets &&
                update.CpuSockets > 0 &&
                old.CpuSockets != update.CpuSockets)
            {
                old.CpuSockets = update.CpuSockets;
                update_flg = true;
            }
            if (old.CpuThreads == target.CpuThreads &&
                update.CpuThreads > 0 &&
                old.CpuThreads != update.CpuThreads)
            {
                old.CpuThreads = update.CpuThreads;
                update_flg = true;
            }
            if (old.CpuCores == target.CpuCores &&
                update.CpuCores > 0 &&
                old.CpuCores != update.CpuCores)
            {
                old.CpuCores = update.CpuCores;
                update_flg = true;
            }
            if (old.LogicalCpus == target.LogicalCpus &&
                update.LogicalCpus > 0 &&
                old.LogicalCpus != update.LogicalCpus)
            {
                old.LogicalCpus = update.LogicalCpus;
                update_flg = true;
            }

            if (!update_flg)
            {
                Logger.Cmdb.Trace(Resource.Cmdb_SkipUpdate, target);
                return false;
            }

            Cmdb.Dao.PartsGroup.Update(old);
            Logger.Cmdb.Trace(Resource.Cmdb_Updated, target);

            return true;
        }

        /// <summary>
        /// Releases what blocks deletion of a machine. FC-port parts are deleted outright. Every
        /// other part is left to the Parts builder's own cleanup, and every machine configuration
        /// is deleted with the machine as its upper model.
        /// </summary>
        public override void CleanupNotDeletable(TStructure target)
        {
            if (target.PartsGroup == null)
            {
                return;
            }
            foreach (PartsStructure structure1 in target.PartsGroup.PartsCollection)
            {
                if (structure1.Model.Type == PartsType.FCPort)
                {   // HBA は常に削除可
                    Cmdb.Builder.Parts.DeleteStructure(structure1, null);
                    continue;
                }
                Cmdb.Builder.Parts.CleanupNotDeletable(structure1);
            }
            foreach (MachineConfigurationStructure structure2 in target.MachineConfigurationCollection)
            {
                Cmdb.Builder.MachineConfiguration.DeleteStructure(structure2, target.Model);
            }
        }

        protected sealed override bool IsDeletable(Machine target)
        {
            // A machine that belongs to a Physical or Datacenter physical group, or that has any
            // manager, is kept. Either condition alone blocks deletion.
            foreach (PhysicalGroup physicalGrp in Cmdb.Dao.PhysicalGroup.Enumerate(target))
            {
                if (physicalGrp.Type == PhysicalGroupType.Physical ||
                    physicalGrp.Type == PhysicalGroupType.Datacenter)
                {
                    return false;
                }
            }
            return !HasElements(Cmdb.Dao.Manager.Enumerate(target));
        }

        protected override bool CheckDeleteTargetInUse(TStructure target)
        {
            // A running machine counts as in use.
            return target.Model.RunningStatus == RunningStatus.Running;
        }

        protected sealed override void MarkStatus(Machine model, ManagedSubStatus status)
        {
            // Writes only if some bit of status is missing. Example: stored Lost, status Lost → no
            // write; status Lost|DeletePending → both bits set and saved.
            if ((model.ManagedSubStatus & status) == status)
            {
                return;
            }
            model.ManagedSubStatus |= status;
            Cmdb.Dao.Machine.Update(model);
            Logger.Cmdb.Trace(Resource.Cmdb_Marked, model, status);
        }

        protected bool IsRelatedToDatacenter(Machine machine)
        {
            foreach (PhysicalGroup subgroup in Cmdb.Dao.PhysicalGroup.Enumerate(machine))
            {
                if (subgroup.Type == PhysicalGroupType.Datacenter)
                {
                    return true;
                }
            }
            return false;
        }

        protected bool IsRelatedToVMManager(Machine machine)
        {
            foreach (Manager manager in Cmdb.Dao.Manager.Enumerate(machine))
            {
                if (Cmdb.IsVMManager(manager))
                {
                    return true;
                }
            }
            return false;
        }

        protected override IEnumerable<Machine> EnumerateExisting()
        {
            return Cmdb.Dao.Machine.Enumerate();
        }

        public sealed override bool IsSameForCreate(Machine m, TStructure s)
        {
            // Matching order: both UUIDs present decides alone, even for machines the VM check
            // would reject. Then a VM paired with a VM server or partition never matches. Then
            // both extended UUIDs present decide. Last, any shared non-empty MAC address matches,
            // compared case-insensitively through ToUpper.
            if (m == null)
            {
                throw new ArgumentNullException("m");
            }
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            // UUID adopted
            if ((m.Uuid != Guid.Empty) &&
                (s.Model.Uuid != Guid.Empty))
            {
                return Utility.EqualsUuid(m.Uuid, s.Model.Uuid);
            }

            if ((IsVM(m) && CannotBeVM(s.Model)) ||
                (IsVM(s.Model) && CannotBeVM(m)))
            {
                return false;
            }

            if ((m.ExtendedUuid != Guid.Empty) &&
                (s.Model.ExtendedUuid != Guid.Empty))
            {
                return m.ExtendedUuid == s.Model.ExtendedUuid;
            }

            // UUID not adopted

            if (s.PartsGroup == null)
            {
                return false;
            }

            // パーツ構造が存在する場合の処理

            List<string> macs = null;
            // MAC lists of stored machines are cached by ElementId. The 10000 check runs before
            // insertion, so the cache stops growing at 10000 entries and later machines are read
            // from the store on every call.
            if (machineToMacAddress.ContainsKey(m.ElementId))
            {
                macs = machineToMacAddress[m.ElementId];
            }
            else
            {
                macs = new List<string>(Cmdb.Dao.Machine.EnumerateMacAddress(m));
                if (machineToMacAddress.Count < 10000)
                {
                    machineToMacAddress[m.ElementId] = macs;
                }
            }
            foreach (string targetMac in macs)
            {
                if (!IsEmpty(targetMac))
                {
                    foreach (PartsStructure ps in s.PartsGroup.PartsCollection)
                    {
                        if ((ps.Model.Type == PartsType.MacAddress) &&
                            (!IsEmpty(targetMac)) &&
                            (!IsEmpty(ps.Model.Address)) &&
                            (targetMac.ToUpper() == ps.Model.Address.ToUpper()))
                        {
                            // A matched machine's entry is dropped from the cache, so it is read
                            // again from the store on its next comparison.
                            machineToMacAddress.Remove(m.ElementId);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public sealed override bool IsSameForCreate(TStructure s1, TStructure s2)
        {
            if (s1 == null)
            {
                throw new ArgumentNullException("s1");
            }
            if (s2 == null)
            {
                throw new ArgumentNullException("s2");
            }

            // Creation and update matching share IsSame; only the null checks differ in the
            // parameter names they report.
            return IsSame(s1, s2);
        }

        public sealed override bool IsSameForUpdate(TStructure s1, TStructure s2)
        {
            if (s1 == null)
            {
                throw new ArgumentNullException("s1");
            }
            if (s2 == null)
            {
                throw new ArgumentNullException("s2");
            }

            return IsSame(s1, s2);
        }

        /// <summary>
        /// Same order of rules as the Machine-to-structure overload, but MACs come from both
        /// structures' parts collections instead of the store, and nothing is cached. A structure
        /// without a parts group can only match through a UUID.
        /// </summary>
        private bool IsSame(TStructure s1, TStructure s2)
        {
            if ((s1.Model.Uuid != Guid.Empty) &&
                (s2.Model.Uuid != Guid.Empty))
            {
                return Utility.EqualsUuid(s1.Model.Uuid, s2.Model.Uuid);
            }

            if ((IsVM(s1.Model) && CannotBeVM(s2.Model)) ||
                (IsVM(s2.Model) && CannotBeVM(s1.Model)))
            {
                return false;
            }

            if ((s1.Model.ExtendedUuid != Guid.Empty) &&
                (s2.Model.ExtendedUuid != Guid.Empty))
            {
                return s1.Model.ExtendedUuid == s2.Model.ExtendedUuid;
            }

            if ((s1.PartsGroup == null) ||
                (s2.PartsGroup == null))
            {
                return false;
            }

            // パーツ構造が存在する場合の処理

            foreach (PartsStructure parts1 in s1.PartsGroup.PartsCollection)
            {
                if (parts1.Model.Type == PartsType.MacAddress)
                {
                    foreach (PartsStructure parts2 in s2.PartsGroup.PartsCollection)
                    {
                        if ((parts2.Model.Type == PartsType.MacAddress) &&
                            (!IsEmpty(parts1.Model.Address)) &&
                            (!IsEmpty(parts2.Model.Address)) &&
                            (parts1.Model.Address.ToUpper() == parts2.Model.Address.ToUpper()))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private bool CannotBeVM(Machine machine)
        {
            // VM servers and partitions can never be the same machine as a VM.
            return (IsVMServer(machine) || IsPartition(machine));
        }

        private void SetHbaLocation(ICollection<PartsStructure> partsCollection)
        {
            SetHbaLocation(partsCollection, null);
        }

        /// <summary>
        /// Every FC port's location is cleared first, so a port with an empty address ends with a
        /// null location. With a target group, an address the group already knows keeps its old
        /// number. The remaining ports are numbered together afterwards.
        /// </summary>
        private void SetHbaLocation(ICollection<PartsStructure> partsCollection, PartsGroupStructure targetPartsGroup)
        {
            List<Parts> target = new List<Parts>();

            foreach (PartsStructure child in partsCollection)
            {
                if (child.Model.Type == PartsType.FCPort)
                {
                    child.Model.Location = null;

                    if (!IsEmpty(child.Model.Address))
                    {
                        if (targetPartsGroup != null)
                        {
                            int hbano = targetPartsGroup.GetHbaNumber(child.Model.Address);
                            if (hbano >= 0)
                            {
                                // 同じアドレスのパーツが存在するのでそれに従う
                                child.Model.Location = hbano.ToString();
                                continue;
                            }
                        }
                        target.Add(child.Model);
                    }
                }
            }
            if (target.Count <= 0)
            {
                return;
            }
            SetHbaLocation(target, targetPartsGroup);
        }

        /// <summary>
        /// Highest HBA number handed out. Numbering stops at this value rather than growing past
        /// it.
        /// </summary>
        private const int maxHbaNumber = 9999;

        private void SetHbaLocation(List<Parts> hbas, PartsGroupStructure targetPartsGroup)
        {
			// Sorting by Name makes the numbering the same for the same set of HBAs, whatever
			// order the scan listed them in.
			if (hbas.Count > 1)
			{
				hbas.Sort(delegate(Parts p1, Parts p2)
				   {
					   return string.Compare(p1.Name, p2.Name);
				   }
				   );
			}
			if (targetPartsGroup == null)
			{
				SetHbaLocation(hbas);
				return;
			}
            // New numbers continue after the group's highest. Example: MaxHbaNumber 3 and two new
            // HBAs → 4 and 5; a negative MaxHbaNumber (none in use) starts at 0.
            int number2 = targetPartsGroup.MaxHbaNumber < 0 ? 0 : targetPartsGroup.MaxHbaNumber + 1;
            List<Parts> remains2 = null;
            foreach (Parts ss2 in hbas)
            {
                if (number2 > maxHbaNumber)
                {
                    if (remains2 == null)
                    {
                        remains2 = new List<Parts>();
                    }
                    remains2.Add(ss2);
                }
                else
                {
                    ss2.Location = number2.ToString();
                    number2++;
                }
            }
            if (remains2 == null)
            {
                return;
            }
            // HBAs that would pass 9999 get the lowest numbers not in use in the target group
            // instead, scanning up from 0. Once 9999 is reached, each remaining HBA is given 9999.
            number2 = 0;
            {
                // 構造上で未使用のHBA番を探し出す。FCPortから構造を作る処理の順序の都合で採番が遅れることがあるので。
                HashSet<int> numbersInUse = targetPartsGroup.GetHbaNumbersInUse();
                foreach (Parts x in remains2)
                {
                    while ((number2 < maxHbaNumber) && numbersInUse.Contains(number2))
                    {
                        number2++;
                    }
                    x.Location = number2.ToString();
                    if (number2 < maxHbaNumber)
                    {
                        number2++;
                    }
                }
            }
        }

        /// <summary>
        /// Numbers from 0 in list order. Example: three HBAs → 0, 1, 2; past the cap every later
        /// HBA shares 9999.
        /// </summary>
        private void SetHbaLocation(List<Parts> hbas)
        {
            int number = 0;
            foreach (Parts ss in hbas)
            {
                ss.Location = number.ToString();
                if (number < maxHbaNumber)
                {
                    number++;
                }
            }
        }

        private void RemoveEmptyNic(ICollection<PartsStructure> partsCollection)
        {
            // Entries to drop are collected first and removed afterwards, because removing from
            // the collection while enumerating it would end the enumeration with an exception.
            List<PartsStructure> remains = new List<PartsStructure>();
            foreach (PartsStructure child in partsCollection)
            {
                if (child.Model.Type == PartsType.MacAddress)
                {
                    if (IsEmpty(child.Model.Address))
                    {
                        remains.Add(child);
                    }
                }
            }
            foreach (PartsStructure x in remains)
            {
                partsCollection.Remove(x);
            }
        }

        /// <summary>
        /// Returns the address of the first MAC part that IsPrimary accepts, or null when none is
        /// primary.
        /// </summary>
        private string GetPrimaryNicAddress(ICollection<PartsStructure> partsCollection)
        {
            foreach (PartsStructure child in partsCollection)
            {
                if (child.Model.Type == PartsType.MacAddress &&
                    Cmdb.Builder.Parts.IsPrimary(child.Model))
                {
                    return child.Model.Address;
                }
            }
            return null;
        }

        private void SetNicLocationOnlyPrimary(ICollection<PartsStructure> partsCollection)
        {
            bool has_primary = false;
            // Only the first primary NIC keeps its location. Every other MAC part, including a
            // second primary one, has its location cleared.
            foreach (PartsStructure child in partsCollection)
            {
                if (child.Model.Type == PartsType.MacAddress)
                {
                    if (!has_primary && Cmdb.Builder.Parts.IsPrimary(child.Model))
                    {
                        has_primary = true;
                    }
                    else
                    {
                        child.Model.Location = null;
                    }
                }
            }
            if (has_primary)
            {
                // プライマリNICが存在する場合は何もしない
                return;
            }
            // With no primary NIC, the first MAC part is made primary. Its location was already
            // cleared above, so MakePrimary decides what it holds afterwards.
            foreach (PartsStructure child in partsCollection)
            {
                if (child.Model.Type == PartsType.MacAddress)
                {
                    Cmdb.Builder.Parts.MakePrimary(child.Model);
                    break;
                }
            }
        }

        private void SetNicLocationOnlyPrimary(string primaryAddress, ICollection<PartsStructure> partsCollection)
        {
            // Without a known primary address, the choice falls back to the primary flags in the
            // scanned collection.
            if (IsEmpty(primaryAddress))
            {
                SetNicLocationOnlyPrimary(partsCollection);
                return;
            }
            foreach (PartsStructure child in partsCollection)
            {
                if (child.Model.Type == PartsType.MacAddress)
                {
                    // The address comparison is exact and case-sensitive. Every MAC part with that
                    // address is made primary and all others lose their location; if none matches,
                    // no NIC is made primary.
                    if (child.Model.Address == primaryAddress)
                    {
                        Cmdb.Builder.Parts.MakePrimary(child.Model);
                    }
                    else
                    {
                        child.Model.Location = null;
                    }
                }
            }
        }

        private void ClassifyPartsAsNicOrOther(ICollection<PartsStructure> partsCollection,
            out ICollection<PartsStructure> nicCollection, out ICollection<PartsStructure> notNicCollection)
        {
            nicCollection = new List<PartsStructure>();
            notNicCollection = new List<PartsStructure>();
            foreach (PartsStructure child in partsCollection)
            {
                if (child.Model.Type == PartsType.MacAddress)
                {
                    nicCollection.Add(child);
                }
                else
                {
                    notNicCollection.Add(child);
                }
            }
        }

        /// <summary>
        /// Per-builder cache from a stored machine's ElementId to its MAC addresses, filled and
        /// trimmed only by IsSameForCreate.
        /// </summary>
        Dictionary<Guid, List<string>> machineToMacAddress = new Dictionary<Guid, List<string>>();
    }
}
