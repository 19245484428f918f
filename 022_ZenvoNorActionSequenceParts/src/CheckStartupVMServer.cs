/*
 * Decides whether the host server of a virtual machine has to be powered on, and hands that host
 * and the yes/no answer to later parts. Invoke loads the parameters first. It returns without
 * setting any return value when the machine lacks the VirtualMachine type bits. Otherwise it finds
 * the host through the first manager of a center type attached to the machine, and reads the
 * machine that manager is installed on. CheckStartupVms answers false when the host's guest OS is
 * already on, or when the machine is gone, lost, delete-pending, a master or a master replica. In
 * every other case it defers to HostMachineStatusChecker.
 */
using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.ActionSequence.Parts
{
    using Scenario = ZenvoNor.Model.Scenario;
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    using MachineManagedSubStatus = ZenvoNor.ManagedSubStatus;
    /// <summary>
    /// CheckStartupVMServer
    /// 仮想マシンサーバを起動の必要性をチェックするパーツです。
    /// </summary>
    public class CheckStartupVMServer : PartBase
    {
        /// <summary>
        /// パーツ IFキー（仮想マシン)
        /// </summary>
        public const string VM = "VM";
        /// <summary>
        /// パーツ IFキー（仮想マシンサーバ)
        /// </summary>
        public const string VMSERVERMACHINE = "VMServerMachine";
        /// <summary>
        /// パーツ IFキー（起動対象の仮想マシンサーバの存在フラグ)
        /// </summary>
        public const string STARTUPVMS = "StartupVms";
        #region Instance variable

        /// <summary>
        /// 仮想マシン情報
        /// </summary>
        Machine vm;
        /// <summary>
        /// 仮想マシンサーバ情報
        /// </summary>
        Machine vmServerMachine;
        /// <summary>
        /// Holds the incoming StartupVms parameter until Invoke replaces it with the computed
        /// answer; the input value does not affect the decision.
        /// </summary>
        bool startupVms;
        #endregion

        #region Methods and Properties

        /// <summary>
        /// CheckStartupVMServernの初期化を行います。
        /// </summary>
        public CheckStartupVMServer()
        {
            // PartsParamsキーの登録
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(VM, typeof(Machine)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(STARTUPVMS, typeof(bool)));
            this.LockTarget.AddLockTargetKey(VM,
                ActionSequence.ASLockManager.LockAction.Lock_for_Exist_Object, true);
            this.PartsParamsDescription.Add(VM, new PartBase.ParamsDescription("Virtual Machine"));
            this.PartsParamsDescription.Add(VMSERVERMACHINE, new PartBase.ParamsDescription("Virtual Machine Server"));
            this.PartsParamsDescription.Add(STARTUPVMS, new PartBase.ParamsDescription("Startup VMServer"));

            this.PartsDescription = Resource.CheckStartupVMServer_PartsDescription;
        }

        /// <summary>
        /// 仮想マシンサーバを起動をチェックします。
        /// </summary>
        public override void Invoke()
        {
            ValidateParameter();
            // Every VirtualMachine bit must be present in Type. For a machine that is not virtual,
            // Invoke ends here and neither SetReturnValue call runs.
            if (((UInt32)MachineType.VirtualMachine & (UInt32)this.vm.Type) != (UInt32)MachineType.VirtualMachine)
            {
                return;
            }
            // Must run before CheckStartupVms, which dereferences the vmServerMachine filled in
            // here.
            this.GetVirtualMachineServer();
            startupVms = this.CheckStartupVms();
            SetReturnValue(VMSERVERMACHINE, vmServerMachine);
            SetReturnValue(STARTUPVMS, startupVms);
        }


        /// <summary>
        /// PartsParamsのパラメータの検証を行います。
        /// </summary>
        void ValidateParameter()
        {
            // A missing VM entry or a non-Machine value yields null, which throws through
            // ThrowArgumentNullException.
            this.vm = this.PartsParams[VM] as Machine;
            if (this.vm == null)
            {
                this.ThrowArgumentNullException(Resource.Part_MachineInfo);
            }
            // On the virtual-machine path, any VMServerMachine passed in is overwritten by
            // GetVirtualMachineServer.
            this.vmServerMachine = this.PartsParams[VMSERVERMACHINE] as Machine;
            // The StartupVms entry must hold a bool, because a null value fails this unboxing
            // cast.
            this.startupVms = (bool)this.PartsParams[STARTUPVMS];
        }

        /// <summary>
        /// 該当する仮想マシンサーバを取得します。
        /// </summary>
        void GetVirtualMachineServer()
        {
            Manager virtualMachineServerManager = null;
            // Managers are tried in enumeration order, and the first one of the four center types
            // wins; all later managers are ignored.
            foreach (Manager manager in DataAccess.Manager.Enumerate(this.vm))
            {
                if ((manager.Type == ManagerType.OvfVmwareVCenter) ||
                    (manager.Type == ManagerType.VMwareVCenter) ||
                    (manager.Type == ManagerType.OvfXenCenter) ||
                    (manager.Type == ManagerType.XenCenter))
                {
                    virtualMachineServerManager = manager;
                    break;
                }
            }
            if (virtualMachineServerManager == null)
            {
                this.ThrowFailOperationException(Resource.CheckStartupVMServer_CannotGetVMServer);
            }

            // The host is the machine the manager is installed on. A missing record fails the part
            // the same way as a missing manager.
            this.vmServerMachine = DataAccess.Machine.Read(virtualMachineServerManager.InstalledMachineId);
            if (this.vmServerMachine == null)
            {
                this.ThrowFailOperationException(Resource.CheckStartupVMServer_CannotGetVMServer);
            }
        }

        /// <summary>
        /// 仮想マシンサーバを起動が必要か否か判定します。
        /// </summary>
        /// <returns>true:起動が必要 false:起動不要</returns>
        private bool CheckStartupVms()
        {
            // A host whose guest OS is already on needs no startup, so the VM is not even re-read.
            if(VMOperationUtil.IsGuestOsStatusOn(this.vmServerMachine))
            {
                return false;
            }
            // Re-reads the VM so the status checks below see current flags; null means the record
            // no longer exists.
            this.vm = VMOperationUtil.RefreshModel<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(this.vm);
            if (this.vm == null)
            {
                this.Logger(DLevel.INFO, "The virtual machine server doesn't start, because the virtual machine is not found. ");
                return false;
            }
            // Either flag alone is enough to decline. For example, a status carrying Lost plus
            // other bits still matches, because only the Lost bits are compared.
            if ((this.vm.ManagedSubStatus & MachineManagedSubStatus.Lost) == MachineManagedSubStatus.Lost
                || (this.vm.ManagedSubStatus & MachineManagedSubStatus.DeletePending) == MachineManagedSubStatus.DeletePending)
            {
                this.Logger(DLevel.INFO, "The virtual machine server doesn't start, because the virtual machine({0}) is Lost/DeletePending. ", this.vm.Name);
                return false;
            }

            Scenario scenario;
            ScenarioImage scenarioImage;
            // The out values are not used; only the boolean results matter, so master VMs and
            // master replicas never trigger a host startup.
            if (VMOperationUtil.IsMasterVM(this.vm, out scenario) || 
                VMOperationUtil.IsMasterReplicaVM(this.vm, out scenarioImage))
            {
                this.Logger(DLevel.INFO, 
                    "The virtual machine server doesn't start, because the virtual machine({0}) is MasterVM/MasterReplica.",
                    this.vm.Name);
                return false;
            }
            // The final answer comes from HostMachineStatusChecker for this host and job. When it
            // says no, the reason is logged and reported as an information event at progress 90,
            // and then false is returned.
            HostMachineStatusChecker statusChecker = new HostMachineStatusChecker(this.vmServerMachine, this.JobId);
            if (!statusChecker.IsStartupTarget)
            {
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    Resource.CheckStartupVMServer_CannotStartupVMServer, this.vmServerMachine.Name);
                this.Logger(DLevel.INFO, message);

                this.Progress = 90;
                this.StatusDescriptionWithLevel(this, 
                    new MessageEventArgs(message, EventHistoryLevel.Information, this.Progress));

            }
            return statusChecker.IsStartupTarget;
        }

        #endregion
    }
}
