/*
 * Removes a machine's IP addresses from the load balancer groups of a server group. Both Lock and
 * Invoke build the same list of binding records through GetDeleteVSRSBindList, each time reading
 * fresh from DataAccess. Lock turns each record into four lock targets. Invoke runs one
 * delete-bind operation per record and reports progress through ProviderOperation counters. In
 * both methods, a machine flagged as a lost virtual machine ends the method early with only a log
 * entry.
 */
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;
using System.Globalization;

namespace ZenvoNor.ActionSequence.Parts
{
    public class UnregisterServerFromLB : PartBase
    {
        /// <summary>
        /// One binding to remove: the load balancer device, its group, the machine's server
        /// definition and one of the machine's IP address definitions. Each record shares the same
        /// server definition object with every other record in the list.
        /// </summary>
        private class OperationParameter
        {
            public NetworkDevice lb;
            public LoadBalancerGroup lbGroup;
            public ServerDefinition definition;
            public IpAddressDefinition ip;
            public OperationParameter() { }
        }

        private const string SERVERGROUP = "ServerGroup";
        private const string MACHINE = "Machine";
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>
        /// パーツの説明、引数、ロック対象リソースの登録を行っています。
        /// </remarks>
        public UnregisterServerFromLB()
        {
            PartsDescription = Resource.UnregisterServerFromLB_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));

