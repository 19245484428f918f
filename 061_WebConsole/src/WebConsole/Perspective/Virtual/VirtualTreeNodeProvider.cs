/*
 * Builds the tree for the virtual view. It creates a root node with a fixed id and a localized
 * label, fills in its children with the inherited builder for the VirtualTop node type, filters
 * them, and wraps the result in a TALTANORTree.
 */
namespace WebConsole.Perspective.Virtual
{
    using System;
    using ZenvoNor;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using Resources;
    using WebConsole.Perspective.Common;
    using WebConsole.Serialize;

    /// <summary>
    /// VirtualView provider of tree nodes.
    /// </summary>
    public class VirtualTreeNodeProvider : TALTANORTreeNodeProvider
    {
        #region MyRegion

        /// <summary>
        /// Override function of CreateTree.
        /// </summary>
        /// <returns>The TreeModel Class.</returns>
        public override TALTANORTree CreateTree()
        {
            // Set the RootNode Settings
            TALTANORTreeNode rootNode = NodeMaker.CreateTreeNode(ViewType.VirtualView, "Root");
            // Format "N" writes the GUID as 32 hex digits with no braces or hyphens, so the root
            // id is the same on every call.
            rootNode.id = new Guid("{11F82806-7DAF-477b-A4B0-F9589F46A100}").ToString("N");
            rootNode.text = Messages.TreeNode_Virtual_Root;

            this.CreateTreeByTreeNode(ViewType.VirtualView, NodeType.VirtualTop, rootNode);
            // Filtering runs after the children are built, so it works on the filled subtree.
            this.NodeFilter(rootNode);
            
            TALTANORTree tree = new TALTANORTree();
            tree.rootnode = rootNode;
            return tree;

        }
        #endregion
    }
}
