/*
 * Bundles a tenant network with lists of its bridges, routers, external nodes and links, and
 * resolves names against those lists. Every name comparison ignores case under the current
 * culture. FindVirtualLink matches a link's two endpoints in either direction.
 * ConstructPortRelation turns a link's two node/interface endpoints into device ports by searching
 * the bridges, then the routers, then the external nodes, and builds a PortRelation only when both
 * ports resolve to a non-empty identifier. Each list getter replaces a null field with an empty
 * list, so callers can enumerate or add without null checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// テナントネットワーク情報クラス
	/// </summary>
	[DataContract]
    public class VirtualTenantNetworkInfo
	{
        private VirtualTenantNetwork m_VirtualTenantNetwork;
        /// <summary>
        /// テナントネットワークを取得・設定します。
        /// </summary>
        [DataMember]
        public VirtualTenantNetwork VirtualTenantNetwork
        {
            get { return m_VirtualTenantNetwork; }
            set { m_VirtualTenantNetwork = value; }
        }

        /// <summary>
        /// The initializer covers normal construction; the getter's null check covers a null set
        /// through the setter or a field left unset by deserialization.
        /// </summary>
        private IList<VirtualBridgeInfo> m_VirtualBridgeList = new List<VirtualBridgeInfo>();
        /// <summary>
        /// テナントネットワーク内の仮想ブリッジリストを取得・設定します。
        /// </summary>
        [DataMember]
        public IList<VirtualBridgeInfo> VirtualBridgeList
        {
            get
            {
                // A null is swapped for a new empty list that is kept in the field, so this getter
                // never returns null and later adds persist.
                if (m_VirtualBridgeList == null)
                {
                    m_VirtualBridgeList = new List<VirtualBridgeInfo>();
                }
                return m_VirtualBridgeList;
            }
            set { m_VirtualBridgeList = value; }
        }

        private IList<VirtualRouterInfo> m_VirtualRouterList = new List<VirtualRouterInfo>();
        /// <summary>
        /// テナントネットワーク内の仮想ルータリストを取得・設定します。
        /// </summary>
        [DataMember]
        public IList<VirtualRouterInfo> VirtualRouterList
        {
            get
            {
                if (m_VirtualRouterList == null)
                {
                    m_VirtualRouterList = new List<VirtualRouterInfo>();
                }
                return m_VirtualRouterList;
            }
            set { m_VirtualRouterList = value; }
        }

        private IList<VirtualExternalInfo> m_VirtualNodeList = new List<VirtualExternalInfo>();
        /// <summary>
        /// テナントネットワーク内の仮想ノードリストを取得・設定します。
        /// </summary>
        [DataMember]
        public IList<VirtualExternalInfo> VirtualNodeList
        {
            get
            {
                if (m_VirtualNodeList == null)
                {
                    m_VirtualNodeList = new List<VirtualExternalInfo>();
                }
                return m_VirtualNodeList;
            }
            set { m_VirtualNodeList = value; }
        }

        private IList<VirtualLink> m_VirtualLinkList = new List<VirtualLink>();
        /// <summary>
        /// テナントネットワーク内の仮想リンクリストを取得・設定します。
        /// </summary>
        [DataMember]
        public IList<VirtualLink> VirtualLinkList
        {
            get
            {
                if (m_VirtualLinkList == null)
                {
                    m_VirtualLinkList = new List<VirtualLink>();
                }
                return m_VirtualLinkList;
            }
            set { m_VirtualLinkList = value; }
        }

        /// <summary>
        /// テナントネットワークに指定したIDと一致するデバイスが含まれるかどうか調べます。
        /// </summary>
        /// <param name="id">テナントネットワークに含まれるかを調べる対象とするデバイスのID</param>
        /// <returns>テナントネットワークに指定したIDと一致するデバイスが含まれるかどうか</returns>
        public bool ExistsVirtualTenantNetwork(Guid id)
        {
            // Compares only the tenant network's own Identifier; the bridges, routers and nodes
            // held in the lists are not searched.
            return this.VirtualTenantNetwork.Identifier.Equals(id);
        }

        /// <summary>
        /// テナントネットワークに指定した名称と一致するデバイスが含まれるかどうか調べます。
        /// </summary>
        /// <param name="name">テナントネットワークに含まれるかを調べる対象とするデバイスの名称</param>
        /// <returns>テナントネットワークに指定した名称と一致するデバイスが含まれるかどうか</returns>
        public bool ExistsVirtualTenantNetwork(string name)
        {
            // Case-insensitive under the current culture, so a network named "Tenant1" matches
            // "tenant1"; as with the Guid overload, only the network's own Name is checked.
            return this.VirtualTenantNetwork.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// テナントネットワークに含まれる仮想ブリッジリストの中から指定した名称と一致する仮想ブリッジを返します。
        /// </summary>
        /// <param name="name">名称と一致する仮想ブリッジの虜特名称</param>
        public VirtualBridgeInfo FindVirtualBridge(string name)
        {
            // The IList is copied into a List because List provides Find. The first bridge whose
            // Bridge.Name matches is returned, or null if none matches.
            return (new List<VirtualBridgeInfo>(VirtualBridgeList))
                .Find(
                    delegate(VirtualBridgeInfo bridge)
                    {
                        return bridge.Bridge.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase);
                    }
                );
        }

        /// <summary>
        /// テナントネットワークに含まれる仮想ルータリストの中から指定した名称と一致する仮想ルータを返します。
        /// </summary>
        /// <param name="name">名称と一致する仮想ルータの虜特名称</param>
        public VirtualRouterInfo FindVirtualRouter(string name)
        {
            // Same lookup as FindVirtualBridge, applied to Router.Name in the router list; null
            // when no router has that name.
            return (new List<VirtualRouterInfo>(VirtualRouterList))
                .Find(
                    delegate(VirtualRouterInfo router)
                    {
                        return router.Router.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase);
                    }
                );
        }

        /// <summary>
        /// テナントネットワークに含まれる仮想ノードリストの中から指定した名称と一致する仮想ノードを返します。
        /// </summary>
        /// <param name="name">名称と一致する仮想ノードの虜特名称</param>
        public VirtualExternalInfo FindVirtualExternal(string name)
        {
            // Same lookup applied to VirtualNode.Name in the node list; null when no node has that
            // name.
            return (new List<VirtualExternalInfo>(VirtualNodeList))
                .Find(
                    delegate(VirtualExternalInfo external)
                    {
                        return external.VirtualNode.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase);
                    }
                );
        }

        /// <summary>
        /// テナントネットワークに含まれる仮想リンクリストの中から指定した仮想リンクを返します。
        /// </summary>
        /// <param name="link">返却対象とする仮想リンク</param>
        public VirtualLink FindVirtualLink(VirtualLink link)
        {
            // A link is treated as undirected: the stored orientation is tried first, then the
            // swapped one.
            VirtualLink targetLink = null;
            targetLink = (new List<VirtualLink>(VirtualLinkList))
                .Find(
                    delegate(VirtualLink checkTargetLink)
                    {
                        // All four endpoint fields must match, ignoring case; matching node names
                        // alone is not enough when the interfaces differ.
                        return checkTargetLink.Node1.Equals(link.Node1, StringComparison.CurrentCultureIgnoreCase) && checkTargetLink.Interface1.Equals(link.Interface1, StringComparison.CurrentCultureIgnoreCase) &&
                               checkTargetLink.Node2.Equals(link.Node2, StringComparison.CurrentCultureIgnoreCase) && checkTargetLink.Interface2.Equals(link.Interface2, StringComparison.CurrentCultureIgnoreCase);
                    }
                )
            ;

            // A same-direction match is returned as is, so the reversed search runs only when that
            // first search finds nothing.
            if (targetLink != null)
            {
                return targetLink;
            }

            // Compares stored Node1/Interface1 with the requested Node2/Interface2 and the
            // reverse. A request (A, eth0)-(B, eth1) therefore finds a stored (B, eth1)-(A, eth0);
            // null is returned when neither orientation exists.
            return (new List<VirtualLink>(VirtualLinkList))
                .Find(
                    delegate(VirtualLink checkTargetLink)
                    {
                        return checkTargetLink.Node1.Equals(link.Node2, StringComparison.CurrentCultureIgnoreCase) && checkTargetLink.Interface1.Equals(link.Interface2, StringComparison.CurrentCultureIgnoreCase) &&
                               checkTargetLink.Node2.Equals(link.Node1, StringComparison.CurrentCultureIgnoreCase) && checkTargetLink.Interface2.Equals(link.Interface1, StringComparison.CurrentCultureIgnoreCase);
                    }
                )
            ;
        }

        /// <summary>
        /// 指定した仮想リンク情報からポート関連付けオブジェクトを生成します。
        /// </summary>
        /// <param name="link">ポート関連付けオブジェクトへ変換する対象とする仮想リンク</param>
        /// <returns>仮想リンク情報から生成したポートリレーション情報</returns>
        public PortRelation ConstructPortRelation(VirtualLink link)
        {
            // Each endpoint is resolved on its own from its node name and interface name.
            DevicePort port1 = FindDevicePort(link.Node1, link.Interface1);
            DevicePort port2 = FindDevicePort(link.Node2, link.Interface2);

            // If either endpoint has no port, or a port whose Identifier is Guid.Empty, no
            // relation is built and null is returned, so callers must check for null.
            if (port1 == null || port1.Identifier == Guid.Empty || port2 == null || port2.Identifier == Guid.Empty)
            {
                return null;
            }
            return new PortRelation(port1.Identifier, port2.Identifier);
        }

        /// <summary>
        /// Looks up a node name in the bridge list, then the router list, then the external-node
        /// list. The first list that contains the name decides the result, even when FindInterface
        /// finds no such interface there: a bridge and a router with the same name always resolve
        /// through the bridge.
        /// </summary>
        private DevicePort FindDevicePort(string nodeName, string interfaceName)
        {
            VirtualBridgeInfo bridgeInfo = null;

            bridgeInfo = FindVirtualBridge(nodeName);

            if (bridgeInfo != null)
            {
                return bridgeInfo.FindInterface(interfaceName);
            }

            VirtualRouterInfo routerInfo = null;
            routerInfo = FindVirtualRouter(nodeName);
            if (routerInfo != null)
            {
                return routerInfo.FindInterface(interfaceName);
            }

            VirtualNodeInfo externalInfo = null;
            externalInfo = FindVirtualExternal(nodeName);
            if (externalInfo != null)
            {
                return externalInfo.FindInterface(interfaceName);
            }
            // The name matched no bridge, router or external node.
            return null;
        }
    }
}
