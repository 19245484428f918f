/*
 * Adds and removes a physical machine's bindings to load-balancer virtual-server groups as one
 * action-sequence part. Lock validates the Machine and ServerGroup parameters and rejects virtual
 * machines. It then asks NetworkOperationUtl for the list of add/remove entries and any warnings,
 * and locks the load balancer, IP, group and server definition of each entry. Invoke reads that
 * list and those warnings from the fields Lock filled, so Lock must run first on the same
 * instance. Invoke then creates a bind or unbind operation per entry and runs them one after
 * another. The current bind operations are kept in fields so Cancel can stop one in progress, and
 * ProgressChanged turns per-operation progress into overall progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// サーバのVSグループを変更するパートクラスです。
    /// </summary>
    public class ModifyMachineLoadBalancerGroup : PartBase
    {
        #region 変数
        /// <summary>
        /// 対象情報
        /// </summary>
        private Machine machine;

        /// <summary> サーババーチャルサーバグループ</summary>
        private ServerGroup serverGroup;

        /// <summary>オペレーションに使用されるパラメータのリスト</summary>
        private List<NetworkOperationUtl.OperationParameter> operationParameterList;

        /// <summary> 登録Operation </summary>
        private ICreateVSRSBind createVsrsBind;

        /// <summary> 削除Operation </summary>
        private IDeleteVSRSBind deleteVsrsBind;

        /// <summary> 完了するOperationの回数 </summary>
        private int operationCount = 0;

        /// <summary> 処理を完了したオペレーションの数 </summary>
        private int completeCount = 0;

        /// <summary> 警告メッセージリスト </summary>
        private List<String> warningMessageList = new List<String>();
        #endregion

        #region 定数
        /// <summary>
        /// Machineの情報へアクセスするためのキー
        /// </summary>
        private const string KeyMachine = "Machine";

        /// <summary>
        /// ServerGroupの情報へアクセスするためのキー
        /// </summary>
        private const string KeyServerGroup = "ServerGroup";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModifyMachineLoadBalancerGroup()
        {
            this.PartsDescription = Resource.ModifyMachineLoadBalancerGroup_PartsDescription;
            this.PartsParamsDescription.Add(KeyMachine, new ParamsDescription(Resource.ModifyMachineLoadBalancerGroup_ParamDescription_Machine));
            this.PartsParamsDescription.Add(KeyServerGroup, new ParamsDescription(Resource.ModifyMachineLoadBalancerGroup_ParamDescription_ServerGroup));

            ParamKeyList.Add(new KeyValuePair<string, System.Type>(KeyMachine, typeof(Model.Machine)));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(KeyServerGroup, typeof(Model.ServerGroup)));

            // The machine is locked by parameter key from the start, because the network resources
            // are only known after Lock builds the operation list.
            LockTarget.AddLockTargetKey(KeyMachine, LockAction.Update, true);
        }
        #endregion

        #region 非公開メソッド
        /// <summary>
        /// パラメータエラー確認
        /// </summary>
        private void ValidateParameter()
        {
            // 引数Machineがnullの場合は、ArgumentNullExceptionをthrow
            machine = this.PartsParams[KeyMachine] as ZenvoNor.Model.Machine;
            // The as cast stores the value in the shared machine field, or null when it is missing
            // or not a Machine. Lock and Invoke both rely on this field after the method returns.
            if (machine == null)
            {
                ThrowArgumentNullException(KeyMachine);
            }

            // 引数serverGroupがnullの場合は、ArgumentNullExceptionをthrow
            serverGroup = this.PartsParams[KeyServerGroup] as ZenvoNor.Model.ServerGroup;
            if (serverGroup == null)
            {
                ThrowArgumentNullException(KeyServerGroup);
            }
        }

        #endregion

        #region 公開メソッド
        /// <summary>
        /// AS実行時に使用されるLock処理です。
        /// </summary>
        public override void Lock()
        {
            // Besides checking the parameters, ValidateParameter fills the machine and serverGroup
            // fields used below.
            ValidateParameter();

            // 対象外のマシン種別の場合は処理しない。
            if (machine != null)
            {
                // MachineType is tested as a bit set. Any value with the VirtualMachine bit set is
                // refused, whatever other bits it carries.
                if ((machine.Type & MachineType.VirtualMachine) > 0)
                {
                    // ベースオプションの為ノットサポート
                    ThrowFailOperationException(Resource.RegisterServerToLB_NotMachineType);
                }
            }

            // ネットワーク定義情報取得
            operationParameterList = NetworkOperationUtl.GetModifyLoadBalancerGroupList(machine, serverGroup, ref warningMessageList);
            // The list is kept in a field for Invoke. warningMessageList is passed by ref, so the
            // utility can add to it or replace it, and its messages are only posted later in
            // Invoke.
            foreach (var param in operationParameterList)
            {
                // The load balancer and the group are locked for status updates only, while the IP
                // and the server definition are locked for full update.
                LockTarget.AddLockTargetId(param.lb.Identifier, ASLockManager.LockAction.UpdateStatus, true);
                LockTarget.AddLockTargetId(param.ip.Identifier, ASLockManager.LockAction.Update, true);
                LockTarget.AddLockTargetId(param.lbGroup.Identifier, ASLockManager.LockAction.UpdateStatus, true);
                LockTarget.AddLockTargetId(param.definition.Identifier, ASLockManager.LockAction.Update, true);

                Logger(DLevel.Debug, "AddLockTargetResource(ip:{0}/lb:{1}/lbGroup{2}/definition{3})",
                    param.ip.IpAddress, param.lb.Name, param.lbGroup.Name, param.definition.HostName);
            }

            base.Lock();
        }

        /// <summary>
        /// 処理を実行
        /// </summary>
        public override void Invoke()
        {
            // Invoke validates the parameters again, but the operation list and warnings come from
            // Lock. Without a prior Lock, operationParameterList is null and the Count check below
            // throws NullReferenceException.
            ValidateParameter();

            // 対象外のマシン種別の場合
            if (machine != null)
            {
                if ((machine.Type & MachineType.VirtualMachine) > 0)
                {
                    // ベースオプションの為ノットサポート
                    ThrowFailOperationException(Resource.RegisterServerToLB_NotMachineType);
                }
            }

            // 警告メッセージ出力
            foreach (string warningMessage in warningMessageList)
            {
                // Warnings gathered during Lock are posted as warning-level status messages before
                // any operation runs, even when the list turns out to be empty.
                StatusDescriptionWithLevel(this, new MessageEventArgs(warningMessage, EventHistoryLevel.Warn, this.Progress));
            }

            // ネットワークインターフェイス、サーバ定義情報が存在しない場合は処理しない
            if (operationParameterList.Count == 0)
            {
                Logger(DLevel.Debug, String.Format(CultureInfo.InvariantCulture, "operationParameterList count :{0}", operationParameterList.Count));
                // An empty list ends the part without running any operation.
                return;
            }

            // 全体の数を記憶
            operationCount = operationParameterList.Count;

            // Entries run one at a time in list order, and operationCount is set just before the
            // loop so ProgressChanged has the total. If an operation throws, TryOperation
            // rethrows, the loop stops and later entries are not run.
            foreach (var param in operationParameterList)
            {
                #region 登録
                // Only Add creates a binding. Every other operation type falls through to the
                // delete branch.
                if (param.operationType == NetworkOperationUtl.OperationType.Add)
                {
                    // The most recent operation of each kind stays in createVsrsBind or
                    // deleteVsrsBind, which is how Cancel reaches the one currently running.
                    // completeCount rises after each finished entry.
                    this.Logger(DLevel.Info, "CreateVSRSBind(Device:{0}/VSName:{1}/VSIP:{2}/RSIP:{3}]",
                        param.lb.Name, param.lbGroup.VirtualServerName, param.lbGroup.VirtualIpAddress, param.ip.IpAddress);

                    // CreateVSRSBind生成
                    createVsrsBind = ZenvoNor.Provider.OperationFactory.CreateVSRSBind(
                        param.lb.Identifier, param.lbGroup.Identifier, param.definition.Identifier, param.ip.Identifier);

                    // 処理を実行する
                    TryOperation(createVsrsBind, NetworkOperationUtl.OperationType.Add);
                }
                    #endregion

                #region 解除

                else
                {
                    // 解除

                    this.Logger(DLevel.Info, "DeleteVSRSBind(Device:{0}/VSName:{1}/VSIP:{2}/RSIP:{3}]",
                       param.lb.Name, param.lbGroup.VirtualServerName, param.lbGroup.VirtualIpAddress, param.ip.IpAddress);

                    // DeleteVSRSBind生成
                    deleteVsrsBind = ZenvoNor.Provider.OperationFactory.DeleteVSRSBind(
                        param.lb.Identifier, param.lbGroup.Identifier, param.definition.Identifier, param.ip.Identifier);

                    // 処理を実行する
                    TryOperation(deleteVsrsBind, NetworkOperationUtl.OperationType.Remove);
                }
                #endregion

                // 進捗度を計算するために利用
                completeCount++;
            }
        }




        /// <summary>
        /// Cancel
        /// </summary>
        public override void Cancel()
        {
            // The base cancellation runs first. Then each stored bind operation that both supports
            // cancelling and is still busy is cancelled, and finished or absent operations are
            // left alone.
            base.Cancel();

            if (deleteVsrsBind != null && deleteVsrsBind.CancelSupported)
            {
                if (deleteVsrsBind.IsBusy)
                {
                    deleteVsrsBind.Cancel();
                }
            }

            if (createVsrsBind != null && createVsrsBind.CancelSupported)
            {
                if (createVsrsBind.IsBusy)
                {
                    createVsrsBind.Cancel();
                }
            }
        }

        /// <summary>
        /// ネットワーク設定がないかのチェック
        /// </summary>
        /// <param name="serverDef">サーバ定義情報</param>
        /// <param name="lbGroups">VSグループリスト</param>
        /// <param name="ips">IP</param>
        /// <returns>True：ない　False：ある</returns>
        private bool NoNetworkSetting(ServerDefinition serverDef, List<Model.LoadBalancerGroup> lbGroups, List<IpAddressDefinition> ips)
        {
            // The group list is checked first, so when both lists are empty only the load-balancer
            // warning is logged.
            if (lbGroups.Count == 0)
            {
                // 定義情報にVSグループ設定がないので処理を中断する
                PartsLog.Logger(DLevel.Warn, "The loadBalancer setting is not set in ({0}).", serverDef.HostName);
                return true;
            }
            if (ips.Count == 0)
            {
                // 定義情報にIPアドレス設定がないので処理を中断する
                PartsLog.Logger(DLevel.Warn, "The IP Address is not set in ({0}).", serverDef.HostName);
                return true;
            }
            // False means both lists hold at least one entry.
            return false;
        }

        /// <summary>
        /// オペレーションを実行可能かの確認後、実行
        /// </summary>
        /// <param name="operation">オペレーション</param>
        /// <param name="type">動作Type</param>
        private void TryOperation(IOperation operation, NetworkOperationUtl.OperationType type)
        {
            // null check
            if (operation == null)
            {
                // A null operation is reported as not supported. The message chosen depends on
                // whether a binding was being added or removed.
                ThrowNotSupportedException((type == NetworkOperationUtl.OperationType.Add) ?
                    Resource.CreateVSRSBind_NotSupport : Resource.DeleteVSRSBind_NotSupport);
            }

            try
            {
                // oparationを実行する
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(operation);
            }
            catch (Exception e)
            {
                // The exception is only logged at trace level and rethrown unchanged, which leaves
                // error handling to the caller of Invoke.
                Logger(DLevel.Trace, e.GetType().Name, e.Message);
                throw;
            }
        }

        /// <summary>
        /// 進捗度変更時の処理
        /// </summary>
        /// <param name="source">SenderObject</param>
        /// <param name="args">EventArgs</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            // The value -1 marks that the sender was neither kind of bind operation. If the sender
            // implemented both interfaces, the delete check runs last and its value wins.
            int progressPercentage = -1;

            // 登録Operationの確認
            ICreateVSRSBind createVsrsBind = source as ICreateVSRSBind;
            if (createVsrsBind != null)
            {
                progressPercentage = createVsrsBind.ProgressPercentage;
            }

            // 削除Operationの確認
            IDeleteVSRSBind deleteVsrsBind = source as IDeleteVSRSBind;
            if (deleteVsrsBind != null)
            {
                progressPercentage = deleteVsrsBind.ProgressPercentage;
            }

            // operationは存在しない場合は進捗度変更しない
            if (progressPercentage == -1)
            {
                return;
            }

            PartsLog.Logger(JobId, DLevel.Debug, "completeCount = {0} ,operationCount = {1}", completeCount.ToString(), operationCount.ToString());

            // 進捗度計算 処理中のIPの進捗度を、2つのIPの場合、50%で計算する
            int progiress = (completeCount * 100 + progressPercentage) / operationCount;
            // Each finished operation counts as 100, and the running one adds its own percentage;
            // the sum is divided by operationCount using integer division. With two operations,
            // one finished and the second at 40, this gives (100 + 40) / 2 = 70. A result of
            // exactly 100 is shown as 99.
            this.Progress = (progiress == 100) ? (99) : (progiress);

        }
        #endregion

    }
}
