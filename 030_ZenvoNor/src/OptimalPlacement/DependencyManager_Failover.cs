/*
 * Failover dependency manager that falls back to a shared default property when a machine has no
 * enabled failover setting of its own. Under that default, a machine's dependency destinations are
 * the machines in its own pool whose server definition has a lower priority value, minus any that
 * have their own enabled setting. Pool members and the machine for each server definition are
 * cached on the instance, so repeated lookups skip the database.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.OptimalPlacement
{
    public class DependencyManager_Failover : DependencyManagerUpBase
    {
        public DependencyManager_Failover()
            : base(DependencyOperationType.Failover)
        {/* NOP */}

        /// <summary>
        /// This is a single shared instance, because RetrieveDependencyDestination recognises the
        /// default case by comparing references against it.
        /// </summary>
        private DependencyProperty defaultDependencyProperty = 
            new DependencyProperty(Guid.Empty, true, false, true);
        private Dictionary<Guid, ServerDefinition[]> groupToSdefs = new Dictionary<Guid, ServerDefinition[]>();
        private Dictionary<Guid, Machine> sdefToMachine = new Dictionary<Guid, Machine>();

        public override DependencyProperty GetDependencyProperty(Machine machine)
        {
            var dp = base.GetDependencyProperty(machine);
            if (dp != null && dp.Enabled)
            {
                return dp;
            }
            // failover 依存設定が未設定の場合はプール内の priority に従うが、mitigate 依存はない
            return defaultDependencyProperty;
        }

        protected override Dictionary<Guid, Machine> RetrieveDependencyDestination(Machine machine, DependencyProperty dp)
        {
            // Any property other than this exact object takes the configured path in the base
            // class, even one with equal values.
            if (dp != defaultDependencyProperty)
            {
                return base.RetrieveDependencyDestination(machine, dp);
            }

            //-------------------------------------------------------
            // ↓
            // デフォルト failover 依存の場合の対応。
            // pool 内の priority 上位の ServerDefinition に依存
            //-------------------------------------------------------

            List<Machine> list = new List<Machine>();
            ServerDefinition sdef;
            ServerGroup pool;
            Machine src;

            using (var session = MyTransaction.Begin())
            {
                sdef = session.GetServerDefinition(machine);
                // A machine without a server definition or a pool yields null, not an empty map.
                if (sdef == null) return null;

                pool = session.GetOwnerGroup(sdef);
                if (pool == null) return null;

                foreach (ServerDefinition d in GetServerDefinitions(pool, session))
                {
                    // Example: pool members at priorities 1, 2 and 3 with sdef at 2 give only the
                    // priority 1 machine; equal priorities are never included.
                    if (d.Priority < sdef.Priority)
                    {
                        src = GetMachine(d, session);
                        if (src != null)
                        {
                            list.Add(src);
                        }
                    }
                }
            }
            // Filtering happens after the transaction ends. It calls base.GetDependencyProperty
            // directly so that this class's fallback to the default is not applied to the
            // candidates.
            var dic = new Dictionary<Guid, Machine>();
            foreach (Machine src2 in list)
            {
                DependencyProperty dp2 = base.GetDependencyProperty(src2);
                if (dp2 == null || !dp2.Enabled) // mitigate は避ける
                {
                    dic[src2.Identifier] = src2;
                }
            }
            return dic;
        }

        /// <summary>
        /// On a cache hit the session passed in is unused; it is only read when the group has no
        /// cached entry.
        /// </summary>
        private ServerDefinition[] GetServerDefinitions(ServerGroup group, MyTransaction session)
        {
            return GetValue(
                groupToSdefs, group.Identifier,
                new RetrieveValue<ServerDefinition[]>(delegate() { return RetrieveServerDefinitions(group, session); })
            );
        }

        private ServerDefinition[] RetrieveServerDefinitions(ServerGroup group, MyTransaction session)
        {
            return session.GetServerDefinitions(group);
        }

        private Machine GetMachine(ServerDefinition sdef, MyTransaction session)
        {
            return GetValue(
                sdefToMachine, sdef.Identifier,
                new RetrieveValue<Machine>(delegate() { return RetrieveMachine(sdef, session); })
            );
        }

        private Machine RetrieveMachine(ServerDefinition sdef, MyTransaction session)
        {
            return session.GetMachine(sdef);
        }
    }
}
