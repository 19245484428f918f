/*
 * Persists IP address definitions for servers and picks a free address from a pool for automatic
 * assignment. Create and Update fill in the network address from the address and mask before
 * handing the model to the base element, while the read methods pass the server definition to the
 * table adapter. SearchAvailable gathers every address already in use from the pool, from the
 * network and machine groups tied to the pool, and from the server itself. It then asks the pool
 * for an address outside that list and returns an unsaved definition built from it.
 */
using System;
using System.Net;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.IpAddressDefinitionTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao {
    public class IpAddressDefinition : Element<Model.IpAddressDefinition> {
        internal IpAddressDefinition(Transaction session) : base(session) {
            TableAdapter = session.GetAdapter<TBL_IpAddressDefinitionTableAdapter>();
        }

        /// <summary>
        /// The network address is derived here, before base.Create, so the stored record carries
        /// it; when either the address or the mask is null, whatever NetworkAddress the caller set
        /// is kept unchanged.
        /// </summary>
        public override void Create(Model.IpAddressDefinition model) {
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                if (model.IpAddress != null && model.NetMask != null) {
                    model.NetworkAddress = Utility.GetNetworkAddress(model.IpAddress, model.NetMask);
                }
            });

            base.Create(model);
        }

        /// <summary>
        /// Same derivation as Create, redone on every update so a changed address or mask yields a
        /// matching network address before base.Update writes the model.
        /// </summary>
        public override void Update(Model.IpAddressDefinition model) {
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                if (model.IpAddress != null && model.NetMask != null) {
                    model.NetworkAddress = Utility.GetNetworkAddress(model.IpAddress, model.NetMask);
                }
            });

            base.Update(model);
        }

        public IEnumerable<Model.IpAddressDefinition> Enumerate(Model.ServerDefinition model) {
            return EnumerateModel<Model.IpAddressDefinition>(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_IpAddressDefinitionTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        public Model.IpAddressDefinition GetMonitoring(Model.ServerDefinition model) {
            return ReadModel<Model.IpAddressDefinition>(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_IpAddressDefinitionTableAdapter)TableAdapter).Read(model);
            });
        }

        /// <summary> 停止中以外のサーバのプライマリIPを返す </summary>
        public Dictionary<Guid, IPAddress> GetRunningPrimary() {
            return ((TBL_IpAddressDefinitionTableAdapter)TableAdapter).GetRunningPrimary();
        }

        public void ReleaseIPAddress(Model.ServerDefinition model) {
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                ((TBL_IpAddressDefinitionTableAdapter)TableAdapter).ReleaseIPAddress(model.Identifier);
            });
        }

        /// <summary>
        /// Builds the candidate but does not store it, so the caller has to persist the returned
        /// definition; a null return means the pool had no address outside the collected in-use
        /// list.
        /// </summary>
        internal Model.IpAddressDefinition SearchAvailable(Model.IpAddressPool ipPool, Model.ServerDefinition sdef) {

            try {
                Utility.ThrowNullException(Utility.GetMethodName(), ipPool, "ipPool");
                // Collects each in-use address once; the Contains check before every Add keeps the
                // list free of duplicates across the several sources merged below.
                List<IPAddress> assignedList = new List<IPAddress>();

                foreach (Model.IpAddressDefinition assignedIP in ((TBL_IpAddressDefinitionTableAdapter)TableAdapter).EnumerateAssigned(ipPool)) {
                    if (!assignedList.Contains(assignedIP.IpAddress))
                        assignedList.Add(assignedIP.IpAddress);
                }
                // 必要数に応じて、対象IPプール上でアサインしているサーバのIPアドレスを取得する

                foreach (ServerGroupType type in Enum.GetValues(typeof(ServerGroupType))) {
                    // Every enum value is visited but only three act: PhysicalNetwork and Folder
                    // both run the physical-network search, and VirtualNetwork first collects
                    // group identifiers and then searches those groups; any other type adds
                    // nothing.
                    switch (type) {
                        case ServerGroupType.PhysicalNetwork:
                        case ServerGroupType.Folder:
                            SearchAssignedIpAddressInPhysicalNetwork(assignedList, ipPool);
                            break;
                        case ServerGroupType.VirtualNetwork:
                            List<Guid> groupIdList = new List<Guid>();
                            SearchGroupIdWithMachineProfile(groupIdList, ipPool);
                            SearchAssignedIpAddressInVirtualNetwork(assignedList, groupIdList);
                            break;
                    }
                }
                // サーバに直接アサインしているIP
                foreach (Model.IpAddressDefinition assignedIP in ((TBL_IpAddressDefinitionTableAdapter)TableAdapter).Enumerate(sdef)) {
                    if (!assignedList.Contains(assignedIP.IpAddress))
                        assignedList.Add(assignedIP.IpAddress);
                }

                IPAddress freeIP = null;
                // IPアドレスが空いているかを探す
                freeIP = ipPool.GetFreeIPAddress(assignedList);
                // An exhausted pool is logged and reported as null rather than thrown.
                if (freeIP == null) {
                    LogWriter.IsNull(Utility.GetMethodName(), "freeIP");
                    return null;
                }

                // 空いているIPアドレスを持ったIpAddressDefinitionを作る。
                Model.IpAddressDefinition ipDef = new Model.IpAddressDefinition();
                ipDef.IpAddress = freeIP;
                ipDef.NetMask = ipPool.SubnetMask;
                ipDef.Gateway = ipPool.Gateway;
                // NetworkAddress is computed only for IPv4 pools; for any other version it is left
                // unset.
                if (ipPool.IpVersion == IpVersionType.IPv4) {
                    ipDef.NetworkAddress = Utility.GetNetworkAddress(freeIP, ipPool.SubnetMask);
                }
                // AutoAssignFlag marks the definition as produced by this automatic search;
                // monitoring, version and prefix length are copied from the pool, and
                // ServerDefinitionId ties it to sdef.
                ipDef.AutoAssignFlag = true;
                ipDef.Monitoring = ipPool.IsMonitoring;
                ipDef.ServerDefinitionId = sdef.Identifier;
                ipDef.IpVersion = ipPool.IpVersion;
                ipDef.SubnetPrefixLength = ipPool.SubnetPrefixLength;

                return ipDef;
            }
            catch (Exception ex) {
                // Any failure is logged with the caller and method names and then thrown again, so
                // callers still see the exception.
                LogWriter.Exception(Utility.GetCallerMethodName(), Utility.GetMethodName(), ex);
                throw ex;
            }
        }

        /// <summary>
        /// Linear scan for an identifier, used to keep groupIdList free of duplicates.
        /// </summary>
        private bool IsContainId(IList<Guid> idList, Guid identifier) {
            foreach (Guid id in idList) {
                if (id == identifier)
                    return true;
            }

            return false;
        }

        /// <summary> 対象IPプールから物理ネットワーク（フォルダ含む）にアサインされているすべてのIPアドレスを検索する </summary>
        /// <param name="assignedList">アサインされているIPアドレスのリスト</param>
        /// <param name="ipPool">対象IPプール</param>
        private void SearchAssignedIpAddressInPhysicalNetwork(List<IPAddress> assignedList, Model.IpAddressPool ipPool) {

            foreach (Model.IpAddressDefinition assignedIP in ((TBL_IpAddressDefinitionTableAdapter)TableAdapter).EnumerateAssignedInPhysicalNetwork(ipPool)) {
                if (!assignedList.Contains(assignedIP.IpAddress))
                    assignedList.Add(assignedIP.IpAddress);
            }
        }

        /// <summary> 指定したサーバグループ上でアサインされているIPアドレスを検索する </summary>
        /// <param name="assignedList">アサインされているIPアドレスのリスト</param>
        /// <param name="groupIdList">サーバグループ識別子</param>
        private void SearchAssignedIpAddressInVirtualNetwork(List<IPAddress> assignedList, List<Guid> groupIdList) {

            foreach (Model.IpAddressDefinition assignedIP in ((TBL_IpAddressDefinitionTableAdapter)TableAdapter).EnumerateAssignedInVirtualNetwork(groupIdList)) {
                if (!assignedList.Contains(assignedIP.IpAddress))
                    assignedList.Add(assignedIP.IpAddress);
            }
        }

        /// <summary> 対象IPプールにアサインしている物理ネットワーク、仮想マシンサーバグループを(物理ネットワーク上のサーバの場合は、サーバのオーナーグループを)検索する </summary>
        /// <param name="groupIdList">サーバグループ識別子</param>
        /// <param name="ipPool">対象IPプール</param>
        private void SearchGroupIdWithMachineProfile(List<Guid> groupIdList, Model.IpAddressPool ipPool) {

            // Group identifiers come from two sources: groups assigned the pool directly, and the
            // owner groups of servers assigned the pool. A VirtualMachine group adds its own
            // identifier while a VirtualNetwork group adds its ParentGroupId; groups of other
            // types are ignored.
            Dao.ServerGroup serverGroup = Session.GetDao<ServerGroup>();
            Dao.ServerDefinition serverDef = Session.GetDao<ServerDefinition>();

            foreach (Model.ServerGroup group in serverGroup.EnumerateByIpAddressPool(ipPool)) {        // 対象IPプールにアサインしているサーバグループ
                if (group.Type == ServerGroupType.VirtualMachine && !IsContainId(groupIdList, group.Identifier)) {
                    groupIdList.Add(group.Identifier);
                }
                else if (group.Type == ServerGroupType.VirtualNetwork && !IsContainId(groupIdList, group.ParentGroupId)) {
                    groupIdList.Add(group.ParentGroupId);
                }
            }

            foreach (Model.ServerDefinition serverDefinition in serverDef.EnumerateByIpAddressPool(ipPool)) {
                if (!IsContainId(groupIdList, serverDefinition.OwnerGroupId)) {
                    groupIdList.Add(serverDefinition.OwnerGroupId);
                }
            }
        }
    }
}
