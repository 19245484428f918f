/*
 * Connects to the virtual machine server held by the Manager passed under the vmServerManager key.
 * Lock validates that parameter, reads the machine the manager is installed on and adds that
 * machine's identifier as a connection lock target before calling the base lock. Invoke validates
 * again, re-reads the manager from the data store, asks OperationFactory for a connect operation
 * and runs it through ProviderOperation. On failure it records a status description that names the
 * host.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using Resource = ZenvoNor.ActionSequence.Resource;


namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 仮想マシンサーバに接続するためのパートです。
    /// </summary>
    [Accessible]
    public class ConnectVirtualMachineServer : PartBase
    {
        private const string VMSERVERMANAGER = "vmServerManager";
        Manager vmServerManager;
        Machine vmServerMachine;
        
        /// <summary>
        /// 仮想サーバ接続パートのインスタンスが初期化されます。
        /// </summary>
        public ConnectVirtualMachineServer()
        {
            // Registers the parameter's description and its expected type, Manager. The same key
            // is also a connection lock target, so the manager is locked along with the machine
            // that Lock adds.
            this.PartsParamsDescription.Add(VMSERVERMANAGER,
                new ParamsDescription( Resource.ConnectVirtualMachineServer_Param_VMSERVERMANAGER ));
            
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMANAGER, typeof(Manager)));

            this.LockTarget.AddLockTargetKey(VMSERVERMANAGER, LockAction.Connection, true );

            this.PartsDescription = Resource.ConnectVirtualMachineServer_PartsDescription;
            this.EventStart = 3056;
            this.EventEnd = 3057;
            this.EventCancel = 3058;
            this.EventError = 3059;
        }


        /// <summary>
        /// 仮想マシンサーバへの接続を実行します。<br />
        /// 仮想マシンサーバに接続して初期情報を取得し、配置するリソース情報を取得します。
        /// </summary>
        public override void Invoke()
        {

            // ValidateParameter fills vmServerManager from the parameters, so it must run before
            // the reload below dereferences its Identifier.
            this.ValidateParameter();

            // リロードする。
            vmServerManager = DataAccess.Manager.Read(vmServerManager.Identifier);
            
            // VMサーバが取得できない時は処理中断。
            if (vmServerManager == null)
            {
                base.ThrowArgumentException(Resource.Part_ManagerInfo);
            }

            // The connect operation is built from the re-read manager rather than the copy that
            // was passed in.
            base.Operation = OperationFactory.ConnectVMServer(this.vmServerManager);
            
            if (base.Operation == null)
            {
                base.ThrowNotSupportedException(Resource.ConnectVirtualMachineServer_NotSupport);
            }
            try
            {
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(base.Operation);
            }
            catch (Exception ex)
            {
                // The exception type and message are logged and a user-facing status is set, then
                // the same exception is rethrown unchanged.
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);
                this.StatusDescription = string.Format(Resource.ConnectVirtualMachineServer_Fail, VMOperationUtil.GetHostName(this.vmServerManager));
                throw;
            }

        }

        private void ValidateParameter()
        {
            vmServerManager = this.PartsParams[VMSERVERMANAGER] as Manager;
            
            // VMサーバーであることと、VMサーバの指定をチェックする。
            if (this.vmServerManager == null)
            {
                base.ThrowArgumentException(Resource.Part_ManagerInfo);
            }
        }

        public override void Lock()
        {
            this.ValidateParameter();

            // The server's machine record is found through the manager's InstalledMachineId, and
            // its identifier is locked with the connection action.
            this.vmServerMachine = DataAccess.Machine.Read(this.vmServerManager.InstalledMachineId);
            
            if (this.vmServerMachine == null)
            {
                base.ThrowArgumentException(Resource.Part_MachineInfo);
            }

            this.LockTarget.AddLockTargetId(this.vmServerMachine.Identifier, LockAction.Connection, true);

            base.Lock();
        }
        
    }
}