            LockTarget.AddLockTargetKey(MACHINE, LockAction.WriteWithCheckStatus, true);
        }

        /// <summary>
        /// リソースをロックします。
        /// </summary>
        public override void Lock()
        {
            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }

            // This is a bit test on the machine type. Any type value with the LostVirtualMachine
            // bit set returns here, before base.Lock(), so this part registers and takes no locks
            // for that machine.
            if(((int)machine.Type & (int)MachineType.LostVirtualMachine) > 0)
            {
                Logger(DLevel.ERROR, "Since the machine type is LostVirtualMachine, it does not process.");
                return;
            }

            ServerGroup serverGroup = PartsParams[SERVERGROUP] as ServerGroup;
            if (serverGroup == null)
            {
                ThrowArgumentNullException(SERVERGROUP);
            }

            // The list is computed here only to find the resources to lock. Invoke computes it
            // again rather than reusing this result.
            List<OperationParameter> operationParameterList = GetDeleteVSRSBindList(machine, serverGroup);
            foreach (var operationParameter in operationParameterList)
            {
                // The device and group are locked for update, and the IP and server definition for
                // write. The lock mode is chosen per resource kind.
                LockTarget.AddLockTargetId(operationParameter.lb.Identifier, LockAction.UpdateWithCheckStatus, true);   // ロードバランサのロックを設定
                LockTarget.AddLockTargetId(operationParameter.ip.Identifier, LockAction.WriteWithCheckStatus, true);   // IPアドレス定義のロックを設定
                LockTarget.AddLockTargetId(operationParameter.lbGroup.Identifier, LockAction.UpdateWithCheckStatus, true);    // ロードバランサグループのロックを設定
                LockTarget.AddLockTargetId(operationParameter.definition.Identifier, LockAction.WriteWithCheckStatus, true);    // サーバ定義のロックを設定
                Logger(DLevel.DETAIL, "AddLockTargetResource(ip:{0}/lb:{1}/lbGroup{2}/definition{3})", operationParameter.ip.IpAddress, operationParameter.lb.Name, operationParameter.lbGroup.Name, operationParameter.definition.HostName);
            }

            base.Lock();
        }

        /// <summary>
        /// 処理実行メソッド
        /// </summary>
        /// <remarks>
        /// パーツの処理はこちらに記述賭します。
        /// </remarks>
        public override void Invoke()
        {
            // Cancellation is checked before any parameter is read. It is checked again inside
            // GetDeleteVSRSBindList after the database reads.
            if (IsCanceled)
            {
                ThrowCancelException();
            }

            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }

            if (((int)machine.Type & (int)MachineType.LostVirtualMachine) > 0)
            {
                Logger(DLevel.ERROR, "Since the machine type is LostVirtualMachine, it does not process.");
                return;
            }

            ServerGroup serverGroup = PartsParams[SERVERGROUP] as ServerGroup;
            if (serverGroup == null)
            {
                ThrowArgumentNullException(SERVERGROUP);
            }

            // An empty list is normal: the machine has no IPs, no group matches, or no IP falls in
            // a group's range. In that case no ProviderOperation is created.
            List<OperationParameter> operationParameterList = GetDeleteVSRSBindList(machine, serverGroup);
            if (operationParameterList.Count == 0)
            {
                Logger(DLevel.DETAIL, string.Format(CultureInfo.InvariantCulture, "operationParameterList count :{0}", operationParameterList.Count));
                return;
            }

            ProviderOperation provider = new ProviderOperation(this, true, true);
            // The total is set before the loop, and CompletedOperationCount is raised after each
            // successful InvokeOperation. For example, 3 records give a total of 3 and a completed
            // count of 0, then 1, 2 and 3.
            provider.TotalOperationCount = operationParameterList.Count;

            foreach (var operationParameter in operationParameterList)
            {

                // A new Operation is requested for every record, so Operation holds the last one
                // created. A null result for any record stops the loop with a not-supported error,
                // and bindings already removed stay removed.
                Operation = OperationFactory.DeleteVSRSBind(operationParameter.lb.Identifier, operationParameter.lbGroup.Identifier, operationParameter.definition.Identifier, operationParameter.ip.Identifier);

                if (Operation == null)
                {
                    ThrowNotSupportedException(Resource.DeleteVSRSBind_NotSupport);
                }
                provider.InvokeOperation(Operation as IDeleteVSRSBind);

                //完了数を加算
                provider.CompletedOperationCount++;
            }
        }

        /// <summary>
        /// Builds one record for every (load balancer group, IP) pair where the IP falls in the
        /// group's range. For example, 2 groups and 3 IPs, with group A matching 2 IPs and group B
        /// matching 1, give 3 records in group-priority order.
        /// </summary>
        private List<OperationParameter> GetDeleteVSRSBindList(Machine machine, ServerGroup serverGroup)
        {
            List<OperationParameter> operationParameterList = new List<OperationParameter>();
            // With no IP definitions there is nothing to unbind. The empty list is returned before
            // the server definition is read, so a missing definition is not reported in that case.
            IpAddressDefinitionCollection ipAddressDefinitionCollection = DataAccess.IPAddressDefinition.Enumerate(machine);
            if (ipAddressDefinitionCollection.Count <= 0)
            {
                Logger(DLevel.ERROR, "IP addresses which the specified machine holds don't exist.");
                return operationParameterList;
            }

            // Every record needs the server definition, so a machine with IPs but no definition is
            // reported as a fail status.
            ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(machine);
            if (serverDefinition == null)
            {
                ThrowFailStatusException(Resource.UnregisterServerFromLB_NotServerDefinition);
            }

            // The groups are sorted by host priority, which fixes the order of both the lock
            // targets and the delete operations.
            LoadBalancerGroupCollection loadBalancerGroupCollection = NetworkOperationUtl.SortLBGroupListByHostPriority(DataAccess.LoadBalancerGroup.Enumerate(serverGroup));
            if (loadBalancerGroupCollection.Count <= 0)
            {
                Logger(DLevel.ERROR, "LB Group which the specified server Group holds don't exist.");
                return operationParameterList;
            }

            if (IsCanceled)
            {
                ThrowCancelException();
            }

            foreach (LoadBalancerGroup loadBalancerGroup in loadBalancerGroupCollection)
            {
                NetworkDevice loadBalancer = null;

                //　ロードバランサ検索
                foreach (NetworkDevice device in DataAccess.NetworkDevice.Enumerate(loadBalancerGroup))
                {
                    // Only the first device enumerated for the group is used as its load balancer.
                    loadBalancer = device;
                    break;
                }

                // This check runs before the Segment/NetMask skip. A group with no device is
                // therefore a failure even when it would otherwise be skipped.
                if (loadBalancer == null)
                {
                    ThrowFailStatusException(Resource.UnregisterServerFromLB_NotNetworkDevice);
                }

                if (loadBalancerGroup.Segment == null || loadBalancerGroup.NetMask == null)
                {
                    Logger(DLevel.DETAIL, "Since LBGroup Segment or NetMask does not exist, it progresses to the next.");
                    continue;
                }

                foreach (IpAddressDefinition ipAddressDefinition in ipAddressDefinitionCollection)
                {
                    if (ipAddressDefinition.IpAddress == null || ipAddressDefinition.NetMask == null)
                    {
                        Logger(DLevel.DETAIL, "Since IpAddressDefiniton IpAddress or NetMask does not exist, it progresses to the next.");
                        continue;
                    }

                    // Only IPs inside the group's segment, as judged by IsTargetIPAddress, produce
                    // a record. Entries lacking an address or mask are skipped before this test.
                    if (!NetworkOperationUtl.IsTargetIPAddress(ipAddressDefinition, loadBalancerGroup))
                    {
                        continue;
                    }

                    var operationParameter = new OperationParameter();
                    operationParameter.lb = loadBalancer;
                    operationParameter.lbGroup = loadBalancerGroup;
                    operationParameter.definition = serverDefinition;
                    operationParameter.ip = ipAddressDefinition;

                    operationParameterList.Add(operationParameter);
                }
            }
            return operationParameterList;
        }
    }
}
