using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Define a class used to disable VM server.  
    /// </summary>
    [Accessible]
    public class DisconnectVirtualMachineServer : PartBase
    {
        /// <summary>
        /// The parameter key is also the name under which the lock target is registered.
        /// </summary>
        private const string VMSERVERMANAGER = "vmServerManager";
        private Manager vmServerManager;

        /// <summary>
        /// Initialization codes for details of the parts processing.
        /// </summary>
        public DisconnectVirtualMachineServer()
        {
            PartsParamsDescription.Add(
            VMSERVERMANAGER,
            new ParamsDescription(Resource.DisconnectVirtualMachineServer_Param_VMSERVERMANAGER));
            // Set the parameter
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMANAGER, typeof(Manager)));
            // Set Lock key
            LockTarget.AddLockTargetKey(VMSERVERMANAGER, LockAction.AddAndRemove, true);

            this.PartsDescription = Resource.DisconnectVirtualMachineServer_PartsDescription;
            // These are the event ids reported for start, end, cancel and error of this step.
            this.EventStart = 3152;
            this.EventEnd = 3153;
            this.EventCancel = 3154;
            this.EventError = 3155;
        }

        /// <summary>
        /// Entry point of starting this operation.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// 1. The type of parameter is different which is described in "Input parameters" section.
        /// 2. A necessary parameter is not input.
        /// </exception>
        /// <exception cref="ZenvoNor.ActionSequence.CancelException">
        /// Cancel request is received from event dispatcher.
        /// </exception>
        public override void Invoke()
        {
            // This must run first because it fills the manager field that the factory reads.
            this.ValidateParameter();

            // Create Operation
            this.Operation = OperationFactory.DisconnectVMServer(vmServerManager);
            // A null operation means no provider supports disconnecting this manager.
            if (base.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.DisconnectVirtualMachineServer_NotSupport);
            }
            try
            {
                var operateInvoker = new ProviderOperation(this);
                operateInvoker.InvokeOperation(base.Operation);
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name);
                this.Logger(DLevel.ERROR, ex.Message);
                this.StatusDescription = string.Format(Resource.DisconnectVirtualMachineServer_Fail, VMOperationUtil.GetHostName(vmServerManager));
                throw;
            }
        }

        /// <summary>
        /// Validate the ParamsDescription.
        /// </summary>
        private void ValidateParameter()
        {
            this.vmServerManager = (this.PartsParams[VMSERVERMANAGER]) as Manager;
            if (this.vmServerManager == null)
            {
                // A missing parameter and a parameter of the wrong type are rejected the same way
                // here.
                this.ThrowArgumentException(Resource.Part_ManagerInfo);
            }
        }
    }
}
