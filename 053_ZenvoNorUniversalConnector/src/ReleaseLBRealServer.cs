/*
 * Builds action orders that delete the VS-Real server bind between a load balancer group and the
 * NICs of given hosts, then returns the job ID. GetActionOrder first collects, per target host,
 * the NIC numbers recorded in relations for that group. It then emits, for each host, one
 * DeleteVSRSBind order per IP address definition whose NIC number is in that set. A host without
 * such NICs, without a server definition or without a matching IP definition aborts the whole
 * operation with ArgumentException before any order is returned. One counter numbers the orders
 * across all hosts.
 */
namespace ZenvoNor.UniversalConnector
{
    using System.Collections.Generic;
    using ZenvoNor.Core;
    using ZenvoNor.Model;
    using System;
    using System.Globalization;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;

    /// <summary>
    /// Contract operation for release load balancer real server.
    /// </summary>
    internal class ReleaseLBRealServer : JobOperation<string>
    {
        /// <summary>
        /// Key of host ID parameter name.
        /// </summary>
        private const string targetHostIdKey = "hostId";

        /// <summary>
        /// Key of load balancer group id parameter name.
        /// </summary>
        private const string lbGroupIdKey = "lbGroupId";
        
        /// <summary>
        /// Gets authority of operation.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// List of host ID of target.
        /// </summary>
        private List<Guid> targetHostIdList = new List<Guid>();

        /// <summary>
        /// Load balancer group ID.
        /// </summary>
        private Guid lbGroupId = Guid.Empty;

        /// <summary>
        /// Initializes a new instance of the ReleaseLBRealServer class.
        /// </summary>
        /// <param name="lbGroupId">Load balancer group id.</param>
        /// <param name="targetHostIdList">Target host IDs.</param>
        public ReleaseLBRealServer(Guid lbGroupId, List<Guid> targetHostIdList)
        {
            // Values are kept both in ParameterList and in fields, and GetActionOrder reads only
            // the fields.
            this.ParameterList[lbGroupIdKey] = this.lbGroupId = lbGroupId;
            this.ParameterList[targetHostIdKey] = this.targetHostIdList = targetHostIdList;
        }

        /// <summary>
        /// Execute scheduling.
        /// </summary>
        /// <returns>Assignment action order array.</returns> 
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> orders = new List<ActionOrder>();
            // This counter is shared across hosts. For hosts A then B with two and one matching
            // NICs, A's orders get OrderSeq 0 and 1 and B's gets 2.
            int OrderSeq = 0;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                session.GetDao<Dao.ServerGroup>();
                Dao.LoadBalancerGroupRelation lbGroupRalationDao = session.GetDao<Dao.LoadBalancerGroupRelation>();
                session.GetDao<Dao.NetworkDevice>();
                Dao.LoadBalancerGroup lbGroupDao = session.GetDao<Dao.LoadBalancerGroup>();
                Dao.ServerDefinition serverDefinitionDao = session.GetDao<Dao.ServerDefinition>();
                Dao.IpAddressDefinition ipAddressDefinitionDao = session.GetDao<Dao.IpAddressDefinition>();

                LoadBalancerGroup lbGroup = lbGroupDao.Read(this.lbGroupId);

                if (lbGroup == null)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "lb group"));
                }

                // Host ID, NicNumber table adjustment.
                Dictionary<Guid, List<int>> hostNicNumberPair = new Dictionary<Guid, List<int>>();
                // Every relation is scanned, and only those of this group whose TargetId is in the
                // target list contribute. For example, relations (A, NIC 0) and (A, NIC 1) give A
                // -> [0, 1]. A repeated relation adds its NIC number twice, which does not change
                // the Contains check below.
                foreach (LoadBalancerGroupRelation relation in lbGroupRalationDao.Enumerate())
                {
                    if (relation.LoadBalancerGroupId == lbGroup.Identifier && targetHostIdList.Contains(relation.TargetId))
                    {
                        if (hostNicNumberPair.ContainsKey(relation.TargetId))
                        {
                            hostNicNumberPair[relation.TargetId].Add(relation.NicNumber);
                        }
                        else
                        {
                            hostNicNumberPair[relation.TargetId] = new List<int> { relation.NicNumber };
                        }
                    }
                }

                // Delete VS-Real server bind.
                foreach (Guid hostId in targetHostIdList)
                {
                    // Need NICNumber pair to delete.
                    if (!hostNicNumberPair.ContainsKey(hostId) || hostNicNumberPair[hostId].Count == 0)
                    {
                        // Thrown for a target host that has no relation with this group, so orders
                        // already built for earlier hosts are discarded too.
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageIpAddressDefinitionNotFound));
                    }

                    // A host ID listed twice in targetHostIdList passes through this loop twice
                    // and yields its orders twice.
                    ServerDefinition hostDefinition = serverDefinitionDao.Read(hostId);
                    if (hostDefinition == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageHostNotFound));
                    }

                    bool isFound = false;
                    // A host's IP definitions are filtered by NIC number. With NICs [0, 1] and
                    // definitions on NICs 0, 1 and 2, two orders are made.
                    foreach (IpAddressDefinition ipAddressDefinition in ipAddressDefinitionDao.Enumerate(hostDefinition))
                    {
                        if (hostNicNumberPair[hostId].Contains(ipAddressDefinition.NicNumber))
                        {
                            Logger.DebugLogging(DLevel.INFO, string.Format(Culture, "ActionOrder.DeleteVSRSBind : LBGroup is {0}, Host is {1}, NicNumber is {2}", lbGroup.Name, hostDefinition.HostName, ipAddressDefinition.NicNumber.ToString()));
                            ActionOrder order = ActionOrder.DeleteVSRSBindOrder(Guid.Empty, OrderSeq++, lbGroup, hostDefinition, ipAddressDefinition);
                            // The description gains the host name, for example " (host1)".
                            order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", hostDefinition.HostName);
                            orders.Add(order);
                            isFound = true;
                        }
                    }

                    // A host whose relations name NICs that none of its IP definitions carry is
                    // rejected with the same message as a host with no relations.
                    if (!isFound)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageIpAddressDefinitionNotFound));
                    }
                }
            }

            return orders.ToArray();
        }
        
        /// <summary>
        /// Get operation result.
        /// </summary>
        /// <param name="job">Job.</param>
        /// <returns>Operation result string.</returns>
        protected override string GetResult(Job job)
        {
            // In synchronous mode, each action frame is checked for an exception.
            if (this.IsSync)
            {
                // Only the first frame holding an exception is rethrown. With IsSync false, the
                // job ID is returned without checking any frame.
                foreach (var frame in job.GetActionFrame())
                {
                    Exception result = frame.HappenedException;
                    if (result != null)
                    {
                        throw result;
                    }
                }
            }

            return job.JobId;
        }
    }
}
