/*
 * Moves a virtual machine server manager to another datacenter through a provider operation.
 * ValidateParameter checks both parameters and replaces the datacenter with a fresh database read.
 * Lock calls it, locks the target datacenter and the datacenter currently holding the manager's
 * installed machine, then runs the base lock; Invoke calls it again before building and running
 * the operation. Any exception from the operation is logged, turned into a status description
 * naming the host, and rethrown.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 仮想サーバ管理移動パーツ
    /// </summary>
    [AccessibleAttribute]
	public class MoveVirtualMachineServer : PartBase
    {
        public const string VMSERVERMANAGER = "vmServerManager";            // 移動対象VMサーバ管理オブジェクト
        public const string DATACENTER = "datacenter";                      // 移動後のデータセンター
        
        /// <summary>
        /// Both fields are set only by ValidateParameter and hold the values from its latest call;
        /// Lock and Invoke both read them afterwards.
        /// </summary>
        private ZenvoNor.Model.Manager vmServerManager;       // 移動対象VMサーバ管理オブジェクト
        private ZenvoNor.Model.PhysicalGroup datacenter;   // 移動後のデータセンター

        /// <summary>
        /// 仮想サーバ管理移動クラスのコンストラクタ
        /// </summary>
        public MoveVirtualMachineServer()
        {
            // パラメータの設定
            PartsParamsDescription.Add(VMSERVERMANAGER, new ParamsDescription(Resource.MoveVirtualMachineServer_Param_VMSERVERMANAGER));
            PartsParamsDescription.Add(DATACENTER,      new ParamsDescription(Resource.MoveVirtualMachineServer_Param_DATACENTER));

            //ロックする対象となるパラメータを登録
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMANAGER, typeof(ZenvoNor.Model.Manager)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(DATACENTER, typeof(ZenvoNor.Model.PhysicalGroup)));

            // パーツの説明
            PartsDescription = Resource.MoveVirtualMachineServer_PartsDescription;

            // イベントログの設定
            EventStart = 3200;
            EventEnd = 3201;
            EventCancel = 3202;
            EventError = 3203;
        }


        /// <summary>
        /// 中断不可処理
        /// </summary>
        /// <exception cref="ZenvoNor.ArgumentException">仮想サーバ管理もしくは物理グループが不正な場合</exception>
        /// <exception cref="NotSupportedException">プロバイダが存在しない場合</exception>
        public override void Invoke()
        {
            //パラメータチェック
            ValidateParameter();

            // ProviderOperation内で移動対象VMサーバーへ接続するためのOperationの生成
            this.Operation = ZenvoNor.Provider.OperationFactory.MoveVMServer(this.vmServerManager, this.datacenter);

            // A null result from the factory is reported as not supported for this manager and
            // datacenter.
            if (this.Operation == null)
            {
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.MoveVirtualMachineServer_NotSupport);
            }

            try {
                ProviderOperation pro = new ProviderOperation(this);
                pro.InvokeOperation(this.Operation);
            } catch (Exception e) {
                this.Logger(DLevel.FATAL, e.GetType().Name);
                this.Logger(DLevel.FATAL, e.Message);

                // The status description names the manager's host, so the failure can be traced to
                // the server being moved.
                this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.MoveVirtualMachineServer_Fail,
                                                        VMOperationUtil.GetHostName(this.vmServerManager));
                throw;
            }
        }

        /// <summary>
        /// パラメータチェックと、各パラメータに最新情報を格納する
        /// </summary>
        private void ValidateParameter() {
            //パラメータチェック( ロック対象 )
            this.vmServerManager = PartsParams[VMSERVERMANAGER] as ZenvoNor.Model.Manager;
            // The manager must also carry a non-empty InstalledMachineId, because Lock reads the
            // hosting machine by that id.
            if ((this.vmServerManager == null) || (this.vmServerManager.InstalledMachineId == Guid.Empty)) {
                ThrowArgumentException(Resource.Part_ManagerInfo);
            }
            this.datacenter = PartsParams[DATACENTER] as ZenvoNor.Model.PhysicalGroup;
            if ((this.datacenter == null) || (this.datacenter.Identifier == Guid.Empty)) {
                ThrowArgumentException(Resource.Part_DatacenterInfo);
            }

            // パラメータの最新情報を参照する( リトライ時に最新情報を利用する為 )
            this.datacenter = ZenvoNor.DataAccess.PhysicalGroup.Read(this.datacenter.Identifier);
            // The fresh read is checked again because the record read by id may be missing or
            // carry an empty Identifier.
            if ((this.datacenter == null) || (this.datacenter.Identifier == Guid.Empty)) {
                this.Logger(DLevel.ERROR, "latest datacenter infomation is Invalid");
                ThrowArgumentException(Resource.Part_DatacenterInfo);
            }
        }

        /// <summary>
        /// ロック処理
        /// </summary>
        /// <exception cref="ZenvoNor.ArgumentException">仮想サーバ管理、物理グループ、物理サーバが不正な場合</exception>
        public override void Lock() {
            //変更前後のデータセンタに関する資源へのロック
            ValidateParameter();
            // Locks the destination datacenter by its current Identifier, taken from the fresh
            // read in ValidateParameter.
            base.LockTarget.AddLockTargetId(this.datacenter.Identifier, ASLockManager.LockAction.MoveDataCenter, true);
            ZenvoNor.Model.Machine vmMachine = ZenvoNor.DataAccess.Machine.Read(this.vmServerManager.InstalledMachineId);
            if (vmMachine == null) {
                this.Logger(DLevel.ERROR, "cannot get VMServer Machine.");
                ThrowArgumentException( ZenvoNor.ActionSequence.Resource.Part_ManagerInfo );
            }
            ZenvoNor.Model.PhysicalGroupCollection datacenters
                = ZenvoNor.DataAccess.PhysicalGroup.Enumerate(vmMachine,ZenvoNor.PhysicalGroupType.Datacenter);
            // Only the first datacenter returned for the machine is locked as the source; a null
            // or empty result fails the lock.
            if ((datacenters == null) || (datacenters.Count == 0)) {
                this.Logger(DLevel.ERROR, "cannot get datacenter releated with VMServer");
                ThrowArgumentException(Resource.Part_DatacenterInfo);
            }
            base.LockTarget.AddLockTargetId(datacenters[0].Identifier, ASLockManager.LockAction.MoveDataCenter, true);
            // The base Lock runs last, after both datacenter ids have been added.
            base.Lock();
        }
    }
}
