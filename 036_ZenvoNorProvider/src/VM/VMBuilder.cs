/*
 * Creates, updates, moves, deletes and cleans up virtual machine records in the repository reached
 * through Cmdb, and keeps each machine's links to its VM server, its VM manager and the scenarios
 * and scenario images that depend on it. The public Create, Update, Move and Delete methods
 * prepare the structure, for example by noting the VM manager ID, and then call the base class's
 * CreateWork, UpdateWork or DeleteWork. The overridden hooks of MachineBuilderBase hold the
 * VM-specific link rules. The destinationVMManager field is shared state: Create and the property
 * set it, and the create and update lower-structure hooks read it to queue a request that links
 * the machine to that manager. RecoverFromLostOrDeletePending merges a machine marked lost or
 * delete-pending into a freshly scanned machine with the same name, inside a single commit.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// Specializes the generic machine builder for VMStructure, with Manager as the upper element.
    /// A single instance carries destinationVMManager from one call to the next, so that value has
    /// to be set before a create or update run that relies on it.
    /// </summary>
    sealed class VMBuilder : MachineBuilderBase<VMStructure, Manager>
    {
        /// <summary>
        /// Sub-type flags that CleanupNotDeletable strips from a retained machine, so the record no
        /// longer counts as MMV, scenario master, RMMV or replica VM.
        /// </summary>
        private const MachineSubType vmSubTypes = MachineSubType.MMV | MachineSubType.Scenario | MachineSubType.RMMV | MachineSubType.ReplicaVM;

        /// <summary>
        /// Read by CreateLowerStructures and UpdateLowerStructures. While it is null, neither hook
        /// queues a manager-link request. It is not reset after a call, so a later Update on the
        /// same builder still sees the manager from the previous Create.
        /// </summary>
        private Manager destinationVMManager;
        
        public Manager DestinationVMManager
        {
            get { return destinationVMManager; }
            set { destinationVMManager = value; }
        }
        
        /// <summary>
        /// Returns the same partial-update flag that ConnectToUpper and DisconnectFromUpper check
        /// when they clear or record Cmdb.Missing entries.
        /// </summary>
        protected override bool DisableDelete
        {
            get { return Cmdb.Builder.IsPartialUpdate; }
        }
        
        #region Create

        /// <summary>
        /// Resolves the host machine of vmServer into the out parameter before any work starts. The
        /// VM manager is remembered in destinationVMManager so that CreateLowerStructures can queue
        /// the link to it. Its ID is also noted on the structure before CreateWork runs.
        /// </summary>
        public void Create(VMStructure create, Manager vmServer, Manager vmManager, out Machine vmServerMachine)
        {
            this.destinationVMManager = vmManager;
            
            vmServerMachine = Cmdb.GetVMServerMachine(vmServer);
            
            //VMManagerのIDを書き込む.
            create.NoteManagerId(vmManager.Identifier);
            
            CreateWork(create, vmServer);
        }
        
        #endregion
        
        #region Delete
        
        /// <summary>
        /// Removes every manager link of the machine first and then reads the structure. DeleteWork
        /// therefore runs with a null upper on a machine that no longer hangs under any manager.
        /// </summary>
        public void Delete(Machine vm, bool deleteInUse)
        {
            foreach (Manager manager in Cmdb.Dao.Manager.Enumerate(vm))
            {
                Cmdb.Dao.Disconnect(vm, manager);
            }
            DeleteWork(ReadStructure(vm), null, deleteInUse);
        }

        /// <summary>
        /// Unlike the overload above, this keeps the existing manager links and passes the given
        /// manager to DeleteWork as the upper element.
        /// </summary>
        public void Delete(Machine vm, Manager manager, bool deleteInUse)
        {
            DeleteWork(ReadStructure(vm), manager, deleteInUse);
        }
        
        #endregion

        #region Update

        /// <summary>
        /// The order is: reserve, resolve the destination host, re-read the stored machine, note
        /// the manager ID, run UpdateWork, then relink. If the stored machine is gone, the method
        /// returns after the reservation, and dstVmsMachine has already been set.
        /// </summary>
        public void Update(Machine vm, VMStructure update, Manager dstVms, bool reserveRequest, out Machine dstVmsMachine)
        {
            ReserveWork(vm, reserveRequest);
            
            //移動先のホストマシン.
            dstVmsMachine = dstVms != null ? Cmdb.GetVMServerMachine(dstVms) : null;

            //vmは配下の情報を持たないので再読み込み.
            Machine target = Cmdb.Dao.Machine.Read(vm.Identifier);
            // A machine that no longer exists is not updated and not relinked. The caller only
            // sees this through the unchanged data.
            if (target == null)
            {
                return;
            }
            VMStructure root = ReadStructure(target);
            Manager vmServer = Cmdb.GetVMServer(vm);
            
            // The manager ID is chosen in this order: the destination VM server, then the
            // machine's current VM server, then the machine itself. Example: with dstVms null and
            // the machine currently under server A, the ID comes from A.
            Guid managerId = dstVms != null ? Cmdb.GetManagerId(dstVms) : (vmServer != null ? Cmdb.GetManagerId(vmServer) : Cmdb.GetManagerId(vm));

            //VMManagerのIDを書き込む.
            update.NoteManagerId(managerId);
            
            // UpdateWork runs before the relink, so the stored structure is brought up to date
            // first. SwitchVMServer then does nothing when dstVms or its host machine is null.
            UpdateWork(root, update);
            
            SwitchVMServer(vm, dstVms, dstVmsMachine);
        }

        /// <summary>
        /// Only relinks the machine, its scenarios and, for RMMV machines, its scenario images. No
        /// structure comparison or update is done. If dstVms has no host machine, nothing changes.
        /// </summary>
        public void Move(Machine vm, Manager dstVms, out Machine dstVmsMachine)
        {
            //移動先のホストマシン.
            dstVmsMachine = Cmdb.GetVMServerMachine(dstVms);
            SwitchVMServer(vm, dstVms, dstVmsMachine);
        }
        
        /// <summary>
        /// Makes the machine hang under exactly one VM server and its VM manager. Links to managers
        /// that are neither a VM server nor a VM manager are left alone.
        /// </summary>
        private void SwitchVMServer(Machine vm, Manager vms, Machine vmsMachine)
        {
            if (vms == null || vmsMachine == null)
            {
                //途中で対象が欠落した. スキップ.
                return;
            }

            //移動先のVm Managerを取得する.
            Manager vmManager = Cmdb.GetVMManager(vmsMachine);
            if (vmManager == null)
            {
                //途中で対象が欠落した. スキップ.
                return;
            }

            //移動先は一時的に旧旧VM ServerのManagerと結びついている可能性がある.
            //スキャンした時には移動前だったので, 接続を調整する.
            //また, 複数のVM Managerに結びついている時がある.
            //なるべく一時的な齟齬を少なくして処理を完了させたいので, 
            //一旦ここで瓦解させておき, 内部の結合処理で最終的に再構成する.
            bool linkedWithVmServer = false;
            // Example: the machine is linked to server S1 and manager M1, and the target is S2,
            // managed by M2. The loop disconnects S1 and M1, and the code after it connects S2 and
            // M2. If M1 and M2 are the same, that link is kept as it is.
            bool linkedWithVmManager = false;
            foreach (Manager m in Cmdb.Dao.Manager.Enumerate(vm))
            {
                if (m.Identifier == vms.Identifier)
                {
                    linkedWithVmServer = true;
                    continue;
                }
                if (m.Identifier == vmManager.Identifier)
                {
                    linkedWithVmManager = true;
                    continue;
                }
                if (Cmdb.IsVMServer(m) || Cmdb.IsVMManager(m))
                {
                    Cmdb.Dao.Disconnect(vm, m);
                    Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, vm, m);
                }
            }
            // A connect happens only for a link the loop did not find, so running the method twice
            // adds no duplicate links.
            if (!linkedWithVmServer)
            {
                Cmdb.Dao.Connect(vm, vms);
                Logger.Cmdb.Trace(Resource.Cmdb_Connected, vm, vms);
            }
            if (!linkedWithVmManager)
            {
                Cmdb.Dao.Connect(vm, vmManager);
                Logger.Cmdb.Trace(Resource.Cmdb_Connected, vm, vmManager);
            }

            //仮想サーバ以下の構成要素はすでにVM Serverに従属している.
            MoveVMScenarios(vm, vms);
            // Only machines with the RMMV flag own scenario images. Their host name, location and
            // path are rewritten to follow the new server.
            if (IsMasterReplicaVM(vm))
            {
                UpdateScenarioImages(vm, vms);
            }
        }
        
        #endregion
        
        #region ModelStructureConversion
        
        /// <summary>
        /// Returns null for a null model. Otherwise it builds the common lower structures and adds
        /// the scenarios whose master is this machine, plus any scenario named by the machine's
        /// legacy "VMScenario" extended parameter.
        /// </summary>
        public override sealed VMStructure ReadStructure(Machine model)
        {
            if (model == null)
            {
                return null;
            }
            VMStructure root = new VMStructure(model);
            SetLowerStructuresCommon(model, root);
            foreach (Scenario vmScenario in EnumerateVMScenario(model))
            {
                root.VMScenarioCollection.Add(vmScenario);
            }
            return root;
        }
        
        #endregion

        #region UpperLower
        
        #region ConnectToUpper

        /// <summary>
        /// During a partial update, finding the VM clears its missing entry, which is keyed by
        /// ElementId, the same key DisconnectFromUpper writes. A new or restored machine gets a
        /// plain connect. An existing one is reconciled so that it drops any other VM server.
        /// </summary>
        protected override sealed void ConnectToUpper(VMStructure target, Manager upper)
        {
            if (Cmdb.Builder.IsPartialUpdate)
            {
                //一部分更新の場合、その仮想サーバが存在していれば、欠落のステータスを解消する.
                Cmdb.Missing.Remove(target.ElementId);
            }

            if (target.CreateFlag || Cmdb.RecycleBin.IsRestored(target))
            {
                //新規に接続する.
                Cmdb.Dao.Connect(target.Model, upper);
            }
            else
            {
                //既存接続の更新.
                ConnectToUpperWithDisconnect(target, upper);
            }
            
            // Scenarios follow their master machine to the same upper manager. MoveVMScenario also
            // removes their other manager links.
            if (target.VMScenarioCollection.Count > 0)
            {
                MoveVMScenarios(target.VMScenarioCollection, upper);
            }
        }

        /// <summary>
        /// Only links to other VM servers are removed here. VM manager links are handled separately
        /// by ConnectToVMManager. The upper manager is connected only when no link to it was found.
        /// </summary>
        private void ConnectToUpperWithDisconnect(VMStructure target, Manager upper)
        {
            bool linked = false;
            foreach (Manager manager in Cmdb.Dao.Manager.Enumerate(target.Model))
            {
                if (manager.Identifier == upper.Identifier)
                {
                    //持っていてよい.
                    linked = true;
                    continue;
                }

                //他のVM Serverと接続している場合は、接続解除.
                if (Cmdb.IsVMServer(manager))
                {
                    Cmdb.Dao.Disconnect(target.Model, manager);
                    Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, target.Model, manager);
                }
            }
            
            if (!linked)
            {
                //接続.
                Cmdb.Dao.Connect(target.Model, upper);
            }
        }
        
        #endregion
        
        #region DisconnectFromUpper
        
        /// <summary>
        /// During a partial update, the absent VM is recorded in Cmdb.Missing with a message built
        /// from the machine name and the upper manager's host name. A later ConnectToUpper for the
        /// same ElementId removes that entry again. In both modes the link to the upper manager is
        /// dropped.
        /// </summary>
        protected sealed override void DisconnectFromUpper(VMStructure target, Manager upper)
        {
            if (Cmdb.Builder.IsPartialUpdate)
            {
                //一部分更新の場合、その仮想サーバは存在していないので、欠落とする.
                Cmdb.Missing[target.ElementId] = string.Format(Resource.Cmdb_PartialUpdate_Missing_VM, target.Model.Name, upper.HostName);
            }
            //切断するだけ.
            Cmdb.Dao.Disconnect(target.Model, upper);
        }
        
        #endregion
        
        /// <summary>
        /// Undo simply re-adds the link and always reports success.
        /// </summary>
        protected sealed override bool ConnectForUndo(VMStructure target, Manager upper)
        {
            return ConnectToManager(target, upper);
        }
        
        /// <summary>
        /// Connects without checking existing links, and always returns true.
        /// </summary>
        private bool ConnectToManager(VMStructure vm, Manager manager)
        {
            Cmdb.Dao.Connect(vm.Model, manager);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, vm.Model, manager);
            return true;
        }

        /// <summary>
        /// Returns true only when a link actually changed. Example: a machine linked to M1 with
        /// target M2 disconnects M1 and connects M2, giving true. A machine already linked only to
        /// M2 gives false. Non-manager links are not touched.
        /// </summary>
        private bool ConnectToVMManager(VMStructure vm, Manager vmm)
        {
            bool connected = false;
            bool linked = false;
            foreach (Manager manager in Cmdb.Dao.Manager.Enumerate(vm.Model))
            {
                if (manager.Identifier == vmm.Identifier)
                {
                    //持っていてよい.
                    linked = true;
                    continue;
                }
                //他のVM Managerと接続している場合は、接続解除.
                if (Cmdb.IsVMManager(manager))
                {
                    Cmdb.Dao.Disconnect(vm.Model, manager);
                    Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, vm.Model, manager);
                    connected = true;
                }
            }
            
            if (!linked)
            {
                //接続.
                Cmdb.Dao.Connect(vm.Model, vmm);
                Logger.Cmdb.Trace(Resource.Cmdb_Connected, vm.Model, vmm);
                connected = true;
            }
            return connected;
        }
        
        #endregion

        #region Child
        
        protected sealed override void ScanCreateLowerStructures(VMStructure create)
        {
            ScanCreateLowerStructuresCommon(create, false);
        }

        /// <summary>
        /// The scenarios of the stored structure are copied onto the update structure, so later
        /// stages see the same scenarios on both sides.
        /// </summary>
        protected sealed override void ScanUpdateLowerStructures(VMStructure target, VMStructure update)
        {
            ScanUpdateLowerStructuresCommon(target, update, false);
            //仮想サーバに従属するVMシナリオはここでスキャンする.
            if (target.VMScenarioCollection.Count > 0)
            {
                update.VMScenarioCollection.AddRange(target.VMScenarioCollection);
            }
        }
        
        /// <summary>
        /// After the common create, a request keyed by Guid.Empty and the new model is handed to
        /// Cmdb.Request. Its delegate links the machine to destinationVMManager. Nothing is queued
        /// when that field is null.
        /// </summary>
        protected sealed override void CreateLowerStructures(VMStructure create, Manager upper)
        {
            CreateLowerStructuresCommon(create);
            
            //構成要素からVMまでの登録を先行させる.
            //VMが未登録の状態で構成要素が登録されてしまうと、VMManagerが未登録でありかつ
            //それに紐づく複数の構成要素が増えるだけなので、何度も新規登録を繰り返してしまう.
            //リクエストがVM Server以上に関連していないのでVM ManagerのIDが空のままになり、VMの構成要素などが自動生成されてしまう.
            
            if (destinationVMManager != null)
            {
                //新規に接続する.
                Cmdb.Request(Guid.Empty, create.Model, delegate()
                {
                    return ConnectToManager(create, destinationVMManager);
                });
            }
        }

        /// <summary>
        /// Scenarios are deleted after the common lower structures. DeleteVMScenario skips a
        /// scenario that has already been removed.
        /// </summary>
        protected sealed override void DeleteLowerStructures(VMStructure target)
        {
            DeleteLowerStructuresCommon(target);
            //仮想サーバに従属するVMシナリオはここで削除する.
            foreach (Scenario scenario in target.VMScenarioCollection)
            {
                DeleteVMScenario(scenario);
            }
        }

        /// <summary>
        /// The stored ManagedStatus is copied onto the update model, so the scanned data cannot
        /// overwrite it. Each scenario is then committed against the update model, so it picks up
        /// that model's identifier, location and path.
        /// </summary>
        protected sealed override void UpdateLowerStructures(VMStructure target, VMStructure update, Manager upper)
        {
            UpdateLowerStructuresCommon(target, update);

            //リポジトリで管理しているステータスは大切.
            update.Model.ManagedStatus = target.Model.ManagedStatus;

            //VMシナリオは自前でコミットする.
            foreach (Scenario vmScenario in target.VMScenarioCollection)
            {
                CommitUpdateVMScenario(vmScenario, update.Model);
            }

            // The image list is materialized first, so the set of images is fixed before any
            // commit runs. Images are updated only for RMMV machines.
            if (IsMasterReplicaVM(target.Model))
            {
                List<ScenarioImage> images = new List<ScenarioImage>(Cmdb.Dao.ScenarioImage.Enumerate(target.Model));
                foreach (ScenarioImage image in images)
                {
                    CommitUpdateScenarioImage(image, update.Model, upper);
                }
            }

            // Queued only for outer targets while a destination manager is set. ConnectToVMManager
            // replaces other VM manager links instead of adding a second one.
            if (destinationVMManager != null && target.IsOuter)
            {
                Cmdb.Request(Guid.Empty, update.Model, delegate
                {
                    return ConnectToVMManager(update, destinationVMManager);
                });
            }
        }
        
        /// <summary>
        /// Each scenario gets its own commit keyed by its identifier. The delegate's result reports
        /// whether anything was written.
        /// </summary>
        private void CommitUpdateVMScenario(Scenario scenario, Machine vm)
        {
            Cmdb.Commit(scenario, scenario.Identifier, delegate()
            {
                return UpdateVMScenario(scenario, vm);
            });
        }
        
        /// <summary>
        /// Same pattern as for scenarios: one commit per image, keyed by the image identifier, with
        /// the server's host name taken from vmServer.
        /// </summary>
        private void CommitUpdateScenarioImage(ScenarioImage image, Machine vm, Manager vmServer)
        {
            Cmdb.Commit(image, image.Identifier, delegate()
            {
                return UpdateScenarioImage(image, vm, vmServer);
            });
        }
        
        #region RecycleBin

        /// <summary>
        /// Exposes the base class's recycle-bin move for VM structures.
        /// </summary>
        public void DisconnectVMAndSendToRecycleBin(VMStructure vm, Manager vms)
        {
            DisconnectAndSendToRecycleBin(vm, vms);
        }
        
        #endregion
        
        #endregion

        #region UseInLowerClass

        /// <summary>
        /// Converts the legacy "VMScenario" extended parameter into the Scenario sub-type flag and
        /// removes the parameter. Returns true only when the machine was changed.
        /// </summary>
        protected sealed override bool CleanupGarbageData(Machine machine)
        {
            if (!machine.ExtendedParameters.ContainsKey("VMScenario"))
            {
                return false;
            }
            machine.ExtendedParameters.Remove("VMScenario");
            machine.MachineSubType |= MachineSubType.Scenario;
            return true;
        }
        
        /// <summary>
        /// A machine related to a VM manager is left untouched here. Any other machine goes through
        /// the base cleanup, loses its scenarios, and is then re-read and demoted to a plain
        /// virtual server record. A missing stored machine stops the method before any write.
        /// </summary>
        public sealed override void CleanupNotDeletable(VMStructure target)
        {
            if (target == null)
            {
                return;
            }
            if (IsRelatedToVMManager(target.Model))
            {
                //管轄下の情報は削除対象へ.
                return;
            }
            
            base.CleanupNotDeletable(target);

            foreach (Scenario scenario in target.VMScenarioCollection)
            {
                DeleteVMScenario(scenario);
            }
            
            // Re-reading means the update writes the current stored values rather than the
            // possibly stale target.Model.
            Machine vm = Cmdb.Dao.Machine.Read(target.Model.Identifier);
            if (vm == null)
            {
                return;
            }
            vm.SubstanceFlag = false;
            // Example: a machine typed LogicalServer|VirtualServer becomes VirtualServer only. All
            // MMV, Scenario, RMMV and ReplicaVM sub-type bits are cleared as well.
            vm.Type &= ~(MachineType.CustomImage | MachineType.LogicalServer | MachineType.PhysicalServer | MachineType.Relay | MachineType.Template);
            vm.Type |= MachineType.VirtualServer;
            vm.MachineSubType     &= ~vmSubTypes;
            // A machine whose running group is a floating pool also gets the VMLost sub-status.
            if (IsDeleteTargetLost(vm))
            {
                //サーバ管理者からは見せない. 欠落を表すサプステータスを付与する.
                vm.ManagedSubStatus |= ManagedSubStatus.VMLost;
            }
            Cmdb.Dao.Machine.Update(vm);
        }

        /// <summary>
        /// Each scenario of the target receives the InUse sub-status. MarkStatus writes only when
        /// the flag is not already set.
        /// </summary>
        public sealed override void CleanupInUse(VMStructure target)
        {
            if (target == null)
            {
                return;
            }
            
            foreach (Scenario scenario in target.VMScenarioCollection)
            {
                MarkStatus(scenario, ManagedSubStatus.InUse);
            }
        }

        #region Check

        /// <summary>
        /// Returns true as soon as any check holds. The checks run in this order: the base check,
        /// then the scenarios mastered by this machine, then the RMMV role with the scenarios that
        /// reference it as replica VM.
        /// </summary>
        protected sealed override bool CheckDeleteTargetInUse(VMStructure target)
        {
            if (base.CheckDeleteTargetInUse(target))
            {
                return true;
            }
            
            // A scenario master counts as in use when it is managed itself, when one of its
            // scenarios has a managed RMMV copy, or when a scenario is assigned to a group.
            if (target.VMScenarioCollection.Count > 0)
            {
                if (IsManaged(target.Model))
                {
                    return true;
                }
                foreach (Scenario scenario in target.VMScenarioCollection)
                {
                    if (HasManagedMasterReplicaVM(scenario))
                    {
                        return true;
                    }
                    if (Cmdb.Builder.Template.IsAssignedToGroup(scenario))
                    {
                        return true;
                    }
                }
            }
                        
            // An RMMV machine counts as in use when it is managed, when the master machine of a
            // scenario using it is managed, or when such a scenario is assigned to a group.
            if (IsMasterReplicaVM(target.Model))
            {
                //普段はアクセスしないマスタVMだが、そのテンプレートファイルのバックアップがあれば.
                if (IsManaged(target.Model))
                {
                    return true;
                }
                foreach (Scenario scenario in Cmdb.Dao.Scenario.EnumerateByReplicaVM(target.Model))
                {
                    if (HasManagedMasterVM(scenario))
                    {
                        return true;
                    }
                    if (Cmdb.Builder.Template.IsAssignedToGroup(scenario))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        //いわゆるフロートVMはあるか. (削除保留とする.)
        protected sealed override bool IsDeleteTargetLost(Machine model)
        {
            // A machine with no running group is not treated as lost. Only a running group of type
            // FloatingPool makes this return true.
            ServerGroup group = Cmdb.Dao.ServerGroup.GetRunning(model);
            if (group == null)
            {
                return false;
            }
            return group.Type == ServerGroupType.FloatingPool;
        }
        
        #endregion
        
        /// <summary>
        /// Sends at most one category of error per undeletable machine. The order is lost, then
        /// scenario master (one message per scenario), then RMMV. A machine in none of these
        /// categories produces no message.
        /// </summary>
        public void NotifyLostOrDeletePending()
        {
            foreach (VMStructure target in Cmdb.GetUndeletableInUse<VMStructure>())
            {
                if (IsLost(target.Model.ManagedSubStatus))
                {
                    //マスタが欠落していてもシナリオがあるので、このステータスの方を先にしなければいけない. インナーの方.
                    Cmdb.Notify(EventHistoryLevel.Error, Resource.Cmdb_NotDeletedLost_VM, target.Model.Name);
                    continue;
                }
                if (target.VMScenarioCollection.Count > 0)
                {
                    foreach (Scenario scenario in target.VMScenarioCollection)
                    {
                        Cmdb.Notify(EventHistoryLevel.Error, Resource.Cmdb_NotDeletedInUse_MasterVM, target.Model.Name, scenario.Name);
                    }
                    continue;
                }
                if (IsMasterReplicaVM(target.Model))
                {
                    ScenarioImage image = Cmdb.GetScenarioImage(target.Model);
                    Scenario scenario = image == null ? null : Cmdb.Dao.Scenario.Read(image);
                    // "-" stands in for the scenario or image name when the image, or its
                    // scenario, cannot be found.
                    Cmdb.Notify(EventHistoryLevel.Error, Resource.Cmdb_NotDeletedInUse_MasterReplicaVM, target.Model.Name, scenario == null ? "-" : scenario.Name, image == null ? "-" : image.Name);
                    continue;
                }
            }
        }
        
        /// <summary>
        /// Adds the flag and writes the scenario only if some bit of it is missing. Example: a
        /// current value of VMLost with status InUse becomes VMLost|InUse and is updated. A
        /// scenario that already has InUse is not written.
        /// </summary>
        private void MarkStatus(Scenario scenario, ManagedSubStatus status)
        {
            if ((scenario.ManagedSubStatus & status) == status)
            {
                return;
            }
            scenario.ManagedSubStatus |= status;
            Cmdb.Dao.Scenario.Update(scenario);
            Logger.Cmdb.Trace(Resource.Cmdb_Marked, scenario, status);
        }
        
        #endregion
        
        #region FloatingServer
        
        /// <summary>
        /// False when the scenario has no master machine; otherwise true only for a master in
        /// Manage status.
        /// </summary>
        private bool HasManagedMasterVM(Scenario template)
        {
            Machine vm = Cmdb.Dao.Machine.GetMasterMachine(template);
            if (vm == null)
            {
                return false;
            }
            return IsManaged(vm);
        }
        
        /// <summary>
        /// For each image, only the first RMMV machine found among its replica VMs is checked, and
        /// the inner loop then stops. A managed one makes the result true.
        /// </summary>
        private bool HasManagedMasterReplicaVM(Scenario template)
        {
            foreach (ScenarioImage image in Cmdb.Dao.ScenarioImage.Enumerate(template))
            {
                foreach (Machine vm in Cmdb.Dao.Machine.EnumerateReplicaVM(image))
                {
                    if (IsMasterReplicaVM(vm))
                    {
                        //「管理中」が、そのサーバのバックアップ・リストア用コピーの表す唯一の.
                        if (IsManaged(vm))
                        {
                            return true;
                        }
                        break;
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// A VM qualifies when it has a non-empty Uuid or ExtendedUuid, or a NIC part with a
        /// non-empty address. Example: both UUIDs empty and one NIC with an empty address gives
        /// false. A null PartsGroup also gives false.
        /// </summary>
        public bool IsValidVM(VMStructure vm)
        {
            //名前だけのテンプレートはNG.
            if (vm.Model.Uuid != Guid.Empty)
            {
                return true;
            }
            if (vm.Model.ExtendedUuid != Guid.Empty)
            {
                return true;
            }
            if (vm.PartsGroup == null)
            {
                return false;
            }
            foreach (PartsStructure parts in vm.PartsGroup.PartsCollection)
            {
                if (parts.Model.Type == PartsType.NIC)
                {
                    if (!IsEmpty(parts.Model.Address))
                    {
                        //NICのアドレスがあれば候補とする.
                        return true;
                    }
                }
            }
            return false;
        }
        
        private bool IsMasterReplicaVM(Machine vm)
        {
            // Tests only the RMMV bit; other sub-type bits do not affect the result.
            return (vm.MachineSubType & MachineSubType.RMMV) == MachineSubType.RMMV;
        }
        
        private bool IsManaged(Machine vm)
        {
            return vm.ManagedStatus == ManagedStatus.Manage;
        }

        #region VMScenario
        
        /// <summary>
        /// The scenario is re-read by identifier, so one already removed by an earlier step is
        /// skipped without error.
        /// </summary>
        private void DeleteVMScenario(Scenario scenario)
        {
            if (Cmdb.Dao.Scenario.Read(scenario.Identifier) == null)
            {
                //もうない.
                return;
            }
            Cmdb.Dao.Scenario.Delete(scenario);
            Logger.Cmdb.Trace(Resource.Cmdb_Deleted, scenario);
        }
        
        /// <summary>
        /// Compares the stored scenario with the snapshot the caller holds. Location, Path and
        /// ManagedStatus change only where the stored value still equals the snapshot, so edits
        /// made since the snapshot was read are kept. Example: snapshot and stored Location are "A"
        /// and the VM's is "B", so the result is "B". A stored "C" stays "C".
        /// </summary>
        private bool UpdateVMScenario(Scenario scenario, Machine vm)
        {
            Scenario target = Cmdb.Dao.Scenario.Read(scenario.Identifier);
            if (target == null)
            {
                return false;
            }
            
            bool modified = false;
            // An empty VM identifier never overwrites MachineId.
            if (vm.Identifier != Guid.Empty && target.MachineId != vm.Identifier)
            {
                target.MachineId = vm.Identifier;
                modified = true;
            }
            if (target.Location == scenario.Location && !IsEmpty(vm.Location) && target.Location != vm.Location)
            {
                target.Location = vm.Location;
                modified = true;
            }
            if (target.Path == scenario.Path && !IsEmpty(vm.Path) && target.Path != vm.Path)
            {
                target.Path = vm.Path;
                modified = true;
            }
            if (target.ManagedStatus == scenario.ManagedStatus && target.ManagedStatus != ManagedStatus.Manage)
            {
                target.ManagedStatus = ManagedStatus.Manage;
                modified = true;
            }

            // Recovering a scenario from lost or delete-pending removes both its VMLost and InUse
            // sub-status bits.
            if (IsLostOrDeletePending(target.ManagedSubStatus))
            {
                Logger.Cmdb.Trace(Resource.Cmdb_RecoverFromLostOrDeletePending1, target);
                target.ManagedSubStatus &= ~ManagedSubStatus.VMLost;
                target.ManagedSubStatus &= ~ManagedSubStatus.InUse;
                modified = true;
            }

            // The presence of the "VirtualMachine" key alone forces a write, even when MachineId
            // is already set. A value that does not parse as a GUID leaves MachineId empty.
            if (target.ExtendedParameters.ContainsKey("VirtualMachine"))
            {
                if (target.MachineId == Guid.Empty)
                {
                    try
                    {
                        target.MachineId = new Guid(target.ExtendedParameters["VirtualMachine"]);
                    }
                    catch
                    {
                    }
                }
                modified = true;
            }

            // Returns false without writing when none of the checks changed anything. That result
            // flows back through Cmdb.Commit in CommitUpdateVMScenario.
            if (!modified)
            {
                Logger.Cmdb.Trace(Resource.Cmdb_SkipUpdate, scenario);
                return false;
            }

            Cmdb.Dao.Scenario.Update(target);
            Logger.Cmdb.Trace(Resource.Cmdb_Updated, scenario);
            return true;
        }
        
        /// <summary>
        /// This overload moves the scenarios already held by a structure. The next one enumerates
        /// them from the store for a machine.
        /// </summary>
        private void MoveVMScenarios(List<Scenario> scenarios, Manager vmServer)
        {
            foreach (Scenario scenario in scenarios)
            {
                MoveVMScenario(scenario, vmServer);
            }
        }
        
        private void MoveVMScenarios(Machine vm, Manager vmServer)
        {
            foreach (Scenario scenario in EnumerateVMScenario(vm))
            {
                MoveVMScenario(scenario, vmServer);
            }
        }
        
        /// <summary>
        /// Leaves the scenario linked only to vmServer. Every other manager link is dropped,
        /// whatever kind of manager it is. Example: a scenario linked to S1 and S2 with vmServer S2
        /// loses S1 and keeps S2 without reconnecting.
        /// </summary>
        private void MoveVMScenario(Scenario scenario, Manager vmServer)
        {
            bool linked = false;
            foreach (Manager manager in Cmdb.Dao.Manager.Enumerate(scenario))
            {
                if (manager.Identifier == vmServer.Identifier)
                {
                    linked = true;
                    continue;
                }

                Cmdb.Dao.Disconnect(scenario, manager);
                Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, scenario, manager);
            }
            if (linked)
            {
                //すでに正しく接続済み.
                return;
            }
            Cmdb.Dao.Connect(scenario, vmServer);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, scenario, vmServer);
        }
        
        /// <summary>
        /// The sequence is lazy, so each enumeration queries the store again. Scenarios mastered by
        /// the machine come first, then the one named by the legacy extended parameter, if any.
        /// </summary>
        private IEnumerable<Scenario> EnumerateVMScenario(Machine machine)
        {
            foreach (Scenario scenario in Cmdb.Dao.Scenario.EnumerateByMasterMachine(machine))
            {
                yield return scenario;
            }
            Scenario obsolete = GetObsoleteVMScenario(machine);
            if (obsolete != null)
            {
                yield return obsolete;
            }
        }
        
        /// <summary>
        /// Returns null when the parameter is absent, does not parse as a GUID, or holds an empty
        /// GUID. Otherwise it returns whatever the store holds for that ID.
        /// </summary>
        private Scenario GetObsoleteVMScenario(Machine machine)
        {
            try
            {
                if (!machine.ExtendedParameters.ContainsKey("VMScenario"))
                {
                    return null;
                }
                Guid id = new Guid(machine.ExtendedParameters["VMScenario"]);
                if (id == Guid.Empty)
                {
                    return null;
                }
                return Cmdb.Dao.Scenario.Read(id);
            }
            catch
            {
            }
            return null;
        }
        
        #endregion
        
        #region ScenarioImage
        
        private void UpdateScenarioImages(Machine vm, Manager vmServer)
        {
            foreach (ScenarioImage image in Cmdb.Dao.ScenarioImage.Enumerate(vm))
            {
                UpdateScenarioImage(image, vm, vmServer);
            }
        }
        
        /// <summary>
        /// Passes null as the second argument and the server's host name (or null without a
        /// server), together with the machine's location and path. Returns Cmdb's result.
        /// </summary>
        private bool UpdateScenarioImage(ScenarioImage image, Machine vm, Manager vmServer)
        {
            return Cmdb.UpdateScenarioImage(image, null, vmServer == null ? null : vmServer.HostName, vm.Location, vm.Path);
        }
        
        #endregion
        
        #region LostOrDeletePending
        
        /// <summary>
        /// Candidates are the undeletable in-use machines that are lost or delete-pending and have
        /// a non-empty name. Each is matched against the VMs found under the scanned VM manager.
        /// </summary>
        public void RecoverFromLostOrDeletePending(VMManagerStructure vmm)
        {
            foreach (VMStructure ldp in Cmdb.GetUndeletableInUse<VMStructure>())
            {
                if (IsLostOrDeletePending(ldp.Model.ManagedSubStatus) && !string.IsNullOrEmpty(ldp.Model.Name))
                {
                    TryRecoverFromLostOrDeletePending(ldp, vmm);
                }
            }
        }
        
        /// <summary>
        /// Stops at the first datacenter that yields a match, so a name found in several places
        /// merges with the first one in collection order.
        /// </summary>
        private bool TryRecoverFromLostOrDeletePending(VMStructure ldp, VMManagerStructure vmm)
        {
            foreach(DatacenterStructure dc in vmm.DatacenterCollection)
            {
                if(TryRecoverFromLostOrDeletePending(ldp, dc))
                {
                    return true;
                }
            }
            return false;
        }
        
        private bool TryRecoverFromLostOrDeletePending(VMStructure ldp, DatacenterStructure dc)
        {
            foreach (VMServerMachineStructure vms in dc.VMServerMachineCollection)
            {
                if (TryRecoverFromLostOrDeletePending(ldp, vms))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// A scanned VM matches when it has a non-empty identifier, is not Starting after its model
        /// is reloaded from the store, and has exactly the candidate's name. Example: a candidate
        /// "web01" merges with the first scanned VM named "web01".
        /// </summary>
        private bool TryRecoverFromLostOrDeletePending(VMStructure ldp, VMServerMachineStructure vms)
        {
            if (vms.VMServerManager == null)
            {
                return false;
            }
            foreach (VMStructure vm in vms.VMServerManager.VMCollection)
            {
                if(vm.Model.Identifier == Guid.Empty)
                {
                    continue;
                }
                Cmdb.Dao.Machine.Reload(vm.Model);
                if(vm.Model.RunningStatus == RunningStatus.Starting)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(vm.Model.Name))
                {
                    continue;
                }
                if (vm.Model.Name != ldp.Model.Name)
                {
                    continue;
                }
                RecoverFromLostOrDeletePending(ldp, vm, vms);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Moves everything the lost machine (ldp) owns onto the scanned machine vm. Data is
        /// gathered outside the transaction, and all writes, including the deletion of ldp, happen
        /// inside one Cmdb.Commit.
        /// </summary>
        private void RecoverFromLostOrDeletePending(VMStructure ldp, VMStructure vm, VMServerMachineStructure vms)
        {
            Logger.Cmdb.Trace(Resource.Cmdb_RecoverFromLostOrDeletePending2, ldp.Model, vm.Model);

            // Every identifier touched by the merge is collected here and passed to Commit: the
            // vm, ldp's elements, and each tag, account, property, history, definition, scenario
            // and image that is moved.
            List<Guid> reserve = new List<Guid>();
            reserve.Add(vm.ElementId);
            reserve.AddRange(ldp.ElementIdCollection);
            
            // 共通情報
            if (vm.Model.Capacity <= 0 && ldp.Model.Capacity > 0)
            {
                // Capacity, Description and UnitName are taken from ldp only when the scanned
                // value is empty (a capacity of 0 or less counts as empty). Number, ProductName
                // and ProtectFlag below are always overwritten with ldp's values.
                vm.Model.Capacity = ldp.Model.Capacity;
            }
            if (string.IsNullOrEmpty(vm.Model.Description) && !string.IsNullOrEmpty(ldp.Model.Description))
            {
                vm.Model.Description = ldp.Model.Description;
            }
            if (string.IsNullOrEmpty(vm.Model.UnitName) && !string.IsNullOrEmpty(ldp.Model.UnitName))
            {
                vm.Model.UnitName = ldp.Model.UnitName;
            }
            vm.Model.Number = ldp.Model.Number;
            vm.Model.ProductName = ldp.Model.ProductName;
            vm.Model.ProtectFlag = ldp.Model.ProtectFlag;
            vm.Model.ManagedStatus = ManagedStatus.Manage;
            vm.Model.ManagedSubStatus &= ~ManagedSubStatus.Lost;
            // Lost and DeletePending are both cleared, so the merged machine no longer shows up
            // as pending.
            vm.Model.ManagedSubStatus &= ~ManagedSubStatus.DeletePending;

            // タグ
            List<Tag> tags = GetModelsToAdd<Tag, String>(vm.Model, ldp.Model, delegate(Tag t)
            {
                return t.Keyword;
            }, delegate(Machine m)
            {
                return Cmdb.Dao.Tag.Enumerate(m.Identifier);
            });
            // Only ldp's tags whose keyword vm lacks are reserved. Their parent is switched inside
            // the commit. Accounts and custom properties use the same rule, keyed by type and by
            // name.
            tags.ForEach(delegate(Tag t)
            {
                reserve.Add(t.Identifier);
            });

            // 資格情報
            List<MachineAccount> accounts = GetModelsToAdd<MachineAccount, ConnectType>(vm.Model, ldp.Model, delegate(MachineAccount ma)
            {
                return ma.Type;
            }, delegate(Machine m)
            {
                return Cmdb.Dao.MachineAccount.Enumerate(m.Identifier);
            });
            accounts.ForEach(delegate(MachineAccount ma)
            {
                reserve.Add(ma.Identifier);
            });

            // カスタムプロパティ
            List<CustomProperty> cproperties = GetModelsToAdd<CustomProperty, String>(vm.Model, ldp.Model, delegate(CustomProperty cp)
            {
                return cp.Name;
            }, delegate(Machine m)
            {
                return Cmdb.Dao.CustomProperty.EnumerateByTarget(m.Identifier);
            });
            cproperties.ForEach(delegate(CustomProperty cp)
            {
                reserve.Add(cp.Identifier);
            });

            // シナリオ関連付け
            List<ScenarioRelation> srelations = null;
            // Scenario relations pointing at ldp are collected only when vm has no scenario.
            // Inside the commit they are re-created with vm as target rather than updated, and
            // they are not added to reserve.
            if (!HasScenario(vm.Model))
            {
                srelations = new List<ScenarioRelation>();
                foreach (ScenarioRelation relation in Cmdb.Dao.ScenarioRelation.Enumerate())
                {
                    if (relation.TargetId == ldp.ElementId)
                    {
                        srelations.Add(relation);
                    }
                }
            }

            // MMV展開履歴
            List<DeployHistory> dhistories = null;
            // Deploy histories move from ldp only when vm has none of its own.
            if (!HasDeployHistory(vm.Model))
            {
                dhistories = new List<DeployHistory>(Cmdb.Dao.DeployHistory.EnumerateAll(ldp.Model));
                dhistories.ForEach(delegate(DeployHistory dh)
                {
                    reserve.Add(dh.Identifier);
                });
            }

            // サピアクセス履歴 Begin
            List<MachineAccessHistory> mhistories = null;
            // revision 0が消されて一つ上がったらほっておけば良い
            // それ以外はLDPのアクセス履歴をクローン
            // リビジョン一つになったら以前のアクセス履歴は全部削除
            List<MachineAccessHistory> garbages = null;
            List<MachineAccessHistory> origins = GetMachineAccessHistories(vm.Model);
            // If any of vm's access histories has a revision above 0, vm's histories stay and
            // ldp's are ignored. Otherwise ldp's histories are moved and vm's originals are
            // deleted. Example: all of vm's revisions are 0, so ldp's histories are reassigned and
            // vm's are removed.
            if(!ExistRevisionUpped(origins))
            {
                mhistories = GetMachineAccessHistories(ldp.Model);
                mhistories.ForEach(delegate(MachineAccessHistory mh)
                {
                    reserve.Add(mh.Identifier);
                });
                garbages = origins;
            }

            ServerDefinition sd = Cmdb.Dao.ServerDefinition.Read(ldp.Model);
            ServerGroup sg = null;
            ResourcePoolCompound rpc = null;
            List<IpAddressDefinition> autoip = null;
            // When ldp has a server definition, its running group, first consumed resource pool
            // and auto-assigned IP definitions are kept for the commit, and vm is set to
            // HardwareStatus.Hold.
            if (sd != null)
            {
                // サーバ属性
                sg = Cmdb.Dao.ServerGroup.Read(sd.RunningGroupId);
                rpc = GetResourcePool(sd);
                autoip = GetIPAddressAutoAssigned(sd);
                vm.Model.HardwareStatus = HardwareStatus.Hold;
                reserve.Add(sd.Identifier);
            }

            // VMシナリオ
            if (ldp.VMScenarioCollection.Count > 0)
            {
                // Scenarios move to vm in memory, and ldp's collection is cleared. As a result,
                // DeleteLowerStructures(ldp) inside the commit does not delete them.
                vm.Model.MachineSubType |= MachineSubType.Scenario;
                foreach (Scenario scenario in ldp.VMScenarioCollection)
                {
                    vm.VMScenarioCollection.Add(scenario);
                    reserve.Add(scenario.Identifier);
                }
                ldp.VMScenarioCollection.Clear();
            }

            // シナリオバックアップイメージ
            List<ScenarioImage> images = null;
            if (IsMasterReplicaVM(ldp.Model))
            {
                // The RMMV role moves with its images. The images are relinked to vm inside the
                // commit.
                vm.Model.MachineSubType |= MachineSubType.RMMV;
                images = new List<ScenarioImage>();
                foreach (ScenarioImage image in Cmdb.Dao.ScenarioImage.Enumerate(ldp.Model))
                {
                    images.Add(image);
                    reserve.Add(image.Identifier);
                }
            }

            // Transaction Begin
            Cmdb.Commit(vm.Model, reserve, delegate()
            {
                // タグ
                tags.ForEach(delegate(Tag t)
                {
                    // Inside the commit, the collected tags, accounts and properties are
                    // re-parented to vm's element ID.
                    t.ParentId = vm.ElementId;
                    Cmdb.Dao.Tag.Update(t);
                });

                // 資格情報
                accounts.ForEach(delegate(MachineAccount ma)
                {
                    ma.ParentId = vm.ElementId;
                    Cmdb.Dao.MachineAccount.Update(ma);
                });

                // カスタムプロパティ
                cproperties.ForEach(delegate(CustomProperty cp)
                {
                    cp.TargetId = vm.ElementId;
                    Cmdb.Dao.CustomProperty.Update(cp);
                });

                // シナリオ関連付け
                if (srelations != null)
                {
                    foreach (ScenarioRelation relation in srelations)
                    {
                        relation.TargetId = vm.ElementId;
                        Cmdb.Dao.ScenarioRelation.Create(relation);
                    }
                }

                // MMV展開履歴
                if (dhistories != null)
                {
                    dhistories.ForEach(delegate(DeployHistory dh)
                    {
                        dh.MachineId = vm.ElementId;
                        Cmdb.Dao.DeployHistory.Update(dh);
                    });
                }
                
                // サピアクセス履歴
                if (mhistories != null)
                {
                    mhistories.ForEach(delegate(MachineAccessHistory mh)
                    {
                        mh.MachineId = vm.ElementId;
                        Cmdb.Dao.MachineAccessHistory.Update(mh);
                    });
                }
                
                if (garbages != null)
                {
                    foreach (MachineAccessHistory ghis in garbages)
                    {
                        Cmdb.Dao.MachineAccessHistory.Delete(ghis);                        
                    }
                }

                // 仮想サーバ LDPを削除して、RunningServerを生成して, 
                UpdateIPAddressAutoAssignedFlag(autoip, false);
                // The auto-assign flags are turned off, ldp and its lower structures are deleted,
                // and the flags are turned back on. With no server definition, autoip is null and
                // both flag calls do nothing.
                Cmdb.Dao.Machine.Delete(ldp.Model);
                Logger.Cmdb.Trace(Resource.Cmdb_Deleted, ldp.Model);
                DeleteLowerStructures(ldp);
                UpdateIPAddressAutoAssignedFlag(autoip, true);
                Cmdb.Dao.Machine.Update(vm.Model);
                Logger.Cmdb.Trace(Resource.Cmdb_Updated, vm.Model);

                // ToRunning runs only when both the definition and its running group exist. The
                // event policy then follows the OS status, and a second update stores it.
                if (sd != null && sg != null)
                {
                    Cmdb.Dao.Machine.ToRunning(vm.Model, sg, sd, rpc);
                    vm.Model.EventPolicyStatus = vm.Model.OperatingSystemStatus == OperatingSystemStatus.Enable ? EventPolicyStatus.ProtectedByDefault : EventPolicyStatus.Unprotectable;
                    Cmdb.Dao.Machine.Update(vm.Model);
                }
                
                // VMシナリオ
                if (vm.VMScenarioCollection.Count > 0)
                {
                    // Each moved scenario is updated to point at vm and relinked only to the VM
                    // server of the matched host.
                    foreach (Scenario scenario in vm.VMScenarioCollection)
                    {
                        UpdateVMScenario(scenario, vm.Model);
                        MoveVMScenario(scenario, vms.VMServerManager.Model);
                    }
                }

                // シナリオバックアップイメージ
                if (images != null)
                {
                    foreach (ScenarioImage image in images)
                    {
                        // Each image is updated with the host name, location and path, and then
                        // connected to vm.
                        UpdateScenarioImage(image, vm.Model, vms.VMServerManager.Model);
                        Cmdb.Dao.Machine.Connect(image, vm.Model);
                        Logger.Cmdb.Trace(Resource.Cmdb_Connected, image, vm.Model);
                    }
                }

                // ldp leaves the undeletable in-use list, so later notification or recovery passes
                // no longer see it.
                Cmdb.RemoveUndeletableInUse(ldp);
                return true;
            });
            // Transaction End
        }

        /// <summary>
        /// Returns ldp's items whose key is not present on vm. Example: vm has keys {a, b} and ldp
        /// has {b, c}, so only ldp's c is returned. If ldp holds two items with the same missing
        /// key, both are returned.
        /// </summary>
        private List<TModel> GetModelsToAdd<TModel, TKey>(Machine vm, Machine ldp, Func<TModel, TKey> getKey, Func<Machine, IEnumerable<TModel>> enumerateModel)
        {
            HashSet<TKey> keys = new HashSet<TKey>();

            foreach (TModel model in enumerateModel(vm))
            {
                keys.Add(getKey(model));
            }

            List<TModel> recruits = new List<TModel>();

            foreach (TModel model in enumerateModel(ldp))
            {
                if (!keys.Contains(getKey(model)))
                {
                    recruits.Add(model);
                }
            }

            return recruits;
        }

        /// <summary>
        /// True as soon as the store yields one scenario for the machine.
        /// </summary>
        private bool HasScenario(Machine m)
        {
            foreach (Scenario _s in Cmdb.Dao.Scenario.Enumerate(m))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// True as soon as one deploy history exists for the machine.
        /// </summary>
        private bool HasDeployHistory(Machine m)
        {
            foreach (DeployHistory _dh in Cmdb.Dao.DeployHistory.EnumerateAll(m))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The store returns a map keyed by machine ID. A null map, a missing key or a null list
        /// each give an empty list. Details without a history object are skipped.
        /// </summary>
        private List<MachineAccessHistory> GetMachineAccessHistories(Machine m)
        {
            List<MachineAccessHistory> ret = new List<MachineAccessHistory>();
            Dictionary<Guid, List<MachineAccessHistoryDetail>> map = Cmdb.Dao.MachineAccessHistory.EnumerateAll(m.Identifier);
            if (map == null)
            {
                return ret;
            }
            List<MachineAccessHistoryDetail> details = null;
            if (!map.TryGetValue(m.Identifier, out details))
            {
                return ret;
            }
            if (details == null)
            {
                return ret;
            }
            foreach (MachineAccessHistoryDetail mhd in details)
            {
                if (mhd.MachineAccessHistory != null)
                {
                    ret.Add(mhd.MachineAccessHistory);
                }
            }
            return ret;
        }

        /// <summary>
        /// An empty list gives false, so a machine with no access history takes over ldp's
        /// histories.
        /// </summary>
        private bool ExistRevisionUpped(List<MachineAccessHistory> hs)
        {
            foreach (MachineAccessHistory h in hs)
            {
                if (h.Revision > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first consumed resource pool in store order, or null if there is none.
        /// </summary>
        private ResourcePoolCompound GetResourcePool(ServerDefinition sd)
        {
            foreach (ResourcePoolCompound rpc in Cmdb.Dao.ResourcePoolCompound.EnumerateConsumed(sd))
            {
                return rpc;
            }
            return null;
        }

        /// <summary>
        /// Keeps only definitions with AutoAssignFlag set. These are the ones the merge toggles
        /// around deleting ldp.
        /// </summary>
        private List<IpAddressDefinition> GetIPAddressAutoAssigned(ServerDefinition sd)
        {
            List<IpAddressDefinition> ret = new List<IpAddressDefinition>();
            foreach (IpAddressDefinition ip in Cmdb.Dao.IPAddressDefinition.Enumerate(sd))
            {
                if (ip.AutoAssignFlag)
                {
                    ret.Add(ip);
                }
            }
            return ret;
        }

        /// <summary>
        /// A null list means there was no server definition, and nothing is written. Otherwise each
        /// definition is set to the given value and written.
        /// </summary>
        private void UpdateIPAddressAutoAssignedFlag(List<IpAddressDefinition> ips, bool value)
        {
            if (ips == null)
            {
                return;
            }
            foreach (IpAddressDefinition ip in ips)
            {
                ip.AutoAssignFlag = value;
                Cmdb.Dao.IPAddressDefinition.Update(ip);
            }
        }
        #endregion
    }
}
