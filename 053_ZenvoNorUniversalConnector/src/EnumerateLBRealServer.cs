/*
 * Builds real-server entries for one load balancer group inside a single transaction. It reads the
 * group and collects that group's relation records, keyed by target host identifier. It then walks
 * the servers the host DAO enumerates for the group. For each host that has a relation, it copies
 * port and capacity from the relation and picks the IP address whose NIC number matches the
 * relation's. Hosts without a relation are skipped.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// ロードバランサグループに属するリアルサーバを列挙します。
    /// </summary>
    internal class EnumerateLBRealServer : OperationContract<List<LBRealServer>> {
        private const string lbGroupIdKey = "lbGroupId";

        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        /// <summary>
        /// Holds the constructor argument alongside the parameter list entry, and InvokeImpl reads
        /// this field rather than the list.
        /// </summary>
        private Guid lbGroupId = Guid.Empty;

        public EnumerateLBRealServer(Guid lbGroupId) {
            ParameterList[lbGroupIdKey] = this.lbGroupId = lbGroupId;
        }

        protected override List<LBRealServer> InvokeImpl() {
            List<LBRealServer> realServers = new List<LBRealServer>();
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.ServerDefinition hostDao = session.GetDao<Dao.ServerDefinition>();
                Dao.LoadBalancerGroup lbGroupDao = session.GetDao<Dao.LoadBalancerGroup>();
                Dao.LoadBalancerGroupRelation relationDao = session.GetDao<Dao.LoadBalancerGroupRelation>();
                Dao.IpAddressDefinition ipAddressDao = session.GetDao<Dao.IpAddressDefinition>();

                Model.LoadBalancerGroup lbGroup = lbGroupDao.Read(lbGroupId);
                if (lbGroup == null) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "LBGroup"));
                }

                // Lookup of relations by target host identifier. Every relation is scanned and
                // filtered to this group, and a later relation with the same target replaces an
                // earlier one.
                Dictionary<Guid, Model.LoadBalancerGroupRelation> relations = new Dictionary<Guid, Model.LoadBalancerGroupRelation>();
                foreach (Model.LoadBalancerGroupRelation relation in relationDao.Enumerate()) {
                    if (relation.LoadBalancerGroupId == lbGroup.Identifier) {
                        relations[relation.TargetId] = relation;
                    }
                }
                // With no relations, no host can qualify, so the empty list is returned without
                // enumerating hosts.
                if (relations.Count == 0) {
                    return realServers;
                }

                foreach (Model.ServerDefinition host in hostDao.Enumerate(lbGroup)) {
                    if (relations.ContainsKey(host.Identifier)) {
                        LBRealServer realServer = new LBRealServer();
                        realServer.Port = relations[host.Identifier].RealServerPort;
                        realServer.Capacity = relations[host.Identifier].Capacity;
                        realServer.HostId = host.Identifier;
                        realServer.Name = host.HostName;
                        // Only the first IP address whose NIC number equals the relation's NIC
                        // number is used. If none match, IpAddress keeps its default value.
                        foreach (Model.IpAddressDefinition ipAddress in ipAddressDao.Enumerate(host)) {
                            if (ipAddress.NicNumber == relations[host.Identifier].NicNumber) {
                                realServer.IpAddress = ipAddress;
                                break;
                            }
                        }
                        realServers.Add(realServer);
                    }
                }
            }
            return realServers;
        }
    }
}
