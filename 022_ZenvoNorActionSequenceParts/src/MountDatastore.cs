/*
 * Mounts a datastore, described by a StorageProfile, on a VM server machine through a provider
 * operation. Invoke runs GetParameter, which fills the machine and profile fields, and then
 * ValidateParameter, which checks the machine type, resolves its manager into a third field and
 * requires a datastore name. The order matters because each step uses fields set by the step
 * before. The manager and profile go to OperationFactory.MountDatastore, and a null result is
 * reported as not supported. Provider failures are logged, and the status text is replaced with a
 * message naming the datastore before the exception is rethrown.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// [ID:0001176]代表Datastoreの機能拡張について
    /// </summary>
    [Accessible]
    public class MountDatastore : PartBase
    {
        /// <summary>
        /// パラメータ【VMサーバのMachineインスタンス】
        /// </summary>
        public const String VMSERVERMACHINE = "vmServerMachine";

        /// <summary>
        /// パラメータ【DatastoreのStorageProfileインスタンス】
        /// </summary>
        public const String DATASTOREINFO = "datastoreinfo";

        /// <summary>
        /// These fields hold state for one Invoke call and are overwritten each time Invoke runs.
        /// </summary>
        private Machine vmServerMachine;

        private StorageProfile datastoreInfo;

        private Manager vmServerManager;

        /// <summary>
        /// constructor｡
        /// </summary>
        public MountDatastore()
            : base()
        {
            base.PartsParamsDescription.Add(VMSERVERMACHINE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.MountDatastore_Param_VMSERVERMACHINE, true));
            base.PartsParamsDescription.Add(DATASTOREINFO, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.MountDatastore_Param_DATASTOREINFO, true));
            base.ParamKeyList.Add(new KeyValuePair<String, Type>(VMSERVERMACHINE, typeof(Machine)));
            base.ParamKeyList.Add(new KeyValuePair<String, Type>(DATASTOREINFO, typeof(StorageProfile)));
            // Only the machine parameter is registered as a lock target; the datastore profile is
            // not.
            base.LockTarget.AddLockTargetKey(VMSERVERMACHINE, ASLockManager.LockAction.M3, true);
            base.PartsDescription = ZenvoNor.ActionSequence.Resource.MountDatastore_PartsDescription;
            EventStart = 3372;
            EventEnd = 3373;
            EventCancel = 3374;
            EventError = 3375;
        }

        /// <summary>
        /// 呼び出し｡
        /// </summary>
        public override void Invoke()
        {
            this.GetParameter();
            this.ValidateParameter();

            base.Operation = OperationFactory.MountDatastore(this.vmServerManager, this.datastoreInfo);
            if (base.Operation == null)
            {
                base.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.MountDatastore_PartsDescription);
            }

            // Only the provider call is inside this try. Parameter and validation errors above
            // propagate with their own messages and do not replace StatusDescription.
            try
            {
                var po = new ProviderOperation(this);
                po.InvokeOperation(base.Operation);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.ERROR, "{0} : {1}", e.GetType().Name, e.Message);
                //エラーメッセージを差し替え(VMServer用)
                string msg = String.Format(ZenvoNor.ActionSequence.Resource.MountDatastore_Fail, datastoreInfo.Name);
                // This replaces the status text with the datastore-specific failure message; the
                // original exception message appears only in the log.
                this.StatusDescription = msg;
                throw;
            }
        }

        #region 内部処理
        /// <summary>
        /// パラメータ取得
        /// </summary>
        private void GetParameter()
        {
            this.vmServerMachine = this.PartsParams[VMSERVERMACHINE] as Machine;
            if (this.vmServerMachine == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }
            // Reload replaces the field through ref with a freshly read instance. A false result
            // is reported the same way as a missing machine.
            if (!this.Reload<Machine>(ref vmServerMachine))
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }
            this.datastoreInfo = this.PartsParams[DATASTOREINFO] as StorageProfile;
            if (this.datastoreInfo == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_DatastoreInfo);
            }
        }

        /// <summary>
        /// パラメータの検証
        /// </summary>
        private void ValidateParameter()
        {
            // This is a bitwise test: a machine whose Type combines VM_SERVER with other flags
            // passes, and one without the VM_SERVER bit is rejected.
            if ((this.vmServerMachine.Type & MachineType.VM_SERVER) != MachineType.VM_SERVER)
            {
                this.Logger(DLevel.ERROR, "machine({0}) is not VMServer", this.vmServerMachine.Name);
                this.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.MountDatastore_PartsDescription);
            }

            // The manager found here is the one OperationFactory receives in Invoke, so no
            // operation can be built without it.
            this.vmServerManager = DataAccess.Manager.Find(this.vmServerMachine);
            if (this.vmServerManager == null)
            {
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.Part_ManagerInfo);
            }

            // A non-empty name is also what the failure message in Invoke displays.
            if (String.IsNullOrEmpty(this.datastoreInfo.Name))
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.NoDatastoreName);
            }
        }
        #endregion
    }
}
