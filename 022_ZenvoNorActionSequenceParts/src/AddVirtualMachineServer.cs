/*
 * Registers a machine as a virtual machine server under a manager and a datacenter. Invoke runs
 * ValidateParameter, which loads all three parameters into fields, rejects missing ones and
 * reloads the datacenter to its latest state. It then gets an AddVMServer operation from
 * OperationFactory and runs it. Finally it writes the operation's VMServerManager back to the
 * vmServerManager parameter so that later steps see the updated manager. The constructor locks the
 * datacenter for child updates.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using static ZenvoNor.ActionSequence.ASLockManager;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class AddVirtualMachineServer : PartBase
    {
        #region 構造体、列挙体

        public const string VMSERVERMANAGER = "vmServerManager";
        public const string VMSERVERMACHINE = "vmServerMachine";
        public const string DATACENTER = "datacenter";

        #endregion

        #region プロパティ

        private Manager vmServerManager;
        private Machine vmServerMachine;
        private PhysicalGroup datacenter;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="AddVirtualMachineServer"/>クラスのインスタンスを初期化します。
        /// </summary>
        public AddVirtualMachineServer()
        {
            this.PartsParamsDescription.Add(VMSERVERMANAGER,    new ParamsDescription(ZenvoNor.ActionSequence.Resource.AddVirtualMachineServer_Param_VMSERVERMANAGER));
            this.PartsParamsDescription.Add(VMSERVERMACHINE,    new ParamsDescription(ZenvoNor.ActionSequence.Resource.AddVirtualMachineServer_Param_VMSERVERMACHINE, true));
            this.PartsParamsDescription.Add(DATACENTER,         new ParamsDescription(ZenvoNor.ActionSequence.Resource.AddVirtualMachineServer_Param_DATACENTER));
            
            //パラメータのkeyとvalueの型を登録
            this.ParamKeyList.Add(new KeyValuePair<string,Type>(VMSERVERMANAGER, typeof(Manager)));
            this.ParamKeyList.Add(new KeyValuePair<string,Type>(VMSERVERMACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string,Type>(DATACENTER, typeof(PhysicalGroup)));

            //Lock対象設定
            this.LockTarget.AddLockTargetKey(DATACENTER, ASLockManager.LockAction.UpdateChild, true);

            //説明文
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.AddVirtualMachineServer_PartsDescription;

            //イベント
            this.EventStart = 3012;
            // Event numbers 3012 to 3015, following those of AddManager.
            this.EventEnd = 3013;
            this.EventCancel = 3014; 
            this.EventError = 3015;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 仮想マシンサーバ登録の操作を後続プロバイダへ依頼します。
        /// </summary>
        public override void Invoke()
        {
            this.ValidateParameter();
            
            // Uses the fields set by ValidateParameter, including the datacenter as returned from
            // Reload.
            this.Operation = OperationFactory.AddVMServer(this.vmServerManager, this.vmServerMachine, this.datacenter);
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.AddVirtualMachineServer_NotSupport);
            }
            try
            {
                ProviderOperation provider = new ProviderOperation(this);
                // The manager is written back only after InvokeOperation returns, so a failed run
                // leaves the vmServerManager parameter as it was passed in.
                provider.InvokeOperation(this.Operation);

                //追加したVMServerがリストに表示されるようするため参照渡しの情報を更新します
                this.SetReturnValue(VMSERVERMANAGER,((IAddVMServer)this.Operation).VMServerManager);

            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name);
                this.Logger(DLevel.ERROR, ex.Message);
                // The failure text names the manager's host, taken from
                // VMOperationUtil.GetHostName, not the machine or the datacenter.
                this.StatusDescription = string.Format(Resource.AddVirtualMachineServer_Fail, VMOperationUtil.GetHostName(this.vmServerManager));
                throw;
            }
        }

        /// <summary>
        /// パラメータの値を取得し未入力ならば例外
        /// 既に入力されていた場合は何もしない
        /// </summary>
        private void ValidateParameter()
        {
            // Each field is reassigned on every call, so values from an earlier Invoke are
            // replaced.
            this.vmServerManager = this.PartsParams[VMSERVERMANAGER] as Manager;
            if (this.vmServerManager == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ManagerInfo);
            }
            this.vmServerMachine = this.PartsParams[VMSERVERMACHINE] as Machine;
            if (this.vmServerMachine == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            // A datacenter whose Identifier equals Guid.Empty is rejected the same way as a
            // missing one, before any reload is tried.
            this.datacenter = this.PartsParams[DATACENTER] as PhysicalGroup;
            // 新規作成時はidに空を渡すため初期化が必要な場合がある
            if (this.datacenter == null
                || this.datacenter.Identifier == Guid.Empty)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_DatacenterInfo);
            }

            // 対象の情報がEsport側で構成情報が最新化されていた場合
            if (!Reload(ref this.datacenter))
            {
                // Reload takes the field by ref and may replace it; a false result is logged at
                // trace level and treated as invalid datacenter information.
                Logger(DLevel.TRACE, "latest datacenter infomation is Invalid");
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_DatacenterInfo);
            }
        }
        #endregion
    }
}
