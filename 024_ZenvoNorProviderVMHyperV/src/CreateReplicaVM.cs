/*
 * Creates a replica VM from a master VM, optionally from a named snapshot, and always writes the
 * disk as a dynamic VHD. A name clash is resolved by reusing the existing VM. The stored-machine
 * check allows reuse only when that VM is neither a master nor a replica. Both checks re-register
 * the reused VM and refresh the DB under its scope lock. PreCheck requires a datastore and a
 * powered-off snapshot or VM, and the new machine is tagged IS_REPLICA.
 */
using System;
using System.Management;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class CreateReplicaVM : CopyVMBase, ICreateReplicaVM
    {
        #region constructor

        public CreateReplicaVM(
            Model.Manager manager,
            Model.Machine vm,
            Model.Machine masterVM,
            Model.Snapshot snapshot,
            Model.Manager vmServerManager,
            Machine vmServerMachine,
            DiskPartition datastore)
            : base(manager, vm, masterVM, snapshot, vmServerManager, vmServerMachine, datastore)
        {
        }
        #endregion

        #region User's interface Implementation

        #endregion

        /// <summary>
        /// クローン時にVM重複チェックでは、ReplicaVM作成時には、新名称と一致するReplicaVM存在チェックを行う。<br />
        /// 1.Server内VM名一致チェック。<br />
        /// 2.Datastore上のVM名チェック。<br />
        /// </summary>
        /// <param name="TargetScope"></param>
        /// <param name="NewName"></param>
        internal override bool CheckDuplicateVmNameWithLock(HyperVScope TargetScope, String NewName)
        {
            // Returns the base overload's result when there is no clash; after a
            // DuplicateNameException the clashing machine is examined for reuse.
            HyperVScope sparseScope = null;
            Machine vmMachine = null;
            try
            {
                return CheckDuplicateVmNameWithLock(TargetScope, NewName, out vmMachine);
            }
            catch (DuplicateNameException)
            {
                string message = string.Format(Resources.MSG_FOUND_VM_REUSE, NewName);
                HyperVOperation.Trace.Log(message);
                NotifyMessage(message);
            }
            catch (System.Exception)
            { 
                throw;
            }

            // Get VM belong to which host 
            if (vmMachine != null)
            {
                // A clashing master or replica cannot be reused, so the clash is thrown again as a
                // DuplicateNameException naming that machine.
                if (CreateReplicaVM.IsMasterMachine(vmMachine) || IsReplicaVirtualMachine(vmMachine))
                {
                    String msg = string.Format(Resources.MSG_DUPLICATE_VM_NAME, vmMachine.Name);
                    throw new DuplicateNameException(msg);
                }
            }
            Manager manager = DaoUtility.GetHostManagerByVM(vmMachine);
            HyperVScope scope = GetScope(manager);
            // CopyVM passes false as the second argument here; this call passes true, and no
            // post-create snapshot step follows.
            RegisterDuplicateNameVm(scope, true, true);
            lock (sparseScope = scope)
            {
                CreateVMDBCollect();
            }
            return true;
        }        

        #region Utility Method

        /// <summary>
        /// Is master machine
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static bool IsMasterMachine(Machine machine)
        {
            // Bit test: a subtype with IS_MASTER set alongside other flags still counts as a
            // master.
            if ((machine.MachineSubType & MachineSubType.IS_MASTER) == MachineSubType.IS_MASTER)
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Check VM dulpicate in HyperV server
        /// </summary>
        /// <param name="NewName"></param>
        /// <returns></returns>
        internal override bool CheckDuplicateVMNameInActual(String NewName)
        {
            HyperVScope sparseScope;
            // Throws exception when VM's name is being the same as new operating VM's name on target machine.
            // If VM's name is being the same on another machine, only shows message on Web UI.
            HyperVScope scope = null;
            try
            {
                // No master or replica test is made here; any live clash is adopted using the
                // scope the base overload assigned through out.
                return CheckDuplicateVMNameInActual(NewName, out scope);
                
            }
            catch (DuplicateNameException)
            {
                string message = string.Format(Resources.MSG_FOUND_VM_REUSE, NewName);
                HyperVOperation.Trace.Log(message);
                NotifyMessage(message);
            }
            catch (System.Exception)
            {
                throw;
            }
            // DBをリフレッシュする。メモリキャシュも一緒にリフレッシュしておく。
            RegisterDuplicateNameVm(scope, true, true);
            lock (sparseScope = scope)
            {
                CreateVMDBCollect();
            }
            return true;
        }

        /// <param name="vm">VM</param>
        internal override void PreCheck(HyperVVM vm)
        {
            // check datastore parmeter
            if (Datastore == null)
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_NULL, "Datastore"));

            // check snapshot
            if (Snapshot != null)
            {
                // The named snapshot must exist and be powered off; it is kept in snapshotObject
                // for the copy.
                snapshotObject = vm.GetSnapshotByName(Snapshot.Name);
                if (snapshotObject == null)
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_SNAPSHOT, Snapshot.Name));
                if (!IsSnapshotPowerOFF(vm, snapshotObject))
                {
                    throw new OperationException(string.Format(Resources.MSG_SNAPSHOT_NOT_OFF, Snapshot.Name));
                }
            }
            else
            {
                // Without a snapshot the VM itself must be off.
                if (vm.GetPowerStatus() != PowerStatus.Off)
                    throw new OperationException(string.Format(Resources.MSG_VM_NOT_OFF, vm.ElementName));
            }
        }

        internal override void CreateVHD(ref string NewVHDPath, string OriginalPath)
        {           
                
            // The path is checked through the target VM's scope, and the source is always
            // converted into a dynamic VHD, never copied as is.
            tvm.Scope.CheckVHDPath(ref NewVHDPath);
            ConverVirtualHardDisk(this.TargetScope, OriginalPath, NewVHDPath, VHDType.Dynamic);
        }

        protected override ZenvoNor.ManagedStatus MachineManagedstatus
        {
            get { return ZenvoNor.ManagedStatus.Managed; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.IS_REPLICA; }
        }      

    }
}
