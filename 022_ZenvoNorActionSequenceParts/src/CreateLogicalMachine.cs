/*
 * Links a physical machine to a logical machine record in the configuration database, built from
 * the first unnamed computer system profile of a server definition. Lock adds lock targets from
 * the machine and definition parameters before the base lock runs. Invoke validates parameters and
 * skips virtual machines. Inside one transaction it then either maps the machine to an existing
 * logical machine, checks an already logical machine against the profile, or finds or creates the
 * counterpart machine. The counterpart is then connected and updated, and its manager is found
 * before committing. Results reach later parts through SetReturnValue.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Part that create Logical Machine.
    /// </summary>
    public class CreateLogicalMachine : PartBase
    {
        #region parameter keys

        /// <summary>
        /// In Invoke, MACHINE, SERVERDEFINITION and SERVERGROUP are read as inputs, with MACHINE
        /// also written back. MANAGER, ISCREATEDMACHINE and SPECIFIEDMACHINE are only written as
        /// return values.
        /// </summary>
        private const string SERVERGROUP = "targetMachineGroup";

        private const string MACHINE = "targetMachine";

        private const string SERVERDEFINITION = "targetMachineDefinition";

        private const string WORKGROUP = "workGroup";

        private const string MANAGER = "manager";

        private const string ISCREATEDMACHINE = "IsCreatedMachine";

        private const string SPECIFIEDMACHINE = "originMachine";

        #endregion parameter keys

        #region constructors

        /// <summary>
        /// constructor
        /// </summary>
        public CreateLogicalMachine()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.CreateLogicalMachine_PartsDescription;
            // Declares each key with its expected type. Lock targets are not added here but in
            // Lock, from the identifiers of the parameter values.
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(SERVERGROUP, typeof(Model.ServerGroup)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(MACHINE, typeof(Model.Machine)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(SERVERDEFINITION, typeof(Model.ServerDefinition)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(WORKGROUP, typeof(Model.ServerGroup)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(ISCREATEDMACHINE, typeof(bool)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(MANAGER, typeof(Model.Manager)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(SPECIFIEDMACHINE, typeof(Model.Machine)));
        }

        #endregion constructors

        /// <summary>
        /// Execute LOCK.
        /// </summary>
        public override void Lock()
        {
            // Only parameters that are present and of the right type add a lock: the machine with
            // Update, the definition with LockAwait, both by Identifier. base.Lock runs last so
            // these targets are registered first.
            Machine machine = this.PartsParams[MACHINE] as Machine;
            if (machine != null)
            {
                this.LockTarget.AddLockTargetId(machine.Identifier, ASLockManager.LockAction.Update, true);
            }
            ServerDefinition definition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (definition != null)
            {
                this.LockTarget.AddLockTargetId(definition.Identifier, ASLockManager.LockAction.LockAwait, true);
            }
            base.Lock();
        }

        #region PartBase methods

        /// <summary>
        /// Create logical machine processing
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// Required parameters have not been specified.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The machine UUID is empty.
        /// </exception>
        /// <exception cref="SystemProvisioning.FailOperationException">
        /// The profile is not found.
        /// </exception>
        public override void Invoke()
        {
            // The target machine is obtained.
            Machine machine = this.PartsParams[MACHINE] as Machine;
            // The machine is checked first and then stored as the origin machine, so that return
            // value is already set even if the definition or group check below fails.
            if (machine == null)
            {
                this.ThrowArgumentException(MACHINE);
            }
            // Specified machine is registered to "OriginMachine" so that it can be referred from the following parts.
            SetReturnValue(SPECIFIEDMACHINE, machine);

            // Server definition is acquired.
            ServerDefinition definition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (definition == null)
            {
                this.ThrowArgumentException(SERVERDEFINITION);
            }
            // Server group is acquired.
            ServerGroup group = this.PartsParams[SERVERGROUP] as ServerGroup;
            if (group == null)
            {
                this.ThrowArgumentNullException(SERVERGROUP);
            }

            // In the case of VM
            if (machine.Type.HasFlag(MachineType.VM) || machine.Type.HasFlag(MachineType.VMGuest))
            {
                // Processing is skipped.
                this.Logger(ZenvoNor.DLevel.INFO, "Processing is skipped.(Machine is VM)");
                // A VM or VM guest ends the part before any transaction is opened, with only the
                // origin machine returned.
                return;
            }

            // Declared outside the transaction because its final value is returned after the using
            // block closes.
            Machine returnMachine = null;
            // CMDB object is acquired.
            using (var cmdb = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // DaoGroup is acquired.
                var physicalGroupDao = cmdb.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
                // DaoMachine is acquired.
                var machineDao = cmdb.GetDao<ConfigurationManagement.Dao.Machine>();
                // DaoComputerSystem is acquired.
                var computerProfileDao = cmdb.GetDao<ConfigurationManagement.Dao.ComputerSystemProfile>();
                // DaoNetworkProfile is acquired.
                var networkProfileDao = cmdb.GetDao<ConfigurationManagement.Dao.NetworkProfile>();

                // Get logical machine from machine.
                returnMachine = machineDao.ReadLogical(machine);
                // When the machine already has a logical machine, that one is returned as MACHINE,
                // locked, and used as machine for the rest of the method. The LM check, the
                // location copy and the final Connect all work on it.
                if (returnMachine != null)
                {
                    SetReturnValue(MACHINE, returnMachine);
                    this.StatusDescriptionWithLevel(this,
                        new MessageEventArgs(
                            string.Format(CultureInfo.InvariantCulture,
                                          Resource.LogicalMachine_Info_ChangeMachine,
                                          machine.Name,
                                          returnMachine.Name),
                            EventHistoryLevel.INFO,
                            Progress));
                    PartsUtility.LockResourceWithRetry(this, returnMachine.Identifier, ASLockManager.LockAction.Update, true);
                    machine = returnMachine;
                }
                // Profile is retrieved.
                ComputerSystemProfile profile = null;
                // Takes the first profile of the definition whose NamedFlag is false, passing over
                // named ones.
                foreach (var p in computerProfileDao.Enumerate(definition))
                {
                    if (!p.NamedFlag)
                    {
                        profile = p;
                        break;
                    }
                }
                // With no unnamed profile the part ends without reaching Commit. A MACHINE value
                // set by the logical lookup above still stands.
                if (Object.Equals(null, profile))
                {
                    this.Logger(ZenvoNor.DLevel.INFO, "Processing is skipped.(The profile is not found.)");
                    return;
                }

                // An already logical machine is only checked, never changed. A non-empty Path must
                // equal the profile name, and a set UUID must yield a Utility.CreateUuidList list
                // containing the profile UUID. Either mismatch fails; otherwise the part ends
                // without reaching Commit.
                if (machine.MachineSubType.HasFlag(MachineSubType.LM))
                {
                    if (!String.IsNullOrEmpty(machine.Path) && !machine.Path.Equals(profile.ProfileName, StringComparison.CurrentCulture))
                        this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.FailedToCreateLogicalMachine,
                            ZenvoNor.ActionSequence.Resource.FailedToConflictProfileName);

                    if (machine.Uuid != Guid.Empty)
                    {
                        var machineUuid = machine.Uuid;
                        if (!Utility.CreateUuidList(machineUuid.ToByteArray()).Contains(profile.Uuid))
                            this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.FailedToCreateLogicalMachine,
                                ZenvoNor.ActionSequence.Resource.FailedToConflictUuid);
                    }

                    this.Logger(ZenvoNor.DLevel.INFO, "Processing is skipped.(The machine is already a logical machine.)");
                    return;
                }

                // The machine must have a UUID.
                if (machine.Uuid == Guid.Empty)
                {
                    // An empty UUID cannot be compared with the profile, so it fails rather than
                    // being skipped.
                    this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.FailedToCreateLogicalMachine,
                            ZenvoNor.ActionSequence.Resource.FailedToInvalidUUID);
                }

                // The same list check as for logical machines: a match means the profile's UUID
                // belongs to this machine, so nothing is created.
                if (Utility.CreateUuidList(machine.Uuid.ToByteArray()).Contains(profile.Uuid))
                {
                    // In the case of physical machine profile
                    this.Logger(ZenvoNor.DLevel.INFO, "Processing is skipped.(The machine is same UUID as the profile.)");
                    return;
                }
                // Search corresponding machine with UUIDList from Machine.
                returnMachine = machineDao.ReadByUuidList(Utility.CreateUuidList(profile.Uuid.ToByteArray()));

                // Corresponding machine is not found
                if (returnMachine == null)
                {
                    // network profile for search
                    NetworkProfile netProfile = null;
                    // Fallback when no machine matches the profile's UUID list. The first network
                    // interface profile is taken, and the first machine found by its address is
                    // used. With no interface or no match, returnMachine stays null.
                    foreach (var network in networkProfileDao.Enumerate(profile.Identifier, ResourceType.NetworkInterface, 1))
                    {
                        netProfile = network;
                        break;
                    }
                    if (netProfile != null)
                    {
                        foreach (Machine find in machineDao.Find(netProfile.Address))
                        {
                            returnMachine = find;
                            break;
                        }
                    }
                }

                // A counterpart that already carries the LM subtype cannot be reused and fails
                // with the running-host message.
                if (!Object.Equals(returnMachine, null) &&
                    returnMachine.MachineSubType.HasFlag(MachineSubType.LM))
                {
                    // In the case of logical machine
                    this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.FailedToCreateLogicalMachine,
                            ZenvoNor.ActionSequence.Resource.CreateLogicalMachine_Failed_RunningHost);
                }

                // An existing counterpart is only reported. Otherwise a new machine is created
                // from the definition's host name and the profile UUID, and ISCREATEDMACHINE is
                // set to true only on that path.
                if (!Object.Equals(returnMachine, null))
                {
                    this.StatusDescriptionWithLevel(this,
                        new MessageEventArgs(
                            string.Format(CultureInfo.InvariantCulture,
                                          Resource.LogicalMachine_Info_ExistingFound,
                                          returnMachine.Name),
                            EventHistoryLevel.INFO,
                            Progress));
                }
                else
                {
                    // Machine is newly created.
                    returnMachine = new Machine();
                    returnMachine.Name = definition.HostName;
                    returnMachine.Uuid = profile.Uuid;
                    returnMachine.MaintenanceStatus = MaintenanceStatus.NORMAL;
                    returnMachine.Type |= MachineType.MachineConnectedWithLicense;
                    machineDao.Create(returnMachine);
                    SetReturnValue(ISCREATEDMACHINE, true);
                    this.StatusDescriptionWithLevel(this,
                        new MessageEventArgs(
                            string.Format(CultureInfo.InvariantCulture,
                                            Resource.LogicalMachine_Info_CreateMachine,
                                            returnMachine.Name),
                            EventHistoryLevel.INFO,
                            Progress));
                }
                // Whether found or created, the counterpart is locked with retry before it is
                // modified.
                PartsUtility.LockResourceWithRetry(this, returnMachine.Identifier, ASLockManager.LockAction.Update, true);

                // An unmanaged counterpart joins a group of machine. The first ManagementServer
                // group is taken, then replaced by the first Folder group if one exists, so for a
                // machine in both, the Folder wins. With neither, no group connection is made.
                if (returnMachine.ManagedStatus != ManagedStatus.MANAGED)
                {
                    // Physical group for search
                    PhysicalGroup parentGroup = null;
                    // Get Physical group managedserver from machine.
                    foreach (var one in physicalGroupDao.Enumerate(machine, PhysicalGroupType.ManagementServer))
                    {
                        parentGroup = one;
                        break;
                    }
                    // Get physical group parent from machine.
                    foreach (var two in physicalGroupDao.Enumerate(machine, PhysicalGroupType.Folder))
                    {
                        parentGroup = two;
                        break;
                    }
                    if (parentGroup != null)
                    {
                        machineDao.Connect(parentGroup, new System.Collections.Generic.List<Model.Machine>() { returnMachine });
                    }
                }
                // A counterpart without a UUID takes the profile UUID unless ProtectFlag is set.
                // This change and the settings below are written by the single Update that
                // follows.
                if (returnMachine.Uuid == Guid.Empty && !returnMachine.ProtectFlag)
                {
                    returnMachine.Uuid = profile.Uuid;
                    this.StatusDescriptionWithLevel(this,
                        new MessageEventArgs(
                        string.Format(CultureInfo.InvariantCulture,
                                        Resource.LogicalMachine_Info_UpdateUUID,
                                        returnMachine.Name),
                        EventHistoryLevel.INFO,
                        Progress));
                }
                // Saving information from machine profile is started.
                returnMachine.Path = profile.ProfileName;
                // Location comes from machine, which is the logical machine if one was found at
                // the start. The LM subtype is OR-ed into existing subtypes before the update and
                // the Connect to machine.
                returnMachine.Location = machine.Location;
                returnMachine.ManagedStatus = ManagedStatus.MANAGED;
                returnMachine.ManagedSubStatus = ManagedSubStatus.CONNECT;
                returnMachine.MachineSubType |= MachineSubType.LM;
                machineDao.Update(returnMachine);
                machineDao.Connect(returnMachine, machine);

                // Manager for search
                Manager mng = null;
                var mngMgrDao = cmdb.GetDao<ConfigurationManagement.Dao.Manager>();
                // The first MANAGER entry is looked up on the counterpart, then on machine. If
                // neither has one, the part fails before Commit is reached.
                foreach (var one in mngMgrDao.Enumerate(returnMachine, ManagerType.MANAGER))
                {
                    mng = one;
                    break;
                }
                // manager is not found.
                if (mng == null)
                {
                    // Manager is obtained from machine.
                    foreach (var one in mngMgrDao.Enumerate(machine, ManagerType.MANAGER))
                    {
                        mng = one;
                        break;
                    }
                }
                // The manager is not found.
                if (mng == null)
                {
                    this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.FailedToCreateLogicalMachine,
                        ZenvoNor.ActionSequence.Resource.CreateLogicalMachine_Failed_NotFoundDPM);
                }

                SetReturnValue(MANAGER, mng);

                // Commit is reached only after every check above has passed. Each earlier return
                // or failure leaves the block without it.
                cmdb.Commit();
            }
            // Set after the transaction closes, so later parts receive the counterpart here only
            // on this full path.
            SetReturnValue(MACHINE, returnMachine);
        }

        #endregion
    }
}
