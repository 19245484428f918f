/*
 * Gives a running virtual machine a cost (its Capacity) and reserves that cost on the machine's VM
 * server. Invoke first checks the Machine, ServerGroup and ServerDefinition parameters and rereads
 * the machine. Lost or non-virtual machines end normally at that point. The capacity comes from
 * the first source that has one: an existing nonzero Capacity, then the machine profile cost, then
 * the VMDefaultCost general parameter; if none does, the part fails. Each successful path calls
 * ReserveCostToVMServer, which sets vmServer and reserveCostFlg. It then checks the server's
 * connection and may add a network subtype from the first template before the machine is saved.
 * Unlock uses the shared vm, vmServer and reserveCostFlg fields to release a reservation that
 * succeeded.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;

    /// <summary>
    /// Implementation class of "SP-300-00006:SetVMCost"Phase
    /// </summary>
    public class SetVMCostAtRunning : PartBase
    {
        /// <summary>Parameter key name of Machine</summary>
        private const string MACHINE = "Machine";

        /// <summary>Parameter key name of ServerGroup</summary>
        private const string keyServerGroup = "ServerGroup";

        /// <summary>Parameter key name of ServerDefinition</summary>
        private const string keyServerDefinition = "ServerDefinition";

        /// <summary>The key value for VMDefaultCost.</summary>
        private const string VMDefaultCost = "VMDefaultCost";

        /// <summary>Key value of a skipNetwork.</summary>
        private const string skipNetwork = "skipNetwork";

        /// <summary>Machine information to operate.</summary>
        private Machine vm;

        /// <summary>Manager information</summary>
        private Manager vmServer;

        /// <summary>Specifying whether a resource is once reserved or not.</summary>
        private bool reserveCostFlg = false;

        /// <summary>
        /// Initializes a new instance of the SetVMCostAtRunning class.
        /// </summary>
        public SetVMCostAtRunning()
            : base()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.SetVMCostAtRunning_PartsDescription;

            // Invoke reads the first three keys. skipNetwork is declared as a bool, but Invoke
            // only writes it as a return value, and only with false.
            ParamKeyList.Add(new KeyValuePair<String, Type>(MACHINE, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(keyServerGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(keyServerDefinition, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(skipNetwork, typeof(bool)));

            // The machine gets a write lock because Invoke changes its capacity and subtype. The
            // group and definition are only read, so they get read locks.
            LockTarget.AddLockTargetKey(
                MACHINE, ASLockManager.LockAction.Write, true);
            LockTarget.AddLockTargetKey(
                keyServerGroup, ASLockManager.LockAction.Read, true);
            LockTarget.AddLockTargetKey(
                keyServerDefinition, ASLockManager.LockAction.Read, true);
        }

        /// <summary>
        /// The method which executes SetVMCostAtRunning.
        /// </summary>
        public override void Invoke()
        {
            // Each parameter is cast with as. A null value or one of another type becomes null and
            // is reported under its key name.
            vm = PartsParams[MACHINE] as Machine;
            if (vm == null)
            {
                ThrowArgumentNullException(MACHINE);
            }
            ServerGroup serverGroup = PartsParams[keyServerGroup] as ServerGroup;
            if (serverGroup == null)
            {
                ThrowArgumentNullException(keyServerGroup);
            }
            ServerDefinition serverDefinition = PartsParams[keyServerDefinition] as ServerDefinition;
            if (serverDefinition == null)
            {
                ThrowArgumentNullException(keyServerDefinition);
            }

            // Read the latest machine information
            vm = ZenvoNor.DataAccess.Machine.Read(vm.Identifier);
            // The part fails when no stored machine matches the identifier. The return after the
            // throw helper runs only if that helper returns.
            if (vm == null)
            {
                ThrowFailOperationException(string.Format(
                      ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, MACHINE));
                return;
            }

            // The reread machine is set as the return value before any early exit, so it is
            // published even when the type checks end the part.
            SetReturnValue(MACHINE, vm);
            // Type is tested as bit flags. A machine with the LostVirtualMachine bit ends normally
            // first, whatever its other bits. Any machine without the VirtualMachine bit also ends
            // normally, and no cost is set for it.
            if ((vm.Type & MachineType.LostVirtualMachine) > 0)
            {
                Logger(DLevel.INFO, "Since the machine type is LostVirtualMachine, a normal end is carried out.");
                return;
            }
            if ((vm.Type & MachineType.VirtualMachine) == 0)
            {
                Logger(DLevel.INFO, "Since the machine type is not VirtualMachine, a normal end is carried out.");
                return;
            }

            // scenarios may be left unset when the template lookup fails. Each branch indexes it
            // only when ret is 0.
            ScenarioCollection scenarios = null;
            using (GetTargetGroupAndServerUtl util = new GetTargetGroupAndServerUtl(this.JobId))
            {
                // ret is the lookup result, and 0 means success. Only the nonzero-capacity branch
                // logs a nonzero ret. The other branches skip the subtype update without logging
                // it.
                int ret = util.GetTemplateIDInGroup(serverGroup, serverDefinition, out scenarios);
                // Example: Capacity 0, a profile cost of 0 and a VMDefaultCost value of "4" skip
                // the profile branch and end with Capacity 4. A Capacity of 8 is kept as it is.
                if (vm.Capacity != 0)
                {
                    // vm.Capacity is not 0
                    Logger(DLevel.TRACE, string.Format("Since the vm Capacity is {0}, a normal end is carried out.", vm.Capacity));
                    // Reservation must come before GetConnectionStatus, because
                    // ReserveCostToVMServer is what assigns vmServer.
                    ReserveCostToVMServer();
                    if (GetConnectionStatus(vmServer) == ConnectionStatus.Connected)
                    {
                        // skipNetwork is set to false only when the VM server reports Connected.
                        // In every other case no skipNetwork return value is written.
                        SetReturnValue(skipNetwork, false);
                    }
                    if (ret != 0)
                    {
                        Logger(DLevel.ERROR, "GetTemplateIDInGroup error:{0}", ret.ToString());
                    }
                    else
                    {
                        // Only the first template found is used to adjust the machine subtype.
                        if (scenarios.Count <= 0)
                        {
                            Logger(DLevel.ERROR, "Get no template");
                        }
                        else
                        {
                            UpdateMachineSubType(vm, scenarios[0]);
                        }
                    }

                    // This branch saves through the data-access layer without a transaction. The
                    // profile branch saves through the transaction's machine DAO and then commits.
                    ZenvoNor.DataAccess.Machine.Update(vm);
                }
                else
                {
                    // vm.Capacity is 0
                    using (Transaction tx = Cmdb.Default.GetTransaction())
                    {
                        // This transaction is committed only when a usable profile cost is found.
                        // Otherwise it is disposed without Commit, and the default cost is looked
                        // up in a new transaction.
                        ZenvoNor.ConfigurationManagement.Dao.MachineProfile machineProfileDao = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineProfile>();
                        ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                        ZenvoNor.Model.MachineProfile machinePro = machineProfileDao.GetMachineProfile(serverDefinition, serverGroup);
                        // A null profile, a null ComputerSystemProfile or a cost of 0 each fall
                        // through to the VMDefaultCost lookup.
                        if (machinePro != null && machinePro.ComputerSystemProfile != null && machinePro.ComputerSystemProfile.Cost != 0)
                        {
                            // Capacity is set before ReserveCostToVMServer because that method
                            // logs vm.Capacity and passes vm to the reservation.
                            vm.Capacity = machinePro.ComputerSystemProfile.Cost;
                            ReserveCostToVMServer();
                            if (GetConnectionStatus(vmServer) == ConnectionStatus.Connected)
                            {
                                SetReturnValue(skipNetwork, false);
                            }
                            if (ret == 0)
                            {
                                if (scenarios.Count <= 0)
                                {
                                    Logger(DLevel.ERROR, "Get no template");
                                }
                                else
                                {
                                    UpdateMachineSubType(vm, scenarios[0]);
                                }
                            }

                            // The machine is saved through this transaction's DAO and then
                            // committed. The return skips the default-cost lookup.
                            machineDao.Update(vm);
                            tx.Commit();
                            Logger(DLevel.TRACE, "Get machine profile Cost Value:{0}", machinePro.ComputerSystemProfile.Cost.ToString());
                            return;
                        }
                    }

                    using (Transaction tx = Cmdb.Default.GetTransaction())
                    {
                        // In this transaction the DAO is used only to read the parameter. The
                        // machine is saved through DataAccess.Machine.Update, and this transaction
                        // is never committed.
                        ZenvoNor.ConfigurationManagement.Dao.GeneralParameter generalPara = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                        ZenvoNor.Model.GeneralParameter defaultValue = generalPara.Read(VMDefaultCost);
                        if (defaultValue != null)
                        {
                            // int.Parse needs an integer string. "4" gives Capacity 4, but "4.5"
                            // or an empty value throws a FormatException.
                            vm.Capacity = int.Parse(defaultValue.Value);
                            ReserveCostToVMServer();
                            if (GetConnectionStatus(vmServer) == ConnectionStatus.Connected)
                            {
                                SetReturnValue(skipNetwork, false);
                            }
                            if (ret == 0)
                            {
                                if (scenarios.Count <= 0)
                                {
                                    Logger(DLevel.ERROR, "Get no template");
                                }
                                else
                                {
                                    UpdateMachineSubType(vm, scenarios[0]);
                                }
                            }

                            ZenvoNor.DataAccess.Machine.Update(vm);
                            Logger(DLevel.TRACE, "Get default Cost Value:{0}", defaultValue.Value);
                            return;
                        }
                    }

                    // Reached only when Capacity was 0 and neither the profile nor the
                    // VMDefaultCost parameter supplied a value.
                    ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.SetVMCostAtRunning_CannotGetDefaultCost);
                }
            }
        }

        /// <summary>
        /// It acquires manager information from forming machine information,
        /// and reserves capacity to a VMserver.
        /// </summary>
        private void ReserveCostToVMServer()
        {
            // Scans the machine's managers and keeps the first one whose type is one of the four
            // VM-server types. The break ends the scan as soon as vmServer is set.
            IEnumerable<Manager> managers = ZenvoNor.DataAccess.Manager.Enumerate(vm);
            foreach (Manager manager in managers)
            {
                if ((manager.Type == ManagerType.VM_TRIAL_NET) || (manager.Type == ManagerType.VmServer) || (manager.Type == ManagerType.VMEraEnterpriseServer) || (manager.Type == ManagerType.VMEraPrivateServer))
                {
                    vmServer = manager;
                }

                if (vmServer != null)
                {
                    break;
                }
            }

            string err;
            // If no manager of those types is related to the machine, the part fails with a
            // message naming the machine.
            if (vmServer == null)
            {
                err = string.Format(ZenvoNor.ActionSequence.Resource.SetVMCostAtRunning_VMNoRelation, vm.Name);
                ThrowFailOperationException(err);
            }

            Logger(DLevel.DEBUG, "PowerStatus of terget vm:{0}", vm.PowerStatus.ToString());
            // Cost is reserved only for a powered-on machine. For any other power state the caller
            // still saves the capacity, but nothing is reserved and reserveCostFlg stays false.
            if (vm.PowerStatus != PowerStatus.On)
            {
                return;
            }

            Logger(DLevel.DETAIL, "Reserve Cost:{0}", vm.Capacity);
            // reserveCostFlg records a successful reservation so that Unlock can release it. A
            // false result fails the part with the CapacityOver message, naming the server host
            // and the VM.
            reserveCostFlg = CostReservation.Instance.Reserve(vmServer, vm);
            if (reserveCostFlg == false)
            {
                err = string.Format(ZenvoNor.ActionSequence.Resource.SetVMCostAtRunning_CapacityOver,
                        VMOperationUtil.GetHostName(vmServer),  vm.Name);
                ThrowFailOperationException(err);
            }
        }

        /// <summary>Lock release when cancel.</summary>
        public override void Unlock()
        {
            // The reservation is released only if one succeeded. The flag is then cleared, so a
            // second Unlock does not call Unreserve again.
            base.Unlock();

            if (reserveCostFlg)
            {
                CostReservation.Instance.Unreserve(vmServer, vm);
                reserveCostFlg = false;
            }
        }

        /// <summary>
        /// It gets operation of GetConnectionStatus from the manager instance.
        /// </summary>
        /// <param name="manager">Manager instance</param>
        /// <returns>Connection status(Connected/Disconnected/Unknown)</returns>
        private ConnectionStatus GetConnectionStatus(Manager manager)
        {
            // Returns Unknown when no provider supports the manager or when the provider records
            // an exception. The caller acts only on Connected.
            ConnectionStatus connectionStatus = ConnectionStatus.Unknown;
            IGetConnectionStatus providerInstance = ZenvoNor.Provider.OperationFactory.GetConnectionStatus(manager);
            if (providerInstance == null)
            {
                Logger(DLevel.ERROR, "GetConnectionStatus {0} : not supported", manager.HostName);
                return connectionStatus;
            }

            // Failure is read from the provider's Exception property after Invoke returns.
            providerInstance.Invoke();
            if (providerInstance.Exception != null)
            {
                // HostName falls back to an empty string only for this error message. The other
                // log calls pass manager.HostName as it is.
                string HostName = string.Empty;
                if (manager.HostName != null)
                {
                    HostName = manager.HostName;
                }

                Logger(DLevel.ERROR, "GetConnectionStatus {0} : failed --> {1}", HostName, providerInstance.Exception.Message);
                return connectionStatus;
            }

            connectionStatus = providerInstance.ConnectionStatus;
            Logger(DLevel.DEBUG, "GetConnectionStatus {0} : {1}", manager.HostName, connectionStatus.ToString());

            return connectionStatus;
        }

        /// <summary>
        /// Adds one network subtype flag taken from the template type. It does so only when the
        /// machine has none of the listed subtypes and the template has the Net bit. NetDynamic
        /// wins, then NetMMA, then NetMMS, and otherwise Dynamic is added. Example: a template with
        /// Net and NetMMA but not NetDynamic adds StaticMacMoveAddress.
        /// </summary>
        private void UpdateMachineSubType(Machine machine, Scenario template)
        {
            Logger(DLevel.DEBUG, "MachineSubType : {0}", machine.MachineSubType.ToString());
            Logger(DLevel.DEBUG, "Template Type: {0}", template.Type.ToString());

            // All four flags this method can add are in this list. Once one of them is set, later
            // calls return here and never add a second one.
            if ((machine.MachineSubType & MachineSubType.Dynamic) == MachineSubType.Dynamic
                || (machine.MachineSubType & MachineSubType.StaticMacMoveAddress) == MachineSubType.StaticMacMoveAddress
                || (machine.MachineSubType & MachineSubType.SharingStorage) == MachineSubType.SharingStorage
                || (machine.MachineSubType & MachineSubType.DynamicMacMoveAddress) == MachineSubType.DynamicMacMoveAddress
                || (machine.MachineSubType & MachineSubType.Private) == MachineSubType.Private
                || (machine.MachineSubType & MachineSubType.Public) == MachineSubType.Public
                || (machine.MachineSubType & MachineSubType.DynamicCloud) == MachineSubType.DynamicCloud)
            {
                return;
            }

            if ((template.Type & ScenarioType.Net) != ScenarioType.Net)
            {
                return;
            }

            if ((template.Type & ScenarioType.NetDynamic) == ScenarioType.NetDynamic)
            {
                // The flag is ORed in, so existing subtype bits are kept. The change is saved only
                // when the caller updates the machine.
                machine.MachineSubType |= MachineSubType.DynamicMacMoveAddress;
            }
            else if ((template.Type & ScenarioType.NetMMA) == ScenarioType.NetMMA)
            {
                machine.MachineSubType |= MachineSubType.StaticMacMoveAddress;
            }
            else if ((template.Type & ScenarioType.NetMMS) == ScenarioType.NetMMS)
            {
                machine.MachineSubType |= MachineSubType.SharingStorage;
            }
            else
            {
                machine.MachineSubType |= MachineSubType.Dynamic;
            }

            Logger(DLevel.DEBUG, "Updated MachineSubType : {0}", machine.MachineSubType.ToString());
        }
    }
}
