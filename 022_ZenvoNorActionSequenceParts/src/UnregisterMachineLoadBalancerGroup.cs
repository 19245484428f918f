/*
 * Removes the bindings between a machine's IP addresses and the load balancer groups that target
 * them, one provider operation per address-and-group pair. Lock and Invoke both validate the
 * parameters and refuse spare machines. Lock then reads the machine's server definition, adds
 * locks for it, its groups and its IP addresses, and counts the expected operations. Invoke
 * repeats the lookup, issues each delete-binding operation in turn and counts completions. The
 * current operation is kept in a field so Cancel can stop it.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// ロードバランサ外部ロードバランサグループ登録解除（機器専用）
    /// </summary>
    public class UnregisterMachineLoadBalancerGroup : PartBase
    {

       // パラメータ
        private const string KeyMachine = "Machine";
        private const string KeyServerGroup = "ServerGroup";

        private Machine machine;
        private ServerGroup serverGroup;

        /// <summary>
        /// Holds the operation currently running or last run, so Cancel can reach it.
        /// </summary>
        private IDeleteVSRSBind deleteVsrsBind;

        // オペレーション数
        private int operationCount = 0;

        // 完了したオペレーション数
        private int completeCount = 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnregisterMachineLoadBalancerGroup()
        {
            // パーツの説明
            PartsDescription = Resource.UnregisterMachineLoadBalancer_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMachine, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(KeyServerGroup, typeof(ServerGroup)));
            LockTarget.AddLockTargetKey(KeyMachine, LockAction.Update, true);            
        }

        /// <summary>
        /// ロック取得
        /// </summary>
        public override void Lock()
        {
            // パラメータ検証
            ValidateParameter();
            
            // Any Spare bit in the machine type rejects the part with a failure before any lock is
            // added.
            if (machine != null && (machine.Type & MachineType.Spare) > 0)
            {
                ThrowFailOperationException(Resource.UnregisterMachineLoadBalancer_NotMachineType);
            }
            
            // 機器情報の取得
            ServerDefinition serverDef = ZenvoNor.DataAccess.ServerDefinition.Read(machine);

            // Without a server definition only the machine lock from the constructor is taken, and
            // operationCount stays 0.
            if (serverDef != null)
            {
                LockTarget.AddLockTargetId(serverDef.Identifier, LockAction.Update, true);

                // ロードバランサグループ
                List<LoadBalancerGroup> groups = NetworkOperationUtl.GetLoadBalancerGroup(serverDef);

                foreach (LoadBalancerGroup group in groups)
                {
                    // Groups are locked for delete because their bindings are removed; the
                    // definition and the addresses are locked for update.
                    LockTarget.AddLockTargetId(group.Identifier, LockAction.Delete, true);
                }
                operationCount = groups.Count;
                
                // IPアドレス
                IpAddressDefinitionCollection ips = ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(serverDef);

                foreach (IpAddressDefinition ip in ips)
                {
                    LockTarget.AddLockTargetId(ip.Identifier, LockAction.Update, true);
                }
                // The expected count is groups times addresses, for example 2 groups and 3
                // addresses give 6, though Invoke only runs the pairs whose address the group
                // targets.
                operationCount = operationCount * ips.Count;
            }

            base.Lock();
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Invoke()
        {
            // パラメータチェック
            ValidateParameter();

            if(machine != null && (machine.Type & MachineType.Spare) > 0)
            {
                ThrowFailOperationException(Resource.UnregisterMachineLoadBalancer_NotMachineType);
            }

            List<LoadBalancerGroup> groups = null;
            IpAddressDefinitionCollection ips = null;
            ServerDefinition serverDef = ZenvoNor.DataAccess.ServerDefinition.Read(machine);
            // No server definition means nothing is bound, so the part ends without work.
            if (serverDef == null)
            {
                return;
            }

            ips = ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(serverDef);

            // GetLoadBalancerGroup()を変更しましたので、serverDefを使用して、サーバグループのIPアドレスのロードバランサグループを取得します
            groups = NetworkOperationUtl.GetLoadBalancerGroup(serverDef);

            foreach (IpAddressDefinition ip in ips)
            {
                // Only groups whose target includes this address are processed, so each operation
                // handles exactly one address-and-group pair.
                foreach (LoadBalancerGroup loadbalgroup in groups.FindAll(group => NetworkOperationUtl.IsTargetIPAddress(ip, group)))
                {
                    NetworkDevice vsrsbindTarget = NetworkOperationUtl.GetNetworkDevice(loadbalgroup);

                    // ロードバランサグループ解除APIのコール
                    Logger(DLevel.INFO, "DeleteVSRSBind(Device:{0}/VSName:{1}/VSIP:{2}/RSIP:{3}]",
                        vsrsbindTarget.Name, loadbalgroup.VirtualServerName, loadbalgroup.VirtualIpAddress, ip.IpAddress);
                    // The operation is stored in the field before it runs so Cancel can reach it;
                    // an exception from TryOperation ends the loop and leaves completeCount
                    // unchanged for that pair.
                    deleteVsrsBind = OperationFactory.DeleteVSRSBind(vsrsbindTarget.Identifier, loadbalgroup.Identifier, serverDef.Identifier, ip.Identifier);
                    TryOperation(deleteVsrsBind);

                    // 完了したオペレーション数
                    completeCount++;
                }
            }
        }

        /// <summary>
        /// キャンセル要求
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

            // Only an operation that supports cancelling and is still busy is cancelled;
            // base.Cancel runs first either way.
            if (deleteVsrsBind != null && deleteVsrsBind.CancelSupported && deleteVsrsBind.IsBusy)
            {
                deleteVsrsBind.Cancel();
            }
        }

        /// <summary>
        /// 機器の操作
        /// </summary>
        /// <param name="operation">Providerに対するオペレーション</param>
        private void TryOperation(IOperation operation)
        {
            // A null operation means the provider lacks the function, and it is raised as not
            // supported for the caller to handle.
            if (operation == null)
            {
                // 参照元でハンドリング
                ThrowNotSupportedException(Resource.DeleteVSRSBind_NotSupport);
            }
            try
            {
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(operation);
            }
            catch (Exception ex)
            {
                // 参照元でハンドリング
                Logger(DLevel.ERROR, ex.GetType().Name, ex.Message);
                // Errors are logged by type and then rethrown unchanged.
                throw;
            }

        }

        /// <summary>
		/// 完了したオペレーション数や、Provider側で取得できた進捗状況を元に、
		/// Delayの間隔ごとに算出し、
		/// ProgressそのものをPartBase側でコントロールして進捗状況の管理を行う。
		/// </summary>
		/// <param name="source">進捗数の更新を行うオペレーションクラス(IDeleteVSRSBind)</param>
		/// <param name="args">引き渡される変更された値</param>
		private void ProgressChanged(object source, EventArgs args)
        {
            int partsProgress = 0;

            IDeleteVSRSBind Op = source as IDeleteVSRSBind;

            if (Op == null)
            {
                return;
            }
            
            
            partsProgress = Op.ProgressPercentage;

            PartsLog.Logger(JobId, DLevel.DEBUG,
                "completeCount = {0} ,operationCount = {1}", 
                    completeCount.ToString(), operationCount.ToString());

            // Each completed operation counts as 100, plus the current operation's percentage,
            // averaged over operationCount: with 4 operations, 2 done and the third at 50, (200 +
            // 50) / 4 = 62. A computed 100 is held at 99.
            int tmpProgress = ((completeCount * 100) + partsProgress) / operationCount;

            Progress = tmpProgress == 100 ? 99 : tmpProgress;
        }

        /// <summary>
        /// パラメータ取得、検証
        /// </summary>
        private void ValidateParameter()
        {
            // Both the machine and the server group must be present and of the right type.
            machine = PartsParams[KeyMachine] as Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(KeyMachine);
            }

            serverGroup = PartsParams[KeyServerGroup] as ServerGroup;
            if (serverGroup == null)
            {
                ThrowArgumentNullException(KeyServerGroup);
            }
        }
    }
}
