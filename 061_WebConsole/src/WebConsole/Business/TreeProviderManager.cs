/*
 * Turns server-group nodes from WcfClient into TreeNodeItem entries for the console tree and
 * passes the other tree and node queries straight through. The two TreeNodeItem builders map each
 * node's NodeType to a ServerGroupType, with an organization group becoming Category plus the
 * Organization subtype; the child lookup keeps nodes of unmapped types, while the top-level group
 * view drops them. As in the other managers, a System.ServiceModel.FaultException is rethrown as
 * TALTANORException and other exceptions pass through.
 */
using System;
using System.Collections.Generic;

using WebConsole.Web.Util;

using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
namespace WebConsole.Business {
    /// <summary>
    /// TreeProviderに対する制御を行うビジネスロジックです。
    /// </summary>
    public class TreeProviderManager : AbstractManager, ITreeProviderManager {

        /// <summary>
        /// 指定したTreeNodeの子要素一覧を取得します
        /// </summary>
        /// <param name="viewType">ViewType</param>
        /// <param name="targetIdentifier">TreeNodeIdentifier</param>
        /// <returns>TreeNodeItem配列 取得できなかった場合は長さが0</returns>
        public TreeNodeItem[] EnumerateChildTreeNodeItem(ViewType viewType, Guid targetIdentifier) {
            // Items are collected in a list, so a node with no child groups yields an empty array
            // rather than null.
            List<TreeNodeItem> returnList = new List<TreeNodeItem>();

            try {
                // サーバグループだけを返す
                TALTANORNode[] nodes = WcfClient.EnumerateChildTALTANORNode(targetIdentifier, ElementType.ServerGroup);
                // Each child node becomes a new TreeNodeItem that carries its identifier, machine
                // summary, name and parent.
                foreach (TALTANORNode node in nodes) {
                    TreeNodeItem item = new TreeNodeItem();
                    item.Guid = node.Identifier;
                    item.GroupMachineSummary = node.GroupMachineSummary;
                    // VM, VM server and physical model groups map to their own GroupType; any
                    // other NodeType leaves GroupType and ServerGroupSubType at their TreeNodeItem
                    // defaults, yet the item is still added below.
                    switch (node.NodeType) {
                        case NodeType.CategoryGroup:
                            item.GroupType = ServerGroupType.Category;
                            break;
                        case NodeType.OperationGroup:
                            item.GroupType = ServerGroupType.General;
                            break;
                        // An organization group is shown as a Category, so only ServerGroupSubType
                        // tells it apart from a plain category group.
                        case NodeType.OrganizationGroup:
                            item.GroupType = ServerGroupType.Category;
                            item.ServerGroupSubType = ServerGroupSubType.Organization;
                            break;
                        case NodeType.VMModelGroup:
                            item.GroupType = ServerGroupType.VM;
                            break;
                        case NodeType.VMSModelGroup:
                            item.GroupType = ServerGroupType.VMServer;
                            break;
                        case NodeType.PhysicalModelGroup:
                            item.GroupType = ServerGroupType.Physical;
                            break;
                        default:
                            break;
                    }
                    item.Name = node.Name;
                    item.ParentId = node.ParentId;
                    returnList.Add(item);
                }
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return returnList.ToArray();
        }

        /// <summary>
        /// パースペシクティブのルート以下のTreeNodeItem配列を取得します
        /// </summary>
        /// <param name="viewType">ViewType</param>
        /// <returns>長さ0以上の配列</returns>
        public TreeNodeItem[] EnumerateTreeNodeItemTop(ViewType viewType) {

            TreeNodeItem[] retArray = null;
            try {
                // Only GroupView is built here from top-level server-group nodes; every other view
                // is answered directly by the service.
                if (viewType == ViewType.GroupView) {
                    List<TreeNodeItem> nodeList = new List<TreeNodeItem>();
                    TALTANORNode[] parentNodes = WcfClient.EnumerateTopTALTANORNode(ZenvoNor.ElementType.ServerGroup);
                    foreach (TALTANORNode node in parentNodes) {
                        TreeNodeItem cat = new TreeNodeItem();
                        cat.GroupMachineSummary = node.GroupMachineSummary;
                        switch (node.NodeType) {
                            case NodeType.CategoryGroup:
                                cat.GroupType = ServerGroupType.Category;
                                break;
                            case NodeType.OperationGroup:
                                cat.GroupType = ServerGroupType.General;
                                break;
                            case NodeType.OrganizationGroup:
                                cat.GroupType = ServerGroupType.Category;
                                cat.ServerGroupSubType = ServerGroupSubType.Organization;
                                break;
                            default:
                                // Unlike the child lookup, nodes that are not category, operation
                                // or organization groups are skipped, so model groups never appear
                                // at the top of the group view.
                                continue;
                        }
                        cat.Guid = node.Identifier;
                        cat.Name = node.Name;
                        cat.ParentId = node.ParentId;
                        nodeList.Add(cat);
                    }
                    // No qualifying nodes gives an empty array.
                    retArray = nodeList.ToArray();
                } else {
                    retArray = WcfClient.EnumerateTreeNodeItemTop(viewType);
                }
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return retArray;
        }

        /// <summary>
        /// パースペシクティブに含まれる全てのTreeNodeItem配列を取得します
        /// </summary>
        /// <param name="viewType">ViewType</param>
        /// <returns>
        /// 取得できなかった場合は、長さ0の配列
        /// 例外発生の場合はnull
        /// </returns>
        public TreeNodeItem[] EnumerateTreeNodeItemAll(ViewType viewType) {
            // A service fault becomes TALTANORException, so the null-on-exception case in the summary
            // arises only if the service itself returns null.
            TreeNodeItem[] retArray = null;
            try {
                retArray = WcfClient.EnumerateTreeNodeItemAll(viewType);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return retArray;
        }

        /// <summary>
        /// TreeNodeの一覧を取得します
        /// </summary>
        /// <param name="NodeType">取得する対象のTreeNodeのタイプ</param>
        /// <returns>TALTANORNodeの配列</returns>
        public TALTANORNode[] EnumerateTreeNode(ZenvoNor.NodeType NodeType) {
            TALTANORNode[] nodes = null;
            try {
                nodes = WcfClient.EnumerateTreeNode(NodeType);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return nodes;
        }

        /// <summary>
        /// 指定ElementのTypeの子ノードを取得します。
        /// </summary>
        /// <param name="parentId">親ノードid。</param>
        /// <param name="type">ElementType型。</param>
        /// <returns>TALTANORNodeの配列</returns>
        public TALTANORNode[] EnumerateChildTALTANORNode(Guid parentId, ElementType type) {
            TALTANORNode[] nodes = null;
            try {
                // Returns raw nodes of the requested ElementType with no TreeNodeItem mapping,
                // unlike EnumerateChildTreeNodeItem, which always asks for ServerGroup.
                nodes = WcfClient.EnumerateChildTALTANORNode(parentId, type);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return nodes;
        }

        /// <summary>
        /// グループノードを取得します。
        /// </summary>
        /// <param name="type">ElementType型。</param>
        /// <returns>TALTANORNodeの配列</returns>
        public TALTANORNode[] EnumerateAvailableGroupNode(ElementType type) {
            TALTANORNode[] nodes = null;
            try {
                nodes = WcfClient.EnumerateAvailableGroupNode(type);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return nodes;
        }

        /// <summary>
        /// カスタムオブジェクトのTreeを取得します。
        /// </summary>
        /// <returns>TALTANORNodeの配列</returns>
        public TALTANORNode[] EnumerateCustomObjectTreeNode() {
            TALTANORNode[] nodes = null;
            try {
                nodes = WcfClient.EnumerateCustomObjectTreeNode();
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return nodes;
        }

    }
}
