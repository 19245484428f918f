namespace ZenvoNor.ActionSequence.Parts
{
    using ZenvoNor;
    using ZenvoNor.Model;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.IO.Compression;

    using ZenvoNor.ConfigurationManagement;

    using ZenvoNor.Provider;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.ActionSequence;

    /// <summary>
    /// Checks that a master server may join a virtual-host server group, and fails the sequence
    /// when power-on cannot be done or the group's resource group does not match the machine's
    /// manager and datacenters.
    /// </summary>
    public class CanMasterServerRegisterToVMServerGroup : PartBase
    {
        private const string MACHINE = "Machine";
        private const string SERVERGORUP = "serverGroup";

        private Machine machine;
        private ServerGroup serverGroup;

        private Manager rootManager;
        private PhysicalGroupCollection datacenters;

        public CanMasterServerRegisterToVMServerGroup()
        {
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(SERVERGORUP, typeof(ServerGroup)));

            // The machine is write-locked for the whole part, so no other sequence changes it
            // while the power-on support and relations are read.
            this.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Write, true);

            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CanMasterServerRegisterToVMServerGroup_PartsDescription;
        }

        public override void Invoke()
        {
            // IronSystemCenter when it fails to register a master server(where an instance of RegisterMasterServerToIronSystemCenter Part finishes with a UnmatchNotPublicFromExternalNetwork error), the master server being registered has the risk of being left behind and then an empty server group being registered from a statge where PowerOn and scan are done.
            // Such an empty server group being registered should be deleted.
            // In addition to IronSystemCenter, PowerOn and scan remain to be done for VMware.
            // This Part specifies whether to do necessary processes or not by including this judgement in the parameters of AS.

            // param
            ValidateParameter();

            // setting does not require registration of vm server.
            if (serverGroup.Type != ServerGroupType.VMServer)
            {
                // Non-VMServer groups are not an error: the part returns without checks and
                // without failing.
                this.Logger(DLevel.DEBUG, String.Format("MachineType is not VMServer({0})", serverGroup.Type.ToString()));
                return;
            }

            this.Progress = 2;

            // A power-on request operation is tried first; a plain power-on operation is only
            // looked up when no request operation exists.
            IOperation[] operation = OperationFactory.PowerOnRequest(machine);
            if (operation == null || operation.Length == 0)
            {
                IOperation[] poweronOperation = OperationFactory.PowerOn(machine);
                if (poweronOperation == null || poweronOperation.Length == 0)
                {
                    // With no power-on operation at all, a guest OS already on only raises a
                    // warning and the checks go on; otherwise the part fails.
                    bool supportGOSPowerOff = VMOperationUtil.IsGuestOsStatusOn(machine);

                    if (supportGOSPowerOff == true)
                    {
                        this.StatusDescriptionWithLevel(this, new ZenvoNor.MessageEventArgs(String.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.CanMasterServerRegisterToVMServerGroup_PowerOnNotSupport, machine.Name), EventHistoryLevel.Warning, Progress));
                    }
                    else
                    {
                        this.ThrowFailOperationException(
                            String.Format(CultureInfo.InstalledUICulture, ZenvoNor.ActionSequence.Resource.CanMasterServerRegisterToVMServerGroup_NoRegisterMasterMachine, machine.Name));
                    }
                }
            }

            // A group with no resource group has nothing to match, so the manager and datacenter
            // lookup is skipped and the part succeeds.
            if (serverGroup.ResourceGroupId == Guid.Empty)
            {
                return;
            }

            // Fills rootManager and datacenters, and throws if either cannot be found, so the
            // match below always sees both set.
            this.GetVMServerMachineRelationInfo();

            if (!VMOperationUtil.IsMatchVMServerGroup(rootManager, datacenters, serverGroup))
            {
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CanMasterServerRegisterToVMServerGroup_UnMatchSetting);
            }
        }

        private void ValidateParameter()
        {
            machine = this.PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            serverGroup = this.PartsParams[SERVERGORUP] as ServerGroup;
            if (serverGroup == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ServerGroupInfo);
            }
        }

        /// <summary>
        /// Takes the first manager of a virtualization type in enumeration order, and collects
        /// every datacenter-type physical group of the machine.
        /// </summary>
        private void GetVMServerMachineRelationInfo()
        {
            // manager
            foreach (Manager m in DataAccess.Manager.Enumerate(machine))
            {
                if (m.Type == ManagerType.VCenter ||
                    m.Type == ManagerType.VCenterRoot ||
                    m.Type == ManagerType.ScvmmRoot ||
                    m.Type == ManagerType.PvmRoot ||
                    m.Type == ManagerType.Pvm ||
                    m.Type == ManagerType.LcAppliance)
                {
                    rootManager = m;
                    // Only the first matching manager is used, even when the machine has more than
                    // one.
                    break;
                }
            }
            // rootManager is guaranteed to be not null from the processes before here.
            if (rootManager == null)
            {
                this.Logger(DLevel.ERROR, "rootManager Id is Invalid");
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CanMasterServerRegisterToVMServerGroup_UnMatchSetting);
            }

            // datacenter
            datacenters = new PhysicalGroupCollection();
            foreach (PhysicalGroup pgrp in DataAccess.PhysicalGroup.Enumerate(machine))
            {
                if (pgrp.Type == PhysicalGroupType.DataCenter)
                {
                    datacenters.Add(pgrp);
                }
            }
            // A machine in no datacenter fails with the same mismatch message as a failed group
            // match.
            if (datacenters.Count == 0)
            {
                this.Logger(DLevel.ERROR, "datacenter Id is Invalid");
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CanMasterServerRegisterToVMServerGroup_UnMatchSetting);
            }
        }
    }
}
