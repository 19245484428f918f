/*
 * Copies a source virtual machine to a datastore through a VM server manager, producing the
 * machine given as vm. ValidateParameter loads the four inputs into fields and rejects source VMs
 * of two indirect subtypes. Invoke then gets a copy operation from OperationFactory and runs it.
 * It puts a reference lock on the new machine and refreshes the VmCloud custom properties from the
 * source onto it. Any failure is logged, StatusDescription is set with the VM name, and the
 * exception is rethrown.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// vCenterにあるVMデータを別のデータストアにコピーを行います
    /// </summary>
    [Accessible()]
    public class CopyVirtualMachine : PartBase
    {
        public const String VM = "vm";

        public const String SOURCEVM = "sourceVM";

        public const String VMSERVERMANAGER = "vmServerManager";

        /// <summary>
        /// Callers must pass the datastore under this exact key string.
        /// </summary>
        public const String DATASTORE = "datasotre";

        /// <summary>
        /// These fields are filled by ValidateParameter and read by Invoke, so ValidateParameter
        /// must run first.
        /// </summary>
        private Machine vm;
        private Machine sourceVM;
        private Manager vmServerManager;
        private DiskPartition datastore;
        
        public CopyVirtualMachine()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(VM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SOURCEVM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMANAGER, typeof(Manager)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(DATASTORE, typeof(DiskPartition)));

            PartsParamsDescription.Add(VM, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CopyVirtualMachiner_Param_VM));
            PartsParamsDescription.Add(SOURCEVM, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CopyVirtualMachiner_Param_SOURCEVM));
            PartsParamsDescription.Add(VMSERVERMANAGER, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CopyVirtualMachiner_Param_VMSERVERMANAGER));
            PartsParamsDescription.Add(DATASTORE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CopyVirtualMachiner_Param_DATASTORE));
            // Only the source VM is locked up front; the copy is locked by LockMachine once it
            // exists.
            LockTarget.AddLockTargetKey(SOURCEVM, ASLockManager.LockAction.Reference, true);
            PartsDescription = ZenvoNor.ActionSequence.Resource.CopyVirtualMachine_PartsDescription;
            EventStart = 3060;
            EventEnd = 3061;
            EventCancel = 3062;
            EventError = 3063;
        }

        public override void Invoke()
        {
            ValidateParameter();
            base.Operation = OperationFactory.CopyVM(vm, sourceVM, vmServerManager, datastore, false);
            // A null operation from the factory is reported as not supported.
            if (base.Operation == null)
            {
                ThrowNotSupportedException(Resource.CopyVirtualMachine_PartsDescription);
            }
            try
            {
                ProviderOperation op = new ProviderOperation(this);
                op.InvokeOperation(base.Operation);
                // The new machine is read from the operation only after InvokeOperation returns,
                // through a cast to ICopyVM.
                Machine newVm = ((ICopyVM)base.Operation).VM;
                LockMachine(newVm, ASLockManager.LockAction.Reference);
                // The new VM is locked before its VmCloud custom properties are refreshed from the
                // source.
                DataAccess.CustomProperty.Refresh<Machine>(sourceVM, newVm, new[] { CustomPropertyType.VmCloud });
            }
            catch (Exception e)
            {
                Logger(DLevel.DEBUG, e.GetType().Name);
                Logger(DLevel.DEBUG, e.Message);
                StatusDescription = String.Format(Resource.CopyVirtualMachine_Fail, vm.Name);
                throw;
            }
        }

        /// <summary>
        /// These are direct casts, so a value of the wrong type throws InvalidCastException, while
        /// null passes the cast and reaches the checks.
        /// </summary>
        private void ValidateParameter()
        {
            vm = (Machine)PartsParams[VM];
            if (vm == null)
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            vmServerManager = (Manager)PartsParams[VMSERVERMANAGER];
            if (vmServerManager == null)
            {
                ThrowArgumentException(Resource.Part_ManagerInfo);
            }

            datastore = (DiskPartition)PartsParams[DATASTORE];
            if (datastore == null)
            {
                ThrowArgumentException(Resource.Part_DatastoreInfo);
            }
            sourceVM = (Machine)PartsParams[SOURCEVM];
            if (sourceVM == null)
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            // The source VM's subtype is checked last, after all four inputs are present.
            if (!EnableSourceMachineType(sourceVM))
            {
                ThrowFailOperationException(String.Format(Resource.CopyVirtualMachine_NotSupportVmType, sourceVM.Name));
            }
        }

        /// <summary>
        /// Returns false if either indirect subtype flag is set, even alongside other flags; a
        /// machine with neither flag is accepted.
        /// </summary>
        private bool EnableSourceMachineType(Machine sourceVm)
        {
            if ((sourceVm.MachineSubType & MachineSubType.IndirectlyFromAimEp) == MachineSubType.IndirectlyFromAimEp)
            {
                return false;
            }
            if ((sourceVm.MachineSubType & MachineSubType.IndirectlyFromUim) == MachineSubType.IndirectlyFromUim)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// システムリソースのロックを実施します
        /// </summary>
        /// <param name="machine">対象となる機材</param>
        /// <param name="kind">ロックのタイプ</param>
        private void LockMachine(Machine machine, ASLockManager.LockAction kind)
        {
            LockTarget.AddLockTargetId(machine.Identifier, kind, true);
            Lock();
        }
    }
}
