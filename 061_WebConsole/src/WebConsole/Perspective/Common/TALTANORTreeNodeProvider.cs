/*
 * Abstract base for the console's tree providers, building TALTANORTreeNode hierarchies in three
 * ways. The first asks Director for each node value's children. The second rebuilds a flat
 * TreeNodeItem list by ParentId. The third takes the TALTANORNode entries whose ParentId is
 * Guid.Empty, then follows each node's own ChildNodes. The flat lists are stored in instance
 * fields between the loading call and the recursive build, so a build relies on the field set at
 * its own start. NodeFilter runs after building to prune the nodes that Filter rejects.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WebConsole.Business;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor;

namespace WebConsole.Perspective.Common
{
    /// <summary>
    /// 树节点提供者
    /// </summary>
    public abstract class TALTANORTreeNodeProvider : DefaultTreeNodeProvider
    {
        /// <summary>
        /// log4net.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TALTANORTreeNodeProvider).Name);

        /// <summary>
        /// すべてのツリーノード情報
        /// </summary>
        private TreeNodeItem[] allTreeNodeItem;

        /// <summary>
        /// すべてのSSCノード
        /// </summary>
        private TALTANORNode[] allTreeNode;

        /// <summary>
        /// 创建节点树
        /// 递归方式
        /// </summary>
        /// <param name="viewType">当前view类型</param>
        /// <param name="root">根节点</param>
        protected void CreateTree(object viewType, TALTANORTreeNode root)
        {
            // A null root ends the recursion quietly; a null or empty child list below does the
            // same.
            if (root == null)
            {
                return;
            }
            // Director supplies child values for the node's Value, and each child is expanded
            // depth-first, so a child's whole subtree is built before its next sibling.
            IList children = Director.GetChidren(viewType, root.Value);
            if (children != null && children.Count > 0)
            {
                foreach (object child in children)
                {
                    TALTANORTreeNode node = NodeMaker.CreateTreeNode(viewType, child);
                    root.Add(node);
                    CreateTree(viewType, node);
                }
            }
        }

        /// <summary>
        /// タイプ別のツリー情報から、ノードを作成する。
        /// </summary>
        /// <param name="viewType">viewType</param>
        /// <param name="root">root</param>
        protected void CreateTreeByTreeNodeItem(object viewType, TALTANORTreeNode root)
        {
            // ツリーを作成する。
            ITreeProviderManager mananager = TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name) as ITreeProviderManager;
            // Kept in the field because GetChildTreeNodeItemByParentId scans this array again at
            // every level.
            allTreeNodeItem = mananager.EnumerateTreeNodeItemAll((ViewType)viewType);
            // A ParentId of Guid.Empty marks the top-level items that hang directly under root.
            List<TreeNodeItem> children = GetChildTreeNodeItemByParentId(Guid.Empty);
            CreateTreeNode(viewType, root, children);
        }

        /// <summary>
        /// 根据parentID获取子节点
        /// </summary>
        /// <param name="guid">parentID</param>
        /// <returns>子节点集合</returns>
        private List<TreeNodeItem> GetChildTreeNodeItemByParentId(Guid guid)
        {
            List<TreeNodeItem> list = new List<TreeNodeItem>();
            // Each call scans the full array, once for the root and once per created node; with
            // 100 items that is 101 scans of 100, or 10,100 comparisons.
            foreach (TreeNodeItem treeNodeItem in allTreeNodeItem)
            {
                // Matches keep the array's order, and that order becomes the sibling order in the
                // tree.
                if (treeNodeItem.ParentId == guid)
                {
                    list.Add(treeNodeItem);
                }
            }
            return list;
        }

        /// <summary>
        /// 根据解析后的文件创建节点
        /// </summary>
        /// <param name="viewType">viewType</param>
        /// <param name="root">parentNode</param>
        /// <param name="chidren">TreeNodeItem</param>
        private void CreateTreeNode(object viewType, TALTANORTreeNode root, List<TreeNodeItem> chidren)
        {
            if (chidren != null && chidren.Count > 0)
            {
                foreach (TreeNodeItem obj in chidren)
                {
                    TALTANORTreeNode node = NodeMaker.CreateTreeNode(viewType, obj);
                    // When NodeMaker returns null the item is skipped together with its whole
                    // subtree, because its children are never looked up.
                    if (node != null)
                    {
                        root.Add(node);
                        // Children are the items whose ParentId equals this item's Guid.
                        List<TreeNodeItem> children = GetChildTreeNodeItemByParentId(obj.Guid);
                        CreateTreeNode(viewType, node, children);
                    }
                }
            }
        }

        /// <summary>
        /// タイプ別のツリー情報から、ノードを作成する。
        /// </summary>
        /// <param name="viewType">viewType</param>
        /// <param name="type">タイプ</param>
        /// <param name="root">root</param>
        public void CreateTreeByTreeNode(ViewType viewType, NodeType type, TALTANORTreeNode root)
        {
            // ツリーを作成する。
            ITreeProviderManager mananager = TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name) as ITreeProviderManager;
            TALTANORNode[] tempTreeNodes = mananager.EnumerateTreeNode(type);
            // The fetched array becomes allTreeNode in the next call, replacing any array from an
            // earlier build.
            CreateTreeByTALTANORNode(viewType, root, tempTreeNodes);
        }

        /// <summary>
        /// 创建树节点
        /// </summary>
        /// <param name="viewType">树类型</param>
        /// <param name="root">父节点</param>
        /// <param name="treeNodes">节点集合</param>
        public void CreateTreeByTALTANORNode(ViewType viewType, TALTANORTreeNode root, TALTANORNode[] treeNodes)
        {
            // Only the top level is chosen by ParentId; deeper levels come from each node's
            // ChildNodes, so this array is scanned just once per build.
            allTreeNode = treeNodes;
            TALTANORNode[] tempTreeNodes = GetChildTreeNodeByParentId(Guid.Empty);
            CreateTreeNodeByTALTANORNode(viewType, root, tempTreeNodes);
        }

        /// <summary>
        /// 根据parentID获取子节点
        /// </summary>
        /// <param name="parentId">parentID</param>
        /// <returns>子节点集合</returns>
        private TALTANORNode[] GetChildTreeNodeByParentId(Guid parentId)
        {
            List<TALTANORNode> list = new List<TALTANORNode>();
            // A null or empty array yields an empty result, which leaves root with no children.
            if (allTreeNode != null && allTreeNode.Length > 0)
            {
                foreach (TALTANORNode taltanorNode in allTreeNode)
                {
                    if (taltanorNode.ParentId == parentId)
                    {
                        list.Add(taltanorNode);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// TALTANORNodeツリーを作成する。
        /// </summary>
        /// <param name="viewType">viewType</param>
        /// <param name="root">root</param>
        /// <param name="chidren">子ノード</param>
        private void CreateTreeNodeByTALTANORNode(ViewType viewType, TALTANORTreeNode root, TALTANORNode[] chidren)
        {
            if (chidren != null && chidren.Length > 0)
            {
                foreach (TALTANORNode child in chidren)
                {
                    TALTANORTreeNode node = NodeMaker.CreateTreeNode(viewType, child);
                    if (node != null)
                    {
                        // ChildNodes may be null; the null-conditional then gives null, which the
                        // recursive call treats as having no children.
                        TALTANORNode[] tempchidren = child.ChildNodes?.ToArray();
                        root.Add(node);
                        CreateTreeNodeByTALTANORNode(viewType, node, tempchidren);
                    }
                }
            }
        }

        /// <summary>
        /// 节点过滤，对参数节点的子节点进行节点过滤
        /// 递归：子节点且子节点不被过滤
        /// </summary>
        /// <param name="root">当前节点</param>
        protected void NodeFilter(TALTANORTreeNode root)
        {
            // Nodes are collected first and removed after the loop, because removing them inside
            // the foreach would change the collection being enumerated.
            List<TALTANORTreeNode> removeobj = new List<TALTANORTreeNode>();
            foreach (TALTANORTreeNode child in root.children)
            {
                // A filtered node is removed along with its subtree and is not visited; only the
                // nodes that are kept get filtered further down.
                if (Filter.IsFiltered(child))
                {
                    removeobj.Add(child);
                }
                else
                {
                    NodeFilter(child);
                }
            }
            foreach (TALTANORTreeNode node in removeobj)
            {
                root.children.Remove(node);
            }
        }
    }
}
