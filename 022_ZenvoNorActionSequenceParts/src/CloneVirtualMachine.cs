/*
 * Clones a virtual machine through a provider operation built from a source machine, a template
 * Scenario, a managing server (Manager) and a data store (DiskPartition). The constructor declares
 * the four keys and types, their descriptions, an update lock on the template and the event IDs.
 * Invoke first runs ValidateParameter, which copies the parameters into fields and raises an
 * argument exception for a missing vm, template or vmServer. The data store gets no check, so a
 * null one is passed on to CloneVM. When the factory gives no operation the part fails as not
 * supported. When the provider run throws, Invoke logs the error, sets a failure status naming vm
 * and rethrows.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Brief description of CloneVirtualMachine.
    /// </summary>
    [AccessibleAttribute]
    public class CloneVirtualMachine : PartBase
    {
        /// <summary>
        /// VM(machine) parameter.
        /// </summary>
        private const string VM = "vm"; //仮想マシン

        /// <summary>
        /// System Template scenario parameter.
        /// </summary>
        private const string TEMPLATE = "template"; //システムテンプレートシナリオ
        
        /// <summary>
        /// VMServer parameter.
        /// </summary>
        private const string VMSERVER = "vmServer"; //管理サーバ情報

        /// <summary>
        /// Data store parameter.
        /// </summary>
        private const string DATASTORE = "datasotre";

        // Operation parameters
        private Machine vm = null;
        /// <summary>
        /// These fields, with vm, are overwritten by ValidateParameter on every Invoke and then
        /// read by CloneVM and by the failure message.
        /// </summary>
        private Scenario template = null;
        private Manager vmServer = null;
        private DiskPartition datastore = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CloneVirtualMachine()
        {
            #region パラメータ

            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(VM, typeof(ZenvoNor.Model.Machine)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(TEMPLATE, typeof(ZenvoNor.Model.Scenario)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(VMSERVER, typeof(ZenvoNor.Model.Manager)));
            // ValidateParameter looks the data store up with the same DATASTORE constant, so the
            // key must stay as it stands in both places.
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(DATASTORE, typeof(ZenvoNor.Model.DiskPartition)));

            this.PartsParamsDescription.Add(VM, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.CloneVirtualMachiner_Param_VM, true));
            this.PartsParamsDescription.Add(TEMPLATE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.CloneVirtualMachiner_Param_TEMPLATE));
            this.PartsParamsDescription.Add(VMSERVER, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.CloneVirtualMachiner_Param_VMSERVER));
            this.PartsParamsDescription.Add(DATASTORE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.CloneVirtualMachiner_Param_DATASTORE));

            //template(Lock target)
            LockTarget.AddLockTargetKey(TEMPLATE, ActionSequence.ASLockManager.LockAction.UPDATE, true);

            #endregion

            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CloneVirtualMachine_PartsDescription; 

            #region Event
            this.EventStart = (int)ZenvoNor.EventID.CloneVirtualMachineStart;
            this.EventEnd = (int)ZenvoNor.EventID.CloneVirtualMachineEnd;
            this.EventCancel = (int)ZenvoNor.EventID.CloneVirtualMachineCancel;
            this.EventError = (int)ZenvoNor.EventID.CloneVirtualMachineError;
            #endregion

        }

        /// <summary>
        /// The process logic.
        /// </summary>
        public override void Invoke()
        {
            //パラメータの確認
            ValidateParameter();

            //VMイメージ作成操作のProviderを取得
            this.Operation = OperationFactory.CloneVM(vm, template, vmServer, datastore);
            // Null here means the factory found no operation for this combination of inputs.
            if (this.Operation == null)
            {
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.CloneVirtualMachine_NotSupport);
            }
            //Providerを実行
            try
            {
                // The provider run is wrapped so that a failure can be logged and described before
                // it propagates.
                ProviderOperation provOp = new ProviderOperation(this);
                provOp.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                // Only the exception type and message are logged, and only at DEBUG level.
                Logger(DLevel.DEBUG, ex.GetType().Name);
                Logger(DLevel.DEBUG, ex.Message);
                // The caller sees this status text naming vm, in place of the raw exception
                // message.
                StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.CloneVirtualMachine_Fail, vm.Name);
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Validation of parameter.
        /// </summary>
        private void ValidateParameter()
        {
            //create parameter
            vm = this.PartsParams[VM] as Machine;
            // The `as` cast yields null both when the value is missing and when it is not a
            // Machine, so this one check covers both cases.
            if (vm == null)
            {
                ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            #region

            // System Template scenario.
            template = this.PartsParams[TEMPLATE] as Scenario;
            // As with vm, a value that is not a Scenario is treated as missing.
            if (template == null)
            {
                ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_TemplateInfo);
            }

            #endregion
            
            #region

            //Required vmServer
            vmServer = this.PartsParams[VMSERVER] as Manager;
            // A vmServer value that is not a Manager fails here in the same way.
            if (vmServer == null)
            {
                ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ManagerInfo);
            }

            #endregion

            // Data store.
            datastore = this.PartsParams[DATASTORE] as DiskPartition; 

        }
    }
}
