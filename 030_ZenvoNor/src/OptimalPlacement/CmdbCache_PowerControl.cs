/*
 * Resolves per-group power-control settings: whether the optimized startup engine is enabled, and
 * the balance policy. When a VM's running group has no setting of its own, it walks up the
 * parent-group chain. If no ancestor has one either, it falls back to the setting of the running
 * group of the VM's parent host, then to a default. Parent links and resolved settings are kept in
 * dictionaries keyed by group identifier. The failover variant of the engine check reuses the same
 * enabled map.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    public class CmdbCache_PowerControl : CmdbCache_ImmediateVMPlacement
    {
        private const string keyOptimizedStartupEngine = "OptimizedStartup";
        private const string valueEnabled = "Enabled";
        private const string valueDisabled = "Disabled";
        private const int maxNestCount = 256;

        delegate T RetrieveValueDefault<T>();
        delegate bool RetrieveValueFromCurrent<T>(ServerGroup current, out T value);

        /// <summary>
        /// Walks from group up at most maxNestCount (256) levels. At each level it first checks
        /// map, then asks retrieveFromCurrent. A value found at an ancestor is stored under that
        /// ancestor's identifier, not the starting group's. Example: G has no setting and its
        /// parent P has one, so map[P] is written and a later call for G reaches P's entry on its
        /// second step. If no level answers, retrieveDefault's result is stored under the starting
        /// group.
        /// </summary>
        T GetValueWithUpstream<T>(Dictionary<Guid, T> map, ServerGroup group, RetrieveValueFromCurrent<T> retrieveFromCurrent, RetrieveValueDefault<T> retrieveDefault)
        {
            ServerGroup leaf = group;

            T value;
            for (int i = 0; i < maxNestCount; i++)
            {
                if (map.TryGetValue(leaf.Identifier, out value))
                {
                    return value;
                }

                if (retrieveFromCurrent(leaf, out value))
                {
                    map[leaf.Identifier] = value;
                    return value;
                }

                leaf = GetParentGroup(leaf);
                if (leaf == null)
                {
                    break;
                }
            }

            value = retrieveDefault();
            map[group.Identifier] = value;
            return value;
        }

        Dictionary<Guid, ServerGroup> groupToParent = new Dictionary<Guid, ServerGroup>();

        private ServerGroup GetParentGroup(ServerGroup group)
        {
            if (group == null)
            {
                return null;
            }

            return GetValue(groupToParent, group.Identifier, () => RetrieveParentGroup(group));
        }

        private ServerGroup RetrieveParentGroup(ServerGroup group)
        {
            using (MyTransaction txn = MyTransaction.Begin())
            {
                ServerGroup parentGroup = txn.GetParentGroup(group);
                if (parentGroup == null)
                {
                    return null;
                }
                Trace1.Log("{0} : {1}({2})", group.Name, parentGroup.Name, parentGroup.Type);
                return parentGroup;
            }
        }

        #region EnabledEngine

        Dictionary<Guid, bool> groupToEnabled = new Dictionary<Guid, bool>();

        public bool EnabledEngine(VirtualMachinePerformance vm)
        {
            var group = GetRunningGroup(vm);
            if (group == null)
            {
                return false;
            }

            return EnabledEngine(group, vm.Parent);
        }

        private bool EnabledEngine(ServerGroup group, HostMachinePerformance host)
        {
            return GetValueWithUpstream(groupToEnabled, group,
                RetrieveEnabled,
                () => RetrieveEnabledFromHost(host));
        }

        /// <summary>
        /// Returns false, so the walk moves up, when the key is absent or holds anything other than
        /// exactly "Enabled" or "Disabled".
        /// </summary>
        private bool RetrieveEnabled(ServerGroup group, out bool enabled)
        {
            enabled = false;
            string value;
            if (!((ModelBase)group).ExtendedParameters.TryGetValue(keyOptimizedStartupEngine, out value))
            {
                return false;
            }

            if (value == valueEnabled)
            {
                enabled = true;
            }
            else if (value == valueDisabled)
            {
                enabled = false;
            }
            else
            {
                return false;
            }

            Trace1.Log("{0} : engine={1}", group.Name, enabled);
            return true;
        }

        /// <summary>
        /// Last fallback for EnabledEngine: uses the host's own running group setting only. If that
        /// group is missing or its value is unusable, the engine is off.
        /// </summary>
        private bool RetrieveEnabledFromHost(HostMachinePerformance host)
        {
            var group = GetRunningGroup(host);
            if (group == null)
            {
                return false;
            }

            bool enabled;
            if (RetrieveEnabled(group, out enabled))
            {
                return enabled;
            }
            else
            {
                Trace1.Log("{0} : engine=false (default)", group.Name);
                return false;
            }
        }

        /// <summary>
        /// A VM marked as a specified target is always enabled. Otherwise the result is read
        /// through groupToEnabled, the same map that EnabledEngine uses, so an entry written by
        /// either path is seen by the other.
        /// </summary>
        public bool EnabledEngineForFailover(VirtualMachinePerformance vm, List<VirtualMachinePerformance> failoverTarget)
        {
            if (vm.IsSpecifiedTarget)
            {
                return true;
            }

            var group = GetRunningGroup(vm);
            if (group == null)
            {
                return false;
            }

            // ここではグループに影響がある場合を考慮しないので、ここでキャッシュする
            return GetValue(groupToEnabled, group.Identifier, () =>
                RetrieveEnabledEngineForFailover(group, failoverTarget, vm.Parent));
        }

        /// <summary>
        /// Enables the engine when any specified failover target runs in the same group.
        /// Unspecified targets and targets with no group are skipped. If nothing matches, the
        /// normal upstream lookup decides.
        /// </summary>
        private bool RetrieveEnabledEngineForFailover(ServerGroup group, List<VirtualMachinePerformance> failoverTarget, HostMachinePerformance host)
        {
            foreach (var fov in failoverTarget)
            {
                if (!fov.IsSpecifiedTarget)
                {
                    continue;
                }

                var fovGroup = GetRunningGroup(fov);
                if (fovGroup == null || fovGroup.Identifier != group.Identifier)
                {
                    continue;
                }

                Trace1.Log("{0} : engine=true (failover)", group.Name);
                // フェールオーバー対象グループに含まれているなら、エンジンを起動する
                return true;
            }

            return EnabledEngine(group, host);
        }
        #endregion
        
        /// <summary>
        /// When the host has no running group or datacenter, GetHosts receives null and returns
        /// null.
        /// </summary>
        public Machine[] GetHostsFromRunningGroup(HostMachinePerformance host)
        {
            return GetHosts(GetRunningGroup(host));
        }

        public Machine[] GetHostsFromDatacenter(HostMachinePerformance host)
        {
            return GetHosts(GetDatacenter(host.Machine));
        }

        #region BalancePolicy

        Dictionary<Guid, BalancePolicy> groupToBalancePolicy = new Dictionary<Guid, BalancePolicy>();

        /// <summary>Provides default balance policy when specified group cannot be found.</summary>
        public BalancePolicy GetBalancePolicy(VirtualMachinePerformance vm)
        {
            var group = GetRunningGroup(vm);
            if (group == null)
            {
                return BalancePolicy.Default;
            }

            return GetValueWithUpstream(groupToBalancePolicy, group,
                RetrieveBalancePolicy,
                () => RetrieveBalancePolicyFromHost(vm.Parent));
        }

        /// <summary>
        /// BalancePolicy.Generate returning null means the group defines no policy, so the walk
        /// continues to the parent.
        /// </summary>
        private bool RetrieveBalancePolicy(ServerGroup group, out BalancePolicy balancePolicy)
        {
            balancePolicy = BalancePolicy.Generate(group);
            if (balancePolicy == null)
            {
                return false;
            }
            Trace1.Log("{0} : balanceLevel={1}", group.Name, balancePolicy.BalanceLevel);
            return true;
        }

        /// <summary>
        /// Last fallback for GetBalancePolicy: uses the host's running group policy, or
        /// BalancePolicy.Default when that group is missing or defines none.
        /// </summary>
        private BalancePolicy RetrieveBalancePolicyFromHost(HostMachinePerformance host)
        {
            var group = GetRunningGroup(host);
            if (group == null)
            {
                return BalancePolicy.Default;
            }

            BalancePolicy balancePolicy; 
            if (RetrieveBalancePolicy(group, out balancePolicy))
            {
                return balancePolicy;
            }
            else
            {
                Trace1.Log("{0} : balanceLevel={1} (default)", group.Name, BalancePolicy.Default.BalanceLevel);
                return BalancePolicy.Default;
            }
        }

        #endregion
    }
}
