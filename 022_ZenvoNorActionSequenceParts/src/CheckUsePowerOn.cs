/*
 * Decides whether a VM server should be started with a power-on operation, and returns the choice
 * as the isUsePowerOn boolean. Invoke validates its parameters, then stops unless the server group
 * has the VMServer type flag. For a machine flagged LogicalServer, the answer comes from the
 * machine itself: true only when it is both VIO-managed and VMware, and otherwise only a log entry
 * is written. For other machines, it reads the group's resource group as a data center and answers
 * true when a VCenter or VCenterRoot manager is enumerated for it.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using ZenvoNor;
    using ZenvoNor.Model;
    using System;
    using System.Collections.Generic;
    using System.IO.Compression;

    using ZenvoNor.ConfigurationManagement;

    using ZenvoNor.Provider;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.ActionSequence;

    public class CheckUsePowerOn : PartBase
    {
        public const string VMSERVERMACHINE = "vmServerMachine";
        public const string SERVERDEFINITION = "serverDefinition";
        public const string SERVERGORUP = "serverGroup";
        public const string ISUSEPOWERON = "isUsePowerOn";

        private Machine vmServerMachine;
        private ServerDefinition serverDefinition;
        private ServerGroup serverGroup;
        /// <summary>
        /// Set to true only on the power-on paths; Invoke returns it through SetReturnValue.
        /// </summary>
        bool isUsePowerOn;

        public CheckUsePowerOn()
        {
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(VMSERVERMACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(SERVERGORUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(ISUSEPOWERON, typeof(Boolean)));

            this.LockTarget.AddLockTargetKey(VMSERVERMACHINE, ASLockManager.LockAction.Write, true);

            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CheckUsePowerOn_PartsDescription;
        }

        public override void Invoke()
        {
            ValidateParameter();

            // A group without the VMServer flag returns without setting any return value.
            if (!IsVMServerModel(serverGroup))
            {
                return;
            }

            // Get VMServer Info
            if (IsVMServer())
            {
                // On this branch the return value is set only when power-on is chosen; the
                // non-VMware case returns without setting isUsePowerOn.
                if (IsVioAndVMware())
                {
                    base.Logger(DLevel.ERROR, "{0} is logical, VMServer and VMware. PowerOn invoke.", vmServerMachine.Name);
                    isUsePowerOn = true; 
                    this.SetReturnValue(ISUSEPOWERON, isUsePowerOn);
                }
                else
                {
                    base.Logger(DLevel.ERROR, "{0} is vmserver. Startup invoke.", vmServerMachine.Name);
                }
                return;
            }

            // Get DataCenter
            PhysicalGroup dc = GetDataCenterInfo(serverGroup);

            // Decide isVMware
            if (IsManagedVmware(dc))
            {
                isUsePowerOn = true;
            }

            // Reached only for machines without the LogicalServer flag. The result is false when
            // the group has an empty resource group, when the data center read gives null, or when
            // no VCenter-type manager is enumerated.
            this.SetReturnValue(ISUSEPOWERON, isUsePowerOn);
        }

        /// <summary>
        /// Validate parameter
        /// </summary>
        private void ValidateParameter()
        {
            vmServerMachine = this.PartsParams[VMSERVERMACHINE] as Machine;
            if (vmServerMachine == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            serverGroup = this.PartsParams[SERVERGORUP] as ServerGroup;
            if (serverGroup == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ServerGroupInfo);
            }

            // Unlike a missing machine or group, a missing server definition is first read from
            // the VM server machine, and the part fails only if that read also gives null.
            serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (serverDefinition == null)
            {
                serverDefinition = DataAccess.ServerDefinition.Read(vmServerMachine);
                if (serverDefinition == null)
                {
                    this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ServerDefinitionInfo);
                }
            }
        }

        private PhysicalGroup GetDataCenterInfo(ServerGroup servergroup)
        {
            // An empty ResourceGroupId yields null without a read, and IsManagedVmware treats null
            // as not VMware.
            if (servergroup.ResourceGroupId == Guid.Empty)
            {
                return null;
            }

            return ZenvoNor.DataAccess.PhysicalGroup.Read(servergroup.ResourceGroupId);
        }

        private bool IsManagedVmware(PhysicalGroup dc)
        {
            if (dc == null)
            {
                return false;
            }

            // Managers for the data center are enumerated inside a Cmdb.Default transaction, and
            // the loop returns at the first VCenter or VCenterRoot match.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Manager managerDao = tran.GetDao<ConfigurationManagement.Dao.Manager>();
                foreach (Manager manager in managerDao.Enumerate(dc))
                {
                    if (manager.Type == ManagerType.VCenter ||
                        manager.Type == ManagerType.VCenterRoot)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsVMServerModel(ServerGroup serverGroup)
        {
            // This is a flag test rather than an equality test, so a group type that combines
            // VMServer with other bits still qualifies.
            if ((serverGroup.Type & ServerGroupType.VMServer) == ServerGroupType.VMServer)
            {
                return true;
            }

            return false;
        }

        private bool IsVMServer()
        {
            return ((vmServerMachine.Type & MachineType.LogicalServer) == MachineType.LogicalServer);
        }

        private bool IsVioAndVMware()
        {
            // Both conditions must hold, the VioManaged sub-type flag and the VMware type flag;
            // either one alone gives false.
            return ((vmServerMachine.MachineSubType & MachineSubType.VioManaged) == MachineSubType.VioManaged) && ((vmServerMachine.Type & MachineType.VMware) == MachineType.VMware);
        }
    }
}
