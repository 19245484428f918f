/*
 * Builds the operating view's tree: it creates a root with a fixed id and localized text, adds the
 * OperationTop nodes through the base class, prunes them with NodeFilter and wraps the result in a
 * TALTANORTree.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using System;
using WebConsole.Perspective.Common;
using WebConsole.Serialize;

namespace WebConsole.Perspective.Operating
{
    /// <summary>
    /// 運用ビューのツリーノード提供者
    /// </summary>
    public class OperatingTreeNodeProvider : TALTANORTreeNodeProvider 
    {
        /// <summary>
        /// 创建树
        /// </summary>
        /// <returns>树</returns>
        public override TALTANORTree CreateTree()
        {
            //rootnodeの作成
            TALTANORTreeNode root = NodeMaker.CreateTreeNode(ViewType.GroupView, "Root");
            //IDを固定化させる（Session情報return等にて固定させる）
            root.id = new Guid("{244B301D-EE29-48db-A68D-C8018692C244}").ToString("N");
            root.text = Resources.Messages.TreeNode_Operating_Root;
            // All OperationTop nodes are fetched and built before filtering, and NodeFilter only
            // looks at descendants, so the root itself always stays.
            CreateTreeByTreeNode(ViewType.GroupView, ZenvoNor.NodeType.OperationTop, root);
            NodeFilter(root);

            TALTANORTree tree = new TALTANORTree();
            tree.rootnode = root;
            return tree;
        }
    }
}
