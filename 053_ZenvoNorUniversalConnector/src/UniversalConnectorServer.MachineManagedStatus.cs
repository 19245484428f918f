/*
 * Edits a machine record, links machines to or unlinks them from physical groups, moves them
 * between groups, changes their managed status, and reads one or many machines back. Each public
 * method runs its work as a delegate passed to TryInvokeAdministrators or TryInvokeUsers.
 * UpdateMachine and ChangeMachinesManagedStatus also lock on the UniversalConnectorServer type, so
 * they never overlap each other or any other code that takes that same lock. ReserveResource
 * guards the machines and groups being changed. The managed-status path does its reads, updates
 * and group disconnects through one Transaction that RegisterMachines or UnRegisterMachines
 * commits. After UpdateMachine or ChangeMachinesManagedStatus succeeds, an information log entry
 * is written against the event that activeEventList holds for the current thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using System.Threading;
using ZenvoNor.Types;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Universal Connector操作系。
    /// </summary>
    /// <remarks>
    /// Universal Connectorの作成・編集・削除系の処理のWCI実装クラスです。
    /// </remarks>
#pragma warning disable 1591
    public partial class UniversalConnectorServer : IUniversalConnectorServer
#pragma warning restore 1591
    {
        /// <summary>
        /// swiftServerの変更を行います。
        /// </summary>
        /// <remarks>
        /// <para>
        /// swiftServerの変更を行います。
        /// </para>
        /// <para>
        /// 本メソッドの引数machineには、変更するswiftServerの情報をセットします。
        /// </para>
        /// </remarks>
        /// <param name="machine">変更するswiftServer</param>
        [SyncronizedEventPreprocessAttribute(OperationCategory.LMachineDetail, OperationType.EDIT, ScopeLevel.Machine, RequiredRightsTypeAttribute.Administrator)]
        public void UpdateMachine(ZenvoNor.Model.Machine machine)
        {
            // The delegate returns true on success, and the attribute above marks this as an
            // Administrator-only EDIT on a single machine.
            TryInvokeAdministrators(delegate()
            {
                // The type-wide lock covers validation, the unit-name uniqueness check and the
                // write. Without it, two callers could both pass the uniqueness check before
                // either one stores the same unit name.
                lock (typeof(UniversalConnectorServer))
                {

                    // The incoming machine is logged before the null check, so a null argument
                    // reaches Logger.MachineLogging first.
                    Logger.MachineLogging(machine);
                    if (machine == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "machine"));
                    }
                    // The name rule applies only when the Physical flag is set in Type and a name
                    // is given. Names of other machine types, and null names, skip it.
                    if (machine != null && machine.Name != null && (machine.Type & MachineType.Physical) == MachineType.Physical)
                    {
                        // A physical name of 80 characters passes the length test and one of 81
                        // fails. The pattern's character class lists every character other than
                        // space, ASCII letters and digits, '-', '_', '(' and ')'. The name is
                        // rejected when Utility.IsFreeString returns true for the name and that
                        // pattern.
                        if (machine.Name.Length > 80 || Utility.IsFreeString(machine.Name, @"[^ 0-9a-zA-Z\-_()]"))
                        {
                            // 入力可能なCIがありません、80文字を超える場合はExceptionを返します。
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, machine.Name));
                        }
                    }

                    // A null or empty UnitName skips both the format check and the uniqueness
                    // check. The value is still copied onto the stored record further down.
                    if (!string.IsNullOrEmpty(machine.UnitName))
                    {
                        if (!Utility.StringChecke(Utility.StringCheckType.UnitName, machine.UnitName))
                        {
                            // 入力可能なCIがありません、80文字を超える場合はExceptionを返します。
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, machine.UnitName));
                        }
                        // This transaction is only read from and is disposed without a commit. Its
                        // sole job is to look up other machines that already use the requested
                        // unit name.
                        using (Transaction transaction = Cmdb.Default.GetTransaction())
                        {
                            var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                            foreach (var unitNameCheckMachine in machineDao.FindByUnitName(machine.UnitName))
                            {
                                // A match on this same machine's Identifier is allowed, so saving
                                // a machine with its current unit name succeeds. Any other machine
                                // with that unit name makes the update fail.
                                if (unitNameCheckMachine.Identifier != machine.Identifier)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, machine.UnitName));
                                }
                            }
                        }
                    }

                    // The reservation holds the machine while the stored record is read, changed
                    // and written back.
                    using (ReserveResource rr = new ReserveResource(machine))
                    {
                        // The stored record is the base for the update, and each field below is
                        // overwritten with the caller's value. Every field ends up equal to the
                        // incoming machine's value, whether or not it differed before.
                        Model.Machine dbMachine = DataAccess.Machine.Read(machine.Identifier);

                        if (dbMachine.Name != machine.Name)
                        {
                            dbMachine.Name = machine.Name;
                        }

                        if (dbMachine.UnitName != machine.UnitName)
                        {
                            dbMachine.UnitName = machine.UnitName;
                        }

                        if (dbMachine.Capacity != machine.Capacity)
                        {
                            dbMachine.Capacity = machine.Capacity;
                        }

                        // Asking for Discovered is refused while the machine still belongs to any
                        // pool or is the running member of a server group. The check is made
                        // against the stored record, before any field is written.
                        if (machine.ManagedStatus == ManagedStatus.Discovered)
                        {
                            Model.ServerGroupCollection poolList = DataAccess.ServerGroup.EnumeratePool(dbMachine);
                            Model.ServerGroup running = DataAccess.ServerGroup.GetRunning(dbMachine);
                            if (running != null)
                            {
                                // The running group is added after the pools, so poolList[0] names
                                // a pool whenever one exists. It names the running group only when
                                // the machine is in no pool.
                                poolList.Add(running);
                            }
                            // For example, a machine in one pool and also running in another group
                            // fails here, and the message names the pool.
                            if (poolList.Count > 0)
                            {
                                ServerGroup result = poolList[0];
                                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageDontDiscovered, machine.Name, result.Name));
                            }
                            dbMachine.ManagedStatus = machine.ManagedStatus;
                        }
                        else
                        {
                            // For every other requested status, the value is copied without
                            // further checks.
                            if (dbMachine.ManagedStatus != machine.ManagedStatus)
                            {
                                dbMachine.ManagedStatus = machine.ManagedStatus;
                            }
                        }

                        if (dbMachine.ProductName != machine.ProductName)
                        {
                            dbMachine.ProductName = machine.ProductName;
                        }
                        if (dbMachine.Uuid != machine.Uuid)
                        {
                            dbMachine.Uuid = machine.Uuid;
                        }
                        if (dbMachine.Location != machine.Location)
                        {
                            dbMachine.Location = machine.Location;
                        }
                        if (dbMachine.Number != machine.Number)
                        {
                            dbMachine.Number = machine.Number;
                        }
                        if (dbMachine.Type != machine.Type)
                        {
                            dbMachine.Type = machine.Type;
                        }
                        if (dbMachine.MachineSubType != machine.MachineSubType)
                        {
                            dbMachine.MachineSubType = machine.MachineSubType;
                        }
                        if (dbMachine.ProtectFlag != machine.ProtectFlag)
                        {
                            dbMachine.ProtectFlag = machine.ProtectFlag;
                        }
                        if (dbMachine.Description != machine.Description)
                        {
                            dbMachine.Description = machine.Description;
                        }

                        // The record is written once, after all fields have been merged.
                        DataAccess.Machine.Update(dbMachine);

                        // After the write this value equals the requested status. So the detach
                        // below runs on every request for Discovered, even when the machine was
                        // already Discovered.
                        if (dbMachine.ManagedStatus == ManagedStatus.Discovered)
                        {
                            foreach (PhysicalGroup pGroup in DataAccess.PhysicalGroup.Enumerate(dbMachine))
                            {
                                // Only Platform and Rack groups count here. Because of the break,
                                // the machine is detached from the first such group that Enumerate
                                // returns, and any later Platform or Rack group keeps it.
                                if (pGroup.Type == PhysicalGroupType.Platform
                                    || pGroup.Type == PhysicalGroupType.Rack)
                                {
                                    Model.MachineCollection list = new Model.MachineCollection();
                                    list.Add(dbMachine);
                                    DataAccess.Machine.Disconnect(pGroup, list);
                                    break;
                                }
                            }
                        }
                    }
                }

                // The event is looked up by the current thread's managed id, so an entry for this
                // thread must already be in activeEventList. Logging happens after the lock and
                // the reservation are released.
                UniversalConnectorEvent ei = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // A machine with the VirtualServer flag is logged with the VM-server target and
                // the Edit action. Every other machine is logged with the machine target and the
                // Update action.
                ManagementLog.InformationLog(
                    ei.ID,
                    EventHistoryLevel.HostLevel,
                    ActionLog.GetMessageWithTarget(
                        ei.EventHistory,
                        (machine.Type & MachineType.VirtualServer) == MachineType.VirtualServer ? Resource.TargetVMServer : Resource.TargetMachine,
                        machine.Name,
                        (machine.Type & MachineType.VirtualServer) == MachineType.VirtualServer ? Resource.ActionEdit : Resource.ActionUpdate)
                );

                return true;
            }
            );
        }

#pragma warning disable 1591
        /// <summary>
        /// Attaches existing machines to one physical group in a single Connect call.
        /// </summary>
        [SyncronizedEventPreprocessAttribute(OperationCategory.LPhysicalGroupDetail, OperationType.DISCOVER, ScopeLevel.PhysicalGroup, RequiredRightsTypeAttribute.Administrator)]
        public void ConnectPhysicalGroupByMachineId(Guid physicalGroupIdentifier, Guid[] machineIdentifierList)
        {
            TryInvokeAdministrators(delegate()
            {
                Logger.DebugLogging(DLevel.ALL, "PhysicalGroup Identifier : " + physicalGroupIdentifier);
                // A null array and an empty array get the same message. The group id is checked
                // only after the array.
                if (machineIdentifierList == null)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (machineIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (physicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                }

                // Neither the group nor the machines are null-checked here. Whatever Read returns
                // is handed to Connect.
                ZenvoNor.Model.PhysicalGroup pGroup = DataAccess.PhysicalGroup.Read(physicalGroupIdentifier);

                ZenvoNor.Model.MachineCollection sGroups = new ZenvoNor.Model.MachineCollection();

                // Machines are read one by one in the caller's order, and each id is logged at
                // debug level.
                foreach (Guid identifier in machineIdentifierList)
                {
                    Logger.DebugLogging(DLevel.ALL, "Machine Identifier : " + identifier);
                    ZenvoNor.Model.Machine sGroup = DataAccess.Machine.Read(identifier);
                    sGroups.Add(sGroup);
                }

                DataAccess.Machine.Connect(pGroup, sGroups);
                
                return true;
            }
            );
        }

        /// <summary>
        /// Mirrors ConnectPhysicalGroupByMachineId with the same checks, but ends in Disconnect
        /// instead of Connect.
        /// </summary>
        [SyncronizedEventPreprocessAttribute(OperationCategory.LPhysicalGroupDetail, OperationType.DISCOVER, ScopeLevel.PhysicalGroup, RequiredRightsTypeAttribute.Administrator)]
        public void DisconnectPhysicalGroupByMachineId(Guid physicalGroupIdentifier, Guid[] machineIdentifierList)
        {
            TryInvokeAdministrators(delegate()
            {
                Logger.DebugLogging(DLevel.ALL, "PhysicalGroup Identifier : " + physicalGroupIdentifier);
                if (machineIdentifierList == null)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (machineIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (physicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                }

                ZenvoNor.Model.PhysicalGroup pGroup = DataAccess.PhysicalGroup.Read(physicalGroupIdentifier);

                ZenvoNor.Model.MachineCollection sGroups = new ZenvoNor.Model.MachineCollection();

                foreach (Guid identifier in machineIdentifierList)
                {
                    Logger.DebugLogging(DLevel.ALL, "Machine Identifier : " + identifier);
                    ZenvoNor.Model.Machine sGroup = DataAccess.Machine.Read(identifier);
                    sGroups.Add(sGroup);
                }

                // All listed machines are detached from the group in one call.
                DataAccess.Machine.Disconnect(pGroup, sGroups);
              
                return true;
            }
            );
        }
#pragma warning restore 1591

#pragma warning disable 1591
        /// <summary>
        /// Unlike the methods above, this one is open to Operators as well as Administrators.
        /// </summary>
        [SyncronizedEventPreprocessAttribute(OperationCategory.LMachine, OperationType.EDIT2, ScopeLevel.Machine, RequiredRightsTypeAttribute.Administrator, RequiredRightsTypeAttribute.Operator)]
        public void ChangeMachinesManagedStatus(Guid[] machineIds, Guid physicalGroupId, ManagedStatus managedStatus)
        {
            // Any status other than Unknown is accepted. Managed registers the machines, and every
            // other value unregisters them.
            TryInvokeUsers(delegate()
            {
                if (machineIds == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (machineIds.Length <= 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                // Unknown is rejected up front and never reaches RegisterMachines or
                // UnRegisterMachines.
                if (managedStatus == ManagedStatus.Unknown)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "managementStatus"));
                }
                
                // Names are gathered in request order for the log line, so duplicate ids give
                // duplicate names.
                List<string> namelist = new List<string>();

                lock (typeof(UniversalConnectorServer))
                {
                    // This transaction is passed into RegisterMachines or UnRegisterMachines, and
                    // they commit it themselves. It is disposed when the using block ends.
                    using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                        //マシンリストを取得する
                        List<Machine> machineList = new List<Machine>();
                        foreach (Guid machineId in machineIds)
                        {
                            // Every id must resolve. The first missing one aborts the call before
                            // any status changes.
                            Machine dbMachine = machineDao.Read(machineId);
                            
                            if (dbMachine == null)
                            {
                                // 指定した物理サーバが見つかりません
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                            }

                            machineList.Add(dbMachine);
                            namelist.Add(dbMachine.Name);
                        }

                        // physicalGroupId is used only on the Managed path. There Guid.Empty means
                        // the machines are registered without joining a group.
                        if (managedStatus == ManagedStatus.Managed)
                        {
                            //マシンを登録する
                            RegisterMachines(session, physicalGroupId, machineList);
                        }
                        else
                        {
                            //マシンを解除する
                            UnRegisterMachines(session, machineList);
                        }

                    }

                }

                if (namelist.Count == 0)
                    return true;

                // Log
                UniversalConnectorEvent ei = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // One log entry covers all machines. The action is Register for Managed and
                // Unmanage for every other status.
                ManagementLog.InformationLog(
                ei.ID,
                EventHistoryLevel.HostLevel,
                ActionLog.GetMessageWithTarget(
                    ei.EventHistory,
                    Resource.TargetMachine,
                    ActionLog.GetTargets(namelist),
                    managedStatus == ManagedStatus.Managed ? Resource.ActionRegister : Resource.ActionUnmanage)
                );


                return true;
            }
            );
        }

        /// <summary>
        /// Sets machines to Managed and, when a group is given, attaches the newly managed ones to
        /// it, all in the caller's transaction. The method commits that transaction itself.
        /// </summary>
        internal void RegisterMachines(Transaction session, Guid physicalGroupIdentifier, List<Machine> machineList)
        {
            if (machineList == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
            }
            if (machineList.Count <= 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
            }


            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup pGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();

            ZenvoNor.Model.PhysicalGroup pGroup = null;
            // Guid.Empty skips the group lookup, and pGroup stays null. A non-empty id must name
            // an existing group that is not of the Management type.
            if (physicalGroupIdentifier != Guid.Empty)
            {
                pGroup = pGroupDao.Read(physicalGroupIdentifier);

                if (pGroup == null)
                {
                    // 指定した物理グループが見つかりません
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound));
                }

                if (pGroup.Type == PhysicalGroupType.Management)
                {
                    // 管理対象にできないグループ
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNotExecuteGroup));
                }

            }

            // The reservation list holds every machine plus the target group, if there is one, so
            // the machines and the group are reserved together.
            List<ModelBase> lockmodel = new List<ModelBase>(machineList.ToArray());
               
                if (pGroup != null)
                {
                    lockmodel.Add(pGroup);
                }


            List<Machine> managedstatusUpdateMachines;
            
            // Machines are read again inside the reservation, so the Managed test sees the latest
            // stored state, not the caller's copy.
            using (ReserveResource rr = new ReserveResource(lockmodel.ToArray()))
            {
                //マシンが変更状態かどうかを判別する
                List<Machine> updateTargerMachines = new List<Machine>();
                foreach (Machine machine in machineList)
                {
                    // マシンの最新情報を読み込む
                    Machine dbMachine = machineDao.Read(machine.Identifier);

                    if (dbMachine == null)
                    {
                        // 指定した物理サーバが見つかりません
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                    }

                    //更新ステータスと比較する
                    if (dbMachine.ManagedStatus != ManagedStatus.Managed)
                    {
                        updateTargerMachines.Add(dbMachine);
                    }
                }

                //モデルを一括で更新する
                managedstatusUpdateMachines = new List<Machine>();
                // Each machine is updated on its own through the shared transaction, and nothing
                // is stored until the commit below.
                foreach (Machine updateMachine in updateTargerMachines)
                {
                    updateMachine.ManagedStatus = ManagedStatus.Managed;
                    machineDao.Update(updateMachine);

                    managedstatusUpdateMachines.Add(updateMachine);
                }

                //グループにマシンを登録する
                if (pGroup != null)
                {
                    //物理グループを新たに取得する
                    pGroup = pGroupDao.Read(physicalGroupIdentifier);

                    // The group is read again after the updates. If it has disappeared, connecting
                    // is skipped without an error, but the status changes are still committed.
                    if (pGroup != null)
                    {
                        machineDao.Connect(pGroup, managedstatusUpdateMachines);
                    }
                }

                //コミットする
                session.Commit();
            }

        }

        /// <summary>
        /// Returns machines to Discovered and detaches them from their Platform and Rack groups. It
        /// checks each machine and groups the detaches by physical group, then commits the caller's
        /// transaction.
        /// </summary>
        internal void UnRegisterMachines(Transaction session, List<Machine> machineList)
        {
            if (machineList == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
            }
            if (machineList.Count <= 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
            }


            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup pGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
            // The server-group DAO is used only to find pools that would block the unregister.
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup sGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

            // Maps each Platform or Rack group id to the machines to detach from it. For example,
            // if A and B share rack R1 and A also belongs to platform P1, the map is {R1: [A, B],
            // P1: [A]}.
            Dictionary<Guid, List<Machine>> unregistPhysicalGroupDictionary = new Dictionary<Guid, List<Machine>>();

            List<Machine> targetMachines = new List<Machine>();
            // The machines stay reserved for the whole method, including the nested group
            // reservation further down.
            using (ReserveResource rr = new ReserveResource(machineList.ToArray()))
            {

                //manage解除を行えるマシンの条件を確認する
                foreach (Machine machine in machineList)
                {
                    // マシンの最新情報を読み込む
                    Machine target = machineDao.Read(machine.Identifier);

                    // A missing machine aborts the method before any machine is checked or
                    // updated.
                    if (target == null)
                    {
                        // 指定した物理サーバが見つかりません
                        throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                    }

                    targetMachines.Add(target);
                }



                //unmanage対象となっているマシンの条件を確認する
                foreach (Machine machine in targetMachines)
                {

                    //稼動中のサーバーの場合は、エラーを返す
                    if (machine.RunningStatus == RunningStatus.Running)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsHostRunning, machine.Name));
                    }

                    Machine refernceMachine = null;

                    // When the RealPhysical flag is set in MachineSubType, the physical
                    // counterpart is looked up. Otherwise the logical counterpart is looked up.
                    // Finding either one blocks the unregister.
                    if ((machine.MachineSubType & MachineSubType.RealPhysical) == MachineSubType.RealPhysical)
                    {
                        refernceMachine = machineDao.ReadPhysical(machine);
                    }
                    else
                    {
                        refernceMachine = machineDao.ReadLogical(machine);
                    }
                    
                    if (refernceMachine != null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUnregistered));
                    }

                    // The full path of the first pool found goes into the error message for the
                    // caller.
                    List<ServerGroup> shared = new List<ServerGroup>(sGroupDao.EnumeratePool(machine));

                    //プールされているサーバかどうかの確認を行います
                    if (shared.Count > 0)
                    {
                        // 対象サーバがプールされています
                        string pooledServerPath = sGroupDao.GetFullPath(shared[0]);
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDontDiscovered, machine.Name, pooledServerPath));
                    }
                    // The status change is made before the group scan, so every machine that
                    // passes the checks is updated, whether or not it belongs to any group.
                    machine.ManagedStatus = ManagedStatus.Discovered;
                    machineDao.Update(machine);

                    List<PhysicalGroup> groups = new List<PhysicalGroup>(pGroupDao.Enumerate(machine));
                    foreach (PhysicalGroup group in groups)
                    {


                        //ディスカバリ可能なグループかどうかを確認する
                        if (group.Type == PhysicalGroupType.Platform
                            || group.Type == PhysicalGroupType.Rack)
                        {
                            //登録が解除されるグループのリストを作成する
                            if (!unregistPhysicalGroupDictionary.ContainsKey(group.Identifier))
                            {
                                unregistPhysicalGroupDictionary.Add(group.Identifier, new List<Machine>());
                            }

                            unregistPhysicalGroupDictionary[group.Identifier].Add(machine);

                        }

                    }
                }

                // With no Platform or Rack memberships, the status changes are committed here and
                // no group is reserved.
                if (unregistPhysicalGroupDictionary.Keys.Count == 0)
                {
                    session.Commit();
                    return;
                }

                //更新対象となるグループに排他制御をかけて、物理サーバの登録の解除を行う
                List<PhysicalGroup> dbPGroups = new List<PhysicalGroup>();
                // Group ids whose group can no longer be read are dropped, so no detach is
                // attempted for them.
                foreach (Guid identifier in unregistPhysicalGroupDictionary.Keys)
                {
                    ZenvoNor.Model.PhysicalGroup dbPGroup = pGroupDao.Read(identifier);

                    if (dbPGroup != null)
                    {
                        dbPGroups.Add(dbPGroup);
                    }
                }

                // The groups are reserved only after the machine checks pass, inside the machine
                // reservation.
                using (ReserveResource rr2 = new ReserveResource(dbPGroups.ToArray()))
                {

                    foreach (PhysicalGroup pGroup in dbPGroups)
                    {
                        // Each group is read again under its reservation, and its collected
                        // machine list is detached in one call.
                        PhysicalGroup dbPGroup = pGroupDao.Read(pGroup.Identifier);
                        machineDao.Disconnect(dbPGroup, unregistPhysicalGroupDictionary[dbPGroup.Identifier]);

                    }
                    // A single commit stores all status changes and all detaches together.
                    session.Commit();
                }

            }
        }



        /// <summary>
        /// 物理マシンの移動を行います。
        /// </summary>
        /// <remarks>
        /// <para>
        /// 物理マシンの移動を行います。
        /// </para>
        /// <para>
        /// 本メソッドの引数machineIdentifierListには、移動する物理マシンの識別子をセットします。
        /// </para>
        /// <para>
        /// 引数sourcePhysicalGroupIdentifierには、移動前の物理グループの識別子を指定します
        /// </para>
        /// <para>
        /// 引数destinationPhysicalGroupIdentifierには、移動後の物理グループの識別子を指定します。
        /// </para>
        /// </remarks>
        /// <param name="machineIdentifierList">移動する物理マシンの識別子リスト</param>
        /// <param name="sourcePhysicalGroupIdentifier">移動前の物理グループの識別子</param>
        /// <param name="destinationPhysicalGroupIdentifier">移動後の物理グループの識別子</param>
        [SyncronizedEventPreprocessAttribute(OperationCategory.LPhysicalGroup | OperationCategory.EPhysicalGroup , OperationType.MOVEMACHINE, ScopeLevel.PhysicalGroup, RequiredRightsTypeAttribute.Administrator)]
        public void MoveMachine(Guid[] machineIdentifierList, Guid sourcePhysicalGroupIdentifier, Guid destinationPhysicalGroupIdentifier)
        {
            // Moves machines by connecting them to the destination group and then disconnecting
            // them from the source group.
            TryInvokeAdministrators(delegate()
            {
                Logger.DebugLogging(DLevel.ALL, "Source PhysicalGroup Identifier : " + sourcePhysicalGroupIdentifier);
                Logger.DebugLogging(DLevel.ALL, "Destination PhysicalGroup Identifier : " + destinationPhysicalGroupIdentifier);

                if (machineIdentifierList == null)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (machineIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                // Both group ids must be non-empty, but they are not checked against each other.
                if (sourcePhysicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "sourcePhysicalGroupIdentifier"));
                }
                if (destinationPhysicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "destinationPhisicalGroupIdentifier"));
                }

                ZenvoNor.Model.MachineCollection machines = new ZenvoNor.Model.MachineCollection();

                // The machines are read once, and the same collection is used for the connect and
                // for the disconnect.
                foreach (Guid identifier in machineIdentifierList)
                {
                    Logger.DebugLogging(DLevel.ALL, "Machine Identifier : " + identifier);
                    ZenvoNor.Model.Machine machine = DataAccess.Machine.Read(identifier);
                    machines.Add(machine);
                }

                ZenvoNor.Model.PhysicalGroup pGroup = DataAccess.PhysicalGroup.Read(destinationPhysicalGroupIdentifier);

                // Connecting comes first. If this call throws, the source group is left unchanged.
                DataAccess.Machine.Connect(pGroup, machines);

                // pGroup is reused to hold the source group for the disconnect.
                pGroup = DataAccess.PhysicalGroup.Read(sourcePhysicalGroupIdentifier);

                DataAccess.Machine.Disconnect(pGroup, machines);

                return true;
            }
            );
        }

        /// <summary>
        /// 展開先マシン情報を取得します。
        /// </summary>
        /// <remarks>
        /// <para>
        /// 本メソッドの引数machineIdentifierには、照会対象の展開先マシンの識別子を指定します。
        /// </para>
        /// </remarks>
        /// <param name="machineIdentifier">展開先マシンの識別子</param>
        /// <returns>展開先マシン</returns>
        [SyncronizedEventPreprocessAttribute(OperationCategory.LMachineDetail, OperationType.VIEW, ScopeLevel.ServerGroup | ScopeLevel.Machine, RequiredRightsTypeAttribute.Administrator, RequiredRightsTypeAttribute.SubAdmin, RequiredRightsTypeAttribute.Operator, RequiredRightsTypeAttribute.General)]
        public Model.Machine QueryMachine(Guid machineIdentifier)
        {
            // Returns null when the delegate's result is not a Model.Machine. The read itself can
            // also yield null.
            return TryInvokeUsers(delegate()
            {

                Logger.DebugLogging(DLevel.ALL, "Machine Identifier : " + machineIdentifier);
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                ZenvoNor.Model.Machine retVal = null;
                // The transaction is only read from. The try/finally disposes it even if GetDao or
                // Read throws.
                ZenvoNor.ConfigurationManagement.Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction();
                try
                {
                    ConfigurationManagement.Dao.Machine daoMachine = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                    // The flag is set on the DAO before Read, so this lookup is made with access
                    // history turned on.
                    daoMachine.AccessHistoryFlag = true;
                    retVal = daoMachine.Read(machineIdentifier);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
                // The result is logged whether or not a machine was found.
                Logger.MachineLogging(retVal);
                return retVal;
            }
            ) as Model.Machine;
        }

        /// <summary>
        /// 展開先マシン情報リストを取得します。
        /// </summary>
        /// <remarks>
        /// <para>
        /// 本メソッドの引数machineIdentifierListには、情報リストを取得する展開先マシンの識別子リストを指定します。
        /// </para>
        /// </remarks>
        /// <param name="machineIdentifierList">展開先マシンの識別子リスト</param>
        /// <returns>展開先マシンの情報リスト</returns>
        [SyncronizedEventPreprocessAttribute(OperationCategory.LMachineList, OperationType.VIEW | OperationType.VIEWTAG, ScopeLevel.ServerGroup | ScopeLevel.Machine,
            RequiredRightsTypeAttribute.Administrator, RequiredRightsTypeAttribute.SubAdmin, RequiredRightsTypeAttribute.General, RequiredRightsTypeAttribute.Operator,
            RequiredRightsTypeAttribute.Administrator | RequiredRightsTypeAttribute.RootScope, RequiredRightsTypeAttribute.Operator | RequiredRightsTypeAttribute.RootScope,
            RequiredRightsTypeAttribute.General | RequiredRightsTypeAttribute.RootScope)]
        public Model.MachineDetailCollection QueryMachines(Guid[] machineIdentifierList)
        {
            // The attribute lets Administrators, SubAdmins, Operators and General users in, both
            // with and without RootScope.
            return TryInvokeUsers(delegate()
            {
                // A null array gives ArgumentNullException, not ArgumentException.
                if (machineIdentifierList == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (machineIdentifierList.Length < 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }

                // This empty collection is replaced by the result of CollectMachineDetail.
                Model.MachineDetailCollection retVal = new Model.MachineDetailCollection();
                
                Model.MachineCollection machineList = new Model.MachineCollection();

                // One transaction serves both the machine reads and the detail collection.
                using (ZenvoNor.ConfigurationManagement.Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.MachineDetail  daoMachineDetail = transaction.GetDao<ConfigurationManagement.Dao.MachineDetail>();
                    ConfigurationManagement.Dao.Machine daoMachine = transaction.GetDao<ConfigurationManagement.Dao.Machine>();

                    // Ids are read in the order given. Any id with no stored machine aborts the
                    // query, and the error message names that id.
                    foreach (Guid identifier in machineIdentifierList)
                    {
                        Logger.DebugLogging(DLevel.TRACE, "Machine Identifier : " + identifier);

                        string identifierMessage = "Machine Identifier : " + identifier;

                        Model.Machine machine = daoMachine.Read(identifier);


                        if (machine == null)
                        {
                            throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, identifierMessage));
                        }
                        machineList.Add(machine);
                    }

                    // CollectMachineDetail runs on the same transaction with the machines in
                    // request order. An empty id array reaches it as an empty list.
                    retVal = CollectMachineDetail(transaction, machineList);
                }

                return retVal;
            }
            ) as Model.MachineDetailCollection;
        }
    }
#pragma warning restore 1591
}
